using UnityEngine;
using System;
using System.Net.Sockets;

public partial class Protocol
{
    public enum ID
    {
        S_NONE,

        BEGIN_CLIENT_COMMAND = S_NONE,
        /// <summary>
        /// no packet data
        /// </summary>
        SYS_NET_CONNECT,
        /// <summary>
        /// no packet data
        /// </summary>
        SYS_NET_DISCONNECT,
        /// <summary>
        /// no packet data
        /// </summary>
        SYS_NET_FORCE_DISCONNECT,
        /// <summary>
        /// no packet data
        /// </summary>
        SYS_SCHEDULE_MSG,
        /// <summary>
        /// AF_REQ_MS_LOGIN
        /// </summary>
        Req_Auth_MS_Connect_ID,
        /// <summary>
        /// AF_RPY_MS_LOGIN
        /// </summary>
        Rpy_Auth_MS_Connect_ID,
        /// <summary>
        /// no packet data
        /// </summary>
        Rpy_Server_Info_ID,
        /// <summary>
        /// AF_REQ_DISCONNECT
        /// </summary>
        Req_DisConn_ID,
        /// <summary>
        /// Client -> MS -> SG 전송
        /// </summary>
        CS_RELAY,
        /// <summary>
        /// MS -> SG -> Client 전송
        /// </summary>
        SC_RELAY = CS_RELAY,
        /// <summary>
        /// Client -> MS -> Host 전송
        /// </summary>
        CS_RELAY_TO_HOST,
        /// <summary>
        /// Host -> MS -> Client 전송
        /// </summary>
        SC_RELAY_TO_HOST = CS_RELAY_TO_HOST,

        /// <summary>
        /// cs - Check Version
        /// </summary>
        CS_VER,
        /// <summary>
        /// sc - Check Version
        /// </summary>
        SC_VER,
        /// <summary>
        /// cs- Check ID, Password
        /// </summary>
        CS_LOGIN,
        /// <summary>
        /// cs - udp 로그인
        /// </summary>
        CS_UDP_LOGIN,
        /// <summary>
        /// sc - Check ID, Password
        /// </summary>
        SC_LOGIN,
        /// <summary>
        /// cs - ServerInfo
        /// </summary>
        SC_SERVERINFO,
        /// <summary>
        /// cs - Match Request
        /// </summary>
        CS_MATCH,
        /// <summary>
        /// sc - Match Request
        /// </summary>
        SC_MATCH_WAIT,
        SC_MATCH_START,

        /// <summary>
        /// Game server login & logout
        /// </summary>
        CS_LOGOUT,
        /// <summary>
        /// Game server login and logout
        /// </summary>
        SC_LOGOUT,
        /// <summary>
        /// Game server login & logout
        /// </summary>
        CS_JOIN,
        /// <summary>
        /// Game server login and logout
        /// </summary>
        SC_JOIN,
        SC_MATCH_END,

        /// <summary>
        /// Game server login & logout
        /// </summary>
        CS_LEAVE,
        /// <summary>
        /// Game server login and logout
        /// </summary>
        SC_LEAVE,

        /// <summary>
        /// Check latency with server(CS_PING)
        /// </summary>
        CS_PING,
        /// <summary>
        /// Check latency with server(SC_PONG)
        /// </summary>
        SC_PONG,
        /// <summary>
        /// Start Move
        /// </summary>
        CS_STARTMOVE,
        /// <summary>
        /// Start Move
        /// </summary>
        SC_STARTMOVE,
        /// <summary>
        /// Moving
        /// </summary>
        CS_MOVE,
        /// <summary>
        /// Moving
        /// </summary>
        SC_MOVE,
        CS_TURN,
        SC_TURN,
        /// <summary>
        /// Stop Move
        /// </summary>
        CS_STOPMOVE,
        /// <summary>
        /// Stop Move
        /// </summary>
        SC_STOPMOVE,

        /// <summary>
        ///  Test
        /// </summary>
        CS_TEST,
        /// <summary>
        ///  Test
        /// </summary>
        SC_TEST,

