// Stands in for the game's web API server: soul gear. A skill soul's SOUL row names the six pieces
// (PASS_ITEM_INDEX1-6, SOUL_EQUIP rows) it must wear before its grade goes up; the account keeps
// the pieces it owns by item id (PlayerRecord.SoulEquipItems). A piece is worn from the stock once
// the soul has its EQUIP_SOUL_LEVEL; a piece with a CRAFT_INDEX is crafted from the materials and
// for the gold of its SOUL_CRAFT row. The auto grade up fills the missing pieces from the stock,
// crafting what is lacking, raises the soul to its gear's level and pays all of it in gold.
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>
		/// The sequence of a kept gear item, given at its first listing.
		/// </summary>
		static int SoulEquipSeq(PlayerRecord p, int itemId)
		{
			int seq;
			if (!p.SoulEquipSeqs.TryGetValue(itemId, out seq))
				p.SoulEquipSeqs[itemId] = seq = p.NextSeq();
			return seq;
		}

		static int Have(Dictionary<int, int> stock, int itemId)
		{
			int count;
			stock.TryGetValue(itemId, out count);
			return count;
		}

		/// <summary>
		/// The six pieces the soul's row names, in slot order.
		/// </summary>
		List<int> SoulGear(SoulRecord soul)
		{
			List<int> gear = new List<int>();
			for (int slot = 1; slot <= 6; ++slot)
				gear.Add(tables.Int("SOUL", soul.SoulId, "PASS_ITEM_INDEX" + slot));
			return gear;
		}

		/// <summary>
		/// The pieces of the soul's gear it does not wear yet.
		/// </summary>
		List<int> MissingGear(SoulRecord soul)
		{
			List<int> missing = SoulGear(soul);
			foreach (int id in soul.Gear)
				missing.Remove(id);
			return missing;
		}

		/// <summary>
		/// Takes one piece from the stock or, lacking it, crafts it from its SOUL_CRAFT materials
		/// (taken or crafted the same way) and adds the craft's gold; false when neither can be done.
		/// </summary>
		bool TakeGear(Dictionary<int, int> stock, int itemId, ref int gold)
		{
			if (Have(stock, itemId) > 0)
			{
				stock[itemId]--;
				return true;
			}
			int craft = tables.Int("SOUL_EQUIP", itemId, "CRAFT_INDEX");
			if (craft == 0)
				return false;
			gold += tables.Int("SOUL_CRAFT", craft, "CRAFT_GOLD");
			for (int m = 1; m <= 4; ++m)
			{
				int material = tables.Int("SOUL_CRAFT", craft, "MAT" + m + "_INDEX");
				for (int n = tables.Int("SOUL_CRAFT", craft, "MAT" + m + "_VALUE"); material > 0 && n > 0; --n)
				{
					if (!TakeGear(stock, material, ref gold))
						return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Keeps the stock that was spent from and answers what is left of each piece it took
		/// (deleted_soul_equip_list; a count of 0 is gone).
		/// </summary>
		static JSONObject SpendGear(PlayerRecord p, Dictionary<int, int> stock)
		{
			JSONObject deleted = JSONObject.CreateArray();
			foreach (KeyValuePair<int, int> pair in stock)
			{
				if (Have(p.SoulEquipItems, pair.Key) == pair.Value)
					continue;
				deleted.Put(JSONObject.CreateObject().Put("equipinvenseq", SoulEquipSeq(p, pair.Key)).Put("itemid", pair.Key).Put("itemea", pair.Value));
				if (pair.Value > 0)
					p.SoulEquipItems[pair.Key] = pair.Value;
				else
					p.SoulEquipItems.Remove(pair.Key);
			}
			return deleted;
		}

		/// <summary>
		/// Puts the kept piece soulequipseq on the soul, in a slot of its gear that is still empty.
		/// </summary>
		[Op("request_soul", "soul_equipitem_to_soul")]
		void SoulEquipItemToSoul(Call c)
		{
			PlayerRecord p = c.Player;
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			int itemId = 0;
			foreach (KeyValuePair<int, int> pair in p.SoulEquipSeqs)
			{
				if (pair.Value == c.Int("soulequipseq"))
					itemId = pair.Key;
			}
			if (Have(p.SoulEquipItems, itemId) == 0)
			{
				c.Fail(ERRORCODE.SOUL_NOT_ENOUGH_SOUL_EQUIP);
				return;
			}
			if (!MissingGear(soul).Contains(itemId))
			{
				c.Fail(ERRORCODE.SOUL_EQUIP_ID_INVALIDE);
				return;
			}
			if (soul.Level < tables.Int("SOUL_EQUIP", itemId, "EQUIP_SOUL_LEVEL"))
			{
				c.Fail(ERRORCODE.SOUL_EQUIP_ID_EQUIP_FAIL);
				return;
			}
			Dictionary<int, int> stock = new Dictionary<int, int>(p.SoulEquipItems);
			stock[itemId]--;
			soul.Gear.Add(itemId);
			c.Put("deleted_soul_equip_list", SpendGear(p, stock));
			c.Put("active_soul_info", soul.ToJson());
		}

		/// <summary>
		/// Crafts one craft_soul_equip_id from the materials of its SOUL_CRAFT row, for its CRAFT_GOLD.
		/// </summary>
		[Op("request_soul", "soul_equip_craft")]
		void SoulEquipCraft(Call c)
		{
			PlayerRecord p = c.Player;
			int itemId = c.Int("craft_soul_equip_id");
			int craft = tables.Int("SOUL_EQUIP", itemId, "CRAFT_INDEX");
			if (craft == 0)
			{
				c.Fail(ERRORCODE.SOUL_EQUIP_ID_INVALIDE);
				return;
			}
			Dictionary<int, int> stock = new Dictionary<int, int>(p.SoulEquipItems);
			for (int m = 1; m <= 4; ++m)
			{
				int material = tables.Int("SOUL_CRAFT", craft, "MAT" + m + "_INDEX");
				int count = tables.Int("SOUL_CRAFT", craft, "MAT" + m + "_VALUE");
				if (material == 0)
					continue;
				if (Have(stock, material) < count)
				{
					c.Fail(ERRORCODE.SOUL_NOT_ENOUGH_SOUL_EQUIP);
					return;
				}
				stock[material] -= count;
			}
			int gold = tables.Int("SOUL_CRAFT", craft, "CRAFT_GOLD");
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_GOLD);
				return;
			}
			p.Gold -= gold;
			c.Put("deleted_soul_equip_list", SpendGear(p, stock));
			p.SoulEquipItems[itemId] = Have(p.SoulEquipItems, itemId) + 1;
			c.Put("retgold", p.Gold);
			c.Put("getitem", JSONObject.CreateArray().Put(JSONObject.CreateObject().Put("itemid", itemId).Put("itemea", 1)));
			c.Put("soul_equip_info", JSONObject.CreateObject().Put("equipinvenseq", SoulEquipSeq(p, itemId)).Put("itemid", itemId).Put("itemea", p.SoulEquipItems[itemId]));
		}

		/// <summary>
		/// Grades the soul up as active_soul_gradeup does, first putting on the pieces of its gear
		/// it lacks: taken from the stock or crafted from it. The soul reaches its gear's highest
		/// EQUIP_SOUL_LEVEL (no higher than the character's level) for the levels' LEVELUP_GOLD, and
		/// the crafts, the levels and the grade up are paid in gold.
		/// </summary>
		[Op("request_soul", "active_soul_auto_gradeup")]
		void SoulAutoGradeUp(Call c)
		{
			PlayerRecord p = c.Player;
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			int next = tables.Int("SOUL", soul.SoulId, "NEXT_HON");
			if (soul.Level == 0 || next == 0)
			{
				c.Fail(soul.Level == 0 ? ERRORCODE.SOUL_NOT_ACTIVATED : ERRORCODE.CANT_SOULUPGRADE_MAX);
				return;
			}
			Dictionary<int, int> stock = new Dictionary<int, int>(p.SoulEquipItems);
			int gold = tables.Int("SOUL", soul.SoulId, "GRADEUP_GOLD");
			foreach (int itemId in MissingGear(soul))
			{
				if (!TakeGear(stock, itemId, ref gold))
				{
					c.Fail(ERRORCODE.SOUL_NOT_ENOUGH_SOUL_EQUIP);
					return;
				}
			}
			int level = 0;
			foreach (int itemId in SoulGear(soul))
				level = Math.Max(level, tables.Int("SOUL_EQUIP", itemId, "EQUIP_SOUL_LEVEL"));
			if (level > p.Character(soul.Cid).Level)
			{
				c.Fail(ERRORCODE.SOUL_ENHANCE_CANT_OVER_CHAR_LEVEL);
				return;
			}
			int group = tables.Int("SOUL_EVOLUTION", Evolution(soul, soul.StarLevel), "SKILL_LEVEL_GROUP");
			for (int l = soul.Level; l < level; ++l)
				gold += tables.Int("SKILL_LEVEL", RowOf("SKILL_LEVEL", "SKILL_LEVEL_ID", group, "SKILL_LEVEL", l), "LEVELUP_GOLD");
			if (p.Gold < gold)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_SOULUPGRADE_COST);
				return;
			}
			p.Gold -= gold;
			soul.Level = Math.Max(soul.Level, level);
			c.Put("deleted_soul_equip_list", SpendGear(p, stock));
			GradeUp(soul, next);
			SoulReply(c, soul);
		}
	}
}
