using UnityEngine;

/// <summary>
/// One equipment slot of the inventory's character panel: the item worn there and the mark of the
/// chosen slot. A touch chooses it.
/// </summary>
public class EquipSlotInfo : MonoBehaviour
{
	public UISprite Icon;
	public UISprite SelectImage;
	public Item SlotItem;
	public int SlotIndex;

	public void SetSlotItem(Item item)
	{
		this.SlotItem = item;
		this.Icon.enabled = item != null;
		if (item != null)
		{
			this.Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, Mathf.Max(item.nEnchantGrade, 1), true);
		}
	}

	public void OnClick()
	{
		base.GetComponentInParent<CharacterInfoControl>().SelectSlot(this.SlotIndex);
	}
}
