/*
 * Builds and drives the popup shown after a sweep (auto-clear) finishes. InitSweepReward fills the
 * result labels and the item cells, and prices the next single and multi sweep for the current
 * play sub mode. SetSweepBtn, SetBtnState_DarkRoad and SetBtnState_Elite decide which buttons are
 * enabled and how many runs a multi sweep will request. That count is stored in m_nRemainEngageCnt
 * and is later read for the price label, the button title and the network request. Click handlers
 * check costs with CheckPlayKey, send sweep or count-reset requests through UINetManager, open
 * reset or shop popups kept in m_popup, and destroy this popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALRERO;
using CALRERO.Attributes;

public class SweepRewardControl : MonoBehaviour {

	public UILabel Title;
    public UILabel Description;
    public UILabel Exp;
    public UILabel Gold;
    public UILabel SweepPrice;
    public UILabel MultiSweepPrice;
	public UILabel PartyDungeonClearCnt;

    public UISprite PriceMark;

    public UIButton CloseBtn;
    public UIButton ResetBtn;
    public UIButton SweepBtn;
    public UIButton MultiSweepBtn;

    public AddItem AddItemComponent;

    /// <summary>
    /// Cell objects returned by AddItemComponent.SetItem, one per reward item, which
    /// InitSweepReward fills.
    /// </summary>
    private List<GameObject> m_itemList = new List<GameObject>();
	
	/// <summary>
	/// Exposes the reset or alert popup currently owned by this window, or null once a handler has
	/// destroyed it.
	/// </summary>
	public GameObject Popup
	{
		get { return m_popup; }
	}
    /// <summary>
    /// Number of runs a multi sweep requests. SetSweepBtn and the SetBtnState_ methods set it, and
    /// the party branch sets it to 1. InitSweepReward, InitString and OnClickMultiSweep read it, so
    /// it must be set before any of them.
    /// </summary>
    private int m_nRemainEngageCnt;
	
	/// <summary>
	/// Popup created by the reset handlers. OnClickInitConfirm, OnClickCashShop and
	/// OnClickInvenExtendConfirm destroy it.
	/// </summary>
	private GameObject m_popup;
	private SWEEP_MODE m_eMode;

    /// <summary>
    /// Entry point after a sweep result arrives: nGold and _nGainExp fill the labels, nSweepCnt
    /// goes into the title, and every item in itemList gets a result cell.
    /// </summary>
    public void InitSweepReward(int nGold, int _nGainExp, int nSweepCnt, List<Item> itemList)
    {
        var builder = new StringBuilder();
        List<string> lStr = new List<string>();

		// Each branch first runs its button-state method, because that sets m_nRemainEngageCnt,
		// which the multi price below multiplies by.
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
			SetSweepBtn ();
			
			lStr = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];
			
			// Column 8 of the stage row is the cost of one run. For example, a cost of 6 and a
			// count of 5 give a multi price of 30.
			SweepPrice.text = lStr[8];

            MultiSweepPrice.text = (int.Parse(lStr[8]) * m_nRemainEngageCnt).ToString();
		}
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            SetBtnState_DarkRoad();

            // Guerilla rows keep the per-run cost in column 7, not column 8.
            lStr = Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID];

            SweepPrice.text = lStr[7];

            MultiSweepPrice.text = (int.Parse(lStr[7]) * m_nRemainEngageCnt).ToString();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            SetBtnState_Elite();

            lStr = Data.GetInstance().ELITE_DUNGEON_Dic[GAME.GetInstance().EliteDungeonID];

            SweepPrice.text = lStr[8];

            MultiSweepPrice.text = (int.Parse(lStr[8]) * m_nRemainEngageCnt).ToString();
        }
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			// Party dungeons only offer one sweep through the multi button, so the single sweep
			// button, the reset button and the description are hidden.
			SweepBtn.gameObject.SetActive(false);
			ResetBtn.gameObject.SetActive(false);
			Description.enabled = false;


            // 일단 소탕의 데이터를 갖도록 한다.
            m_nRemainEngageCnt = 1;


            // This is the same StringBuilder as builder, so it must be emptied before each reuse,
            // including the Remove below the branch.
            StringBuilder _strReqCount = builder;

			_strReqCount.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), 1);

			MultiSweepBtn.title.text = _strReqCount.ToString();
			
			_strReqCount.Remove(0, _strReqCount.Length);
			// 파티 던전의 미션맵의 번호를 가져오는 2가지 경우
			int nMapIndex = 0;

			// The map number comes from the lobby selection at home or from the mission checker in
			// battle. In any other play mode it stays 0.
			if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
			{
				nMapIndex = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>().SelectedDungeon;

			}
			else if(GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
			{
				nMapIndex = GAME.GetInstance().missionChecker.PartyMapIndex;
			}

			// Play counts are looked up with nMapIndex - 1, while PARTY_DUNGEON_DIC is keyed by
			// nMapIndex itself. For example, map 2 reads count slot 1 and table key 2.
			_strReqCount.Append(Data.GetString_UI("STRING_UI_3PVE_LOBBY_LABEL_001")).Append(" ")
			            .Append(GAME.GetInstance().accountInfo.GetPvpCurPlayCount(CALRERO.PLAY_SUB_MODE.BATTLE_PARTY, nMapIndex - 1))
						.Append("/")
						.Append(GAME.GetInstance().accountInfo.GetPvpMaxPlayCount(CALRERO.PLAY_SUB_MODE.BATTLE_PARTY, nMapIndex - 1));

			PartyDungeonClearCnt.gameObject.SetActive(true);

			
			PartyDungeonClearCnt.text = _strReqCount.ToString();

			// 티켓 
			MultiSweepPrice.text = Data.GetInstance().PARTY_DUNGEON_DIC[nMapIndex][4];
			// The price icon is switched to the ticket sprite. MakePixelPerfect resizes the NGUI
			// sprite to the new sprite's native size.
			PriceMark.spriteName = "ticket_mini";
			PriceMark.MakePixelPerfect();
		}

        // InitString titles the multi button with m_nRemainEngageCnt, so it has to run after the
        // branch above has set that count.
        InitString();

        builder.Remove(0, builder.Length);
        builder.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_RESULT_LABEL_001"), nSweepCnt);
        Title.text = builder.ToString();

        Exp.text = _nGainExp.ToString();
        Gold.text = nGold.ToString();

        // ItemCount is set before SetItem so the component knows how many cells to create. The
        // loop then expects at least itemList.Count cells back.
        AddItemComponent.ItemCount = itemList.Count;
        m_itemList = AddItemComponent.SetItem("UI/UI_CommonResultItemCell", Vector3.one);

        for (int i = 0; i < itemList.Count; i++)
        {
            // Each cell is moved to layer 17 before its reward data is filled in.
            NGUITools.SetLayer(m_itemList[i], 17);
            m_itemList[i].GetComponent<CommonResultItemCell>().InitItemInfoReward(itemList[i], -1);
        }
    }
    /// <summary>
    /// Closes the result popup and restores the caller's screen. Which screen that is depends on
    /// home mode and on whether the soul shortcut is active.
    /// </summary>
    [UsedImplicitly]
    public void OnClickClose()
    {
		// Without the soul shortcut at home, only the opening screen is refreshed. Scenario
		// re-arms the stage move button if the mission popup is still open, and the party lobby
		// reloads the selected dungeon's info.
		if(!GAME.GetInstance().SoulMgr.IsSoulShortcut && GAME.GetInstance().playMode == PLAY_MODE.HOME)
		{
			if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
			{
				if(MissionPopupControl.GetInstance().IsOpen)
				{
					StartCoroutine(AnimateUI.GetInstance().DelaySetStageMoveBtn());
				}
			}
			else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				if(AnimateUI.GetInstance().m_kPartyDungeon != null)
				{
					// SelectedDungeon is one-based while DungeonObjList is zero-based, so dungeon
					// 3 refreshes list entry 2.
					PartyDungeon _kPartDungeon = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>();

					// 파티던전 데이터 새로고침
					_kPartDungeon.DungeonObjList[_kPartDungeon.SelectedDungeon - 1].GetComponent<PartyDungeonInfo>().InitPartyDungeonInfo(_kPartDungeon.SelectedDungeon);
				}
			}
		}
		else if(GAME.GetInstance().SoulMgr.IsSoulShortcut && GAME.GetInstance().playMode == PLAY_MODE.HOME)
		{
			// With the soul shortcut, the mission info panel is played in reverse, the shortcut
			// soul becomes the base soul again, and soul editing reopens for scenario or elite.
			AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.MISSION_INFO, false);
			GAME.GetInstance().SoulMgr.BaseSoul = GAME.GetInstance().SoulMgr.ShortCutSoul;

			if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
			{
                MissionPopupControl.GetInstance().OnClickSoulEdit();
			}
			else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
			{
				AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().OnClickEditHonBtn();
			}

            if (MissionControl.GetInstance() != null)
                MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
		}
		
        // The window destroys itself at the end of every path.
        DestroyImmediate(gameObject);
    }
	/// <summary>
	/// Destroys this window first and then reopens the sweep panel for the play mode. The remaining
	/// calls use only singletons, not this component's fields.
	/// </summary>
	[UsedImplicitly]
	public void OnClickRestart()
    {
        DestroyImmediate(gameObject);

        if (GAME.GetInstance().playMode == PLAY_MODE.HOME)
        {
            MissionControl.GetInstance().MissionSweep.gameObject.SetActive(true);
            MissionControl.GetInstance().MissionSweep.InitSweep();
        }
        else if(GAME.GetInstance().playMode == PLAY_MODE.SCENARIO)
        {
            MissionRootMgr.GetInstance().SweepControl.gameObject.SetActive(true);
            MissionRootMgr.GetInstance().SweepControl.InitSweep();
        }
	}

    /// <summary>
    /// Tests whether the account can pay for nRemainCnt runs: per-run cost from the mode's table
    /// times the count, compared with the point balance. It shows an error and returns false when
    /// the balance is too low. Any mode without a branch here, ELITE included, returns true.
    /// </summary>
    bool CheckPlayKey(PLAY_SUB_MODE eMode, int nRemainCnt)
    {
        int nPlayKey = 0;

        if(eMode == PLAY_SUB_MODE.SCENARIO)
        {
            nPlayKey = int.Parse(Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][8]);
            // For example, a cost of 6 with nRemainCnt 5 needs 30 PvE points, and a balance of 25
            // shows the no-key error.
            if (nPlayKey * nRemainCnt > GAME.GetInstance().accountInfo.nPvePoint)
            {
                HttpErrorManager.ShowErrorMsg(HTTP.ERRORCODE.NO_KEY_ENTERDUNGEON, HTTP.URL.SERVER_LIST);
                return false;
            }
        }
        else if(eMode == PLAY_SUB_MODE.GUERILLA)
        {
            nPlayKey = int.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][7]);
            if (nPlayKey * nRemainCnt > GAME.GetInstance().accountInfo.nPvePoint)
            {
                HttpErrorManager.ShowErrorMsg(HTTP.ERRORCODE.NO_KEY_ENTERDUNGEON, HTTP.URL.SERVER_LIST);
                return false;
            }
        }
        else if(eMode == PLAY_SUB_MODE.BATTLE_PARTY)
        {
            int nMapIndex = 0;

            if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
            {
                nMapIndex = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>().SelectedDungeon;
            }
            else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
            {
                nMapIndex = GAME.GetInstance().missionChecker.PartyMapIndex;
            }

            nPlayKey = int.Parse(Data.GetInstance().PARTY_DUNGEON_DIC[nMapIndex][4]);

            // Party dungeons are paid from nPvpPoint with column 4 of the party table, and failure
            // shows the ticket error rather than the key error.
            if (nPlayKey * nRemainCnt > GAME.GetInstance().accountInfo.nPvpPoint)
            {
				HttpErrorManager.ShowErrorMsg(HTTP.ERRORCODE.NOT_ENOUGH_TICKET, HTTP.URL.SERVER_LIST);
                return false;
            }
        }

        return true;
    }
    /// <summary>
    /// Requests a sweep of m_nRemainEngageCnt runs for scenario, guerilla or elite, or one party
    /// run. A full inventory or a failed cost check returns early and leaves the window open.
    /// Otherwise the window is destroyed after the request is sent.
    /// </summary>
    [UsedImplicitly]
    public void OnClickMultiSweep()
    {
		if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
			return;
		
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
        {
            if (!CheckPlayKey(PLAY_SUB_MODE.SCENARIO, m_nRemainEngageCnt)) return;

            UINetManager.GetInstance().RequestSweepMissionResult(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID,
                                                        GAME.GetInstance().StageID,
                                                        m_nRemainEngageCnt);
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            if (!CheckPlayKey(PLAY_SUB_MODE.GUERILLA, m_nRemainEngageCnt)) return;

            UINetManager.GetInstance().RequestDarkDungeonSweep(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID, 
                                                        GAME.GetInstance().DarkDungeonID, 
                                                        m_nRemainEngageCnt);
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            if (!CheckPlayKey(PLAY_SUB_MODE.ELITE, m_nRemainEngageCnt)) return;

            UINetManager.GetInstance().RequestEliteDungeonSweep(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID,
                                                        GAME.GetInstance().EliteDungeonID,
                                                        m_nRemainEngageCnt);
        }
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
            if (!CheckPlayKey(PLAY_SUB_MODE.BATTLE_PARTY, m_nRemainEngageCnt)) return;

			int nMapIndex = 0;

			if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
			{
				nMapIndex = AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>().SelectedDungeon;

			}
			else if(GAME.GetInstance().playMode == PLAY_MODE.BATTLE)
			{
				nMapIndex = GAME.GetInstance().missionChecker.PartyMapIndex;
			}

			// The party request passes the map number and a fixed count of 1, matching the count
			// of 1 set in InitSweepReward.
			UINetManager.GetInstance().RequestPartyDungeonSweep(GAME.GetInstance().accountInfo.accountID, 
			                                                    GAME.GetInstance().getSelectedCharacterInfo().nCID,
			                                                    nMapIndex, 1);
		}

		DestroyImmediate(gameObject);
	}
    /// <summary>
    /// Same flow as OnClickMultiSweep but always requests one run. It has no party branch, so in
    /// party mode it only destroys the window.
    /// </summary>
    [UsedImplicitly]
    public void OnClickSweep()
    {
		if(GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
			return;
		
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
            if (!CheckPlayKey(PLAY_SUB_MODE.SCENARIO, 1)) return;

            UINetManager.GetInstance().RequestSweepMissionResult(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID,
                                                        GAME.GetInstance().StageID,
                                                        1);
		}
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            if (!CheckPlayKey(PLAY_SUB_MODE.GUERILLA, 1)) return;

            UINetManager.GetInstance().RequestDarkDungeonSweep(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID,
                                                        GAME.GetInstance().DarkDungeonID, 
                                                        1);
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            if (!CheckPlayKey(PLAY_SUB_MODE.ELITE, 1)) return;

            UINetManager.GetInstance().RequestEliteDungeonSweep(GAME.GetInstance().accountInfo.accountID,
                                                        GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                        GAME.GetInstance().WorldID,
                                                        GAME.GetInstance().EliteDungeonID,
                                                        1);
        }

		DestroyImmediate(gameObject);
	}
	
	/// <summary>
	/// Removes any open popup, then either switches the home UI to the armor window through
	/// MoveToInventory or, without AnimateUI, goes to the inventory screen.
	/// </summary>
	[UsedImplicitly]
	public void OnClickInvenExtendConfirm()
	{
		if(m_popup != null)
		{
			DestroyImmediate(m_popup);
			m_popup = null;
		}
		
		if(AnimateUI.GetInstance() != null)
		{
			DestroyImmediate(m_popup);
			StartCoroutine(MoveToInventory(AnimateUI.GetInstance()));
		}
		else
			GAME.GetInstance().GoUI(UI_ID.INVEN);
	}
	
	/// <summary>
	/// There is no yield before yield break, so the whole body runs inside the StartCoroutine call.
	/// The window is destroyed first, and the closing calls go through the animateUI argument
	/// rather than through this component.
	/// </summary>
	IEnumerator MoveToInventory(AnimateUI animateUI)
	{
		
		DestroyImmediate(gameObject);
		
		animateUI.CloseStageInfo();
		animateUI.CloseMissionPlate();
		animateUI.CloseModeBidge();
		animateUI.OpenArmorWindow();
		
		yield break;
	}

    /// <summary>
    /// Opens the guerilla count-reset popup. When the VIP grade grants no resets, it names the
    /// lowest grade that does and offers the shop. When all resets are used, it offers the shop.
    /// Otherwise it shows the ruby cost with the remaining and maximum reset counts.
    /// </summary>
    [UsedImplicitly]
    public void OnClickInit_DarkDungeon()
    {
        int nRemainCnt = 0, nLevel = 0, nMaxCnt = 0;
        bool bShowPopup = false;

        nMaxCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_DARK, GAME.GetInstance().accountInfo.nVipGrade);
        
        if (nMaxCnt > 0) bShowPopup = true;
        
        // Resets left is the VIP allowance minus the resets already used on this dungeon. For
        // example, an allowance of 3 with 1 used leaves 2, shown as "2" of "3" in the message.
        nRemainCnt = nMaxCnt - GAME.GetInstance().missionChecker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID].nResetInitCnt;
	
        nLevel = GetInitOpenLevel(VIP_TYPE.DUNGEONCOUNT_RESET_DARK);
		
        if (!bShowPopup)
        {
            PopupControl pc = PopupControl.TwoButton(gameObject.transform);
            pc.SetConfirmBtn(OnClickCashShop);
            pc.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", nLevel);
            m_popup = pc.gameObject;
        }
        else if (nRemainCnt == 0)
        {
            PopupControl pc = PopupControl.TwoButton(gameObject.transform);
            pc.SetConfirmBtn(OnClickCashShop);
            pc.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_COUNT_SHORTFALL");
            m_popup = pc.gameObject;
        }
        else
        {
            PopupControl pc = PopupControl.ThreeButton(gameObject.transform);
            // Only the third popup routes confirm to the actual reset request. The other two
            // popups send confirm to the cash shop.
            pc.SetConfirmBtn(OnClickInitConfirm, Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010"));
            pc.SetMiddleBtn(OnClickVIPBenefit, Data.GetString_NAMING("STRING_NAMING_VIP_TOP"));
            
            int value = Data.GetConstInt("DEF_RESET_COST_RUBY_DARK");
            string _strMessage = string.Format(Data.GetString_UI("STRING_UI_RESET_WINDOW_MSG_001"), value, nRemainCnt, nMaxCnt);
            pc.Message = _strMessage;
            m_popup = pc.gameObject;
        }
    }
    /// <summary>
    /// Elite version of OnClickInit_DarkDungeon. It uses the elite reset allowance, the elite reset
    /// counter and the elite ruby cost constant, with the same three popup cases.
    /// </summary>
    [UsedImplicitly]
    public void OnClickInit_EliteDungeon()
    {
        int nRemainCnt = 0, nLevel = 0, nMaxCnt = 0;
        bool bShowPopup = false;

        nMaxCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_ELITE, GAME.GetInstance().accountInfo.nVipGrade);
        nRemainCnt = nMaxCnt - GAME.GetInstance().missionChecker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID].nResetInitCnt;
        if (nMaxCnt > 0) bShowPopup = true;
        nLevel = GetInitOpenLevel(VIP_TYPE.DUNGEONCOUNT_RESET_ELITE);

		if(!bShowPopup)
		{
			PopupControl pc = PopupControl.TwoButton(gameObject.transform);
			pc.SetConfirmBtn(OnClickCashShop);
			pc.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", nLevel);
			m_popup = pc.gameObject;
		}
		else if(nRemainCnt == 0)
		{
			PopupControl pc = PopupControl.TwoButton(gameObject.transform);
			pc.SetConfirmBtn(OnClickCashShop);
			pc.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_COUNT_SHORTFALL");
			m_popup = pc.gameObject;
		}
		else
		{
            PopupControl pc = PopupControl.ThreeButton(gameObject.transform);
            pc.SetConfirmBtn(OnClickInitConfirm, Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010"));
            pc.SetMiddleBtn(OnClickVIPBenefit, Data.GetString_NAMING("STRING_NAMING_VIP_TOP"));
            int value = Data.GetConstInt("DEF_RESET_COST_RUBY_ELITE");
			string _strMessage = string.Format(Data.GetString_UI("STRING_UI_RESET_WINDOW_MSG_001"), value, nRemainCnt, nMaxCnt);
			pc.Message = _strMessage;
			m_popup = pc.gameObject;
		}
    }
    /// <summary>
    /// Opens the VIP benefit window for the account's current grade under the UI root, from the
    /// reset popup's middle button.
    /// </summary>
    [UsedImplicitly]
    public void OnClickVIPBenefit()
    {
        VIPBenefitControl.Create(NGUIExtensions.FindUIRoot(), GAME.GetInstance().accountInfo.nVipGrade);
    }

    /// <summary>
    /// Closes the reset popup and asks the server to reset the play count. Type 1 is guerilla and
    /// type 2 is elite. Any other mode sends type 0 with dungeon ID 0.
    /// </summary>
    [UsedImplicitly]
    public void OnClickInitConfirm()
    {
        DestroyImmediate(m_popup);
        int dungeonType = 0, dungeonID = 0;

        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            dungeonType = 1;
            dungeonID = GAME.GetInstance().DarkDungeonID;
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            dungeonType = 2;
            dungeonID = GAME.GetInstance().EliteDungeonID;
        }

        UINetManager.GetInstance().OnRequestPveCountReset(GAME.GetInstance().accountInfo.accountID,
                                                          GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                          dungeonType, GAME.GetInstance().WorldID, GAME.GetInstance().StageID, dungeonID);
    }
    /// <summary>
    /// Destroy is deferred to the end of the frame, unlike the DestroyImmediate calls elsewhere.
    /// The ruby tab of the shop opens right away.
    /// </summary>
    [UsedImplicitly]
	public void OnClickCashShop()
    {
        Destroy(m_popup);
		AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
	}

    /// <summary>
    /// Scenario button state. It dims the single price when one run is unaffordable, and it picks
    /// the multi count: the full batch, the largest affordable count of at least 2, or the full
    /// batch shown dimmed.
    /// </summary>
    public void SetSweepBtn()
    {
		ResetBtn.gameObject.SetActive(false);
        // The full batch size comes from a constant rather than from a per-dungeon limit.
        int max_purchase = Data.GetConstInt("DEF_SENARIO_AUTOCLEAR_COUNT");
        int stage_play_key = int.Parse(Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][8]);
        int multi_play_key = max_purchase * stage_play_key;

        // Only the alpha of the single price changes here. SweepBtn's enabled state is left as it
        // was.
        if(stage_play_key <= GAME.GetInstance().accountInfo.nPvePoint)
		    SweepPrice.alpha = 1.0f;
		else if(stage_play_key > GAME.GetInstance().accountInfo.nPvePoint)
		    SweepPrice.alpha = 0.7f;

        if(multi_play_key <= GAME.GetInstance().accountInfo.nPvePoint)
		{
            MultiSweepBtn.isEnabled = true;
		    MultiSweepPrice.alpha = 1.0f;
            m_nRemainEngageCnt = max_purchase;
        }           
        else if(multi_play_key > GAME.GetInstance().accountInfo.nPvePoint)
        {
            // Integer division gives the number of whole runs the balance covers. For example, a
            // cost of 6, a balance of 20 and a batch of 5 give 30 > 20, so the count is 3 (cost
            // 18).
            int count = GAME.GetInstance().accountInfo.nPvePoint / stage_play_key; // int 계산이가능하도록

            if(count > 1)
            {
                if (count > max_purchase)
                    count = max_purchase;

                MultiSweepPrice.alpha = 1.0f;
                m_nRemainEngageCnt = count;
            }
            else if (count < 2) 
            {
                MultiSweepPrice.alpha = 0.7f;
                m_nRemainEngageCnt = max_purchase;
            }            
        }

		////5회 소탕
		if(Data.GetVIPValue(VIP_TYPE.UNLOCK_5SWEEP, GAME.GetInstance().accountInfo.nVipGrade) == 0)
		{
            MultiSweepBtn.isEnabled = false;
            MultiSweepPrice.alpha = 0.7f;
            m_nRemainEngageCnt = max_purchase;
		}
    }

    /// <summary>
    /// Guerilla button state. It uses runs left today (VIP maximum minus runs used), capped at 5,
    /// and the points balance. bRefresh also rewrites the button titles and the multi price, for
    /// calls made after InitSweepReward has already filled them.
    /// </summary>
    public void SetBtnState_DarkRoad(bool bRefresh = false)
    {
        int nMaxEngageCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_DARK, GAME.GetInstance().accountInfo.nVipGrade);
        int nReaminEngageCnt = nMaxEngageCnt - GAME.GetInstance().missionChecker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID].nEngageCnt; // 리셋 버튼생성조건

        // With no runs left, only the reset button is usable. The count is set to the VIP maximum
        // capped at 5, and the method returns before any cost checks.
        if (nReaminEngageCnt == 0)
        {
            ResetBtn.gameObject.SetActive(true);
            ResetBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_003b");
            ResetBtn.SetFunction(OnClickInit_DarkDungeon);

            SweepBtn.isEnabled = false;
            MultiSweepBtn.isEnabled = false;

            m_nRemainEngageCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_DARK, GAME.GetInstance().accountInfo.nVipGrade);
            if (m_nRemainEngageCnt > 5) m_nRemainEngageCnt = 5;

            return;
        }
        else if (nReaminEngageCnt > 0)
        {
            ResetBtn.gameObject.SetActive(false);
        }

        int nAutoClearMaxCount = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_DARK, GAME.GetInstance().accountInfo.nVipGrade);	   // vip 등급에 따른 소탕에 사용할 쿨링타임 수
        int nTicket = int.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][7]);     // 잠입임무 티켓 소모

        // single play ticket computing
        if (GAME.GetInstance().accountInfo.nPvePoint >= nTicket)
        {
            SweepBtn.isEnabled = true;
            SweepPrice.alpha = 1.0f;
        }
        else if (GAME.GetInstance().accountInfo.nPvePoint < nTicket)
        {
            SweepBtn.isEnabled = false;
            SweepPrice.alpha = 0.7f;
        }

        // multi play ticket computing
        if (nReaminEngageCnt > nAutoClearMaxCount)
            nReaminEngageCnt = nAutoClearMaxCount;

        if (nReaminEngageCnt > 5)
            nReaminEngageCnt = 5;

        int nMultiPlayKey = nReaminEngageCnt * nTicket;

        if (nMultiPlayKey <= GAME.GetInstance().accountInfo.nPvePoint)
        {
            MultiSweepBtn.isEnabled = true;
            MultiSweepPrice.alpha = 1.0f;
            m_nRemainEngageCnt = nReaminEngageCnt;
        }
        else if (nMultiPlayKey > GAME.GetInstance().accountInfo.nPvePoint)
        {
            int count = GAME.GetInstance().accountInfo.nPvePoint / nTicket; // int 계산가능하도록

            // Unlike SetSweepBtn, the fallbacks here use the clamped runs left rather than a fixed
            // batch, and the button is disabled when fewer than two runs are affordable.
            if (count > 1)
            {
                if (count > nReaminEngageCnt)
                    count = nReaminEngageCnt;

                MultiSweepBtn.isEnabled = true;
                MultiSweepPrice.alpha = 1.0f;
                m_nRemainEngageCnt = count;
            }
            else if (count < 2)
            {
                MultiSweepBtn.isEnabled = false;
                MultiSweepPrice.alpha = 0.7f;
                m_nRemainEngageCnt = nReaminEngageCnt;
            }
        }

        ////5회 소탕
        if (Data.GetVIPValue(VIP_TYPE.UNLOCK_5SWEEP_DARK, GAME.GetInstance().accountInfo.nVipGrade) == 0)
        {
            MultiSweepBtn.isEnabled = false;
            MultiSweepPrice.alpha = 0.7f;
            m_nRemainEngageCnt = nReaminEngageCnt;
        }

        // Price column 7 is read again here because the refresh path does not pass through
        // InitSweepReward's price code.
        if (bRefresh)
        {
            InitString();
            MultiSweepPrice.text = (int.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][7]) * m_nRemainEngageCnt).ToString();
        }

    }


    /// <summary>
    /// Elite button state. It follows the same steps as SetBtnState_DarkRoad without the cap of 5,
    /// and it also pushes the chosen count to the elite lobby's selected boss icon. _bResetCnt
    /// skips that icon update on the normal path.
    /// </summary>
    public void SetBtnState_Elite(bool _bResetCnt = false)
    {
        UIEliteDungeonLoby elite = AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>();

        int nMaxEngageCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade);
        int nReaminEngageCnt = nMaxEngageCnt - GAME.GetInstance().missionChecker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID].nEngageCnt; // 리셋 버튼생성조건

        if(nReaminEngageCnt == 0)
        {
            ResetBtn.gameObject.SetActive(true);
			ResetBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_003b");
			ResetBtn.SetFunction(OnClickInit_EliteDungeon);

            SweepBtn.isEnabled = false;
            MultiSweepBtn.isEnabled = false;
            
            m_nRemainEngageCnt = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade);

            // At zero runs left, the lobby icon is reselected with false and the full VIP maximum
            // before the method returns.
            elite.SelectBossIcon(elite.CurrentBossIconIndex , GAME.GetInstance().EliteDungeonID, false, 3, Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade));
            return;
        }
        else if(nReaminEngageCnt > 0)
        {
            ResetBtn.gameObject.SetActive(false);
        }

        int nAutoClearMaxCount = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade);	   // vip 등급에 따른 소탕에 사용할 쿨링타임 수
        // Column 8 of the elite row is the per-run cost compared with nPvePoint.
        int nTicket = int.Parse(Data.GetInstance().ELITE_DUNGEON_Dic[GAME.GetInstance().EliteDungeonID][8]);     // 엘리트의 1회 소모되는 게이지 값

        // single play ticket computing
        if(GAME.GetInstance().accountInfo.nPvePoint >= nTicket)
        {
            SweepBtn.isEnabled = true;
            SweepPrice.alpha = 1.0f;
        }
        else if(GAME.GetInstance().accountInfo.nPvePoint < nTicket)
        {
            SweepBtn.isEnabled = false;
            SweepPrice.alpha = 0.7f;
        }

        // multi play ticket computing
        if(nReaminEngageCnt > nAutoClearMaxCount)
            nReaminEngageCnt = nAutoClearMaxCount;

        int nMultiPlayKey = nReaminEngageCnt * nTicket;

        if(nMultiPlayKey <= GAME.GetInstance().accountInfo.nPvePoint)
        {
            MultiSweepBtn.isEnabled = true;
            MultiSweepPrice.alpha = 1.0f;
            m_nRemainEngageCnt = nReaminEngageCnt;
        }
        else if(nMultiPlayKey > GAME.GetInstance().accountInfo.nPvePoint)
        {
            int count = GAME.GetInstance().accountInfo.nPvePoint / nTicket; // int 계산가능하도록

            if(count > 1)
            {             
                if (count > nReaminEngageCnt)
                    count = nReaminEngageCnt;

                MultiSweepBtn.isEnabled = true;                
                MultiSweepPrice.alpha = 1.0f;
                m_nRemainEngageCnt = count;
            }
            else if (count < 2)
            {
                MultiSweepBtn.isEnabled = false;                
                MultiSweepPrice.alpha = 0.7f;
                m_nRemainEngageCnt = nReaminEngageCnt;
            }            
        }

        if(!_bResetCnt)
        {
            // The icon receives the count computed above. The VIP unlock check that follows can
            // still change m_nRemainEngageCnt.
            elite.SelectBossIcon(elite.CurrentBossIconIndex , GAME.GetInstance().EliteDungeonID, true, 3, m_nRemainEngageCnt);
        }

        ////5회 소탕
        if (Data.GetVIPValue(VIP_TYPE.UNLOCK_5SWEEP_ELITE, GAME.GetInstance().accountInfo.nVipGrade) == 0)
        {
            MultiSweepBtn.isEnabled = false;
            MultiSweepPrice.alpha = 0.7f;
            m_nRemainEngageCnt = nReaminEngageCnt;
        }
    }

    /// <summary>
    /// Fills the description, the close title and both sweep titles. The multi title is formatted
    /// with m_nRemainEngageCnt, so that count must already be set.
    /// </summary>
    private void InitString()
    {
        Description.text = Data.GetString_UI("STRING_UI_SWEEP_RESULT_LABEL_002");
        CloseBtn.title.text = Data.GetString_UI("STRING_UI_SWEEP_RESULT_BUTTON_001");

        StringBuilder strMulti = new StringBuilder();
        strMulti.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), 1);
        SweepBtn.title.text = strMulti.ToString();

        strMulti.Remove(0, strMulti.Length);
        strMulti.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), m_nRemainEngageCnt);
        MultiSweepBtn.title.text = strMulti.ToString();
    }

    /// <summary>
    /// Returns the lowest VIP grade, from 0 to 14, whose value for eType is positive. For example,
    /// values 0, 0, 0, 2 return 3. If no grade qualifies it also returns 0, the same result as
    /// grade 0 qualifying.
    /// </summary>
    private int GetInitOpenLevel(VIP_TYPE eType)
    {
        for (int i = 0; i < 15; i++)
        {
            int value = Data.GetVIPValue(eType, i);
            if (value > 0)
            {
                return i;
            }
        }
        return 0;
    }
}
