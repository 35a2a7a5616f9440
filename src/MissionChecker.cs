/*
 * Tracks one play session of a mission stage, guerrilla wave run, party dungeon or timed dungeon,
 * and reports its outcome to the server. The start methods (StartMissionStage, StartDunegon,
 * StartPartyDungeon and the guerrilla countdown) reset per-run state through ResetAllData, read
 * time limits from Data tables and set bCounttime. While that flag is on, Update adds frame time
 * to fStagePlayTime, and for timed modes it calls UpdateTimeInfo, which draws the countdown and
 * ends the run when the limit is reached. During play, other code feeds kills, potion use, boost
 * buttons and per-skill peak damage into shared arrays. The end paths show a banner, wait in
 * coroutines, pack those arrays into JSON for the result request, then clear the run flags.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using Ionic.Zlib;
using System.Globalization;

/// <summary>
/// As a MonoBehaviour, its Awake, Update and coroutines are driven by Unity, so the arrays created
/// in Awake exist before any public method here indexes them.
/// </summary>
public class MissionChecker : MonoBehaviour
{
    public Dictionary<int, List<CALRERO.stMissionInfo>> ScenarioInfoDic = new Dictionary<int, List<CALRERO.stMissionInfo>>();
    public Dictionary<int, CALRERO.stMissionInfo> DarkDungeonInfoDic = new Dictionary<int, CALRERO.stMissionInfo>();
    public Dictionary<int, CALRERO.stMissionInfo> EliteDungeonInfoDic = new Dictionary<int, CALRERO.stMissionInfo>();
    public Dictionary<int, int> PartyDungeonClearInfoDic = new Dictionary<int, int>();

	/// <summary>
	/// One slot of the kill table. NpcID 0 marks an empty slot, so Insert records the first kill
	/// with count 1 and Reset returns the slot to empty. Because this is a struct, callers must
	/// mutate it through the array element (stKilledNPC[i].Insert), which changes the stored value
	/// in place; a copied local would lose the change.
	/// </summary>
	public struct KilledNPCInfo
	{
		public int				NpcID;
		public int				KillCount;
	
		public void Increas() { KillCount++; }
		public void Insert(int ID)
		{
			NpcID = ID;
			KillCount = 1;
		}
		public void Reset()
		{
			NpcID = 0;
			KillCount = 0;
		}
	}
	
	/// <summary>
	/// Seconds since the run's timer started. Update grows it while bCounttime is true, and it is
	/// sent to the server truncated to an int.
	/// </summary>
	public float				fStagePlayTime;
	/// <summary>
	/// Time limit in seconds. UpdateTimeInfo ends the run once fStagePlayTime reaches it, and the
	/// shown countdown is this minus fStagePlayTime.
	/// </summary>
	public float				fStageClearTime;
	/// <summary>
	/// Separate stopwatch that grows only while CountTime2 is true. It is read by the "Time2" task
	/// kind in GetMissionTaskData and zeroed by ResetAllData.
	/// </summary>
	public float				fBossDestroyTime;
	/// <summary>
	/// Star thresholds in seconds. UpdateTimeInfo shows three stars while play time is at or under
	/// f3StarTime, two while at or under f2StarTime, and one otherwise.
	/// </summary>
	public float				f3StarTime;
    public float                f2StarTime;

    /// <summary>
    /// Remaining seconds, recomputed on every UpdateTimeInfo call as fStageClearTime -
    /// fStagePlayTime. It goes negative once the limit has passed.
    /// </summary>
    private float               fCounttime;
    public int					nUseHPPotionNum;
    public int					nUseMPPotionNum;
	
    /// <summary>
    /// Master switch for the run timer. Start methods set it and end, time-out and death paths
    /// clear it. Update does nothing timer-related while it is false.
    /// </summary>
    public bool                 bCounttime;
	
	/// <summary>
	/// Capacity of the kill table. Once 50 distinct NPC IDs are recorded, kills of any further new
	/// ID find neither a free nor a matching slot and are not counted.
	/// </summary>
	const int					MAX_RESPON_NPC_NUM = 50; 
	public	KilledNPCInfo[]		stKilledNPC;
	
    [System.NonSerialized]
    public int 					LastWorld;
    public int 					LastClearStageID
    {
        get { return m_nLastClearStageID; }
        set { m_nLastClearStageID = value; }
    }
    public int 					ResetInitCnt
    {
        get { return m_nResetInitCnt; }
        set { m_nResetInitCnt = value; }
    }

    /// <summary>
    /// Reused buffer for the countdown text. It is emptied and rebuilt only when the displayed
    /// seconds value changes, and LastSecond holds that value between frames.
    /// </summary>
    private StringBuilder       CTime = new StringBuilder(string.Empty);
    private int                 LastSecond;

    public int                  BeforeKey
    {
        get { return m_nBeforeKey; }
        set { m_nBeforeKey = value; }
    }

    public int                  BeforeMaxKey
    {
        get { return m_nBeforeMaxKey; }
        set { m_nBeforeMaxKey = value; }
    }

    public int                  BeforeTicket
    {
        get { return m_nBeforeTicket; }
        set { m_nBeforeTicket = value; }
    }

    public int                  BeforeMaxTicket
    {
        get { return m_nBeforeMaxTicket; }
        set { m_nBeforeMaxTicket = value; }
    }

    public  List<CALRERO.MissionRewardInfo>
								MissionRewardInfos;

    [System.NonSerialized]
    public  int                 DieCount;
    [System.NonSerialized]
    public  bool                Time2Check;
    [System.NonSerialized]
    public  bool                CountTime2;
    [System.NonSerialized]
    public  int                 Time2BossID;
    [System.NonSerialized]
    public  int                 CountSkillClick;
	
	// 체크할 항목이 3개. bool 타입 배열과 UI를 셋팅할 값
    [System.NonSerialized]
    public  bool[]              CheckTasks = new bool[3];
    /// <summary>
    /// Filled by OpenMissionResult with the measured value of each unmet task, and with 0 for tasks
    /// already met or not configured.
    /// </summary>
    [System.NonSerialized]
    public  int[]               TaskValues = new int[3];
	
    public  GameObject          Mission;
    public  Pawn                PlayerPawn;
	public	Pawn				ScenarioBoss;
	public	CALRERO.STAGE_ICON_TYPE
				IconType
				{
					get { return m_eType; }
					set { m_eType = value; }
				}

    [System.NonSerialized]
    public	long				EngageCID;
    [System.NonSerialized]
    public	bool				IsResurrection;
    [System.NonSerialized]
    public  bool                bMissionEnd;
    [System.NonSerialized]
	public	bool				bCharDie;

    /// <summary>
    /// Stage type string from column 10 of the stage row. It is set by StartMissionStage and
    /// emptied by ResetAllData. Update and CheckTimeattackEnd compare it with "Timeattack".
    /// </summary>
    private string              m_strStageType = string.Empty;

    /// <summary>
    /// Mode flags chosen by the start methods. UpdateTimeInfo uses them to pick which result is
    /// sent on time-out. ClearRaidData clears the dungeon ones, while bGuerrilla is cleared by
    /// ResetAllData and EndGuerillaMission.
    /// </summary>
    private bool                bBossRaid;
    private bool                bGuerrilla;
    private bool                bDayDungeon;
    private bool                bExpedition;
    private bool                bLOM;
    private bool                bPVPBOT;
    private bool                bEliteDungeon;
    private bool                bPartyDungeon;
    public  int                 RaidID;

    [System.NonSerialized]
	public	int					GuerrillaIndex;
    /// <summary>
    /// Wave counter. GuerillaStageClear adds one per wave and EndGuerillaMission sets it back to 0.
    /// A value of 10 or more switches the wave banner to the final-stage text.
    /// </summary>
    public  int					GuerillaStageCount;
    public  CutSceneManager     CutScene;
    
    // 시작보스 max체력
    [System.NonSerialized]
    public int                  StartBossHP;
    // 현제 보스체력
    [System.NonSerialized]
    public int                  CurrentBossHP;
    public GameObject			GuerrillaSoulInfo;
	
	private BattleUIControl 	battleUI;
	/// <summary>
	/// Response packet handed to UINetManager.ReceiveMissionResult by OpenMissionClear when
	/// ClearMissionResult is called with bReward true.
	/// </summary>
	public  WebRequest          m_kMissionClearWebPacket;
	
	private int					m_nStageClearCnt;
	private int					m_nEngageStageID;
	
	
	/// <summary>
	/// EnableEndAlram's tutorial path sets this to true and then yields every frame until it reads
	/// false again, so that coroutine stays suspended until the flag is cleared.
	/// </summary>
	public  bool                m_bRewardBox;
	
    [System.NonSerialized]
	public	int					GainItemCnt;
    [System.NonSerialized]
	public 	int 				RemainEngageCnt;
    [System.NonSerialized]
	public 	bool 				ResultType;
	
	/// <summary>
	/// Count of destroyed level objects. It is sent with the mission result and zeroed by
	/// ResetAllData.
	/// </summary>
	public	int 				DestroyedObj;
    [System.NonSerialized]
	public	int					GainExp;
    [System.NonSerialized]
    public int 					GainExpWithBuff;
    [System.NonSerialized]
    public  long                InitExp;
    [System.NonSerialized]
    public  int                 InitLevel;
    [System.NonSerialized]
	public	long				RevivalCID;
	private CALRERO.STAGE_ICON_TYPE
								m_eType;
    [System.NonSerialized]
    public	int					RandomRewardSeq;
    [System.NonSerialized]
    public  int         		CurClearRank;
    [System.NonSerialized]
    public  bool				WeekDayClear;
    [System.NonSerialized]
    public  bool        		ExpeditionClear;
    [System.NonSerialized]
    public  bool        		LOMClear;

    [System.NonSerialized]
	public  bool				BOTPVPCLEAR;
    [System.NonSerialized]
    public  bool        		EliteClear;
    /// <summary>
    /// Set by DieIntoDungeon when the player leaves through the option menu. Every result coroutine
    /// checks it before the message type and reports the run as not cleared, with zero damage or
    /// time where the request has such fields.
    /// </summary>
    private bool				bRaidOptionOut;

    private int					m_nBoostFee;
    [System.NonSerialized]
    public  bool				CashPotionUsable;
    [System.NonSerialized]
    public  bool				CoinPotionUsable;

    [System.NonSerialized]
    public	int        			ExpeditionHP;
    [System.NonSerialized]
    public	int        			ExpeditionMP;
    [System.NonSerialized]
    public	int        			ExpeditionFever;

    [System.NonSerialized]
    public long					LOMTargetAID;

    private int                 m_nLastClearStageID;
    private int                 m_nResetInitCnt;
    private int                 m_nBeforeKey;
    private int                 m_nBeforeMaxKey;
    private int                 m_nBeforeTicket;
    private int                 m_nBeforeMaxTicket;
    private int                 m_nPartyMapIndex;
    [System.NonSerialized]
	public GameObject			BossHPGage;


    public int					StageClearCnt
    {
        get { return m_nStageClearCnt; }
        set { m_nStageClearCnt = value; }
    }

    public int					EngageStageID
    {
        get { return m_nEngageStageID; }
        set { m_nEngageStageID = value; }
    }

    public int					PartyMapIndex
    {
        get { return m_nPartyMapIndex; }
        set { m_nPartyMapIndex = value; }
    }

    public int					BoostFee
    {
        get { return m_nBoostFee; }
        set { m_nBoostFee = value; }
    }
	
	public MissionChecker()
	{
		m_strStageType = string.Empty;
	}
    /// <summary>
    /// Animator trigger hash is computed once per instance, so ClearMissionResult can fire the
    /// cheer animation without hashing the name again.
    /// </summary>
    int Hash_tCheer = Animator.StringToHash("tCheer");

    /// <summary>
    /// Selects the start settings in StartDunegon, the banner texts in DungeonMessage, and which
    /// result coroutine DungeonMessage starts.
    /// </summary>
    public enum DungeonType
	{
		BOSS_RAID,
		EXPEDITION,
		ELITE,
		LOM,
		PVP_BOT,
	}

    /// <summary>
    /// Indexed by CALRERO.FUNCTION_TYPE, with FunctionValue holding the amount for the same index.
    /// Both are sized to FUNCTION_TYPE.END in Awake.
    /// </summary>
    [System.NonSerialized]
    public bool[]               UseFunction;
    [System.NonSerialized]
    public int[]                FunctionValue;
    /// <summary>
    /// Indexed by CALRERO.BOOST_TYPE. The HP, MP and FEVER entries are sent as 0/1 in mission,
    /// guerrilla and elite result requests.
    /// </summary>
    [System.NonSerialized]
    public bool[]               BoostUseCheck;

    /// <summary>
    /// Auto-play preferences, loaded from PlayerPrefs in Awake. Each one decides whether the
    /// matching start path launches DelayActAuto.
    /// </summary>
    public bool BossRaidAuto;
    public bool GuerillaAuto;
    public bool MissionAuto;
    public bool DayAuto;
    public bool ExpeditionAuto;			//GOLD_EXPEDITION
    public bool LOMAuto;
    public bool EliteAuto;
	public bool Battle_Party_Auto;

    private GameObject          m_missionEndAlram;
    
    /// <summary>
    /// Per-skill-group peak damage for the current run. SetDmg fills the 18 slots front to back,
    /// and groupId 0 marks the first unused slot, where GetMaxDmgJson stops.
    /// </summary>
    [System.NonSerialized]
    public DmgInfo[] skillMaxDmg = new DmgInfo[18];

    [System.NonSerialized]
    public bool m_bPacketOK = false;

    void Awake()
    {
        // The kill, function and boost arrays are created here, so CheckKilledNPC, ResetAllData,
        // FunctionBtnClear and the result builders must not run before Awake.
        stKilledNPC = new KilledNPCInfo[MAX_RESPON_NPC_NUM];

        UseFunction = new bool[(int)CALRERO.FUNCTION_TYPE.END];
        FunctionValue = new int[(int)CALRERO.FUNCTION_TYPE.END];
        BoostUseCheck = new bool[(int)CALRERO.BOOST_TYPE.END];

        for (int i = 0; i < UseFunction.Length; i++)
        {
            UseFunction[i] = false;
            FunctionValue[i] = 0;
        }
		
		// Each preference is stored as an int where 0, also the default when the key is missing,
		// means off and any other value means on.
		if (PlayerPrefs.GetInt("BRAuto", 0) == 0) BossRaidAuto = false;
		else BossRaidAuto = true;
		
		if (PlayerPrefs.GetInt("GLAuto", 0) == 0) GuerillaAuto = false;
		else GuerillaAuto = true;
		
		if (PlayerPrefs.GetInt("MSAuto", 0) == 0) MissionAuto = false;
		else MissionAuto = true;
		
		if (PlayerPrefs.GetInt("DDAuto", 0) == 0) DayAuto = false;
		else DayAuto = true;
		
		if( PlayerPrefs.GetInt("ExpeditionAuto", 0) == 0 ) ExpeditionAuto = false;
		else ExpeditionAuto = true;
		
        // LOMAuto ignores stored preferences and is always on after Awake.
        LOMAuto = true;
		
		if( PlayerPrefs.GetInt("EliteAuto", 0) == 0 ) EliteAuto = false;
		else EliteAuto = true;

		if( PlayerPrefs.GetInt("BattlePartyAuto", 0) == 0 ) Battle_Party_Auto = false;
		else Battle_Party_Auto = true;
    }
    public void StartBattleParty()
    {
		// Auto play is started only in the BATTLE_PARTY sub mode with its preference on. The
		// coroutine is started by name, the form StopCoroutine(string) can match.
		if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY && Battle_Party_Auto ) StartCoroutine("DelayActAuto");
    }

    /// <summary>
    /// A time-attack stage counts as cleared only when the limit in column 12 is greater than the
    /// truncated play time. A boss stage counts as cleared when the NPC whose ID is in column 12
    /// was killed at least once. Every other type always counts as cleared.
    /// </summary>
    public void MissionEnd()
    {
        // Column 10 of the stage row holds the stage type, and column 12 holds the check value
        // used for time-attack and boss stages.
        List<string> stageData = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];

        string StageType = stageData[10];
        bMissionEnd = true;
		
        // EndMissionStage clears bCounttime first, so fStagePlayTime is frozen before
        // CheckMainMissionClear compares it. For other types the check value stays 0, and the
        // checker ignores it.
        EndMissionStage();

        int CheckValue;
        if (StageType == "Timeattack" || StageType == "Boss")
        {
            CheckValue = int.Parse(stageData[12]);
        }
        else CheckValue = 0;

        // Example for a time-attack row with column 12 "180": a run stopped at 175.4 s gives 180 >
        // 175.4, so ResultType is true and the remaining AI is killed. At 181.0 s the result is
        // false and AI is left as is.
        if (CheckMainMissionClear(StageType, CheckValue))
        {
            ResultType = true;
            GAME.GetInstance().pauseAI(false);
            GAME.GetInstance().KillAI();
        }
        else
        {
            ResultType = false;
		}
		
		if( null != GAME.GetInstance().Player )
		{
			// The player is made immortal after the end, so nothing during the banner or cutscene
			// can kill it.
			GAME.GetInstance().Player.bImmortal = true;
		}

        if (StageContainEndScenario() != 0)//스테이지 끝난 후 컷씬 실행
        {
            // The end cutscene is skipped when the stage was already cleared before: when
            // StageClearCnt is at least the current StageID, or, for in-game missions, when the
            // network manager's last cleared stage is. For example, StageClearCnt 5 on stage 3
            // goes straight to the clear banner after 3 s.
            if( m_nStageClearCnt >= GAME.GetInstance().StageID || ( UINetManager.GetInstance().IsIngameMission && UINetManager.GetInstance().m_nLastClearStageID >= GAME.GetInstance().StageID ) )
            {
                StartCoroutine( EnableEndAlram( 3.0f ) );
            }
            else
            {
                // Before the cutscene, the player's states and buffs are cleared and the player is
                // paused. The scenario then starts 3 s later.
                GAME.GetInstance().Player.GetComponent<PlayerController>().ClearAllState( true , false , false );
                GAME.GetInstance().Player.BuffController.ClearAllBuffstate();
                GAME.GetInstance().pausePC();
                StartCoroutine(DelayStartScenario(3f));
            }
        }
        else
            StartCoroutine(EnableEndAlram(3f));
    }

    IEnumerator DelayStartScenario(float time)
    {
        yield return new WaitForSeconds(time);
		// AI is paused at the moment the end scenario begins, after the 3 s delay, not when the
		// stage ends.
		GAME.GetInstance().pauseAI(true);
        GAME.GetInstance().Player.PlayerUi.Scenario.StartEndScenario();
    }

    public void EnableStartAlram(float fTime)
    {
        StartCoroutine(StartAlram(fTime));
    }

    IEnumerator StartAlram(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        
        // The start banner prefab is parented under MissionRootMgr, with unit scale and zero
        // offset. It is shown for 2 s, then its root is hidden again and the instance destroyed.
        GameObject MissionStart = (GameObject)ResManager.Instance.Load("UI/UI_MissionStartAlram");

        MissionRootMgr.GetInstance().gameObject.SetActive(true);
        MissionStart.transform.parent = MissionRootMgr.GetInstance().transform;
        MissionStart.transform.localScale = Vector3.one;
        MissionStart.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(2f);
        MissionRootMgr.GetInstance().gameObject.SetActive(false);
        Destroy(MissionStart);

        // The in-game tutorial step is started only outside TUTORIAL play mode, after the banner
        // is gone.
        if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.TUTORIAL)
        {
            Debug.Log("IngameTutorial Start");

            #region Version4 / 홍보관 에이전시 스테이지 별도처리
            if (GAME.GetInstance().StageID == 2 && GAME.GetInstance().missionChecker.LastClearStageID == 1)
                GAME.GetInstance().m_iTutorialStep = 53;
            #endregion

            // Each of the four listed step values is moved back by 2 before being passed to
            // InitTutorial. Every other step is passed unchanged.
            if (GAME.GetInstance().m_iTutorialStep == 13002)
                GAME.GetInstance().m_iTutorialStep = 13000;
            else if (GAME.GetInstance().m_iTutorialStep == 15002)
                GAME.GetInstance().m_iTutorialStep = 15000;
            else if (GAME.GetInstance().m_iTutorialStep == 18002)
                GAME.GetInstance().m_iTutorialStep = 18000;
            else if (GAME.GetInstance().m_iTutorialStep == 20002)
                GAME.GetInstance().m_iTutorialStep = 20000;

            TutorialManager.GetInstance().InitTutorial(GAME.GetInstance().m_iTutorialStep, CALRERO.UI_ID.NONE);
        }
    }

    public void StartEndAlram()
    {
        StartCoroutine(EnableEndAlram(1f));
    }

    IEnumerator EnableEndAlram(float fTime)
    {
        // The delay is split in half: root motion is turned back on for the player's animator at
        // the midpoint, and the rest of the logic runs after the full delay.
        yield return new WaitForSeconds(fTime / 2);	
		
		GAME.GetInstance().Player.controller.ator.applyRootMotion = true;
		
		yield return new WaitForSeconds(fTime / 2);

        // -1 is the value used when there is no tutorial info, so none of the step comparisons
        // below can match it.
        int iTutorialStep = -1;
        if( null != TutorialManager.GetInstance().m_kTutorialInfo )
            iTutorialStep = TutorialManager.GetInstance().m_kTutorialInfo.m_iPassiveStep;

        // Only the tutorial case with a dead ScenarioBoss stages a reward chest. Every
        // non-tutorial end goes to ClearMissionResult. A tutorial end that matches no listed step,
        // or whose boss is not dead, does neither.
        if (TutorialManager.GetInstance().m_bIsTutorial && ( TutorialManager.GetInstance().m_iPassiveStep == 9 || iTutorialStep == 13001 || iTutorialStep == 15001 ||
            iTutorialStep == 18001 || iTutorialStep == 20001 ))
        {
            if (ScenarioBoss != null && ScenarioBoss.bDied)
            {
				Vector3 kBossPos = ScenarioBoss.transform.localPosition;
				
				Destroy(ScenarioBoss.collider);
				Destroy(ScenarioBoss);
				ScenarioBoss.gameObject.SetActive(false);

                // Unity carries out Destroy after the current frame's updates, so waiting for the
                // end of the frame lets the boss components go before the chest is spawned at the
                // saved position.
                yield return new WaitForEndOfFrame();

                GameObject go = (GameObject)ResManager.Instance.Load("LevelObject/UI_box_05");
                go.transform.localPosition = kBossPos;
                go.transform.localScale = Vector3.one;

                GameObject Effect = (GameObject)ResManager.Instance.Load("Effect/EF_Npc_Chest_appear");
                Effect.transform.parent = go.transform;
                Effect.transform.localPosition = Vector3.zero;
                Effect.transform.localScale = Vector3.one;

                SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_REWARD", gameObject.transform);
				
				yield return new WaitForSeconds(0.8f);
				
				// After the 0.8 s appear effect, the chest's second child (index 1) is removed and
				// the chest's open animation plays. The chest prefab must therefore have at least
				// two children.
				DestroyObject(go.transform.GetChild(1).gameObject);
				
				go.GetComponentInChildren<Animation>().Play();
				
				GameObject OpenEffect = (GameObject)ResManager.Instance.Load("Effect/EF_Npc_Chest3_Open");
				OpenEffect.transform.parent = go.transform;
				OpenEffect.transform.localPosition = Vector3.zero;
				OpenEffect.transform.localScale = Vector3.one;
				// The open sound is attached to the chest itself and played only when the SFX
				// option is on. The reward sound above plays regardless.
				if( OptionManager.Instance.SFX )
				{
					AudioSource kAudio = go.AddComponent<AudioSource>();
			        AudioClip kOpenBoxSound  = (AudioClip)ResManager.Instance.LoadOnly("Sound/SFX/INGAME/STAGE/STAGE_SND_LEVELBOX_BOX", typeof(AudioClip));
					kAudio.clip = kOpenBoxSound;
					kAudio.Play();
				}

                m_bRewardBox = true;
                // The result request is started at once, with no delay, while this coroutine waits
                // for m_bRewardBox to drop before reporting the tutorial step and moving
                // m_kTutorialInfo to its next step.
                StartCoroutine(OpenMissionResult(0f));
                while(m_bRewardBox)
                {
                    yield return null;
                }

                if( TutorialManager.GetInstance().m_bIsTutorial )
                    UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, EngageCID, TutorialManager.GetInstance().m_iPassiveStep);
                // m_kTutorialInfo is read here without a null check. Reaching this line requires a
                // step match, which with the -1 default means m_kTutorialInfo was set or the
                // passive step was 9.
                TutorialManager.GetInstance().m_kTutorialInfo = Tutorial_Util.GetTutorialInfo(TutorialManager.GetInstance().m_kTutorialInfo.m_iNextStep);
            }
        }
        else
        {
            ClearMissionResult();
        }
    }

    public void ClearMissionResult(bool bReward = false)
    {
        // BGM stops and the cheer trigger fires before the banner appears. The clear sound is
        // played as a UI sound on this object.
        BgmManager.GetInstance().stopBgm();
        // 애니
        GAME.GetInstance().Player.controller.ator.SetTrigger(Hash_tCheer);
		
		m_missionEndAlram = (GameObject)ResManager.Instance.Load("UI/UI_MissionClearAlram");
		
		MissionRootMgr.GetInstance().gameObject.SetActive(true);
		m_missionEndAlram.transform.parent = MissionRootMgr.GetInstance().transform;
		m_missionEndAlram.transform.localScale = Vector3.one;
		m_missionEndAlram.transform.localPosition = Vector3.zero;
        SoundManager.GetInstance().UISoundPlay("BGM_SND_STAGE_CLEAR", gameObject.transform);
		
		// Both branches wait 2 s and destroy the banner. Without bReward, OpenMissionResult builds
		// and sends a new result request; with it, OpenMissionClear passes the stored
		// m_kMissionClearWebPacket to the network manager instead.
		if (!bReward)
		    StartCoroutine(OpenMissionResult(2f));
        else
            StartCoroutine(OpenMissionClear(2f));
    }

    IEnumerator OpenMissionClear(float fTIme)
    {
        yield return new WaitForSeconds(fTIme);
        DestroyImmediate(m_missionEndAlram);
        UINetManager.GetInstance().ReceiveMissionResult(m_kMissionClearWebPacket);
    }

    IEnumerator OpenMissionResult(float fTIme)
    {
        yield return new WaitForSeconds(fTIme);
		
        DestroyImmediate(m_missionEndAlram);

        string[] strTaskResult = new string[3];

        for (int i = 0; i < 3; i++)
        {
            if (CheckTasks[i])
            {
                strTaskResult[i] = "Y";
            }
            else if (!CheckTasks[i])
            {
                strTaskResult[i] = "N";
            }
        }
		
        // Columns 15, 16 and 17 of the stage row hold task IDs, and "0" means no task. Only unmet
        // tasks with an ID are measured. For example, CheckTasks {true,false,false} with columns
        // "101","102","0" gives {0, GetMissionTaskData(102), 0}.
        List<string> stageData = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];

        // --- 임무들의 결과 값
        int nTask = 15;
		int[] nTaskCount = new int[3];
        for (int i = 0; i < 3; i++)
        {
            nTaskCount[i] = 0;
            if (int.Parse(stageData[nTask + i]) > 0 && !CheckTasks[i])
                nTaskCount[i] = GetMissionTaskData(int.Parse(stageData[nTask + i]));
        }
        // TaskValues now refers to the same array that is sent below, replacing the array
        // allocated at declaration.
        TaskValues = nTaskCount;
		
		// The live combo is folded into the accumulated total and the run maximum before
		// reporting. UpdateTimeInfo and EndGuerillaMission do the same before their requests.
		GAME.GetInstance().Player.AccumulatedComboCount += GAME.GetInstance().Player.ComboState.ComboCount;
		
		if( GAME.GetInstance().Player.MaxComboCount < GAME.GetInstance().Player.ComboState.ComboCount )
			GAME.GetInstance().Player.MaxComboCount = GAME.GetInstance().Player.ComboState.ComboCount;
		
        // Drop gold, the three task values, combo figures, the HP/MP/FEVER boost flags as 0/1,
        // truncated play time and destroyed objects go to the server. The final true here differs
        // from the false sent by the time-out path in UpdateTimeInfo.
        UINetManager.GetInstance().RequestMissionResult( GAME.CurrentAID, EngageCID, GAME.GetInstance().WorldID, GAME.GetInstance().StageID, GetGradeKillCnt() , GAME.GetInstance().ItemMgr.DropGold,
			nTaskCount[0], nTaskCount[1], nTaskCount[2], GAME.GetInstance().Player.MaxComboCount, GAME.GetInstance().Player.AccumulatedComboCount, ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0 ) , ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0 ), ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0 ), (int)fStagePlayTime , DestroyedObj , true);
    }

    /// <summary>
    /// 시작하는 스테이지에 시나리오 있는지 알림
    /// return 0 || 시나리오 key값
    /// </summary>
    /// <returns></returns>
    public int StageContainScenario()
    {
        // i is used directly as the scenario dictionary key, starting at 1 so that 0 can mean no
        // match. Column 0 is the stage ID and column 1 is "Start" or "End". The first matching key
        // is returned.
        for (int i = 1; i < Data.GetInstance().MISSION_SCENARIO_Dic.Count; i++)
        {
            if (int.Parse(Data.GetInstance().MISSION_SCENARIO_Dic[i][0]) == GAME.GetInstance().StageID && Data.GetInstance().MISSION_SCENARIO_Dic[i][1] == "Start")
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 끝나는 스테이지에 시나리오 있는지 알림
    /// return 0 || 시나리오 key값
    /// </summary>
    /// <returns></returns>
    public int StageContainEndScenario()
    {
        // Same scan as StageContainScenario, but it matches rows whose column 1 is "End".
        // MissionEnd only tests the result against 0.
        for (int i = 1; i < Data.GetInstance().MISSION_SCENARIO_Dic.Count; i++)
        {
            if (int.Parse(Data.GetInstance().MISSION_SCENARIO_Dic[i][0]) == GAME.GetInstance().StageID && Data.GetInstance().MISSION_SCENARIO_Dic[i][1] == "End")
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// 임무 스테이지 포션 사용여부
    /// </summary>
    /// <param name="potionType"></param>
    public void CheckUsePotion(int potionType)
    {
        // potionType = 0 : HP
        // potionType = 1 : MP
        if(potionType == 0)
        {
            // Any potionType other than 0 is counted as an MP potion.
            nUseHPPotionNum++;
        }
        else
        {
            nUseMPPotionNum++;
        }
    }

    /// <summary>
    /// npc가 죽을 때마다 해당 Npc의 ID를 stKilledNPC에 넣어주는 함수
    /// </summary>
    /// <param name="DieNpcID"></param>
    public void CheckKilledNPC(int DieNpcID)
    {
        // Slots are filled front to back and only cleared all at once, so the first empty slot
        // proves the ID is not further along. Example: [7:2, 9:1, empty] with a kill of 9 gives
        // 9:2, and a kill of 12 fills the third slot as 12:1.
        for (int i = 0; i < MAX_RESPON_NPC_NUM; i++)
        {
            if(stKilledNPC[i].NpcID == 0) //배열의 값이 비워져있으면 새로 추가
            {
				stKilledNPC[ i ].Insert( DieNpcID );
                break;
            }
            if(stKilledNPC[i].NpcID == DieNpcID) // 배열의 값이 들어있으면 KillCount 증가
            {
                stKilledNPC[i].Increas();
                break;
            }
        }
    }

    /// <summary>
    /// Npc를 죽인 횟수 반환
    /// </summary>
    /// <param name="checkNpcID"></param>
    /// <returns></returns>
    public int NPCKillCount(int checkNpcID)
    {
        // Returns the count of the first slot holding the ID, or 0 when it was never recorded.
        for (int i = 0; i < MAX_RESPON_NPC_NUM; i++)
        {
            if(stKilledNPC[i].NpcID == checkNpcID)
            {
                return stKilledNPC[i].KillCount;
            }
        }
        return 0;
    }

    // 서버에 임무완료 시 등급별로 몇마리의 몬스터를 잡았나 체크 하도록
    public JSONObject GetGradeKillCnt()
    {
        // Column 4 of an NPC row holds its grade as "1" to "6", and each grade's kills are summed
        // into counts[grade-1]. Grade 5 is counted only in the SCENARIO, GUERILLA and ELITE sub
        // modes, and NPCs with any other grade value are ignored.
        int[] counts = new int[6]; // 6개 - 노말,몹,몹+,엘리트,쫄,보스순서

		//몬스터 등급에 따른 count 선정
        for (int i = 0; i < MAX_RESPON_NPC_NUM; i++)
        {
            int npcId = stKilledNPC[i].NpcID;

            if (0 == npcId)
                continue;
            // NPC_Dic is indexed directly, so a recorded ID with no NPC row makes the dictionary
            // indexer throw KeyNotFoundException.
            if (Data.GetInstance().NPC_Dic[npcId][4].Equals("1"))
            {
                counts[0] += stKilledNPC[i].KillCount;
                continue;
            }
            else if (Data.GetInstance().NPC_Dic[npcId][4].Equals("2"))
            {
                counts[1] += stKilledNPC[i].KillCount;
            }
            else if (Data.GetInstance().NPC_Dic[npcId][4].Equals("3"))
            {
                counts[2] += stKilledNPC[i].KillCount;
            }
            else if (Data.GetInstance().NPC_Dic[npcId][4].Equals("4"))
            {
                counts[3] += stKilledNPC[i].KillCount;
            }
            else if (Data.GetInstance().NPC_Dic[npcId][4].Equals("5") && (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA || GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE))
            {
                counts[4] += stKilledNPC[i].KillCount;
            }
            else if (Data.GetInstance().NPC_Dic[npcId][4].Equals("6"))
            {
                counts[5] += stKilledNPC[i].KillCount;
            }
        }
		
		//서버에 넘겨줄 JSON형식에 맞춰 Dictionary에 추가
        Dictionary<int, int> dicKilled = new Dictionary<int, int>();
        dicKilled.Add(1, counts[0]);
        dicKilled.Add(2, counts[1]);
        dicKilled.Add(4, counts[2]);
        dicKilled.Add(8, counts[3]);
        dicKilled.Add(16, counts[4]);
        dicKilled.Add(32, counts[5]);

        JSONObject grade = new JSONObject();
        foreach (KeyValuePair<int, int> kv in dicKilled)
        {
            JSONObject job = new JSONObject();
            job.Put("npc_id", 0);
            job.Put("grade", kv.Key);
            job.Put("count", kv.Value);
            grade.Put(job);
        }
        return grade;
    }

    public void SetFunctionBtnUse(string boostType, int value, int BoostIndex, bool bAddValue = false)
    {
		// The button name is mapped to a function type. A name that matches none of the five
		// leaves the default ATTACK_UP.
		CALRERO.FUNCTION_TYPE type = CALRERO.FUNCTION_TYPE.ATTACK_UP;
		
		if( boostType.Equals("AtkUP") )
			type = CALRERO.FUNCTION_TYPE.ATTACK_UP;
		else if( boostType.Equals("DefUP") )
			type = CALRERO.FUNCTION_TYPE.DEF_UP;
		else if( boostType.Equals("HPUP") )
			type = CALRERO.FUNCTION_TYPE.HP_UP;
		else if( boostType.Equals("SpeedUP") )
			type = CALRERO.FUNCTION_TYPE.SPEED_UP;
		else if( boostType.Equals("Heal") )
			type = CALRERO.FUNCTION_TYPE.HEAL;
        // Each call toggles the function, so a second call for the same type turns it off. The
        // value is still written or added on that call.
        UseFunction[(int)type] = !UseFunction[(int)type];
        if (!bAddValue)
            FunctionValue[(int)type] = value;
        else
            FunctionValue[(int)type] += value;
        // -1 means the button has no boost slot. Otherwise the boost flag copies the new on/off
        // state, and that flag is what result requests report as 0/1.
        if (BoostIndex != -1)
        {
            BoostUseCheck[BoostIndex] = UseFunction[(int)type];
        }
    }

    public bool GetFunctionBtnUSe(CALRERO.FUNCTION_TYPE type)
    {
        return UseFunction[(int)type];
    }

    /// <summary>
    /// Turns every function off with value 0, but resets only the HP, MP and FEVER boost flags. It
    /// runs at the end of each run and wave, so boosts never carry into the next one.
    /// </summary>
    public void FunctionBtnClear()
    {
        for (int i = 0; i < UseFunction.Length; i++)
        {
            UseFunction[i] = false;
            FunctionValue[i] = 0;
        }
        BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] = false;
        BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] = false;
        BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] = false;
    }

    public void StartMissionStage()
    {
        // All per-run data, boosts included, is reset first. The timer starts for any positive
        // StageID, so fStagePlayTime also grows on untimed stages even though Update draws no
        // countdown for them.
        ResetAllData(true);
        if (GAME.GetInstance().StageID > 0)
        {
            bCounttime = true;

            List<string> stageData2 = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];

            m_strStageType = stageData2[10];
            if (m_strStageType == "Timeattack")
            {
                // Columns 12 to 14 hold the limit and the 3-star and 2-star times. Invariant
                // culture makes "90.5" parse with a dot whatever the device locale.
                fStageClearTime = float.Parse(stageData2[12], CultureInfo.InvariantCulture);
                f3StarTime = float.Parse(stageData2[13], CultureInfo.InvariantCulture);
                f2StarTime = float.Parse(stageData2[14], CultureInfo.InvariantCulture);
				
				StringBuilder kTimeStr = new StringBuilder();

                // The limit is shown as MM : SS with zero padding. For example, 135 s gives 135/60
                // = 2 as "02" and 135%60 = 15, so the text is "02 : 15". Minutes of 100 or more
                // print all their digits.
                if ((int)fStageClearTime / 60 < 10)
                {
					kTimeStr.Append("0");
					kTimeStr.Append((int)fStageClearTime / 60);
					kTimeStr.Append(" : ");
                }
                else
				{
                    kTimeStr.Append((int)fStageClearTime / 60);
					kTimeStr.Append(" : ");
				}
                if ((int)fStageClearTime % 60 < 10)
                {
					kTimeStr.Append("0");
					kTimeStr.Append((int)fStageClearTime % 60);
                }
                else
				{
                    kTimeStr.Append((int)fStageClearTime % 60);
				}
				
                // Tutorial Stage인 경우 제외
                if (GAME.GetInstance().StageID == 1 && TutorialManager.GetInstance().m_bIsTutorial)
                {
                    PlayerPawn.PlayerUi.MissionInfo.text = string.Empty;
                }
                else
                {
                    PlayerPawn.PlayerUi.MissionInfo.text = kTimeStr.ToString();
                }
            }
        }

        // The start banner is shown here only when no start scenario is set for the stage.
        if (StageContainScenario() == 0)
        {
            EnableStartAlram(0.0f);
        }
    }

    public void EndMissionStage()
    {
        PlayerPawn.bCanUseSkill = false;
        PlayerPawn.bCanControl = false;
        PlayerPawn.GetComponent<PlayerController>().ClearAllState(true, false, false);
        bCounttime = false;
        Time2Check = false;
        CountTime2 = false;
        LastSecond = 0;
		
		FunctionBtnClear();
    }

    public void GuerrillaStartCount()
    {
        // Started by name so GuerrillaCountStop can cancel it with StopCoroutine(string). It also
        // clears the countdown text.
        StartCoroutine("CountTime");
    }

    public void GuerrillaCountStop()
    {
        StopCoroutine("CountTime");
        PlayerPawn.PlayerUi.MissionInfo.text = string.Empty;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator CountTime()
    {
        // A 20 s pre-wave countdown, updated once per second from 20 down to 0. GuerrillaCountStop
        // ends it early without starting the timer.
        int count = 20;
        PlayerPawn.PlayerUi.MissionInfo.text = Data.GetString_UI("STRING_UI_MISSION_COUNT") + " " + count.ToString();
        for (int i = 0; i < 20; i++)
        {
            yield return new WaitForSeconds(1f);
            count--;
            PlayerPawn.PlayerUi.MissionInfo.text = (Data.GetString_UI("STRING_UI_MISSION_COUNT") + " " + count.ToString());
        }

        if (GuerrillaSoulInfo != null)
        {
            Destroy(GuerrillaSoulInfo);
			GuerrillaSoulInfo = null;
        }

        PlayerPawn.PlayerUi.MissionInfo.text = string.Empty;
        // The guerrilla dungeon ID comes from column 13 of the world row. Columns 9, 10 and 11 of
        // that dungeon's row give the limit and the 3-star and 2-star times.
        int dungeonid = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
        fStageClearTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][9], CultureInfo.InvariantCulture);
        f3StarTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][10], CultureInfo.InvariantCulture);
        f2StarTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][11], CultureInfo.InvariantCulture);
        bGuerrilla = true;
        bCounttime = true;
        fStagePlayTime = 0f;
        // The start spawners fire once and the list is cleared, so they cannot spawn again.
        // Because bGuerrilla is already true, GuerillaStageClear here only advances the wave
        // counter to 1 and shows its banner.
        if (GAME.GetInstance().GuerillaStartSpawner.Count != 0)
        {
            PlayerPawn.PlayerUi.UIControl.SetChallangeMode();
            for (int jj = 0; jj < GAME.GetInstance().GuerillaStartSpawner.Count; jj++)
            {
                GAME.GetInstance().GuerillaStartSpawner[jj].ScriptSpawn();
            }
            GAME.GetInstance().GuerillaStartSpawner.Clear();
            GuerillaStageClear();
			if( GuerillaAuto )
			{ 
          	  	PlayerPawn.gameObject.GetComponent<AutoPC>().AutoToggleReleased();
			}
        }
    }

    public void GuerillaStageClear()
    {
        // The timer is set up only when it is not already running, so the first wave starts timing
        // even if the countdown coroutine never ran.
        if (!bGuerrilla)
        {
            int dungeonid = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
            fStageClearTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][9], CultureInfo.InvariantCulture);
            f3StarTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][10], CultureInfo.InvariantCulture);
            f2StarTime = float.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[dungeonid][11], CultureInfo.InvariantCulture);
            bGuerrilla = true;
            bCounttime = true;
            fStagePlayTime = 0f;
        }

        GuerillaStageCount++;

        SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_WAVE", gameObject.transform);

        // Waves 1 to 9 use the wave format string with the count. Wave 10 and later show the
        // final-stage text, which ClearText blanks after 2 s.
        if (GuerillaStageCount < 10)
            PlayerPawn.PlayerUi.GuerillaStage.text = string.Format(Data.GetString_UI("STRING_UI_MISSION_WAVE"), GuerillaStageCount);
        else
            PlayerPawn.PlayerUi.GuerillaStage.text = Data.GetString_UI("STRING_UI_MISSION_FINALSTAGE");

        StartCoroutine(ClearText());

        FunctionBtnClear();
    }

    IEnumerator ClearText()
    {
        yield return new WaitForSeconds(2f);
        // PlayerPawn is checked because this runs 2 s after it was scheduled and the pawn may be
        // gone by then.
        if (PlayerPawn != null)
        {
            PlayerPawn.PlayerUi.GuerillaStage.text = string.Empty;
        }
    }

    public void EndGuerillaMission()
    {
        bMissionEnd = true;
        PlayerPawn.GetComponent<PlayerController>().ClearAllState(true, false, false);
        PlayerPawn.BuffController.ClearAllBuffstate();
        GAME.GetInstance().pausePC();

        // fStagePlayTime is not reset here, so the request below still carries the elapsed run
        // time. The guerrilla mode flag and star times are cleared so Update stops treating the
        // run as timed.
        GuerillaStageCount = 0;
        bCounttime = false;
        bGuerrilla = false;
        fStageClearTime = 0f;
        f3StarTime = 0;
        f2StarTime = 0;
        LastSecond = 0;
        PlayerPawn.AccumulatedComboCount += PlayerPawn.ComboState.ComboCount;

        if (PlayerPawn.MaxComboCount < PlayerPawn.ComboState.ComboCount)
            PlayerPawn.MaxComboCount = PlayerPawn.ComboState.ComboCount;

        int dungeonid = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
        // Result for a guerrilla run ended by clearing, with drop gold and final argument true.
        // The time-out path in UpdateTimeInfo sends zeros there and false instead.
        UINetManager.GetInstance().RequestGuerrillaResult(GAME.CurrentAID, EngageCID, dungeonid, GAME.GetInstance().WorldID, GetGradeKillCnt() , GAME.GetInstance().ItemMgr.DropGold, 1, PlayerPawn.MaxComboCount, PlayerPawn.AccumulatedComboCount, 
            (BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0), (int)fStagePlayTime, true);

		FunctionBtnClear();
    }

    /// <summary>
    /// Clears per-run counters, including the item manager's drop gold and items, the kill table,
    /// both timers, the stage type and the mission label. The dungeon mode flags and the wave
    /// counter are left for ClearRaidData and EndGuerillaMission. StartDunegon passes false so
    /// boosts chosen before entry survive.
    /// </summary>
    public void ResetAllData(bool bFunBtnclearNeed = true)
    {
        fStagePlayTime = 0f;
        nUseHPPotionNum = 0;
        nUseMPPotionNum = 0;
        GAME.GetInstance().ItemMgr.DropGold = 0;		
        GainExp = 0;
        GAME.GetInstance().ItemMgr.DropItems.Clear();

        for(int i = 0; i < stKilledNPC.Length; i++)
        {
            stKilledNPC[i].Reset();
        }
        
        bGuerrilla = false;
        bCounttime = false;
        CountTime2 = false;

        fStageClearTime = 0f;
        f3StarTime = 0f;
        f2StarTime = 0f;
        fBossDestroyTime = 0f;

        m_strStageType = string.Empty;
        if( null != PlayerPawn )
        {
            PlayerPawn.PlayerUi.MissionInfo.text = string.Empty;
        }

		CountSkillClick = 0;
		GainItemCnt = 0;
		if (bFunBtnclearNeed)
			FunctionBtnClear ();

		DestroyedObj = 0;
		ScenarioBoss = null;
    }

    /// <summary>
    /// 제한시간내에 미션을 클리어 했는지 체크
    /// </summary>
    /// <returns></returns>
    public bool CheckTimeattackEnd()
    {
        // This compares against "Timeattack", the same spelling that StartMissionStage stores
        // from the table and that Update compares it with.
        if (m_strStageType == "Timeattack" && !bCounttime)
        {
            return true;
        }
        return false;
    }

    public void UpdateTimeInfo()
    {
        // The time-out block runs once, because clearing bCounttime stops Update from calling here
        // again. The rest of this call still runs. The StageID check comes first, so a mission
        // stage reports a failed result regardless of any mode flag left set.
        if (fStagePlayTime >= fStageClearTime)
        {
            bCounttime = false;
            PlayerPawn.GetComponent<PlayerController>().ClearAllState(true, false, false);
            PlayerPawn.BuffController.ClearAllBuffstate();
            GAME.GetInstance().pausePC();
            GAME.GetInstance().pauseAI(false);
		
			PlayerPawn.AccumulatedComboCount += PlayerPawn.ComboState.ComboCount;
		
			if( PlayerPawn.MaxComboCount < PlayerPawn.ComboState.ComboCount )
				PlayerPawn.MaxComboCount = PlayerPawn.ComboState.ComboCount;
			
            if (GAME.GetInstance().StageID > 0)
            {
                // Time-out result for a mission stage: drop gold and task values are sent as 0,
                // and the final argument is false, unlike OpenMissionResult.
                UINetManager.GetInstance().RequestMissionResult(GAME.CurrentAID, EngageCID, GAME.GetInstance().WorldID, GAME.GetInstance().StageID, 
                    GetGradeKillCnt(), 0, 0, 0, 0, PlayerPawn.MaxComboCount, PlayerPawn.AccumulatedComboCount, ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0 ) , ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0 ), ( BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0 ), (int)fStagePlayTime , DestroyedObj, false);
				
				FunctionBtnClear ();
            }
            else if (bBossRaid)
            {
                bMissionEnd = true;
                DungeonMessage(DungeonType.BOSS_RAID, 1);
            }
            else if (bExpedition)
            {
                DungeonMessage(DungeonType.EXPEDITION, 1);
            }
            else if (bLOM)
            {
                // The LOM battle timer is set to 0 before the time-over message.
                ExpeditionMgr.GetInstance().battle1vs1Control.setPlayTimer(0);
                DungeonMessage(DungeonType.LOM, 1);
            }
            else if (bEliteDungeon)
            {
                DungeonMessage(DungeonType.ELITE, 1);
            }
            else if (bGuerrilla)
            {
                bMissionEnd = true;
                int dungeonid = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
                UINetManager.GetInstance().RequestGuerrillaResult(GAME.GetInstance().accountInfo.accountID, EngageCID, dungeonid, GAME.GetInstance().WorldID, 
                    GetGradeKillCnt(), 0, 0, GAME.GetInstance().Player.MaxComboCount, GAME.GetInstance().Player.AccumulatedComboCount, (BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0),
                    (BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0), (int)fStagePlayTime, false);
            }

            // When there is no main camera, any running cutscene is force-stopped.
            if( !Camera.main )
            {
                CutScene.ForceStopCutScene();
            }
        }

        // Example: limit 120 and play time 47.3 give 72.7, which truncates to 72, so the text is
        // "01 : 12".
        fCounttime = fStageClearTime - (fStagePlayTime);


        // Text is rebuilt only when the whole-second value changes, which keeps string building to
        // about once a second instead of every frame.
        if (LastSecond != (int)fCounttime % 60)
        {
            // Expedition, LOM and the 1v1 bot sub mode send the remaining whole seconds to the 1v1
            // battle control instead of writing the mission label.
            if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.EXPEDITION && GAME.GetInstance().playMode != CALRERO.PLAY_MODE.LOAD_OF_MASTER && GAME.GetInstance().playSubMode != CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            {
                CTime.Remove(0, CTime.Length);
                if ((int)fCounttime / 60 < 10)
                {
                    CTime.Append("0");
                    CTime.Append((int)fCounttime / 60);
                    CTime.Append(" : ");
                }
                else
                {
                    CTime.Append((int)fCounttime / 60);
                    CTime.Append(" : ");
                }

                if ((int)fCounttime % 60 < 10)
                {
                    CTime.Append("0");
                    CTime.Append((int)fCounttime % 60);
                }
                else
                {
                    CTime.Append((int)fCounttime % 60);
                }
                LastSecond = (int)fCounttime % 60;
                // After a time-out the text is rebuilt, but the label keeps its last value because
                // the timer is already off.
                if (!bCounttime)
                    return;
                PlayerPawn.PlayerUi.MissionInfo.text = (CTime.ToString());
                if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE)
                {
                    // The battle UI component is looked up once and cached for the rest of the
                    // object's life.
                    if (battleUI == null)
                    {
                        battleUI = UINetManager.GetInstance().IngameBattle.GetComponent<BattleUIControl>();
                    }
                    // Stars are re-evaluated each second in SCENARIO, GUERILLA and ELITE play
                    // modes. All three star images are turned on only if the second one is off,
                    // and slower times hand 2 or 1 to MakeStarPos.
                    if (fStagePlayTime <= f3StarTime)
                    {
                        if (!battleUI.Star1.enabled)
                        {
                            battleUI.Star.enabled = true;
                            battleUI.Star1.enabled = true;
                            battleUI.Star2.enabled = true;
                        }
                    }
                    else if (fStagePlayTime <= f2StarTime)
                    {
                        if (battleUI.Star.enabled || !battleUI.Star.enabled || !battleUI.Star.enabled)
                        {
                            battleUI.MakeStarPos(2);
                        }
                    }
                    else
                    {
                        if (!battleUI.Star.enabled || battleUI.Star.enabled || battleUI.Star.enabled)
                        {
                            battleUI.MakeStarPos(1);
                        }
                    }
                }
            }
            else
            {
                ExpeditionMgr.GetInstance().battle1vs1Control.setPlayTimer((int)fCounttime);
            }
        }
    }

    public bool CheckMainMissionClear(string StageType, int value)
    {
        // The comparison is strict, so a run whose play time equals the limit fails. For a boss
        // stage, the value is an NPC ID, and any recorded kill of it counts as cleared.
        if (StageType == "Timeattack")
            if (value > fStagePlayTime)
                return true;
            else
                return false;
        else if (StageType == "Boss")
            if (NPCKillCount(value) != 0)
                return true;
            else
                return false;
        else
            return true;
    }
	
	public int GetMissionTaskData(int nTaskID)
	{
		// Column 2 of the task row is the task kind and column 3 its parameter: the NPC ID for
		// "Kill" and the enchant grade for "Item". Unknown kinds return 0.
		List<string> TaskData = Data.GetInstance().Mission_Task_Dic[nTaskID];
		
		int nTask = 0;
		switch (TaskData[2])
		{
			case "Kill":
				nTask = NPCKillCount(int.Parse(TaskData[3]));
				break;
			case "Combo":
				nTask = GAME.GetInstance().Player.AccumulatedComboCount;
				break;
			case "Time1":
				nTask = (int)fStagePlayTime;
				break;
			case "Time2":
				nTask = (int)fBossDestroyTime;
				break;
			case "HP1":
			case "HP2":
				// HP is reported as a whole percentage. For example, 750 of 1000 gives 75.0, which
				// truncates to 75.
				float checkHP = (PlayerPawn.stat.HP / (float)PlayerPawn.stat.HPMax) * 100;
				nTask = (int)checkHP;
				break;
			case "Item":
				int itemGrade = int.Parse(TaskData[3]);

				// Every equipped item in the weapon position overwrites nTask, so the last weapon
				// found decides: 1 if its enchant grade equals the parameter, 0 otherwise. With no
				// weapon equipped the result stays 0.
				List<Item> itemList = GAME.GetInstance().getSelectedCharacterInfo().getEquipItems();
				for (int i = 0; i < itemList.Count; i++)
				{
					if (GAME.GetInstance().ItemMgr.getEquipPosBycode(itemList[i].nItemID).Equals("EquipPosition_Weapon"))
					{
						if (itemList[i].nEnchantGrade == itemGrade)
						{
							nTask = 1;
						}
						else if (itemList[i].nEnchantGrade != itemGrade)
						{
							nTask = 0;
						}
					}
				}
				break;
			case "Skill2":
				nTask = CountSkillClick;
				break;
			case "Die":
				nTask = DieCount;
				break;
		}
		
		return nTask;
    }
	
	public void StartPartyDungeon()
	{
		// Uses the full reset, boosts included, then starts a fixed 180 s timer displayed as "03 :
		// 00".
		ResetAllData();
		GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.BATTLE_PARTY;
        bPartyDungeon = true;
        bCounttime = true;
        fStageClearTime = 180f;
        fStagePlayTime = 0f;

        int min = (int)fStageClearTime / 60;
        int sec = (int)fStageClearTime % 60;

        string minute = min >= 10 ? min.ToString() : "0" + min;
        string second = sec >= 10 ? sec.ToString() : "0" + sec;
        string text = minute + " : " + second;
		
        PlayerPawn.PlayerUi.MissionInfo.text = text;		
	}
	
    #region Raid
	
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator DelayActAuto()
    {
        // Waits 0.5 s before toggling auto play. Player.gameObject is tested through Unity's
        // object-to-bool conversion, which is false for a destroyed object.
        yield return new WaitForSeconds(0.5f);
        if (GAME.GetInstance().Player.gameObject)
		{
	        GAME.GetInstance().Player.gameObject.GetComponent<AutoPC>().AutoToggleReleased();
		}
    }

    /// <summary>
    /// Ends any dungeon run: clears raid and dungeon mode flags, boss HP, both timers and boosts.
    /// Every result coroutine calls it after sending its result. The guerrilla and party dungeon
    /// flags are not touched here.
    /// </summary>
    void ClearRaidData()
    {
        bRaidOptionOut = false;
        StartBossHP = 0;
        CurrentBossHP = 0;
        RaidID = 0;
        bBossRaid = false;
        bDayDungeon = false;
        bExpedition = false;
        bLOM = false;
        bPVPBOT = false;
        bEliteDungeon = false;
        fStageClearTime = 0f;
        fStagePlayTime = 0f;
        bCounttime = false;
        CountTime2 = false;
        FunctionBtnClear();

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator ClearBossText(int type)
    {
        yield return new WaitForSeconds(2f);
        // 옵션 나가기 선택
        if (bRaidOptionOut)
        {
            // On an option-menu exit, both damage and time are sent as 0 to the raid result
            // request.
            UINetManager.GetInstance().OnReqRaidResult(GAME.CurrentAID, RaidID, 0, 0, GetGradeKillCnt(), GetMaxDmgJson());
            ClearRaidData();
        }
        // 클리어
        else if (type == 3)
        {
            // A cleared raid reports the boss's full starting HP as damage dealt.
            UINetManager.GetInstance().OnReqRaidResult(GAME.CurrentAID, RaidID, StartBossHP, (int)fStagePlayTime, GetGradeKillCnt(), GetMaxDmgJson());
            ClearRaidData();
        }
        // 클리어 제외
        else if (type != 0)
        {
            // On time-out or death, damage is the HP removed. For example, start 50000 with 12000
            // left reports 38000. Type 0, the start message, sends nothing and only blanks the
            // banner after 2 s.
            if (StartBossHP != CurrentBossHP)
                UINetManager.GetInstance().OnReqRaidResult(GAME.CurrentAID, RaidID, StartBossHP - CurrentBossHP, (int)fStagePlayTime, GetGradeKillCnt(), GetMaxDmgJson());
            else
                UINetManager.GetInstance().OnReqRaidResult(GAME.CurrentAID, RaidID, 0, (int)fStagePlayTime, GetGradeKillCnt(), GetMaxDmgJson());
            ClearRaidData();
        }
        PlayerPawn.PlayerUi.RaidStage.text = string.Empty;
    }
	
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator ClearExpedition(int type)
    {
        // For any end message, enemy auto stops at once, before the 2 s wait, and the current
        // on-screen auto state is saved as the expedition auto preference.
        if( type != 0 )
        {
			ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto( false );

            if( GAME.GetInstance().Player.PlayerUi.AutoOn.enabled )
            {
                ExpeditionAuto = true;
                PlayerPrefs.SetInt("ExpeditionAuto", 1);
            }
            else
            {
                ExpeditionAuto = false;
                PlayerPrefs.SetInt("ExpeditionAuto", 0);
            }
        }
        yield return new WaitForSeconds(2f);
        // The selected character index is rolled back after the wait for every message type, the
        // start message included.
        GAME.GetInstance().rollbackSelectedCharIndex();
        // 옵션 나가기 선택
        if (bRaidOptionOut)
        {
            ExpeditionClear = false;
			
			StopPCForDataPVP();
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            // An option-menu exit sends no result request. It passes null straight to the local
            // result handler.
            UINetManager.GetInstance().ReceiveGoldExpedition_Result(null);
            ClearRaidData();
        }
        // 클리어
        else if (type == 3)
        {
            ExpeditionClear = true;
			
			StopPCForDataPVP();
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().OnReqGoldExpedition_Result(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().ExpeditionStageID,
                ExpeditionMgr.GetInstance().GetMyCharInfo(), ExpeditionMgr.GetInstance().GetEnemyInfo(), ExpeditionMgr.GetInstance().bUseOFBuff ? 1 : 0, ExpeditionMgr.GetInstance().bUseDFBuff ? 1 : 0, ExpeditionMgr.GetInstance().bUseHPBuff ? 1 : 0, GetMaxDmgJson());
			
			// Only when expedition stage 15 is cleared is an extra chat message sent, built from
			// the account name.
			if( GAME.GetInstance().ExpeditionStageID == 15 )
			{
				NetClient.GetInstance().SendChat( CHAT_TYPE.ITEM, GAME.GetInstance().accountInfo.strAccountName+"@EXPEDITION", GAME.CurrentAID, 0, null);
			}
			
            ClearRaidData();
        }
        // 클리어 제외
        else if (type != 0)
        {
            ExpeditionClear = false;
			
			StopPCForDataPVP();
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);

            // Win and loss send identical request arguments. Only ExpeditionClear differs between
            // them.
            UINetManager.GetInstance().OnReqGoldExpedition_Result(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().ExpeditionStageID,
                ExpeditionMgr.GetInstance().GetMyCharInfo(), ExpeditionMgr.GetInstance().GetEnemyInfo(), ExpeditionMgr.GetInstance().bUseOFBuff ? 1 : 0, ExpeditionMgr.GetInstance().bUseDFBuff ? 1 : 0, ExpeditionMgr.GetInstance().bUseHPBuff ? 1 : 0, GetMaxDmgJson());
            ClearRaidData();
        }
        PlayerPawn.PlayerUi.RaidStage.text = string.Empty;
    }
	
    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator ClearEliteDungeonText(int type)
    {
        yield return new WaitForSeconds(2f);
        // 옵션 나가기 선택
        if (bRaidOptionOut)
        {
            EliteClear = false;
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            // The argument after play time is the clear flag: 1 only for type 3 and 0 for option
            // exit or failure.
            UINetManager.GetInstance().OnReqEliteDungeonEnd(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().EliteDungeonID, GAME.GetInstance().WorldID, (int)fStagePlayTime, 0, (BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0), GetGradeKillCnt());
            ClearRaidData();
        }
        // 클리어
        else if (type == 3)
        {
            EliteClear = true;
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().OnReqEliteDungeonEnd(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().EliteDungeonID, GAME.GetInstance().WorldID, (int)fStagePlayTime, 1, (BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0), GetGradeKillCnt());
            ClearRaidData();
        }
        // 클리어 제외
        else if (type != 0)
        {
            EliteClear = false;
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().OnReqEliteDungeonEnd(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, GAME.GetInstance().EliteDungeonID, GAME.GetInstance().WorldID, (int)fStagePlayTime, 0, (BoostUseCheck[(int)CALRERO.BOOST_TYPE.HP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.MP] ? 1 : 0), (BoostUseCheck[(int)CALRERO.BOOST_TYPE.FEVER] ? 1 : 0), GetGradeKillCnt());
            ClearRaidData();
        }
        PlayerPawn.PlayerUi.RaidStage.text = string.Empty;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator EndBotPVP(int type)
    {
        yield return new WaitForSeconds(2f);  

		// The result is filled before branching, and the expedition manager's kill and death
		// counters are zeroed even for the start message. pvpType is always 2 here.
		csBotPVPResult csData = default(csBotPVPResult);
		csData.AID = GAME.GetInstance().accountInfo.accountID;
		csData.pvpType = 2;
		csData.playTimeSec = (int)fStagePlayTime;
        csData.killCount = (short)ExpeditionMgr.GetInstance().killcount;
        csData.deathCount = (short)ExpeditionMgr.GetInstance().diecount;
        ExpeditionMgr.GetInstance().killcount = 0;
        ExpeditionMgr.GetInstance().diecount = 0;
        // 옵션 나가기 선택
        if (bRaidOptionOut)
        {
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);

			BOTPVPCLEAR = false;

			csData.winResult = 0;
            csData.maxDmgs = GetMaxDmgJson().Print(false, false);
            // The second argument is true only for the option-menu exit, and false for both win
            // and loss.
            NetClient.GetInstance().SendMatchEndBot(csData, true);
            ClearRaidData();
        }
        // 클리어
        else if (type == 3)
        {
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);

			BOTPVPCLEAR = true;
			csData.winResult = 1;
            csData.maxDmgs = GetMaxDmgJson().Print(false, false);
            NetClient.GetInstance().SendMatchEndBot(csData, false);
            ClearRaidData();
        }
        // 클리어 제외
        else if (type != 0)
        {
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);

			BOTPVPCLEAR = false;
			csData.winResult = 0;
            csData.maxDmgs = GetMaxDmgJson().Print(false, false);
            NetClient.GetInstance().SendMatchEndBot(csData, false);
            ClearRaidData();
        }
        PlayerPawn.PlayerUi.RaidStage.text = string.Empty;
    }

    /// <summary>
    /// Stops a bot match at once without the 2 s wait and without sending any result, then zeroes
    /// the counters and clears dungeon state.
    /// </summary>
    public void StopBotPVP()
    {
        ExpeditionMgr.GetInstance().killcount = 0;
        ExpeditionMgr.GetInstance().diecount = 0;
        StopPCForDataPVP();
        ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
        PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
        BOTPVPCLEAR = false;
        ClearRaidData();
    }

	public void StopPCForDataPVP()
	{
		AutoPC kAuto = ExpeditionMgr.GetInstance().myPlayer.GO.GetComponentInChildren<AutoPC>();

		// Own auto play is disabled through the DISABLING state only when it is on or was on.
		// Enemy auto is turned off in every case.
		if( kAuto.bUseAuto || kAuto.prevUseAuto )
		{
			kAuto.changeState( CALRERO.AUTO_PC_STATE.DISABLING , 0.0f );
		}

		ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto( false );
	}

    public void StartDunegon(DungeonType type)
    {
        // Boosts are kept (false) so selections made before entry still apply. The timer restarts
        // from 0 for every dungeon type.
        ResetAllData(false);
        fStagePlayTime = 0f;
        bCounttime = true;
        switch (type)
        {
            case DungeonType.BOSS_RAID:
				GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.RAID;
                bBossRaid = true;
                // Limits: boss raid 120 s; expedition, LOM and bot PVP 600 s. Elite reads its
                // limit from column 10 and the 3-star and 2-star times from columns 11 and 12 of
                // its table row.
                fStageClearTime = 120f;
                InitMaxDmg();
                // Raid and elite show their limit as MM : SS through SetTime, which also posts the
                // start message. Expedition and LOM post only the message, and bot PVP posts none.
                SetTime(type);
                if (BossRaidAuto)
                {
                    StartCoroutine("DelayActAuto");
                }
                break;
            case DungeonType.EXPEDITION:
                bExpedition = true;
                fStageClearTime = 600f;
                InitMaxDmg();
                DungeonMessage(type, 0);
                if (ExpeditionAuto)
                {
                    StartCoroutine("DelayActAuto");
                }
                break;
            case DungeonType.ELITE:
                // Elite is the only dungeon type that also sets the play mode, and it is the only
                // one that skips InitMaxDmg.
                GAME.GetInstance().playMode = CALRERO.PLAY_MODE.ELITE;
                GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.ELITE;
                List<string> eliteData = Data.GetInstance().ELITE_DUNGEON_Dic[GAME.GetInstance().EliteDungeonID];
                f2StarTime = float.Parse(eliteData[12], CultureInfo.InvariantCulture);
                f3StarTime = float.Parse(eliteData[11], CultureInfo.InvariantCulture);
                bEliteDungeon = true;
                fStageClearTime = float.Parse(eliteData[10], CultureInfo.InvariantCulture);
                SetTime(type);
                if (EliteAuto)
                {
                    StartCoroutine("DelayActAuto");
                }
                break;
            case DungeonType.LOM:
                bLOM = true;
                fStageClearTime = 600f;
                InitMaxDmg();
                DungeonMessage(type, 0);
                if (LOMAuto)
                {
                    StartCoroutine("DelayActAuto");
                }
                break;
            case DungeonType.PVP_BOT:
                bPVPBOT = true;
                fStageClearTime = 600f;
                InitMaxDmg();
                break;
            default:
                break;
        }
    }

    void SetTime(DungeonType type)
    {
        StringBuilder time = new StringBuilder();
        // Same MM : SS formatting as StartMissionStage. For example, 600 s gives "10 : 00" and 120
        // s gives "02 : 00".
        if ((int)fStageClearTime / 60 < 10)
        {
            time.Append("0");
            time.Append((int)fStageClearTime / 60);
            time.Append(" : ");
        }
        else
        {
            time.Append((int)fStageClearTime / 60);
            time.Append(" : ");
        }
        if ((int)fStageClearTime % 60 < 10)
        {
            time.Append("0");
            time.Append((int)fStageClearTime % 60);
        }
        else
            time.Append((int)fStageClearTime % 60);

        DungeonMessage(type, 0);
        PlayerPawn.PlayerUi.MissionInfo.text = (time.ToString());
    }

    public void DieIntoDungeon(DungeonType type, bool bOptionOut = false)
    {
        // Type 2 is the failure message. With bOptionOut the result coroutines report a quit
        // instead of a failure.
        bRaidOptionOut = bOptionOut;
        bCounttime = false;
        DungeonMessage(type, 2);
    }

    public void EndDungeon(DungeonType type)
    {
        bCounttime = false;
        // Type 3 is the success message, which each result coroutine treats as cleared.
        DungeonMessage(type, 3);
    }

    public void DungeonMessage(DungeonType type, int msgType)
    {
        // msgType 0 is start, 1 time over, 2 failure, and anything else success. An unknown
        // dungeon type leaves the text empty, which blanks the banner.
        string text = string.Empty;
        switch (type)
        {
            case DungeonType.BOSS_RAID:
                if (msgType == 0)
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_RAID_START");
                else if (msgType == 1)
                {
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_TIME_OVER");
                }
                else if (msgType == 2)
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_MISSION_FAILED");
                else
                {
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_BOSS_KILL");
                }
                // The previous coroutine of the same name is stopped first, so a later message
                // replaces an earlier one instead of sending two results. Both calls use the
                // string form, which the stop needs in order to match.
                StopCoroutine("ClearBossText");
                StartCoroutine("ClearBossText", msgType);
                break;
            case DungeonType.ELITE:
                if (msgType == 0)
                    text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_BATTLE_START");
                else if (msgType == 1)
                {
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_TIME_OVER");
                }
                else if (msgType == 2)
                    text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_BATTLE_FAIL");
                else
                {
                    text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_BATTLE_SUCCESS");
                }
                StopCoroutine("ClearEliteDungeonText");
                StartCoroutine("ClearEliteDungeonText", msgType);
                break;
            case DungeonType.EXPEDITION:
                if (msgType == 0)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_START");
                else if (msgType == 1)
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_TIME_OVER");
                else if (msgType == 2)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_LOSE");
                else
                {
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
                    // Expedition, LOM and bot PVP stop the timer on a win here, in addition to
                    // EndDungeon clearing it.
                    bCounttime = false;
                }
                StopCoroutine("ClearExpedition");
                StartCoroutine("ClearExpedition", msgType);
                break;
            case DungeonType.LOM:
                if (msgType == 0)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_START");
                else if (msgType == 1)
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_TIME_OVER");
                else if (msgType == 2)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_LOSE");
                else
                {
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
                    bCounttime = false;
                }
                StopCoroutine("ClearLOM");
                StartCoroutine("ClearLOM", msgType);
                break;
            case DungeonType.PVP_BOT:
                if (msgType == 0)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_START");
                else if (msgType == 1)
                    text = Data.GetString_UI("STRING_UI_BOSSRAID_TIME_OVER");
                else if (msgType == 2)
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_LOSE");
                else
                {
                    text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
                    bCounttime = false;
                }
                StopCoroutine("EndBotPVP");
                StartCoroutine("EndBotPVP", msgType);
                break;
            default:
                break;
        }
        PlayerPawn.PlayerUi.RaidStage.text = text;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    IEnumerator ClearLOM(int type)
    {
        yield return new WaitForSeconds(2f);
        // 1 is sent unless the expedition manager asks to show a visit, in which case 0 is sent.
        // The result argument after it is 1 only on a clear.
        int bNpc = 1;
        if (ExpeditionMgr.GetInstance().bNeedShowVisit)
        {
            bNpc = 0;
        }
        // 옵션 나가기 선택
        if (bRaidOptionOut)
        {
            LOMClear = false;
			
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().RequestLOMResult(GAME.CurrentAID, EngageCID, LOMTargetAID, bNpc, 0, GetMaxDmgJson());
            ClearRaidData();
        }
        else if (type == 3)
        {
            LOMClear = true;
			
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().RequestLOMResult(GAME.CurrentAID, EngageCID, LOMTargetAID, bNpc, 1, GetMaxDmgJson());
            ClearRaidData();
        }
        else if (type != 0)
        {
            LOMClear = false;
			
			StopPCForDataPVP();
            ExpeditionMgr.GetInstance().EnemyPlayer.GO.GetComponentInChildren<AutoPC>().setAuto(false);
            PlayerPawn.PlayerUi.UIControl.gameObject.SetActive(false);
            UINetManager.GetInstance().RequestLOMResult(GAME.CurrentAID, EngageCID, LOMTargetAID, bNpc, 0, GetMaxDmgJson());
            ClearRaidData();
        }
        PlayerPawn.PlayerUi.RaidStage.text = string.Empty;
    }
    #endregion

    void Update()
    {
        if (bCounttime)
        {
            // Play time accumulates whenever the timer is on, but the countdown and time-out logic
            // runs only for time-attack stages and the listed dungeon modes.
            fStagePlayTime += Time.deltaTime;

            if (m_strStageType == "Timeattack" || bBossRaid || bDayDungeon || bExpedition || bEliteDungeon || bPartyDungeon || bLOM || bGuerrilla || bPVPBOT)
            {
                // During the tutorial, stage 1 never runs UpdateTimeInfo, so it cannot time out or
                // draw a countdown.
                if (TutorialManager.GetInstance().m_bIsTutorial)
                {
                    if (GAME.GetInstance().StageID != 1)
                    {
                        UpdateTimeInfo();
                    }
                }
                else
                {
                    UpdateTimeInfo();
                }
            }
        }

        // The boss stopwatch runs independently of bCounttime, so ending a run does not stop it.
        // EndMissionStage and ResetAllData clear CountTime2, and ResetAllData also zeroes the
        // stopwatch.
        if (CountTime2)
        {
            fBossDestroyTime += Time.deltaTime;
        }
    }
	
    /// <summary>
    /// Zeroing groupId makes every slot empty for SetDmg and GetMaxDmgJson.
    /// </summary>
    public void InitMaxDmg()
    {
        for (int i = 0; i < skillMaxDmg.Length; i++)
        {
            skillMaxDmg[i].groupId = 0;
            skillMaxDmg[i].MaxDmg = 0;
            skillMaxDmg[i].CID = 0;
            skillMaxDmg[i].level = 0;
            skillMaxDmg[i].skilllevelgroup = 0;
        }
    }

    /// <summary>
    /// groupId keys the slot, skilllevelgroup is the ID reported as "groupid", level is taken from
    /// the first hit, and CID comes from the character class.
    /// </summary>
    public struct DmgInfo
    {
        public int groupId;
        public int skilllevelgroup;
        public int level;
        public int MaxDmg;
        public long CID;
    }

    public void SetDmg(int groupid, int startlevel, int level, int Dmg, int chartype, bool bCombo = false)
    {
        // Group 0 is ignored because 0 is the empty-slot marker.
        if (groupid == 0) return;
        for (int i = 0; i < skillMaxDmg.Length; i++)
        {
            // The first slot holding the group, or else the first empty slot, takes the hit. Since
            // slots fill in order, an empty slot means the group is not further along. If all 18
            // slots hold other groups, the hit is dropped.
            if (skillMaxDmg[i].groupId == groupid || skillMaxDmg[i].groupId == 0)
            {
                if (skillMaxDmg[i].groupId == 0)
                {
                    skillMaxDmg[i].MaxDmg = 0;
                    skillMaxDmg[i].groupId = groupid;
                    // Combo hits report their own group ID. Skill hits report column 2 of the
                    // evolution data for the group at startlevel.
                    if(bCombo)
                        skillMaxDmg[i].skilllevelgroup = groupid;
                    else
                        skillMaxDmg[i].skilllevelgroup = int.Parse(GAME.GetInstance().SoulMgr.GetEvolutionData(groupid, startlevel)[2]);
                    skillMaxDmg[i].CID = GetCidByClassType(chartype);
                    skillMaxDmg[i].level = level;
                }
				
				// Only the largest hit is kept. For example, hits of 300, 500 and 200 on the same
				// group leave 500.
				if( skillMaxDmg[i].MaxDmg < Dmg )
				{
		            skillMaxDmg[i].MaxDmg = Dmg;
				}

                break;
            }
        }
    }

    private long GetCidByClassType(int classtype)
    {
        // Returns the CID of the first character whose class matches, or 0 when none does.
        for (int i = 0; i < GAME.GetInstance().accountInfo.stCharInfo.Count; i++)
        {
            if (GAME.GetInstance().accountInfo.stCharInfo[i].nClassType == classtype)
                return GAME.GetInstance().accountInfo.stCharInfo[i].nCID;
        }
        return 0;
    }
    
    public JSONObject GetMaxDmgJson()
    {
        JSONObject kJs = new JSONObject();

        for (int i = 0; i < skillMaxDmg.Length; i++)
        {
			// Output stops at the first empty slot. Each entry sends skilllevelgroup under the
			// "groupid" key.
			if( 0 == skillMaxDmg[i].groupId )
			{
				break;
			}
			
            JSONObject maxdmg = new JSONObject();
            maxdmg.Put("groupid", skillMaxDmg[i].skilllevelgroup);
            maxdmg.Put("level", skillMaxDmg[i].level);
            maxdmg.Put("maxdmg", skillMaxDmg[i].MaxDmg);
            maxdmg.Put("cid", skillMaxDmg[i].CID);
            kJs.Put(maxdmg);
        }

        if (kJs.Count == -1)
        {
            JSONObject others = new JSONObject();
            others.Put("groupid", 0);
            others.Put("level", 0);
            others.Put("maxdmg", 0);
            others.Put("cid", 0);
            kJs.Put(others);
        }
        return kJs;
    }
}
