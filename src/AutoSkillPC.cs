/*
 * Decides which equipped skill slot an automatically controlled pawn should use next, and tracks a
 * cooldown for each slot. SetBtnInfobySoulInfo fills the five slot records and their buff lists
 * from the equipped souls and the data tables. GetUsableBtnIndex and
 * GetUsableMiddleRangeSKillBtnIndex then scan the slots in order through IsUsableSkill.
 * SetCoolTime starts a coroutine, chosen by name, that keeps the slot's bSkillInCooltime flag true
 * while counting fCountTime down. OnApplicationPause restarts unfinished countdowns after a
 * resume, and Awake must run before any buff is recorded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoSkillPC : MonoBehaviour
{
    const int AUTO_SKILL = 5; // = BASIC + SKILL : 0 ~ 3 Skill 4 Normal

	public Pawn OwnerPawn;

    // Data for skill
    public stSkillBuffInfo[] DataActiveSkillBuffInof;
    public List<int> DataPassiveBuffID = new List<int>();   // buffID

    // Data for status
	public btnInfo[] strBtnInfo = new btnInfo[AUTO_SKILL];

    /// <summary>
    /// Indexed by slot; in this class only the CooltimeChecker coroutines set these, and a zero in
    /// fCountTime means no countdown is running.
    /// </summary>
    public bool[] bSkillInCooltime = new bool[AUTO_SKILL];
	public float[] fCountTime = new float[AUTO_SKILL];

    bool bPaused = false;

	void Awake()
	{
		// Creates one buff record per slot so that SetBuffIndex and FindBuffBySkillIndex can index
		// into them without null checks.
		DataActiveSkillBuffInof = new stSkillBuffInfo[AUTO_SKILL];
		for(int i = 0; i < DataActiveSkillBuffInof.Length; ++i){
			DataActiveSkillBuffInof[i] = new stSkillBuffInfo();
		}
	}

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            // Only records the pause; the resume branch below does the restarting.
            bPaused = true;
        }
        else if (bPaused)
        {
            bPaused = false;
            for (int i = 0; i < AUTO_SKILL; ++i)
            {
                if (fCountTime[i] != 0)
                {
                    // Restarts the cooldown coroutine with the seconds left. The running one is
                    // stopped first, so only one coroutine decrements fCountTime for the slot.
                    StopCoroutine("CooltimeChecker" + i);
                    SetCoolTime(i, fCountTime[i]);
                }
            }
        }
    }

    public void SetBtnInfobySoulInfo(List<Soul> souls, int classtype)
    {
        // Column index into a soul row where the skill id for this class is found; passive souls
        // read the same column.
        int skillindextype = GAME.GetInstance().SoulMgr.GetPrimarySkillIndex(classtype);

		for (int i = 0; i < souls.Count; ++i) 
		{        
			// Equip slots 1 to 4 map to records 0 to 3, so record 4 is never filled by this loop.
			if (souls[i].nEquipSlot > 0 && souls[i].nEquipSlot < 5 && souls[i].eCardType == CALRERO.SLOT_STATE.EQUIP )
			{
				List<string> list = Data.GetInstance().SOUL_Dic[souls[i].nSoulID];
				
				strBtnInfo[souls[i].nEquipSlot-1].SkillIndex   = int.Parse(list[skillindextype]);
                strBtnInfo[souls[i].nEquipSlot-1].SoulLevel     = souls[i].nLevel;
                strBtnInfo[souls[i].nEquipSlot-1].SoulStarLevel = souls[i].nStarLevel;
                strBtnInfo[souls[i].nEquipSlot-1].nSoulGroupID = int.Parse(list[(int)CALRERO.SOUL.SOUL_GROUP_ID]);
				
				List<string> listEvo = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(souls[i].nSoulID, souls[i].nStarLevel);
				
				List<string> skillData = Data.GetInstance().SKILL_Dic[ strBtnInfo[souls[i].nEquipSlot-1].SkillIndex];

				
				strBtnInfo[souls[i].nEquipSlot-1].nNeedMP    = int.Parse(skillData[(int)CALRERO.SKILL.MP]);
				// Must follow the SkillIndex assignment, because SetSkillType returns early while
				// SkillIndex is 0.
				SetSkillType(souls[i].nEquipSlot-1,skillData[(int)CALRERO.SKILL.AI_TEMPLATE]);

				if(skillData[(int)CALRERO.SKILL.MP_TYPE].Equals("MPRecovery"))
				{
					strBtnInfo[souls[i].nEquipSlot-1].bMpRecovery = true;
				}

                strBtnInfo[souls[i].nEquipSlot - 1].nSkillGroup = int.Parse(skillData[(int)CALRERO.SKILL.STATE]);
				strBtnInfo[souls[i].nEquipSlot-1].SoulStarLevel = souls[i].nStarLevel;
				
				DataActiveSkillBuffInof[souls[i].nEquipSlot-1].SkillIndex = int.Parse(list[skillindextype]);
				DataActiveSkillBuffInof[souls[i].nEquipSlot-1].SkillLevel = souls[i].nLevel;
				
				if(!skillData[(int)CALRERO.SKILL.BUFF_ID].Equals("0"))
				{
					SetBuffIndex(souls[i].nEquipSlot-1,int.Parse(skillData[(int)CALRERO.SKILL.BUFF_ID]));
				}
				
				// The evolution row for this soul id and star level gives a skill group, which is
				// combined with soul level and class to look up one more buff.
				int nBuffID = GAME.GetInstance().SoulMgr.GetBuffIDInSkillLevel(int.Parse(listEvo[(int)CALRERO.SOUL_EVOLUTION.SKILL_GROUP_ID]),souls[i].nLevel,classtype);
					
				if(!nBuffID.Equals(0))
				{
					SetBuffIndex(souls[i].nEquipSlot-1,nBuffID);
				}
				
				if(souls[i].BuffIndexList.Count != 0)
				{
					for(int k = 0; k < souls[i].BuffIndexList.Count; ++k)
					{
						SetBuffIndex(souls[i].nEquipSlot-1,souls[i].BuffIndexList[k]);
					}
				}
				
				// Any of these ids may be 0; SetBuffIndex drops those.
				SetBuffIndex(souls[i].nEquipSlot-1,souls[i].nEpicBuffID);
				SetBuffIndex(souls[i].nEquipSlot-1,souls[i].nMagicBuffID);
				SetBuffIndex(souls[i].nEquipSlot-1,souls[i].nRareBuffID);
				
			}    
			else if (souls[i].nEquipSlot > 0 && souls[i].eCardType == CALRERO.SLOT_STATE.PASSIVE && souls[i].nClassType-1 == OwnerPawn.CODE)
			{
                List<string> list = Data.GetInstance().SOUL_Dic[souls[i].nSoulID];

                SetBuffIndex(0, int.Parse(list[skillindextype]));
            
			}
		}

		for( int i = 0; i < AUTO_SKILL; i++ )
		{
			if( strBtnInfo[i].SkillIndex != 0 )
			{
				base.gameObject.GetComponentInChildren<PlayerController>().PreloadHon( strBtnInfo[i].SkillIndex );
			}
		}

        // Runs after every passive id has been collected into DataPassiveBuffID.
        OwnerPawn.BuffController.SetPassiveEffectID(false);
    }

	public void SetSkillType(int btnIndex, string type)
	{
        if (strBtnInfo[btnIndex].SkillIndex == 0) return;
		if(type.Equals("MiddleRange")) 
		{
			strBtnInfo[btnIndex].type = SKILL_TYPE.MIDDLE;
		}
		else if(type.Equals("HPRecovery")) 
		{
			strBtnInfo[btnIndex].type = SKILL_TYPE.HEAL;
		}
		else
		{
			strBtnInfo[btnIndex].type = SKILL_TYPE.NORMAL;
		}
	}

	public void SetBuffIndex(int buttonindex, int buffid)
	{
		// Zero means no buff, and ids missing from BUFF_Dic are ignored. Repeated ids are added
		// again, so a list can hold duplicates.
		if( buffid == 0)
			return;
		
		if( Data.GetInstance().BUFF_Dic.ContainsKey( buffid ) )
		{
			List<string> data = Data.GetInstance().BUFF_Dic[buffid];
			if(data[(int)CALRERO.BUFF.BUFF_TYPE].Equals("Passive"))
			{
				DataPassiveBuffID.Add(buffid);
			}
			else
			{
				DataActiveSkillBuffInof[buttonindex].BuffIndexList.Add(buffid);
			}
		}
	}

	public List<int> FindBuffBySkillIndex(int nSkillIndex)
	{
		// Returns the buffs of the first slot whose SkillIndex matches, or null when none match,
		// so callers must check for null.
		for (int i = 0; i < DataActiveSkillBuffInof.Length; i++) 
		{
			if (DataActiveSkillBuffInof[i].SkillIndex == nSkillIndex)
			{
				return DataActiveSkillBuffInof[i].GetBuffList();
			}
		}

		return null;
	}
	
	public int GetUsableBtnIndex()
	{
        // Returns the sentinel 99 when a skill attack is already queued and ready, so no second
        // skill is chosen.
        if( base.gameObject.GetComponentInChildren<PlayerController>().NextAttackState.bSkill && base.gameObject.GetComponentInChildren<PlayerController>().NextAttackState.bReady )
        return 99;

		// The lowest usable index wins, which makes slot order the priority.
		for (int i = 0; i < AUTO_SKILL; ++i)
		{
			if(IsUsableSkill(i))
			{
				return i;
			}
		}
		return 99; // FIND Nothing
	}

	public int GetUsableMiddleRangeSKillBtnIndex()
	{
		for (int i = 0; i < AUTO_SKILL; ++i)
		{
			// Passing true limits the search to MIDDLE slots, which the plain search skips.
			if(IsUsableSkill(i, true))
			{
				return i;
			}
		}
		return 99; // FIND Nothing
	}

    public bool IsUsableSkill(int btnindex, bool bMiddleRange = false)
    {
        if (strBtnInfo[btnindex].SkillIndex == 0)
            return false;

        if (!OwnerPawn.bCanUseSkill)
            return false;

        // Required MP is nNeedMP plus both buff values for the slot's skill group. For example,
        // nNeedMP 30 with buffs of -5 and 0 needs 25 MP. Slots with bMpRecovery skip this MP
        // check.
        float mpbuffvalue = OwnerPawn.GetSkillBuffValue("MPValue", strBtnInfo[btnindex].nSkillGroup);
        mpbuffvalue += OwnerPawn.GetSkillBuffValue("MPValueBubble", strBtnInfo[btnindex].nSkillGroup);

        if (OwnerPawn.stat.MP < strBtnInfo[btnindex].nNeedMP + mpbuffvalue && !strBtnInfo[btnindex].bMpRecovery)
            return false;

        if (bSkillInCooltime[btnindex])
            return false;

        // A heal slot is usable only at or below 60% HP: 700/1000 gives 0.7 and is refused, while
        // 600/1000 is allowed.
        if (strBtnInfo[btnindex].type == SKILL_TYPE.HEAL && OwnerPawn.stat.HP / (float)OwnerPawn.stat.HPMax > 0.6f)
            return false;

        // These two checks keep middle-range and other skills in separate searches.
        if (bMiddleRange && strBtnInfo[btnindex].type != SKILL_TYPE.MIDDLE)
            return false;

        if (!bMiddleRange && strBtnInfo[btnindex].type == SKILL_TYPE.MIDDLE)
            return false;

        return true;
    }

	public void SetCoolTime(int index, float ftime)
	{
		if( index >= AUTO_SKILL )
			return;

        // The name picks CooltimeChecker0 to 4. Starting the coroutine by string lets
        // OnApplicationPause stop it by the same name.
        string name = "CooltimeChecker" + index;
        StartCoroutine(name, ftime);
    }

    IEnumerator CooltimeChecker0(float ftime)
    {
        fCountTime[0] = ftime;
        bSkillInCooltime[0] = true;
        // Counts whole seconds and then waits out the fraction. For example, 3.5 goes to 2.5, 1.5
        // and 0.5 after three one-second waits, then waits 0.5, for 3.5 seconds in total. The
        // value left here is what a resume restarts from.
        while (fCountTime[0] > 1)
        {
            yield return new WaitForSeconds(1);
            fCountTime[0]--;
        }

        if (fCountTime[0] > 0)
            yield return new WaitForSeconds(fCountTime[0]);

        // Resetting to zero marks the slot as idle for OnApplicationPause.
        fCountTime[0] = 0;
        bSkillInCooltime[0] = false;
    }

    /// <summary>
    /// Same countdown as CooltimeChecker0, for slot 1.
    /// </summary>
    IEnumerator CooltimeChecker1(float ftime)
    {
        fCountTime[1] = ftime;
        bSkillInCooltime[1] = true;
        while (fCountTime[1] > 1)
        {
            yield return new WaitForSeconds(1);
            fCountTime[1]--;
        }

        if (fCountTime[1] > 0)
            yield return new WaitForSeconds(fCountTime[1]);

        fCountTime[1] = 0;
        bSkillInCooltime[1] = false;
    }

    /// <summary>
    /// Same countdown as CooltimeChecker0, for slot 2.
    /// </summary>
    IEnumerator CooltimeChecker2(float ftime)
    {
        fCountTime[2] = ftime;
        bSkillInCooltime[2] = true;
        while (fCountTime[2] > 1)
        {
            yield return new WaitForSeconds(1);
            fCountTime[2]--;
        }

        if (fCountTime[2] > 0)
            yield return new WaitForSeconds(fCountTime[2]);

        fCountTime[2] = 0;
        bSkillInCooltime[2] = false;
    }

    /// <summary>
    /// Same countdown as CooltimeChecker0, for slot 3.
    /// </summary>
    IEnumerator CooltimeChecker3(float ftime)
    {
        fCountTime[3] = ftime;
        bSkillInCooltime[3] = true;
        while (fCountTime[3] > 1)
        {
            yield return new WaitForSeconds(1);
            fCountTime[3]--;
        }

        if (fCountTime[3] > 0)
            yield return new WaitForSeconds(fCountTime[3]);

        fCountTime[3] = 0;
        bSkillInCooltime[3] = false;
    }

    /// <summary>
    /// Same countdown as CooltimeChecker0, for slot 4, the record that SetBtnInfobySoulInfo never
    /// fills from an equip slot.
    /// </summary>
    IEnumerator CooltimeChecker4(float ftime)
    {
        fCountTime[4] = ftime;
        bSkillInCooltime[4] = true;
        while (fCountTime[4] > 1)
        {
            yield return new WaitForSeconds(1);
            fCountTime[4]--;
        }

        if (fCountTime[4] > 0)
            yield return new WaitForSeconds(fCountTime[4]);

        fCountTime[4] = 0;
        bSkillInCooltime[4] = false;
    }
}
