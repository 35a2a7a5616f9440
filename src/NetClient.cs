/*
 * Keeps one connection to the login or game server alive and holds the client state tied to it.
 * StartSession creates a Session and starts a TCP connect; FixedUpdate drains the session's chunk
 * queue, and ProcessChunk turns connect results, received packets and closures into calls on the
 * rest of the class. A successful connect goes through FinishConnecting to SendServerEnter or
 * DoSendLoginInfo. Failed connects and closed sockets go through RecoveryError or TryToReconnect,
 * and CoReconnect restarts the same server after five seconds. QueuePacket feeds locally built
 * packets into that same queue, so ProcCommand handles them like server packets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using SDK;

public partial class NetClient : MonoBehaviour
{
    /// <summary>
    /// Packets whose TcpSent chunk arrives without an exception while connected are removed from
    /// this list in ProcessChunk.
    /// </summary>
    private List <Packet> m_reservedPacketList = new List<Packet>();
    public string currentIP;
    public int currentPort;
    public scMatchStart GlobalServerInfo = new scMatchStart();

    //players
    //=================
    public Dictionary <uint, NetPlayer> netPlayers = new Dictionary<uint, NetPlayer>();
    //=================

    private bool bUDPMove = true;
    private bool bUDPTurn = true;
    private bool bUDPStartMove = true;
    private bool bUDPStopMove = true;

    //NetClient의 싱글톤구조
    //=================
    public static bool HasInstance
    {
        get {
            return _instance != null;
        }
    }

    private static NetClient _instance;
    public static NetClient GetInstance()
    {
        // The object returned by UnityObjectSingleton is cached in _instance, so it is only
        // fetched again after _KillThis sets _instance back to null.
        return _instance ?? (_instance = CALRERO.CALRERO_Util.UnityObjectSingleton <NetClient>("appBundle/Net/NetClient", null));
    }

    public bool IsSessionLogged
    {
        get {
            // curSessionType is set in StartSession before the TCP connect finishes, so this is
            // true as soon as a GAME session has been started, not only after a login reply.
            return curSessionType == SESSION_TYPE.GAME;
        }
    }

    //=================

    private bool bConnected;
    /// <summary>
    /// StartSession returns at once while this is false, so clearing it also stops every automatic
    /// reconnect from opening a new session.
    /// </summary>
    public bool bActive = true;
    //=================

    public bool IsConnected
    {
        get {
            return bConnected;
        }
    }

    //=================

    private bool bReconnect;

    //=================

    private int loginRetryCount;

    //=================

    public bool bNeedShowChatMsg = true;

    //=================

    public List <ChatData> chatMessage = new List <ChatData>();

    //=================

    public List <GMChatData> GMMessage = new List <GMChatData>();

    //=================

    public string GmccGradeString = string.Empty;

    /// <summary>
    /// While positive, each RecoveryError call uses up one count and returns without closing or
    /// reconnecting.
    /// </summary>
    private int preventReconnectCount;

    //=================

    public bool bChatNeedShow = true;

    //=================

    public List <ChatData> NoticeList = new List <ChatData>();
    /// <summary>
    /// Remembered so that ResetSessionCompletely(), CoReconnect and RestartSession can reopen the
    /// same kind of session.
    /// </summary>
    private SESSION_TYPE curSessionType;
    private Session _session;

    public Session currentSession
    {
        get {
            return _session;
        }
    }

    /// <summary>
    /// Passed to Session.StartBackgroundPing as the entity to ping for.
    /// </summary>
    public uint myEntity;
    private uint localEntity;

    //=================

    public int InitialServerGroupID;
    /// <summary>
    /// Stays null until SetServerGroupList is called; FindServerGroup then returns null for every
    /// id.
    /// </summary>
    private List <ServerData> m_serverGroupList;

    public List <ServerData> ServerGroupList
    {
        get {
            return m_serverGroupList;
        }
    }

    //player
    //=================
    public                    int     myRoomNumber;
    private                   int     otherPlayerServerGroupID = -1;
    public                    long    otherPlayerAID           = -1;
    private                   string  TmpRubyPVPMyInfo         = string.Empty;
    public                    int     nMatchMapIndex           = -1;
    public                    int     DevDungeonID             = 101;
    public                    bool    DevShowGridOfMapData     = true;
    public NetPlayer myPlayer, enemyPlayer;

    private Vector3 myPrevPos;
    private float   myDegreeOfY;
    private float   myPrevMoveTime;
    //=================

    public Battle1vs1UserControl[] battle1vs1UserControl = new Battle1vs1UserControl[2];

    //=================

    public Battle1vs1PlayerInfo[] battle1vs1PlayerInfo = new Battle1vs1PlayerInfo[2];

    //=================

    public int Rank1VS1 = 99;

    //=================

    public  List <DropItem> dropItemList = new List <DropItem>();
    private bool[]          gwBuff       = new bool[3];

    //spawnpoint
    //==========
    public List <SpawnPoint> startPoints;
    public List <SpawnPoint> resurrectionPoints;
    public List <SpawnPoint> itemPoints;

    private Dictionary <string, int> guildWarSpawnPointDic = new Dictionary <string, int>();

    //skilldelay
    //=================
    private Dictionary <int, float> checkSkillDic = new Dictionary <int, float>();
    public  string                  sendMsg;

    //=================
    public string recvMsg;
    public string procMsg;

    //rank
    //=================
    public scMyRankPvP[] myRankData;
    public scWorldPVPRank[] worldrankData;
    public int[]            worldRankingVersion;

    //=================

    public scMyRankPvP[] myRankData1VS1;
    public scWorldPVPRank[] worldrankData1VS1;
    public int[]            worldRankingVersion1VS1;

    //=================

    public scMyRankPvP[] myRankDataGuild;
    public scWorldGuildRank[] worldrankDataGuild;
    public int[]            worldRankingVersionGuild;

    //=================

    //=================
    private bool bUDPAttack;
    private bool bUDPHit;

    //=================

    //=================
    public Battle_Free_HUD battleFreeHUD;
    private   GameObject battelResultGO;
    private   GameObject battlePopupGO;
    //=================

    private int mySquadID;
    private int tempMySquadID;

    public int chatChannelID;
    //=================
    public bool bForceGmChatting;

    //=================
    public bool bNeedGMCCOpenHome;

    //=================
    public bool bGuildLogin;

    //=================

    public bool bMatching;

    public bool bNpcPacketDebug = false;
    //=================
    //길드 챗
    //길드 계정에서 출발한 챗 타입
    public int CurGuildChatType;
    public Battle1vs1Control battle1vs1Control;

    //=================

    public int WinCount1VS1;
    public int LoseCount1VS1;

    //=================
    public GuildWar_HUD guildWarControl;
    private             scGwMatchInfo myGwMatchInfo;
    private             int           targetPlayerCount;
    private             int           curSpawnedPlayerNum;
    //=================

    private scPartyResultContribute scPartyResultContributeBackUP;

    //=================

    private bool bPartyInvite;
    private bool bPvPEnded;
    private bool isChangingPawn;
    public  scGwJoinSquad mySquadInfo;
    public bool
    bPlayedByGlobalMatching = false;

    private long _PartyID;
    public  long _PartyMasterID;
    private int  PartyMapID;

    //=================
    public MultiCharManager multiCharManager;
    private bool            bObservingMode = false;
    //=================

    public System.Action ExitGlobalMatchingAction;
    public System.Action ExitGlobalMatchingActionUI;

    private System.Action UDPLoginAction;

    private bool bGlobal2Local_SendSnailLogin;

    private System.Action MatchEndAction;

    //=================

    private bool bReceivePvPResult;

    [NonSerialized] public float fChatBlockTime = 0f;

    [NonSerialized] public int nChatBlockTotalTime = 0;

    private DateTime fPauseStartTime;

    public bool bChat2secblock = false;
    //=================

    private bool bScMatchStart;

    //=================

    private         uint ObservingEntity;
    private         bool PVPBotOptionOut;

    private bool bReservedReconnect;

    private bool m_bPartySweep;
    private int  m_nSelectedShopItemPrice;
    private CALRERO.IAPManager.IAPType m_eIAPType;
    private JSONObject m_partySweepResult = new JSONObject();

    private int loginPlatformType = -1;
    private int willChangePlatformType = -1;
    private string willChangeAccessToken;

    private scGMCCKickPlayer kickbackup;
    public bool bNeedKickCheck;

    private Coroutine _heartbeatRoutine;

    public                                 string LoginSelectorUIName = "UI/UI_LoginSelector_aos";

    //=======================

    public int SelectedShopItemPrice
    {
        set {
            m_nSelectedShopItemPrice = value;
        }
        get {
            return m_nSelectedShopItemPrice;
        }
    }

    public CALRERO.IAPManager.IAPType IAPType
    {
        set {
            m_eIAPType = value;
        }
    }

    //=================

    public JSONObject PartySweepResult
    {
        set {
            m_partySweepResult = value;
        }
    }
    //=================

    private void Awake()
    {
        // Keeps the player updating on platforms that honour this setting, so FixedUpdate keeps
        // draining socket chunks while the window is out of focus.
        Application.runInBackground = true;

        startPoints        = new List <SpawnPoint>();
        resurrectionPoints = new List <SpawnPoint>();
        itemPoints         = new List <SpawnPoint>();

        // Each Ranks array is assigned on a freshly allocated slot, which works because the
        // element types are used as structs. Each of the three slots gets room for 100 entries,
        // and myRankData gets two.
        myRankData          = new scMyRankPvP[2];
        worldrankData       = new scWorldPVPRank[3];
        worldRankingVersion = new int[3];
        for(int i = 0; i < 3; ++i)
            worldrankData[i].Ranks = new stWorldPVPRank[100];

        myRankData1VS1          = new scMyRankPvP[2];
        worldrankData1VS1       = new scWorldPVPRank[3];
        worldRankingVersion1VS1 = new int[3];
        for(int i = 0; i < 3; ++i)
            worldrankData1VS1[i].Ranks = new stWorldPVPRank[100];

        myRankDataGuild          = new scMyRankPvP[2];
        worldrankDataGuild       = new scWorldGuildRank[3];
        worldRankingVersionGuild = new int[3];
        for(int i = 0; i < 3; ++i)
            worldrankDataGuild[i].Ranks = new stWorldGuildRank[100];

        // Must run before anything touches mySquadInfo.members, because clearSquadInfo and the
        // squad helpers index slots 0 to 2 without a null check.
        createSquadInfo();
        multiCharManager = new MultiCharManager();
    }

    private void OnDisable()
    {
        // The time stamp lets OnEnable take the paused span off the chat block timer.
        fPauseStartTime = DateTime.Now;
    }

    private void OnEnable()
    {
        if(fChatBlockTime > 0f)
        {
            // Paused time is measured in wall-clock seconds. Example: a 30 s block paused for 12.5
            // s leaves 17.5 s, while a pause of 40 s clamps the block to 0 instead of going
            // negative.
            TimeSpan pausedSpan    = DateTime.Now - fPauseStartTime;
            float    pausedSeconds = (float)pausedSpan.TotalMilliseconds / 1000f;
            if(fChatBlockTime - pausedSeconds >= 0f)
                fChatBlockTime -= pausedSeconds;
            else
                fChatBlockTime = 0f;
        }

        // The short chat block is cleared on every re-enable. Count2SecChatBlock, which would
        // otherwise clear it, stops running if the GameObject was deactivated.
        if(bChat2secblock)
            bChat2secblock = false;
    }

    internal void _KillThis()
    {
        StopAllCoroutines();
        // _instance is cleared before DestroyImmediate. As a result, HasInstance is already false
        // during OnDisable and OnDestroy, and the next GetInstance call builds a new client.
        // OnDestroy then closes the session with dispose set, so no stop-heartbeat packet is
        // queued.
        NetClient instance = _instance;
        _instance = null;
        DestroyImmediate(instance.gameObject);
    }

    private IEnumerator CheckChatBlockTime()
    {
        // A timer of exactly zero means no block, and no release message is sent.
        if(fChatBlockTime == 0)
            yield break;

        // The loop runs until the timer goes negative. Example: 1.0 becomes 0.5, then 0.0, then
        // -0.5, so three half-second waits pass before the block is lifted.
        while(fChatBlockTime >= 0)
        {
            yield return new WaitForSeconds(0.5f);
            fChatBlockTime -= 0.5f;
        }

        fChatBlockTime     = 0f;
        nChatBlockTotalTime = 0;
        // After the block ends, both timer fields are reset and a FORCE_MSG chat line built from
        // the account name announces the release.
        string msg = string.Format(Data.GetString_MSG("STRING_MSG_CHATTING_GMCC_CHATTBLOCKRELEASE"), GAME.GetInstance().accountInfo.strAccountName);
        pushChatMessage(new ChatData(CHAT_TYPE.FORCE_MSG, msg, 0, 0, 0));
    }

    private void createSquadInfo()
    {
        // Allocates only when members is still null. Repeated calls therefore keep existing squad
        // data, and the squad always has three fixed slots.
        if(mySquadInfo.members == null)
        {
            mySquadInfo = new scGwJoinSquad();

            mySquadInfo.members = new stGwMember[ 3 ];
            for(int i = 0; i < 3; ++i)
            {
                mySquadInfo.members[i] = new stGwMember();
            }
        }
    }

    public void Startcount2Sec()
    {
        // Started by name. A string-based StopCoroutine can stop a coroutine only when it was
        // started this way.
        StartCoroutine("Count2SecChatBlock");
    }

    private IEnumerator Count2SecChatBlock()
    {
        // Waits four seconds before lifting the short chat block.
        yield return new WaitForSeconds(4);
        bChat2secblock = false;
    }

    //=================

    public void clearSquadInfo()
    {
        // An AID of 0 marks a slot as empty. User names and GuildExpPoint stay in the slots.
        mySquadInfo.MasterAID = 0;
        for(int i = 0; i < 3; ++i)
        {
            mySquadInfo.members[i].AID = 0;
        }
    }

    /// <summary>
    /// Every slot whose name matches has its AID cleared, so duplicate names all become empty. The
    /// name itself is kept.
    /// </summary>
    private void removeUserFromSquadInfo(string userName)
    {
        for(int i = 0; i < 3; ++i)
        {
            if(mySquadInfo.members[i].userName == userName)
                mySquadInfo.members[i].AID = 0;
        }
    }

    private void removeUserFromSquadInfoByAID(long aid)
    {
        for(int i = 0; i < 3; ++i)
        {
            if(mySquadInfo.members[i].AID == aid)
                mySquadInfo.members[i].AID = 0;
        }
    }

    /// <summary>
    /// Points are added only while the squad has a master. Example: member AIDs {5, 0, 7} with
    /// point 10 add 10 to slots 0 and 2 only.
    /// </summary>
    public void calcGuildWarPointToSquadData(int point)
    {
        if(mySquadInfo.MasterAID > 0)
        {
            for(int i = 0; i < 3; ++i)
            {
                if(mySquadInfo.members[i].AID != 0)
                    mySquadInfo.members[i].GuildExpPoint += point;
            }
        }
    }
    //============================================================================================================

    public void checkPvP()
    {
        // In guild team battles the squad is cleared unless the PvP has already ended. In other
        // modes, the multi-character death coroutine is stopped by name when multi-character mode
        // is on.
        if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
        {
            if(!bPvPEnded)
                clearSquadInfo();
        }
        else
        {
            if(GAME.GetInstance().isMultiCharMode())
                StopCoroutine("CountCharDieChange");
        }
    }

    public void SetServerGroupList(List <ServerData> list)
    {
        m_serverGroupList = list;
    }

    /// <summary>
    /// serverGroupId의 서버정보를 찾아 리턴한다
    /// </summary>
    /// <param name="serverGroupId"></param>
    /// <returns></returns>
    public ServerData FindServerGroup(int serverGroupId)
    {
        // Does a linear search that returns the first group with a matching id, or null when there
        // is no list or no match.
        if(m_serverGroupList == null)
            return null;

        for(int i = 0; i < m_serverGroupList.Count; ++i)
        {
            if(m_serverGroupList[i].groupId == serverGroupId)
                return m_serverGroupList[i];
        }

        return null;
    }

    //==============================================================================================================

    /// <summary>
    /// UDP 백그라운드 핑을 시작한다
    /// </summary>
    public void StartBackgroundPing()
    {
        // Does nothing without a session. The ping uses whatever myEntity holds at call time.
        if(_session != null)
        {
            _session.StartBackgroundPing(myEntity);
        }
    }

    /// <summary>
    /// UDP 백그라운드 핑을 중지한다
    /// </summary>
    public void StopBackgroundPing()
    {
        if(_session != null)
        {
            _session.StopBackgroundPing();
        }
    }

    /// <summary>
    /// 게임서버와의 세션을 시작한다
    /// 로그인서버와의 세션이 살아있는 상태에서 호출할 수 없다
    /// </summary>
    /// <param name="ip">서버 IP</param>
    /// <param name="port">서버 포트</param>
    public void StartSession(SESSION_TYPE sessionType, string ip, int port)
    {
        if(!bActive)
        {
            return;
        }
        // The security plugin is initialised again on every session start.
        SDK.Plugin.GetInstance().Security_Init();

        // The ping is stopped while _session still refers to the old session. Callers that replace
        // a live session go through RestartSession, which closes the old one first.
        StopBackgroundPing();

        curSessionType = sessionType;
        currentIP      = ip;
        currentPort    = port;

        _session = new Session();
        _session.TcpConnect(ip, port, 8000);
    }

    /// <summary>
    /// 서버와의 연결을 끊는다
    /// </summary>
    public void CloseSession(bool dispose = false)
    {
        // Acts only while connected. After it runs, bConnected is false, so a second call does
        // nothing. With dispose set, as from OnDestroy, the stop-heartbeat packet is not queued.
        if(_session != null && bConnected)
        {
            if(_session.bUDPHeartBeat && false == dispose)
                stopUDPHeartBeatByPacket();

            _session.TcpClose();
            _session.UdpClose();

            bConnected = false;
        }
    }

    /// <summary>
    /// Guild war team building and any party dungeon invite are cancelled before the reconnect
    /// logic runs, so the UI does not wait on a dead session.
    /// </summary>
    private void OnSessionClosed()
    {
        AnimateUI ani = AnimateUI.GetInstance();
        if(ani)
        {
            if(ani.m_GuildWarTeamMake)
            {
                ani.CloseGuildWarBySessionClosed();
            }

            // The Unity object bool test treats a destroyed party dungeon object as missing.
            PartyDungeon pPartyDun = ani.m_kPartyDungeon ? ani.m_kPartyDungeon.GetComponent<PartyDungeon>() : null;

            if(pPartyDun != null)
            {
                ani.m_IsPartyInvite = false;
                pPartyDun.CancelPartyBySessionClosed();
            }
        }

        RecoveryError();
    }

    /// <summary>
    /// 현재 서버와의 세션을 처음부터 다시 시작한다
    /// </summary>
    public void ResetSessionCompletely()
    {
        // Clearing bReconnect makes the next SendCSLogin a fresh login that does not add to
        // loginRetryCount.
        bReconnect = false;

        RestartSession(curSessionType, currentIP, currentPort);
    }

    public void ResetSessionCompletely(SESSION_TYPE sessionType)
    {
        bReconnect = false;

        RestartSession(sessionType, currentIP, currentPort);
    }

    /// <summary>
    /// 서버와의 연결을 재시작한다
    /// </summary>
    /// <param name="ip">재접속할 서버 IP</param>
    public void RestartSession(SESSION_TYPE sessionType, string ip, int port)
    {
        CloseSession();
        StartSession(sessionType, ip, port);
    }

    /// <summary>
    /// During global matching the client is sent back to the local server through a popup, and no
    /// reconnect is scheduled here.
    /// </summary>
    public void TryToReconnect()
    {
        if(IsGlobalMatching())
        {
            PopupHandling(E_HANDLING.FORCE_TO_LOCAL_SERVER_SNAIL_LOGIN);
            return;
        }

        // The reconnect runs five seconds later. The local packet below is queued at once on the
        // current session, so ProcCommand sees the cancel or the squad check before the new
        // connection exists.
        StartCoroutine(CoReconnect());

        // 로컬 매칭중에 끊어지면 매칭취소처리 및 전투종료 처리
        if(bMatching || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
        {
            bMatching = false;

            // Matching is cancelled, and a bot 1vs1 is also stopped through missionChecker.
            QueuePacket(Packet.FromProtocol(Protocol.ID.CC_RECONNECT, new ccReconnect(), Packet.Tag.GeneratedLocal));

            if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
                GAME.GetInstance().missionChecker.StopBotPVP();
        }
        else
        {
            QueuePacket(Packet.FromProtocol(Protocol.ID.CC_SQUAD_CHECK, new ccSquadCheck(), Packet.Tag.GeneratedLocal));
        }
    }

    private IEnumerator CoReconnect()
    {
        yield return new WaitForSeconds(5);

        // Setting bReconnect makes the login sent after this connect count as a retry, which
        // raises loginRetryCount in SendGameLogin.
        bReconnect = true;

        RestartSession(curSessionType, currentIP, currentPort);
    }

    public void stopUDPHeartBeatByPacket()
    {
        QueuePacket(Packet.FromProtocol(Protocol.ID.CC_STOP_UDP_HEARTBEAT, new ccStopUdpHeartBeat(), Packet.Tag.GeneratedLocal));
    }

    /// <summary>
    /// 패킷 처리
    /// </summary>
    private void FixedUpdate()
    {
        // Does nothing until StartSession has created a session.
        if(_session == null)
            return;

        // 패킷 처리
        for(Session.Chunk result = _session.GetChunk(); result != null; result = _session.GetChunk())
            ProcessChunk(result);
    }

    private static string DescribeException(System.Exception e)
    {
        // For socket errors, the message, the SocketErrorCode name, the numeric ErrorCode and the
        // stack trace are each given a line of their own. A null argument gives "(null)", and any
        // other exception uses ToString.
        var se = e as System.Net.Sockets.SocketException;
        if(se != null)
        {
            string sep = Environment.NewLine;
            return se.GetType().FullName + ":" + sep + "Message=" + se.Message + ", ErrorCode=" + se.SocketErrorCode + " (" + se.ErrorCode + ")" + sep + "StackTrace=" + se.StackTrace + sep + sep;
        }

        if(e == null)
            return "(null)";

        return e.ToString();
    }

    private void ProcessChunk(Session.Chunk result)
    {
        switch(result.type)
        {
            case Session.ChunkType.TcpConnected:
                // A connect chunk that carries an exception counts as a failed connect, and
                // FinishConnecting then schedules a retry.
                if(result.exception == null)
                    FinishConnecting(true);
                else
                {
                    FinishConnecting(false);
                }
                break;

            case Session.ChunkType.TcpClosed:
                bConnected = false;
                OnSessionClosed();
                break;

            case Session.ChunkType.TcpConnectTimeOut:
                // Timeouts are not handled here.
                break;

            case Session.ChunkType.TcpReceived:
                // A receive with an exception or no data is handled as a closed connection, the
                // same as TcpClosed.
                if(result.exception == null && result.data != null)
                {
                    Packet packet = (Packet)result.data;

                    try
                    {
                        ProcCommand(packet);
                    }
                    catch(Exception exc)
                    {
                        var sb = new StringBuilder();
                        sb.AppendLine().Append("Exception: ").AppendLine(DescribeException(exc));
                        sb.AppendLine().AppendLine("PacketBody:");
                        // The bare throw keeps the original stack trace. The exception leaves
                        // FixedUpdate, and the chunks still queued are handled on the next fixed
                        // step.
                        throw;
                    }
                }
                else
                {
                    bConnected = false;
                    OnSessionClosed();
                }
                break;

            case Session.ChunkType.TcpSent:
                if(result.exception == null)
                {
                    // A sent packet leaves the reserved list only while connected. Sends that
                    // finish after a disconnect keep their entries.
                    if(bConnected)
                    {
                        Packet item = result.data as Packet;
                        if(item != null)
                            m_reservedPacketList.Remove(item);
                    }
                }
                break;

            case Session.ChunkType.UdpReceived:
                // UDP receive errors are dropped without closing the session. UDP packets go
                // straight to ProcCommand with no try block.
                if(result.exception == null)
                {
                    Packet packet2 = (Packet)result.data;
                    ProcCommand(packet2);
                }
                break;
        }
    }

    private void OnDestroy()
    {
        CloseSession(true);
    }

    private void RecoveryError()
    {
        // Example: with a count of 2, the next two closures are ignored, and the third one closes
        // the session and reconnects.
        if(preventReconnectCount > 0)
        {
            preventReconnectCount--;
            return;
        }

        CloseSession();
        TryToReconnect();
    }

    /// <summary>
    /// TCP 연결 완료 또는 실패 후 처리
    /// </summary>
    /// <param name="bSucceeded"></param>
    public void FinishConnecting(bool bSucceeded)
    {
        // Set before any login is sent, so IsConnected is already true when SendServerEnter or
        // DoSendLoginInfo runs.
        bConnected = bSucceeded;

        if(bSucceeded)
        {
            if(IsGlobalMatching())
            {
                SendServerEnter();
            }
            else
            {
                DoSendLoginInfo();
            }
        }
        else
        {
            // A server that keeps refusing connections causes a new attempt every five seconds
            // through CoReconnect.
            TryToReconnect();
        }
    }

    public void QueuePacket(Packet packet)
    {
        // recvMsg holds the protocol name of the last packet queued locally.
        recvMsg = ((Protocol.ID)packet.header.PID).ToString();
        packet.SetTag(Packet.Tag.GeneratedLocal);
        // The packet is tagged GeneratedLocal, whatever tag it came with. It is then added to the
        // session's queue as a received TCP chunk, so ProcessChunk handles it on a later
        // FixedUpdate. A session must exist when this is called.
        _session.AddPseudoChunk(Session.ChunkType.TcpReceived, packet, null);
    }

    public void QueuePacket(Packet p, float delay)
    {
        // After the delay, the packet goes onto whichever session is current by then.
        StartCoroutine(CoQueuePacket(p, delay));
    }

    private IEnumerator CoQueuePacket(Packet p, float delay)
    {
        yield return new WaitForSeconds(delay);
        QueuePacket(p);
    }

    private void OpenLoginSession()
    {
        string ip;
        int    port;
        // GameServer holds the IP and port in one string, which ParseIPPort splits. The session
        // opened here is of the LOGIN type.
        CALRERO.CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.GameServer, out ip, out port);
        GAME.GetInstance().OpenIndicator(10);
        StartSession(SESSION_TYPE.LOGIN, ip, port);
    }

    public void OnLoginFinished_Dorvafen(string param)
    {
        GAME.GetInstance().CloseIndicator(true);

        // An empty result means the login was cancelled. A pending platform change, marked by
        // willChangePlatformType other than -1, sends the result down the change path instead of a
        // new login.
        bool bNoLoginInfo  = string.IsNullOrEmpty(param);
        bool bChangingPath = willChangePlatformType != -1;
        if(bNoLoginInfo)
        {
            // 로그인을 취소함, 인증을 무시했으므로 이후에 재시도를 무시함.
            SetPreventReconnectFlag();
        }
        else
        {
            // The result is expected to hold at least three comma-separated fields, and field 0 is
            // not used. Example: "x,a,b" stores "a" as the access token and "b" as the auth token.
            var info = param.Split(',');
            if(!bChangingPath)
            {
                GAME.GetInstance().Login_accToken = info[1];
                GAME.GetInstance().Login_authToken = info[2];

                Debug.LogError("OnLoginFinished_Dorvafen  OpenLoginSession");

                // The login platform is switched to the unified type before the login session is
                // opened.
                CALRERO.PlatformSupport.PlatformType = CALRERO.PlatformSupport.UnifyPlatformType;
                OpenLoginSession();
            }
            else
            {
                // 로그인 플랫폼 정보 전달처리 후 최종적으로 계정 체크 처리 후 OpenLoginSession 수행
                Plugin.GetInstance().onChangePlatformType.Invoke(info[1]);
            }
        }
    }

    public void DoSDKLogin(int platformType)
    {
        GAME.GetInstance().OpenIndicator(10);

        // Resetting willChangePlatformType makes the provider result take the normal login path in
        // OnLoginFinished_Dorvafen.
        loginPlatformType = platformType;
        willChangePlatformType = -1;

        // The callback is assigned before the provider login starts, so the result always reaches
        // OnLoginFinished_Dorvafen.
        Plugin.GetInstance().onLoginFinished = OnLoginFinished_Dorvafen;

        CALRERO.PlatformSupport.LoginPlatformType = (CALRERO.ePlatformType)platformType;

        // Only the two named providers have their own login call. Every other platform value falls
        // back to the guest login.
        switch((CALRERO.ePlatformType)loginPlatformType)
        {
            case CALRERO.ePlatformType.EPlatformType_Google: Plugin.GetInstance().Google_Login(); break;
            case CALRERO.ePlatformType.EPlatformType_Facebook: Plugin.GetInstance().Facebook_Login(); break;
            default: Plugin.GetInstance().Guest_Login(); break;
        }
        Plugin.GetInstance().Security_Check();
    }

    public void DoSendLoginInfo()
    {
        // An AID of 0 means no account is known yet. The background ping is stopped and a local
        // heartbeat packet is queued, so a drop at this stage goes back to a full login.
        if(GAME.CurrentAID == 0)
        {
            // 로그인 단계에서 죽으면 재로그인해야하므로
            _session.StopBackgroundPing();
            QueuePacket(Packet.FromProtocol(Protocol.ID.CC_HEARTBEAT, new ccHeartBeat(), Packet.Tag.GeneratedLocal));
            SendLoginInfo();
        }
        else
        {
            // The full login is sent once after a move from global to local, then the flag is
            // cleared so later connects use SendCSLogin.
            if(bGlobal2Local_SendSnailLogin)
            {
                SendLoginInfo();

                bGlobal2Local_SendSnailLogin = false;
            }
            else
            {
                SendCSLogin();
            }
        }
    }

    private void OnChangePlatformType(string param)
    {
        GAME.GetInstance().CloseIndicator(true);
        // The new token is kept in willChangeAccessToken. It is then sent with
        // willChangePlatformType and an empty third argument.
        willChangeAccessToken = param;
        SendDORVAFENChangePlatformType(willChangePlatformType, param, string.Empty);
    }

    public void DoSDKChangePlatformType(int newPlatformType)
    {
        GAME.GetInstance().OpenIndicator(10);

        // The callback is set before the plugin call, and the pending type is stored, so a result
        // passed through OnLoginFinished_Dorvafen takes the change path.
        Plugin.GetInstance().onChangePlatformType = OnChangePlatformType;
        willChangePlatformType = newPlatformType;
        Plugin.GetInstance().ChangePlatformType(newPlatformType);
    }

    public void ClearChangePlatformData()
    {
        // Restoring -1 sends the next login result down the normal path again.
        willChangePlatformType = -1;
        willChangeAccessToken = null;
    }

    public void DoDORVAFENLogout()
    {
        // Only the provider that matches loginPlatformType is logged out. Guest logins need no
        // provider call.
        switch((CALRERO.ePlatformType)loginPlatformType)
        {
            case CALRERO.ePlatformType.EPlatformType_Google: Plugin.GetInstance().Google_Logout(false); break;
            case CALRERO.ePlatformType.EPlatformType_Facebook: Plugin.GetInstance().Facebook_Logout(false); break;
        }

        CALRERO.PlatformSupport.ResetPlatform();
        // The stored auth info is cleared before the game resets to the login screen.
        GAME.SetAuthInfo(string.Empty, string.Empty);

        GAME.GetInstance().ResetGameAndGoLogin();
    }

    public void QuitBehind()
    {
    }
    private void SingOutFromAllSP()
    {
        // Both providers are logged out, whatever platform was used to log in.
        Plugin.GetInstance().Google_Logout(false);
        Plugin.GetInstance().Facebook_Logout(false);
    }

    public void SendDORVAFENExitPlatform()
    {
        GAME.GetInstance().OpenIndicator(10);

        // Unlike QueuePacket, this sends straight over TCP on the current session. The indicator
        // is opened first, while the reply is awaited.
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_DORVAFEN_EXIT_PLATFORM, new csDORVAFENExitPlatform { AID = CALRERO.CALRERO_Util.ToIDTYPE(GAME.CurrentAID) }, Packet.Tag.TcpSnd));
    }

    public void SendDORVAFENCancelChangePlatformTypeForce()
    {
        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_DORVAFEN_CANCEL_CHANGE_PLATFORM_TYPE_FORCE,
                                             new csDORVAFENCancelChangePlatformTypeForce { AID = CALRERO.CALRERO_Util.ToIDTYPE(GAME.CurrentAID), platformType = CALRERO.PlatformSupport.PlatformType }, Packet.Tag.TcpSnd));
    }

    public void SendCSLogin()
    {
        // bReconnect decides whether this login counts as a retry.
        SendGameLogin(GAME.CurrentAID, GAME.GetInstance().accountInfo.strAccountName, bReconnect);
    }

    private void SendGameLogin(long aid, string userName, bool reconnect)
    {
        // Only reconnect logins raise the retry count, and it is sent with each login.
        if(reconnect)
            loginRetryCount++;

        // War points are reset before the login request goes out.
        GAME.GetInstance().gameObject.GetComponent <CharStatManager>().ResetWarpoint();

        _session.TcpSend(Packet.FromProtocol(Protocol.ID.CS_GAMELOGIN, new csLogin {
            aid             = CALRERO.CALRERO_Util.ToIDTYPE(aid),
            userName        = userName,
            ServerGroupID   = InitialServerGroupID,
            RetryCount      = loginRetryCount,
            PlatformType    = CALRERO.PlatformSupport.PlatformType,
            BillingType     = 21000,
            Version         = CALRERO.PlatformSupport.VersionCode,
            uid             = string.Empty,
        }, Packet.Tag.TcpSnd));
    }

}
