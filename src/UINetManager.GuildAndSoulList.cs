/*
 * Handles server replies for guild, elite dungeon, ruby battle and soul requests. Every handler
 * first passes the reply to HttpErrorManager.CheckErrorAndFinishUI and stops if it reports an
 * error. Otherwise it copies fields from data.result into the GAME singleton (guildInfo,
 * accountInfo, SoulMgr, the selected character), sends socket notices through NetClient, and
 * refreshes AnimateUI screens. Several handlers chain a further request, for example soul list,
 * then soul equip items, then equipped souls. The SoulMgr flags IsRefresh and IsBackgroundRefresh
 * decide how far that chain goes and whether the soul window opens at the end.
 */
using System.Diagnostics;
using CALRERO;
using Debug = UnityEngine.Debug;
using UnityEngine;
using System.Collections.Generic;

using System;                       //라이브러리 사용들
using System.Text;                  //라이브러리 사용들
using System.Security.Cryptography; //라이브러리 사용들
using Ionic.Zlib;
using UnityEngine.SceneManagement;

public partial class UINetManager : MonoBehaviour {

    /// <summary>
    /// Has three outcomes. If the reply has no "myguildinfo" key, the player has no guild. If the
    /// key is true, the player's own guild is loaded into game state and the guild screen. If it is
    /// false, the reply describes another guild and is only displayed.
    /// </summary>
    void ReceiveGuildInfo(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject info = data.result;

        if (info.Has("myguildinfo") == true)
        {
            if (info.GetBool("myguildinfo") == true)
            {
                // bIsMaster is only ever raised to true in this method, never lowered. A former
                // master's flag is cleared only when guildInfo is reset elsewhere, for example
                // through InitGuildInfo.
                GAME.GetInstance().guildInfo.SetGuildInfo(info.GetLong("guildid"), info.GetString("guildname"),
                    info.GetLong("masteraid"), info.GetString("mastername"), info.GetInt("guildlevel"),
                    info.GetInt("yesterdaycheck"), info.GetInt("guildstate"), info.GetString("isattend"), info.GetInt("guildmark"));


                if (GAME.GetInstance().guildInfo.nMasteraID == GAME.CurrentAID)
                    GAME.GetInstance().guildInfo.bIsMaster = true;

                GAME.GetInstance().accountInfo.nContributionPoint = info.GetInt("guilddonationpoint");

                // The same member list feeds three places: the name list on GAME, the loop for the
                // player's own points below, and the name lookup for popup type 2.
                JSONObject members = info["guildjoiner"];

                GAME.GetInstance().setGuildMembersName(members);

                // Any value other than "Y", including a missing field, counts as not donated
                // today.
                if (info.GetString("isdonate") == "Y")              // 기부 여부
                    GAME.GetInstance().guildInfo.bTodayDonate = true;
                else
                    GAME.GetInstance().guildInfo.bTodayDonate = false;

                // Matches on joineraid equal to GAME.CurrentAID and stops at the first hit. If the
                // player is not in the list, nGuildPoint and nGivePoint keep their earlier values.
                for (int i = 0; i < members.Count; ++i)             // 길드 멤버 경험 정보 저장
                {
                    if (members[i].GetInt("joineraid") == GAME.CurrentAID)
                    {
                        GAME.GetInstance().guildInfo.nGuildPoint = members[i].GetInt("joinerpoint");
                        GAME.GetInstance().guildInfo.nGivePoint = members[i].GetInt("joinerdonationexp");
                        break;
                    }
                }

                // The skill buff reads only the guild level and yesterday count that SetGuildInfo
                // stored above; the buff values stored below are not read by CharStatManager.
                GAME.GetInstance().GetComponent<CharStatManager>().SetGuildSKillBuff();

                // The same "guildskillbuff" field is passed both to SetGuildBuffInfo and through
                // UnixEpoch into GuildSKillTargetTime.
                GAME.GetInstance().accountInfo.SetGuildBuffInfo(info.GetInt("guildexpbuff"), info.GetInt("guildskillbuff"));
                GAME.GetInstance().GuildSKillTargetTime = CALRERO_Util.UnixEpoch(info.GetInt("guildskillbuff"));

                // Game state above is updated whether or not the guild window exists. Only the UI
                // refresh depends on it. Page and tab 1 are selected before UIGuildInfo is filled
                // from the same reply.
                if( AnimateUI.GetInstance() && AnimateUI.GetInstance().Guild != null )
                {
                    AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().SetHaveGuild(true);
                    AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().InitPageInfo(1);
                    AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().OnlyChangeTapInfo(1);

                    AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().InitGuildInfo(info);

                    if (AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager != null)
                    {
                        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().InitBaseData(info.GetLong("guildid"), info.GetInt("guildstate"), false);
                    }
                }

                // popuptype 0 shows nothing. Type 1 opens the entrust request popup, but only when
                // the guild window exists. Otherwise control falls to the else branch, where the
                // name lookup runs but no message is shown, because only type 2 produces the
                // rejection message.
                int nJsonParamType = info.GetInt("popuptype");

                if (nJsonParamType != 0)
                {
                    if (nJsonParamType == 1 && AnimateUI.GetInstance() != null && AnimateUI.GetInstance().Guild != null)        // 권한 양도 요청 팝업
                    {
                        AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().OpenPopupEntrust();
                    }
                    else
                    {
                        // Stays null if no member's joineraid equals resultaid. In that case the
                        // rejection message is formatted with a null name. Example: resultaid 1005
                        // matching the third member gives that member's joinername.
                        string nStr = null;

                        for (int i = 0; i < members.Count; ++i)
                        {
                            if (members[i].GetInt("joineraid") == info.GetInt("resultaid"))
                            {
                                nStr = members[i].GetString("joinername");
                                break;
                            }
                        }
                        
                        if (nJsonParamType == 2 && AnimateUI.GetInstance() != null)     // 권한 양도 요청에 대한 응답
                        {
                            string strMessage = Data.GetString_MSG("STRING_MSG_GUILD_MASTER_REJECTED", nStr);       // {0}님이 권한 위임을 거부하였습니다.
                            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, strMessage, UI_ID.NONE);
                        }
                    }
                }
            }
            else
            {
                // The other-guild view gets the whole reply. No local guild state is changed in
                // this branch.
                if (AnimateUI.GetInstance() != null)
                {
                    AnimateUI.GetInstance().OpenOtherGuildInfo(info);
                }
            }
        }
        else
        {
            // guildInfo is reset only inside this UI check. When the guild window is absent, a
            // reply without "myguildinfo" leaves the old guild state in place.
            if (AnimateUI.GetInstance() && AnimateUI.GetInstance().Guild != null)
            {
                GAME.GetInstance().guildInfo.InitGuildInfo();
                AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().SetHaveGuild(false);
                AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().SelectTap(1, false);
            }
        }
    }

    /// <summary>
    /// Dispatches on "changetype": 5 means the guild was removed, 1 means it was recovered, 6 means
    /// a donation, and any other value just re-requests guild info.
    /// </summary>
    void ReceiveGuildStateChange(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
            return;

        JSONObject info = data.result;

        // Read through the raw .i field, unlike the GetInt calls used elsewhere.
        int nCT = info["changetype"].i;
        JSONObject members = info["guildjoiner"];

        // Clears local guild data and zeroes the skill buff time before SetBuffIcon runs, so the
        // icon refresh sees no guild buff. This branch reaches the guild manager window with no
        // null checks, so that window must be open.
        if (nCT == 5)
        {
            NetClient.GetInstance().SendInActivateGuild();
            GAME.GetInstance().guildInfo.InitGuildInfo();
            GAME.GetInstance().accountInfo.nGuildSkillBuffTime = 0;     // 삭제된 길드의 버프 타임 초기화
            
            AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().OnClickClose();
            AnimateUI.GetInstance().CloseGuildMain();
            AnimateUI.GetInstance().SetBuffIcon();
        }
        else if (nCT == 1)      // recover guild
        {
            // The presence check comes before Count, so a missing "guildjoiner" list skips the
            // rejoin message but still re-requests guild info.
            if (members && members.Count != 0)
            {
                // Fixed at 29 slots. Member i fills slot i and the remaining slots stay 0.
                // Example: with 3 members, slots 0 to 2 hold their AIDs and 26 zero entries are
                // sent.
                long[] tAID = new long[29];

                for (int i = 0; i < members.Count; ++i)
                {
                    JSONObject tGuildJoiner = members[i];
                    tAID[i] = tGuildJoiner.GetLong("joineraid");
                }

                NetClient.GetInstance().SendJoinGuildByTransFree(tAID);     // 길드에 다시 가입
            }

            // Runs for every recovery, with or without members, so the guild screen reloads from
            // the server.
            GetInstance().OnReqGuildInfo(string.Empty);
        }
        else if (nCT == 6)      // 기부
        {
            // The server sends resulting totals, not deltas, so they overwrite the local values
            // directly.
            GAME.GetInstance().accountInfo.nCash = info.GetInt("resultcash");
            GAME.GetInstance().accountInfo.nGold = info.GetInt("resultgold");
            GAME.GetInstance().accountInfo.nContributionPoint = info.GetInt("contributionpoint");

            if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>())
                AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();

            // Taken from the guild window without a null check, so the donation reply assumes the
            // guild screen is showing.
            UIGuildInfo guildinfo = AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>();

            int guildexptemp = info.GetInt("guildexp");
            int guildleveltemp = info.GetInt("guildlv");

            // Level and exp are written before UpdateLevelExp, which then redraws from these
            // fields.
            guildinfo.guildexp = guildexptemp;
            guildinfo.guildLevel = guildleveltemp;
            guildinfo.UpdateLevelExp();

            guildinfo.GiveGridCtrl.UpdateMyDonationInfo(info.GetInt("donationexp"));

            // The donate button stays disabled after a successful donation. The donation list is
            // stored on UIGuildInfo and the grid is rebuilt from that stored copy.
            guildinfo.GiveBtn.isEnabled = false;
            guildinfo.GiveList = info["donationlist"];
            guildinfo.GiveSection.GetComponentInChildren<UIGuildGiveListGridCtrl>().InitGrid(guildinfo.GiveList, true);
        }
        else
        {
            GetInstance().OnReqGuildInfo(string.Empty);
        }
    }

    /// <summary>
    /// The manager tab is selected before its cells are filled from the reply. The guild manager
    /// window must already exist.
    /// </summary>
    void ReceiveGuildManage(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().SelectTap();
        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().InitCellInfo(info);
    }

    /// <summary>
    /// changetype 3 means leaving the guild, 1 approves an applicant, 2 rejects one, 4 expels a
    /// member, and anything else reloads the recommend list.
    /// </summary>
    void ReceiveGuildJoinerStateChange(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;
        int nJoinerT = info.GetInt("changetype");

        if (nJoinerT == 3)      // 길드 탈퇴
        {
            NetClient.GetInstance().SendLeaveGuild();
            GAME.GetInstance().guildInfo.InitGuildInfo();
            AnimateUI.GetInstance().CloseGuildMain();
        }
        else if (nJoinerT == 1 || nJoinerT == 2)      // 길드 승인 / 거절
        {
            if (nJoinerT == 1)
            {
                // The guild name is kept in szGuildNameTemp and then passed on. TempAID and
                // TempAIDName are read from UIGuildBridge, so they must hold the applicant chosen
                // before this request was sent.
                AnimateUI.GetInstance().szGuildNameTemp = info.GetString("guildname");
                NetClient.GetInstance().SendJoinGuildByMaster(AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempAID, AnimateUI.GetInstance().szGuildNameTemp);       // 승인된 유저 그 길드에 Join
                NetClient.GetInstance().SendChat(CHAT_TYPE.GUILD_JOIN, AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempAIDName, GAME.CurrentAID, 0, null);
            }

            // Approval and rejection both end by confirming the manager dialog. Only approval
            // sends the join and chat notices.
            AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().OnClickConfirm();
        }
        else if (nJoinerT == 4)     // 추방
        {
            // The member list is refreshed before the socket notice goes out for the expelled
            // TempAID.
            AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponent<UIGuildManager>().OnClickManage();       // update 리스트
            NetClient.GetInstance().SendLeaveGuildByMaster(AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempAID);
        }
        else
        {
            GetInstance().OnReqGuildRecommendList(GAME.CurrentAID, string.Empty);              // reload guild recommend list
        }
    }

    /// <summary>
    /// Hands the whole reply to the search screen, which must be present under the guild window.
    /// </summary>
    void ReceiveGuildRecommendList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) 
            return;

        JSONObject info = data.result;

        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildSearch>().InitGuildInfo(info);
    }

    void ReceiveGuildJoinRequest(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;
        int nType = info.GetInt("guildstate");

        // guildstate 0 means the player joined at once (an open guild). Any other value means the
        // request was filed and waits for the master.
        if( nType == 0 )
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_GUILD_REQUEST_SUCCESS"), UI_ID.NONE);
            GetInstance().OnReqGuildInfo( string.Empty );
            // The guild ID and name come from TempGuildID and szGuildNameTemp, which the UI must
            // set before sending the join request. OnReqGuildInfo is only a request, so setting
            // nGuildID after it still happens before its reply is handled.
            GAME.GetInstance().guildInfo.nGuildID = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempGuildID;
            NetClient.GetInstance().SendJoinGuild(AnimateUI.GetInstance().szGuildNameTemp);
            // The chat notice announces the player's own account name as the new joiner.
            NetClient.GetInstance().SendChat(CHAT_TYPE.GUILD_JOIN, GAME.GetInstance().accountInfo.strAccountName, GAME.CurrentAID, 0, null);
        }
        else
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_GUILD_JOIN_SUCCESS"), UI_ID.NONE);
            GetInstance().OnReqGuildRecommendList(GAME.CurrentAID, string.Empty);
        }
    }

    /// <summary>
    /// Resets m_ePvpType to MATCH_NONE, then builds GuildRankInfo entries in the order the server
    /// listed them. Init returns the object that is added.
    /// </summary>
    void ReceiveGuildRanking(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;
        JSONObject jlist;

        m_ePvpType = PVP_TYPE.MATCH_NONE;

        jlist = info["top_pvp_rank_list"];

        List<GuildRankInfo> tRankList = new List<GuildRankInfo>();

        for (int i = 0; i < jlist.Count; i++)
        {
            GuildRankInfo tInfo;
            tInfo = new GuildRankInfo();
            tRankList.Add(tInfo.Init(jlist[i]));
        }

        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildRanking>().InitGuildRank(tRankList);
    }

    void ReceiveRubyBattleOpenCheck(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;

        // Only an "isopen" value of 1 opens the battle. Any other value, including a missing
        // field, shows the no-play-time popup.
        if (info.GetInt("isopen") == 1)
        {
            AnimateUI.GetInstance().OpenRubyBattle();
        }
        else
        {
            PopupControl popup = PopupControl.OneButton(AnimateUI.GetInstance().transform);
            popup.Message = Data.GetString_MSG("STRING_MSG_PVP_GLADIATOR_NOPLAYTIME");
        }
    }

    void ReceiveGuildEntrustCheck(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject info = data.result;
        // Found by searching children of the guild manager, so the manage-member view must be
        // open. The "ynbutton" and "prevaid" values are passed through unchanged.
        UIGuildManageMember guildinfo = AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponentInChildren<UIGuildManageMember>();
        guildinfo.OpenPopupGuildEntrustCheck(info.GetInt("ynbutton"), info.GetInt("prevaid"));
    }

    void ReceiveGuildEntrustAsk(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        string strMessage = Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_ASK_SUCCESS"); // "마스터 권한 양도 요청이 완료 되었습니다. 대상자의 응답을 기다려주세요."
        HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, strMessage, UI_ID.NONE);
    }

    /// <summary>
    /// Does nothing unless bEntrust is set on the bridge. When it is set, the guild main screen
    /// closes before the result message opens, using the stored guild name.
    /// </summary>
    void ReceiveGuildEntrustReply(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        if (AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildBridge>().bEntrust)
        {
            AnimateUI.GetInstance().CloseGuildMain();
            string strMessage = Data.GetString_MSG("STRING_MSG_GUILD_BE_MASTER", GAME.GetInstance().guildInfo.strGuildName);    // {0}에 대한 마스터 권한 양도 결과입니다.
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, strMessage, UI_ID.NONE);
        }
    }

    void ReceiveEliteDungeonOpen(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;
        JSONObject dData = data.result;

        // playMode is checked before it is overwritten below. Example: returning from an elite run
        // with playMode ELITE takes the direct path. A later call, now seeing HOME, takes the
        // normal open.
        if (GAME.GetInstance().playMode != PLAY_MODE.ELITE)
            AnimateUI.GetInstance().OpenEliteDungeon(dData);
        else
            AnimateUI.GetInstance().OpenEliteDungeon_Direct(dData);

        GAME.GetInstance().playMode = PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = PLAY_SUB_MODE.ELITE;
        // Chat panel depths are set to 4 after the dungeon UI opens.
        AnimateUI.GetInstance().SideFuncBtn.ChatBtnPanel.depth = 4;
        AnimateUI.GetInstance().SideFuncBtn.ChatPanel.depth = 4;
        AnimateUI.GetInstance().IsUIIDMove = false;

        GAME.GetInstance().CloseIndicator();
    }

    /// <summary>
    /// On error, the button disabled for this request is re-enabled so the player can retry. On
    /// success, loading starts and the character's level and exp are recorded in MissionChecker
    /// before the run.
    /// </summary>
    void ReceiveEliteDungeonStart(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
        {
            if (data.disabledButton != null)
                data.disabledButton.SetDisable(false);
            return;
        }
        JSONObject jdata = data.result;

        GAME.GetInstance().StartLoadLevel();

        MissionChecker mc = GAME.GetInstance().missionChecker;

        mc.InitLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
        mc.InitExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;
        // Gold, key count and key recharge time are server totals that replace local values.
        GAME.GetInstance().accountInfo.nGold = jdata.GetInt("gold");
        GAME.GetInstance().accountInfo.nPvePoint = jdata.GetInt("key");
        GAME.GetInstance().accountInfo.InitPveTime(jdata.GetInt("keyremainchargesec"));

        mc.bMissionEnd = false;
        mc.bCharDie = false;

        // Items the server reports as consumed by the entry are removed from local inventory.
        JSONObject jdeletectemlist = jdata["deletedlist"];
        JsonDeleteItem(jdeletectemlist);
    }

    /// <summary>
    /// Builds the result screen under MissionRootMgr, which is activated here. Account and
    /// character data are applied before the result UI reads the reply.
    /// </summary>
    void ReceiveEliteDungeonEnd(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;

        MissionChecker mc = GAME.GetInstance().missionChecker;

        mc.FunctionBtnClear();

        GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_CommonResult");
        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        obj.transform.parent = MissionRootMgr.GetInstance().transform;
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;

        JsonSetAccountInfo(jdata["account"], false);
        JsonSetCharacterInfo(jdata["character"]);

        JSONObject beforeInfo = jdata["beforeinfo"];

        // Stores key and ticket values from before the run, so the result screen can show the
        // change against the updated account.
        mc.BeforeKey = beforeInfo.GetInt("beforekey");
        mc.BeforeMaxKey = beforeInfo.GetInt("beforekeymax");
        mc.BeforeTicket = beforeInfo.GetInt("beforeticket");
        mc.BeforeMaxTicket = beforeInfo.GetInt("beforeticketmax");

        // EliteClear decides the result. A clear adds reward items, checks soul refresh and passes
        // false to InitResultInfo. A failure skips rewards and passes true.
        if (mc.EliteClear)
        {
            SetJsonAddItem(jdata["getitem"], "ReceiveEliteDungeonEnd", true, true);
            GAME.GetInstance().SoulMgr.CheckSoulRefresh();
            obj.GetComponent<CommonResult>().InitResultInfo(jdata, false);
        }
        else
        {
            obj.GetComponent<CommonResult>().InitResultInfo(jdata, true);
        }
    }

    /// <summary>
    /// Rebuilds skill and sub soul lists for every character. Entry i of "soul_list" belongs to
    /// character index i of stCharInfo, so both lists must be in the same order and soul_list must
    /// have at least CharInfo.Count entries.
    /// </summary>
    void ReceiveSoulListAll(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        JSONObject jSkillSoulList = jdata.Get("soul_list");

        // Cleared first because the Add calls below throw on a key that already exists.
        GAME.GetInstance().SoulMgr.SkillSoulDic.Clear();
        Dictionary<int, JSONObject> dicActiveSoulList = new Dictionary<int, JSONObject>();
        for (int i = 0; i < jSkillSoulList.Count; i++)
        {
            dicActiveSoulList.Add(i, jSkillSoulList[i].Get("active_soul_list"));
        }

        GAME.GetInstance().SoulMgr.SubSoulDic.Clear();
        Dictionary<int, JSONObject> dicPassiveSoulList = new Dictionary<int, JSONObject>();
        for (int i = 0; i < jSkillSoulList.Count; i++)
        {
            dicPassiveSoulList.Add(i, jSkillSoulList[i].Get("passive_soul_list"));
        }

        var CharInfo = GAME.GetInstance().accountInfo.stCharInfo;

        for (int i = 0; i < CharInfo.Count; i++)
        {
            JSONObject jActiveSoulList = dicActiveSoulList[i];
            JSONObject jPassiveSoulList = dicPassiveSoulList[i];

            List<Soul> soulList = new List<Soul>();

            for (int j = 0; j < jActiveSoulList.Count; j++)
            {
                var Activesoul = new Soul();
                Activesoul = GetJsonSkillSoulInfo(jActiveSoulList[j]);
                soulList.Add(Activesoul);
            }

            GAME.GetInstance().SoulMgr.SkillSoulDic.Add(i, soulList);
            // Activation is checked right after a character's skill list is stored, before its sub
            // soul list is built.
            GAME.GetInstance().SoulMgr.CheckActivateSkillSoul(i);

            List<Soul> subSoulList = new List<Soul>();

            for (int j = 0; j < jPassiveSoulList.Count; j++)
            {
                var Passivesoul = new Soul();
                Passivesoul = GetJsonSubSoulInfo(jPassiveSoulList[j]);
                subSoulList.Add(Passivesoul);
            }

            GAME.GetInstance().SoulMgr.SubSoulDic.Add(i, subSoulList);
        }

        // The next step of the chain is the soul equip item request. The soul window is
        // initialised on character 0 only when it is open.
        GetInstance().RequestSoulEquipItemList(GAME.CurrentAID);

        if (AnimateUI.GetInstance().SoulWindow != null)
            SoulControl.GetInstance().InitSoul(0);
    }

    /// <summary>
    /// Refreshes souls for the selected character only. The indexer reads require
    /// ReceiveSoulListAll to have created that character's entries first.
    /// </summary>
    void ReceiveSoulList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;

        JSONObject jActiveSoulList = jdata.Get("active_soullist");
        JSONObject jPassiveSoulList = jdata.Get("passive_soullist");

        GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex].Clear();
        GAME.GetInstance().SoulMgr.SubSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex].Clear();

        List<Soul> soulList = new List<Soul>();

        for (int i = 0; i < jActiveSoulList.Count; i++)
        {
            var soul = new Soul();
            soul = GetJsonSkillSoulInfo(jActiveSoulList[i]);
            soulList.Add(soul);
        }

        // The skill list is replaced with a new list object. The sub list, which was cleared
        // above, is refilled in place.
        GAME.GetInstance().SoulMgr.SkillSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex] = soulList;
        GAME.GetInstance().SoulMgr.CheckActivateSkillSoul(GAME.GetInstance().accountInfo.nSelectedCharIndex);

        for (int i = 0; i < jPassiveSoulList.Count; i++)
        {
            var soul = new Soul();
            soul = GetJsonSubSoulInfo(jPassiveSoulList[i]);
            GAME.GetInstance().SoulMgr.SubSoulDic[GAME.GetInstance().accountInfo.nSelectedCharIndex].Add(soul);
        }

        // "ruby_make_count" is stored as SoulMgr.CreateCount.
        GAME.GetInstance().SoulMgr.CreateCount = jdata.GetInt("ruby_make_count");

        // When the REFRESH_SOULSEQ delay is pending, the grind popup opens in the common shop
        // instead of the usual chain. DelayType then moves to SOUL_LEVELUP, and no equip item
        // request is sent.
        if (GAME.GetInstance().SoulMgr.DelayType == SOUL_DELAY_TYPE.REFRESH_SOULSEQ)
        {
            GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_SoulGrind");
            obj.transform.parent = AnimateUI.GetInstance().CommonShop.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<SoulGrindControl>().InitSoulGrind();
            AnimateUI.GetInstance().CommonShop.GetComponent<CommonShopMain>().SoulGrindPopup = obj;

            GAME.GetInstance().SoulMgr.DelayType = SOUL_DELAY_TYPE.SOUL_LEVELUP;
        }
        else
        {
            GetInstance().RequestSoulEquipItemList(GAME.CurrentAID);

            if (AnimateUI.GetInstance().SoulWindow != null)
                SoulControl.GetInstance().InitSoul(0);
        }
    }

    /// <summary>
    /// Appends each "soulgroup" from the reply to HideSkillSoulList. The list is not cleared here,
    /// so values add up across replies. HideSkillSoul runs on the combined list.
    /// </summary>
    void ReceiveHideSkillSoulList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        JSONObject jlist = jdata.Get("hide_soullist");
        for (int i = 0; i < jlist.Count; i++)
        {
            GAME.GetInstance().SoulMgr.HideSkillSoulList.Add(jlist[i].GetInt("soulgroup"));
        }
        GAME.GetInstance().SoulMgr.HideSkillSoul();

        // During a background refresh, this step continues the chain with a soul list request for
        // the selected character.
        if (GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
        {
            GetInstance().RequestSoulList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
    }

    /// <summary>
    /// Rebuilds the selected character's equipped soul dictionaries keyed by nSoulSeq.
    /// Dictionary.Add throws if a reply repeats a sequence number.
    /// </summary>
    void ReceiveEquipSoulList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;

        JSONObject jActiveSoulList = jdata["equip_active_soul"];
        JSONObject jPassiveSoulList = jdata["equip_passive_soul"];

        GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.Clear();
        GAME.GetInstance().getSelectedCharacterInfo().EquipSubSoulDic.Clear();

        for (int i = 0; i < jActiveSoulList.Count; i++)
        {
            var soul = new Soul();
            soul = GetJsonSkillSoulInfo(jActiveSoulList[i]);

            GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.Add(soul.nSoulSeq, soul);
        }

        for (int i = 0; i < jPassiveSoulList.Count; i++)
        {
            var soul = new Soul();
            soul = GetJsonSubSoulInfo(jPassiveSoulList[i]);

            GAME.GetInstance().getSelectedCharacterInfo().EquipSubSoulDic.Add(soul.nSoulSeq, soul);
        }

        // The soul window opens only for a foreground refresh and only in the listed sub modes. A
        // background refresh ends here by clearing its flag, and IsRefresh is cleared in every
        // case.
        if (!GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
        {
            if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.NONE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON)
            {
                // 소울 스킬 자동 이펙트 시 창 사라지는 현상 처리  
                AnimateUI.GetInstance().OpenSoulWindow();
            }
        }
        else if (GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
        {
            GAME.GetInstance().SoulMgr.IsBackgroundRefresh = false;
        }

        GAME.GetInstance().SoulMgr.IsRefresh = false;
    }
    /// <summary>
    /// Rebuilds SoulEquipItemDic keyed by nItemID. Then it either continues to the equipped soul
    /// request when IsRefresh is set, or opens the soul window directly.
    /// </summary>
    void ReceiveSoulEquipItemList(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        JSONObject jItemList = jdata["soul_equip_item_list"];

        GAME.GetInstance().SoulMgr.SoulEquipItemDic.Clear();
        for (int i = 0; i < jItemList.Count; i++)
        {
            Item item = Item.FromJsonSoulEquip(jItemList[i]);
            GAME.GetInstance().SoulMgr.SoulEquipItemDic.Add(item.nItemID, item);
        }

        if (GAME.GetInstance().SoulMgr.IsRefresh)
        {
            // The flag is cleared before requesting the equipped souls, so this item list reply
            // will not request them a second time.
            GAME.GetInstance().SoulMgr.IsRefresh = false;
            GetInstance().RequestEquipSoulList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
        else
        {
            if (!GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
            {
                // This list includes RAID but not EXPEDITION_DUNGEON, unlike the list in
                // ReceiveEquipSoulList.
                if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.NONE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM
                || GAME.GetInstance().playSubMode == PLAY_SUB_MODE.RAID
                )
                {
                    // 소울 스킬 자동 이펙트 시 창 사라지는 현상 처리        
                    AnimateUI.GetInstance().OpenSoulWindow();
                }
            }
        }
    }

    /// <summary>
    /// "retruby" is the resulting cash total. The new slot count goes to the character at
    /// SoulMgr.SelectedCharIndex, and the effect plays on SelectedBuySlotIndex, both set before the
    /// purchase.
    /// </summary>
    void ReceiveSkillSoulSlotBuy(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        GAME.GetInstance().accountInfo.nCash = jdata.GetInt("retruby");
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);

        GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nActiveSlotCount = jdata.GetInt("ret_active_soul_slot");

        SoulControl.GetInstance().SkillSlots.StartEffect(GAME.GetInstance().SoulMgr.SelectedBuySlotIndex);
    }

    /// <summary>
    /// Same flow as the skill slot purchase, but it updates nPassiveSlotCount and plays the effect
    /// on the sub skill slots.
    /// </summary>
    void ReceiveSubSoulSlotBuy(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        GAME.GetInstance().accountInfo.nCash = jdata.GetInt("retruby");
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);

        GAME.GetInstance().accountInfo.stCharInfo[GAME.GetInstance().SoulMgr.SelectedCharIndex].nPassiveSlotCount = jdata.GetInt("ret_passive_soul_slot");

        SoulControl.GetInstance().SubSkillSlots.StartEffect(GAME.GetInstance().SoulMgr.SelectedBuySlotIndex);
    }

    /// <summary>
    /// The first "getitem" entry becomes the crafted item, with its inventory slot taken from
    /// "soul_equip_info". It is handed to SoulMgr together with the consumed items.
    /// </summary>
    void ReceiveSoulEquipCraft(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;
        GAME.GetInstance().accountInfo.nGold = jdata.GetInt("retgold");
        AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);

        JSONObject jGetItem = jdata["getitem"][0];
        var getItem = Item.FromJson(jGetItem);
        getItem.nInvenSeq = jdata["soul_equip_info"]["equipinvenseq"].i;

        JSONObject jDeleteList = jdata["deleted_soul_equip_list"];
        List<Item> deleteItemList = new List<Item>(jDeleteList.Count);
        for (int i = 0; i < jDeleteList.Count; i++)
        {
            Item item = Item.FromJsonSoulEquip(jDeleteList[i]);
            deleteItemList.Add(item);
        }

        GAME.GetInstance().SoulMgr.SetSoulEquipCraft(getItem, deleteItemList);
    }

    /// <summary>
    /// The reply's active soul is the updated skill soul. It and the consumed items go to SoulMgr,
    /// and the selected equip item ID is reset to 0.
    /// </summary>
    void ReceiveSoulEquipItem(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

        JSONObject jdata = data.result;

        Soul soul = GetJsonSkillSoulInfo(jdata["active_soul_info"]);

        JSONObject jDeleteList = jdata["deleted_soul_equip_list"];
        List<Item> deleteItemList = new List<Item>();
        for (int i = 0; i < jDeleteList.Count; i++)
        {
            Item item = Item.FromJsonSoulEquip(jDeleteList[i]);
            deleteItemList.Add(item);
        }

        GAME.GetInstance().SoulMgr.SetSoulEquipItem(soul, deleteItemList);
        GAME.GetInstance().SoulMgr.SelectEquipItemID = 0;

        // During the tutorial, m_bIsWebReceive is set to false once this reply has been processed.
        if (TutorialManager.GetInstance().m_bIsTutorial)
        {
            TutorialManager.GetInstance().m_bIsWebReceive = false;
        }
    }
}
