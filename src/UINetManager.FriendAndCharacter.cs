/*
 * Handles server responses for the friend screens, for viewing a friend's characters, and for the
 * player's own revival, character switch, character purchase and achievements. Each handler runs
 * the HttpErrorManager check, reads the JSON in data.result, and writes into shared singletons:
 * FriendControl's FriendList, RecommendList and WaitingList, AnimateUI's request queue and popups,
 * and GAME's account data. The list handlers rebuild a list and then redraw it through
 * FriendTabControl.SelectTab or FriendJoinControl.InitServerRecommand. Delete, invite, accept and
 * reject read FriendControl.SelectedFriend, so that index must still point into the list the user
 * picked from.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

// Register APIs about UI
public partial class UINetManager : MonoBehaviour {

    /// <summary>
    /// Builds Friend objects from "my_list". The first argument is the entry's position in the
    /// response and the key send time comes from "keysendremaintime". When IsFriendTabClick is set,
    /// the result replaces FriendControl.FriendList and tab 0 is redrawn. Otherwise the list is
    /// handed straight to AnimateUI.OpenFriend and FriendControl is left untouched.
    /// </summary>
    void ReceiveFriendList(WebRequest data)
    {
        // Every handler that takes a WebRequest starts with this check. When it returns true, the
        // handler returns before any list, popup or account value is changed.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        if (GetInstance().IsFriendTabClick)
        {
            // Clear empties the old list object before the reference is swapped below. Any other
            // holder of that old list therefore sees it empty as well.
            if (FriendControl.GetInstance().FriendList.Count > 0)
                FriendControl.GetInstance().FriendList.Clear();

            JSONObject cho_list = info["my_list"];
            List<Friend> templist = new List<Friend>();

            for (int i = 0; i < cho_list.Count; i++)
            {
                Friend friend = new Friend();

                int remainTime = cho_list[i].GetInt("friendlastconntime");
                // The flag "N" and the entry's "charinfo" node go to SetFriendInfo unchanged. For
                // example, the third element of the array is stored with index 2.
                friend.SetFriendInfo(i, cho_list[i].GetLong("friendaid"), cho_list[i].GetString("friendname"),
                    remainTime, cho_list[i].GetInt("keysendremaintime"), "N", (cho_list[i])["charinfo"]);

                templist.Add(friend);
            }

            // FriendList now refers to a new list instead of the cleared one, so the grid must be
            // redrawn from this reference.
            FriendControl.GetInstance().FriendList = templist;

            FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();
            // Tab 0 is the friend list tab and is redrawn from the FriendList set just above.
            tabcontrol.SelectTab(0, false, false);
        }
        else
        {
            if (!GetInstance().IsFriendTabClick)
            {
                JSONObject cho_list = info["my_list"];
                List<Friend> templist = new List<Friend>();

                for (int i = 0; i < cho_list.Count; i++)
                {
                    Friend friend = new Friend();
                    friend.SetFriendInfo(i, cho_list[i].GetLong("friendaid"), cho_list[i].GetString("friendname"),
                        cho_list[i].GetInt("friendlastconntime"), cho_list[i].GetInt("keysendremaintime"), "N", (cho_list[i])["charinfo"]);

                    templist.Add(friend);
                }

                // This branch is reached when the friends tab was not clicked. The list exists
                // only as the argument to OpenFriend.
                AnimateUI.GetInstance().OpenFriend(templist);
            }
        }
    }
    /// <summary>
    /// Fills both halves of the join tab from one response: "recommend_friend_list" goes into
    /// RecommendList and "request_friend_list" goes into WaitingList. The key send time is fixed at
    /// 0 for both. Both lists are cleared first, so a repeated response replaces the entries
    /// instead of appending duplicates. Tab 1 is selected at the end to show them.
    /// </summary>
    void ReceiveJoinList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        if (FriendControl.GetInstance().RecommendList.Count > 0)
            FriendControl.GetInstance().RecommendList.Clear();

        if (FriendControl.GetInstance().WaitingList.Count > 0)
            FriendControl.GetInstance().WaitingList.Clear();

        // Each Friend's index restarts at 0 per list, so the indexes match positions within
        // RecommendList and WaitingList separately.
        JSONObject cho_list = info["recommend_friend_list"];

        for (int i = 0; i < cho_list.Count; i++)
        {
            Friend friend = new Friend();
            friend.SetFriendInfo(i, cho_list[i].GetLong("friendaid"), cho_list[i].GetString("friendname"),
                cho_list[i].GetInt("friendlastconntime"), 0, "N", (cho_list[i])["charinfo"]);

            FriendControl.GetInstance().RecommendList.Add(friend);
        }

        // The same variable is reused for the second array. The recommend loop above must finish
        // before this reassignment.
        cho_list = info["request_friend_list"];

        for (int i = 0; i < cho_list.Count; i++)
        {
            Friend friend = new Friend();
            friend.SetFriendInfo(i, cho_list[i].GetLong("friendaid"), cho_list[i].GetString("friendname"),
                cho_list[i].GetInt("friendlastconntime"), 0, "N", (cho_list[i])["charinfo"]);

            FriendControl.GetInstance().WaitingList.Add(friend);
        }

        FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();
        tabcontrol.SelectTab(1, false, false);
    }

    /// <summary>
    /// A search returns one account, not an array. It replaces everything in RecommendList, so the
    /// recommend view then shows only the search hit.
    /// </summary>
    void ReceiveFriendSearch(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        if (FriendControl.GetInstance().RecommendList.Count > 0)
            FriendControl.GetInstance().RecommendList.Clear();

        JSONObject search = info["account_simple_info"];

        Friend friend = new Friend();
        // The search result uses the keys "aid" and "username" where the list responses use
        // "friendaid" and "friendname". It is stored with index 0 because it is the only entry.
        friend.SetFriendInfo(0, search.GetLong("aid"), search.GetString("username"),
            search.GetInt("friendlastconntime"), 0, "N", (search)["charinfo"]);

        FriendControl.GetInstance().RecommendList.Add(friend);

        // Redraws through the FriendJoinControl on Mode[1] instead of through the tab control used
        // by ReceiveJoinList.
        FriendControl.GetInstance().Mode[1].GetComponent<FriendJoinControl>().InitServerRecommand();
    }
    /// <summary>
    /// Refreshes only RecommendList and leaves WaitingList as it was. That is the difference from
    /// ReceiveJoinList, which rebuilds both lists.
    /// </summary>
    void ReceiveRecommandList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        if (FriendControl.GetInstance().RecommendList.Count > 0)
            FriendControl.GetInstance().RecommendList.Clear();

        JSONObject cho_list = info["recommend_friend_list"];

        for (int i = 0; i < cho_list.Count; i++)
        {
            Friend friend = new Friend();
            friend.SetFriendInfo(i, cho_list[i].GetLong("friendaid"), cho_list[i].GetString("friendname"),
                cho_list[i].GetInt("friendlastconntime"), 0, "N", (cho_list[i])["charinfo"]);

            FriendControl.GetInstance().RecommendList.Add(friend);
        }

        FriendControl.GetInstance().Mode[1].GetComponent<FriendJoinControl>().InitServerRecommand();
    }
    /// <summary>
    /// Acts only when the result code is NORESULT. Any other code leaves the list and the popup as
    /// they are.
    /// </summary>
    void ReceiveDeleteFriend(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject result = data.result;

        // The numeric "resultcode" field is cast straight to the HTTP.ERRORCODE enum.
        HTTP.ERRORCODE resultcode = (HTTP.ERRORCODE)result["resultcode"].i;

        switch (resultcode)
        {
            case HTTP.ERRORCODE.NORESULT:
                {
                    // The confirmation popup is destroyed before the list changes, so it cannot
                    // act on the shifted list.
                    DestroyImmediate(FriendControl.GetInstance().TwoBtnPopup);
                    // Removes by position. SelectedFriend must still index the friend that was
                    // confirmed, or a different entry is removed or RemoveAt throws for an index
                    // past the end.
                    FriendControl.GetInstance().FriendList.RemoveAt(FriendControl.GetInstance().SelectedFriend);

                    FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();
                    tabcontrol.SelectTab(0, false, false);

                    // After the redraw, the sort control rechecks its state against the shortened
                    // list.
                    FriendControl.GetInstance().Function.GetComponent<FriendListSortControl>().RecheckFunction();
                }
                break;
        }
    }
    /// <summary>
    /// Adds the server's "send_reward_count" to nPvePoint and applies "send_remaintime" as the
    /// selected friend's new key cooldown. The grid row is updated only when the current list type
    /// is FRIEND. KeyIsAllSend runs in every case.
    /// </summary>
    void ReceiveSendKeyFriend(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject result = data.result;

        GAME.GetInstance().accountInfo.nPvePoint += (result.GetInt("send_reward_count"));

        int keyRemainTime = result.GetInt("send_remaintime");

        Friend friend = new Friend();
        if (GetInstance().FriendListType == CALRERO.FRIEND_LIST_TYPE.FRIEND)
        {
            // The grid rows in m_listFriend and FriendList share the same index. The row at
            // SelectedFriend is therefore re-initialised with this friend's updated data.
            friend = FriendControl.GetInstance().FriendList[FriendControl.GetInstance().SelectedFriend];
            friend.nKeySpanTime = keyRemainTime;
            FriendControl.GetInstance().Mode[0].GetComponent<FriendListControl>().FriendGrid.GetComponent<FriendGridControl>().m_listFriend[FriendControl.GetInstance().SelectedFriend].GetComponent<FriendListInfo>().InitFriendList(FriendControl.GetInstance().SelectedFriend, CALRERO.FRIEND_LIST_TYPE.FRIEND, friend);
        }

        FriendControl.GetInstance().KeyIsAllSend();
    }
    /// <summary>
    /// The sent-to accounts are listed in SendAIDList, and each one found gets the same
    /// "send_remaintime" from the response.
    /// </summary>
    void ReceiveSendKeyAllFriend(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject result = data.result;

        GAME.GetInstance().accountInfo.nPvePoint += (result.GetInt("send_reward_count"));

        int keyRemainTime = result.GetInt("send_remaintime");
        if (GetInstance().FriendListType == CALRERO.FRIEND_LIST_TYPE.FRIEND)
        {
            // 성공적으로 보내졌다. 
            for (int i = 0; i < FriendControl.GetInstance().SendAIDList.Count; i++)
            {
                // The lookup is by account id, not by position. An id that is no longer in the
                // friend list returns null and is skipped.
                Friend sendfriend = FriendControl.GetInstance().GetFriendDataByAID(FriendControl.GetInstance().SendAIDList[i]);
                if (sendfriend != null)
                {
                    sendfriend.nKeySpanTime = keyRemainTime;
                }
            }

            // Switching to tab 0 redraws the list so every row shows its new key cooldown.
            FriendControl.GetInstance().ChangeTab(0);  // 다시 열수 있도록 수정 
            // The send-to-all button stays disabled after a bulk send.
            FriendControl.GetInstance().KeyAllSendBtn.isEnabled = false;
        }
    }

    // 친구 캐릭터보기 
    void ReceiveFriendCharInfoWithCID(JSONObject json)
    {
        // Receives raw JSON, not a WebRequest, so the HttpErrorManager check does not run here.
        // The code is read from the "resultcode" field.
        JSONObject result = json["resultcode"];

        HTTP.ERRORCODE resultcode = (HTTP.ERRORCODE)result.i;

        switch (resultcode)
        {
            case HTTP.ERRORCODE.NORESULT:
                {

                }
                break;
        }
    }

    // 친구 캐릭터보기 
    void ReceiveFriendCharInfo(WebRequest data)
    {
        // Builds one Friend with the viewed character's details and all of that account's
        // characters, then opens the info view that matches the list type. The list type decides
        // where the Friend comes from. For friend, wait and request lists it is an existing entry
        // found by account id. For battle and home it is a new Friend. For raid, guild, war, LOM
        // and chat it is a placeholder list. CharStatManager's Friend* stats are filled along the
        // way.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        // The indicator is closed before the empty check, so it also closes when the message below
        // is shown.
        GAME.GetInstance().CloseIndicator(true);

        JSONObject info = data.result;
        bool bGlobalRank = false;

        JSONObject character_simple_list = info["character_simple_list"];
        // An account with no characters shows a message and stops before any list or stat is
        // touched.
        if (character_simple_list.Count == 0)
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_FRIEND_015"), CALRERO.UI_ID.NONE);
            return;
        }

        JSONObject character_detail = info["character_detail"];

        string aname = character_detail.GetString("char_name");

        List<Friend> friendList = new List<Friend>();	// 이친구를 가져온다.

        Friend newFriend = new Friend();
        // A local copy is used so the global ranking case can be folded into BATTLE_1VS1. The
        // source is recorded in bGlobalRank, which only OpenFriendInfo_Direct receives.
        CALRERO.FRIEND_LIST_TYPE nFriendListType = GetInstance().FriendListType;

        if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1_GLOBAL)
        {
            bGlobalRank = true;
            nFriendListType = CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1;
        }

        // 친구 리스트 
        if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.FRIEND)
        {
            // friendList now refers to the shared FriendList itself, so the search below walks the
            // live entries.
            friendList = FriendControl.GetInstance().FriendList;
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.RECOMMEND || nFriendListType == CALRERO.FRIEND_LIST_TYPE.SERVER_RECOMMEND)
        {
            friendList = FriendControl.GetInstance().RecommendList;
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.WAIT)
        {
            friendList = FriendControl.GetInstance().WaitingList;
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.MY_RECOMMEND)
        {
            // The single recommended friend is wrapped in a new list so it can be handled like the
            // other sources.
            friendList.Add(FriendControl.GetInstance().RecommendedFriend);
        }

        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.HOME_REQUEST_LIST)
        {
            friendList = AnimateUI.GetInstance().FriendRequestList;
        }

        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1 || nFriendListType == CALRERO.FRIEND_LIST_TYPE.BATTLE_RUBY

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.HOME)
        {
            //========================== 대전에서는 마을친구에서 개인정보를 조회하게 지정할수 없다. ==================================			
            nFriendListType = CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1;        // 대전
            // Battle, ruby battle and home views have no stored list. A Friend is made from the
            // first character's account id and the name kept in strFriendName, and it is the only
            // item in the local list. The type is forced to BATTLE_1VS1, so home requests also
            // open the direct view later.
            newFriend.FriendInfoList = new FriendInfo[character_simple_list.Count];
            newFriend.SkillSoulList = new List<Soul>();

            newFriend.nAID = character_simple_list[0].GetLong("aid");
            newFriend.strName = GetInstance().strFriendName;	// 친구의 이름으로 넣는다.

            friendList.Add(newFriend);
        }

        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.RAID || nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.LOM || nFriendListType == CALRERO.FRIEND_LIST_TYPE.OTHER_GUILD

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD_WAR || nFriendListType == CALRERO.FRIEND_LIST_TYPE.CHAT)
        {
            // One placeholder per character is added, each carrying the detail's account id. The
            // search below matches the first of them. For example, 3 characters give 3
            // placeholders, and index 0 matches and ends the loop.
            for (int i = 0; i < character_simple_list.Count; i++)
            {
                Friend addFriend = new Friend();
                addFriend.nAID = character_detail.GetLong("aid");
                friendList.Add(addFriend);
            }

            // These values are set on the fresh Friend and are kept only if the search below finds
            // no match. A match replaces newFriend with the list entry.
            newFriend.FriendInfoList = new FriendInfo[character_simple_list.Count];
            newFriend.SkillSoulList = new List<Soul>();
            newFriend.strName = aname;
        }

        // CharStatManager keeps a single set of Friend* stats, so viewing another friend
        // overwrites the previous one.
        CharStatManager pcsm = GAME.GetInstance().GetComponent<CharStatManager>();

        int nCount = 0;

        // 친구 추천, 친구 요청, 길드, 레이드 친구정보 저장
        if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.FRIEND || nFriendListType == CALRERO.FRIEND_LIST_TYPE.SERVER_RECOMMEND

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.WAIT || nFriendListType == CALRERO.FRIEND_LIST_TYPE.OTHER_GUILD

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD || nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD_WAR
            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.CHAT
            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1 || nFriendListType == CALRERO.FRIEND_LIST_TYPE.RAID

            || nFriendListType == CALRERO.FRIEND_LIST_TYPE.LOM
			|| nFriendListType == CALRERO.FRIEND_LIST_TYPE.HOME_REQUEST_LIST)
        {
            nCount = friendList.Count;

            for (int i = 0; i < nCount; i++)
            {
                if (friendList[i].nAID == character_detail.GetInt("aid"))
                {
                    // From here on, newFriend is the matched entry from friendList. InitList runs
                    // on it before the item and soul lists below are filled.
                    newFriend = friendList[i];      // 친구 AID
                    newFriend.InitList();

                    // The detailed character's cid, class, level and exp go into FriendInfo. The
                    // simple list further down fills FriendInfoList.
                    newFriend.FriendInfo.SetFriendInfo(character_detail.GetLong("cid"), character_detail.GetInt("Class"), character_detail.GetInt("level"), character_detail.GetInt("exp"));

                    // Level and exp are also copied into the shared FriendStat, which the warpoint
                    // calculation and the info views work from.
                    pcsm.FriendStat.LEVEL = character_detail.GetInt("level");
                    pcsm.FriendStat.EXP = character_detail.GetInt("exp");
                    JSONObject equiplist = character_detail["equiplist"];

                    for (int j = 0; j < equiplist.Count; j++)
                        newFriend.FriendInfo.ItemList.Add(Item.FromJson(equiplist[j]));


                    APSTAT ap = pcsm.FriendApStat;
                    DPSTAT dp = pcsm.FriendDpStat;

                    // Both stat blocks are initialised before options are applied. The order is
                    // equipped items, then god weapons if present, then active souls.
                    ap.InitSomeData();
                    dp.InitSomeData();

                    GAME.GetInstance().ItemMgr.SetItemOptionStat(ap, dp, newFriend.FriendInfo.ItemList);

                    // 신주무기 관련 항목 처리
                    if (character_detail.Get("equip_ultimate") != null)
                    {
                        List<GodWeaponItem> GodWeaponItemInfo = new List<GodWeaponItem>();
                        JSONObject godWeaponItemList = character_detail.Get("equip_ultimate");
                        for (int j = 0; j < godWeaponItemList.Count; j++)
                        {
                            GodWeaponItem itm = GetGodWeaponItem(godWeaponItemList[j]);

                            GodWeaponItemInfo.Add(itm);
                        }

                        GAME.GetInstance().ItemMgr.SetGodWeaponOptionStat(ap, dp, GodWeaponItemInfo);
                    }

                    JSONObject equip_active_soul = character_detail["equip_active_soul"];

                    // Each active soul is stored in SkillSoulList and its stats are added through
                    // SoulMgr.SetAddStat.
                    for (int j = 0; j < equip_active_soul.Count; j++)
                    {
                        Soul s = new Soul();

                        s = GetJsonSkillSoulInfo(equip_active_soul[j], 0);
                        newFriend.SkillSoulList.Add(s);

                        GAME.GetInstance().SoulMgr.SetAddStat(1, 0, s, true, false, false, false);
                    }

                    JSONObject equip_passive_soul = character_detail["equip_passive_soul"];

                    // Passive souls are only stored in SubSoulList. No stat call is made for them
                    // in this loop.
                    for (int j = 0; j < equip_passive_soul.Count; j++)
                    {
                        Soul s = new Soul();

                        s = GetJsonSubSoulInfo(equip_passive_soul[j]);

                        newFriend.SubSoulList.Add(s);
                    }

                    // Stops at the first entry whose account id matches, so later duplicates are
                    // never filled.
                    break;
                }
            }
        }

        // The class is passed to CalFriendWarpoint minus one; for example, Class 3 is passed as 2.
        // This runs whether or not the search matched.
        pcsm.CalFriendWarpoint(newFriend.FriendInfo.nLevel, newFriend.FriendInfo.nClassType - 1);
        // 캐릭터 리스트 저장 

        newFriend.FriendInfoList = new FriendInfo[character_simple_list.Count];

        // FriendInfoList is rebuilt from the simple list on every path, replacing the arrays sized
        // earlier. The exp field is 0 because simple entries carry no exp.
        for (int i = 0; i < character_simple_list.Count; i++)
        {
            FriendInfo friendinfo = new FriendInfo();
            friendinfo.SetFriendInfo(character_simple_list[i].GetLong("cid"), character_simple_list[i].GetInt("Class"), character_simple_list[i].GetInt("level"), 0);

            newFriend.FriendInfoList[i] = friendinfo;
        }

        // When the request carried "friend_cid", the selection index already shown in
        // FriendInfoControl is kept. Otherwise the first character is selected.
        if (data.param.Has("friend_cid"))       // 친구 리스트에서 요청하지 않았을때
        {
            newFriend.nSelectIndex = FriendInfoControl.GetInstance().FriendData.nSelectIndex;
        }
        else
            newFriend.nSelectIndex = 0;


        // Picks the view by the folded list type. Battle, ruby battle, home and global ranking all
        // arrive here as BATTLE_1VS1. Friend, wait, request, recommend and chat types fall through
        // to the generic OpenFriendInfo.
        if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1)	//  대전
        {
            AnimateUI.GetInstance().OpenFriendInfo_Direct(newFriend, nFriendListType, bGlobalRank);
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.RAID)
        {
            AnimateUI.GetInstance().OpenFriendInfo_Raid(newFriend, nFriendListType);
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD || nFriendListType == CALRERO.FRIEND_LIST_TYPE.OTHER_GUILD)
        {
            AnimateUI.GetInstance().OpenFriendInfo_Guild(newFriend, nFriendListType);
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.GUILD_WAR)
        {
            AnimateUI.GetInstance().OpenFriendInfo_GuildWar(newFriend, nFriendListType);
        }
        else if (nFriendListType == CALRERO.FRIEND_LIST_TYPE.LOM)
        {
            AnimateUI.GetInstance().OpenFriendInfo_LOM(newFriend, nFriendListType);
        }
        else
        {
            AnimateUI.GetInstance().OpenFriendInfo(newFriend, nFriendListType);
        }
    }

    // 친구초대 결과 수신 
    void ReceiveFriendInvite(WebRequest data)
    {
        // Cleans up after an invite according to where it was sent from. From home, only the
        // FriendInfoControl popup is closed. Otherwise, when the friend panel is not open, either
        // the home addition object or the FriendInfoControl popup is destroyed. With the panel
        // open, the invited account is removed from RecommendList and the tab is redrawn, or a
        // refresh is requested if the list is now empty.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;


        if (AnimateUI.GetInstance().m_bHomeFriend == true)	//  홈
        {
            if (FriendInfoControl.GetInstance().TwoBtnPopup)
                DestroyImmediate(FriendInfoControl.GetInstance().TwoBtnPopup);

            return;
        }
        else if(AnimateUI.GetInstance().m_bHomeFriend == false)	//  친구리스트에서
        {

            // A null FriendControl means the friend panel is not open, so there is no recommend
            // list to update.
            if (FriendControl.GetInstance() == null)
            {
                // The home addition object is destroyed only when FriendInfoControl is absent or
                // has no popup. An open popup is destroyed instead, and the addition object stays.
                if ((FriendInfoControl.GetInstance() == null) || ((FriendInfoControl.GetInstance() != null) &&

                    (FriendInfoControl.GetInstance().TwoBtnPopup == null)))
                {
                    DestroyImmediate(AnimateUI.GetInstance().m_kHomeFriendAddtion);
                }
                else if ((FriendInfoControl.GetInstance() != null) && (FriendInfoControl.GetInstance().TwoBtnPopup != null))
                {
                    DestroyImmediate(FriendInfoControl.GetInstance().TwoBtnPopup);
                }
                return;
            }

            if (FriendControl.GetInstance().TwoBtnPopup)
                DestroyImmediate(FriendControl.GetInstance().TwoBtnPopup);

            Friend delfriend = new Friend();
            // SelectedFriend must still index the invited account in RecommendList. The entry is
            // removed so the same account is not offered again.
            delfriend = FriendControl.GetInstance().RecommendList[FriendControl.GetInstance().SelectedFriend];

            FriendControl.GetInstance().RecommendList.Remove(delfriend);

            if (FriendControl.GetInstance().RecommendList.Count == 0)		// 목록 새로고침
            {
                // An empty list triggers a fresh request for recommendations instead of drawing an
                // empty tab.
                GetInstance().RequestRecommandRefresh(GAME.CurrentAID);
            }
            else
            {
                FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();
                tabcontrol.SelectTab(1, false, false);	// 추천친구 출력
            }
        }

    }

    // 친구 수락(대기목록에서 수락한경우)
    void ReceiveAcceptFriend(WebRequest data)
    {
        // Handles an accepted friend request from either the home popup chain or the waiting list.
        // In the popup chain, RequestCnt counts answered requests in FriendRequestList. It is
        // advanced after each answer, and the next popup opens until the count reaches the list
        // size. For example, with 3 requests, answers move RequestCnt to 1, then 2, then 3, and at
        // 3 IsFriendRequest is cleared.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        if (GetInstance().IsFriendReqPopup)	// 팝업에서 수락
        {
            // 팝업창을 지운다.
            DestroyImmediate(AnimateUI.GetInstance().FriendRequestPopup);
            AnimateUI.GetInstance().RequestCnt++;
            if (AnimateUI.GetInstance().RequestCnt == AnimateUI.GetInstance().FriendRequestList.Count)
            {
                AnimateUI.GetInstance().IsFriendRequest = false;
            }
            else
            {
                // 다음팝업 출력
                int level = AnimateUI.GetInstance().FriendRequestList[AnimateUI.GetInstance().RequestCnt].nLevel;
                // RequestCnt was already advanced, so the level and name come from the next
                // unanswered request.
                string name = AnimateUI.GetInstance().FriendRequestList[AnimateUI.GetInstance().RequestCnt].strName;
                string msg = Data.GetString_MSG("STRING_MSG_FRIEND_HOME_CONFIRM", level, name);
				// The new popup is stored in FriendRequestPopup so the next accept or reject
				// response destroys it. Its three buttons point back to AnimateUI's handlers.
				PopupControl popup = PopupControl.ThreeButton (AnimateUI.GetInstance ().transform).SetMessage (msg);
				popup.SetConfirmBtn(AnimateUI.GetInstance().OnClickFriendRequestAccept, Data.GetString_UI("STRING_UI_FRIEND_LABEL_050"));
				popup.SetMiddleBtn(AnimateUI.GetInstance().OnClickFriendInfo, Data.GetString_UI("STRING_UI_FRIEND_LABEL_049"));
				popup.SetCancelBtn(AnimateUI.GetInstance().OnClickFriendRequestReject, Data.GetString_UI("STRING_UI_FRIEND_LABEL_051"));
				AnimateUI.GetInstance().FriendRequestPopup = popup.gameObject;
            }
        }
        else
        {
            // In the list path, the accepted entry is removed by SelectedFriend, which must still
            // index it in WaitingList. Unlike the reject path, no popup is destroyed here.
            if (!GetInstance().IsFriendReqPopup)	// 친구리스트에서 수락
            {
                // 리스트 삭제후 출력
                FriendControl.GetInstance().WaitingList.RemoveAt(FriendControl.GetInstance().SelectedFriend);

                FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();

                if (FriendControl.GetInstance().WaitingList.Count == 0)
                {
                    // The third SelectTab argument is false when the waiting list is empty and
                    // true when entries remain.
                    tabcontrol.SelectTab(1, false, false);	// 아무것도 없는경우 새로고침
                }
                else if (FriendControl.GetInstance().WaitingList.Count > 0)
                {
                    tabcontrol.SelectTab(1, false, true);		// 아래에 뭐가 있는경우(스크롤을 유지해서 새로고침)
                }
            }
        }
    }

    // 친구 거절 (대기목록에서 거절한경우)
    void ReceiveRejectFriend(WebRequest data)
    {
        // Mirrors ReceiveAcceptFriend. The popup chain advances RequestCnt the same way. In the
        // list path, the FriendControl popup is destroyed, the entry at SelectedFriend is removed
        // from WaitingList, and tab 1 is redrawn.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        if (GetInstance().IsFriendReqPopup)	// 팝업에서 거절
        {
            // 팝업창을 지운다.
            DestroyImmediate(AnimateUI.GetInstance().FriendRequestPopup);
            AnimateUI.GetInstance().RequestCnt++;
            // Reaching the list size means every queued request has been answered, so no further
            // popup is opened.
            if (AnimateUI.GetInstance().RequestCnt == AnimateUI.GetInstance().FriendRequestList.Count)
            {
                AnimateUI.GetInstance().IsFriendRequest = false;
            }
            else
            {
                // 다음팝업 출력
                int level = AnimateUI.GetInstance().FriendRequestList[AnimateUI.GetInstance().RequestCnt].nLevel;
                string name = AnimateUI.GetInstance().FriendRequestList[AnimateUI.GetInstance().RequestCnt].strName;
                string msg = Data.GetString_MSG("STRING_MSG_FRIEND_HOME_CONFIRM", level, name);
                PopupControl popup = PopupControl.ThreeButton(AnimateUI.GetInstance().transform).SetMessage(msg);
                popup.SetConfirmBtn(AnimateUI.GetInstance().OnClickFriendRequestAccept, Data.GetString_UI("STRING_UI_FRIEND_LABEL_050"));
                popup.SetMiddleBtn(AnimateUI.GetInstance().OnClickFriendInfo, Data.GetString_UI("STRING_UI_FRIEND_LABEL_049"));
                popup.SetCancelBtn(AnimateUI.GetInstance().OnClickFriendRequestReject, Data.GetString_UI("STRING_UI_FRIEND_LABEL_051"));
                // The stored reference lets the next response destroy this popup.
                AnimateUI.GetInstance().FriendRequestPopup = popup.gameObject;
            }
        }
        else
        {
            if (!GetInstance().IsFriendReqPopup)	// 친구리스트에서 거절
            {
                // Called without a null check, so this path expects the two-button popup to exist.
                DestroyImmediate(FriendControl.GetInstance().TwoBtnPopup);
                // 리스트 삭제후 출력
                FriendControl.GetInstance().WaitingList.RemoveAt(FriendControl.GetInstance().SelectedFriend);

                FriendTabControl tabcontrol = FriendControl.GetInstance().TabGrid.GetComponent<FriendTabControl>();
                tabcontrol.SelectTab(1, false, false); // 친구리스트에서 거절시 다시 출력
            }
        }
    }

    #region ----------- 친구 보스 --------------------

    // 캐릭터 부활
    void ReceiveRevivalCharacter(WebRequest data)
    {
        // Revives the player by destroying the current player, battle UI and mission root, then
        // spawning a new player at the same position and rotation. It also rewires the camera and
        // starts the resurrection routine.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject result = data.result;

        // "retruby" replaces the cash value when present, otherwise the old value is kept. The
        // revive price is then subtracted locally. For example, retruby 500 with a price of 50
        // leaves nCash at 450.
        GAME.GetInstance().accountInfo.nCash = result.OptInt("retruby", GAME.GetInstance().accountInfo.nCash);
        // Restores normal time flow.
        Time.timeScale = 1.0f;
        GAME.GetInstance().missionChecker.DieCount++;
        // 부활 가격만큼 루비 차감
        GAME.GetInstance().accountInfo.nCash -= Data.GetConstInt("DEF_PC_REVIVE_PRICE_RUBY");

        DestroyImmediate(GAME.GetInstance().Player.DiePopup);



        // Position and rotation are captured before the player object is destroyed, because they
        // cannot be read afterwards.
        Vector3 pos = GAME.GetInstance().Player.transform.localPosition;
        Quaternion rot = GAME.GetInstance().Player.transform.localRotation;

        // Buffs are reset and the player's trail is released before the objects go away. The trail
        // is released first because it is looked up by the player's CODE and TrailEffectIndex.
        GAME.GetInstance().BuffListReset();
        ObjectPoolMgr.GetInstance().TrailDestroy(GAME.GetInstance().Player.CODE, GAME.GetInstance().Player.TrailEffectIndex);
        // DestroyImmediate removes the old player, battle UI and mission root within this call, so
        // they are gone before the new player spawns.
        DestroyImmediate(GAME.GetInstance().Player.gameObject);
        DestroyImmediate(GetInstance().IngameBattle.gameObject);
        DestroyImmediate(MissionRootMgr.GetInstance().gameObject);


        // 캐릭터 재생성 
        GameObject RespawnPlayer = Pawn.Spawn(GAME.GetInstance().accountInfo.convertCharData(), false, false);

        // The new player starts at the old position and is then snapped to the ground by the line
        // cast below.
        RespawnPlayer.transform.localPosition = pos;	// 처음에 생성후 최하단 지점까지 떨궈진다.
        RespawnPlayer.transform.localRotation = rot;

        RaycastHit hit;
        // Casts from 1 unit above to 2 units below against layer mask 16. For example, at y 5 the
        // line runs from 6 to 3, and a hit at 3.2 places the player at 3.3.
        if (Physics.Linecast(RespawnPlayer.transform.position + new Vector3(0.0f, 1.0f, 0.0f),

            RespawnPlayer.transform.position - new Vector3(0.0f, 2.0f, 0.0f), out hit, 16))
        {
            RespawnPlayer.transform.position = new Vector3(hit.point.x, hit.point.y + 0.1f, hit.point.z);
        }

        // 캐릭터만 다시 만들었기 때문에 카메라는 다시 작업을 해줘야 함.
        PlayerController pCon = RespawnPlayer.GetComponentInChildren<PlayerController>();
        // The camera walker is found by the object name "CameraWalk". If no such object exists,
        // GetComponentInChildren is called on null and throws.
        CameraWalkManager camWalker = GameObject.Find("CameraWalk").GetComponentInChildren<CameraWalkManager>();

        // The new controller is linked to GAME and to the camera walker in both directions before
        // the camera is re-initialised.
        GAME.GetInstance().pcForCam = pCon;
        pCon.camWalker = camWalker;

        camWalker.camCon = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>();
        camWalker.InitCamAinForPC();
        // The resurrection coroutine runs on this manager with zero delay at the player's current
        // position.
        StartCoroutine(GAME.GetInstance().Player.CoReadyToResurrection(0.0f, GAME.GetInstance().Player.transform.position));
    }

    // 캐릭터 변경
    void ReceiveChangeCharacter(WebRequest data)
    {
        // Applies the character selection made in UICharSelector. When the lead cid differs from
        // the stored backup, the equip flag moves, the selected index changes, and the player is
        // respawned at its old position. The selected cid list is then copied into the account,
        // the selector is closed, and item info and new flags are requested for the new selection.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        UICharSelector charSel = AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>();
        if (charSel.SelectedCIDBackup != charSel.SelectedCid[0])
        {
            charSel.SelectedCIDBackup = charSel.SelectedCid[0];

            // 데이터를 리스트에서 찾는다.
            int nIndex = 0;
            // Finds the account index of the new lead cid. If no character matches, nIndex stays 0
            // and the first character is used.
            for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
            {
                if (GAME.GetInstance().accountInfo.stCharInfo[i].nCID == charSel.SelectedCid[0])
                {
                    nIndex = i;
                    break;
                }
            }

            // The old index's flag is cleared before nSelectedCharIndex is overwritten. In the
            // reverse order, the old flag could not be cleared.
            GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().accountInfo.nSelectedCharIndex].bEquipFlag = false;
            GAME.GetInstance().accountInfo.stCharInfo[nIndex].bEquipFlag = true;

            GAME.GetInstance().SelectedCharIndexBackup = GAME.GetInstance().accountInfo.nSelectedCharIndex;
            GAME.GetInstance().accountInfo.nSelectedCharIndex = nIndex;

            // Position and rotation are saved before the player is destroyed so the respawned
            // character appears in the same place.
            Vector3 backupPos = GAME.GetInstance().Player.transform.position;
            Quaternion backupRot = GAME.GetInstance().Player.transform.rotation;

            DestroyImmediate(AnimateUI.GetInstance().CharacterSpawn.transform.GetChild(0).gameObject);
            DestroyImmediate(GAME.GetInstance().Player.gameObject);

            AnimateUI.GetInstance().InitKASpawner();

            // GAME.Player is read again after InitKASpawner, so the saved transform goes to
            // whatever object Player refers to after spawning.
            GAME.GetInstance().Player.transform.position = backupPos;
            GAME.GetInstance().Player.transform.rotation = backupRot;

            //====================== 캐릭터 설정이 변경되었다면 캐릭터 정보 업데이트 ================================
            AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
            //========================================================================================================

        }

        // SelectedCharList and SelectedCid must each hold at least the DEF_LIVE_CHARACTER_NUMBER
        // entries that are copied here.
        for (int i = 0; i < Data.GetConstInt("DEF_LIVE_CHARACTER_NUMBER"); i++)
        {
            GAME.GetInstance().accountInfo.SelectedCharList[i] = charSel.SelectedCid[i];
        }

        AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().IsChanged = true;
        AnimateUI.GetInstance().m_CharSelector.GetComponent<UICharSelector>().OnClickClose();

        // getSelectedCharacterInfo reflects the index changed above, so both requests and
        // EngageCID use the new lead character.
        GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
        GetInstance().OnRequestRefreshNewFlag(GAME.CurrentAID, NetClient.GetInstance().chatChannelID, 0,
            GAME.GetInstance().GetMinTime(), true, null);
    }

    // 캐릭터 구매
    void ReceiveBuyCharacter(WebRequest data)
    {
        // No data from this response is read; the account is requested again instead.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;
        // 다시 계정 정보를 요청해야 한다.
        GetInstance().RequestRefreshAccount(GAME.CurrentAID);
    }

    void ReceiveAchivement(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject result = data.result;

        // The "achieve_list" JSON is stored on AnimateUI before OpenAchievementCompleteJson is
        // called. The achievement view is opened from that stored list.
        AnimateUI.GetInstance().AchiveList = result.Get("achieve_list");
        AnimateUI.GetInstance().OpenAchievementCompleteJson();
    }
    #endregion
}
