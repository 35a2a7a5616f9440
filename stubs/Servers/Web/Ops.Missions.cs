// Stands in for the game's web API server: scenario stages. A start spends the stage's keys and the
// chosen boosts' coin (BOOSTER_GROUP); a cleared result pays its gold and exp (MISSION_STAGE, EXP
// tables), ranks the clear by time and records it;
// sweeps repeat a three-star clear; world chapter boxes pay once each (the raid boss a stage may bring:
// Ops.Raid.cs).
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public class StageRecord
	{
		public int WorldId;
		public int StageId;
		public int Rank;
		public int Count;
		public int Resets;
		public readonly int[] TaskValues = new int[3];
	}

	public partial class WebOps
	{
		// Without a MISSION_STAGE row a stage costs one key and pays this much gold.
		const int StageGold = 100;
		// The price of a reset of the day's tries.
		const int StageResetCash = 20;

		StageRecord Stage(PlayerRecord p, int worldId, int stageId)
		{
			StageRecord stage;
			if (!p.Stages.TryGetValue(stageId, out stage))
				p.Stages[stageId] = stage = new StageRecord { WorldId = worldId, StageId = stageId };
			return stage;
		}

		static JSONObject BeforeInfo(PlayerRecord p, CharacterRecord character)
		{
			return JSONObject.CreateObject().Put("beforekey", p.Key).Put("beforekeymax", PlayerRecord.KeyMax)
				.Put("beforeticket", p.Ticket).Put("beforeticketmax", PlayerRecord.TicketMax).Put("beforegold", p.Gold)
				.Put("beforelevel", character.Level).Put("beforeexp", character.Exp).Put("levelup", 0);
		}

		static JSONObject CharacterJson(CharacterRecord character)
		{
			return JSONObject.CreateObject().Put("cid", character.Cid).Put("level", character.Level).Put("Class", character.Class)
				.Put("passivesoulexp", character.PassiveSoulExp).Put("exp", character.Exp).Put("totalexp", character.Exp);
		}

		/// <summary>
		/// Adds exp and the levels it reaches (EXP.NEED_EXP of the next level, as the client reads the
		/// table); returns the levels gained.
		/// </summary>
		int GainExp(CharacterRecord character, int exp)
		{
			int levels = 0;
			character.Exp += exp;
			for (int need = tables.Int("EXP", character.Level + 1, "NEED_EXP"); need > 0 && character.Exp >= need; need = tables.Int("EXP", character.Level + 1, "NEED_EXP"))
			{
				character.Exp -= need;
				character.Level++;
				levels++;
			}
			return levels;
		}

		int StageKeys(int stageId)
		{
			return Math.Max(1, tables.Int("MISSION_STAGE", stageId, "PLAY_COIN"));
		}

		/// <summary>
		/// Pays one clear of the stage and returns the "getitem" list.
		/// </summary>
		JSONObject PayStage(PlayerRecord p, CharacterRecord character, int stageId, int pickedGold, out int levels)
		{
			levels = GainExp(character, tables.Int("MISSION_STAGE", stageId, "BEST_REWARD_EXP"));
			return JSONObject.CreateArray().Put(Grant(p, GoldItem, StageGoldOf(stageId) + Math.Max(0, pickedGold)));
		}

		int StageGoldOf(int stageId)
		{
			int gold = Math.Max(tables.Int("MISSION_STAGE", stageId, "BASE_REWARD_GOLD_MIN"), tables.Int("MISSION_STAGE", stageId, "BASE_REWARD_GOLD_MAX"));
			return gold > 0 ? gold : StageGold;
		}

		/// <summary>
		/// The reward cards not picked: the stage's two best rewards for the character's class
		/// (MISSION_STAGE BEST_REWARD_ITEM, BEST_REWARD_ITEM2), or its gold where the row names none.
		/// </summary>
		JSONObject StageCards(CharacterRecord character, int stageId)
		{
			JSONObject cards = JSONObject.CreateArray();
			foreach (string best in new[] { "", "2" })
			{
				int item = tables.Int("MISSION_STAGE", stageId, "BEST_REWARD_ITEM" + best + "_PC" + character.Class);
				cards.Put(item > 0
					? JSONObject.CreateObject().Put("itemid", item).Put("itemea", 1).Put("grade", tables.Int("MISSION_STAGE", stageId, "REWARD_GRADE" + best + "_PC" + character.Class))
					: JSONObject.CreateObject().Put("itemid", GoldItem).Put("itemea", StageGoldOf(stageId)).Put("grade", 1));
			}
			return cards;
		}

		[Op("request_scenario", "mission_start")]
		void MissionStart(Call c)
		{
			PlayerRecord p = c.Player;
			int keys = StageKeys(c.Int("stageid"));
			StageRecord stage = Stage(p, c.Int("worldid"), c.Int("stageid"));
			int tries = tables.Const("DEF_SENARIO_AUTOCLEAR_COUNT", 0);
			if (tries > 0 && stage.Count >= tries)
			{
				c.Fail(ERRORCODE.MISSION_TRY_COUNT_MAX);
				return;
			}
			if (p.Key < keys)
			{
				c.Fail(ERRORCODE.NO_KEY_ENTERDUNGEON);
				return;
			}
			// The chosen boosts (booster1-3) of the stage's BOOSTER_GROUP row, each for its coin.
			if (!PayBoosts(c, BoostPrice(c, tables.Int("MISSION_STAGE", c.Int("stageid"), "BOOST_ID"), "booster")))
				return;
			p.Key -= keys;
			stage.Count++;
			c.Put("key", p.Key);
			c.Put("keyremainchargesec", 0);
			c.Put("gold", p.Gold);
			c.Put("deletedlist", JSONObject.CreateArray());
		}

		[Op("request_scenario", "mission_result")]
		void MissionResult(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int stageId = c.Int("stageid");
			StageRecord stage = Stage(p, c.Int("worldid"), stageId);
			JSONObject before = BeforeInfo(p, character);
			JSONObject got = JSONObject.CreateArray();
			int rank = 0;
			if (c.Int("clear") == 1)
			{
				int time = c.Int("cleartime");
				int three = tables.Int("MISSION_STAGE", stageId, "GET_3_STAR_TIME");
				int two = tables.Int("MISSION_STAGE", stageId, "GET_2_STAR_TIME");
				rank = 1 + (two == 0 || time <= two ? 1 : 0) + (three == 0 || time <= three ? 1 : 0);
				int levels;
				got = PayStage(p, character, stageId, c.Int("gamemoney"), out levels);
				before.Put("levelup", levels);
				stage.Rank = Math.Max(stage.Rank, rank);
				for (int i = 0; i < 3; ++i)
					stage.TaskValues[i] = Math.Max(stage.TaskValues[i], c.Int("task" + (i + 1) + "value"));
				p.LastStageId = Math.Max(p.LastStageId, stageId);
			}
			c.Put("account", p.AccountJson());
			c.Put("character", CharacterJson(character));
			c.Put("beforeinfo", before);
			c.Put("getitem", got);
			c.Put("rank", rank);
			c.Put("taskinfo", TaskInfo(stage, rank));
			JSONObject first = got.Count > 0 ? got[0] : null;
			c.Put("showitem", JSONObject.CreateObject().Put("itemid", first != null ? first.GetInt("itemid") : GoldItem)
				.Put("itemea", first != null ? first.GetInt("itemea") : 0).Put("grade", 1).Put("invenseq", first != null ? first.GetInt("itemseq") : 0));
			c.Put("dummyitem", StageCards(character, stageId));
		}

		static JSONObject TaskInfo(StageRecord stage, int rank)
		{
			JSONObject task = JSONObject.CreateObject().Put("rank", rank).Put("resetcount", stage.Resets);
			for (int i = 0; i < 3; ++i)
				task.Put("task" + (i + 1), stage.Rank > i ? "Y" : "N").Put("task" + (i + 1) + "value", stage.TaskValues[i]);
			return task;
		}

		[Op("request_scenario", "mission_taskinfo")]
		void MissionTaskInfo(Call c)
		{
			StageRecord stage = Stage(c.Player, c.Int("worldid"), c.Int("stageid"));
			c.Put("currentcount", stage.Count);
			c.Put("taskinfo", TaskInfo(stage, stage.Rank));
		}

		/// <summary>
		/// The player's clears: every stage with its rank and tries, and each world's star total
		/// with the rewards taken.
		/// </summary>
		[Op("request_scenario", "mission_modeinfo")]
		[Op("request_scenario", "mission_clear_info")]
		void MissionModeInfo(Call c)
		{
			PlayerRecord p = c.Player;
			JSONObject stages = JSONObject.CreateArray();
			Dictionary<int, int> stars = new Dictionary<int, int>();
			int lastWorld = 1;
			foreach (StageRecord stage in p.Stages.Values)
			{
				if (stage.Rank == 0)
					continue;
				stages.Put(JSONObject.CreateObject().Put("worldid", stage.WorldId).Put("stageid", stage.StageId).Put("rank", stage.Rank)
					.Put("challengecount", stage.Count).Put("resetcount", stage.Resets));
				int sum;
				stars.TryGetValue(stage.WorldId, out sum);
				stars[stage.WorldId] = sum + stage.Rank;
				lastWorld = Math.Max(lastWorld, stage.WorldId);
			}
			AddDungeonStars(p, stars);
			JSONObject worlds = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> world in stars)
			{
				int taken;
				p.WorldRewards.TryGetValue(world.Key, out taken);
				worlds.Put(JSONObject.CreateObject().Put("worldid", world.Key).Put("rank", world.Value)
					.Put("reward1", taken & 1).Put("reward2", (taken >> 1) & 1));
			}
			c.Put("missionranklist", stages);
			c.Put("worldranklist", worlds);
			c.Put("guerrilladungeonranklist", DungeonList(p.DarkDungeons));
			c.Put("elitedungeonranklist", DungeonList(p.EliteDungeons));
			c.Put("lastworld", lastWorld);
		}

		/// <summary>
		/// Repeats a three-star clear sweep_count times for its keys.
		/// </summary>
		[Op("request_scenario", "mission_result_sweep")]
		void MissionSweep(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int stageId = c.Int("stageid");
			Sweep(c, Stage(p, c.Int("worldid"), stageId), 3, StageKeys(stageId), 0, got =>
			{
				int gained;
				foreach (JSONObject item in PayStage(p, character, stageId, 0, out gained).list)
					got.Put(item);
				return gained;
			});
		}

		/// <summary>
		/// Repeats a clear at the rank a sweep needs sweep_count times, each for its keys and a try
		/// (no try limit when tries is 0); payRun pays one clear into the got items and gives the
		/// levels it gained.
		/// </summary>
		void Sweep(Call c, StageRecord stage, int needRank, int keys, int tries, Func<JSONObject, int> payRun)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int count = Math.Max(1, c.Int("sweep_count"));
			if (stage == null || stage.Rank < needRank)
			{
				c.Fail(ERRORCODE.CANT_USE_SWEEPTICKET_NO_RANK_THREE);
				return;
			}
			if (tries > 0 && stage.Count + count > tries)
			{
				c.Fail(ERRORCODE.MISSION_TRY_COUNT_MAX);
				return;
			}
			if (p.Key < keys * count)
			{
				c.Fail(ERRORCODE.NO_KEY_ENTERDUNGEON);
				return;
			}
			JSONObject before = BeforeInfo(p, character);
			p.Key -= keys * count;
			stage.Count += count;
			JSONObject got = JSONObject.CreateArray();
			int levels = 0;
			for (int i = 0; i < count; ++i)
				levels += payRun(got);
			before.Put("levelup", levels);
			c.Put("account", p.AccountJson());
			c.Put("character", CharacterJson(character));
			c.Put("beforeinfo", before);
			c.Put("getitem", got);
		}

		[Op("request_scenario", "pve_count_reset")]
		void MissionReset(Call c)
		{
			PlayerRecord p = c.Player;
			if (p.Cash < StageResetCash)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= StageResetCash;
			StageRecord stage = Stage(p, c.Int("worldid"), c.Int("stageid") != 0 ? c.Int("stageid") : c.Int("dungeonid"));
			stage.Count = 0;
			stage.Resets++;
			c.Put("retruby", p.Cash);
			c.Put("currentresetcount", stage.Resets);
		}

		/// <summary>
		/// Pays a world's chapter box once (rewarddiv 1 at CONST DEF_SCENARIO_COMPLETE_GIFT_STEP1 stars,
		/// 2 at STEP2): the DROP_BOX row of its MISSION_WORLD column, each group's DROP_GROUP rows
		/// from its start id, their item and most count, as the client's box shows them.
		/// </summary>
		[Op("request_scenario", "mission_rank_reward")]
		void MissionRankReward(Call c)
		{
			PlayerRecord p = c.Player;
			int world = c.Int("worldid");
			int bit = c.Int("rewarddiv") == 2 ? 2 : 1;
			int taken, stars = 0;
			foreach (StageRecord stage in p.Stages.Values)
			{
				if (stage.WorldId == world)
					stars += stage.Rank;
			}
			p.WorldRewards.TryGetValue(world, out taken);
			if ((taken & bit) != 0)
			{
				c.Fail(ERRORCODE.ALREADY_GIVE_REWARD);
				return;
			}
			if (stars < ConstValue("DEF_SCENARIO_COMPLETE_GIFT_STEP" + bit))
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_RANK_SCORE_REWARD);
				return;
			}
			p.WorldRewards[world] = taken | bit;
			int box = tables.Int("MISSION_WORLD", world, bit == 1 ? "FIRST_CLEAR_GRUOP_ID" : "SECOND_CLEAR_GROUP_ID");
			JSONObject got = JSONObject.CreateArray();
			for (int group = 1; group <= 5; group++)
			{
				int start = tables.Int("DROP_BOX", box, "DROUP_GROUP_START_ID" + group);
				for (int row = start; row < start + tables.Int("DROP_BOX", box, "DROUP_GROUP_ID_NUM" + group); row++)
					got.Put(Grant(p, tables.Int("DROP_GROUP", row, "DROUP_ITEM_ID"), tables.Int("DROP_GROUP", row, "DROUP_MAX_NUM")));
			}
			c.Put("getitem", got);
			c.Put("account", p.AccountJson());
		}

		/// <summary>
		/// No exp bonus event is running.
		/// </summary>
		[Op("request_scenario", "ExpRate_info")]
		void ExpRateInfo(Call c)
		{
			c.Put("bonusRate", 0);
			c.Put("checkContents", 0);
			c.Put("openStart", 0);
			c.Put("openEnd", 0);
		}

		/// <summary>
		/// Revives the fallen character for DEF_PC_REVIVE_PRICE_RUBY crystal, which the client takes
		/// off its own count.
		/// </summary>
		[Op("request_scenario", "pve_revival")]
		void Revive(Call c)
		{
			int price = tables.Const("DEF_PC_REVIVE_PRICE_RUBY", 0);
			if (c.Player.Cash < price)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			c.Player.Cash -= price;
		}
	}
}
