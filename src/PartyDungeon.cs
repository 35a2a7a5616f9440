/*
 * Runs the party dungeon lobby. It builds one list entry per PARTY_DUNGEON_DIC row and tracks the
 * selected entry as a one-based dungeon ID. It also drives two action buttons, one to create a
 * party and one to request a random match. InitPartyDungeon sets the strings, rebuilds the list
 * and selects the first entry. When the selected dungeon has no plays left, the panel enters reset
 * mode, and both action handlers offer a ruby-priced reset or send the player to the shop instead.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

public class PartyDungeon : MonoBehaviour
{
	public UILabel m_kTitle;
	public UILabel m_kExitTitle;
	public UILabel m_kShopLabel;
	public UILabel m_kInfo;
	public GameObject m_kGrid;
	public GameObject m_kSelectObject;
	public GameObject m_kPartyDungeonJoin;
	public UISprite BlackBg;
	
	/// <summary>
	/// Each button's child 1 is read as its caption label and child 2 as a label filled from entry
	/// 4 of the dungeon's table row.
	/// </summary>
	public GameObject[] m_kButton = new GameObject[2];
	
	/// <summary>
	/// List position i corresponds to dungeon ID i + 1.
	/// </summary>
	private List<GameObject> m_kDungeonObjectList = new List<GameObject>();
	
	/// <summary>
	/// Set by OnClickParty when the selected dungeon's play count is 0; makes both action handlers
	/// show reset popups instead of joining.
	/// </summary>
	private bool m_bResetMode;
	private GameObject m_sweepPopup;

	public GameObject SweepPopup {
		get { return m_sweepPopup; }
		set { m_sweepPopup = value; }
	}

	public List<GameObject> DungeonObjList {
		get { return m_kDungeonObjectList; }
	}

	/// <summary>
	/// Stays 0 until the first selection, which is why InitString falls back to ID 1.
	/// </summary>
	private int m_iSelectDungeon;
	public int SelectedDungeon {
		get { return m_iSelectDungeon; }
	}

	public void ResetPartyDungeon()
	{
		// Clears the daily count at index ID - 1, then rebuilds the panel so buttons and reset
		// mode are recomputed.
		GAME.GetInstance().accountInfo.PvPPlayCountDic[PLAY_SUB_MODE.BATTLE_PARTY].PlayCountOfMode[m_iSelectDungeon - 1].DailyPlayCount = 0;
		InitPartyDungeon();
	}
	
	public void InitPartyDungeon()
	{
		if (AnimateUI.GetInstance().m_ModeBridge == null)
		{
			BlackBg.enabled = true;
		}
		else
		{
			BlackBg.enabled = false;
		}
		
		// Moves the selection marker off the old dungeon entry before AttachDungeonInfo clears the
		// grid.
		if (m_kSelectObject != null)
		{
			m_kSelectObject.transform.parent = gameObject.transform;
		}
		
		InitString(); //문자초기화

		SetDescriptionInfo();
		AttachDungeonInfo();

		// A pending POINT_SHOP1 shortcut opens the party shop right away; resetting it to DEFAULT
		// afterwards makes it fire once.
		if (AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.POINT_SHOP1) {
			OnClickShopBtn ();
		} 

		AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
	}
	
	private void InitString()
	{
		m_kTitle.text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_LABEL_TITLE");
		m_kExitTitle.text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_LABEL_TITLE");
		m_kShopLabel.text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_BUTTON_001");
		m_kInfo.text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_LABEL_HELP", GAME.GetInstance().GetComponent<CharStatManager>().GetWarPointByCurChar() / 10);
		
		for (int i = 0; i < 2; i++)
		{
			m_kButton[i].transform.GetChild(1).gameObject.GetComponent<UILabel>().text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_BUTTON_00" + (i + 2));
			m_kButton[i].transform.GetChild(2).gameObject.GetComponent<UILabel>().text = Data.GetInstance().PARTY_DUNGEON_DIC[m_iSelectDungeon == 0 ? 1 : m_iSelectDungeon][4];
		}
	}
	
	private void SetDescriptionInfo()
	{
	}
	
	/// <summary>
	/// Clears the grid, creates one entry per table row, and gives each entry a button delegate
	/// that passes that entry to OnClickParty.
	/// </summary>
	private void AttachDungeonInfo()
	{
		m_kGrid.GetComponent<AddItem>().DestroyAllItem();
		if (m_kDungeonObjectList != null)
		{
			m_kDungeonObjectList.Clear();
		}
		
		m_kGrid.GetComponent<AddItem>().ItemCount = Data.GetInstance().PARTY_DUNGEON_DIC.Count;
		m_kDungeonObjectList = m_kGrid.GetComponent<AddItem>().SetItem("UI/UI_PartyDungeonInfo", Vector3.one);
		
		for (int i = 0; i < Data.GetInstance().PARTY_DUNGEON_DIC.Count; ++i)
		{
			m_kDungeonObjectList[i].GetComponent<PartyDungeonInfo>().InitPartyDungeonInfo(i + 1);
			
			// Bound by method name, so the delegate depends on OnClickParty keeping its name;
			// parameters[0] is its single GameObject argument.
			EventDelegate _kEvent = new EventDelegate(this, "OnClickParty");
			EventDelegate.Parameter _kParam = new EventDelegate.Parameter();
			_kParam.obj = m_kDungeonObjectList[i];
			_kEvent.parameters[0] = _kParam;
			m_kDungeonObjectList[i].GetComponent<UIButton>().SetDelegate(_kEvent);
		}
		
		m_kGrid.GetComponent<UIGrid>().Reposition();
		m_kGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
		// Selecting the first entry sets m_iSelectDungeon to 1 and the button and reset state; an
		// empty table throws here.
		OnClickParty(m_kDungeonObjectList[0]);
	}
	
	private bool CheckJoin()
	{
		bool bJoin = true;
		// Entry 3 of the dungeon's row is parsed as the required level; joining is allowed only at
		// that level or above.
		int iNeedLevel = int.Parse(Data.GetInstance().PARTY_DUNGEON_DIC[m_iSelectDungeon][3]);
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < iNeedLevel)
		{
			bJoin = false;
		}
		
		return bJoin;
	}

	/// <summary>
	/// A dungeonID other than -1 replaces the current selection before the popup uses it; the popup
	/// is kept so CancelPartyBySessionClosed can destroy it.
	/// </summary>
	public void OpenPartyDungeonJoin(long iPartyID, int dungeionID = -1)
	{
		GameObject kObject = (GameObject)ResManager.Instance.Load("UI/UI_PartyDungeonJoin");
		kObject.transform.parent = gameObject.transform;
		kObject.transform.localScale = Vector3.one;
		kObject.transform.localPosition = Vector3.zero;

		if (dungeionID != -1) {
			m_iSelectDungeon = dungeionID;
		}

		kObject.GetComponent<PartyDungeonJoin>().InitPartyDungeonJoin(m_iSelectDungeon, iPartyID);
		m_kPartyDungeonJoin = kObject;
	}

	public void CancelPartyBySessionClosed ()
	{
		if(m_kPartyDungeonJoin) {
			Destroy (m_kPartyDungeonJoin);
		}
	}
	
	public void OnClickShopBtn()
	{
		AnimateUI.GetInstance().m_eShopType = SHOP_TYPE.SHOP_PARTY;
		UINetManager.GetInstance().OnRequestCommonShopList(GAME.GetInstance().accountInfo.accountID, SHOP_TYPE.SHOP_PARTY);
	}
	
	public void OnClickSelectBtn()
	{
		// Rubies are checked first, then resets left, computed as the VIP allowance minus resets
		// used. For example, an allowance of 3 with 1 used leaves 2 and offers the paid reset.
		// Zero left or too few rubies leads to the ruby shop instead.
		if(m_bResetMode)
		{	
			int vipOption = Data.GetAccountVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_CO_OP);
			int resetCost = Data.GetConstInt ("DEF_RESET_COST_RUBY_3PVE");
			
			if (GAME.GetInstance().accountInfo.nCash >= resetCost) 
			{
				int nowCount = (int) GAME.GetInstance().accountInfo.GetPvpResetCnt(PLAY_SUB_MODE.BATTLE_PARTY, (m_iSelectDungeon - 1));
				nowCount = vipOption - nowCount;
				
				if(nowCount > 0) {
					string str = string.Format(Data.GetString_UI ("STRING_UI_RESET_WINDOW_MSG_001"), resetCost, nowCount, vipOption);
					PopupControl controller = PopupControl.TwoButton(AnimateUI.GetInstance()); 
					controller.Message = str;
					controller.SetConfirmBtn(OnClickBuyConfirm); 
				} else {
					PopupControl tempController = PopupControl.TwoButton(AnimateUI.GetInstance()); 
					tempController.Message = Data.GetString_MSG("STRING_MSG_3PVE_RESET_LEVEL_SHORTFALL");
					tempController.SetConfirmBtn(OnClickbyShop);
				}
				
			} else {
				PopupControl controller = PopupControl.TwoButton(AnimateUI.GetInstance()); 
				controller.Message = Data.GetString_MSG("STRING_MSG_LOBBY_003");
				controller.SetConfirmBtn(OnClickbyShop);
			} 
			
		} else {
			if (CheckJoin())
			{
				GAME.GetInstance().playSubMode = PLAY_SUB_MODE.BATTLE_PARTY;
				NetClient.GetInstance().SendCS_PARTY_CREATE(m_iSelectDungeon);
			}
		}
		
		
	}

	/// <summary>
	/// Same reset flow as OnClickSelectBtn; outside reset mode it records the dungeon on
	/// missionChecker and requests a random match with the character level and dungeon ID.
	/// </summary>
	public void OnClickRandomBtn() {
		if(m_bResetMode)
		{	
			int vipOption = Data.GetAccountVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_CO_OP);
			int resetCost = Data.GetConstInt ("DEF_RESET_COST_RUBY_3PVE");
			
			if (GAME.GetInstance().accountInfo.nCash >= resetCost) 
			{
				int nowCount = (int) GAME.GetInstance().accountInfo.GetPvpResetCnt(PLAY_SUB_MODE.BATTLE_PARTY, (m_iSelectDungeon - 1));
				nowCount = vipOption - nowCount;
				
				if(nowCount > 0) {
					string str = string.Format(Data.GetString_UI ("STRING_UI_RESET_WINDOW_MSG_001"), resetCost, nowCount, vipOption);
					PopupControl controller = PopupControl.TwoButton(AnimateUI.GetInstance()); 
					controller.Message = str;
					controller.SetConfirmBtn(OnClickBuyConfirm); 
				} else {
					PopupControl tempController = PopupControl.TwoButton(AnimateUI.GetInstance()); 
					tempController.Message = Data.GetString_MSG("STRING_MSG_3PVE_RESET_LEVEL_SHORTFALL");
					tempController.SetConfirmBtn(OnClickbyShop);
				}
				
			} else {
				PopupControl controller = PopupControl.TwoButton(AnimateUI.GetInstance()); 
				controller.Message = Data.GetString_MSG("STRING_MSG_LOBBY_003");
				controller.SetConfirmBtn(OnClickbyShop);
			} 
			
		} else {
			if (CheckJoin())
			{
				GAME.GetInstance().playSubMode = PLAY_SUB_MODE.BATTLE_PARTY;
				GAME.GetInstance().missionChecker.PartyMapIndex = m_iSelectDungeon;
				int reqLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel; 
				int mapIndex = m_iSelectDungeon;
				NetClient.GetInstance().SendMatch(reqLevel, 6, PARTY_SUB_MATCH_TYPE.RANDOM, mapIndex);
			}
		}
	}
	
	//BACK 버튼
	public void OnClickClose()
	{
		AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
		AnimateUI.GetInstance().ClosePartyDungeon(true);
	}
	
	public void OnClickParty(GameObject _kGameObject)
	{
		// An object not in the list leaves the previous selection in place.
		for (int i = 0; i < m_kDungeonObjectList.Count; i++)
		{
			if (m_kDungeonObjectList[i] == _kGameObject)
			{
				m_iSelectDungeon = i + 1;
				break;
			}
		}
		
		if (m_kSelectObject != null)
		{
			m_kSelectObject.transform.parent = _kGameObject.transform;
			m_kSelectObject.transform.localPosition = Vector3.zero;
			m_kSelectObject.transform.localScale = Vector3.one;
			m_kSelectObject.GetComponent<UISprite>().enabled = false;
			m_kSelectObject.GetComponent<UISprite>().enabled = true;
		}
		
		int iNowPlayCount = GAME.GetInstance().accountInfo.GetPvpCurPlayCount(PLAY_SUB_MODE.BATTLE_PARTY, m_iSelectDungeon - 1); //선택 던전 플레이 횟수
		if (iNowPlayCount == 0) //다 사용했다면
		{
			for (int i = 0; i < 2; i++)
			{
				m_kButton[i].GetComponent<UIButton>().isEnabled = false;
			}
			
			// Reset mode is left again only when a later selection or ResetPartyDungeon finds
			// plays remaining.
			m_bResetMode = true;
		}
		else
		{
			m_bResetMode = false;
			for (int i = 0; i < 2; i++)
			{
				m_kButton[i].GetComponent<UIButton>().isEnabled = true;
				m_kButton[i].transform.GetChild(1).gameObject.GetComponent<UILabel>().text = Data.GetString_UI("STRING_UI_3PVE_LOBBY_BUTTON_00" + (i + 2));
				// Unlike InitString, this indexes the table with m_iSelectDungeon directly, since
				// a selection has been made by now.
				m_kButton[i].transform.GetChild(2).gameObject.GetComponent<UILabel>().text = Data.GetInstance().PARTY_DUNGEON_DIC[m_iSelectDungeon][4];
			}
		}
	}

	[UsedImplicitly]
	private void OnClickBuyConfirm()
	{
		NetClient.GetInstance().SendCS_PARTY_DUNGEON_RESET(m_iSelectDungeon);
	}

	[UsedImplicitly]
	private void OnClickbyShop()
	{
		// Reverses the battle-main animation before opening the ruby tab of the shop.
		AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.BATTLE_MAIN, false);
		AnimateUI.GetInstance().OpenShop(RegularShopTabs.Ruby);
	}
}
