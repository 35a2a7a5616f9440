// Stands in for the game's web API server: souls. Each character holds the active souls of its class
// (from the SOUL table, not yet activated) and the passive souls it made. Soul parts activate a soul;
// gold raises its level, parts its star level, gold its grade (the stand-in's own prices below).
using System;
using System.Collections.Generic;
using HTTP;

namespace Servers.Web
{
	public partial class WebOps
	{
		const int SoulActivateParts = 10;
		const int SoulLevelGold = 500;
		const int SoulStarParts = 20;
		const int SoulGradeGold = 5000;
		const int PassiveSoulStone = 10;
		const int PassiveSoulExp = 100;
		const int SoulSlotCash = 50;
		const int SoulSlotMax = 4;

		/// <summary>
		/// The new character's souls: every active soul of its class, not activated yet.
		/// </summary>
		void GiveClassSouls(PlayerRecord p, CharacterRecord character)
		{
			foreach (int soulId in tables.Ids("SOUL", "CLASS_TYPE", character.Class.ToString()))
				p.Souls.Add(new SoulRecord { Seq = p.NextSeq(), SoulId = soulId, Cid = character.Cid, ClassType = character.Class, Level = 0 });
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
			c.Put("ruby_make_count", 0);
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
		/// ({soulseq, slotnum, cid}, soulseq 0 for an empty slot).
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
		/// Activates a soul whose parts are gathered.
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
			if (soul.Parts < SoulActivateParts)
			{
				c.Fail(ERRORCODE.SOUL_PARTS_NOT_ENOUGH);
				return;
			}
			soul.Parts -= SoulActivateParts;
			soul.Level = 1;
			soul.StarLevel = 1;
			c.Put("active_soul_info", soul.ToJson());
		}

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
			int tries = Math.Max(1, c.Int("try_count"));
			int cost = 0;
			for (int i = 0; i < tries; ++i)
				cost += SoulLevelGold * (soul.Level + i);
			if (c.Player.Gold < cost)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_LEVELUP_GOLD);
				return;
			}
			c.Player.Gold -= cost;
			soul.Level += tries;
			SoulReply(c, soul);
		}

		[Op("request_soul", "active_soul_starup")]
		void SoulStarUp(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			if (soul.Level == 0 || soul.Parts < SoulStarParts)
			{
				c.Fail(ERRORCODE.SOUL_ENHANCE_STAR_UP_NOT_ENOUGH_PARTS);
				return;
			}
			soul.Parts -= SoulStarParts;
			soul.StarLevel++;
			SoulReply(c, soul);
		}

		[Op("request_soul", "active_soul_gradeup")]
		void SoulGradeUp(Call c)
		{
			SoulRecord soul = ActiveSoul(c);
			if (soul == null)
				return;
			if (soul.Level == 0 || c.Player.Gold < SoulGradeGold * soul.Grade)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_SOULUPGRADE_COST);
				return;
			}
			c.Player.Gold -= SoulGradeGold * soul.Grade;
			soul.Grade++;
			SoulReply(c, soul);
		}

		/// <summary>
		/// Makes try_count passive souls from enchant stones: the PASSIVE_SOUL rows of grade 1 in
		/// turn.
		/// </summary>
		[Op("request_soul", "passive_soul_create")]
		void PassiveSoulCreate(Call c)
		{
			PlayerRecord p = c.Player;
			CharacterRecord character = c.Character;
			int tries = Math.Max(1, c.Int("try_count"));
			List<int> kinds = tables.Ids("PASSIVE_SOUL", "GRADE", "1");
			if (kinds.Count == 0)
			{
				c.Fail(ERRORCODE.SOUL_SYSTEM_INFO_NOT_FOUND);
				return;
			}
			if (p.Stone < PassiveSoulStone * tries)
			{
				c.Fail(ERRORCODE.CANT_CREATED_PASSIVE_SOUL_NOSUMMONSTONE);
				return;
			}
			p.Stone -= PassiveSoulStone * tries;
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
			c.Put("ruby_make_count", 0);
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
		/// Opens one more active (soul_type 1) or passive (2) soul slot of the character for crystal.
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
			if (p.Cash < SoulSlotCash)
			{
				c.Fail(ERRORCODE.NOT_ENOUGH_CASH);
				return;
			}
			p.Cash -= SoulSlotCash;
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
