using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using LitJson;
using System.Globalization;

/// <summary>
/// Methods without an index parameter act on m_nSelectedCharIndex; most look up SkillSoulDic or
/// SubSoulDic by that index, so those dictionaries must be filled for it or the lookup throws
/// KeyNotFoundException.
/// </summary>
public class SoulManager : ScriptableObject
{
	/// <summary>
	/// The soul the current screen acts on. SetSkillSoulEquip and SetSubSoulEquip treat it as the
	/// soul pushed out of the target slot, the grind methods remove it, and the upgrade handlers
	/// replace it with the refreshed soul.
	/// </summary>
	public Soul BaseSoul = new Soul();
	public Soul ShortCutSoul = new Soul();
	public Soul CreatedSoul = new Soul();
	/// <summary>
	/// Index of the selected card in the active table's ActivateObjs or DeactivateObjs; the upgrade
	/// handlers index those lists with it directly, so it must point at the card of the soul being
	/// changed. -1 means no card is selected.
	/// </summary>
	public int	SelectedCardIndex = -1;
	public int 	BeforeShopVnt = 0;
	/// <summary>
	/// Slot the displaced BaseSoul moves to during an equip swap: a positive value re-equips it
	/// there, zero leaves it unequipped.
	/// </summary>
	public int	BeforeSlotIndex = 0;
	public int	CreateCount = 0;
	public float SynthesizeSaleRate = 0f;
	public float UpgradeSaleRate = 0f;
	public float RegrantSaleRate = 0f;
	public bool IsNew = false;

	/// <summary>
	/// Tier whose buff ID SetSkillSoulBuffChange copies from the server result; NORMAL copies none.
	/// </summary>
	public CALRERO.SOUL_GRADE SoulGrade = CALRERO.SOUL_GRADE.NORMAL;
	/// <summary>
	/// Must carry a SoulRegrantListControl before SetSkillSoulBuffChange runs, because that method
	/// rebuilds the list through it.
	/// </summary>
	public GameObject m_kSoulRegrant = null;

	bool				m_bRefresh		= false;		// 리프레쉬 실제 할지 결정 
	bool				m_bBackgroundRefresh = false;	// 몰래 리프레쉬 할 때
	/// <summary>
	/// CheckSoulRefresh turns a pending background refresh into this flag when the game is not in
	/// HOME mode, so the refresh is deferred instead of requested at once.
	/// </summary>
	public bool IsRefresh
	{
		get { return m_bRefresh; }
		set { m_bRefresh = value; }
	}
	public bool IsBackgroundRefresh
	{
		get { return m_bBackgroundRefresh; }
		set { m_bBackgroundRefresh = value; }
	}

	/// <summary>
	/// Only SetSkillSoulEquip reads this; when false that method skips SetWarPoint and its popup.
	/// The property is write-only.
	/// </summary>
	bool 				m_bCalcWP		= true;	
	public bool CalcWP
	{
		set { m_bCalcWP = value; }
	}							// 전투력 갱신 계산정보

	bool				m_bEquipSubSoul = false;

	// Soul Info
	public bool				IsActivate			= true;

	// Delay Timer
	CALRERO.SOUL_DELAY_TYPE 	m_eDelayType		= CALRERO.SOUL_DELAY_TYPE.MAX;

	/// <summary>
	/// Nesting count for BeginSoulUpdate and EndSoulUpdate; while it is above zero,
	/// CheckSoulRefresh in HOME mode holds back the soul list request.
	/// </summary>
	int						multipleUpdatingDepth	= 0;
	// Soul Change 명단

	bool					m_bChangeSkillSoul		= false;
	bool					m_bChangeSubSoul		= false;
	bool					m_bChangeAction			= false;
	int 					m_nSkillSlotIndex		= 0;
	int						m_nSkillSlotEquipIndex	= 0;
	int						m_nSelectEquipItemID	= 0;
	/// <summary>
	/// Levels added to BaseSoul as an unconfirmed preview; SetSkillLevelUpReset subtracts them
	/// again. The gold stack is the matching preview cost, which CheckGradeUp_Gold removes from the
	/// gold it treats as available.
	/// </summary>
	int						m_nSkillSoulLevelUpStack = 0;
	int						m_nSkillSoulLevelUpGoldStack = 0;		// 우측에 표기하기위해 사용
	int						m_nSubSoulLevelUpStack = 0;
	int						m_nSubSoulLevelUpExpStack = 0;

	public int SkillSlotIndex
	{
		get { return m_nSkillSlotIndex; }
		set { m_nSkillSlotIndex = value; }
	}

	public int SkillSlotEquipIndex
	{
		get { return m_nSkillSlotEquipIndex; }
		set { m_nSkillSlotEquipIndex = value; }
	}

	public int SelectEquipItemID
	{
		get { return m_nSelectEquipItemID; }
		set { m_nSelectEquipItemID = value; }
	}

	public int SkillSoulLevelUpStack
	{
		get { return m_nSkillSoulLevelUpStack; }
		set { m_nSkillSoulLevelUpStack = value; }
	}

	public int SkillSoulLevelUpGoldStack
	{
		get { return m_nSkillSoulLevelUpGoldStack; }
		set { m_nSkillSoulLevelUpGoldStack = value; }
	}

	public int SubSoulLevelUpStack
	{
		get { return m_nSubSoulLevelUpStack; }
		set { m_nSubSoulLevelUpStack = value; }
	}

	public int SubSoulLevelUpExpStack
	{
		get { return m_nSubSoulLevelUpExpStack; }
		set { m_nSubSoulLevelUpExpStack = value; }
	}
	
	/// <summary>
	/// While true, AddStat, SubStat and the buff steps of SetAddStat and SetSubStat also accumulate
	/// their deltas into m_nChangeStat and m_fChangeStat for the war point popup text.
	/// </summary>
	bool				m_bChangeWP				= false;

	// Equip DataInfo
	int						m_nSelectedClass		= 0;	// 1 = Attacker, 2 = Defender
	int						m_nSelectedCharIndex	= 0;

	// Inventory Buy
	int						m_nSelectedBuySlotIndex = 0;

	// Grade up 가격
	int						m_nGradeUpPrice = 0;

	bool					m_bSoulShortcut			= false;
	bool					m_bMaterialCraft		= false;

	WarpointShow			m_warPointShow			= null;

	public List<Soul>		EquipSouls				= new List<Soul>();		// 전투 슬롯에 장착한 영혼 리스트
	/// <summary>
	/// Rebuilt by SetSkillSoulLists: equipped souls first, then activatable ones, then owned ones;
	/// the last two groups also go into DeactivateSouls, followed by the locked ones.
	/// </summary>
	public List<Soul>		ActivateSouls			= new List<Soul>();
	/// <summary>
	/// Rebuilt by SetSubSoulList: equipped sub souls ordered by slot, then the rest in the saved
	/// sort order.
	/// </summary>
	public List<Soul>		SubSoulInven			= new List<Soul>();
	public List<Soul>		DeactivateSouls			= new List<Soul>();

	public List<string>		SkillSoulDeckNameList	= new List<string>();
	public List<string>		SubSoulDeckNameList		= new List<string>();

	/// <summary>
	/// Owned soul equip items keyed by item ID; the upgrade checks compare nItemCnt here with their
	/// reservations. Server updates overwrite an entry when the count is positive and remove it
	/// when the count is zero.
	/// </summary>
	public Dictionary<int, Item>			SoulEquipItemDic		= new Dictionary<int, Item>();

	/// <summary>
	/// Saved decks keyed by deck number 1 to 5; only decks with a saved PlayerPrefs key are present
	/// after loading.
	/// </summary>
	public Dictionary<int, List<Soul>>		SkillSoulDeckDic		= new Dictionary<int, List<Soul>>();
	
	public List<int>						HideSkillSoulList		= new List<int>();		// 특정 영혼은 비활성화 되면 무시되도록 하자, Base, 스킬, 궁극기에 해당하는 몬스터 타입 영혼
	public Dictionary<int, List<Soul>>		SubSoulDeckDic			= new Dictionary<int, List<Soul>>();

	/// <summary>
	/// Souls per character, keyed by character index. Several loops index it with 0 to Count-1, so
	/// the keys must be exactly that range.
	/// </summary>
	public Dictionary<int, List<Soul>>		SkillSoulDic			= new Dictionary<int, List<Soul>>();
	public Dictionary<int, List<Soul>>		SubSoulDic				= new Dictionary<int, List<Soul>>();

	/// <summary>
	/// Reservation ledger for the upgrade checks, keyed by (equip position or crafted item ID,
	/// material item ID) with the count reserved. CheckEquipItemDuplicate totals these per item and
	/// compares them with holdings.
	/// </summary>
	Dictionary<CALRERO.IntInt, int>			m_usedEquipItemList		= new Dictionary<CALRERO.IntInt, int>();
	/// <summary>
	/// Count reserved so far per item ID across one run of the upgrade checks.
	/// </summary>
	Dictionary<int, int>					m_itemCntDic			= new Dictionary<int, int>();

	/// <summary>
	/// Keys are seq numbers of the sub souls chosen for multi grind, which SetSubSoulMultiGrind
	/// removes; the values are not read in this class.
	/// </summary>
	Dictionary<int, int>					m_selectedGrindSoulDic	= new Dictionary<int, int>();

	public bool IsSoulShortcut
	{
		get { return m_bSoulShortcut; }
		set { m_bSoulShortcut = value; }
	}

	public bool IsMaterialCraft
	{
		get { return m_bMaterialCraft; }
		set { m_bMaterialCraft = value; }
	}

	public WarpointShow WPShow
	{
		set { m_warPointShow = value; }
	}

	public bool IsChangeSkillSoul
	{
		get { return m_bChangeSkillSoul; }
		set { m_bChangeSkillSoul = value; }
	}

	public bool IsChangeSubSoul
	{
		get { return m_bChangeSubSoul; }
		set { m_bChangeSubSoul = value; }
	}

	public bool IsChangeWP
	{
		set { m_bChangeWP = value; }
	}

	public bool IsChangeAction
	{
		get { return m_bChangeAction; }
		set { m_bChangeAction = value; }
	}

	public bool IsEquipSubSoul
	{
		get { return m_bEquipSubSoul; }
		set { m_bEquipSubSoul = value; }
	}

	public CALRERO.SOUL_DELAY_TYPE DelayType
	{
		get { return m_eDelayType; }
		set { m_eDelayType = value; }
	}

	public int SelectedClass
	{
		get { return m_nSelectedClass; }
		set { m_nSelectedClass = value; }
	}

	public int SelectedCharIndex
	{
		get { return m_nSelectedCharIndex; }
		set { m_nSelectedCharIndex = value; }
	}

	public int SelectedBuySlotIndex
	{
		get { return m_nSelectedBuySlotIndex; }
		set { m_nSelectedBuySlotIndex = value; }
	}

	/// <summary>
	/// The setter ignores the value and always resets the price to zero; the upgrade checks only
	/// add to the price, so callers assign it before starting a new check.
	/// </summary>
	public int GradeUpPrice
	{
		get { return m_nGradeUpPrice; }
		set { m_nGradeUpPrice = 0; }
	}

	/// <summary>
	/// Returns the live dictionary, so callers can clear the reservations through this reference.
	/// </summary>
	public Dictionary<CALRERO.IntInt, int> UsedEquipItemList 
	{
		get { return m_usedEquipItemList; }
	}

	public Dictionary<int, int> ItemCntDic
	{
		get { return m_itemCntDic; }
	}

	public Dictionary<int, int> SelectedGrindSoulDic
	{
		get { return m_selectedGrindSoulDic; }
		set { m_selectedGrindSoulDic = value; }
	}

	/// <summary>
	/// Pending stat deltas for the popup. The nine int slots follow the nAddList layout that
	/// AddStat applies to CharStatManager, and the two floats follow its fAddList.
	/// </summary>
	int				[]m_nChangeStat			= new int[9];
	float			[]m_fChangeStat			= new float[2];

	/// <summary>
	/// While the shortcut flag is set nothing is reset, so BaseSoul and the selected card survive
	/// the shortcut.
	/// </summary>
	public void Clear()
	{
		if(m_bSoulShortcut == false)
		{
			BaseSoul = new Soul();
			SelectedCardIndex = -1;
		}
	}

	/// <summary>
	/// Applies server-updated souls to every character. When a changed soul is equipped on
	/// character i and has that character's CID, the old soul's stats are subtracted, the new soul
	/// takes over the old equip slot, its cooldown reduction is recomputed, it replaces the equip
	/// entry and its stats are added; the list entry is swapped too and the scan of changedList for
	/// that character then stops. Otherwise a list entry with the same seq and CID is replaced
	/// directly without stat changes.
	/// </summary>
	public void SetChangedEquipSoul(List<Soul> changedList)
	{
		for(int i=0; i<GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
		{
			stCharacterInfo tmpInfo = GAME.GetInstance().accountInfo.stCharInfo[i];
			List<Soul> tmpList = SkillSoulDic[i];

			for(int j=0; j<changedList.Count; j++)
			{
				Soul soul = new Soul();
				if(tmpInfo.EquipSkillSoulDic.ContainsKey(changedList[j].nSoulSeq) && tmpInfo.nCID == changedList[j].nCID)		// 해당 캐릭터에 변경이 있다면
				{
					// Deltas are cleared and recording switched on only when the change belongs to
					// the selected character, so the popup reflects that character alone;
					// recording is switched off again at the end of the method.
					if(GetSelectedCharInfo(m_nSelectedCharIndex).nCID == changedList[j].nCID)
					{
						InitChangeStat();
						m_bChangeWP = true;
					}

					soul = tmpInfo.EquipSkillSoulDic[changedList[j].nSoulSeq];
					SetSubStat(tmpInfo.nClassType, i, tmpInfo.EquipSkillSoulDic[changedList[j].nSoulSeq]);

					soul = changedList[j];
					// The incoming soul takes the equip slot of the equipped copy it replaces
					// before that copy is overwritten.
					soul.nEquipSlot = tmpInfo.EquipSkillSoulDic[soul.nSoulSeq].nEquipSlot;

					SetReduceCoolTime(ref soul, tmpInfo.nClassType);

					tmpInfo.EquipSkillSoulDic[soul.nSoulSeq] = soul;

					SetAddStat(tmpInfo.nClassType, i, tmpInfo.EquipSkillSoulDic[soul.nSoulSeq]);

					for(int k=0; k<tmpList.Count; k++)
					{
						if(tmpList[k].nSoulSeq == changedList[j].nSoulSeq)
						{
							tmpList[k] = changedList[j];
							break;
						}
					}
					break;
				}
				else
				{
					for(int k=0; k<tmpList.Count; k++)
					{
						if(tmpList[k].nSoulSeq == changedList[j].nSoulSeq && tmpInfo.nCID == changedList[j].nCID)	// 변경되지 않은 캐릭터의 장착되지 않은 영혼이라면
						{
							tmpList[k] = changedList[j];
							break;
						}
					}
				}
			}
		}
		m_bChangeWP = false;
	}

	/// <summary>
	/// Sums column 8 of each SOUL_EQUIP row on the soul with column 70 of its primary skill row,
	/// the skill ID read from the SOUL column chosen by GetPrimarySkillIndex. Two items with 0.5
	/// and 1 plus a skill value of 2 store 3.5. An ID missing from any table throws
	/// KeyNotFoundException.
	/// </summary>
	public void SetReduceCoolTime(ref Soul soul, int nClassType)
	{
		float fTotalReduceCoolTime = 0f;
		for(int i=0; i<soul.nSoulEquipIDList.Count; i++)
		{
			List<string> equipData = Data.GetInstance().SOUL_EQUIP_Dic[soul.nSoulEquipIDList[i]];
			fTotalReduceCoolTime += float.Parse(equipData[8], CultureInfo.InvariantCulture);
		}

		int nPrimaryIndex = GetPrimarySkillIndex(nClassType);
		int nPrimaryID = int.Parse(Data.GetInstance().SOUL_Dic[soul.nSoulID][nPrimaryIndex]);
		List<string> data = Data.GetInstance().SKILL_Dic[nPrimaryID];

		fTotalReduceCoolTime += float.Parse(data[70], CultureInfo.InvariantCulture);
		soul.fReduceCoolTime = fTotalReduceCoolTime;
	}

	/// <summary>
	/// Replaces the selected character's entry with the same seq by the created soul marked IsNew;
	/// if one was found, every other character's entry with the same soul ID is replaced by that
	/// same object, so all lists share it. When no seq matches nothing is inserted. The lists and
	/// the active grid are rebuilt afterwards either way.
	/// </summary>
	public Soul SetSkillSoulCreate(Soul soul)
	{
		bool bNewSoul = true;
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == soul.nSoulSeq)	// 새로 생성된 영혼은 in 0 Table이다.
			{
				tmpList.RemoveAt (i);				// 0 Table이 되었으므로 영혼 명부에서는 삭제해준다.
				
				soul.IsNew = true;
				
				tmpList.Insert (i, soul);
				bNewSoul = false;
				break;
			}
		}
		if(bNewSoul == false)
		{
			foreach(KeyValuePair<int, List<Soul>> pair in SkillSoulDic)
			{
				if(pair.Key == m_nSelectedCharIndex)
					continue;
				List<Soul> tmpList2 = pair.Value;

				for(int i=0; i<tmpList2.Count; i++)
				{
					if(tmpList2[i].nSoulID == soul.nSoulID)
					{
						tmpList2.RemoveAt(i);
						tmpList2.Insert(i, soul);
					}
				}
			}	
		}

