/*
 * Fills one weapon panel in one of two modes chosen by an integer type. Type 0 shows a greyed icon
 * with five unlock conditions read from the weapon's table row and gates the unlock button on
 * them. Any other type shows the stored item's two option groups and an equip or unequip button.
 * InitWeaponInfo must run first, because SetWeaponInfo and the click handlers read the item and
 * weapon id it stores.
 */
using UnityEngine;
using CALRERO;
using System.Collections.Generic;

public class GodWeaponEquip : IWeaponBase 
{

	public UILabel[]				m_kTitle;
	public GameObject[]				m_kEquipObject;
	public GameObject[]				m_kOptionObject;
	public UIButton[]				m_kBtnObject;
	GodWeaponItem					m_kItem;
	public UISprite					m_kItemIcon;
	private int						m_iWeaponID;
	
	/// <summary>
	/// Stores the item and id, sets titles, activates the matching equip object, then delegates the
	/// option and button setup to SetWeaponInfo.
	/// </summary>
	public override void InitWeaponInfo(GodWeaponItem _kItem, int _iWeaponID, int _iType)
	{
		m_iBGIndex = 1;
		m_iWeaponID = _iWeaponID;
		m_kItem = _kItem;
		if(m_kItemIcon.gameObject.activeSelf == false)
			m_kItemIcon.gameObject.SetActive(true);
		// Hides only the icon's first child, and only if it has one.
		if(m_kItemIcon.transform.childCount != 0)
			m_kItemIcon.transform.GetChild(0).gameObject.SetActive(false);
		// The title is the naming string keyed by column 0 of the weapon's base item row.
		m_kTitle[0].text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[_iWeaponID][0]);
		if(_iType == 0)
		{
			m_kTitle[1].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_UNROCK");
			m_kTitle[2].text = string.Empty;
		}
		else
		{
			m_kTitle[1].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_OPTION_04");
			m_kTitle[2].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_OPTION_05");
		}
		
