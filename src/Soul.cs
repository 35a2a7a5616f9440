/*
 * Holds one soul, either an active skill soul or a passive sub soul, and its war point
 * (nWarPoint), which is computed from Data tables and named constants. InitSkillSoul fills the
 * active fields, marks the soul ACTIVE, reads its group and its new-ability flags, and computes
 * nWarPoint through CalcSkillSoulWP. InitSubSoul reads the grade and a class-specific buff from
 * the passive table, marks the soul PASSIVE and uses CalcSubSoulWP. Both CalcSkillSoulWP overloads
 * and CalcSubSoulWP overwrite nWarPoint, whereas the Set*WP methods add to it. Table rows are
 * lists of strings that are parsed on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable()]
public class Soul
{
	public int nSoulSeq;			//소울고유번호
	public long nCID;
	public int nSoulID;
    public int nOriginSoulID;
	public int nClassType;
	public int nGrade;
	public int nEquipSlot;			//1.2.3.4.나온다
	public int nLevel;
	public int nStarLevel;
    public int nOriginLevel;

    public int nSubBuffID;
    public int nMagicBuffID;
    public int nRareBuffID;
    public int nEpicBuffID;

    public int nDeckIndex;
    public int nGroupID;
    public float fReduceCoolTime;

	public CALRERO.SLOT_STATE eCardType;
	public CALRERO.SUB_SOUL_STATE eSubSoulState;
	public bool IsNew;

    public int nSoulParts;
    /// <summary>
    /// BuffIndexList starts empty, but nSoulEquipIDList stays null until InitSkillSoul assigns it.
    /// </summary>
    public List<int> BuffIndexList = new List<int>();


	/// <summary>
	/// Holds the caller's list reference; CalcSkillSoulWP(bool) iterates over it, so it must be
	/// non-null by then.
	/// </summary>
	public List<int> nSoulEquipIDList;
    public bool bActivate;
    public bool bReduce;
    public CALRERO.SOUL_DEDUCE_TYPE eDeduceType;
    public int nWarPoint;
    public bool bHide;

    public bool bNewMagicAbility;
    public bool bNewRareAbility;
    public bool bNewEpicAbility;

    //스킬소울 초기화
	public void InitSkillSoul(long cID, int soulID, int soulSeq, int itemEA, int soulLevel, int soulGrade, int starLevel, 
        int magicBuffID, int rareBuffID, int epicBuffID, int slotNum, bool activate, List<int> equipIDList, int _nClassType, bool _bHide = false)
	{
        nCID = cID;
        nSoulID = soulID;
        nSoulSeq = soulSeq;
        // The item count parameter is stored as nSoulParts.
        nSoulParts = itemEA;
        nLevel = soulLevel;
        nGrade = soulGrade;
        nStarLevel = starLevel;

        nMagicBuffID = magicBuffID;
        nRareBuffID = rareBuffID;
        nEpicBuffID = epicBuffID;

        nEquipSlot = slotNum;
        nSoulEquipIDList = equipIDList;
        bActivate = activate;
        bHide = _bHide;
		bReduce = false;
        eDeduceType = CALRERO.SOUL_DEDUCE_TYPE.DEFAULT;
		eCardType = CALRERO.SLOT_STATE.ACTIVE;

        nGroupID = int.Parse(Data.GetInstance().SOUL_Dic[nSoulID][(int)CALRERO.SOUL.SOUL_GROUP]);

        bNewMagicAbility = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(soulSeq, soulGrade, magicBuffID, CALRERO.SOUL_GRADE.MAGIC);
        bNewRareAbility = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(soulSeq, soulGrade, rareBuffID, CALRERO.SOUL_GRADE.RARE);
        bNewEpicAbility = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(soulSeq, soulGrade, 0, CALRERO.SOUL_GRADE.EPIC);

        // The parameter is used only while the field is still 0, so re-initializing a reused Soul
        // keeps its earlier class type.
        if (nClassType == 0)
        {
            nClassType = _nClassType;
        }

        // The war point is computed only when sequence, star level and grade are all positive;
        // otherwise nWarPoint keeps its previous value, which is 0 on a new object.
        if (nSoulSeq > 0 && nStarLevel > 0 && nGrade > 0)
        {
            CalcSkillSoulWP();
        }
	} 

    //서브소울 초기화
    public void InitSubSoul(long cID, int soulID, int soulSeq, int classType, int level, int slotNum)
	{
        nCID = cID;
        nSoulID = soulID;
        nOriginSoulID = soulID;
        nSoulSeq = soulSeq;
        nClassType = classType;
        nLevel = level;
		nEquipSlot = slotNum;

        List<string> SoulInfo = Data.GetInstance().SOUL_PASSIVE_Dic[soulID];

		nGrade = int.Parse(SoulInfo[(int)CALRERO.PASSIVE_SOUL.GRADE]);

		// SoulMgr returns a column position that depends on the class, and that column of the
		// passive row holds the buff id.
		int buffIndex = GAME.GetInstance().SoulMgr.GetSubSoulBuffIndexByClass(classType);
		nSubBuffID = int.Parse(SoulInfo[buffIndex]);

		eCardType = CALRERO.SLOT_STATE.PASSIVE;

        if (nSoulSeq > 0)
        {
            CalcSubSoulWP();
        }
	}

    /// <summary>
    /// Adds to nWarPoint without resetting it, so each extra call adds the star-buff damage and HP
    /// contribution again.
    /// </summary>
    public void SetSoulStarLevelWP(int _nClassType)
    {
		//소울 스타레벨 당 포스
        int[] nStarInfo = GAME.GetInstance().SoulMgr.GetSoulBuffEffectValue(nSoulID, nStarLevel, _nClassType);

        nWarPoint += ((nStarInfo[0] + nStarInfo[0]) / 2) * Data.GetConstInt("DAMAGE_TO_POWERLEVEL");
        nWarPoint += nStarInfo[1] * Data.GetConstInt("HP_TO_POWERLEVEL");
    }

    /// <summary>
    /// Attack, HP and damage reduction from the skill row are added to nWarPoint, but cooldown
    /// reduction is only returned. With attack 10, HP 100, DAMAGE_TO_POWERLEVEL 2 and
    /// HP_TO_POWERLEVEL 1, the method adds 20 + 100.
    /// </summary>
    public float SetSoulGradeWP(int _nPrimaryID)
    {
        int[] nAddActiveWarPointInfo = new int[4];
        float AddActiveCoolInfo = 0;

        List<string> activeInfo = Data.GetInstance().SKILL_Dic[_nPrimaryID];
        nAddActiveWarPointInfo[0] += int.Parse(activeInfo[(int)CALRERO.SKILL_ADD_STAT.ATTACK_POWER]);
        nAddActiveWarPointInfo[1] += int.Parse(activeInfo[(int)CALRERO.SKILL_ADD_STAT.ADD_HP]);
        nAddActiveWarPointInfo[2] += int.Parse(activeInfo[(int)CALRERO.SKILL_ADD_STAT.DECREASE_DAMAGE]);
        // InvariantCulture makes "0.5" parse the same way on devices whose locale uses a comma as
        // the decimal separator.
        AddActiveCoolInfo += float.Parse(activeInfo[(int)CALRERO.SKILL_ADD_STAT.DECREASE_COOLTIME], CultureInfo.InvariantCulture);

        nWarPoint += ((nAddActiveWarPointInfo[0] + nAddActiveWarPointInfo[0]) / 2) * Data.GetConstInt("DAMAGE_TO_POWERLEVEL");
        nWarPoint += nAddActiveWarPointInfo[1] * Data.GetConstInt("HP_TO_POWERLEVEL");
        nWarPoint += nAddActiveWarPointInfo[2] * Data.GetConstInt("DMG_DEC_TO_POWERLEVEL");

        return AddActiveCoolInfo;
    }

    /// <summary>
    /// Works like SetSoulGradeWP but reads the soul equipment row; the returned cooldown value is
    /// left to the caller.
    /// </summary>
    public float SetSoulEquipOptionWP(int _nItemID)
    {
        int[] nAddEquipWarPointInfo = new int[4];
        float AddEquipCool = 0;

        //장비옵션 options_add 가산합연산
        List<string> equipInfo = Data.GetInstance().SOUL_EQUIP_Dic[_nItemID];
        nAddEquipWarPointInfo[0] += int.Parse(equipInfo[(int)CALRERO.SOUL_EQUIP.ATT_POWER]);
        nAddEquipWarPointInfo[1] += int.Parse(equipInfo[(int)CALRERO.SOUL_EQUIP.ADD_HP]);
        nAddEquipWarPointInfo[2] += int.Parse(equipInfo[(int)CALRERO.SOUL_EQUIP.DECREASE_DAMAGE]);
        AddEquipCool += float.Parse(equipInfo[(int)CALRERO.SOUL_EQUIP.COOLTIME], CultureInfo.InvariantCulture);

        nWarPoint += ((nAddEquipWarPointInfo[0] + nAddEquipWarPointInfo[0]) / 2) * Data.GetConstInt("DAMAGE_TO_POWERLEVEL");
        nWarPoint += nAddEquipWarPointInfo[1] * Data.GetConstInt("HP_TO_POWERLEVEL");
        nWarPoint += nAddEquipWarPointInfo[2] * Data.GetConstInt("DMG_DEC_TO_POWERLEVEL");

        return AddEquipCool;
    }

    /// <summary>
    /// When star level or grade is 0, it is taken from the soul in the selected character's list
    /// that has the same nSoulSeq, and it becomes 1 if none is found. Both values then select
    /// per-level constants for the formula.
    /// </summary>
    public void CalcSkillSoulWP()
    {
        if (nStarLevel == 0)
        {
            List<Soul> list = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().SoulMgr.SelectedCharIndex];
            for (int i=0;i<list.Count;i++)
            {
                if (nSoulSeq == list[i].nSoulSeq)
                {
                    nStarLevel = list[i].nStarLevel;
                    break;
                }
            }

            if (nStarLevel == 0)
            {
                nStarLevel = 1;
            }
        }

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // Star level 3, for example, reads the constant
        // "DEF_ACTIVE_SOUL_POWERLEVEL_STARLEVEL_3_VALUE".
        sb.Append("DEF_ACTIVE_SOUL_POWERLEVEL_STARLEVEL_").Append(nStarLevel).Append("_VALUE");
        float star = Data.GetConstFloat(sb.ToString());

        if (nGrade == 0)
        {
            List<Soul> list = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().SoulMgr.SelectedCharIndex];
            for (int i = 0; i < list.Count; i++)
            {
                if (nSoulSeq == list[i].nSoulSeq)
                {
                    nGrade = list[i].nGrade;
                    break;
                }
            }

            if (nGrade == 0)
            {
                nGrade = 1;
            }
        }

        // Clears the builder so it can be reused for the grade key.
        sb.Remove(0, sb.Length);
        sb.Append("DEF_ACTIVE_SOUL_POWERLEVEL_SOULGRADE_").Append(nGrade).Append("_VALUE");
        float grade = Data.GetConstFloat(sb.ToString());

        float value1 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_1");
        float value2 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_2");
        float value3 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_3");

        // Example: value1 1, value2 10, level 11, star 1.5, grade 2, value3 100 gives
        // (0.1*10+1)*1.5*2*100 = 600. At level 1 the level term is 1, and the cast to int
        // truncates.
        nWarPoint = (int)(((value1 / value2) * (nLevel - 1) + 1) * star * grade * value3);
    }

    /// <summary>
    /// Uses the stored star level and grade with no fallback, and the selected character's class
    /// for the star buff. It then adds stats from the primary skill and from every equipped item,
    /// stores the sum in nWarPoint and returns it. Constants here are read as floats and each term
    /// is truncated separately.
    /// </summary>
    public int CalcSkillSoulWP(bool bWarWindow)
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("DEF_ACTIVE_SOUL_POWERLEVEL_STARLEVEL_").Append(nStarLevel).Append("_VALUE");
        float star = Data.GetConstFloat(sb.ToString());

        sb.Remove(0, sb.Length);
        sb.Append("DEF_ACTIVE_SOUL_POWERLEVEL_SOULGRADE_").Append(nGrade).Append("_VALUE");
        float grade = Data.GetConstFloat(sb.ToString());

        float value1 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_1");
        float value2 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_2");
        float value3 = Data.GetConstFloat("DEF_ACTIVE_SOUL_POWERLEVEL_VALUE_3");

        nWarPoint = (int)(((value1 / value2) * (nLevel - 1) + 1) * star * grade * value3);

        //칭호에서 넘어온 포스
        int[] nStarInfo = GAME.GetInstance().SoulMgr.GetSoulBuffEffectValue(nSoulID, nStarLevel, GAME.GetInstance().getSelectedCharacterInfo().nClassType);

        nWarPoint += (int)(((nStarInfo[0] + nStarInfo[0]) / 2) * Data.GetConstFloat("DAMAGE_TO_POWERLEVEL"));
        nWarPoint += (int)(nStarInfo[1] * Data.GetConstFloat("HP_TO_POWERLEVEL"));
        // The class picks which SOUL_Dic column holds this soul's primary skill id.
        int nCountryIndex = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(nClassType);
        int nPrimaryIndex = int.Parse(Data.GetInstance().SOUL_Dic[nSoulID][nCountryIndex]);

        // The arrays are sized by each enum's MAX, and SoulMgr accumulates skill and equipment
        // stats into them through ref.
        int[] nAddStatList = new int[(int)CALRERO.SKILLADDSTAT.MAX];
        float[] nAddFloatStatList = new float[(int)CALRERO.SKILLADDFLOATSTAT.MAX];
        GAME.GetInstance().SoulMgr.SetSoulSkillAddStatList(nPrimaryIndex, ref nAddStatList, ref nAddFloatStatList);

        for (int i = 0; i < nSoulEquipIDList.Count; ++i)
        {
            GAME.GetInstance().SoulMgr.SetSoulEquipAddStatList(nSoulEquipIDList[i], ref nAddStatList, ref nAddFloatStatList);
        }

        nWarPoint += (int)(nAddStatList[(int)CALRERO.SKILLADDSTAT.HP] * Data.GetConstFloat("HP_TO_POWERLEVEL"));
        nWarPoint += (int)(((nAddStatList[(int)CALRERO.SKILLADDSTAT.DAMAGE_MIN_PER] + nAddStatList[(int)CALRERO.SKILLADDSTAT.DAMAGE_MIN_PER]) / 2) * Data.GetConstFloat("DAMAGE_TO_POWERLEVEL"));
        nWarPoint += (int)(nAddStatList[(int)CALRERO.SKILLADDSTAT.DMG_DEC_N] * Data.GetConstFloat("DMG_DEC_TO_POWERLEVEL"));
        // Critical chance is truncated to an int before conversion, so 2.7 counts as 2.
        nWarPoint += (int)(((int)nAddFloatStatList[(int)CALRERO.SKILLADDFLOATSTAT.CRI_PROB]) * Data.GetConstFloat("CRI_PROB_TO_POWERLEVEL"));

        return nWarPoint;
    }

    /// <summary>
    /// Ranks 1 to 3 choose the LOW, MID or HIGH constant, and any other rank adds 0. Example: MID
    /// 50, value 20 and factor 1.5 give 50 + 30 = 80.
    /// </summary>
    public void CalcSubSoulWP()
    {
        int nRank = int.Parse(Data.GetInstance().SOUL_PASSIVE_Dic[nSoulID][(int)CALRERO.PASSIVE_SOUL.SUBSOUL_RANK]);
        int nConstRank = 0;

        if (nRank == 1)
        {
            nConstRank = Data.GetConstInt("PASSIVE_SOUL_PRIMARY_WARPOINT_LOW");
        }
        else if (nRank == 2)
        {
            nConstRank = Data.GetConstInt("PASSIVE_SOUL_PRIMARY_WARPOINT_MID");
        }
        else if (nRank == 3)
        {
            nConstRank = Data.GetConstInt("PASSIVE_SOUL_PRIMARY_WARPOINT_HIGH");
        }

        int nSubBuffValue = CALRERO.SafeConvert.ToInt32(Data.GetInstance().SOUL_PASSIVE_Dic[nSoulID][(int)CALRERO.PASSIVE_SOUL.SUBSOUL_VALUE_1]);

        nWarPoint = (int)(nConstRank + nSubBuffValue * Data.GetConstFloat("DEF_PASSIVE_SOUL_POWERLEVEL_VALUE_1"));
    }

	public void Dump()
	{
		string strDump;

		strDump = "nSoulSeq:" + nSoulSeq;
		strDump += " nCID:" + nCID;
		strDump += " nSoulID:" + nSoulID;
		strDump += " nClassType:" + nClassType;
		strDump += " nClassType:" + nClassType;
		strDump += " nGrade:" + nGrade;
		strDump += " nEquipFlag:" + nEquipSlot;
		strDump += " nLevel:" + nLevel;
	}
}
