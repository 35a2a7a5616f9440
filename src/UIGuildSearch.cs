using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Guilds to join for a player with none: the server's recommendations or a search by name, one
/// UIGuildInfoCell a guild.
/// </summary>
public class UIGuildSearch : MonoBehaviour
{
	public GameObject Grid;
	public UIInput SearchInput;

	public void InitGuildInfo(JSONObject info)
	{
		JSONObject guilds = info["guildlist"];
		AddItem addItem = this.Grid.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = guilds.Count;
		List<GameObject> cells = addItem.SetItem("UI/UI_GuildInfoCell", Vector3.one);
		for (int i = 0; i < cells.Count; i++)
		{
			JSONObject guild = guilds[i];
			cells[i].GetComponent<UIGuildInfoCell>().InitInfo1(guild.GetLong("guildid"), guild.GetInt("guildmark"), guild.GetInt("guildlevel"), guild.GetString("guildname"), guild.GetString("mastername"), guild.GetString("guildintroduce"), guild.GetString("isjoinrequest") == "Y", guild.GetInt("guildstate"));
		}
		this.Grid.GetComponent<UIGrid>().Reposition();
	}

	public void OnClickSearch()
	{
		UINetManager.GetInstance().OnReqGuildRecommendList(GAME.CurrentAID, this.SearchInput.value);
	}
}
