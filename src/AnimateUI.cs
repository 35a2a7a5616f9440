/*
 * Runs the home-screen UI as a singleton component that opens and closes nearly every lobby
 * window, from inventory, shop and soul screens to mission, battle, raid, guild and friend
 * windows. Windows are built with CreatePrefab under this object, animated by PlayForward and
 * PlayReverse, and removed by DestroyUIPrefab once their TweenPosition duration has passed. Start
 * and DelayedStart read a pending UI_ID from GAME and jump straight to the matching window. State
 * shared across the methods includes ShortCutType, m_bDirect, bStart, GAME's playMode and
 * playSubMode, and the chat panel depths. Update watches the child count and several flags each
 * frame to pause the home character, refresh new-item marks and sync item changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using CALRERO.Attributes;
using UnityEngine;

public class AnimateUI : MonoBehaviour
{
    /// <summary>
    /// Buff icon slots, five by default. RefreshBuffIcon picks a slot by the buff's position while
    /// enumerating m_buffDic, not by the buff ID itself.
    /// </summary>
    public GameObject[] BuffIcon = new GameObject[5];
    public GameObject CameraGroup;
    public GameObject HomeCharacterInfo;
    public BackGround Background;
    public UpperBtnControl HomeUpperBtn;
    public CharacterSpawn CharacterSpawn;
    public SideBtnControl SideFuncBtn;
    public GameObject ServerTimeObj;
    public UILabel ServerTimeLabel;
    public GameObject RaidAlram;
    public GameObject RaidEffect;
    public GameObject RaidNewFlag;
    public GameObject ChatBox;
    public GameObject OptionBtn;
    public GameObject JoyStick;
    public UISprite JoyStickSprite;
    public KASpawner KaSpawner;
    public HomeCharacter m_kHomeCharacter;
    public MissionGuideControl m_kDirectEffect;
    /// <summary>
    /// Handles for the PvE key and PvP ticket countdown coroutines. SetKeyTimer stops the old ones
    /// before starting new ones, so only one of each runs at a time.
    /// </summary>
    public Coroutine kKeyCor;
    public Coroutine kTikeyCor;
    /// <summary>
    /// Attendance and first-buy side buttons. CheckDailyList shows or hides m_kAttendBtn by
    /// comparing the daily list size with the check count.
    /// </summary>
    public GameObject m_kFirstBuyBtn;
    public GameObject m_kAttendBtn;
    /// <summary>
    /// Full-screen blocker. It stays active while a direct jump or tutorial is in progress;
    /// DelayedStart and Update recompute it, and the direct-open paths hide it.
    /// </summary>
    public GameObject ColliderPanel;
    public GameObject MissionGuideEffect;

    /// <summary>
    /// Runtime references to open windows. The Open methods assign these, and most code tests them
    /// against null to decide whether a window is currently up.
    /// </summary>
    [NonSerialized] public GameObject SoulCollection;
    [NonSerialized] public GameObject SoulWindow;
    [NonSerialized] public GameObject Inventory;
    [NonSerialized] public GameObject Shop;
    [NonSerialized] public GameObject Achievement;
    [NonSerialized] public GameObject BuyCharPopup;
    [NonSerialized] public GameObject Option;
    [NonSerialized] public GameObject Mission;
    [NonSerialized] public GameObject MissionInfo;
    [NonSerialized] public GameObject Raid;
    [NonSerialized] public GameObject RaidHistory;
    [NonSerialized] public GameObject RaidJoin;
    [NonSerialized] public GameObject Guild;
    [NonSerialized] public CALRERO.UI_ANIMATION LastAnim;
    [NonSerialized] public GameObject RubyBattle;
    [NonSerialized] public GameObject EliteDungeon;
    [NonSerialized] public GameObject ExpeditionBridge;
    [NonSerialized] public GameObject ExpeditionGuild;
    [NonSerialized] public GameObject m_GuildWarTeamMake;
    [NonSerialized] public GameObject m_BattleRanking;
    [NonSerialized] public GameObject m_GuildWarTeamList;
    [NonSerialized] public GameObject m_FriendBattlePopup;
    [NonSerialized] public GameObject m_ModeBridge;
    [NonSerialized] public GameObject CommonShop;
    [NonSerialized] public GameObject m_kHomeCommunity;
    [NonSerialized] public GameObject m_kHomeFriendAddtion;
    [NonSerialized] public GameObject m_CharSelector;
    [NonSerialized] public GameObject m_CharShop;
    [NonSerialized] public GameObject m_kPartyDungeon;
    [NonSerialized] public GameObject m_LOMLoby;
    [NonSerialized] public GameObject m_LOMHistory;
    [NonSerialized] public GameObject m_ChatBlock;
    [NonSerialized] public Pawn HomePawn;
    [NonSerialized] public GameObject m_kMail;
    [NonSerialized] public GameObject m_kEventWindow;
    [NonSerialized] public GameObject m_kAttendEvent;
    [NonSerialized] public GameObject m_SevendayEvent;
    [NonSerialized] public GameObject m_kPopUp;
    [NonSerialized] public GameObject m_kMainRanking;
    [NonSerialized] public GameObject VIPBenefit;
    [NonSerialized] public GameObject BattlePowerPopup;
    [NonSerialized] public GameObject CommonRule;
    [NonSerialized] public GameObject Chatting;
    [NonSerialized] public GameObject TreasureBox;
    [NonSerialized] public GameObject TreasureShop;
    /// <summary>
    /// Cached achievement data. When null, OpenAchievement asks the server first; Update resets it
    /// to null after a tracked server action, so the next open fetches fresh data.
    /// </summary>
    [NonSerialized] public JSONObject AchiveList;
    [NonSerialized] public GameObject MailReward;
    [NonSerialized] public GameObject DarkDungeon;
    [NonSerialized] public GameObject LevelUpAlram;
    [NonSerialized] public GameObject m_kGodWeapon;
    [NonSerialized] public GameObject PvpRewardPopup;
    [NonSerialized] public GameObject BigBenefitShopPopup;

    public bool bReloadCharacter;
    /// <summary>
    /// Set by CheckNewFlag when a recognised server action arrives. Update handles it once per
    /// frame: it refreshes side-button new marks, clears events and drops AchiveList, then clears
    /// the flag.
    /// </summary>
    public bool bCheckNewFlag;
    private bool bReEvent;
    /// <summary>
    /// Which event list window was last requested: 1 reward extend, 2 notice, 3 group event, 4
    /// update reward. Each value has its own cached list in GAME.
    /// </summary>
    public int m_iEventType;
    public string szGuildNameTemp = string.Empty;
    /// <summary>
    /// Maps buff ID to its remaining time. It is updated in place for known IDs and added to for
    /// new ones.
    /// </summary>
    private Dictionary<int, int> m_buffDic = new Dictionary<int, int>();
    private bool bInHome;
    private bool m_bTogCharWIndow;
    /// <summary>
    /// Marks that a window was opened through a direct jump rather than from the home menu.
    /// DelayDestroyLoadingScene and OpenBattleBridge consume it: when set it is cleared, otherwise
    /// DelayDestroyLoadingScene resets playSubMode to NONE.
    /// </summary>
    private bool m_bDirect;
    /// <summary>
    /// Store page opened by GoToShop through Application.OpenURL.
    /// </summary>
    public static string m_shopUrl = "https://play.google.com/store/apps/details?id=com.example.game";
    /// <summary>
    /// Shop type chosen most recently; OnClickBlackMarket sets it before requesting the common shop
    /// list.
    /// </summary>
    public CALRERO.SHOP_TYPE m_eShopType;
    public bool m_bHomeFriend;
    public bool m_bItemAction;
    public bool m_bRaidActive;
    public bool m_IsPartyInvite;

    /// <summary>
    /// Gate for Update. It is false while DelayedStart is running, so Update returns early; it is
    /// set true at the end of DelayedStart, by several close methods, and by Update itself when no
    /// tutorial is active.
    /// </summary>
    private bool bStart;
    /// <summary>
    /// Records that Start enabled the mission guide effect for an early-stage player.
    /// </summary>
    private bool m_bMissionGuide;
    /// <summary>
    /// When true, OpenBattleBridge only asks the server for PvP open times and returns. The bridge
    /// is built on a call made while this is false, and that call sets it back to true, so every
    /// entry goes through the request again.
    /// </summary>
    private bool m_bCheckOpenTime = true;

    /// <summary>
    /// True while a pending direct jump from GAME.UIID is in flight with the indicator shown. It is
    /// cleared when the target window opens or when the treasure shop closes.
    /// </summary>
    private bool m_bUIIDMove;

    public bool IsUIIDMove
    {
        get { return m_bUIIDMove; }
        set { m_bUIIDMove = value; }
    }

    /// <summary>
    /// The CheckCharacterMove coroutine that waits for the home character to arrive. It is stopped
    /// and replaced on each new click so two watchers never run together.
    /// </summary>
    private Coroutine m_kMoveCoroutine;
    /// <summary>
    /// Destination chosen by the last click: 0 opens the mission bridge, 1 opens the battle bridge
    /// once the character stops.
    /// </summary>
    private int m_iMoveIndex = 0;
    /// <summary>
    /// Write-only flag cleared by CloseShop.
    /// </summary>
    private bool m_bBagExtend;


    /// <summary>
    /// Pending shortcut target. DEFAULT means a normal open; other values make the bridge and
    /// mission code jump straight to a sub-window, and most close methods reset it to DEFAULT.
    /// </summary>
    private CALRERO.SHORTCUT_TYPE m_eShortCut;

    private GameObject m_CharEquip = null;
    private GameObject m_OtherGuildInof = null;
    /// <summary>
    /// Level-limit popup from OnClickGuildWarAlram. Any previous one is destroyed before a new one
    /// is made, so they never stack.
    /// </summary>
    private GameObject m_errorPopup;

    public bool IsBagExtend
    {
        set { m_bBagExtend = value; }
    }

    public CALRERO.SHORTCUT_TYPE ShortCutType
    {
        get { return m_eShortCut; }
        set { m_eShortCut = value; }
    }

    // For Friend
    public GameObject m_FriendInfo = null;

    /// <summary>
    /// Joystick input component added to the player object. SetJoystic destroys it and adds a fresh
    /// one whenever the player is replaced.
    /// </summary>
    private NGUI_Receiver m_NguiReceiver;
    private GUIText status;

    /// <summary>
    /// Local copy of GAME.UIID taken in DelayedStart. While it is not NONE, ColliderPanel is kept
    /// active; DelayedStart, the direct-open paths and OpenRaidBridge reset it to NONE.
    /// </summary>
    private CALRERO.UI_ID m_eUIID = CALRERO.UI_ID.NONE;
    private GameObject m_friendRequestPopup;
    //For Friend Req
    private List<Friend> m_friendRequestList = new List<Friend>();
    private int m_nRequestCnt;
    private bool m_bFriendRequest;

    public CALRERO.UI_ID UIID
    {
        get { return m_eUIID; }
        set { m_eUIID = value; }
    }

    public GameObject FriendRequestPopup
    {
        get { return m_friendRequestPopup; }
        set { m_friendRequestPopup = value; }
    }

    public List<Friend> FriendRequestList
    {
        get { return m_friendRequestList; }
    }

    public int RequestCnt
    {
        get { return m_nRequestCnt; }
        set { m_nRequestCnt = value; }
    }

    public bool IsFriendRequest
    {
        get { return m_bFriendRequest; }
        set { m_bFriendRequest = value; }
    }

    public bool IsCheckOpenTime
    {
        get { return m_bCheckOpenTime; }
        set { m_bCheckOpenTime = value; }
    }

    #region 싱글톤

    /// <summary>
    /// Instance registered by OnEnable. OnDisable clears it only if it still points here, so a
    /// newer enabled instance is not wiped; GetInstance returns null while none is enabled.
    /// </summary>
    private static AnimateUI _instance;

    private void OnEnable() {_instance = this;}
    private void OnDisable() {if(_instance == this) {_instance = null; } }

    public static AnimateUI GetInstance()
    {
        return _instance;
    }

    #endregion

    #region 기본이벤트

    /// <summary>
    /// Prepares the raid alarm effect's draw order and the camera before Start runs.
    /// </summary>
    private void Awake()
    {
        this.bInHome = true;

        RaidAlram.SetActive(true); //이놈은 꺼져있으면 아무 짓도 못하는 구나~! 그래서 강제로 초기화하기전에 킴.

        // Puts the raid effect's mesh and particle materials 20 render-queue steps above the alarm
        // sprite's material, so they draw on top of it; a sprite queue of 3000 gives the effects
        // 3020.
        RaidEffect.GetComponentInChildren<MeshRenderer>().renderer.material.renderQueue =
            RaidAlram.GetComponentInChildren<UISprite>().material.renderQueue + 20;
        RaidEffect.GetComponentInChildren<ParticleSystem>().renderer.material.renderQueue =
            RaidAlram.GetComponentInChildren<UISprite>().material.renderQueue + 20;

        // The alarm is hidden again right after its materials are read; RaidAlarmDelayCheck shows
        // it later.
        RaidAlram.SetActive(false);

        // Lets the device sleep according to the system setting.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        // On non-wide screens the first camera under CameraGroup gets its aspect-fitted viewport;
        // DelayDestroyLoadingScene repeats this after the loading screen is removed.
        if (!GAME.GetInstance().IsWideScreen)
        {
            CameraGroup.transform.GetChild(0).GetComponent<AspectUtility>().InitAspectUtility();
            CameraGroup.transform.GetChild(0).GetComponent<AspectUtility>().SetCameraRect();
        }
    }

    [UsedImplicitly]
    private void Start()
    {
        // In TEST play mode the whole home UI is switched off and nothing else in Start runs;
        // OnDisable then clears the singleton.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.TEST)
        {
            gameObject.SetActive(false);
            return;
        }

        // A pending direct jump shows the indicator at once; DelayedStart dispatches it after a
        // frame.
        if (GAME.GetInstance().UIID != CALRERO.UI_ID.NONE)
        {
            m_bUIIDMove = true;
            GAME.GetInstance().OpenIndicator(0);
        }

        if (!NetClient.GetInstance().IsSessionLogged)
        {
            NetClient.GetInstance().SendCSLogin();
        }

        // The spawner found in the scene replaces any inspector value; InitKASpawner below depends
        // on it.
        KaSpawner = FindObjectOfType(typeof(KASpawner)) as KASpawner;

        BigBenefitShop.BackgroundRetrieveData();

        // Chooses the first character with bEquipFlag set. For flags [false, true, true] the index
        // is 1; if none is flagged it stays 0.
        int iDefaultChar = 0;
        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].bEquipFlag)
            {
                iDefaultChar = i;
                break;
            }
        }
        GAME.GetInstance().accountInfo.nSelectedCharIndex = iDefaultChar;

        // Outside scenario mode the player and joystick are set up, and the town's virtual
        // characters come from the cached list or, when that list is empty, from a server request.
        if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.SCENARIO)
        {
            InitKASpawner();

            if (GAME.GetInstance().kVirtrualCharList.Count == 0)
            {
                //가상 케릭터 요청
                UINetManager.GetInstance().RequestTownUserList(GAME.GetInstance().accountInfo.accountID);
            }
            else
            {
                SetVritualCharacter();
            }
        }


        HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();

        // Both session start times are stored as whole seconds since the game started.
        GAME.GetInstance().StartPveTime = (int)Time.time;
        GAME.GetInstance().StartPvpTime = (int)Time.time;

        NetClient.GetInstance().DestroyAudioListenerInAdditiveLoading();

        HomeUpperBtn.SetAllUpperMenu();

        GAME.GetInstance().ClearAllEvent();

        // A refresh packet saved from an earlier web response is processed again now that the home
        // scene exists.
        if (GAME.GetInstance().m_kRefleshWabPacket != null)
        {
            UINetManager.GetInstance().PerformCheckRefresh(GAME.GetInstance().m_kRefleshWabPacket);
        }

        if (GAME.GetInstance().m_bLogin)
        {
            SDK.Plugin.GetInstance().MobileSDK_ShowAD();
        }

        // The server clock stays hidden until CoDisplayServerTime sees a nonzero client time.
        ServerTimeObj.SetActive(false);
        StartCoroutine( CoDisplayServerTime(ServerTimeObj, ServerTimeLabel));

        // For these four tutorial steps the step is pushed back by 2 and queued at the front of
        // the active list, then the current step is replaced by 999999. With step 13002, 13000 is
        // inserted at index 0.
        if (TutorialManager.GetInstance().m_bIsTutorial)
        {
            //보상이 내포되어 있는곳이 아니면 한스텝 밀어줌
            if (GAME.GetInstance().m_iTutorialStep == 13002 ||
                GAME.GetInstance().m_iTutorialStep == 15002 ||
                GAME.GetInstance().m_iTutorialStep == 18002 ||
                GAME.GetInstance().m_iTutorialStep == 20002)
            {
                GAME.GetInstance().m_iTutorialStep = GAME.GetInstance().m_iTutorialStep - 2;
                TutorialManager.GetInstance().m_ActiveTutorialList.Insert(0, GAME.GetInstance().m_iTutorialStep);
                GAME.GetInstance().m_iTutorialStep = 999999;
            }
        }

        //튜토리얼 초기화
        if (!TutorialManager.GetInstance().InitTutorial(GAME.GetInstance().m_iTutorialStep, GAME.GetInstance().UIID))
        {
            StartCoroutine(DelayedStart());
        }
        else
        {
            GAME.GetInstance().m_bLogin = false;
        }


        m_kDirectEffect.gameObject.SetActive(false);
        int nLastClearStageID = GAME.GetInstance().missionChecker.LastClearStageID;

        // Players whose last cleared stage is between 2 and 20 and who have no entry for key 2 in
        // DarkDungeonInfoDic get the mission guide effect.
        if (GAME.GetInstance().missionChecker.LastClearStageID >= 2 &&
            GAME.GetInstance().missionChecker.LastClearStageID <= 20)
        {
            if (!GAME.GetInstance().missionChecker.DarkDungeonInfoDic.ContainsKey(2))
            {
                m_kDirectEffect.gameObject.SetActive(true);
                m_kDirectEffect.InitMissionGuide();
                m_bMissionGuide = true;
            }
        }
    }

    /// <summary>
    /// Hands the cached virtual character list to HomeVpcManager; an empty list leaves the manager
    /// untouched.
    /// </summary>
    public void SetVritualCharacter()
    {
        int nCount = GAME.GetInstance().kVirtrualCharList.Count;
        if (nCount > 0)
        {
            HomeVpcManager.GetInstance().SetVirtualData(GAME.GetInstance().kVirtrualCharList);
        }
    }

    /// <summary>
    /// Runs one frame after Start so the scene's UI is built before windows are opened. It
    /// dispatches any pending UI_ID, then settles ColliderPanel and re-enables Update.
    /// </summary>
    private IEnumerator DelayedStart()
    {

        // Keeps Update idle until this coroutine finishes.
        bStart = false;

        yield return new WaitForEndOfFrame();

        SetBuffIcon();

        //gmcc 채팅창
        if (NetClient.GetInstance().bNeedGMCCOpenHome)
        {
            // A GM chat window requested by the network layer is opened once here, stored as
            // Chatting, and its request flag is cleared.
            var go = (GameObject)ResManager.Instance.Load("UI/UI_Chat_S");
            go.transform.parent = this.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            go.GetComponent<UIChatControl>().SetGmccMode((int)EGMCCChat.eGMCCChatEnter);
            GetInstance().Chatting = go;
            NetClient.GetInstance().bNeedGMCCOpenHome = false;
        }

        // Cases that set resetUIID false leave GAME.UIID in place after their window opens.
        // OpenBattleBridge, for one, reads PVP_RUBY_BATTLE and PVP_RANKING_TEAM from it to choose
        // the lobby once the bridge is really built.
        bool resetUIID = true;
        m_eUIID = GAME.GetInstance().UIID;
        if (GAME.GetInstance().UIID != CALRERO.UI_ID.NONE)
        {
            switch (GAME.GetInstance().UIID)
            {
                case CALRERO.UI_ID.ACHIEVEMENT:
                    OpenAchievement();
                    break;
                case CALRERO.UI_ID.SHOP:
                    OpenShop(CALRERO.RegularShopTabs.Ruby);
                    break;
                case CALRERO.UI_ID.SHOP_TICKET:
                    resetUIID = false;
                    OpenShop(CALRERO.RegularShopTabs.Ticket);
                    break;
                case CALRERO.UI_ID.SHOP_RUBY:
                    resetUIID = false;
                    OpenShop(CALRERO.RegularShopTabs.Ruby);
                    break;
                case CALRERO.UI_ID.SHOP_GOLD:
                    resetUIID = false;
                    OpenShop(CALRERO.RegularShopTabs.Gold);
                    break;
                case CALRERO.UI_ID.SHOP_KEY:
                    resetUIID = false;
                    OpenShop(CALRERO.RegularShopTabs.Key);
                    break;
                case CALRERO.UI_ID.SHOP_ETC:
                    resetUIID = false;
                    OpenShop(CALRERO.RegularShopTabs.Other);
                    break;
                case CALRERO.UI_ID.INVEN:
                    OpenArmorWindow();
                    // Removes the loading screen only after the inventory's slide-in tween has
                    // finished.
                    StartCoroutine(DelayDestroyLoadingScene(Inventory.GetComponentInChildren<TweenPosition>().duration));
                    break;
                case CALRERO.UI_ID.MAIL:
                    OpenMail();
                    break;
                case CALRERO.UI_ID.PVP_RANKING_FREE:
                    OpenBattleFree_Direct();
                    break;
                case CALRERO.UI_ID.PVP_RANKING_1VS1:
                    OpenBattle1VS1_Direct();
                    break;
                case CALRERO.UI_ID.PVP_RANKING_TEAM:
                    resetUIID = false;
                    OpenBattleGuild_Direct();
                    break;
                case CALRERO.UI_ID.FRIEND:
                    UINetManager.GetInstance().RequestFriendCharInfo(
                        GAME.GetInstance().accountInfo.accountID, UINetManager.GetInstance().FriendAID,
                        CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1, UINetManager.GetInstance().strFriendName);
                    break;
                case CALRERO.UI_ID.GLOBAL_FRIEND:
                    // The web server address is switched to the other player's server just for
                    // this request, then restored so later requests go to the usual server.
                    string backupIP = GAME.GetInstance().Server.WebServer;

                    GAME.GetInstance().Server.WebServer = NetClient.GetInstance().GetOtherPlayerWebIP();

                    UINetManager.GetInstance().RequestFriendCharInfo(
                        GAME.GetInstance().accountInfo.accountID, UINetManager.GetInstance().FriendAID,
                        CALRERO.FRIEND_LIST_TYPE.BATTLE_1VS1_GLOBAL, UINetManager.GetInstance().strFriendName);

                    GAME.GetInstance().Server.WebServer = backupIP;

                    break;
                case CALRERO.UI_ID.PVP_PARTY:
                    OpenBattleParty_Direct();
                    break;
                // Soul opening does not wait on a tween here, so the loading screen is removed
                // after a fixed 0.3 seconds.
                case CALRERO.UI_ID.SOUL:
                    OnClickSoul();
                    StartCoroutine(DelayDestroyLoadingScene(0.3f));
                    break;
                case CALRERO.UI_ID.PVP_RUBY_BATTLE:
                    resetUIID = false;
                    OpenRubyBattle_Direct();
                    break;
                case CALRERO.UI_ID.ELITE_DUNGEON:
                    // Play mode is set before the request so the response is handled as an elite
                    // dungeon entry.
                    GAME.GetInstance().playMode = CALRERO.PLAY_MODE.ELITE;
                    UINetManager.GetInstance().OnReqEliteDungeonOpen(GAME.GetInstance().accountInfo.accountID);
                    break;
                case CALRERO.UI_ID.SCENARIO:
                    GAME.GetInstance().playMode = CALRERO.PLAY_MODE.SCENARIO;
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID );
                    break;
                case CALRERO.UI_ID.SCENARIO_SHORCUT:
                    ShortCutType = CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON;
                    GAME.GetInstance().playMode = CALRERO.PLAY_MODE.SCENARIO;
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    break;
                // Unlike SCENARIO_SHORCUT, this case leaves playMode unchanged and relies on the
                // shortcut type alone.
                case CALRERO.UI_ID.DARK_DUNGEON:
                    ShortCutType = CALRERO.SHORTCUT_TYPE.DARK_DUNGEON;
                    UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    break;
                case CALRERO.UI_ID.LOM:
                    OpenLOM_Direct();
                    break;
                case CALRERO.UI_ID.GACHA:
                    OpenTreasureBoxPopup();
                    break;
                case CALRERO.UI_ID.TREASURE_SHOP:
                    RequestTreasureShopList();
                    break;
                case CALRERO.UI_ID.EXPEDITION_DUNGEON:
                    UINetManager.GetInstance().OnReqGoldExpedition_lobby(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, false);
                    break;
                default:
                    break;
            }

            // Ordinary jumps are one-shot, so GAME.UIID is cleared to stop them from firing again.
            if( resetUIID )
                GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
        {
            UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.RAID)
        {
            OpenRaidBridge(true);
        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE)
        {
            m_bDirect = true;
            UINetManager.GetInstance().OnReqEliteDungeonOpen(GAME.GetInstance().accountInfo.accountID);
        }

        CheckDailyList();

        // 액션 튜토리얼 돌고 있는 경우 제외
        bool bFlag = TutorialManager.GetInstance().CheckPlayingTutorial();

        // Incoming friend requests from the refresh packet are shown only when no action tutorial
        // is playing, so a popup does not cover it.
        if (!bFlag && GAME.GetInstance().m_kRefleshWabPacket != null)
        {
            JSONObject kFriendInfo = GAME.GetInstance().m_kRefleshWabPacket.result.Get("request_friend_list");
            if (kFriendInfo != null)
            {
                UINetManager.GetInstance().CheckRefleshFriendInfo(kFriendInfo);
            }
        }

        //이 밑이 아니라 이게 맞아
        bFlag = m_eUIID != CALRERO.UI_ID.NONE ? true : bFlag;
        ColliderPanel.SetActive(bFlag);
        

        //여기 밑에 있으면 튜토리얼 막아짐
        m_eUIID = CALRERO.UI_ID.NONE;
        bStart = true;
    }

    /// <summary>
    /// Builds the pobing shop popup and passes the arguments straight to it.
    /// </summary>
    public void OpPobing(int index, JSONObject jobj, bool bfirst)
    {
        GameObject go = CreatePrefab("UI_ShopPobing");
        go.GetComponent<ShopPobing>().init(index, jobj, bfirst);
    }

    [NonSerialized]
    public GameObject BuyEvent;

    /// <summary>
    /// Keeps the buy-event popup in BuyEvent so SetFriendReqUI can hide and show it around the
    /// friend info screen.
    /// </summary>
    public void CreateBuyEvent(bool bfirst = true)
    {
        BuyEvent = CreatePrefab("UI_BuyEvent");
        BuyEvent.GetComponent<BuyEvent>().InitBuyEvent(bfirst);
    }

    /// <summary>
    /// Decides whether the attendance button shows and whether the update-reward window opens or
    /// its button is hidden.
    /// </summary>
    public void CheckDailyList()
    {
        //meta에서 가져온 데일리 리스트가 회수보다 크다면 버튼이 안보임
        bool bCheckCount = GAME.GetInstance().m_kEventDailyList["count_list"].Count <= GAME.GetInstance().nDailyCheckCount;
        // For a daily list of 7 entries, a check count of 7 hides the button and 6 shows it.
        if (bCheckCount) { m_kAttendBtn.SetActive(false); }
        else { m_kAttendBtn.SetActive(true); }

        //갱신 보상에서 처리 해야 할 것 (둘중 하나)---------------------------
        //1. 갱신보상 페이지로 나왔으나 보상 확인이 안된 경우. 
        //2. 구 버전임에도 보상이 나오지 않아서 하면 안되는 경우. 
        if ((GAME.GetInstance().is_NewVersion && !GAME.GetInstance().is_Loginstate) ||
            (GAME.GetInstance().is_GotUpdateReward && !GAME.GetInstance().is_UpdateRewardOldVersion &&
             !GAME.GetInstance().is_Loginstate))
        {
            // In these two states the update-reward button is removed and the side buttons are
            // repacked.
            DisabledUpdateBtn();
        }
        else if (GAME.GetInstance().m_bLogin)
        {
            // On a fresh login the update-reward window opens only when the login state is set;
            // otherwise the button is removed.
            GAME.GetInstance().is_UpdateBefore = true;

            if (!GAME.GetInstance().is_Loginstate)
            {
                DisabledUpdateBtn();
            }
            else
            {
                OpenUpdateReward();
            }
        }
    }

    // 갱신보상
    public void DisabledUpdateBtn()
    {
        SideFuncBtn.UpdateRewardBtn.gameObject.SetActive(false);

        ArrangeSideButton();
    }

    /// <summary>
    /// Repacks the side buttons. It does nothing if SideFuncBtn is missing or destroyed, since
    /// Unity treats a destroyed object as false.
    /// </summary>
    public void ArrangeSideButton()
    {
        if (!SideFuncBtn)
            return;

        SideFuncBtn.ArrangeButtons();
    }

    #endregion

    #region 로비

    #region 캐릭터 스폰 , 조이스틱 , 버프아이콘 , 라이드 체크
    /// <summary>
    /// Asks the server every 60 seconds whether a boss raid is active on the current chat channel.
    /// It loops until the coroutine is stopped or this object is disabled.
    /// </summary>
    IEnumerator RaidActiveCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(60.0f);
            UINetManager.GetInstance().RequestBossRaidActiveCheck(GAME.GetInstance().accountInfo.accountID, NetClient.GetInstance().chatChannelID);
            continue;
        }
    }

    /// <summary>
    /// Respawns the selected character and refreshes its info panel after a character switch.
    /// </summary>
    public void DoCharacterChanged()
    {
        CharacterSpawn.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);
        HomeCharacterInfo.GetComponent<CharacterBaseInfo>().SetBaseInfo();
    }

    /// <summary>
    /// Call order matters: the spawner creates GAME's Player, the joystick receiver is attached to
    /// that player, the UI character is spawned, the joystick buttons are pointed at the player,
    /// and HomeCharacter is bound last.
    /// </summary>
    public void InitKASpawner()
    {
        KaSpawner.InitKASpawner();

        m_NguiReceiver = GAME.GetInstance().Player.gameObject.AddComponent<NGUI_Receiver>();
        m_NguiReceiver.setJoyStick(JoyStickSprite);


        CharacterSpawn.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);

        UIButtonMessage[] btn = JoyStick.GetComponentsInChildren<UIButtonMessage>();

        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].target = GAME.GetInstance().Player.gameObject;
        }

        // Reuses an existing HomeCharacter on this object and adds one only when none is present.
        m_kHomeCharacter = gameObject.GetComponent<HomeCharacter>();
        if (m_kHomeCharacter == null)
        {
            m_kHomeCharacter = gameObject.AddComponent<HomeCharacter>();
        }

        m_kHomeCharacter.SetCharacter(GAME.GetInstance().Player.gameObject);
    }

    /// <summary>
    /// Rebinds the joystick to the current player. The old receiver is destroyed immediately so two
    /// receivers never read the same joystick.
    /// </summary>
    public void SetJoystic()
    {
        if (m_NguiReceiver != null)
        {
            DestroyImmediate(m_NguiReceiver);
        }
        m_NguiReceiver = GAME.GetInstance().Player.gameObject.AddComponent<NGUI_Receiver>();
        m_NguiReceiver.setJoyStick(JoyStickSprite);


        UIButtonMessage[] btn = JoyStick.GetComponentsInChildren<UIButtonMessage>();

        for (int i = 0; i < btn.Length; i++)
        {
            btn[i].target = GAME.GetInstance().Player.gameObject;
        }
    }

    public void SetBuffIcon()
    {
    }

    /// <summary>
    /// Records the buff's time, then finds its slot by counting entries while enumerating the
    /// dictionary. With {101: 30, 205: 60}, refreshing 205 lands on count 1 and initialises
    /// BuffIcon[1].
    /// </summary>
    public void RefreshBuffIcon(int nBuffID, int nBuffTime)
    {
        if (m_buffDic.ContainsKey(nBuffID))
        {
            m_buffDic[nBuffID] = nBuffTime;
        }
        else if (!m_buffDic.ContainsKey(nBuffID))
        {
            m_buffDic.Add(nBuffID, nBuffTime);
        }

        int count = 0;
        foreach (KeyValuePair<int, int> _data in m_buffDic)
        {
            if (nBuffID == _data.Key)
            {
                BuffIcon[count].SetActive(true);

                // The icon fades back in only when no shop window is open.
                if (Shop == null)
                {
                    BuffIcon[count].GetComponent<TweenAlpha>().PlayReverse();
                }

                BuffIcon[count].GetComponent<BuffIcon>().InitBuffIcon(_data.Key, _data.Value);
            }
            count++;
        }
    }

    #endregion

    #region 인벤토리

    public void OpenArmorWindow()
    {
        OpenInventory(CALRERO.INVEN_TYPE.INVEN_ARMOR, 0, 0);
    }

    /// <summary>
    /// Opens the inventory on the armor or weapon side after the tutorial gate, hides or slides
    /// aside any window already open, and starts the character's UI animation. CloseInventory
    /// reverses these steps.
    /// </summary>
    public void OpenInventory(CALRERO.INVEN_TYPE eInvenType, int tabIndex = 0, int subTabIndex = 0)
    {
        if (eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
        {
            // Tutorial gate: the first call stores this method as the tutorial's delegate and a
            // second call clears it. If CheckOpen for step 13100 fails, the call stops here; on
            // success the delegate is cleared.
            if (TutorialManager.GetInstance().m_kDelegateFunc == null)
                TutorialManager.GetInstance().m_kDelegateFunc = OpenArmorWindow;
            else
                TutorialManager.GetInstance().m_kDelegateFunc = null;
            if (!TutorialManager.GetInstance().CheckOpen(13100))
                return;
            else
            {
                TutorialManager.GetInstance().m_kDelegateFunc = null;
                HomeUpperBtn.SetUsedPointBtns();
            }
        }
        else
        {
            // Weapon and other inventory types use the same gate with step 15100.
            if (TutorialManager.GetInstance().m_kDelegateFunc == null)
                TutorialManager.GetInstance().m_kDelegateFunc = OpenWeaponWindow;
            else
                TutorialManager.GetInstance().m_kDelegateFunc = null;
            if (!TutorialManager.GetInstance().CheckOpen(15100))
                return;
            else
            {
                TutorialManager.GetInstance().m_kDelegateFunc = null;
                HomeUpperBtn.SetInvenPointBtns();
            }
        }

        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        // The UI pawn turns back to its original facing so the inventory shows it front-on.
        Pawn pawn = CharacterSpawn.Player.GetComponentInChildren<Pawn>();
        pawn.GetComponent<CharacterTouch>().ReturnOriRotation();
        GAME.GetInstance().OpenIndicator(1);
        // Disables the joystick's collider so the player cannot move while the window is open.
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        Inventory = CreatePrefab("UI_Inventory");
        Inventory.GetComponent<InventoryControl>().InitInventory(eInvenType, tabIndex, subTabIndex);

        PlayForward(CALRERO.UI_ANIMATION.UIPAWN_SOLO);
        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        //모드 브릿지가 있다면
        if (ModeBridgeControl.GetInstance() != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

            InventoryControl.GetInstance().BlackBG.SetActive(false);
            PlayForward(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);

            if (MissionControl.GetInstance() != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.MISSION_INFO);
                PlayReverse(CALRERO.UI_ANIMATION.MISSION_MAP);
            }
            if (DarkDungeonControl.GetInstance() != null)
            {
                DarkDungeonControl.GetInstance().BlackBG.SetActive(false);
                PlayReverse(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
            }
            if (EliteDungeon != null)
            {
                EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(false);
                PlayReverse(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
            }
        }
        else
        {
            if (DarkDungeonControl.GetInstance() != null)
            {
                DarkDungeonControl.GetInstance().BlackBG.SetActive(false);
                PlayReverse(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
            }
            if (EliteDungeon != null)
            {
                PlayForward(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
                EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(false);
                PlayReverse(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
            }
        }

        if (m_kEventWindow != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.EVENT_LIST_MOVE);
        }
        if (Achievement != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
        }


        // An open soul window shifts aside and its equip popups lose their dark backgrounds while
        // the inventory is shown; CloseInventory turns them back on.
        if (SoulControl.GetInstance() != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.SHOP_MOVE);
            SoulControl.GetInstance().BlackBG.SetActive(false);

            if (SoulInfoControl.GetInstance().SoulEquipPopup != null)
            {
                SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject
                    .SetActive(false);
            }
            if (SoulInfoControl.GetInstance().SoulEquipSubPopup != null)
            {
                SoulInfoControl.GetInstance().SoulEquipSubPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject
                    .SetActive(false);
            }
        }

        if (m_kGodWeapon != null)
        {
            m_kGodWeapon.GetComponent<GodWeapon>().OpenInventory();
            PlayReverse(CALRERO.UI_ANIMATION.GOD_WEAPON);
        }

        m_bTogCharWIndow = false;
        // The indicator stays until the inventory's slide-in has finished. The animator flag
        // "bB2A" is raised for the same time, and DelayStopAnim then clears it.
        StartCoroutine(DelayDestroyIndicator(Inventory.GetComponentInChildren<TweenPosition>().duration));
        MoveAnim("bB2A", true, Inventory.GetComponentInChildren<TweenPosition>().duration);

        if (m_kMail != null)
        {
            m_kMail.SetActive(false);
        }

        if (CharacterSpawn.m_kLightPrefab != null)
            CharacterSpawn.m_kLightPrefab.SetActive(true);

        // Moves the chat button to layer 13 while the inventory is open; CloseInventory returns it
        // to 5.
        NGUITools.SetLayer(SideFuncBtn.ChatBtn.gameObject, 13);
    }

    public void OpenWeaponWindow()
    {
        OpenInventory(CALRERO.INVEN_TYPE.INVEN_WEAPON, 0, 0);
    }

    #endregion

    #region 길드

    [UsedImplicitly]
    public void OnClickGuild()
    {
        OpenGuildMain();
    }

    /// <summary>
    /// Creates the guild window, switches the upper bar to contribution points, and requests guild
    /// info with an empty name.
    /// </summary>
    public void OpenGuildMain()
    {
        Guild = CreatePrefab("UI_GUILD");
        HomeUpperBtn.SetContributionPointGroup();
        UINetManager.GetInstance().OnReqGuildInfo(string.Empty);

        PlayForward(CALRERO.UI_ANIMATION.GUILD_MAIN);
        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
    }

    /// <summary>
    /// Disables every collider in the guild window first so nothing can be clicked during the
    /// slide-out. Friend and other-guild panels are destroyed at once, and the guild window is
    /// destroyed after its tween.
    /// </summary>
    public void CloseGuildMain(bool bShortCutReset = true)
    {
        BoxCollider[] boxArr = Guild.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxArr.Length; i++)
        {
            boxArr[i].enabled = false;
        }

        if (m_FriendInfo != null)
        {
            DestroyImmediate(m_FriendInfo);
        }
        if (m_OtherGuildInof != null)
        {
            DestroyImmediate(m_OtherGuildInof);
        }

        PlayReverse(CALRERO.UI_ANIMATION.GUILD_MAIN);
        StartCoroutine(DestroyUIPrefab(Guild));

        if(bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        HomeUpperBtn.SetAllUpperMenu();
    }

    /// <summary>
    /// Works only while the guild window exists. The other-guild panel is created once under it and
    /// then reinitialised with each new JSON.
    /// </summary>
    public void OpenOtherGuildInfo(JSONObject json)
    {
        if (Guild != null)
        {
            if (m_OtherGuildInof == null)
            {
                m_OtherGuildInof = CreatePrefab("UI_OtherGuildInfo", Guild.transform);
            }

            PlayForward(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
            PlayForward(CALRERO.UI_ANIMATION.GUILD_OTHER_GUILD_INFO);
            m_OtherGuildInof.GetComponentInChildren<UIGuildInfo>().InitOtherGuildInfo(json);
        }
    }

    public void CloseOtherGuildInfo()
    {
        PlayReverse(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
        PlayReverse(CALRERO.UI_ANIMATION.GUILD_OTHER_GUILD_INFO);

        StartCoroutine(DestroyUIPrefab(m_OtherGuildInof));
    }

    #endregion

    #region 길드 3대3

    /// <summary>
    /// Creates the 3v3 team window once and lifts the chat button to layer 12;
    /// CloseGuildWarTeamMake puts it back on layer 5.
    /// </summary>
    public void OpenGuildWarTeamMake()
    {
        if (m_GuildWarTeamMake == null)
            m_GuildWarTeamMake = CreatePrefab("UI_GuildWarTeamMake");

        NGUITools.SetLayer(SideBtnControl.GetInstance().ChatBtn.gameObject, 12);

        PlayForward(CALRERO.UI_ANIMATION.GUILD_WAR_MAKE);
    }

    /// <summary>
    /// When the session closes while the team window is up, the player is told the team was
    /// cancelled and the window is closed.
    /// </summary>
    public void CloseGuildWarBySessionClosed()
    {
        if (m_GuildWarTeamMake)
        {
            NetClient.GetInstance().ShowMsgPopupByStringMsg(Data.GetString_MSG("STRING_MSG_GUILD_G3VS3_TEAMCANCEL"));
            CloseGuildWarTeamMake();
        }
    }

    public void CloseGuildWarTeamMake()
    {
        DestroyObject(m_GuildWarTeamMake);

        NGUITools.SetLayer(SideBtnControl.GetInstance().ChatBtn.gameObject, 5);
    }

    #endregion

    #region 친구

    #region 친구 리스트

    /// <summary>
    /// Only requests the friend list; OpenFriend builds the window from a list.
    /// </summary>
    public void OnClickFriend()
    {
        UINetManager.GetInstance().RequestFriendList(GAME.GetInstance().accountInfo.accountID);
    }

    /// <summary>
    /// Locks the joystick, creates the friend window, fills it from the list and slides it in.
    /// </summary>
    public void OpenFriend(List<Friend> friendList)
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        CreatePrefab("UI_Friend");
        FriendControl.GetInstance().InitFriend(friendList);

        PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
    }

    #endregion

    #region 친구 리스트 -> 친구 정보

    /// <summary>
    /// The first call hides other open windows, clears the upper menu and creates the info panel;
    /// later calls only refill it. A friend opened from the home request popup hides that popup,
    /// and one opened from chat slides the chat away; CloseFriendInfo undoes both.
    /// </summary>
    public void OpenFriendInfo(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType)
    {
        if (m_FriendInfo == null)
        {
            SetFriendReqUI(true);

            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

            HomeUpperBtn.DestroyMenu();

            m_FriendInfo = CreatePrefab("UI_FriendInfo");

            if (eType == CALRERO.FRIEND_LIST_TYPE.HOME_REQUEST_LIST)
            {
                if (m_friendRequestPopup != null)
                {
                    m_friendRequestPopup.SetActive(false);
                }
            }
            else if (eType == CALRERO.FRIEND_LIST_TYPE.CHAT)
            {
                PlayForward(CALRERO.UI_ANIMATION.CHAT_MOVE);
            }

            if (MissionControl.GetInstance() != null)
            {
                MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
            }

            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }
        else if (m_FriendInfo != null)
        {
            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }

        PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
    }

    /// <summary>
    /// Variant for direct jumps. It also hides the main ranking window, and when m_bDirect is set
    /// it removes the loading screen once the panel's tween ends.
    /// </summary>
    public void OpenFriendInfo_Direct(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType, bool bGlobalFriend = false)
    {
        if (m_FriendInfo == null)
        {
            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

            HomeUpperBtn.DestroyMenu();

            m_FriendInfo = CreatePrefab("UI_FriendInfo");

            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType, bGlobalFriend);

            PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
            PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);

            if (Ranking.GetInstance() != null)
            {
                Ranking.GetInstance().gameObject.SetActive(false);
            }

            if (m_bDirect)
            {
                StartCoroutine(DelayDestroyLoadingScene(m_FriendInfo.GetComponentInChildren<TweenPosition>().duration));
            }
        }
        else if (m_FriendInfo != null)
        {
            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }
    }

    /// <summary>
    /// Raid variant; it adds the RAID_FRIEND_INFO tween group, which CloseFriendInfo_Raid reverses.
    /// </summary>
    public void OpenFriendInfo_Raid(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType)
    {
        if (m_FriendInfo == null)
        {
            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

            HomeUpperBtn.DestroyMenu();

            m_FriendInfo = CreatePrefab("UI_FriendInfo");

            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);

            PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
            PlayForward(CALRERO.UI_ANIMATION.RAID_FRIEND_INFO);
            PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        }
        else if (m_FriendInfo != null)
        {
            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }
    }

    /// <summary>
    /// Guild variant, used only while the guild window exists. The panel is parented under the
    /// guild window so it goes away with it, and the tween group is chosen by list type: guild,
    /// other guild or guild war.
    /// </summary>
    public void OpenFriendInfo_Guild(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType)
    {
        if (Guild != null)
        {
            if (m_FriendInfo == null)
            {
                SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

                HomeUpperBtn.DestroyMenu();

                m_FriendInfo = CreatePrefab("UI_FriendInfo", Guild.transform);

                m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);

                PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);

                if (eType == CALRERO.FRIEND_LIST_TYPE.GUILD)
                {
                    PlayForward(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
                }
                else if (eType == CALRERO.FRIEND_LIST_TYPE.OTHER_GUILD)
                {
                    PlayForward(CALRERO.UI_ANIMATION.GUILD_OTHER_FRIEND);
                }
                else if (eType == CALRERO.FRIEND_LIST_TYPE.GUILD_WAR)
                {
                    PlayForward(CALRERO.UI_ANIMATION.GUILD_WAR_FRIEND);
                }
            }
            else if (m_FriendInfo != null)
            {
                m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
            }
        }
    }

    /// <summary>
    /// Lord-of-master variant, parented under m_LOMLoby. It hides BATTLE_MAIN, and
    /// CloseFriendInfo_LOM plays BATTLE_MAIN forward again.
    /// </summary>
    public void OpenFriendInfo_LOM(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType)
    {
        if (m_FriendInfo == null)
        {
            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

            HomeUpperBtn.DestroyMenu();


            m_FriendInfo = CreatePrefab("UI_FriendInfo", m_LOMLoby.transform);

            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);

            PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
            PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        }
        else if (m_FriendInfo != null)
        {
            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }
    }

    /// <summary>
    /// Guild-war variant. It swaps the team-making view for the team list while the panel is shown;
    /// CloseFriendInfo_GuildWar swaps them back.
    /// </summary>
    public void OpenFriendInfo_GuildWar(Friend friendData, CALRERO.FRIEND_LIST_TYPE eType)
    {
        if (m_FriendInfo == null)
        {
            SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

            HomeUpperBtn.DestroyMenu();

            m_FriendInfo = CreatePrefab("UI_FriendInfo", transform);

            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);

            PlayForward(CALRERO.UI_ANIMATION.FRIEND_MOVE);
            PlayForward(CALRERO.UI_ANIMATION.GUILD_WAR_FRIEND);

            PlayReverse(CALRERO.UI_ANIMATION.GUILDWAR_TEAMMAKE);
            PlayForward(CALRERO.UI_ANIMATION.GUILDWAR_TEAMLIST);
        }
        else if (m_FriendInfo != null)
        {
            m_FriendInfo.GetComponent<FriendInfoControl>().InitFriendInfo(friendData, eType);
        }
    }

    #endregion

    #endregion

    #region 상점

    [UsedImplicitly]
    public void OnClickOpenShop()
    {
        OpenShop();
    }

    [UsedImplicitly]
    public void OnTreasureBoxBtn()
    {
        // When the inventory is full, the check shows its own notice and the gacha is not opened.
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        OpenTreasureBoxPopup();
    }

    /// <summary>
    /// Opens the regular shop on the given tab. Inside the guild window the shop has no black
    /// background and the guild friend tween is reversed; over the treasure shop, that shop slides
    /// aside.
    /// </summary>
    public void OpenShop(CALRERO.RegularShopTabs tab = CALRERO.RegularShopTabs.Ruby)
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        Shop = CreatePrefab("UI_Shop");
        Shop.GetComponent<ShopControl>().InitShop(tab);

        HomeUpperBtn.SetUsedPointBtns();

        PlayForward(CALRERO.UI_ANIMATION.SHOP_MOVE);

        if (Guild != null)
        {
            GetInstance().PlayReverse(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
            Shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
        }
        else if (TreasureShop != null)
        {
            GetInstance().PlayForward(CALRERO.UI_ANIMATION.TREASURE_SHOP);
        }

        // When the shop was reached during an additive scene load, the loading screen is removed
        // after 0.3 seconds.
        if (GAME.GetInstance().bAdditiveLoading)
        {
            StartCoroutine(DelayDestroyLoadingScene(0.3f));
        }
    }

    /// <summary>
    /// Opens the gacha window over a world-map background. It also ends any pending direct jump,
    /// since this is one of its targets.
    /// </summary>
    public void OpenTreasureBoxPopup()
    {
        GetInstance().IsUIIDMove = false;
        GAME.GetInstance().CloseIndicator();

        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        // Sinks the chat panels to depth -1 so the gacha covers them; CloseTreasureGacha restores
        // depth 2.
        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;

        TreasureBox = CreatePrefab("UI_Gacha");
        GachaControl gacha = TreasureBox.GetComponent<GachaControl>();
        int vipGrade = GAME.GetInstance().accountInfo.nVipGrade;
        gacha.InitGacha(vipGrade);

        HomeUpperBtn.SetUsedPointBtns();


        Background.SetChangedSpriteInWorldMap("Senario_Atlas_BG2", "home_bg");
        Background.EnableWorldMapBG(true, true);

        PlayForward(CALRERO.UI_ANIMATION.TREASURE_GACHA);
        PlayForward(CALRERO.UI_ANIMATION.TREASURE_GACHA_MAIN);

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
    }

    /// <summary>
    /// Closes the gacha window and restores chat, joystick, menu and background. When ColliderPanel
    /// is still active from a direct jump, it is hidden and the login flow in CheckDailyList runs
    /// again with m_bLogin set.
    /// </summary>
    public void CloseTreasureGacha()
    {
        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;

        bStart = true;

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;
        HomeUpperBtn.SetAllUpperMenu();
        PlayReverse(CALRERO.UI_ANIMATION.TREASURE_GACHA);
        PlayReverse(CALRERO.UI_ANIMATION.TREASURE_GACHA_MAIN);

        Background.EnableWorldMapBG(false, true);

        GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        StartCoroutine("DestroyUIPrefab", TreasureBox);

        if (ColliderPanel.activeSelf)
        {
            ColliderPanel.SetActive(false);
            GAME.GetInstance().m_bLogin = true;
            CheckDailyList();
            m_kDirectEffect.SetBtnEffect();
        }


    }

    /// <summary>
    /// Uses the cached treasure shop list when there is one; otherwise it asks the server for it.
    /// </summary>
    public void RequestTreasureShopList()
    {
        if (GAME.GetInstance().TreasureShopList == null)
        {

            UINetManager.GetInstance().OnRequestTreasureShopList(GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
        else
        {
            OpenTreasureShop();
        }
    }

    /// <summary>
    /// The treasure shop window is created only once and then reused.
    /// </summary>
    public void OpenTreasureShop()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;
        GetInstance().IsUIIDMove = false;

        if (TreasureShop == null)
        {
            TreasureShop = CreatePrefab("UI_TreasureShop");
        }

        HomeUpperBtn.SetUsedPointBtns();
        SideBtnControl.GetInstance().TreasureShopNew.SetActive(false);
    }

    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, but the field is cleared at once so
    /// the reuse check in OpenTreasureShop sees the shop as closed.
    /// </summary>
    public void CloseTreasureShop()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;
        HomeUpperBtn.SetAllUpperMenu();

        GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;
        m_bUIIDMove = false;

        bStart = true;

        Destroy(TreasureShop);
        TreasureShop = null;

        ColliderPanel.SetActive(false);
    }

    /// <summary>
    /// Free draws skip the currency check. A paid draw without enough currency shows the shortage
    /// notice, and a full inventory shows its own notice; in both cases no request is sent.
    /// </summary>
    public void DrawGachaBox(CALRERO.GACHA_TYPE gacha_type)
    {
        CALRERO.GachaTraits traits = CALRERO.GachaTraits.TraitsOf(gacha_type);
        bool isFreeGacha = CALRERO.GachaTraits.IsFreeGachaAvail(traits);

        if (!isFreeGacha &&
            GAME.CheckEnoughProperty(traits.priceType, traits.price) == false)
        {
            HttpErrorManager.ShowPropertyShortage(traits.priceType);
            return;
        }
        else if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        UINetManager.GetInstance().RequestDrawGacha(GAME.GetInstance().accountInfo.accountID,
            GAME.GetInstance().getSelectedCharacterInfo().nCID, gacha_type, isFreeGacha);
    }

    /// <summary>
    /// Shows the draw results. The "again" button closes this popup and calls DrawGachaBox with the
    /// same type, so the currency and inventory checks run again.
    /// </summary>
    public void ShowGachaResult( CALRERO.GACHA_TYPE gacha_type, List<Item> itemlist )
    {
        var prefab = ResManager.Instance.Load("UI/UI_ShopGachaResult") as GameObject;
        prefab.transform.parent = transform;
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;

        var con = prefab.GetComponent<ShopGachaResultControl>();
        con.Init( gacha_type, itemlist );
        con.onGachaAgainBtnClicked = () =>
        {
            con.ClosePopup();
            DrawGachaBox(gacha_type);
        };
    }

    /// <summary>
    /// Turns the shop into a fitting room. The return button is pointed at CloseCostumePreview on
    /// this object, and CloseCostumePreview points it back at the shop's OnClickClose.
    /// </summary>
    public void OpenCostumePreview()
    {
        PlayForward(CALRERO.UI_ANIMATION.PREVIEW_MOVE);

        HomeUpperBtn.DestroyMenu();

        Shop.GetComponent<ShopControl>().ShopTitle.text = Data.GetString_UI("STRING_UI_SHOP_COSTUME_FITTING");
        Shop.GetComponent<ShopControl>().ReturnBtn.GetComponent<UIButtonMessage>().target = this.gameObject;
        Shop.GetComponent<ShopControl>().ReturnBtn.GetComponent<UIButtonMessage>().functionName = "CloseCostumePreview";
    }

    public void CloseCostumePreview()
    {
        PlayReverse(CALRERO.UI_ANIMATION.PREVIEW_MOVE);

        HomeUpperBtn.SetUsedPointBtns();

        Shop.GetComponent<ShopControl>().ShopTitle.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_003");
        Shop.GetComponent<ShopControl>().ReturnBtn.GetComponent<UIButtonMessage>().target = Shop;
        Shop.GetComponent<ShopControl>().ReturnBtn.GetComponent<UIButtonMessage>().functionName = "OnClickClose";

        //플레이어 정보 캐릭터에서 임시로 House장비 착용시 삽입해준 정보 삭제

        List<Item> stItemList = GAME.GetInstance().getSelectedCharacterInfo().stItemList;

        // Only the first item with nInvenSeq -1 is removed, since the loop stops at the first
        // match.
        for (int i = 0; i < stItemList.Count; i++)
        {
            if (stItemList[i].nInvenSeq == -1)
            {
                stItemList.Remove(stItemList[i]);
                break;
            }
        }

        // The UI character is rebuilt after 0.3 seconds so it no longer wears the preview item.
        StartCoroutine(DelaySpawn(0.3f));
    }

    #endregion

    #region 업적

    /// <summary>
    /// Gated by tutorial step 17100 in the same way as OpenInventory. The achievement list is
    /// fetched when it is not cached; otherwise the window opens at once.
    /// </summary>
    public void OpenAchievement()
    {
        if (TutorialManager.GetInstance().m_kDelegateFunc == null)
            TutorialManager.GetInstance().m_kDelegateFunc = OpenAchievement;
        else
            TutorialManager.GetInstance().m_kDelegateFunc = null;
        if (!TutorialManager.GetInstance().CheckOpen(17100))
            return;
        else
        {
            TutorialManager.GetInstance().m_kDelegateFunc = null;
        }

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        if (AchiveList == null)
        {
            UINetManager.GetInstance().OnReqAchivement(GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
        else
        {
            OpenAchievementCompleteJson();
        }
    }

    /// <summary>
    /// Builds the achievement window from the cached data.
    /// </summary>
    public void OpenAchievementCompleteJson()
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        Achievement = CreatePrefab("UI_Achievement");
        Achievement.GetComponent<AchievementControl>().InitAchievement();

        HomeUpperBtn.SetUsedPointBtns();

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.ACHIEVEMENT_MOVE);
    }

    #endregion


    #region 소울

    [UsedImplicitly]
    public void OnClickSoul()
    {
        ClickSoul(0);
    }

    /// <summary>
    /// Refetches the soul list when none is loaded or a refresh is flagged, and opens the window
    /// directly only when data is present.
    /// </summary>
    public void ClickSoul(int index = 0)
    {
        GAME.GetInstance().SoulMgr.IsBackgroundRefresh = false;

        if (GAME.GetInstance().SoulMgr.SkillSoulDic.Count == 0 || GAME.GetInstance().SoulMgr.IsRefresh)
        {
            UINetManager.GetInstance().RequestSoulList(GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID);
        }
        else if (GAME.GetInstance().SoulMgr.SkillSoulDic.Count > 0)
        {
            OpenSoulWindow(index);
        }
    }

    /// <summary>
    /// Opens the soul window on the given tab and slides away the raid join window if one is open;
    /// CloseSoulWindow brings it back.
    /// </summary>
    public void OpenSoulWindow(int iTabIndex = 0)
    {
        m_bUIIDMove = false;

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        if (RaidJoin != null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.RAID_JOIN);
        }

        SoulWindow = CreatePrefab("UI_Soul");
        SoulControl.GetInstance().InitSoul(iTabIndex);

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.SOUL_EDIT_WINDOW);
    }

    /// <summary>
    /// Returns to whatever opened the soul window. In scenario mode the stage arrows come back if
    /// the stage popup is open, and unless the shortcut is ELITE_DUNGEON the stage info, stage
    /// effect and arrows are restored after the tweens. The guerrilla, battle and elite lobbies
    /// slide back in by sub mode.
    /// </summary>
    public void CloseSoulWindow()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        if (RaidJoin != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.RAID_JOIN);
        }

        PlayReverse(CALRERO.UI_ANIMATION.SOUL_EDIT_WINDOW);
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        if (MissionControl.GetInstance() != null)
        {
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
            {
                if (MissionPopupControl.GetInstance().IsOpen)
                {
                    MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(true);
                    MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(true);
                }

                if (ShortCutType != CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON)
                {
                    PlayForward(CALRERO.UI_ANIMATION.MISSION_INFO);
                    MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
                    StartCoroutine(DelaySetStageEffect(SoulWindow.GetComponentInChildren<TweenPosition>().duration));
                    StartCoroutine(DelaySetStageMoveBtn(MissionInfo.GetComponentInChildren<TweenPosition>().duration));
                }
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
            {
                PlayForward(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
            }
        }

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        }

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
        {
            PlayForward(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
        }

        // Saves soul state changes and drops any soul info popup before the manager's data is
        // cleared.
        if (SoulControl.GetInstance() != null)
        {
            GAME.GetInstance().SoulMgr.SoulStateChange();
            if (SoulControl.GetInstance().SoulInfoPopup != null)
            {
                DestroyImmediate(SoulControl.GetInstance().SoulInfoPopup);
            }
        }

        GAME.GetInstance().SoulMgr.Clear();

        StartCoroutine("DestroyUIPrefab", SoulWindow);
    }

    /// <summary>
    /// Opens the soul window on its first tab with the black background shown, after sliding the
    /// mission stage info away.
    /// </summary>
    public void OpenSoulEdit()
    {
        if (MissionControl.GetInstance() != null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.MISSION_INFO);
        }

        CreatePrefab("UI_Soul");
        SoulControl.GetInstance().InitSoul(0);
        SoulControl.GetInstance().BlackBG.SetActive(true);
    }

    public void CloseSoulEdit()
    {
    }

    #endregion

    #region 모험 - 시나리오

    /// <summary>
    /// Does nothing if the mission map is already open. A normal entry starts at world 1, while a
    /// shortcut keeps the WorldID already set.
    /// </summary>
    public void OpenMissionPlate()
    {
        if (Mission != null)
        {
            return;
        }

        HomeUpperBtn.SetKeyPointBtn();
        ModeBridgeControl.GetInstance().BlackBG.SetActive(false);

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = false;

        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.SCENARIO;

        Mission = CreatePrefab("UI_Mission");
        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            GAME.GetInstance().WorldID = 1;
        }

        MissionControl.GetInstance().InitMission();

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.MISSION_MAP);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        // After the map slides in, the main camera's far clip plane drops to 1; Update puts it
        // back to 1000 when the world map background is off.
        StartCoroutine(DelaySetCameraClip(Mission.GetComponentInChildren<TweenPosition>().duration));
    }

    [Obfuscation(Exclude = true)]
    IEnumerator DelaySetCameraClip(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        Camera.main.farClipPlane = 1;
    }

    /// <summary>
    /// Waits 0.35 seconds, then shows the mission map and, for a shortcut entry, jumps to the
    /// current WorldID. It stops early if the map was closed in the meantime.
    /// </summary>
    [Obfuscation(Exclude = true)]
    IEnumerator DelayMissionEnable()
    {
        yield return new WaitForSeconds(0.35f);
        if (Mission == null)
        {
            yield return null;
            yield break;
        }
        Mission.SetActive(true);

        if (Mission != null)
        {
            if (ShortCutType != CALRERO.SHORTCUT_TYPE.DEFAULT)
            {
                Mission.GetComponent<MissionControl>().GotoWorld(GAME.GetInstance().WorldID);
            }
        }
    }

    /// <summary>
    /// Leaves the mission map for the mode bridge. With a shortcut pending the map is destroyed at
    /// once instead of after the slide-out. The far clip plane is set back to 1000.
    /// </summary>
    public void CloseMissionPlate()
    {
        ModeBridgeControl.GetInstance().SetCollider(true);
        ModeBridgeControl.GetInstance().BlackBG.SetActive(true);

        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        Mission.GetComponent<MissionControl>().FinalizeMission();
        HomeUpperBtn.DestroyMenu();

        PlayReverse(CALRERO.UI_ANIMATION.MISSION_MAP);
        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            StartCoroutine("DestroyUIPrefab", Mission);
        }
        else
        {
            DestroyImmediate(Mission);
        }

        Background.EnableWorldMapBG(false);

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;

        Camera.main.farClipPlane = 1000f;
    }

    /// <summary>
    /// Opens the stage info popup taken from the mission map. The map's back button is redirected
    /// to the popup's close button until CloseStageInfo restores the map's return button.
    /// </summary>
    public void OpenStageInfo()
    {
        MissionInfo = MissionControl.GetInstance().ScenarioInfo;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.SCENARIO;

        MissionInfo.GetComponent<MissionPopupControl>().InitMissionPopup(0);

        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2", this.gameObject.transform);

        HomeUpperBtn.SetCollider(false);

        PlayForward(CALRERO.UI_ANIMATION.MISSION_INFO);

        // The indicator closes and the previous and next stage arrows are set once the popup's
        // slide-in finishes.
        StartCoroutine(DelayDestroyIndicator(MissionInfo.GetComponentInChildren<TweenPosition>().duration));
        StartCoroutine(DelaySetStageMoveBtn(MissionInfo.GetComponentInChildren<TweenPosition>().duration));

        MissionControl.GetInstance().gameObject.GetComponent<BackButtonHandler>().BackButton =
            MissionPopupControl.GetInstance().CloseBtn;
    }

    /// <summary>
    /// Resets stage selection (play mode HOME, sub mode SCENARIO, StageID 0), clears the soul
    /// shortcut, and hides the stage arrows.
    /// </summary>
    public void CloseStageInfo()
    {
        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        MissionPopupControl.GetInstance().IsOpen = false;

        MissionPopupControl.GetInstance().BlackBG.GetComponent<BoxCollider>().enabled = false;
        MissionPopupControl.GetInstance().ResetBuffBtn();

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.SCENARIO;
        GAME.GetInstance().StageID = 0;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        MissionControl.GetInstance().gameObject.GetComponent<BackButtonHandler>().BackButton =
            MissionControl.GetInstance().ReturnBtn;

        MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(false);
        MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(false);

        HomeUpperBtn.SetCollider(true);
        PlayReverse(CALRERO.UI_ANIMATION.MISSION_INFO);
    }

    #endregion

    #region 어둠의길

    /// <summary>
    /// The dark dungeon window is parented inside the mission map when the map is open, and under
    /// this object with the mode bridge hidden when it is not. In both cases the chat and upper
    /// panels are raised to depth 4.
    /// </summary>
    public void OpenGuerrillaInfo()
    {
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.GUERILLA;
        if (MissionControl.GetInstance() != null)
        {
            MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
            SideFuncBtn.ChatBtnPanel.depth = 4;
            SideFuncBtn.ChatPanel.depth = 4;
            HomeUpperBtn.GetComponentInChildren<UIPanel>().depth = 4;
            DarkDungeon = CreatePrefab("UI_DarkDungeon", MissionControl.GetInstance().transform);
        }
        else if (MissionControl.GetInstance() == null)
        {
            HomeUpperBtn.SetKeyPointBtn();
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
            SideFuncBtn.ChatBtnPanel.depth = 4;
            SideFuncBtn.ChatPanel.depth = 4;
            HomeUpperBtn.GetComponentInChildren<UIPanel>().depth = 4;
            DarkDungeon = CreatePrefab("UI_DarkDungeon", transform);
            DarkDungeonControl.GetInstance().BlackBG.SetActive(false);
        }

        // For a dark dungeon shortcut the window opens on the current WorldID; otherwise it opens
        // on its own default.
        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DARK_DUNGEON)
        {
            DarkDungeon.GetComponent<DarkDungeonControl>().InitDarkDungeon(GAME.GetInstance().WorldID);
        }
        else
        {
            DarkDungeon.GetComponent<DarkDungeonControl>().InitDarkDungeon();
        }

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        PlayForward(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
    }

    /// <summary>
    /// Prepares the content download for the current world and loads the Patcher scene.
    /// </summary>
    public void OnClickToStartDownload()
    {
        TSContentsLoader.Instance.ReadyLevelDownload(GAME.GetInstance().WorldID);
        Application.LoadLevel("Patcher");
    }

    /// <summary>
    /// Closing goes back either to the mode bridge (sub mode NONE, depths -1) or to the mission map
    /// (sub mode SCENARIO, depths 2, stage effect after the tween), depending on which exists.
    /// </summary>
    public void CloseGuerrillaInfo()
    {
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().StageID = 0;

        if (MissionControl.GetInstance() != null)
        {
            MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
        }

        PlayReverse(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
        HomeUpperBtn.SetCollider(true);

        if (MissionControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null)
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
            PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
            HomeUpperBtn.DestroyMenu();
            SideFuncBtn.ChatBtnPanel.depth = -1;
            SideFuncBtn.ChatPanel.depth = -1;

            ModeBridgeControl.GetInstance().SetCollider(true);
        }
        else if (MissionControl.GetInstance() != null)
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.SCENARIO;
            HomeUpperBtn.GetComponentInChildren<UIPanel>().depth = 2;
            MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
            StartCoroutine(DelaySetStageEffect(DarkDungeon.GetComponentInChildren<TweenPosition>().duration));
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;
        }
        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        StartCoroutine("DestroyUIPrefab", DarkDungeon);
    }

    #endregion

    #region 레이드

    /// <summary>
    /// bFlag true skips the tutorial check for step 21000; DelayedStart uses this when returning to
    /// the raid bridge. The bridge is created only if none exists.
    /// </summary>
    public void OpenRaidBridge(bool bFlag = false)
    {
        if (!bFlag)
        {
            if (!TutorialManager.GetInstance().CheckOpen(21000))
                return;
        }

        bInHome = false;
        HomeUpperBtn.SetTicketPointBtn();
        m_eUIID = CALRERO.UI_ID.NONE;

        if (Raid == null)
        {
            Raid = CreatePrefab("UI_RaidBridge");

            //로비에서 연출 진입시
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
            PlayForward(CALRERO.UI_ANIMATION.RAID_BRIDGE);
            PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);

            //모험, 대전에서 진입 시 모험, 대전에서 예외 처리 발생 -> 초기화
            GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.RAID;

            if (m_ModeBridge != null)
            {
                Raid.GetComponent<RaidinfoCtrl>().BlackBG.enabled = false;
            }

            // With m_bDirect set, DelayDestroyLoadingScene clears the flag and leaves playSubMode
            // on RAID instead of resetting it to NONE.
            m_bDirect = true;

            StartCoroutine(DelayDestroyLoadingScene(Raid.GetComponentInChildren<TweenPosition>().duration));

            SideFuncBtn.ChatBtnPanel.depth = -1;
            SideFuncBtn.ChatPanel.depth = -1;
        }
    }

    /// <summary>
    /// Does nothing when no raid bridge exists. Colliders are disabled before the slide-out, and
    /// the upper menu and chat depths depend on whether a mode bridge is still underneath.
    /// </summary>
    public void CloseRaidBridge()
    {
        if (Raid == null)
        {
            return;
        }

        bInHome = true;
        bStart = true;
        ColliderPanel.SetActive(false);

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        if (ModeBridgeControl.GetInstance() == null)
        {
            HomeUpperBtn.SetAllUpperMenu();
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;
        }
        else if (ModeBridgeControl.GetInstance() != null)
        {
            HomeUpperBtn.DestroyMenu();
            SideFuncBtn.ChatBtnPanel.depth = -1;
            SideFuncBtn.ChatPanel.depth = -1;
        }

        BoxCollider[] boxArr = Raid.GetComponentsInChildren<BoxCollider>();
        for (int i = 0; i < boxArr.Length; i++)
        {
            boxArr[i].enabled = false;
        }

        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        PlayReverse(CALRERO.UI_ANIMATION.RAID_BRIDGE);

        StartCoroutine("DestroyUIPrefab", Raid);
    }

    public void OpenRaidHistory()
    {
        HomeUpperBtn.DestroyMenu();

        RaidHistory = CreatePrefab("UI_RaidHistory");
    }

    /// <summary>
    /// Swaps the raid bridge for the join window; the bridge is destroyed after its tween.
    /// </summary>
    public void OpenRaidJoin()
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE1", this.gameObject.transform);

        RaidJoin = CreatePrefab("UI_RaidJoin");

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.RAID_JOIN);
        PlayReverse(CALRERO.UI_ANIMATION.RAID_BRIDGE);

        StartCoroutine("DestroyUIPrefab", Raid);
    }

    /// <summary>
    /// Rebuilds the raid bridge and destroys the join window, mirroring OpenRaidJoin.
    /// </summary>
    public void CloseRaidJoin()
    {
        Raid = CreatePrefab("UI_RaidBridge");

        PlayReverse(CALRERO.UI_ANIMATION.RAID_JOIN);
        PlayForward(CALRERO.UI_ANIMATION.RAID_BRIDGE);

        StartCoroutine("DestroyUIPrefab", RaidJoin);
    }

    #endregion

    #region 대전

    /// <summary>
    /// Walks the home character to the battle spot; CheckCharacterMove opens the battle bridge when
    /// it arrives.
    /// </summary>
    [UsedImplicitly]
    public void OnClickBattle()
    {
        m_iMoveIndex = 1;
        m_kHomeCharacter.StartMovePosition(m_iMoveIndex);

        if (m_kMoveCoroutine != null)
        {
            StopCoroutine(m_kMoveCoroutine);
            m_kMoveCoroutine = null;
        }

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        m_kMoveCoroutine = StartCoroutine(CheckCharacterMove());
    }

    [Obfuscation(Exclude = true)]
    IEnumerator CheckCharacterMove()
    {
        while (true)
        {
            PlayerController pcForCam = GAME.GetInstance().pcForCam;
            if (!m_kHomeCharacter.m_bMoveFlag && !pcForCam.bMoveInputContinue && !pcForCam.bKeyboardControl)
            {
                GAME.GetInstance().IsBtnEventPass = false;

                if (m_iMoveIndex == 0)
                {
                    // The mission bridge opens only when scenario info is loaded; otherwise the
                    // info is requested first.
                    if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
                    {
                        OpenMission();
                        yield return new WaitForSeconds(0.5f);
                        GAME.GetInstance().IsBtnEventPass = true;
                    }
                    else if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
                    {
                        UINetManager.GetInstance().RequestMissionModeInfo(
                            GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
                    }
                }
                else if (m_iMoveIndex == 1)
                {
                    OpenBattleBridge();
                    yield return new WaitForSeconds(0.5f);
                    GAME.GetInstance().IsBtnEventPass = true;
                }

                m_kMoveCoroutine = null;
                yield break;
            }
            else
            {
                if (pcForCam.bMoveInputContinue || pcForCam.bKeyboardControl)
                {
                    yield break;
                }
                else
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// First call with m_bCheckOpenTime true only requests PvP open times. The call that gets past
    /// this check builds the mode bridge once, then uses ShortCutType to pick a lobby, or plays the
    /// bridge's own intro for DEFAULT.
    /// </summary>
    public void OpenBattleBridge(bool bDirect = false)
    {
        UINetManager.GetInstance().RequestExpRateInfo(GAME.GetInstance().accountInfo.accountID);

        if (m_bCheckOpenTime)
        {
            UINetManager.GetInstance().RequestPvpOpenTime(GAME.GetInstance().accountInfo.accountID);
            return;
        }

        m_bUIIDMove = false;
        GAME.GetInstance().CloseIndicator();

        m_eUIID = CALRERO.UI_ID.NONE;
        ColliderPanel.SetActive(false);


        // Clears the last mission result flags so the bridge does not act on a stale end or death.
        GAME.GetInstance().missionChecker.bMissionEnd = false;
        GAME.GetInstance().missionChecker.bCharDie = false;

        bInHome = false;
        m_bCheckOpenTime = true;

        if (m_ModeBridge == null)
        {
            HomeUpperBtn.DestroyMenu();

            m_ModeBridge = CreatePrefab("UI_ModeMainBridge");
            m_ModeBridge.GetComponent<ModeBridgeControl>().InitModeBridge(CALRERO.PLAY_MODE.BATTLE);
        }

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;

        // Shortcuts that open a lobby straight away keep the chat at depth 2; the plain bridge
        // leaves it at -1.
        if (ShortCutType == CALRERO.SHORTCUT_TYPE.PARTY_DUNGEON || ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP1)
        {
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;

            UINetManager.GetInstance().RequestPartyDungeonClearList(GAME.GetInstance().accountInfo.accountID, (int)GAME.GetInstance().playSubMode);
        }
        else if (ShortCutType == CALRERO.SHORTCUT_TYPE.RANKING_BATTLE || ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP6)
        {
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;

            UINetManager.GetInstance().RequestLOMLobby(GAME.GetInstance().accountInfo.accountID);
        }
        else if (ShortCutType == CALRERO.SHORTCUT_TYPE.ONE_ON_ONE || ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP3)
        {
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;

            OpenBattle1VS1();
        }
        else if (ShortCutType == CALRERO.SHORTCUT_TYPE.FREE || ShortCutType == CALRERO.SHORTCUT_TYPE.POINT_SHOP4)
        {
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;

            OpenBattleFree();
        }
        else if (ShortCutType == CALRERO.SHORTCUT_TYPE.GUILD_WAR)
        {
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;

            OpenBattleGuild();
        }
        else if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            PlayForward(CALRERO.UI_ANIMATION.OPEN_MODE_BRIDGE);
            PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        }

        // Only reached when a caller passes true; the _Direct methods pass false.
        if (bDirect && m_bDirect)
        {
            StartCoroutine(DelayDestroyLoadingScene(m_BattleRanking.GetComponentInChildren<TweenPosition>().duration));
        }

        // A direct entry finishes here: ruby battle or guild ranking opens according to the UI_ID
        // that DelayedStart left in GAME, then both flags are cleared.
        if (m_bDirect)
        {
            if (GAME.GetInstance().UIID == CALRERO.UI_ID.PVP_RUBY_BATTLE)
            {
                OpenRubyBattle();
            }
            else if (GAME.GetInstance().UIID == CALRERO.UI_ID.PVP_RANKING_TEAM)
            {
                OpenBattleGuild();
            }

            m_bDirect = false;
            GAME.GetInstance().UIID = CALRERO.UI_ID.NONE;
        }
    }


    public void BattleBridgeBtn3Enable()
    {
    }

    /// <summary>
    /// Does nothing without a bridge. Only colliders on the bridge's root object are disabled, not
    /// those on its children. A shortcut destroys it at once; otherwise DestroyUIPrefab waits for
    /// the tween, then clears m_ModeBridge and restores the chat depth.
    /// </summary>
    public void CloseModeBidge()
    {
        if (m_ModeBridge == null)
        {
            return;
        }

        bInHome = true;

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;

        BoxCollider[] boxArr = m_ModeBridge.GetComponents<BoxCollider>();
        for (int i = 0; i < boxArr.Length; i++)
        {
            boxArr[i].enabled = false;
        }

        PlayReverse(CALRERO.UI_ANIMATION.OPEN_MODE_BRIDGE);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;

        HomeUpperBtn.SetAllUpperMenu();


        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            StartCoroutine("DestroyUIPrefab", m_ModeBridge);
        }
        else
        {
            DestroyImmediate(m_ModeBridge);
        }
    }

    /// <summary>
    /// Each _Direct method marks a direct entry and sets its shortcut only when none is already
    /// set, so a shortcut chosen earlier wins.
    /// </summary>
    public void OpenBattleFree_Direct()
    {
        m_bDirect = true;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            ShortCutType = CALRERO.SHORTCUT_TYPE.FREE;
        }

        OpenBattleBridge(false);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;
    }

    public void OpenBattle1VS1_Direct()
    {
        m_bDirect = true;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            ShortCutType = CALRERO.SHORTCUT_TYPE.ONE_ON_ONE;
        }

        OpenBattleBridge(false);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;
    }

    /// <summary>
    /// No shortcut is set here, so the bridge plays its intro and the m_bDirect branch in
    /// OpenBattleBridge opens the guild ranking because GAME.UIID is PVP_RANKING_TEAM.
    /// </summary>
    public void OpenBattleGuild_Direct()
    {
        m_bDirect = true;
        OpenBattleBridge(false);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;
    }

    public void OpenBattleParty_Direct()
    {
        m_bDirect = true;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            ShortCutType = CALRERO.SHORTCUT_TYPE.PARTY_DUNGEON;
        }

        OpenBattleBridge(false);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;
    }

    public void OpenLOM_Direct()
    {
        m_bDirect = true;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            ShortCutType = CALRERO.SHORTCUT_TYPE.RANKING_BATTLE;
        }

        OpenBattleBridge(false);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;
    }

    /// <summary>
    /// Returns without opening anything while the network client is inactive.
    /// </summary>
    public void OpenBattleFree()
    {
        if (!NetClient.GetInstance().bActive)
        {
            return;
        }

        HomeUpperBtn.SetFreePointBtns();
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_FREE;
        m_BattleRanking = CreatePrefab("UI_FreeBattle");

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        UINetManager.GetInstance().RequestPvpRanking(GAME.GetInstance().accountInfo.accountID, 1, 100, CALRERO.PVP_TYPE.MATCH_FREE);
    }

    public void OpenBattle1VS1()
    {
        if (!NetClient.GetInstance().bActive)
        {
            return;
        }
        HomeUpperBtn.Set1vs1PointBtns();
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_1VS1;
        m_BattleRanking = CreatePrefab("UI_Battle1vs1Lobby");

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        UINetManager.GetInstance().RequestPvpRanking(GAME.GetInstance().accountInfo.accountID, 0, 100, CALRERO.PVP_TYPE.MATCH_1VS1);
    }

    

    /// <summary>
    /// Requests the 3v3 ranking for the player's own guild ID.
    /// </summary>
    public void OpenBattleGuild()
    {
        HomeUpperBtn.SetGvgPointBtn();
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM;
        m_BattleRanking = CreatePrefab("UI_BattleRanking");

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        SideFuncBtn.ChatBtnPanel.depth = 2;
        SideFuncBtn.ChatPanel.depth = 2;

        UINetManager.GetInstance().RequestGuildWarRanking(GAME.GetInstance().accountInfo.accountID, 100, CALRERO.PVP_TYPE.MATCH_GUILD_3VS3, GAME.GetInstance().guildInfo.nGuildID);
    }

    /// <summary>
    /// Returns from a battle lobby to the mode bridge, re-enables the bridge's colliders, and
    /// cancels any open battle popup.
    /// </summary>
    public void CloseBattleRanking(bool bShortCutReset = true)
    {
        StartCoroutine("DestroyUIPrefab", m_BattleRanking);
        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        HomeUpperBtn.DestroyMenu();

        if (bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        ModeBridgeControl.GetInstance().SetCollider(true);

        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (UINetManager.GetInstance().battlePopupGO != null)
        {
            UINetManager.GetInstance().battlePopupGO.GetComponent<Battle_Popup_Manager>().OnClickCancel();
        }

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    /// <summary>
    /// Returns from a directly opened lobby to the home menu instead of the bridge.
    /// </summary>
    public void CloseBattleRanking_Direct()
    {
        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        StartCoroutine("DestroyUIPrefab", m_BattleRanking);

        HomeUpperBtn.SetAllUpperMenu();

        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
    }

    /// <summary>
    /// Reuses the ruby battle lobby if it exists; bBlack is passed to the lobby's SetBlack.
    /// </summary>
    public void OpenRubyBattle(bool bBlack = false)
    {
        if (RubyBattle == null)
        {
            RubyBattle = CreatePrefab("UI_RubyBattle");
        }

        RubyBattle.GetComponent<RubyBattleRoby>().SetBlack(bBlack);
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_RUBY;
        HomeUpperBtn.SetCashPointBtns();

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);
    }

    /// <summary>
    /// Opens through the bridge; its m_bDirect branch then calls OpenRubyBattle because GAME.UIID
    /// is PVP_RUBY_BATTLE.
    /// </summary>
    public void OpenRubyBattle_Direct()
    {
        m_bDirect = true;
        OpenBattleBridge(false);
    }

    public void CloseRubyBattle()
    {
        StartCoroutine("DestroyUIPrefab", RubyBattle);

        if (ModeBridgeControl.GetInstance() != null)
        {
            ModeBridgeControl.GetInstance().SetCollider(true);
            HomeUpperBtn.DestroyMenu();
        }
        else if (ModeBridgeControl.GetInstance() == null)
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        m_bDirect = false;

        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (UINetManager.GetInstance().battlePopupGO != null)
        {
            UINetManager.GetInstance().battlePopupGO.GetComponent<Battle_Popup_Manager>().OnClickCancel();
        }

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    /// <summary>
    /// From the mission map, the elite lobby is parented under this object. If the stage popup is
    /// open it is closed first, and only then is sub mode set to ELITE, because CloseStageInfo sets
    /// it to SCENARIO.
    /// </summary>
    public void OpenEliteDungeon(JSONObject json)
    {
        HomeUpperBtn.SetGRKMenu();

        if (EliteDungeon == null)
        {
            if (MissionControl.GetInstance() != null)
            {
                EliteDungeon = CreatePrefab("UI_EliteDungeon", gameObject.transform);

                if (MissionPopupControl.GetInstance().IsOpen)
                {
                    CloseStageInfo();
                    GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.ELITE;
                    MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
                    EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);
                }
            }
            else if (MissionControl.GetInstance() == null)
            {
                EliteDungeon = CreatePrefab("UI_EliteDungeon");
            }
        }

        GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().InitInfo(json);
        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.ELITE_DUNGEON);

        // The mode bridge is hidden only when the lobby was not opened from the mission map.
        if (MissionControl.GetInstance() == null)
        {
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }
    }

    /// <summary>
    /// Direct-entry version: it always uses the black background, clears the pending jump state,
    /// and removes the loading screen after the tween when m_bDirect is set.
    /// </summary>
    public void OpenEliteDungeon_Direct(JSONObject json)
    {
        if (EliteDungeon == null)
        {
            EliteDungeon = CreatePrefab("UI_EliteDungeon");
        }

        m_eUIID = CALRERO.UI_ID.NONE;
        ColliderPanel.SetActive(false);

        HomeUpperBtn.SetGRKMenu();
        GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().InitInfo(json);
        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        if (m_bDirect)
        {
            StartCoroutine(DelayDestroyLoadingScene(EliteDungeon.GetComponentInChildren<TweenPosition>().duration));
        }
    }

    /// <summary>
    /// Branch order matters: the bridge-only case is checked first, then the no-bridge case, and
    /// the mission-map case is reached only when a bridge also exists.
    /// </summary>
    public void CloseEliteDungeon()
    {
        HomeUpperBtn.DestroyMenu();
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;

        PlayReverse(CALRERO.UI_ANIMATION.ELITE_DUNGEON);

        if (MissionControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null)
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
            PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
            HomeUpperBtn.DestroyMenu();
            SideFuncBtn.ChatBtnPanel.depth = -1;
            SideFuncBtn.ChatPanel.depth = -1;
        }
        else if (ModeBridgeControl.GetInstance() == null)
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
            HomeUpperBtn.SetAllUpperMenu();
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;
        }
        else if (MissionControl.GetInstance() != null)
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.SCENARIO;
            HomeUpperBtn.SetKeyPointBtn();
            MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
            StartCoroutine(DelaySetStageEffect(EliteDungeon.GetComponentInChildren<TweenPosition>().duration));
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;
        }

        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            StartCoroutine("DestroyUIPrefab", EliteDungeon);
        }
        else
        {
            DestroyImmediate(EliteDungeon);
        }
    }

    /// <summary>
    /// Opens the bridge and requests the gold expedition lobby; the false argument to
    /// OnReqGoldExpedition_lobby differs from CloseExpeditionGuild, which passes true.
    /// </summary>
    public void OpenExpeditionDungeon_Direct()
    {
        OpenBattleBridge(false);
        UINetManager.GetInstance().OnReqGoldExpedition_lobby(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, false);
    }

    /// <summary>
    /// Leaves the expedition lobby, choosing the upper menu by whether a mode bridge is still open,
    /// and turns off the expedition world-map background.
    /// </summary>
    public void CloseExpeditionDungeon(bool bShortCutReset = true)
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        if (m_ModeBridge != null)
        {
            HomeUpperBtn.DestroyMenu();
        }
        else if (m_ModeBridge == null)
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        if (bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;

        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        BackGround bg = Background.GetComponent<BackGround>();
        bg.EnableWorldMapBG(false, false);
        bg.SetChangedSpriteInWorldMap(null, null);

        StartCoroutine("DestroyUIPrefab", ExpeditionBridge);
    }

    /// <summary>
    /// Creates the expedition lobby once and switches the background to the expedition sprite. When
    /// entered in EXPEDITION play mode, the object named "UI_Loading" is removed.
    /// </summary>
    public void OpenGoldExpeditionLoby()
    {
        if (ExpeditionBridge == null)
        {
            ExpeditionBridge = CreatePrefab("UI_ExpeditionDungeon");
        }

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (MissionControl.GetInstance() == null)
        {
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }

        BackGround bg = Background.GetComponent<BackGround>();
        bg.SetChangedSpriteInWorldMap("Senario_Atlas_BG2", "Expedition_BG_C01");
        bg.EnableWorldMapBG(true, false);

        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
        {
            GAME.GetInstance().bAdditiveLoading = false;
            DestroyImmediate(GameObject.Find("UI_Loading"));
        }
    }

    public void OpenExpeditionGuild()
    {
        if (ExpeditionGuild == null)
        {
            ExpeditionGuild = CreatePrefab("UI_ExpeditionGuild");
        }
    }

    /// <summary>
    /// Destroys the guild panel and asks the server for the expedition lobby again to refresh it.
    /// </summary>
    public void CloseExpeditionGuild()
    {
        Destroy(ExpeditionGuild);
        ExpeditionGuild = null;

        UINetManager.GetInstance().OnReqGoldExpedition_lobby(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, true);
    }

    /// <summary>
    /// Creates the lord-of-master lobby once. The named loading object is removed when entered in
    /// that play mode.
    /// </summary>
    public void OpenLOMLoby()
    {
        if (m_LOMLoby == null)
        {
            m_LOMLoby = CreatePrefab("UI_LOMLoby");
        }

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER)
        {
            GAME.GetInstance().bAdditiveLoading = false;
            DestroyImmediate(GameObject.Find("UI_Loading"));
        }

        HomeUpperBtn.SetLOMPointBtns();
    }

    /// <summary>
    /// Closes an open history panel first, then returns to the mode bridge with its colliders
    /// re-enabled.
    /// </summary>
    public void CloseLOMLoby(bool bShortCutReset = true)
    {
        if (m_LOMHistory != null)
        {
            CloseLOMBattleHistory();
        }

        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        ModeBridgeControl.GetInstance().SetCollider(true);

        if (MissionControl.GetInstance() == null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }

        StartCoroutine("DestroyUIPrefab", m_LOMLoby);
        HomeUpperBtn.DestroyMenu();

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    public void OpenLOMBattleHistory()
    {
        if (m_LOMHistory == null)
        {
            m_LOMHistory = CreatePrefab("UI_LOMBattleHistory");
        }

        // The charge tween plays only when the history was reached through a shortcut.
        if (m_eShortCut != CALRERO.SHORTCUT_TYPE.DEFAULT)
        {
            PlayForward(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
        }
    }

    /// <summary>
    /// Brings the lobby back and destroys the history at once, clearing its field.
    /// </summary>
    public void CloseLOMBattleHistory()
    {
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        DestroyImmediate(m_LOMHistory);
        m_LOMHistory = null;
    }

    public void OnClickBlackMarket()
    {
        GetInstance().m_eShopType = CALRERO.SHOP_TYPE.SHOP_BLACK_MARKET;
        UINetManager.GetInstance().OnRequestCommonShopList(GAME.GetInstance().accountInfo.accountID, CALRERO.SHOP_TYPE.SHOP_BLACK_MARKET);
    }

    public void OnClickGameCenter()
    {
    }

    /// <summary>
    /// Battle-related shops hide the battle lobby behind them; the black market sets its own point
    /// display and black background. CloseCommonShop reverses this by type.
    /// </summary>
    public void OpenCommonShop(CALRERO.SHOP_TYPE type)
    {
        CommonShop = CreatePrefab("UI_Common_Shop");
        PlayForward(CALRERO.UI_ANIMATION.COMMON_SHOP);

        if (type == CALRERO.SHOP_TYPE.BATTLE_1VS1 ||
            type == CALRERO.SHOP_TYPE.BATTLE_FREE ||
            type == CALRERO.SHOP_TYPE.SHOP_GUILD ||
            type == CALRERO.SHOP_TYPE.SHOP_LOM ||
            type == CALRERO.SHOP_TYPE.SHOP_PARTY ||
            type == CALRERO.SHOP_TYPE.SHOP_EXPEDITION)
        {
            PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        }
        else if (type == CALRERO.SHOP_TYPE.SHOP_BLACK_MARKET)
        {
            HomeUpperBtn.SetBlackMarketPoint();
            CommonShop.GetComponent<CommonShopMain>().BlackBG.SetActive(true);
        }
    }

    public void CloseCommonShop(CALRERO.SHOP_TYPE type)
    {
        PlayReverse(CALRERO.UI_ANIMATION.COMMON_SHOP);

        // The guild shop restores the lobby only on a normal entry; a shortcut leaves it alone.
        if (type == CALRERO.SHOP_TYPE.SHOP_GUILD)
        {
            if (ShortCutType == CALRERO.SHORTCUT_TYPE.DEFAULT)
            {
                PlayReverse(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
                PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);
            }
        }
        else if (type == CALRERO.SHOP_TYPE.BATTLE_FREE ||
                 type == CALRERO.SHOP_TYPE.BATTLE_1VS1 ||
                 type == CALRERO.SHOP_TYPE.SHOP_LOM ||
                 type == CALRERO.SHOP_TYPE.SHOP_PARTY ||
                 type == CALRERO.SHOP_TYPE.SHOP_EXPEDITION)
        {
            PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

            if (m_LOMHistory != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
            }
        }
        else if (type == CALRERO.SHOP_TYPE.SHOP_BLACK_MARKET)
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;

        StartCoroutine("DestroyUIPrefab", CommonShop);
    }

    /// <summary>
    /// Creates the party dungeon once, lifts the chat button to layer 12, and sets sub mode
    /// BATTLE_PARTY; ClosePartyDungeon puts the layer back to 5.
    /// </summary>
    public void OpenPartyDungeon()
    {
        if (m_kPartyDungeon == null)
        {
            m_kPartyDungeon = CreatePrefab("UI_PartyDungeon");
            m_kPartyDungeon.GetComponent<PartyDungeon>().InitPartyDungeon();
        }

        HomeUpperBtn.SetPartyPointBtns();
        NGUITools.SetLayer(SideFuncBtn.ChatBtn.gameObject, 12);

        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_PARTY;

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (MissionControl.GetInstance() == null)
        {
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }
    }

    public void ClosePartyDungeon(bool bShortCutReset = true)
    {
        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        if (MissionControl.GetInstance() == null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }

        if (bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().SoulMgr.IsSoulShortcut = false;
        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        if (ModeBridgeControl.GetInstance() != null)
        {
            ModeBridgeControl.GetInstance().SetCollider(true);
            HomeUpperBtn.DestroyMenu();
        }
        else if (ModeBridgeControl.GetInstance() == null)
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        StartCoroutine("DestroyUIPrefab", m_kPartyDungeon);
        NGUITools.SetLayer(SideFuncBtn.ChatBtn.gameObject, 5);

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    /// <summary>
    /// Closes the free PvP lobby without re-enabling the mode bridge's colliders.
    /// </summary>
    public void CloseFreePVP(bool bShortCutReset = true)
    {
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
        PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);

        HomeUpperBtn.DestroyMenu();

        StartCoroutine("DestroyUIPrefab", m_BattleRanking);

        if (bShortCutReset)
            ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    #endregion

    /// <summary>
    /// Only FriendAID and name are passed to the friend window; classtype and level are not used.
    /// </summary>
    public void OpenFriendBattlePopup(long FriendAID, int classtype, int level, string name)
    {
        FriendControl.GetInstance().OpenFriendBattleAccept(FriendAID, name);
    }

    /// <summary>
    /// Closes the friend list and restores the joystick, pawn facing and upper menu.
    /// </summary>
    public void CloseFriend()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        Pawn pawn = CharacterSpawn.Player.GetComponentInChildren<Pawn>();
        pawn.GetComponent<CharacterTouch>().ReturnOriRotation();

        HomeUpperBtn.SetAllUpperMenu();

        StartCoroutine("DestroyUIPrefab", FriendControl.GetInstance().gameObject);
    }

    /// <summary>
    /// Reverses OpenFriendInfo: shows the request popup again, re-activates the windows
    /// SetFriendReqUI hid, drops any soul info popup, and destroys the panel at once.
    /// </summary>
    public void CloseFriendInfo()
    {
        if (FriendControl.GetInstance() != null || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.NONE)
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        if (m_friendRequestPopup != null)
        {
            m_friendRequestPopup.SetActive(true);
        }

        SetFriendReqUI(false);

        if (FriendInfoControl.GetInstance() != null)
        {
            if (FriendInfoControl.GetInstance().SoulInfoPopup != null)
            {
                DestroyImmediate(m_FriendInfo.GetComponent<FriendInfoControl>().SoulInfoPopup);
            }
        }

        // 미션 전진기지 변경 시 미션 전진기지 정보 표시
        if (MissionControl.GetInstance() != null)
        {
            MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
        }

        // When the chat is open, the upper bar is restored for the current sub mode, falling back
        // to the mission key bar or the full home menu.
        if (UIChatControl.GetInstance() != null)
        {
            if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON)
            {
                HomeUpperBtn.SetExpeditionPointBtns();            
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER)
            {
                HomeUpperBtn.SetLOMPointBtns();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE)
            {
                HomeUpperBtn.SetFreePointBtns();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
                    GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            {
                HomeUpperBtn.Set1vs1PointBtns();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY)
            {
                HomeUpperBtn.SetCashPointBtns();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY)
            {
                HomeUpperBtn.SetPartyPointBtns();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                HomeUpperBtn.SetContributionPointGroup();
            }
            else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
            {
                HomeUpperBtn.SetGRKMenu();
            }
            else if (Mission != null)
            {
                HomeUpperBtn.SetKeyPointBtn();
            }
            else
            {
                HomeUpperBtn.SetAllUpperMenu();
            }

            PlayReverse(CALRERO.UI_ANIMATION.CHAT_MOVE);
        }

        DestroyImmediate(m_FriendInfo);
    }

    /// <summary>
    /// Each CloseFriendInfo variant resets the second camera's viewport: full screen on wide
    /// screens, the saved rect otherwise. It then destroys the friend's pawn and reverses the
    /// matching tweens.
    /// </summary>
    [UsedImplicitly]
    public void CloseFriendInfo_Direct()
    {
        Camera cam = CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        DestroyImmediate(FriendInfoControl.GetInstance().FriendPawn);

        UINetManager.GetInstance().strFriendName = string.Empty;

        // With no sub mode the home menu returns unless the main ranking is open, which is shown
        // again below instead.
        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.NONE)
        {
            if (m_kMainRanking == null)
            {
                HomeUpperBtn.SetAllUpperMenu();
            }
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
                 GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            HomeUpperBtn.Set1vs1PointBtns();
        }

        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        if (m_kMainRanking != null)
        {
            m_kMainRanking.SetActive(true);
        }

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendInfo_Raid()
    {
        HomeUpperBtn.SetKeyPointBtn();

        Camera cam = CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        DestroyImmediate(FriendInfoControl.GetInstance().FriendPawn);

        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayReverse(CALRERO.UI_ANIMATION.RAID_FRIEND_INFO);

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendInfo_Guild()
    {
        HomeUpperBtn.SetContributionPointGroup();

        Camera cam = CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        DestroyImmediate(FriendInfoControl.GetInstance().FriendPawn);

        PlayReverse(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendInfo_Other_Guild()
    {
        HomeUpperBtn.SetUsedPointBtns();

        Camera cam = CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        DestroyImmediate(FriendInfoControl.GetInstance().FriendPawn);

        PlayReverse(CALRERO.UI_ANIMATION.GUILD_OTHER_FRIEND);
        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendInfo_GuildWar()
    {
        UINetManager.GetInstance().strFriendName = string.Empty;

        Camera cam = CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        DestroyImmediate(FriendInfoControl.GetInstance().FriendPawn);

        PlayReverse(CALRERO.UI_ANIMATION.GUILD_WAR_FRIEND);
        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);

        PlayForward(CALRERO.UI_ANIMATION.GUILDWAR_TEAMMAKE);
        PlayReverse(CALRERO.UI_ANIMATION.GUILDWAR_TEAMLIST);

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendInfo_LOM()
    {
        Camera cam = GetInstance().CameraGroup.transform.GetChild(1).GetComponent<Camera>();
        if (GAME.GetInstance().IsWideScreen)
        {
            cam.rect = new Rect(0f, 0f, 1f, 1f);
        }
        else if (!GAME.GetInstance().IsWideScreen)
        {
            cam.rect = GAME.GetInstance().CameraRectBackup;
        }

        HomeUpperBtn.SetLOMPointBtns();

        PlayReverse(CALRERO.UI_ANIMATION.FRIEND_MOVE);
        PlayForward(CALRERO.UI_ANIMATION.BATTLE_MAIN);

        StartCoroutine("DestroyUIPrefab", m_FriendInfo);
    }

    [UsedImplicitly]
    public void CloseFriendDetail()
    {
        StartCoroutine("DestroyUIPrefab", m_CharEquip);
    }

    /// <summary>
    /// Clears the bag-extend flag and puts back whatever the shop covered, according to sub mode
    /// and play mode.
    /// </summary>
    public void CloseShop()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        if (!m_bBagExtend)
        {

        }
        else if (m_bBagExtend)
        {
            m_bBagExtend = false;
        }

        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            PlayForward(CALRERO.UI_ANIMATION.MISSION_MAP);
            HomeUpperBtn.SetKeyPointBtn();
        }
        else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE)
        {
            PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
            HomeUpperBtn.SetTicketPointBtn();
        }

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        HomeUpperBtn.SetAllUpperMenu();

        Pawn pawn = CharacterSpawn.Player.GetComponentInChildren<Pawn>();
        pawn.GetComponent<CharacterTouch>().ReturnOriRotation();
    }

    /// <summary>
    /// Reward objects spawned by the achievement window are destroyed before the window slides out.
    /// </summary>
    public void CloseAchievement()
    {
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayReverse(CALRERO.UI_ANIMATION.ACHIEVEMENT_MOVE);

        HomeUpperBtn.SetAllUpperMenu();

        DestroyObject(Achievement.GetComponent<AchievementControl>().AchieveReward);

        Pawn pawn = CharacterSpawn.Player.GetComponentInChildren<Pawn>();
        pawn.GetComponent<CharacterTouch>().ReturnOriRotation();

        StartCoroutine("DestroyUIPrefab", Achievement);
    }

    #region 레이드활성화 알람


    /// <summary>
    /// Turning the alarm on only works in HOME or RAID play mode; turning it off works from any
    /// mode.
    /// </summary>
    public void RaidAlarmActive(bool bActive, bool bReward)
    {
        if (bActive && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.HOME && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.RAID)
        {
            return;
        }

        m_bRaidActive = bActive;
        StartCoroutine(RaidAlarmDelayCheck(bActive, bReward));
    }

    /// <summary>
    /// Waits 0.5 seconds before showing and 0.1 seconds before hiding. The alarm stays visible
    /// while either active or reward is true, and the new flag follows bReward.
    /// </summary>
    IEnumerator RaidAlarmDelayCheck(bool bActive, bool bReward)
    {
        if (bActive)
        {
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
        }

        RaidAlram.SetActive((bActive || bReward) ? true : false);

        if (RaidAlram.activeSelf)
        {
            RaidNewFlag.SetActive(bReward);
        }
    }


    #endregion

    #region 상점 구매시 예약 공간

    /// <summary>
    /// Unless refreshing, slides the shop out and destroys it after its tween.
    /// </summary>
    public void ReserveSpaceForShop(bool bForward, bool _bRefesh = false)
    {
        CALRERO.UI_ANIMATION tweenID = CALRERO.UI_ANIMATION.DEFAULT;
        if (tweenID != CALRERO.UI_ANIMATION.DEFAULT)
        {
            if (bForward)
            {
                PlayForward(tweenID);
            }
            else
            {
                PlayReverse(tweenID);
            }
        }

        if (tweenID == CALRERO.UI_ANIMATION.DEFAULT && !_bRefesh)
        {
            PlayReverse(CALRERO.UI_ANIMATION.SHOP_MOVE);

            if (Shop != null)
            {
                StartCoroutine("DestroyUIPrefab", Shop);
            }
        }
    }

    #endregion
    #endregion

    #region 이동 닫기

    public void ReverseInventory()
    {
        PlayReverse(CALRERO.UI_ANIMATION.INVENTORY_MOVE);
        PlayReverse(CALRERO.UI_ANIMATION.UIPAWN_SOLO);
    }

    public void ForwardInventory()
    {
        PlayForward(CALRERO.UI_ANIMATION.INVENTORY_MOVE);
        PlayForward(CALRERO.UI_ANIMATION.UIPAWN_SOLO);
    }

    /// <summary>
    /// Plays forward every UITweener under this object whose tweenGroup equals the enum's value.
    /// GetComponentsInChildren skips inactive objects, so tweens on hidden windows are not touched.
    /// resetAnim rewinds each tween before it plays.
    /// </summary>
    public void PlayForward(CALRERO.UI_ANIMATION uiAnimIndex, bool resetAnim = false)
    {
        UITweener[] aTweener = gameObject.GetComponentsInChildren<UITweener>();
        foreach(UITweener kTweener in aTweener)
        {
            if(kTweener.tweenGroup == (int)uiAnimIndex)
            {
                if(resetAnim) kTweener.ResetToBeginning();
                kTweener.PlayForward();
            }
        }
    }

    /// <summary>
    /// Reverse counterpart of PlayForward, with the same matching and reset rules.
    /// </summary>
    public void PlayReverse(CALRERO.UI_ANIMATION uiAnimIndex, bool resetAnim = false)
    {
        UITweener[] aTweener = gameObject.GetComponentsInChildren<UITweener>();
        foreach(UITweener kTweener in aTweener)
        {
            if(kTweener.tweenGroup == (int)uiAnimIndex)
            {
                if(resetAnim) kTweener.ResetToBeginning();
                kTweener.PlayReverse();
            }
        }
    }

    #endregion

    #region 코루틴

    /// <summary>
    /// Changes the object's active state after its first TweenPosition finishes.
    /// </summary>
    IEnumerator DelaySetActive(GameObject go, bool bActive)
    {
        float fTime = go.GetComponentInChildren<TweenPosition>().duration;
        yield return new WaitForSeconds(fTime);

        go.SetActive(bActive);
    }

    [Obfuscation(Exclude = true)]
    IEnumerator DestroyUIPrefab(GameObject go)
    {
        if (go == null || go.GetComponentInChildren<TweenPosition>() == null)
        {
            yield return null;
        }

        float fTime = go.GetComponentInChildren<TweenPosition>().duration;

        yield return new WaitForSeconds(fTime);

        if (go == m_ModeBridge)
        {
            m_ModeBridge = null;
            SideFuncBtn.ChatBtnPanel.depth = 2;
            SideFuncBtn.ChatPanel.depth = 2;
        }

        if (GAME.GetInstance().Indicator != null)
        {
            if (GAME.GetInstance().Indicator.activeSelf)
            {
                GAME.GetInstance().CloseIndicator();
            }
        }

        DestroyImmediate(go);
        System.GC.Collect();
    }

    IEnumerator DelayDestroyIndicator(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        GAME.GetInstance().CloseIndicator();
    }

    /// <summary>
    /// Lowers the animator bool after the delay; MoveAnim raises it.
    /// </summary>
    IEnumerator DelayStopAnim(float fTime, string strAnimName)
    {
        yield return new WaitForSeconds(fTime);

        Animator ator = CharacterSpawn.UIHomeAnimator;
        ator.SetBool(strAnimName, false);
    }

    /// <summary>
    /// After the delay, turns on the tenth mission icon (index 9) of the current plate.
    /// </summary>
    IEnumerator DelaySetStageEffect(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(true);
    }




    /// <summary>
    /// Replaces the UI character: the first child under the PlayerPanel spawner is destroyed and
    /// the selected character is spawned again with click pass-through off.
    /// </summary>
    IEnumerator DelaySpawn(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        CharacterSpawn spawn = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
        DestroyImmediate(spawn.transform.GetChild(0).gameObject);
        spawn.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);

        spawn.GetComponentInChildren<CharacterTouch>().ClickPass = false;
    }

    /// <summary>
    /// Removes the loading prefab's screen and camera, then the prefab itself, and re-fits the
    /// camera on non-wide screens. m_bDirect is consumed here: if set it is cleared and playSubMode
    /// is kept; otherwise playSubMode returns to NONE.
    /// </summary>
    IEnumerator DelayDestroyLoadingScene(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        GAME.GetInstance().bAdditiveLoading = false;

        if (GAME.GetInstance().LoadingPrefab != null)
        {
            if (GAME.GetInstance().LoadingPrefab.GetComponentInChildren<LoadingScreen>().gameObject != null)
            {
                DestroyImmediate(GAME.GetInstance().LoadingPrefab.GetComponentInChildren<LoadingScreen>().gameObject);
            }
            if (GAME.GetInstance().LoadingPrefab.GetComponentInChildren<UICamera>().gameObject != null)
            {
                DestroyImmediate(GAME.GetInstance().LoadingPrefab.GetComponentInChildren<UICamera>().gameObject);
            }

            DestroyImmediate(GAME.GetInstance().LoadingPrefab);
        }

        if (!GAME.GetInstance().IsWideScreen)
        {
            CameraGroup.transform.GetChild(0).GetComponent<AspectUtility>().InitAspectUtility();
            CameraGroup.transform.GetChild(0).GetComponent<AspectUtility>().SetCameraRect();
        }
        
        if (m_bDirect)
        {
            m_bDirect = false;
        }
        else
        {
            GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
        }

        yield return null;
    }

    /// <summary>
    /// Shows the stage arrows for a world of 10 stages. With WorldID 2 (stages 11 to 20), StageID
    /// 11 hides Prev since 10 &lt; 11, StageID 20 hides Next since 21 &gt; 20, and StageID 15 with
    /// StageClearCnt 14 also hides Next. Nothing changes while a level-up alarm is shown.
    /// </summary>
    public IEnumerator DelaySetStageMoveBtn(float fTime = 0f)
    {
        yield return new WaitForSeconds(fTime);
        if (LevelUpAlram != null)
        {
            yield break;
        }

        if (GAME.GetInstance().StageID - 1 < (GAME.GetInstance().WorldID - 1) * 10 + 1)
        {
            MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(false);
        }
        else
        {
            MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(true);
        }
        if (GAME.GetInstance().StageID + 1 > GAME.GetInstance().WorldID * 10)
        {
            MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(false);
        }
        else if (GAME.GetInstance().missionChecker.StageClearCnt < GAME.GetInstance().StageID)
        {
            MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(false);
        }
        else
        {
            MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(true);
        }
    }

    #endregion

    #region 기본 함수

    /// <summary>
    /// Loads "UI/" plus the path through ResManager and parents the result under the given
    /// transform, or under this object by default, with unit scale and zero offset.
    /// </summary>
    private GameObject CreatePrefab(string strPath, Transform parent = null)
    {
        if (parent == null)
        {
            parent = this.gameObject.transform;
        }
        GameObject go = (GameObject)ResManager.Instance.Load("UI/" + strPath);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        return go;
    }

    /// <summary>
    /// Offers the review popup at levels 10, 15, 20, 25 and 30, unless a review was completed or
    /// that level was skipped. At level 20 the skip key checked is "ReviewSkip20".
    /// </summary>
    void CheckReviewPopup()
    {
        if (Convert.ToBoolean(PlayerPrefs.GetInt("ReviewComplete")))
        {
            return;
        }

        int nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;

        if (nLevel >= 10 && nLevel <= 30)
        {
            int nCondition = nLevel % 5;

            if (nCondition == 0 && (!Convert.ToBoolean(PlayerPrefs.GetInt("ReviewSkip" + nLevel))) )
            {
                GameObject go = CreatePrefab("UI_Review");
                go.GetComponent<ReviewControl>().InitReview();
            }
        }
    }

    #endregion

    /// <summary>
    /// Raises the animator bool for the given time; DelayStopAnim lowers it when the time is up.
    /// </summary>
    public void MoveAnim(string strAnimName, bool bPlay, float duration)
    {
        Animator ator = CharacterSpawn.UIHomeAnimator;
        ator.SetBool(strAnimName, bPlay);
        StartCoroutine(DelayStopAnim(duration, strAnimName));
    }

    /// <summary>
    /// True only when no inventory, friend info or shop window is open.
    /// </summary>
    public bool CanOpenInven()
    {
        if (Inventory == null && m_FriendInfo == null && Shop == null)
        {
            return true;
        }

        if (Shop != null)
        {
            return false;
        }

        return false;
    }

    [UsedImplicitly]
    private void Update()
    {
        if(!Background.WorldMap.enabled)
        {
            if(Camera.main.farClipPlane != 1000f)
            {
                Camera.main.farClipPlane = 1000f;
            }
        }

        if(GetInstance().transform.childCount > 9)
        {
            GetInstance().CloseHomeCommunity();
        }

        // Before DelayedStart ends, only the tutorial-overlay check runs. Outside a tutorial,
        // bStart is set here so the full checks run from the next frame.
        if (!bStart)
        {
            if (TutorialManager.GetInstance().m_bIsTutorial)
            {
                if (gameObject.transform.childCount >= 9)
                {
                    if (m_kDirectEffect.gameObject.activeSelf)
                    {
                        MissionGuideEffect.SetActive(false);
                    }
                    return;
                }
            }
            else
            {
                bStart = true;
            }

            return;
        }

        if (m_kDirectEffect.gameObject.activeSelf)
        {
            MissionGuideEffect.SetActive(true);
        }

        if (TutorialManager.GetInstance().m_bIsTutorial)
        {
            if (bCheckNewFlag)
            {
                SideFuncBtn.CheckNewFlag(0, true, false, false);
                bCheckNewFlag = false;
                GAME.GetInstance().ClearAllEvent();
                AchiveList = null;
            }

            if (gameObject.transform.childCount >= 9 || gameObject.transform.childCount >= 12)
            {
                if (m_kDirectEffect.gameObject.activeSelf)
                {
                    MissionGuideEffect.SetActive(false);
                }
                return;
            }
        }
        else
        {
            if (gameObject.transform.childCount >= 9 || gameObject.transform.childCount >= 12)
            {
                GetInstance().m_kHomeCharacter.StopNav();

                if (m_kDirectEffect.gameObject.activeSelf)
                {
                    MissionGuideEffect.SetActive(false);
                }
                return;
            }

            // After startup the blocker is recomputed: it stays up while a tutorial plays or a
            // direct jump is still pending.
            if (ColliderPanel.activeSelf && bStart)
            {
                bool bFlag = TutorialManager.GetInstance().CheckPlayingTutorial();

                bFlag = m_eUIID != CALRERO.UI_ID.NONE ? true : bFlag;

                ColliderPanel.SetActive(bFlag);
            }

            if (bCheckNewFlag)
            {
                SideFuncBtn.CheckNewFlag(0, true, false, false);
                bCheckNewFlag = false;
                GAME.GetInstance().ClearAllEvent();
                AchiveList = null;
            }
        }

        // Item changes made in the inventory are sent to the server once the inventory has closed,
        // then the flag is cleared.
        if (GetInstance().m_bItemAction && GetInstance().Inventory == null)
        {
            NetClient.GetInstance().SendCS_ITEM_CHANGE();
            GetInstance().m_bItemAction = false;
        }
    }

    /// <summary>
    /// Marks new-item checks as needed for any listed server action name; other names are ignored.
    /// The flag is set at most once until Update consumes it.
    /// </summary>
    public void CheckNewFlag(string _szString)
    {
        if (!bCheckNewFlag)
        {
            switch (_szString)
            {
                case "soul_activation":
                case "passive_soul_create":
                case "active_soul_levelup":
                case "passive_soul_levelup":
                case "passive_soul_extract":
                case "active_soul_starup":
                case "active_soul_gradeup":
                case "active_soul_skill_set":
                case "soul_equipitem_to_soul":
                case "soul_equip_craft":
                case "buy_soul_slot":
                case "get_vip_reward":
                case "create_new_character":
                case "reward":
                case "get_event_reward":
                case "get_achive_reward_all":
                case "get_achive_reward":
                case "get_first_pay_reward":
                case "sendgift":
                case "accept_friend":
                case "decline_friend":
                case "invite_friend":
                case "resetge":
                case "guild_create":
                case "guild_entrust_ask":
                case "guild_entrust_check":
                case "guild_entrust_reply":
                case "guild_joiner_state_change":
                case "guild_state_change":
                case "sellitem":
                case "enchantarmor":
                case "evolutionarmor":
                case "metalworkarmor":
                case "enchantweapon":
                case "enchantcape":
                case "refiningoption":
                case "disassemble":
                case "optionadd_reroll":
                case "option_allchange":
                case "optionadd":
                case "optiontuning":
                case "useitem":
                case "mail_open":
                case "equipsoul_list":
                case "equip_soul":
                case "event_daily_count":
                case "event_daily_count_buy":
                case "get_event_7day_reward":
                case "buy_event_7day_package":
                case "mission_result_sweep":
                case "buy_shop_item":
                case "free_gacha":
                case "draw_gacha":
                case "free_premium_gacha":
                case "buy_billing_cash":
                case "buy_package":
                case "elite_result_sweep":
                case "dark_passage_result_sweep":
                case "buy_treasure_box":
                case "mission_rank_reward":
                    bCheckNewFlag = true;
                    break;
            }
        }
    }

    /// <summary>
    /// Restarts both countdowns, stopping any that are already running.
    /// </summary>
    public void SetKeyTimer()
    {
        if (kKeyCor != null)
            StopCoroutine(kKeyCor);

        kKeyCor = StartCoroutine(CheckKeyTimer());

        if (kTikeyCor != null)
            StopCoroutine(kTikeyCor);

        kTikeyCor = StartCoroutine(CheckTicketTimer());
    }

    /// <summary>
    /// Counts the PvE key timer down by one each second. When it goes below 0 it reloads the period
    /// and adds the increment while points are below max. Once points reach max the coroutine ends.
    /// With points 4 of 5, one refill gives 5, and the next expiry stops the loop.
    /// </summary>
    IEnumerator CheckKeyTimer()
    {
        if (HomeUpperBtn != null)
            HomeUpperBtn.SetKeyTimer(0);

        while (true)
        {
            yield return new WaitForSeconds(1);

            GAME.GetInstance().accountInfo.nPveInitTime--;

            if (GAME.GetInstance().accountInfo.nPveInitTime < 0)
            {
                GAME.GetInstance().accountInfo.nPveInitTime = Data.GetConstInt("DEF_ENERGY_PVE_TIME_PERIOD");
                int iPlusValue = Data.GetConstInt("DEF_ENERGY_PVE_TIME_INC_VALUE");
                if (GAME.GetInstance().accountInfo.nPvePoint < GAME.GetInstance().accountInfo.nPveMaxPoint)
                {
                    GAME.GetInstance().accountInfo.nPvePoint += iPlusValue;

                    if (HomeUpperBtn != null)
                        HomeUpperBtn.SetKeyTimer(0);
                }
                else
                {
                    if (HomeUpperBtn != null)
                        HomeUpperBtn.SetKeyTimer(0);

                    yield break;
                }
            }
            else
            {
                if (HomeUpperBtn != null)
                    HomeUpperBtn.SetKeyTimer(0, false);
            }
        }
    }

    /// <summary>
    /// Same countdown as CheckKeyTimer, for PvP tickets, using slot 1 on the upper bar.
    /// </summary>
    IEnumerator CheckTicketTimer()
    {
        if (HomeUpperBtn != null)
            HomeUpperBtn.SetKeyTimer(1);

        while (true)
        {
            yield return new WaitForSeconds(1);

            GAME.GetInstance().accountInfo.nPvpInitTime--;

            if (GAME.GetInstance().accountInfo.nPvpInitTime < 0)
            {
                GAME.GetInstance().accountInfo.nPvpInitTime = Data.GetConstInt("DEF_ENERGY_PVP_TIME_PERIOD");
                int iPlusValue = Data.GetConstInt("DEF_ENERGY_PVP_TIME_INC_VALUE");
                if (GAME.GetInstance().accountInfo.nPvpPoint < GAME.GetInstance().accountInfo.nPvpMaxPoint)
                {
                    GAME.GetInstance().accountInfo.nPvpPoint += iPlusValue;

                    if (HomeUpperBtn != null)
                        HomeUpperBtn.SetKeyTimer(1);
                }
                else
                {
                    if (HomeUpperBtn != null)
                        HomeUpperBtn.SetKeyTimer(1);

                    yield break;
                }
            }
            else
            {
                if (HomeUpperBtn != null)
                    HomeUpperBtn.SetKeyTimer(1,false);
            }
        }
    }

    /// <summary>
    /// Refreshes the server clock label every 0.5 seconds once the client time is known, and checks
    /// every 3 seconds while it is still 0 with the container hidden. The two waiters are made once
    /// and reused.
    /// </summary>
    public static IEnumerator CoDisplayServerTime( GameObject container, UILabel view )
    {
        var waiter = new WaitForSeconds(0.5f);
        var idlewaiter = new WaitForSeconds(3f);

        for(;;)
        {
            if(GAME.GetInstance().Server.ClientLocalTime == 0)
            {
                container.SetActive(false);
                yield return idlewaiter;
            }
            else
            {
                container.SetActive(true);
                view.text = GAME.GetInstance().GetServerLocalTimeString();
                yield return waiter;
            }
        }
    }

    #region 친구요쳥창
    /// <summary>
    /// Hides (bOpen true) or shows (false) every open window that would overlap the friend info
    /// panel; stage info counts only while the mission map exists.
    /// </summary>
    private void SetFriendReqUI(bool bOpen)
    {
        if (BuyEvent != null)
            BuyEvent.SetActive(!bOpen);

        if (m_kAttendEvent != null)
            m_kAttendEvent.SetActive(!bOpen);

        if (SoulWindow != null)
            SoulWindow.SetActive(!bOpen);

        if (Inventory != null)
            Inventory.SetActive(!bOpen);

        if (Guild != null)
            Guild.SetActive(!bOpen);

        if (m_SevendayEvent != null)
            m_SevendayEvent.SetActive(!bOpen);

        if (VIPBenefit != null)
            VIPBenefit.SetActive(!bOpen);

        if (MissionControl.GetInstance() != null && MissionInfo != null)
            MissionInfo.SetActive(!bOpen);

        if (CommonRule != null)
            CommonRule.SetActive(!bOpen);

        if (m_kEventWindow != null)
            m_kEventWindow.SetActive(!bOpen);

        if (Chatting != null)
            Chatting.SetActive(!bOpen);

        if (TreasureBox != null)
            TreasureBox.SetActive(!bOpen);

        if (Shop != null)
            Shop.SetActive(!bOpen);

        if (m_kMail != null)
            m_kMail.SetActive(!bOpen);

        if (Option != null)
            Option.SetActive(!bOpen);

        if (m_kPartyDungeon != null)
            m_kPartyDungeon.SetActive(!bOpen);
    }
    #endregion

    #region  탭넘기기

    /// <summary>
    /// Closes the inventory and reopens it on the new tabs after 0.5 seconds.
    /// </summary>
    public void ChangeInvenTab(CALRERO.INVEN_TYPE _eInvenType, int _iMainTab, int _iSubTab)
    {
        StartCoroutine(ChangeInven(_eInvenType, _iMainTab, _iSubTab));
        CloseInventory();
    }

    IEnumerator ChangeInven(CALRERO.INVEN_TYPE _eInvenType, int _iMainTab, int _iSubTab)
    {
        CloseInventory();
        yield return new WaitForSeconds(0.5f);

        OpenInventory(_eInvenType, _iMainTab, _iSubTab);
    }

    #endregion

    /// <summary>
    /// After 3 seconds, sends each listed tutorial step to the server, 0.5 seconds apart.
    /// </summary>
    private IEnumerator TestClearTutorial()
    {
        yield return new WaitForSeconds(3f);

        int[] iStep = new []
                      {
                          10001
                          ,10103
                          ,12007
                          ,13001
                          ,13115
                          ,14001
                          ,14105
                          ,15001
                          ,15116
                          ,16005
                          ,17001
                          ,17106
                          ,18001
                          ,18113
                          ,19000
                          ,19109
                          ,19205
                      };

        for (int i = 0; i < iStep.Length; ++i)
        {
            UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, iStep[i]);
            yield return new WaitForSeconds(0.5f);
        }
    }

    #region 갓웨폰

    /// <summary>
    /// Gated by tutorial step 19200 like OpenInventory. It then opens the god weapon window on its
    /// equip view.
    /// </summary>
    public void OnClickGodWeapon()
    {
        if (TutorialManager.GetInstance().m_kDelegateFunc == null)
            TutorialManager.GetInstance().m_kDelegateFunc = OnClickGodWeapon;
        else
            TutorialManager.GetInstance().m_kDelegateFunc = null;

        if (!TutorialManager.GetInstance().CheckOpen(19200))
            return;
        else
            TutorialManager.GetInstance().m_kDelegateFunc = null;

        HomeUpperBtn.DestroyMenu();
        m_kGodWeapon = CreatePrefab("UI_GodWeapon");
        m_kGodWeapon.GetComponent<GodWeapon>().initGodWeapon(eWeaponType.E_EQUIP_TYPE);

    }

    /// <summary>
    /// Swaps the weapon on the in-game player and, when present, on the UI character as well.
    /// </summary>
    public void ChangeGodWeapon(int _iGodWeaponID)
    {
        GAME.GetInstance().Player.ChangeWepaon(GAME.GetInstance().Player.gameObject, GAME.GetInstance().Player.controller, _iGodWeaponID);

        CharacterSpawn spawn = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
        if (spawn != null)
        {
            spawn.ChangeWeapon(_iGodWeaponID);
        }
    }

    #endregion

    #region 캐릭터 선택&구매창

    /// <summary>
    /// Opens the character selector once. Any character-slot flag still set to "check" is changed
    /// to "pass", which hides the extend mark, and the prefs are saved.
    /// </summary>
    [UsedImplicitly]
    public void OnClickChar()
    {
        if (m_CharSelector == null)
        {
            m_CharSelector = CreatePrefab("UI_CharSelector");
        }

        if (PlayerPrefs.HasKey("CharCheck1") && PlayerPrefs.GetString("CharCheck1").Equals("check"))
        {
            PlayerPrefs.SetString("CharCheck1", "pass");
            HomeCharacterInfo.GetComponent<CharacterBaseInfo>().CharExtendCheck.SetActive(false);
        }
        if (PlayerPrefs.HasKey("CharCheck2") && PlayerPrefs.GetString("CharCheck2").Equals("check"))
        {
            PlayerPrefs.SetString("CharCheck2", "pass");
            HomeCharacterInfo.GetComponent<CharacterBaseInfo>().CharExtendCheck.SetActive(false);
        }

        PlayerPrefs.Save();
    }

    [UsedImplicitly]
    public void OnClickCharClose()
    {
        CloseChar();
    }

    public void CloseChar()
    {
        if (m_CharSelector != null)
        {
            DestroyImmediate(m_CharSelector);
        }
        m_CharSelector = null;
    }

    [UsedImplicitly]
    public void OnClickCharShopClose()
    {
        CloseCharShop();
    }

    /// <summary>
    /// Destroys the character shop and shows the selector again.
    /// </summary>
    public void CloseCharShop()
    {
        if (m_CharShop != null)
        {
            DestroyImmediate(m_CharShop);
        }
        m_CharShop = null;

        m_CharSelector.SetActive(true);
    }

    #endregion

    #region 레이드모드

    [UsedImplicitly]
    public void OnClickRaid()
    {
        OpenRaidBridge();
    }

    #endregion

    #region 이벤트창

    /// <summary>
    /// Each event opener stores its type and opens the list at once when its cached list has
    /// entries; otherwise it requests that list from the server.
    /// </summary>
    public void OnClickRewardExtend()
    {
        m_iEventType = 1;
        if (GAME.GetInstance().kEventList.Count > 0)
        {
            GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
            go.transform.parent = GetInstance().transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<EventListWindow>().InitEventList(GetInstance().m_iEventType);
            m_kEventWindow = go;
        }
        else
        {
            UINetManager.GetInstance().OnRequestEventList(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iEventType);
        }
    }

    public void OpenNotice()
    {
        m_iEventType = 2;
        if (GAME.GetInstance().kGiftList.Count > 0)
        {
            GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
            go.transform.parent = GetInstance().transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<EventListWindow>().InitEventList(GetInstance().m_iEventType);
            m_kEventWindow = go;
        }
        else
        {
            UINetManager.GetInstance().OnRequestEventList(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iEventType);
        }
    }

    public void OpenGroupEvent()
    {
        m_iEventType = 3;
        if (GAME.GetInstance().kgroup3EventList.Count > 0)
        {
            GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
            go.transform.parent = GetInstance().transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<EventListWindow>().InitEventList(GetInstance().m_iEventType);
            m_kEventWindow = go;
        }
        else
        {
            UINetManager.GetInstance().OnRequestEventList(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iEventType);
        }
    }

    public void OpenUpdateReward()
    {
        m_iEventType = 4;
        if (GAME.GetInstance().kgroup4EventList.Count > 0)
        {
            GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_EventList");
            go.transform.parent = GetInstance().transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.GetComponent<EventListWindow>().InitEventList(GetInstance().m_iEventType);
            m_kEventWindow = go;
        }
        else
        {
            UINetManager.GetInstance().OnRequestEventList(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_iEventType);
        }
    }

    /// <summary>
    /// Plays the page sound and requests the mail list; nothing is opened here directly.
    /// </summary>
    public void OpenMail()
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2", this.gameObject.transform);

        UINetManager.GetInstance().RequestMailList(GAME.GetInstance().accountInfo.accountID);
    }

    public void OpenMailFirstPay()
    {
        SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2", this.gameObject.transform);

        UINetManager.GetInstance().RequestMailList_FirstPay(GAME.GetInstance().accountInfo.accountID);
    }

    #endregion

    #region 설정창

    public void OnOpenSettingWindow()
    {
        Option = CreatePrefab("UI_Option");
    }

    #endregion

    #region 인벤토리_창_Close

    /// <summary>
    /// Reverses OpenInventory: brings back whichever window it had covered, restores black
    /// backgrounds, re-enables the joystick, resets the upper bar for the sub mode, and slides the
    /// inventory out.
    /// </summary>
    public void CloseInventory()
    {
        if (ModeBridgeControl.GetInstance() != null)
        {
            if (SoulControl.GetInstance() != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.SHOP_MOVE);
                SoulControl.GetInstance().BlackBG.SetActive(true);

                if (SoulInfoControl.GetInstance().SoulEquipPopup != null)
                {
                    SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject.SetActive(true);
                }
                if (SoulInfoControl.GetInstance().SoulEquipSubPopup != null)
                {
                    SoulInfoControl.GetInstance().SoulEquipSubPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject.SetActive(true);
                }
            }
            else if (SoulControl.GetInstance() == null)
            {
                if (MissionControl.GetInstance() == null &&
                    DarkDungeonControl.GetInstance() == null &&
                    EliteDungeon == null)
                {
                    PlayReverse(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
                }
                else if (MissionControl.GetInstance() != null)
                {
                    PlayForward(CALRERO.UI_ANIMATION.MISSION_MAP);
                    PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
                    if (MissionPopupControl.GetInstance().IsOpen)
                    {
                        PlayForward(CALRERO.UI_ANIMATION.MISSION_INFO);
                    }
                }

                if (DarkDungeonControl.GetInstance() != null)
                {
                    DarkDungeonControl.GetInstance().BlackBG.SetActive(true);
                    PlayForward(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
                    PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
                }

                if (EliteDungeon != null)
                {
                    if (MissionControl.GetInstance() != null)
                    {
                        EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);
                    }
                    
                    PlayForward(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
                    PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
                }
                if (CommonShop != null)
                {
                    PlayForward(CALRERO.UI_ANIMATION.COMMON_SHOP);
                }
            }
        }
        else
        {
            if (DarkDungeonControl.GetInstance() != null)
            {
                DarkDungeonControl.GetInstance().BlackBG.SetActive(true);
                PlayForward(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
                PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
            }

            if (EliteDungeon != null)
            {   
                EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);
                PlayForward(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
                PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
            }

            if (SoulControl.GetInstance() != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.SHOP_MOVE);
                SoulControl.GetInstance().BlackBG.SetActive(true);

                if (SoulInfoControl.GetInstance().SoulEquipPopup != null)
                {
                    SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject.SetActive(true);
                }
                if (SoulInfoControl.GetInstance().SoulEquipSubPopup != null)
                {
                    SoulInfoControl.GetInstance().SoulEquipSubPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.gameObject.SetActive(true);
                }
            }
        }

        if (m_kEventWindow != null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.EVENT_LIST_MOVE);
        }
        if (Achievement != null)
        {
            PlayReverse(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
        }

        if (CommonShop != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.COMMON_SHOP);
        }

        if (CharacterSpawn.m_kLightPrefab != null)
            CharacterSpawn.m_kLightPrefab.SetActive(false);
        JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;
        PlayReverse(CALRERO.UI_ANIMATION.UIPAWN_SOLO);
        PlayReverse(CALRERO.UI_ANIMATION.BUFF_ALPHA);
        PlayReverse(CALRERO.UI_ANIMATION.INVENTORY_MOVE);

        // In HOME play mode the upper menu is cleared first, then set again below by sub mode.
        if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
        {
            HomeUpperBtn.DestroyMenu();
        }

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO ||
            GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            HomeUpperBtn.SetKeyPointBtn();
        }
        else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE )
        {
            HomeUpperBtn.SetGRKMenu();
        }
        else if (ModeBridgeControl.GetInstance() != null && GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.NONE)
        {
            HomeUpperBtn.DestroyMenu();
        }
        else
        {
            HomeUpperBtn.SetAllUpperMenu();
        }

        if (m_kGodWeapon != null)
        {
            m_kGodWeapon.GetComponent<GodWeapon>().CloseInventory();
            PlayForward(CALRERO.UI_ANIMATION.GOD_WEAPON);
        }

        if (m_kMail != null)
        {
            m_kMail.SetActive(true);
        }
        CharacterSpawn.Player.SetActive(true);
        Pawn pawn = CharacterSpawn.Player.GetComponentInChildren<Pawn>();
        pawn.GetComponent<CharacterTouch>().ReturnOriRotation();

        GAME.GetInstance().ItemMgr.ItemStateChange();

        // Resets the inventory to the weapon tab and clears the new-inventory mark for the next
        // open.
        GAME.GetInstance().ItemMgr.MainTabIndex = (int)CALRERO.INVEN_MAIN_TAB.WEAPON_TAB;
        GAME.GetInstance().NewInventory = false;

        StartCoroutine("DestroyUIPrefab", Inventory);
        // The animator flag "bA2B" plays for the inventory's slide-out time.
        MoveAnim("bA2B", true, Inventory.GetComponentInChildren<TweenPosition>().duration);

        NGUITools.SetLayer(SideFuncBtn.ChatBtn.gameObject, 5);
    }

    #endregion

    /// <summary>
    /// Walks the home character to the mission spot; CheckCharacterMove opens the mission bridge on
    /// arrival.
    /// </summary>
    public void OpenMissionBridge()
    {
        UINetManager.GetInstance().RequestExpRateInfo(GAME.GetInstance().accountInfo.accountID);
        m_iMoveIndex = 0;
        m_kHomeCharacter.StartMovePosition(m_iMoveIndex);

        if (m_kMoveCoroutine != null)
        {
            StopCoroutine(m_kMoveCoroutine);
            m_kMoveCoroutine = null;
        }

        ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;

        m_kMoveCoroutine = StartCoroutine(CheckCharacterMove());
    }

    /// <summary>
    /// If the bridge already exists, it only follows a pending shortcut and returns. Otherwise it
    /// builds a scenario bridge; bOpen picks the visible intro over the hidden state.
    /// </summary>
    public void OpenMission(bool bOpen = true)
    {
        m_bUIIDMove = false;
        GAME.GetInstance().CloseIndicator();

        m_eUIID = CALRERO.UI_ID.NONE;
        ColliderPanel.SetActive(false);
        
        if (m_ModeBridge != null)
        {
            if (ShortCutType != CALRERO.SHORTCUT_TYPE.DEFAULT)
            {
                m_ModeBridge.GetComponent<ModeBridgeControl>().GotoShortCut();
            }
            return;
        }

        HomeUpperBtn.DestroyMenu();
        m_ModeBridge = CreatePrefab("UI_ModeMainBridge");
        m_ModeBridge.GetComponent<ModeBridgeControl>().InitModeBridge(CALRERO.PLAY_MODE.SCENARIO);

        if (bOpen)
        {
            PlayForward(CALRERO.UI_ANIMATION.OPEN_MODE_BRIDGE);
        }
        else
        {
            PlayForward(CALRERO.UI_ANIMATION.INVISIBLE_MODE_BRIDGE);
        }

        PlayForward(CALRERO.UI_ANIMATION.BUFF_ALPHA);

        SideFuncBtn.ChatBtnPanel.depth = -1;
        SideFuncBtn.ChatPanel.depth = -1;
    }

    #region Community(친구,캐릭터 구매,관리)

    /// <summary>
    /// Opens the community panel only when neither it nor the friend-add popup is up.
    /// </summary>
    public void OpenHomeCommunity()
    {
        if (m_kHomeCommunity != null || m_kHomeFriendAddtion != null)
        {
            return;
        }

        m_kHomeCommunity = CreatePrefab("UI_Home_Community");
        m_kHomeCommunity.GetComponent<HomeCommunity>().InitHomeCommunity(HomeVpcManager.GetInstance().m_iSelectIndex);
    }

    public void CloseHomeCommunity()
    {
        if (m_kHomeCommunity != null)
        {
            DestroyObject(m_kHomeCommunity);
        }
    }

    /// <summary>
    /// Replaces the community panel with a confirm popup for sending a friend request.
    /// </summary>
    public void OpenHomeFriendAddtion()
    {
        DestroyObject(m_kHomeCommunity);

        PopupControl popup = PopupControl.TwoButton(GetInstance());
        popup.Message = Data.GetString_UI("STRING_UI_COMUNITY_REQUEST_MESSAGE", 1);
        popup.SetConfirmBtn(OnClickHomeFriendAdddtion, null);
        popup.SetCancelBtn(OnClickHomeFriendCancel, null);

        m_kHomeFriendAddtion = popup.gameObject;
    }

    [UsedImplicitly]
    public void OnClickHomeFriendAdddtion()
    {
        // Targets the friend in the open info panel when there is one, and otherwise the selected
        // virtual character.
        long lFriendAID = 0;

        if (FriendInfoControl.GetInstance() != null)
        {
            lFriendAID = GAME.GetInstance().FriendAID;
        }
        else if (FriendInfoControl.GetInstance() == null)
        {
            lFriendAID = HomeVpcManager.GetInstance().GetSelectAccountID();
        }

        UINetManager.GetInstance().RequestFriendRequest(GAME.GetInstance().accountInfo.accountID, lFriendAID);
    }

    [UsedImplicitly]
    public void OnClickHomeFriendCancel()
    {
        m_bHomeFriend = false;
        DestroyImmediate(m_kHomeFriendAddtion);
    }

    #region 상점 박스 보상

    public void OpenFirrstBuy()
    {
        GAME.GetInstance().ProcessPoBing(false);
    }

    public void OpenFirstBuy1(int allCash)
    {
    }

    #endregion

    #region 7일 행사

    public void Open7DayEvent()
    {
        UINetManager.GetInstance().RequestSevendayEventInfo(GAME.GetInstance().accountInfo.accountID,
                    GAME.GetInstance().getSelectedCharacterInfo().nCID);
    }

    /// <summary>
    /// Loads the seven-day event window once, then re-parents and resets it under this object on
    /// every call.
    /// </summary>
    public void SevendayEventCreateUI()
    {
        if (m_SevendayEvent == null)
            m_SevendayEvent = (GameObject)ResManager.Instance.Load("UI/UI_7DayEvent");

        m_SevendayEvent.transform.parent = GetInstance().transform;
        m_SevendayEvent.transform.localScale = Vector3.one;
        m_SevendayEvent.transform.localPosition = Vector3.zero;
    }

    #endregion

    #region 출석체크 이벤트

    /// <summary>
    /// Opens the attendance window only when the daily count list has entries.
    /// </summary>
    public void OpenAttendEvent()
    {
        if ( GAME.GetInstance().m_kEventDailyList.Get("count_list").Count > 0)
        {
            m_kAttendEvent = CreatePrefab("UI_AttendEvent");
            m_kAttendEvent.GetComponent<AttendEvent>().InitAttendEvent();
        }
    }

    #endregion

    #region 중원상점

    [NonSerialized]
    public List<CALRERO.ShopItem> CheapPackageShopList;
    [NonSerialized]
    public List<CALRERO.ShopItem> PackageShopList = new List<CALRERO.ShopItem>();

    /// <summary>
    /// Shows the cached package list, or requests it in the background when none is cached yet.
    /// </summary>
    public void OpenBigBenefitShop()
    {
        if( CheapPackageShopList == null )
        {
            UINetManager.GetInstance().RequestShopCheapPackageList( background: true,
                                                                    aid: GAME.CurrentAID,
                                                                    cid: GAME.GetInstance().getSelectedCharacterInfo().nCID,
                                                                    billingtype: CALRERO.eBillingType.Global_aOS_Google );
        }
        else
        {
            InternalOpenBigBenefitShop( CheapPackageShopList );
        }
    }

    public void OpenShopPackage()
    {
        OpenShop(CALRERO.RegularShopTabs.Other);
    }

    /// <summary>
    /// Creates the popup only once. Its receive button is disabled after the third reward has been
    /// collected.
    /// </summary>
    internal void InternalOpenBigBenefitShop( List<CALRERO.ShopItem> data )
    {
        if (BigBenefitShopPopup == null)
        {
            BigBenefitShopPopup = CreatePrefab("UI_BigBenefitShop");
            BigBenefitShopPopup.GetComponent<BigBenefitShop>().Init( data );

            if(GAME.GetInstance().is_ThirdRewardGet)
            {
                BigBenefitShopPopup.GetComponent<BigBenefitShop>().receiveBtn.enabled = false;
            }
        }
    }

    internal void InternalOpenTimeLimitShop( List<CALRERO.ShopItem> data )
    {
    }

    #endregion

    #region 계정연동

    /// <summary>
    /// Account linking is offered only on the two listed Android platform types. Picking a platform
    /// starts the change, and cancelling clears the pending change data.
    /// </summary>
    public void OpenAccount()
    {
        if( CALRERO.PlatformSupport.PlatformType == (int)ePlatformFlag.Android_Kakao ||
            CALRERO.PlatformSupport.PlatformType == (int)ePlatformFlag.Android_Google )
        {
            var ui = CALRERO.CALRERO_Util.CreatePrefab<LoginSelectorControl>(NetClient.GetInstance().LoginSelectorUIName, this);
            ui.InitWithoutGuest();

            ui.onSelect = platformType => NetClient.GetInstance().DoSDKChangePlatformType(platformType);
            ui.onCancel = () => NetClient.GetInstance().ClearChangePlatformData();
        }
    }

    #endregion

    #region 페이스북

    /// <summary>
    /// Opens the social page in a web view under the UI root.
    /// </summary>
    public void OpenShareToFb()
    {
        string url = "https://www.facebook.com/example.game.page/";
        OptionControl.OpenWeb(CALRERO.NGUIExtensions.FindUIRoot(), url);
    }

    #endregion

    #region 평가하기

    public void OpenEvaluate()
    {
        GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_Evaluate");
        go.transform.parent = GetInstance().transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
    }

    #endregion

    #endregion

    #region 싱글톤인 실제코드

    public void GoToShop()
    {
        Application.OpenURL(m_shopUrl);
    }

    #endregion

    #region 친구 요청

    /// <summary>
    /// Only one request popup exists at a time. It starts at the first request, so the list must
    /// hold at least one entry. The middle button no longer auto-closes, so the popup stays while
    /// the friend info is shown.
    /// </summary>
    public void OpenFriendRequestList(List<Friend> requestList)
    {
        if (m_friendRequestPopup != null)
        {
            return;
        }

        m_bFriendRequest = true;

        m_friendRequestList = requestList;
        m_nRequestCnt = 0;

        var message = Data.GetString_MSG("STRING_MSG_FRIEND_HOME_CONFIRM", requestList[0].nLevel, requestList[0].strName);

        var confirm = PopupControl.ThreeButton(this.gameObject.transform)
                                  .SetMessage(message);
        confirm.transform.localPosition = new Vector3(0, 0, -2);
        confirm.SetConfirmBtn(OnClickFriendRequestAccept, Data.GetString_UI("STRING_UI_FRIEND_LABEL_050"));
        confirm.SetMiddleBtn(OnClickFriendInfo, Data.GetString_UI("STRING_UI_FRIEND_LABEL_049"));
        confirm.SetCancelBtn(OnClickFriendRequestReject, Data.GetString_UI("STRING_UI_FRIEND_LABEL_051"));
        EventDelegate.Remove(confirm.MiddleButton.onClick, new EventDelegate.Callback(confirm.ClosePopup));

        m_friendRequestPopup = confirm.gameObject;
    }

    /// <summary>
    /// Accept, info and reject all act on the request at m_nRequestCnt.
    /// </summary>
    public void OnClickFriendRequestAccept()
    {
        UINetManager.GetInstance().RequestAcceptFriend(GAME.GetInstance().accountInfo.accountID,
                                                        m_friendRequestList[m_nRequestCnt].nAID, true);
    }

    public void OnClickFriendInfo()
    {
        UINetManager.GetInstance().
            RequestFriendCharInfo(GAME.GetInstance().accountInfo.accountID,
                                  m_friendRequestList[m_nRequestCnt].nAID,
                                  CALRERO.FRIEND_LIST_TYPE.HOME_REQUEST_LIST,m_friendRequestList[m_nRequestCnt].strName);
    }

    public void OnClickFriendRequestReject()
    {
        UINetManager.GetInstance().
            RequestRejectFriend(GAME.GetInstance().accountInfo.accountID,
                                m_friendRequestList[m_nRequestCnt].nAID, true);
    }

    #endregion

    #region 랭킹

    /// <summary>
    /// Creates and initialises the main ranking window.
    /// </summary>
    [UsedImplicitly]
    public void OnClickRank()
    {
        m_kMainRanking = CreatePrefab("UI_Ranking");
        m_kMainRanking.GetComponent<Ranking>().InitRanking();
    }

    #endregion

    #region 메뉴 확장

    /// <summary>
    /// The fold buttons work in pairs: each plays the group's tween, then after its duration
    /// rebinds the button to the opposite action and swaps its sprite.
    /// </summary>
    [UsedImplicitly]
    public void OnClickExtendMenu()
    {
        SideFuncBtn.ContentGroup.GetComponentInChildren<TweenPosition>().PlayReverse();

        float fTime = SideFuncBtn.ContentGroup.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.ExtendBtn.DelaySetFunction(fTime, OnClickFoldingMenu));
        SideFuncBtn.ExtendBtn.SetSpriteName("btn_fold01");
    }

    [UsedImplicitly]
    public void OnClickFoldingMenu()
    {
        SideFuncBtn.ContentGroup.GetComponentInChildren<TweenPosition>().PlayForward();
        float fTime = SideFuncBtn.ContentGroup.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.ExtendBtn.DelaySetFunction(fTime, OnClickExtendMenu));
        SideFuncBtn.ExtendBtn.SetSpriteName("btn_fold02");
    }

    [UsedImplicitly]
    public void OnClickExtendActiveMenu()
    {
        SideFuncBtn.ButtonGrid.gameObject.GetComponentInChildren<TweenPosition>().PlayReverse();

        float fTime = SideFuncBtn.ButtonGrid.gameObject.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.GridFuncExtendBtn.DelaySetFunction(fTime, OnClickActiveMenu));
        SideFuncBtn.GridFuncExtendBtn.SetSpriteName("btn_fold01");
    }

    [UsedImplicitly]
    public void OnClickActiveMenu()
    {
        SideFuncBtn.ButtonGrid.gameObject.GetComponentInChildren<TweenPosition>().PlayForward();

        float fTime = SideFuncBtn.ButtonGrid.gameObject.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.GridFuncExtendBtn.DelaySetFunction(fTime, OnClickExtendActiveMenu));
        SideFuncBtn.GridFuncExtendBtn.SetSpriteName("btn_fold02");
    }

    [UsedImplicitly]
    public void OnClickFunctionExtend()
    {
        SideFuncBtn.FunctionGroup.GetComponentInChildren<TweenPosition>().PlayForward();

        SideFuncBtn.FunctionArrow.localRotation = Quaternion.Euler(0, 0, 0);

        float fTime = SideFuncBtn.FunctionGroup.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.FunctionExtendBtn.DelaySetFunction(fTime, OnClickFunctionFold));
    }

    [UsedImplicitly]
    public void OnClickFunctionFold()
    {
        SideFuncBtn.FunctionGroup.GetComponentInChildren<TweenPosition>().PlayReverse();

        SideFuncBtn.FunctionArrow.localRotation = Quaternion.Euler(0, 180, 0);

        float fTime = SideFuncBtn.FunctionGroup.GetComponentInChildren<TweenPosition>().duration;
        StartCoroutine(SideFuncBtn.FunctionExtendBtn.DelaySetFunction(fTime, OnClickFunctionExtend));
    }

    /// <summary>
    /// Creates the VIP window once and, the first time, clears the new mark and saves that it was
    /// seen.
    /// </summary>
    [UsedImplicitly]
    public void OnClickVIPBenefit()
    {
        if (VIPBenefit == null)
        {
            VIPBenefit = VIPBenefitControl.Create( CALRERO.NGUIExtensions.FindUIRoot(), GAME.GetInstance().accountInfo.nVipGrade).gameObject;
        }

        if (SideFuncBtn.VIPNewMark.activeSelf)
        {
            SideFuncBtn.VIPNewMark.SetActive(false);
            PlayerPrefs.SetInt("VIPMark", 1);
        }
    }
    #endregion

    #region 전투 능력치
    /// <summary>
    /// Creates the battle power popup only if none is open.
    /// </summary>
    [UsedImplicitly]
    public void OnClickBattlePower()
    {
        if (BattlePowerPopup == null)
        {
            BattlePowerPopup = CreatePrefab("UI_BattlePower");
            BattlePowerPopup.GetComponent<BattlePowerControl>().Init();
        }
    }
    #endregion

    #region 리플레이 키트

    [UsedImplicitly]
    public void OnClickReplayKit()
    {
    }

    #endregion

    #region 소울

    /// <summary>
    /// The level limit is read from a cell of the main battle window table. Below it, a short popup
    /// replaces any earlier one; otherwise the guild-war shortcut is set and the bridge opens.
    /// </summary>
    [UsedImplicitly]
    public void OnClickGuildWarAlram()
    {
        var peak_level = int.Parse(Data.GetInstance().MAIN_BATTLE_WINDOW_Dic[11][3]);
        if(GAME.GetInstance().getSelectedCharacterInfo().nLevel < peak_level)
        {
            if (m_errorPopup != null)
            {
                DestroyImmediate(m_errorPopup);
            }
            m_errorPopup = PopupControl.SimplePopup(transform, new Vector3(0, 220), Data.GetString_MSG("STRING_MSG_PVP_GLADIATOR_LEVELLIMIT", peak_level), 1f).gameObject;
            return;
        }

        m_eShortCut = CALRERO.SHORTCUT_TYPE.GUILD_WAR;
        OpenBattleBridge();
    }

    #endregion

    #region 상점 통합

    /// <summary>
    /// Opens a fresh shop over whatever is showing: the inventory slides away, and windows already
    /// open drop their black backgrounds and slide aside, with the sub mode deciding which lobby or
    /// map is hidden.
    /// </summary>
    public void CreateOrOpenShop(CALRERO.RegularShopTabs tabs)
    {
        if (Inventory != null)
        {
            ReverseInventory();
        }

        GameObject _shop = (GameObject)ResManager.Instance.Load("UI/UI_Shop");
        _shop.transform.parent = GetInstance().transform;
        _shop.transform.localPosition = Vector3.zero;
        _shop.transform.localScale = Vector3.one;
        Shop = _shop;
        _shop.GetComponent<ShopControl>().InitShop(tabs);
        HomeUpperBtn.SetUsedPointBtns();

        PlayForward(CALRERO.UI_ANIMATION.SHOP_MOVE);
        if (Guild != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.GUILD_MAIN_FRIEND);
            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
            if (CommonShop != null)
                PlayForward(CALRERO.UI_ANIMATION.CHARGE_RUBY_COMMON_SHOP);
        }
        else if (TreasureShop != null)
        {
            GetInstance().PlayForward(CALRERO.UI_ANIMATION.TREASURE_SHOP);
        }

        if (BattlePowerPopup != null ||
            AchievementControl.GetInstance() != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.OPEN_CHARGE_RUBY);
            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
        }

        if (m_kEventWindow != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.EVENT_LIST_MOVE);
        }

        if (m_SevendayEvent != null)
        {
            PlayForward(CALRERO.UI_ANIMATION.DAY7_SHOP_MOVE);
        }

        if (SoulControl.GetInstance() != null)
        {
            SoulControl.GetInstance().BlackBG.SetActive(false);
            if (SoulInfoControl.GetInstance() != null && SoulInfoControl.GetInstance().SoulEquipPopup != null)
            {
                SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.enabled = false;
            }
        }

        if (InventoryControl.GetInstance() != null)
        {
            InventoryControl.GetInstance().BlackBG.SetActive(false);
        }

        if (TreasureBox != null)
        {
            // If a gacha sub-page is showing, it slides out and the tween-finish step is skipped;
            // otherwise the main gacha window is hidden.
            if( TreasureBox.GetComponent<GachaControl>().SpecialGachaPageGO.activeSelf 
                || TreasureBox.GetComponent<GachaControl>().NormalGachaPageGO.activeSelf 
                || TreasureBox.GetComponent<GachaControl>().VIPGachaPageGO.activeSelf)
            {
                PlayForward(CALRERO.UI_ANIMATION.TREASURE_GACHA_SUB_OUT, true);
                PlayReverse(CALRERO.UI_ANIMATION.TREASURE_GACHA);
                TreasureBox.GetComponent<GachaControl>().IsTweenFinishPass = true;
            }
            else
            {
                PlayReverse(CALRERO.UI_ANIMATION.TREASURE_GACHA);
                PlayReverse(CALRERO.UI_ANIMATION.TREASURE_GACHA_MAIN);
            }
            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
        }

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.NONE)
        {
            if (CommonShop != null)
            {
                PlayForward(CALRERO.UI_ANIMATION.CHARGE_RUBY_COMMON_SHOP);
                CommonShop.GetComponent<CommonShopMain>().BlackBG.SetActive(false);
            }
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.EXPEDITION_DUNGEON ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.LOAD_OF_MASTER ||
                GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            if (CommonShop != null)
            {
                PlayForward(CALRERO.UI_ANIMATION.CHARGE_RUBY_COMMON_SHOP);
            }
            else if (CommonShop == null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.BATTLE_MAIN);
            }
            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);

        }
        else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO )
        {
            PlayReverse(CALRERO.UI_ANIMATION.MISSION_MAP);
            if (MissionPopupControl.GetInstance().IsOpen)
            {
                PlayReverse(CALRERO.UI_ANIMATION.MISSION_INFO);

                if( MissionPopupControl.GetInstance().IsSweepOpen )
                    MissionControl.GetInstance().MissionSweep.gameObject.SetActive(false);
            }
            if( MissionControl.GetInstance().SweepPopup != null )                 
                MissionControl.GetInstance().SweepPopup.SetActive(false);

            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
        }
        else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA )
        {
            PlayReverse(CALRERO.UI_ANIMATION.GUERRILLA_INFO);
            _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
            if (MissionControl.GetInstance() != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.MISSION_MAP);
                DarkDungeonControl.GetInstance().BlackBG.SetActive(false);
            }
            if(DarkDungeonControl.GetInstance().SweepPopup != null)
                DarkDungeonControl.GetInstance().SweepPopup.SetActive(false);
        }
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
        {
            PlayReverse(CALRERO.UI_ANIMATION.ELITE_DUNGEON);
            // Without a mode bridge the shop keeps its own black background and the elite lobby's
            // is turned off; with a bridge, the shop's is turned off.
            if (ModeBridgeControl.GetInstance() == null)
            {
                _shop.GetComponent<ShopControl>().BlackBG.SetActive(true);
                GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(false);
            }
            else if (ModeBridgeControl.GetInstance() != null)
            {
                _shop.GetComponent<ShopControl>().BlackBG.SetActive(false);
            }
            if (MissionControl.GetInstance() != null)
            {
                PlayReverse(CALRERO.UI_ANIMATION.MISSION_MAP);
                EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(false);
            }
            if (EliteDungeon.GetComponent<UIEliteDungeonLoby>().SweepPopup != null)
            {
                EliteDungeon.GetComponent<UIEliteDungeonLoby>().SweepPopup.SetActive(false);
            }
        }
        else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.RAID )
        {
            // In raid mode the join window or the raid bridge, whichever is open, is moved aside.
            if(RaidJoin != null)
            {
                PlayForward(CALRERO.UI_ANIMATION.RAID_FRIEND_INFO);
            }
            else
            {
                PlayReverse( CALRERO.UI_ANIMATION.RAID_BRIDGE );
                Raid.GetComponent<RaidinfoCtrl>().BlackBG.gameObject.SetActive( false );
            }

        }
    }


    #endregion
}