        /// <summary>
        /// Ping 측정 테스트를 위한 digest
        /// </summary>
        CS_PINGTEST,
        /// <summary>
        /// Ping 측정 테스트를 위한 digest
        /// </summary>
        SC_PINGTEST,


        CS_ATTACK,
        SC_ATTACK,
        CS_HIT,
        SC_HIT,
        CS_USE_ITEM,
        SC_USE_ITEM,
        CS_SKILL,
        SC_SKILL,
        CS_CANCEL_SKILL,
        SC_CANCEL_SKILL,
        CS_PROJECTILE,
        SC_PROJECTILE,
        CS_RESURRECTION,
        SC_RESURRECTION,
        END_CLIENT_COMMAND,

        CS_MATCH_CANCEL,
        SC_MATCH_CANCEL,

        CS_KILL,
        SC_KILL,

        CS_DEATH,
        SC_DEATH,
        SC_MATCH_RESULT,

        CS_WORLD_RANK_PVP,
        SC_WORLD_RANK_PVP,

        CS_MY_RANK_PVP,
        SC_MY_RANK_PVP,

        CS_BUFF,
        SC_BUFF,

        CS_ONLY_DAMAGE,
        SC_UDP_LOGIN_OK,

        CS_MOVE_BUTTON_RELEASE,
        SC_MOVE_BUTTON_RELEASE,

        CS_DOT_HP,
        SC_DOT_HP,

        SC_DROP_ITEM,

        CS_SPAWN,

        CS_CHAT,
        SC_CHAT,

        CS_CHANGE_CHAT_CHANNEL,
        SC_CHANGE_CHAT_CHANNEL,

        SC_PLAYTIME,

        SC_DIE,

        CS_FEVER_START,
        SC_FEVER_START,

        CS_ATTACK_BUTTON_RELEASE,
        SC_ATTACK_BUTTON_RELEASE,

        CS_END_SKILL,
        SC_END_SKILL,

        CS_DOT_MP,
        SC_DOT_MP,

        CS_BUBBLE,
        SC_BUBBLE,

        SC_MATCH_RESULT_1VS1,

        CS_RINGOUT,

        CS_READY,
        SC_START,

        CS_COUNT_ATTACK,
        SC_COUNT_ATTACK,

        SC_REMAIN_TICKET_DONT_USE_ANIMORE,

        SC_SUNGJANG_GUIDE_POPUP,

        CS_DOT_DAMAGE,
        SC_DOT_DAMAGE,

        /// GOOGLE_PLAY STORE 배너 이미지 수신
        SC_GOOGLE_FEATURED,

        CS_REWARD_PVP,
        SC_REWARD_PVP,

        CS_RESPAWN_RADIUS_EFFECT_OBJ,
        SC_RESPAWN_RADIUS_EFFECT_OBJ,

        CS_RESPAWN_RADIUS_EFFECT_OBJ_FOR_BUFF,
        SC_RESPAWN_RADIUS_EFFECT_OBJ_FOR_BUFF,

        CS_IGNORE_COLLIDER,
        SC_IGNORE_COLLIDER,
        CS_GAMELOGIN,

