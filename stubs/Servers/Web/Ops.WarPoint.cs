// Stands in for the game's web API server: a character's battle power (war point) worked out from its
// record by the client's own rule (CharStatManager.CalCharWarpoint and the tables it reads): the PC_STAT
// hit points of its level, the options of the gear it wears (weapon and cape options grow by the
// ITEM_ENCHANT rate of their level), its legendary weapons' ITEM_ULTIMATE options and orbs, and its
// equipped souls (the primary skill's SKILL stats, their soul gear, the star level's buff and the soul's own power). The
// socket game server answers the client's character reload with it; the gold expedition takes its hit
// points as a hero's whole.
using System;
using System.Collections.Generic;
using CALRERO;

namespace Servers.Web
{
	public partial class WebOps
	{
		/// <summary>
		/// The war point of character cid of account aid, in the client's units (it shows a tenth of it),
		/// or 0 when there is no such character.
		/// </summary>
		public int WarPoint(long aid, long cid)
		{
			int hp;
			return WarPoint(aid, cid, out hp);
		}

		/// <summary>
		/// The war point, and the hit points it counts (the client's CharStat HPMax).
		/// </summary>
		int WarPoint(long aid, long cid, out int hp)
		{
			hp = 0;
			PlayerRecord p = Player(aid);
			CharacterRecord ch = p == null ? null : p.Characters.Find(c => c.Cid == cid);
			if (ch == null)
				return 0;

			// ItemManager.SetItemOptionStat over the worn gear.
			int apMin = 0, apMax = 0, dfpItem = 0;
			float apValue = 0f, apPer = 0f, hpItem = 0f, hpPer = 0f, dfpPer = 0f, criProb = 0f, criProtect = 0f, criRating = 0f, criDecrease = 0f;
			foreach (ItemRecord item in p.Items.FindAll(i => i.EquipCid == cid))
			{
				int equip = tables.Int("ITEM_BASE", item.ItemId, "CLASS_INDEXID");
				string growth = tables.Cell("ITEM_EQUIP", equip, "GROWTH_TYPE");
				int growthId = tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE1");
				if (growthId == 0)
					growthId = tables.Int("ITEM_EQUIP", equip, "GROWTH_TABLE2");
				List<OptionRecord> options = new List<OptionRecord>(item.BaseOptions);
				options.AddRange(item.RandomOptions);
				foreach (OptionRecord option in options.FindAll(o => o.Seq != 0))
				{
					int value = option.Value + option.AddValue;
					if (growth == "GrowthType_Weapon" || growth == "GrowthType_Cape")
						value += Convert.ToInt32((double)(value * (tables.Int("ITEM_ENCHANT", growthId + item.Level, "ENCHANT_RATE") * 0.0001f)));
					switch (option.Type)
					{
					case "ParameterType_AP_MIN": apMin += value; break;
					case "ParameterType_AP_MAX": apMax += value; break;
					case "ParameterType_HP": hpItem += value; break;
					case "ParameterType_RATE_HP": hpPer += value * 0.01f; break;
					case "ParameterType_AP": apValue += value; break;
					case "ParameterType_RATE_AP": apPer += value * 0.01f; break;
					case "ParameterType_DFP": dfpItem += value; break;
					case "ParameterType_RATE_DFP": dfpPer += value * 0.01f; break;
					case "ParameterType_CPR": criProb += value * 0.01f; break;
					case "ParameterType_CP": criProtect += value * 0.01f; break;
					case "ParameterType_CR": criRating += value * 0.01f; break;
					case "ParameterType_DCR": criDecrease += value * 0.01f; break;
					}
				}
			}

			// GodWeaponUtil.GetOptionList: every legendary weapon's ITEM_ULTIMATE options, and its orbs'
			// attack and hit points (an orb's defence goes to a slot the war point does not read).
			int godAp = 0, godHp = 0, godDfp = 0, orbAp = 0, orbHp = 0;
			foreach (UltimateRecord u in p.Ultimates.FindAll(x => x.Cid == cid))
			{
				for (int i = 1; i <= 4; ++i)
				{
					int option = tables.Int("ITEM_ULTIMATE", u.ItemId, "OPTION_ID" + i);
					string type = option == 0 ? string.Empty : tables.Cell("ITEM_OPTION", option, "PARAM_TYPE");
					int value = option == 0 ? 0 : tables.Int("ITEM_OPTION", option, "OPTION_VALUE_1");
					if (type.Contains("AP"))
						godAp += value;
					else if (type.Contains("HP"))
						godHp += value;
					else if (!type.Contains("MP") && type.Contains("DFP"))
						godDfp += value;
				}
				foreach (ItemRecord orb in u.Orbs)
				{
					foreach (OptionRecord option in orb.BaseOptions)
					{
						if (option.Type.Contains("AP"))
							orbAp += option.Value;
						else if (option.Type.Contains("HP"))
							orbHp += option.Value;
					}
				}
			}

			// SoulManager.SetAddStat (with its gear) and Soul.CalcSkillSoulWP for each equipped soul, Soul.CalcSubSoulWP
			// for each equipped sub soul.
			float apSkill = 0f, hpSkill = 0f, dfpSkill = 0f;
			int soulPoint = 0, subSoulPoint = 0;
			foreach (SoulRecord soul in p.Souls.FindAll(s => s.Cid == cid && s.Slot > 0))
			{
				if (soul.Passive)
				{
					int rank = tables.Int("PASSIVE_SOUL", soul.SoulId, "SUBSOUL_RANK");
					int rankPoint = rank == 1 ? ConstValue("PASSIVE_SOUL_PRIMARY_WARPOINT_LOW") : rank == 2 ? ConstValue("PASSIVE_SOUL_PRIMARY_WARPOINT_MID") : rank == 3 ? ConstValue("PASSIVE_SOUL_PRIMARY_WARPOINT_HIGH") : 0;
					subSoulPoint += (int)(rankPoint + tables.Int("PASSIVE_SOUL", soul.SoulId, "SUBSOUL_VALUE_1") * ConstFloat("DEF_PASSIVE_SOUL_POWERLEVEL_VALUE_1"));
					continue;
				}
				int skill = tables.Int("SOUL", soul.SoulId, "PRIMARY_SKILLID" + ch.Class);
				if (skill > 0)
				{
					apSkill += tables.Int("SKILL", skill, "ATT_POWER");
					hpSkill += tables.Int("SKILL", skill, "ADD_HP");
					dfpSkill += tables.Int("SKILL", skill, "DECREASE_DAMAGE");
				}
				foreach (int piece in soul.Gear)
				{
					apSkill += tables.Int("SOUL_EQUIP", piece, "ATT_POWER");
					hpSkill += tables.Int("SOUL_EQUIP", piece, "ADD_HP");
					dfpSkill += tables.Int("SOUL_EQUIP", piece, "DECREASE_DAMAGE");
				}
				int buff = tables.Int("SOUL_EVOLUTION", Evolution(soul, soul.StarLevel), "BUFF" + ch.Class);
				if (buff > 0)
				{
					apSkill += tables.Int("BUFF_EFFECT", tables.Int("BUFF", buff, "V12"), "V5");
					hpSkill += tables.Int("BUFF_EFFECT", tables.Int("BUFF", buff, "V14"), "V5");
				}
				float star = ConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_STARLEVEL_" + Math.Max(1, soul.StarLevel) + "_VALUE");
				float grade = ConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_SOULGRADE_" + Math.Max(1, soul.Grade) + "_VALUE");
				soulPoint += (int)(((ConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_1") / ConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_2")) * (soul.Level - 1) + 1) * star * grade * ConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_3"));
			}

			// CharStatManager.CalCharWarpoint: the seven stat shares (no title or guild buff is kept here).
			hp = (int)((tables.Int("PC_STAT", ch.Level, "PC" + ch.Class + "_HP") + hpItem + hpSkill + godHp + orbHp) * (1 + hpPer / 100));
			int attackMax = (int)((apMax + apValue + godAp + orbAp) * (1 + apPer / 100) + apSkill);
			int attackMin = (int)((apMin + apValue + godAp + orbAp) * (1 + apPer / 100) + apSkill);
			float rating = Math.Min(3f, (ConstFloat("DEF_PARAMETER_CR_BASE_VALUE") + criRating) / 100);
			int defence = (int)((dfpItem + godDfp) * (1 + dfpPer / 100) + dfpSkill);
			int point = (int)(hp * ConstFloat("HP_TO_POWERLEVEL"));
			point += (int)(((attackMax + attackMin) / 2 - ConstFloat("DEF_POWERLEVEL_DAMAGE_VALUE_1")) * ConstFloat("DAMAGE_TO_POWERLEVEL"));
			point += (int)(criProb * ConstFloat("DEF_POWERLEVEL_CPR_VALUE_1") * ConstFloat("CRI_PROB_TO_POWERLEVEL"));
			point += (int)(criProtect * ConstFloat("DEF_POWERLEVEL_CP_VALUE_1") * ConstFloat("CRI_PROTECT_TO_POWERLEVEL"));
			point += (int)((rating - 1.5f) * ConstFloat("DEF_POWERLEVEL_CR_VALUE_2") * ConstFloat("CRI_DMG_TO_POWERLEVEL"));
			point += (int)(criDecrease / 100 * ConstFloat("DEF_POWERLEVEL_DCR_VALUE_1") * ConstFloat("CRI_DMG_PROTECT_TO_POWERLEVEL"));
			point += (int)(defence * ConstFloat("DMG_DEC_TO_POWERLEVEL"));
			return soulPoint + subSoulPoint + point;
		}

		float ConstFloat(string key)
		{
			List<int> ids = tables.Ids("CONST", "KEY", key);
			return ids.Count > 0 ? SafeConvert.ToSingle(tables.Cell("CONST", ids[0], "VALUE")) : 0f;
		}
	}
}
