using CALRERO;
using UnityEngine;

/// <summary>
/// The inventory's character panel: the selected character's name and level and its equipment
/// slots (EquipSlot), one of which the player has chosen.
/// </summary>
public class CharacterInfoControl : MonoBehaviour
{
	public UILabel Name;
	public UILabel Level;
	public GameObject EquipSlot;

	private INVEN_TYPE m_eInvenType = INVEN_TYPE.INVEN_WEAPON;
	private int m_nSelectedSlot;

	/// <summary>
	/// MAX refreshes the panel for the inventory already shown.
	/// </summary>
	public void InitCharacterInfo(INVEN_TYPE eInvenType)
	{
		if (eInvenType != INVEN_TYPE.MAX)
		{
			this.m_eInvenType = eInvenType;
		}
		stCharacterInfo charInfo = GAME.GetInstance().getSelectedCharacterInfo();
		this.Name.text = GAME.GetInstance().accountInfo.strAccountName;
		this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + charInfo.nLevel;
		INVEN_MAIN_TAB eMainTab = (INVEN_MAIN_TAB)GAME.GetInstance().ItemMgr.MainTabIndex;
		E_ITEM_LIST_TYPE eListType = (this.m_eInvenType == INVEN_TYPE.INVEN_WEAPON && GAME.GetInstance().ItemMgr.MainTabIndex == 1) ? E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY : E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
		this.EquipSlot.GetComponent<EquipSlotControl>().InitEquipWIndow(charInfo.GetEquipItems(eListType), false, this.m_eInvenType, eMainTab);
	}

	public void SelectSlot(int index)
	{
		GameObject[] slots = this.EquipSlot.GetComponent<EquipSlotControl>().EquipSlot;
		this.m_nSelectedSlot = index;
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].GetComponent<EquipSlotInfo>().SelectImage.enabled = i == index;
		}
		InventoryControl.GetInstance().CheckActionTab(false);
	}

	private Item GetSelectedItem()
	{
		GameObject[] slots = this.EquipSlot.GetComponent<EquipSlotControl>().EquipSlot;
		if (this.m_nSelectedSlot < 0 || this.m_nSelectedSlot >= slots.Length)
		{
			return null;
		}
		return slots[this.m_nSelectedSlot].GetComponent<EquipSlotInfo>().SlotItem;
	}

	/// <summary>
	/// True when something is worn in the chosen slot, so its actions can be used.
	/// </summary>
	public bool GetCheckEquipSlot()
	{
		return this.GetSelectedItem() != null;
	}

	public E_ITEM_EQUIP_TYPE GetSlotItemType()
	{
		Item item = this.GetSelectedItem();
		return (item != null) ? GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) : E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE;
	}
}
