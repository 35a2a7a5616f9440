/*
 * Clears the grid and builds one row per block-list entry, labelled with its username; each row's
 * button asks the server to remove the block on that entry's ignore_aid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The players this account has blocked in chat; each row's button lifts the block.
/// </summary>
public class UIChatBlock : MonoBehaviour
{
	public GameObject Grid;

	public void InitBlockList()
	{
		JSONObject blockList = GAME.GetInstance().ChatBlockList;
		AddItem addItem = this.Grid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		// A null block list is treated as an empty one.
		addItem.ItemCount = (blockList != null) ? blockList.Count : 0;
		List<GameObject> rows = addItem.SetItem("UI/UI_ChatBlockCell", Vector3.one);
		for (int i = 0; i < rows.Count; i++)
		{
			// The id is copied into a local on each pass so every row's lambda keeps its own id
			// rather than sharing the loop index.
			long targetAID = blockList[i].GetLong("ignore_aid");
			rows[i].GetComponentInChildren<UILabel>().text = blockList[i].GetString("username");
			rows[i].GetComponentInChildren<UIButton>().SetFunction(() => UINetManager.GetInstance().RequestChatBlockDelete(GAME.CurrentAID, targetAID));
		}
		this.Grid.GetComponent<UIGrid>().Reposition();
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
