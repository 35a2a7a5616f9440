using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The equipment slots of the inventory's character panel, filled with what the selected
/// character wears in the list the inventory shows.
/// </summary>
public class EquipSlotControl : MonoBehaviour
{
	public GameObject[] EquipSlot;

	public void InitEquipWIndow(List<Item> equipItems, bool bClearSelect, INVEN_TYPE eInvenType, INVEN_MAIN_TAB eMainTab)
	{
		for (int i = 0; i < this.EquipSlot.Length; i++)
		{
			EquipSlotInfo slot = this.EquipSlot[i].GetComponent<EquipSlotInfo>();
			slot.SlotIndex = i;
			slot.SetSlotItem(null);
			if (bClearSelect)
			{
				slot.SelectImage.enabled = false;
			}
		}
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		for (int i = 0; i < equipItems.Count; i++)
		{
			// The weapon and armour inventories place an item in its slot by different lookups.
			int index = (eInvenType == INVEN_TYPE.INVEN_WEAPON) ? itemMgr.getEquipItemIndex(eMainTab, equipItems[i].nItemID) : itemMgr.GetTabItemType(eMainTab, equipItems[i].nItemID);
			if (index >= 0 && index < this.EquipSlot.Length)
			{
				this.EquipSlot[index].GetComponent<EquipSlotInfo>().SetSlotItem(equipItems[i]);
			}
		}
	}
}
