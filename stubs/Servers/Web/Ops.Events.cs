// Stands in for the game's web API server: the events. Each day an account logs in counts one
// attendance; each attendance pays that day's reward once, and missed days can be bought. No other
// event or achievement is running, and nothing was ever paid for.
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		// The stand-in's calendar: day n of the week pays n times this much gold; a bought day
		// costs AttendanceBuyPrice crystal, at most AttendanceBuyMax a week.
		const int AttendanceGold = 1000;
		const int AttendanceDays = 7;
		const int AttendanceBuyPrice = 10;
		const int AttendanceBuyMax = 3;
		const int UpdateRewardGroup = 4;

		static JSONObject AttendanceRewards()
		{
			JSONObject days = JSONObject.CreateArray();
			for (int day = 1; day <= AttendanceDays; ++day)
			{
				days.Put(JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("itemid", GoldItem)
					.Put("itemgrade", 1).Put("itemea", AttendanceGold * day).Put("viplevel", 0)));
			}
			return days;
		}

		static JSONObject DailyEvent(PlayerRecord p)
		{
			return JSONObject.CreateObject().Put("first_pay_flag", "N").Put("checkcount", p.AttendCount)
				.Put("addcount", p.AttendBought).Put("max_addcount", AttendanceBuyMax).Put("add_limit", AttendanceBuyMax)
				.Put("rewardcount", p.AttendRewarded);
		}

		/// <summary>
		/// Pays the next attendance that is not paid yet.
		/// </summary>
		[Op("request_event", "event_daily_count")]
		void AttendanceReward(Call c)
		{
			PlayerRecord p = c.Player;
			if (p.AttendRewarded >= p.AttendCount || p.AttendRewarded >= AttendanceDays)
			{
				c.Fail(ERRORCODE.TRIGGER_EVENT_DAILY_REWARD_COUNT_OVER);
				return;
			}
			p.AttendRewarded++;
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, GoldItem, AttendanceGold * p.AttendRewarded)));
			c.Put("account", p.AccountJson());
			c.Put("my_daily_event", DailyEvent(p));
		}

		/// <summary>
		/// Buys buy_count attendances for crystal and pays the next one.
		/// </summary>
		[Op("request_event", "event_daily_count_buy")]
		void AttendanceBuy(Call c)
		{
			PlayerRecord p = c.Player;
			int count = System.Math.Max(1, c.Int("buy_count"));
			if (p.AttendBought + count > AttendanceBuyMax || p.AttendCount + count > AttendanceDays)
			{
				c.Fail(ERRORCODE.TRIGGER_EVENT_DAILY_ADD_COUNT_OVER);
				return;
			}
			if (p.Cash < AttendanceBuyPrice * count)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= AttendanceBuyPrice * count;
			p.AttendBought += count;
			p.AttendCount += count;
			AttendanceReward(c);
		}

		[Op("request_event", "get_user_event_info")]
		void UserEventInfo(Call c)
		{
			c.Put("my_daily_event", DailyEvent(c.Player));
		}

		[Op("request_event", "event_type_list")]
		void EventTypeList(Call c)
		{
			c.Put("event_type_info_list", JSONObject.CreateArray());
		}

		/// <summary>
		/// The events of a group: only the update reward (group 4) has one, the reward of version 0,
		/// which no client is older than, so no update reward is pending.
		/// </summary>
		[Op("request_event", "event_list")]
		void EventList(Call c)
		{
			JSONObject types = JSONObject.CreateArray(), events = JSONObject.CreateArray();
			if (c.Int("group_type") == UpdateRewardGroup)
			{
				types.Put(JSONObject.CreateObject().Put("event_group_type", UpdateRewardGroup).Put("event_title", string.Empty)
					.Put("event_intro", string.Empty).Put("Event_Time", string.Empty).Put("event_type", "update")
					.Put("order_index", 1).Put("nflag", 0));
				events.Put(JSONObject.CreateObject().Put("user_event_idx", 1).Put("event_id", 1).Put("event_type", "update")
					.Put("event_loop_type", 0).Put("lefttime", 0).Put("currentvalue1", 0).Put("max_value1", 0)
					.Put("currentvalue2", 0).Put("max_value2", 0).Put("clearflag", "Y").Put("rewardflag", "Y")
					.Put("event_price_ruby", 0).Put("event_name", string.Empty).Put("reward_item", JSONObject.CreateArray()));
			}
			c.Put("event_type_info_list", types);
			c.Put("event_list", events);
		}

		[Op("request_event", "achieve_list")]
		void AchieveList(Call c)
		{
			c.Put("achieve_list", JSONObject.CreateArray());
		}

		[Op("request_event", "get_achive_reward")]
		[Op("request_event", "get_achive_reward_all")]
		[Op("request_event", "get_event_reward")]
		void EventReward(Call c)
		{
			c.Fail(ERRORCODE.NOTEXIST_ACHIEVEMENT_INFO);
		}

		/// <summary>
		/// The crystal bought with money so far: none, as billing never pays.
		/// </summary>
		[Op("request_event", "event_buy_num")]
		void BuyEventInfo(Call c)
		{
			c.Put("allCash", 0);
		}

		[Op("request_event", "get_firstbuy_reward")]
		[Op("request_event", "get_secondbuy_reward")]
		[Op("request_event", "get_thirdbuy_reward")]
		void FirstBuyReward(Call c)
		{
			c.Fail(ERRORCODE.TRIGGER_EVENT_FIRSTPAY_NOT_FOUND);
		}
	}
}
