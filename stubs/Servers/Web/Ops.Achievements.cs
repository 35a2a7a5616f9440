// Stands in for the game's web API server: the achievements. Each row of the ACHIVE table is one:
// its loop (LOOP_TYPE: 1 cyclic, 2 daily, 3 weekly, 4 monthly, 5 continuous), what it counts (V3)
// and up to what (GOAL), its reward box (V21, the ACHIVE_REWARDBOX rows of that box: item V3, count
// V12) and exp (V27). The count is read from the account's record; a cleared achievement pays once a
// day, week or month by its loop, and cyclic and continuous ones pay once.
using System;
using System.Collections.Generic;
using CALRERO;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>
		/// What the account has reached in the kind of count an achievement names.
		/// </summary>
		static int AchieveValue(PlayerRecord p, string kind)
		{
			switch (kind)
			{
			case "Login": return p.LoginDay;
			case "Level": return p.Character(0).Level;
			case "Pvp": return p.Pvp((int)PVP_TYPE.MATCH_1VS1)[1];
			case "Friend": return p.Friends.Count;
			case "Treasure": return p.TreasureBought;
			}
			return 0;
		}

		/// <summary>
		/// Whether the achievement's reward was paid in its loop's current period.
		/// </summary>
		bool AchievePaid(PlayerRecord p, int id)
		{
			DateTime paid, today = DateTime.Now.Date;
			if (!p.AchieveRewards.TryGetValue(id, out paid))
				return false;
			switch (tables.Int("ACHIVE", id, "LOOP_TYPE"))
			{
			case 2: return paid.Date == today;
			case 3: return paid.Date >= today.AddDays(-(((int)today.DayOfWeek + 6) % 7));
			case 4: return paid.Year == today.Year && paid.Month == today.Month;
			}
			return true;
		}

		bool AchieveCleared(PlayerRecord p, int id)
		{
			return AchieveValue(p, tables.Cell("ACHIVE", id, "V3")) >= tables.Int("ACHIVE", id, "GOAL");
		}

		/// <summary>
		/// An entry of "achieve_list" and "reward_event_list" (the user's entry goes by the achievement's id).
		/// </summary>
		JSONObject AchieveJson(PlayerRecord p, int id)
		{
			int goal = tables.Int("ACHIVE", id, "GOAL");
			return JSONObject.CreateObject().Put("user_event_idx", id).Put("event_id", id)
				.Put("event_loop_type", tables.Int("ACHIVE", id, "LOOP_TYPE"))
				.Put("currentvalue1", Math.Min(goal, AchieveValue(p, tables.Cell("ACHIVE", id, "V3")))).Put("max_value1", goal)
				.Put("clearflag", AchieveCleared(p, id) ? "Y" : "N").Put("rewardflag", AchievePaid(p, id) ? "Y" : "N");
		}

		List<int> Achievements()
		{
			List<int> ids = new List<int>();
			for (int loop = 1; loop <= 5; ++loop)
				ids.AddRange(tables.Ids("ACHIVE", "LOOP_TYPE", loop.ToString()));
			return ids;
		}

		/// <summary>
		/// Whether any achievement waits for its reward (the side menu's new mark).
		/// </summary>
		bool AchieveNew(PlayerRecord p)
		{
			return Achievements().Exists(id => AchieveCleared(p, id) && !AchievePaid(p, id));
		}

		[Op("request_event", "achieve_list")]
		void AchieveList(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (int id in Achievements())
				list.Put(AchieveJson(c.Player, id));
			c.Put("achieve_list", list);
		}

		/// <summary>
		/// Pays the named achievements that are cleared and not paid yet: their reward boxes and exp.
		/// </summary>
		void PayAchievements(Call c, IEnumerable<int> ids)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			JSONObject before = BeforeInfo(p, character);
			JSONObject got = JSONObject.CreateArray(), paid = JSONObject.CreateArray();
			int levels = 0;
			foreach (int id in ids)
			{
				if (!AchieveCleared(p, id) || AchievePaid(p, id))
					continue;
				p.AchieveRewards[id] = DateTime.Now;
				foreach (int row in tables.Ids("ACHIVE_REWARDBOX", "V0", tables.Cell("ACHIVE", id, "V21")))
					got.Put(Grant(p, tables.Int("ACHIVE_REWARDBOX", row, "V3"), tables.Int("ACHIVE_REWARDBOX", row, "V12")));
				levels += GainExp(character, tables.Int("ACHIVE", id, "V27"));
				paid.Put(AchieveJson(p, id));
			}
			if (paid.Count == 0)
			{
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
				return;
			}
			c.Put("account", p.AccountJson());
			c.Put("character", CharacterJson(character));
			c.Put("beforeinfo", before.Put("levelup", levels));
			c.Put("getitem", got);
			c.Put("reward_event_list", paid);
			c.Put("next_event_info", JSONObject.CreateArray());
		}

		[Op("request_event", "get_achive_reward")]
		void AchieveReward(Call c)
		{
			int id = c.Int("user_event_idx");
			if (tables.Cell("ACHIVE", id, "V3").Length == 0)
				c.Fail(ERRORCODE.NOTEXIST_ACHIEVEMENT_INFO);
			else if (!AchieveCleared(c.Player, id))
				c.Fail(ERRORCODE.FAIL_GRANT_ACHIEVEMENT);
			else
				PayAchievements(c, new[] { id });
		}

		/// <summary>
		/// Pays every achievement of "user_event_seq" (a list of ids as text) that can be paid.
		/// </summary>
		[Op("request_event", "get_achive_reward_all")]
		void AchieveRewardAll(Call c)
		{
			List<int> ids = new List<int>();
			JSONObject seq = c.Param["user_event_seq"];
			for (int i = 0; seq != null && i < seq.Count; ++i)
			{
				int id;
				if (int.TryParse(seq[i].IsString ? seq[i].str : seq[i].ToString(), out id))
					ids.Add(id);
			}
			PayAchievements(c, ids);
		}
	}
}
