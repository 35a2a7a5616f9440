/*
 * Sets up and handles clicks for one tab button that InventoryTabGrid creates. InitTab records the
 * inventory type and index, tags the object name with the index and picks the icon sprite, and for
 * three-tab rows a label too. The click handlers switch between the armor info panel and the item
 * list, then pass the selection to the parent EquipControl or InventoryTabGrid. OnClickSubTab
 * reads ItemMgr.MainTabIndex to decide which of these paths to take.
 */
using CALRERO;
using System;
using UnityEngine;

public class InventoryTabInfo : MonoBehaviour
{
	public UISprite Title;

	public UISprite ActionIcon;

	public UILabel m_kLabel;

	/// <summary>
	/// Position within the row as given at creation. InitTab's later remapping of its parameter
	/// does not change this value.
	/// </summary>
	private int m_nTabIndex;

	private INVEN_TYPE m_eInvenType = INVEN_TYPE.MAX;

	/// <summary>
	/// iTabCount == 3 marks a main row, since sub rows have 4, 7 or 5 tabs. A main row gets fixed
	/// icons and localized labels, while a sub row gets only an icon computed from its index.
	/// </summary>
	public void InitTab(INVEN_TYPE eInvenType, int iTabCount, int nIndex)
	{
		this.m_eInvenType = eInvenType;
		this.m_nTabIndex = nIndex;
		if (this.ActionIcon != null)
		{
			this.ActionIcon.enabled = false;
		}
		// The name must contain '(': otherwise LastIndexOf returns -1 and Insert throws. Example:
		// 'Tab(Clone)' with index 1 becomes 'Tab1(Clone)'.
		int count = this.gameObject.name.LastIndexOf("(");
		this.gameObject.name = this.gameObject.name.Insert(count, nIndex.ToString());
		string text = string.Empty;
		if (eInvenType == INVEN_TYPE.INVEN_WEAPON)
		{
			switch (nIndex)
			{
			case 0:
				text = "equip_tabicon_01";
				this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_002");
				break;
			case 1:
				text = "equip_tabicon_07";
				this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_007");
				break;
			case 2:
				text = "equip_tabicon_06";
				this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_COSTUME_EQUIPSLOT");
				break;
			}
		}
		else if (eInvenType == INVEN_TYPE.INVEN_ARMOR)
		{
			if (iTabCount == 3)
			{
				switch (nIndex)
				{
				case 0:
					text = "equip_tabicon_02";
					this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_LABEL_013");
					break;
				case 1:
					text = "equip_tabicon_09";
					this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_LABEL_012");
					break;
				case 2:
					text = "equip_tabicon_17";
					this.m_kLabel.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_008");
					break;
				}
			}
			else
			{
				// Maps the sub tab index onto the icon numbering, using ItemMgr.MainTabIndex,
				// which must already hold the main tab. Main tab 0 (4 tabs): index 0 becomes 1,
				// icon 02. Main tab 1 (7 tabs): index 0 becomes 18, icon 19; index 1 becomes 7,
				// icon 08. Main tab 2 (5 tabs): index 0 becomes 18, icon 19; index 1 becomes 13,
				// icon 14.
				if (GAME.GetInstance().ItemMgr.MainTabIndex == 0)
				{
					nIndex += iTabCount - 3;
				}
				else if (GAME.GetInstance().ItemMgr.MainTabIndex == 1)
				{
					if (nIndex == 0)
					{
						nIndex = 18;
					}
					else
					{
						nIndex += iTabCount - 1;
					}
				}
				else if (GAME.GetInstance().ItemMgr.MainTabIndex == 2)
				{
					if (nIndex == 0)
					{
						nIndex = 18;
					}
					else
					{
						nIndex += iTabCount + 7;
					}
				}
				// Values up to 8 give icon numbers up to 9, which get a leading zero. So 7 gives
				// equip_tabicon_08 and 12 gives equip_tabicon_13.
				text = string.Format("{0}{1}", (nIndex <= 8) ? "equip_tabicon_0" : "equip_tabicon_", nIndex + 1);
			}
		}
		this.Title.spriteName = text;
	}

	public void SetActionTab(bool bAction)
	{
		if (this.ActionIcon != null)
		{
			this.ActionIcon.enabled = bAction;
		}
	}

