/*
 * Drives a popup where a soul's magic, rare or epic ability is viewed at a chosen star level and
 * changed through a network request. InitRegrantList opens the magic or rare tab. Each tab click
 * resets the offset and selection, then calls SetRegrantList, which decides preview mode and fills
 * the slot widgets and the content panel. A slot click comes back through SetAbilityInfo, which
 * records the chosen buff that OnClickRegrant sends as a 1-based list position. The star arrows
 * move m_nStarLevel and m_nIndexOffset together, and OnClickClose settles the NEW marks before
 * destroying the popup.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class SoulRegrantListControl : MonoBehaviour {

	/// <summary>
	/// Index 0 is the magic tab, 1 rare and 2 epic, matching the index the tab handlers pass to
	/// SetGradeTabState.
	/// </summary>
	public UIButton[] GradeTabBtns = new UIButton[3];
	public UIButton RegrantBtn, CloseBtn, PreStarBtn, NextStarBtn;
	public UILabel Title;
	public UISprite GradeBG, StarMark, GradeLight, NewMagicAbilityMark, NewRareAbilityMark, NewEpicAbilityMark;
	/// <summary>
	/// Non-epic slots are filled by position from m_regrantIDList, so that list must hold at least
	/// this many entries.
	/// </summary>
	public SoulRegrantListInfo[] RegrantListInfo = new SoulRegrantListInfo[5];
	public SoulRegrantListInfo EpicInfo;
	public SoulAbilityContentInfo AbilityContentInfo;
	public GameObject EffectCollider, NoneEpicObj, EpicObj;
	GameObject ConfirmPopup;

	Soul m_soul;
	int m_nStarLevel;
	bool m_bPreview = false;
	bool m_bSelectedIconLock = false;
	bool m_bCheckMagicTab = false;
	bool m_bCheckRareTab = false;
	bool m_bCheckEpicTab = false;
	int m_iSelectIndex;
	/// <summary>
	/// Number of star steps the view has moved from the soul's own star level. It is added to buff
	/// IDs for the content panel and is reset to 0 by every tab click and by SetAbilityInfo.
	/// </summary>
	int m_nIndexOffset;
	int m_nOriginBuffID;
	int m_nSelectedBuffID;
	int m_nBuffID;
	int m_nGrade;
	/// <summary>
	/// 0 means no slot is marked; otherwise it is the marked slot's index plus 1.
	/// SoulRegrantListInfo reads and sets it.
	/// </summary>
	int m_nCurSelectedIndex = 0;
	/// <summary>
	/// Buff IDs for the current star level and data index; a buff's position in this list plus 1 is
	/// what the change request sends.
	/// </summary>
	List<int> m_regrantIDList = new List<int>();

	public int IndexOffset { set { m_nIndexOffset = value; } }
	public int OriginBuffID { get { return m_nOriginBuffID; } }
	public int SelectedBuffID { get { return m_nSelectedBuffID; } set { m_nSelectedBuffID = value; } }
	public int BuffID { set { m_nBuffID = value; } }
	public int Grade { get { return m_nGrade; } }
	public int CurSelectedIndex { get { return m_nCurSelectedIndex; } set { m_nCurSelectedIndex = value; } }

	#region ## 구현부 ##

	// 소울 리그런트 정보 초기화
	public void InitRegrantList(Soul soul, int _nStarLevel, int _nGrade = 1)
	{
		m_soul = soul;
		m_nStarLevel = _nStarLevel;

		if(m_nStarLevel == 0) {
			m_nStarLevel = 1;
		}

		StringBuilder sb = new StringBuilder();
		// The level is appended after a literal 0, so star 3 gives "soul_change_rank03"; this only
		// fits single-digit levels.
		sb.Append("soul_change_rank0").Append(m_nStarLevel);
		StarMark.spriteName = sb.ToString();
		StarMark.MakePixelPerfect();

		if(m_nStarLevel == 1) {
			PreStarBtn.gameObject.SetActive(false);
		}
		if(m_nStarLevel == 5) {
			NextStarBtn.gameObject.SetActive(false);
		}

		NewMagicAbilityMark.enabled = soul.bNewMagicAbility;
		NewRareAbilityMark.enabled = soul.bNewRareAbility;
		NewEpicAbilityMark.enabled = soul.bNewEpicAbility;

		// Grade 1 opens the magic tab and 2 the rare tab; any other value opens no tab, so
		// SetRegrantList is not run from here.
		if(_nGrade == 1) {
			OnClickMagicTab();
		}
		else if(_nGrade == 2) {
			OnClickRareTab();
		}
	}

	// 다른 등급(별)의 정보를 세팅해줌
	public void SetRegrantList(Soul soul, int _nStarLevel, int nGrade)
	{
		m_soul = soul;
		m_nGrade = nGrade;
		m_nStarLevel = _nStarLevel;

		// With no star level, the view starts at star 1 shifted by the current offset, so offset 2
		// gives star 3.
		if(m_nStarLevel == 0) {
			m_nStarLevel = 1 + m_nIndexOffset;
		}

		// Preview has to be decided before the button and slot setup below, which all take
		// m_bPreview.
		m_bPreview = CheckPreview((CALRERO.SOUL_GRADE)nGrade);
		InitString();

		RegrantBtn.isEnabled = !m_bPreview;
		SetStarMoveBtn();

		StringBuilder sb = new StringBuilder();
		sb.Append("soul_change_rank0").Append(m_nStarLevel);
		StarMark.spriteName = sb.ToString();
		StarMark.MakePixelPerfect();

		int nDataIndex = 0;
		// The selected character's class is the default; while a SoulControl instance exists, the
		// class chosen in SoulMgr is used instead.
		int nJobType = GAME.GetInstance().getSelectedCharacterInfo().nClassType;

		if(SoulControl.GetInstance() != null) {
			nJobType = GAME.GetInstance().SoulMgr.SelectedClass;
		}

		bool bInitialAbility = false;

		if(nGrade == 1) {			// Magic
			NoneEpicObj.SetActive(true);
			EpicObj.SetActive(false);
			// Each grade has its own block of data columns and the class picks one inside it:
			// class 2 gives 16 for magic, 19 for rare and 22 for epic.
			nDataIndex = 15 + (nJobType - 1);
			m_nOriginBuffID = m_soul.nMagicBuffID;

			// A slot with no buff, viewed at a higher star (offset above 0), shows the first
			// preview buff; bInitialAbility keeps the offset from being added to that ID later.
			if(m_soul.nMagicBuffID == 0 && m_nIndexOffset > 0) {
				m_nOriginBuffID = GAME.GetInstance().SoulMgr.GetRegrantPreViewIDList(m_soul.nSoulID, m_nStarLevel, nDataIndex)[0];
				bInitialAbility = true;
			}
		}
		else if(nGrade == 2) {      // Rare
			NoneEpicObj.SetActive(true);
			EpicObj.SetActive(false);
			nDataIndex = 18 + (nJobType - 1);
			m_nOriginBuffID = m_soul.nRareBuffID;

			if(m_soul.nRareBuffID == 0 && m_nIndexOffset > 0) {
				m_nOriginBuffID = GAME.GetInstance().SoulMgr.GetRegrantPreViewIDList(m_soul.nSoulID, m_nStarLevel, nDataIndex)[0];
				bInitialAbility = true;
			}
		}
		else if(nGrade == 3) {      // Epic
			EpicObj.SetActive(true);
			NoneEpicObj.SetActive(false);
			nDataIndex = 21 + (nJobType - 1);

			m_nOriginBuffID = m_soul.nEpicBuffID;

			// Unlike magic and rare, an empty epic buff falls back to the first preview buff at
			// any offset.
			if(m_nOriginBuffID == 0) {
				m_nOriginBuffID = GAME.GetInstance().SoulMgr.GetRegrantPreViewIDList(m_soul.nSoulID, m_nStarLevel, nDataIndex)[0];
				bInitialAbility = true;
			}
		}
		// In order of preference, the content panel shows the selected buff plus the offset, then
		// the origin buff (plus the offset unless it came from the preview list), else ID 0 with
		// both star arrows hidden.
		if(m_nSelectedBuffID > 0) {
			AbilityContentInfo.InitSoulAbilityContent(m_nSelectedBuffID + m_nIndexOffset, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);
		}
		else if(m_nOriginBuffID > 0) {
			if(bInitialAbility) {
				AbilityContentInfo.InitSoulAbilityContent(m_nOriginBuffID, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);
			}
			else if(!bInitialAbility) {
				AbilityContentInfo.InitSoulAbilityContent(m_nOriginBuffID + m_nIndexOffset, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);
			}
		}
		else {
			AbilityContentInfo.InitSoulAbilityContent(0, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);
			PreStarBtn.gameObject.SetActive(false);
			NextStarBtn.gameObject.SetActive(false);
		}

		// An inactive soul with nothing selected shows the origin ID without the offset, replacing
		// the call made above.
		if(!m_soul.bActivate && m_nSelectedBuffID == 0) {
			AbilityContentInfo.InitSoulAbilityContent(m_nOriginBuffID, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);
		}
		if(!m_bPreview) {
			m_regrantIDList = GAME.GetInstance().SoulMgr.GetRegrantIDList(m_soul.nSoulID, m_nStarLevel, nDataIndex);
		}
		else if(m_bPreview) {
			m_regrantIDList = GAME.GetInstance().SoulMgr.GetRegrantPreViewIDList(m_soul.nSoulID, m_nStarLevel, nDataIndex);
		}

		for(int i = 0; i < RegrantListInfo.Length; ++i) {
			bool bLock = CheckSlotLock(i, m_soul.nGrade, (CALRERO.SOUL_GRADE)nGrade);

			// Epic fills only EpicInfo from entry 0; the five normal slots are left as they were.
			if(nGrade != (int)CALRERO.SOUL_GRADE.EPIC) {
				int grade = GetSoulGrade(i, (CALRERO.SOUL_GRADE)nGrade);
				RegrantListInfo[i].InitRegrantList(i, m_regrantIDList[i], grade, (CALRERO.SOUL_GRADE)m_nGrade, bLock, m_bPreview);
			}
			else if(nGrade == (int)CALRERO.SOUL_GRADE.EPIC && i == 0) {
				EpicInfo.InitEpicAbility(m_regrantIDList[0], bLock, m_bPreview);
			}
		}
	}

	// 슬롯의 소울 등급과
	private int GetSoulGrade(int _nIndex, CALRERO.SOUL_GRADE _eGradeType)
	{
		// The grade each slot stands for: on magic, slot 0 is 2, slots 1 and 2 are 3, and slots 3
		// and up are 4. Rare uses 5, 6 and 7 the same way; epic or a negative index gives 0.
		if(_eGradeType == CALRERO.SOUL_GRADE.MAGIC) {
			if(_nIndex == 0) return 2;
			else if(_nIndex == 1 || _nIndex == 2) return 3;
			else if(_nIndex > 2) return 4;
		}
		else if(_eGradeType == CALRERO.SOUL_GRADE.RARE) {
			if(_nIndex == 0) return 5;
			else if(_nIndex == 1 || _nIndex == 2) return 6;
			else if(_nIndex > 2) return 7;
		}

		return 0;
	}

	// 소울의 등급과 슬롯의 인덱스에 따라 락 유무체크
	private bool CheckSlotLock(int _nIndex, int _nSoulGrade, CALRERO.SOUL_GRADE _eGradeType)
	{
		// Within the handled grades, a slot stays locked until the soul's grade reaches the value
		// GetSoulGrade gives that slot. For example, a grade 3 soul on the magic tab unlocks slots
		// 0 to 2 and locks 3 and 4.
		if(_eGradeType == CALRERO.SOUL_GRADE.MAGIC) {
			if(_nSoulGrade == 0 || _nSoulGrade == 1) // 노말, 매직 때만 잠금처리
				return true;
			else if(_nSoulGrade == 2 && _nIndex >= 1) // 레어(중간, 오른쪽 슬롯 처리)
				return true;
			else if(_nSoulGrade == 3 && _nIndex >= 3) // 에픽(왼쪽 영억 슬롯 제외 처리)
				return true;
		}
		else if(_eGradeType == CALRERO.SOUL_GRADE.RARE) {
			if(_nSoulGrade < 5) // 노말 ~ 레어 1 등급일 때는 잠금처리
				return true;
			else if(_nSoulGrade == 5 && _nIndex >= 1) // 레어2 등급(중간, 오른쪽 슬롯 처리)
				return true;
			else if(_nSoulGrade == 6 && _nIndex >= 3) // 레어3 등급(왼쪽 영억 슬롯 제외 처리)
				return true;
		}
		else if(_eGradeType == CALRERO.SOUL_GRADE.EPIC) {
			if(_nSoulGrade < 8) // 에픽 등급이 오기 전까지 잠금처리
				return true;
		}
		return false;
	}

	// 프리뷰 체크
	private bool CheckPreview(CALRERO.SOUL_GRADE _eGrade)
	{
		// Live mode needs the viewed star to match the soul's star, an unlocked selection, and a
		// soul grade above the tab's threshold of 1, 4 or 7. A grade 4 soul is live on the magic
		// tab and preview on rare; any other tab value is preview.
		if(m_soul.nStarLevel != m_nStarLevel)                   // 정보가 장착된 정보와 다를 때
			return true;
		if(m_bSelectedIconLock)                                 // 슬롯의 잠금 유무에 따라
			return true;

		if(_eGrade == CALRERO.SOUL_GRADE.MAGIC) {
			if(m_soul.nGrade > 1)                   // 장착된 정보의 등급이 매직 보다 높을때
				return false;
		}
		else if(_eGrade == CALRERO.SOUL_GRADE.RARE) {
			if(m_soul.nGrade > 4)                   // 장착된 정보의 등급이 레어 보다 높을 때 
				return false;
		}
		else if(_eGrade == CALRERO.SOUL_GRADE.EPIC) {
			if(m_soul.nGrade > 7)                   // 장착된 정보의 등급이 에픽 보다 높을 때 
				return false;
		}
		return true;
	}

	// 선택한 탭에 따라 색상 변경
	private void SetGradeTabState(int _nIndex)
	{
		// Depth 3 lifts the chosen tab above the others at depth 1. The background sprite number
		// is the index plus 1, so tab 1 gives "soul_change_GB02".
		for(int i = 0; i < GradeTabBtns.Length; ++i) {
			if(i != _nIndex) {
				GradeTabBtns[i].tweenTarget.GetComponent<UISprite>().depth = 1;
			}
			else if(i == _nIndex) {
				GradeTabBtns[i].tweenTarget.GetComponent<UISprite>().depth = 3;     // 선택한 탭은 우선순위를 높여 하이라이트상태로 만듬
			}
		}

		StringBuilder sb = new StringBuilder();
		sb.Append("soul_change_GB0").Append(_nIndex + 1);
		GradeBG.spriteName = sb.ToString();
	}

	#endregion

	#region ## 문자열 ##

	// 문자열 세팅
	private void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_087");
		RegrantBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_057");
		GradeTabBtns[0].title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_014");
		GradeTabBtns[1].title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_015");
		GradeTabBtns[2].title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_016");
	}

	#endregion
	#region ## UI 이벤트 ##

	// 리젠 버튼 클릭(리젠 패킷 보냄)
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickRegrant()
	{
		GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
		GAME.GetInstance().SoulMgr.SoulGrade = (CALRERO.SOUL_GRADE)m_nGrade;

		// The slot number is IndexOf plus 1, so the first list entry is sent as 1 and a buff not
		// in the list is sent as 0.
		UINetManager.GetInstance().RequestBuffChange(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID,
			m_soul.nSoulSeq,
			m_regrantIDList.IndexOf(m_nSelectedBuffID) + 1,
			m_nGrade);
	}
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickRegrant_Confirm()
	{
		GAME.GetInstance().SoulMgr.BaseSoul = m_soul;
		GAME.GetInstance().SoulMgr.SoulGrade = (CALRERO.SOUL_GRADE)m_nGrade;

		// Same request as OnClickRegrant, but the slot comes from the ID set through BuffID, and
		// the confirm popup is destroyed afterwards.
		UINetManager.GetInstance().RequestBuffChange(
			GAME.GetInstance().accountInfo.accountID,
			GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID,
			m_soul.nSoulSeq,
			m_regrantIDList.IndexOf(m_nBuffID) + 1,
			m_nGrade);
		OnClickClosePopup();
	}

	// 스탯포 버튼 클릭
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickPreStar()
	{
		// Offset and star level move together so the shown buff ID shifts with the star: from star
		// 3 at offset 0, this shows star 2 with offset -1.
		m_nIndexOffset--;
		SetRegrantList(m_soul, (m_nStarLevel - 1), m_nGrade);
	}
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickNextStar()
	{
		m_nIndexOffset++;
		SetRegrantList(m_soul, (m_nStarLevel + 1), m_nGrade);
	}

	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickMagicTab()
	{
		// Resets the slot mark, offset and lock so the view starts from the soul's equipped magic
		// buff. m_bCheckMagicTab records a visit with a NEW mark for OnClickClose.
		m_nCurSelectedIndex = 0;
		m_nIndexOffset = 0;
		m_nSelectedBuffID = m_soul.nMagicBuffID;
		m_bSelectedIconLock = false;
		GradeLight.spriteName = "soul_change_light01";
		if(m_soul.bNewMagicAbility) { m_bCheckMagicTab = true; }
		GAME.GetInstance().SoulMgr.DeleteAbilityNewFlag(m_soul.nSoulSeq, CALRERO.SOUL_GRADE.MAGIC);

		SetGradeTabState(0);
		SetRegrantList(m_soul, m_soul.nStarLevel, 1);

	}
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickRareTab()
	{
		m_nCurSelectedIndex = 0;
		m_nIndexOffset = 0;
		m_nSelectedBuffID = m_soul.nRareBuffID;
		m_bSelectedIconLock = false;
		GradeLight.spriteName = "soul_change_light02";
		if(m_soul.bNewRareAbility) { m_bCheckRareTab = true; }
		GAME.GetInstance().SoulMgr.DeleteAbilityNewFlag(m_soul.nSoulSeq, CALRERO.SOUL_GRADE.RARE);

		SetGradeTabState(1);
		SetRegrantList(m_soul, m_soul.nStarLevel, 2);
	}
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickEpicTab()
	{
		// Unlike the magic and rare tabs, this leaves m_nCurSelectedIndex and GradeLight as they
		// were.
		m_nIndexOffset = 0;
		m_nSelectedBuffID = m_soul.nEpicBuffID;
		m_bSelectedIconLock = false;
		if(m_soul.bNewEpicAbility) { m_bCheckEpicTab = true; }
		GAME.GetInstance().SoulMgr.DeleteAbilityNewFlag(m_soul.nSoulSeq, CALRERO.SOUL_GRADE.EPIC);

		SetGradeTabState(2);
		SetRegrantList(m_soul, m_soul.nStarLevel, 3);
	}


	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickClosePopup()
	{
		DestroyImmediate(ConfirmPopup);
	}

	// 닫기버튼 클릭
	[CALRERO.Attributes.UsedImplicitly]
	public void OnClickClose()
	{
		// Each grade block below runs only once the soul has reached that grade (above 1, 4 and
		// 7).
		bool bCheck = false;

		// 파편의 능력 중에 처음 개방된 것이을 한번도 선택한 적 없는 NEW 마크 처리
		if(m_soul.nGrade > 1) {
			// The stored flag is copied to the list entry with the same nSoulSeq and cleared there
			// when the tab was visited and a magic buff is set.
			bCheck = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(m_soul.nSoulSeq, m_soul.nGrade, m_soul.nMagicBuffID, CALRERO.SOUL_GRADE.MAGIC);
			List<Soul> SoulList = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().SoulMgr.SelectedCharIndex];
			for(int i = 0; i < SoulList.Count; ++i) {
				if(SoulList[i].nSoulSeq == m_soul.nSoulSeq) { // 파편 api는 일부 파편 부위를 클릭한 걸로 판단되므로 소울 ID 값으로 판단
					SoulList[i].bNewMagicAbility = bCheck;

					if(m_bCheckMagicTab) {
						if(SoulList[i].nMagicBuffID > 0) {
							SoulList[i].bNewMagicAbility = false;
						}
					}
					break;
				}
			}

			// m_soul gets the same clearing, since the final check below reads its flags.
			if(m_bCheckMagicTab) {
				if(m_soul.nMagicBuffID > 0) {
					m_soul.bNewMagicAbility = !m_bCheckMagicTab;
				}
			}
		}

		// 파편의 능력 중에 처음 개방된 것이을 한번도 선택한 적 없는 NEW 마크 처리
		if(m_soul.nGrade > 4) {
			bCheck = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(m_soul.nSoulSeq, m_soul.nGrade, m_soul.nRareBuffID, CALRERO.SOUL_GRADE.RARE);
			List<Soul> SoulList = GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().SoulMgr.SelectedCharIndex];
			for(int i = 0; i < SoulList.Count; ++i) {
				if(SoulList[i].nSoulSeq == m_soul.nSoulSeq)  // 파편 api는 일부 파편 부위를 클릭한 걸로 판단되므로 소울 ID 값으로 판단
                {
					SoulList[i].bNewRareAbility = bCheck;

					if(m_bCheckRareTab) {
						if(SoulList[i].nRareBuffID > 0) {
							SoulList[i].bNewRareAbility = false;
						}
					}
					break;
				}
			}

			if(m_bCheckRareTab) {
				if(m_soul.nRareBuffID > 0) {
					m_soul.bNewRareAbility = !m_bCheckRareTab;
				}
			}
		}

		// 파편의 능력 중에 처음 개방된 것이을 한번도 선택한 적 없는 NEW 마크 처리
		if(m_soul.nGrade > 7) {
			// The epic flag is loaded, then deleted, and bCheck is reset to false; m_soul's epic
			// flag is cleared only when the tab was visited.
			bCheck = GAME.GetInstance().SoulMgr.LoadAbilityNewFlag(m_soul.nSoulSeq, m_soul.nGrade, 0, CALRERO.SOUL_GRADE.EPIC);
			GAME.GetInstance().SoulMgr.DeleteAbilityNewFlag(m_soul.nSoulSeq, CALRERO.SOUL_GRADE.EPIC);
			bCheck = false;

			if(m_bCheckEpicTab) {
				m_soul.bNewEpicAbility = !m_bCheckEpicTab;
			}
		}

		// For souls of grade 7 or lower, bCheck may still hold the last loaded magic or rare flag
		// here; this check can only turn it on.
		if(m_soul.bNewMagicAbility || m_soul.bNewRareAbility || m_soul.bNewEpicAbility) {
			bCheck = true;
		}

		// The info window's two NEW marks take the result before this popup is destroyed.
		SoulInfoControl.GetInstance().SkillAbility.NewAbilityMark.enabled = bCheck;
		SoulInfoControl.GetInstance().SkillAbility.NewAbilityBtnMark.enabled = bCheck;
		DestroyImmediate(this.gameObject);
	}

	#endregion
	 
	public void DisableSelectMark()
	{
		for(int i = 0; i < RegrantListInfo.Length; ++i) {
		}
	}
	 
	// 능력치 버튼 선택 상태 변경
	public void SetAbilityInfo(int _nIndex, int _nSelectedID, bool _bLock)
	{
		// The lock is stored first because CheckPreview reads it. The content panel still gets
		// m_bPreview from the last SetRegrantList, and with the offset reset the chosen ID is
		// shown as is.
		m_bSelectedIconLock = _bLock;
		RegrantBtn.isEnabled = !CheckPreview((CALRERO.SOUL_GRADE)m_nGrade);
		m_nIndexOffset = 0;
		m_nSelectedBuffID = _nSelectedID;
		AbilityContentInfo.InitSoulAbilityContent(_nSelectedID, m_nStarLevel, m_soul.nStarLevel, m_bPreview, (CALRERO.SOUL_GRADE)m_nGrade);

		for(int i = 0; i < RegrantListInfo.Length; ++i) {
			if(i == _nIndex) {
				RegrantListInfo[i].AbilityIconSlot.spriteName = "soul_change_slot02";
				// Stored 1-based to match SoulRegrantListInfo, where 0 means no mark.
				m_nCurSelectedIndex = i + 1;
			}
			else if(i != _nIndex) {
				RegrantListInfo[i].AbilityIconSlot.spriteName = "soul_change_slot01";
			}
		}

		SetStarMoveBtn();
	}

	// 별 이동 버튼 상태 설정
	private void SetStarMoveBtn()
	{
		// 파편의 별 레벨 5, 1에 따라 각각 이동 버튼 상태 변경
		if(m_nStarLevel == 1) {
			PreStarBtn.gameObject.SetActive(false);
			NextStarBtn.gameObject.SetActive(true);
		}
		else if(m_nStarLevel == 5) {
			NextStarBtn.gameObject.SetActive(false);
			PreStarBtn.gameObject.SetActive(true);
		}
		else {
			// Any other level, including 0 or above 5, shows both arrows.
			PreStarBtn.gameObject.SetActive(true);
			NextStarBtn.gameObject.SetActive(true);
		}
	}

	// Effect 오픈 중 충돌 방지
	private void SetCollider(bool bState)
	{
		// false blocks input during an effect by disabling the close and regrant buttons and
		// showing EffectCollider; true undoes it.
		CloseBtn.enabled = bState;
		RegrantBtn.enabled = bState;
		EffectCollider.SetActive(!bState);
	}
}
