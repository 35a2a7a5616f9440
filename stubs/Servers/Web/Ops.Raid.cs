// Stands in for the game's web API server: boss raids. A stage's end (the client asks from world 2 on)
// may bring out a raid boss, a BOSS_RAID row rolled at its APPEAR_RATE (percent) while the finder has no
// raid open; the raid stays open for its LIMIT_SEC, for its finder and the finder's friends. Each entry
// fights the boss's HP left; the damage each joiner did is kept, the boss's fall clears the raid and
// pays the joiner the row's EXP, and a cleared raid's joiners take its REWARD_GOLD once from the reward
// tab.
using System;
using System.Collections.Generic;
using System.Linq;
using HTTP;

namespace Servers.Web
{
	public class RaidRecord
	{
		public int Id, DungeonId, Hp, MaxHp;
		public long FinderAid;
		public string FinderNick = string.Empty;
		public DateTime Ends;
		public string Status = string.Empty;	// "C" cleared, "F" failed (time out), else open
		public readonly List<long> Joiners = new List<long>();
		public readonly Dictionary<long, int> Damage = new Dictionary<long, int>(), Joins = new Dictionary<long, int>(), JoinedAt = new Dictionary<long, int>();
		public readonly List<long> Rewarded = new List<long>();
	}

	public partial class WebOps
	{
		// The reward tab of the raid bridge (its other tab lists the open raids), and the preparation
		// time the client takes off a raid's remaining time.
		const int RaidRewardTab = 1, RaidPreparation = 300;

		readonly List<RaidRecord> raids = new List<RaidRecord>();
		readonly Random raidRandom = new Random();

		/// <summary>
		/// The raids found so far, oldest first (a test takes back the ones its stages brought out).
		/// </summary>
		public List<RaidRecord> Raids
		{
			get { return raids; }
		}

		RaidRecord Raid(int id)
		{
			RaidRecord raid = raids.Find(r => r.Id == id);
			if (raid != null && raid.Status == string.Empty && DateTime.UtcNow >= raid.Ends)
				raid.Status = "F";
			return raid;
		}

		bool SeesRaid(PlayerRecord p, RaidRecord raid)
		{
			return raid.FinderAid == p.Aid || p.Friends.Contains(raid.FinderAid) || raid.Joiners.Contains(p.Aid);
		}

		[Op("check_raid", "check")]
		void RaidCheck(Call c)
		{
			PlayerRecord p = c.Player;
			if (raids.Exists(r => r.FinderAid == p.Aid && Raid(r.Id).Status == string.Empty))
			{
				c.Fail(ERRORCODE.BOSSRAID_ALREADY_OPEN);
				return;
			}
			int dungeon = 0;
			for (int id = 1; tables.Cell("BOSS_RAID", id, "NPC_CODE") != string.Empty; id++)
			{
				if (raidRandom.Next(100) < tables.Int("BOSS_RAID", id, "APPEAR_RATE"))
				{
					dungeon = id;
					break;
				}
			}
			if (dungeon == 0)
			{
				c.Fail(ERRORCODE.BOSSRAID_CREATE_RATE_CHECK_FAIL);
				return;
			}
			int hp = tables.Int("BOSS_RAID", dungeon, "BOSS_HP");
			raids.Add(new RaidRecord { Id = raids.Count + 1, DungeonId = dungeon, Hp = hp, MaxHp = hp, FinderAid = p.Aid, FinderNick = p.Name,
				Ends = DateTime.UtcNow.AddSeconds(tables.Int("BOSS_RAID", dungeon, "LIMIT_SEC")) });
			c.Put("dungeonid", dungeon);
		}

		[Op("raid_active_check", "activecheck")]
		void RaidActiveCheck(Call c)
		{
		}

		/// <summary>
		/// The open raids the account sees, or on the reward tab the ended raids it joined.
		/// </summary>
		[Op("raid_list", "list")]
		void RaidList(Call c)
		{
			PlayerRecord p = c.Player;
			bool rewards = c.Int("tabidx") == RaidRewardTab;
			JSONObject list = JSONObject.CreateArray();
			foreach (RaidRecord raid in raids.ToArray().Select(r => Raid(r.Id)))
			{
				if (!SeesRaid(p, raid) || (rewards ? raid.Status == string.Empty || !raid.Joiners.Contains(p.Aid) : raid.Status != string.Empty))
					continue;
				list.Put(JSONObject.CreateObject().Put("bossraidid", raid.Id).Put("dungeonid", raid.DungeonId).Put("remainhp", raid.Hp)
					.Put("remainsec", Math.Max(0, (int)(raid.Ends - DateTime.UtcNow).TotalSeconds)).Put("creaternick", raid.FinderNick)
					.Put("doreward", raid.Status == "C" ? "Y" : "N").Put("getreward", raid.Rewarded.Contains(p.Aid) ? "Y" : "N"));
			}
			c.Put("bosslist", list);
		}

