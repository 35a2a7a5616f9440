/*
 * Builds the item lists behind the inventory scroll view and the reinforcement material view.
 * InitInventoryGrid works on the ItemList of the tab grid that matches the inventory type. It
 * sorts the list, moves certain items to the front during a tutorial, drops equipped items, copies
 * the rest into m_itemArray and hands that array to InfiniteListPopulator. InitReinforceGrid
 * filters the equip list into a separately sorted array and returns it. Both methods reuse the
 * same ArrayList instance, clearing and refilling it, so an array returned earlier shows the
 * newest contents.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InventoryItemGrid : MonoBehaviour 
{	
	private List<Item> 					m_listItem = new List<Item>();
	private List<GameObject>			m_listObject = new List<GameObject>();
	
	/// <summary>
	/// Untyped copy of m_listItem in the same order, because InfiniteListPopulator.InitTableView
	/// takes an ArrayList.
	/// </summary>
	private ArrayList					m_itemArray = new ArrayList();
	
	private int 						m_nDepth = 2;
	
	public List<Item> ItemList
	{
		get { return m_listItem; }
	}
	
	public List<GameObject> ObjectList
	{
		get { return m_listObject; }
	}
	
	public ArrayList ItemArray
	{
		get { return m_itemArray; }
	}
	
	public int PanelDepth
	{
		set { m_nDepth = value; }
	}
	
	public void InitInventoryGrid(CALRERO.INVEN_TYPE eInvenType, int iSubTab)
	{
		GameObject gridTab = null;
		if(eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
		{
			// Armor uses TabGrid[1] and every other type uses TabGrid[0], the same mapping
			// GradeSellControl uses.
			gridTab = NGUITools.FindInParents<EquipControl>(gameObject).TabGrid[1];
		}
		else
		{
			gridTab = NGUITools.FindInParents<EquipControl>(gameObject).TabGrid[0];
		}
		
		m_listItem = gridTab.GetComponent<InventoryTabGrid>().ItemList;
		
		m_listItem.Sort(InventoryListSort);
		
		if(TutorialManager.GetInstance().m_bIsTutorial == true)
		{
			// 무기강화시 넌 전설야차풀셋입니다.
			if(TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep >= 13002 && TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep <= 13020)
			{
				// 인벤토리안의 AU등급 투구 or 흉갑을 찾아서 맨앞으로 보낸다. 
				// 야차풀셋 104 105
				for(int j=0; j<2; j++)
				{
					// The outer loop runs this pass twice, and each pass moves the first match not
					// already at index 0 to the front. With matches at 3 and 5, pass one moves
					// item 3 to the front, and pass two skips index 0 and moves item 5 ahead of
					// it.
					for(int i=0; i<m_listItem.Count; i++)
					{
						// Column 7 of the equip table row, parsed as an int. This throws if the
						// item ID is missing from ITEM_EQUIP_Dic.
						int tmpChangeInt = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[ m_listItem[i].nItemID ][7]);
						if( m_listItem[i].nEnchantGrade == 3 && m_listItem[i].nEnchantLevel == 0 && tmpChangeInt == 1 )
						{
							if( i != 0 )
							{
								Item tmpItem = m_listItem[i];
								m_listItem.Remove(tmpItem);
								m_listItem.Insert(0, tmpItem );
								break;
							}
						}
					}
				}
			}
			else if(TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep >= 15102 && TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep < 16000)
			{
				// 격수,마법사 튜토리얼의 경우 천벌장갑을 강제로 맨앞으로 보낸다.  
				for(int i=0; i<m_listItem.Count; i++)
				{
					if( m_listItem[i].nItemID == 101890600 || m_listItem[i].nItemID == 102890700 )//격수튜토리얼, 마법사튜토리얼 아이템.
					{
						Item tmpItem = m_listItem[i];
						m_listItem.Remove(tmpItem);
						m_listItem.Insert(0, tmpItem );
						break;
					}
				}
			}
		}
		
		// 현재 아이템 창에서 장착 중인 아이템은 제외.
		for(int i=0; i<m_listItem.Count; )
		{
			Item tmpItem = m_listItem[i];
			
			if(tmpItem.bEqiup == true)
				m_listItem.Remove(tmpItem);
			else
				i++;
		}
		
		if(m_itemArray.Count > 0)
		{
			m_itemArray.Clear();
		}
		
		for(int i=0; i<m_listItem.Count; i++)
		{
			m_itemArray.Add(m_listItem[i]);
		}
		
		if(m_itemArray.Count == 0 && eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
		{
			InventoryControl.GetInstance().noEquipTip.gameObject.SetActive(true);
			// The tip key ends in the sub-tab number plus one. Sub tab 0 reads
			// "STRING_WQUIP_HINT_001".
			InventoryControl.GetInstance().noEquipTip.text = Data.GetString_UI("STRING_WQUIP_HINT_00" + (iSubTab + 1));
		}
		else
		{
			InventoryControl.GetInstance().noEquipTip.gameObject.SetActive(false);
		}
		
		InventoryControl.GetInstance().DraggablePanel.GetComponent<InfiniteListPopulator>().InitTableView(m_itemArray, 0, CALRERO.GRID_TYPE.ITEM_INVENTORY);
		
		GAME.GetInstance().CloseIndicator(true);
		AnimateUI.GetInstance().PlayForward(CALRERO.UI_ANIMATION.INVENTORY_MOVE, false);
	}
	
	/// <summary>
	/// Keeps equip items that have an equip type, are not equipped and are not BaseItem. Sorts them
	/// with ReinforceListSort and returns the shared m_itemArray.
	/// </summary>
	public ArrayList InitReinforceGrid()
	{
		if( m_listObject.Count > 0 ) 
		{
			gameObject.GetComponent<AddItem>().DestroyAllItem();
		}
		
		List<Item> tmpList = new List<Item>();
		
		List<Item> ListItems = GAME.GetInstance().ItemMgr.GetItemList( CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP );
		for(int i=0; i<ListItems.Count; i++ )
		{
			CALRERO.E_ITEM_EQUIP_TYPE eSlot = GAME.GetInstance().ItemMgr.GetItemEquipType( ListItems[i].nItemID );			
			if( eSlot == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE || 
				ListItems[i].bEqiup == true || 
				ListItems[i].nInvenSeq == GAME.GetInstance().ItemMgr.BaseItem.nInvenSeq )
				//강화하려는 아이템(BaseItem)은 표시하지 않는다.
			{
				continue;
			}
			else
			{
				tmpList.Add( ListItems[i] );
			}
		}
		
		tmpList.Sort( ReinforceListSort );
		
		m_listItem = tmpList;
		
		if(m_itemArray.Count > 0)
		{
			m_itemArray.Clear();
		}
		
		for(int i=0; i<tmpList.Count; i++)
		{
			m_itemArray.Add(tmpList[i]);
		}
		
		return m_itemArray;
	}
	
	public void InitSelectedMaterialGrid()
	{
		if(m_listObject.Count > 0)
		{
			gameObject.GetComponent<AddItem>().DestroyAllItem();
			
			m_listObject.Clear();
			
			// Runs childCount times and always destroys child 0. DestroyImmediate detaches each
			// child at once, so the next child moves to index 0.
			for(int i=gameObject.transform.childCount; i>0; i--)
			{
				DestroyImmediate(gameObject.transform.GetChild(0).gameObject);
			}
		}
	}
	
	/// <summary>
	/// Linear search of the child objects by itemDataIndex, returning null when none matches. Every
	/// child needs an InfiniteItemBehavior.
	/// </summary>
	public GameObject GetItemObject(int nIndex)
	{
		for(int i=0; i<gameObject.transform.childCount; i++)
		{
			GameObject obj = gameObject.transform.GetChild(i).gameObject;
			if(obj.GetComponent<InfiniteItemBehavior>().itemDataIndex == nIndex)
			{
				return obj;
			}
		}
		
		return null;
	}
	
	public void SetCollider( bool bTog )
	{
		int childNum = gameObject.transform.childCount;
		if( bTog )
		{
			for(int i=0; i<childNum; i++ )
			{
				gameObject.transform.GetChild(i).GetComponent<BoxCollider>().enabled = true;
			}
		}
		else if( !bTog )
		{
			for(int i=0; i<childNum; i++ )
			{
				gameObject.transform.GetChild(i).GetComponent<BoxCollider>().enabled = false;
			}
		}
	}
	
	/// <summary>
	/// When either item has type 2 or 3, only item IDs are compared, in ascending order. Otherwise
	/// the higher column-7 value sorts first.
	/// </summary>
	private int InventoryListSort(Item i1, Item i2)
	{
		if(i1.nItemType == 2 || i2.nItemType == 2 || i1.nItemType == 3 || i2.nItemType == 3)
		{
			if(i1.nItemID > i2.nItemID) return 1;
			if(i1.nItemID < i2.nItemID) return -1;
			
			return 0;
		}
		
		int iPartType1 = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[i1.nItemID][7]);
		int iPartType2 = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[i2.nItemID][7]);
		if(iPartType1 < iPartType2)				return 1;
		else if(iPartType1 > iPartType2)		return -1;
		
		if(iPartType1 == iPartType2)
		{
			CALRERO.E_ITEM_LIST_TYPE listType = GAME.GetInstance().ItemMgr.GetItemListType(i1.nItemID);
			// Only i1's list type is checked. Accessories order by descending equip index and then
			// by descending grade.
			if(listType == CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY)
			{ 
				int iAcc1 = GAME.GetInstance().ItemMgr.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, i1.nItemID);
				int iAcc2 = GAME.GetInstance().ItemMgr.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, i2.nItemID);
				
				if(iAcc1 < iAcc2)	return 1;
				else if(iAcc1 > iAcc2)	return -1;
				
				else if(iAcc1 == iAcc2)
				{
					if(i1.nEnchantGrade < i2.nEnchantGrade)			return 1;
					else if(i1.nEnchantGrade > i2.nEnchantGrade)	return -1;
				}
			}
			else
			{
				// Non-accessories order by descending grade and then descending level, so grade 5
				// comes before grade 3.
				if(i1.nEnchantGrade < i2.nEnchantGrade)			return 1;
				else if(i1.nEnchantGrade > i2.nEnchantGrade)	return -1;
				
				else if(i1.nEnchantGrade == i2.nEnchantGrade)
				{
					if(i1.nEnchantLevel < i2.nEnchantLevel)			return 1;
					if(i1.nEnchantLevel > i2.nEnchantLevel)			return -1;
				}
			}
		}
		
		return 0;
	}
	
	/// <summary>
	/// Returns 0 when either item has type 2, before any table lookup. Otherwise it sorts ascending
	/// by grade, then column 7, then level, and finally by descending item ID.
	/// </summary>
	private int ReinforceListSort(Item i1, Item i2)
	{
		if(i1.nItemType == 2 || i2.nItemType == 2)
		{
			return 0;
		}

		int iPartType1 = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[i1.nItemID][7]);
		int iPartType2 = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[i2.nItemID][7]);
			
		if(i1.nEnchantGrade > i2.nEnchantGrade)			return 1;
		else if(i1.nEnchantGrade < i2.nEnchantGrade)	return -1;
		
		if(i1.nEnchantGrade == i2.nEnchantGrade)
		{
			if(iPartType1 > iPartType2)			return 1;
			else if(iPartType1 < iPartType2)	return -1;
			
			if(iPartType1 == iPartType2)
			{
				if(i1.nEnchantLevel > i2.nEnchantLevel)			return 1;
				else if(i1.nEnchantLevel < i2.nEnchantLevel)	return -1;
				
				if(i1.nEnchantLevel == i2.nEnchantLevel)
				{
					if(i1.nItemID < i2.nItemID)			return 1;
					if(i1.nItemID > i2.nItemID)			return -1;
				}
			}
		}
		return 0;
	}
}
