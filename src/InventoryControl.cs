/*
 * Drives the inventory screen and is the object that other controls look up through GetInstance.
 * OnEnable registers the static instance, and OnDisable clears it only if it still points here, so
 * GetInstance returns null while no inventory screen is active. GradeSellControl tests that null
 * to choose its mode. InitInventory records the inventory type, initialises the character-info and
 * equip panels, sets the title and background, and starts AnchorFix one frame later. The remaining
 * methods refresh stats, rebuild the character model and choose which equip action tab is shown,
 * all reading shared state through GAME.GetInstance().
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class InventoryControl : MonoBehaviour 
{
	public GameObject	Equip;
	public GameObject	CharacterInfo;
	public GameObject	ReturnBtn;
	public GameObject	DraggablePanel;
	
	[HideInInspector] public GameObject EquipItemInfo;
	[HideInInspector] public GameObject InventoryItemInfo;
	[HideInInspector] public GameObject SellItemCntPopup;
	[HideInInspector] public GameObject GradeSellPopup;
	[HideInInspector] public GameObject EnchantInfo;
	[HideInInspector] public bool StatExtend;
	[HideInInspector] public Transform DraggablePanelTran;
	
	public GameObject m_kInvenItemList;
	public GameObject m_kArmorInfo;
	public GameObject m_kOptionChange;
	public GameObject m_kRefiningObject;
	public GameObject m_kOptionReroll;

	public GameObject BlackBG;
	
	public UILabel					InventoryTitle;
	public UILabel					noEquipTip;
	public PopupControl				m_kSimplePopup;
	
	/// <summary>
	/// MAX until InitInventory runs. CheckActionTab branches on whether this is armor.
	/// </summary>
	public CALRERO.INVEN_TYPE			m_eInvenType = CALRERO.INVEN_TYPE.MAX;
	public int[] 					iChangeItemID = new int[13];
	
	private static InventoryControl _instance = null;
	// Method for accessing to this class instance
	public static InventoryControl GetInstance()
	{
		return _instance;
	}
	
	void OnEnable()
	{
		_instance = this;
	}
	
	void OnDisable()
	{
		if(_instance == this)
		{
			_instance = null;
		}
	}
	
	/// <summary>
	/// tabIndex and subTabIndex are passed straight to EquipControl.InitEquip.
	/// </summary>
	public void InitInventory(CALRERO.INVEN_TYPE eType, int tabIndex = 0, int subTabIndex = 0)
	{
		m_eInvenType = eType;
		
		DraggablePanelTran = DraggablePanel.transform;
		
		CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(eType);
		Equip.GetComponent<EquipControl>().InitEquip(eType, tabIndex, subTabIndex);
		
		if(eType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
		{
			InventoryTitle.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_001");
		}
		else if(eType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			InventoryTitle.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_002");
		}
		
		// The black background is hidden when a mode bridge exists outside the town sub mode. In
		// every other case it is kept and moved to layer 5.
		if(ModeBridgeControl.GetInstance() != null && GAME.GetInstance().playSubMode != Block.SUB_MODE.TOWN)
		{
			BlackBG.SetActive(false);
		}
		else
		{
			NGUITools.SetLayer(BlackBG, 5);
		}
		
		StartCoroutine(AnchorFix());
		
	}
	
	/// <summary>
	/// Waits for the end of the frame so the child anchors exist, then sets each top-left anchor's
	/// x offset to the negative of its camera rect's y. When an anchor has no camera, it uses the
	/// UICamera found under AnimateUI.
	/// </summary>
	IEnumerator AnchorFix()
	{
		yield return new WaitForEndOfFrame();
		
		UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
		
		foreach(UIAnchor anchor in anchors)
		{
			if(anchor.side == UIAnchor.Side.TopLeft)
			{
				if(anchor.uiCamera != null)
				{
					anchor.relativeOffset.x = -anchor.uiCamera.rect.y;
				}
				else
				{
					UICamera anotherCamera = AnimateUI.GetInstance().GetComponentInChildren<UICamera>();
					anchor.relativeOffset.x = -anotherCamera.GetComponent<Camera>().rect.y;
				}
			}
		}
	}
	
	public void OnClickClose()
	{
		if(m_kArmorInfo != null)
		{
			m_kArmorInfo.GetComponent<ArmorInfo>().StartArmorEnchant();
		}
		
		AnimateUI.GetInstance().CloseInventory();
	}
	
	public void OnFinished_Inventory()
	{
	}
	
	/// <summary>
	/// Rebuilds item option stats for every character, then recalculates war points and refreshes
	/// the info panel. Stat arrays are indexed by nClassType - 1, so class type 1 uses index 0.
	/// </summary>
	public void ChangeItemStat( bool bVirtual = false )
	{
		for(int i=0; i<GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
		{
			int nIndex = GAME.GetInstance().accountInfo.stCharInfo[i].nClassType - 1;
			// 아이템 스텟 초기화.
			APSTAT inApStat = GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[nIndex];
			DPSTAT inDpStat = GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[nIndex];
			
			GAME.GetInstance().ItemMgr.SetItemOptionStat( inApStat, inDpStat, GAME.GetInstance().accountInfo.stCharInfo[i].stItemList );
		}
		GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint(true);
		InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
	}
	
	public void ChangeInvenCharacter()
	{
		CharacterSpawn spawner = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
		if(spawner == null) 
		{
			spawner = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
		}

		// Delete Current Player Model
		DestroyImmediate(spawner.transform.GetChild(0).gameObject);
		// Create New Player Model
		spawner.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);
		spawner.Player.GetComponent<Pawn>().initStat (GAME.GetInstance().accountInfo.convertCharData());
		// Init Character Info
		InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().InitCharacterInfo(CALRERO.INVEN_TYPE.MAX);
		
		// Init Action Tab
		InventoryControl.GetInstance().CheckActionTab(false);
	}
	
	/// <summary>
	/// Both references are nulled after destruction so later checks see them as gone.
	/// </summary>
	public void DestroyEquipItemInfo()
	{
		DestroyImmediate(EquipItemInfo);
		EquipItemInfo = null;
		
		DestroyImmediate(InventoryItemInfo);
		InventoryItemInfo = null;
	}
	
	/// <summary>
	/// Decides which equip action tab is active and whether it shows as usable.
	/// </summary>
	public void CheckActionTab( bool bStart = false )
	{
        if (m_eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
        {
			int MainIndex = GAME.GetInstance().ItemMgr.MainTabIndex;
			bool bEquipActive = CharacterInfo.GetComponent<CharacterInfoControl>().GetCheckEquipSlot();
			Equip.GetComponent<EquipControl>().SetActionTab(MainIndex, bEquipActive);
			
			List<Item> equipList = GAME.GetInstance().getSelectedCharacterInfo().GetEquipItems(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
			// With a cape equipped, tab 1 is set again from the cape's own action check,
			// overriding the first call's state for that tab.
			Item capeItem = equipList.Find(item => (GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE));
			if(capeItem != null)
			{
				bEquipActive = GAME.GetInstance().ItemMgr.CheckActionItem(capeItem);
			
				Equip.GetComponent<EquipControl>().SetActionTab(1, bEquipActive);
			}
		}
		else
		{
			int MainIndex = GAME.GetInstance().ItemMgr.MainTabIndex;
			bool bEquipActive = CharacterInfo.GetComponent<CharacterInfoControl>().GetCheckEquipSlot();
			
			// Main tab 2 is remapped. No slot item or an accessory slot gives tab 1, and any other
			// slot type gives tab 0.
			if(MainIndex == 2)
			{
				CALRERO.E_ITEM_EQUIP_TYPE eSlot = CharacterInfo.GetComponent<CharacterInfoControl>().GetSlotItemType();
				if(eSlot != CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE)
				{
					MainIndex = 0;
					
					if(eSlot == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
						MainIndex = 1;
				}
				else
				{
					MainIndex = 1;
				}
			}
			Equip.GetComponent<EquipControl>().SetActionTab(MainIndex, bEquipActive);
			
			// 장비나 악세 탭으로 바로 진입.
			if(bStart)
			{
				bEquipActive = false;
				CALRERO.E_ITEM_LIST_TYPE mainTab = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
				// With bStart, switches to the other tab. From tab 0 it checks the accessory list
				// and sets tab 1; otherwise it checks the equip list and sets tab 0.
				if( MainIndex == 0 )
				{
					MainIndex = 1;
					mainTab = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY;
				}
				else
					MainIndex = 0;
				
				List<Item> itemList = GAME.GetInstance().getSelectedCharacterInfo().GetEquipItems(mainTab);
				for(int i=0; i<itemList.Count; i++)
				{
					// Active as soon as one item passes CheckActionItem. If none pass, the
					// empty-accessory check decides.
					bEquipActive = GAME.GetInstance().ItemMgr.CheckActionItem(itemList[i]);
					if(bEquipActive)
						break;
				}
				
				if(!bEquipActive)
					bEquipActive = GAME.GetInstance().ItemMgr.CheckEmptyAccessoryAction(itemList);
				
				Equip.GetComponent<EquipControl>().SetActionTab(MainIndex, bEquipActive);
			}
		}
	}
	
	public void SetInvenCnt()
	{
		Equip.GetComponent<EquipControl>().SetInvenCnt();
	}
}
