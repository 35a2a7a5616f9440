/*
 * Sends the lobby's server requests for friends, character revival and purchase, achievements and
 * events, boss raids, guilds, friend ranking, elite dungeons and souls. Each public method builds
 * a JSONObject of parameters whose "op" string names the server operation, pairs it with an
 * HTTP.URL constant and a response handler in a WebRequest, and hands it to HttpManager's send2.
 * Results go to the named handler and are never returned to the caller. Most methods call GAME's
 * OpenIndicator first, a few skip it, and some soul requests open it only when SoulMgr state
 * allows. Several methods write values into class fields or UI components before sending, so those
 * values outlive the call while the response is pending.
 */
using UnityEngine;
using CALRERO;

/// <summary>
/// 네트워크 요청을 분리한 곳
/// 오직 네트워크에서 받아온것만 처리함, 리소스 로딩은 SceneLobby.cs
/// </summary>
public partial class UINetManager : MonoBehaviour
{
    //추천 목록 갱신
	public void RequestRecommandRefresh( long aID )
	{
		// Nothing in this method closes the indicator. The method only opens it and leaves the
		// rest to the request's handler path.
		GAME.GetInstance().OpenIndicator();
		// Only the account id is sent, with no character id, and the response goes to
		// ReceiveRecommandList.
		HttpManager.GetInstance().send2( new WebRequest()
		{
			url = HTTP.URL.REQUEST_FRIEND,
			handler = ReceiveRecommandList,
			param = JSONObject.CreateObject()
			.Put("aid", aID)
			.Put("op", "friend_recommand_list_refresh")
		});
	}

