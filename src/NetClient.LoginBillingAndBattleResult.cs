/*
 * Handles server replies for login, platform account changes, billing and coupons, and drives the
 * battle flow from the match-wait popup to the result screen and back to the lobby UI. Most
 * handlers close the loading indicator first and then branch on a numeric Result, where 0 is
 * success. Login replies switch the session from LOGIN to GAME and then flush the reserved packet
 * list. Battle results follow a timed chain: CoMakeBattleResult, then makeBattleResult, then
 * CoDelayedShowResult, which loads the result prefab into battelResultGO. CoSetResultData and
 * setFreeModeRankingData later fill that prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using System;


public partial class NetClient : MonoBehaviour
{
	#region ScNetBattleProtocol_func
	
	/// <summary>
	/// Hiding the wait popup resets playMode to HOME unless the hide comes from the OK path
	/// (callfromOk), which keeps the current mode.
	/// </summary>
	void showWaitingUI(bool bShow, bool callfromOk = false)
	{
		if (!bShow && !callfromOk)
			GAME.GetInstance().playMode = PLAY_MODE.HOME;

		showPopup(bShow, UINetManager.BATTLE_POPUP.MATCH_WAIT);
	}
	
	/// <summary>
	/// A popup is shown in one of two ways. If a battle result control already exists for the
	/// current sub mode, the popup is parented under the battle HUD or 1vs1 control so it fades
	/// with the black screen. Otherwise it goes through UINetManager.
	/// </summary>
	void showPopup(bool bShow, UINetManager.BATTLE_POPUP popupID)
	{
		// 배틀 결과 UI 이면 검은 UI 의 child 로 붙인다.(FadeOut 시 검은 배경에 붙으면 같이 사라짐.)
		bool bShowingBlackScreen = false;
		switch(GAME.GetInstance().playSubMode)
		{	case PLAY_SUB_MODE.BATTLE_FREE:		if(FindObjectOfType<BattleResultFreeControl>())		bShowingBlackScreen = true;		break;
			case PLAY_SUB_MODE.BATTLE_1VS1:			case PLAY_SUB_MODE.BATTLE_RUBY:			case PLAY_SUB_MODE.BATTLE_FRIEND:		case PLAY_SUB_MODE.BATTLE_1VS1_BOT:
					if(FindObjectOfType<BattleResult1vs1Control>())		bShowingBlackScreen = true;		break;
		}

		// In the black-screen path only MATCH_WAIT is built here. Hiding destroys battlePopupGO
		// whatever popupID was passed.
		if(bShowingBlackScreen)
		{
			if (bShow)
			{
				if (popupID == UINetManager.BATTLE_POPUP.MATCH_WAIT)
				{
					battlePopupGO = (GameObject)ResManager.Instance.Load("UI/UI_Battle_Popup");
					switch (GAME.GetInstance().playSubMode){
							case PLAY_SUB_MODE.BATTLE_FREE:		
									battlePopupGO.transform.parent = battleFreeHUD.gameObject.transform;
									// Only the free-battle popup has its layer set, to 5.
									NGUITools.SetLayer(battlePopupGO, 5);
									break;
							case PLAY_SUB_MODE.BATTLE_1VS1:
									battlePopupGO.transform.parent = battle1vs1Control.gameObject.transform;
									break;
							case PLAY_SUB_MODE.BATTLE_1VS1_BOT:
									battlePopupGO.transform.parent = ExpeditionMgr.GetInstance().battle1vs1Control.gameObject.transform;
									break;
							case PLAY_SUB_MODE.BATTLE_FRIEND:
									battlePopupGO.transform.parent = battle1vs1Control.gameObject.transform;
									break;
							case PLAY_SUB_MODE.BATTLE_RUBY:
									battlePopupGO.transform.parent = battle1vs1Control.gameObject.transform;
									break;
					}
					// The transform is reset after parenting so the popup sits at the parent's
					// origin at unit scale.
					battlePopupGO.transform.localPosition = Vector3.zero;
				    battlePopupGO.transform.localScale = Vector3.one;
					battlePopupGO.GetComponent<Battle_Popup_Manager>().InitBattlePopup();
				}
			}
			else
			{
				NGUITools.DestroyImmediate(battlePopupGO);
			}

		} else {
			if (bShow)			
				UINetManager.GetInstance().OpenBattlePopup(popupID);
			else
				UINetManager.GetInstance().CloseBattlePopup();
		}
	}
	#endregion


	#region callback_handler
	/// <summary>
	/// Called after a successful login, so the next failure starts counting retries from zero
	/// again.
	/// </summary>
	void ResetRetryCount()
	{
		loginRetryCount = 0;
	}

	public void SetPreventReconnectFlag()
	{
		// The flag is set only while connected. When disconnected, preventReconnectCount is left
		// as it was.
		if (bConnected == true)
			preventReconnectCount = 1;
	}

	/// <summary>
	/// Keeps at most one network popup. The previous one stored in m_kNetClientPopup is destroyed
	/// before the new one replaces it.
	/// </summary>
	void showMessagePopup(Transform parent, string msg, bool isTwoButton = false, PopupControl.ButtonClicked handler = null, PopupControl.ButtonClicked cancelHandler = null)
	{
		GameObject.DestroyImmediate(GAME.GetInstance().m_kNetClientPopup);

		if (GAME.GetInstance().Indicator != null)
			GAME.GetInstance().CloseIndicator(true);

		PopupControl popupControl = isTwoButton ? PopupControl.TwoButton(parent) : PopupControl.OneButton(parent);
		// Depth 105 is fixed for every popup built here.
		popupControl.SetDepth(105);
		popupControl.Message = msg;		
		// On non-wide screens the anchor is bound to the camera under the UI root.
		if (!GAME.GetInstance().IsWideScreen)
			popupControl.GetComponentInChildren<UIAnchor>().uiCamera = NGUIExtensions.FindUIRoot().GetComponentInChildren<Camera>();
		
		if (handler != null)
			popupControl.SetConfirmBtn(handler);

		// The cancel handler is used only for two-button popups. A one-button popup ignores it.
		if (isTwoButton && cancelHandler != null)
			popupControl.SetCancelBtn(cancelHandler);

		GAME.GetInstance().m_kNetClientPopup = popupControl.gameObject;

		// When the game must exit, time is frozen after the popup is shown, so only the popup
		// remains usable.
		if (GAME.GetInstance().bNeedExitGame)
			StartCoroutine(CoDelayedTimeScaleZero());
	}

	/// <summary>
	/// Time.timeScale is set to 1 first because WaitForSeconds uses scaled time and would never
	/// finish at 0. After 0.1 s the game freezes, unless it is in BATTLE mode, where the scale
	/// stays at 1.
	/// </summary>
	IEnumerator CoDelayedTimeScaleZero()
	{
		Time.timeScale = 1.0f;
		yield return new WaitForSeconds(0.1f);
		if (GAME.GetInstance().playMode != PLAY_MODE.BATTLE)	
			Time.timeScale = 0.0f;				
	}

	/// <summary>
	/// Opens a web page and then quits the application.
	/// </summary>
	void CN_LOGIN_51011_CB()
	{			
		Application.OpenURL(@"http://m.game.example/act/return/");

		CALRERO_Util.Quit();
	}

	
	/// <summary>
	/// localEntity follows the new entity only when not matching through the global server.
	/// myEntity is updated in both cases.
	/// </summary>
	void checkAndSetEntity(uint newEntity)
	{
		if (IsGlobalMatching() == false)//IsGlobalMatching == globalserver connected
			localEntity = newEntity;		
					
		myEntity = newEntity;
	}

	/// <summary>
	/// A successful result stores the entity and 1vs1 win/lose counts and resets the retry count.
	/// UDP opens for global matching whatever the result.
	/// </summary>
	void OnScLogin(scLogin scData)
	{
		if (scData.Result == 0)
		{
			checkAndSetEntity(scData.Entity);
			WinCount1VS1 = (int)scData.winCount1VS1;	LoseCount1VS1 = (int)scData.loseCount1VS1;


			ResetRetryCount();
		}

		// This check runs for failed logins too, so UDP is opened even when Result is non-zero.
		if (IsGlobalMatching())
			OpenUDP(GlobalServerInfo.IP, (int)GlobalServerInfo.UDPPort);
	
		if (curSessionType == SESSION_TYPE.LOGIN)
		{
			GAME.GetInstance().CloseIndicator(true);

			// If the UI check rejects the code, nothing more happens here. If it passes with a
			// non-zero Result, a system exception message is shown.
			if (UINetManager.GetInstance().CheckLoginCodeWithUI((HTTP.ERRORCODE)scData.Result))
			{
				if (scData.Result == 0)
				{
					// The session becomes GAME before the reserved packets are sent and the store,
					// push and statistics calls are made.
					curSessionType = SESSION_TYPE.GAME;

                    #region CALRERO_StoreSetting            
					CALRERO.IAPManager.Instance.onError = IAPErrorHandler;
                    CALRERO.IAPManager.Instance.Init();
                    ISN_Singleton<iOSNativeManager>.Instance.InitInAppPurchase();
					#endregion

					// Packets queued before login are flushed after the session changes to GAME.
					// Each packet leaves the list once its send is confirmed (TcpSent), so a later
					// login sends again only those still unconfirmed.
					SendReservedPackets();

					PushPlugin.Instance.CheckSendDeviceToken();
					SDK.Plugin.GetInstance().Google_GetPurchases(null);


					string serverID		= GAME.CurrentAID.ToString();
					SDK.Plugin.GetInstance().Statistic_Event_Login(serverID);
				}
				else
					ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_ERROR_SYSTEM_EXCEPTION"));				
			}
		}
		else if (curSessionType == SESSION_TYPE.GAME)
		{
			// A login reply while already in GAME resends the reserved packets without redoing
			// store or plugin setup.
			SendReservedPackets();
		}


		// Runs for every login reply, whatever the result or session type.
		checkGuildLoginMessage();
	}

	private void IAPErrorHandler(string msg)
    {
        ShowPayErrorPopup(msg, -1);
    }

    private void ShowPayErrorPopup(String source, int errorCode)
    {
        PopupControl popupControl = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
        popupControl.Message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_05");
    }

	/// <summary>
	/// Sends every entry in m_reservedPacketList over TCP in list order. An empty list sends
	/// nothing.
	/// </summary>
	void SendReservedPackets()
	{

		for (int i = 0; i < m_reservedPacketList.Count; i++)
		{
			_session.TcpSend(m_reservedPacketList[i]);
		}
	}

	/// <summary>
	/// On success, saves the returned access token and platform type, sets auth info and AID, and
	/// installs the web encryption key. Then it lets LoginControl finish the SDK login if it
	/// exists. A failure only closes the indicator.
	/// </summary>
	void OnScDorvafenLogin(scDORVAFENLogin scData)
	{
		GAME.GetInstance().CloseIndicator(true);

		if (scData.Result == 0)
		{
			PlatformSupport.SaveAccessToken(scData.resultStr);
			PlatformSupport.SavePlatformType((ePlatformType)PlatformSupport.PlatformType);

			GAME.SetAuthInfo(scData.resultStr, GAME.GetInstance().Login_authToken);
			GAME.SetUserAID(scData.AID);

			HttpManager.GetInstance().SetCryptoKey(scData.WebEncryption);
			ResetRetryCount();


			if (LoginControl.GetInstance() != null)
				LoginControl.GetInstance().FinishSDKLogin();
		}
	}

	void OnScDorvafenBillingCharge(scDORVAFENBillingCharge scData)
	{
	}

	/// <summary>
	/// On success, stores the new platform type, clears the pending change marker to -1, and moves
	/// willChangeAccessToken into Login_accToken. It clears the auth token and hides the account
	/// button.
	/// </summary>
	void OnScDorvafenChangePlatformType(scDORVAFENChangePlatformType scData, Protocol.ID PID)
	{
		GAME.GetInstance().CloseIndicator(true);

		if (scData.Result == 0)
		{
			PlatformSupport.PlatformType = scData.platformType;
			PlatformSupport.PlatformType = PlatformSupport.UnifyPlatformType;
			PlatformSupport.SavePlatformType((ePlatformType)PlatformSupport.PlatformType);

			willChangePlatformType = -1;

			GAME.GetInstance().Login_accToken = willChangeAccessToken;
			GAME.GetInstance().Login_authToken = string.Empty;
			
			SideBtnControl sideBtnUI = SideBtnControl.GetInstance();
			if (sideBtnUI != null)
				sideBtnUI.AccountBtn.gameObject.SetActive(false);

			if (AnimateUI.GetInstance() != null)
				AnimateUI.GetInstance().bCheckNewFlag = true;
		}
		else if (scData.Result == 1061 && PID != Protocol.ID.SC_DORVAFEN_CHANGE_PLATFORM_TYPE_FORCE)
		{
			PopupHandling(E_HANDLING.ACCOUNT_ID_ALREADY_LINKED, "STRING_MSG_ACCOUNT_WARNING_OVERWRITE", UI_ID.NONE);
		}
		else
		{
			ShowMsgPopupByStringMsg(Data.GetString_MSG(scData.GetStringCodeByResult()));
		}
	}

	/// <summary>
	/// The logout runs only when Result is 0. Any other result just closes the indicator.
	/// </summary>
	void OnScDorvafenExitPlatform(scDORVAFENExitPlatform scData)
	{
		GAME.GetInstance().CloseIndicator(true);

		if (scData.Result == 0)
		{
			DoDORVAFENLogout();
		}
	}

	/// <summary>
	/// Failures close the indicator and show a popup: 3003 shows the coupon-fail text, and every
	/// other code shows the pay error popup. A success runs the post-purchase refresh.
	/// </summary>
	public void OnScBillingResult(scBillingResult scData)
	{
		if (scData.Result != 0)
		{
			GAME.GetInstance().CloseIndicator(true);

			if (scData.Result == 3003)
			{
				PopupControl popupControl = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
				popupControl.Message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_FAIL");
			}
			else
			{
				ShowPayErrorPopup("3rdparty", (int)scData.Result);
			}
		}
		else
		{
			//MOL 구매인경우,
			if (scData.data != null && (scData.billinPlatformType == 22002 || //mol 비회원
										scData.billinPlatformType == 22004 || //mol 회원
										scData.billinPlatformType == 41002 || //mol 모바일 비회원
										scData.billinPlatformType == 41004)) //mol 모바일 회원
			{
                CALRERO.IAPManager.Instance.OnGetMolPaymentURL(scData.billinPlatformType, scData.data);
				return;
			}
			// 결과화면
			UINetManager.GetInstance().OnRequestRefreshNewFlag(GAME.CurrentAID, NetClient.GetInstance().chatChannelID, 0, GAME.GetInstance().GetMinTime(), true, ReceiveCheckRefresh_BillingResult);

			// Reports the purchase with m_nSelectedShopItemPrice, the price stored earlier when
			// the item was selected, not a value from this reply.
			SDK.Plugin.GetInstance().Statistic_Event_Purchase(scData.ShopItemID.ToString(), m_nSelectedShopItemPrice, scData.billinPlatformType.ToString(), GAME.CurrentAID.ToString());

			// 전체채팅 홍보 구매
			Int32 Days = 0;
			// Each of the three card shop IDs maps to a duration. For example, the DEF_SHOP_CARD2
			// item gives Days 90, and the chat text becomes "<account name>@SHOPCARD@90". Any
			// other item leaves Days at 0, and no chat is sent.
			if (scData.ShopItemID == Data.GetConstInt("DEF_SHOP_CARD1_SHOPID"))			Days = 30;
			else if (scData.ShopItemID == Data.GetConstInt("DEF_SHOP_CARD2_SHOPID"))	Days = 90;
			else if (scData.ShopItemID == Data.GetConstInt("DEF_SHOP_CARD3_SHOPID"))	Days = 365;

			if (Days != 0)
				GetInstance().SendChat(CHAT_TYPE.ITEM, GAME.GetInstance().accountInfo.strAccountName + "@" + "SHOPCARD" + "@" + Days, GAME.CurrentAID);
		}
	}

	/// <summary>
	/// Builds a label from the IAP type and price, for example "_Ruby_" followed by the price. An
	/// IAP type other than the three listed leaves the builder empty.
	/// </summary>
	private void SendPartyTrackBillingData()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		if (m_eIAPType == CALRERO.IAPManager.IAPType.Ruby)
			sb.Append("_Ruby_" + m_nSelectedShopItemPrice);
		else if (m_eIAPType == CALRERO.IAPManager.IAPType.Package)
			sb.Append("_Package_" + m_nSelectedShopItemPrice);
		else if (m_eIAPType == CALRERO.IAPManager.IAPType.CheapPackage)
			sb.Append("_CheapPackage_" + m_nSelectedShopItemPrice);
	}

	private void SendAdbrixBillingData()
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
	}

	/// <summary>
	/// Applies the refresh reply and requests user event info before starting the success popup
	/// sequence.
	/// </summary>
	void ReceiveCheckRefresh_BillingResult(WebRequest data)
	{
		UINetManager.GetInstance().PerformCheckRefresh(data, true);
		UINetManager.GetInstance().RequestUserEventInfo(GAME.CurrentAID);

		StartCoroutine(CoScBillingResult());
	}

	/// <summary>
	/// Refreshes VIP, items, souls, big-benefit shop data and events. It then waits until the
	/// success popup is destroyed before showing the VIP level-up UI. Because of that order, the
	/// level-up UI never overlaps the purchase message.
	/// </summary>
	IEnumerator CoScBillingResult()
	{
		SoundManager.GetInstance().UISoundPlay("UI_SND_ITEM_GET", gameObject.transform);

		GAME.GetInstance().accountInfo.UpdateVIP_UI();

		UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		GAME.GetInstance().SoulMgr.IsBackgroundRefresh = true;
		GAME.GetInstance().SoulMgr.CheckSoulRefresh();

		BigBenefitShop.BackgroundRetrieveData();
		GAME.GetInstance().ClearAllEvent();

		PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance());
		popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_BUY_SUCCESS");
		yield return GAME.WaitDestroy(popup);

		GAME.GetInstance().accountInfo.ShowVIPLevelUpUI();

		// The shop list is refreshed only if the shop screen is open, and the event list only if
		// the event window is open.
		if (ShopMainControl.GetInstance() != null)
		{
			ShopMainControl.GetInstance().RefreshList(true);
		}

		if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().m_kEventWindow != null)
		{
			UINetManager.GetInstance().OnRequestEventList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, AnimateUI.GetInstance().m_iEventType);
		}
	}

	/// <summary>
	/// The popup is created before the result is checked, and only its message changes per result.
	/// </summary>
	void OnScDORVAFENCoupon(scDORVAFENCoupon scData)
	{
		GAME.GetInstance().CloseIndicator(true);

		PopupControl popupControl = PopupControl.OneButton(AnimateUI.GetInstance());

		if (scData.result == 0)
		{
			popupControl.Message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_RESISTRATION");

			UINetManager.GetInstance().OnRequestRefreshNewFlag(GAME.CurrentAID, NetClient.GetInstance().chatChannelID, 0, GAME.GetInstance().GetMinTime());
			GAME.GetInstance().ClearAllEvent();
		}
		else
		{
			// The three listed codes and any unknown code share the default branch. That branch
			// appends the raw result in brackets, for example "[<code>]".
			switch ((HTTP.ERRORCODE)scData.result)
			{
			case HTTP.ERRORCODE.COUPONCODE_INCORRECT:
				popupControl.Message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_FAIL");
				break;
			case HTTP.ERRORCODE.COUPONCODE_REWARD_ALREADY:
				popupControl.Message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_USE");
				break;
			case HTTP.ERRORCODE.COUPONCODE_REGIST_ALREADY:
			case HTTP.ERRORCODE.COUPONCODE_NOT_REWARD:
			case HTTP.ERRORCODE.COUPONCODE_NOT_EXIST_REWARDS:
			default:
				popupControl.Message = Data.GetString_MSG("STRING_MSG_ERROR_COUPON") + " [" + scData.result + "]";
				break;
			}
		}
	}
	#endregion

	#region scene_handler

    /// <summary>
    /// Resets play mode, sub mode, stage and scene name to the home state and clears network
    /// players. Then it starts the level load.
    /// </summary>
    void popupCB_loadHome()
	{
		GAME.GetInstance().bAdditiveLoading = false;
		destroyLoadingScene();
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		
		clearAllNetPlayer();
		multiCharManager.Clear();
		GAME.GetInstance().StartLoadLevel();
	}
	
	/// <summary>
	/// Returns null for any sub mode other than free, 1vs1, friend and ruby, including 1VS1_BOT.
	/// </summary>
	Transform getParentGOForUI()
	{
		Transform parentGO = null;	
		switch(GAME.GetInstance().playSubMode)
		{	case PLAY_SUB_MODE.BATTLE_FREE:		parentGO = battleFreeHUD.gameObject.transform;				break;
			case PLAY_SUB_MODE.BATTLE_1VS1:		parentGO = battle1vs1Control.gameObject.transform;			break;
			case PLAY_SUB_MODE.BATTLE_FRIEND:	parentGO = battle1vs1Control.gameObject.transform;			break;
			case PLAY_SUB_MODE.BATTLE_RUBY:		parentGO = battle1vs1Control.gameObject.transform;			break;
		}

		return parentGO;
	}
	
	/// <summary>
	/// Sets the stage to 0 and the scene to "Town", optionally tells the server it is leaving, and
	/// clears players. Then it opens the lobby screen that matches the sub mode. Sub modes not
	/// listed change no UI.
	/// </summary>
	public void leaveBattleByOptionMenu(bool bSendLeave = true)
	{
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = "Town";

		if (bSendLeave)
			SendLeave();
		
		clearAllNetPlayer();
		multiCharManager.Clear();


		switch(GAME.GetInstance().playSubMode)
		{	
			case PLAY_SUB_MODE.BATTLE_FREE:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_FREE);		break;
			case PLAY_SUB_MODE.BATTLE_1VS1:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_1VS1);		break;
			case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_TEAM);		break;

			case PLAY_SUB_MODE.BATTLE_FRIEND:	GAME.GetInstance().GoUI(UI_ID.NONE);					break;
			case PLAY_SUB_MODE.BATTLE_RUBY:		GAME.GetInstance().GoUI(UI_ID.PVP_RUBY_BATTLE);				break;
			case PLAY_SUB_MODE.BATTLE_PARTY:	GAME.GetInstance().GoUI(UI_ID.PVP_PARTY);					break;
		}
	}
	
	/// <summary>
	/// Unlike leaveBattleByOptionMenu, this keeps gauges and does not send a leave or change the
	/// scene name. It also routes 1VS1_BOT and LOAD_OF_MASTER.
	/// </summary>
	public void leaveScene()
	{
		clearAllNetPlayerWithoutGauge();  // Gauge 를 지우면 reset 이전 보이는게 이상해진다.
		GAME.GetInstance().bAdditiveLoading = false;
		
		switch(GAME.GetInstance().playSubMode)
		{	
			case PLAY_SUB_MODE.BATTLE_FREE:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_FREE);		break;
			case PLAY_SUB_MODE.BATTLE_1VS1:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_1VS1);		break;
			case PLAY_SUB_MODE.BATTLE_1VS1_BOT:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_1VS1);		break;
			case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:		GAME.GetInstance().GoUI(UI_ID.PVP_RANKING_TEAM);		break;

			case PLAY_SUB_MODE.BATTLE_FRIEND:	GAME.GetInstance().GoUI(UI_ID.NONE);					break;
			case PLAY_SUB_MODE.BATTLE_RUBY:		GAME.GetInstance().GoUI(UI_ID.PVP_RUBY_BATTLE);			break;
			case PLAY_SUB_MODE.BATTLE_PARTY:	GAME.GetInstance().GoUI(UI_ID.PVP_PARTY);				break;
			
			case PLAY_SUB_MODE.LOAD_OF_MASTER:	GAME.GetInstance().GoUI(UI_ID.LOM);						break; 
		}
	}

	public void leaveSceneAndVisitEnemy()
	{
		clearAllNetPlayerWithoutGauge();  // Gauge 를 지우면 reset 이전 보이는게 이상해진다.
		GAME.GetInstance().bAdditiveLoading = false;
		
		GAME.GetInstance().GoUI(UI_ID.FRIEND);
	}

	public void leaveSceneAndVisitGlobalEnemy()
	{
		clearAllNetPlayerWithoutGauge();  // Gauge 를 지우면 reset 이전 보이는게 이상해진다.
		GAME.GetInstance().bAdditiveLoading = false;

		GAME.GetInstance().GoUI(UI_ID.GLOBAL_FRIEND);
	}

	#endregion

	#region battle_result_popup

	/// <summary>
	/// Adds a 1 s delay. Counting the second 1 s wait inside CoDelayedShowResult, the result screen
	/// appears about 2 s after this starts.
	/// </summary>
	IEnumerator CoMakeBattleResult()
	{
		yield return new WaitForSeconds(1f);
		makeBattleResult();
	}

	/// <summary>
	/// Hides the battle UI and removes the character UI, taken from the network pawn if present,
	/// otherwise from the local GAME player. Then it starts the result coroutine by its name.
	/// </summary>
	void makeBattleResult()
	{
		showBattleUI(false);
		
		if (myPlayer.pawn != null) myPlayer.pawn.CharacterUI.directDestroy();
		else GAME.GetInstance().Player.CharacterUI.directDestroy();

		
		StartCoroutine("CoDelayedShowResult");
	}

	public void hideUserInfoUI()
	{
		battleFreeHUD.UserInfoManagerGO.SetActive(false);
	}

	/// <summary>
	/// StartCoroutine in makeBattleResult looks this method up by its string name, so the name must
	/// stay exactly as written.
	/// </summary>
	[System.Reflection.ObfuscationAttribute(Exclude=true)] // keep name
	IEnumerator CoDelayedShowResult()
	{
		yield return new WaitForSeconds(1f);
		switch(GAME.GetInstance().playSubMode){
				// In free mode, the resurrection timer is checked and the in-game battle UI is
				// destroyed. The free result prefab is loaded under the free HUD, and the camera
				// moves to the RESULT2 view.
				case PLAY_SUB_MODE.BATTLE_FREE:
				case PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL:
					FindObjectOfType<Battle_Free_HUD>().checkResurrectionTimer();
					GameObject.DestroyImmediate(UINetManager.GetInstance().IngameBattle);
					battelResultGO = (GameObject)ResManager.Instance.Load("UI/UI_BattleResult_Free");					
					battelResultGO.transform.parent = battleFreeHUD.gameObject.transform;
					battelResultGO.transform.localPosition = Vector3.zero;
					battelResultGO.transform.localScale = Vector3.one;	
					if (!GAME.GetInstance().IsWideScreen)
						(NGUITools.FindInParents<AspectUtility>(battelResultGO)).InitAspectUtility();
					
					GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT2, true);

					if (myPlayer.pawn != null) myPlayer.pawn.changePointLightPosition();
					else GAME.GetInstance().Player.changePointLightPosition();
					break;
					
				case PLAY_SUB_MODE.BATTLE_1VS1:			
				case PLAY_SUB_MODE.BATTLE_RUBY:			
				case PLAY_SUB_MODE.BATTLE_FRIEND:
				case PLAY_SUB_MODE.LOAD_OF_MASTER:
					GameObject.DestroyImmediate(UINetManager.GetInstance().IngameBattle);
					battelResultGO = (GameObject)ResManager.Instance.Load("UI/UI_BattleResult_1vs1");
					battelResultGO.transform.parent = battle1vs1Control.gameObject.transform;
					battelResultGO.transform.localPosition = Vector3.zero;
					battelResultGO.transform.localScale = Vector3.one;
					if (!GAME.GetInstance().IsWideScreen)
						(NGUITools.FindInParents<AspectUtility>(battelResultGO)).InitAspectUtility();
					
					// Both pawns return to their start points, snapped through GetCollisionPos.
					// The enemy is moved only if its pawn exists, but myPlayer.pawn must exist.
					SpawnPoint sp = findStartPointBy((uint)myPlayer.PlayerIndex);
					myPlayer.pawn.transform.position = GetCollisionPos(sp.gameObject.transform.position);
					sp = findStartPointBy((uint)enemyPlayer.PlayerIndex);
					if (enemyPlayer.pawn != null)
					enemyPlayer.pawn.transform.position = GetCollisionPos(sp.gameObject.transform.position);
					
					// The result camera and light change only if the local pawn is alive, and the
					// camera also receives WinCount1VS1.
					if (myPlayer.pawn.bDied == false)
					{
						GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT2, true, WinCount1VS1);
						myPlayer.pawn.changePointLightPosition();
					}

					break;
					
				case PLAY_SUB_MODE.BATTLE_1VS1_BOT:
					GameObject.DestroyImmediate(UINetManager.GetInstance().IngameBattle);
					battelResultGO = (GameObject)ResManager.Instance.Load("UI/UI_BattleResult_1vs1");
					battelResultGO.transform.parent = ExpeditionMgr.GetInstance().battle1vs1Control.gameObject.transform;
					battelResultGO.transform.localPosition = Vector3.zero;
					battelResultGO.transform.localScale = Vector3.one;
					if (!GAME.GetInstance().IsWideScreen)
						(NGUITools.FindInParents<AspectUtility>(battelResultGO)).InitAspectUtility(); 
					
					// In bot mode, the spawn point with playerIndex 1 is the local player's and
					// every other spawn point moves the enemy pawn.
					SpawnPoint[] spawnPoints = (SpawnPoint[])FindObjectsOfType(typeof(SpawnPoint));
					for (int i=0;i<spawnPoints.Length;i++)
					{
						SpawnPoint tmpSp = spawnPoints[i];
						if (tmpSp.playerIndex == 1)
						{
							myPlayer.pawn.transform.position = GetCollisionPos(tmpSp.gameObject.transform.position);
						}
						else
						{
							enemyPlayer.pawn.transform.position = GetCollisionPos(tmpSp.gameObject.transform.position);
						}
					}
					
					if(myPlayer.pawn.bDied == false)
					{
						GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().ChangeCameraView(CAMERA_VIEW.RESULT2, true, WinCount1VS1);
						myPlayer.pawn.changePointLightPosition();
					}
					break;

				// Guild team battles build no result screen here.
				case PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
					break;
		}
	}
	
	/// <summary>
	/// myEntity is copied before the 1.1 s wait, so a change to it during the wait does not affect
	/// which row counts as the local player's.
	/// </summary>
	public IEnumerator CoSetRankingData(scMatchResult scData)
	{
		
		uint myEntityForThisServer = myEntity;
		
		yield return new WaitForSeconds(1.1f);	
		
		switch(GAME.GetInstance().playSubMode){
		case PLAY_SUB_MODE.BATTLE_FREE:
		case PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL:
			setFreeModeRankingData(scData, myEntityForThisServer);
			break;
		}
	}
	
	
	// 1vs1 팝업에 1:1 결과 설정.
	IEnumerator CoSetResultData(scMatchResult1vs1 scData)
	{
		yield return new WaitForSeconds(1.1f);
		
		BattleResult1vs1Control resultScript = battelResultGO.GetComponent<BattleResult1vs1Control>();
		resultScript.InitResult1vs1(scData.WinResult, (int)scData.StraightWinCount, (int)scData.StraightLoseCount, scData.RankPoint, 
		                            scData.TotalRankPoint, scData.BeforeTotalRankPoint, scData.Rubby, scData.HonorPoint, scData.EnemyAID);
	}

	  
	/// <summary>
	/// Fills 8 result slots. The top three go to rankControlArray[1], and the rest go to
	/// rankControlArray[0] at index i-3. For example, i=5 is rank 6 in
	/// rankControlArray[0].m_listRank[2].
	/// </summary>
	void setFreeModeRankingData(scMatchResult scData, uint myEntityForThisServer)
	{
		RankGridControl[] rankControlArray = FindObjectsOfType<RankGridControl>();
		for (int i = 0; i < 8; ++i)
		{
			int EntityForURSetData = (int)scData.Results[i].Entity;
			
			
			// Slots with entity 0 or less are skipped entirely.
			if(EntityForURSetData > 0)
			{
				// The local player's rank text is set before the ClassCode check, so it is shown
				// even when that row's grid entry is skipped.
				if(EntityForURSetData == myEntityForThisServer)
				{
					string myRanking = Data.GetString_UI("STRING_UI_BATTLE_CLEAR_008");
					BattleResultFreeControl tempScript = battelResultGO.GetComponentInChildren<BattleResultFreeControl>();
					tempScript.PlayerRank.text = string.Format(myRanking, (i+1));
					tempScript.SetMyRank(scData.Results[i], i + 1);
				}
				
				if (scData.Results[i].ClassCode == 0)
					continue; // Data is null something wrong	
				
				if (i < 3)
					rankControlArray[1].m_listRank[i].GetComponent<RankingInfo>().InitRankInfo(i + 1, scData.Results[i].ClassCode, scData.Results[i].UserName, (int)scData.Results[i].KillCount, (int)scData.Results[i].DeathCount, (int)scData.Results[i].GamePoint);
				else
					rankControlArray[0].m_listRank[(i - 3)].GetComponent<RankingInfo>().InitRankInfo(i + 1, scData.Results[i].ClassCode, scData.Results[i].UserName, (int)scData.Results[i].KillCount, (int)scData.Results[i].DeathCount, (int)scData.Results[i].GamePoint);
			}
		}
	}

	/// <summary>
	/// Linear search of the free-battle user list by entity. It returns null when there is no
	/// match.
	/// </summary>
	BattleUser_Ranking getUserRanking(int entity)
	{
		for(int i=0; i<battleFreeHUD.battleUserInfoManager.UserInfoList.Count; i++)
		{
			if(entity == battleFreeHUD.battleUserInfoManager.UserInfoList[i].entity)
			{
				return battleFreeHUD.battleUserInfoManager.UserInfoList[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Only free, 1vs1, ruby and friend modes toggle the BattleUIControl object. Other modes leave
	/// it as it is.
	/// </summary>
	void showBattleUI(bool bShow)
	{
		switch(GAME.GetInstance().playSubMode){
				case PLAY_SUB_MODE.BATTLE_FREE:
				case PLAY_SUB_MODE.BATTLE_1VS1:
				case PLAY_SUB_MODE.BATTLE_RUBY:
				case PLAY_SUB_MODE.BATTLE_FRIEND:
					if(FindObjectOfType<BattleUIControl>() != null)
						FindObjectOfType<BattleUIControl>().gameObject.SetActive(bShow);
					break;
		}
	}
	
	void showPC(bool bShow)
	{
		myPlayer.pawn.gameObject.SetActive(bShow);
	}

	#endregion

	/// <summary>
	/// Random.Range with ints excludes the maximum, so the index is always from 0 to Count-1.
	/// resurrectionPoints must not be empty.
	/// </summary>
	public Vector3 getRandomRespawnPos()
	{
		return GetCollisionPos(resurrectionPoints[UnityEngine.Random.Range(0, resurrectionPoints.Count)].transform.position);
	}
	
	/// <summary>
	/// Returns the first start point whose playerIndex matches the local player, without
	/// GetCollisionPos snapping. It returns Vector3.zero if none match.
	/// </summary>
	public Vector3 getMyStartPos()
	{
		for (int i = 0; i < startPoints.Count; ++i)
		{
			if (myPlayer.PlayerIndex == startPoints[i].playerIndex)
			{
				return startPoints[i].transform.position;
			}
		}
		
		return Vector3.zero;
	}

	/// <summary>
	/// Puts the game back in BATTLE mode and sends a new match request at the selected character's
	/// level. 1VS1_BOT sends sub mode 2 instead of its own value.
	/// </summary>
	public void reMatching()
	{
		GAME.GetInstance().playMode = PLAY_MODE.BATTLE;
		int subMode = (int)GAME.GetInstance().playSubMode;
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
			subMode = 2;
		SendMatch(GAME.GetInstance().getSelectedCharacterInfo().nLevel, subMode, PARTY_SUB_MATCH_TYPE.NONE);
	}
}