		SetSkillSoulLists();
		SoulControl.GetInstance().SoulFunc.ActiveTable.InitSkillSoulGrid(SoulControl.GetInstance().SoulFunc.CurrentDeckIndex);	// 영혼 테이블 스킬 갱신
		return soul;
	}

	/// <summary>
	/// Keeps the account's per-class equip lists in step: flag 0 appends the account soul with that
	/// seq, flag 1 removes the first entry with it. Class types other than 1 to 3 work on a new
	/// local list, so nothing stored changes; other flags do nothing.
	/// </summary>
	public void SetSkillEquipList(int nSoulSeq, int nClassType, int nEquipFlag)
	{
		List<Soul> tmpList = new List<Soul>();
		if(nClassType == 1)
		{
			tmpList = GAME.GetInstance().accountInfo.SkillEquipList1;
		}
		else if(nClassType == 2)
		{
			tmpList = GAME.GetInstance().accountInfo.SkillEquipList2;
		}
		else if(nClassType == 3)
		{
			tmpList = GAME.GetInstance().accountInfo.SkillEquipList3;
		}

		if(nEquipFlag == 0)		// 장착
		{
			List<Soul> soulList = GAME.GetInstance().accountInfo.stSoulList;
			for(int i=0; i<soulList.Count; i++)
			{
				if(soulList[i].nSoulSeq == nSoulSeq)
				{
					tmpList.Add (soulList[i]);
					break;
				}
			}
		}
		else if(nEquipFlag == 1)	// 해제
		{
			for(int i=0; i<tmpList.Count; i++)
			{
				if(tmpList[i].nSoulSeq == nSoulSeq)
				{
					tmpList.RemoveAt(i);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Unequips the selected soul from the selected character: slot set to 0, removed from both
	/// equip dictionaries, and its stats subtracted while m_bChangeWP records the loss. SetWarPoint
	/// then shows the before and after war point with the recorded lines and clears them. The
	/// subtraction runs whether or not the soul was in the equip dictionary.
	/// </summary>
	public void SetSkillSoulStrip()
	{
		m_bChangeWP = true;
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
			{
				Soul soul = tmpList[i];

				soul.nEquipSlot = 0;
				tmpList.RemoveAt(i);
				// Soul is a reference type, so reinserting the same object at i keeps the list
				// order as it was.
				tmpList.Insert(i, soul);

				if(tmpInfo.EquipSkillSoulDic.ContainsKey(soul.nSoulSeq))
				{
					tmpInfo.EquipSkillSoulDic.Remove(soul.nSoulSeq);
					tmpInfo.EquipSlotIndexDic.Remove(soul.nSoulSeq);
				}
				SetSubStat(tmpInfo.nClassType, m_nSelectedCharIndex, soul);
				break;
			}
		}
		SetWarPoint(tmpInfo.nClassType);
		// 스킬 테이블 갱신
		SoulControl.GetInstance().SoulFunc.OnClickActive();
		m_bChangeSkillSoul = true;
		m_bChangeWP = false;
	}

	/// <summary>
	/// Equips the selected soul into slot m_nSkillSlotEquipIndex for the selected character and
	/// then settles the soul that previously held the slot. Recorded deltas are cleared first so
	/// the popup reflects only this equip.
	/// </summary>
	public void SetSkillSoulEquip()
	{
		m_bChangeWP = true;
		InitChangeStat();
		Soul soul = new Soul();
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];

		bool bDestroyFlag = true;

		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
			{
				soul = tmpList[i];

				// 장착된 스킬 슬롯 인덱스 적용
				soul.nEquipSlot = m_nSkillSlotEquipIndex;
				
				SetReduceCoolTime(ref soul, tmpInfo.nClassType);
				
				
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);
				
				Dictionary<int, Soul> equipDic = tmpInfo.EquipSkillSoulDic;
				// Already equipped means a move between slots: the soul's contribution is
				// subtracted here and added back below, so a pure slot move leaves the stat totals
				// unchanged.
				if(equipDic.ContainsKey(soul.nSoulSeq))
				{
					equipDic.Remove(soul.nSoulSeq);
					equipDic.Add(soul.nSoulSeq, soul);
					tmpInfo.EquipSlotIndexDic[soul.nSoulSeq] = soul.nEquipSlot;
					SetSubStat(tmpInfo.nClassType, m_nSelectedCharIndex, soul);
				}

				if(equipDic.ContainsKey(soul.nSoulSeq) == false)
				{
					equipDic.Add(soul.nSoulSeq, soul);
					tmpInfo.EquipSlotIndexDic.Add(soul.nSoulSeq, soul.nEquipSlot);
				}

				SetAddStat(tmpInfo.nClassType, m_nSelectedCharIndex, soul);
				break;
			}
		}
		// BaseSoul is the soul that sat in the target slot. If it is still in the equip dictionary
		// it is taken out and given BeforeSlotIndex: a positive value re-equips it there as a
		// swap, zero unequips it and subtracts its stats. The guard reads m_nSkillSlotIndex, not
		// the equip index used above.
		if(m_nSkillSlotIndex > 0 && BaseSoul.nSoulID > 0)
		{
			Dictionary<int, Soul> equipDic = tmpInfo.EquipSkillSoulDic;
			if(equipDic.ContainsKey(BaseSoul.nSoulSeq))
			{
				soul = equipDic[BaseSoul.nSoulSeq];
				for(int i=0; i<tmpList.Count; i++)
				{
					if(tmpList[i].nSoulSeq == soul.nSoulSeq)
					{
						tmpList.RemoveAt(i);
						equipDic.Remove(soul.nSoulSeq);
						
						soul.nEquipSlot = BeforeSlotIndex;
						tmpList.Insert(i, soul);
						break;
					}
				}
				
				if(BeforeSlotIndex > 0)
				{
					tmpInfo.EquipSlotIndexDic[soul.nSoulSeq] = BeforeSlotIndex;
					equipDic.Add(soul.nSoulSeq, soul);
					bDestroyFlag = false;
				}
				else if(BeforeSlotIndex == 0)
				{
					tmpInfo.EquipSlotIndexDic.Remove(soul.nSoulSeq);
					SetSubStat(tmpInfo.nClassType, m_nSelectedCharIndex, soul);
				}
			}
		}

		if(m_bCalcWP)
		{
			SetWarPoint(tmpInfo.nClassType);
		}

		SoulControl.GetInstance().SoulFunc.OnClickActive();

		m_bChangeWP = false;
		m_bChangeSkillSoul = true;
	}

	/// <summary>
	/// Applies a new tier buff from the server: the other changed souls go through
	/// SetChangedEquipSoul first, then only the buff ID of the SoulGrade tier is copied onto the
	/// list entry, the info view and regrant list are rebuilt, and BaseSoul becomes that soul. The
	/// war point is recomputed even when no entry matches.
	/// </summary>
	public void SetSkillSoulBuffChange(int nCharacterIndex, Soul changedSoul, List<Soul> soulList)
	{
		Soul soul = new Soul();

		List<Soul> tmpList = SkillSoulDic[nCharacterIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];

				SetChangedEquipSoul(soulList);
				if(SoulGrade == CALRERO.SOUL_GRADE.MAGIC)
				{
					soul.nMagicBuffID = changedSoul.nMagicBuffID;
				}
				else if(SoulGrade == CALRERO.SOUL_GRADE.RARE)
				{
					soul.nRareBuffID = changedSoul.nRareBuffID;
				}
				else if(SoulGrade == CALRERO.SOUL_GRADE.EPIC)
				{
					soul.nEpicBuffID = changedSoul.nEpicBuffID;
				}
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);

				SoulInfoControl.GetInstance().InitSoulInfo(soul, false);
				SoulInfoControl.GetInstance().SkillAbility.OnClickEvolutionStat();
				m_kSoulRegrant.GetComponent<SoulRegrantListControl>().InitRegrantList(soul, soul.nStarLevel, m_kSoulRegrant.GetComponent<SoulRegrantListControl>().Grade);

				BaseSoul = soul;
				break;
			}
		}
		m_bChangeAction = true;

		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);
	}

	/// <summary>
	/// Unequips the selected sub soul for the selected character. No stat arrays are touched here;
	/// SetWarPoint recomputes the war point through CharStatManager and shows the difference.
	/// </summary>
	public void SetSubSoulStrip()
	{
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SubSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
			{
				Soul soul = tmpList[i];

				soul.nEquipSlot = 0;
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);

				if(tmpInfo.EquipSubSoulDic.ContainsKey(soul.nSoulSeq))
				{
					tmpInfo.EquipSubSoulDic.Remove(soul.nSoulSeq);
				}
				break;
			}
		}
		SetWarPoint(tmpInfo.nClassType);

		SoulControl.GetInstance().SoulFunc.OnClickSub();
		m_bChangeSubSoul = true;
	}

	/// <summary>
	/// Equips the selected sub soul for the given character at m_nSkillSlotIndex and stamps the
	/// current deck index on it. If BaseSoul, the soul in that slot, is equipped, it is removed and
	/// put back in the equip dictionary only when BeforeSlotIndex is positive; with zero it keeps
	/// slot 0 and stays unequipped.
	/// </summary>
	public void SetSubSoulEquip(int nCharacterIndex)
	{
		Soul soul = new Soul();
		stCharacterInfo tmpInfo = GetSelectedCharInfo(nCharacterIndex);
		List<Soul> tmpList = SubSoulDic[nCharacterIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == SoulControl.GetInstance().SelectedSoul.nSoulSeq)
			{
				soul = tmpList[i];

				// 장착된 스킬 슬롯 인덱스 적용
				soul.nEquipSlot = m_nSkillSlotIndex;
				soul.nDeckIndex = SoulControl.GetInstance().SoulFunc.CurrentDeckIndex;

				tmpList.RemoveAt (i);
				tmpList.Insert (i, soul);
				
				Dictionary<int, Soul> equipDic = tmpInfo.EquipSubSoulDic;
				if(equipDic.ContainsKey(soul.nSoulSeq))
				{
					equipDic.Remove(soul.nSoulSeq);
					equipDic.Add(soul.nSoulSeq, soul);
				}
				else if(equipDic.ContainsKey(soul.nSoulSeq) == false)
				{
					equipDic.Add(soul.nSoulSeq, soul);
				}
				break;
			}
		}
		if(m_nSkillSlotIndex > 0 && BaseSoul.nSoulID > 0)
		{
			Dictionary<int, Soul> equipDic = tmpInfo.EquipSubSoulDic;
			if(equipDic.ContainsKey(BaseSoul.nSoulSeq))
			{
				soul = equipDic[BaseSoul.nSoulSeq];
				for(int i=0; i<tmpList.Count; i++)
				{
					if(tmpList[i].nSoulSeq == soul.nSoulSeq)
					{
						tmpList.RemoveAt(i);
						tmpInfo.EquipSubSoulDic.Remove(soul.nSoulSeq);
						
						soul.nEquipSlot = BeforeSlotIndex;
						if(BeforeSlotIndex > 0)
						{
							soul.nDeckIndex = SoulControl.GetInstance().SoulFunc.CurrentDeckIndex;
							tmpInfo.EquipSubSoulDic.Add(soul.nSoulSeq, soul);
						}				

						tmpList.Insert(i, soul);
						break;
					}
				}
			}
		}
		SetWarPoint(tmpInfo.nClassType);

		SoulControl.GetInstance().SoulFunc.OnClickSub();
		m_bChangeSubSoul = true;
	}

	public void SetSoulParts(int nCharacterIndex, Soul changedSoul)
	{
		List<Soul> tmpList = SkillSoulDic[nCharacterIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				tmpList[i].nSoulParts = changedSoul.nSoulParts;
				break;
			}
		}
	}

	/// <summary>
	/// Applies a server result for equipping tuning items. The new equip list is copied to a
	/// same-seq soul held by another character, then to the selected character's entry; both go
	/// through SetChangedEquipSoul and cooldown reduction is recomputed. Inventory is synced from
	/// deleteEquipList and, if the soul is equipped, each listed item's stats are added with a war
	/// point popup. Finally the card, skill slot button and info view are redrawn and the equip
	/// popup destroyed.
	/// </summary>
	public void SetSoulEquipItem(Soul changedSoul, List<Item> deleteEquipList)
	{
		m_bChangeWP = true;
		Soul soul = new Soul();
		Soul otherSoul = new Soul();
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];

		SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;

		// If several other characters hold the seq, the last one scanned wins; if none does,
		// otherSoul stays a new blank Soul and is still sent to SetChangedEquipSoul.
		foreach(KeyValuePair<int, List<Soul>> pair in SkillSoulDic)
		{
			for(int j=0; j< pair.Value.Count; j++)
			{
				if(changedSoul.nCID != pair.Value[j].nCID && changedSoul.nSoulSeq == pair.Value[j].nSoulSeq)		// 다른 캐릭터의 장착되지 않은 동명의 영혼 정보 갱신
				{
					otherSoul = pair.Value[j];
					otherSoul.nSoulEquipIDList = changedSoul.nSoulEquipIDList;
					break;
				}
			}
		}
			
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];
				soul.nSoulEquipIDList = changedSoul.nSoulEquipIDList;

				List<Soul> sendList = new List<Soul>();
				sendList.Add(changedSoul);
				sendList.Add(otherSoul);

				SetChangedEquipSoul(sendList);
				SetReduceCoolTime(ref soul, tmpInfo.nClassType);

				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);
			}
		}
		
		// A positive count overwrites the inventory entry with the given object, zero removes it,
		// and a negative count changes nothing.
		for(int i=0; i<deleteEquipList.Count; i++)
		{
			if(deleteEquipList[i].nItemCnt > 0)
			{
				SoulEquipItemDic[deleteEquipList[i].nItemID] = deleteEquipList[i];
			}
			else if(deleteEquipList[i].nItemCnt == 0)
			{
				SoulEquipItemDic.Remove(deleteEquipList[i].nItemID);
			}

			// SetWarPoint runs once per listed item and each call replaces the previous popup, so
			// only the popup from the last item stays on screen.
			if(tmpInfo.EquipSkillSoulDic.ContainsKey(changedSoul.nSoulSeq) == true)
			{
				int[] addList = new int[9];
				float[] fAddList = new float[2];

				tmpInfo.EquipSkillSoulDic[changedSoul.nSoulSeq].nSoulEquipIDList = changedSoul.nSoulEquipIDList;

				SetSoulEquipAddStatList(deleteEquipList[i].nItemID, ref addList, ref fAddList);
				AddStat(tmpInfo.nClassType-1, addList, fAddList);				
				// PreAttackPower
				GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[tmpInfo.nClassType-1].BackupSomeData();
				GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[tmpInfo.nClassType-1].BackupSomeData();

				// PostAttackPower
				SetWarPoint(tmpInfo.nClassType);
				m_bChangeWP = true;
			}
		}
		m_bChangeAction = true;
		// The skill button is picked with nEquipSlot-1, so slots are 1-based; SelectedCardIndex
		// must refer to this soul's card in the matching table.
		if(soul.nEquipSlot > 0)
		{
			table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
			SoulControl.GetInstance().SkillSlots.SkillButtons[soul.nEquipSlot-1].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot
				(soul, soul.nEquipSlot, GAME.GetInstance().SoulMgr.SelectedClass, false, CALRERO.SLOT_STATE.ACTIVE, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nActiveSlotCount);
		}
		else if(soul.nEquipSlot == 0)
		{
			table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
		}
		
		BaseSoul = soul;
		
		SoulInfoControl.GetInstance().InitSoulInfo(soul, false);
		GameObject.DestroyImmediate(SoulInfoControl.GetInstance().SoulEquipPopup);
		SoulInfoControl.GetInstance().SetSpeech();
	}

	/// <summary>
	/// Adds picked-up pieces to souls: the item's column 4 is matched against column 3 of each
	/// soul's SOUL row, and the count goes to the first match in every character's list. A match
	/// with seq 0 sets the background refresh flag so the soul list is requested again.
	/// </summary>
	public void AddSoulParts(Item soulParts)
	{
		int nPieceNum = int.Parse(Data.GetInstance().ITEM_BASE_Dic[soulParts.nItemID][4]);

		for(int i=0; i<SkillSoulDic.Count; i++)
		{
			List<Soul> soulList = SkillSoulDic[i];
			for(int j=0; j<soulList.Count; j++)
			{
				int nSoulPieceNum = int.Parse(Data.GetInstance().SOUL_Dic[soulList[j].nSoulID][3]);
				if(nPieceNum == nSoulPieceNum)
				{
					soulList[j].nSoulParts += soulParts.nItemCnt;
					if(soulList[j].nSoulSeq == 0)		// 0 테이블이라면 백그라운드 리프레쉬
					{
						m_bBackgroundRefresh = true;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Merges an obtained item into the inventory: existing entries gain the count, a new ID stores
	/// the given Item object itself. A stored entry with inventory seq 0 flags a background
	/// refresh.
	/// </summary>
	public void AddSoulEquipItem(Item equipItem)
	{
		if(SoulEquipItemDic.ContainsKey(equipItem.nItemID))
		{
			SoulEquipItemDic[equipItem.nItemID].nItemCnt += equipItem.nItemCnt;
		}
		else if(SoulEquipItemDic.ContainsKey(equipItem.nItemID) == false)
		{
			SoulEquipItemDic.Add(equipItem.nItemID, equipItem);
		}

		if(SoulEquipItemDic[equipItem.nItemID].nInvenSeq == 0)
		{
			m_bBackgroundRefresh = true;
		}
	}
	
	public void BeginSoulUpdate()
	{
		multipleUpdatingDepth++;
	}
	
	/// <summary>
	/// Closes one BeginSoulUpdate; only reaching depth 0 runs CheckSoulRefresh. For Begin, Begin,
	/// End, End the first End leaves depth 1 and the second reaches 0 and checks. An unmatched End
	/// is clamped to 0 and still checks.
	/// </summary>
	public void EndSoulUpdate()
	{
		multipleUpdatingDepth--;
		if (multipleUpdatingDepth <= 0)
		{
			multipleUpdatingDepth = 0;
			CheckSoulRefresh ();
		}
	}
	
	/// <summary>
	/// Acts only on a pending background refresh. In HOME mode it requests the soul list for the
	/// selected character unless a batch is open, leaving the flag set; in other modes it moves the
	/// flag into m_bRefresh for later handling.
	/// </summary>
	public void CheckSoulRefresh()
	{
		// Backgroud
		if(m_bBackgroundRefresh == true)
		{
			if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
			{
				if (multipleUpdatingDepth == 0)
					UINetManager.GetInstance ().RequestSoulList (GAME.CurrentAID, GAME.GetInstance ().getSelectedCharacterInfo ().nCID);
			}
			else
			{
				m_bRefresh = true;
				m_bBackgroundRefresh = false;
			}
		}
	}

	/// <summary>
	/// Applies a craft result: the crafted item is added and consumed materials are synced. Outside
	/// material crafting the equip popup opens on the new item and the craft popup is destroyed;
	/// during material crafting the craft controller steps to its previous target and the flag is
	/// cleared, so the next craft takes the popup path by default.
	/// </summary>
	public void SetSoulEquipCraft(Item craftedItem, List<Item> deleteEquipList)
	{
		if(SoulEquipItemDic.ContainsKey(craftedItem.nItemID))
		{
			Item tmpItem = SoulEquipItemDic[craftedItem.nItemID];
			tmpItem.nItemCnt += craftedItem.nItemCnt;
			SoulEquipItemDic[craftedItem.nItemID] = tmpItem;
		}
		else if(SoulEquipItemDic.ContainsKey(craftedItem.nItemID) == false)
		{
			SoulEquipItemDic.Add(craftedItem.nItemID, craftedItem);
		}

		for(int i=0; i<deleteEquipList.Count; i++)
		{
			if(deleteEquipList[i].nItemCnt > 0)
			{
				SoulEquipItemDic[deleteEquipList[i].nItemID] = deleteEquipList[i];
			}
			else if(deleteEquipList[i].nItemCnt == 0)
			{
				SoulEquipItemDic.Remove(deleteEquipList[i].nItemID);
			}
		}
		if(m_bMaterialCraft == false)
		{
			SoulInfoControl.GetInstance().InitSoulInfo(BaseSoul, false);
			SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().InitSoulEquipPopup(0, craftedItem.nItemID, CALRERO.SOUL_EQUIP_SLOT_TYPE.EQUIPABLE);
			SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().MoveObj.transform.localPosition = Vector3.zero;
			GameObject.DestroyImmediate(SoulInfoControl.GetInstance().SoulEquipCraftPopup);
		}
		else if(m_bMaterialCraft == true)
		{
			SoulInfoControl.GetInstance().InitSoulInfo(BaseSoul, false);
			SoulEquipCraftControl temp = SoulEquipCraftControl.GetInstance();
			// CurTargetIndex must be at least 1 here because both the target and CraftIDList are
			// read at CurTargetIndex-1.
			temp.Target.SubTarget(temp.CurTargetIndex-1, temp.CraftIDList[temp.CurTargetIndex-1]);
			m_bMaterialCraft = false;
		}
	}

	/// <summary>
	/// Applies a level-up: the other souls from the result go through SetChangedEquipSoul first,
	/// then the soul captured before that call gets the new level, its war point is recalculated,
	/// its card is redrawn and it becomes BaseSoul.
	/// </summary>
	public void SetSkillSoulLevelUp(Soul changedSoul, List<Soul> soulList)
	{
		Soul soul = new Soul();

		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];
				SetChangedEquipSoul(soulList);
				soul.nLevel = changedSoul.nLevel;

				soul.CalcSkillSoulWP();

				SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;
				if(soul.nEquipSlot > 0)
				{
					table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				else if(soul.nEquipSlot == 0)
				{
					table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				BaseSoul = soul;
				m_bChangeAction = true;
				break;
			}
		}
	}

	/// <summary>
	/// comparedSoul snapshots the fields before the update so SetStarLevelUpEffect can show old
	/// against new values. The updated soul is then written back at i, replacing whatever
	/// SetChangedEquipSoul put there, and the star popup is swapped for the effect.
	/// </summary>
	public void SetSkillSoulStarLevelUp(Soul changedSoul, List<Soul> soulList)
	{
		Soul soul = new Soul();
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];

				Soul comparedSoul = new Soul();
				comparedSoul.nCID = soul.nCID;
				comparedSoul.nEquipSlot = soul.nEquipSlot;
				comparedSoul.nSoulID = soul.nSoulID;
				comparedSoul.nLevel = soul.nLevel;
				comparedSoul.nGrade = soul.nGrade;
				comparedSoul.nStarLevel = soul.nStarLevel;

				SetChangedEquipSoul(soulList);

				soul.nStarLevel = changedSoul.nStarLevel;
				soul.nSoulParts = changedSoul.nSoulParts;
				soul.nMagicBuffID = changedSoul.nMagicBuffID;
				soul.nRareBuffID = changedSoul.nRareBuffID;
				soul.nEpicBuffID = changedSoul.nEpicBuffID;

				soul.CalcSkillSoulWP();
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);

				SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;
				if(soul.nEquipSlot > 0)
				{
					table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				else if(soul.nEquipSlot == 0)
				{
					table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				GameObject.DestroyImmediate(SoulInfoControl.GetInstance().StarLevelUpPopup);
				SoulInfoControl.GetInstance().SetStarLevelUpEffect(comparedSoul, soul);

				m_bChangeAction = true;

				BaseSoul = soul;		// 별 레벨업으로 변경된 버프를 어쩔 수 없이 바로 반영해줘야한다. (Issue)
				break;
			}
		}
	}

	/// <summary>
	/// Same flow as SetSkillSoulGradeUp, but the level is copied from the result too, and
	/// afterwards the inventory is synced with the consumed items in _deleteEquipList: a positive
	/// count overwrites, zero removes.
	/// </summary>
	public void SetSkillSoulAutoGradeUp(Soul _changedSoul, List<Soul> _soulList, List<Item> _deleteEquipList)
	{
		Soul soul = new Soul();
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == _changedSoul.nSoulSeq)
			{
				soul = tmpList[i];
				
				Soul comparedSoul = new Soul();
				comparedSoul.nCID = soul.nCID;
				comparedSoul.nEquipSlot = soul.nEquipSlot;
				comparedSoul.nSoulID = soul.nSoulID;
				comparedSoul.nLevel = soul.nLevel;
				comparedSoul.nGrade = soul.nGrade;
				comparedSoul.nStarLevel = soul.nStarLevel;
				
				SetChangedEquipSoul(_soulList);
				
				soul.nSoulID = _changedSoul.nSoulID;
				soul.nGrade = _changedSoul.nGrade;
				soul.nLevel = _changedSoul.nLevel;
				soul.nMagicBuffID = _changedSoul.nMagicBuffID;
				soul.nRareBuffID = _changedSoul.nRareBuffID;
				soul.nEpicBuffID = _changedSoul.nEpicBuffID;
				soul.nSoulEquipIDList = _changedSoul.nSoulEquipIDList;
				
				soul.CalcSkillSoulWP();
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);
				
				SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;
				if(soul.nEquipSlot > 0)
				{
					table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
					SoulControl.GetInstance().SkillSlots.SkillButtons[soul.nEquipSlot-1].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot
						(soul, soul.nEquipSlot, GAME.GetInstance().SoulMgr.SelectedClass, false, CALRERO.SLOT_STATE.ACTIVE, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nActiveSlotCount);
				}
				else if(soul.nEquipSlot == 0)
				{
					table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				GameObject.DestroyImmediate(SoulInfoControl.GetInstance().GradeUpPopup);
				SoulInfoControl.GetInstance().SetGradeUpEffect(comparedSoul, soul);
				
				m_bChangeAction = true;

				BaseSoul = soul;		// 등급업으로 변경된 버프를 어쩔 수 없이 바로 반영해줘야한다. (Issue)
				break;
			}
		}
		for(int i=0; i<_deleteEquipList.Count; i++)
		{
			if(_deleteEquipList[i].nItemCnt > 0)
			{
				SoulEquipItemDic[_deleteEquipList[i].nItemID] = _deleteEquipList[i];
			}
			else if(_deleteEquipList[i].nItemCnt == 0)
			{
				SoulEquipItemDic.Remove(_deleteEquipList[i].nItemID);
			}
		}
	}

	/// <summary>
	/// Applies a grade-up: snapshot, SetChangedEquipSoul, then soul ID, grade, the three buff IDs
	/// and the equip list are copied, the soul's war point recomputed and the entry written back.
	/// The card and, if equipped, the skill slot button are redrawn, the grade-up popup is replaced
	/// by the effect, and BaseSoul is updated.
	/// </summary>
	public void SetSkillSoulGradeUp(Soul changedSoul, List<Soul> soulList)
	{
		Soul soul = new Soul();
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];
				
				Soul comparedSoul = new Soul();
				comparedSoul.nCID = soul.nCID;
				comparedSoul.nEquipSlot = soul.nEquipSlot;
				comparedSoul.nSoulID = soul.nSoulID;
				comparedSoul.nLevel = soul.nLevel;
				comparedSoul.nGrade = soul.nGrade;
				comparedSoul.nStarLevel = soul.nStarLevel;
				
				SetChangedEquipSoul(soulList);
				
				soul.nSoulID = changedSoul.nSoulID;
				soul.nGrade = changedSoul.nGrade;
				soul.nMagicBuffID = changedSoul.nMagicBuffID;
				soul.nRareBuffID = changedSoul.nRareBuffID;
				soul.nEpicBuffID = changedSoul.nEpicBuffID;
				soul.nSoulEquipIDList = changedSoul.nSoulEquipIDList;
				
				soul.CalcSkillSoulWP();
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);
				
				SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;
				if(soul.nEquipSlot > 0)
				{
					table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
					SoulControl.GetInstance().SkillSlots.SkillButtons[soul.nEquipSlot-1].GetComponent<SkillSlotInfoAtHome>().InitSkillSlot
						(soul, soul.nEquipSlot, GAME.GetInstance().SoulMgr.SelectedClass, false, CALRERO.SLOT_STATE.ACTIVE, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nActiveSlotCount);
				}
				else if(soul.nEquipSlot == 0)
				{
					table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(soul, SelectedCardIndex);
				}
				GameObject.DestroyImmediate(SoulInfoControl.GetInstance().GradeUpPopup);
				SoulInfoControl.GetInstance().SetGradeUpEffect(comparedSoul, soul);
				
				m_bChangeAction = true;

				BaseSoul = soul;		// 등급업으로 변경된 버프를 어쩔 수 없이 바로 반영해줘야한다. (Issue)
				break;
			}
		}
	}

	/// <summary>
	/// Appends created sub souls to the selected character marked IsNew, redraws the sub tab,
	/// closes the create popup and opens a gacha result view listing them under SoulControl.
	/// </summary>
	public void SetSubSoulCreate(List<Soul> soulList)
	{
		for(int i=0; i<soulList.Count; i++)
		{
			soulList[i].IsNew = true;
			SubSoulDic[m_nSelectedCharIndex].Add(soulList[i]);
		}
		SoulControl.GetInstance().SoulFunc.OnClickSub();

		// Sub Soul Create Result
		GameObject.DestroyImmediate(SoulControl.GetInstance().SubSoulCreatePopup);

		GameObject go = ResManager.Instance.Load ("UI/UI_ShopGachaResult") as GameObject;
		go.transform.parent = SoulControl.GetInstance().transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<ShopGachaResultControl>().InitSubSoulMultiCreateResult(soulList);
	}

	/// <summary>
	/// Rewrites saved skill decks 1 to 5 of the class so any copy of the changed soul carries its
	/// new fields. Keys follow SetSkillSoulDeck, such as SkillSoulDeck2_PC1_ followed by account
	/// ID, underscore and server group; the deck is saved again after each match.
	/// </summary>
	public void ReplacePlayPref_Skill(Soul changedSoul, int nClassType)
	{
		for(int i=0; i<5; i++)
		{
			StringBuilder deckNameBuilder = new StringBuilder();
			StringBuilder deckEquipNameBuilder = new StringBuilder();
			
			deckNameBuilder.Append("SkillSoulDeck").Append(i + 1);
			deckNameBuilder.Append("_PC").Append(nClassType);
			deckNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			deckEquipNameBuilder.Append("SoulEquipDeck").Append(i + 1);
			deckEquipNameBuilder.Append("_PC").Append(nClassType);
			deckEquipNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckEquipNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			List<Soul> deckList = GetSoulDeck(CALRERO.SLOT_STATE.ACTIVE, nClassType, deckNameBuilder.ToString(), deckEquipNameBuilder.ToString());
			
			for(int j=0; j<deckList.Count; j++)
			{
				if(deckList[j].nSoulSeq == changedSoul.nSoulSeq)
				{
					Soul tmpSoul = new Soul();
					
					tmpSoul = deckList[j];
					
					tmpSoul.nSoulID = changedSoul.nSoulID;
					tmpSoul.nSoulParts = changedSoul.nSoulParts;
					tmpSoul.nLevel = changedSoul.nLevel;
					tmpSoul.nGrade = changedSoul.nGrade;
					tmpSoul.nStarLevel = changedSoul.nStarLevel;
					tmpSoul.nMagicBuffID = changedSoul.nMagicBuffID;
					tmpSoul.nRareBuffID = changedSoul.nRareBuffID;
					tmpSoul.nEpicBuffID = changedSoul.nEpicBuffID;
					tmpSoul.nEquipSlot = changedSoul.nEquipSlot;
					tmpSoul.nSoulEquipIDList = changedSoul.nSoulEquipIDList;
					
					deckList.RemoveAt(j);
					deckList.Insert(j, tmpSoul);
					
					SetSkillSoulDeck(i+1, nClassType, deckList);
				}
			}
		}
	}

	/// <summary>
	/// With bGrind the saved sub decks drop entries whose seq equals BaseSoul's, not changedSoul's;
	/// otherwise the matching entry gets the new soul ID and level. Each change saves that deck
	/// again.
	/// </summary>
	public void ReplacePlayPref_Sub(Soul changedSoul, int nClassType, bool bGrind)
	{
		for(int i=0; i<5; i++)
		{
			StringBuilder deckNameBuilder = new StringBuilder();
			deckNameBuilder.Append("SubSoulDeck").Append(i + 1);
			deckNameBuilder.Append("_PC").Append(nClassType);
			deckNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckNameBuilder.Append("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			List<Soul> deckList = GetSoulDeck(CALRERO.SLOT_STATE.PASSIVE, nClassType, deckNameBuilder.ToString());
			
			for(int j=0; j<deckList.Count; j++)
			{
				if(bGrind == true)
				{
					if(deckList[j].nSoulSeq == BaseSoul.nSoulSeq)
					{
						deckList.RemoveAt(j);
						SetSubSoulDeck(i+1, nClassType, deckList);
					}
				}
				else if(bGrind == false)
				{
					if(deckList[j].nSoulSeq == changedSoul.nSoulSeq)
					{
						Soul tmpSoul = new Soul();

						tmpSoul = deckList[j];

						tmpSoul.nSoulID = changedSoul.nSoulID;
						tmpSoul.nLevel = changedSoul.nLevel;
						
						deckList.RemoveAt(j);
						deckList.Insert(j, tmpSoul);
						
						SetSubSoulDeck(i+1, nClassType, deckList);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies a sub soul level-up: soul ID and level come from the result and the buff ID from the
	/// SOUL_PASSIVE column chosen by class. Remaining experience is stored on the character and
	/// shown; matching sub cards and the info view are redrawn, and an equipped soul's dictionary
	/// entry is refreshed before the war point popup.
	/// </summary>
	public void SetSubSoulLevelUp(Soul changedSoul, int nRemainExp)
	{
		Soul soul = new Soul();
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SubSoulDic[m_nSelectedCharIndex];

		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == changedSoul.nSoulSeq)
			{
				soul = tmpList[i];
				soul.nSoulID = changedSoul.nSoulID;
				soul.nLevel = changedSoul.nLevel;
				
				// 버프 찾기
				int nBuffID = 0;
				List<string> tmpDataList = Data.GetInstance().SOUL_PASSIVE_Dic[changedSoul.nSoulID];
				nBuffID = int.Parse(tmpDataList[GetSubSoulBuffIndexByClass(tmpInfo.nClassType)]);
				soul.nSubBuffID = nBuffID;
				
				soul.CalcSubSoulWP();
				tmpList.RemoveAt(i);
				tmpList.Insert(i, soul);
				
				tmpInfo.nSkillExp = nRemainExp;
				
				SoulControl.GetInstance().SoulFunc.SubSoulExp.text = nRemainExp.ToString();
				SoulGridControl table = SoulControl.GetInstance().SoulFunc.SubGrid;
				for(int j=0; j<table.ActivateObjs.Count; j++)
				{
					if(table.ActivateObjs[j].GetComponent<SoulCardInfo>().Soul.nSoulSeq == soul.nSoulSeq)
					{
						table.ActivateObjs[j].GetComponent<SoulCardInfo>().InitSubSoulCard(SelectedCardIndex, soul);
					}
				}
				if(SubSoulInfoControl.GetInstance() != null)
				{
					SubSoulInfoControl.GetInstance().InitSubSoulInfo(soul, false);
				}
				
				if(soul.nEquipSlot > 0)
				{
					if(tmpInfo.EquipSubSoulDic.ContainsKey(soul.nSoulSeq))
					{
						tmpInfo.EquipSubSoulDic.Remove(soul.nSoulSeq);
						tmpInfo.EquipSubSoulDic.Add(soul.nSoulSeq, soul);
					}
					SetWarPoint(tmpInfo.nClassType);
				}
				m_bChangeAction = true;
				break;
			}
		}
	}

	/// <summary>
	/// Removes every soul whose seq is a key of m_selectedGrindSoulDic from the selected
	/// character's sub list, stores the new experience total and shows a reward popup with one item
	/// of a fixed ID whose count is the gained experience. Equip dictionaries are not touched here.
	/// </summary>
	public void SetSubSoulMultiGrind(int nGainExp, int nTotalExp)
	{
		List<Soul> tmpList = SubSoulDic[m_nSelectedCharIndex];
		foreach(KeyValuePair<int, int> pair in m_selectedGrindSoulDic)
		{
			for(int i=0; i<tmpList.Count; i++)
			{
				if(tmpList[i].nSoulSeq == pair.Key)
				{
					tmpList.RemoveAt(i);
					break;
				}
			}
		}
		GetSelectedCharInfo(m_nSelectedCharIndex).nSkillExp = nTotalExp;
		SoulControl.GetInstance().SoulFunc.OnClickSub();

		Item tmpItem = new Item();	

		tmpItem.nItemID = 303000006;
		tmpItem.nItemCnt = nGainExp;
		tmpItem.nEnchantGrade = 1;

		List<Item> sampleRewardList;
		GameObject rewardPanel;
		
		List <Item> list_Item = new List<Item>();
		list_Item.Add(tmpItem);
		sampleRewardList = list_Item;
		
		rewardPanel = ResManager.Instance.Load("UI/UI_CommonReward") as GameObject;		
		rewardPanel.transform.parent = AnimateUI.GetInstance().transform;
		rewardPanel.transform.localScale = Vector3.one;
		rewardPanel.transform.localPosition = Vector3.zero;
		
		rewardPanel.GetComponent<CommonReward>().InitItem (sampleRewardList);
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", SoulControl.GetInstance().transform);
	}

	/// <summary>
	/// Removes BaseSoul from the sub list; if it was equipped it also leaves the equip dictionary
	/// and the war point popup is shown. BaseSoul is then reset and the remaining experience
	/// stored.
	/// </summary>
	public void SetSubSoulGrind(int nRemainExp, bool bEquipped)
	{
		stCharacterInfo tmpInfo = GetSelectedCharInfo(m_nSelectedCharIndex);
		List<Soul> tmpList = SubSoulDic[m_nSelectedCharIndex];

		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == BaseSoul.nSoulSeq)
			{
				Soul grindSoul = tmpList[i];
				
				tmpList.RemoveAt(i);

				if(grindSoul.nEquipSlot > 0)
				{
					tmpInfo.EquipSubSoulDic.Remove(BaseSoul.nSoulSeq);
					SetWarPoint(tmpInfo.nClassType);
				}
				break;
			}
		}				
		BaseSoul = new Soul();
		tmpInfo.nSkillExp = nRemainExp;
		SoulControl.GetInstance().SoulFunc.OnClickSub();
	}

	/// <summary>
	/// Clears the IsNew mark on all skill and sub souls of the selected character; the write lands
	/// in the lists because Soul is a reference type.
	/// </summary>
	public void SoulStateChange()
	{
		Soul soul = new Soul();
		List<Soul> skillList = SkillSoulDic[m_nSelectedCharIndex];
		List<Soul> subList = SubSoulDic[m_nSelectedCharIndex];

		for(int i=0; i<skillList.Count; i++)
		{
			if(skillList[i].IsNew == true)
			{
				soul = skillList[i];
				soul.IsNew = false;
			}
		}
		for(int i=0; i<subList.Count; i++)
		{
			if(subList[i].IsNew == true)
			{
				soul = subList[i];
				soul.IsNew = false;
			}
		}
	}

	/// <summary>
	/// Undoes previewed level-ups: BaseSoul loses the stacked levels, so level 12 with a stack of 3
	/// returns to 9, the gold display is reset from account gold and both stacks are zeroed. Either
	/// the info buttons or the card are redrawn, an equipped soul's dictionary entry is pointed at
	/// BaseSoul, and the war point is recalculated.
	/// </summary>
	public void SetSkillLevelUpReset()
	{
		if(m_nSkillSoulLevelUpStack > 0)
		{
			BaseSoul.nLevel -= m_nSkillSoulLevelUpStack;
			
			AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
			m_nSkillSoulLevelUpStack = 0;
			SkillSoulLevelUpGoldStack = 0;
			
			if(SoulInfoControl.GetInstance().gameObject.activeSelf)
			{
				SoulInfoControl.GetInstance().InfoFunc.InitFunctionBtn(BaseSoul, false);
			}
			else if(SoulInfoControl.GetInstance().gameObject.activeSelf == false)
			{
				SoulGridControl table = SoulControl.GetInstance().SoulFunc.ActiveTable;
				
				if(BaseSoul.nEquipSlot > 0)
				{
					table.ActivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(BaseSoul, SelectedCardIndex);
					
					// 장착되어져있는 슬롯은 Dic을 갱신해준다.
					if(GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.ContainsKey(BaseSoul.nSoulSeq))
					{
						GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic[BaseSoul.nSoulSeq] = BaseSoul;
					}
				}
				else if(BaseSoul.nEquipSlot == 0)
				{
					table.DeactivateObjs[SelectedCardIndex].GetComponent<SoulCardInfo>().InitSkillSoulCard(BaseSoul, SelectedCardIndex);
				}
			}
			GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);
		}
	}

	public void DeleteMaterialSoul()
	{

	}

	#region Ability
	/// <summary>
	/// Builds a skill tooltip: the template is column 2 of the primary skill row and its
	/// placeholders are filled from the level row values for the class. Two-placeholder checks come
	/// before single ones so both values are used. A template with {0:d} and {1:f1} and values 120
	/// and 2.5 takes the second branch. Templates without these tokens return unchanged; a missing
	/// level row yields empty strings and the parse throws FormatException.
	/// </summary>
	public String GetAbilityString(int nSkillGroupID, int nPrimaryID, int nLevel, int nClassType)
	{
		if (nLevel == 0)
		{
			nLevel = 1;
		}

		List<string>			data 				= Data.GetInstance().SKILL_Dic[nPrimaryID];
		String[]				SoulEffectIndex 	= GetSkillAddStatOnString(nSkillGroupID, nLevel, nClassType);

		string str = null;

		int iSmallParam = 0;
		int iBigParam = 0;

		float fSmallParam = 0.0f;
		float fBigParam = 0.0f;

		str = Data.GetString_TOOLTIP(data[2]);

		if (str.Contains("{0:d}") && str.Contains("{1:d}"))
		{
			iSmallParam 	= int.Parse(SoulEffectIndex[0]);
			iBigParam 		= int.Parse(SoulEffectIndex[1]);
			str = string.Format(str, iSmallParam, iBigParam);
		}
		else if (str.Contains("{0:d}") && str.Contains("{1:f1}"))
		{
			iSmallParam 	= int.Parse(SoulEffectIndex[0]);
			fBigParam 		= float.Parse(SoulEffectIndex[1], CultureInfo.InvariantCulture);
			str = string.Format(str, iSmallParam, fBigParam);
		}
		else if (str.Contains("{0:d}"))
		{
			iSmallParam 	= int.Parse(SoulEffectIndex[0]);
			str = string.Format(str, iSmallParam);
		}
		else if (str.Contains("{0:f1}") && str.Contains("{1:f1}"))
		{
			fSmallParam 	= float.Parse(SoulEffectIndex[0], CultureInfo.InvariantCulture);
			fBigParam 		= float.Parse(SoulEffectIndex[1], CultureInfo.InvariantCulture);
			str = string.Format(str, fSmallParam, fBigParam);
		}
		else if (str.Contains("{0:f1}") && str.Contains("{1:d}"))
		{
			fSmallParam 	= float.Parse(SoulEffectIndex[0], CultureInfo.InvariantCulture);
			iBigParam 		= int.Parse(SoulEffectIndex[1]);
			str = string.Format(str, fSmallParam, iBigParam);
		}
		else if (str.Contains("{0:f1}"))
		{
			fSmallParam 	= float.Parse(SoulEffectIndex[0], CultureInfo.InvariantCulture);
			str = string.Format(str, fSmallParam);
		}

		return str;
	}

	/// <summary>
	/// Column 2 of the SOUL row: pc1 gives 1, pc2 gives 2, anything else 0.
	/// </summary>
	public int GetClassTypeBySoulID(int nSoulID)
	{
		string tmp = Data.GetInstance().SOUL_Dic[nSoulID][2];

		if(tmp.Equals("pc1"))
		{
			return 1;
		}
		else if(tmp.Equals("pc2"))
		{
			return 2;
		}

		return 0;
	}
	#endregion

	/// <summary>
	/// Adds a placeholder soul, built from the soul ID with zero values, to the character's list
	/// for each piece number the character owns no soul for and that is not hidden. Piece numbers
	/// come from column 1 of SOUL_PARTS, and the soul for a piece from SOUL rows whose column 4 is
	/// 1.
	/// </summary>
	public void CheckActivateSkillSoul(int nCharacterIndex)
	{
		// PIECE
		Dictionary<int, List<string>> dataPieces = Data.GetInstance().SOUL_PARTS_Dic;
		List<int> pieceNumList = new List<int>();

		foreach(KeyValuePair<int, List<string>> pair in dataPieces)
		{
			int tmpNum = int.Parse(pair.Value[1]);
			pieceNumList.Add(tmpNum);
		}

		// PIECENUM & SOULID
		Dictionary<int, List<string>> data = Data.GetInstance().SOUL_Dic;
		Dictionary<int, int> pieceSoulNumList = new Dictionary<int, int>();
		// Add throws if two such rows share a piece number, and the lookup below throws if a
		// remaining piece has no such row.
		foreach(KeyValuePair<int, List<string>> pair2 in data)
		{
			int character = int.Parse(pair2.Value[4]);
			if(character == 1)
			{
				int soulID = int.Parse(pair2.Value[3]);
				pieceSoulNumList.Add(soulID, pair2.Key);
			}
		}

		List<Soul> soulList = SkillSoulDic[nCharacterIndex];
		for(int i=0; i<soulList.Count; i++)
		{
			int nSoulNum = int.Parse(data[soulList[i].nSoulID][3]);
			// List.Remove drops only one occurrence per owned soul.
			pieceNumList.Remove(nSoulNum);
		}

		for(int i=0; i<pieceNumList.Count; i++)
		{
			if(HideSkillSoulList.Contains(pieceNumList[i]))
				continue;

			Soul soul = new Soul();
			int soulID = pieceSoulNumList[pieceNumList[i]];
			soul.InitSkillSoul(0, soulID, 0,0, 0, 0, 1, 0, 0, 0, 0, false,  new List<int>(), 0, false);
			soulList.Add(soul);
		}
	}

	/// <summary>
	/// Marks every soul of each character whose piece number is in HideSkillSoulList; flags are
	/// only set here, never cleared.
	/// </summary>
	public void HideSkillSoul()		// 템을 먹은 후 호출할 것
	{
		Dictionary<int, List<string>> data = Data.GetInstance().SOUL_Dic;
		List<int> hideList = new List<int>();

		for(int i=0; i<GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
		{
			List<Soul> soulList = SkillSoulDic[i];
			
			for(int j=0; j<soulList.Count; j++)
			{
				int soulPiece = int.Parse(data[soulList[j].nSoulID][3]);
				if(HideSkillSoulList.Contains(soulPiece))
				{
					soulList[j].bHide = true;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the skill soul display lists for the selected character, skipping hidden souls and
	/// stamping the selected class on each. Equipped souls take their slot from EquipSlotIndexDic;
	/// the rest are bucketed by level, seq and pieces against the activation requirement.
	/// </summary>
	public void SetSkillSoulLists()
	{
		if(EquipSouls.Count > 0)
		{
			EquipSouls.Clear();
		}

		if(ActivateSouls.Count > 0)
		{
			ActivateSouls.Clear();
		}

		if(DeactivateSouls.Count > 0)
		{
			DeactivateSouls.Clear();
		}

		List<Soul> nSoulListWithNothing = new List<Soul>();			// At least SeqNo != 0 && SoulParts >= 0
		List<Soul> nSoulListWithParts = new List<Soul>();			// At least SeqNo == 0 && SoulParts >= 0
		List<Soul> nSoulListNothing = new List<Soul>();				// Nothing SeqNo == 0 && SoulParts == 0 

		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		for(int j=0; j<tmpList.Count; j++)
		{
			if(tmpList[j].bHide == true)
				continue;
			
			// Card는 읽었지만 아직 Manager Check에서 걸러내지 않았다.
			Soul soul = tmpList[j];
			soul.nClassType = m_nSelectedClass;
			
			List<string> soulData = Data.GetInstance().SOUL_Dic[soul.nSoulID];
			
			// Required pieces: column 3 of the SOUL row is the SOUL_PARTS key and column 0 of that
			// row the count; CheckNewFlag reads the same value.
			int nPieceID = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[int.Parse(soulData[3])][0]);
			
			// Only ACTIVE cards are placed; any other card type is left out of every list.
			switch(soul.eCardType)
			{
			case CALRERO.SLOT_STATE.ACTIVE:
				{
					if(GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].EquipSkillSoulDic.ContainsKey(tmpList[j].nSoulSeq))
					{
						soul.nEquipSlot = GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].EquipSlotIndexDic[soul.nSoulSeq];

						EquipSouls.Add(soul);
						break;
					}
					// Branches run in order, so a level 0 soul with enough pieces counts as
					// activatable even with seq 0. With a requirement of 30, level 0 and 35 pieces
					// lands here, while 20 pieces and seq 0 falls into the locked group. A soul
					// with level above 0 and seq 0 matches no branch and is not listed.
					if(soul.nLevel == 0 && nPieceID <= soul.nSoulParts)
					{
						soul.nEquipSlot = 0;
						soul.bActivate = false;
						nSoulListWithParts.Add(soul);
					}
					else if(soul.nLevel > 0 && soul.nSoulSeq > 0)
					{
						soul.nEquipSlot = 0;
						soul.bActivate = true;
						nSoulListWithNothing.Add(soul);
					}
					else if(soul.nLevel == 0 && soul.nSoulSeq == 0)
					{
						soul.nEquipSlot = 0;
						soul.bActivate = false;
						nSoulListNothing.Add(soul);
					}
					else if(soul.nLevel == 0 && soul.nSoulSeq > 0 && nPieceID > soul.nSoulParts)		// 영혼 조각 테이블
					{
						soul.nEquipSlot = 0;
						soul.bActivate = false;
						nSoulListNothing.Add(soul);
					}
					break;
				}
			}
		}
		// Equipped souls are ordered by slot, activatable and locked ones by pieces descending,
		// owned ones by the saved sort choice; a choice outside 0 to 3 gives a null comparer and
		// Sort throws ArgumentNullException.
		EquipSouls.Sort(SoulSort_EquipFlag);
		nSoulListWithParts.Sort(SoulSort_SoulParts);
		nSoulListWithNothing.Sort(GetSortFunction(CALRERO.SLOT_STATE.ACTIVE));
		nSoulListNothing.Sort(SoulSort_SoulParts);
		
		for(int i=0; i<EquipSouls.Count; i++)
		{
			ActivateSouls.Add(EquipSouls[i]);
		}
		for(int j=0; j<nSoulListWithParts.Count; j++)
		{
			ActivateSouls.Add(nSoulListWithParts[j]);
			DeactivateSouls.Add (nSoulListWithParts[j]);
		}
		for(int j=0; j<nSoulListWithNothing.Count; j++)
		{
			ActivateSouls.Add(nSoulListWithNothing[j]);
			DeactivateSouls.Add(nSoulListWithNothing[j]);
		}					
		for(int k=0; k<nSoulListNothing.Count; k++)
		{
			DeactivateSouls.Add(nSoulListNothing[k]);
		}
	}

	// 영혼 New 뱃지 표시 여부를 확인한다.
	public bool CheckNewFlag()
	{
		// Returns true at the first soul, across all characters, with something to act on. An
		// activated soul qualifies with enough pieces for the next star below 5, with six items
		// and grade-up gold in hand, with an equippable owned item, or with level-up gold while
		// below the selected character's level. A locked soul qualifies once its pieces reach the
		// activation count.
		for(int i=0; i<SkillSoulDic.Count; i++)
		{
			List<Soul> tmpList = SkillSoulDic[i];
			for(int j=0; j<tmpList.Count; j++)
			{
				if(tmpList[j].bActivate == true)
				{	
					// 별 레벨업에 필요한 조각이 충분한지 확인한다.
					int nEvolPart = int.Parse(GetEvolutionDataWithSoulID(tmpList[j].nSoulID, tmpList[j].nStarLevel)[1]);		
					if(nEvolPart <= tmpList[j].nSoulParts && tmpList[j].nStarLevel < 5)
					{
						return true;
					}
					// 등급업에 필요한 골드가 충분한지 확인한다.
					int nEvolGold = int.Parse(Data.GetInstance().SOUL_Dic[tmpList[j].nSoulID][5]);
					if(tmpList[j].nSoulEquipIDList.Count == 6 && nEvolGold <= GAME.GetInstance().accountInfo.nGold)
					{
						return true;
					}
					// 장착 가능한 템이 있는지 확인한다.
					if(CheckSoulEquipItem(tmpList[j].nSoulID, tmpList[j].nLevel, tmpList[j].nSoulEquipIDList))
					{
						return true;
					}	
					if(tmpList[j].nLevel > 0)
					{
						int nSkillLevel = int.Parse(GetEvolutionDataWithSoulID(tmpList[j].nSoulID, tmpList[j].nStarLevel)[2]);
						// GetSkillLevelData returns null for a missing row, which makes this line
						// throw NullReferenceException.
						int nSkillLevelGold = int.Parse(GetSkillLevelData(nSkillLevel, tmpList[j].nLevel)[9]);
						if(nSkillLevelGold <= GAME.GetInstance().accountInfo.nGold && tmpList[j].nLevel < GAME.GetInstance().getSelectedCharacterInfo().nLevel)
						{
							return true;
						}
					}
					
				}
				else if (tmpList[j].bActivate == false)
				{
					// 활성화에 필요한 조각이 충분하면 보여줌.
					int nPeacekey = int.Parse(Data.GetInstance().SOUL_Dic[tmpList[j].nSoulID][3]);
					int nMustPiece = int.Parse(Data.GetInstance().SOUL_PARTS_Dic[nPeacekey][0]);
					if(nMustPiece <= tmpList[j].nSoulParts)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	public bool CheckSoulSeq()
	{
		// Reads the account's selected index, not m_nSelectedCharIndex; false when any soul has
		// seq 0 and more than zero pieces.
		List<Soul> tmpList = SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex];
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == 0 && tmpList[i].nSoulParts > 0)
			{
				return false;
			}
		}
		return true;
	}

	// 같은 영혼이 여러 캐릭터에 착용 되는 것을 방지한다.
	public bool CheckEquipSoul(CALRERO.SLOT_STATE eType, int nSoulSeq)
	{
		// Returns false if the seq is equipped on any character other than the selected one,
		// checking skill or sub equip dictionaries by type; any other type checks nothing and
		// returns true.
		List<stCharacterInfo> charList = GAME.GetInstance().accountInfo.stCharInfo;
		for(int i=0; i<charList.Count; i++)
		{
			Dictionary<int, Soul> equipDic = new Dictionary<int, Soul>();
			if(eType == CALRERO.SLOT_STATE.ACTIVE)
			{
				equipDic = charList[i].EquipSkillSoulDic;
			}
			else if(eType == CALRERO.SLOT_STATE.PASSIVE)
			{
				equipDic = charList[i].EquipSubSoulDic;
			}
			
			foreach(KeyValuePair<int, Soul> pair in equipDic)
			{
				if(pair.Key == nSoulSeq && i != m_nSelectedCharIndex)
				{
					return false;
				}
			}
		}
		return true;
	}

	#region Sub Soul List
	/// <summary>
	/// Rebuilds EquipSouls and SubSoulInven for the selected character: equipped sub souls take
	/// their slot from the equip dictionary and come first by slot, the rest get slot 0 and follow
	/// in the saved sort order. EquipSouls is shared with SetSkillSoulLists, so it holds whichever
	/// list was built last.
	/// </summary>
	public void SetSubSoulList()
	{
		if(EquipSouls.Count > 0)
		{
			EquipSouls.Clear();
		}
		
		if(SubSoulInven.Count > 0)
		{
			SubSoulInven.Clear();
		}
		
		List<Soul> tmpList2 = new List<Soul>();
		List<Soul> tmpList3 = new List<Soul>();
		
		List<Soul> tmpList = SubSoulDic[m_nSelectedCharIndex];
		for(int j=0; j<tmpList.Count; j++)
		{
			Soul soul = tmpList[j];
			if(GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].EquipSubSoulDic.ContainsKey(tmpList[j].nSoulSeq))
			{
				soul.nEquipSlot = GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].EquipSubSoulDic[tmpList[j].nSoulSeq].nEquipSlot;
				tmpList2.Add(soul);
			}
			else if(GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].EquipSubSoulDic.ContainsKey(tmpList[j].nSoulSeq) == false)
			{
				soul.nEquipSlot = 0;
				tmpList3.Add(soul);
			}
		}
		
		tmpList2.Sort(SoulSort_EquipFlag);
		tmpList3.Sort(GetSortFunction(CALRERO.SLOT_STATE.PASSIVE));
		
		for(int j=0; j<tmpList2.Count; j++)
		{
			EquipSouls.Add(tmpList2[j]);
			SubSoulInven.Add(tmpList2[j]);
		}
		for(int k=0; k<tmpList3.Count; k++)
		{
			SubSoulInven.Add(tmpList3[k]);
		}
	}
	#endregion
	
	#region Equip Item Mark
	/// <summary>
	/// Classifies an item by column 2 of its base row and, if a mark sprite is given, shows the
	/// matching icon on it. The check on soulEquipMark uses Unity's object test, so a null or
	/// destroyed sprite is skipped, while itemIcon is dereferenced for both soul item types. Other
	/// items return the plain equip type and touch nothing.
	/// </summary>
	public CALRERO.E_ITEM_LIST_TYPE SetSoulEquipMark(int nItemID, UISprite itemIcon, UISprite soulEquipMark, bool bResize = false)
	{
		List<string> itemBaseData = Data.GetInstance().ITEM_BASE_Dic[nItemID];

		if(itemBaseData[2].Equals("Soul_Equip"))
		{
			if(soulEquipMark)
			{
				soulEquipMark.enabled = true;
				soulEquipMark.spriteName = "icon_soul_item";
			}

			itemIcon.MakePixelPerfect();

			return CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP;
		}
		else if(itemBaseData[2].Equals("Soul_Parts"))
		{
			if(soulEquipMark)
			{
				soulEquipMark.enabled = true;
				soulEquipMark.spriteName = "icon_soul_piece";
			}

			itemIcon.spriteName.ToUpper();
			
			return CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS;
		}
		
		return CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
	}
	#endregion

	#region SoulDeck

	/// <summary>
	/// Stores the sort choice per account and server group under SkillSoulSortType or
	/// SubSoulSortType; GetSortIndex reads it back.
	/// </summary>
	public void SetSoulSortIndex(CALRERO.SLOT_STATE eType, int nIndex)
	{
		StringBuilder sortName = new StringBuilder();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			sortName.Append("SkillSoulSortType").Append("_").Append(GAME.CurrentAID);
			sortName.Append("_").Append(NetClient.GetInstance().InitialServerGroupID);
			PlayerPrefs.SetInt(sortName.ToString(), nIndex);
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			sortName.Append("SubSoulSortType").Append("_").Append(GAME.CurrentAID);
			sortName.Append("_").Append(NetClient.GetInstance().InitialServerGroupID);
			PlayerPrefs.SetInt(sortName.ToString(), nIndex);
		}
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Stores the selected deck number per account and server group; GetDeckIndex gives 1 while
	/// nothing is stored.
	/// </summary>
	public void SetDeckIndex(CALRERO.SLOT_STATE eType, int nIndex)
	{
		StringBuilder selectedDeckName = new StringBuilder();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			selectedDeckName.Append("SkillSelectedDeck").Append("_").Append(GAME.CurrentAID);	
			selectedDeckName.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			selectedDeckName.Append("SubSelectedDeck").Append("_").Append(GAME.CurrentAID);	
			selectedDeckName.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		}
		
		PlayerPrefs.SetInt(selectedDeckName.ToString(), nIndex);
		PlayerPrefs.Save();
	}
	
	// nIndex = 화면상의 덱 번호 (1 ~ 5)
	// deckName = PlayerPref에 저장할 덱 이름 (DeckIndex + Class + AID + ServerGroup)
	public void SetSkillSoulDeck(int nIndex, int nClassType, List<Soul> equipSoul)
	{
		// Serializes each soul as one JSON object followed by '|' under the deck key, and its
		// equip IDs as a comma-joined string in a parallel record under the equip key, in the same
		// order. GetSoulDeck pairs the records by position and ignores the empty token after the
		// last '|'. IDs 11, 12 and 13 become 11,12,13; an empty deck stores an empty string.
		StringBuilder deckBuilder = new StringBuilder();
		StringBuilder deckEquipBuilder = new StringBuilder();
		
		for(int i=0; i<equipSoul.Count; i++)
		{
			StringBuilder tmp = new StringBuilder();
			for(int j=0; j<equipSoul[i].nSoulEquipIDList.Count; j++)
			{
				tmp.Append(equipSoul[i].nSoulEquipIDList[j]);
				
				if(j < equipSoul[i].nSoulEquipIDList.Count - 1)
				{
					tmp.Append(",");
				}
			}
			
			// GetSoulDeck hands these objects to UINetManager.GetJsonSkillSoulInfo, so the key
			// names here define the saved format and must stay in step with that reader.
			Dictionary<string, long> embed = new Dictionary<string, long>();
			Dictionary<string, string> embed_se = new Dictionary<string, string>();
			embed.Add("cid", equipSoul[i].nCID);
			embed.Add("soulid", equipSoul[i].nSoulID);
			embed.Add("soulseq", equipSoul[i].nSoulSeq);
			embed.Add("soulparts_ea", equipSoul[i].nSoulParts);
			embed.Add("level", equipSoul[i].nLevel);
			embed.Add("grade", equipSoul[i].nGrade);
			embed.Add("starlevel", equipSoul[i].nStarLevel);
			embed.Add("special_buffid1", equipSoul[i].nMagicBuffID);
			embed.Add("special_buffid2", equipSoul[i].nRareBuffID);
			embed.Add("special_buffid3", equipSoul[i].nEpicBuffID);
			embed.Add("slot_num", equipSoul[i].nEquipSlot);
			embed_se.Add("soulequip_id_list", tmp.ToString());
			
			deckEquipBuilder.Append(JsonMapper.ToJson(embed_se));
			deckEquipBuilder.Append("|");
			
			deckBuilder.Append(JsonMapper.ToJson (embed));
			deckBuilder.Append("|");
		}
		
		StringBuilder deckNameBuilder = new StringBuilder();
		StringBuilder deckEquipNameBuilder = new StringBuilder();
		
		deckNameBuilder.Append("SkillSoulDeck").Append(nIndex);
		deckNameBuilder.Append("_PC").Append(nClassType);
		deckNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		deckEquipNameBuilder.Append("SoulEquipDeck").Append(nIndex);
		deckEquipNameBuilder.Append("_PC").Append(nClassType);
		deckEquipNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckEquipNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		PlayerPrefs.SetString(deckNameBuilder.ToString(), deckBuilder.ToString());
		PlayerPrefs.SetString(deckEquipNameBuilder.ToString(), deckEquipBuilder.ToString());

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same format as the list overload, after collecting the dictionary's souls and ordering them
	/// by equip slot.
	/// </summary>
	public void SetSkillSoulDeck(int nIndex, int nClassType, Dictionary<int, Soul> equipSoul)
	{
		List<Soul> tmpList = new List<Soul>();
		foreach(KeyValuePair<int, Soul> pair in equipSoul)
		{
			tmpList.Add(pair.Value);
		}

		tmpList.Sort(SoulSort_EquipFlag);

		StringBuilder deckBuilder = new StringBuilder();
		StringBuilder deckEquipBuilder = new StringBuilder();
		
		for(int i=0; i<tmpList.Count; i++)
		{
			StringBuilder tmp = new StringBuilder();
			for(int j=0; j<tmpList[i].nSoulEquipIDList.Count; j++)
			{
				tmp.Append(tmpList[i].nSoulEquipIDList[j]);
				
				if(j < tmpList[i].nSoulEquipIDList.Count - 1)
				{
					tmp.Append(",");
				}
			}
			
			Dictionary<string, long> embed = new Dictionary<string, long>();
			Dictionary<string, string> embed_se = new Dictionary<string, string>();
			embed.Add("cid", tmpList[i].nCID);
			embed.Add("soulid", tmpList[i].nSoulID);
			embed.Add("soulseq", tmpList[i].nSoulSeq);
			embed.Add("soulparts_ea", tmpList[i].nSoulParts);
			embed.Add("level", tmpList[i].nLevel);
			embed.Add("grade", tmpList[i].nGrade);
			embed.Add("starlevel", tmpList[i].nStarLevel);
			embed.Add("special_buffid1", tmpList[i].nMagicBuffID);
			embed.Add("special_buffid2", tmpList[i].nRareBuffID);
			embed.Add("special_buffid3", tmpList[i].nEpicBuffID);
			embed.Add("slot_num", tmpList[i].nEquipSlot);
			embed_se.Add("soulequip_id_list", tmp.ToString());
			
			deckEquipBuilder.Append(JsonMapper.ToJson(embed_se));
			deckEquipBuilder.Append("|");
			
			deckBuilder.Append(JsonMapper.ToJson (embed));
			deckBuilder.Append("|");
		}
		
		StringBuilder deckNameBuilder = new StringBuilder();
		StringBuilder deckEquipNameBuilder = new StringBuilder();
		
		deckNameBuilder.Append("SkillSoulDeck").Append(nIndex);
		deckNameBuilder.Append("_PC").Append(nClassType);
		deckNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		deckEquipNameBuilder.Append("SoulEquipDeck").Append(nIndex);
		deckEquipNameBuilder.Append("_PC").Append(nClassType);
		deckEquipNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckEquipNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		PlayerPrefs.SetString(deckNameBuilder.ToString(), deckBuilder.ToString());
		PlayerPrefs.SetString(deckEquipNameBuilder.ToString(), deckEquipBuilder.ToString());
		
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Sub decks use a single key and fewer fields, including class_type; records are '|'
	/// terminated as in skill decks.
	/// </summary>
	public void SetSubSoulDeck(int nIndex, int nClassType, List<Soul> equipSoul)
	{
		StringBuilder deckBuilder = new StringBuilder();
		
		for(int i=0; i<equipSoul.Count; i++)
		{
			Dictionary<string, long> embed = new Dictionary<string, long>();
			
			embed.Add("cid", equipSoul[i].nCID);
			embed.Add("soulid", equipSoul[i].nSoulID);
			embed.Add("soulseq", equipSoul[i].nSoulSeq);
			embed.Add("class_type", equipSoul[i].nClassType);
			embed.Add("level", equipSoul[i].nLevel);
			embed.Add("slot_num", equipSoul[i].nEquipSlot);
			
			deckBuilder.Append(JsonMapper.ToJson (embed));
			deckBuilder.Append("|");
		}
		
		StringBuilder deckNameBuilder = new StringBuilder();
		
		deckNameBuilder.Append("SubSoulDeck").Append(nIndex);
		deckNameBuilder.Append("_PC").Append(nClassType);
		deckNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		PlayerPrefs.SetString(deckNameBuilder.ToString(), deckBuilder.ToString());
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Same as the list overload after ordering the souls by equip slot.
	/// </summary>
	public void SetSubSoulDeck(int nIndex, int nClassType, Dictionary<int, Soul> equipSoul)
	{
		List<Soul> tmpList = new List<Soul>();
		foreach(KeyValuePair<int, Soul> pair in equipSoul)
		{
			tmpList.Add(pair.Value);
		}
		
		tmpList.Sort(SoulSort_EquipFlag);

		StringBuilder deckBuilder = new StringBuilder();

		for(int i=0; i<tmpList.Count; i++)
		{
			Dictionary<string, long> embed = new Dictionary<string, long>();
			
			embed.Add("cid", tmpList[i].nCID);
			embed.Add("soulid", tmpList[i].nSoulID);
			embed.Add("soulseq", tmpList[i].nSoulSeq);
			embed.Add("class_type", tmpList[i].nClassType);
			embed.Add("level", tmpList[i].nLevel);
			embed.Add("slot_num", tmpList[i].nEquipSlot);
			
			deckBuilder.Append(JsonMapper.ToJson (embed));
			deckBuilder.Append("|");
		}
		
		StringBuilder deckNameBuilder = new StringBuilder();
		
		deckNameBuilder.Append("SubSoulDeck").Append(nIndex);
		deckNameBuilder.Append("_PC").Append(nClassType);
		deckNameBuilder.Append("_").Append(GAME.CurrentAID);
		deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		
		PlayerPrefs.SetString(deckNameBuilder.ToString(), deckBuilder.ToString());
		PlayerPrefs.Save();
	}
	#endregion

	#region Get Skill Level NEW Marker
	/// <summary>
	/// Sets the new ability badge for the tier on matching souls and persists it under GetAbility_,
	/// the tier name, '|' and the seq, so seq 57 at RARE uses GetAbility_RARE|57. NORMAL sets no
	/// soul flag but is still stored.
	/// </summary>
	public void SaveAbilityNewFlag(int _nSoulSeq, CALRERO.SOUL_GRADE _eGrade)
	{
		List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
		
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulSeq == _nSoulSeq)
			{
				if(_eGrade == CALRERO.SOUL_GRADE.MAGIC)
				{
					tmpList[i].bNewMagicAbility = true;
				}
				else if(_eGrade == CALRERO.SOUL_GRADE.RARE)
				{
					tmpList[i].bNewRareAbility = true;
				}
				else if(_eGrade == CALRERO.SOUL_GRADE.EPIC)
				{
					tmpList[i].bNewEpicAbility = true;
				}
			}
		}

		StringBuilder sampleString	= new StringBuilder();
		sampleString.Append("GetAbility_").Append(_eGrade).Append("|").Append(_nSoulSeq);
		
		PlayerPrefs.SetInt(sampleString.ToString(), (int)_eGrade);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Removes the stored badge and clears the tier flag on matching souls; without a stored key
	/// the souls are left untouched.
	/// </summary>
	public void DeleteAbilityNewFlag(int _nSoulSeq, CALRERO.SOUL_GRADE _eGrade)
	{
		StringBuilder sampleString = new StringBuilder();
		
		sampleString.Remove(0, sampleString.Length);
		sampleString.Append("GetAbility_").Append(_eGrade).Append("|").Append(_nSoulSeq);
		
		if(PlayerPrefs.HasKey(sampleString.ToString()))
		{
			PlayerPrefs.DeleteKey(sampleString.ToString());
			
			List<Soul> tmpList = SkillSoulDic[m_nSelectedCharIndex];
			
			for(int i=0; i<tmpList.Count; i++)
			{
				if(tmpList[i].nSoulSeq == _nSoulSeq)
				{
					if(_eGrade == CALRERO.SOUL_GRADE.MAGIC)
					{
						tmpList[i].bNewMagicAbility = false;
					}
					else if(_eGrade == CALRERO.SOUL_GRADE.RARE)
					{
						tmpList[i].bNewRareAbility = false;
					}
					else if(_eGrade == CALRERO.SOUL_GRADE.EPIC)
					{
						tmpList[i].bNewEpicAbility = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// True if a badge is stored. Otherwise a MAGIC tier with grade above 1 and a RARE tier with
	/// grade above 4 still count as new while their buff ID is 0; grade 3, MAGIC, buff 0 returns
	/// true, and EPIC without a key returns false.
	/// </summary>
	public bool LoadAbilityNewFlag(int _nSoulSeq, int _nSoulGrade, int _nBuffID, CALRERO.SOUL_GRADE _eGrade)
	{
		StringBuilder sampleString	= new StringBuilder();
		sampleString.Append("GetAbility_").Append(_eGrade).Append("|").Append(_nSoulSeq);

		if(PlayerPrefs.HasKey(sampleString.ToString()))
		{
			return true;
		}
		else
		{
			if(_nSoulGrade > 1 && _eGrade == CALRERO.SOUL_GRADE.MAGIC && _nBuffID == 0)
				return true;
			else if(_nSoulGrade > 4 && _eGrade == CALRERO.SOUL_GRADE.RARE && _nBuffID == 0)
				return true;
			else
				return false;
		}
	}
	#endregion

	/// <summary>
	/// Reloads saved skill decks 1 to 5 for the selected class, taking the class from the selected
	/// character when none is set. Decks without a saved key stay absent, which the deck getters
	/// turn into empty results.
	/// </summary>
	public void LoadSkillSoulDeck()
	{
		if(m_nSelectedClass == 0)
		{
			m_nSelectedClass = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
		}
		
		SkillSoulDeckDic.Clear ();
		for (int j = 0; j < 5; j++)
		{				
			StringBuilder deckNameBuilder = new StringBuilder();
			StringBuilder deckEquipNameBuilder = new StringBuilder();
			
			deckNameBuilder.Append("SkillSoulDeck").Append(j + 1);
			deckNameBuilder.Append("_PC").Append(m_nSelectedClass);
			deckNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			deckEquipNameBuilder.Append("SoulEquipDeck").Append(j + 1);
			deckEquipNameBuilder.Append("_PC").Append(m_nSelectedClass);
			deckEquipNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckEquipNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			if(PlayerPrefs.HasKey(deckNameBuilder.ToString()))
			{
				SkillSoulDeckDic.Add(j + 1, GetSoulDeck(CALRERO.SLOT_STATE.ACTIVE, m_nSelectedClass, deckNameBuilder.ToString(), deckEquipNameBuilder.ToString()));
			}
		}
	}

	/// <summary>
	/// Unlike LoadSkillSoulDeck this does not fill in m_nSelectedClass, so it reads keys for
	/// whatever class is currently set.
	/// </summary>
	public void LoadSubSoulDeck()
	{
		SubSoulDeckDic.Clear ();
		for (int j = 0; j < 5; j++)
		{				
			StringBuilder deckNameBuilder = new StringBuilder();
			
			deckNameBuilder.Append("SubSoulDeck").Append(j + 1);
			deckNameBuilder.Append("_PC").Append(m_nSelectedClass);
			deckNameBuilder.Append("_").Append(GAME.CurrentAID);
			deckNameBuilder.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
			
			if(PlayerPrefs.HasKey(deckNameBuilder.ToString()))
			{
				SubSoulDeckDic.Add(j + 1, GetSoulDeck(CALRERO.SLOT_STATE.PASSIVE, m_nSelectedClass, deckNameBuilder.ToString()));
			}
		}
	}

	/// <summary>
	/// PlayerPrefs.GetInt gives 0 for a missing key, so the first sort is the default; types other
	/// than ACTIVE and PASSIVE also give 0.
	/// </summary>
	public int GetSortIndex(CALRERO.SLOT_STATE eType)
	{
		StringBuilder sortName = new StringBuilder();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			sortName.Append("SkillSoulSortType").Append("_").Append(GAME.CurrentAID);
			sortName.Append("_").Append(NetClient.GetInstance().InitialServerGroupID);
			return PlayerPrefs.GetInt(sortName.ToString());
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			sortName.Append("SubSoulSortType").Append("_").Append(GAME.CurrentAID);
			sortName.Append("_").Append(NetClient.GetInstance().InitialServerGroupID);
			return PlayerPrefs.GetInt(sortName.ToString());
		}
		return 0;
	}

	/// <summary>
	/// Maps the stored index to a comparer: 0 to 3 for skill souls, 0 to 4 for sub souls. Anything
	/// else returns null, and List.Sort given a null comparison throws ArgumentNullException.
	/// </summary>
	public Comparison<Soul> GetSortFunction(CALRERO.SLOT_STATE eType)
	{
		int nSortIndex = GetSortIndex(eType);
		
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			if(nSortIndex == 0)
			{
				return SoulSort_Skill1;
			}
			else if(nSortIndex == 1)
			{
				return SoulSort_Skill2;
			}
			else if(nSortIndex == 2)
			{
				return SoulSort_Skill3;
			}
			else if(nSortIndex == 3)
			{
				return SoulSort_Skill4;
			}
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			if(nSortIndex == 0)
			{
				return SoulSort_Sub1;
			}
			else if(nSortIndex == 1)
			{
				return SoulSort_Sub2;
			}
			else if(nSortIndex == 2)
			{
				return SoulSort_Sub3;
			}
			else if(nSortIndex == 3)
			{
				return SoulSort_Sub4;
			}
			else if(nSortIndex == 4)
			{
				return SoulSort_Sub5;
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the deck keyed by soul seq, recomputing cooldown reduction of skill souls for
	/// m_nSelectedClass; a missing deck gives an empty dictionary, and two entries with the same
	/// seq make Add throw.
	/// </summary>
	public Dictionary<int, Soul> GetSelectedDeckSoulDic(CALRERO.SLOT_STATE eType, int nIndex)
	{
		Dictionary<int, List<Soul>> tmpDic = new Dictionary<int, List<Soul>>();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			tmpDic = SkillSoulDeckDic;
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			tmpDic = SubSoulDeckDic;
		}

		Dictionary<int, Soul> resultList = new Dictionary<int, Soul>();
		if(tmpDic.ContainsKey(nIndex))
		{
			for(int i=0; i<tmpDic[nIndex].Count; i++)
			{
				Soul soul = tmpDic[nIndex][i];

				if(eType == CALRERO.SLOT_STATE.ACTIVE)
				{
					SetReduceCoolTime(ref soul, m_nSelectedClass);
				}
				resultList.Add(soul.nSoulSeq, soul);
			}
			return resultList;
		}
		else if(tmpDic.ContainsKey(nIndex) == false)
		{
			return new Dictionary<int, Soul>();
		}

		return null;
	}

	/// <summary>
	/// Returns the stored list itself, so caller changes alter the loaded deck; a missing deck
	/// gives a new empty list.
	/// </summary>
	public List<Soul> GetSelectedDeckSoulList(CALRERO.SLOT_STATE eType, int nIndex)
	{
		Dictionary<int, List<Soul>> tmpDic = new Dictionary<int, List<Soul>>();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			tmpDic = SkillSoulDeckDic;
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			tmpDic = SubSoulDeckDic;
		}

		if(tmpDic.ContainsKey(nIndex))
		{
			return tmpDic[nIndex];
		}
		else if(tmpDic.ContainsKey(nIndex) == false)
		{
			return new List<Soul>();
		}

		return null;
	}

	/// <summary>
	/// Parses a saved deck: each '|' terminated token is one JSON soul, and stopping at Length-1
	/// skips the trailing empty token. For skill decks the equip key is read the same way and its
	/// i-th record sets the equip list of the i-th soul, keeping only IDs above zero, so both keys
	/// must come from one save. Cooldown reduction here is computed before that list is attached;
	/// GetSelectedDeckSoulDic computes it again.
	/// </summary>
	public List<Soul> GetSoulDeck(CALRERO.SLOT_STATE eType, int nClassType, string strDeckName, string strEquipIDName = "")
	{
		List<Soul> soulList = new List<Soul>();
		string jsonString = PlayerPrefs.GetString(strDeckName);
		
		string[] jsonTokenList = jsonString.Split('|');
		for(int i=0; i<jsonTokenList.Length-1; i++)
		{
			JSONObject jsonSoulInfo = new JSONObject(jsonTokenList[i]);
			Soul soulInfo = new Soul();
			if(eType == CALRERO.SLOT_STATE.ACTIVE)
			{
				soulInfo = UINetManager.GetInstance().GetJsonSkillSoulInfo(jsonSoulInfo);
				SetReduceCoolTime(ref soulInfo, nClassType);
			}
			else if(eType == CALRERO.SLOT_STATE.PASSIVE)
			{
				soulInfo = UINetManager.GetInstance().GetJsonSubSoulInfo(jsonSoulInfo);
			}
			soulList.Add(soulInfo);
		}

		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			jsonString = PlayerPrefs.GetString(strEquipIDName);
			jsonTokenList = jsonString.Split('|');
			for(int i=0; i<jsonTokenList.Length-1; i++)
			{
				JSONObject jsonSoulInfo = new JSONObject(jsonTokenList[i]);
				string[] data = jsonSoulInfo.Get("soulequip_id_list").str.Split(',');		// ','기호로 나뉘어져있다.
				List<int> equipIDList = new List<int>();
				for(int j=0; j<data.Length; j++)
				{
					if(CALRERO.SafeConvert.ToInt32(data[j]) > 0)
					{
						equipIDList.Add(CALRERO.SafeConvert.ToInt32(data[j]));
					}
				}
				soulList[i].nSoulEquipIDList = equipIDList;
			}
		}
		return soulList;
	}

	/// <summary>
	/// Builds the JSON array of equip slots for every character: four entries per character for
	/// slots 1 to 4 with soul seq, slot and CID, where an empty slot uses a blank Soul. Two
	/// characters give eight entries. Souls with slots outside 1 to 4 are left out, and two souls
	/// in one slot make Add throw.
	/// </summary>
	public JSONObject GetChangeEquipSoul(CALRERO.SLOT_STATE eType)
	{
		JSONObject jsonDeckInfo = new JSONObject();

		List<stCharacterInfo> charInfoList = GAME.GetInstance().accountInfo.stCharInfo;
		for(int h = 0; h<charInfoList.Count; h++)
		{
			Dictionary<int, Soul> equipDic = new Dictionary<int, Soul>();

			if(eType == CALRERO.SLOT_STATE.ACTIVE)
			{
				equipDic = GAME.GetInstance().accountInfo.stCharInfo[h].EquipSkillSoulDic;
			}
			else if(eType == CALRERO.SLOT_STATE.PASSIVE)
			{
				equipDic = GAME.GetInstance().accountInfo.stCharInfo[h].EquipSubSoulDic;
			}

			Soul[] arrSoulList = new Soul[4];

			Dictionary<int, Soul> dicSoulList = new Dictionary<int, Soul>();
			foreach(KeyValuePair<int, Soul> pair in equipDic)
			{
				dicSoulList.Add(pair.Value.nEquipSlot, pair.Value);
			}
			for(int i=0; i<4; i++)
			{
				arrSoulList[i] = new Soul();
				arrSoulList[i].nEquipSlot = (i+1);
				
				if(dicSoulList.ContainsKey(i+1))
				{
					arrSoulList[i] = dicSoulList[i+1];
				}
			}
			

			for(int l=0; l<4; l++)
			{
				JSONObject jsonSoulInfo = new JSONObject();
				jsonSoulInfo.Put("soulseq", arrSoulList[l].nSoulSeq);
				jsonSoulInfo.Put("slotnum", arrSoulList[l].nEquipSlot);
				jsonSoulInfo.Put("cid", charInfoList[h].nCID);                
				jsonDeckInfo.Put(jsonSoulInfo);
			}					
		}
		return jsonDeckInfo;
	}

	public int GetDeckIndex(CALRERO.SLOT_STATE eType)
	{
		StringBuilder selectedDeckName = new StringBuilder();
		if(eType == CALRERO.SLOT_STATE.ACTIVE)
		{
			selectedDeckName.Append("SkillSelectedDeck").Append("_").Append(GAME.CurrentAID);	
			selectedDeckName.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		}
		else if(eType == CALRERO.SLOT_STATE.PASSIVE)
		{
			selectedDeckName.Append("SubSelectedDeck").Append("_").Append(GAME.CurrentAID);	
			selectedDeckName.Append ("_").Append(NetClient.GetInstance().InitialServerGroupID);
		}
		
		if(PlayerPrefs.HasKey(selectedDeckName.ToString()))
		{
			return PlayerPrefs.GetInt(selectedDeckName.ToString());
		}
		else if(PlayerPrefs.HasKey(selectedDeckName.ToString())==false)		// 초기화 해준다.
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// First soul of that character with the ID, or null when none matches.
	/// </summary>
	public Soul GetSkillSoulBySoulID(int nSoulID, int nCharacterIndex)
	{
		List<Soul> tmpList = SkillSoulDic[nCharacterIndex];
		
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulID == nSoulID)
			{
				return tmpList[i];
			}
		}
		return null;
	}

	public Soul GetSubSoulBySoulID(int nSoulID, int nCharacterIndex)
	{
		List<Soul> tmpList = SubSoulDic[nCharacterIndex];
		
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulID == nSoulID)
			{
				return tmpList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Piece count of the first soul with that ID, or 0 when the character has none.
	/// </summary>
	public int GetSoulPartEA(int nSoulID, int nCharacterIndex)
	{
		List<Soul> tmpList = SkillSoulDic[nCharacterIndex];
		
		for(int i=0; i<tmpList.Count; i++)
		{
			if(tmpList[i].nSoulID == nSoulID)
			{
				return tmpList[i].nSoulParts;
			}
		}
		return 0;
	}

	/// <summary>
	/// Column of the SOUL row holding the primary skill ID for the class; classes other than 2 and
	/// 3 use class 1's column. The following helpers use the same fallback for their own tables.
	/// </summary>
	public int GetPrimarySkillIndex(int nClassType)
	{
		if(nClassType == 1)
		{
			return 12;
		}
		else if(nClassType == 2)
		{
			return 13;
		}
		else if(nClassType == 3)
		{
			return 14;
		}
		return 12;
	}

	public int GetSkillSoulBuffIndexByClass(int nClassType)
	{
		if(nClassType == 1)
		{
			return 6;
		}
		else if(nClassType == 2)
		{
			return 7;
		}
		else if(nClassType == 3)
		{
			return 8;
		}
		return 6;
	}

	public int GetSubSoulBuffIndexByClass(int nClassType)
	{
		if(nClassType == 1)
		{
			return 7;
		}
		else if(nClassType == 2)
		{
			return 8;
		}
		else if(nClassType == 3)
		{
			return 9;
		}
		return 7;
	}

	public int GetSoulKindIndexByClass(int nClassType)
	{
		if(nClassType == 1)
		{
			return 43;
		}
		else if(nClassType == 2)
		{
			return 44;
		}
		else if(nClassType == 3)
		{
			return 45;
		}
		return 43;
	}

	/// <summary>
	/// Columns 31 to 42 hold the four button entries in groups of three per class: A uses 31 to 33,
	/// X 34 to 36, Y 37 to 39 and Z 40 to 42, each falling back to class 1's column.
	/// </summary>
	public string GetSKillABtnByClass(int nSoulID, int nClassType)
	{
		if(nClassType == 1)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][31];
		}
		else if(nClassType == 2)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][32];
		}
		else if(nClassType == 3)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][33];
		}
		return Data.GetInstance().SOUL_Dic[nSoulID][31];
	}

	public string GetSKillXBtnByClass(int nSoulID, int nClassType)
	{
		if(nClassType == 1)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][34];
		}
		else if(nClassType == 2)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][35];
		}
		else if(nClassType == 3)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][36];
		}
		return Data.GetInstance().SOUL_Dic[nSoulID][34];
	}
	
	public string GetSKillYBtnByClass(int nSoulID, int nClassType)
	{
		if(nClassType == 1)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][37];
		}
		else if(nClassType == 2)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][38];
		}
		else if(nClassType == 3)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][39];
		}
		return Data.GetInstance().SOUL_Dic[nSoulID][37];
	}
	
	public string GetSKillZBtnByClass(int nSoulID, int nClassType)
	{
		if(nClassType == 1)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][40];
		}
		else if(nClassType == 2)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][41];
		}
		else if(nClassType == 3)
		{
			return Data.GetInstance().SOUL_Dic[nSoulID][42];
		}
		return Data.GetInstance().SOUL_Dic[nSoulID][40];
	}

	public CALRERO.SOUL_GRADE GetSoulGradeEnum(int _nGrade)
	{
		// Grade numbers map to tiers: 1 to 2 is NORMAL, 3 to 4 MAGIC, 5 to 7 RARE, 8 and above
		// EPIC.
		if(_nGrade <= 2)
			return CALRERO.SOUL_GRADE.NORMAL;
		else if(_nGrade > 2 && _nGrade <= 4)
			return CALRERO.SOUL_GRADE.MAGIC;
		else if(_nGrade > 4 && _nGrade <= 7)
			return CALRERO.SOUL_GRADE.RARE;
		else if(_nGrade >= 8)
			return CALRERO.SOUL_GRADE.EPIC;
		return CALRERO.SOUL_GRADE.NORMAL;
	}

	/// <summary>
	/// Grades above 3 keep the label's previous color.
	/// </summary>
	public void GetGradeStrBySubSoulID(ref UILabel labelGrade, int nSoulID)
	{
		labelGrade.text		= Data.GetString_UI(Data.GetInstance().SOUL_PASSIVE_Dic[nSoulID][10]);		// 10 : SOUL_GRADE_NAME_Text_Index
        int nGrade = int.Parse(Data.GetInstance().SOUL_PASSIVE_Dic[nSoulID][3]);	// 3 : Grade
        if(nGrade == 1)
            labelGrade.color        = new Color(240.0f / 255.0f, 220.0f / 255.0f, 200.0f / 255.0f);
        else if(nGrade == 2) 
            labelGrade.color        = Color.green;
        else if(nGrade == 3) 
            labelGrade.color        = Color.blue;
	}

	/// <summary>
	/// Evolution row for the soul's group, column 3 of its SOUL row, at the star level with 0 read
	/// as 1; a missing pair throws KeyNotFoundException. GetEvolutionData does the same when the
	/// group is already known.
	/// </summary>
	public List<string> GetEvolutionDataWithSoulID(int nSoulID, int nStarLevel)
	{
		int nGroupID = int.Parse(Data.GetInstance().SOUL_Dic[nSoulID][3]);
		int nLevel = nStarLevel;
		
		Dictionary<CALRERO.IntInt, List<string>> tmpDic = Data.GetInstance().SOUL_EVOLUTION_Dic;

		if(nStarLevel == 0)		// 영혼을 인벤에 넣지 않으면 들어오는 경우가 있다.
		{
			nLevel = 1;
		}
		
		return tmpDic[new CALRERO.IntInt(nGroupID, nLevel)];
	}

	public List<string> GetEvolutionData(int nGroupID, int nStarLevel)
	{
		int nLevel = nStarLevel;
		
		if(nStarLevel == 0)		// 영혼을 인벤에 넣지 않으면 들어오는 경우가 있다.
		{
			nLevel = 1;
		}
		
		return Data.GetInstance().SOUL_EVOLUTION_Dic[new CALRERO.IntInt(nGroupID, nLevel)];
	}

	/// <summary>
	/// Reads column 0, 3 or 6 of the level row by class; a missing row or any other class gives 0.
	/// </summary>
	public int GetBuffIDInSkillLevel(int nSkillLevelID, int nSkillLevel, int nClassType)
	{
		
		Dictionary<CALRERO.IntInt, List<string>> tmpDic = Data.GetInstance().SKILL_Level_Dic;
		
		int buffID = 0;
		List<string> tmpList;
		if(tmpDic.TryGetValue(new CALRERO.IntInt(nSkillLevelID, nSkillLevel), out tmpList))
		{
			if(nClassType == 1)
			{
				buffID = CALRERO.SafeConvert.ToInt32(tmpList[0]);
			}
			if(nClassType == 2)
			{
				buffID = CALRERO.SafeConvert.ToInt32(tmpList[3]);
			}
			if(nClassType == 3)
			{
				buffID = CALRERO.SafeConvert.ToInt32(tmpList[6]);
			}
		}
		return buffID;
	}

	/// <summary>
	/// Returns the two values of the level row for the class, columns 1 and 2, 4 and 5, or 7 and 8,
	/// with level 0 read as 1; NPCs take only column 1. Unlike the string version it indexes
	/// directly and throws on a missing row.
	/// </summary>
	public float[] GetSkillAddStat(int nSkillID, int nSkillLevel, int nClassType, bool bNpc = false)
	{
		if(nSkillLevel == 0)
		{
			nSkillLevel = 1;
		}
		List<string> tmpList = Data.GetInstance().SKILL_Level_Dic[new CALRERO.IntInt(nSkillID, nSkillLevel)];
		float[] addRatio = new float[2];
		
		if(bNpc == true)
		{
			addRatio[0] = float.Parse(tmpList[1], CultureInfo.InvariantCulture);
		}
		else
		{		
			if(nClassType == 1)
			{
				addRatio[0] = float.Parse(tmpList[1], CultureInfo.InvariantCulture);
				addRatio[1] = float.Parse(tmpList[2], CultureInfo.InvariantCulture);
			}
			else if(nClassType == 2)
			{
				addRatio[0] = float.Parse(tmpList[4], CultureInfo.InvariantCulture);
				addRatio[1] = float.Parse(tmpList[5], CultureInfo.InvariantCulture);
			}
			else if(nClassType == 3)
			{
				addRatio[0] = float.Parse(tmpList[7], CultureInfo.InvariantCulture);
				addRatio[1] = float.Parse(tmpList[8], CultureInfo.InvariantCulture);
			}
		}
		return addRatio;
	}

	/// <summary>
	/// Same columns as GetSkillAddStat as raw strings, without the level 0 adjustment; a missing
	/// row or any other class leaves both empty.
	/// </summary>
	public string[] GetSkillAddStatOnString(int nSkillLevelID, int nSkillLevel, int nClassType)
	{
		Dictionary<CALRERO.IntInt, List<string>> tmpDic = Data.GetInstance().SKILL_Level_Dic;
		string[] resultData = {string.Empty, string.Empty};
		List<string> tmpList;
		if(tmpDic.TryGetValue(new CALRERO.IntInt(nSkillLevelID, nSkillLevel), out tmpList))
		{
			if(nClassType == 1)
			{
				resultData[0] = tmpList[1];
				resultData[1] = tmpList[2];
			}
			else if(nClassType == 2)
			{
				resultData[0] = tmpList[4];
				resultData[1] = tmpList[5];
			}
			else if(nClassType == 3)
			{
				resultData[0] = tmpList[7];
				resultData[1] = tmpList[8];
			}
		}

		return resultData;
	}

	// 스킬 레벨 데이터 참조
	// LIST 반환
	public List<string> GetSkillLevelData(int nSkillLevelID, int nSoulLevel)
	{
		// Returns null when the row is missing, which callers must check before indexing.
		Dictionary<CALRERO.IntInt, List<string>> tmpDic = Data.GetInstance().SKILL_Level_Dic;
		if(tmpDic.ContainsKey(new CALRERO.IntInt(nSkillLevelID, nSoulLevel)))
		{
			return tmpDic[new CALRERO.IntInt(nSkillLevelID, nSoulLevel)];
		}
		return null;
	}


	// 패시브 영혼 버프 데이터 참조
	// LIST 반환
	public List<string> GetSubSoulBuffData(int nSoulID, int nClassType)
	{
		// The buff ID comes from the SOUL_PASSIVE column chosen by GetSubSoulBuffIndexByClass; a
		// missing soul or buff throws KeyNotFoundException.
		Dictionary<int, List<string>> tmpDicSoulPassive = Data.GetInstance().SOUL_PASSIVE_Dic;
		int nBuffID = 0;
		List<string> passiveData = tmpDicSoulPassive[nSoulID];
		
		nBuffID = int.Parse(passiveData[GetSubSoulBuffIndexByClass(nClassType)]);
		
		return Data.GetInstance().BUFF_Dic[nBuffID];
	}


	// 재각성 후보 ID 목록 참조
	public List<int> GetRegrantIDList(int nSoulID, int nLevel, int nBuffIndex)
	{
		// Scans SOUL_SKILL_GROUP rows by keys 1 to Count, so keys must run consecutively from 1.
		// Rows whose column 0 equals the group in column nBuffIndex of the soul and whose column 2
		// equals nLevel contribute column 3, and the scan stops once five are collected.
		List<int> resultList = new List<int>();

		int nSkillIndex = int.Parse (Data.GetInstance ().SOUL_Dic [nSoulID] [nBuffIndex]);

		int nCount = 0;
		Dictionary<int, List<string>> tmpDic = Data.GetInstance().SOUL_SKILL_GROUP_Dic;
		for(int i=1; i<tmpDic.Count+1; i++)
		{
			int nGroupID = int.Parse(tmpDic[i][0]);
			int nPar = int.Parse(tmpDic[i][2]);

			if (nGroupID == nSkillIndex && nPar == nLevel) 
			{
				resultList.Add (int.Parse(tmpDic[i][3]));
				nCount++;
				if(nCount == 5)		// 재각성 후보 몬스터는 5마리다.
				{
					return resultList;
				}
			}
		}
		return resultList;
	}

	/// <summary>
	/// Collects every soul in the same piece group, column 3, takes the first in dictionary order
	/// with a positive value in column nBuffIndex, and asks GetRegrantIDList for that soul with
	/// star 0 read as 1.
	/// </summary>
	public List<int> GetRegrantPreViewIDList(int nSoulID, int nStarLevel, int nBuffIndex)
	{
		// 같은 조각 그룹의 영혼 중 해당 버프가 있는 영혼으로 후보 목록을 가져온다.
		List<int> resultList = new List<int>();
		List<int> soulList = new List<int>();

		Dictionary<int, List<string>> tmpDic = Data.GetInstance().SOUL_Dic;

		int nMonterID = int.Parse(tmpDic[nSoulID][3]);
		foreach(KeyValuePair<int, List<string>> pair in tmpDic)
		{
			if( int.Parse(pair.Value[3]) == nMonterID)
			{
				soulList.Add (pair.Key);
			}
		}

		int nMonsterIDTemp = 0;
		for(int i=0; i<soulList.Count; i++)
		{
			if(int.Parse(tmpDic[soulList[i]][nBuffIndex]) > 0)
			{
				nMonsterIDTemp = soulList[i];
				break;
			}
		}

		if(nStarLevel == 0)
		{
			nStarLevel = 1;
		}
		resultList = GetRegrantIDList(nMonsterIDTemp, nStarLevel, nBuffIndex);

		return resultList;
	}


	// 1 : 1, 2~4 : 2, 5~7 : 3, 8~10 : 4 반환
	public int GetSoulGradeName(int nGrade)
	{
		// Values outside 1 to 10 also give 1.
		if(nGrade == 1)
		{
			return 1;
		}
		else if(nGrade == 2 || nGrade == 3 || nGrade == 4)
		{
			return 2;
		}
		else if(nGrade == 5 || nGrade == 6 || nGrade == 7)
		{
			return 3;
		}
		else if(nGrade == 8 || nGrade == 9 || nGrade == 10)
		{
			return 4;
		}
		else
		{
			return 1;
		}
	}

	// Soul 에 등급 칼라 넣어주기
	// 1 : 베이지, 2~4 : 초록, 5~7 : 파랑, 8~10 : 보라
	public void GetSoulGradeCN(ref UILabel gradeLabel, int nGrade)
	{
		// Grades above 10 or below 0 leave the label unchanged.
		if(nGrade == 0)
		{
			nGrade = 1;		// 얘는 사실 Grade 0이 아니라 1이다. 그런데 스킬을 올리지 않으면 Level도 0이고, Grade도 0이다.
		}

		if(nGrade == 1)
		{
			gradeLabel.color = new Color(240.0f/255.0f, 220.0f/255.0f, 200.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_075");
		}
		else if(nGrade == 2)
		{
			gradeLabel.color = new Color(0, 200.0f/255.0f, 0);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_076");
		}
		else if(nGrade == 3)
		{
			gradeLabel.color = new Color(0, 200.0f/255.0f, 0);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_077");
		}
		else if(nGrade == 4)
		{
			gradeLabel.color = new Color(0, 200.0f/255.0f, 0);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_078");
		}
		else if(nGrade == 5)
		{
			gradeLabel.color = new Color(0, 130.0f/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_079");
		}
		else if(nGrade == 6)
		{
			gradeLabel.color = new Color(0, 130.0f/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_080");
		}
		else if(nGrade == 7)
		{
			gradeLabel.color = new Color(0, 130.0f/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_081");
		}
		else if(nGrade == 8)
		{
			gradeLabel.color = new Color(120.0f/255.0f, 0/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_082");
		}
		else if(nGrade == 9)
		{
			gradeLabel.color = new Color(120.0f/255.0f, 0/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_083");
		}
		else if(nGrade == 10)
		{
			gradeLabel.color = new Color(120.0f/255.0f, 0/255.0f, 230.0f/255.0f);
			gradeLabel.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_084");
		}
	}

	// SoulParts(ItemBase Table) (SOUL_PARTS)의 ItemID로 SOUL을 가져옴
	public int GetSoulIDByItemBase(int nItemID)
	{
		// Follows item column 4 to a SOUL_PARTS row, whose column 1 is the piece number, and
		// returns the first soul ID in dictionary order whose column 3 equals it, or 0.
		int nItemStoreID 	= int.Parse(Data.GetInstance().ITEM_BASE_Dic[nItemID][4]);					
		int nPieceNum 		= int.Parse(Data.GetInstance().SOUL_PARTS_Dic[nItemStoreID][1]);
		
		Dictionary<int, List<string>> tmpDic = Data.GetInstance().SOUL_Dic;
		foreach(KeyValuePair<int, List<string>> pair in tmpDic)
		{
			int soulNum = int.Parse(tmpDic[pair.Key][3]);

			if(soulNum == nPieceNum)
			{
				return pair.Key;
			}
		}
		return 0;
	}

	// 그룹 아이디로 해당하는 조각 아이디를 가져옴
	public int GetSoulPeaceIDByGroupID(int nGroupID)
	{
		// First Soul_Parts item in dictionary order whose column 4 equals the group, or 0.
		Dictionary<int, List<string>> dic = Data.GetInstance().ITEM_BASE_Dic;
		Dictionary<int, List<string>> pieceDic = new Dictionary<int, List<string>>();
		foreach(KeyValuePair<int, List<string>> pair in dic)
		{
			if(pair.Value[2].Equals("Soul_Parts"))		// 파츠만 조사
			{
				pieceDic.Add(pair.Key, pair.Value);
			}
		}

		foreach(KeyValuePair<int, List<string>> pair in pieceDic)
		{
			int nTmp = int.Parse(pair.Value[4]);
			if(nTmp == nGroupID)
			{
				return pair.Key;
			}
		}
		return 0;
	}

	public Dictionary<int, List<string>> GetShortCutDataByPieceID(int nPieceID)
	{

		// Returns null for a piece without a shortcut row. Otherwise gathers shortcut group rows
		// whose column 0 equals the group in column 1, re-keyed 0, 1, 2 in scan order; the scan
		// assumes group keys 1 to Count.
		if(Data.GetInstance().ITEM_SHORTCUT_Dic.ContainsKey(nPieceID)==false)
		{
			return null;
		}
		int nSCGroupID = int.Parse(Data.GetInstance().ITEM_SHORTCUT_Dic[nPieceID][1]);
		
		Dictionary<int, List<string>> dic = Data.GetInstance().ITEM_SHORTCUT_GROUP_Dic;
		Dictionary<int, List<string>> resultDic = new Dictionary<int, List<string>>();
		
		int nTmp = 0;
		int nCount = 0;
		
		for(int j=1; j<dic.Count+1; j++)
		{
			nTmp = int.Parse(dic[j][0]);
			if(nTmp == nSCGroupID)
			{
				resultDic.Add(nCount, dic[j]);
				nCount++;
			}
		}
		return resultDic;
	}

	// 패시브 소울 그룹 ID 참조
	public int GetPassiveSoulGroupByID(int nSoulID)
	{
		Dictionary<int, List<string>> tmpDic = Data.GetInstance().SOUL_PASSIVE_Dic;
		int nGroupID = 0;
		List<string> tmpList1 = tmpDic[nSoulID];
		
		nGroupID = int.Parse(tmpList1[2]);		// SoulGroupType (2)
		return nGroupID;
	}

	// SOUL TABLE -> SOUL_EQUIP ITEM ID 값 참조
	public List<int> GetSoulEquipIDs(int nSoulID)
	{
		// Six equip IDs from columns 6 to 11 of the SOUL row in position order; zero IDs are kept.
		List<int> resultList = new List<int>();
		List<string> tmpList = Data.GetInstance().SOUL_Dic[nSoulID];
		int nBegin = 6;
		for(int i=nBegin; i<nBegin+6; i++)
		{
			resultList.Add(int.Parse(tmpList[i]));
		}
		return resultList;
	}

	// 이미 착용한 튜닝 템은 제외한다.
	public List<int> GetSoulEquipIDs(int nSoulID, List<int> _equipedIDList)
	{
		// Drops positions that are keys of SoulInfoControl.EquipedIDDic, so the result no longer
		// lines up with positions and its indices count from 0 over the remaining items.
		List<int> resultList = new List<int>();
		Dictionary<int, int> tmpDic = SoulInfoControl.GetInstance().EquipedIDDic;

		List<string> tmpList = Data.GetInstance().SOUL_Dic[nSoulID];
		int nBegin = 6;
		for(int i=nBegin; i<nBegin+6; i++)
		{
			resultList.Add(int.Parse(tmpList[i]));
		}

		List<int> result = new List<int>();
		for(int i=0; i<resultList.Count; i++)
		{
			if(tmpDic.ContainsKey(i) == false)
			{
				result.Add (resultList[i]);
			}
		}
		return result;
	}

	public List<Soul> GetCurCharSkillSoul()
	{
		return SkillSoulDic[m_nSelectedCharIndex];
	}

	public List<Soul> GetCurCharSubSoul()
	{
		return SubSoulDic[m_nSelectedCharIndex];
	}

	// 서브 영혼 덱에 장착된 영혼인지 확인한다.
	public bool CheckEquipSubSoul(int nSoulSeq)
	{
		// True if any loaded sub deck holds the seq with a slot above 0.
		foreach(KeyValuePair<int, List<Soul>> pair in SubSoulDeckDic)
		{
			for(int i=0; i<pair.Value.Count; i++)
			{
				if(pair.Value[i].nSoulSeq == nSoulSeq && pair.Value[i].nEquipSlot > 0)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Adds to m_nGradeUpPrice the gold to reach the highest equip level required by the soul's six
	/// items, when that level is within the character's level and above the soul's, plus the
	/// grade-up cost in column 5 of the SOUL row. Returns whether the total fits in account gold
	/// minus pending level-up gold.
	/// </summary>
	public bool CheckGradeUp_Gold(int _nSoulID, int _nSoulLevel, int _nSoulStarLevel)
	{
		List<int> equipList = GetSoulEquipIDs(_nSoulID);
		Dictionary<int, List<string>> equipDic = Data.GetInstance().SOUL_EQUIP_Dic;
		
		int nMaxLevel = 0;
		for(int i=0; i<equipList.Count; i++)
		{
			if(equipList[i] == 0)
			{
				continue;
			}
			int nTmp = int.Parse (equipDic[equipList[i]][4]);
			if(nTmp > nMaxLevel)
			{
				nMaxLevel = nTmp;
			}
		}
		
		if(nMaxLevel <= GetSelectedCharInfo(m_nSelectedCharIndex).nLevel && nMaxLevel > _nSoulLevel)
		{
			// Sums column 9 of each skill level row from the current level: soul level 5 and
			// required level 8 add rows 5, 6 and 7. The foreach only counts steps; a missing row
			// throws KeyNotFoundException.
			int nNeedLevelCount = nMaxLevel - _nSoulLevel;
			
			// 진행될 레벨만큼 영혼 레벨업 골드를 체크한다.
			int nSoulPartID = int.Parse (Data.GetInstance().SOUL_Dic[_nSoulID] [3]);
			int nSkillLevelID = int.Parse (GetEvolutionData (nSoulPartID, _nSoulStarLevel) [2]);
			Dictionary<CALRERO.IntInt, List<string>> tmpDic = Data.GetInstance().SKILL_Level_Dic;
			
			int i = 0;
			foreach (KeyValuePair<CALRERO.IntInt, List<string>> pair in tmpDic)
			{
				m_nGradeUpPrice += int.Parse(tmpDic[new CALRERO.IntInt(nSkillLevelID, _nSoulLevel + i)][9]);	
				i++;
				
				if(nNeedLevelCount == i)
				{
					break;
				}
			}
		}
		
		// 등급에 따른 가격 체크
		m_nGradeUpPrice += int.Parse(Data.GetInstance().SOUL_Dic[_nSoulID][5]);

		// With 10000 gold, 2000 pending and a price of 7500, 7500 is within 8000 and the check
		// passes. The price also includes whatever earlier calls added unless it was reset through
		// GradeUpPrice.
		if(m_nGradeUpPrice <= (GAME.GetInstance().accountInfo.nGold - m_nSkillSoulLevelUpGoldStack))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Decides whether the missing tuning items can come from inventory or crafting, reserving
	/// counts as it goes. Six equipped items pass at once. Owned items are reserved one at a time
	/// until the reservation reaches the owned count, after which craftable items fall back to
	/// CheckMaterial and others fail. The totals are finally checked by CheckEquipItemDuplicate.
	/// </summary>
	public bool CheckGradeUp_Item(int _nSoulID, int _nSoulLevel, List<int> _equipIDList)
	{
		// Stays false when no item is left to check, so an incomplete set whose positions all
		// appear in EquipedIDDic fails.
		bool bCreatable = false;

		List<int> equipList = GetSoulEquipIDs(_nSoulID, _equipIDList);
		if(_equipIDList.Count == 6)
			return true;

		for(int i=0; i<equipList.Count; i++)
		{
			// 해당 아이템을 가지고 있음.
			if(SoulEquipItemDic.ContainsKey(equipList[i]))
			{
				bCreatable = true;
				if(m_itemCntDic.ContainsKey(equipList[i]))
				{
					if(SoulEquipItemDic[equipList[i]].nItemCnt <= m_itemCntDic[equipList[i]])
					{
						// 합성 가능한 아이템에 대한 예외를 처리해준다.
						if(IsCraftable(equipList[i]))
						{
							// 추가로 재료가 몇 개인지 파악해서 수치를 변경하자.
							bCreatable = CheckMaterial(equipList[i]);
							if(!bCreatable)
							{
								break;
							}
						}
						else if(IsCraftable(equipList[i])==false)
						{
							bCreatable = false;
							break;
						}
					}
					else if(SoulEquipItemDic[equipList[i]].nItemCnt > m_itemCntDic[equipList[i]])		// 소유한 갯수 증가
					{
						m_itemCntDic[equipList[i]]++;
						
						// Reservation key is the position i in the filtered list paired with the
						// item ID.
						if(m_usedEquipItemList.ContainsKey(new CALRERO.IntInt(i, equipList[i])))
						{
							m_usedEquipItemList[new CALRERO.IntInt(i, equipList[i])]++;
						}
						else
						{
							m_usedEquipItemList.Add(new CALRERO.IntInt(i, equipList[i]), 1);
						}
					}
				}
				// 몇 개 가지고 있는지가 없다
				else
				{
					m_itemCntDic.Add (equipList[i], 1);
					m_usedEquipItemList.Add(new CALRERO.IntInt(i, equipList[i]), 1);
				}
			}
			// 해당 아이템을 가지고 있지 않음
			else if(SoulEquipItemDic.ContainsKey(equipList[i])==false)
			{
				if(IsCraftable(equipList[i]))			// 합성 가능 -> 원재료 확인해서 되면 합성이 가능하다.
				{
					bCreatable = CheckMaterial(equipList[i]);
					if(!bCreatable)
					{
						break;
					}
				}
				else if(IsCraftable(equipList[i])==false)
				{
					bCreatable = false;	// 합성 불가 아이템
					break;
				}
			}
		}
		// 모든 아이템을 추가로 검사해본다.
		if(bCreatable)
		{
			bCreatable = CheckEquipItemDuplicate();
		}

		return bCreatable;
	}

	/// <summary>
	/// Totals reservations per item ID across positions and crafts. For each unit reserved beyond
	/// what is owned, the item's recipe must be met from current holdings; owning 2 with 3 reserved
	/// needs one recipe check. Items not owned at all are skipped here.
	/// </summary>
	public bool CheckEquipItemDuplicate()
	{
		Dictionary<int, int> usedEquipDic = new Dictionary<int, int>();
		// 중복이 있을수도 있으니 잘 체크해보자...
		foreach(KeyValuePair<CALRERO.IntInt, int> pair in m_usedEquipItemList)
		{
			if(usedEquipDic.ContainsKey(pair.Key.second))
			{
				usedEquipDic[pair.Key.second] += pair.Value;
			}
			else if(usedEquipDic.ContainsKey(pair.Key.second) == false)
			{
				usedEquipDic.Add(pair.Key.second, pair.Value);
			}
		}

		// 소유량과 체크량이 적으면 REJECT;
		foreach(KeyValuePair<int, int> pair in usedEquipDic)
		{
			if(SoulEquipItemDic.ContainsKey(pair.Key))
			{
				if(SoulEquipItemDic[pair.Key].nItemCnt < pair.Value)
				{
					int nThis = pair.Value - SoulEquipItemDic[pair.Key].nItemCnt;
					for (int i = 0; i < nThis; i++) {
						if(!CheckCraftMaterial(pair.Key, false))			// 어차피 레벨업 가격까지 체크하는게 아니니까...
							return false;
					}
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Fails if any of the soul's equip items requires a level above the character's; IDs without a
	/// SOUL_EQUIP row are skipped.
	/// </summary>
	public bool CheckGradeUp_Level(int _nSoulID)
	{
		bool bCreatable = true;
		
		int playerLevel = GAME.GetInstance().accountInfo.stCharInfo[m_nSelectedCharIndex].nLevel;
		List<int> equipList = GetSoulEquipIDs(_nSoulID);
		
		for(int i=0; i<equipList.Count; i++)
		{
			if(Data.GetInstance().SOUL_EQUIP_Dic.ContainsKey(equipList[i]))
			{
				int nEquipLevel = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[equipList[i]][4]);
				if(nEquipLevel > playerLevel)
				{
					bCreatable = false;
					break;
				}
			}
		}
		return bCreatable;
	}

	/// <summary>
	/// Recursively checks the recipe of a crafted item against holdings and reservations. Negative
	/// placeholder IDs are skipped; missing materials are crafted if possible, first through
	/// CheckCraftMaterial and otherwise by recursing; owned materials are reserved under (item,
	/// material) unless the reservation already reaches the owned count. The craft cost is added to
	/// m_nGradeUpPrice even when the check fails.
	/// </summary>
	private bool CheckMaterial(int _nItemID)
	{
		bool bCreatable = false;
		List<CALRERO.IntInt> tmpList = GetEquipMaterialIDs(_nItemID);
		for(int i=0; i<tmpList.Count; i++)
		{
			// 원재료 지정이 되지않은 칸 -- Pass
			if(tmpList[i].first < 0)
			{
				continue;
			}
			
			// 원재료가 없다면
			if(SoulEquipItemDic.ContainsKey(tmpList[i].first) == false)
			{
				// 원재료가 합성이 가능하다면 하위 재료로 대체가능
				if(IsCraftable(tmpList[i].first))
				{
					if(CheckCraftMaterial(tmpList[i].first, true))
					{
						bCreatable = true;
					}
					// 합성 가능한 템이었지만, 하나의 재료로 대체가 불가능 하니 직접 검색 진행
					else if(CheckCraftMaterial(tmpList[i].first, true) == false)
					{
						bCreatable = CheckMaterial(tmpList[i].first);
						if(!bCreatable)
						{
							break;
						}
					}
				}
				// 합성 불가인 템이면 false
				else if(IsCraftable(tmpList[i].first) == false)
				{
					bCreatable = false;
					break;
				}               
			}
			// 원재료가 있다면
			else if(SoulEquipItemDic.ContainsKey(tmpList[i].first))
			{
				bCreatable = true;
				
				// 제작에서 사용하지 않은 원재료칸이라면
				if(m_usedEquipItemList.ContainsKey(new CALRERO.IntInt(_nItemID, tmpList[i].first))==false)
				{
					// With 5 owned and 2 reserved a need of 2 passes and the reservation becomes
					// 4; with 2 owned and 2 reserved it fails.
					if(m_itemCntDic.ContainsKey(tmpList[i].first))
					{
						if(SoulEquipItemDic[tmpList[i].first].nItemCnt <= m_itemCntDic[tmpList[i].first])
						{
							bCreatable = false;
							break;
						}
						else
						{
							m_itemCntDic[tmpList[i].first] += tmpList[i].second; 
						}
					}
					else
					{
						m_itemCntDic.Add(tmpList[i].first, tmpList[i].second);
					}
					m_usedEquipItemList.Add(new CALRERO.IntInt(_nItemID, tmpList[i].first), tmpList[i].second); 
				}
				// 제작에서 사용한 원재료칸이면
				else if(m_usedEquipItemList.ContainsKey(new CALRERO.IntInt(_nItemID, tmpList[i].first)))
				{
					if(m_itemCntDic.ContainsKey(tmpList[i].first))
					{
						if(SoulEquipItemDic[tmpList[i].first].nItemCnt <= m_itemCntDic[tmpList[i].first])
						{
							bCreatable = false;
							break;
						}
						else
						{
							m_itemCntDic[tmpList[i].first] += tmpList[i].second; 
						}
					}
					else
					{
						m_itemCntDic.Add(tmpList[i].first, tmpList[i].second);
					}
					
					m_usedEquipItemList[new CALRERO.IntInt(_nItemID, tmpList[i].first)] += tmpList[i].second;
				}                
			}
		}
		// 합성 비용 추가
		m_nGradeUpPrice += int.Parse(Data.GetInstance().SOUL_CRAFT_Dic[_nItemID][13]);
		return bCreatable;
	}

	/// <summary>
	/// Checks the recipe of the item's craft group, column 5 of SOUL_EQUIP, as four material and
	/// count pairs. Each positive material must be owned in at least the required count. With
	/// bGradeUp it also reserves the material under (equipment, material), failing when an existing
	/// reservation for that pair already reaches the owned count, and adds the craft cost in column
	/// 13 on success.
	/// </summary>
	public bool CheckCraftMaterial(int nEquipID, bool bGradeUp = false)
	{
		if(!Data.GetInstance().SOUL_EQUIP_Dic.ContainsKey(nEquipID) || !IsCraftable(nEquipID))
		{
			return false;
		}
		
		int nCraftGroupID = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[nEquipID][5]);
		List<string> tmpList = Data.GetInstance().SOUL_CRAFT_Dic[nCraftGroupID];
		List<CALRERO.IntInt> craftList = new List<CALRERO.IntInt>();
		
		craftList.Add(new CALRERO.IntInt(int.Parse(tmpList[1]), int.Parse(tmpList[3])));
		craftList.Add(new CALRERO.IntInt(int.Parse(tmpList[4]), int.Parse(tmpList[6])));
		craftList.Add(new CALRERO.IntInt(int.Parse(tmpList[7]), int.Parse(tmpList[9])));
		craftList.Add(new CALRERO.IntInt(int.Parse(tmpList[10]), int.Parse(tmpList[12])));
		
		for(int i=0; i<craftList.Count; i++)
		{
			if(craftList[i].first > 0)
			{
				if(SoulEquipItemDic.ContainsKey(craftList[i].first))
				{
					if(SoulEquipItemDic[craftList[i].first].nItemCnt < craftList[i].second)
					{
						return false;
					}
					// 가지고 있는 Item -> 튜닝 용도
					if(SoulEquipItemDic[craftList[i].first].nItemCnt >= craftList[i].second && bGradeUp == true)
					{
						if(m_usedEquipItemList.ContainsKey(new CALRERO.IntInt(nEquipID, craftList[i].first)) == false)
						{
							if(m_itemCntDic.ContainsKey(craftList[i].first))
							{
								if(SoulEquipItemDic[craftList[i].first].nItemCnt <= m_itemCntDic[craftList[i].first])
								{
									return false;
								}
								else
								{
									m_itemCntDic[craftList[i].first] += craftList[i].second; 
								}
							}
							else
							{
								m_itemCntDic.Add(craftList[i].first, craftList[i].second);
							}
							m_usedEquipItemList.Add(new CALRERO.IntInt(nEquipID, craftList[i].first), craftList[i].second); 
						}
						else if(m_usedEquipItemList.ContainsKey(new CALRERO.IntInt(nEquipID, craftList[i].first)))
						{
							CALRERO.IntInt targeingItem = new CALRERO.IntInt(nEquipID, craftList[i].first);

							if(SoulEquipItemDic[craftList[i].first].nItemCnt <= m_usedEquipItemList[targeingItem])
							{
								return false;
							}
						}
					}
				}
				else if(SoulEquipItemDic.ContainsKey(craftList[i].first) == false)
				{
					return false;
				}
			}
		}
		if(bGradeUp)
		{
			m_nGradeUpPrice += CALRERO.SafeConvert.ToInt32(tmpList[13]);
		}
		return true;
	}

	/// <summary>
	/// True if any of the six positions not yet filled has an owned item whose required level,
	/// column 4 of SOUL_EQUIP, is within the soul level. Equipped IDs are mapped to positions
	/// first; a repeated ID goes to the next position holding it, so equipped A, A against
	/// positions A, B, A fills positions 0 and 2.
	/// </summary>
	public bool CheckSoulEquipItem(int nSoulID, int nSoulLevel, List<int> equipIDList)
	{
		Dictionary<int, int> resultList = new Dictionary<int, int>();	// 바뀐 아이템만
		List<int> preEquipList = GetSoulEquipIDs(nSoulID);
		List<int> changedEquipList = GetSoulEquipIDs(nSoulID);			// 변한아이템이 -> 제작 원료가 되었다면 위의 연산의 결과에도 영향을 많이 미침 but 원데이터를 위해 preEquipList을 남김
		
		for(int i=0; i<equipIDList.Count; i++)
		{
			if(preEquipList.Contains(equipIDList[i]))
			{
				int nIndex = preEquipList.IndexOf(equipIDList[i]);
				if(resultList.ContainsKey(nIndex))		// 혹시 방어 처리
				{
					changedEquipList[nIndex] = 0;		// 이전 꺼 날림
					nIndex = changedEquipList.IndexOf(equipIDList[i]);
					changedEquipList[nIndex] = 0;		// 이번 꺼 날림
				}
				resultList.Add(nIndex, equipIDList[i]);		// Key 값이 Pass 역할을 한다.
			}
		}					// 변경된 아이템 리스트 추출
		for(int i=0; i<6; i++)
		{
			if(resultList.ContainsKey(i) == false)
			{
				bool bThere = SoulEquipItemDic.ContainsKey(preEquipList[i]);
				if(bThere)
				{					
					int nLevel = int.Parse (Data.GetInstance().SOUL_EQUIP_Dic[preEquipList[i]][4]);
					if(nLevel <= nSoulLevel)
					{
						return true;
					}	
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// Returns columns 6 to 12 that hold positive values, keyed by casting the column number to
	/// CALRERO.SOUL_EQUIP, so that enum's values must equal these column numbers.
	/// </summary>
	public Dictionary<CALRERO.SOUL_EQUIP, float> GetSoulEquipParam(int nSoulEquipID)
	{
		Dictionary<CALRERO.SOUL_EQUIP, float> resultDic = new Dictionary<CALRERO.SOUL_EQUIP, float>();
		List<string> tmpList = Data.GetInstance().SOUL_EQUIP_Dic[nSoulEquipID];
		int nBegin = 6;
		for(int i=nBegin; i<13; i++)
		{
			if(float.Parse(tmpList[i], CultureInfo.InvariantCulture) > 0)
			{
				resultDic.Add((CALRERO.SOUL_EQUIP)i, float.Parse(tmpList[i], CultureInfo.InvariantCulture));
			}
		}
		return resultDic;
	}
	
	/// <summary>
	/// Lists four (material ID, count) pairs from columns 1 and 3, 4 and 6, 7 and 9, 10 and 12. An
	/// empty slot after the first, ID 0, gets a unique negative ID, -1 then -2 then -3, so
	/// CheckMaterial skips it and keys stay distinct; a negative table ID adds no pair. Columns 4
	/// and 10 empty with 7 set give the first pair, (-1, count), (column 7, count), (-2, count).
	/// </summary>
	public List<CALRERO.IntInt> GetEquipMaterialIDs(int nCraftID)
	{
		List<CALRERO.IntInt> resultList = new List<CALRERO.IntInt>();
		List<string> tmpList = Data.GetInstance().SOUL_CRAFT_Dic[nCraftID];
		int nMustUse = 0;

		resultList.Add(new CALRERO.IntInt(int.Parse(tmpList[1]), int.Parse(tmpList[3])));
		if(int.Parse(tmpList[4]) == 0)
		{
			nMustUse--;
			resultList.Add(new CALRERO.IntInt(nMustUse, int.Parse(tmpList[6])));
		}
		else if(int.Parse(tmpList[4]) > 0)
		{
			resultList.Add(new CALRERO.IntInt(int.Parse(tmpList[4]), int.Parse(tmpList[6])));
		}
		if(int.Parse(tmpList[7]) == 0)
		{
			nMustUse--;
			resultList.Add(new CALRERO.IntInt(nMustUse, int.Parse(tmpList[9])));
		}
		else if(int.Parse(tmpList[7]) > 0)
		{
			resultList.Add(new CALRERO.IntInt(int.Parse(tmpList[7]), int.Parse(tmpList[9])));
		}
		if(int.Parse(tmpList[10]) == 0)
		{
			nMustUse--;
			resultList.Add(new CALRERO.IntInt(nMustUse, int.Parse(tmpList[12])));
		}
		else if(int.Parse(tmpList[10]) > 0)
		{
			resultList.Add(new CALRERO.IntInt(int.Parse(tmpList[10]), int.Parse(tmpList[12])));
		}
		return resultList;
	}
	
	/// <summary>
	/// Craftable when the item has a SOUL_EQUIP row and its craft group, column 5, is positive.
	/// </summary>
	public bool IsCraftable(int nEquipID)
	{
		if(!Data.GetInstance().SOUL_EQUIP_Dic.ContainsKey(nEquipID))
		{
			return false;
		}
		
		int nCraftGroupID = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[nEquipID][5]);
		if(nCraftGroupID == 0)
		{
			return false;
		}
		else if(nCraftGroupID > 0)
		{
			return true;
		}
		return false;
	}
	
	// 스킬아이디로부터 버프 정보를 읽어와
	// 영혼 버프 능력치를 반환
	public List<string> GetBuffDataBy(int skillID)
	{
		// Buff ID from column 41 of the skill row; null when it is not positive.
		List<string> 	tmpSkillDataList	= Data.GetInstance().SKILL_Dic[skillID];
		int 			nBuffID				= int.Parse(tmpSkillDataList[41]);
		
		if(nBuffID > 0)
		{
			return Data.GetInstance().BUFF_Dic[nBuffID];
		}
		return null;
	}

	/// <summary>
	/// Deletes PlayerPrefs keys that lack the account and server group suffix used elsewhere in
	/// this class: the two selected-deck keys and the skill, equip and sub deck keys for decks 1 to
	/// 5 of classes 1 and 2.
	/// </summary>
	public void ResetRegistry()
	{
		// 과거 데이터 삭제
		if(PlayerPrefs.HasKey("SkillSelectedDeck"))
		{
			PlayerPrefs.DeleteKey("SkillSelectedDeck");
		}
		if(PlayerPrefs.HasKey("SubSelectedDeck"))
		{
			PlayerPrefs.DeleteKey("SubSelectedDeck");
		}

		// 기존 3단계 alpha 버전의 키이다.
		for(int i=0; i<5; i++)
		{
			for(int j=0; j<2; j++)
			{
				StringBuilder deckNameBuilder = new StringBuilder();
				deckNameBuilder.Append("SkillSoulDeck").Append(i + 1).Append("_PC").Append(j + 1);
				if(PlayerPrefs.HasKey(deckNameBuilder.ToString()))
				{
					PlayerPrefs.DeleteKey(deckNameBuilder.ToString());
				}
			}
		}

		for(int i=0; i<5; i++)
		{
			for(int j=0; j<2; j++)
			{
				StringBuilder deckEquipNameBuilder = new StringBuilder();
				deckEquipNameBuilder.Append("SoulEquipDeck").Append(i + 1).Append("_PC").Append(j + 1);
				if(PlayerPrefs.HasKey(deckEquipNameBuilder.ToString()))
				{
					PlayerPrefs.DeleteKey(deckEquipNameBuilder.ToString());
				}
			}
		}

		for(int i=0; i<5; i++)
		{
			for(int j=0; j<2; j++)
			{
				StringBuilder deckNameBuilder = new StringBuilder();
				deckNameBuilder.Append("SubSoulDeck").Append(i + 1).Append("_PC").Append(j + 1);
				if(PlayerPrefs.HasKey(deckNameBuilder.ToString()))
				{
					PlayerPrefs.DeleteKey(deckNameBuilder.ToString());
				}
			}
		}
	}

	#region private Functions
	/// <summary>
	/// Throws ArgumentOutOfRangeException for an index outside the account's character list.
	/// </summary>
	private stCharacterInfo GetSelectedCharInfo(int nCharIndex)
	{
		return GAME.GetInstance().accountInfo.stCharInfo[nCharIndex];
	}
	#endregion
	#region Soul Sort Algoritm

	#region Skill
	/// <summary>
	/// Ascending by equip slot, so slot 0 sorts before slots 1 to 4.
	/// </summary>
	private int SoulSort_EquipFlag(Soul s1, Soul s2)
	{
		if(s1.nEquipSlot < s2.nEquipSlot)
		{
			return -1;
		}
		else if(s1.nEquipSlot > s2.nEquipSlot)
		{
			return 1;
		}
		return 0;
	}

	private int SoulSort_ID(Soul s1, Soul s2)
	{
		if(s1.nSoulID < s2.nSoulID)
		{
			return -1;
		}
		else if(s1.nSoulID > s2.nSoulID)
		{
			return 1;
		}
		return 0;
	}

	/// <summary>
	/// Most pieces first, ties by ascending soul ID.
	/// </summary>
	public int SoulSort_SoulParts(Soul s1, Soul s2)
	{
		if(s1.nSoulParts < s2.nSoulParts)
		{
			return 1;
		}
		else if(s1.nSoulParts > s2.nSoulParts)
		{
			return -1;
		}
		else if(s1.nSoulParts == s2.nSoulParts)
		{
			if(s1.nSoulID < s2.nSoulID)
			{
				return -1;
			}
			else if(s1.nSoulID > s2.nSoulID)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// Each key is compared descending; only the final soul ID tie-break is ascending, which also
	/// holds for the other skill comparers.
	/// </summary>
	public int SoulSort_Skill1(Soul s1, Soul s2)		// 조각개수 > 성급 > 등급 > 레벨 > SoulID 순서 
	{
		if(s1.nSoulParts < s2.nSoulParts)
		{
			return 1;
		}
		else if(s1.nSoulParts > s2.nSoulParts)
		{
			return -1;
		}
		else if(s1.nSoulParts == s2.nSoulParts)
		{
			if(s1.nStarLevel < s2.nStarLevel)
			{
				return 1;
			}
			else if(s1.nStarLevel > s2.nStarLevel)
			{
				return -1;
			}
			else if(s1.nStarLevel == s2.nStarLevel)
			{
				if(s1.nGrade < s2.nGrade)
				{
					return 1;
				}
				else if(s1.nGrade > s2.nGrade)
				{
					return -1;
				}
				else if(s1.nGrade == s2.nGrade)
				{
					if(s1.nLevel < s2.nLevel)
					{
						return 1;
					}
					else if(s1.nLevel > s2.nLevel)
					{
						return -1;
					}
					else if(s1.nLevel == s2.nLevel)
					{
						if(s1.nSoulID < s2.nSoulID)
						{
							return -1;
						}
						else if(s1.nSoulID > s2.nSoulID)
						{
							return 1;
						}
					}
				}
			}
		}
		return 0;
	}
	
	public int SoulSort_Skill2(Soul s1, Soul s2)		// 레벨 > 성급 > 등급 > 조각 개수 > SoulID 순서 
	{
		if(s1.nLevel < s2.nLevel)
		{
			return 1;
		}
		else if(s1.nLevel > s2.nLevel)
		{
			return -1;
		}
		else if(s1.nLevel == s2.nLevel)
		{
			if(s1.nStarLevel < s2.nStarLevel)
			{
				return 1;
			}
			else if(s1.nStarLevel > s2.nStarLevel)
			{
				return -1;
			}
			else if(s1.nStarLevel == s2.nStarLevel)
			{
				if(s1.nGrade < s2.nGrade)
				{
					return 1;
				}
				else if(s1.nGrade > s2.nGrade)
				{
					return -1;
				}
				else if(s1.nGrade == s2.nGrade)
				{
					if(s1.nSoulParts < s2.nSoulParts)
					{
						return 1;
					}
					else if(s1.nSoulParts > s2.nSoulParts)
					{
						return -1;
					}
					else if(s1.nSoulParts == s2.nSoulParts)
					{
						if(s1.nSoulID < s2.nSoulID)
						{
							return -1;
						}
						else if(s1.nSoulID > s2.nSoulID)
						{
							return 1;
						}
					}
				}
			}
		}
		return 0;
	}
	
	public int SoulSort_Skill3(Soul s1, Soul s2)		// 성급 > 등급 > 레벨 > 조각 개수 > SoulID 순서 
	{
		if(s1.nStarLevel < s2.nStarLevel)
		{
			return 1;
		}
		else if(s1.nStarLevel > s2.nStarLevel)
		{
			return -1;
		}
		else if(s1.nStarLevel == s2.nStarLevel)
		{
			if(s1.nGrade < s2.nGrade)
			{
				return 1;
			}
			else if(s1.nGrade > s2.nGrade)
			{
				return -1;
			}
			else if(s1.nGrade == s2.nGrade)
			{
				if(s1.nLevel < s2.nLevel)
				{
					return 1;
				}
				else if(s1.nLevel > s2.nLevel)
				{
					return -1;
				}
				else if(s1.nLevel == s2.nLevel)
				{
					if(s1.nSoulParts < s2.nSoulParts)
					{
						return 1;
					}
					else if(s1.nSoulParts > s2.nSoulParts)
					{
						return -1;
					}
					else if(s1.nSoulParts == s2.nSoulParts)
					{
						if(s1.nSoulID < s2.nSoulID)
						{
							return -1;
						}
						else if(s1.nSoulID > s2.nSoulID)
						{
							return 1;
						}
					}
				}
			}
		}
		return 0;
	}
	
	public int SoulSort_Skill4(Soul s1, Soul s2)		// 등급 > 성급 > 레벨 > 조각 개수 > SoulID 순서 
	{
		if(s1.nGrade < s2.nGrade)
		{
			return 1;
		}
		else if(s1.nGrade > s2.nGrade)
		{
			return -1;
		}
		else if(s1.nGrade == s2.nGrade)
		{
			if(s1.nStarLevel < s2.nStarLevel)
			{
				return 1;
			}
			else if(s1.nStarLevel > s2.nStarLevel)
			{
				return -1;
			}
			else if(s1.nStarLevel == s2.nStarLevel)
			{
				if(s1.nLevel < s2.nLevel)
				{
					return 1;
				}
				else if(s1.nLevel > s2.nLevel)
				{
					return -1;
				}
				else if(s1.nLevel == s2.nLevel)
				{
					if(s1.nSoulParts < s2.nSoulParts)
					{
						return 1;
					}
					else if(s1.nSoulParts > s2.nSoulParts)
					{
						return -1;
					}
					else if(s1.nSoulParts == s2.nSoulParts)
					{
						if(s1.nSoulID < s2.nSoulID)
						{
							return -1;
						}
						else if(s1.nSoulID > s2.nSoulID)
						{
							return 1;
						}
					}
				}
			}
		}
		return 0;
	}
	#endregion

	#region Sub
	public int SoulSort_Sub1(Soul s1, Soul s2)		// 레벨 > 등급 순서
	{
		if(s1.nLevel < s2.nLevel)
		{
			return 1;
		}
		else if(s1.nLevel > s2.nLevel)
		{
			return -1;
		}
		else if(s1.nLevel == s2.nLevel)
		{
			if(s1.nGrade < s2.nGrade)
			{
				return 1;
			}
			else if(s1.nGrade > s2.nGrade)
			{
				return -1;
			}
			else if(s1.nGrade == s2.nGrade)
			{
				if(s1.nSoulID < s2.nSoulID)
				{
					return -1;
				}
				else if(s1.nSoulID > s2.nSoulID)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Same keys as SoulSort_Sub1 but ascending throughout.
	/// </summary>
	public int SoulSort_Sub2(Soul s1, Soul s2)		// 레벨 > 등급 순서
	{
		if(s1.nLevel < s2.nLevel)
		{
			return -1;
		}
		else if(s1.nLevel > s2.nLevel)
		{
			return 1;
		}
		else if(s1.nLevel == s2.nLevel)
		{
			if(s1.nGrade < s2.nGrade)
			{
				return -1;
			}
			else if(s1.nGrade > s2.nGrade)
			{
				return 1;
			}
			else if(s1.nGrade == s2.nGrade)
			{
				if(s1.nSoulID < s2.nSoulID)
				{
					return -1;
				}
				else if(s1.nSoulID > s2.nSoulID)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	public int SoulSort_Sub3(Soul s1, Soul s2)		// 등급 > 레벨 순서
	{
		if(s1.nGrade < s2.nGrade)
		{
			return 1;
		}
		else if(s1.nGrade > s2.nGrade)
		{
			return -1;
		}
		else if(s1.nGrade == s2.nGrade)
		{
			if(s1.nLevel < s2.nLevel)
			{
				return 1;
			}
			else if(s1.nLevel > s2.nLevel)
			{
				return -1;
			}
			else if(s1.nLevel == s2.nLevel)
			{
				if(s1.nSoulID < s2.nSoulID)
				{
					return -1;
				}
				else if(s1.nSoulID > s2.nSoulID)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Same keys as SoulSort_Sub3 but ascending throughout.
	/// </summary>
	public int SoulSort_Sub4(Soul s1, Soul s2)		// 등급 > 레벨 순서
	{
		if(s1.nGrade < s2.nGrade)
		{
			return -1;
		}
		else if(s1.nGrade > s2.nGrade)
		{
			return 1;
		}
		else if(s1.nGrade == s2.nGrade)
		{
			if(s1.nLevel < s2.nLevel)
			{
				return -1;
			}
			else if(s1.nLevel > s2.nLevel)
			{
				return 1;
			}
			else if(s1.nLevel == s2.nLevel)
			{
				if(s1.nSoulID < s2.nSoulID)
				{
					return -1;
				}
				else if(s1.nSoulID > s2.nSoulID)
				{
					return 1;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Ascending by column 6 of the SOUL_PASSIVE row, then grade and level descending, then soul ID
	/// ascending.
	/// </summary>
	public int SoulSort_Sub5(Soul s1, Soul s2)		// 버프명순서
	{
		int nID1 = CALRERO.SafeConvert.ToInt32(Data.GetInstance().SOUL_PASSIVE_Dic[s1.nSoulID][6]);
		int nID2 = CALRERO.SafeConvert.ToInt32(Data.GetInstance().SOUL_PASSIVE_Dic[s2.nSoulID][6]);

		if(nID1 < nID2)
		{
			return -1;
		}
		else if(nID1 > nID2)
		{
			return 1;
		}
		else if(nID1 == nID2)
		{
			if(s1.nGrade < s2.nGrade)
			{
				return 1;
			}
			else if(s1.nGrade > s2.nGrade)
			{
				return -1;
			}
			else if(s1.nGrade == s2.nGrade)
			{
				if(s1.nLevel < s2.nLevel)
				{
					return 1;
				}
				else if(s1.nLevel > s2.nLevel)
				{
					return -1;
				}
				else if(s1.nLevel == s2.nLevel)
				{
					if(s1.nSoulID < s2.nSoulID)
					{
						return -1;
					}
					else if(s1.nSoulID > s2.nSoulID)
					{
						return 1;
					}
				}
			}
		}
		return 0;
	}
	#endregion
	#endregion
	

	#region New Warpoint inZone
	/// <summary>
	/// Reads the class's war point, lets CharStatManager recompute it and shows a fresh popup with
	/// both values and the up and down lines from GetStatString, destroying any existing popup
	/// first. The recorded deltas are then cleared, so each popup shows only changes since the
	/// previous call. nClassType is 1-based here.
	/// </summary>
	public void SetWarPoint(int nClassType)
	{
		int before = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[nClassType-1];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(false);
		int after = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[nClassType-1];
		
		if(m_warPointShow == null)
		{
			GameObject go = ResManager.Instance.Load("UI/UI_WarpointShow") as GameObject;
			go.transform.parent = AnimateUI.GetInstance().transform;
			go.transform.localPosition = new Vector3(0.0f, 133f, 0.0f);
			go.transform.localScale = Vector3.one;
			Dictionary<int, List<string>> tmpDic = GetStatString();
			go.GetComponent<WarpointShow>().InitData(before, after, tmpDic[0], tmpDic[1]);
			m_warPointShow = go.GetComponent<WarpointShow>();
		}
		else if(m_warPointShow != null)
		{
			GameObject.DestroyImmediate(m_warPointShow.gameObject);
			GameObject go = ResManager.Instance.Load("UI/UI_WarpointShow") as GameObject;
			go.transform.parent = AnimateUI.GetInstance().transform;
			go.transform.localPosition = new Vector3(0.0f, 133f, 0.0f);
			go.transform.localScale = Vector3.one;
			Dictionary<int, List<string>> tmpDic = GetStatString();
			go.GetComponent<WarpointShow>().InitData(before, after, tmpDic[0], tmpDic[1]);
			m_warPointShow = go.GetComponent<WarpointShow>();
		}
		InitChangeStat();
	}
	
	public void InitChangeStat()
	{
		for(int i=0; i<m_nChangeStat.Length; i++)		// 0 ~ 8
		{
			m_nChangeStat[i] = 0;
		}
		for(int i=0; i<m_fChangeStat.Length; i++)		// 0 ~ 1
		{
			m_fChangeStat[i] = 0;
		}
	}
	
	/// <summary>
	/// Adds or subtracts the arrays into the recorded deltas element by element; the arrays need at
	/// least nine and two entries.
	/// </summary>
	private void ChangeStat(int[] addList, float[] fAddList, bool bSum)
	{
		for(int i=0; i<m_nChangeStat.Length; i++)
		{
			if(bSum == true)
			{
				m_nChangeStat[i] += addList[i];
			}
			else if(bSum == false)
			{
				m_nChangeStat[i] -= addList[i];
			}
		}
		for(int i=0; i<m_fChangeStat.Length; i++)
		{
			if(bSum == true)
			{
				m_fChangeStat[i] += fAddList[i];
			}
			else if(bSum == false)
			{
				m_fChangeStat[i] -= fAddList[i];
			}
		}
	}
	
	/// <summary>
	/// Turns recorded deltas into popup lines for int slots 0, 1 and 8 and float slot 0 only;
	/// positive values go to list 0, negative to list 1, and zero makes no line. The float uses
	/// format 0.###, so 0.25 shows as 0.25 while 0.0004 rounds to 0 and is dropped.
	/// </summary>
	private Dictionary<int, List<string>> GetStatString()
	{
		Dictionary<int, List<string>> resultList = new Dictionary<int, List<string>>();
		List<string> strUpList = new List<string>();
		List<string> strDownList = new List<string>();
		
		StringBuilder tmpStr = new StringBuilder();
		tmpStr.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_009")).Append(" ").Append(m_nChangeStat[0]);
		if(m_nChangeStat[0] > 0)
		{
			strUpList.Add(tmpStr.ToString());
		}
		else if(m_nChangeStat[0] < 0)
		{
			strDownList.Add(tmpStr.ToString());
		}
		tmpStr.Remove(0, tmpStr.Length);
		
		tmpStr.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_003")).Append(" ").Append(m_nChangeStat[1]);
		if(m_nChangeStat[1] > 0)
		{
			strUpList.Add(tmpStr.ToString());
		}
		else if(m_nChangeStat[1] < 0)
		{
			strDownList.Add(tmpStr.ToString());
		}
		tmpStr.Remove(0, tmpStr.Length);
		
		string fResultStr = string.Format("{0:0.###}", m_fChangeStat[0]);
		if(!fResultStr.Equals("0"))
		{
			tmpStr.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_011")).Append(" ").Append(fResultStr);
			if(m_fChangeStat[0] > 0)
			{
				strUpList.Add(tmpStr.ToString());
			}
			else if(m_fChangeStat[0] < 0)
			{
				strDownList.Add(tmpStr.ToString());
			}
		}
		tmpStr.Remove(0, tmpStr.Length);
		
		tmpStr.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_010")).Append(" ").Append(m_nChangeStat[8]);
		if(m_nChangeStat[8] > 0)
		{
			strUpList.Add(tmpStr.ToString());
		}
		else if(m_nChangeStat[8] < 0)
		{
			strDownList.Add(tmpStr.ToString());
		}
		
		resultList.Add (0, strUpList);
		resultList.Add (1, strDownList);
		return resultList;
	}
	
	/// <summary>
	/// Applies one stat array to CharStatManager for a 0-based class index, slot by slot, and
	/// records it while m_bChangeWP is set. SubStat mirrors this with subtraction.
	/// </summary>
	public void AddStat(int nClassType, int[] nAddList, float[] fAddList)
	{
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].AP_SKILL_BUFF_VALUE += nAddList[0];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].HP_SKILL_VALUE += nAddList[1];
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].HP_SKILL_PER += nAddList[2];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_VALUE += nAddList[3];
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_PER += nAddList[4];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_SKILL_BUFF_VALUE += nAddList[5];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].MP_SKILL_VALUE += nAddList[6];
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].MP_SKILL_PER += nAddList[7];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].DEFENCE_POINT_SKILL_VALUE += nAddList[8];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_SKILL_BUFF_PER += fAddList[0];
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].AP_SKILL_BUFF_PER += fAddList[1];
		if(m_bChangeWP)
		{
			ChangeStat(nAddList, fAddList, true);
		}
	}
	
	/// <summary>
	/// Same slot mapping as AddStat, applied to the expedition enemy stats and never recorded.
	/// </summary>
	public void AddExpeditionEnemyStat(int nClassType, int[] nAddList, float[] fAddList)
	{
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].AP_SKILL_BUFF_VALUE += nAddList[0];
		
		ExpeditionMgr.GetInstance().EnemyDpStat[nClassType].HP_SKILL_VALUE += nAddList[1];
		ExpeditionMgr.GetInstance().EnemyDpStat[nClassType].HP_SKILL_PER += nAddList[2];
		
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_VALUE += nAddList[3];
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_PER += nAddList[4];
		
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].CRITICAL_SKILL_BUFF_VALUE += nAddList[5];
		
		ExpeditionMgr.GetInstance().EnemyDpStat[nClassType].MP_SKILL_VALUE += nAddList[6];
		ExpeditionMgr.GetInstance().EnemyDpStat[nClassType].MP_SKILL_PER += nAddList[7];
		
		ExpeditionMgr.GetInstance().EnemyDpStat[nClassType].DEFENCE_POINT_SKILL_VALUE += nAddList[8];
		
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].CRITICAL_SKILL_BUFF_PER += fAddList[0];
		ExpeditionMgr.GetInstance().EnemyApStat[nClassType].AP_SKILL_BUFF_PER += fAddList[1];
	}
	
	/// <summary>
	/// Same slot mapping as AddStat, applied to the alliance stats at the given index.
	/// </summary>
	public void AddRubyStat(int nClassType, int[] nAddList, float[] fAddList)
	{
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].AP_SKILL_BUFF_VALUE += nAddList[0];
		
		ExpeditionMgr.GetInstance().AllianceDpStat[nClassType].HP_SKILL_VALUE += nAddList[1];
		ExpeditionMgr.GetInstance().AllianceDpStat[nClassType].HP_SKILL_PER += nAddList[2];
		
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_VALUE += nAddList[3];
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_PER += nAddList[4];
		
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].CRITICAL_SKILL_BUFF_VALUE += nAddList[5];
		
		ExpeditionMgr.GetInstance().AllianceDpStat[nClassType].MP_SKILL_VALUE += nAddList[6];
		ExpeditionMgr.GetInstance().AllianceDpStat[nClassType].MP_SKILL_PER += nAddList[7];
		
		ExpeditionMgr.GetInstance().AllianceDpStat[nClassType].DEFENCE_POINT_SKILL_VALUE += nAddList[8];
		
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].CRITICAL_SKILL_BUFF_PER += fAddList[0];
		ExpeditionMgr.GetInstance().AllianceApStat[nClassType].AP_SKILL_BUFF_PER += fAddList[1];
	}

	/// <summary>
	/// Same slot mapping as AddStat, applied to the single friend stat pair.
	/// </summary>
	public void AddFriendStat(int[] nAddList, float[] fAddList)
	{
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.AP_SKILL_BUFF_VALUE += nAddList[0];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.HP_SKILL_VALUE += nAddList[1];
		GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.HP_SKILL_PER += nAddList[2];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.CRITICAL_RATING_SKILL_BUFF_VALUE += nAddList[3];
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.CRITICAL_RATING_SKILL_BUFF_PER += nAddList[4];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.CRITICAL_SKILL_BUFF_VALUE += nAddList[5];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.MP_SKILL_VALUE += nAddList[6];
		GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.MP_SKILL_PER += nAddList[7];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.DEFENCE_POINT_SKILL_VALUE += nAddList[8];
		
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.CRITICAL_SKILL_BUFF_PER += fAddList[0];
		GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.AP_SKILL_BUFF_PER += fAddList[1];
	}
	
	public void SubStat(int nClassType, int[] nAddList, float[] fAddList)
	{
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].AP_SKILL_BUFF_VALUE -= nAddList[0];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].HP_SKILL_VALUE -= nAddList[1];
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].HP_SKILL_PER -= nAddList[2];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_VALUE -= nAddList[3];
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_RATING_SKILL_BUFF_PER -= nAddList[4];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_SKILL_BUFF_VALUE -= nAddList[5];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].MP_SKILL_VALUE -= nAddList[6];
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].MP_SKILL_PER -= nAddList[7];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType].DEFENCE_POINT_SKILL_VALUE -= nAddList[8];
		
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].CRITICAL_SKILL_BUFF_PER -= fAddList[0];
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType].AP_SKILL_BUFF_PER -= fAddList[1];
		if(m_bChangeWP)
		{
			ChangeStat(nAddList, fAddList, false);
		}
	}
	
	/// <summary>
	/// Adds a soul's whole contribution for a 1-based class: its primary skill stats, two buff
	/// values from its evolution row, and each equipped item. The flags pick the target in order
	/// friend, expedition enemy, alliance entry 0, alliance entry by class, else the own character.
	/// Buff values are recorded only while m_bChangeWP is set and the soul belongs to the character
	/// at nCharacterIndex. The closing backup also runs for the ruby target and touches the own
	/// character's stats.
	/// </summary>
	public void SetAddStat(int nClassType, int nCharacterIndex, Soul soul, bool bFriend = false, bool bExpedition = false, bool bAlliance = false, bool bRuby = false)
	{
		// Primary Add Stat
		int nPrimaryIndex = GetPrimarySkillIndex(nClassType);
		int nPrimaryID		= int.Parse(Data.GetInstance ().SOUL_Dic [soul.nSoulID] [nPrimaryIndex]);
		
		if (nPrimaryID > 0) {
			int [] primaryAddStatList = new int[9];
			float [] primaryFAddStatList = new float[2];
			SetSoulSkillAddStatList (nPrimaryID, ref primaryAddStatList, ref primaryFAddStatList);
			
			if (bFriend) {
				AddFriendStat (primaryAddStatList, primaryFAddStatList);
			} else if (bExpedition) {
				AddExpeditionEnemyStat (nClassType - 1, primaryAddStatList, primaryFAddStatList);
			} else if (bAlliance) {
				AddRubyStat( 0, primaryAddStatList, primaryFAddStatList);
			} else if (bRuby) {
				AddRubyStat(nClassType - 1, primaryAddStatList, primaryFAddStatList);
			} else {
				AddStat (nClassType - 1, primaryAddStatList, primaryFAddStatList);
			}
		}
		
		// Soul Buff
		int[] buffStatList = GetSoulBuffEffectValue(soul.nSoulID, soul.nStarLevel, nClassType);
		
		if(bFriend)
		{
			GAME.GetInstance().GetComponent<CharStatManager>().FriendApStat.AP_SKILL_BUFF_VALUE += buffStatList[0];
			GAME.GetInstance().GetComponent<CharStatManager>().FriendDpStat.HP_SKILL_VALUE += buffStatList[1];
		}
		else if (bExpedition) {
			ExpeditionMgr.GetInstance ().EnemyApStat [nClassType - 1].AP_SKILL_BUFF_VALUE += buffStatList [0];
			ExpeditionMgr.GetInstance ().EnemyDpStat [nClassType - 1].HP_SKILL_VALUE += buffStatList [1];
		} else if (bAlliance) {
			ExpeditionMgr.GetInstance ().AllianceApStat [0].AP_SKILL_BUFF_VALUE += buffStatList [0];
			ExpeditionMgr.GetInstance ().AllianceDpStat [0].HP_SKILL_VALUE += buffStatList [1];
		} else if (bRuby) {
			ExpeditionMgr.GetInstance ().AllianceApStat [nClassType - 1].AP_SKILL_BUFF_VALUE += buffStatList [0];
			ExpeditionMgr.GetInstance ().AllianceDpStat [nClassType - 1].HP_SKILL_VALUE += buffStatList [1];
		} else
		{
			if(m_bChangeWP && GetSelectedCharInfo(nCharacterIndex).nCID == soul.nCID)
			{
				int[] nTmpList = new int[9];
				nTmpList[0] = buffStatList[0];
				nTmpList[1] = buffStatList[1];
				ChangeStat(nTmpList, new float[2], true);
			}
			GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType-1].AP_SKILL_BUFF_VALUE += buffStatList[0];
			GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType-1].HP_SKILL_VALUE += buffStatList[1];
		}

		// Equip Add Stat
		if(soul.nSoulEquipIDList.Count > 0)
		{
			for(int j=0; j<soul.nSoulEquipIDList.Count; j++)
			{
				int[] equipAddStatList = new int[9];
				float[] equipFAddStatList = new float[2];
				SetSoulEquipAddStatList(soul.nSoulEquipIDList[j], ref equipAddStatList, ref equipFAddStatList);
				if(bFriend)
				{
					AddFriendStat (equipAddStatList, equipFAddStatList);
				}
				else if(bExpedition)
				{
					AddExpeditionEnemyStat(nClassType-1, equipAddStatList, equipFAddStatList);
				} 
				else if (bAlliance) {
					AddRubyStat(0, equipAddStatList, equipFAddStatList);
				}
				else if (bRuby) {
					AddRubyStat(nClassType-1, equipAddStatList, equipFAddStatList);
				}
				else
				{
					AddStat(nClassType-1, equipAddStatList, equipFAddStatList);
				}
			}
		}
		
		// PreAttackPower
		if(!bFriend && !bExpedition && !bAlliance)
		{
			GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType-1].BackupSomeData();
			GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType-1].BackupSomeData();
		}
	}
	
	/// <summary>
	/// Reverses SetAddStat for the own character only, skipping equip IDs of 0 or less. Totals are
	/// restored only if the soul's ID, star level and equip list match what was added, so these
	/// must not change between the two calls.
	/// </summary>
	public void SetSubStat(int nClassType, int nChacterIndex, Soul soul)
	{
		// Primary Add Stat
		int nPrimaryIndex = GetPrimarySkillIndex(nClassType);
		int nPrimaryID		= int.Parse(Data.GetInstance().SOUL_Dic[soul.nSoulID][nPrimaryIndex]);
		
		if(nPrimaryID > 0)
		{
			int []primaryAddStatList = new int[9];
			float []primaryFAddStatList = new float[2];
			SetSoulSkillAddStatList(nPrimaryID, ref primaryAddStatList, ref primaryFAddStatList);
			SubStat(nClassType-1, primaryAddStatList, primaryFAddStatList);
		}
		
		// Soul Buff
		int[] buffStatList = GetSoulBuffEffectValue(soul.nSoulID, soul.nStarLevel, nClassType);
		
		if(m_bChangeWP && GetSelectedCharInfo(nChacterIndex).nCID == soul.nCID)
		{
			int[] nTmpList = new int[9];
			nTmpList[0] = buffStatList[0];
			nTmpList[1] = buffStatList[1];
			ChangeStat(nTmpList, new float[2], false);
		}
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType-1].AP_SKILL_BUFF_VALUE -= buffStatList[0];
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType-1].HP_SKILL_VALUE -= buffStatList[1];
		
		// Equip Add Stat
		if(soul.nSoulEquipIDList.Count > 0)
		{
			for(int j=0; j<soul.nSoulEquipIDList.Count; j++)
			{
				if(soul.nSoulEquipIDList[j]>0)	// 해제의 경우 -1의 값으로 리스트 제공
				{
					int[] equipAddStatList = new int[9];
					float[] equipFAddStatList = new float[2];
					SetSoulEquipAddStatList(soul.nSoulEquipIDList[j], ref equipAddStatList, ref equipFAddStatList);
					
					SubStat(nClassType-1, equipAddStatList, equipFAddStatList);
				}
			}
		}
		
		// PreAttackPower
		GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nClassType-1].BackupSomeData();
		GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nClassType-1].BackupSomeData();
	}
	
	/// <summary>
	/// Buff ID from the class column, 6, 7 or 8, of the evolution row; its effects in columns 12
	/// and 14 each give a value from column 5 of BUFF_EFFECT. A buff ID of 0 or less returns two
	/// zeros. SetAddStat puts the first value on attack and the second on HP.
	/// </summary>
	public int[] GetSoulBuffEffectValue(int nSoulID, int nStarLevel, int nClassType)
	{
		List<string> tmpList = GAME.GetInstance().SoulMgr.GetEvolutionDataWithSoulID(nSoulID, nStarLevel);
		int nBuffID = int.Parse(tmpList[GetSkillSoulBuffIndexByClass(nClassType)]);
		int[] nEffectGroupIDArray = new int[2];
		int[] nEffectArray = new int[2];
		
		if(nBuffID > 0)
		{
			List<string> buffData = Data.GetInstance().BUFF_Dic[nBuffID];
			
			nEffectGroupIDArray[0] = int.Parse(buffData[12]);
			nEffectGroupIDArray[1] = int.Parse(buffData[14]);
			
			nEffectArray[0] = int.Parse(Data.GetInstance().BUFF_EFFECT_Dic[nEffectGroupIDArray[0]][5]);
			nEffectArray[1] = int.Parse(Data.GetInstance().BUFF_EFFECT_Dic[nEffectGroupIDArray[1]][5]);
		}
		
		return nEffectArray;
	}
	
	/// <summary>
	/// Collects up to three effects from columns 12, 14 and 16 through GetStat, skipping IDs of 0
	/// or less.
	/// </summary>
	public void SetPassiveSoulAddStatList(int nBuffID, ref int[] nAddList, ref float[] fAddList)
	{
		List<string> buffData = Data.GetInstance().BUFF_Dic[nBuffID];
		int nBuffEffectID1 = int.Parse (buffData[12]);
		int nBuffEffectID2 = int.Parse (buffData[14]);
		int nBuffEffectID3 = int.Parse (buffData[16]);
		
		if(nBuffEffectID1>0)
		{
			GetStat (ref nAddList, ref fAddList, nBuffEffectID1);
		}
		if(nBuffEffectID2>0)
		{
			GetStat(ref nAddList, ref fAddList, nBuffEffectID2);
		}
		if(nBuffEffectID3>0)
		{
			GetStat(ref nAddList, ref fAddList, nBuffEffectID3);
		}
	}
	
	/// <summary>
	/// Values are added into the arrays, not assigned, so callers pass freshly zeroed arrays per
	/// item.
	/// </summary>
	public void SetSoulEquipAddStatList(int nItemID, ref int[] nAddList, ref float[] fAddList)
	{
		// Int Stat, Float Stat로 분배시켜 값을 가져오자.
		List<string> data = Data.GetInstance().SOUL_EQUIP_Dic[nItemID];
		
		// Attack Power (Value / Percent)
		nAddList[0] += int.Parse(data[6]);
		fAddList[0] += float.Parse(data[11], CultureInfo.InvariantCulture);
		
		// Max HP (Value)
		nAddList[1] += int.Parse(data[9]);
		
		// Max MP (Value)
		nAddList[6] += int.Parse(data[10]);
		
		// Defense Point (Value)
		nAddList[8] += int.Parse(data[12]);
	}
	
	/// <summary>
	/// Same accumulation as the equip version, reading the skill row's columns instead.
	/// </summary>
	public void SetSoulSkillAddStatList(int nPrimaryID, ref int[] nAddList, ref float[] fAddList)
	{
		List<string> data = Data.GetInstance().SKILL_Dic[nPrimaryID];
		
		// Attack Power (Value / Percent)
		nAddList[0] += int.Parse(data[65]);
		fAddList[0] += float.Parse(data[71], CultureInfo.InvariantCulture);
		
		// Max HP (Value)
		nAddList[1] += int.Parse(data[67]);
		
		// Max MP (Value)
		nAddList[6] += int.Parse(data[68]);
		
		// Defense Point (Value)
		nAddList[8] += int.Parse(data[69]);
	}
	
	/// <summary>
	/// Maps a BUFF_EFFECT row's stat name and mode, columns 1 and 2, to the array slot AddStat uses
	/// and adds column 5; unknown pairs are ignored. Critical probability percent and attack
	/// percent go to float slots 0 and 1.
	/// </summary>
	public void GetStat(ref int[] nBuffList, ref float[] fBuffList, int nIndex)
	{
		List<string> data = Data.GetInstance().BUFF_EFFECT_Dic[nIndex];
		if(data[1].Equals ("AttackPower") && data[2].Equals("Value"))
		{
			nBuffList[0] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("MaxHP") && data[2].Equals ("Value"))
		{
			nBuffList[1] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("MaxHP") && data[2].Equals ("Percent"))
		{
			nBuffList[2] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("CriticalRating") && data[2].Equals ("Value"))
		{
			nBuffList[3] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("CriticalRating") && data[2].Equals ("Percent"))
		{
			nBuffList[4] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("CriticalProbability") && data[2].Equals ("Value"))
		{
			nBuffList[5] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("MaxMP") && data[2].Equals ("Value"))
		{
			nBuffList[6] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("MaxMP") && data[2].Equals ("Percent"))
		{
			nBuffList[7] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("DefensePoint") && data[2].Equals ("Value"))
		{
			nBuffList[8] += int.Parse (data[5]);
		}
		else if(data[1].Equals ("CriticalProbability") && data[2].Equals ("Percent"))
		{
			fBuffList[0] += float.Parse (data[5], CultureInfo.InvariantCulture);
		}
		else if(data[1].Equals ("AttackPower") && data[2].Equals ("Percent"))
		{
			fBuffList[1] += float.Parse (data[5], CultureInfo.InvariantCulture);
		}
	}
	#endregion
}