    //부활 요청
    public void RequestRevivalCharacter(long aID, long cID, int mode)
    {
        // The indicator opens before the revival request is built.
        GAME.GetInstance().OpenIndicator();
        // The mode argument is sent unchanged as pve_type, so the caller's value alone tells the
        // server which content the revival belongs to.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveRevivalCharacter,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("pve_type", mode)
            .Put("op", "pve_revival")
        });
    }

    /// <summary>
    /// 계정 정보 요청 
    /// </summary>
    /// <param name="aID">계정 ID</param>
    public void RequestRefreshAccount(long aID)
    {
        // The indicator opens before the account refresh is sent.
        GAME.GetInstance().OpenIndicator();
        // The handler is SetCharacterBaseInfo rather than a Receive method, so refreshed account
        // data goes through the same handler name as base character info.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_ACCOUNT,
            handler = SetCharacterBaseInfo,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("op", "refresh_account")
        });
    }

    /// <summary>
    /// 캐릭터 구입 요청
    /// </summary>
    /// <param name="aID"></param>
    public void RequestBuyCharacter( long aID, int nClassType)
    {
        // The indicator opens before the purchase request.
        GAME.GetInstance().OpenIndicator();
        // This uses the same REQUEST_ACCOUNT URL as RequestRefreshAccount. The two differ only by
        // op, and this one also sends nClassType under the key "class".
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_ACCOUNT,
            handler = ReceiveBuyCharacter,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("class", nClassType)
            .Put("op", "create_new_character")
        });
    }

    //업적 리스트 요청
    public void OnReqAchivement( long aID, long cID)
    {
        // The indicator opens before the achievement list is requested.
        GAME.GetInstance().OpenIndicator();
        // The list is requested for the given account and character pair, and the response is
        // handled by ReceiveAchivement.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveAchivement,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("op", "achieve_list")
        });
    }

    //업적 보상 요청
    //UseTable id 아님, 유저 에이블 테이블 아이디 
    public void OnReqAchivementReceive( long aID, long cID, int eventID, int maxvalue, int achiveid, int exp)
    {
        // While bInAchiveProcess is raised, the method returns before touching the UI, EngageCID
        // or the indicator. Repeated reward requests are dropped with no feedback, and this method
        // never sets the flag itself.
        if (bInAchiveProcess)
            return;
        // The max value, achievement id and exp are stored on AchievementControl and never enter
        // the request. Only eventID is sent, as user_event_idx.
        AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl> ().ReceiveAchiveMaxValue = maxvalue;
        AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl> ().RewardAchiveID = achiveid;
        AnimateUI.GetInstance().Achievement.GetComponent<AchievementControl> ().RewardExp = exp;
        // EngageCID comes from the selected character, not from the cID argument. If a caller
        // passes a different cid, the request and missionChecker refer to different characters.
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
        // The indicator opens only after the guard passes and the UI values are stored.
        GAME.GetInstance().OpenIndicator();
        // ReceiveAchivementReceive also handles OnRequestEventResult and OnRequestEventGetAll, so
        // one handler receives the get_achive_reward, get_event_reward and get_achive_reward_all
        // responses.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveAchivementReceive,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("user_event_idx", eventID)
            .Put("op", "get_achive_reward")
        });
    }

    //이벤트 타입별 리스트(단일 이벤트)
    public void OnRequestEvenTypedtList( long aID)
    {
        // The indicator opens before the event type list request.
        GAME.GetInstance().OpenIndicator();
        // Only the account id is sent, so the list is not tied to a character.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveEventTypeList,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("op", "event_type_list")
        });
    }

    //미션 획듣
    public void OnRequestEventResult( long aID, long cID, int eventID)
    {
        // No bInAchiveProcess check, no AchievementControl values and no EngageCID update happen
        // before this request, although its response goes to the same handler as the achievement
        // reward.
        GAME.GetInstance().OpenIndicator();
        // eventID is sent under the same user_event_idx key as the single achievement reward, with
        // op get_event_reward.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveAchivementReceive,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("user_event_idx", eventID)
            .Put("op", "get_event_reward")
        });
    }

    //미션 일괄 획듣
    public void OnRequestEventGetAll( long aID, long cID , JSONObject eventIDs)
    {
        // When element 0 of eventIDs is null, the call returns before the indicator opens, so no
        // bulk request goes out.
        if (eventIDs[0] == null)
            return;
        // As in the single reward request, EngageCID follows the selected character rather than
        // the cID argument.
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
        // The indicator opens only after the list check passes.
        GAME.GetInstance().OpenIndicator();
        // The whole eventIDs object is sent under user_event_seq, a different key from the
        // user_event_idx used by the single reward requests.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveAchivementReceive,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("user_event_seq", eventIDs)
            .Put("op", "get_achive_reward_all")
        });
    }

    //이벤트 리스트 요청
    public void OnRequestEventList( long aID, long cID, int groupType)
    {
        // The indicator opens before the event list request.
        GAME.GetInstance().OpenIndicator();
        // groupType is sent unchanged as group_type, so one op serves every group and the caller's
        // value selects which one.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveEventList,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("group_type", groupType)
            .Put("op", "event_list")
        });
    }

    //일일 이벤트 카운트 요청
    public void OnRequestEventDailyCnt(long aID, long cID)
    {
        // The indicator opens before the daily count request.
        GAME.GetInstance().OpenIndicator();
        // The daily count query and the count purchase below both use ReceiveEventDailyCnt, so the
        // same handler parses both responses.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveEventDailyCnt,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("op", "event_daily_count")
        });
    }

    //일일 이벤트 카운트 구매 요청
    public void OnRequestEventDailyCntBuy(long aID, long cID, int BuyCnt)
    {
        // The indicator opens before the purchase request.
        GAME.GetInstance().OpenIndicator();
        // BuyCnt is sent unchanged as buy_count under op event_daily_count_buy, with the same URL
        // and handler as the count query.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = ReceiveEventDailyCnt,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("buy_count", BuyCnt)
            .Put("op", "event_daily_count_buy")
        });
    }

    /// <summary>
    /// 유저 업적 갯수
    /// </summary>
    /// <param name="aid"></param>
    public void RequestUserEventInfo(long aid)
    {
        // When GAME's bFirstBuy is true, the method returns before opening the indicator, so no
        // event info request is sent.
        if (GAME.GetInstance().bFirstBuy)
            return;

        // The indicator opens only when the bFirstBuy check lets the request through.
        GAME.GetInstance().OpenIndicator();
        // The key order in the JSON differs from the other requests, with op placed first. Only
        // the account id accompanies it.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_EVENT,
            handler = RespondUserEventInfo,
            param = JSONObject.CreateObject()
            .Put("op", "get_user_event_info")
            .Put("aid", aid)
        });
    }

    /// <summary>
    /// 보스몹 등장유무 체크 요청
    /// </summary>
    /// <param name="aID"></param>
    public void OnReqRaidCheck(long aID, int stageID)
    {
        // No indicator is opened for the raid check, unlike most requests in this file. The stage
        // id goes out as stageid with op "check".
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.CHECK_RAID,
            handler = ReceiveRaidCheck,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("stageid", stageID)
            .Put("op", "check")
        });
    }

    /// <summary>
    /// 보스레이드 목록 요청
    /// </summary>
    /// <param name="aID"></param>
    public void OnReqRaidList( long aID,int tabindex, int chatchannel)
    {
        // The indicator opens before the raid list request.
        GAME.GetInstance().OpenIndicator();
        // tabindex is sent as tabidx, and the request body carries only the account id and tab.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_LIST,
            handler = ReceiveRaidList,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("tabidx", tabindex)
            .Put("op", "list")
        });
    }

    /// <summary>
    /// 보스레이드 히스토리 상세보기
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="raidID"></param>
    public void OnReqRaidHistor(long aID, int raidID)
    {
        // The indicator opens before the history detail request.
        GAME.GetInstance().OpenIndicator();
        // The raid id is sent as raidid with op "detail" to the RAID_HISTORY URL.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_HISTORY,
            handler = ReceiveRaidHistory,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("raidid", raidID)
            .Put("op", "detail")
        });
    }

    /// <summary>
    /// 보스레이드 참여
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="raidID"></param>
    public void OnReqRaidJoin(long aID, int raidID)
    {
        // The indicator opens before the join request.
        GAME.GetInstance().OpenIndicator();
        // The op string "detail" is the same one the history request uses. The two requests are
        // told apart only by the RAID_JOIN versus RAID_HISTORY URL.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_JOIN,
            handler = ReceiveRaidJoin,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("raidid", raidID)
            .Put("op", "detail")
        });
    }

    /// <summary>
    /// 보스 레이드 입장
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="raidID"></param>
    public void OnReqRaidEnter(long aID, int raidID, int money,int boost1, int boost2, int boost3)
    {
        // EngageCID is set from the selected character before entry, the same way as in the elite
        // dungeon start request.
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
        // The indicator opens after EngageCID is set.
        GAME.GetInstance().OpenIndicator();
        // money is sent as gamemoney, and the three booster values go out unchanged as booster1 to
        // booster3.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_ENTER,
            handler = ReceiveRaidEnter,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("raidid", raidID)
            .Put("gamemoney", money)
            .Put("booster1",boost1)
            .Put("booster2",boost2)
            .Put("booster3",boost3)
            .Put("op", "enter")
        });
    }

    /// <summary>
    /// 보스 레이드 결과
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="raidID"></param>
    public void OnReqRaidResult(long aID, int raidID, int damage, int playtime, JSONObject killCount, JSONObject Dmg)
    {
        // A raidID of 0 returns before any state changes, so bMissionEnd, the auto setting and
        // PlayerPrefs stay untouched and no result is reported.
        if (raidID == 0)
            return;
        // bMissionEnd is set before sending, so it is already true whatever the response turns out
        // to be.
        GAME.GetInstance().missionChecker.bMissionEnd = true;
        // The player's auto toggle is copied into missionChecker.BossRaidAuto and persisted under
        // the BRAuto key as 1 or 0.
        if (GAME.GetInstance().Player.PlayerUi.AutoOn.enabled)
        {
            // With auto enabled, BossRaidAuto becomes true and BRAuto is stored as 1.
            GAME.GetInstance().missionChecker.BossRaidAuto = true;
            PlayerPrefs.SetInt("BRAuto", 1);
        }
        else
        {
            // With auto disabled, both are cleared, so a previous 1 is overwritten by 0.
            GAME.GetInstance().missionChecker.BossRaidAuto = false;
            PlayerPrefs.SetInt("BRAuto", 0);
        }
        // PlayerPrefs.Save writes the BRAuto value to storage right away instead of waiting for
        // application exit.
        PlayerPrefs.Save();
        // No indicator is opened here. Dmg is sent as maxdmg alongside the total damage and play
        // time.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_RESULT,
            handler = ReceiveRaidResult,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("raidid", raidID)
            .Put("damage", damage)
            .Put("playtime", playtime)
            .Put("maxdmg", Dmg)
            .Put("op", "result")
        });
    }

    /// <summary>
    /// 보스 레이드 보상 받기
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="raidID"></param>
    public void OnReqRaidReward(long aID,long cid,int raidID)
    {
        // The indicator opens before the reward request.
        GAME.GetInstance().OpenIndicator();
        // This is the only raid request in the file that also sends a character id.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.RAID_REWARD,
            handler = ReceiveRaidReward,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("cid", cid)
            .Put("raidid", raidID)
            .Put("op", "reward")
        });
    }

    /// <summary>
    /// The handler is a lambda that first calls HttpErrorManager.CheckErrorAndFinishUI and passes
    /// data.result to ReceiveGuildNameCheck only when that call returns false. This is the only
    /// request here that wraps its handler this way.
    /// </summary>
    public void OnRequGuildNameCheck(long aID, string guildname)
    {
        // The indicator opens before the name check.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = (WebRequest data) => { if (!HttpErrorManager.CheckErrorAndFinishUI(data)) ReceiveGuildNameCheck(data.result); },
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("guildname", guildname)
            .Put("op", "guild_name_check")
        });
    }

    /// <summary>
    /// The name, mark index and guild type are sent together under op guild_create, and the
    /// response goes to ReceiveGuildCreate.
    /// </summary>
    public void OnReqGuildCreate(long aID,string guildname,int GuildMarkId, int GuildType)
    {
        // The indicator opens before the create request.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildCreate,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("guildname", guildname)
            .Put("markindex", GuildMarkId)
            .Put("guildtype", GuildType)
            .Put("op", "guild_create")
        });
    }

    /// <summary>
    /// The aid comes from GAME.CurrentAID rather than a parameter, and the guild id is passed and
    /// sent as a string.
    /// </summary>
    public void OnReqGuildInfo(string GuildID)
    {
        // The indicator opens before the guild info request.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildInfo,
            param = JSONObject.CreateObject()
            .Put("aid", GAME.CurrentAID)
            .Put("guildid", GuildID)
            .Put("op", "guild_info")
        });
    }

    /// <summary>
    /// The aid is sent as a string via ToString, and ntype and data go out as changetype and
    /// changedata.
    /// </summary>
    public void OnReqGuildStateChange(long aID,int ntype,string data)
    {
        // The indicator opens before the state change request.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildStateChange,
            param = JSONObject.CreateObject()
            .Put("aid", aID.ToString())
            .Put("changetype", ntype)
            .Put("changedata", data)
            .Put("op", "guild_state_change")
        });
    }

    //길드관리 탈퇴, 해체
    public void OnReqGuildManage(long aID,long guildid,int guildtype,int managetype)
    {
        // The indicator opens before the manage request. managetype is sent as given, so the
        // caller's value alone selects the action.
        GAME.GetInstance().OpenIndicator();
        // Here the guild id is a long, while OnReqGuildInfo takes and sends it as a string.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildManage,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("guildid", guildid)
            .Put("guildtype", guildtype)
            .Put("managetype", managetype)
            .Put("op", "guild_managed")
        });
    }

    //길드 맴버리스트에서 맴버 관리-파면,길드장 위임, 위임 받았음
    public void OnReqGuildJoinerStateChange(long aID, long JoineraID , int changetype,string name="")
    {
        // The indicator opens before the member change request.
        GAME.GetInstance().OpenIndicator();
        // The target member's aid and name are stored on UIGuildBridge before sending. The name is
        // never sent to the server, and it defaults to an empty string.
        AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempAID = JoineraID;
        AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempAIDName = name;
        // The target goes out as joineraid, and changetype picks which member action the server
        // applies.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildJoinerStateChange,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("joineraid", JoineraID)
            .Put("changetype", changetype)
            .Put("op", "guild_joiner_state_change")
        });
    }

    /// <summary>
    /// The aid is sent as a string. When no guildname is given, an empty string is sent under
    /// guildname.
    /// </summary>
    public void OnReqGuildRecommendList(long aID, string guildname="")
    {
        // The indicator opens before the recommendation request.
        GAME.GetInstance().OpenIndicator();
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildRecommendList,
            param = JSONObject.CreateObject()
            .Put("aid", aID.ToString())
            .Put("guildname", guildname)
            .Put("op", "guild_recommend")
        });
    }

    /// <summary>
    /// The guild id is stored on UIGuildBridge as TempGuildID and also sent as guildid, together
    /// with guildstate.
    /// </summary>
    public void OnReqGuildJoinRequest(long aID, long guildID , int guildstate)
    {
        // The indicator opens before the join request.
        GAME.GetInstance().OpenIndicator();
        AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>().TempGuildID = guildID;
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildJoinRequest,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("guildid", guildID)
            .Put("guildstate", guildstate)
            .Put("op", "guild_join")
        });
    }

    //친구 랭킹 요청
    public void OnReqFriendRanking(long aID, PVP_TYPE eType, bool _bRefrsh = false)
    {
        // The indicator opens before the ranking request.
        GAME.GetInstance().OpenIndicator();
        // PvpType and RefreshRankList are stored on the class before sending. _bRefrsh is never
        // sent; it exists only in RefreshRankList.
        PvpType = eType;
        RefreshRankList = _bRefrsh;
        // eType is both stored in PvpType and sent as its int value under rank_type.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_PVP,
            handler = ReceiveFriendRank,
            param = JSONObject.CreateObject()
            .Put("aid", aID)
            .Put("rank_type", (int)eType)
            .Put("op", "friend_rank")
        });
    }

    //길드장 위임 확인
    public void OnReqGuildEntrustCheck(long Memberaid,string name)
    {
        // The indicator opens before the entrust check.
        GAME.GetInstance().OpenIndicator();
        // The member aid and name are written to UIGuildManageMember, which is found through a
        // GetComponentInChildren chain from the guild UI. Only the aid reaches the server, as
        // entrustid.
        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponentInChildren<UIGuildManageMember>().EntrustMemberAid = Memberaid;
        AnimateUI.GetInstance().Guild.GetComponentInChildren<UIGuildInfo>().GuildManager.GetComponentInChildren<UIGuildManageMember>().EntrustMemberName = name;
        // The requesting aid comes from GAME.CurrentAID, not from a parameter.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildEntrustCheck,
            param = JSONObject.CreateObject()
            .Put("aid", GAME.CurrentAID)
            .Put("entrustid", Memberaid)
            .Put("op", "guild_entrust_check")
        });
    }

    //길드장 위임 요청
    public void OnReqGuildEntrustAsk(long Memberaid)
    {
        // The indicator opens before the entrust ask.
        GAME.GetInstance().OpenIndicator();
        // Unlike the check, the ask request stores no UI state and sends only the current aid and
        // the target as entrustid.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildEntrustAsk,
            param = JSONObject.CreateObject()
            .Put("aid", GAME.CurrentAID)
            .Put("entrustid", Memberaid)
            .Put("op", "guild_entrust_ask")
        });
    }

    //길드장 위임 응답
    public void OnReqGuildEntrustReply(bool bType)
    {
        // The indicator opens before the reply is sent.
        GAME.GetInstance().OpenIndicator();
        // bType is turned into an int for changetype: true sends 1 and false sends 0.
        int a = 0;
        if(bType)
        {
            a = 1;
        }
        // changedata carries the current account name from accountInfo.strAccountName.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.GUILD,
            handler = ReceiveGuildEntrustReply,
            param = JSONObject.CreateObject()
            .Put("aid", GAME.CurrentAID)
            .Put("changetype", a)
            .Put("changedata", GAME.GetInstance().accountInfo.strAccountName)
            .Put("op", "guild_entrust_reply")
        });
    }
