/*
 * Builds the stat rows shown when a skill or a soul is upgraded to its next stage. Both Init
 * methods gather before-and-after value pairs through CheckValue into m_nextStatDic. Only stats
 * whose next value is above zero are kept. One SkillOption entry is then switched on per pair, in
 * dictionary order, so SkillOption needs at least that many entries.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using System.Globalization;

public class SkillAbilityChangeInfo : MonoBehaviour {

	public List<SkillAbilityInfo> SkillOption = new List<SkillAbilityInfo>();

	Dictionary<SKILL_ADD_STAT, List<float>> m_nextStatDic = new Dictionary<SKILL_ADD_STAT, List<float>>();

	public void InitChangeSkillStatInfo(int nOriginSoulID)
	{
		// The skill column depends on the selected character's class. The same column is read from
		// the soul's next stage, found through NEXT_HON, to get the upgraded skill.
		int PrimaryIndex	= GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
		int origin			= int.Parse(Data.GetInstance().SOUL_Dic[nOriginSoulID][PrimaryIndex]);						//	다음 진화 전 스킬ID
		int originNext		= int.Parse(Data.GetInstance().SOUL_Dic[nOriginSoulID][(int)SOUL.NEXT_HON]);	//	궁극 스킬강화 스킬ID
		int next			= int.Parse(Data.GetInstance().SOUL_Dic[originNext][PrimaryIndex]);							//	궁극 스킬강화 스킬 다음 단계 스킬ID
		
		List<string> originData			= Data.GetInstance().SKILL_Dic[origin];
		List<string> nextData			= Data.GetInstance().SKILL_Dic[next];

		// Walks every add-stat column of the skill row, ATTACK_POWER to CRI_PROB; SKILL_ADD_STAT's
		// values are those column indices.
		for(int i = (int)SKILL_ADD_STAT.ATTACK_POWER; i <= (int)SKILL_ADD_STAT.CRI_PROB; i++) {			
			// Values are parsed with the invariant culture so a decimal point reads the same on
			// every device locale.
			float fOriginValue			= float.Parse(originData[i], CultureInfo.InvariantCulture);
			float fNextValue			= float.Parse(nextData[i], CultureInfo.InvariantCulture);

			CheckValue((SKILL_ADD_STAT)i, fOriginValue, fNextValue);
		}

		int index = 0;

		foreach (var pair in m_nextStatDic) {
			SkillOption[index].gameObject.SetActive(true);
			SkillOption[index].InitChangeStatInfo(pair.Key, pair.Value[0], pair.Value[1]);
			index++;
		}
	}

	public void InitChangeSoulStatInfo(int nOriginSoulID, int nSoulLevel, int nSoulStarLevel)
	{
		List<string> originData			= GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(nOriginSoulID, nSoulStarLevel);
		// Element 2 of the evolution row is read as a skill ID for GetSkillAddStat.
		int origin						= int.Parse(originData[2]);

		int originNext					= int.Parse(Data.GetInstance().SOUL_Dic[nOriginSoulID][(int)SOUL.NEXT_HON]);
		
		// With no next stage (0), the same soul ID is used, so the comparison is against the next
		// star level of this soul.
		if(originNext == 0) {
			originNext	= nOriginSoulID;
		}

		List<string> nextData			= GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(originNext, nSoulStarLevel + 1);
		int next						= int.Parse(nextData[2]);
		float[] nOriginValue			= GAME.GetInstance().SoulMgr.GetSkillAddStat(origin, nSoulLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType, false);
		float[] fNextValue				= GAME.GetInstance().SoulMgr.GetSkillAddStat(next, nSoulLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType, false);
		int[] nOriginPointValue			= GAME.GetInstance().SoulMgr.GetSoulBuffEffectValue(nOriginSoulID, nSoulStarLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
		int[] nNextPointValue			= GAME.GetInstance().SoulMgr.GetSoulBuffEffectValue(nOriginSoulID, nSoulStarLevel+1, GAME.GetInstance().getSelectedCharacterInfo().nClassType);

		// Only three stats are compared here: the skill's added attack from element 0, and the
		// buff's attack and HP from elements 0 and 1.
		CheckValue(SKILL_ADD_STAT.ADD_SKILL_AP, nOriginValue[0], fNextValue[0]);
		CheckValue(SKILL_ADD_STAT.ATTACK_POWER, nOriginPointValue[0], nNextPointValue[0]);
		CheckValue(SKILL_ADD_STAT.ADD_HP, nOriginPointValue[1], nNextPointValue[1]);

		int index = 0;

		foreach (var pair in m_nextStatDic) {
			SkillOption[index].gameObject.SetActive(true);
			SkillOption[index].InitChangeStatInfo(pair.Key, pair.Value[0], pair.Value[1]);
			index++;
		}
	}

	void CheckValue(SKILL_ADD_STAT eDataIndex, float fOriginValue, float fNextValue)
	{
		if(fNextValue > 0) {
			List<float> valueList = new List<float>();
			valueList.Add(fOriginValue);
			valueList.Add(fNextValue);
			
			m_nextStatDic.Add(eDataIndex, valueList);
		}
	}
}