		RaidRecord OpenRaid(Call c)
		{
			RaidRecord raid = Raid(c.Int("raidid"));
			if (raid == null || !SeesRaid(c.Player, raid))
				c.Fail(ERRORCODE.BOSSRAID_ID_NOT_FOUND);
			else if (raid.Status != string.Empty)
				c.Fail(raid.Status == "C" ? ERRORCODE.BOSSRAID_ALREADY_CLEARED : ERRORCODE.BOSSRAID_HAS_BEEN_CLOSED);
			else
				return raid;
			return null;
		}

		[Op("raid_join", "detail")]
		void RaidJoin(Call c)
		{
			RaidRecord raid = OpenRaid(c);
			if (raid == null)
				return;
			c.Put("bossraidid", raid.Id);
			c.Put("dungeonid", raid.DungeonId);
			c.Put("remainhp", raid.Hp);
		}

		[Op("raid_enter", "enter")]
		void RaidEnter(Call c)
		{
			RaidRecord raid = OpenRaid(c);
			if (raid == null)
				return;
			PlayerRecord p = c.Player;
			if (!raid.Joiners.Contains(p.Aid))
			{
				raid.Joiners.Add(p.Aid);
				raid.JoinedAt[p.Aid] = PlayerRecord.Now;
			}
			int joins;
			raid.Joins.TryGetValue(p.Aid, out joins);
			raid.Joins[p.Aid] = joins + 1;
			c.Put("account", p.AccountJson());
			c.Put("bossraidid", raid.Id);
			c.Put("remainhp", raid.Hp);
			c.Put("deletedlist", JSONObject.CreateArray());
		}

		/// <summary>
		/// The raid's record: the raid first, then its joiners by damage, the most first.
		/// </summary>
		JSONObject RaidDetail(RaidRecord raid)
		{
			JSONObject detail = JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("bossraidid", raid.Id).Put("dungeonid", raid.DungeonId)
				.Put("creaternick", raid.FinderNick).Put("remainhp", raid.Hp).Put("status", raid.Status)
				.Put("remaintime", raid.Status == string.Empty ? RaidPreparation + Math.Max(0, (int)(raid.Ends - DateTime.UtcNow).TotalSeconds) : 0));
			foreach (long aid in raid.Joiners.OrderByDescending(x => raid.Damage.ContainsKey(x) ? raid.Damage[x] : 0))
			{
				PlayerRecord joiner = Player(aid);
				CharacterRecord character = joiner != null ? joiner.Character(0) : null;
				int damage, joins;
				raid.Damage.TryGetValue(aid, out damage);
				raid.Joins.TryGetValue(aid, out joins);
				detail.Put(JSONObject.CreateObject().Put("joinernick", joiner != null ? joiner.Name : string.Empty).Put("joinerlevel", character != null ? character.Level : 1)
					.Put("joinerclass", character != null ? character.Class : 1).Put("damage", damage).Put("joineraid", aid).Put("raidjoinedcnt", joins).Put("raidjointime", raid.JoinedAt[aid]));
			}
			return detail;
		}

		[Op("raid_result", "result")]
		void RaidResult(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			RaidRecord raid = Raid(c.Int("raidid"));
			if (raid == null || !raid.Joiners.Contains(p.Aid))
			{
				c.Fail(ERRORCODE.BOSSRAID_ID_NOT_FOUND);
				return;
			}
			JSONObject before = BeforeInfo(p, character);
			if (raid.Status == string.Empty)
			{
				int damage = Math.Max(0, Math.Min(raid.Hp, c.Int("damage"))), done;
				raid.Hp -= damage;
				raid.Damage.TryGetValue(p.Aid, out done);
				raid.Damage[p.Aid] = done + damage;
				if (raid.Hp == 0)
				{
					raid.Status = "C";
					before.Put("levelup", GainExp(character, tables.Int("BOSS_RAID", raid.DungeonId, "EXP")));
				}
			}
			c.Put("raiddetail", RaidDetail(raid));
			c.Put("account", p.AccountJson());
			c.Put("beforeinfo", before);
			c.Put("character", CharacterJson(character));
		}

		[Op("raid_history", "detail")]
		void RaidHistory(Call c)
		{
			RaidRecord raid = Raid(c.Int("raidid"));
			if (raid == null || !SeesRaid(c.Player, raid))
			{
				c.Fail(ERRORCODE.BOSSRAID_ID_NOT_FOUND);
				return;
			}
			c.Put("raiddetail", RaidDetail(raid));
		}

		[Op("raid_reward", "reward")]
		void RaidReward(Call c)
		{
			PlayerRecord p = c.Player;
			RaidRecord raid = Raid(c.Int("raidid"));
			if (raid == null || raid.Status != "C" || !raid.Joiners.Contains(p.Aid))
			{
				c.Fail(ERRORCODE.BOSSRAID_ID_NOT_FOUND);
				return;
			}
			if (raid.Rewarded.Contains(p.Aid))
			{
				c.Fail(ERRORCODE.BOSSRAID_REWARD_ALREADY_GIVE);
				return;
			}
			raid.Rewarded.Add(p.Aid);
			c.Put("getitem", JSONObject.CreateArray().Put(Grant(p, GoldItem, tables.Int("BOSS_RAID", raid.DungeonId, "REWARD_GOLD"))));
			c.Put("account", p.AccountJson());
		}
	}
}
