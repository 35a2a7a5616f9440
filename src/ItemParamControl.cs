using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The option lines (ItemParamInfo) of an item shown in an item popup.
/// </summary>
public class ItemParamControl : MonoBehaviour
{
	public void InitItemOption_Gacha(Item item)
	{
		List<ItemOption> options = GAME.GetInstance().ItemMgr.GetOptionList(item);
		AddItem addItem = base.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = options.Count;
		List<GameObject> lines = addItem.SetItem("UI/UI_CompareParam", Vector3.one);
		for (int i = 0; i < lines.Count; i++)
		{
			lines[i].GetComponent<ItemParamInfo>().InitItemParam(options[i], item.nItemID, item.nEnchantLevel, item.m_kBaseOptionList.Count, i);
		}
		base.GetComponent<UIGrid>().Reposition();
	}
}
