using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One dungeon in the party dungeon list: its name and the level it needs.
/// </summary>
public class PartyDungeonInfo : MonoBehaviour
{
	public UILabel Name;
	public UILabel NeedLevel;
	public UISprite Lock;

	public void InitPartyDungeonInfo(int dungeonID)
	{
		List<string> dungeon = Data.GetInstance().PARTY_DUNGEON_DIC[dungeonID];
		int needLevel = int.Parse(dungeon[3]);
		this.Name.text = Data.GetString_NAMING(dungeon[0]);
		this.NeedLevel.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + needLevel;
		this.Lock.enabled = GAME.GetInstance().getSelectedCharacterInfo().nLevel < needLevel;
	}
}
