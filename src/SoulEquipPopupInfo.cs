/*
 * Fills a popup for one soul equipment item from ITEM_BASE_Dic and SOUL_EQUIP_Dic, lists its
 * stats, and sets FunctionBtn's text and action according to the slot type. InitSoulEquipPopup
 * must run first: it sets m_nItemID and SoulMgr.SelectEquipItemID, and OnClickClose resets both to
 * 0 before destroying the popup. Depending on the type, the button closes the popup, opens a parts
 * gain window, or sends an equip request. When SoulMgr.SkillSoulLevelUpStack is above zero, a
 * skill soul level up request is sent instead, with SOUL_EQUIP_ITEM recorded as the delay type.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections.Generic;

public class SoulEquipPopupInfo : MonoBehaviour
{
	public UILabel Name;
	public UILabel LimitLevel;
	public UILabel Description;

	public UISprite GradeBG;
	public UISprite ItemIcon;
	public UISprite BlackBG;
	
	public UIButton CloseBtn;
	public UIButton FunctionBtn;
	
	public TweenPosition TweenPos;
	public GameObject MoveObj;
	
	/// <summary>
	/// Paired stat name and value labels, filled by position in SetSoulEquipParam.
	/// </summary>
	public UILabel[] Index = new UILabel[3];
	public UILabel[] Value = new UILabel[3];
	
	private int m_nItemID = 0;
	private CALRERO.SOUL_EQUIP_SLOT_TYPE m_eType;
	
	public void InitSoulEquipPopup(int nIndex, int nItemID, CALRERO.SOUL_EQUIP_SLOT_TYPE eType)
	{
		m_nItemID = nItemID;
		GAME.GetInstance().SoulMgr.SelectEquipItemID = nItemID;
		List<string> itemInfoDic = Data.GetInstance().ITEM_BASE_Dic[nItemID];
		// Column 0 of the ITEM_BASE_Dic row is the naming key.
		Name.text = Data.GetString_NAMING(itemInfoDic[0]);

		StringBuilder strBuilder = new StringBuilder();
		
		ItemIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, 1, false));
		ItemIcon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(nItemID, 0, 1, true);
		
		strBuilder.Append("itemslot02_0").Append(Data.GetInstance().SOUL_EQUIP_Dic[nItemID][1]);
		GradeBG.spriteName = strBuilder.ToString();
		List<string> equipInfoDic = Data.GetInstance().SOUL_EQUIP_Dic[nItemID];
		strBuilder.Remove(0, strBuilder.Length);
		
		// The level limit is column 4 of the SOUL_EQUIP_Dic row. It is shown in red when the
		// selected soul's level is below it and in green otherwise. Without SoulInfoControl, no
		// color tag is added, but "[-]" is still appended.
		strBuilder.Append(Data.GetString_UI("STRING_UI_BAG_ITEMINFO_EQUIPLIMIT")).Append(" : ");
		if (SoulInfoControl.GetInstance() != null)
		{
			if (SoulInfoControl.GetInstance().SelectedSoul.nLevel < Int32.Parse(equipInfoDic[4]))
			{
				strBuilder.Append("[ff0000]");
			}
			else if (SoulInfoControl.GetInstance().SelectedSoul.nLevel >= Int32.Parse(equipInfoDic[4]))
			{
				strBuilder.Append("[1eff00]");
			}
		}
		strBuilder.Append(equipInfoDic[4]).Append("[-]");
		LimitLevel.text = strBuilder.ToString();
		
		// The empty-parts text is shown only when no stat value is above zero.
		bool bResult = SetSoulEquipParam(GAME.GetInstance().SoulMgr.GetSoulEquipParam(nItemID));
		if (bResult == false)
		{
			Description.enabled = true;
			Description.text = Data.GetString_UI("STRING_UI_SOUL_PARTSEMPTY");
		}

		switch (eType)
		{
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.ITEM_INFO:
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_LEVEL:
		{
			CloseBtn.gameObject.SetActive(false);
			FunctionBtn.title.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
			FunctionBtn.SetFunction(OnClickClose);
			gameObject.GetComponent<BackButtonHandler>().BackButton = FunctionBtn;
			break;
		}
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.GAIN:
		{
			CloseBtn.gameObject.SetActive(true);
			FunctionBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_089");
			FunctionBtn.SetFunction(OnClickGainScene);
			break;
		}
		// equipable
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.EQUIPABLE:
		{
			CloseBtn.gameObject.SetActive(true);
			FunctionBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_MENU_001");
			// Equip is offered only when the soul meets the level limit. Otherwise the button
			// falls back to the close text and action. This is the only branch that sets isEnabled
			// to true.
			int nEquipLevelLimitID = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[nItemID][4]);
			if (SoulInfoControl.GetInstance().SelectedSoul.nLevel >= nEquipLevelLimitID)
			{
				FunctionBtn.SetFunction(OnClickEquip);
				FunctionBtn.isEnabled = true;
			}
			else if (SoulInfoControl.GetInstance().SelectedSoul.nLevel < nEquipLevelLimitID)
			{
				FunctionBtn.title.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
				FunctionBtn.SetFunction(OnClickClose);
			}
			break;
		}
		// craftable
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.CRAFTABLE:
		case CALRERO.SOUL_EQUIP_SLOT_TYPE.NOT_ENOUGH_MATERIAL:
		{
			CloseBtn.gameObject.SetActive(false);
			FunctionBtn.isEnabled = false;
			FunctionBtn.title.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
			FunctionBtn.SetFunction(OnClickClose);
			
			gameObject.GetComponent<BackButtonHandler>().BackButton = FunctionBtn;
			// Moves the content to its start point and sets the tween endpoints to match.
			MoveObj.transform.localPosition = new Vector3(-223, 117);
			SetTweenPos();
			break;
		}
		}
	}
	
	/// <summary>
	/// Writes each entry into the next Index/Value pair in the dictionary's enumeration order, so
	/// the dictionary must hold no more entries than the label arrays. Values use plain ToString,
	/// except COOLTIME, which gets a suffix string, and CRI_PROB, which gets "%" (5 becomes "5%").
	/// Returns true if any value is above zero.
	/// </summary>
	public bool SetSoulEquipParam(Dictionary<CALRERO.SOUL_EQUIP, float> soulEquipParamDIc)
	{
		bool bResult = false;
		int nIndex = 0;
		foreach (KeyValuePair<CALRERO.SOUL_EQUIP, float> equipParam in soulEquipParamDIc)
		{
			Value[nIndex].text = equipParam.Value.ToString();
			StringBuilder strBuilder = new StringBuilder();
			switch (equipParam.Key)
			{
			case CALRERO.SOUL_EQUIP.ATT_POWER:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_063");
				break;
			}
			case CALRERO.SOUL_EQUIP.SKILL_AP:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_064");
				break;
			}
			case CALRERO.SOUL_EQUIP.COOLTIME:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_072");
				strBuilder.Append(equipParam.Value).Append(Data.GetString_UI("STRING_UI_SOUL_LABEL_011"));
				Value[nIndex].text = strBuilder.ToString();
				break;
			}
			case CALRERO.SOUL_EQUIP.ADD_HP:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_065");
				break;
			}
			case CALRERO.SOUL_EQUIP.ADD_MP:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_066");
				break;
			}
			case CALRERO.SOUL_EQUIP.CRI_PROB:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_067");
				strBuilder.Append(equipParam.Value).Append("%");
				Value[nIndex].text = strBuilder.ToString();
				break;
			}
			case CALRERO.SOUL_EQUIP.DECREASE_DAMAGE:
			{
				Index[nIndex].text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_068");
				break;
			}
			}

			if (equipParam.Value > 0)
			{
				bResult = true;	
			} 
			
			++nIndex;
		}
		
		return bResult;
	}
	
	public void SetTweenPos()
	{
		TweenPos.from = new Vector3(-223f, 117f);
		TweenPos.to = new Vector3(-1523f, 117f);
	}
	
	public void OnClickClose()
	{
		m_nItemID = 0;
		GAME.GetInstance().SoulMgr.SelectEquipItemID = 0;
		DestroyImmediate(gameObject);
	}
	
	public void OnClickGainScene()
	{
		// Sets a new start point and new tween endpoints for this popup and disables both buttons,
		// then opens the parts gain window for the same item.
		MoveObj.transform.localPosition = new Vector3(-270, 102);
		MoveObj.GetComponent<TweenPosition>().from = new Vector3(-270, 102);
		MoveObj.GetComponent<TweenPosition>().to = new Vector3(-1550, 102);
		FunctionBtn.isEnabled = false;
		CloseBtn.gameObject.SetActive(false);
		
		GameObject PartsGainWindow = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
		PartsGainWindow.transform.parent = SoulInfoControl.GetInstance().transform;
		PartsGainWindow.transform.localPosition = Vector3.zero;
		PartsGainWindow.transform.localScale = Vector3.one;
		PartsGainWindow.GetComponent<SoulPartsGainControl>().InitSoulPartsGain(m_nItemID);
		PartsGainWindow.GetComponent<SoulPartsGainControl>().MoveObj.transform.localPosition = new Vector3(222, 0f);
		PartsGainWindow.GetComponent<SoulPartsGainControl>().MoveObj.GetComponent<TweenPosition>().from = new Vector3(222, 0f);
		PartsGainWindow.GetComponent<SoulPartsGainControl>().BlackBG.enabled = false;
		if (SoulInfoControl.GetInstance().SoulEquipCraftPopup != null)
		{
			// Raises the gain window's depth by one when a craft window is open.
			PartsGainWindow.GetComponent<UIPanel>().depth++;
		}
	}
	
	/// <summary>
	/// The plain equip request takes its inventory seq from SoulEquipItemDic, so the item must be
	/// listed there.
	/// </summary>
	public void OnClickEquip()
	{
		if (GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack > 0)
		{
			GAME.GetInstance().SoulMgr.DelayType = CALRERO.SOUL_DELAY_TYPE.SOUL_EQUIP_ITEM;
			GAME.GetInstance().SoulMgr.BaseSoul = SoulControl.GetInstance().SoulInfo.SelectedSoul;
			
			UINetManager.GetInstance().RequestSkillSoulLevelUp(
				GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID,
				SoulInfoControl.GetInstance().SelectedSoul.nSoulSeq,
				GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack);
		}
		else
		{
			UINetManager.GetInstance().RequestSoulEquipItem(
				GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nCID,
				SoulInfoControl.GetInstance().SelectedSoul.nSoulSeq,
				GAME.GetInstance().SoulMgr.SoulEquipItemDic[m_nItemID].nInvenSeq);
		}
	}
}