        [Obsolete]
        CS_GAMELOGIN_RECONNECT, // 자동재접속 관련 패킷 - 현재는 불필요
        SC_REMAIN_TICKET,   // 티켓수 보내주는 패킷
        CS_CHECK_XIGNCODE,  // Xigncode 체크 패킷
        SC_CHECK_XIGNCODE,  // Xigncode 체크 리턴 패킷
        CS_CHANGE_LANGUAGE, // 언어변경 패킷
        SC_CHANGE_LANGUAGE, // 언어변경 리턴 패킷
        CS_ACTIVATE_GUILD,      // 길드 활성화 요청 패킷
        SC_ACTIVATE_GUILD,      // 길드 활성화 응답 패킷
        CS_INACTIVATE_GUILD,    // 길드 비활성화 요청 패킷
        SC_INACTIVATE_GUILD,    // 길드 비활성화 응답 패킷
        CS_JOIN_GUILD,          // 길드원 가입 요청 패킷
        SC_JOIN_GUILD,          // 길드원 가입 응답 패킷
        CS_JOIN_GUILD_BY_MASTER,    // 길마에 의한 길드원 가입 요청 패킷
        SC_JOIN_GUILD_BY_MASTER,    // 길마에 의한 길드원 가입 응답 패킷
        CS_LEAVE_GUILD,         // 길드원 본인 탈퇴 요청 패킷
        SC_LEAVE_GUILD,         // 길드원 본인 탈퇴 응답 패킷
        CS_LEAVE_GUILD_BY_MASTER,   // 길마에 의한 길드원 탈퇴 요청 패킷
        SC_LEAVE_GUILD_BY_MASTER,   // 길마에 의한 길드원 탈퇴 응답 패킷
        CS_JOIN_GUILD_BY_TRANSFREE, // 길드원 이동으로 인한 가입 요청 패킷 // [2017-08-24] MSAuth
        CC_RECONNECT,       // 2018-04-03 CC서버 자동접속 패킷ID
        CC_STOP_UDP_HEARTBEAT,      // 2018-04-03 Heartbeat 중지
        CC_SQUAD_CHECK,         // 2018-04-03 전투부대 점검
        CC_HEARTBEAT,           // 2018-04-03 Heartbeat
        CS_GMCC_CHAT_ENTER,         // 2018-04-03 운영자상담 채팅방으로 입장하는 패킷 ID
        CS_GMCC_CHAT,           // 2018-04-03 운영자상담 채팅 후 상담사에게 전송
        SC_GMCC_CHAT,           // 2018-04-03 운영자상담 채팅 수신 패킷ID
        CS_CHARACTERINFO_CHANGES_NOTIFICATION,  // 2018-04-03 캐릭터 정보 변경 알림(GMCC)
        CS_TODAY_REWARD_GUILDWAR,   // 2018-07-10 길드전 오늘의 보상 확인
        SC_TODAY_REWARD_GUILDWAR,
        CS_SERVER_CHANGE,       // 서버 교체 요청
        SC_SERVER_CHANGE,       // 서버 교체 응답
        CS_SERVER_ENTER,        // GW서버 입장 요청
        SC_SERVER_ENTER,        // GW서버 입장 응답

        CS_DORVAFEN_LOGIN,     // DORVAFEN 로그인 요청
        SC_DORVAFEN_LOGIN,     // DORVAFEN 로그인 응답

        CS_DORVAFEN_BILLING_CHARGE,        // DORVAFEN 빌링 충전 요청
        SC_DORVAFEN_BILLING_CHARGE,        // DORVAFEN 빌링 충전 응답

        CS_REGIST_PUSHTOKEN,        // 가입할때 받은 픽셀 ID를 PUSH서버에 토큰으로 넘겨 login시킴
        SC_REGIST_PUSHTOKEN,

        CS_DORVAFEN_COUPON,        // M SEED 쿠폰관련
        SC_DORVAFEN_COUPON,

        CS_SWEEP_PLAY,      // 소탕전 플레이 요청
        SC_SWEEP_PLAY,      // 소탕전 플레이 응답

        CS_DORVAFEN_CHANGE_PLATFORM_TYPE,      // M SEED 플랫폼 전환(Google to Pixel, Guest to Sns) 요청
        SC_DORVAFEN_CHANGE_PLATFORM_TYPE,      // M SEED 플랫폼 전환(Google to Pixel, Guest to Sns) 응답

        CS_DORVAFEN_CHANGE_PLATFORM_TYPE_FORCE,    // M SEED 강제 플랫폼 전환(Facebook -> Pixel) 요청
        SC_DORVAFEN_CHANGE_PLATFORM_TYPE_FORCE,    // M SEED 강제 플랫폼 전환(Facebook -> Pixel) 응답

        CS_DORVAFEN_EXIT_PLATFORM,     // M SEED 이전 플랫폼 연결해제 요청
        SC_DORVAFEN_EXIT_PLATFORM,     // M SEED 이전 플랫폼 연결해제 응답

        CS_DORVAFEN_CANCEL_CHANGE_PLATFORM_TYPE_FORCE,

