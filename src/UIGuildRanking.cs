/*
 * Clears the grid, then creates one cell per ranking entry in list order and fills each from its
 * entry. The grid is then repositioned so the new cells are laid out.
 */
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The guild ranking tab: one UIGuildInfoCell a ranked guild.
/// </summary>
public class UIGuildRanking : MonoBehaviour
{
	public GameObject Grid;

	public void InitGuildRank(List<GuildRankInfo> rankList)
	{
		AddItem addItem = this.Grid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = rankList.Count;
		List<GameObject> cells = addItem.SetItem("UI/UI_GuildInfoCell", Vector3.one);
		for (int i = 0; i < cells.Count; i++)
		{
			cells[i].GetComponent<UIGuildInfoCell>().InitGuildRanking(rankList[i]);
		}
		this.Grid.GetComponent<UIGrid>().Reposition();
	}
}
