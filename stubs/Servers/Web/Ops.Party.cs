// Stands in for the game's web API server: the account side of the party dungeons, which the socket game
// server runs. It gives the game server a member's sheet, the dungeons' daily tries (PARTY_DUNGEON
// TRY_VALUE) and what each was played, and pays a clear (PARTY_DUNGEON REWARD_EXP and gold); the party
// dungeon lobby lists the dungeons cleared.
using System;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>
		/// A party member as the party packets show it: the account's name and its selected character.
		/// </summary>
		public stPartyFriend PartyMember(long aid)
		{
			PlayerRecord p = Player(aid);
			CharacterRecord character = p != null ? p.Character(0) : null;
			return new stPartyFriend { AID = aid, CLASS = character != null ? character.Class : 0, LEVEL = character != null ? character.Level : 1,
				userName = p != null ? p.Name : string.Empty };
		}

		/// <summary>
		/// The party dungeons' play counts (BATTLE_PARTY), one entry a dungeon of PARTY_DUNGEON (keys 1 to n):
		/// what the account played of each, of its daily tries.
		/// </summary>
		public scPvpPlayCount PartyPlayCounts(long aid)
		{
			PlayerRecord p = Player(aid);
			int maps = 0;
			while (tables.Cell("PARTY_DUNGEON", maps + 1, "NAMEING") != string.Empty)
				maps++;
			scPvpPlayCount counts = new scPvpPlayCount { PvpType = (int)CALRERO.PLAY_SUB_MODE.BATTLE_PARTY, DataCount = maps, PlayCountOfMode = new stUserPlayCount[maps] };
			for (int i = 0; i < maps; ++i)
			{
				int played = 0;
				if (p != null)
					p.PartyPlays.TryGetValue(i + 1, out played);
				counts.PlayCountOfMode[i] = new stUserPlayCount { MatchType = counts.PvpType, MapIndex = i + 1, DailyPlayCount = played,
					DailyPlayLimitCount = tables.Int("PARTY_DUNGEON", i + 1, "TRY_VALUE") };
			}
			return counts;
		}

		/// <summary>
		/// The HP of the dungeon's boss (PARTY_DUNGEON BOOS_HP).
		/// </summary>
		public int PartyBossHp(int mapIndex)
		{
			return tables.Int("PARTY_DUNGEON", mapIndex, "BOOS_HP");
		}

		/// <summary>
		/// Counts a play of the dungeon; a clear pays the member's character the dungeon's exp and gold.
		/// Returns the result's drop box (its "getitem", the character's exp and level before and after).
		/// </summary>
		public string PartyResult(long aid, long cid, int mapIndex, bool cleared, out int exp, out int gold, out int level)
		{
			exp = gold = level = 0;
			PlayerRecord p = Player(aid);
			CharacterRecord character = p != null ? p.Character(cid) : null;
			if (character == null)
				return "{}";
			int played;
			p.PartyPlays.TryGetValue(mapIndex, out played);
			p.PartyPlays[mapIndex] = played + 1;
			JSONObject box = JSONObject.CreateObject().Put("before_exp", character.Exp).Put("before_level", character.Level);
			JSONObject got = JSONObject.CreateArray();
			if (cleared)
			{
				p.PartyClears[mapIndex] = 1;
				exp = tables.Int("PARTY_DUNGEON", mapIndex, "REWARD_EXP");
				gold = Math.Max(tables.Int("PARTY_DUNGEON", mapIndex, "REWARD_COLD_MIN1"), tables.Int("PARTY_DUNGEON", mapIndex, "REWARD_COLD_MAX1"));
				GainExp(character, exp);
				got.Put(Grant(p, GoldItem, gold));
			}
			level = character.Level;
			return box.Put("getitem", got).Put("exp", character.Exp).Put("level", character.Level).ToString();
		}

		/// <summary>
		/// The party dungeons the account has cleared.
		/// </summary>
		[Op("request_pvp", "party_dungeon_clearlist")]
		void PartyDungeonClears(Call c)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (int map in c.Player.PartyClears.Keys)
				list.Put(JSONObject.CreateObject().Put("map_index", map).Put("clear", 1));
			c.Put("party_dungeon_clear_list", list);
		}
	}
}
