using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Where a soul part or material is found: the item and the places its shortcut group lists.
/// </summary>
public class SoulPartsGainControl : MonoBehaviour
{
	public GameObject MoveObj;
	public UISprite BlackBG;
	public UILabel ItemName;
	public UISprite ItemIcon;
	public GameObject PlaceGrid;

	public void InitSoulPartsGain(int itemID)
	{
		this.InitItemMaterialGain(itemID);
	}

	public void InitItemMaterialGain(int itemID)
	{
		this.ItemName.text = ItemSharedControl.MakeItemCaption(itemID, 0);
		this.ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(itemID, 0, 1, true);
		Dictionary<int, List<string>> places = GAME.GetInstance().SoulMgr.GetShortCutDataByPieceID(itemID);
		AddItem addItem = this.PlaceGrid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = (places != null) ? places.Count : 0;
		List<GameObject> rows = addItem.SetItem("UI/UI_GainPlaceCell", Vector3.one);
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].GetComponentInChildren<UILabel>().text = Data.GetString_UI(places[i][(int)CALRERO.ITEM_SHORTCUT_GROUP.SHORTCUT_TEXT_CN]);
		}
		this.PlaceGrid.GetComponent<UIGrid>().Reposition();
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