#region 정예던전
    // 정예 던전 오픈 요청
    public void OnReqEliteDungeonOpen(long aid)
    {
        // The indicator opens before the mode info request.
        GAME.GetInstance().OpenIndicator();
        // Elite dungeon requests share the REQUEST_SCENARIO URL with pve_revival and are told
        // apart by op.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveEliteDungeonOpen,
            param = JSONObject.CreateObject()
            .Put("aid", aid)
            .Put("op", "elite_modeinfo")
        });
    }

    // 정예 던전 시작
    public void OnReqEliteDungeonStart(long aid, long cid, int dungeonID, int worldID, int booster1, int booster2,int booster3, UIButton reqButton)
    {
        // The button is disabled before anything else, and reqButton must not be null because
        // SetDisable is called on it directly.
        reqButton.SetDisable(true);
        // The indicator opens after the button is disabled.
        GAME.GetInstance().OpenIndicator();
	    // EngageCID is taken from the selected character, not from the cid argument.
	    GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
        // reqButton is handed to the WebRequest as disabledButton. Nothing in this method enables
        // it again.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveEliteDungeonStart,
            disabledButton = reqButton,
            param = JSONObject.CreateObject()
            .Put("aid", aid)
            .Put("cid", cid)
            .Put("dungeonid", dungeonID)
            .Put("worldid", worldID)
            .Put("booster1", booster1)
            .Put("booster2", booster2)
            .Put("booster3", booster3)
            .Put("op", "elite_start")
        });
    }

    // 정예 던전 종료
    public void OnReqEliteDungeonEnd(long aid, long cid, int dungeonID, int worldID, int cleartime,int ClearType, int booster1, int booster2,int booster3, JSONObject killCount)
    {
        // The auto toggle is copied into EliteAuto on the MissionChecker component of GAME's
        // gameObject and stored under the EliteAuto key as 1 or 0.
        if (GAME.GetInstance().Player.PlayerUi.AutoOn.enabled)
        {
            GAME.GetInstance().gameObject.GetComponent<MissionChecker>().EliteAuto = true;
            PlayerPrefs.SetInt("EliteAuto", 1);
        }
        else
        {
            GAME.GetInstance().gameObject.GetComponent<MissionChecker>().EliteAuto = false;
            PlayerPrefs.SetInt("EliteAuto", 0);
        }
        // cleartime is kept on GAME as EliteClearTime as well as being sent, so the value stays on
        // the client after the call.
        GAME.GetInstance().EliteClearTime = cleartime;
        // The MissionRootMgr object is activated before the request goes out.
        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        // No indicator is opened here. ClearType is sent as clear and killCount as killcount,
        // together with the booster values.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveEliteDungeonEnd,
            param = JSONObject.CreateObject()
            .Put("aid", aid)
            .Put("cid", cid)
            .Put("dungeonid", dungeonID)
            .Put("worldid", worldID)
            .Put("cleartime", cleartime)
            .Put("clear", ClearType)
            .Put("booster1", booster1)
            .Put("booster2", booster2)
            .Put("booster3", booster3)
            .Put("killcount", killCount)
            .Put("op", "elite_result")
        });
    }

    // 정예 던전 소탕 요청
    public void RequestEliteDungeonSweep(long _aID, long _cID, int _worldID, int _dungeonID, int _sweepCnt)
    {
        // The indicator opens before the sweep request.
        GAME.GetInstance().OpenIndicator();
        // The sweep count is kept in m_nSweepCnt as well as being sent as sweep_count, so a later
        // sweep request overwrites the stored value.
        m_nSweepCnt = _sweepCnt;
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SCENARIO,
            handler = ReceiveEliteDungeonSweep,
            param = JSONObject.CreateObject()
            .Put("aid", _aID)
            .Put("cid", _cID)
            .Put("worldid", _worldID)
            .Put("dungeonid", _dungeonID)
            .Put("sweep_count", _sweepCnt)
            .Put("op", "elite_result_sweep")
        });
    }