		// Only the entry whose index equals the type stays active, so a type beyond the last index
		// leaves all of them hidden.
		for (int i = 0; i < m_kEquipObject.Length; ++i)
		{
			if (i == _iType)
				m_kEquipObject[i].SetActive(true);
			else
				m_kEquipObject[i].SetActive(false);
		}
		SetWeaponInfo(_iType);
	}
	
	void SetWeaponInfo (int _iType)
	{
		if (_iType == 0)
		{
			m_kOptionObject[0].SetActive(true);
			m_kOptionObject[1].SetActive(false);
			m_kOptionObject[2].SetActive(false);
			m_kItemIcon.GrayScale(true);
			
			bool bFlag = true;
			// Row i reads its effect name from column 3+i and its condition from four columns
			// starting at j, so i=2 uses column 5 and columns 16 to 19.
			for (int i = 0, j = 8; i < 5; ++i, j += 4)
			{
				bool bIsHave = false;
				string szEfffect = Data.GetInstance().ULTIMATE_Dic[m_iWeaponID][3 + i];
				string szString = GodWeaponUtil.GetTriggerData( Data.GetInstance().ULTIMATE_Dic[m_iWeaponID][j], SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[m_iWeaponID][j + 1]), 
				                                               SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[m_iWeaponID][j + 2]), 
				                                               SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[m_iWeaponID][ j + 3]), out bIsHave);
				
				// Assumes the first option object has at least five children, each holding three
				// sprites and three labels, indexed in GetComponentsInChildren order.
				Transform kTrans = m_kOptionObject[_iType].transform.GetChild(i);
				UISprite[] sprite = kTrans.GetComponentsInChildren<UISprite>();
				UILabel[] label = kTrans.GetComponentsInChildren<UILabel>();
				
				label[0].text = Data.GetString_NAMING(szEfffect);
				// A true flag shows the lock sprite and the condition text, and a false one shows
				// the success string instead.
				if (bIsHave)
				{
					sprite[1].spriteName = "UW_lock1";
					sprite[2].enabled = false;
					label[1].text = szString;
					label[2].text = string.Empty;
					
					// After the loop the button is disabled only when the fifth row and at least
					// one of the first four rows took this branch.
					if(i != 4)
						bFlag = false;
				}
				else
				{
					if (i == 4)
						bFlag = true;
					sprite[1].spriteName = i == 4 ? "UW_icon01" : "UW_icon03";
					sprite[2].enabled = true;
					label[1].text = string.Empty;
					label[2].text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_SUCCESS");
				}
			}
			
			m_kBtnObject[_iType].title.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_BTN_03");
			m_kBtnObject[_iType].isEnabled = bFlag;
		}
		else
		{
			m_kItemIcon.GrayScale(false);
			m_kOptionObject[0].SetActive(false);
			m_kOptionObject[1].SetActive(true);
			m_kOptionObject[2].SetActive(true);
			
			
			// The single stored item is wrapped in a list for GetOptionList, which is called with
			// 0 for the first option group and 1 for the second.
			List<GodWeaponItem> kItem = new List<GodWeaponItem>();
			kItem.Add(m_kItem);
			
			
			List<GodWeaponOption> kOption = GodWeaponUtil.GetOptionList(kItem, 0, 0);
			for (int i = 0; i < m_kOptionObject[1].transform.childCount; ++i)
			{
				Transform kTrans = m_kOptionObject[1].transform.GetChild(i);
				// Rows past the option count are blanked so that text from an earlier item does
				// not remain.
				if(kOption.Count > i)
				{
					UILabel[] labels = kTrans.GetComponentsInChildren<UILabel>();
					labels[0].text = GAME.GetInstance().ItemMgr.GetOptionStrByType(kOption[i].m_szOptionType);
					labels[1].text = GAME.GetInstance().ItemMgr.GetOptionValue(kOption[i].m_szOptionType, kOption[i].m_iOptionValue);
				}
				else
				{
					UILabel[] labels = kTrans.GetComponentsInChildren<UILabel>();
					labels[0].text = string.Empty;
					labels[1].text = string.Empty;
				}
			}
			
			kOption = GodWeaponUtil.GetOptionList(kItem, 1, 0);
			for (int i = 0; i < m_kOptionObject[2].transform.childCount; ++i)
			{
				Transform kTrans = m_kOptionObject[2].transform.GetChild(i);
				if(kOption.Count > i)
				{
					UILabel[] labels = kTrans.GetComponentsInChildren<UILabel>();
					labels[0].text = GAME.GetInstance().ItemMgr.GetOptionStrByType(kOption[i].m_szOptionType);
					labels[1].text = GAME.GetInstance().ItemMgr.GetOptionValue(kOption[i].m_szOptionType, kOption[i].m_iOptionValue);
				}
				else
				{
					UILabel[] labels = kTrans.GetComponentsInChildren<UILabel>();
					labels[0].text = string.Empty;
					labels[1].text = string.Empty;
				}
			}
			
			UIButton kBtn = null;
			// Button 2 is shown for an equipped item and button 1 otherwise, and the label set
			// below goes on whichever is visible.
			if(m_kItem.m_bEquipFlag == true)
			{
				m_kBtnObject[1].gameObject.SetActive(false);
				m_kBtnObject[2].gameObject.SetActive(true);	
				kBtn = m_kBtnObject[2];
			}
			else
			{
				m_kBtnObject[1].gameObject.SetActive(true);
				m_kBtnObject[2].gameObject.SetActive(false);
				kBtn = m_kBtnObject[1];
			}
			kBtn.title.text = Data.GetString_UI(m_kItem.m_bEquipFlag == false ? "STRING_UI_ULTIMATEWEAPON_BTN_02" : "STRING_UI_ULTIMATEWEAPON_BTN_01");
		}
	}
	
	/// <summary>
	/// Only forwards to the base implementation.
	/// </summary>
	public override void SetWeaponBG (GameObject _kGameObject)
	{
		base.SetWeaponBG(_kGameObject);
	}
	
	public void OnClickHelp()
	{
		// The loaded rule object is parented under this panel with unit scale and zero offset
		// before it is given the god weapon rule type.
		GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_CommonRule");
		go.transform.parent		= this.gameObject.transform;
		go.transform.localScale	= Vector3.one;
		go.transform.localPosition	= Vector3.zero;
		go.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.GOD_WEAPON);
	}
	
	public void OnClickEquip()
	{
		// Equip and unequip both send the stored item's sequence with the account and the selected
		// character's id.
		UINetManager.GetInstance().OnRequestUltimate_Equip(	GAME.GetInstance().accountInfo.accountID, 
		                                                   	GAME.GetInstance().getSelectedCharacterInfo().nCID, 
		                                                   	m_kItem.m_iUltimateSeq);
	}
	
	public void OnClickUnEquip()
	{
		UINetManager.GetInstance().OnRequestUltimate_UnEquip(	GAME.GetInstance().accountInfo.accountID, 
		                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID, 
		                                                       	m_kItem.m_iUltimateSeq);	
	}
	
	public void OnClickDepose()
	{
		// Sets the character reload flag before the unlock request, which sends the weapon id
		// rather than an item sequence.
		AnimateUI.GetInstance().bReloadCharacter = true;
		UINetManager.GetInstance().OnRequestUltimate_unlock(	GAME.GetInstance().accountInfo.accountID, 
		                                                    	GAME.GetInstance().getSelectedCharacterInfo().nCID, 
		                                                    	m_iWeaponID);
	}
}
