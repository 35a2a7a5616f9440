// Stands in for the game's web API server: the events. Each day an account logs in counts one
// attendance; each attendance pays that day's reward once, and missed days can be bought. The one
// other event running is a login gift in the event list's first group, besides the seven-day event
// of a new account's first days (achievements are in Ops.Achievements.cs); nothing was ever paid for
// (the first purchase rewards are only shown).
using System;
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
			int count = Math.Max(1, c.Int("buy_count"));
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

		// The login gift: cleared by the first login, it pays LoginGiftGold once. The update reward
		// group (4) holds one entry for version 0, which no client runs: no update reward is out.
		const int EventGroup = 1;
		const int UpdateRewardGroup = 4;
		const int LoginGiftEvent = 1;
		const int LoginGiftGold = 5000;
		const string LoginGiftType = "Login_Gift";

		static JSONObject EventJson(int idx, string type, int current, bool clear, bool rewarded, string name, JSONObject rewards)
		{
			return JSONObject.CreateObject().Put("user_event_idx", idx).Put("event_id", idx).Put("event_type", type)
				.Put("event_loop_type", 0).Put("lefttime", 0).Put("currentvalue1", current).Put("max_value1", 1)
				.Put("currentvalue2", 0).Put("max_value2", 0).Put("clearflag", clear ? "Y" : "N").Put("rewardflag", rewarded ? "Y" : "N")
				.Put("event_price_ruby", 0).Put("event_name", name).Put("reward_item", rewards);
		}

		[Op("request_event", "event_list")]
		void EventList(Call c)
		{
			PlayerRecord p = c.Player;
			int group = c.Int("group_type");
			string type = group == EventGroup ? LoginGiftType : "Update_Reward";
			bool claimed = p.EventRewards.Contains(LoginGiftEvent);
			if (group != EventGroup && group != UpdateRewardGroup)
			{
				c.Fail(ERRORCODE.TRIGGER_EVENT_TYPE_EMPTY);
				return;
			}
			c.Put("event_type_info_list", JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("event_group_type", group)
				.Put("event_title", "#STRING_NAMING_EVENT_LOGIN_TITLE").Put("event_intro", "#STRING_NAMING_EVENT_LOGIN_INTRO")
				.Put("Event_Time", string.Empty).Put("event_type", type).Put("order_index", 1)
				.Put("nflag", group == EventGroup && p.LoginDay > 0 && !claimed ? 1 : 0)));
			c.Put("event_list", JSONObject.CreateArray().Put(group == EventGroup
				? EventJson(LoginGiftEvent, type, Math.Min(p.LoginDay, 1), p.LoginDay > 0, claimed, "#STRING_NAMING_EVENT_LOGIN_GIFT",
					JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("itemid", GoldItem).Put("itemea", LoginGiftGold).Put("itemgrade", 1)))
				: EventJson(0, type, 0, true, true, string.Empty, JSONObject.CreateArray())));
		}

		[Op("request_event", "get_event_reward")]
		void EventReward(Call c)
		{
			PlayerRecord p = c.Player;
			if (c.Int("user_event_idx") != LoginGiftEvent || p.LoginDay == 0)
			{
				c.Fail(ERRORCODE.TRIGGER_REWARD_NOT_FOUND);
				return;
			}
			if (p.EventRewards.Contains(LoginGiftEvent))
			{
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
				return;
			}
			p.EventRewards.Add(LoginGiftEvent);
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, GoldItem, LoginGiftGold)));
			c.Put("account", p.AccountJson());
			c.Put("reward_event_info", JSONObject.CreateObject().Put("user_event_idx", LoginGiftEvent).Put("event_type", LoginGiftType));
		}

		[Op("request_event", "event_type_list")]
		void EventTypeList(Call c)
		{
			c.Put("event_type_info_list", JSONObject.CreateArray());
		}

		/// <summary>
		/// The crystal bought with money so far: none, as billing never pays.
		/// </summary>
		[Op("request_event", "event_buy_num")]
		void BuyEventInfo(Call c)
		{
			c.Put("allCash", 0);
		}

		/// <summary>
		/// What a first purchase adds (the first group; never paid here, as billing never pays).
		/// </summary>
		static JSONObject FirstPayRewards()
		{
			JSONObject first = JSONObject.CreateArray();
			foreach (int[] reward in new[] { new[] { CashItem, 200 }, new[] { RefiningStone, 10 }, new[] { Potion, 20 } })
				first.Put(JSONObject.CreateObject().Put("itemid", reward[0]).Put("itemgrade", 1).Put("itemea", reward[1]).Put("viplevel", 0));
			return JSONObject.CreateArray().Put(first);
		}

		[Op("request_event", "get_firstbuy_reward")]
		[Op("request_event", "get_secondbuy_reward")]
		[Op("request_event", "get_thirdbuy_reward")]
		void FirstBuyReward(Call c)
		{
			c.Fail(ERRORCODE.TRIGGER_EVENT_FIRSTPAY_NOT_FOUND);
		}

		// The seven-day event runs for an account's first SevenDays login days. Day n holds one
		// mission, logging in on n days, which pays SevenDayGold * n gold once, and one package of
		// refining stones and potions for SevenDayPrice * n crystal, bought once from that day on.
		const int SevenDays = 7;
		const int SevenDayMission = 700;
		const int SevenDayPackage = 7000;
		const int SevenDayGold = 2000;
		const int SevenDayPrice = 50;

		static JSONObject PackageItem(int itemId, int count)
		{
			return JSONObject.CreateObject().Put("item_id", itemId).Put("item_num", count).Put("item_grade", 1).Put("item_level", 0);
		}

		static JSONObject SevenDayPackageItems(int day)
		{
			return JSONObject.CreateArray().Put(PackageItem(RefiningStone, 5 * day)).Put(PackageItem(Potion, 10));
		}

		[Op("request_event", "event_7day_list")]
		void SevenDayList(Call c)
		{
			PlayerRecord p = c.Player;
			JSONObject missions = JSONObject.CreateArray(), packages = JSONObject.CreateArray();
			for (int day = 1; day <= SevenDays; ++day)
			{
				int bought;
				p.ShopBuys.TryGetValue(SevenDayPackage + day, out bought);
				missions.Put(JSONObject.CreateObject().Put("day", day).Put("event_id", SevenDayMission + day)
					.Put("event_name", "#STRING_NAMING_7EVENT_LOGIN").Put("currentvalue2", Math.Min(p.LoginDay, day)).Put("max_value2", day)
					.Put("clearflag", p.LoginDay >= day ? "Y" : "N").Put("rewardflag", p.EventRewards.Contains(SevenDayMission + day) ? "Y" : "N")
					.Put("reward_item", JSONObject.CreateArray().Put(PackageItem(GoldItem, SevenDayGold * day))));
				packages.Put(JSONObject.CreateObject().Put("package_id", SevenDayPackage + day).Put("buy_day", day)
					.Put("buy_price_value", SevenDayPrice * day).Put("name_cn1", "#STRING_NAMING_7EVENT_PACKAGE")
					.Put("buy_count", bought).Put("max_buy_count", 1).Put("item_list", SevenDayPackageItems(day)));
			}
			c.Put("event_day", Math.Min(p.LoginDay, SevenDays));
			c.Put("event_list", missions);
			c.Put("package_list", packages);
		}

		[Op("request_event", "get_event_7day_reward")]
		void SevenDayReward(Call c)
		{
			PlayerRecord p = c.Player;
			int id = c.Int("event_id"), day = id - SevenDayMission;
			if (day < 1 || day > SevenDays)
			{
				c.Fail(ERRORCODE.TRIGGER_ID_NOT_FOUND);
				return;
			}
			if (p.LoginDay < day)
			{
				c.Fail(ERRORCODE.TRIGGER_IS_NOT_CLEAR);
				return;
			}
			if (p.EventRewards.Contains(id))
			{
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
				return;
			}
			p.EventRewards.Add(id);
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, GoldItem, SevenDayGold * day)));
			c.Put("account", p.AccountJson());
		}

		[Op("request_event", "buy_event_7day_package")]
		void SevenDayBuy(Call c)
		{
			PlayerRecord p = c.Player;
			int id = c.Int("package_id"), day = id - SevenDayPackage;
			if (day < 1 || day > SevenDays || p.LoginDay < day)
			{
				c.Fail(ERRORCODE.SHOP_ID_NOT_FOUND);
				return;
			}
			if (p.ShopBuys.ContainsKey(id))
			{
				c.Fail(ERRORCODE.SHOP_BUY_MAX_COUNT_OVER);
				return;
			}
			if (p.Cash < SevenDayPrice * day)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= SevenDayPrice * day;
			p.ShopBuys[id] = 1;
			JSONObject got = JSONObject.CreateArray();
			JSONObject items = SevenDayPackageItems(day);
			for (int i = 0; i < items.Count; ++i)
				got.Put(Grant(p, items[i].GetInt("item_id"), items[i].GetInt("item_num")));
			c.Put("getitem", got);
			c.Put("account", p.AccountJson());
		}
	}
}
