using CALRERO;
using UnityEngine;

/// <summary>
/// Press and hold an item icon to see its tooltip; letting go closes it. IsTooltip tells the icon's
/// own click handler that this touch only showed the tooltip.
/// </summary>
public class ItemTooltipTouch : MonoBehaviour
{
	public bool IsTooltip;
	private int m_nItemID;
	private int m_nItemGrade = 1;
	private GameObject m_tooltip;

	public void InitTooltipTouch(int itemID, int itemGrade = 1)
	{
		this.m_nItemID = itemID;
		this.m_nItemGrade = itemGrade;
	}

	private void OnPress(bool isPressed)
	{
		if (isPressed)
		{
			this.ShowTooltip();
		}
		else if (this.m_tooltip != null)
		{
			Object.Destroy(this.m_tooltip);
			this.m_tooltip = null;
		}
	}

	private void ShowTooltip()
	{
		if (this.m_nItemID == 0 || this.m_tooltip != null)
		{
			return;
		}
		this.IsTooltip = true;
		this.m_tooltip = (GameObject)ResManager.Instance.Load("UI/UI_ItemTooltip");
		this.m_tooltip.transform.parent = NGUIExtensions.FindUIRoot();
		this.m_tooltip.transform.localScale = Vector3.one;
		UIWidget widget = base.GetComponent<UIWidget>();
		Vector2 size = (widget != null) ? new Vector2(widget.width, widget.height) : Vector2.zero;
		ITEM_TOOLTIP_TYPE eType = GAME.GetInstance().ItemMgr.GetTooltipTypeByItemBase(this.m_nItemID);
		this.m_tooltip.GetComponent<ItemTooltipControl>().InitItemTooltip(eType, base.transform, size, this.m_nItemID, this.m_nItemGrade);
	}
}
