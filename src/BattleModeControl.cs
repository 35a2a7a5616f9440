/*
 * Drives the battle lobby screen for the free-for-all, one-on-one and guild team PvP sub-modes,
 * and keeps a static instance that player rows reach through GetInstance. A caller runs one Init
 * method per sub-mode. Each one calls InitString to set labels for GAME.playSubMode, initialises
 * the Ranking and History children, and enables the entry button only while CheckPvpOpenTime
 * reports the mode open. OnClickStart either loads the tutorial scene directly or checks the PvP
 * point balance in ticketable before doBattle sends a match request. Rank lists and the player's
 * and guild's own rank records are held here as shared state behind plain properties.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using CALRERO;

public class BattleModeControl : MonoBehaviour
{
    /// <summary>
    /// Remaining guild cool-down in seconds. DecreaseOneSecond counts it down and
    /// CalcGuildCoolTimeString splits it into minutes and seconds. NonSerialized keeps this public
    /// field out of Unity's serialized data.
    /// </summary>
    [NonSerialized]
    public int					GuildCoolTimeSec    = 0;

    // UI
	public UILabel				Description;
	public UILabel				PlayCnt;

	public BattleRankControl	Ranking;

    public BattleHistoryControl History;

    public UIButton				ReturnBtn;
	public UIButton				SoulEditBtn;
	public UIButton				EngageBtn;
    public UIButton             TeamEditBtn;

    public UIButton GameGuideBtn;

    //티켓정보
    public UILabel labelTicketPrice;


    // data
    static BattleModeControl _instance = null;


    int							m_listStartIndex    = 0;					// 플레이어 랭킹 데이터 리스트
    int							m_nTotalPlayerCnt   = 0;					// 전체 플레이어의 수
	bool						m_bRewardNewFlag    = false;				// 보상 확인을 하지않았으면 TRUE

	List<RankInfo>				m_rankList          = new List<RankInfo>();	// 플레이어 랭킹 데이터 리스트
    RankInfo                    m_playerInfo        = new RankInfo();		// 플레이어 본인 랭킹

    /// <summary>
    /// The player's own rank record for the previous week, kept separate from m_playerInfo.
    /// </summary>
    RankInfo                    m_playerInfoLastWeek = new RankInfo();

    List<stGuildWarRankInfo>	m_guildWarRankList  = new List<stGuildWarRankInfo>();
    stGuildWarRankInfo          m_guildInfo         = new stGuildWarRankInfo();

    stGuildWarRankInfo          m_guildInfoLastaWeek = new stGuildWarRankInfo();

    // 팝업
    GameObject m_teamEditPopup = null;

    public int ListStartIndex
    {
        get { return m_listStartIndex; }
        set { m_listStartIndex = value; }
    }

    public int TotalPlayerCnt
    {
        get { return m_nTotalPlayerCnt; }
        set { m_nTotalPlayerCnt = value; }
    }

    public bool IsRewardNewFlag
    {
        get { return m_bRewardNewFlag; }
        set { m_bRewardNewFlag = value; }
    }

    /// <summary>
    /// Setters replace the reference itself, so a caller still holding the old list keeps the old
    /// contents.
    /// </summary>
    public List<RankInfo> RankList
    {
		get { return m_rankList; }
		set { m_rankList = value; }
    }

    public RankInfo PlayerInfo
    {
        get { return m_playerInfo; }
        set { m_playerInfo = value; }
    }

    public RankInfo PlayerInfoLastWeek
    {
        get { return m_playerInfoLastWeek; }
        set { m_playerInfoLastWeek = value; }
    }


    public List<stGuildWarRankInfo> GuildWarRankList
    {
        get { return m_guildWarRankList; }
        set { m_guildWarRankList = value; }
    }

    public stGuildWarRankInfo GuildInfo
    {
        get { return m_guildInfo; }
        set { m_guildInfo = value; }
    }

    public stGuildWarRankInfo GuildInfoLastWeek
    {
        get { return m_guildInfoLastaWeek; }
        set { m_guildInfoLastaWeek = value; }
    }

    /// <summary>
    /// Read-only from outside; only OpenTeam assigns it.
    /// </summary>
    public GameObject TeamEditPopup
    {
        get { return m_teamEditPopup; }
    }

    /// <summary>
    /// 팩토리
    /// </summary>
    /// <returns></returns>
    public static BattleModeControl GetInstance()
    {
		// Returns null while no instance is enabled.
		return _instance;
	}


    /// <summary>
    /// unity 함수
    /// </summary>
    void OnEnable()
	{
		// The most recently enabled instance replaces any earlier one.
		_instance = this;
	}

    void OnDisable()
    {
        // Clears the static only if it still points here, so disabling an older instance does not
        // null out a newer one.
        if (_instance == this)
        {
            _instance = null;
        }
    }


    /// <summary>
    /// 배틀모드 UI
    /// </summary>

    public void InitFreeBattle()
    {
		InitString();

        Ranking.InitBattleRank();
        History.InitBattleHistory();

		// 시간되면 열어줌
		EngageBtn.isEnabled = (GAME.GetInstance().CheckPvpOpenTime(CALRERO.PVP_TYPE.MATCH_FREE, Time.timeSinceLevelLoad)) ? true : false;

        // Shows the free-for-all cost, the same constant ticketable checks for BATTLE_FREE.
        labelTicketPrice.text = Data.GetConstInt("DEF_PVP_FREEFORALL_PVPCOIN_CONSUME_VALUE").ToString();

        // A pending POINT_SHOP4 shortcut opens the shop at once. The shortcut is then reset to
        // DEFAULT on every path, so it triggers only once.
        if (AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP4)
            History.GetComponent<BattleHistoryControl>().OnClickCommonShop();

        AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
    }


    /// <summary>
    /// Unlike the other two modes, this enables TeamEditBtn rather than EngageBtn, and the ticket
    /// label is set by SetTeamEditBtnType through InitString.
    /// </summary>
    public void InitGuildBattle()
    {
        InitString();

        Ranking.InitBattleRank();
        History.InitBattleHistory();

        AnimateUI.GetInstance().HomeUpperBtn.SetGvgPointBtn();

        // 시간되면 열어줌
        TeamEditBtn.isEnabled = (GAME.GetInstance().CheckPvpOpenTime(CALRERO.PVP_TYPE.MATCH_GUILD, Time.timeSinceLevelLoad)) ? true : false;
    }
    

    public void InitOneOnOne()
    {
		InitString();

        // TeamEditBtn is null-checked and hidden, since one-on-one entry goes through EngageBtn.
        if (TeamEditBtn != null)
        {
            TeamEditBtn.gameObject.SetActive(false);
        }
        Ranking.InitBattleRank();
        History.InitBattleHistory();

        labelTicketPrice.text = Data.GetConstInt("DEF_PVP_SINGLE_PVPCOIN_CONSUME_VALUE").ToString();

        // 시간되면 열어줌
        EngageBtn.isEnabled = (GAME.GetInstance().CheckPvpOpenTime(CALRERO.PVP_TYPE.MATCH_1VS1, Time.timeSinceLevelLoad)) ? true : false;

        // Same one-shot shortcut handling as free-for-all, keyed on POINT_SHOP3.
        if (AnimateUI.GetInstance().ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP3)
            History.GetComponent<BattleHistoryControl>().OnClickCommonShop();

        AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
    }


    /// <summary>
    /// On 클릭
    /// </summary>
    public void OnClickStart()
    {
        // 튜토리얼이면 무조건
        // 튜토리얼 모드일때 입장 버튼을 클릭하면 매칭없이 바로 게임 시작
        if (TutorialManager.GetInstance().m_bIsTutorial == true)
        {
            // 마무리
            GAME.GetInstance().WorldID = GAME.GetInstance().StageID = 0;
            GAME.GetInstance().playMode = CALRERO.PLAY_MODE.NONE;

            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL;

            GAME.GetInstance().LoadSceneName = "level_BF_03";

            NetClient.GetInstance().bMatching = false;
            Application.LoadLevel("Loading");
        }
        else
        {
            // Outside the tutorial the balance check comes first; on a shortfall only the shortage
            // popup is shown and no match request is sent.
            if (ticketable())
            {
                doBattle();
            }
            else
            {
                NetClient.GetInstance().PopupHandling(NetClient.E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_PVP_TICKET_SHORTAGE", CALRERO.UI_ID.NONE);
            }
        }

    }

    public void OnClickHelp()
    {
        // The rule panel is parented under this object with unit scale and zero offset. Sub-modes
        // not listed below leave InitInfo uncalled.
        GameObject commonRule = (GameObject) ResManager.Instance.Load("UI/UI_CommonRule");
        commonRule.transform.parent = gameObject.transform;
        commonRule.transform.localScale         = Vector3.one;
        commonRule.transform.localPosition      = Vector3.zero;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            commonRule.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.GUILD_WAR);
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            commonRule.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.ONE_ON_ONE);
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
            commonRule.GetComponent<UIExpeditionRule>().InitInfo(COMMON_RULE_TYPE.FREE_BATTLE);

        // Stored on AnimateUI so the open panel can be reached from there.
        AnimateUI.GetInstance().CommonRule = commonRule;
    }

    public void OnClickTeamEdit()
    {
        // Guild team entry is checked against the guild 3vs3 cost here rather than through
        // ticketable.
        if (GAME.GetInstance().accountInfo.nPvpPoint < Data.GetConstInt("DEF_GUILD_G3VS3_PVPCOIN_CONSUME_VALUE"))
        {
            NetClient.GetInstance().PopupHandling(NetClient.E_HANDLING.TICKET_SHORTAGE, "STRING_MSG_PVP_TICKET_SHORTAGE", CALRERO.UI_ID.NONE);
        }
        else
            OpenTeam();
    }


    void OpenTeam()
    {
        // A new popup is loaded only while this compares equal to null, so repeated clicks do not
        // stack popups. Unity's == treats a destroyed object as null, which lets a destroyed popup
        // be opened again.
        if(m_teamEditPopup == null)
        {
            NGUITools.SetLayer(SideBtnControl.GetInstance().ChatBtn.gameObject, 12);
            m_teamEditPopup = (GameObject) ResManager.Instance.Load("UI/UI_GuildWarChoice");
            m_teamEditPopup.transform.parent        = gameObject.transform;
            m_teamEditPopup.transform.localPosition = Vector3.zero;
            m_teamEditPopup.transform.localScale    = Vector3.one;
        }
    }


    /// <summary>
    ///  난 되는거니?
    /// </summary>
    /// <returns></returns>
    bool ticketable()
    {
        // BATTLE_1VS1 and BATTLE_1VS1_BOT are checked against the single cost. Free-for-all is
        // checked against its own cost, and every other sub-mode against the team cost.
        if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            return (GAME.GetInstance().accountInfo.nPvpPoint < Data.GetConstInt("DEF_PVP_SINGLE_PVPCOIN_CONSUME_VALUE")) ? false : true;
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
            return (GAME.GetInstance().accountInfo.nPvpPoint < Data.GetConstInt("DEF_PVP_FREEFORALL_PVPCOIN_CONSUME_VALUE")) ? false : true;
        else
            return (GAME.GetInstance().accountInfo.nPvpPoint < Data.GetConstInt("DEF_PVP_TEAM_PVPCOIN_CONSUME_VALUE")) ? false : true;
    }


    /// <summary>
    /// playMode is set to BATTLE before the switch. A sub-mode with no case, such as
    /// BATTLE_1VS1_BOT, sends no match request but still changes playMode.
    /// </summary>
    void doBattle()
    {
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.BATTLE;

        switch (GAME.GetInstance().playSubMode)
        {
            case CALRERO.PLAY_SUB_MODE.BATTLE_1VS1:
                startBattle1VS1();
                break;

            case CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM:
                startBattleTeam();
                break;

            case CALRERO.PLAY_SUB_MODE.BATTLE_FREE:
                startBattleFree();
                break;
        }
    }


    /// <summary>
    /// 1:1 입장
    /// </summary>
    void startBattle1VS1()
    {
        // Sends the selected character's level. The second argument is 2 here and 1 in
        // startBattleFree.
        int selectedCharacterLv = GAME.GetInstance().getSelectedCharacterInfo().nLevel;

        NetClient.GetInstance().SendMatch(selectedCharacterLv, 2, CALRERO.PARTY_SUB_MATCH_TYPE.NONE, 0);
    }


    /// <summary>
    /// 프리파이트 입장
    /// </summary>
    void startBattleFree()
    {
        int selectedCharacterLv = GAME.GetInstance().getSelectedCharacterInfo().nLevel;

        NetClient.GetInstance().SendMatch(selectedCharacterLv, 1, CALRERO.PARTY_SUB_MATCH_TYPE.NONE, 0);
    }


    /// <summary>
    /// 팀 입장
    /// </summary>
    void startBattleTeam()
    {
	}

#region POPUP

    void showInfoPopup(string msg)
    {
        // A one-button popup owned by this object that closes itself via SetAutoClose(1.0f).
        PopupControl popup = PopupControl.OneButton(this);
        popup.Message = msg;
        popup.SetAutoClose(1.0f);
    }

    #endregion POPUP

    /// <summary>
    /// Free-for-all and one-on-one share the same engage title; guild mode leaves EngageBtn's title
    /// untouched.
    /// </summary>
    void InitString()
    {
        SoulEditBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_004");

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            // Guild mode also requests info for the player's guild, passing its ID as a string.
            UINetManager.GetInstance().OnReqGuildInfo(GAME.GetInstance().guildInfo.nGuildID.ToString());
            ReturnBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_GUILD_DETAIL_003");

            // Either way the button gets its ticket look; when the play count check fails it is
            // also disabled.
            bool bIsPlayable = GAME.GetInstance().accountInfo.IsPlayableByPlayCount(CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM, 1);
            if (bIsPlayable == true)
            {
                SetTeamEditBtnType(false);
                TeamEditBtn.isEnabled = (GAME.GetInstance().CheckPvpOpenTime(CALRERO.PVP_TYPE.MATCH_GUILD, Time.timeSinceLevelLoad)) ? true : false;
            }
            else
            {
                TeamEditBtn.isEnabled = false;
                TeamEditBtn.SetGrayed(false);
                SetTeamEditBtnType(false);
            }
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            // Takes entry 1 of PvpOpenTime[2]. Its first and second values are treated as second
            // counts and formatted in that order.
            List<IntInt> vv = GAME.GetInstance().PvpOpenTime[2];
            List<string> time_ = new List<string>();

            List<int> time = new List<int>();
            time.Add(vv[1].first);
            time.Add(vv[1].second);

            for (int i = 0; i < time.Count; ++i)
            {
                // construct a TimeSpan object of the required duration
                TimeSpan time_span = TimeSpan.FromSeconds(time[i]);

                // get the total value in hours, minutes & seconds
                int hour_ = (int)time_span.TotalHours;
                // Hours come from TotalHours, so they do not wrap at 24, and leftover seconds are
                // dropped. For example, 45000 becomes 12:30, 32400 becomes 09:00 and 90000 becomes
                // 25:00.
                int min_ = time_span.Minutes;

                System.Text.StringBuilder sb_ = new System.Text.StringBuilder();

                sb_.Append(hour_ >= 10 ? hour_.ToString() : "0" + hour_);
                sb_.Append(":");
                sb_.Append(min_ >= 10 ? min_.ToString() : "0" + min_);

                time_.Add(sb_.ToString());
            }

            // time_[0] and time_[1] fill the description's two arguments in that order.
            Description.text = Data.GetString_UI("STRING_UI_1VS1REAL_FIGHT_TIME", time_[0], time_[1]);

            ReturnBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_BATTLE_PVP_1VS1");
            EngageBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_013");
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
        {
            ReturnBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_BATTLE_PVP_FREEFORALL");
            EngageBtn.title.text = Data.GetString_UI("STRING_UI_BATTLE_LABEL_013");
        }
    }


    /// <summary>
    /// Stops the pending countdown, stores remainRubyCount as the account's nCash and opens the
    /// team popup; this does nothing if the popup is already open.
    /// </summary>
    public void OnScGwCoolTimeCheck(int remainRubyCount)
    {
        CancelInvoke("DecreaseOneSecond");

        GAME.GetInstance().accountInfo.nCash = remainRubyCount;

        OpenTeam();
    }

    public void OnClickSoulEdit()
    {
        AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.BATTLE_MAIN, false);
        AnimateUI.GetInstance().ClickSoul(0);
    }


    /// <summary>
    /// Clearing the shortcut keeps a later reopen from jumping straight to a shop.
    /// </summary>
    public void OnClickClose()
    {
        AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
        AnimateUI.GetInstance().CloseBattleRanking(true);
    }

    /// <summary>
    /// Reads grade rows keyed 1 through Count, so the keys must be contiguous from 1, or the
    /// indexer throws. Columns 4 and 5 are an inclusive point range, and column 2 is an image type.
    /// The first matching row wins. For example, a row 100–199 of type 2 maps 150 to
    /// ICN_BATTLE_006. Other image types return ICN_BATTLE_00 with nothing added, and an uncovered
    /// score returns an empty string.
    /// </summary>
    public string GetGradeSprite_1vs1(int nTotalPoint)
    {
        Dictionary<int, List<string>> TableDictionary = Data.GetInstance().BATTLE_1VS1_GRADE_Dic;
        for (int index = 1; index < TableDictionary.Count + 1; ++index)
        {
            int minPoint = int.Parse(TableDictionary[index][4]);  // min
            int maxPoint = int.Parse(TableDictionary[index][5]);  // max

            if (minPoint <= nTotalPoint && maxPoint >= nTotalPoint)
            {
                int imageType = int.Parse(TableDictionary[index][2]);
                System.Text.StringBuilder sb_ = new System.Text.StringBuilder();
                sb_.Append("ICN_BATTLE_00");
                if (imageType == 1)
                {
                    sb_.Append("1");
                }
                else if (imageType == 2)
                {
                    sb_.Append("6");
                }
                else if (imageType == 3)
                {
                    sb_.Append("7");
                }
                else if (imageType == 4)
                {
                    sb_.Append("8"); 
                }

                return sb_.ToString();
            }
        }

        return string.Empty;
    }


    /// <summary>
    /// true shows the cool-down removal look: a ruby icon and the ruby price. false shows the entry
    /// look: a ticket icon and the guild 3vs3 coin cost. labelTicketPrice is shared with the other
    /// modes' price display.
    /// </summary>
    void SetTeamEditBtnType(bool bCoolTime)
    {
        if (bCoolTime)
        {
            TeamEditBtn.gameObject.UILabel_Text("Label", Data.GetString_UI("STRING_UI_GUILD_G3VS3_COOLTIME_DELETE"));
            TeamEditBtn.gameObject.UISprit_Name("TicketMark", "icon_ruby_mini");
            labelTicketPrice.text = Data.GetConstInt("DEF_GUILD_G3VS3_COOLTIME_DELETE_RUBY").ToString();
        }
        else
        {
            TeamEditBtn.gameObject.UILabel_Text("Label", Data.GetString_UI("STRING_UI_GUILD_G3VS3_LOBBY_05"));
            TeamEditBtn.gameObject.UISprit_Name("TicketMark", "icon_ticket_mini");
            labelTicketPrice.text = Data.GetConstInt("DEF_GUILD_G3VS3_PVPCOIN_CONSUME_VALUE").ToString();
        }
    }

    #region GuildWar CoolTime
    void SetGuildCoolTime()	// ms
    {
    }

    /// <summary>
    /// Immutable pair: the setters are private and only the internal constructor assigns them.
    /// </summary>
    public class Tuple<T1, T2>
    {
        public T1 First { get; private set; }
        public T2 Second { get; private set; }

        internal Tuple(T1 first, T2 second)
        {
            First = first;
            Second = second;
        }
    }

    Tuple<string, string>				CalcGuildCoolTimeString()
    {
        // Example: 125 seconds gives "02" and "05". Over 99 minutes the minute string has three
        // digits. At the final count of -1 the result is "00" and "-01".
        var minute	= GuildCoolTimeSec / 60;
        var second  = GuildCoolTimeSec % 60;

        return new Tuple<string, string>(minute.ToString("00"), second.ToString("00"));
    }

    void				RunCoolTimer()
    {
        // Schedules the first tick one second later.
        Invoke("DecreaseOneSecond", 1);
    }
	
    /// <summary>
    /// Called and cancelled by name through Invoke and CancelInvoke, so the method name must match
    /// those strings.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    void				DecreaseOneSecond()
    {
        // Decrements before testing and stops rescheduling once below zero, so a start of N runs
        // N+1 ticks and ends at -1.
        GuildCoolTimeSec--;
        if (GuildCoolTimeSec < 0)
        {
            return;
        }

        Invoke("DecreaseOneSecond", 1);
    }
    #endregion
}
