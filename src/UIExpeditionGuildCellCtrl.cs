/*
 * Builds the scrolling list of guild-hero cells for one of two tabs from a server JSON reply. Tab
 * 0 lays out the player's own characters, registered ones first and the rest after; tab 1 orders
 * guild members' heroes by level, highest first, and then fills hire cells. Each build first
 * destroys the previous cells through AddItem, which also creates the new cells and returns them
 * as the item list.
 */
using CALRERO;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UIExpeditionGuildCellCtrl : MonoBehaviour {

	List<GameObject> m_listItem = new List<GameObject>();
	public List<GameObject> ItemList
	{
		get{ return m_listItem; }
		set{ m_listItem = value; }
	}
	
	public void Clear(){
		gameObject.GetComponent<AddItem>().DestroyAllItem();
		m_listItem.Clear();
		gameObject.GetComponent<AddItem>().ItemCount = 0;
	}
	
	public void InitItems(JSONObject json, int taptype){
		Clear();

		if(taptype == 0){
			InitMyList(json);
		}else if(taptype == 1){
			sortingList(json);
		}

		// Centering on a child is switched off whatever the item count.
		gameObject.GetComponent<UICenterOnChild>().enabled = false;
		if(m_listItem.Count >= 4){
			gameObject.GetComponent<UICenterOnChild>().enabled = false;
		}else if(m_listItem.Count <= 3){
		}
	}

	private void InitMyList(JSONObject json){
		// One cell per account character; both loops below write into these by a shared running
		// index, so registered plus unregistered entries must not outnumber the account's
		// characters.
		gameObject.GetComponent<AddItem>().ItemCount = GAME.GetInstance().accountInfo.stCharInfo.Count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_ExpeditionGuildCell", Vector3.one);
		
		gameObject.GetComponent<UIGrid>().Reposition();
		CharStatManager CharStatMgr =  GAME.GetInstance().GetComponent<CharStatManager>();

		int count = 0;
		JSONObject j = json["my_mercenary_info"];
		for(int i=0;i < j.Count; i++){
			JSONObject jru = j[i]["char_info"];
			int type = jru.GetInt("class_type");
			// Entries with class type 0 are skipped; registered cells are filled in order by count,
			// which then also drives the second loop.
			if(type == 0)
				continue;
			count++;
			// Type 0 cell: HP and war point come from CharStatManager indexed by class type minus
			// one, while income and regtime come from the entry itself.
			m_listItem[count - 1].GetComponent<UIExpeditionGuildCell>().InitCellInfo(0, jru.GetLong("cid"), type, jru.GetInt("level"), CharStatMgr.CharStat[type - 1].HPMax,  CharStatMgr.CharWarpoint[type - 1], j[i].GetInt("income_gold"), j[i].GetInt("regtime"), null);
		}

		for(int i=0;i<GAME.GetInstance().accountInfo.stCharInfo.Count;i++){
			// A character counts as registered when any registered entry has the same class type,
			// not the same CID.
			if(IsRegCharbyClasstype(GAME.GetInstance().accountInfo.stCharInfo[i].nClassType, j))
				continue;


			m_listItem[count].GetComponent<UIExpeditionGuildCell>().InitCellInfo(1, GAME.GetInstance().accountInfo.stCharInfo[i].nCID, GAME.GetInstance().accountInfo.stCharInfo[i].nClassType, GAME.GetInstance().accountInfo.stCharInfo[i].nLevel,CharStatMgr.CharStat[GAME.GetInstance().accountInfo.stCharInfo[i].nClassType - 1].HPMax,  CharStatMgr.CharWarpoint[GAME.GetInstance().accountInfo.stCharInfo[i].nClassType - 1], 0, 0, null);
			count++;
		}
	}

	private bool IsRegCharbyClasstype(int type, JSONObject list){
		for(int i=0;i<list.Count;i++){
			JSONObject j = list[i]["char_info"];
			if(j.GetInt("class_type") == type){
				return true;
			}
		}
		return false;
	}

	private void InitMercenaryList(JSONObject json){
		JSONObject j = json;
		gameObject.GetComponent<AddItem>().ItemCount = j.Count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_ExpeditionGuildCell", Vector3.one);
		
		gameObject.GetComponent<UIGrid>().Reposition();

		int count = 0;
		for(int i=0;i<gameObject.GetComponent<AddItem>().ItemCount;i++){
			JSONObject jru = j[i]["char_info"];

			m_listItem[count].GetComponent<UIExpeditionGuildCell>().InitCellInfo(2, jru.GetLong("cid"), jru.GetInt("class_type"), jru.GetInt("level"), jru.GetInt("maxhp"), jru.GetInt("warpoint"), j[i].GetInt("income_gold"), j[i].GetInt("aid"), j[i].GetString("ally_username"));
			count++;
		}
	}

	/// <summary>
	/// Repeated selection: each pass picks the highest level among entries not yet taken, and on
	/// equal levels keeps the first index found because only a strictly greater level replaces it.
	/// Levels 30, 50, 50, 20 come out as indices 1, 2, 0, 3.
	/// </summary>
	private void sortingList(JSONObject json){
		JSONObject j = json["guild_mercenary_info"];
		JSONObject temp = new JSONObject();
		int topLevel = 0;
		int topExlevel = 0;
		int topindex = -1;
		List<int> complete = new List<int>();

		for(int i=0;i<j.Count;i++){
			for(int index=0;index<j.Count;index++){
				if(complete.Contains(index))
					continue;

				JSONObject jru = j[index]["char_info"];
				int level = jru.GetInt("level");
				if(level >= topLevel){
					if(level == topLevel){
						if(level > topExlevel){
							topLevel = level;
							topExlevel = level;
							topindex = index;
						}
					}else{
						topLevel = level;
						topExlevel = level;
						topindex = index;
					}
				}
			}
			temp.Put(j[topindex]);
			topLevel = 0;
			topExlevel = 0;
			complete.Add(topindex);
			topindex = -1;

		}



		InitMercenaryList(temp);
	}
}
