/*
 * Turns the outcome of each web request into UI reactions. CheckErrorAndFinishUI first decides
 * whether the loading indicator may close, then sends failure codes either to a retry popup or to
 * ShowErrorMsg; on success it sets item-reward flags and updates tutorial state. ShowErrorMsg maps
 * a server error code to a localized message key and an optional UI_ID destination, then passes
 * them to OpenWebMessage or OpenInsecureMessage on the NGUI root. OpenWebMessage builds a one- or
 * two-button PopupControl and wires its confirm button to a shop, map or inventory handler chosen
 * by that UI_ID. The static entry points reach these instance methods through the instance
 * registered in OnEnable, so an enabled HttpErrorManager must be in the scene before any such
 * popup can open.
 */
using System;
using UnityEngine;
using CALRERO;

public class HttpErrorManager : MonoBehaviour
{
    /// <summary>
    /// Most recent one-button popup made by OpenWebMessage (UI_ID NONE or MAP); ClosePopup destroys
    /// it and clears the reference.
    /// </summary>
    private GameObject m_OneBtnMsg;
    /// <summary>
    /// Most recent two-button popup made by OpenWebMessage for any other UI_ID; ClosePopup destroys
    /// and clears it together with m_OneBtnMsg.
    /// </summary>
    private GameObject m_TwoBtnMsg;

	/// <summary>
	/// Returns the instance registered by the most recently enabled HttpErrorManager, or null while
	/// none is enabled; the static ShowErrorMsg and ShowPropertyShortage reach the popup methods
	/// through it.
	/// </summary>
	public static HttpErrorManager GetInstance()
	{
		return _instance;
	}
	
	
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable; every static entry point in this class shares it.
	/// </summary>
	private static HttpErrorManager _instance = null;

	
    public string szErrorURL;

    /// <summary>
    /// Each enable makes this component the registered instance, replacing any other that was
    /// enabled earlier.
    /// </summary>
    void OnEnable()
    {
		_instance = this;
    }

    void OnDisable()
    {
        // Clearing only when the registered instance is this one keeps a later-enabled manager
        // registered if an older one is disabled afterwards.
        if (_instance == this)
            _instance = null;
    }


	/// <summary>
	/// Post-processes a finished WebRequest. It returns true when the response was an error that a
	/// popup now handles, so the caller should stop, and false when the response counts as success.
	/// Indicator handling runs first for both outcomes, and success-only side effects run after.
	/// Example: resultcode POST_DATA_ERROR shows the retry popup and returns true before
	/// CheckPropertyInfo runs, while E_OVERLOD_END_RESULT_CHANGE_RANKING falls through as a success
	/// and returns false.
	/// </summary>
	public static bool CheckErrorAndFinishUI ( WebRequest result )
	{
        // The indicator decision is made only while an indicator is showing; with none, this whole
        // block is skipped.
        if (GAME.GetInstance().Indicator != null)
        {
            // Closing is the default, and the checks below can only veto or force it. A null
            // result body skips every check, so the indicator closes.
            bool closingit = true;

            if (result.result != null)
            {
                // A background request does not close the indicator.
                if (result.background == true)
                    closingit = false;
                else
                {
                    // The operation field, together with the URL, picks out the requests whose
                    // follow-up flow keeps the indicator open.
                    string operation = result.result.OptString("operation");
                    // Keeps the indicator up for four scenario operations, for every raid active
                    // check, and for party_dungeon_sweep on the PvP URL; any other operation on
                    // those URLs still closes it. Example: REQUEST_SCENARIO with mission_start
                    // keeps it open, while REQUEST_SCENARIO with any other operation closes it.
                    if ((result.url == HTTP.URL.REQUEST_SCENARIO && (operation == "mission_taskinfo" || operation == "mission_start" || operation == "dark_passage_start" || operation == "dark_passage_result"))
                        || result.url == HTTP.URL.RAID_ACTIVE_CHECK || (result.url == HTTP.URL.REQUEST_PVP && operation == "party_dungeon_sweep"))
                            closingit = false;
                }

                // A soul delay type of MAX forces closing even after the background or operation
                // checks kept the indicator open, so this test must come after them.
                if (GAME.GetInstance().SoulMgr != null && GAME.GetInstance().SoulMgr.DelayType == CALRERO.SOUL_DELAY_TYPE.MAX)
                    closingit = true;

                // Checked last so that a moving UIID overrides the soul-delay rule above; putting
                // these three checks in a different order changes which one wins.
                if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().IsUIIDMove == true)
                    closingit = false;  // UIID가 움직이는 시간은 기다린다.
            }

            // Reached on errors and successes alike, before the result code is examined.
            if ( closingit == true )
                GAME.GetInstance().CloseIndicator(true);
        }

		// A POST data error bypasses ShowErrorMsg and offers a retry instead, passing along the
		// request's background flag.
		if ( result.resultcode == HTTP.ERRORCODE.POST_DATA_ERROR )
		{
			HttpManager.GetInstance().ShowRetryPopup(result.background);
			return true;
		}
		else if ( result.resultcode != HTTP.ERRORCODE.SUCCESS &&
				  result.resultcode != HTTP.ERRORCODE.E_OVERLOD_END_RESULT_NO_CHANGE_RANKING &&
				  result.resultcode != HTTP.ERRORCODE.E_OVERLOD_END_RESULT_CHANGE_RANKING &&
                  result.resultcode != HTTP.ERRORCODE.E_OVERLOD_END_RESULT_REGISTERED_NO_CHANGE_RANKING_BY_LOSE )
		{
			// Every code other than SUCCESS and the three overlord end-result codes is an error
			// here; those three take the success path below like SUCCESS.
			HttpErrorManager.ShowErrorMsg( result.resultcode, result.url );
			return true;
		}
		
		// Success path from here on: reward flags are refreshed from the response body before any
		// other UI reacts to it.
		CheckPropertyInfo(result.result);
		
		// The collider is set only when ColliderState reports it off, so the setter is not called
		// when it is already on.
		if (ModeBridgeControl.GetInstance() != null && !ModeBridgeControl.GetInstance().ColliderState)
		{
			ModeBridgeControl.GetInstance().SetCollider(true);
		}

        // Tutorial bookkeeping is skipped for background-URL responses, so they never consume the
        // tutorial's pending web flag.
        if (result.url != HTTP.URL.REQUEST_BACKGROUND)
        {
            // A pending tutorial request is acknowledged by clearing the flag, and the operation
            // checks below do not run for this response.
            if (TutorialManager.GetInstance().m_bIsWebReceive == true)
            {
                TutorialManager.GetInstance().m_bIsWebReceive = false;
                Debug.Log("Complete WebPacket : Tutorial \n");
            }
            else
            {
                // During the tutorial, set_ge_group and pvp_rank responses set m_bWaitWebSkip; any
                // other operation leaves it unchanged.
                if (TutorialManager.GetInstance().m_bIsTutorial == true)
                {
                    string operation = result.result.GetString("operation");
                    if (operation.Equals("set_ge_group"))
                    {
                        TutorialManager.GetInstance().m_bWaitWebSkip = true;
                        Debug.Log("Not Gold... Web \n");
                    }
                    else if (operation.Equals("pvp_rank"))
                    {
                        TutorialManager.GetInstance().m_bWaitWebSkip = true;
                        Debug.Log("Not Battle 1vs1... Web \n");
                    }
                }
            }
        }

