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

	private Dictionary<int, List<string>> m_places;

	public void InitSoulPartsGain(int itemID)
	{
		this.InitItemMaterialGain(itemID);
	}

	public void InitItemMaterialGain(int itemID)
	{
		this.ItemName.text = ItemSharedControl.MakeItemCaption(itemID, 0);
		this.ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(itemID, 0, 1, true);
		Dictionary<int, List<string>> places = this.m_places = GAME.GetInstance().SoulMgr.GetShortCutDataByPieceID(itemID);
		AddItem addItem = this.PlaceGrid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = (places != null) ? places.Count : 0;
		List<GameObject> rows = addItem.SetItem("UI/UI_GainPlaceCell", Vector3.one);
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].GetComponentInChildren<UILabel>().text = Data.GetString_UI(places[i][(int)CALRERO.ITEM_SHORTCUT_GROUP.SHORTCUT_TEXT_CN]);
			rows[i].GetComponent<UIButton>().Index = i;
			rows[i].GetComponent<UIButton>().onClick.Add(new EventDelegate(this, "OnClickPlace"));
		}
		this.PlaceGrid.GetComponent<UIGrid>().Reposition();
	}

	/// <summary>
	/// A touched place closes this screen and goes there as the mission guide's button does: the
	/// shortcut type is stored for the mode screen that opens to jump on to the place.
	/// </summary>
	public void OnClickPlace(int index)
	{
		List<string> place = this.m_places[index];
		GAME game = GAME.GetInstance();
		AnimateUI ui = AnimateUI.GetInstance();
		Object.Destroy(base.gameObject);
		switch (place[(int)CALRERO.ITEM_SHORTCUT_GROUP.ACCQUIRE_TYPE])
		{
		case "NormalDungeon":
			game.StageID = int.Parse(place[(int)CALRERO.ITEM_SHORTCUT_GROUP.DUNGEON_ID]);
			game.WorldID = (game.StageID + 9) / 10;
			this.OpenMission(CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON, false);
			break;
		case "DarkDungeon":
			game.WorldID = int.Parse(place[(int)CALRERO.ITEM_SHORTCUT_GROUP.DARK_DUNGEON_ID]);
			this.OpenMission(CALRERO.SHORTCUT_TYPE.DARK_DUNGEON, true);
			break;
		case "EliteDungeon":
			game.EliteDungeonID = int.Parse(place[(int)CALRERO.ITEM_SHORTCUT_GROUP.ELITE_DUNGEON_ID]);
			this.OpenMission(CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON, true);
			break;
		case "Expedition":
			ui.ShortCutType = CALRERO.SHORTCUT_TYPE.EXPEDITION;
			ui.OpenExpeditionDungeon_Direct();
			break;
		case "Gacha":
			ui.ShortCutType = CALRERO.SHORTCUT_TYPE.GACHA;
			ui.OpenTreasureBoxPopup();
			break;
		}
	}

	/// <summary>Without the scenario info the server is asked for it, and its answer opens the mode.</summary>
	private void OpenMission(CALRERO.SHORTCUT_TYPE type, bool open)
	{
		AnimateUI.GetInstance().ShortCutType = type;
		if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
		{
			AnimateUI.GetInstance().OpenMission(open);
		}
		else
		{
			UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		}
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
