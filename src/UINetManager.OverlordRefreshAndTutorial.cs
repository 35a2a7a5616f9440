/*
 * Applies server responses for the common shop reset, LOM battles, lobby and rankings, the
 * periodic refresh, tutorial steps, town users, PvP schedules and rewards, VIP rewards, the
 * package shop and mission progress. Each receiver first passes its WebRequest to
 * HttpErrorManager.CheckErrorAndFinishUI and returns if that reports an error. Otherwise it reads
 * data.result and writes the values into shared singletons such as GAME, AnimateUI,
 * TutorialManager, NetClient and MissionChecker. Two handlers are linked through shared fields.
 * When m_bRefreshModeInfo is set, ReceiveCheckRefresh parks the friend-request list in
 * m_jsonTempFriendList and asks for mission mode info. ReceiveMissionModeInfoDumy later shows that
 * list and clears the flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using UnityEngine;

using CALRERO;

public partial class UINetManager : MonoBehaviour
{
    //----------------------------------------------------------------------
    // 공용 상점 초기화
    //----------------------------------------------------------------------
    private void ReceiveCommonShopReset(WebRequest data)
    {
        // Returns at once when the error check returns true, so no state changes on a failed
        // request. Every receiver below starts with the same guard and reads data.result only
        // after it passes.
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // retruby is the ruby balance after the reset. It is written both to the "Cash" point
        // display and to accountInfo.nCash, so the shown value and the stored value match.
        int nCurrentRuby = jsonResult.GetInt("retruby");
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", nCurrentRuby);
        GAME.GetInstance().accountInfo.nCash = nCurrentRuby;

        // If the shop panel is not open, only the balance is updated and the reset count in this
        // response is not stored.
        if (AnimateUI.GetInstance().CommonShop != null)
        {
            CommonShopMain commonShopMain = AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>();
            // The count is assigned before ResetCommonShop is called, so the panel already holds
            // the server's value when it rebuilds.
            commonShopMain.m_nResetCount = jsonResult.GetInt("currentresetcount");
            commonShopMain.ResetCommonShop();
        }
    }

    //----------------------------------------------------------------------
    // 마스터 보스
    //----------------------------------------------------------------------
    private void ReceiveLOMStart(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // The scene name, the expedition data and both play modes are all set before
        // StartLoadLevel, which is the last call here.
        GAME.GetInstance().LoadSceneName = "Level_Arena_01";
        // Clears the previous list before the target info from the response and the player's own
        // LOM info are filled in.
        ExpeditionMgr.GetInstance().ResetMyList();
        ExpeditionMgr.GetInstance().InitTargetInfo(jsonResult);
        ExpeditionMgr.GetInstance().InitMyInfobyLOM();

        GAME.GetInstance().playMode = PLAY_MODE.LOAD_OF_MASTER;
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.LOAD_OF_MASTER;

        GAME.GetInstance().StartLoadLevel();
    }

    private void ReceiveLOMLobby(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // The lobby, and possibly the history popup, is opened only when no lobby exists yet. In
        // both cases InitLoby then receives the whole response with false.
        if (AnimateUI.GetInstance().m_LOMLoby == null)
        {
            // The battle history opens only when overlord_play_list has entries. It receives that
            // list together with play_count and max_play_count from overlord_user_info.
            if (jsonResult["overlord_play_list"].Count != 0)
            {
                AnimateUI.GetInstance().OpenLOMBattleHistory();
                AnimateUI.GetInstance().m_LOMHistory.GetComponent<UI_LOMBattleHistory>().InitHistroy(
                    jsonResult["overlord_play_list"],
                    jsonResult["overlord_user_info"].GetInt("play_count"),
                    jsonResult["overlord_user_info"].GetInt("max_play_count"));
            }
            AnimateUI.GetInstance().OpenLOMLoby();
        }
        AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>().InitLoby(jsonResult, false);
    }

    private void ReceiveLOMResult(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;
        // This code comes from the response body and is separate from the HTTP error check above.
        // Its integer is cast straight to HTTP.ERRORCODE.
        JSONObject resultCode = jsonResult["resultcode"];
        HTTP.ERRORCODE kErrorCode = (HTTP.ERRORCODE)resultCode.i;

        // Only the three overlord end-result codes and SUCCESS are processed. Any other code
        // leaves the switch without updating the account or character and without calling
        // OnScLOMEnd.
        switch (kErrorCode)
        {
            case HTTP.ERRORCODE.E_OVERLOD_END_RESULT_NO_CHANGE_RANKING:
            case HTTP.ERRORCODE.E_OVERLOD_END_RESULT_CHANGE_RANKING:
            case HTTP.ERRORCODE.E_OVERLOD_END_RESULT_REGISTERED_NO_CHANGE_RANKING_BY_LOSE:
            case HTTP.ERRORCODE.SUCCESS:
                {
                    JsonSetAccountInfo(jsonResult["account"]);

                    JSONObject jBeforeInfo = jsonResult["beforeinfo"];
                    JSONObject jsonCharacterInfo = jsonResult["character"];

                    // The before-values of keys and tickets, with their maximums, are copied into
                    // missionChecker before the new character info is applied.
                    GAME.GetInstance().missionChecker.BeforeKey = jBeforeInfo.GetInt("beforekey");
                    GAME.GetInstance().missionChecker.BeforeMaxKey = jBeforeInfo.GetInt("beforekeymax");
                    GAME.GetInstance().missionChecker.BeforeTicket = jBeforeInfo.GetInt("beforeticket");
                    GAME.GetInstance().missionChecker.BeforeMaxTicket = jBeforeInfo.GetInt("beforeticketmax");

                    JsonSetCharacterInfo(jsonCharacterInfo);

                    // A level-up means the new level is above beforelevel. For example, 14 to 15
                    // gives 1 > 0, which is true, while an unchanged level gives 0, which is
                    // false.
                    bool bLevelUp = (jsonCharacterInfo.GetInt("level") - jBeforeInfo.GetInt("beforelevel")) > 0;

                    if (bLevelUp)
                    {
                        // Loads the level-up alarm prefab and activates the Mission object. It
                        // then parents the alarm there and resets its local position and scale, so
                        // it sits at the parent's origin at scale 1.
                        GameObject mgObj = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
                        GAME.GetInstance().GetComponent<MissionChecker>().Mission.SetActive(true);

                        mgObj.transform.parent = GAME.GetInstance().GetComponent<MissionChecker>().Mission.transform;
                        mgObj.transform.localPosition = Vector3.zero;
                        mgObj.transform.localScale = Vector3.one;

                        // Arguments are the level before the battle, the new level and the
                        // character's class.
                        mgObj.GetComponent<LevelUpArlamInfo>().InitLevelUpAlram(
                            jBeforeInfo.GetInt("beforelevel"),
                            jsonCharacterInfo.GetInt("level"),
                            jsonCharacterInfo.GetInt("Class"));

                        // 마지막 웹패킷 끝나고, AlaramChecker에서 swf 를 재생한다.
                        GAME.GetInstance().m_bLevelUp = true;
                    }

                    // nBAR is the experience figure passed to OnScLOMEnd. With a level-up it is
                    // the current exp plus what was missing to the table entry: table 1000,
                    // beforeexp 800 and exp 150 give 200 + 150 = 350. Without a level-up it is the
                    // difference: exp 650 and beforeexp 500 give 150. At the max level it is 0,
                    // and above it nBAR stays at its initial 0.
                    int nBeforeExp = jsonResult["beforeinfo"].GetInt("beforeexp");
                    int nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
                    long nExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;
                    int nBAR = 0;

                    if (bLevelUp)
                    {
                        // Reads the first column of the exp table row for the current level as
                        // text and parses it with long.Parse, which throws on non-numeric text.
                        long nOneLevelExp = long.Parse(Data.GetInstance().GetExpData(nLevel)[0]);
                        long bar = (nOneLevelExp - nBeforeExp);

                        if (nLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
                        {
                            nBAR = 0;
                            nExp = 0;
                        }
                        else if (nLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
                        {
                            // The sum is computed as a long and narrowed to int for the result
                            // call.
                            nBAR = (int)(nExp + bar);
                        }
                    }
                    else
                    {
                        if (nLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
                        {
                            nBAR = 0;
                            nExp = 0;
                        }
                        else if (nLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
                        {
                            nBAR = (int)(nExp - nBeforeExp);
                        }
                    }

                    // Passes the experience figure together with the overlord rank before and
                    // after the battle.
                    NetClient.GetInstance().OnScLOMEnd(
                        nBAR,
                        jsonResult.GetInt("overlord_before_rank"),
                        jsonResult.GetInt("overlord_after_rank"));
                }
                break;
        }
    }

    private void ReceiveLOMTopRank(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // m_LOMLoby is used without a null check, so this response has to arrive while the lobby
        // exists.
        AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>().InitTopRanking(jsonResult);
    }

    //----------------------------------------------------------------------
    // LineNotice
    //----------------------------------------------------------------------
    void JsonSetLineNotice(JSONObject _kJson)
    {
        // The JSONObject itself is used as the condition, relying on that type's own conversion.
        // When the test fails, SetNotice is not called and NetClient keeps whatever notices it
        // already has.
        if (_kJson)
        {
            List<ChatData> noticeList = new List<ChatData>();

            for (int i = 0; i < _kJson.Count; i++)
            {
                int nIndex = _kJson[i]["notice_idx"].i;
                int nTime = _kJson[i]["repeatTime"].i;
                string strTitle = _kJson[i]["title"].str;

                // Each entry becomes a NOTICE ChatData built from its title and zeros. The notice
                // index and repeat time are set on it afterwards.
                ChatData noticeData = new ChatData(CHAT_TYPE.NOTICE, strTitle, 0, 0, 0);
                noticeData.nIndex = nIndex;
                noticeData.time = nTime;

                noticeList.Add(noticeData);
            }

            // The built list is handed over in one call, even when the array is empty.
            NetClient.GetInstance().SetNotice(noticeList);
        }
    }

    //----------------------------------------------------------------------
    // Common
    //----------------------------------------------------------------------
    public void PerformCheckRefresh(WebRequest data, bool bFriend = true)
    {
        // Overrides the shared flag for this one call only. It is reset to true afterwards, so
        // other callers of ReceiveCheckRefresh and later handlers see true again.
        bCheckRefreshToFriend = bFriend;
        ReceiveCheckRefresh(data);
        bCheckRefreshToFriend = true;
    }

    void ReceiveCheckRefresh(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // The server PvP time is stored along with the server time string, which is paired with
        // the request's roundTime.
        GAME.GetInstance().SetPvpServerTime(jsonResult.GetInt("pvp_server_time"));
        GAME.GetInstance().SetServerLocalTime(jsonResult.OptString("time_string"), data.roundTime);

        // login_day, time_string and coupon are read with the Opt getters, while the other keys
        // use Get.
        GAME.GetInstance().m_ILoginCount = jsonResult.OptInt("login_day");
        // Package info, account, line notices and best gacha info are applied in this order before
        // the new-flags handling.
        ReceivePackageInfo(jsonResult["packagelist"]);
        JsonSetAccountInfo(jsonResult["account"]);
        JsonSetLineNotice(jsonResult["notice"]);
        JsonSetGachaInfo(jsonResult["best_gacha_info"]);

        JSONObject jNewFlags = jsonResult["newflags"];

        // With AnimateUI present, the new flags go straight to the side buttons. Without it, the
        // whole request is kept in GAME.m_kRefleshWabPacket instead.
        if (AnimateUI.GetInstance() != null)
        {
            // Each of the 14 flags becomes true when its value is nonzero and false when it is 0.
            // The argument order must match RefreshNewFlag's parameter order.
            SideBtnControl.GetInstance().RefreshNewFlag(
                jNewFlags.GetInt("mission") == 0 ? false : true,
                jNewFlags.GetInt("achive") == 0 ? false : true,
                jNewFlags.GetInt("giftevent") == 0 ? false : true,
                jNewFlags.GetInt("userevent") == 0 ? false : true,
                jNewFlags.GetInt("guild") == 0 ? false : true,
                jNewFlags.GetInt("mail") == 0 ? false : true,
                jNewFlags.GetInt("friend") == 0 ? false : true,
                jNewFlags.GetInt("bossraid_active") == 0 ? false : true,
                jNewFlags.GetInt("bossraid_reward") == 0 ? false : true,
                jNewFlags.GetInt("shop") == 0 ? false : true,
                jNewFlags.GetInt("black_market") == 0 ? false : true,
                jNewFlags.GetInt("seven_day") == 0 ? false : true,
                jNewFlags.GetInt("pvp_guild") == 0 ? false : true,
                jNewFlags.GetInt("gacha_shop") == 0 ? false : true);
        }
        else
        {
            GAME.GetInstance().m_kRefleshWabPacket = data;
        }

        // The coupon state is stored every time. StartCheckLocalPush runs only when the value is
        // nonzero.
        bool couponOn = jNewFlags.OptInt("coupon") != 0;
        GAME.GetInstance().m_couponOn = couponOn;
        if (GAME.GetInstance().m_couponOn)
        {
            GAME.GetInstance().StartCheckLocalPush();
        }


        // In mode-info refresh, the friend requests are parked (only when bCheckRefreshToFriend is
        // true) and mission mode info is requested for the player's own account ID.
        // ReceiveMissionModeInfoDumy handles the parked list later. Otherwise the requests are
        // shown now when the flag allows it. When both flags are false, friend requests are
        // ignored.
        if (m_bRefreshModeInfo)
        {
            if (bCheckRefreshToFriend)
                m_jsonTempFriendList = jsonResult.Get("request_friend_list");

            OnRequestMissionModeInfoDumy(GAME.GetInstance().accountInfo.accountID);
        }
        else if (!m_bRefreshModeInfo && bCheckRefreshToFriend)
        {
            CheckRefleshFriendInfo(jsonResult.Get("request_friend_list"));
        }
    }

    public void CheckRefleshFriendInfo(JSONObject _kJsonObject)
    {
        // Friend requests are skipped while the tutorial flag is set or a tutorial is playing. The
        // parked list is still cleared below.
        if (!TutorialManager.GetInstance().m_bIsTutorial && !TutorialManager.GetInstance().CheckPlayingTutorial())
        {
            List<Friend> friendList = new List<Friend>();

            for (int i = 0; i < _kJsonObject.Count; i++)
            {
                Friend friend = new Friend();

                // Uses the list index, friendaid, name, last connection time, last gift time, the
                // fixed "N" and the charinfo object.
                friend.SetFriendInfo(i, _kJsonObject[i].GetLong("friendaid"), _kJsonObject[i].GetString("friendname"),
                    _kJsonObject[i].GetInt("friendlastconntime"), _kJsonObject[i].GetInt("lastgiftsend"), "N",
                    _kJsonObject[i].Get("charinfo"));

                friendList.Add(friend);
            }

            // The request list popup opens only when there is at least one request.
            if (friendList.Count > 0)
                AnimateUI.GetInstance().OpenFriendRequestList(friendList);
        }

        // The parked list is cleared on every call, so a list parked by ReceiveCheckRefresh is
        // handled once at most.
        if (m_jsonTempFriendList != null)
            m_jsonTempFriendList = null;
    }

    private static void JsonSetGachaInfo(JSONObject jVipGachaInfo)
    {
        // A missing object leaves the price and the soul list unchanged.
        if (jVipGachaInfo == null)
            return;

        // bFirst is true only when no price has been stored yet and the list reference is null,
        // meaning nothing has been received so far.
        bool bFirst = GAME.GetInstance().gachaVipRubyPrice == 0 && GAME.GetInstance().gachaSpecialSoulList == null;

        GAME.GetInstance().gachaVipRubyPrice = jVipGachaInfo.GetInt("gacha_cash");

        JSONObject jSoulList = jVipGachaInfo["soulid_list"];
        List<int> lSoulList = GAME.GetInstance().gachaSpecialSoulList;

        // The notice is posted only on a later update where the old list was empty and the new one
        // is not. For example, an old count of 0 and a new count of 3 posts it, a new count of 0
        // does not, and the first update never does.
        if (!bFirst && lSoulList.Count == 0 && jSoulList.Count != 0)
        {
            NetClient.GetInstance().pushChatMessage(
                new ChatData(CHAT_TYPE.NOTICE_LOCAL, Data.GetString_MSG("STRING_MSG_GACHA_BEST_OPEN"), 0, 0, -1));
        }

        // The existing list is cleared and refilled in place rather than replaced, so any code
        // holding the same reference sees the new ids.
        lSoulList.Clear();

        for (int i = 0; i < jSoulList.Count; ++i)
        {
            lSoulList.Add(jSoulList.GetInt(i));
        }
    }

    //----------------------------------------------------------------------
    // Tutorial
    //----------------------------------------------------------------------
    void ReceiveTutorialSet(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        // Updates the account first, then the tutorial info. bFlag is left false, so only the
        // passive step and the conditional list are updated.
        JsonSetAccountInfo(jsonResult.Get("account"));

        SetJsonTutorialInfo(jsonResult.Get("tutorial_info"));

        // The enchant panel is re-initialized with its current item only when AnimateUI,
        // InventoryControl and EnchantInfo all exist.
        if (AnimateUI.GetInstance() != null && InventoryControl.GetInstance() != null && InventoryControl.GetInstance().EnchantInfo != null)
        {
            WeaponEnchant enchant = InventoryControl.GetInstance().EnchantInfo.GetComponent<WeaponEnchant>();
            enchant.InitWeaponEnchant(enchant.m_kItem);
        }

        JSONObject jGetitem = jsonResult.Get("getitem");
        // In both branches m_kReceiveItem is cleared and refilled with this response's items. Only
        // the battle-free tutorial shows a reward popup and adds the items through JsonAddItem.
        if (jGetitem != null && jGetitem.Count > 0)
        {
            if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
            {
                // The popup is parented under the battle-free HUD and set to local scale 1 at the
                // origin. It is initialized with the items, and the reward sound plays.
                GameObject kCommonPrefab = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
                kCommonPrefab.transform.parent = NetClient.GetInstance().battleFreeHUD.gameObject.transform;
                kCommonPrefab.transform.localScale = Vector3.one;
                kCommonPrefab.transform.localPosition = Vector3.zero;

                kCommonPrefab.GetComponent<CommonReward>().InitItem(jGetitem, false);
                SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

                NGUITools.SetLayer(kCommonPrefab, 5);
                TutorialManager.GetInstance().m_kReceiveItem.Clear();

                Item[] items = new Item[jGetitem.Count];
                for (int i = 0; i < jGetitem.Count; i++)
                {
                    items[i] = JsonAddItem(jGetitem[i], true, true);
                    TutorialManager.GetInstance().m_kReceiveItem.Add(items[i]);
                }
            }
            else
            {
                // The items are appended to the getitem list of the stored mission-clear response,
                // so that packet also carries them. Here they are only converted with
                // Item.FromJson.
                JSONObject missionItem = GAME.GetInstance().missionChecker.m_kMissionClearWebPacket.result["getitem"];

                TutorialManager.GetInstance().m_kReceiveItem.Clear();

                Item[] items = new Item[jGetitem.Count];
                for (int i = 0; i < jGetitem.Count; i++)
                {
                    missionItem.list.Add(jGetitem[i]);
                    items[i] = Item.FromJson(jGetitem[i]);
                    TutorialManager.GetInstance().m_kReceiveItem.Add(items[i]);
                }
            }
        }

        // A pending skip is consumed by resetting m_bSkip and calling InitTutorial(999999,
        // UI_ID.NONE). Without a skip, SetTutorialMode runs instead.
        if (TutorialManager.GetInstance().m_bSkip)
        {
            TutorialManager.GetInstance().m_bSkip = false;

            TutorialManager.GetInstance().InitTutorial(999999, UI_ID.NONE);
        }
        else
        {
            TutorialManager.GetInstance().SetTutorialMode();
        }
    }

    IEnumerator TutorialWaitGetItem()
    {
        // Makes the same skip-or-continue decision as ReceiveTutorialSet, but only after a
        // 3-second wait. Being an iterator, it runs only when started as a coroutine.
        yield return new WaitForSeconds(3.0f);

        if (TutorialManager.GetInstance().m_bSkip)
        {
            TutorialManager.GetInstance().m_bSkip = false;

            TutorialManager.GetInstance().InitTutorial(999999, UI_ID.NONE);
        }
        else
        {
            TutorialManager.GetInstance().SetTutorialMode();
        }
    }

    void ReceiveTutorialEnd(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        // The tutorial-done flag is set on GAME before EndTutorial is called.
        GAME.GetInstance().m_bTutorial = true;
        TutorialManager.GetInstance().EndTutorial();
    }

    //----------------------------------------------------------------------
    // Town
    //----------------------------------------------------------------------
    void ReceiveTownUserList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;
        JSONObject jUserList = jsonResult["townuserlist"];

        // Without townuserlist the method returns before the virtual character refresh and
        // RequestHideSoulList.
        if (jUserList == null)
            return;

        for (int i = 0; i < jUserList.Count; ++i)
        {
            JSONObject charInfo = jUserList[i]["charinfo"];

            Friend friend = new Friend();
            friend.nSelectIndex = 0; // 가상인경우에는 무조건 0입니다 임시로
            friend.nAID = jUserList[i].GetLong("aid");
            friend.strName = jUserList[i].GetString("username");
            friend.strGuildName = jUserList[i].GetString("guildname");
            friend.iGuildMark = jUserList[i].GetInt("guild_mark");
            // Fills the friend record with zero times and "N". It then fills the character part
            // with cid, class, level and 0, and adds each equipped item.
            friend.SetFriendInfo(i, friend.nAID, friend.strName, 0, 0, "N", charInfo);
            friend.FriendInfo.SetFriendInfo(charInfo.GetLong("cid"), charInfo.GetInt("Class"), charInfo.GetInt("level"), 0);

            JSONObject jsonEquips = charInfo["equiplist"];
            for (int j = 0; j < jsonEquips.Count; j++)
            {
                Item item = Item.FromJson(jsonEquips[j]);
                friend.FriendInfo.ItemList.Add(item);
            }

            // Entries are appended and the list is not cleared here, so repeated responses add to
            // kVirtrualCharList.
            GAME.GetInstance().kVirtrualCharList.Add(friend);
        }

        if (AnimateUI.GetInstance() != null)
        {
            AnimateUI.GetInstance().SetVritualCharacter();
        }

        // VirtrualChara
        GetInstance().RequestHideSoulList();
    }

    //----------------------------------------------------------------------
    // Property
    //----------------------------------------------------------------------
    void CheckPropertyInfo(JSONObject _kJSONObject)
    {
        bool bGetItem = _kJSONObject.Has("getitem");
        bool bAccount = _kJSONObject.Has("account");
        bool bRetGold = _kJSONObject.Has("retgold");
        bool bRetRuby = _kJSONObject.Has("retruby");

        // All three flags are reset on every call, so a response without getitem leaves them all
        // false.
        GAME.GetInstance().bItemToProperty = false;
        GAME.GetInstance().bItemToGold = false;
        GAME.GetInstance().bItemToRuby = false;

        // With getitem and account, only bItemToProperty is set. With getitem but no account, gold
        // and ruby are set independently: retgold and retruby together set both.
        if (bGetItem)
        {
            if (bAccount)
            {
                GAME.GetInstance().bItemToProperty = true;
            }
            else
            {
                if (bRetGold)
                    GAME.GetInstance().bItemToGold = true;
                if (bRetRuby)
                    GAME.GetInstance().bItemToRuby = true;
            }
        }
    }

    //----------------------------------------------------------------------
    // Setting
    //----------------------------------------------------------------------
    public void SetJsonTutorialInfo(JSONObject _kTutorialJosn, bool bFlag = false)
    {
        // forced_tutorial goes into m_iTutorialStep only when bFlag is true. It always goes into
        // m_iPassiveTutorialStep.
        if (bFlag)
            GAME.GetInstance().m_iTutorialStep = _kTutorialJosn.GetInt("forced_tutorial");
        GAME.GetInstance().m_iPassiveTutorialStep = _kTutorialJosn.GetInt("forced_tutorial");

        // Every integer in conditional_tutorial is copied into a new list in order and handed to
        // TutorialManager in one call.
        int join = _kTutorialJosn.Get("conditional_tutorial").Count;

        List<int> conditionTutorialList = new List<int>();

        for (int i = 0; i < join; i++)
        {
            conditionTutorialList.Add(_kTutorialJosn["conditional_tutorial"][i].i);
        }

        TutorialManager.GetInstance().SetConditionTutorial(conditionTutorialList);
    }


    //이벤트 보너스 값
    private void ReceiveExpRateInfo(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        int iRate = jsonResult.GetInt("bonusRate");
        int nCheckContents = jsonResult.GetInt("checkContents");
        int nOpenStart = jsonResult.GetInt("openStart");
        int nOpenEnd = jsonResult.GetInt("openEnd");

        // checkContents is a bitmask. Each PvE flag is true when its PVECONTENT bits overlap the
        // mask.
        GAME.GetInstance().m_bPVE_SENARIO = IsSetMask(nCheckContents, ((long)PVECONTENT.SCENARIO));
        GAME.GetInstance().m_bPVE_DARK = IsSetMask(nCheckContents, ((long)PVECONTENT.DARK));
        GAME.GetInstance().m_bPVE_ELITE = IsSetMask(nCheckContents, ((long)PVECONTENT.ELITE));

        // The open start and end times are stored as the first and second values of m_expTimeList.
        GAME.GetInstance().m_expTimeList.first = nOpenStart;
        GAME.GetInstance().m_expTimeList.second = nOpenEnd;
    }

    public bool IsSetMask(long mask, long type)
    {
        // True when any bit of type is set in mask. For example, mask 5 with type 4 gives 4, which
        // is true, and with type 2 gives 0, which is false.
        return ((mask & type) != 0);
    }



    //----------------------------------------------------------------------
    // Arena
    //----------------------------------------------------------------------
    void ReceivePvpTime(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        m_ePvpType = PVP_TYPE.MATCH_NONE;

        // The dictionary is created if missing and stored back on GAME, so the same instance is
        // filled below.
        Dictionary<int, List<IntInt>> kPvpTime = GAME.GetInstance().PvpOpenTime;
        if (kPvpTime == null)
            kPvpTime = new Dictionary<int, List<IntInt>>();

        GAME.GetInstance().PvpOpenTime = kPvpTime;

        // A positive stored server time means earlier data exists. The time is zeroed and the
        // windows are cleared before the new ones are added, while a first call with time 0 keeps
        // the dictionary as it is.
        if (GAME.GetInstance().PvpServerTime > 0)
        {
            GAME.GetInstance().PvpServerTime = 0;
            kPvpTime.Clear();
        }

        GAME.GetInstance().SetPvpServerTime(jsonResult.GetInt("pvp_server_time"));

        JSONObject kJsonOpenTime = jsonResult["pvp_open_time"];
        // Windows are grouped by pvp_type, and a type can hold several. Two entries of type 1 give
        // a list of two IntInt start/end pairs under key 1.
        for (int i = 0; i < kJsonOpenTime.Count; i++)
        {
            int pvp_type = kJsonOpenTime[i].GetInt("pvp_type");

            List<IntInt> kListTime;
            if (kPvpTime.TryGetValue(pvp_type, out kListTime) == false)
            {
                kListTime = new List<IntInt>();
            }

            kListTime.Add(new IntInt(
                kJsonOpenTime[i].GetInt("starttime"),
                kJsonOpenTime[i].GetInt("endtime")
                ));

            kPvpTime[pvp_type] = kListTime;
        }

        AnimateUI.GetInstance().IsCheckOpenTime = false;    //pvp시간을 한번 갱신했을때 한번더 갱신요청을 하지않게함
        // The battle bridge opens only after the schedule has been rebuilt.
        AnimateUI.GetInstance().OpenBattleBridge(false);
    }

    void ReceiveRankRewardList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        List<EventInfo> list = new List<EventInfo>();
        JSONObject jEvent = jsonResult.Get("achieve_list");
        // Each achievement entry becomes an EventInfo. The clear and reward flags are true only
        // for "Y", and any other value gives false.
        for (int i = 0; i < jEvent.Count; ++i)
        {
            EventInfo info = new EventInfo();

            info.m_iUserEventID = jEvent[i].GetInt("user_event_idx");
            info.m_iEventID = jEvent[i].GetInt("event_id");
            info.m_szEventType = jEvent[i].GetString("event_type");
            info.m_iEventLoopType = jEvent[i].GetInt("event_loop_type");
            info.m_iLeftTime = jEvent[i].GetInt("lefttime");
            info.m_iCurrentValue[0] = jEvent[i].GetInt("currentvalue1");
            info.m_iCurrentValue[1] = jEvent[i].GetInt("currentvalue2");
            info.m_iMaxValue[0] = jEvent[i].GetInt("max_value1");
            info.m_iMaxValue[1] = jEvent[i].GetInt("max_value2");
            info.m_bClear = jEvent[i].GetString("clearflag") == "Y";
            info.m_bRewardFlag = jEvent[i].GetString("rewardflag") == "Y";
            info.m_nNeedRubyCnt = jEvent[i].GetInt("event_price_ruby");
            info.m_szEventName = jEvent[i].GetString("event_name");

            JSONObject jRewardItem = jEvent[i]["reward_item"];
            // Rewards are written by position into the EventInfo arrays, so those arrays must be
            // as long as the reward list.
            for (int j = 0; j < jRewardItem.Count; j++)
            {
                info.m_iRewardItemID[j] = jRewardItem[j].GetInt("itemid");
                info.m_nRewardItemEA[j] = jRewardItem[j].GetInt("itemea");
                info.m_iRewardItemGrade[j] = jRewardItem[j].GetInt("itemgrade");
            }

            list.Add(info);
        }

        List<Item> rewardItemList = new List<Item>();
        JSONObject jReward = jsonResult.Get("rank_reward_list");
        for (int i = 0; i < jReward.Count; ++i)
        {
            // Rank rewards carry only the item id, count and grade. The grade goes into
            // nEnchantGrade.
            Item item = new Item();
            item.nItemID = jReward[i].GetInt("itemid");
            item.nItemCnt = jReward[i].GetInt("itemea");
            item.nEnchantGrade = jReward[i].GetInt("itemgrade");

            rewardItemList.Add(item);
        }

        {
            // The popup is parented to AnimateUI at local scale 1 and the origin. It is
            // initialized with both lists and the set and high grades, and its reference is kept
            // in PvpRewardPopup.
            GameObject pvpRewardPopupObj = (GameObject)ResManager.Instance.Load("UI/UI_CommonBattleRewardPopup");
            pvpRewardPopupObj.transform.parent = AnimateUI.GetInstance().transform;
            pvpRewardPopupObj.transform.localScale = Vector3.one;
            pvpRewardPopupObj.transform.localPosition = Vector3.zero;

            pvpRewardPopupObj.GetComponent<CommonRewardControl>().InitCommonReward(list, rewardItemList, jsonResult.GetInt("set_grade"), jsonResult.GetInt("high_grade"));

            AnimateUI.GetInstance().PvpRewardPopup = pvpRewardPopupObj;
        }
    }

    void ReceivePvpAcheiveReward(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;
        JSONObject jGetItem = jsonResult["getitem"];

        // The items are added before the account update. The event info below is built without
        // reward items and replaces the entry in CommonRewardControl.
        SetJsonAddItem(jGetItem, "ReceivePvpAcheiveReward", false);

        JsonSetAccountInfo(jsonResult.Get("account"));

        JSONObject jReward = jsonResult.Get("reward_event_info");
        EventInfo info = new EventInfo();

        info.m_iUserEventID = jReward.GetInt("user_event_idx");
        info.m_iEventID = jReward.GetInt("event_id");
        info.m_szEventType = jReward.GetString("event_type");
        info.m_iEventLoopType = jReward.GetInt("event_loop_type");
        info.m_iLeftTime = jReward.GetInt("lefttime");
        info.m_iCurrentValue[0] = jReward.GetInt("currentvalue1");
        info.m_iCurrentValue[1] = jReward.GetInt("currentvalue2");
        info.m_iMaxValue[0] = jReward.GetInt("max_value1");
        info.m_iMaxValue[1] = jReward.GetInt("max_value2");
        info.m_bClear = jReward.GetString("clearflag") == "Y";
        info.m_bRewardFlag = jReward.GetString("rewardflag") == "Y";
        info.m_nNeedRubyCnt = jReward.GetInt("event_price_ruby");
        info.m_szEventName = jReward.GetString("event_name");

        CommonRewardControl.GetInstance().ChangeRewardInfo(info);

        GameObject mgObj = (GameObject)ResManager.Instance.Load("UI/UI_CommonReward");
        mgObj.transform.parent = AnimateUI.GetInstance().transform;
        mgObj.transform.localScale = Vector3.one;
        mgObj.transform.localPosition = Vector3.zero;

        mgObj.GetComponent<CommonReward>().InitItem(jsonResult.Get("getitem"), false);
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

        // The points refresh after JsonSetAccountInfo, so the upper bar shows the updated values.
        // The reward marks are refreshed last.
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();
        CommonRewardControl.GetInstance().RefreshNewMark();
    }

    //----------------------------------------------------------------------
    // VIP
    //----------------------------------------------------------------------
    private void RespondGetVipReward(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        // The confirmation popup and the sound come before the state update. The reward list and
        // account are then stored before any callback runs.
        var control = PopupControl.OneButton(CALRERO.NGUIExtensions.FindUIRoot());
        control.Message = Data.GetString_MSG("STRING_MSG_CHALLENGE_INFOWINDOW_001");
        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);

        GAME.GetInstance().accountInfo.UpdateVipObtainedRewards(data.result["vip_reward_list"]);
        JsonSetAccountInfo(data.result["account"]);

        // The callback is optional: userdata that is null or is not an Action is skipped.
        Action onFinish = data.userdata as Action;
        if (onFinish != null)
        {
            onFinish();
        }
    }

    //----------------------------------------------------------------------
    // ShopPackageInfo
    //----------------------------------------------------------------------
    private void RespondShopCheapPackageList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jResult = data.result;
        // Every package is converted and then sorted by BigBenefitShop before it is stored or
        // shown.
        List<JSONObject> packageList = jResult["packagelist"].list;

        var internalList = new List<ShopItem>(packageList.Count);
        for (int i = 0; i < packageList.Count; ++i)
        {
            JSONObject npack = packageList[i];
            internalList.Add(ShopItem.FromJson_PackageItem(npack));
        }
        BigBenefitShop.SortPackages(internalList);

        if (AnimateUI.GetInstance())
        {
            var animateUI = AnimateUI.GetInstance();

            animateUI.CheapPackageShopList = internalList;

            // 상단 버튼 체크
            SideBtnControl.GetInstance().TPShopBtn.gameObject.SetActive(BigBenefitShop.CountBuyableItem(internalList) != 0);
            // Repositions the side button grid after the TP shop button is shown or hidden. The
            // button is visible only when at least one package is buyable.
            SideBtnControl.GetInstance().ButtonGrid.Reposition();

            // A background request only updates the cached list and the button, while a foreground
            // request also opens the shop.
            if (!data.background)
            {
                animateUI.InternalOpenBigBenefitShop(internalList);
            }
        }
    }

    private void ReceiveMissionModeInfoDumy(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;

        JSONObject jsonClearInfo = jsonResult["missionranklist"];
        JSONObject jMissionRankList = jsonResult["worldranklist"];
        JSONObject jGuerillaClearInfo = jsonResult["guerrilladungeonranklist"];
        JSONObject jEliteClearInfo = jsonResult["elitedungeonranklist"];

        MissionChecker missionChecker = GAME.GetInstance().missionChecker;

        MissionChecker missionData = missionChecker;
        // StageClearCnt is the entry count of missionranklist.
        missionChecker.StageClearCnt = jsonClearInfo.Count;

        // Only the scenario dictionary is cleared. Its entries are grouped by nWorldID, so two
        // entries for world 3 give one list of two.
        missionChecker.ScenarioInfoDic.Clear();

        for (int i = 0; i < jsonClearInfo.Count; i++)
        {
            stMissionInfo missionInfo = new stMissionInfo(jsonClearInfo[i]);

            if (missionData.ScenarioInfoDic.ContainsKey(missionInfo.nWorldID))
            {
                missionData.ScenarioInfoDic[missionInfo.nWorldID].Add(missionInfo);
            }
            else if (!missionData.ScenarioInfoDic.ContainsKey(missionInfo.nWorldID))
            {
                List<stMissionInfo> infoList = new List<stMissionInfo>();
                infoList.Add(missionInfo);
                missionData.ScenarioInfoDic.Add(missionInfo.nWorldID, infoList);
            }
        }

        // The guerrilla list fills DarkDungeonInfoDic keyed by stage id, and a later entry for the
        // same stage replaces the earlier one. Stages missing from this response keep any existing
        // entry.
        for (int i = 0; i < jGuerillaClearInfo.Count; i++)
        {
            stMissionInfo missionInfo = new stMissionInfo(jGuerillaClearInfo[i]);

            if (missionData.DarkDungeonInfoDic.ContainsKey(missionInfo.nStageID))
            {
                missionData.DarkDungeonInfoDic[missionInfo.nStageID] = missionInfo;
            }
            else if (!missionData.DarkDungeonInfoDic.ContainsKey(missionInfo.nStageID))
            {
                missionData.DarkDungeonInfoDic.Add(missionInfo.nStageID, missionInfo);
            }
        }

        // Elite entries follow the same replace-or-add rule in EliteDungeonInfoDic, which is not
        // cleared either.
        for (int i = 0; i < jEliteClearInfo.Count; i++)
        {
            stMissionInfo missionInfo = new stMissionInfo(jEliteClearInfo[i]);

            if (missionData.EliteDungeonInfoDic.ContainsKey(missionInfo.nStageID))
            {
                missionData.EliteDungeonInfoDic[missionInfo.nStageID] = missionInfo;
            }
            else if (!missionData.EliteDungeonInfoDic.ContainsKey(missionInfo.nStageID))
            {
                missionData.EliteDungeonInfoDic.Add(missionInfo.nStageID, missionInfo);
            }
        }



        // A new reward list replaces the old one on every response and is then sorted by world id
        // in ascending order.
        missionData.MissionRewardInfos = new List<MissionRewardInfo>();

        for (int i = 0; i < jMissionRankList.Count; i++)
        {
            MissionRewardInfo rewardInfo;
            rewardInfo = new MissionRewardInfo();
            rewardInfo.InitRewardInfo(
                jMissionRankList[i].GetInt("worldid"),
                jMissionRankList[i].GetInt("rank"),
                jMissionRankList[i].GetInt("reward1"),
                jMissionRankList[i].GetInt("reward2"));

            missionData.MissionRewardInfos.Add(rewardInfo);
        }

        missionData.MissionRewardInfos.Sort((m1, m2) => m1.nWorldID.CompareTo(m2.nWorldID));

        // Outside GUERILLA mode, LastWorld comes from the response. In GUERILLA mode it takes the
        // current WorldID, and the sub mode is reset to NONE.
        if (GAME.GetInstance().playSubMode != PLAY_SUB_MODE.GUERILLA)
        {
            missionData.LastWorld = jsonResult.GetInt("lastworld");
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            missionData.LastWorld = GAME.GetInstance().WorldID;

            GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
        }

        GAME.GetInstance().missionChecker.m_bPacketOK = true;

        // The parked friend list is shown only when friend handling is allowed, mode-info refresh
        // is on and a list was parked. The friend flag is then turned off.
        if (bCheckRefreshToFriend && m_bRefreshModeInfo && m_jsonTempFriendList != null)
        {
            CheckRefleshFriendInfo(m_jsonTempFriendList);
            bCheckRefreshToFriend = false;
        }

        // The refresh mode is turned off on every successful response, whether or not a list was
        // shown.
        m_bRefreshModeInfo = false;
    }

    // 영혼석 넣기
    private void ReceiveOrbInvenList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject jsonResult = data.result;
        JSONObject orbinven = jsonResult["orbinven"];

        // The orbs are added to the existing inventory without clearing it first. They are sorted
        // once after all additions, and only then is the packet flag set.
        for (int i = 0; i < orbinven.Count; i++)
        {
            GodWeaponOrbItem kOrbItem = GetGodWeaponOrbItem(orbinven[i]);
            GAME.GetInstance().ItemMgr.AddGodWeaponOrbItem(kOrbItem);
        }

        GAME.GetInstance().ItemMgr.SortOrbItem();
        GAME.GetInstance().ItemMgr.m_bOrbInvenPacketOK = true;
    }
}
