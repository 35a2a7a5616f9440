// Stands in for the game's web API server: the Town's own events and offers. The first week's race
// (event group 3, which the client offers until an account's eighth login day) pays crystal once to
// a hero who reaches each of its levels. The world packages (1001, 1002) are the real-money packages
// the Town offers an account after its first purchase; billing never pays, so none is ever bought.
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		const int RaceGroup = 3;
		const string RaceType = "Level_Race";
		const int RaceCash = 50;
		// The race's goals: user_event_idx RaceEvent + n is reaching RaceLevels[n].
		const int RaceEvent = 3001;
		static readonly int[] RaceLevels = { 2, 5 };

		// The world packages: package id, price (in cents), then item id and count pairs.
		static readonly int[][] worldPackages =
		{
			new[] { 1001, 1000, RefiningStone, 30, KeyItem, 20 },
			new[] { 1002, 3000, RefiningStone, 100, Potion, 50 },
		};

		static JSONObject WorldPackages()
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (int[] pack in worldPackages)
				list.Put(PackageJson(pack, "world_package_", "#STRING_NAMING_PACKAGE_" + pack[0], "#STRING_NAMING_PACKAGE_TEXT_" + pack[0], pack[1]));
			return list;
		}

		/// <summary>
		/// The race's tab and its goals, with the progress of the character asking.
		/// </summary>
		void RaceEvents(Call c)
		{
			PlayerRecord p = c.Player;
			int level = c.Character.Level;
			c.Put("event_type_info_list", JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("event_group_type", RaceGroup)
				.Put("event_title", "#STRING_NAMING_EVENT_RACE_TITLE").Put("event_intro", "#STRING_NAMING_EVENT_RACE_INTRO")
				.Put("Event_Time", string.Empty).Put("event_type", RaceType).Put("order_index", 1)
				.Put("nflag", RaceClaimable(p, level) ? 1 : 0)));
			JSONObject list = JSONObject.CreateArray();
			for (int n = 0; n < RaceLevels.Length; ++n)
			{
				list.Put(EventJson(RaceEvent + n, RaceType, level, level >= RaceLevels[n], p.EventRewards.Contains(RaceEvent + n),
					"#STRING_NAMING_EVENT_RACE_" + RaceLevels[n],
					JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("itemid", CashItem).Put("itemea", RaceCash).Put("itemgrade", 1)))
					.Put("max_value1", RaceLevels[n]));
			}
			c.Put("event_list", list);
		}

		bool RaceClaimable(PlayerRecord p, int level)
		{
			for (int n = 0; n < RaceLevels.Length; ++n)
			{
				if (level >= RaceLevels[n] && !p.EventRewards.Contains(RaceEvent + n))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Pays a reached race goal once; false when the event asked for is not the race's.
		/// </summary>
		bool RaceReward(Call c)
		{
			int idx = c.Int("user_event_idx"), n = idx - RaceEvent;
			if (n < 0 || n >= RaceLevels.Length)
				return false;
			PlayerRecord p = c.Player;
			if (c.Character.Level < RaceLevels[n])
				c.Fail(ERRORCODE.TRIGGER_REWARD_NOT_FOUND);
			else if (p.EventRewards.Contains(idx))
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
			else
			{
				p.EventRewards.Add(idx);
				c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, CashItem, RaceCash)));
				c.Put("account", p.AccountJson());
				c.Put("reward_event_info", JSONObject.CreateObject().Put("user_event_idx", idx).Put("event_type", RaceType));
			}
			return true;
		}
	}
}