	/// <summary>
	/// For armor tab 0, the click is ignored unless TutorialManager.CheckOpen passes. Weapon rows
	/// pass the index to EquipControl.ChangeSubTab and hide its second select object. Armor rows
	/// first call StartArmorEnchant. Tab 0 then shows the armor info panel for the character's item
	/// of that tab type and highlights equip slot 0, while other tabs show the item list before
	/// changing tab.
	/// </summary>
	public void OnClickMainTab()
	{
		if (this.m_eInvenType == INVEN_TYPE.INVEN_ARMOR && this.m_nTabIndex == 0 && !TutorialManager.GetInstance().CheckOpen(20100, true))
		{
			return;
		}
		if (this.m_eInvenType == INVEN_TYPE.INVEN_WEAPON)
		{
			this.gameObject.GetComponentInParent<EquipControl>().ChangeSubTab(this.m_nTabIndex, 0);
			InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().m_kSelectObjects[1].SetActive(false);
		}
		else
		{
			InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().StartArmorEnchant();
			if (this.m_nTabIndex == 0)
			{
				this.gameObject.GetComponentInParent<EquipControl>().ChangeSubTab(this.m_nTabIndex, 0);
				AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kInvenItemList.SetActive(false);
				AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kArmorInfo.SetActive(true);
				Item itemToTabType = GAME.GetInstance().getSelectedCharacterInfo().GetItemToTabType(this.m_nTabIndex);
				InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(itemToTabType, false, false);
				InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot[0].GetComponent<EquipSlotInfo>().SelectImage.enabled = true;
			}
			else
			{
				AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kArmorInfo.SetActive(false);
				AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kInvenItemList.SetActive(true);
				this.gameObject.GetComponentInParent<EquipControl>().ChangeSubTab(this.m_nTabIndex, 0);
			}
		}
	}

	/// <summary>
	/// Armor only. Under main tab 0 it moves the selection without refreshing the grid, shows armor
	/// info for the matching equipped item and highlights the equip slot whose index equals this
	/// tab. Otherwise it shows the item list and calls SelectTab, which rebuilds and redraws the
	/// items.
	/// </summary>
	public void OnClickSubTab()
	{
		if (this.m_eInvenType != INVEN_TYPE.INVEN_ARMOR)
		{
			return;
		}
		InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().StartArmorEnchant();
		if (GAME.GetInstance().ItemMgr.MainTabIndex == 0)
		{
			this.gameObject.GetComponentInParent<InventoryTabGrid>().ChangeSubTab(this.m_nTabIndex);
			AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kInvenItemList.SetActive(false);
			AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>().m_kArmorInfo.SetActive(true);
			Item itemToTabType = GAME.GetInstance().getSelectedCharacterInfo().GetItemToTabType(this.m_nTabIndex);
			InventoryControl.GetInstance().m_kArmorInfo.GetComponent<ArmorInfo>().InitArmorInfo(itemToTabType, false, false);
			GameObject[] equipSlot = InventoryControl.GetInstance().CharacterInfo.GetComponent<CharacterInfoControl>().EquipSlot.GetComponent<EquipSlotControl>().EquipSlot;
			// Stops before the last slot, so that slot's highlight is left unchanged.
			for (int i = 0; i < equipSlot.Length - 1; i++)
			{
				if (this.m_nTabIndex == i)
				{
					equipSlot[i].GetComponent<EquipSlotInfo>().SelectImage.enabled = true;
				}
				else
				{
					equipSlot[i].GetComponent<EquipSlotInfo>().SelectImage.enabled = false;
				}
			}
		}
		else
		{
			InventoryControl component = AnimateUI.GetInstance().Inventory.GetComponent<InventoryControl>();
			component.m_kInvenItemList.SetActive(true);
			component.m_kArmorInfo.SetActive(false);
			this.gameObject.GetComponentInParent<InventoryTabGrid>().SelectTab(this.m_nTabIndex);
			if (GAME.GetInstance().ItemMgr.MainTabIndex == 0 && this.m_nTabIndex == 0)
			{
				component.Equip.GetComponent<EquipControl>().DissambleBtn.SetActive(true);
			}
			else
			{
				component.Equip.GetComponent<EquipControl>().DissambleBtn.SetActive(false);
			}
		}
	}
}
