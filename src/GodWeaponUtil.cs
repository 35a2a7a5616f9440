/*
 * Static helpers for weapon unlocks and stats. GetTriggerData checks one unlock condition, chosen
 * by a type string, against account, character, soul, mission or guild state. It sets bLock to
 * false when the condition is met and usually returns "current/required" text with the current
 * value wrapped in an NGUI color tag. GetOptionList sums stat options across a list of items into
 * four GodWeaponOption slots. Type 0 reads table options, swapping in an enchant row if one is
 * given; type 1 reads orb options.
 */
using System;
using System.Collections.Generic;
using CALRERO;
public class GodWeaponUtil
{
	public static string GetTriggerData(string _szTriggerType, int _TriggerValue1, int _TriggerValue2, int _TriggerValue3, out bool bLock)
	{
		string result = null;
		// Starts locked and is cleared only when a condition is met. For a met VIP_Level or
		// Game_Access condition, result stays null.
		bLock = true;
		switch (_szTriggerType)
		{
		case "Class":
			int maxLevel = 0;
			// Uses the highest level among all the account's characters. Levels 30 and 45 with a
			// requirement of 40 give "45/40" and unlock.
			for (int k = 0; k < GAME.GetInstance().accountInfo.stCharInfo.Count; k++)
			{
				if (maxLevel < GAME.GetInstance().accountInfo.stCharInfo[k].nLevel)
				{
					maxLevel = GAME.GetInstance().accountInfo.stCharInfo[k].nLevel;
				}
			}
			result = string.Format("[FF6400]{0}[-]/{1}", maxLevel, _TriggerValue3);
			if (maxLevel >= _TriggerValue3)
			{
				bLock = false;
			}
			break;
		case "VIP_Level":
			if (GAME.GetInstance().accountInfo.nVipGrade >= _TriggerValue3)
			{
				bLock = false;
			}
			else
			{
				result = string.Format("[FF6400]{0}[-]/{1}", GAME.GetInstance().accountInfo.nVipGrade, _TriggerValue3);
			}
			break;
		case "Game_Access":
			// Only sub-type 2, login count, is handled. Any other value returns null and stays
			// locked.
			if (_TriggerValue1 == 2)
			{
				if (GAME.GetInstance().m_ILoginCount >= _TriggerValue3)
				{
					bLock = false;
				}
				else
				{
					result = string.Format("[FF6400]{0}[-]/{1}", GAME.GetInstance().m_ILoginCount, _TriggerValue3);
				}
			}
			break;
		case "Clear_Scenario_First":
		{
			// Integer division picks the group; ID 23 gives group 2. IDs below 10 give 0, which
			// becomes group 1.
			int scenarioGroup = _TriggerValue1 / 10;
			if (scenarioGroup == 0)
			{
				scenarioGroup = 1;
			}
			int stageID = 0;
			if (GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(scenarioGroup))
			{
				List<CALRERO.stMissionInfo> list = GAME.GetInstance().missionChecker.ScenarioInfoDic[scenarioGroup];
				for (int k = 0; k < list.Count; k++)
				{
					stageID = list[k].nStageID;
					// Unlocks when a stage with exactly this ID is in the group with a rank above
					// 0; the text is then 1/1, otherwise 0/1.
					if (stageID == _TriggerValue1)
					{
						if (list[k].nRank > 0)
						{
							bLock = false;
							break;
						}
					}
				}
			}
			result = string.Format("[FF6400]{0}[-]/{1}", (!bLock) ? 1 : 0, 1);
			break;
		}
		case "Clear_Guerilla_First":
		{
			bool cleared = false;
			// Keyed directly by the ID; a missing entry or rank 0 gives 0/1 and stays locked. The
			// Elite case follows the same pattern.
			if (GAME.GetInstance().missionChecker.DarkDungeonInfoDic.ContainsKey(_TriggerValue1))
			{
				if (GAME.GetInstance().missionChecker.DarkDungeonInfoDic[_TriggerValue1].nRank > 0)
				{
					cleared = true;
					bLock = false;
				}
			}
			result = string.Format("[FF6400]{0}[-]/{1}", (!cleared) ? 0 : 1, 1);
			break;
		}
		case "Clear_Elite_First":
		{
			bool cleared = false;
			if (GAME.GetInstance().missionChecker.EliteDungeonInfoDic.ContainsKey(_TriggerValue1))
			{
				if (GAME.GetInstance().missionChecker.EliteDungeonInfoDic[_TriggerValue1].nRank > 0)
				{
					cleared = true;
					bLock = false;
				}
			}
			result = string.Format("[FF6400]{0}[-]/{1}", (!cleared) ? 0 : 1, 1);
			break;
		}
		case "Soul_Lv":
		{
			int bestValue = 0;
			// _TriggerValue1 picks the field: 1 for level, 2 for grade, 3 for star level; any
			// other value reports 0. The loop stops at the first soul reaching the requirement, so
			// levels 3, 7, 5 with a requirement of 6 stop at 7 and give "7/6".
			List<Soul> list2 = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex];
			for (int k = 0; k < list2.Count; k++)
			{
				if (_TriggerValue1 == 1)
				{
					if (bestValue < list2[k].nLevel)
					{
						bestValue = list2[k].nLevel;
					}
					if (bestValue >= _TriggerValue3)
					{
						bLock = false;
						break;
					}
				}
				else if (_TriggerValue1 == 2)
				{
					if (bestValue < list2[k].nGrade)
					{
						bestValue = list2[k].nGrade;
					}
					if (bestValue >= _TriggerValue3)
					{
						bLock = false;
						break;
					}
				}
				else if (_TriggerValue1 == 3)
				{
					if (bestValue < list2[k].nStarLevel)
					{
						bestValue = list2[k].nStarLevel;
					}
					if (bestValue >= _TriggerValue3)
					{
						bLock = false;
						break;
					}
				}
			}
			result = string.Format("[FF6400]{0}[-]/{1}", bestValue, _TriggerValue3);
			break;
		}
		case "Soul_Acquire":
		{
			int soulCount = 0;
			List<Soul> list3 = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex];
			// Sub-type 0 counts activated souls. Sub-types 1 to 3 count souls whose level, grade
			// or star level is at least _TriggerValue2, and the count is compared with
			// _TriggerValue3. For example, grades 2, 4, 5 with thresholds 4 and 2 give a count of
			// 2 and "2/2", unlocked.
			if (_TriggerValue1 == 0)
			{
				list3 = list3.FindAll((Soul item) => item.bActivate == true);
				if (list3.Count >= _TriggerValue3)
				{
					bLock = false;
				}
				result = string.Format("[FF6400]{0}[-]/{1}", list3.Count, _TriggerValue3);
			}
			else
			{
				for (int k = 0; k < list3.Count; k++)
				{
					if (_TriggerValue1 == 1)
					{
						if (list3[k].nLevel >= _TriggerValue2)
						{
							soulCount++;
						}
					}
					else if (_TriggerValue1 == 2)
					{
						if (list3[k].nGrade >= _TriggerValue2)
						{
							soulCount++;
						}
					}
					else if (_TriggerValue1 == 3)
					{
						if (list3[k].nStarLevel >= _TriggerValue2)
						{
							soulCount++;
						}
					}
				}
				if (soulCount >= _TriggerValue3)
				{
					bLock = false;
				}
				result = string.Format("[FF6400]{0}[-]/{1}", soulCount, _TriggerValue3);
			}
			break;
		}
		case "Guild_Level":
			// Unlike VIP_Level, this case returns progress text whether or not the condition is
			// met.
			if (GAME.GetInstance().guildInfo.nGuildLevel >= _TriggerValue3)
			{
				bLock = false;
			}
			result = string.Format("[FF6400]{0}[-]/{1}", GAME.GetInstance().guildInfo.nGuildLevel, _TriggerValue3);
			break;
		default:
			// Unknown types return a fixed literal and stay locked.
			result = "없어";
			break;
		}
		return result;
	}
	public static List<GodWeaponOption> GetOptionList(List<GodWeaponItem> _kGodWeaponList, int iOptionType, int _iEnchantID = 0)
	{
		List<GodWeaponOption> list = new List<GodWeaponOption>();
		// All four slots are created before any summing, so callers always get four entries, even
		// for an empty list. Type 0 names them AP, HP, MP, DFP; any other type names them AP, HP,
		// DFP, DFP.
		for (int k = 0; k < 4; k++)
		{
			GodWeaponOption godWeaponOption = new GodWeaponOption();
			if (iOptionType == 0)
			{
				godWeaponOption.m_szOptionType = ((k != 0) ? ((k != 1) ? ((k != 2) ? "ParameterType_DFP" : "ParameterType_MP") : "ParameterType_HP") : "ParameterType_AP");
			}
			else
			{
				godWeaponOption.m_szOptionType = ((k != 0) ? ((k != 1) ? "ParameterType_DFP" : "ParameterType_HP") : "ParameterType_AP");
			}
			list.Add(godWeaponOption);
		}
		for (int k = 0; k < _kGodWeaponList.Count; k++)
		{
			if (iOptionType == 0)
			{
				int itemID = _kGodWeaponList[k].m_iItemID;
				// If an enchant row is given and its column 0 equals this item's base ID, that
				// row's options are read instead of the item's own.
				if (_iEnchantID != 0 && _kGodWeaponList[k].m_iBaseItemID == SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_iEnchantID][0]))
				{
					itemID = _iEnchantID;
				}
				for (int l = 0; l < 4; l++)
				{
					string optionType = string.Empty;
					int optionValue = 0;
					// Columns 6 to 9 hold up to four option IDs, and 0 means empty. The option row
					// gives its type string in column 2 and its value in column 7.
					int optionID = SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[itemID][6 + l]);
					if (optionID != 0)
					{
						optionType = Data.GetInstance().ITEM_OPTION_Dic[optionID][2];
						optionValue = SafeConvert.ToInt32(Data.GetInstance().ITEM_OPTION_Dic[optionID][7]);
					}
					if (optionType.Length > 0)
					{
						// Matched by substring in the order AP, HP, MP, DFP; the first match takes
						// the value.
						if (optionType.Contains("AP"))
						{
							list[0].m_iOptionValue += optionValue;
						}
						else if (optionType.Contains("HP"))
						{
							list[1].m_iOptionValue += optionValue;
						}
						else if (optionType.Contains("MP"))
						{
							list[2].m_iOptionValue += optionValue;
						}
						else if (optionType.Contains("DFP"))
						{
							list[3].m_iOptionValue += optionValue;
						}
					}
				}
			}
			else if (iOptionType == 1)
			{
				// Sums every orb option of every item into slots 0, 1 and 2 for AP, HP and DFP. MP
				// is ignored and slot 3 stays 0. Any other option type leaves all slots 0.
				for (int i = 0; i < _kGodWeaponList[k].m_kOrbList.Count; i++)
				{
					for (int j = 0; j < _kGodWeaponList[k].m_kOrbList[i].m_kOptionList.Count; j++)
					{
						if (_kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_szOptionType.Contains("AP"))
						{
							list[0].m_iOptionValue += _kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_iOptionValue;
						}
						else if (_kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_szOptionType.Contains("HP"))
						{
							list[1].m_iOptionValue += _kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_iOptionValue;
						}
						else if (_kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_szOptionType.Contains("DFP"))
						{
							list[2].m_iOptionValue += _kGodWeaponList[k].m_kOrbList[i].m_kOptionList[j].m_iOptionValue;
						}
					}
				}
			}
		}
		return list;
	}
}
