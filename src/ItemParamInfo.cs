using UnityEngine;

/// <summary>
/// One option line of an item: what it raises and by how much. The item's base options come first
/// and show in their own colour.
/// </summary>
public class ItemParamInfo : MonoBehaviour
{
	public UILabel Name;
	public UILabel Value;

	public void InitItemParam(ItemOption option, int itemID, int enchantLevel, int baseOptionCount, int index)
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		this.Name.text = itemMgr.GetOptionStrByType(option.szOptionType);
		this.Value.text = itemMgr.GetOptionValue(option.szOptionType, option.nOptionValue + option.nOptionAddValue);
		if (index >= baseOptionCount)
		{
			this.Value.text = itemMgr.GetOptionGradeColor(option.nOptionGrade) + this.Value.text;
		}
	}
}
