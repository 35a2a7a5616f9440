/*
 * Builds a grid of result cells from either a list of Item objects or a JSON array. Both overloads
 * clear the old cells, merge entries by item ID into a dictionary, and have the AddItem component
 * spawn one "UI/UI_CommonResultItemCell" per distinct ID. Each cell is then filled through
 * InitItemInfoReward. When bNeedCenterCheck is set and centerCtrl exists, DelayCheckCenter centers
 * the row on its middle cell, and fewer than 7 cells disable the parent scroll view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class CommonResultItemCtrl : MonoBehaviour
{
	public UICenterOnChild centerCtrl;
	
	/// <summary>
	/// Holds the cells returned by AddItem.SetItem; cell i is filled from the i-th non-zero
	/// dictionary entry.
	/// </summary>
	private List<GameObject> m_listItem = new List<GameObject>();
	public  List<GameObject> ItemList
	{
		get{return m_listItem;}
		set{m_listItem = value;}
	}
	
	/// <summary>
	/// Destroys the spawned cells, drops their references and sets AddItem.ItemCount back to 0.
	/// </summary>
	public void Clear()
	{
		gameObject.GetComponent<AddItem>().DestroyAllItem();
		m_listItem.Clear();
		gameObject.GetComponent<AddItem>().ItemCount = 0;
	}
	
	public void InitItems(List<Item> _itemList, bool bNeedCenterCheck = false)
	{
		// 초기화
		Clear();
		
		Dictionary<int, Item> dicItems = new Dictionary<int, Item>();
				
		for(int i = 0; i < _itemList.Count; ++i)
		{
			// Equipment counts are set to 1 on the caller's own Item objects, so the passed list
			// is changed.
			if(Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(_itemList[i].nItemID))
			{						
	 			if(Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(_itemList[i].nItemID))
				{
					_itemList[i].nItemCnt = 1;
				}

			}
			
		    // Repeated item IDs are merged by summing their counts, as in the JSON overload.
		    Item existing;
		    if(dicItems.TryGetValue(_itemList[i].nItemID, out existing))
		    {
		    	// existing is the first Item object with this ID from the caller's list, so the
		    	// sum is written into that object.
		    	existing.nItemCnt += _itemList[i].nItemCnt;
		    	continue;
		    }
		    dicItems.Add(_itemList[i].nItemID, _itemList[i]);			
		}
		
		// ItemCount is set before SetItem so that one cell is spawned per distinct ID; Reposition
		// then lays them out in the grid.
		gameObject.GetComponent<AddItem>().ItemCount = dicItems.Count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_CommonResultItemCell", Vector3.one);
		gameObject.GetComponent<UIGrid>().Reposition();
		
		int index =0;
		foreach(var SetItem in dicItems)
		{	
			// A skipped ID 0 entry does not advance index, so later entries fill the earlier cells
			// and one spawned cell is never passed to InitItemInfoReward.
			if (SetItem.Value.nItemID == 0)
				continue;
			
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				NGUITools.SetLayer(m_listItem[index], 12);
			}
			else
			{
				NGUITools.SetLayer(m_listItem[index], 5);
			}
			
			// InitItemInfoReward then sets the cell root to this controller's layer, while its
			// children keep the layer that SetLayer gave them.
			m_listItem[index].GetComponent<CommonResultItemCell>().InitItemInfoReward(SetItem.Value, gameObject.layer);
			m_listItem[index].transform.localPosition = Vector3.zero;
			++index;
		}
		
		if(bNeedCenterCheck)
		{
			if(centerCtrl != null)
			{
				// Started by name, so it can also be stopped by name.
				StartCoroutine("DelayCheckCenter");
				
				if(m_listItem.Count < 7)
				{
					gameObject.GetComponentInParent<UIScrollView>().enabled = false;
				}
			}
		}
	}
		
	public void InitItems(JSONObject json, bool bNeedCenterCheck = false)
	{
		// 초기화
		Clear();
		
		Dictionary<int, Item> dicItems = new Dictionary<int, Item>();
		
		// Duplicates add their "itemea", counted as 1 when column 10 of the item row is 1. The
		// first entry of an ID is forced to 1 for equipment or that flag. For example, two entries
		// of one flagged ID give 1+1=2; with the flag unset, itemea 3 and 4 give 7.
		for(int i = 0; i < json.Count; ++i)
		{
			Item item;
			
			int nItemID = json[i].GetInt("itemid");
			
			if(dicItems.TryGetValue(nItemID, out item))
			{
				int nItemEA = json[i].GetInt("itemea");
				if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(nItemID)
				&& CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_BASE_Dic[nItemID][10]) == 1)
				{
					nItemEA = 1;
				}
				item.nItemCnt += nItemEA;
			}
			else
			{
				Item tempitem = Item.FromJson(json[i]);
				
				if(Data.GetInstance().ITEM_BASE_Dic.ContainsKey(nItemID))
				{						
					if(Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(nItemID))
					{
						tempitem.nItemCnt = 1;
					}
					else if (CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_BASE_Dic[nItemID][10]) == 1)
					{
						tempitem.nItemCnt = 1;
					}
				}
				
			    dicItems.Add(nItemID, tempitem);
			}
		}
		
		gameObject.GetComponent<AddItem>().ItemCount = dicItems.Count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_CommonResultItemCell", Vector3.one);
		gameObject.GetComponent<UIGrid>().Reposition();
		
		int index =0;
		foreach(var SetItem in dicItems)
		{	
			if (SetItem.Value.nItemID == 0)
				continue;
			
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				NGUITools.SetLayer(m_listItem[index], 12);
			}
			else
			{
				NGUITools.SetLayer(m_listItem[index], 5);
			}
			
			m_listItem[index].GetComponent<CommonResultItemCell>().InitItemInfoReward(SetItem.Value, gameObject.layer);
			m_listItem[index].transform.localPosition = Vector3.zero;
			++index;
		}
		
		if(bNeedCenterCheck)
		{
			if(centerCtrl != null)
			{
				StartCoroutine("DelayCheckCenter");
				
				if(m_listItem.Count < 7)
				{
					gameObject.GetComponentInParent<UIScrollView>().enabled = false;
				}
			}
		}
	}
	
	/// <summary>
	/// After 0.2 s, and only for fewer than 11 cells, centers once on cell (count-1)/2: 1–2→0,
	/// 3–4→1, 5–6→2, 7–8→3, 9–10→4. Even counts shift the center offset by -72 on x, and centerCtrl
	/// is disabled again afterwards.
	/// </summary>
	IEnumerator DelayCheckCenter()
	{
		yield return new WaitForSeconds(0.2f);
		
		if(m_listItem.Count < 11)
		{
			centerCtrl.enabled = true;
			if(m_listItem.Count % 2 == 0)
			{
				centerCtrl.centerOffset = new Vector3( -72.0f, 0, 0);
			}
			
			if(m_listItem.Count == 1 || m_listItem.Count == 2)
			{
				centerCtrl.OnCenter(m_listItem[0], true);
			}
			else if(m_listItem.Count == 3 || m_listItem.Count == 4)
			{
				centerCtrl.OnCenter(m_listItem[1], true);
			}
			else if(m_listItem.Count == 6 || m_listItem.Count == 5)
			{
				centerCtrl.OnCenter(m_listItem[2], true);
			}
			else if(m_listItem.Count == 7 || m_listItem.Count == 8)
			{
				centerCtrl.OnCenter(m_listItem[3], true);
			}
			else
			{
				centerCtrl.OnCenter(m_listItem[4], true);
			}
			centerCtrl.enabled = false;
		}
	}
}