        CS_DORVAFEN_LOGIN_DEV,
        SC_GMCC_KICKPLAYER = 1000,  // 2019-03-19 GMCC 유저 강제 접속 종료
        SC_GMCC_FORBIDDEN_CHAT = 1001,  // 2019-03-19 GMCC 유저 채팅 금지

        CS_LOADING_START = 2015, // 로딩 시작(캐릭터 데이터 불러오기 시작)

        CS_GW_CREATE_SQUAD = 2016,  //길드전 전투부대 생성
        SC_GW_CREATE_SQUAD = 2017,

        CS_GW_DESTROY_SQUAD = 2018, //전투부대 파괴
        SC_GW_DESTROY_SQUAD = 2019,

        CS_GW_SQUADLIST = 2020, //전투부대 목록
        SC_GW_SQUADLIST = 2021,

        SC_GW_ADD_SQUAD = 2022, //전투부대원 본인이 아닌 모든 전투부대원의 전투부대 추가 수신

        SC_GW_REMOVE_SQUAD = 2023,  //전투부대원 본인이 아닌 모든 전투부대원의 전투부대 제거 수신

        CS_GW_JOIN_SQUAD = 2024,    //전투부대 참가
        SC_GW_JOIN_SQUAD = 2025,

        CS_GW_KICKOUT = 2026,   //초대 (생성요청자만 가능)
        SC_GW_KICKOUT = 2027,

        CS_GW_EXIT_SQUAD = 2028,    //길드원 본인의 전투부대 탈퇴
        SC_GW_EXIT_SQUAD = 2029,

        SC_GW_ADD_MEMBER = 2030,    //본인 이외의 전투부대원 로그인 알림
        SC_GW_REMOVE_MEMBER = 2031, //본인 이외의 전투부대원 로그오프 알림

        CS_GW_MATCH = 2032,     //길드전 매칭 요청
        SC_GW_MATCH_WAIT = 2033,

        SC_GW_MATCH_INFO = 2034,    //매칭 시, 매칭정보 수신
        CS_GW_CHANGE_CHARACTER = 2035,  //길드전 캐릭터 교체
        SC_GW_CHANGE_CHARACTER = 2036,

        SC_GW_MATCH_RESULT_3VS3 = 2037, //길드전 승패 결과 정보
        SC_USE_RUBY = 2038,     //[2018-05-10] 루비전/길드전 루비(보석) 소모 패킷

        CS_GW_REJOIN = 2039,    //길드전 게임 내 재시작
        SC_GW_REJOIN = 2040,

        SC_GW_REMAIN_CHAL_GOLD = 2041,  //길드전 남은 도전권개수 + 남은 도전프리패스 시간

        SC_WORLD_GUILD_PVP = 2042,

        SC_GW_REMAIN_CHAL = 2043,   //길드전 남은 도전권개수
        SC_GW_REMAIN_GOLD = 2044,   //길드전 남은 도전프리패스 시간
        CS_GW_BUY_CHAL = 2045,      //도전권 구매 요청
        SC_GW_BUY_CHAL = 2046,

        CS_GW_FORGIVE_CHANGE_CHARACTER = 2047,  //길드전 캐릭터 교체 회수 초과 관련 유저에게 사과창 보내는 패킷

        CS_MATCH_RUBBY_WAR = 2115,


        /// <summary>
        /// 친구전
        /// </summary>
        CS_MATCH_FRIEND = 2215,
        /// <summary>
        /// 친구전
        /// </summary>
        SC_INVITE_FRIEND_PVP = 2216,

        CS_MATCH_FRIEND_RESPONSE = 2217,
        /******************************        Game server command     *****************************************************/
        /// <summary>
        /// Start Spawn
        /// </summary>
        CS_NPC_SPAWN = 3000,
        SC_NPC_SPAWN,
        SC_NPC_MOVETO,
        SC_NPC_INSTANT_STOP,
        SC_NPC_SKILL,
        CS_MAP_DATA,
        SC_MAP_DATA,
        SC_JOIN_MULTI,

        /// <summary>
        /// 캐릭터 교체 요청
        /// </summary>
        CS_CHANGE_CHAR,
        /// <summary>
        /// 캐릭터 교체 결과
        /// </summary>
        SC_CHANGE_CHAR,

