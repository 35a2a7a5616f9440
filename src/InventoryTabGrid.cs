/*
 * Builds and drives one row of inventory tab buttons under a UIGrid, and fills the item list for
 * the selected tab. InitInventoryTab picks a prefab, a tab count and a layout from the inventory
 * type and main tab. CreateTabList then replaces the old buttons and sets up each one through
 * InventoryTabInfo. A selected tab is shown by disabling its button and moving m_kSelectObject
 * over it, and the chosen indices are written to GAME's ItemMgr. CheckSubTab, SelectTab and
 * SelectedItem read ItemMgr.MainTabIndex back, so the main tab must be stored before a sub tab is
 * selected. SelectTab rebuilds m_listItems and redraws the InventoryItemGrid, and SetSellTarget
 * reads the same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using UnityEngine;

public class InventoryTabGrid : MonoBehaviour
{
	/// <summary>
	/// Index into m_listTab of the selected tab. It is reset to 0 whenever tabs are rebuilt, and it
	/// names both the button to re-enable and the current selection.
	/// </summary>
	private int m_nTabIndex;

	/// <summary>
	/// Selection marker. Its size is set for each layout in InitInventoryTab, and it is moved over
	/// the selected button.
	/// </summary>
	public UISprite m_kSelectObject;

	/// <summary>
	/// Items for the current tab. SelectedItem rebuilds this list on every SelectTab, and
	/// SetSellTarget and ItemList read it.
	/// </summary>
	private List<Item> m_listItems = new List<Item>();

	private List<GameObject> m_listTab = new List<GameObject>();

	/// <summary>
	/// Holds MAX until InitInventoryTab stores the real inventory type.
	/// </summary>
	private INVEN_TYPE m_eInvenType = INVEN_TYPE.MAX;

	/// <summary>
	/// Six character-level thresholds, one per accessory sub tab. Start loads them and CheckSubTab
	/// scans them.
	/// </summary>
	private int[] iAccessoryIndexArray = new int[6];

	public List<Item> ItemList
	{
		get
		{
			return this.m_listItems;
		}
	}

	public List<GameObject> TabList
	{
		get
		{
			return this.m_listTab;
		}
	}

	public int TabIndex
	{
		get
		{
			return this.m_nTabIndex;
		}
	}

	private void Start()
	{
		for (int i = 0; i < 6; i++)
		{
			// Keys run from DEF_ACCESSORY_TAB_INDEX1 to DEF_ACCESSORY_TAB_INDEX6, so slot i holds
			// the threshold whose key ends in i + 1.
			this.iAccessoryIndexArray[i] = Data.GetConstInt(new StringBuilder().Append("DEF_ACCESSORY_TAB_INDEX").Append(i + 1).ToString());
		}
	}

	/// <summary>
	/// Weapon inventories and the armor main row get three UI_EquipMainTab buttons. An armor sub
	/// row gets 4, 7 or 5 buttons for the weapon, cape or costume main tab. For sub rows the grid
	/// is shifted left and cellWidth is set so the row fits, and the marker is made slightly
	/// narrower than a cell. Any other main tab leaves the count at 0 and the path empty, so no
	/// buttons are created.
	/// </summary>
	public void InitInventoryTab(INVEN_TYPE eInvenType, INVEN_TAB_TYPE eType, INVEN_MAIN_TAB eMainTab = INVEN_MAIN_TAB.WEAPON_TAB_MAX, bool bFirst = true)
	{
		this.m_eInvenType = eInvenType;
		int num = 0;
		string text = string.Empty;
		if (eInvenType == INVEN_TYPE.INVEN_WEAPON)
		{
			num = 3;
			text = "UI/UI_EquipMainTab";
			this.m_kSelectObject.transform.localPosition = this.gameObject.transform.localPosition;
			this.m_kSelectObject.width = 166;
			this.m_kSelectObject.height = 44;
		}
		else if (eInvenType == INVEN_TYPE.INVEN_ARMOR)
		{
			if (eType == INVEN_TAB_TYPE.INVEN_TAB_MAIN)
			{
				num = 3;
				text = "UI/UI_EquipMainTab";
				this.m_kSelectObject.transform.localPosition = this.gameObject.transform.localPosition;
				this.m_kSelectObject.width = 166;
				this.m_kSelectObject.height = 44;
			}
			else if (eType == INVEN_TAB_TYPE.INVEN_TAB_SUB)
			{
				UIGrid component = this.gameObject.GetComponent<UIGrid>();
				if (eMainTab == INVEN_MAIN_TAB.WEAPON_TAB_WEAPON)
				{
					num = 4;
					text = "UI/UI_EquipArmorTab";
					// Only x changes; y and z keep the grid's current values.
					component.transform.localPosition = new Vector3(-35f, component.transform.localPosition.y, component.transform.localPosition.z);
					component.cellWidth = 156f;
					this.m_kSelectObject.width = 155;
					this.m_kSelectObject.height = 56;
				}
				else if (eMainTab == INVEN_MAIN_TAB.WEAPON_TAB_CAPE)
				{
					num = 7;
					text = "UI/UI_EquipSubTab";
					component.transform.localPosition = new Vector3(-71f, component.transform.localPosition.y, component.transform.localPosition.z);
					component.cellWidth = 90f;
					this.m_kSelectObject.width = 89;
					this.m_kSelectObject.height = 56;
				}
				else if (eMainTab == INVEN_MAIN_TAB.WEAPON_TAB_COSTUM)
				{
					num = 5;
					text = "UI/UI_ETCSubTab";
					component.transform.localPosition = new Vector3(-52f, component.transform.localPosition.y, component.transform.localPosition.z);
					component.cellWidth = 126f;
					this.m_kSelectObject.width = 103;
					this.m_kSelectObject.height = 56;
				}
				this.m_kSelectObject.transform.localPosition = this.gameObject.transform.localPosition;
			}
		}
		// Resets the index without touching any button state, because the old buttons are
		// destroyed next.
		this.m_nTabIndex = 0;
		this.CreateTabList(text, num, eInvenType, eType, eMainTab);
	}

	/// <summary>
	/// Loads the prefab path once per tab and parents each result under this grid at unit scale.
	/// Reposition is called once, after all buttons are added. With a count of 0 the loop is
	/// skipped and an empty list is returned.
	/// </summary>
	private List<GameObject> CreateTabPrefab(string _szString, int _nCount)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < _nCount; i++)
		{
			GameObject gameObject = ResManager.Instance.Load(_szString) as GameObject;
			gameObject.transform.parent = this.gameObject.transform;
			gameObject.transform.localScale = Vector3.one;
			list.Add(gameObject);
		}
		this.gameObject.GetComponent<UIGrid>().Reposition();
		return list;
	}

	/// <summary>
	/// Replaces the current buttons. It destroys the old ones, resets the sibling AddItem component
	/// to the new count and builds the new set. Each InventoryTabInfo then receives the inventory
	/// type, the total count and its own index.
	/// </summary>
	private void CreateTabList(string _szString, int nCount, INVEN_TYPE eInvenType, INVEN_TAB_TYPE eType, INVEN_MAIN_TAB eMainTab)
	{
		for (int i = 0; i < this.m_listTab.Count; i++)
		{
			// DestroyImmediate removes the child at once, so the Reposition in CreateTabPrefab
			// lays out only the new buttons. A deferred Destroy would keep the old children until
			// the end of the frame.
			UnityEngine.Object.DestroyImmediate(this.m_listTab[i]);
		}
		this.m_listTab.Clear();
		this.gameObject.GetComponent<AddItem>().DestroyAllItem();
		this.gameObject.GetComponent<AddItem>().ItemCount = nCount;
		this.m_listTab = this.CreateTabPrefab(_szString, nCount);
		// This is -1 unless eMainTab is the cape tab. Otherwise it is the number of level
		// thresholds reached, which decides how many accessory sub tabs stay usable.
		int num = this.CheckSubTab(eMainTab);
		for (int i = 0; i < this.m_listTab.Count; i++)
		{
			this.m_listTab[i].GetComponent<InventoryTabInfo>().InitTab(eInvenType, nCount, i);
			if (this.m_eInvenType == INVEN_TYPE.INVEN_ARMOR && eType == INVEN_TAB_TYPE.INVEN_TAB_SUB)
			{
				// Tab i is locked when i > num. Example: num = 2 leaves tabs 0 to 2 active and
				// dims tabs 3 to 6, while num = 0 leaves only tab 0. A locked button gets a 0.3
				// alpha icon, swapped sprites and no collider, so it cannot be clicked.
				if (num != -1 && num + 1 <= i)
				{
					this.m_listTab[i].transform.GetChild(1).GetComponent<UISprite>().alpha = 0.3f;
					this.m_listTab[i].GetComponent<UIButton>().disabledSprite = "btn_tab";
					this.m_listTab[i].GetComponent<UIButton>().normalSprite = "btn_tab_now";
					this.m_listTab[i].GetComponent<UIButton>().collider.enabled = false;
				}
				else
				{
					// A usable tab shows btn_tab normally and btn_tab_now while disabled, which is
					// how the selected tab is drawn.
					this.m_listTab[i].GetComponent<UIButton>().normalSprite = "btn_tab";
					this.m_listTab[i].GetComponent<UIButton>().disabledSprite = "btn_tab_now";
				}
			}
		}
	}

	/// <summary>
	/// Returns the same sub tab counts InitInventoryTab uses: 4, 7 and 5 for weapon, cape and
	/// costume, and 0 for anything else.
	/// </summary>
	private int GetSubTabCount(INVEN_MAIN_TAB eSubTab)
	{
		int result = 0;
		if (eSubTab == INVEN_MAIN_TAB.WEAPON_TAB_WEAPON)
		{
			result = 4;
		}
		else if (eSubTab == INVEN_MAIN_TAB.WEAPON_TAB_CAPE)
		{
			result = 7;
		}
		else if (eSubTab == INVEN_MAIN_TAB.WEAPON_TAB_COSTUM)
		{
			result = 5;
		}
		return result;
	}

	/// <summary>
	/// Coroutine that waits one frame and then selects the tab. For tab 0 of the armor main row it
	/// also marks sub tab 0 and swaps the item list for the armor info panel, showing the
	/// character's item for tab type 0. It then closes the indicator and plays the inventory move
	/// animation.
	/// </summary>
	private IEnumerator DelayedSelectTab(INVEN_TYPE eInvenType, INVEN_TAB_TYPE eTabType, int index)
	{
		yield return null;
		this.SelectTab(index);
		if (eInvenType == INVEN_TYPE.INVEN_ARMOR && eTabType == INVEN_TAB_TYPE.INVEN_TAB_MAIN && index == 0)
		{
			// GetComponentInParent checks this object first, so this call can resolve to this same
			// grid.
			this.gameObject.GetComponentInParent<InventoryTabGrid>().ChangeSubTab(0);
			AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kInvenItemList.SetActive(false);
			AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kArmorInfo.SetActive(true);
			Item itemToTabType = GAME.GetInstance().getSelectedCharacterInfo().GetItemToTabType(0);
			InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(itemToTabType, false, false);
			GAME.GetInstance().CloseIndicator(true);
			AnimateUI.GetInstance().PlayForward(UI_ANIMATION.INVENTORY_MOVE, false);
		}
	}

	/// <summary>
	/// Moves the selection within the main row. It re-enables the old button and disables the new
	/// one to show it selected. It then moves the marker and stores the index in
	/// ItemMgr.MainTabIndex for the other methods to read. There is no range check, so an index
	/// outside m_listTab throws.
	/// </summary>
	public void ChangeMainTab(int iIndex)
	{
		this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = true;
		this.m_nTabIndex = iIndex;
		this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = false;
		// Each tab is parented to this grid (see CreateTabPrefab), so the grid's local offset is
		// added to the tab's local position.
		this.m_kSelectObject.transform.localPosition = this.m_listTab[this.m_nTabIndex].transform.localPosition + this.m_listTab[this.m_nTabIndex].transform.parent.localPosition;
		GAME.GetInstance().ItemMgr.MainTabIndex = this.m_nTabIndex;
	}

	/// <summary>
	/// Rebuilds the row under a newly chosen main tab. For index 0 or 1 it first refreshes the
	/// equip slot window from the character's equipped items: the accessory list for armor index 1,
	/// otherwise the equip list. Index 2 skips that step. Armor inventories then get the sub row
	/// for iIndex and weapon inventories get the main row again. Finally iSubTab is selected, which
	/// also refreshes the item grid.
	/// </summary>
	public void SelectMainTab(int iIndex, int iSubTab = 0)
	{
		for (int i = 0; i < this.m_listTab.Count; i++)
		{
			UnityEngine.Object.DestroyImmediate(this.m_listTab[i]);
		}
		E_ITEM_LIST_TYPE listType = E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
		if (iIndex != 2)
		{
			if (this.m_eInvenType == INVEN_TYPE.INVEN_WEAPON)
			{
				listType = E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
			}
			else if (iIndex == 0)
			{
				listType = E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
			}
			else if (iIndex == 1)
			{
				listType = E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY;
			}
			InventoryControl.GetInstance().CharacterInfo.GetComponentInChildren<EquipSlotControl>().InitEquipWIndow(GAME.GetInstance().getSelectedCharacterInfo().GetEquipItems(listType), false, this.m_eInvenType, (INVEN_MAIN_TAB)iIndex);
		}
		this.m_listTab.Clear();
		// The old buttons were already destroyed above, so the destroy loop in CreateTabList finds
		// an empty list.
		this.InitInventoryTab(this.m_eInvenType, (this.m_eInvenType != INVEN_TYPE.INVEN_WEAPON) ? INVEN_TAB_TYPE.INVEN_TAB_SUB : INVEN_TAB_TYPE.INVEN_TAB_MAIN, (INVEN_MAIN_TAB)iIndex, false);
		this.GetComponent<UIGrid>().Reposition();
		this.SelectTab(iSubTab);
	}

	/// <summary>
	/// Scans the thresholds from the last entry down and stops at the first one the selected
	/// character's level reaches, returning its position plus one. It returns 0 if none is reached
	/// and -1 for any tab other than cape, meaning no lock. Example: with indices 5, 4 and 3 unmet
	/// and index 2 met, the result is 3.
	/// </summary>
	private int CheckSubTab(INVEN_MAIN_TAB eMainTab)
	{
		int result;
		if (eMainTab != INVEN_MAIN_TAB.WEAPON_TAB_CAPE)
		{
			result = -1;
		}
		else
		{
			int result2 = 0;
			for (int i = this.iAccessoryIndexArray.Length - 1; i >= 0; i--)
			{
				if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= this.iAccessoryIndexArray[i])
				{
					result2 = i + 1;
					break;
				}
			}
			result = result2;
		}
		return result;
	}

	/// <summary>
	/// Moves the selection like SelectTab, but does not refresh the item grid or check the
	/// inventory type. The new index is stored in ItemMgr.CurrentTabIndex.
	/// </summary>
	public void ChangeSubTab(int iSubTab)
	{
		int num = this.CheckSubTab((INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex);
		// The previous button is re-enabled only when no lock applies (num < 0) or the new index
		// lies inside the unlocked range (num >= iSubTab). Otherwise it stays disabled.
		if (num >= iSubTab || num < 0)
		{
			this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = true;
		}
		this.m_nTabIndex = iSubTab;
		GAME.GetInstance().ItemMgr.CurrentTabIndex = this.m_nTabIndex;
		this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = false;
		this.m_kSelectObject.transform.localPosition = this.m_listTab[this.m_nTabIndex].transform.localPosition + this.m_listTab[this.m_nTabIndex].transform.parent.localPosition;
	}

	/// <summary>
	/// Full sub tab selection. It updates button states and the marker as ChangeSubTab does. It
	/// then rebuilds m_listItems for the stored main tab and this sub tab, and redraws the
	/// InventoryItemGrid on the parent EquipControl.
	/// </summary>
	public void SelectTab(int iSubTab)
	{
		if (this.m_eInvenType == INVEN_TYPE.INVEN_ARMOR)
		{
			int num = this.CheckSubTab((INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex);
			if (num >= iSubTab || num < 0)
			{
				this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = true;
			}
		}
		this.m_nTabIndex = iSubTab;
		GAME.GetInstance().ItemMgr.CurrentTabIndex = this.m_nTabIndex;
		this.m_listTab[this.m_nTabIndex].GetComponent<UIButton>().isEnabled = false;
		this.m_kSelectObject.transform.localPosition = this.m_listTab[this.m_nTabIndex].transform.localPosition + this.m_listTab[this.m_nTabIndex].transform.parent.localPosition;
		InventoryItemGrid component = this.gameObject.GetComponentInParent<EquipControl>().ItemGrid.GetComponent<InventoryItemGrid>();
		// Sets the grid's y to 10.5 and keeps x. The two-argument Vector3 constructor sets z to 0.
		component.transform.localPosition = new Vector3(component.transform.localPosition.x, 10.5f);
		if (component.ItemArray.Count > 0)
		{
			this.m_listItems.Clear();
		}
		this.SelectedItem((INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex, iSubTab);
		// For armor under main tab 0, m_listItems is refreshed but the grid is not reinitialized.
		// In that case InventoryTabInfo.OnClickSubTab shows the armor info panel instead of the
		// item list.
		if (this.m_eInvenType == INVEN_TYPE.INVEN_ARMOR && GAME.GetInstance().ItemMgr.MainTabIndex == 0)
		{
			return;
		}
		component.GetComponent<InventoryItemGrid>().InitInventoryGrid(this.m_eInvenType, iSubTab);
	}

	/// <summary>
	/// Appends items to the shared ItemMgr.SellItems by enchant grade: bToggles[i] selects grade i
	/// + 1, so {false, true} adds only grade 2 items. With bCurrentTab the source is m_listItems
	/// and equipped items are skipped. Otherwise the source is the character's equipable items,
	/// with no equip check. SellItems is not cleared here, so entries from earlier calls remain.
	/// </summary>
	public List<Item> SetSellTarget(bool bCurrentTab, bool[] bToggles)
	{
		if (bCurrentTab)
		{
			for (int i = 0; i < bToggles.Length; i++)
			{
				if (bToggles[i])
				{
					for (int j = 0; j < this.m_listItems.Count; j++)
					{
						if (this.m_listItems[j].nEnchantGrade == i + 1 && !this.m_listItems[j].bEqiup)
						{
							GAME.GetInstance().ItemMgr.SellItems.Add(this.m_listItems[j]);
						}
					}
				}
			}
			return GAME.GetInstance().ItemMgr.SellItems;
		}
		if (bCurrentTab)
		{
			return null;
		}
		List<Item> equipableItems = GAME.GetInstance().getSelectedCharacterInfo().GetEquipableItems();
		for (int k = 0; k < bToggles.Length; k++)
		{
			if (bToggles[k])
			{
				for (int l = 0; l < equipableItems.Count; l++)
				{
					if (equipableItems[l].nEnchantGrade == k + 1)
					{
						GAME.GetInstance().ItemMgr.SellItems.Add(equipableItems[l]);
					}
				}
			}
		}
		return GAME.GetInstance().ItemMgr.SellItems;
	}

	/// <summary>
	/// Rebuilds m_listItems for one tab. Weapon inventories keep equip-list items whose equip type
	/// matches ItemMgr.MainTabIndex (0 weapon, 1 cape, 2 costume). Armor inventories take the
	/// equip, accessory or ETC list by main tab index and filter it in the loop below. Weapon
	/// inventories keep every item they collected.
	/// </summary>
	private void SelectedItem(INVEN_MAIN_TAB eMainTab, int nIndex)
	{
		this.m_listItems.Clear();
		List<Item> list = new List<Item>();
		if (this.m_eInvenType == INVEN_TYPE.INVEN_WEAPON)
		{
			List<Item> itemList = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
			for (int i = 0; i < itemList.Count; i++)
			{
				E_ITEM_EQUIP_TYPE itemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(itemList[i].nItemID);
				if (itemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON && GAME.GetInstance().ItemMgr.MainTabIndex == 0)
				{
					list.Add(itemList[i]);
				}
				else if (itemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE && GAME.GetInstance().ItemMgr.MainTabIndex == 1)
				{
					list.Add(itemList[i]);
				}
				else if (itemEquipType == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME && GAME.GetInstance().ItemMgr.MainTabIndex == 2)
				{
					list.Add(itemList[i]);
				}
			}
			if (GAME.GetInstance().ItemMgr.MainTabIndex == 1)
			{
				itemList = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC);
				// For main tab 1, ETC items of class ItemClass_Use are added as well. FindAll
				// returns a new list, so the ETC list it reads from is not altered.
				itemList = itemList.FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemClassStrByID(item.nItemID) == "ItemClass_Use");
				for (int j = 0; j < itemList.Count; j++)
				{
					list.Add(itemList[j]);
				}
			}
		}
		else if (GAME.GetInstance().ItemMgr.MainTabIndex == 0)
		{
			list = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
		}
		else if (GAME.GetInstance().ItemMgr.MainTabIndex == 1)
		{
			list = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY);
		}
		else if (GAME.GetInstance().ItemMgr.MainTabIndex == 2)
		{
			list = GAME.GetInstance().ItemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC);
		}
		for (int k = 0; k < list.Count; k++)
		{
			if (this.m_eInvenType == INVEN_TYPE.INVEN_ARMOR)
			{
				int itemType = GAME.GetInstance().ItemMgr.GetTabItemType(eMainTab, list[k].nItemID);
				// Armor lists leave out the item whose ID equals the DEF_ULTIMATE_BRAKE constant
				// and every ItemClass_Use item.
				if (list[k].nItemID == Data.GetConstInt("DEF_ULTIMATE_BRAKE"))
				{
					continue;
				}
				if (GAME.GetInstance().ItemMgr.GetItemClassStrByID(list[k].nItemID) == "ItemClass_Use")
				{
					continue;
				}
				// Outside the weapon main tab, sub tab 0 lists every remaining item. Otherwise an
				// item appears only on the sub tab equal to its GetTabItemType value.
				if (eMainTab != INVEN_MAIN_TAB.WEAPON_TAB_WEAPON && nIndex == 0)
				{
					this.m_listItems.Add(list[k]);
				}
				else if (nIndex == itemType)
				{
					this.m_listItems.Add(list[k]);
				}
			}
			else
			{
				this.m_listItems.Add(list[k]);
			}
		}
	}

	/// <summary>
	/// Shows or hides one tab's action icon. iTabIndex must lie inside m_listTab.
	/// </summary>
	public void SetActionTab(int iTabIndex, bool bAction)
	{
		this.m_listTab[iTabIndex].GetComponent<InventoryTabInfo>().SetActionTab(bAction);
	}
}
