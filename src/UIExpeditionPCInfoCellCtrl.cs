/*
 * Builds one enemy-info cell per entry in ExpeditionMgr.CharInfoList and passes each cell the
 * enemy JSON and current HP at the same index, so enemy_char_info and enemy_hp_info need at least
 * that many entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIExpeditionPCInfoCellCtrl : MonoBehaviour {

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
	
	public void InitItems(JSONObject json){
		Clear();
		gameObject.GetComponent<AddItem>().ItemCount = ExpeditionMgr.GetInstance().CharInfoList.Count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_ExpeditionPCInfoCell", new Vector3(1f,1f,1f));
		
		gameObject.GetComponent<UIGrid>().Reposition();
		
		for( int i = 0; i < ItemList.Count; i++ ) {
			m_listItem[i].GetComponent<UIExpeditionPCinfoCell>().InitPCInfo(i, json["enemy_char_info"][i], json["enemy_hp_info"][i].GetInt("curhp"));
		}
		
		if(m_listItem.Count <= 1){
		}
	}
}