#endregion

#region 영웅의도감.
    /// <summary>
    /// Skill Soul 슬롯 구매 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="activeOrPassive">0 == 액티브, 1 == 패시브</param>
    public void RequestSkillSoulSlotBuy(long aID, long cID, int activeOrPassive,int _slotindex)
    {
        // The indicator opens before the slot purchase.
        GAME.GetInstance().OpenIndicator();
        // The slot index is stored zero-based and never sent. For example, _slotindex 3 stores 2,
        // and _slotindex 0 would store -1.
        GAME.GetInstance().SoulMgr.SelectedBuySlotIndex = _slotindex-1;
        // The op is buy_soul_slot, the same as the sub soul purchase. Only the handler differs,
        // and soul_type carries activeOrPassive.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSkillSoulSlotBuy,
            param = JSONObject.CreateObject()
            .Put("op", "buy_soul_slot")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soul_type", activeOrPassive)
        });
    }


    /// <summary>
    /// Sub Soul 슬롯 구매 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="activeOrPassive">0 == 액티브, 1 == 패시브</param>
    public void RequestSubSoulSlotBuy(long aID, long cID, int activeOrPassive, int _slotindex)
    {
        // The indicator opens before the sub soul slot purchase.
        GAME.GetInstance().OpenIndicator();
        // This converts the index the same way as the skill soul slot purchase: slot 1 stores 0.
        GAME.GetInstance().SoulMgr.SelectedBuySlotIndex = _slotindex - 1;
        // The request body is identical to the skill soul slot purchase, so only
        // ReceiveSubSoulSlotBuy tells the two apart.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSubSoulSlotBuy,
            param = JSONObject.CreateObject()
            .Put("op", "buy_soul_slot")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soul_type", activeOrPassive)
        });
    }

    /// <summary>
    /// Soul List 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    public void RequestSoulList(long aID, long cID)
    {
        // When SoulMgr.IsBackgroundRefresh is true, no indicator opens, and the same flag is
        // passed to the request's background field.
        if (!GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
            GAME.GetInstance().OpenIndicator();
        // The getsoullist request is sent for the given account and character.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSoulList,
            background = GAME.GetInstance().SoulMgr.IsBackgroundRefresh,
            param = JSONObject.CreateObject()
            .Put("op", "getsoullist")
            .Put("aid", aID)
            .Put("cid", cID)
        });
    }


    /// <summary>
    /// 모든 캐릭터의 soul 정보를 가져온다 (영웅의 궁전 유저 큐알코드 연동)
    /// </summary>
    public void RequestSoulListAll(long _aID, long _cID)
    {
        // The indicator opens only when IsBackgroundRefresh is false.
        if (!GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
            GAME.GetInstance().OpenIndicator();
        // The getsoullist_all request sends the same aid and cid pair, and its response goes to
        // ReceiveSoulListAll.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSoulListAll,
            param = JSONObject.CreateObject()
            .Put("op", "getsoullist_all")
            .Put("aid", _aID)
            .Put("cid", _cID)
        });
    }


    /// <summary>
    /// Hide Soul List 요청
    /// </summary>
    public void RequestHideSoulList()
    {
        // Only the op is sent, with no account or character id and no indicator.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveHideSkillSoulList,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_hide_list")
        });
    }


    /// <summary>
    /// Equip Soul List 요청 (장착하고 있는 Active, Passive soul list 요청)
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    public void RequestEquipSoulList(long aID, long cID)
    {
        // The indicator opens before the equipped soul list request.
        GAME.GetInstance().OpenIndicator();
        // The list is requested per character through the cid.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveEquipSoulList,
            param = JSONObject.CreateObject()
            .Put("op", "equipsoul_list")
            .Put("aid", aID)
            .Put("cid", cID)
        });
    }

    /// <summary>
    /// Skill Soul Level Up 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="soulSeq">soul의 고유 seq 번호, 0~n</param>
    /// <param name="tryCount">강화 시도 횟수 10, 100,...,10000</param>
    public void RequestSkillSoulLevelUp(long aID, long cID, int soulSeq, int tryCount)
    {
        // The indicator is skipped when DelayType is ACTIVE_SOUL_REINFORCE and opens for every
        // other delay type.
        if (GAME.GetInstance().SoulMgr.DelayType != SOUL_DELAY_TYPE.ACTIVE_SOUL_REINFORCE)
            GAME.GetInstance().OpenIndicator();
        // The stacks are copied to the backup fields before SoulMgr's values are zeroed. For
        // example, a stack of 5 with a gold stack of 1200 leaves the backups at 5 and 1200 and
        // SoulMgr at 0 and 0. Zeroing first would save 0.
        m_nSoulLevelUpStackBk = GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack;
        m_nSoulLevelUpGoldStackBk = GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack;
        // After the reset, accumulation while the request is pending starts from 0.
        GAME.GetInstance().SoulMgr.SkillSoulLevelUpStack = 0;
        GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack = 0;
        // tryCount is sent as try_count, together with the soul's seq.
        HttpManager.GetInstance().send2( new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSkillSoulLevelUp,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_levelup")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
            .Put("try_count", tryCount)
        });
    }


    /// <summary>
    /// Sub Soul Level Up 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="soulSeq">soul의 고유 seq 번호, 0~n</param>
    /// <param name="tryCount">강화 시도 횟수 10, 100,...,10000</param>
    public void RequestSubSoulLevelUp(long aID, long cID, int soulSeq, int tryCount, int soulID)
    {
        // The indicator is skipped only when DelayType is SUB_SOUL_REINFORCE.
        if (GAME.GetInstance().SoulMgr.DelayType != SOUL_DELAY_TYPE.SUB_SOUL_REINFORCE)
            GAME.GetInstance().OpenIndicator();
        // These are the same backup fields the skill soul level-up uses, and the gold backup holds
        // SubSoulLevelUpExpStack here. A sub soul request made while a skill soul one is pending
        // overwrites that one's backups.
        m_nSoulLevelUpStackBk = GAME.GetInstance().SoulMgr.SubSoulLevelUpStack;
        m_nSoulLevelUpGoldStackBk = GAME.GetInstance().SoulMgr.SubSoulLevelUpExpStack;
        // soulID is only stored in m_nSubSoulIDStackBk and is never sent.
        m_nSubSoulIDStackBk = soulID;
        // The copy-then-zero order matches the skill soul level-up, so the backups hold the
        // pre-request values.
        GAME.GetInstance().SoulMgr.SubSoulLevelUpStack = 0;
        GAME.GetInstance().SoulMgr.SubSoulLevelUpExpStack = 0;
        HttpManager.GetInstance().send2( new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSubSoulLevelUp,
            param = JSONObject.CreateObject()
            .Put("op", "passive_soul_levelup")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
            .Put("try_count", tryCount)
        });
    }
    /// <summary>
    /// Skill Soul 생성 요청 (뽑기)
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="soulSeq"></param>
    public void RequestSkillSoulCreate(long aID, int soulSeq)
    {
        // The indicator opens before the soul creation request.
        GAME.GetInstance().OpenIndicator();
        // The timeout is set explicitly to 40 here, as in the sub soul create and extract
        // requests.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSkillSoulCreate,
            timeout = 40f,
            param = JSONObject.CreateObject()
            .Put("op", "soul_activation")
            .Put("aid", aID)
            .Put("soulseq", soulSeq)
        });
    }

    /// <summary>
    /// Sub Soul 생성 요청 (뽑기)
    /// </summary>
    /// <param name="aID"></param>
    public void RequestSubSoulCreate(long aID, long cID, int _tryCnt)
    {
        // The indicator opens before the sub soul creation request.
        GAME.GetInstance().OpenIndicator();
        // _tryCnt is sent as try_count, again with a timeout of 40.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSubSoulCreate,
            timeout = 40f,
            param = JSONObject.CreateObject()
            .Put("op", "passive_soul_create")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("try_count", _tryCnt)
        });
    }

    /// <summary>
    /// Sub Soul 제련 요청 (소울 재료)
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="soulSeq"></param>
    /// <param name="cID"></param>
    public void RequestSubSoulGrind(long aID, long cID, int soulSeq, bool bEquip = false)
    {
        // The indicator opens before the grind request.
        GAME.GetInstance().OpenIndicator();
        // m_bEquippedSoul records whether the soul being ground is equipped. The multi grind below
        // always resets it to false.
        m_bEquippedSoul = bEquip;
        // The single soulSeq is wrapped in a JSONObject, so the request has the same soulseq_list
        // shape as the multi grind, with one element.
        JSONObject j = new JSONObject();
        j.Put(soulSeq);
        // The op passive_soul_extract is shared with the multi grind; only the handler differs.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSubSoulGrind,
            timeout = 40f,
            param = JSONObject.CreateObject()
            .Put("op", "passive_soul_extract")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq_list", j)
        });
    }

    /// <summary>
    /// Sub Soul 다중 제련 요청 (소울 재료)
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="_grindList"> 제련 하기 길이는 최대 20개 soulSeq 값이 들어있는 jsonObject 리스트 </param>
    public void RequestSubSoulMultiGrind(long _aID, long _cID, JSONObject _grindList)
    {
        GAME.GetInstance().OpenIndicator();

        // 장착중인 아이템으로 다중 제련을 하지 않음
        m_bEquippedSoul = false;

        // _grindList is sent as given, and its length is not checked here. The op matches the
        // single grind and ReceiveSubSoulMultiGrind handles the result.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSubSoulMultiGrind,
            timeout = 40f,
            param = JSONObject.CreateObject()
            .Put("op", "passive_soul_extract")
            .Put("aid", _aID)
            .Put("cid", _cID)
            .Put("soulseq_list", _grindList)
        });
    }


    /// <summary>
    /// Skill Soul 별 올리기 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="soulSeq"></param>
    public void RequestSkillSoulStarLevelUp(long aID, long cID, int soulSeq)
    {
        // The indicator opens before the star level up.
        GAME.GetInstance().OpenIndicator();
        // Only the soul seq identifies the target, under op active_soul_starup.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSkillSoulStarLevelUp,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_starup")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
        });
    }

    /// <summary>
    /// Skill Soul 등급 올리기 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="soulSeq"></param>
    public void RequestSkillSoulGradeUp(long aID, long cID, int soulSeq)
    {
        // The indicator opens before the grade up.
        GAME.GetInstance().OpenIndicator();
        // The request has the same shape as the star level up except for op active_soul_gradeup
        // and its handler.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSkillSoulGradeUp,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_gradeup")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
        });
    }

    /// <summary>
	/// 등급승급 버튼 클릭시 다음 등급으로 자동 승급
	/// 리턴시 이전 등급 id와 이후 id 값이 있음
    /// 기본 재료 사용 후 부족한 재료는 penny 로 활용
	/// </summary>
	/// <param name="_aID"> 유저 aid 참조 값 </param>
	/// <param name="_cID"> 캐릭터 cid 참조 값 </param>
	/// <param name="_soulSeq"> 소울 고유 값 </param>
    public void RequestSkillSoulAutoGradeUp(long _aID, long _cID, int _soulSeq)
    {
        // The indicator opens before the auto grade up.
        GAME.GetInstance().OpenIndicator();
        // The auto grade up sends only the ids and seq under op active_soul_auto_gradeup, and the
        // result goes to ReceiveSKillSoulAutoGradeUp.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSKillSoulAutoGradeUp,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_auto_gradeup")
            .Put("aid", _aID)
            .Put("cid", _cID)
            .Put("soulseq", _soulSeq)
        });
    }

    /// <summary>
    /// Skill Soul 장착 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="equipList"></param>
    public void RequestSkillSoulEquip(long aID, long cID, JSONObject equipList)
    {
        // No indicator is opened. The skill soul equip sends soul_type 1 and the sub soul equip
        // sends 2, under the same op equip_soul_new.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveEquipSkillSoul,
            param = JSONObject.CreateObject()
            .Put("op", "equip_soul_new")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soul_type", 1)
            .Put("equiplist", equipList)
        });
    }
    /// <summary>
    /// Sub Soul 장착 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="equipList"></param>
    public void RequestSubSoulEquip(long aID, long cID, JSONObject equipList)
    {
        // soul_type 2 and ReceiveEquipSubSoul are all that distinguish this from the skill soul
        // equip.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveEquipSubSoul,
            param = JSONObject.CreateObject()
            .Put("op", "equip_soul_new")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soul_type", 2)
            .Put("equiplist", equipList)
        });
    }
    /// <summary>
    /// Soul EquipItem 정보 to Soul Slot[0,1,2,3,4] 요청 (soul 장착에 사용되는것)
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="soulSeq"></param>
    /// <param name="soulEquipSeq"></param>
    public void RequestSoulEquipItem(long aID, long cID, int soulSeq, int soulEquipSeq)
    {
        // The indicator opens before the equip item request.
        GAME.GetInstance().OpenIndicator();
        // The soul seq and the equip item seq are sent together under op soul_equipitem_to_soul.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSoulEquipItem,
            param = JSONObject.CreateObject()
            .Put("op", "soul_equipitem_to_soul")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
            .Put("soulequipseq", soulEquipSeq)
        });
    }

    /// <summary>
    /// Soul EquipItem List 요청
    /// </summary>
    /// <param name="aID"></param>
    public void RequestSoulEquipItemList(long aID)
    {
        // As with the soul list, the indicator opens only when no background refresh is in
        // progress.
        if(!GAME.GetInstance().SoulMgr.IsBackgroundRefresh)
            GAME.GetInstance().OpenIndicator();
        // Only the account id is sent, so the item list is not tied to a character.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSoulEquipItemList,
            param = JSONObject.CreateObject()
            .Put("op", "soul_equipitemlist")
            .Put("aid", aID)
        });
    }

    /// <summary>
    /// Soul Equip Item 제작 요청
    /// </summary>
    /// <param name="aID"></param>
    /// <param name="cID"></param>
    /// <param name="craftID"></param>
    public void RequestSoulEquipCraft(long aID, long cID, int craftID)
    {
        // The indicator opens before the craft request.
        GAME.GetInstance().OpenIndicator();
        // craftID is sent as craft_soul_equip_id.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveSoulEquipCraft,
            param = JSONObject.CreateObject()
            .Put("op", "soul_equip_craft")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("craft_soul_equip_id", craftID)
        });
    }

    /// <summary> 빌드세트 버프 그룹을 변경합니다. </summary>
    public void RequestBuffChange(long aID, long cID, int soulSeq, int buffIndex, int buffPos)
    {
        // The indicator opens before the buff change request.
        GAME.GetInstance().OpenIndicator();
        // buffIndex is sent as setgroup and buffPos as setbuffpos, for the soul chosen by soulSeq.
        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SOUL,
            handler = ReceiveBuffChange,
            param = JSONObject.CreateObject()
            .Put("op", "active_soul_skill_set")
            .Put("aid", aID)
            .Put("cid", cID)
            .Put("soulseq", soulSeq)
            .Put("setgroup", buffIndex)
            .Put("setbuffpos", buffPos)
        });
    }
#endregion  
}
