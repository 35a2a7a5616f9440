/*
 * Stands for one saved deck button on the active or passive soul page. InitDeckInfo stores the
 * deck index and the currently selected class and character, then labels the button.
 * OnClickSelectDeck disables the button and records the chosen deck in SoulMgr. It then swaps the
 * character's equipped soul dictionary for the deck's and sends the change to the server.
 */
using UnityEngine;
using System.Text;
using CALRERO;

public class SelectDeckInfo : MonoBehaviour {

	public UIImageButton	ThisBtn;
	public UIInput			DeckNameInput;

	private int m_nIndex;
	private int m_nClassType;
	private int m_nCharacterIndex;
	private SLOT_STATE m_eType;

	public void InitDeckInfo(int nIndex, SLOT_STATE eType)
	{
		m_nIndex				= nIndex;
		m_eType					= eType;
		m_nClassType			= GAME.GetInstance().SoulMgr.SelectedClass;
		m_nCharacterIndex		= GAME.GetInstance().SoulMgr.SelectedCharIndex;

		StringBuilder sb		= new StringBuilder();
		// The label shows a 1-based number, so index 0 is shown as 1.
		sb.AppendFormat(Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_022"), nIndex + 1);

		ThisBtn.title.text		= sb.ToString();
	}

	public void OnClickSelectDeck()
	{
		ThisBtn.isEnabled				= false;

		SoulControl.GetInstance().SoulFunc.SetDeckBtnState(m_eType, m_nIndex);
		// SoulMgr deck indices start at 1, hence m_nIndex + 1, which is also passed to
		// GetSelectedDeckSoulDic below.
		GAME.GetInstance().SoulMgr.SetDeckIndex(m_eType, m_nIndex + 1);

		if(m_eType == SLOT_STATE.ACTIVE) {
			// For active decks, the old souls' stats go through SetSubStat first and the new
			// deck's through SetAddStat. IsChangeWP stays raised during the swap and is lowered
			// before war points are recomputed.
			GAME.GetInstance().SoulMgr.IsChangeWP			= true;
			GAME.GetInstance().SoulMgr.InitChangeStat();

			foreach(var pair in GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].EquipSkillSoulDic) {
				GAME.GetInstance().SoulMgr.SetSubStat(m_nClassType, m_nCharacterIndex, pair.Value);
			}

			GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].EquipSkillSoulDic
				= GAME.GetInstance().SoulMgr.GetSelectedDeckSoulDic(SLOT_STATE.ACTIVE, m_nIndex+1);

			foreach(var pair in GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].EquipSkillSoulDic) {
				GAME.GetInstance().SoulMgr.SetAddStat(m_nClassType, m_nCharacterIndex, pair.Value, false, false, false, false);
			}

			GAME.GetInstance().SoulMgr.IsChangeWP			= false;
			GAME.GetInstance().SoulMgr.SetWarPoint(m_nClassType);

			JSONObject sendData	= GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.ACTIVE);

			UINetManager.GetInstance().RequestSkillSoulEquip(GAME.GetInstance().accountInfo.accountID
			                                                 , GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].nCID,
			                                                 sendData);

			SoulControl.GetInstance().SoulFunc.OnClickActive();
		}
		else if(m_eType == SLOT_STATE.PASSIVE) {
			// The passive path changes no stats before recomputing war points.
			GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].EquipSubSoulDic
				= GAME.GetInstance().SoulMgr.GetSelectedDeckSoulDic(SLOT_STATE.PASSIVE, m_nIndex+1);

			GAME.GetInstance().SoulMgr.SetWarPoint(m_nClassType);

			JSONObject sendData	= GAME.GetInstance().SoulMgr.GetChangeEquipSoul(SLOT_STATE.PASSIVE);
			
			UINetManager.GetInstance().RequestSubSoulEquip(GAME.GetInstance().accountInfo.accountID
			                                               , GAME.GetInstance().accountInfo.stCharInfo[m_nCharacterIndex].nCID,
			                                               sendData);

			SoulControl.GetInstance().SoulFunc.OnClickSub();
		}
	}
}
