// Stands in for the game's web API server: PvP opening times and the rankings, made from the records
// of this server's accounts (PvP points, wins and losses by PvP type; the played character's war point
// for the character ranking), the reward of a 1vs1 rank (its BATTLE_REWARD day row, mailed once a day)
// and the gear a character brings into a battle of the socket game server.
using System;
using System.Collections.Generic;
using CALRERO;

namespace Servers.Web
{
	public partial class WebOps
	{
		static int SecondsOfDay
		{
			get { return (int)DateTime.Now.TimeOfDay.TotalSeconds; }
		}

		/// <summary>
		/// Every PvP mode is open all day, in two windows (the 1vs1 lobby shows the second one).
		/// </summary>
		[Op("request_pvp", "get_pvp_open")]
		void PvpOpen(Call c)
		{
			JSONObject times = JSONObject.CreateArray();
			foreach (PVP_TYPE type in new[] { PVP_TYPE.MATCH_FREE, PVP_TYPE.MATCH_1VS1, PVP_TYPE.MATCH_GUILD, PVP_TYPE.MATCH_RUBY_PVP, PVP_TYPE.MATCH_FRIEND_1VS1, PVP_TYPE.MATCH_PARTY, PVP_TYPE.MATCH_OVERLORD, PVP_TYPE.MATCH_TEAM })
			{
				times.Put(JSONObject.CreateObject().Put("pvp_type", (int)type).Put("starttime", 0).Put("endtime", 12 * 60 * 60 - 1));
				times.Put(JSONObject.CreateObject().Put("pvp_type", (int)type).Put("starttime", 12 * 60 * 60).Put("endtime", 24 * 60 * 60 - 1));
			}
			c.Put("pvp_server_time", SecondsOfDay);
			c.Put("pvp_open_time", times);
		}

		/// <summary>
		/// The accounts with characters, best first: by the PvP type's points, or for WARPOINT by the
		/// played character's war point.
		/// </summary>
		List<PlayerRecord> Ranked(int type, Predicate<PlayerRecord> which)
		{
			List<PlayerRecord> list = new List<PlayerRecord>();
			foreach (PlayerRecord p in players.Values)
			{
				if (p.Characters.Count > 0 && which(p))
					list.Add(p);
			}
			list.Sort((a, b) => Point(b, type).CompareTo(Point(a, type)));
			return list;
		}

		/// <summary>The account's ranking point: the PvP type's points, or the played character's war point (in the client's units).</summary>
		int Point(PlayerRecord p, int type)
		{
			return type == (int)PVP_TYPE.WARPOINT ? WarPoint(p.Aid, p.Character(0).Cid) : p.Pvp(type)[0];
		}

		JSONObject RankEntry(PlayerRecord p, int type, int rank)
		{
			int[] score = p.Pvp(type);
			CharacterRecord character = p.Character(0);
			return JSONObject.CreateObject().Put("aid", p.Aid).Put("username", p.Name).Put("rank", rank)
				.Put("point", Point(p, type)).Put("first_value", score[1]).Put("second_value", score[2])
				.Put("level", character.Level).Put("Class", character.Class);
		}

		void RankReply(Call c, string listKey, int type, List<PlayerRecord> ranked, int from, int count)
		{
			JSONObject list = JSONObject.CreateArray();
			for (int i = Math.Max(0, from); i < ranked.Count && list.Count < count; ++i)
				list.Put(RankEntry(ranked[i], type, i + 1));
			int mine = ranked.IndexOf(c.Player);
			c.Put(listKey, list);
			c.Put("my_pvp_rank", RankEntry(c.Player, type, mine + 1));
			c.Put("my_pvp_play_info", JSONObject.CreateObject().Put("total_rank_player", ranked.Count));
			c.Put("my_pvp_play_last_week_info", RankEntry(c.Player, type, 0));
			c.Put("achieve_pvp_new", 0);
		}

		[Op("request_pvp", "pvp_rank")]
		[Op("request_pvp", "pvp_rank_lastweek")]
		void PvpRank(Call c)
		{
			int type = c.Int("pvp_type");
			int count = c.Int("rank_count") > 0 ? c.Int("rank_count") : 100;
			RankReply(c, "top_pvp_rank_list", type, Ranked(type, p => true), c.Int("rank_pos") - 1, count);
		}