        /// <summary>
        /// 컴상대전 로비 매칭 성공시 서버에서 보내짐
        /// </summary>
        SC_MATCH_START_BOT = 3012,

        /// <summary>
        /// 컴상대 PVP 완료 요청 패킷
        /// </summary>
        CS_BOT_PVP_RESULT,
        /// <summary>
        /// 컴상대 PVP 완료 응답 패킷
        /// </summary>
        SC_BOT_PVP_RESULT,


        CS_BOT_PVP_START,


        /// <summary>
        /// 파티 친구 리스트
        /// </summary>
        CS_PARTY_FRIEND_LIST = 3300,
        SC_PARTY_FRIEND_LIST,
        /// <summary>
        /// 파티 생성
        /// </summary>
        CS_PARTY_CREATE,
        SC_PARTY_CREATE,
        /// <summary>
        /// 파티 종료
        /// </summary>
        CS_PARTY_DESTROY,
        SC_PARTY_DESTROY,
        /// <summary>
        /// 파티원 초대
        /// </summary>
        CS_PARTY_INVITE,
        SC_PARTY_INVITE,
        /// <summary>
        /// 파티원 초대 수락
        /// </summary>
        CS_PARTY_ACCEPT_INVITE,
        SC_PARTY_ACCEPT_INVITE,
        /// <summary>
        /// 파티원 초대 거절
        /// </summary>
        CS_PARTY_DENY_INVITE,
        SC_PARTY_DENY_INVITE,

        SC_PARTY_MEMBER_ALL,
        /// <summary>
        /// 파티원 파티탈퇴
        /// </summary>
        CS_PARTY_EXIT,

        CS_PARTY_START,
        SC_PARTY_START,
        /// <summary>
        /// 파티전 전투 기록 요청
        /// </summary>
        CS_OVERLORD_LOBBY_BATTLE_RECORD,
        /// <summary>
        /// 파티전 전투 기록 반환 패킷 ID
        /// </summary>
        SC_OVERLORD_LOBBY_BATTLE_RECORD,

        CS_OVERLORD_LOBBY_ENTER,
        SC_OVERLORD_LOBBY_ENTER,

        CS_OVERLORD_LOBBY_HIGHRANKING,
        SC_OVERLORD_LOBBY_HIGHRANKING,

        CS_OVERLORD_START,
        SC_OVERLORD_START,

        CS_OVERLORD_END,
        SC_OVERLORD_END,

        SC_OVERLORD_FAIL,

        SC_KNOCK,

        SC_RADIUS_MOVE,

        CS_CHARGING_STEP,

        CS_NPC_POS,

        SC_RUBY_PVP_CHARLIST,

        CS_SNAIL_LOGIN = 4000,  // 2016-01-06 스네일 인증 패킷 ID
        SC_SNAIL_LOGIN,
        SC_SNAIL_BILLING_INFO,
        CS_BILLING_VIVO_GETORDERINFO,
        SC_BILLING_VIVO_GETORDERINFO,
        CS_BILLING_MZ_GETORDERINFO, // 2016-03-23 VER 3.6.4 MZ 빌링 요청 패킷
        SC_BILLING_MZ_GETORDERINFO, // 2016-03-23 VER 3.6.4 MZ 빌링 응답 패킷
        CS_BILLING_TENCENT_GETBALANCEINFO,  // 2016-03-23 VER 3.6.4 Tencent 잔액조회 요청
        SC_BILLING_TENCENT_GETBALANCEINFO,  // 2016-03-23 VER 3.6.4 Tencent 잔액조회 응답
        CS_BILLING_TENCENT_DEDUCTREQ,   // 2016-03-23 VER 3.6.4 Tencent 게임비 차감요청
        SC_BILLING_TENCENT_DEDUCTREQ,   // 2016-03-23 VER 3.6.4 Tencent 게임비 차감응답
        SC_BILLING_RESULT = 4100,   // 빌링 결과 반환
        CS_BILLING_CHARGE,      // 2016-01-25 BillingManager.OnBillingConnectComplate에 정의됨. PackageType.PKG_TYPE_CASH 빌링 처리
        CS_BILLING_COUPON,      // 2016-01-25 BillingManager.OnBillingConnectComplate에 정의됨. PackageType.PKG_TYPE_GIFT 빌링(쿠폰) 처리
        SC_BILLING_COUPON,      // 2016-01-25 BillingManager.OnBillingConnectComplate에 정의됨. 쿠폰 삽입결과 반환
        CS_GUILDWAR_COOLTIME_CHECK,
        SC_GUILDWAR_COOLTIME_CHECK,

