// Stands in for the game's web API server: the elite dungeons (ELITE_DUNGEON) and the dark road
// (GUERILLA_DUNGEON). A start spends the dungeon's keys, one of its tries of the day and the chosen
// boosts' coin of BOOSTER_GROUP (the dark road also lends a bonus soul of the hero's class for the
// run); a cleared result pays its gold and exp,
// ranks the clear by time and records it, and the rank counts toward its world's stars. A sweep
// repeats a three-star dark road or elite clear (an elite one any clear where VIP_FAVOR's
// UNLOCK_1STARSWEEP allows): each run costs what a start does and pays what a clear does.
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		readonly Random bonusPick = new Random();

		static StageRecord Dungeon(Dictionary<int, StageRecord> dungeons, int worldId, int dungeonId)
		{
			StageRecord dungeon;
			if (!dungeons.TryGetValue(dungeonId, out dungeon))
				dungeons[dungeonId] = dungeon = new StageRecord { WorldId = worldId, StageId = dungeonId };
			return dungeon;
		}

		/// <summary>
		/// The played dungeons as the mode infos list them (stMissionInfo).
		/// </summary>
		static JSONObject DungeonList(Dictionary<int, StageRecord> dungeons)
		{
			JSONObject list = JSONObject.CreateArray();
			foreach (StageRecord d in dungeons.Values)
				list.Put(JSONObject.CreateObject().Put("worldid", d.WorldId).Put("dungeonid", d.StageId).Put("rank", d.Rank)
					.Put("challengecount", d.Count).Put("resetcount", d.Resets));
			return list;
		}

		/// <summary>
		/// A world's star total counts the ranks of its elite dungeons and dark road too (as the
		/// client's results add them).
		/// </summary>
		static void AddDungeonStars(PlayerRecord p, Dictionary<int, int> stars)
		{
			foreach (Dictionary<int, StageRecord> dungeons in new[] { p.EliteDungeons, p.DarkDungeons })
			{
				foreach (StageRecord d in dungeons.Values)
				{
					int sum;
					if (stars.TryGetValue(d.WorldId, out sum))
						stars[d.WorldId] = sum + d.Rank;
				}
			}
		}

		/// <summary>
		/// Spends a start of the dungeon: its keys, a try and the chosen boosts (booster1-3 of its
		/// BOOSTER_GROUP row); false (and the error) when none is left or a boost's coin is short.
		/// </summary>
		bool StartDungeon(Call c, StageRecord dungeon, int keys, int tries, int boosts)
		{
			PlayerRecord p = c.Player;
			if (tries > 0 && dungeon.Count >= tries)
			{
				c.Fail(ERRORCODE.MISSION_TRY_COUNT_MAX);
				return false;
			}
			if (p.Key < keys)
			{
				c.Fail(ERRORCODE.NO_KEY_ENTERDUNGEON);
				return false;
			}
			if (!PayBoosts(c, BoostPrice(c, boosts, "booster")))
				return false;
			p.Key -= keys;
			dungeon.Count++;
			c.Put("key", p.Key);
			c.Put("keyremainchargesec", 0);
			c.Put("gold", p.Gold);
			c.Put("deletedlist", JSONObject.CreateArray());
			return true;
		}

		/// <summary>
		/// The result of a dungeon run: a clear ranks by its time (three stars within the first time,
		/// two within the second), pays the gold and exp and keeps the best rank.
		/// </summary>
		void DungeonResult(Call c, StageRecord dungeon, int threeStarTime, int twoStarTime, int gold, int exp)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			JSONObject before = BeforeInfo(p, character);
			JSONObject got = JSONObject.CreateArray();
			int rank = 0;
			if (c.Int("clear") == 1)
			{
				int time = c.Int("cleartime");
				rank = 1 + (twoStarTime == 0 || time <= twoStarTime ? 1 : 0) + (threeStarTime == 0 || time <= threeStarTime ? 1 : 0);
				before.Put("levelup", GainExp(character, exp));
				got.Put(Grant(p, GoldItem, gold));
				dungeon.Rank = Math.Max(dungeon.Rank, rank);
			}
			c.Put("account", p.AccountJson());
			c.Put("character", CharacterJson(character));
			c.Put("beforeinfo", before);
			c.Put("getitem", got);
			c.Put("rank", rank);
		}

		/// <summary>
		/// The ELITE_DUNGEON row of a dungeon (the table's rows are numbered apart from their ids).
		/// </summary>
		int EliteRow(int dungeonId)
		{
			List<int> rows = tables.Ids("ELITE_DUNGEON", "DUNGEON_ID", dungeonId.ToString());
			return rows.Count > 0 ? rows[0] : 0;
		}

		[Op("request_scenario", "elite_modeinfo")]
		void EliteModeInfo(Call c)
		{
			c.Put("elitedungeonlist", DungeonList(c.Player.EliteDungeons));
			c.Put("laststage", c.Player.LastStageId);
			c.Put("selectedidx", 0);
		}

		[Op("request_scenario", "elite_start")]
		void EliteStart(Call c)
		{
			int row = EliteRow(c.Int("dungeonid"));
			StartDungeon(c, Dungeon(c.Player.EliteDungeons, c.Int("worldid"), c.Int("dungeonid")),
				Math.Max(1, tables.Int("ELITE_DUNGEON", row, "CONDITION_PLAY_COIN")), tables.Int("ELITE_DUNGEON", row, "TRY_VALUE"),
				tables.Int("ELITE_DUNGEON", row, "BOOST_ID"));
		}

		[Op("request_scenario", "elite_result")]
		void EliteResult(Call c)
		{
			int row = EliteRow(c.Int("dungeonid"));
			DungeonResult(c, Dungeon(c.Player.EliteDungeons, c.Int("worldid"), c.Int("dungeonid")),
				tables.Int("ELITE_DUNGEON", row, "STAR_3_TIME"), tables.Int("ELITE_DUNGEON", row, "STAR_2_TIME"),
				Math.Max(tables.Int("ELITE_DUNGEON", row, "REWARD_GOLD_MIN"), tables.Int("ELITE_DUNGEON", row, "REWARD_GOLD_MAX")),
				tables.Int("ELITE_DUNGEON", row, "BASE_REWARD_EXP"));
		}

		[Op("request_scenario", "dark_passage_start")]
		void DarkStart(Call c)
		{
			int id = c.Int("dungeonid");
			if (!StartDungeon(c, Dungeon(c.Player.DarkDungeons, c.Int("worldid"), id),
				Math.Max(1, tables.Int("GUERILLA_DUNGEON", id, "PLAY_COIN")), tables.Int("GUERILLA_DUNGEON", id, "TRY_VALUE"),
				tables.Int("GUERILLA_DUNGEON", id, "BOOST_ID")))
				return;
			// The bonus card: one of the class's grade 1 souls, lent for the run at the character's level.
			CharacterRecord character = c.Character;
			List<int> souls = tables.Ids("SOUL", "CLASS_TYPE", "pc" + character.Class);
			souls.RemoveAll(soul => tables.Int("SOUL", soul, "GRADE") != 1);
			int soulId = souls.Count > 0 ? souls[bonusPick.Next(souls.Count)] : 0;
			c.Put("bonus_soul", new SoulRecord { SoulId = soulId, Cid = character.Cid, ClassType = character.Class, Level = character.Level, StarLevel = 1 }.ToJson());
		}

		[Op("request_scenario", "dark_passage_result")]
		void DarkResult(Call c)
		{
			int id = c.Int("dungeonid");
			DungeonResult(c, Dungeon(c.Player.DarkDungeons, c.Int("worldid"), id),
				tables.Int("GUERILLA_DUNGEON", id, "GET_3_STAR_TIME"), tables.Int("GUERILLA_DUNGEON", id, "GET_2_STAR_TIME"),
				Math.Max(tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_GOLD_MIN"), tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_GOLD_MAX")),
				tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_EXP"));
		}

		/// <summary>
		/// Repeats a clear of a dungeon at the rank its sweep needs sweep_count times, each for a
		/// start's keys and try and a clear's gold and exp.
		/// </summary>
		void SweepDungeon(Call c, StageRecord dungeon, int needRank, int keys, int tries, int gold, int exp)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			Sweep(c, dungeon, needRank, keys, tries, got =>
			{
				int levels = GainExp(character, exp);
				got.Put(Grant(p, GoldItem, gold));
				return levels;
			});
		}

		/// <summary>
		/// The dark road's sweep needs a three-star clear.
		/// </summary>
		[Op("request_scenario", "dark_passage_result_sweep")]
		void DarkSweep(Call c)
		{
			int id = c.Int("dungeonid");
			StageRecord dungeon;
			c.Player.DarkDungeons.TryGetValue(id, out dungeon);
			SweepDungeon(c, dungeon, 3, Math.Max(1, tables.Int("GUERILLA_DUNGEON", id, "PLAY_COIN")), tables.Int("GUERILLA_DUNGEON", id, "TRY_VALUE"),
				Math.Max(tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_GOLD_MIN"), tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_GOLD_MAX")),
				tables.Int("GUERILLA_DUNGEON", id, "BASE_REWARD_EXP"));
		}

		/// <summary>
		/// An elite dungeon's sweep needs a three-star clear, or any clear where VIP_FAVOR's
		/// UNLOCK_1STARSWEEP allows it (as the elite lobby's Sweep button checks).
		/// </summary>
		[Op("request_scenario", "elite_result_sweep")]
		void EliteSweep(Call c)
		{
			int row = EliteRow(c.Int("dungeonid"));
			StageRecord dungeon;
			c.Player.EliteDungeons.TryGetValue(c.Int("dungeonid"), out dungeon);
			SweepDungeon(c, dungeon, VipValue("UNLOCK_1STARSWEEP", c.Player.VipLevel) > 0 ? 1 : 3,
				Math.Max(1, tables.Int("ELITE_DUNGEON", row, "CONDITION_PLAY_COIN")), tables.Int("ELITE_DUNGEON", row, "TRY_VALUE"),
				Math.Max(tables.Int("ELITE_DUNGEON", row, "REWARD_GOLD_MIN"), tables.Int("ELITE_DUNGEON", row, "REWARD_GOLD_MAX")),
				tables.Int("ELITE_DUNGEON", row, "BASE_REWARD_EXP"));
		}
	}
}