        return false;
	}
	
	
    /// <summary>
    /// Derives three GAME flags from the keys the response body contains. With getitem and account,
    /// only bItemToProperty is set, even if retgold or retruby are also present. With getitem but
    /// no account, retgold and retruby set bItemToGold and bItemToRuby independently, so both can
    /// be true together. Without getitem, all three stay false.
    /// </summary>
    private static void CheckPropertyInfo(JSONObject _kJSONObject)
    {
        bool bItem = false;
        bool bAccount = false;
        bool bGold = false;
        bool bRuby = false;       
        
        bItem = _kJSONObject.Has("getitem");
        bAccount = _kJSONObject.Has("account");
        bGold = _kJSONObject.Has("retgold");
        bRuby = _kJSONObject.Has("retruby");
        
		// The flags are reset before evaluation so that values from an earlier response never
		// carry over.
		GAME.GetInstance().bItemToProperty = false;
        GAME.GetInstance().bItemToGold = false;
        GAME.GetInstance().bItemToRuby = false;

        if (true == bItem)
        {
			if (true == bAccount)
			{
				GAME.GetInstance().bItemToProperty = true;
			}
			else
			{
	            if (true == bGold)
	            {
	                GAME.GetInstance().bItemToGold = true;
	            }
	
	            if ( true == bRuby )
	            {
	                GAME.GetInstance().bItemToRuby = true;
	            }
			}
        }
    }


    /// <summary>
    /// Shows a server message popup under parent and chooses its buttons from UIID. NONE and MAP
    /// give one button; every other value gives two buttons, with a cancel that calls ClosePopup.
    /// The confirm button then goes to the matching shop, map or inventory handler. Example: UIID
    /// SHOP_GOLD makes a two-button popup whose confirm runs OnClickGoShopGold, while UIID NONE
    /// makes a one-button popup with no confirm handler set here.
    /// </summary>
    public void OpenWebMessage(Transform parent, string msg, UI_ID UIID = UI_ID.NONE)
    {
        // No popup is made while the game is flagged to exit.
        if (GAME.GetInstance().bNeedExitGame == true)
        {
            return;
        }

        // When the popup is parented to the mission root, the in-game mission object is switched
        // on before the popup is created under it.
        if ((bool)MissionRootMgr.GetInstance() && MissionRootMgr.GetInstance().transform.Equals(parent))
            UINetManager.GetInstance().InGameMission.gameObject.SetActive(true);

        PopupControl pc;
        switch (UIID)
        {
            case UI_ID.NONE: case UI_ID.MAP:
                pc = PopupControl.OneButton(parent);
                // Stored so ClosePopup can destroy it when a confirm callback runs.
                m_OneBtnMsg = pc.gameObject;                        
                break;

            default:
                pc = PopupControl.TwoButton(parent);
                // Cancel only closes the popup; the confirm handler is assigned in the next
                // switch.
                pc.SetCancelBtn( OnClickClose );
                m_TwoBtnMsg = pc.gameObject;
                break;
        }

        // Every web message popup clears the soul shortcut flag, whatever UIID it was opened with.
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        // UI_IDs without a case here, NONE included, get no confirm handler from this method.
        switch (UIID)
        {
            case UI_ID.MAP:         pc.SetConfirmBtn(OnClickGoMap);                 break;
            case UI_ID.SHOP_KEY:    pc.SetConfirmBtn(OnClickGoShopKey);             break;
            case UI_ID.SHOP_TICKET: pc.SetConfirmBtn(OnClickGoShopTicket);          break;           
            case UI_ID.SHOP_RUBY:   pc.SetConfirmBtn(OnClickGoShopRubby);           break;
            case UI_ID.SHOP_GOLD:   pc.SetConfirmBtn(OnClickGoShopGold);            break;           
            case UI_ID.INVEN:       pc.SetConfirmBtn(OnClickToInventory);           break;
        }
        if (GAME.GetInstance().LoadingPrefab != null)
        {
            // While a loading prefab exists, the popup and its children are moved to layer 5.
            NGUITools.SetLayer(pc.gameObject, 5);
        }
        // OpenInsecureMessage uses the same depth of 105, so both kinds of popup stack at one
        // level.
        pc.SetDepth(105);
		pc.Message = msg;
    }

    /// <summary>
    /// Shows a one-button notice whose only action ends the session. With logout true, the confirm
    /// resets the game and returns to login; otherwise it quits the application. The popup is not
    /// stored in m_OneBtnMsg, so ClosePopup never removes it.
    /// </summary>
    public void OpenInsecureMessage(Transform parent, string message, bool logout = false)
    {
        if (GAME.GetInstance().bNeedExitGame == true)
        {
            return;
        }

        PopupControl pc = PopupControl.OneButton( parent );
        pc.SetDepth( 105 );
        pc.Message = message;

        // ShowErrorMsg passes its notReset value here. DUPLICATE_PLAYING and SYSTEM_PARAM_ERROR
        // set it and get the logout button, while SYSTEM_HACK_DETECTED leaves it false and gets
        // the quit button.
        if (logout)
        {
            pc.SetConfirmBtn( OnClickInsecureLogout );
        }
        else
        {
            pc.SetConfirmBtn(OnClickInsecureQuit);
        }
    }

    /// <summary>
    /// Closes any indicator still showing and destroys both recorded popups, then nulls the fields
    /// so a later call does not reach destroyed objects. DestroyImmediate removes them within the
    /// same frame, before the calling callback opens the next screen.
    /// </summary>
    private void ClosePopup()
    {
        if (GAME.GetInstance().Indicator != null)
        {
            GAME.GetInstance().CloseIndicator(true);
        }

        DestroyImmediate(m_TwoBtnMsg);
        DestroyImmediate(m_OneBtnMsg);
        m_TwoBtnMsg = null;
        m_OneBtnMsg = null;
    }

    #region Button Callback

    /// <summary>
    /// Confirm handler of OpenInsecureMessage when logout is false.
    /// </summary>
    void OnClickInsecureQuit()
    {
        CALRERO_Util.Quit();
    }

    /// <summary>
    /// Confirm handler of OpenInsecureMessage when logout is true.
    /// </summary>
    void OnClickInsecureLogout()
    {
        GAME.GetInstance().ResetGameAndGoLogin();
    }

    /// <summary>
    /// Cancel handler of every two-button popup made by OpenWebMessage.
    /// </summary>
    void OnClickClose()
    {
        ClosePopup();
    }   

    /// <summary>
    /// Confirm for UI_ID.MAP, as chosen for WRONG_STAGEINFO. It closes the popup, resets GAME.UIID
    /// to NONE, then returns to the map through the mission result screen, so MissionRootMgr and
    /// its MissionResult must exist.
    /// </summary>
    void OnClickGoMap()
    {
        ClosePopup();
        GAME.GetInstance().UIID = UI_ID.NONE;

        MissionRootMgr.GetInstance().MissionResult.GetComponent<CommonResult>().OnClickReturnMap();
    }

    /// <summary>
    /// Confirm for UI_ID.SHOP_KEY, as chosen for NO_KEY_ENTERDUNGEON. The target depends on the
    /// play sub mode: BATTLE_RUBY opens the Ruby tab; ELITE, SCENARIO, GUERILLA and RAID open the
    /// Key tab through AnimateUI; any other sub mode goes through GAME.GoUI(SHOP_KEY).
    /// </summary>
    void OnClickGoShopKey()
    {
        ClosePopup();

        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY)
            AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO || 
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.RAID)
            AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Key);
        else
            GAME.GetInstance().GoUI(UI_ID.SHOP_KEY);
    }

    /// <summary>
    /// Confirm for UI_ID.SHOP_TICKET, which BOSSRAID_NOT_ENOUGH_COST and NOT_ENOUGH_TICKET choose;
    /// it always navigates through GAME.GoUI.
    /// </summary>
    void OnClickGoShopTicket()
    {
        ClosePopup();
        GAME.GetInstance().GoUI(UI_ID.SHOP_TICKET);
    }

    /// <summary>
    /// Confirm for UI_ID.SHOP_RUBY. Without AnimateUI it navigates with GoUI. With AnimateUI, an
    /// open shop switches to its Ruby sub tab, and a missing shop is created after any common shop
    /// is dismissed.
    /// </summary>
    void OnClickGoShopRubby()
    {
        ClosePopup();

        if (AnimateUI.GetInstance() == null)
            GAME.GetInstance().GoUI(UI_ID.SHOP_RUBY);
        else if (AnimateUI.GetInstance() != null)
        {
            // Space is reserved before either branch below, so it applies whether the shop already
            // exists or is about to be created.
            AnimateUI.GetInstance().ReserveSpaceForShop(true, true);
            if (AnimateUI.GetInstance().Shop != null)   
                AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>().ClickSubTab(RegularShopTabs.Ruby);
            else if (AnimateUI.GetInstance().Shop == null)
            {
                if (AnimateUI.GetInstance().CommonShop != null)
                {
                    // A common shop on screen is played in reverse and its black background hidden
                    // before the regular shop opens.
                    AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.COMMON_SHOP, false);
                    AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>().BlackBG.SetActive(false);
                }
                AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
            }
        }
    }

    /// <summary>
    /// Confirm for UI_ID.SHOP_GOLD: GoUI when AnimateUI is absent, a switch to the Gold sub tab
    /// when the shop is open, and otherwise CreateOrOpenShop on the Gold tab. Unlike the ruby path,
    /// it reserves no space and leaves any common shop as it is.
    /// </summary>
    void OnClickGoShopGold()
    {
        ClosePopup();
        
        if (AnimateUI.GetInstance() == null)
            GAME.GetInstance().GoUI(UI_ID.SHOP_GOLD);
        else if (AnimateUI.GetInstance().Shop != null)
                AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>().ClickSubTab(RegularShopTabs.Gold);
        else
            AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Gold);
    }

    /// <summary>
    /// Confirm for UI_ID.INVEN, as chosen for ITEM_INVENTORY_OVER. With AnimateUI it opens
    /// whichever inventory has reached its slot limit, checking weapons first; without AnimateUI it
    /// uses the inventory button of the mission result screen.
    /// </summary>
    void OnClickToInventory()
    {
        if (AnimateUI.GetInstance() != null)
        {
            if (AnimateUI.GetInstance().CommonShop != null)
            {
                AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.COMMON_SHOP, false);
            }
            // Slot limits come from constant data and the counts from the item manager. The
            // comparisons use >=, so a count equal to the limit counts as full.
            int weaponMax = Data.GetConstInt("DEF_WEAPONUI_ITEM_SLOT_MAX");
            int armorMax = Data.GetConstInt("DEF_ARMORUI_ITEM_SLOT_MAX");
            int nWeaponInven = GAME.GetInstance().ItemMgr.GetInvenCount(INVEN_TYPE.INVEN_WEAPON);
            int nArmorInven = GAME.GetInstance().ItemMgr.GetInvenCount(INVEN_TYPE.INVEN_ARMOR);
            // Example: with a weapon limit of 100 and 100 weapons held, the weapon inventory opens
            // even if armor is also full. With 99 weapons and armor at its limit, the armor
            // inventory opens with the extra argument 1. If neither is full, no inventory opens.
            if (nWeaponInven >= weaponMax)
            {
                AnimateUI.GetInstance().OpenInventory(INVEN_TYPE.INVEN_WEAPON);
            }
            else if (nArmorInven >= armorMax)
            {
                AnimateUI.GetInstance().OpenInventory(INVEN_TYPE.INVEN_ARMOR, 1);
            }
        }
        else if (AnimateUI.GetInstance() == null)
        {
            MissionRootMgr.GetInstance().MissionResult.GetComponent<CommonResult>().OnClickInventoryBtn();
        }
    }

    #endregion

    /// <summary>
    /// Opens a shortage popup for a price type without a server round trip. PayCash gives the ruby
    /// shortage text with UI_ID.SHOP_RUBY, and PayGold gives the gold shortage text with SHOP_GOLD.
    /// Any other type gives a generic shop text with UI_ID.NONE, which yields a one-button popup.
    /// Nothing is shown when no NGUI UI root is found.
    /// </summary>
    public static void ShowPropertyShortage(eItemBuyPriceType priceType)
    {
        Transform parent = NGUIExtensions.FindUIRoot();

        if (parent != null)
        {
            string strError;
            UI_ID eUI = UI_ID.NONE;

            switch (priceType)
            {
            case eItemBuyPriceType.PriceType_PayCash:
                strError = "STRING_MSG_GACHA_006";
                eUI = UI_ID.SHOP_RUBY;
                break;

            case eItemBuyPriceType.PriceType_PayGold:
                strError = "STRING_MSG_ERROR_GOLD_SHORTAGE";
                eUI = UI_ID.SHOP_GOLD;
                break;

            default:
                strError = "STRING_MSG_SHOP_005";
                break;
            }

            // Goes through the registered instance, so an enabled HttpErrorManager is required
            // here.
            GetInstance().OpenWebMessage(parent, Data.GetString_MSG(strError), eUI);
        }
    }

    /// <summary>
    /// Maps a server error code, and for DB_ERROR also the request URL, to what the player sees.
    /// Each case sets message (a normal popup), notresetmessage (a session-ending popup) or
    /// neither, and may set goUI to the screen the confirm button opens. Several cases also close
    /// or refresh other UI directly. Codes without a case fall to the default DB error text, while
    /// listed cases that set nothing show no popup at all.
    /// </summary>
    public static void ShowErrorMsg(HTTP.ERRORCODE code, HTTP.URL url)
    {
        // parent is never assigned inside the switch, so the UI root lookup after it runs whenever
        // a message was chosen.
        Transform parent = null;
        string message = null;
        string notresetmessage = null;
        // Passed to OpenInsecureMessage as its logout flag.
        bool notReset = false;
        UI_ID goUI = UI_ID.NONE;

        // Codes 1700 to 1799, and 320 to 337 inclusive, reset the soul skill level-up state before
        // the switch, whatever message follows. Example: 1750 and 320 reset it; 1800 and 338 do
        // not.
        if ( (int)code >= 1700 && (int)code < 1800 || ( 320 <= (int)code && (int)code <= 337 ))
            GAME.GetInstance().SoulMgr.SetSkillLevelUpReset();

		switch ( code )
		{
			// SUCCESS leaves both messages null, so calling this method with it shows nothing.
			case HTTP.ERRORCODE.SUCCESS:
				break;

			case HTTP.ERRORCODE.POST_DATA_ERROR:
				message = Data.GetString_MSG("STRING_MSG_POST_ERROR");
				break;

			// Four account and name conflict codes share one message.
			case HTTP.ERRORCODE.DUPLICATE_USERNAME:
			case HTTP.ERRORCODE.ACCOUNT_ID_ALREAD_CREATED:
            case HTTP.ERRORCODE.ACCOUNT_ID_GLOBAL_REGIST_ALREADY:
            case HTTP.ERRORCODE.ACCOUNT_NICKNAME_DUPLICATED:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR1");
				break;

			// Listed codes with an empty body, like this one, show no popup and do not fall to the
			// default DB error message.
			case HTTP.ERRORCODE.BEFORE_CREATE_CHARACTER:
				break;

			case HTTP.ERRORCODE.FAIL_EQUIP_WEAPONARMOR:
				message = Data.GetString_MSG("STRING_MSG_ITEM_EQUIP_ERROR1");
				break;

			case HTTP.ERRORCODE.FAIL_DEFAULTCHARACTER:
				message = Data.GetString_MSG("STRING_MSG_CHARCTER_SETTING_ERROR1");
				break;

            case HTTP.ERRORCODE.FAIL_EQUIP_SOUL:
                message = Data.GetString_MSG("STRING_MSG_SOUL_EQUIP_ERROR");
                break;

            case HTTP.ERRORCODE.SELLITEM_NOT_FOUND:
                message = Data.GetString_MSG("STRING_MSG_ITEM_SELL_ERROR");
                break;

			// A duplicate session shows the session-ending popup with the logout button, because
			// notReset is true.
			case HTTP.ERRORCODE.DUPLICATE_PLAYING:
				notresetmessage = Data.GetString_MSG("STRING_MSG_LOGIN_DOUBLECONNECT");
				notReset = true;
				break;

			case HTTP.ERRORCODE.DUPLICATE_CHARACTER_CLASS:
				break;

			// SHOP_KEY makes the popup two-button, and its confirm runs OnClickGoShopKey.
			case HTTP.ERRORCODE.NO_KEY_ENTERDUNGEON:
                message = Data.GetString_MSG("STRING_MSG_CHARGE_KEY");
                goUI = UI_ID.SHOP_KEY;
                // The mission popup's engage button is re-enabled when that popup exists.
                if (MissionPopupControl.GetInstance())
                    MissionPopupControl.GetInstance().EngageBtn.isEnabled = true;
				break;

			case HTTP.ERRORCODE.NO_EQUIP_ENCHANT_NEEDGRADEUP:
				message = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_EQUIPLVUP_END");
				break;

			// Gold shortages send the confirm button to the gold shop through OnClickGoShopGold.
			case HTTP.ERRORCODE.NOMONEY_REQUIREENCHANT:
				message = Data.GetString_MSG("STRING_MSG_ERROR_GOLD_SHORTAGE");
				goUI = UI_ID.SHOP_GOLD;
				break;

			case HTTP.ERRORCODE.NO_EQUIP_ENCHANT_MAX:
				message = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_EQUIPLVUP_END");
				break;

			case HTTP.ERRORCODE.NO_EQUIP_GRADEUP:
				message = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_GRADEUP_END");
				break;

			case HTTP.ERRORCODE.NOGOLD_REQUIREGRADEUP:
				message = Data.GetString_MSG("STRING_MSG_ERROR_GOLD_SHORTAGE");
				goUI = UI_ID.SHOP_GOLD;
				break;

            case HTTP.ERRORCODE.NO_EQUIP_GRADEUP_MAX:
				message = Data.GetString_MSG("STRING_MSG_POPUPGUIDE_EQUIPLVUP_ALLEND");
				break;

			case HTTP.ERRORCODE.NO_SOULSYNTHESIZE_LEVELUP:
				break;

            case HTTP.ERRORCODE.FULL_SOULUPGRADE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_GRADEUP_ERROR");
				break;

			case HTTP.ERRORCODE.NO_SOULUPGRADE_NEEDENCHANT:
				message = Data.GetString_MSG("STRING_MSG_SOUL_GRADEUP_ERROR1");
				break;

            case HTTP.ERRORCODE.NOT_ENOUGH_SOULUPGRADE_COST:
				message = Data.GetString_MSG("STRING_MSG_ERROR_GOLD_SHORTAGE");
				goUI = UI_ID.SHOP_GOLD;
				break;

			case HTTP.ERRORCODE.CANT_SOULUPGRADE_MAX:
				message = Data.GetString_MSG("STRING_MSG_SOUL_GRADEUP_END");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_SOULUPGRADE_GUAGE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_GRADEUP_ERROR1");
				break;

			case HTTP.ERRORCODE.NO_SOULREGRANT_LOWGRADE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_REMODEL_LOWGRADE");
				break;

			// Uses the same ruby shortage text and ruby shop destination as NOT_ENOUGH_CASH.
			case HTTP.ERRORCODE.NOT_ENOUGH_SOULREGRANT_COST:
                message = Data.GetString_MSG("STRING_MSG_GACHA_006");
                goUI = UI_ID.SHOP_RUBY;
				break;

			case HTTP.ERRORCODE.CANT_SOULREGRANT_GRADE_MATERIAL:
				break;

			case HTTP.ERRORCODE.CANT_SOULREGRANT_GRADE_SOUL:
				message = Data.GetString_MSG("STRING_MSG_SOUL_REMODEL_LOWGRADE");
				break;

            // These data-lookup failures share an empty case, so no popup appears.
            case HTTP.ERRORCODE.FAIL_SOULUPGRADE_DATA:
            case HTTP.ERRORCODE.NOTEXIST_SOULSYNTHESIZE_INFO:
            case HTTP.ERRORCODE.NOTEXIST_NEED_UPGRADE_GUAGE_INFO:
            case HTTP.ERRORCODE.NOTEXIST_ACCOUNT_GOLD:
            case HTTP.ERRORCODE.NOTEXIST_UPGRADE_SERVER_INFO:
            case HTTP.ERRORCODE.NOTEXIST_UPGRADE_NEED_DATA:
                break;

            case HTTP.ERRORCODE.NOTEXIST_GACHA_DATA:
				message = Data.GetString_MSG("STRING_MSG_SHOP_005");
				break;

			case HTTP.ERRORCODE.NO_GACHA_REQUIRE_LEVEL:
				message = Data.GetString_MSG("STRING_MSG_GACHA_008");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_HONOR:
				message = Data.GetString_MSG("STRING_MSG_GACHA_005");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_CASH:
                message = Data.GetString_MSG("STRING_MSG_GACHA_006");
                goUI = UI_ID.SHOP_RUBY;
				break;

			// The text depends on which screen manager exists. With AnimateUI it is the gold
			// shortage popup leading to the gold shop; otherwise, with MissionRootMgr, it is a
			// one-button notice. With neither, message stays null and nothing is shown.
			case HTTP.ERRORCODE.NOT_ENOUGH_GOLD:
                if (AnimateUI.GetInstance())
                {
                    message = Data.GetString_MSG("STRING_MSG_ERROR_GOLD_SHORTAGE");
                    goUI = UI_ID.SHOP_GOLD;
                }
                else if (MissionRootMgr.GetInstance())
                {
                    message = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NEEDMOREGOLD");
                }
				break;

			case HTTP.ERRORCODE.FAIL_RATE_TABLE_LOADING:
				message = Data.GetString_MSG("STRING_MSG_DB_ERROR");
				break;

			case HTTP.ERRORCODE.CHARACTER_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_GACHA_007");
				break;

			// An unknown account id and an empty friend search show the same friend message.
			case HTTP.ERRORCODE.ACCOUNT_ID_NOT_FOUND:
			case HTTP.ERRORCODE.FRIEND_SEARCH_NO_RESULTS:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_009");
				break;

			case HTTP.ERRORCODE.FAIL_BONUS_TABLE:
				message = Data.GetString_MSG("STRING_MSG_DB_ERROR");
				break;

			case HTTP.ERRORCODE.FAIL_SELECT_TRYSALERATE_TABLE:
				message = Data.GetString_MSG("STRING_MSG_DB_ERROR");
				break;

			case HTTP.ERRORCODE.CANT_GIVE_MAIL:
				message = Data.GetString_MSG("STRING_MSG_GACHA_006");
                goUI = UI_ID.SHOP_RUBY;
				break;

			case HTTP.ERRORCODE.NOTEXIST_SELL_SOUL_INFO:
				break;

			case HTTP.ERRORCODE.FULL_RECEIVERECOMMEND:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR2");
				break;

			// The friend screen's two-button popup is destroyed before the error popup opens, when
			// that screen exists.
			case HTTP.ERRORCODE.FRIEND_EXCESS_DELETE_DAYCOUNT:
                if (FriendControl.GetInstance()) 
                    Destroy(FriendControl.GetInstance().TwoBtnPopup);
                message = Data.GetString_MSG("STRING_MSG_FRIEND_013");
				break;

			case HTTP.ERRORCODE.FRIEND_NO_ACCOUNT:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_009");
				break;

			case HTTP.ERRORCODE.FRIEND_EXCESS_WAITING_JOINFRIENDLIST:
				// Destroys the friend two-button popup only when AnimateUI exists, the home friend
				// view is not active and the friend screen exists; the message is set in every
				// case.
				if ( AnimateUI.GetInstance() && !AnimateUI.GetInstance().m_bHomeFriend && FriendControl.GetInstance() )
				{
					DestroyImmediate(FriendControl.GetInstance().TwoBtnPopup);
				}
				message = Data.GetString_MSG("STRING_MSG_FRIEND_016");
				break;

			case HTTP.ERRORCODE.FRIEND_DUPLICATE_JOINFRIENDLIST:
				// Outside the home friend view, exactly one object is removed. That is the friend
				// screen's two-button popup if that screen exists; else the home friend addition
				// object when no friend info popup is open; else the friend info two-button popup.
				if ( AnimateUI.GetInstance() && !AnimateUI.GetInstance().m_bHomeFriend )
				{
                    if (FriendControl.GetInstance() != null)
                    {
                        Destroy(FriendControl.GetInstance().TwoBtnPopup);
                    }
                    else if (FriendInfoControl.GetInstance() == null || (FriendInfoControl.GetInstance() != null && FriendInfoControl.GetInstance().TwoBtnPopup == null))
                    {
                        DestroyImmediate(AnimateUI.GetInstance().m_kHomeFriendAddtion);                            
                    }
                    else if (FriendInfoControl.GetInstance() != null && FriendInfoControl.GetInstance().TwoBtnPopup)
                    {
                        DestroyImmediate(FriendInfoControl.GetInstance().TwoBtnPopup);
                    }                        					
				}
				message = Data.GetString_MSG("STRING_MSG_FRIEND_024");
				break;

			case HTTP.ERRORCODE.FRIEND_NOTEXIST_ACCEPTFRIEND_INFO:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_018");
				break;

			case HTTP.ERRORCODE.FRIEND_NOTEXIST_REJECTFRIEND_INFO:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_021");
				break;

			case HTTP.ERRORCODE.NO_BUYCHARACTER_LEVEL:
				// Requires AnimateUI; without it, message stays null and no popup appears. The
				// restriction level is read from constant data and formatted into the lobby
				// message.
				if ( AnimateUI.GetInstance() )
				{
					string resID;

					// A pending purchase of class type 3 reports the third-class level limit; any
					// other type reports the second-class limit.
					if ( AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().nBuyCharType == 3 )
						resID = "DEF_3ndCLASS_RESTRICTION_LEVEL";
					else
						resID = "DEF_2ndCLASS_RESTRICTION_LEVEL";

					message = Data.GetString_MSG( "STRING_MSG_LOBBY_005", Data.GetConstInt( resID ) );
				}

				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_MONEY:

                // Chosen by play mode. Scenario and expedition each get their own text in a
                // one-button popup, and every other mode gets the ruby shortage popup leading to
                // the ruby shop.
                if (GAME.GetInstance().playMode == PLAY_MODE.SCENARIO)
                    message = Data.GetString_MSG("STRING_MSG_MISSION_ERROR_TAG_RUBY2");
                else if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
                    message = Data.GetString_MSG("STRING_MSG_SOUL_017");
                else
                {
                    message = Data.GetString_MSG("STRING_MSG_GACHA_006");
                    goUI = UI_ID.SHOP_RUBY;
                }
				break;

			case HTTP.ERRORCODE.DUPLICATE_CLASS:
				// Closes the indicator here as well as in CheckErrorAndFinishUI, so it is shut
				// even when that method left it open.
				GAME.GetInstance().CloseIndicator(true);
				message = Data.GetString_MSG("STRING_MSG_LOBBY_ERROR_CLASSBUY");
				break;

			case HTTP.ERRORCODE.FAIL_GRANT_ACHIEVEMENT:
				break;

			case HTTP.ERRORCODE.EQUIPITEM_CHOOSE_ERROR:
				message = Data.GetString_MSG("STRING_MSG_INVEN_EQUIP_UPGRADE_INCLUDEERROR");
				break;

			case HTTP.ERRORCODE.NOTEXIST_ACHIEVEMENT_INFO:
				break;

			case HTTP.ERRORCODE.NOTEXIST_RECOMMENDINFO:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR3");
				break;

			case HTTP.ERRORCODE.FULL_FRIENDLIST:
				// This case and the next two read m_bHomeFriend from AnimateUI, and remove the
				// friend two-button popup only outside the home friend view when the friend screen
				// exists.
				if ( !AnimateUI.GetInstance().m_bHomeFriend && FriendControl.GetInstance() )
				{
					Destroy(FriendControl.GetInstance().TwoBtnPopup);
				}
				message = Data.GetString_MSG("STRING_MSG_FRIEND_019");
				break;

			case HTTP.ERRORCODE.CANT_DELETEFRIEND_ONEDAY:
				if ( !AnimateUI.GetInstance().m_bHomeFriend && FriendControl.GetInstance() )
				{
					Destroy(FriendControl.GetInstance().TwoBtnPopup);
				}
				message = Data.GetString_MSG("STRING_MSG_FRIEND_012");
				break;

			case HTTP.ERRORCODE.ALREADY_FRIEND_ACCOUNT:
				if ( !AnimateUI.GetInstance().m_bHomeFriend && FriendControl.GetInstance() )
				{
					Destroy(FriendControl.GetInstance().TwoBtnPopup);
				}
				message = Data.GetString_MSG("STRING_MSG_FRIEND_024");

				// When a friend info panel is open, its buttons are re-enabled.
				if ( AnimateUI.GetInstance().m_FriendInfo != null )
				{
					AnimateUI.GetInstance().m_FriendInfo.GetComponent<FriendInfoControl>().SetEnableBtn();
				}
				break;

            case HTTP.ERRORCODE.BOSSRAID_ID_NOT_FOUND:
                message = Data.GetString_MSG("STRING_MSG_BOSSRAID_BOSS_END");
                break;

            case HTTP.ERRORCODE.BOSSRAID_NPC_INFO_NOT_FOUND:
                break;

            case HTTP.ERRORCODE.BOSSRAID_CREATE_RATE_CHECK_FAIL:
                break;

            case HTTP.ERRORCODE.BOSSRAID_INVALID_STAGE:
                break;

            case HTTP.ERRORCODE.BOSSRAID_ALREADY_OPEN:
                break;

            case HTTP.ERRORCODE.BOSSRAID_NOT_ENOUGH_COST:
                message = Data.GetString_MSG("STRING_MSG_CHARGE_TICKET");
                goUI = UI_ID.SHOP_TICKET;
                break;

            case HTTP.ERRORCODE.BOSSRAID_HAS_BEEN_CLOSED:
                message = Data.GetString_MSG("STRING_MSG_BOSSRAID_BOSS_END");
                break;

            case HTTP.ERRORCODE.BOSSRAID_ALREADY_CLEARED:
                message = Data.GetString_MSG("STRING_MSG_BOSSRAID_002");            // 저지신청
                break;

            case HTTP.ERRORCODE.BOSSRAID_CANT_JOIN_IS_NOT_PUBLIC_OR_NOT_IN_FRIEND_LIST:
                message = Data.GetString_MSG("STRING_MSG_BOSSRAID_001");            // 토벌 신청
                break;

            case HTTP.ERRORCODE.BOSSRAID_REWARD_ALREADY_GIVE:
                break;

            case HTTP.ERRORCODE.BOSSRAID_REWARD_CREATE_FAIL:
                break;

			case HTTP.ERRORCODE.FULL_FRIENDLIST_TARGET:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_020");
				// The pending friend request is also rejected through AnimateUI, when it exists.
				if ( AnimateUI.GetInstance() ) 
					AnimateUI.GetInstance().OnClickFriendRequestReject();
				break;

			case HTTP.ERRORCODE.NO_BUY_ITEM:
				message = Data.GetString_MSG("STRING_MSG_SHOP_005");
				break;

			case HTTP.ERRORCODE.NO_RANDOMBOX_SECOND_INFO:
				break;

			case HTTP.ERRORCODE.EXCESS_BUY_SLOT:
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_RECOMMENDINFO:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_RECOMMEND_LACK");
				break;

			case HTTP.ERRORCODE.DUPLICATE_REQUEST_REWARD:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_RECOMMEND_OVERLAP");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_TICKET:
				// Shown only when AnimateUI exists; the confirm then leads to the ticket shop.
				if ( AnimateUI.GetInstance() )
				{
					message = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_NEEDMORTICKET");
                    goUI    = UI_ID.SHOP_TICKET;
				}
				break;

			case HTTP.ERRORCODE.MAX_ITEM_INVEN_ADDSLOT:
				break;

			case HTTP.ERRORCODE.MAX_SOUL_INVEN_ADDSLOT:
				break;

			case HTTP.ERRORCODE.NO_SOULILLUSTRATEDREWARD_TARGET:
				break;

			case HTTP.ERRORCODE.NOEXIST_MAILINFO:
				message = Data.GetString_MSG("STRING_UI_MAIL_ERROR_TIMEOVER");
				break;

			case HTTP.ERRORCODE.REVIVE_BUYCHARACTER:
				message = Data.GetString_MSG("STRING_MSG_MISSION_ERROR_TAG_HERO");
				break;

			case HTTP.ERRORCODE.UNAVAILABLE_COUPONCODE:
                message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_FAIL");
				break;

			case HTTP.ERRORCODE.NO_ALLUSED_COUPON:
				message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_OVER");
				break;

			case HTTP.ERRORCODE.BEFORE_SENDKEY_ONEDAY:
				break;

			case HTTP.ERRORCODE.DB_STOREDPROCEDURE_ERROR:
				message = Data.GetString_MSG("STRING_MSG_DB_ERROR");
				break;

			case HTTP.ERRORCODE.FAIL_CREATE_ACCOUNT:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR6");
				break;

			case HTTP.ERRORCODE.ACCOUNT_ID_CRETE_FAIL:
			case HTTP.ERRORCODE.ACCOUNT_ID_GLOBAL_REGIST_FAIL:
                message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR6");

                break;

			case HTTP.ERRORCODE.DB_ERROR:
				// DB_ERROR is the only case that looks at url. Character creation, login and
				// account creation each get their own text, and any other URL gets the generic DB
				// error.
				if ( url == HTTP.URL.CREATE_CHARACTER )
					message = Data.GetString_MSG("STRING_MSG_CHARCREATE_ERROR1");
				else if ( url == HTTP.URL.LOGIN )
					// 로그인 실패시에는 굳이 계정 생성으로 돌아가지 않아도 된다.
					message = Data.GetString_MSG("STRING_MSG_LOGIN_ERROR");
				else if (url == HTTP.URL.CREATE_ACCOUNT)
                {
                    message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR6");
                }
				else
				{
					message = Data.GetString_MSG("STRING_MSG_DB_ERROR");
				}

				break;

			case HTTP.ERRORCODE.ITEM_EQUIP_NOT_ENOUGH_LEVEL:
				message = Data.GetString_MSG("STRING_MSG_ITEM_EQUIP_ERROR2");
				break;

			case HTTP.ERRORCODE.CANT_SENDKEY_ONEDAY:
			case HTTP.ERRORCODE.FRIEND_SEND_GIFT_TIME_REMAIN:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_ERROR_KEYTIME");
				break;

			case HTTP.ERRORCODE.FRIEND_SEND_GIFT_LIST_EMPTY:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_NOTSEND_KEY");
				break;

			case HTTP.ERRORCODE.NO_CHARACTER_EXIST_ACCOUNT:
				break;

			case HTTP.ERRORCODE.ALREADY_GIVE_COUPON:
				message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_USE");
				break;
			
			case HTTP.ERRORCODE.ALREADY_SELL_PRODUCT:
                message = Data.GetString_MSG("STRING_MSG_SHOP_30DAY_RETRY");
                // The shop list is refreshed whenever the shop main screen exists.
                if (ShopMainControl.GetInstance() != null)
                    ShopMainControl.GetInstance().RefreshList(true);
				break;

            case HTTP.ERRORCODE.ACCOUNT_BLOCK:
				message = Data.GetString_MSG("STRING_MSG_LOGIN_RESTRICTION");
				// The login screen is also notified of the error, when it exists.
				if ( LoginControl.GetInstance() )
				{
					LoginControl.GetInstance().OnReceiveError();
				}
				break;

			case HTTP.ERRORCODE.CANT_REPURCHASE_PRODUCT:
				message = Data.GetString_MSG("STRING_MSG_SHOP_BUY_COMPLETED");
				if ( ShopMainControl.GetInstance() != null )
					ShopMainControl.GetInstance().RefreshList(true);
				break;

			case HTTP.ERRORCODE.FULL_INVEN_BOSSRAIDREWARD:
				message = Data.GetString_MSG("STRING_MSG_FRIEND_004");
				break;

			case HTTP.ERRORCODE.ONEACCOUNT_PREREGISTER_COUPON:
				message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_PREREGISTERED");
				break;

			case HTTP.ERRORCODE.WRONG_STAGEINFO:
				message = Data.GetString_MSG("STRING_MSG_STAGE_ERROR_NOMATCH");
                // MAP yields a one-button popup whose confirm runs OnClickGoMap.
                goUI = UI_ID.MAP;
				break;

			case HTTP.ERRORCODE.CHOOSE_SOULMATERIAL_DELETEDSOUL:
			case HTTP.ERRORCODE.SOUL_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR");
				break;

			case HTTP.ERRORCODE.SOUL_SYSTEM_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_001");
				break;

			case HTTP.ERRORCODE.CANT_CHOOSE_SOULMATERIAL:
				message = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_052");
				break;

			case HTTP.ERRORCODE.CANT_USE_NICKNAME:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR4");
				break;

			case HTTP.ERRORCODE.ALREADY_EXIST_NICKNAME:
				message = Data.GetString_MSG("STRING_MSG_GUILD_CREATE_ERROR_04");
				break;

			case HTTP.ERRORCODE.GUILD_NOEXIST_INFO:
				message = Data.GetString_MSG("STRING_MSG_GUILD_SEARCH_ERROR");
				break;

            case HTTP.ERRORCODE.GUILD_CANT_CHANGE_HALFDAY:
				message = Data.GetString_MSG("STRING_MSG_GUILD_FORM_CHANGE_TIME_ERROR");
				break;

			case HTTP.ERRORCODE.GUILD_ALREADY_JOIN:
				message = Data.GetString_MSG("STRING_MSG_GUILD_REQUEST_ERROR_01");
				break;

			case HTTP.ERRORCODE.GUILD_OTHER_JOIN:
				message = Data.GetString_MSG("STRING_MSG_GUILD_REQUEST_ERROR_03");
				break;

			case HTTP.ERRORCODE.GUILD_CANT_REJOIN_HALFDAY:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_ERROR_03");
				break;

			case HTTP.ERRORCODE.GUILD_CANT_EXILE_REJOIN_HALFDAY:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_ERROR_03");
				break;

			case HTTP.ERRORCODE.GUILD_CANT_JOIN_FULL_PRIVATE:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_ERROR_04");
				break;

			case HTTP.ERRORCODE.GUILD_CANT_JOIN_FULL_PUBLIC:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_ERROR_01");
				break;

			case HTTP.ERRORCODE.GUILD_REQUESTJOIN_CHANGE_PUBLIC_TO_PRIVATE:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_ERROR_02");
				// Besides showing the message, requests the guild recommendation list again for
				// the current account.
				UINetManager.GetInstance().OnReqGuildRecommendList(GAME.CurrentAID, string.Empty);
				break;

			case HTTP.ERRORCODE.GUILD_JOINED_CHANGE_PRIVATE_TO_PUBLIC:
				message = Data.GetString_MSG("STRING_MSG_GUILD_REQUEST_ERROR_02");
				// Requests guild info, copies the guild bridge's TempGuildID into the stored guild
				// info, and then sends a guild activation with the stored guild name; the ID is
				// assigned before the send.
				UINetManager.GetInstance().OnReqGuildInfo(string.Empty);
				GAME.GetInstance().guildInfo.nGuildID = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempGuildID;
				NetClient.GetInstance().SendActivateGuild( GAME.GetInstance().guildInfo.strGuildName );
				break;

			case HTTP.ERRORCODE.SEARCH_GUILDRANKING_NOWEEKRANKING:
				message = Data.GetString_MSG("STRING_MSG_GUILD_NEW_RANKING_ERROR");
				break;

			case HTTP.ERRORCODE.CANT_CHANGE_NOTICE_INTRODUCE_HALFDAY:
				message = Data.GetString_MSG("STRING_MSG_GUILD_INTRODUCE_TIME_ERROR");
				break;

			case HTTP.ERRORCODE.CANT_BUYSHOP_NO_GUILDMASTER:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_GUILD_ITEM");
				break;

			case HTTP.ERRORCODE.NO_SEARCH_CREATED_GUILD_ONEHOUR:
				message = Data.GetString_MSG("STRING_MSG_GUILD_NEW_RANKING_ERROR");
				break;

			case HTTP.ERRORCODE.OVER_MAX_GOLD:
				message = Data.GetString_MSG("STRING_MSG_ALERT_PVE_MAXGOLD_ERROR");
				break;

			case HTTP.ERRORCODE.OVER_MAX_EXP:
				message = Data.GetString_MSG("STRING_MSG_ALERT_PVE_MAXEXP_ERROR");
				break;

			case HTTP.ERRORCODE.BUY_COSTUMEITEM_ONECOUNT:
				message = Data.GetString_MSG("STRING_MSG_SHOP_COSTUME_REPEATBUYERROR");
				break;

			case HTTP.ERRORCODE.CANT_BUY_COSTUMEITEM_DIFFERENT_CLASS:
				message = Data.GetString_MSG("STRING_MSG_SHOP_COSTUME_CLASSERROR");
				break;

			case HTTP.ERRORCODE.CANT_GIVE_DIFFERENT_COSTUME_EQUIPED_CLASS:
				message = Data.GetString_MSG("STRING_MSG_SHOP_COSTUME_CLASSERROR_MAIL");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_MEDAL:
				message = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_NEEDMOREMEDAL");
				break;

			case HTTP.ERRORCODE.ALREADY_GIVE_REWARD:
				message = Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_REWARDDONE");
				break;

			case HTTP.ERRORCODE.ONEDAY_FREE_GACHA:
				message = Data.GetString_MSG("STRING_MSG_GACHA_009");
				break;

			case HTTP.ERRORCODE.CANT_BUY_CHEERSHOP_MAXCOUNT:
				message = Data.GetString_MSG("STRING_MSG_SHOP_CHEER_ERROR_BUY_OVER");
				break;

			case HTTP.ERRORCODE.CANT_BUY_CHEERSHOP_REQUIRE_LEVEL:
				message = Data.GetString_MSG("STRING_MSG_SHOP_CHEER_ERROR_LEVEL_OVER20");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_REGRANTSTONE:
				// The shortfall shown is the soul control's stone price minus the stones held.
				// Example: a price of 50 with 30 held reports 20.
				int soulstone = SoulControl.GetInstance().Price_Stone - GAME.GetInstance().accountInfo.nStone;
				message = Data.GetString_MSG("STRING_MSG_SOUL_018", soulstone);
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_NOT_ENOUGH_CHARACTER_HP:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_HP_ZERO");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_REQUIRE_LEVEL:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_LEVEL_LIMIT");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_CANT_BUY_POTION:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_POTION_HP_ZERO");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_ALREADY_BUY_POTION:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_POTION_USE");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_EXCESS_RESET_COUNT:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_TRY_OVER");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_FAIL_STAGE_PLAYSTART:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_STAGE_INFO");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_NOT_ENOUGH_GEPOINT:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_SHOP_NEEDMOREPOIINT");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_CURHP_EQUAL_MAXHP_USE_HPPOTION:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_POTION_HP100");
                break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_CANT_USE_POTION_ALLCLEAR:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_POTION_END");
				break;

			case HTTP.ERRORCODE.GUILD_ALREADY_CHANGE_CREATEAID:
				message = Data.GetString_MSG("STRING_MSG_GUILD_MASTER_CHANGED");
				break;

			case HTTP.ERRORCODE.GUILD_ENTRUST_ONEHOUR:
				message = Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_ASK_TIME");
				break;

			case HTTP.ERRORCODE.GUILD_ENTRUST_CANCEL:
				message = Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_ASK_CANCELED");
				break;

            case HTTP.ERRORCODE.GUILD_EXCESS_SHOPRESET_COUNT:
				break;

			case HTTP.ERRORCODE.GUILD_ENTRUST_ALREADY:
				message = Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_ASK_AGAIN");
				break;

            case HTTP.ERRORCODE.ALREADY_CREATED_SOUL:
            case HTTP.ERRORCODE.SOUL_PASSIVE_ALREADY_CREATED:
				message = Data.GetString_MSG("STRING_MSG_SOUL_029");
				break;

            case HTTP.ERRORCODE.CANT_CREATED_NOT_ENOUGH_SOULPIECE:
            case HTTP.ERRORCODE.SOUL_PARTS_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_SOUL_030");
				break;
				
			case HTTP.ERRORCODE.CANT_CREATED_PASSIVE_SOUL_NOSUMMONSTONE:
            case HTTP.ERRORCODE.SOUL_NOT_ENOUGH_PASSIVE_STONE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_031");
				break;
				
			case HTTP.ERRORCODE.NOTEXIST_TARGET_SOULINFO:
				message = Data.GetString_MSG("STRING_MSG_SOUL_032");
				break;
				
			case HTTP.ERRORCODE.FULL_SOUL_ENCHANT:
				message = Data.GetString_MSG("STRING_MSG_SOUL_033");
				break;
				
			case HTTP.ERRORCODE.SOUL_ENHANCE_GRADE_MAX:
                message = Data.GetString_MSG("STRING_MSG_SOUL_033_02");
				break;

            case HTTP.ERRORCODE.SOUL_ENHANCE_LEVEL_MAX:
                message = Data.GetString_MSG("STRING_MSG_SOUL_033_01");
                break;

			case HTTP.ERRORCODE.NO_EXCESS_CHARACTERLV_SOUL_LEVELUP:
				message = Data.GetString_MSG("STRING_MSG_SOUL_022");
				break;

			case HTTP.ERRORCODE.LEVELUP_SOUL_AFTER_LEVELPASS:
				message = Data.GetString_MSG("STRING_MSG_SOUL_036");
				break;
				
			case HTTP.ERRORCODE.NOT_ENOUGH_LEVELUP_GOLD:
				message = Data.GetString_MSG("STRING_MSG_SOUL_020");
				break;
				
			case HTTP.ERRORCODE.CANT_TRY_LEVELPASS_REQUIRE_CHARACTERLV:
				message = Data.GetString_MSG("STRING_MSG_SOUL_038");
				break;
				
			case HTTP.ERRORCODE.NO_LEVELPASS_PHASE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_039");
				break;
				
			case HTTP.ERRORCODE.NOT_ENOUGH_MATERIAL_NEED_SOUL_LEVELPASS:
				message = Data.GetString_MSG("STRING_MSG_SOUL_020");
				break;
				
			case HTTP.ERRORCODE.NOT_ENOUGH_MATERIAL_NEED_SOUL_UPGRADE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_021");
				break;
				
			case HTTP.ERRORCODE.NO_EQUIP_SOULINFO:
				message = Data.GetString_MSG("STRING_MSG_SOUL_042");
				break;
				
			case HTTP.ERRORCODE.FAIL_SOUL_CHANGE_BUFF:
				message = Data.GetString_MSG("STRING_MSG_SOUL_043");
				break;
				
			case HTTP.ERRORCODE.FULL_PASSIVE_SOUL_INVEN:
            case HTTP.ERRORCODE.SOUL_PASSIVE_STORAGE_MAX:
				message = Data.GetString_MSG("STRING_MSG_SOUL_044");
				break;
				
			case HTTP.ERRORCODE.PASSIVE_SOUL_CREATE_RUBY_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_SOUL_045");
				break;
				
			case HTTP.ERRORCODE.PASSIVE_SOUL_LIMIIT_OVER:
				message = Data.GetString_MSG("STRING_MSG_SOUL_046");
				break;

            case HTTP.ERRORCODE.MISSION_TRY_COUNT_MAX:
                message = Data.GetString_MSG("STRING_MSG_ERROR_ENTER_COUNT_OVER");
                break;

			case HTTP.ERRORCODE.CANT_MISSION_RESET_NO_MISSIONINFO:
				message = Data.GetString_MSG("");		// 시스템 오류
				break;
				
			case HTTP.ERRORCODE.MISSION_RESET_ONEDAY:
				message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_CHANCE_OVER");
				break;
				
			case HTTP.ERRORCODE.CANT_USE_SWEEPTICKET_NO_RANK_THREE:
				message = Data.GetString_MSG("");		// 시스템 오류
				break;
				
			case HTTP.ERRORCODE.NOT_ENOUGH_RANK_SCORE_REWARD:
				message = Data.GetString_MSG("");		// 시스템 오류
				break;
				
			case HTTP.ERRORCODE.DUPLICATE_REWARD_MISSION:
				message = Data.GetString_MSG("STRING_MSG_MUSINWINDOW_REWARD_END");
				break;
				
			case HTTP.ERRORCODE.GOLDEXPEDITION_GUILD_MERCENARY_ONLYONE:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_RESISTER_OVER");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_GUILD_MERCENARY_CALL_HALFHOUR:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_RESISTER_ERROR_30");
				break;

			case HTTP.ERRORCODE.GOLDEXPEDITION_NOT_ENOUGH_HP:
				break;

			case HTTP.ERRORCODE.SHOP_BUY_MAX_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_SHOP_MAX_COUNT_OVER");
				break;

			case HTTP.ERRORCODE.SHOP_BILLING_SUBSCRIPTION_LEFT:
                // With a subscription shop id, the message key is built by appending that id after
                // '#' and is formatted with the days left; an id of 0 falls back to the
                // buy-completed text.
                if (GAME.GetInstance().accountInfo.SubscriptionShopId != 0)
                    message = Data.GetString_MSG("STRING_MSG_SHOP_SUBSCRIPTION#" + GAME.GetInstance().accountInfo.SubscriptionShopId, GAME.GetInstance().accountInfo.SubscriptionLeftDays);
                else
                    message = Data.GetString_MSG("STRING_MSG_SHOP_BUY_COMPLETED");
				break;

			case HTTP.ERRORCODE.SHOP_FREE_GACHA_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_05_01");
				break;

			case HTTP.ERRORCODE.SHOP_FREE_PREMIUM_GACHA_LEFT_TIME_OVER:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_04_02");
				break;

			case HTTP.ERRORCODE.SHOP_FREE_GACHA_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_10");
				break;

			case HTTP.ERRORCODE.SHOP_FREE_GACHA_LEFT_TIME_OVER:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_04_01");
				break;

			case HTTP.ERRORCODE.GUILD_JOIN_CANCEL:
				message = Data.GetString_MSG("STRING_MSG_GUILD_JOIN_CANCEL");
				break;

			case HTTP.ERRORCODE.ACCOUNT_GLOBAL_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR8");
				break;

            case HTTP.ERRORCODE.ACCOUNT_ID_LOGIN_TO_PLAY:
			case HTTP.ERRORCODE.ACCOUNT_ALREADY_LOGIN:
				message = Data.GetString_MSG("STRING_MSG_LOGIN_ALREADYCONNECT");
				break;

            case HTTP.ERRORCODE.ACCOUNT_ID_ALREAD_CREATED_BUT_NEED_CHARACTER_CREATE:
				message = Data.GetString_MSG("STRING_MSG_ACCOUNT_ERROR9");
				break;

			case HTTP.ERRORCODE.CHARACTER_ID_GLOBAL_REGIST_ALREADY:
            case HTTP.ERRORCODE.CHARACTER_ID_ALREAD_CREATED:
				message = Data.GetString_MSG("STRING_MSG_CHARCREATE_ERROR2");
				break;

			case HTTP.ERRORCODE.CHARACTER_CLASS_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_CHARCREATE_ERROR3");
				break;

			case HTTP.ERRORCODE.CHARACTER_ID_DUPLICATE_IN_GROUP:
                message = Data.GetString_MSG("STRING_MSG_ERROR_ID_DUPLICATE_IN_GROUP");
                break;

			case HTTP.ERRORCODE.CHARACTER_ID_GLOBAL_REGIST_FAIL:
			case HTTP.ERRORCODE.CHARACTER_ID_CRETE_FAIL:
				message = Data.GetString_MSG("STRING_MSG_CHARCREATE_ERROR1");
				break;

			case HTTP.ERRORCODE.NOT_ENOUGH_USE_ITEM:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_01");
				break;

			case HTTP.ERRORCODE.USE_ITEM_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_01_01");
				break;

			case HTTP.ERRORCODE.ITEM_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_02");
				break;

			case HTTP.ERRORCODE.ITEM_SYSTEM_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_02_01");
				break;

			case HTTP.ERRORCODE.ITEM_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_02_02");
				break;

			case HTTP.ERRORCODE.DELETEITEM_CHOOSE_ERROR:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_03");
				break;

			case HTTP.ERRORCODE.ITEM_ENCHANCE_LEVEL_MAX:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_04");
				break;

			case HTTP.ERRORCODE.ITEM_ENCHANCE_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_05");
				break;

			case HTTP.ERRORCODE.ITEM_ENCHANCE_DB_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_06");
				break;

			case HTTP.ERRORCODE.ITEM_SELL_FAIL_NEED_IGNORE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_07");
				break;

			case HTTP.ERRORCODE.ITEM_EQUIP_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_08");
				break;

			case HTTP.ERRORCODE.ITEM_EQUIP_NEED_CID:
			case HTTP.ERRORCODE.ITEM_EQUIP_CLASS_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_09");
				break;

			case HTTP.ERRORCODE.ITEM_EVOLUTION_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_10");
				break;

			case HTTP.ERRORCODE.ITEM_EVOLUTION_LEVEL_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_11");
				break;

			case HTTP.ERRORCODE.ITEM_EVOLUTION_GRADE_MAX:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_12");
				break;

			case HTTP.ERRORCODE.ITEM_EVOLUTION_DB_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_13");
				break;

			case HTTP.ERRORCODE.ITEM_EVOLUTION_GRADE_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_14");
				break;

			case HTTP.ERRORCODE.ITEM_DISASSAEMBLE_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_15");
				break;

			case HTTP.ERRORCODE.ITEM_OPTION_MAX:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_16");
				break;

			case HTTP.ERRORCODE.ITEM_TUNING_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_17");
				break;

			case HTTP.ERRORCODE.ITEM_TUNING_NOT_ENOUGH_GRADE:
                message = Data.GetString_MSG("STRING_UI_BAG_MOD_OPTION_ALL_GUIDE");
                break;

			case HTTP.ERRORCODE.ITEM_RIFINING_LEVEL_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_18");
				break;

			case HTTP.ERRORCODE.ITEM_RIFINING_GRADE_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_19");
				break;

			case HTTP.ERRORCODE.ITEM_RIFINING_NEED_SAME_GRADE_ITEM:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_19_01");
				break;

			case HTTP.ERRORCODE.ITEM_RIFINING_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_20");
				break;

            case HTTP.ERRORCODE.ITEM_RIFINING_LEVEL_MAX:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_27");
				break;

			case HTTP.ERRORCODE.ITEM_OPTION_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_21");
				break;

			case HTTP.ERRORCODE.ITEM_OPTION_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_22");
				break;

			case HTTP.ERRORCODE.SUCCESS_BUT_RATE_CHECK_FAIL:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_23");
				break;

			case HTTP.ERRORCODE.ITEM_CREATE_FAIL:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_24");
				// Also resets AnimateUI's shortcut type to DEFAULT, when AnimateUI exists.
				if ( AnimateUI.GetInstance() != null )
					AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
				break;

			case HTTP.ERRORCODE.ITEM_INFO_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_25");
				break;

			case HTTP.ERRORCODE.ITEM_INVENTORY_OVER:
                message = Data.GetString_MSG("STRING_MSG_INVEN_FULL_INVENCLEAR");
                // INVEN yields a two-button popup whose confirm runs OnClickToInventory.
                goUI = UI_ID.INVEN;
				break;

			case HTTP.ERRORCODE.PICK_DROP_GROUP_FAIL:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_26_01");
				break;

			case HTTP.ERRORCODE.PICK_DROP_ITEM_EMPTY:
				message = Data.GetString_MSG("STRING_MSG_ITEM_ERROR_26_02");
				break;

			case HTTP.ERRORCODE.SHOP_UNKNOWN_BUY_TYPE:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_01_04");
				break;

			case HTTP.ERRORCODE.SHOP_BILLING_ALREADY_COMPLETE:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_01_03");
				break;

			case HTTP.ERRORCODE.SHOP_ITEM_BUY_PRICE_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_01_02");
				break;

			case HTTP.ERRORCODE.SHOP_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_01_01");
				break;

			case HTTP.ERRORCODE.SHOP_ITEM_BUY_TIME_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_02");
				break;

			case HTTP.ERRORCODE.SHOP_BILLING_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_03_01");
				break;

			case HTTP.ERRORCODE.SHOP_BUY_NO_ITEM:
				message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_07");
				break;

			case HTTP.ERRORCODE.SHOP_NOT_ENOUGH_COMBAT_POINT:
				message = Data.GetString_MSG("STRING_MSG_1VS1REAL_SHOP_NEEDMOREPOIINT");
				break;

			case HTTP.ERRORCODE.SHOP_NOT_ENOUGH_PARTY_DUNGEON_POINT:
				message = Data.GetString_MSG("STRING_MSG_3PVE_SHOP_NEEDMOREPOIINT");
				break;

			case HTTP.ERRORCODE.SHOP_NOT_ENOUGH_OVERLORD_POINT:
				message = Data.GetString_MSG("STRING_MSG_RANKING_SHOP_NEEDMOREPOINT");
				break;

			case HTTP.ERRORCODE.SHOP_NOT_ENOUGH_GE_POINT:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_SHOP_NEEDMOREPOIINT");
				break;

			case HTTP.ERRORCODE.SHOP_NOT_ENOUGH_BLACKMARKET_POINT:
				message = Data.GetString_MSG("STRING_MSG_SHOP_BLACKMARKET_NEEDMOREPOIINT");
				break;

			case HTTP.ERRORCODE.SHOP_SOUL_SEQ_EMPTY_OR_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SHOP_BLACKMARKET_ERROR_01");
				break;

			case HTTP.ERRORCODE.TRIGGER_IS_NOT_CLEAR:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_01");
				break;

			case HTTP.ERRORCODE.TRIGGER_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_02");
				break;

			case HTTP.ERRORCODE.TRIGGER_REWARD_NOT_FOUND:
			case HTTP.ERRORCODE.TRIGGER_REWARD_EMPTY:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_03");
				// When the seven-day event screen is open, its info is requested again for the
				// current account and the selected character.
				if ( AnimateUI.GetInstance() && AnimateUI.GetInstance().m_SevendayEvent != null )
					UINetManager.GetInstance().RequestSevendayEventInfo( GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID );
				break;

			case HTTP.ERRORCODE.TRIGGER_EVENT_TYPE_EMPTY:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_03_01");
				break;

			case HTTP.ERRORCODE.TRIGGER_EVENT_DAILY_REWARD_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_04");
				break;

			case HTTP.ERRORCODE.TRIGGER_EVENT_FIRSTPAY_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_05_01");
				break;

			case HTTP.ERRORCODE.TRIGGER_EVENT_FIRSTPAY_ALREADY_GIVE:
				message = Data.GetString_MSG("STRING_MSG_EVENT_ERROR_06");
				break;

			case HTTP.ERRORCODE.VIP_DUNGEON_RESET_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_01");
				break;

			case HTTP.ERRORCODE.VIP_DUNGEON_RESET_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_02");
				break;

			case HTTP.ERRORCODE.VIP_SHOP_BUY_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_03");
				break;

			case HTTP.ERRORCODE.VIP_CONTENTS_LOCKED:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_04");
				break;

			case HTTP.ERRORCODE.VIP_SWEEP_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_05");
				break;

			case HTTP.ERRORCODE.VIP_SHOP_REST_COUNT_OVER:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_06");
				break;

			case HTTP.ERRORCODE.VIP_SHOP_REST_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_07");
				break;

			case HTTP.ERRORCODE.VIP_EXPEDITION_HERO_REGI_MAX:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_08");
				break;

			case HTTP.ERRORCODE.VIP_EXPEDITION_HIRE_MAX:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_09");
				break;

			case HTTP.ERRORCODE.SOUL_ALREADY_ACTIVATE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_01_01");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIPSLOT_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_02");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIPSLOT_LIMIT_LEVEL_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_03");
				break;

			case HTTP.ERRORCODE.SOUL_NOT_ACTIVATED:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_04");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIP_ID_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_05");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIP_ID_SLOT_FULL:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_06");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIP_ID_EQUIP_FAIL:
				message = Data.GetString_MSG("STRING_MSG_SOUL_EQUIP_ERROR");
				break;

			case HTTP.ERRORCODE.SOUL_EQUIP_GROUP_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_EQUIP_ERROR2");
				break;

			case HTTP.ERRORCODE.SOUL_PASSIVE_CREATE_LIMIT:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_07");
				break;

			case HTTP.ERRORCODE.SOUL_ENHANCE_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_08");
				break;

			case HTTP.ERRORCODE.SOUL_ENHANCE_CANT_OVER_CHAR_LEVEL:
				message = Data.GetString_MSG("STRING_MSG_SOUL_035");
				break;

			case HTTP.ERRORCODE.SOUL_ENHANCE_GRADE_NOT_ENOUGH_EQUIP:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_09");
				break;

			case HTTP.ERRORCODE.SOUL_ENHANCE_STARLEVEL_MAX:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_10");
				break;

			case HTTP.ERRORCODE.SOUL_ENHANCE_STAR_UP_NOT_ENOUGH_PARTS:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_11");
				break;

			case HTTP.ERRORCODE.SOUL_NOT_ENOUGH_SOUL_EQUIP:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_12_01");
				break;

			case HTTP.ERRORCODE.SOUL_PASSIVE_NOT_ENOUGH_EXP:
				message = Data.GetString_MSG("STRING_MSG_SOUL_034");
				break;

			case HTTP.ERRORCODE.SOUL_ACTIVE_BUFF_ID_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_13");
				break;

			case HTTP.ERRORCODE.SOUL_ACTIVE_BUFF_POS_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_14");
				break;

			case HTTP.ERRORCODE.SOUL_MAX_SLOT:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_16");
				break;

			case HTTP.ERRORCODE.SOUL_SLOT_TYPE_INVALIDE:
				message = Data.GetString_MSG("STRING_MSG_SOUL_ERROR_17");
				break;

			// Four expedition lookup failures share one message.
			case HTTP.ERRORCODE.GE_ENEMY_ID_NOT_FOUND:
			case HTTP.ERRORCODE.GE_SYSTEM_STAGE_INFO_NOT_FOUND:
			case HTTP.ERRORCODE.GE_USER_STAGE_INFO_NOT_FOUND:
			case HTTP.ERRORCODE.GE_USER_STAGE_INVALID:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_01");
				break;

			case HTTP.ERRORCODE.GE_ENEMY_COUNT_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_02");
				break;

			case HTTP.ERRORCODE.GE_USER_CHARACTER_HP_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_03");
				break;

			case HTTP.ERRORCODE.GE_MERCENARY_REGIST_FAIL_NO_GUILD:
			case HTTP.ERRORCODE.GE_MERCENARY_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_ERROR_04");
				break;

			case HTTP.ERRORCODE.GE_MERCENARY_CALL_TIME_NOT_ENOUGH:
				message = Data.GetString_MSG("STRING_MSG_GUILD_COOLTIME_LEFT");
				break;

			case HTTP.ERRORCODE.PVP_GUILD_REJOIN_TIME_LEFT:
				message = Data.GetString_MSG("STRING_MSG_EXPEDITION_GUILD_HERO_RESISTER_ERROR_30");
				break;

			case HTTP.ERRORCODE.System_Unknown_Operation:
				message = Data.GetString_MSG("STRING_MSG_ERROR_SYSTEM_UNKNOWN_01");
				break;

			case HTTP.ERRORCODE.System_ItemBase_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_ERROR_ITEM_BASE_01");
				break;

            case HTTP.ERRORCODE.SYSTEM_PARAM_ERROR:
                // A parameter error ends the session with the logout button.
                notresetmessage = Data.GetString_MSG("STRING_MSG_ERROR_PARAM_01");
                notReset = true;
                break;

			case HTTP.ERRORCODE.REDIS_COMMAND_FAIL:
				message = Data.GetString_MSG("STRING_MSG_ERROR_REDIS_01");
				break;

			case HTTP.ERRORCODE.System_Exception:
				message = Data.GetString_MSG("STRING_MSG_ERROR_SYSTEM_EXCEPTION");
				break;

			case HTTP.ERRORCODE.GUILD_RANK_SEARCH_NOEXIST_INFO:
				message = Data.GetString_MSG("STRING_MSG_GUILD_RANK_SEARCH_ERROR");
				break;

			case HTTP.ERRORCODE.PVP_OVERLORD_INFO_NOT_FOUND:
				message = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_INFO_NOT_FOUND");
				break;

			case HTTP.ERRORCODE.PVP_PLAYCOUNT_OVER:
                // In the home party-battle sub mode, the indicator is also closed here.
                if (GAME.GetInstance().playMode == PLAY_MODE.HOME && GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
                    GAME.GetInstance().CloseIndicator(true);

				message = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_OVER_ENTER");
				break;

			case HTTP.ERRORCODE.PVP_PLAYER_ALREADY_JOIN_BATTLE:
				message = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_BATTLE_ING");
				break;

			case HTTP.ERRORCODE.PVP_PLAYER_NOT_IN_PLAY:
				message = Data.GetString_MSG("STRING_MSG_BATTLE_RANKING_PLAYER_NOT_IN_PLAY");
				break;

			case HTTP.ERRORCODE.VIP_REWARD_LEVEL_INVALID:
				message = Data.GetString_MSG("STRING_MSG_VIP_ERROR_10");
				break;

			case HTTP.ERRORCODE.ONLY_GUILD_MASTER:
				message = Data.GetString_MSG("STRING_MSG_ERROR_GUILD_MASTER_ONLY");
				break;

            case HTTP.ERRORCODE.SHOP_BEST_GACHA_NOT_OPEN:
				message = Data.GetString_MSG("STRING_MSG_GACHA_BEST_NOT_OPEN");
				break;
				
			case HTTP.ERRORCODE.TRIGGER_EVENT_DAILY_ADD_COUNT_OVER:
				//일일 출석 횟수 초과
				UINetManager.GetInstance().RequestUserEventInfo( GAME.CurrentAID );
				break;

            case HTTP.ERRORCODE.SYSTEM_HACK_DETECTED:
                // notReset stays false, so the session-ending popup offers the quit button rather
                // than logout.
                notresetmessage = Data.GetString_MSG("STRING_MSG_HACKUSER_KICK");
                break;

            case HTTP.ERRORCODE.GUILD_CHAR_LEVEL_LOW_10:
                message = Data.GetString_MSG("STRING_MSG_GUILD_INFO");
                break;

			default:
				// Any code without its own case ends up here and shows the generic DB error popup
				// with no destination.
				message = Data.GetString_MSG("STRING_MSG_DB_ERROR");

                break;
		}


		// The UI root is looked up only when there is something to show.
		if ( parent == null &&
			( message != null || notresetmessage != null ) )
			parent = NGUIExtensions.FindUIRoot();

		if ( parent != null )
		{
			// message is checked first. No case sets both message and notresetmessage, so at most
			// one popup opens per call.
			if ( message != null )
			{
				// goUI decides the button layout and confirm handler inside OpenWebMessage.
				GetInstance().OpenWebMessage( parent, message , goUI);
			}
			else if( notresetmessage != null  )
			{
				GetInstance().OpenInsecureMessage( parent, notresetmessage, notReset );
			}
		}
		else if ( code == HTTP.ERRORCODE.SYSTEM_HACK_DETECTED )
		{
			// With no UI root to show the notice on, this code quits the application immediately;
			// for other codes, nothing is shown.
			CALRERO_Util.Quit();
		}		
	}
}