        SC_NOTI_MAX_HP, //보스전 보급
        SC_NOTI_NPC_MAX_TRY_COUNT_POS = 4107,
        CS_GM_OPERATION = 8500, // 2018-09-22 회수 일정량 초과 시 사과 하기 위한 operation 패킷
        SC_GM_OPERATION = 8501,

        CS_NET_CHEAT = 9000,    // 치팅 핵쉴드 패킷
        SC_PARTY_RESULT,  // exp 머지보가 용 파티 결과 패킷 클라이언트는 SC_OVERLORD_END 와 같이 처리함.
        SC_PARTY_RESULT_CONTRIBUTION, // 개인별 exp 패킷 - 치팅도 가능하고 , 개별 체크를 하니까.. 이런 패킷이 있어야 안전함.
        SC_PVP_PLAY_COUNT,
        CS_PVP_PLAY_CNT_RESET, // 대전 횟수 충전 요청
        SC_PVP_PLAY_CNT_RESET, // 대전 횟수 충전 결과 (캐쉬,게임머니가 부족할 경우는 패킷자체를 보내지 않음)
        CS_RELOAD_CHARACTER_DATA,
        SC_COMMON_ERROR,//서버 -> 클라이언트 에러 알림 전용 상태코드(ErrorCode)를 전달 한다
        SC_RELOAD_CHARACTER_DATA,
        // A member left the party (told to the others); placed last so that no earlier id moves.
        SC_PARTY_EXIT,

        CS_MOVE_SERVER_ONLY = 10000,

        SC_SERVER_VERSION_INFO = 10001,

        CS_SNAIL_LOGIN_AOS = 10002,

#if UNITY_EDITOR

        EDITOR_COMMAND_MAXNPCCOUNT = 20001,
#endif
    }

