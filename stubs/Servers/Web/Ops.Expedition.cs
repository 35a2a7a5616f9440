// Stands in for the game's web API server: the gold expedition (EXPEDITION_DUNGEON), fifteen stages a
// run. Each stage's enemy team is a mirror of the player's strongest hero (its gear, legendary weapons
// and souls), named after the player; the heroes' and the enemy's hit points carry over from fight to fight. A start
// spends the stage's tickets and the chosen boosts' coin (BOOSTER_GROUP); a won fight pays its
// expedition points and first reward item and opens the next stage; a start over goes back to stage 1.
// The guild hall: a player offers one hero to the guild's mates and takes it back with what its hires
// earned; a mate's offered hero is hired into the run for its gold (one in place of a hired hero for
// DEF_EXPEDITION_HIRE_RUBY_COST crystal), which goes to its owner.
using System;
using System.Collections.Generic;
using CALRERO;
using HTTP;

namespace Servers.Web
{
	public class ExpeditionRecord
	{
		public int ClearStage;
		public int Resets;
		public readonly long[] Group = new long[3];
		// Hit points left by cid; a hero not listed is whole.
		public readonly Dictionary<long, int> Hp = new Dictionary<long, int>();
		// The current stage's enemy hit points, -1 while untouched.
		public int EnemyHp = -1;
		// The hero offered to the guild's mates (0 when none), since when (Unix seconds) and what its
		// hires earned.
		public long OfferedCid;
		public int OfferedAt, OfferedIncome;
		// The guild mate's hero hired into the run, by its owner and cid (0 when none).
		public long HiredAid, HiredCid;
	}

	public partial class WebOps
	{
		const int ExpeditionStages = 15;
		// The stand-in's guild hero rules: a hire's gold by the hero's level, and how long an offered
		// hero stays before it can be taken back.
		const int HireGoldPerLevel = 100;
		const int OfferSeconds = 1800;

		/// <summary>
		/// The EXPEDITION_DUNGEON row of the stage for a hero of this level, or 0.
		/// </summary>
		int ExpeditionRow(int stage, int level)
		{
			foreach (int id in tables.Ids("EXPEDITION_DUNGEON", "STAGE_NUM", stage.ToString()))
			{
				if (tables.Int("EXPEDITION_DUNGEON", id, "MIN_LEVEL") <= level && level <= tables.Int("EXPEDITION_DUNGEON", id, "MAX_LEVEL"))
					return id;
			}
			return 0;
		}

		/// <summary>
		/// The hero the enemy teams mirror: the highest level one.
		/// </summary>
		static CharacterRecord Strongest(PlayerRecord p)
		{
			CharacterRecord best = p.Characters[0];
			foreach (CharacterRecord c in p.Characters)
			{
				if (c.Level > best.Level)
					best = c;
			}
			return best;
		}

		/// <summary>
		/// A hero's whole hit points: the client's maximum (its level's PC_STAT HP with its gear's,
		/// souls' and legendary weapons'), as the war point counts it.
		/// </summary>
		int MaxHp(PlayerRecord p, CharacterRecord c)
		{
			int hp;
			WarPoint(p.Aid, c.Cid, out hp);
			return hp;
		}

		int HpLeft(PlayerRecord p, CharacterRecord c)
		{
			int hp;
			return p.Expedition.Hp.TryGetValue(c.Cid, out hp) ? hp : MaxHp(p, c);
		}

		[Op("gold_expedition", "lobby")]
		void ExpeditionLobby(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord enemy = Strongest(p);
			JSONObject stages = JSONObject.CreateArray();
			for (int i = 0; i < ExpeditionStages; i++)
				stages.Put(JSONObject.CreateObject().Put("enemy_main_charinfo", JSONObject.CreateObject().Put("level", enemy.Level).Put("class_type", enemy.Class)));
			JSONObject heroes = JSONObject.CreateArray();
			foreach (CharacterRecord hero in p.Characters)
				heroes.Put(JSONObject.CreateObject().Put("cid", hero.Cid).Put("class_type", hero.Class).Put("level", hero.Level)
					.Put("curhp", HpLeft(p, hero)).Put("warpoint", 0));
			JSONObject group = JSONObject.CreateObject();
			for (int i = 0; i < 3; i++)
				group.Put("cid" + (i + 1), p.Expedition.Group[i]);
			c.Put("reset_count", p.Expedition.Resets);
			c.Put("clear_stage", p.Expedition.ClearStage);
			c.Put("stage_info", stages);
			c.Put("my_character_info", heroes);
			c.Put("ge_character_group", group);
		}

