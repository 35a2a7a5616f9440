// Stands in for the game's web API server: souls. Each character holds the active souls of its class
// (the grade 1 rows of the SOUL table whose CLASS_TYPE is "pc" and the class; the first one activated,
// as a new player's first soul) and the passive souls it made. The tables set the prices as the
// client reads them: soul parts activate a soul (SOUL_PARTS), gold raises its level (SKILL_LEVEL of its
// star's SOUL_EVOLUTION row), parts its star level (SOUL_EVOLUTION) and gold its grade to the next
// grade's SOUL row (GRADEUP_GOLD, NEXT_HON) once it wears its gear (Ops.SoulGear.cs); slots open with
// the character's level or for crystal (CONST). The grades open the special buffs (SP_BUFF groups of
// SOUL_SKILL_GROUP), which the player picks.
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		const int PassiveSoulExp = 100;
		const int SoulSlotMax = 4;

		/// <summary>
		/// The new character's souls: every grade 1 active soul of its class, the first one activated.
		/// </summary>
		void GiveClassSouls(PlayerRecord p, CharacterRecord character)
		{
			List<int> ids = tables.Ids("SOUL", "CLASS_TYPE", "pc" + character.Class);
			ids.RemoveAll(id => tables.Int("SOUL", id, "GRADE") != 1);
			ids.Sort();
			foreach (int soulId in ids)
			{
				bool first = soulId == ids[0];
				p.Souls.Add(new SoulRecord { Seq = p.NextSeq(), SoulId = soulId, Cid = character.Cid, ClassType = character.Class, Level = first ? 1 : 0, StarLevel = first ? 1 : 0 });
			}
		}

		/// <summary>
		/// The id of the table's row whose two columns hold the two values, or 0.
		/// </summary>
		int RowOf(string table, string column1, int value1, string column2, int value2)
		{
			foreach (int id in tables.Ids(table, column1, value1.ToString()))
			{
				if (tables.Int(table, id, column2) == value2)
					return id;
			}
			return 0;
		}

		int SoulGroup(SoulRecord soul)
		{
			return tables.Int("SOUL", soul.SoulId, "SOUL_GROUP");
		}

		/// <summary>
		/// The soul's SOUL_EVOLUTION row at a star level (star level 0 reads as 1, as the client does).
		/// </summary>
		int Evolution(SoulRecord soul, int star)
		{
			return RowOf("SOUL_EVOLUTION", "SOUL_GROUP", SoulGroup(soul), "SOUL_STAR_LEVEL", Math.Max(1, star));
		}

		int ConstValue(string key)
		{
			List<int> ids = tables.Ids("CONST", "KEY", key);
			return ids.Count > 0 ? tables.Int("CONST", ids[0], "VALUE") : 0;
		}

		void SoulReply(Call c, SoulRecord soul)
		{
			c.Put("retgold", c.Player.Gold);
			c.Put("retruby", c.Player.Cash);
			c.Put("active_soul_info", JSONObject.CreateArray().Put(soul.ToJson()));
		}

		SoulRecord ActiveSoul(Call c)
		{
			SoulRecord soul = c.Player.Soul(c.Int("soulseq"));
			if (soul == null || soul.Passive)
				c.Fail(ERRORCODE.SOUL_ID_NOT_FOUND);
			return soul == null || soul.Passive ? null : soul;
		}

		[Op("request_soul", "getsoullist")]
		void SoulList(Call c)
		{
			long cid = c.Character.Cid;
			c.Put("active_soullist", c.Player.SoulList(s => !s.Passive && s.Cid == cid));
			c.Put("passive_soullist", c.Player.SoulList(s => s.Passive && s.Cid == cid));
			c.Put("ruby_make_count", c.Player.PassiveSoulsBought);
		}

		[Op("request_soul", "getsoullist_all")]
		void SoulListAll(Call c)
		{
			JSONObject souls = JSONObject.CreateArray();
			foreach (CharacterRecord character in c.Player.Characters)
			{
				long cid = character.Cid;
				souls.Put(JSONObject.CreateObject().Put("cid", cid)
					.Put("active_soul_list", c.Player.SoulList(s => !s.Passive && s.Cid == cid))
					.Put("passive_soul_list", c.Player.SoulList(s => s.Passive && s.Cid == cid)));
			}
			c.Put("soul_list", souls);
		}

		[Op("request_soul", "equipsoul_list")]
		void EquipSoulList(Call c)
		{
			long cid = c.Character.Cid;
			c.Put("equip_active_soul", c.Player.SoulList(s => !s.Passive && s.Cid == cid && s.Slot > 0));
			c.Put("equip_passive_soul", c.Player.SoulList(s => s.Passive && s.Cid == cid && s.Slot > 0));
		}

		[Op("request_soul", "soul_equipitemlist")]
		void SoulEquipItems(Call c)
		{
			c.Put("soul_equip_item_list", SoulEquipItemList(c.Player));
		}

		/// <summary>
		/// No soul group is hidden.
		/// </summary>
		[Op("request_soul", "active_soul_hide_list")]
		void SoulHideList(Call c)
		{
			c.Put("hide_soullist", JSONObject.CreateArray());
		}

		/// <summary>
		/// Sets every character's slots of one soul type (1 active, 2 passive) from equiplist
		/// ({soulseq, slotnum, cid}, soulseq 0 for an empty slot); a soul goes only into an open slot.
		/// </summary>
		[Op("request_soul", "equip_soul_new")]
		void EquipSouls(Call c)
		{
			PlayerRecord p = c.Player;
			bool passive = c.Int("soul_type") == 2;
			JSONObject list = c.Param["equiplist"];
			List<SoulRecord> equip = new List<SoulRecord>();
			List<long> cids = new List<long>();
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				long cid = list[i].GetLong("cid");
				if (!cids.Contains(cid))
					cids.Add(cid);
				int seq = list[i].GetInt("soulseq");
				if (seq == 0)
					continue;
				SoulRecord soul = p.Soul(seq);
				if (soul == null || soul.Passive != passive || soul.Cid != cid || (!passive && soul.Level == 0))
				{
					c.Fail(ERRORCODE.FAIL_EQUIP_SOUL);
					return;
				}
				if (!SlotOpen(p.Character(cid), passive, list[i].GetInt("slotnum")))
				{
					c.Fail(ERRORCODE.SOUL_EQUIPSLOT_LIMIT_LEVEL_NOT_ENOUGH);
					return;
				}
				equip.Add(soul);
			}
			foreach (SoulRecord soul in p.Souls)
			{
				if (soul.Passive == passive && cids.Contains(soul.Cid))
					soul.Slot = 0;
			}
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				SoulRecord soul = p.Soul(list[i].GetInt("soulseq"));
				if (soul != null)
					soul.Slot = list[i].GetInt("slotnum");
			}
		}

		/// <summary>
		/// A slot (1 to 4) is open when it was bought or the character has its EXPAND_LEVEL, as the
		/// client's slots show it.
		/// </summary>
		bool SlotOpen(CharacterRecord character, bool passive, int slot)
		{
			if (slot < 1 || slot > SoulSlotMax)
				return false;
			return slot <= (passive ? character.PassiveSlot : character.ActiveSlot)
				|| character.Level >= ConstValue("DEF_" + (passive ? "PASSIVE" : "ACTIVE") + "_SOUL_EQUIPSLOT" + slot + "_EXPAND_LEVEL");
		}

		/// <summary>
		/// Activates a soul whose parts are gathered (SOUL_PARTS_VALUE of its group), at the group's
		/// CREATE_STAR_LEVEL.
		/// </summary>
		[Op("request_soul", "soul_activation")]
		void SoulActivate(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			if (soul.Level > 0)
			{
				c.Fail(ERRORCODE.SOUL_ALREADY_ACTIVATE);
				return;
			}
			int need = tables.Int("SOUL_PARTS", SoulGroup(soul), "SOUL_PARTS_VALUE");
			if (soul.Parts < need)
			{
				c.Fail(ERRORCODE.SOUL_PARTS_NOT_ENOUGH);
				return;
			}
			soul.Parts -= need;
			soul.Level = 1;
			soul.StarLevel = Math.Max(1, tables.Int("SOUL_PARTS", SoulGroup(soul), "CREATE_STAR_LEVEL"));
			c.Put("active_soul_info", soul.ToJson());
		}

		/// <summary>
		/// Raises the level try_count times; each step costs the LEVELUP_GOLD of the SKILL_LEVEL row at
		/// the level it leaves, and the level reached must have a row.
		/// </summary>
		[Op("request_soul", "active_soul_levelup")]
		void SoulLevelUp(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			if (soul.Level == 0)
			{
				c.Fail(ERRORCODE.SOUL_NOT_ACTIVATED);
				return;
			}
			int group = tables.Int("SOUL_EVOLUTION", Evolution(soul, soul.StarLevel), "SKILL_LEVEL_GROUP");
			int cost = 0;
			for (int level = soul.Level; level < soul.Level + Math.Max(1, c.Int("try_count")); ++level)
			{
				if (RowOf("SKILL_LEVEL", "SKILL_LEVEL_ID", group, "SKILL_LEVEL", level + 1) == 0)
				{
					c.Fail(ERRORCODE.SOUL_ENHANCE_LEVEL_MAX);
					return;
				}
				cost += tables.Int("SKILL_LEVEL", RowOf("SKILL_LEVEL", "SKILL_LEVEL_ID", group, "SKILL_LEVEL", level), "LEVELUP_GOLD");
			}
			if (c.Player.Gold < cost)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_LEVELUP_GOLD);
				return;
			}
			c.Player.Gold -= cost;
			soul.Level += Math.Max(1, c.Int("try_count"));
			SoulReply(c, soul);
		}

		/// <summary>
		/// Raises the star level for the NEED_SOUL_PARTS of the soul's SOUL_EVOLUTION row; the next star
		/// level must have a row.
		/// </summary>
		[Op("request_soul", "active_soul_starup")]
		void SoulStarUp(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			if (soul.Level == 0 || Evolution(soul, soul.StarLevel + 1) == 0)
			{
				c.Fail(soul.Level == 0 ? ERRORCODE.SOUL_NOT_ACTIVATED : ERRORCODE.SOUL_ENHANCE_STARLEVEL_MAX);
				return;
			}
			int need = tables.Int("SOUL_EVOLUTION", Evolution(soul, soul.StarLevel), "NEED_SOUL_PARTS");
			if (soul.Parts < need)
			{
				c.Fail(ERRORCODE.SOUL_ENHANCE_STAR_UP_NOT_ENOUGH_PARTS);
				return;
			}
			soul.Parts -= need;
			// Each special buff becomes the same candidate of the new star level.
			for (int place = 1; place <= 3; ++place)
			{
				int index = SkillSetCandidates(soul, place, soul.StarLevel).IndexOf(soul.Buffs[place - 1]);
				List<int> next = SkillSetCandidates(soul, place, Math.Max(1, soul.StarLevel) + 1);
				if (soul.Buffs[place - 1] != 0 && index >= 0 && index < next.Count)
					soul.Buffs[place - 1] = next[index];
			}
			soul.StarLevel = Math.Max(1, soul.StarLevel) + 1;
			SoulReply(c, soul);
		}

		/// <summary>
		/// Turns the soul that wears its whole gear into the next grade's row (NEXT_HON of its row)
		/// for the GRADEUP_GOLD of its row.
		/// </summary>
		[Op("request_soul", "active_soul_gradeup")]
		void SoulGradeUp(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			int next = tables.Int("SOUL", soul.SoulId, "NEXT_HON");
			int cost = tables.Int("SOUL", soul.SoulId, "GRADEUP_GOLD");
			if (soul.Level == 0 || next == 0)
			{
				c.Fail(soul.Level == 0 ? ERRORCODE.SOUL_NOT_ACTIVATED : ERRORCODE.CANT_SOULUPGRADE_MAX);
				return;
			}
			if (MissingGear(soul).Count > 0)
			{
				c.Fail(ERRORCODE.SOUL_ENHANCE_GRADE_NOT_ENOUGH_EQUIP);
				return;
			}
			if (c.Player.Gold < cost)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_SOULUPGRADE_COST);
				return;
			}
			c.Player.Gold -= cost;
			GradeUp(soul, next);
			SoulReply(c, soul);
		}

		/// <summary>
		/// The soul becomes its next grade's row, which starts with none of its gear on.
		/// </summary>
		void GradeUp(SoulRecord soul, int next)
		{
			soul.SoulId = next;
			soul.Grade++;
			soul.Gear.Clear();
		}

		/// <summary>
		/// The candidate special buffs of the soul's magic, rare or epic place (1 to 3) at a star
		/// level: the SOUL_SKILL_GROUP rows (in key order, five at most) of the SP_BUFF group that the
		/// soul's SOUL row names for its class.
		/// </summary>
		List<int> SkillSetCandidates(SoulRecord soul, int place, int star)
		{
			string column = (place == 1 ? "SP_BUFF_M" : place == 2 ? "SP_BUFF_R" : "SP_BUFF_E") + soul.ClassType;
			List<int> rows = tables.Ids("SOUL_SKILL_GROUP", "GROUP_ID", tables.Cell("SOUL", soul.SoulId, column));
			rows.Sort();
			List<int> buffs = new List<int>();
			foreach (int row in rows)
			{
				if (tables.Int("SOUL_SKILL_GROUP", row, "LEVEL") == Math.Max(1, star) && buffs.Count < 5)
					buffs.Add(tables.Int("SOUL_SKILL_GROUP", row, "BUFF_ID"));
			}
			return buffs;
		}

		/// <summary>
		/// Sets the soul's magic, rare or epic special buff (setbuffpos 1 to 3) to the setgroup-th
		/// candidate (1 to 5) at its star level, where its grade has opened that candidate: the
		/// magic ones one at grade 2, three at 3 and five at 4, the rare ones so at 5, 6 and 7, the
		/// epic one at 8.
		/// </summary>
		[Op("request_soul", "active_soul_skill_set")]
		void SoulSkillSet(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			int place = c.Int("setbuffpos"), index = c.Int("setgroup");
			int open = place == 3 ? (soul.Grade >= 8 ? 1 : 0) : Math.Min(5, 2 * (soul.Grade - (place == 1 ? 1 : 4)) - 1);
			List<int> candidates = SkillSetCandidates(soul, place, soul.StarLevel);
			if (place < 1 || place > 3 || index < 1 || index > open || index > candidates.Count)
			{
				c.Fail(ERRORCODE.FAIL_SOUL_CHANGE_BUFF);
				return;
			}
			soul.Buffs[place - 1] = candidates[index - 1];
			SoulReply(c, soul);
		}

		/// <summary>
		/// Makes try_count passive souls, the level 1 rows of grade 1 of PASSIVE_SOUL in turn: a
		/// summon stone each while stones last, then DEF_PASSIVE_SOUL_COST_RUBY crystal each, up to
		/// DEF_LIMIT_PASSIVE_SOUL_COST_RUBY a day (ruby_make_count), as the create window counts them.
		/// </summary>
		[Op("request_soul", "passive_soul_create")]
		void PassiveSoulCreate(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int tries = Math.Max(1, c.Int("try_count"));
			List<int> kinds = tables.Ids("PASSIVE_SOUL", "GRADE", "1");
			kinds.RemoveAll(id => tables.Int("PASSIVE_SOUL", id, "LEVEL") != 1);
			kinds.Sort();
			if (kinds.Count == 0)
			{
				c.Fail(ERRORCODE.SOUL_SYSTEM_INFO_NOT_FOUND);
				return;
			}
			int stones = Math.Min(p.Stone, tries), bought = tries - stones;
			int cost = bought * ConstValue("DEF_PASSIVE_SOUL_COST_RUBY");
			if (bought > 0 && p.PassiveSoulsBought + bought > ConstValue("DEF_LIMIT_PASSIVE_SOUL_COST_RUBY"))
			{
				c.Fail(ERRORCODE.PASSIVE_SOUL_LIMIIT_OVER);
				return;
			}
			if (p.Cash < cost)
			{
				c.Fail(ERRORCODE.PASSIVE_SOUL_CREATE_RUBY_NOT_ENOUGH);
				return;
			}
			p.Stone -= stones;
			p.Cash -= cost;
			p.PassiveSoulsBought += bought;
			JSONObject made = JSONObject.CreateArray();
			for (int i = 0; i < tries; ++i)
			{
				SoulRecord soul = new SoulRecord { Seq = p.NextSeq(), SoulId = kinds[p.Souls.Count % kinds.Count], Cid = character.Cid, ClassType = character.Class, Passive = true };
				p.Souls.Add(soul);
				made.Put(soul.ToJson());
			}
			c.Put("passive_soul_info", made);
			c.Put("retstone", p.Stone);
			c.Put("retruby", p.Cash);
			c.Put("ruby_make_count", p.PassiveSoulsBought);
		}

		/// <summary>
		/// Grinds the character's sub souls of soulseq_list (an equipped one too) into its passive
		/// soul exp: the MATERIAL_EXP of each one's PASSIVE_SOUL row.
		/// </summary>
		[Op("request_soul", "passive_soul_extract")]
		void PassiveSoulExtract(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			JSONObject list = c.Param["soulseq_list"];
			List<SoulRecord> souls = new List<SoulRecord>();
			for (int i = 0; list != null && i < list.Count; ++i)
			{
				SoulRecord soul = p.Soul(list[i].i);
				if (soul == null || !soul.Passive || soul.Cid != character.Cid || souls.Contains(soul))
				{
					c.Fail(ERRORCODE.SOUL_ID_NOT_FOUND);
					return;
				}
				souls.Add(soul);
			}
			int exp = 0;
			foreach (SoulRecord soul in souls)
			{
				exp += tables.Int("PASSIVE_SOUL", soul.SoulId, "MATERIAL_EXP");
				p.Souls.Remove(soul);
			}
			character.PassiveSoulExp += exp;
			c.Put("passive_soul_get_exp", exp);
			c.Put("ret_passive_exp", character.PassiveSoulExp);
		}

		/// <summary>
		/// Spends the character's passive soul exp on levels.
		/// </summary>
		[Op("request_soul", "passive_soul_levelup")]
		void PassiveSoulLevelUp(Call c)
		{
			SoulRecord soul = c.Player.Soul(c.Int("soulseq"));
			CharacterRecord character = soul == null ? null : c.Player.Character(soul.Cid);
			int tries = Math.Max(1, c.Int("try_count"));
			if (soul == null || !soul.Passive)
			{
				c.Fail(ERRORCODE.SOUL_ID_NOT_FOUND);
				return;
			}
			if (character.PassiveSoulExp < PassiveSoulExp * tries)
			{
				c.Fail(ERRORCODE.SOUL_PASSIVE_NOT_ENOUGH_EXP);
				return;
			}
			character.PassiveSoulExp -= PassiveSoulExp * tries;
			soul.Level += tries;
			c.Put("passive_soul_info", soul.ToJson());
			c.Put("ret_passive_exp", character.PassiveSoulExp);
		}

		/// <summary>
		/// Opens one more active (soul_type 1) or passive (2) soul slot of the character for the crystal
		/// of its EXPAND_COST constant.
		/// </summary>
		[Op("request_soul", "buy_soul_slot")]
		void BuySoulSlot(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			bool passive = c.Int("soul_type") == 2;
			if ((passive ? character.PassiveSlot : character.ActiveSlot) >= SoulSlotMax)
			{
				c.Fail(ERRORCODE.SOUL_MAX_SLOT);
				return;
			}
			int open = passive ? character.PassiveSlot : character.ActiveSlot;
			int cost = ConstValue("DEF_" + (passive ? "PASSIVE" : "ACTIVE") + "_SOUL_EQUIPSLOT" + (open + 1) + "_EXPAND_COST");
			if (p.Cash < cost)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= cost;
			if (passive)
				character.PassiveSlot++;
			else
				character.ActiveSlot++;
			c.Put("retruby", p.Cash);
			c.Put("ret_active_soul_slot", character.ActiveSlot);
			c.Put("ret_passive_soul_slot", character.PassiveSlot);
		}
	}
}