    public const ushort AF_NETWORKPACKET_IDENTITY = 0x1234;
    public const ushort AF_UDP_PACKET_IDENTITY = 0x6699;
    public const uint AF_BUFFER_LENGTH = 1024 * 4; //< read buffer length
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct csOverlordLobbyBattleRecord
{
    public Int64 AID;//AccountID
    public csOverlordLobbyBattleRecord(Int64 aid)
    {
        AID = aid;
    }
}
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1,
    CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct scOverlordLobbyBattleRecord
{
    public UInt16 recordCnt;//< 전투기록 개수
    public stOverlordBattleRecord[] records;//< 전투기록

    internal scOverlordLobbyBattleRecord(byte[] bin)
        : this(new SimpleBinaryReader(bin))
    {
    }
    internal scOverlordLobbyBattleRecord(SimpleBinaryReader reader)
    {
        //< 기본이 0이면 records는 null로 죽인다. 스트럭쳐라 달리 할 방법이 없다.
        recordCnt = reader.ReadUInt16();
        if (recordCnt > 0)
        {
            records = new stOverlordBattleRecord[recordCnt];
            for (int i = 0; i < records.Length; ++i)
            {
                records[i] = new stOverlordBattleRecord(reader);
            }
        }
        else
        {
            records = null;
        }
    }
}
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scOverlordStart
{
    public Int32 Result;//OverlordResult
    public Int64 targetAID;//AccountID of target
    public UInt32 targetRanking;//Ranking of target

    internal scOverlordStart(byte[] bin)
        : this(new SimpleBinaryReader(bin))
    {
    }
    internal scOverlordStart(SimpleBinaryReader reader)
    {
        Result = reader.ReadInt32();
        targetAID = reader.Read_IDTYPE();
        targetRanking = reader.ReadUInt32();
    }
}
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scOverlordEnd
{
    public Int32 Result; //< OVERLORD_RESULT
    public uint beforeRank;//< 파티전 전 등수
    public uint afterRank;//< 파티전 후 등수
    public uint exp;//< 획득 경험치
    internal scOverlordEnd(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scOverlordEnd>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scOverlordFail
{
    public Int32 Result;

    internal scOverlordFail(byte[] bin)
        : this(new SimpleBinaryReader(bin))
    {
    }
    internal scOverlordFail(SimpleBinaryReader reader)
    {
        Result = reader.ReadInt32();
    }

    public enum E_OVERLORD_RESULT
    {
        E_OVERLORDSTART_SUCCESS = 0, // 패킷행위 성공
        E_OVERLORDSTART_FAIL_SERVER_ERROR = 1,
        E_OVERLORDSTART_FAIL_TICKET_LOW = 2,
        E_OVERLORDSTART_FAIL_LEVEL_LOW = 3,
        E_OVERLORDSTART_FAIL_ALREADY_JOIN_ROOM = 4,
        E_OVERLORDSTART_FAIL_DAILY_PLAY_LIMIT_CNT_EXCEED = 10, //일일 플레이 횟수 초과 
        E_OVERLORDSTART_FAIL_NOT_OPEN_TIME = 11, //파티전 시간이 종료되었음을 알림
        E_OVERLORDSTART_FAIL_NOT_SET_AID = 12, // 선택한 목표가 없는데.. 패킷 보낸 상황.
        E_OVERLORDSTART_FAIL_INVALID_AID = 13, // 목표가 한계치를 초과한 상황.
    };
}

// 길드전정보 캐릭터 데이터 리로드 패킷 추가
public struct scReload_CharacterData // 2018-08-29 합의 완료
{
    public Int64 CID;
    public int WarPoint;

    internal scReload_CharacterData(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scReload_CharacterData>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1,
    CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct scCommonError
{
    public int ErrorCode; //상태코드

    internal scCommonError(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scCommonError>(binary);
    }

    //에러코드별 출력문구 기획서에 참조
    public string GetStringCodeByResult() //2018-07-23 합의 완료
    {
        switch ((HTTP.ERRORCODE)ErrorCode)
        {
            case HTTP.ERRORCODE.E_CS_ERROR_DB_ERROR:
            default:
                return "STRING_MSG_DB_ERROR";
            case HTTP.ERRORCODE.E_CS_ERROR_SERVER_ERROR:
                return "STRING_MSG_ERROR_SERVER_CONNECT";
            case HTTP.ERRORCODE.E_CS_ERROR_PACKET_SIZE_DIFF:
                return "STRING_MSG_ERROR_SERVER_PACKET_SIZE";
            case HTTP.ERRORCODE.E_CS_ERROR_ACCOUNT_ID_EMPTY:
                return "STRING_MSG_LOGIN_RETRY";
            case HTTP.ERRORCODE.E_CS_ERROR_ALREADY_CONNECTED:
                return "STRING_MSG_LOGIN_ALREADYCONNECT";
        }
    }
}

//길드전 보상확인 패킷 추가
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scTodayRewardGuildWar
{
    public uint RequestType;//< 보상요청 타입
    public uint Result; //길드전 보상요청 결과

    internal scTodayRewardGuildWar(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scTodayRewardGuildWar>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scKnock//< 기획서 참고
{
    public uint attackerEntity;
    public uint targetEntity;
    public float pushDistance;
    public uint LifeTime;
    public uint knocktype;
    public VECTOR3 Dir;
    public VECTOR3 presentPos;
    public VECTOR3 MovePos;
    public VECTOR3 attackerPos;

    internal scKnock(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scKnock>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct stRadiusMove//< 기획서 참고
{
    public uint TargetEntity;
    public VECTOR3 MovePos;
    public uint RadiusMoveType;

    internal stRadiusMove(byte[] bin)
        : this(new SimpleBinaryReader(bin))
    {
    }
    internal stRadiusMove(SimpleBinaryReader reader)
    {
        TargetEntity = reader.ReadUInt32();
        MovePos = new VECTOR3(reader);
        RadiusMoveType = reader.ReadUInt32();
    }
}
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scRadiusMove//< 기획서 참고
{
    public uint Count;
    public stRadiusMove[] radiusMoves;

    internal scRadiusMove(byte[] bin)
        : this(new SimpleBinaryReader(bin))
    {
    }
    internal scRadiusMove(SimpleBinaryReader reader)
    {
        Count = reader.ReadUInt32();
        if (Count > 0)
        {
            radiusMoves = new stRadiusMove[Count];
            for (int i = 0; i < radiusMoves.Length; ++i)
            {
                radiusMoves[i] = new stRadiusMove(reader);
            }
        }
        else
        {
            radiusMoves = null;
        }
    }
}

// 서버 교체 요청/ 응답
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1,
    CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct scServerChange
{
    public int Result; // 0이면 성공
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 16)]
    public string destIP; //< Length='16'
    public int destPort;

    internal scServerChange(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scServerChange>(binary);
    }

    public string GetStringCodeByResult()   //2018-07-24 합의 완료
    {
        switch ((HTTP.ERRORCODE)(Result))
        {
            case HTTP.ERRORCODE.E_CS_ERROR_SERVER_CHANGE_FAIL:
            default:
                return "STRING_MSG_ERROR_CONNECT_GLOBALSEVER";
            case HTTP.ERRORCODE.E_CS_ERROR_SERVER_ENTER_FAIL:
                return "STRING_MSG_ERROR_CONNECT_GLOBALSEVER";
        }
    }
}

// GW 서버 입장 요청/ 응답
[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scServerEnter
{
    public int Result; // 0이면 성공
    public int destServerGroupID;
    public int destServerType;

    internal scServerEnter(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scServerEnter>(binary);
    }

    public string GetStringCodeByResult()   //2018-07-24 합의 완료
    {
        switch ((HTTP.ERRORCODE)(Result))
        {
            case HTTP.ERRORCODE.E_CS_ERROR_SERVER_CHANGE_FAIL:
            default:
                return "STRING_MSG_ERROR_CONNECT_GLOBALSEVER";
            case HTTP.ERRORCODE.E_CS_ERROR_SERVER_ENTER_FAIL:
                return "STRING_MSG_ERROR_CONNECT_GLOBALSEVER";
        }
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scGWCoolTimeCheck // CS_GUILDWAR_COOLTIME_CHECK로 받은 패킷
{
    public int Result; // 결과 코드
    public int RemainRubyCount;    // 길드전에서 소모할 루비 개수
    public int CoolTime;       // 길드전 쿨타임(초단위)

    internal scGWCoolTimeCheck(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scGWCoolTimeCheck>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scGMCCKickPlayer
{
    public int limitTimeMin;

    internal scGMCCKickPlayer(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scGMCCKickPlayer>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scGMCCForbiddenChat
{
    public int limitTimeMin;

    internal scGMCCForbiddenChat(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scGMCCForbiddenChat>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scNotiMaxHP // SC_NOTI_MAX_HP
{
    public uint TargetEntity;
    public int BeforeHPMax;
    public int AfterHPMax;
    public int CurHP;

    internal scNotiMaxHP(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scNotiMaxHP>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scNotiNpcMaxTryCntPosition
{
    public VECTOR3 ErrorPos;

    internal scNotiNpcMaxTryCntPosition(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scNotiNpcMaxTryCntPosition>(binary);
    }
}

// SC_REGIST_PUSHTOKEN에서 받은 패킷
[System.Runtime.InteropServices.StructLayout(
   System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scRegistPushToken
{
    public int resultCode; // 0 : 성공, -3 : DB에러, -28 : 등록되지 않은 문서의 PixelID
    internal scRegistPushToken(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scRegistPushToken>(binary);
    }
}

[System.Runtime.InteropServices.StructLayout(
    System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
public struct scSweepPlay
{
    int result;

    internal scSweepPlay(byte[] binary)
    {
        this = CALRERO.CALRERO_Util.BytesToStruct<scSweepPlay>(binary);
    }
}