		/// <summary>
		/// Starts the run over from stage 1, every hero and the enemy whole again, free of charge and
		/// as many times a day as VIP_FAVOR DUNGEONCOUNT_RESET_EXPEDITION gives the account's VIP level
		/// (always 0 here); the answer is the lobby's.
		/// </summary>
		[Op("gold_expedition", "resetge")]
		void ExpeditionReset(Call c)
		{
			ExpeditionRecord run = c.Player.Expedition;
			if (run.Resets >= VipValue("DUNGEONCOUNT_RESET_EXPEDITION", c.Player.VipLevel))
			{
				c.Fail(ERRORCODE.GOLDEXPEDITION_EXCESS_RESET_COUNT);
				return;
			}
			run.Resets++;
			run.ClearStage = 0;
			run.Hp.Clear();
			run.EnemyHp = -1;
			ExpeditionLobby(c);
		}

		[Op("gold_expedition", "set_ge_group")]
		void ExpeditionGroup(Call c)
		{
			for (int i = 0; i < 3; i++)
				c.Player.Expedition.Group[i] = c.Long("cid" + (i + 1));
		}

		/// <summary>
		/// The stage's enemy team (a mirror of the strongest hero with its gear and souls) and what
		/// is left of its hit points.
		/// </summary>
		[Op("gold_expedition", "stage")]
		void ExpeditionStage(Call c)
		{
			PlayerRecord p = c.Player;
			c.Put("stage", c.Int("stage"));
			c.Put("enemy_username", p.Name + "'");
			c.Put("enemy_char_info", JSONObject.CreateArray().Put(MirrorJson(p, Strongest(p))));
			c.Put("enemy_hp_info", JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("curhp", p.Expedition.EnemyHp)));
		}

		/// <summary>
		/// An enemy of "enemy_char_info" mirroring the character: its level, class, gear, legendary
		/// weapons and souls, all that the war point counts.
		/// </summary>
		JSONObject MirrorJson(PlayerRecord p, CharacterRecord enemy)
		{
			JSONObject gear = JSONObject.CreateArray();
			foreach (ItemRecord item in p.Items)
			{
				if (item.EquipCid == enemy.Cid)
					gear.Put(item.ToJson().Put("cid", enemy.Cid));
			}
			return JSONObject.CreateObject().Put("cid", enemy.Cid).Put("level", enemy.Level)
				.Put("Class", enemy.Class).Put("warpoint", 0).Put("equiplist", gear).Put("equip_ultimate", Ultimates(p, enemy.Cid))
				.Put("equip_active_soul", p.SoulList(s => !s.Passive && s.Cid == enemy.Cid && s.Slot > 0))
				.Put("equip_passive_soul", p.SoulList(s => s.Passive && s.Cid == enemy.Cid && s.Slot > 0));
		}

		/// <summary>
		/// The price by coin of the boosts a start chose (field1-3 set) from its BOOSTER_GROUP row.
		/// </summary>
		Dictionary<eItemBuyPriceType, int> BoostPrice(Call c, int boosts, string field)
		{
			Dictionary<eItemBuyPriceType, int> price = new Dictionary<eItemBuyPriceType, int>();
			for (int i = 1; i <= 3; i++)
			{
				if (c.Int(field + i) == 0)
					continue;
				eItemBuyPriceType coin = (eItemBuyPriceType)Enum.Parse(typeof(eItemBuyPriceType), tables.Cell("BOOSTER_GROUP", boosts, "BOOST" + i + "_COINTYPE"));
				int sum;
				price.TryGetValue(coin, out sum);
				price[coin] = sum + tables.Int("BOOSTER_GROUP", boosts, "BOOST" + i + "_COINVALUE");
			}
			return price;
		}

