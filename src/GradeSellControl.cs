/*
 * Runs a popup that acts in bulk on every unequipped item or sub soul whose grade the player has
 * toggled on. InitGradeSell picks the mode from which screen instance is live. With
 * InventoryControl present, SellBtn is wired to OnClickSell or OnClickDissamble by m_iType, and
 * the grade toggles are restored from a PlayerPrefs bitmask. With SoulControl present instead, it
 * is wired to OnClickSubSoulGrind, and each toggle adds or removes souls of that grade in
 * m_grindList. In both modes SetBtnState keeps the action button enabled only while at least one
 * grade is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GradeSellControl : MonoBehaviour 
{
	public UILabel 			Title;
	public GameObject 		CancelBtn;
	public GameObject 		SellBtn;
	public GameObject		InventoryGrid;
	public GameObject		SubSoulGrid;
	public UISprite[] 		InventoryChecker = new UISprite[5];
	public UISprite[] 		SubSoulChecker = new UISprite[5];
	/// <summary>
	/// Toggle i stands for enchant grade i+1. OnClickSell and OnClickDissamble read these values
	/// directly when the button is pressed.
	/// </summary>
	public UIToggle[] 		InventoryGradeBtns = new UIToggle[5];
	/// <summary>
	/// Toggle i selects sub souls whose nGrade is i+1, through OnTogSubSoulGrade.
	/// </summary>
	public UIToggle[] 		SubSoulGradeBtns = new UIToggle[3];
	
	/// <summary>
	/// 0 means sell and any other value means disassemble in inventory mode. InitString also picks
	/// the title and button text from it.
	/// </summary>
	public int 				m_iType;
	
	/// <summary>
	/// PlayerPrefs key that holds the saved grade mask. It is set only in inventory mode and stays
	/// "None" for sub souls.
	/// </summary>
	private string 			m_szInvenType = "None";
	private bool			m_bCurrentTab;
	/// <summary>
	/// One on/off flag per toggle index, shared by both grids. SetBtnState counts these flags to
	/// decide whether the action button is enabled.
	/// </summary>
	private bool[] 			m_bBtnStates = new bool[5];
	private bool[] 			m_bToggles = new bool[5];

	/// <summary>
	/// Unequipped sub souls of the current character that can be chosen. InitGradeSell appends to
	/// this list.
	/// </summary>
	private List<Soul>		m_soulList = new List<Soul>();
	/// <summary>
	/// Souls currently chosen for grinding; the grade toggles add to and remove from it.
	/// </summary>
	private List<Soul>		m_grindList = new List<Soul>();
		
	public bool[] Toggles
	{
		get{ return m_bToggles; }
	}
	
	/// <summary>
	/// Clears every flag first so no earlier selection survives, then sets up the mode and finally
	/// fills the labels through InitString.
	/// </summary>
	public void InitGradeSell(int _iType)
	{
		m_iType = _iType;
		
		for(int i=0; i<m_bToggles.Length; i++)
		{
			m_bToggles[i] = false;
			m_bBtnStates[i] = false;
		}
		
		if( InventoryControl.GetInstance() != null)
		{
			// Set eventDelegate of SellBtn
			if(m_iType == 0)
			{
				SellBtn.GetComponent<UIButton>().SetFunction(OnClickSell);
			}
			else
			{
				SellBtn.GetComponent<UIButton>().SetFunction(OnClickDissamble);
			}
			InventoryGrid.SetActive(true);
			SubSoulGrid.SetActive(false);
			
			// Load Playerprefs
			m_szInvenType = GAME.GetInstance().ItemMgr.GetInvenType(m_iType);
			// GetInt returns 0 for a missing key, and a zero mask is turned into 1 so only the
			// first grade starts on. A stored 5 (binary 101) turns on toggles 0 and 2.
			int iState = PlayerPrefs.GetInt(m_szInvenType);
			iState = (iState == 0) ? 1 : iState;
			for(int i=0; i<5; i++)
			{
				if( (iState & (1 << i)) != 0 )
				{
					InventoryGradeBtns[i].value = true;
					SetBtnState(i, true);
				}
				else
				{
					InventoryGradeBtns[i].value = false;
					SetBtnState(i, false);
				}
			}
		}
		else if( SoulControl.GetInstance() != null )
		{
			SellBtn.GetComponent<UIButton>().SetFunction(OnClickSubSoulGrind);
			// Cleared so the grind selection starts empty each time the popup opens.
			GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Clear();
			
			SubSoulGrid.SetActive(true);
			InventoryGrid.SetActive(false);

			
			List<Soul> soulList = GAME.GetInstance().SoulMgr.GetCurCharSubSoul();
			for(int i=0; i<soulList.Count; i++ )
			{
				// Only the unEquiped soul(slot == 0).
				if( soulList[i].nEquipSlot == 0 )
				{
					m_soulList.Add(soulList[i]);
				}
			}
			
			// After the frame ends, turns on the first sub-soul toggle, which puts every grade 1
			// soul into m_grindList.
			StartCoroutine(DelaySetSubSoulGrade1(true, 0));
		}
		
		InitString();
	}
	
	IEnumerator DelaySetInventoryGrade1(bool _bTog, int _nIndex)
	{
		yield return new WaitForEndOfFrame();		
		OnTogInvenroryGrade(_bTog, _nIndex);
	}
	
	IEnumerator DelaySetSubSoulGrade1(bool _bTog, int _nIndex)
	{
		yield return new WaitForEndOfFrame();		
		OnTogSubSoulGrade(_bTog, _nIndex);
	}
	
	public void OnTogInvenroryGrade(bool _bTog, int _nIndex)
	{
		InventoryGradeBtns[_nIndex].value = _bTog;
		SetBtnState(_nIndex, _bTog);
	}
	
	public void OnTogSubSoulGrade(bool _bTog, int _nIndex)
	{
		SubSoulGradeBtns[_nIndex].value = _bTog;
		SetBtnState(_nIndex, _bTog);
		
		// Toggle index 0 maps to grade 1, index 2 to grade 3.
		if(_bTog) AddSubSoulCard(_nIndex+1);
		else if(!_bTog) RemoveSubSoulCard(_nIndex+1);
		
	}
	
	public void OnClickSubSoulGrind()
	{
		// With nothing selected, shows an error popup and sends no request.
		if(m_grindList.Count == 0)
		{
			PopupControl a_popup = PopupControl.OneButton(this);
			a_popup.PopupContent.text = Data.GetString_MSG("STRING_MSG_SOUL_DISASSEMBLE_ERROR_01");
			return;
		}
		
		JSONObject _obj = new JSONObject();
		// Refilled so the dictionary holds exactly the souls in this request, each with value 0.
		// Dictionary.Add would throw on a repeated seq, which AddSubSoulCard's Contains check
		// keeps out of m_grindList.
		GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Clear();
		
		for(int i=0; i<m_grindList.Count; i++)
		{
			_obj.Put( m_grindList[i].nSoulSeq );
			GAME.GetInstance().SoulMgr.SelectedGrindSoulDic.Add(m_grindList[i].nSoulSeq, 0);
		}
		
		UINetManager.GetInstance().RequestSubSoulMultiGrind( GAME.GetInstance().accountInfo.accountID
															, GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID
															, _obj);
	}
	
	public void OnClickDissamble()
	{
		List<Item> tmpList = new List<Item>();
		
		// A weapon inventory reads the list of TabGrid[0] and any other type reads TabGrid[1].
		if(InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			tmpList.AddRange(InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[0].GetComponent<InventoryTabGrid>().ItemList);
		}
		else
		{
			tmpList.AddRange(InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].GetComponent<InventoryTabGrid>().ItemList);
		}
		
		bool bCheck = false;
		string i_szItem = string.Empty;
		int tmpNum = 0;
		
		for(int i=0; i<InventoryGradeBtns.Length; i++)
		{
			if(InventoryGradeBtns[i].value)
			{
				// The mask counts every toggle that is on, matched or not. Because i is below 5, i
				// % 32 equals i, so toggles 0 and 3 give 1 + 8 = 9.
				tmpNum += 1 << (i % 32);
				for( int j=0; j<tmpList.Count; j++ )
				{
					if( !tmpList[j].bEqiup )
					{
						// An item qualifies only if its grade equals the toggle's grade and its
						// equip type is none or cape.
						if( (tmpList[j].nEnchantGrade == i+1)
						    && ((GAME.GetInstance().ItemMgr.GetItemEquipType(tmpList[j].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE )
						        || (GAME.GetInstance().ItemMgr.GetItemEquipType(tmpList[j].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE )))
						{
							//성장이 +5 이상이고 Grade가 5인 아이템은 분해하지 않는다.
							if((tmpList[j].nEnchantLevel >= 5) && (tmpList[j].nEnchantGrade == 5))
								continue;
 
							if(i_szItem == string.Empty)
							{
								i_szItem += tmpList[j].nInvenSeq.ToString();
							}
							else
							{
								i_szItem = i_szItem + "," + tmpList[j].nInvenSeq.ToString();
							}
							
							bCheck = true;
						}
					}
				}
			}
		}
		i_szItem = string.Format("[{0}]", i_szItem);
		
		// The mask is saved and the request sent only when some item matched. Otherwise the player
		// sees an error and the selection is not stored.
		if(bCheck)
		{
			PlayerPrefs.SetInt(m_szInvenType, tmpNum);
			UINetManager.GetInstance().OnRequestItemDisassmele(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, i_szItem, true);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(transform);
			popup.Message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_28");
		}
	}
	
	public void OnClickSell()
	{
		List<Item> tmpList = new List<Item>();
		
		if( InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON )
		{
			tmpList.AddRange(InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[0].GetComponent<InventoryTabGrid>().ItemList);
		}
		else
		{
			tmpList.AddRange(InventoryControl.GetInstance().Equip.GetComponent<EquipControl>().TabGrid[1].GetComponent<InventoryTabGrid>().ItemList);
		}
		
		bool bCheck = false;
		string i_szItem = string.Empty;
		int tmpNum = 0;
		
		for(int i=0; i<InventoryGradeBtns.Length; i++)
		{
			if(InventoryGradeBtns[i].value)
			{
				tmpNum += 1 << (i % 32);
				for( int j=0; j<tmpList.Count; j++ )
				{
					if( !tmpList[j].bEqiup )
					{
						// Selling takes every unequipped item of the grade, with no equip-type
						// filter.
						if(tmpList[j].nEnchantGrade == i+1)
						{
							if(i_szItem == string.Empty)
							{
								i_szItem += tmpList[j].nInvenSeq.ToString();
							}
							else
							{
								i_szItem = i_szItem + "," + tmpList[j].nInvenSeq.ToString();
							}
							bCheck = true;
							
						}
					}
				}
			}
		}
		i_szItem = string.Format("[{0}]", i_szItem);
		
		if(bCheck)
		{
			PlayerPrefs.SetInt(m_szInvenType, tmpNum);
			UINetManager.GetInstance().RequestSellItem(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, i_szItem, 1);
		}
		else
		{
			PopupControl popup = PopupControl.OneButton(transform);
			popup.Message = Data.GetString_MSG("STRING_MSG_ITEM_SELL_ERROR");
		}
	}
	
	public void OnClickCancel()
	{	
		GameObject.DestroyObject(gameObject);
	}
	
	/// <summary>
	/// The Contains check keeps a soul from being added twice when the same grade is toggled on
	/// again.
	/// </summary>
	private void AddSubSoulCard(int _nGrade)
	{
		for(int i=0; i<m_soulList.Count; i++)
		{
			if(m_soulList[i].nGrade == _nGrade && !m_grindList.Contains(m_soulList[i]))
			{
				m_grindList.Add(m_soulList[i]);
			}
		}
	}
	
	private void RemoveSubSoulCard(int _nGrade)
	{
		// The index advances only when nothing was removed, so adjacent matches are not skipped.
		int i=0; 
		while(i < m_grindList.Count)
		{
			if(m_grindList[i].nGrade == _nGrade)
			{
				m_grindList.RemoveAt(i);
			}
			else
				i++;
		}
	}
	
	/// <summary>
	/// Enables the action button when at least one flag is on and disables it when all are off.
	/// </summary>
	private void SetBtnState( int nIndex, bool bState )
	{
		m_bBtnStates[nIndex] = bState;
		
		int check = 0;
		for(int i=0; i<m_bBtnStates.Length; i++)
		{
			if(m_bBtnStates[i] == true) check++;
		}
		
		if(check == 0)
		{
			SellBtn.GetComponent<UIButton>().isEnabled = false;
		}
		else if(check > 0)
		{
			SellBtn.GetComponent<UIButton>().isEnabled = true;
		}
	}
	
	private void InitString()
	{
		Title.text = (m_iType == 0) ? Data.GetString_MSG("STRING_MSG_SELLALL_01") : Data.GetString_UI("STRING_UI_BAG_DISASSEMBLE_GRADE_DESC");
		
		if(InventoryControl.GetInstance() != null)
		{
			// Keys are in the same order as InventoryGradeBtns, so the loop needs at most five
			// buttons.
			string[] tmpString = {"STRING_UI_BAG_GRADECOLOR_WHITE_1", "STRING_UI_BAG_GRADECOLOR_GREEN_2", "STRING_UI_BAG_GRADECOLOR_BLUE_3", "STRING_UI_BAG_GRADECOLOR_VIOLET_4", "STRING_UI_BAG_GRADECOLOR_YELLOW_5"};
			for(int i=0; i<InventoryGradeBtns.Length; i++ )
			{
				string tmpInfo = string.Empty;
				tmpInfo = Data.GetString_UI(tmpString[i]);
				InventoryGradeBtns[i].GetComponentInChildren<UILabel>().text = tmpInfo;
			}
		}
		else if(SoulControl.GetInstance() != null)
		{
			// Three keys, one per SubSoulGradeBtns entry.
			string[] tmpString = { "STRING_UI_SOUL_GRADE_01", "STRING_UI_SOUL_GRADE_02", "STRING_UI_SOUL_GRADE_03" };
			for(int i=0; i<SubSoulGradeBtns.Length; i++ )
			{
				string tmpInfo = string.Empty;
				tmpInfo = Data.GetString_UI(tmpString[i]);
				SubSoulGradeBtns[i].GetComponentInChildren<UILabel>().text = tmpInfo;
			}
		}
		
		SellBtn.GetComponentInChildren<UILabel>().text = (m_iType == 0) ? Data.GetString_UI("STRING_UI_BAG_MENU_013") : Data.GetString_UI("STRING_UI_BAG_DISASSEMBLE_GRADE");
		CancelBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_MENU_016");
	}
}
