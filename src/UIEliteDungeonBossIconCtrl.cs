using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The row of elite dungeon bosses in the elite lobby, one icon (UIEliteDungeonBossIcon) a dungeon
/// in table order. Indexes passed in are 1-based, as the lobby counts them.
/// </summary>
public class UIEliteDungeonBossIconCtrl : MonoBehaviour
{
	public List<GameObject> ItemList = new List<GameObject>();

	public void InitItems(int lastStage, int selectedIndex, JSONObject dungeonList)
	{
		Dictionary<int, JSONObject> dungeonInfo = new Dictionary<int, JSONObject>();
		for (int i = 0; i < dungeonList.Count; i++)
		{
			dungeonInfo[dungeonList[i].GetInt("dungeonid")] = dungeonList[i];
		}
		AddItem addItem = base.GetComponent<AddItem>();
		addItem.ItemCount = Data.GetInstance().ELITE_DUNGEON_Dic.Count;
		this.ItemList = addItem.SetItem("UI/UI_EliteDungeonBossIcon", Vector3.one);
		int maxCount = Data.GetAccountVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE);
		int index = 0;
		foreach (KeyValuePair<int, List<string>> dungeon in Data.GetInstance().ELITE_DUNGEON_Dic)
		{
			stMissionInfo info = new stMissionInfo();
			info.nStageID = dungeon.Key;
			if (dungeonInfo.ContainsKey(dungeon.Key))
			{
				info = new stMissionInfo(dungeonInfo[dungeon.Key]);
				GAME.GetInstance().missionChecker.EliteDungeonInfoDic[dungeon.Key] = info;
			}
			// A boss opens once the scenario stage it follows has been reached.
			bool bOpen = SafeConvert.ToInt32(dungeon.Value[(int)ELITE_DUNGEON.CONDITION_STAGEID]) <= lastStage;
			UIEliteDungeonBossIcon icon = this.ItemList[index].GetComponent<UIEliteDungeonBossIcon>();
			icon.InitIconInfo(bOpen, index, info.nStageID, info.nEngageCnt, info.nRank, maxCount, info.nResetInitCnt);
			icon.SetSelect(index + 1 == selectedIndex);
			index++;
		}
		base.GetComponent<UIGrid>().Reposition();
	}

	public void DeselectBoss(int index)
	{
		this.ItemList[index - 1].GetComponent<UIEliteDungeonBossIcon>().SetSelect(false);
	}

	public void ChangeClearCount(int index, int count)
	{
		this.ItemList[index - 1].GetComponent<UIEliteDungeonBossIcon>().SetClearCount(count);
	}
}
