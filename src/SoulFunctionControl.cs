/*
 * Drives the soul screen's three tabs (skill souls, sub souls and soul equipment items), along
 * with class selection, the deck and sort dropdowns, and the popup launchers. Whenever a tab or
 * class is left, pending equip changes for the soul kind being left are sent to the server through
 * UINetManager. They are sent for the character held in SoulMgr.SelectedCharIndex. The code then
 * toggles the SoulControl panels and rebuilds the grids and slots from SoulMgr's lists.
 * InitFunction has to run first: it seeds SoulMgr's selected class and character on normal entry
 * and then opens the requested tab.
 */
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SoulFunctionControl : MonoBehaviour
{
	//Label
	public UILabel SubSoulExpTitle;
	public UILabel SubSoulExp;

    public UILabel SubSoulStoneTitle;
    public UILabel SubSoulStone;
	//Sprite
	public UISprite SkillDeckArrow;
	public UISprite SubDeckArrow;
	public UISprite SkillSortArrow;
	public UISprite SubSortArrow;
	//Button
	public UIButton ActiveBtn;
	public UIButton SubBtn;
	public UIButton SoulEquipBtn;
	public UIButton SubSoulCreateBtn;
	public UIButton SubSoulMultiGrindBtn;
	//Toggle
	public UIToggle SkillSoulDeckTog;
	public UIToggle SubSoulDeckTog;
	public UIToggle SkillSoulSortTog;
	public UIToggle SubSoulSortTog;
	//Table
	public SoulGridControl ActiveTable;
	public SoulGridControl SubGrid;
	public UIGrid SoulEquipItemGrid;
	//Slot
	public SkillSlotControl ActiveSlot;
	public SkillSlotControl SubSoulSlot;
	//AddItem
	public AddItem AddItemComponent;
	//InifitePopulator
	public InfiniteListPopulator ListPopulator;
	//Select
	public GameObject SkillDeckSelect;
	public GameObject SubDeckSelect;
	public GameObject SkillSortSelect;
	public GameObject SubSortSelect;
	public GameObject ClassSelect;
	public GameObject CloseBtn;
	//Guide
	public UIButton GameGuideBtn;
	//Etc
	public SelectDeckInfo[] SkillSoulDeckInfo = new SelectDeckInfo[5];
	public SelectDeckInfo[] SubSoulDeckInfo = new SelectDeckInfo[5];
	/// <summary>
	/// The skill sort list has four entries and the sub sort list has five, matching the cases
	/// handled by InitSkillSortString (0-3) and InitSubSortString (0-4).
	/// </summary>
	public SoulListSortInfo[] SkillSoulSortInfo = new SoulListSortInfo[4];
	public SoulListSortInfo[] SubSoulSortInfo = new SoulListSortInfo[5];
	/// <summary>
	/// Indexed by class type minus one, so the two entries cover class types 1 and 2.
	/// </summary>
	public ClassIconInfo[] ClassIconInfos = new ClassIconInfo[2];
	List<GameObject> m_soulEquipItems = new List<GameObject>();
	/// <summary>
	/// One-based deck number. SetDeckBtnState stores the entry index plus one, and the deck toggles
	/// subtract one to find the entry to mark.
	/// </summary>
	int m_nDeckIndex = 1;
	SLOT_STATE m_eSlotType;
	/// <summary>
	/// Zero-based sort index of the current tab, reloaded from SoulMgr on every tab switch. It
	/// indexes the sort info arrays, so it must stay below their lengths.
	/// </summary>
	int m_nSortIndex = 0;
	
	public SLOT_STATE SlotType
	{
		set {m_eSlotType = value;}
		get {return m_eSlotType;}
	}
	
	public int CurrentDeckIndex
	{
		get {return m_nDeckIndex;}
	}
	
	public int CurrentSortIndex
	{
		get {return m_nSortIndex;}
	}
	
	public void InitFunction(int iTab = 0)
	{
		// On narrow screens the close button moves to x = 510 and keeps its y. The two-argument
		// Vector3 sets z to 0.
		if (!GAME.GetInstance().IsWideScreen)
			CloseBtn.transform.localPosition = new Vector3(510f, CloseBtn.transform.localPosition.y);
		
		InitString();
		
		// For icon slot i, this searches stCharInfo for the character whose class type is i + 1
		// and passes that character's index. Shortcut entry takes the highlighted selection from
		// SoulMgr instead of the account. An icon is not initialized when no character has its
		// class.
		for (int i = 0; i < ClassIconInfos.Length; i++)
		{
			for (int j = 0; j < GAME.GetInstance().accountInfo.stCharInfo.Count; j++)
			{
				if (GAME.GetInstance().accountInfo.stCharInfo[j].nClassType == i + 1)
				{
					if(AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.NONE)
						ClassIconInfos[i].InitClassIconInSoul(i + 1, j, GAME.GetInstance().accountInfo.nSelectedCharIndex);
					else if(AnimateUI.GetInstance().ShortCutType != SHORTCUT_TYPE.NONE)
						ClassIconInfos[i].InitClassIconInSoul(i + 1, j, GAME.GetInstance().SoulMgr.SelectedCharIndex);
				}
			}
		}

		// Only normal entry overwrites SoulMgr's selection with the account's selected character.
		// Shortcut entry keeps whatever SoulMgr already holds.
		if (AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.NONE)
		{
			GAME.GetInstance().SoulMgr.SelectedClass = GAME.GetInstance().getSelectedCharacterInfo().nClassType;
			GAME.GetInstance().SoulMgr.SelectedCharIndex = GAME.GetInstance().accountInfo.nSelectedCharIndex;
		}
		
		// iTab 0 opens the skill tab; any other value opens the sub tab.
		if (0 == iTab)
			OnClickActive();
		else
			OnClickSub();
	}
	
	/// <summary>
	/// Saves pending passive and active equip changes, switches the selection to the given
	/// character, highlights only the icon at nClassType - 1, and rebuilds whichever tab is
	/// current. If m_eSlotType is neither ACTIVE nor PASSIVE, no tab is rebuilt.
	/// </summary>
	public void SelectClass(int nClassType, int nCharacterIndex)
	{
		if (GAME.GetInstance().SoulMgr.IsChangeSubSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.PASSIVE);
			UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID,
		                                               GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}

		if (GAME.GetInstance().SoulMgr.IsChangeSkillSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);
			UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID,
			                                             GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}
		
		// The selection is replaced only after both requests are built, so the changes are saved
		// under the previous character's nCID rather than the new one's.
		GAME.GetInstance().SoulMgr.SelectedCharIndex = nCharacterIndex;
		GAME.GetInstance().SoulMgr.SelectedClass = nClassType;
		
		for (int i = 0; i < ClassIconInfos.Length; i++)
		{
			if (i == nClassType - 1)
				ClassIconInfos[i].Background.enabled = true;
			else if (i != nClassType - 1)
				ClassIconInfos[i].Background.enabled = false;
		}
		
		if (SLOT_STATE.ACTIVE == m_eSlotType)
			OnClickActive();
		else if (SLOT_STATE.PASSIVE == m_eSlotType)
			OnClickSub();
	}
	
	/// <summary>
	/// Leaving the sub tab sends pending passive changes. The skill tab's own button is disabled so
	/// it reads as the current tab, and the other two buttons are enabled.
	/// </summary>
	public void OnClickActive()
	{
		m_eSlotType = SLOT_STATE.ACTIVE;
		
		if (GAME.GetInstance().SoulMgr.IsChangeSubSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.PASSIVE);
			UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID,
			                                               GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}
		
		SoulControl.GetInstance().SkillSoul.SetActive(true);
		SoulControl.GetInstance().SubSoul.SetActive(false);
		SoulControl.GetInstance().SoulEquip.SetActive(false);
		ClassSelect.SetActive(true);
		
		SubBtn.isEnabled = true;
		SoulEquipBtn.isEnabled = true;
		ActiveBtn.isEnabled = false;
	
		ActiveBtn.title.alpha = 1f;
		
		// The sort index must be loaded before the sort dropdown handler runs, because that
		// handler disables the entry at m_nSortIndex.
		m_nSortIndex = GAME.GetInstance().SoulMgr.GetSortIndex(SLOT_STATE.ACTIVE);
		
		// If the sort dropdown was left open, clearing the toggle and running its handler hides
		// the list and turns the arrow back.
		if (SkillSortSelect.activeSelf)
		{
			SkillSoulSortTog.value = false;
			OnClickSkillSortTog();
		}
		
		// The skill soul lists are rebuilt before the grid and slots read EquipSouls from SoulMgr.
		GAME.GetInstance().SoulMgr.SetSkillSoulLists();
		
		SkillSoulSortTog.title.text = InitSkillSortString(m_nSortIndex);
		
		ActiveTable.InitSkillSoulGrid(m_nDeckIndex);
		ActiveSlot.InitSkillSoulSlots(GAME.GetInstance().SoulMgr.EquipSouls, SLOT_STATE.ACTIVE);
	}
	
	public void OnClickSub()
	{
		// Returns without touching any tab state when the tutorial check refuses this feature, so
		// the previous tab stays shown.
		if(!TutorialManager.GetInstance().CheckOpen(18100, true))
		{
			return;
		}
		
		m_eSlotType = SLOT_STATE.PASSIVE;
		
		if (GAME.GetInstance().SoulMgr.IsChangeSkillSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);
			UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID,
			                                                 GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}
		
		SoulControl.GetInstance().SkillSoul.SetActive(false);
		SoulControl.GetInstance().SubSoul.SetActive(true);
		SoulControl.GetInstance().SoulEquip.SetActive(false);
		ClassSelect.SetActive(true);
		
		// The sub deck dropdown is force-closed on every entry to this tab.
		SubDeckSelect.SetActive(false);
		SubSoulDeckTog.value = false;
		
		ActiveBtn.isEnabled = true;
		SoulEquipBtn.isEnabled = true;
		SubBtn.isEnabled = false;
	
		SubBtn.title.alpha = 1f;
		
		SubSoulCreateBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_LABEL_007");
		SubSoulMultiGrindBtn.title.text = Data.GetString_UI("STRING_UI_BAG_DISASSEMBLE_GRADE");
		
		m_nSortIndex = GAME.GetInstance().SoulMgr.GetSortIndex(SLOT_STATE.PASSIVE);
		
		if (SubSortSelect.activeSelf)
		{
			SubSoulSortTog.value = false;
			OnClickSubSortTog();
		}
		
		GAME.GetInstance().SoulMgr.SetSubSoulList();
		
		SubSoulSortTog.title.text = InitSubSortString(m_nSortIndex);
		
		SubSoulExpTitle.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_009");
		// Experience is read from the selected character's entry in stCharInfo. The stone count is
		// account-wide.
		SubSoulExp.text = GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nSkillExp.ToString();
        SubSoulStoneTitle.text = Data.GetString_NAMING("STRING_NAMING_STONE_PASSIVESOUL");
        SubSoulStone.text = GAME.GetInstance().accountInfo.nStone.ToString();
		
		// The grid receives SubSoulInven directly and keeps the reference for its wrap callback,
		// so later edits to that list show up on the next recycle.
		SubGrid.InitSubSoulGrid(GAME.GetInstance().SoulMgr.SubSoulInven);
		SubSoulSlot.InitSkillSoulSlots(GAME.GetInstance().SoulMgr.EquipSouls, SLOT_STATE.PASSIVE);
	}
	
	/// <summary>
	/// Both pending change sets are sent, because the equipment tab shows neither soul grid. Class
	/// selection is hidden on this tab.
	/// </summary>
	public void OnClickSoulEquip()
	{
		if (GAME.GetInstance().SoulMgr.IsChangeSubSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.PASSIVE);
			UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID,
			                                               GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}
		
		if (GAME.GetInstance().SoulMgr.IsChangeSkillSoul)
		{
			JSONObject ChangeJSONObj = GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);
			UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID,
			                                                 GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID, ChangeJSONObj);
		}
		
		SoulControl.GetInstance().SkillSoul.SetActive(false);
		SoulControl.GetInstance().SubSoul.SetActive(false);
		SoulControl.GetInstance().SoulEquip.SetActive(true);
		ClassSelect.SetActive(false);
		
		ActiveBtn.isEnabled = true;
		SubBtn.isEnabled = true;
		SoulEquipBtn.isEnabled = false;
		
		SoulEquipBtn.title.alpha = 1f;
		
		// Previously created item objects are destroyed before rebuilding; otherwise each visit
		// would stack a new set on the old one.
		if (m_soulEquipItems.Count > 0)
		{
			AddItemComponent.DestroyAllItem();
			m_soulEquipItems.Clear();
		}
		
		// ItemCount is set before SetItem so that one object is created per dictionary entry. The
		// loop then pairs the i-th object with the i-th entry in the dictionary's enumeration
		// order.
		AddItemComponent.ItemCount = GAME.GetInstance().SoulMgr.SoulEquipItemDic.Count;
		m_soulEquipItems = AddItemComponent.SetItem("UI/UI_SoulEquipItem", Vector3.one);
		int i = 0;
		foreach (KeyValuePair<int, Item> item in GAME.GetInstance().SoulMgr.SoulEquipItemDic)
		{
			m_soulEquipItems[i].GetComponent<InventoryItemInfo>().InitItem(item.Value, false);
			i++;
		}
		
		// The grid is laid out first and then the scroll view is reset, so the list starts at its
		// beginning.
		SoulEquipItemGrid.Reposition();
		SoulEquipItemGrid.GetComponentInParent<UIScrollView>().ResetPosition();
	}
	
	[UsedImplicitly]
	public void OnClickSubSoulCreate()
	{
		// Each popup is loaded, parented under SoulControl at zero local position and unit scale,
		// and initialized. Its reference is then kept on SoulControl.
		GameObject goSubSoulCreatePopup = (GameObject)ResManager.Instance.Load("UI/UI_SubSoulCreate");
		goSubSoulCreatePopup.transform.parent = SoulControl.GetInstance().transform;
		goSubSoulCreatePopup.transform.localPosition = Vector3.zero;
		goSubSoulCreatePopup.transform.localScale = Vector3.one;
		goSubSoulCreatePopup.GetComponent<SubSoulCreateControl>().InitSoulCreate();
		SoulControl.GetInstance().SubSoulCreatePopup = goSubSoulCreatePopup;
	}
	
	[UsedImplicitly]
	public void OnClickSubSoulMultiGrind()
	{
		GameObject goSoulGradeSellPopup = (GameObject)ResManager.Instance.Load("UI/UI_GradeSellPopup");
		goSoulGradeSellPopup.transform.parent = SoulControl.GetInstance().transform;
		goSoulGradeSellPopup.transform.localPosition = Vector3.zero;
		goSoulGradeSellPopup.transform.localScale = Vector3.one;
		goSoulGradeSellPopup.GetComponent<GradeSellControl>().InitGradeSell(1);
		SoulControl.GetInstance().SubSoulGrindPopup = goSoulGradeSellPopup;
	}
	
	[UsedImplicitly]
	public void OnClickSkillSoulDeckTog()
	{
		// The arrow is rotated 180 degrees on X while the list is open and back to 0 when it is
		// closed.
		if (SkillSoulDeckTog.value)
			SkillDeckArrow.transform.localEulerAngles = new Vector3(180f, 0f);
		else if (!SkillSoulDeckTog.value)
			SkillDeckArrow.transform.localEulerAngles = new Vector3(0f, 0f);
		
		SkillDeckSelect.SetActive(SkillSoulDeckTog.value);
		
		// All entries are reinitialized on every toggle, and then the current deck's entry is
		// disabled to mark it. For example, deck 3 disables entry 2.
		for (int i = 0; i < SkillSoulDeckInfo.Length; i++)
		{
			SkillSoulDeckInfo[i].InitDeckInfo(i, SLOT_STATE.ACTIVE);
		}
		
		SkillSoulDeckInfo[m_nDeckIndex - 1].ThisBtn.isEnabled = false;
	}
	
	public void OnClickSubSoulDeckTog()
	{
		if (SubSoulDeckTog.value)
			SubDeckArrow.transform.localEulerAngles = new Vector3(180f, 0f);
		else if (!SubSoulDeckTog.value)
			SubDeckArrow.transform.localEulerAngles = new Vector3(0f, 0f);
		
		SubDeckSelect.SetActive(SubSoulDeckTog.value);
		
		// The sub deck entries share m_nDeckIndex with the skill decks, so both dropdowns mark the
		// same deck number.
		for (int i = 0; i < SubSoulDeckInfo.Length; i++)
		{
			SubSoulDeckInfo[i].InitDeckInfo(i, SLOT_STATE.PASSIVE);
		}
		
		SubSoulDeckInfo[m_nDeckIndex - 1].ThisBtn.isEnabled = false;
	}
	
	public void OnClickSkillSortTog()
	{
		if (SkillSoulSortTog.value)
			SkillSortArrow.transform.localEulerAngles = new Vector3(180f, 0f);
		else if (!SkillSoulSortTog.value)
			SkillSortArrow.transform.localEulerAngles = new Vector3(0f, 0f);
		
		SkillSortSelect.SetActive(SkillSoulSortTog.value);
		
		for (int i = 0; i < SkillSoulSortInfo.Length; i++)
		{
			SkillSoulSortInfo[i].InitSortBtn(SLOT_STATE.ACTIVE, i);
		}
		
		// The current sort entry is disabled to mark it as chosen.
		SkillSoulSortInfo[m_nSortIndex].ThisBtn.isEnabled = false;
	}
	
	public void OnClickSubSortTog()
	{
		if (SubSoulSortTog.value)
			SubSortArrow.transform.localEulerAngles = new Vector3(180f, 0f);
		else if (!SubSoulSortTog.value)
			SubSortArrow.transform.localEulerAngles = new Vector3(0f, 0f);
		
		SubSortSelect.SetActive(SubSoulSortTog.value);
		
		for (int i = 0; i < SubSoulSortInfo.Length; i++)
		{
			SubSoulSortInfo[i].InitSortBtn(SLOT_STATE.PASSIVE, i);
		}
		
		SubSoulSortInfo[m_nSortIndex].ThisBtn.isEnabled = false;
	}
	
	public void OnClickSubSoulStone()
	{
		// Unlike the other popups, this one's reference is not stored on SoulControl.
		GameObject goSoulPartsGainPopup = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
		goSoulPartsGainPopup.transform.parent = SoulControl.GetInstance().transform;
		goSoulPartsGainPopup.transform.localPosition = Vector3.zero;
		goSoulPartsGainPopup.transform.localScale = Vector3.one;
		goSoulPartsGainPopup.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(303000021);
	}
	
	/// <summary>
	/// GetComponentsInChildren without includeInactive returns only colliders on active objects.
	/// Colliders under inactive children therefore keep their state, both here and in AllDeactive.
	/// </summary>
	public void AllActive()
	{
		BoxCollider[] collider = gameObject.GetComponentsInChildren<BoxCollider>();
		
		for (int i = 0; i < collider.Length; i++)
		{
			collider[i].enabled = true;
		}
	}
	
	public void AllDeactive()
	{
		 BoxCollider[] collider = gameObject.GetComponentsInChildren<BoxCollider>();
		
		for (int i = 0; i < collider.Length; i++)
		{
			collider[i].enabled = false;
		}
	}
	
	/// <summary>
	/// Records the picked entry as a one-based deck number and re-enables every other entry of the
	/// matching kind; the picked entry is left as it is. For example, nIndex 2 sets m_nDeckIndex to
	/// 3.
	/// </summary>
	public void SetDeckBtnState(SLOT_STATE eType, int nIndex)
	{
		m_nDeckIndex = nIndex + 1;
		
		SelectDeckInfo[] DeckInfoArray = new SelectDeckInfo[5];
		
		if (SLOT_STATE.ACTIVE == eType)
			DeckInfoArray = SkillSoulDeckInfo;
		else if (SLOT_STATE.PASSIVE == eType)
			DeckInfoArray = SubSoulDeckInfo;
		
		for (int i = 0; i < DeckInfoArray.Length; i++)
		{
			if (i != nIndex)
				DeckInfoArray[i].ThisBtn.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Stores the choice in SoulMgr and re-enables the other entries of that kind. m_nSortIndex
	/// itself is not updated here; it reloads from SoulMgr on the next tab switch.
	/// </summary>
	public void SetSortBtnState(SLOT_STATE eType, int nIndex)
	{
		GAME.GetInstance().SoulMgr.SetSoulSortIndex(eType, nIndex);
		
		if (SLOT_STATE.ACTIVE == eType)
		{
			for (int i = 0; i < SkillSoulSortInfo.Length; i++)
			{
				if (i != nIndex)
					SkillSoulSortInfo[i].ThisBtn.isEnabled = true;
			}
		}
		else if (SLOT_STATE.PASSIVE == eType)
		{
			for (int i = 0; i < SubSoulSortInfo.Length; i++)
			{
				if (i != nIndex)
					SubSoulSortInfo[i].ThisBtn.isEnabled = true;
			}
		}
	}
	
	public void OnClickGameGuide()
	{
		// The guide popup's reference is kept on AnimateUI.CommonRule rather than on SoulControl.
		GameObject goSoulGameGuide = (GameObject)ResManager.Instance.Load("UI/UI_CommonRule");
		goSoulGameGuide.transform.parent = SoulControl.GetInstance().transform;
		goSoulGameGuide.transform.localScale = Vector3.one;
		goSoulGameGuide.transform.localPosition = Vector3.zero;
		
		goSoulGameGuide.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.SOUL);
		AnimateUI.GetInstance().CommonRule = goSoulGameGuide;
	}
	
	public void SetResetActiveSoul()
	{
		// Rebuilds the skill grid from SoulMgr's current equipped and deactivated lists.
		ActiveTable.InitSkillSoulGrid(0);
	}
	
	/// <summary>
	/// Maps sort indexes 0-3 to their labels. Any other index returns an empty string, which leaves
	/// the sort toggle's title blank.
	/// </summary>
	public string InitSkillSortString(int nIndex)
	{
		if (0 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_094");
		else if (1 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_095");
		else if (2 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_096");
		else if (3 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_097");
		else
			return string.Empty;
	}
	
	/// <summary>
	/// Maps sort indexes 0-4 to their labels. Any other index returns an empty string.
	/// </summary>
	public string InitSubSortString(int nIndex)
	{
		if (0 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_015");
		else if (1 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_016");
		else if (2 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_017");
		else if (3 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_018");
		else if (4 == nIndex)
			return Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_019");
		else
			return string.Empty;
	}

	/// <summary>
	/// Sets the three tab button titles. InitFunction calls it before opening a tab.
	/// </summary>
	void InitString()
	{
		ActiveBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_LABEL_005");
		SubBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_LABEL_006");
		SoulEquipBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_090");
	}
}