		[Op("request_pvp", "character_rank")]
		void CharacterRank(Call c)
		{
			RankReply(c, "top_pvp_rank_list", (int)PVP_TYPE.WARPOINT, Ranked((int)PVP_TYPE.WARPOINT, p => true), 0, 100);
		}

		[Op("request_pvp", "friend_rank")]
		void FriendRank(Call c)
		{
			int type = c.Int("rank_type");
			RankReply(c, "friend_pvp_rank_list", type, Ranked(type, p => p == c.Player || c.Player.Friends.Contains(p.Aid)), 0, 100);
		}

		/// <summary>
		/// The BATTLE_REWARD row of the day's reward (period 1) of a 1vs1 rank, which lies between the
		/// row's first and last rank (0: no last); 0 when no row holds it.
		/// </summary>
		int RankRewardRow(int rank)
		{
			foreach (int id in tables.Ids("BATTLE_REWARD", "V1", "BattleType_1VS1"))
			{
				int first = tables.Int("BATTLE_REWARD", id, "V5"), last = tables.Int("BATTLE_REWARD", id, "V6");
				if (tables.Int("BATTLE_REWARD", id, "V4") == 1 && rank >= first && (last == 0 || rank <= last))
					return id;
			}
			return 0;
		}

		int RankRewardRow(PlayerRecord p)
		{
			return RankRewardRow(Ranked((int)PVP_TYPE.MATCH_1VS1, x => true).IndexOf(p) + 1);
		}

		/// <summary>
		/// A PvP mode's reward window: the mode's goals (none here), the reward of the player's 1vs1
		/// rank, and the 1VS1REAL_GRADE grade of its points (also as the highest: no other is kept).
		/// </summary>
		[Op("request_event", "pvp_achieve_list")]
		void PvpAchieveList(Call c)
		{
			int type = c.Int("pvp_type"), points = c.Player.Pvp(type)[0], grade = 0;
			JSONObject items = JSONObject.CreateArray();
			int row = type == (int)PVP_TYPE.MATCH_1VS1 ? RankRewardRow(c.Player) : 0;
			if (row != 0)
				items.Put(JSONObject.CreateObject().Put("itemid", tables.Int("BATTLE_REWARD", row, "V7")).Put("itemea", tables.Int("BATTLE_REWARD", row, "V8")).Put("itemgrade", 0));
			for (int id = 1; tables.Cell("1VS1REAL_GRADE", id, "Grade") != string.Empty; id++)
			{
				if (points >= tables.Int("1VS1REAL_GRADE", id, "StartPoint") && points <= tables.Int("1VS1REAL_GRADE", id, "EndPoint"))
					grade = tables.Int("1VS1REAL_GRADE", id, "Grade");
			}
			c.Put("achieve_list", JSONObject.CreateArray());
			c.Put("rank_reward_list", items);
			c.Put("set_grade", grade);
			c.Put("high_grade", grade);
		}

		/// <summary>
		/// The socket game server's claim of the reward of the account's 1vs1 rank: it goes to the
		/// mailbox once a day. 0 when sent, 1 when it was already today, 2 when no reward fits.
		/// </summary>
		public int RankReward(long aid)
		{
			PlayerRecord p = Player(aid);
			int row = p != null ? RankRewardRow(p) : 0;
			if (row == 0)
				return 2;
			if (p.RankRewarded)
				return 1;
			p.RankRewarded = true;
			SendMail(p, 0, "1vs1", "1vs1 rank reward", tables.Int("BATTLE_REWARD", row, "V7"), tables.Int("BATTLE_REWARD", row, "V8"));
			return 0;
		}

		/// <summary>
		/// The gear a character joins a battle with (the socket game server's CharacterGear): the
		/// weapon and the other pieces it wears in the account's record.
		/// </summary>
		public stJoinCharacter JoinGear(long aid, long cid, stJoinCharacter character)
		{
			PlayerRecord p = Player(aid);
			if (p == null)
				return character;
			int part = 0;
			foreach (ItemRecord item in p.Items.ToArray())
			{
				if (item.EquipCid != cid)
					continue;
				IDGL gear = new IDGL(item.ItemId, item.Grade, item.Level);
				if (tables.EquipPos(item.ItemId) == "EquipPosition_Weapon")
					character.weapon = gear;
				else if (part < character.parts.Length)
					character.parts[part++] = gear;
			}
			return character;
		}
	}
}