		/// <summary>
		/// Spends the boosts' price; false (and the error) when a coin is short.
		/// </summary>
		static bool PayBoosts(Call c, Dictionary<eItemBuyPriceType, int> price)
		{
			foreach (KeyValuePair<eItemBuyPriceType, int> pair in price)
			{
				if (Balance(c.Player, pair.Key, 0) < pair.Value)
				{
					c.Fail(pair.Key == eItemBuyPriceType.PriceType_PayGold ? ERRORCODE.NOT_ENOUGH_GOLD : ERRORCODE.NOT_ENOUGH_CASH);
					return false;
				}
			}
			foreach (KeyValuePair<eItemBuyPriceType, int> pair in price)
				Balance(c.Player, pair.Key, -pair.Value);
			return true;
		}

		[Op("gold_expedition", "playstart")]
		void ExpeditionStart(Call c)
		{
			PlayerRecord p = c.Player;
			int stage = c.Int("stage"), row = ExpeditionRow(stage, c.Character.Level);
			int tickets = tables.Int("EXPEDITION_DUNGEON", row, "CONDITION_TICKET");
			// The chosen boosts (boost1-3) of the stage's BOOSTER_GROUP row, each for its coin.
			Dictionary<eItemBuyPriceType, int> price = BoostPrice(c, tables.Int("EXPEDITION_DUNGEON", row, "BOOST_ID"), "boost");
			if (stage != p.Expedition.ClearStage + 1)
			{
				c.Fail(ERRORCODE.GOLDEXPEDITION_FAIL_STAGE_PLAYSTART);
				return;
			}
			p.ChargeTickets();
			if (p.Ticket < tickets)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_TICKET);
				return;
			}
			if (!PayBoosts(c, price))
				return;
			p.Ticket -= tickets;
			c.Put("retticket", p.Ticket);
			c.Put("deletedlist", JSONObject.CreateArray());
		}

		/// <summary>
		/// Keeps the fight's hit points; when the enemy team is down the stage is cleared and pays
		/// its expedition points and its first reward item for the hero's class.
		/// </summary>
		[Op("gold_expedition", "playresult")]
		void ExpeditionResult(Call c)
		{
			PlayerRecord p = c.Player;
			ExpeditionRecord run = p.Expedition;
			JSONObject mine = c.Param["mycharinfo"];
			for (int i = 0; mine != null && i < mine.Count; i++)
			{
				if (mine[i].GetLong("cid") != 0)
					run.Hp[mine[i].GetLong("cid")] = mine[i].GetInt("curhp");
			}
			JSONObject enemies = c.Param["enemycharinfo"];
			bool won = enemies != null && enemies.Count > 0;
			for (int i = 0; enemies != null && i < enemies.Count; i++)
			{
				run.EnemyHp = enemies[i].GetInt("curhp");
				won &= run.EnemyHp == 0;
			}
			JSONObject got = JSONObject.CreateArray();
			if (won)
			{
				CharacterRecord hero = c.Character;
				int row = ExpeditionRow(c.Int("stage"), hero.Level);
				run.ClearStage = c.Int("stage");
				run.EnemyHp = -1;
				p.Points["expedition_point"] = p.Point("expedition_point") + tables.Int("EXPEDITION_DUNGEON", row, "BASE_REWARD_POINT");
				int item = tables.Int("EXPEDITION_DUNGEON", row, "BEST_REWARD_ITEM1_PC" + hero.Class);
				if (item != 0)
					got.Put(Grant(p, item, 1));
			}
			c.Put("retexpoint", p.Point("expedition_point"));
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
			c.Put("getitem", got);
		}

		static CharacterRecord Offered(PlayerRecord p)
		{
			return p.Expedition.OfferedCid == 0 ? null : p.Characters.Find(h => h.Cid == p.Expedition.OfferedCid);
		}

		static JSONObject HeroJson(CharacterRecord hero)
		{
			return JSONObject.CreateObject().Put("cid", hero.Cid).Put("class_type", hero.Class).Put("level", hero.Level);
		}

		[Op("gold_expedition", "registerlist")]
		void ExpeditionOfferList(Call c)
		{
			ExpeditionRecord run = c.Player.Expedition;
			CharacterRecord hero = Offered(c.Player);
			JSONObject list = JSONObject.CreateArray();
			if (hero != null)
				list.Put(JSONObject.CreateObject().Put("char_info", HeroJson(hero)).Put("income_gold", run.OfferedIncome).Put("regtime", PlayerRecord.Now - run.OfferedAt));
			c.Put("my_mercenary_info", list);
		}

		[Op("gold_expedition", "mercenaryregister")]
		void ExpeditionOffer(Call c)
		{
			ExpeditionRecord run = c.Player.Expedition;
			if (Guild(c.Player) == null)
				c.Fail(ERRORCODE.GE_MERCENARY_REGIST_FAIL_NO_GUILD);
			else if (run.OfferedCid != 0)
				c.Fail(ERRORCODE.GOLDEXPEDITION_GUILD_MERCENARY_ONLYONE);
			else if (!c.Player.Characters.Exists(h => h.Cid == c.Long("cid")))
				c.Fail(ERRORCODE.GE_MERCENARY_INFO_NOT_FOUND);
			else
			{
				run.OfferedCid = c.Long("cid");
				run.OfferedAt = PlayerRecord.Now;
				run.OfferedIncome = 0;
			}
		}

		/// <summary>Takes the offered hero back, half an hour after it was offered, with its earnings.</summary>
		[Op("gold_expedition", "mercenarycall")]
		void ExpeditionTakeBack(Call c)
		{
			PlayerRecord p = c.Player;
			if (p.Expedition.OfferedCid == 0 || p.Expedition.OfferedCid != c.Long("cid"))
			{
				c.Fail(ERRORCODE.GE_MERCENARY_INFO_NOT_FOUND);
				return;
			}
			if (PlayerRecord.Now - p.Expedition.OfferedAt < OfferSeconds)
			{
				c.Fail(ERRORCODE.GOLDEXPEDITION_GUILD_MERCENARY_CALL_HALFHOUR);
				return;
			}
			p.Gold += p.Expedition.OfferedIncome;
			p.Expedition.OfferedCid = 0;
			p.Expedition.OfferedIncome = 0;
			c.Put("retgold", p.Gold);
		}

		/// <summary>The heroes the player's guild mates offered, with their owners and hire gold.</summary>
		[Op("gold_expedition", "mercenarylist")]
		void ExpeditionMercenaries(Call c)
		{
			GuildRecord guild = Guild(c.Player);
			JSONObject list = JSONObject.CreateArray();
			foreach (long aid in guild != null ? guild.Members : new List<long>())
			{
				PlayerRecord mate = Player(aid);
				CharacterRecord hero = Offered(mate);
				if (aid == c.Aid || hero == null)
					continue;
				int hp, warpoint = WarPoint(aid, hero.Cid, out hp);
				list.Put(JSONObject.CreateObject().Put("char_info", HeroJson(hero).Put("maxhp", hp).Put("warpoint", warpoint))
					.Put("income_gold", hero.Level * HireGoldPerLevel).Put("aid", aid).Put("ally_username", mate.Name));
			}
			c.Put("guild_mercenary_info", list);
		}

		/// <summary>
		/// Hires a guild mate's offered hero into the run, in place of any hired before: the first
		/// for the hero's gold, a later one for DEF_EXPEDITION_HIRE_RUBY_COST crystal (as the guild
		/// hall prices it); the owner earns the hero's gold.
		/// </summary>
		[Op("gold_expedition", "mercenaryemploy")]
		void ExpeditionHire(Call c)
		{
			PlayerRecord p = c.Player, mate = Player(c.Long("mercenary_aid"));
			GuildRecord guild = Guild(p);
			CharacterRecord hero = mate == null || mate == p || guild == null || guild.Id != c.Long("mercenary_gid") || mate.GuildId != guild.Id ? null : Offered(mate);
			if (hero == null || hero.Cid != c.Long("mercenary_cid"))
			{
				c.Fail(ERRORCODE.GE_MERCENARY_INFO_NOT_FOUND);
				return;
			}
			int gold = hero.Level * HireGoldPerLevel, cash = 0;
			if (p.Expedition.HiredCid != 0)
			{
				cash = tables.Const("DEF_EXPEDITION_HIRE_RUBY_COST", 0);
				if (p.Cash < cash)
				{
					c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
					return;
				}
			}
			else if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			p.Cash -= cash;
			p.Gold -= cash == 0 ? gold : 0;
			mate.Expedition.OfferedIncome += gold;
			p.Expedition.HiredAid = mate.Aid;
			p.Expedition.HiredCid = hero.Cid;
			c.Put("retgold", p.Gold);
			c.Put("retruby", p.Cash);
		}
	}
}
