/*
 * Keeps session-wide client state (account, events, stage IDs, skill slots, timers) on one
 * MonoBehaviour that GetInstance loads lazily from a resource prefab and caches in a static field.
 * Awake sizes the six-slot skill arrays, builds the item and soul managers, reads patcher data and
 * starts a per-minute counter that GetMinTime drains into refresh requests. OnApplicationPause
 * switches background pinging and BGM, and a pause longer than InactivePreventSeconds ends in a
 * frozen popup whose confirm runs ResetGameAndGoLogin. That teardown clears the static instance,
 * so the next GetInstance call builds a fresh object with default state. Server time values feed a
 * daily reset timer and PvP window checks, and a separate coroutine reschedules the nearest local
 * push every 300 seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class GAME : MonoBehaviour
{
	public bool UseProfiler;

	public bool DirectPlayTutorialCutScene;

	public IPPort Server;

	/// <summary>
	/// Compared against the whole seconds spent in the background when the app resumes; the default
	/// 10 * 60 gives 600 seconds.
	/// </summary>
	public int InactivePreventSeconds = 10 * 60;

	public stAccountInfo accountInfo;

	[NonSerialized]
	public stGuildInfo guildInfo = new stGuildInfo();

	[NonSerialized]
	public List<NPCSpawner> GuerillaStartSpawner = new List<NPCSpawner>();

	[NonSerialized]
	public bool IsWideScreen = true;

	public CALRERO.PLAY_MODE playMode;

	public CALRERO.PLAY_SUB_MODE playSubMode;

	[NonSerialized]
	public string LoadSceneName = string.Empty;

	[NonSerialized]
	public string LevelDesignName = string.Empty;

	[NonSerializedAttribute]
	public CALRERO.UI_ID UIID;

	/// <summary>
	/// Awake sets this back to 1 when the object starts.
	/// </summary>
	[NonSerialized]
	public int WorldID = 1;

	[NonSerialized]
	public int ExpeditionDungonIndex = -1;

	/// <summary>
	/// Sent with the account ID in OnTimePass's RequestRefreshDate call.
	/// </summary>
	[NonSerialized]
	public int m_ILoginCount;

	[NonSerialized]
	public int PicServiceCard;

	[NonSerialized]
	public int ServiceCardStarLevel;

	[NonSerialized]
	public int ServiceCardGrade;

	[NonSerialized]
	public int ServiceCardBuff1;

	[NonSerialized]
	public int ServiceCardBuff2;

	[NonSerialized]
	public int ServiceCardUnique;

	[NonSerialized]
	public List<int> GuerrillaStart = new List<int>();

	[NonSerialized]
	public List<int> GuerrillaEnd = new List<int>();

	public int SelectClass;

	[NonSerialized]
	public List<string> guildMemberNames = new List<string>();

	[NonSerialized]
	public bool bNoticeRead;

	[NonSerialized]
	public List<Friend> kVirtrualCharList = new List<Friend>();

	[NonSerialized]
	public bool is_Loginstate = true;

	[NonSerialized]
	public string shopItemName = string.Empty;

	[NonSerialized]
	public bool CurTapTypeGold = true;

	/// <summary>
	/// GetCurrentEventList returns this list for group 1 and for any group number other than 2, 3
	/// or 4.
	/// </summary>
	[NonSerialized]
	public List<CALRERO.stEventListInfo> kEventList = new List<CALRERO.stEventListInfo>();

	[NonSerialized]
	public List<CALRERO.stEventListInfo> kGiftList = new List<CALRERO.stEventListInfo>();

	[NonSerialized]
	public List<CALRERO.stEventListInfo> kgroup3EventList = new List<CALRERO.stEventListInfo>();

	[NonSerialized]
	public List<CALRERO.stEventListInfo> kgroup4EventList = new List<CALRERO.stEventListInfo>();

	[NonSerialized]
	public Dictionary<string, List<CALRERO.EventInfo>> kallEventDicInfo = new Dictionary<string, List<CALRERO.EventInfo>>();

	/// <summary>
	/// Keyed by (int)PVP_TYPE; each value is a list of inclusive [first, second] windows.
	/// CheckPvpOpenTime indexes it directly, so a type with no entry throws KeyNotFoundException.
	/// </summary>
	[NonSerialized]
	public Dictionary<int, List<CALRERO.IntInt>> PvpOpenTime = new Dictionary<int, List<CALRERO.IntInt>>();

	[NonSerialized]
	public CALRERO.IntInt m_expTimeList = new CALRERO.IntInt(0, 0);

	/// <summary>
	/// Filled by SetQuickBuyInfo from the shop list, as are quickBuyKey and quickBuyTicket.
	/// </summary>
	[NonSerialized]
	public CALRERO.QuickBuyInfo quickBuyGold = new CALRERO.QuickBuyInfo();

	[NonSerialized]
	public CALRERO.QuickBuyInfo quickBuyKey = new CALRERO.QuickBuyInfo();

	[NonSerialized]
	public CALRERO.QuickBuyInfo quickBuyTicket = new CALRERO.QuickBuyInfo();

	[NonSerialized]
	public int StartStageID;

	/// <summary>
	/// A value above zero counts as being in a stage when OnApplicationPause resumes; GoUI resets
	/// it to 0.
	/// </summary>
	[NonSerialized]
	public int StageID;

	[NonSerialized]
	public int DarkDungeonID;

	[NonSerialized]
	public int PlayRaidID;

	[NonSerialized]
	public int WeekdayDungeonID;

	[NonSerialized]
	public int WeekDayIndex;

	[NonSerialized]
	public int WeekDayDifficult;

	[NonSerialized]
	public int WeekdayDungeonPassCount;

	[NonSerialized]
	public int ExpeditionStageID;

	[NonSerialized]
	public int EliteDungeonID;

	[NonSerialized]
	public int EliteDungeonIndex;

	[NonSerialized]
	public float EliteClearTime;

	[NonSerialized]
	public long FriendAID;

	/// <summary>
	/// On resume, its option panel is checked through Player.PlayerUi.UIControl, with each link
	/// tested for null.
	/// </summary>
	[NonSerialized]
	public Pawn Player;

	/// <summary>
	/// pausePC and ResumePC act only on this controller and do nothing while it is null.
	/// </summary>
	[NonSerialized]
	public PlayerController pcForCam;

	public bool m_needToOpenEvaluate;

	/// <summary>
	/// Whole seconds of Time.time when Awake runs, as is StartPvpTime.
	/// </summary>
	[NonSerialized]
	public int StartPveTime;

	[NonSerialized]
	public int StartPvpTime;

	[NonSerialized]
	public int StartGuildSkillCheckTime;

	[NonSerialized]
	public DateTime GuildSKillTargetTime;

	[NonSerialized]
	public GuerillaBuff GBuffInfo;

	[NonSerialized]
	public GameObject CameracontrollerObj;

	/// <summary>
	/// Created on the first OpenIndicator call and reused after that; CloseIndicator deactivates it
	/// and moves it back under this object.
	/// </summary>
	[NonSerialized]
	public GameObject Indicator;

	[NonSerialized]
	public bool NewAchievement;

	[NonSerialized]
	public bool NewMail;

	[NonSerialized]
	public bool NewInventory;

	[NonSerialized]
	public bool NewFriend;

	[NonSerialized]
	public bool NewRankReward;

	[NonSerialized]
	public bool RecommendActive;

	[NonSerialized]
	public bool ShopEventActive;

	/// <summary>
	/// Set by detectOS from the graphics device name.
	/// </summary>
	[NonSerialized]
	public bool dangerousDevice;

	/// <summary>
	/// Written by backupSelectedCharIndex and copied back by rollbackSelectedCharIndex, which GoUI
	/// calls in multi-character modes.
	/// </summary>
	[NonSerialized]
	public int SelectedCharIndexBackup;

	/// <summary>
	/// Set when the app pauses. The resume branch runs only while this is true, so a resume with no
	/// prior pause does nothing.
	/// </summary>
	[NonSerialized]
	public bool bPaused;

	/// <summary>
	/// One entry per skill button, six in all, created by initData. SetBuffIndex appends to an
	/// entry's BuffIndexList and BuffListReset clears each one.
	/// </summary>
	[NonSerialized]
	public stSkillBuffInfo[] ActiveSkillBuffInfo;

	[NonSerialized]
	public KASpawner ScenarioModeKASpawner;

	/// <summary>
	/// A ScriptableObject made by SetManager, not a component, so it is not found through
	/// GetComponent.
	/// </summary>
	[NonSerialized]
	public ItemManager ItemMgr;

	[NonSerialized]
	public SoulManager SoulMgr;

	[NonSerialized]
	public bool IsPointCharge;

	[NonSerialized]
	public bool IsEffect;

	/// <summary>
	/// 서버로 로그아웃 최종 처리할 부분
	/// </summary>
	[NonSerialized]
	public bool bNeedExitGame;

	[NonSerialized]
	public bool IsNoticeCheck;

	[NonSerialized]
	public bool IsLogin;

	[NonSerialized]
	public bool IsPlayTutorial;

	[NonSerialized]
	public PlayTutorial PTutorial;

	[NonSerialized]
	public GameObject LoadingPrefab;

	[NonSerialized]
	public CharChangeMgr CharChangeCtrl;

	[NonSerialized]
	public bool IsRaidStart;

	[NonSerialized]
	public int RaidID;

	// 액티브 스킬 인덱스
	[NonSerialized]
	public int[] SkillButton;

	// 액티브 스킬의 링킹 소울 레벨
	[NonSerialized]
	public int[] SkillButtonLinkedLevel;

	// 액티브 스킬의 링킹 소울 그룹 아이디
	[NonSerialized]
	public int[] SkillButtonSoulGroupID;

	// 액티브 스킬의 링킹 소울 성 수
	[NonSerialized]
	public int[] SkillButtonSoulStarLevel;

	// 액티브 스킬의 쿨타임
	[NonSerialized]
	public float[] SkillButtonCoolTime;

	// 패시브 버프의 인덱스
	[NonSerialized]
	public List<int> PassiveBuffID;

	[NonSerialized]
	public int nStandard_DP;

	internal bool m_couponOn;

	[NonSerialized]
	public MissionChecker missionChecker;

	[NonSerialized]
	public bool bCameraBackView;

	[NonSerialized]
	public CALRERO.CAMERA_VIEW cameraView;

	[NonSerialized]
	public bool bAdditiveLoading;

	/// <summary>
	/// Time of the last pause, read on resume to measure how long the app was away.
	/// </summary>
	private DateTime fPauseStartTime;

	[NonSerialized]
	public DateTime GameStartTime;

	[NonSerialized]
	public GameObject CM;

	[NonSerialized]
	public GameObject Chat;

	/// <summary>
	/// A JSON array whose entries carry a "username" field, matched by CheckBlockList.
	/// </summary>
	[NonSerialized]
	public JSONObject ChatBlockList;

	[NonSerialized]
	public UIChatControl.ChatBtnType ChatCurTap = UIChatControl.ChatBtnType.NONE;

	[NonSerialized]
	public Material Decal;

	[NonSerialized]
	public Rect CameraRectBackup;

	/// <summary>
	/// Written with Login_authToken by SetAuthInfo.
	/// </summary>
	internal string Login_accToken;

	internal string Login_authToken;

	[NonSerialized]
	public bool m_bLogin;

	[NonSerialized]
	public bool m_bLevelUp;

	[NonSerialized]
	public bool bFirstBuy;

	/// <summary>
	/// Backing field for IsBtnEventPass, true until something sets it.
	/// </summary>
	private bool m_bBtnEventPass = true;

	[NonSerialized]
	public GameObject kCoupon;

	[NonSerialized]
	public GameObject kPopCharInfo;

	// 7일코스 관련
	[NonSerialized]
	public bool is_FirstRewardGet = false;
	[NonSerialized]
	public bool is_SecondRewardGet = false;
	[NonSerialized]
	public bool is_ThirdRewardGet = false;

	[NonSerialized]
	public bool bGroup3EventEnough = false;

	[NonSerialized]
	public bool is_UpdateReward;

	[NonSerialized]
	public bool is_UpdateRewardOldVersion;

	[NonSerialized]
	public bool is_NewVersion;

	[NonSerialized]
	public bool is_GotUpdateReward;

	[NonSerialized]
	public bool is_UpdateBefore;

	[NonSerialized]
	public bool bUpdateReward;

	// 출석
	[NonSerialized]
	public JSONObject kFirstBuyList;

	/// <summary>
	/// Read from "checkcount" in SetDailyEventInfo and compared there with the length of
	/// m_kEventDailyList's "count_list".
	/// </summary>
	[NonSerialized]
	public int nDailyCheckCount;

	/// <summary>
	/// Assigned at the very end of SetDailyEventInfo, so a CompleteAttend call made earlier in that
	/// same method receives the value from the previous call.
	/// </summary>
	[NonSerialized]
	public int nRewardCheckCount;

	[NonSerialized]
	public int nDailyNeedRubyCnt;

	[NonSerialized]
	public int nDailyAddCnt;

	[NonSerialized]
	public int nDailyMaxAddCnt;

	[NonSerialized]
	public int nDailyLimit;

	[NonSerialized]
	public  JSONObject m_kEventDailyList = null;

	/// <summary>
	/// Entries carry "package_id" and "buy_count"; ProcessPoBing scans them for packages 1001 and
	/// 1002.
	/// </summary>
	[NonSerialized]
	public JSONObject m_pobingPackageList = null;

	/// <summary>
	/// Set to null by OnTimePass at the daily reset.
	/// </summary>
	[NonSerialized]
	public JSONObject TreasureShopList = null;

	[NonSerialized]
	public DateTime CloseTime;

	[NonSerialized]
	public bool bInSevendayEvent;

	// 컴백 이벤
	[NonSerialized]
	public int nFreeBattleUserCnt;

	[NonSerialized]
	public bool bItemToProperty;

	[NonSerialized]
	public bool bItemToGold;

	[NonSerialized]
	public bool bItemToRuby;

	/// <summary>
	/// Counted up once per minute by CheckPlayTime and reset to 0 whenever GetMinTime reads it.
	/// </summary>
	[NonSerialized]
	public int iMinTime;

	[NonSerialized]
	public int m_iTutorialStep;

	[NonSerialized]
	public int m_iPassiveTutorialStep;

	/// <summary>
	/// The value passed to SetPvpServerTime minus Time.timeSinceLevelLoad at that call. CheckTime
	/// schedules the reset after 86400 minus this many seconds, and CheckPvpOpenTime adds its time
	/// argument to it.
	/// </summary>
	[NonSerialized]
	public int PvpServerTime;

	/// <summary>
	/// The value exactly as passed to SetPvpServerTime, with no adjustment.
	/// </summary>
	[NonSerialized]
	public int PvpServerTimeRaw;

	/// <summary>
	/// Whole seconds of Time.realtimeSinceStartup when SetPvpServerTime ran.
	/// </summary>
	[NonSerialized]
	public int PvpClientTime;

	[NonSerialized]
	public bool m_bPVE_SENARIO;

	[NonSerialized]
	public bool m_bPVE_DARK;

	[NonSerialized]
	public bool m_bPVE_ELITE;

	[NonSerialized]
	public GameObject m_kNetClientPopup;

	[NonSerialized]
	public bool m_bTutorial;

	[NonSerialized]
	public WebRequest m_kRefleshWabPacket;

	[NonSerialized]
	public bool IsBossDie;
	
	internal int gachaVipRubyPrice;
	internal List<int> gachaSpecialSoulList = new List<int>();
	
	/// <summary>
	/// Cached singleton. _KillThis sets it to null so the next GetInstance creates a new object.
	/// </summary>
	private static GAME _instance = null;

	/// <summary>
	/// Maps group types 1 to 4 onto the four lists. Any other value, including 0 or negatives,
	/// falls back to kEventList, so callers cannot tell an unknown group from group 1.
	/// </summary>
	public List<CALRERO.stEventListInfo> GetCurrentEventList(int iGroupType)
	{
		if (iGroupType == 1)
		{
			return kEventList;
		}
		else if (iGroupType == 2)
		{
			return kGiftList;
		}
		else if (iGroupType == 3)
		{
			return kgroup3EventList;
		}
		else if (iGroupType == 4)
		{
			return kgroup4EventList;
		}
	
		return kEventList;
	}

	/// <summary>
	/// Empties the lists in place rather than replacing them, so references already handed out by
	/// GetCurrentEventList see the cleared contents.
	/// </summary>
	public void ClearAllEvent()
	{
		kEventList.Clear();
		kGiftList.Clear();
		kgroup3EventList.Clear();
		kgroup4EventList.Clear();
		kallEventDicInfo.Clear();
	}

	public bool IsBtnEventPass
	{
		get { return m_bBtnEventPass; }
		set { m_bBtnEventPass = value; }
	}


	/// <summary>
	/// The Unity null check is also true for a destroyed object, so a destroyed instance is
	/// replaced as well as a missing one.
	/// </summary>
	public static GAME GetInstance()
	{
		if (_instance == null)
			_instance = CALRERO.CALRERO_Util.UnityObjectSingleton<GAME>("appBundle/Game/GAME");

		return _instance;
	}


	/// <summary>
	/// Handles both directions: pausing records the time and silences BGM, and resuming reopens
	/// refresh and audio and can force a logout after a long absence.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// Pings run only while the app is in the background; the resume path stops them before
			// doing anything else.
			NetClient.GetInstance().StartBackgroundPing();
		}
		else
		{
			NetClient.GetInstance().StopBackgroundPing();
		}

		if (pause)
		{
			bPaused = true;

			// BGM is paused only once the patcher has finished.
			if (TSContentsLoader.Instance.IsPatcherComplete)
			{
				BgmManager.GetInstance().PauseBgm();
			}

			fPauseStartTime = DateTime.Now; ;
		}
		else if (bPaused)
		{
			bPaused = false;

			// Inside a stage or a guerilla, raid or elite mode, the option panel's backgrounding
			// handler runs if that panel is currently active.
			if (StageID > 0 ||
				playMode == CALRERO.PLAY_MODE.GUERILLA ||
				playMode == CALRERO.PLAY_MODE.RAID ||
				playMode == CALRERO.PLAY_MODE.ELITE)
			{
				if (Player != null &&
					Player.PlayerUi != null &&
					Player.PlayerUi.UIControl != null &&
					Player.PlayerUi.UIControl.GameOption != null &&
					Player.PlayerUi.UIControl.GameOption.activeSelf)
				{
					Player.PlayerUi.UIControl.GameOption.GetComponent<GameOptionControl>().OnClickGameOptionForBackgrouding();
				}
			}

			if (TSContentsLoader.Instance.IsPatcherComplete)
			{
				if (accountInfo != null &&
					accountInfo.accountID != 0 &&
					AnimateUI.GetInstance() != null)
				{
					// GetMinTime resets the minute counter, so each refresh carries only the
					// minutes since the last drain.
					UINetManager.GetInstance().OnRequestRefreshNewFlag(accountInfo.accountID, NetClient.GetInstance().chatChannelID, 1, GetMinTime());
				}

				BgmManager.GetInstance().ResumeBgm();
			}


			// With the default of 600, a pause of 601 seconds triggers the forced exit and exactly
			// 600 does not, because the test is strictly greater.
			if ((DateTime.Now - fPauseStartTime).TotalSeconds > InactivePreventSeconds)
			{
				bNeedExitGame = true;
				StartCoroutine(CoLongTimeNoAction());
			}
		}
	}

	/// <summary>
	/// Does nothing while PvpServerTime is 0. CancelInvoke before Invoke leaves one pending reset
	/// however often this runs. For example, PvpServerTime 80000 gives a delay of 6400 seconds.
	/// </summary>
	public void CheckTime()
	{
		if (PvpServerTime != 0)
		{
			float delay = 60 * 60 * 24 - PvpServerTime;
			CancelInvoke("OnTimePass");
			Invoke("OnTimePass", delay);
		}
	}

	/// <summary>
	/// Drops the cached treasure shop list. In HOME mode it also closes an open treasure shop or
	/// destroys the attendance popup, each with a message. In every mode it then asks the server to
	/// refresh the date.
	/// </summary>
	void OnTimePass()
	{
		TreasureShopList = null;

		if (GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
		{
			if (AnimateUI.GetInstance().TreasureShop != null)
			{
				AnimateUI.GetInstance().TreasureShop.GetComponent<TreasureShopMain>().OnClickClose();

				HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GACHASHOP_001"), CALRERO.UI_ID.NONE);
			}

			if (AnimateUI.GetInstance().m_kAttendEvent != null)
			{
				Destroy(AnimateUI.GetInstance().m_kAttendEvent);

				HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_ERROR_DAILY_RESET"), CALRERO.UI_ID.NONE);
			}
		}

		UINetManager.GetInstance().RequestRefreshDate(GetInstance().accountInfo.accountID, GetInstance().m_ILoginCount);
	}

	/// <summary>
	/// Waits one scaled second, destroys every PopupControl, then shows a single one-button popup
	/// at depth 105 whose confirm calls ResetGameAndGoLogin.
	/// </summary>
	IEnumerator CoLongTimeNoAction()
	{
		yield return new WaitForSeconds(1);

		PopupControl[] list = FindObjectsOfType<PopupControl>();
		for (int i = 0; i < list.Length; i++)
		{
			Destroy(list[i].gameObject);
		}

		PopupControl popup = PopupControl.OneButton(CALRERO.NGUIExtensions.FindUIRoot());
		popup.Message = Data.GetString_INTRO("STRING_MSG_EXCEPTION_FORCEDEND");
		popup.SetDepth(105);
		popup.SetConfirmBtn(ResetGameAndGoLogin);

		// timeScale is set to 1 so the 0.1 second scaled wait can elapse and the popup can draw.
		// Setting it to 0 afterwards freezes gameplay until the confirm button restores it.
		Time.timeScale = 1;
		yield return new WaitForSeconds(0.1f);
		Time.timeScale = 0;
	}

	/// <summary>
	/// Stops reconnects, closes the session and clears chat before killing the network, HTTP and
	/// UI-net singletons and this object, then loads the Login scene.
	/// </summary>
	public void ResetGameAndGoLogin()
	{
		NetClient.GetInstance().SetPreventReconnectFlag();
		NetClient.GetInstance().CloseSession(false);
		NetClient.GetInstance().chatMessage.Clear();
		NetClient.GetInstance()._KillThis();
		HttpManager.GetInstance()._KillThis();
		UINetManager.GetInstance()._KillThis();
		_KillThis();
		// Undoes the timeScale of 0 left by CoLongTimeNoAction.
		Time.timeScale = 1;

		LoadSceneName = "Login";

		Application.LoadLevel("Login");
	}

	/// <summary>
	/// Stops coroutines first. The static reference is cleared before DestroyImmediate so that any
	/// later GetInstance call builds a new object instead of returning this one.
	/// </summary>
	private void _KillThis()
	{
		StopAllCoroutines();

		GAME ReservedInst = _instance;
		_instance = null;
		DestroyImmediate(ReservedInst.gameObject);
	}

	/// <summary>
	/// Loads an empty scene and destroys every GameObject, with asset destruction allowed. Later
	/// entries may be children already destroyed with their parent, so the empty catch keeps the
	/// loop going if one throws. Then the NGUI static lists are cleared and memory is collected
	/// twice around the asset unload.
	/// </summary>
	void OnApplicationQuit()
	{
		NetClient.GetInstance().QuitBehind();

		Application.LoadLevel("EmptyScene");

		Transform[] transforms = FindObjectsOfType<Transform>(); // 최적화, GameObject -> Transform
		for (int i = 0; i < transforms.Length; ++i)
		{
			try
			{
				DestroyImmediate(transforms[i].gameObject, true);
			}
			catch
			{
			}
		}

		UIDrawCall.list.Clear();
		UIPanel.list.Clear();
		UICamera.list.Clear();

		GC.Collect();
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}

	public stCharacterInfo getSelectedCharacterInfo()
	{
		// Indexes the list without a bounds check, so nSelectedCharIndex must be a valid position.
		return accountInfo.stCharInfo[accountInfo.nSelectedCharIndex];
	}

	public static long CurrentAID
	{
		get { return GetInstance().accountInfo.accountID; }
	}

	public static void SetUserAID(long aid)
	{
		GetInstance().accountInfo.accountID = aid;
	}

	public static void SetAuthInfo(string accToken, string authToken)
	{
		GAME inst = GetInstance();
		inst.Login_accToken = accToken;
		inst.Login_authToken = authToken;
	}

	/// <summary>
	/// idx가 빠른 캐릭터부터 먼저 비교 > level이 작을 경우에만 최상위 idx assign.
	/// </summary>
	public int GetCharacterByLevel(bool highest)
	{
		// Starts from index 0 and replaces the pick only on a strict improvement, so ties keep the
		// earliest index. For levels [30, 45, 45, 10], highest gives 1 and lowest gives 3. An
		// empty character list throws here.
		int highestLevel = accountInfo.stCharInfo[0].nLevel;
		int highestIdx = 0;
		for (int i = 0; i < accountInfo.stCharInfo.Count; i++)
		{
			int level = accountInfo.stCharInfo[i].nLevel;
			if (highest)
			{
				if (highestLevel < level)
				{
					highestLevel = level;
					highestIdx = i;
				}
			}
			else
			{
				if (level < highestLevel)
				{
					highestLevel = level;
					highestIdx = i;
				}
			}
		}

		return highestIdx;
	}

	public bool CheckBlockList(string name, CHAT_TYPE type)
	{
		JSONObject BlockList = this.ChatBlockList;

		if (BlockList == null || BlockList.Count == 0)
		{
			return false;
		}

		// Whisper names keep only the text before the first '@', so "abc@12" is compared as "abc".
		if (type == CHAT_TYPE.WHISP)
		{
			string[] nameID = name.Split(new char[] { '@' });
			name = nameID[0];
		}

		for (int i = 0; i < BlockList.Count; i++)
		{
			// The comparison is exact and case-sensitive against each entry's "username".
			if (name == BlockList[i].GetString("username"))
			{
				return true;
			}
		}

		return false;
	}

	public string getCharResNameByCode(int code, bool bNPC)
	{
		// NPC codes read column 18 of the NPC row and return null when the code is unknown.
		if (bNPC)
		{
			if (Data.GetInstance().NPC_Dic.ContainsKey(code))
			{
				List<string> npcInfo = Data.GetInstance().NPC_Dic[code];
				return npcInfo[18];
			}
		}
		else
		{
			// PC codes index the table directly, so an unknown code throws KeyNotFoundException
			// rather than returning null.
			return Data.GetInstance().PC_CLASS_CONST_Dic[code][3];
		}
		return null;
	}

	/// <summary>
	/// Column 19 of the NPC row, or null for an unknown code. The two methods below read columns 20
	/// and 21 the same way.
	/// </summary>
	public string getNPCResVariation(int code)
	{
		if (Data.GetInstance().NPC_Dic.ContainsKey(code))
		{
			List<string> npcInfo = Data.GetInstance().NPC_Dic[code];
			return npcInfo[19];
		}
		return null;
	}

	public string getWeaponResNameByCode(int code)
	{
		if (Data.GetInstance().NPC_Dic.ContainsKey(code))
		{
			List<string> npcInfo = Data.GetInstance().NPC_Dic[code];
			return npcInfo[20];
		}
		return null;
	}

	public string getSubWeaponResNameByCode(int code)
	{
		if (Data.GetInstance().NPC_Dic.ContainsKey(code))
		{
			List<string> npcInfo = Data.GetInstance().NPC_Dic[code];
			return npcInfo[21];
		}
		return null;
	}

	public List<string> GetCharStatByLevel(int level)
	{
		List<string> statList;
		// TryGetValue leaves statList null when the level has no row; GetNPCStatByCode behaves the
		// same for unknown codes.
		Data.GetInstance().PC_STAT_Dic.TryGetValue(level, out statList);
		return statList;
	}

	public List<string> GetNPCStatByCode(int code)
	{
		List<string> statList;
		Data.GetInstance().NPC_Dic.TryGetValue(code, out statList);
		return statList;
	}

	public List<string> getPCClassConstByCode(int code)
	{
		if (Data.GetInstance().PC_CLASS_CONST_Dic.ContainsKey(code))
		{
			return Data.GetInstance().PC_CLASS_CONST_Dic[code];
		}
		return null;
	}

	/// <summary>
	/// A positive timeOut starts a closer coroutine by name so that CloseIndicator can stop it by
	/// that name. Each call with a timeout adds another closer.
	/// </summary>
	public void OpenIndicator(int timeOut = 0)
	{
		if (timeOut > 0)
		{
			StartCoroutine("CoIndicatorCloser", timeOut);
		}

		if (Indicator == null)
		{
			// A freshly instantiated indicator is already active, so the rotation restart below
			// applies only to a reused one.
			Indicator = Instantiate(Resources.Load("appBundle/UI/UI_Indicator")) as GameObject;
		}
		else if (!Indicator.activeSelf)
		{
			Indicator.SetActive(true);
			Indicator.GetComponentInChildren<IndicatorRotate>().StartRotation();
		}

		// The parent is chosen by priority: mission root, then in-game battle, then AnimateUI,
		// lobby, login, and last the patcher UI.
		if (MissionRootMgr.GetInstance() != null && MissionRootMgr.GetInstance().gameObject.activeSelf)
		{
			// 인디케이터는 우선적으로 UI_MissionList 이하에 붙인다고 한다.
			Indicator.transform.parent = MissionRootMgr.GetInstance().transform;
		}
		else if (UINetManager.GetInstance().IngameBattle != null && UINetManager.GetInstance().IngameBattle.gameObject.activeSelf)   // for raid
		{
			Indicator.transform.parent = UINetManager.GetInstance().IngameBattle.transform;
		}
		else if (AnimateUI.GetInstance() != null)
		{
			Indicator.transform.parent = AnimateUI.GetInstance().transform;
		}
		else if (LobbyControl.GetInstance() != null)
		{
			Indicator.transform.parent = LobbyControl.GetInstance().transform;
		}
		else if (LoginControl.GetInstance() != null)
		{
			Indicator.transform.parent = LoginControl.GetInstance().transform;
		}
		else if (LoadSceneName.Equals("Patcher") && TSContentsLoader.Instance.uiPatcher != null)
		{
			Indicator.transform.parent = TSContentsLoader.Instance.uiPatcher.transform;
		}

		// Changing the parent keeps the world transform, so local scale and position are reset to
		// fit the new parent.
		Indicator.transform.localScale = Vector3.one;
		Indicator.transform.localPosition = Vector3.zero;
	}

	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator CoIndicatorCloser(float duration)
	{
		yield return new WaitForSeconds(duration);
		// Passes false because stopping by name would also cancel every other pending closer.
		CloseIndicator(false);
	}

	/// <summary>
	/// The default bStopCo true cancels all closers started by name. The indicator is parked under
	/// this object in an inactive state.
	/// </summary>
	public void CloseIndicator(bool bStopCo = true)
	{
		if (Indicator != null && Indicator.activeSelf)
		{
			Indicator.transform.parent = gameObject.transform;
			Indicator.SetActive(false);
		}

		if (bStopCo)
		{
			StopCoroutine("CoIndicatorCloser");
		}
	}

	void Awake()
	{
		// The boot time is recorded before anything else in startup.
		CALRERO.PlatformSupport.InitGameBootTime();
		
		if (UseProfiler)
		{
			Profiler.enabled = true;
		}

		OptionManager.Instance.Init();
		
		cameraView = CALRERO.CAMERA_VIEW.QUATER;
		// initData must run before any SetBuffIndex call, since it creates the arrays and buff
		// entries that method writes into.
		initData();
		SetManager();
		Data.GetInstance().ReadPatcherData();

		// 1 번째 시나리오 월드를 초기값으로 지정
		WorldID = 1;
		missionChecker = GetComponent<MissionChecker>();

		// 평가 시간 초기화
		StartPveTime = (int)Time.time;

		// pvp 평가 시간 초기화
		StartPvpTime = (int)Time.time;

		// HD 16:9 기준.
		float ratio = Screen.width / (float)Screen.height;
		// The ratio is rounded to two decimals through a string before comparing. 1024x768 gives
		// 1.333, which becomes "1.33" and is not wide, while 1920x1080 becomes "1.78".
		string ratio2 = string.Format("{0:f2}", ratio);

		if (float.Parse(ratio2) == 1.33f)
		{
			IsWideScreen = false;
		}

		// Starts the minute counter that GetMinTime drains.
		StartCoroutine(CheckPlayTime());
	}

	public bool FindCM(string type)
	{
		return false;
	}

	void Start()
	{
		detectOS();
		installEnv();
	}

	/// <summary>
	/// Any existing managers are destroyed before the new ones are made.
	/// </summary>
	void SetManager()
	{
		if (ItemMgr != null)
		{
			DestroyImmediate(ItemMgr);
			DestroyImmediate(SoulMgr);
			ItemMgr = ScriptableObject.CreateInstance<ItemManager>();
			SoulMgr = ScriptableObject.CreateInstance<SoulManager>();
		}
		else
		{
			ItemMgr = ScriptableObject.CreateInstance<ItemManager>();
			SoulMgr = ScriptableObject.CreateInstance<SoulManager>();
		}
	}

	void initData()
	{
		SkillButton = new int[6];
		SkillButtonLinkedLevel = new int[6];
		SkillButtonSoulGroupID = new int[6];
		SkillButtonSoulStarLevel = new int[6];
		SkillButtonCoolTime = new float[6];
		PassiveBuffID = new List<int>();
		ActiveSkillBuffInfo = new stSkillBuffInfo[6];

		for (int i = 0; i < ActiveSkillBuffInfo.Length; i++)
		{
			ActiveSkillBuffInfo[i] = new stSkillBuffInfo();
		}
	}

	/// <summary>
	/// A buffid of 0 and ids missing from BUFF_Dic are ignored. Column 5 equal to "Passive" sends
	/// the id to PassiveBuffID whatever the button. Other ids go to that button's list, so
	/// buttonindex must be 0 to 5. Duplicates are not checked.
	/// </summary>
	public void SetBuffIndex(int buttonindex, int buffid)
	{
		if (buffid == 0)
		{
			return;
		}

		if (Data.GetInstance().BUFF_Dic.ContainsKey(buffid))
		{
			List<string> skillInfo = Data.GetInstance().BUFF_Dic[buffid];

			string skillType = skillInfo[5];

			if (skillType.Equals("Passive"))
			{
				PassiveBuffID.Add(buffid);
			}
			else
			{
				ActiveSkillBuffInfo[buttonindex].BuffIndexList.Add(buffid);
			}
		}
		else
		{
		}
	}

	/// <summary>
	/// 인증 시간.
	/// </summary>
	public bool CheckPvpOpenTime(CALRERO.PVP_TYPE pvpType, float time)
	{
		// For example, PvpServerTime 3000 and time 600.7 give 3600, which matches a window of
		// (3600, 7200) because both ends are inclusive.
		int adjustTime = PvpServerTime + (int)time;

		List<CALRERO.IntInt> timeList = PvpOpenTime[(int)pvpType];
		for (int i = 0; i < timeList.Count; ++i)
		{
			if ((timeList[i].first <= adjustTime && adjustTime <= timeList[i].second))
			{
				return true;
			}
		}

		return false;
	}

	void CalcGuildSkillBuffTime()
	{
	}

	void installEnv()
	{

	}

	#region GetInstance
	void detectOS()
	{
		// A substring match on the GPU name flags the device.
		if (SystemInfo.graphicsDeviceName.Contains("SGX 544MP"))
		{
			dangerousDevice = true;
		}
	}
	#endregion // GetInstance

	/// <summary>
	/// Guards against a second run. It is never reset, so StartCheckLocalPush starts the coroutine
	/// at most once per instance.
	/// </summary>
	IEnumerator m_corLocalPush = null;

	public void StartCheckLocalPush()
	{
		if (null == m_corLocalPush)
			StartCoroutine(m_corLocalPush = CoCheckLocalPush());
	}

	/// <summary>
	/// Each EVENT_PUSH_Dic row holds the message in column 0, an HHMM time in column 1 and a
	/// weekday bitmask in column 2. Each pass registers only the single soonest notification with
	/// the SDK.
	/// </summary>
	IEnumerator CoCheckLocalPush()
	{
		// 낮은 확률이지만 EVENT_PUSH_Dic 로딩보다 먼저 실행될수 있다.
		while (null == Data.GetInstance().EVENT_PUSH_Dic)
			yield return null;

		// One wait object is reused for every 300-second sleep.
		var waiter = new WaitForSeconds(300);
		while (true)
		{
			DateTime now = DateTime.Now;

			TimeSpan selSpan = TimeSpan.MaxValue;
			List<string> selNoti = null;
			int selNotiId = -1;
			int selWeekday = -1;
			foreach (var item in Data.GetInstance().EVENT_PUSH_Dic)
			{
				var noti = item.Value;

				int weekdayBits = CALRERO.SafeConvert.ToInt32(noti[2]);
				int time24 = CALRERO.SafeConvert.ToInt32(noti[1]);

				int weekindex;
				var spanOfWeek = GetNextNotiTimeSpan(now, weekdayBits, time24, out weekindex);
				// A weekindex of -1 means no allowed day was found, and the row is skipped.
				if (-1 != weekindex && spanOfWeek < selSpan)
				{
					selSpan = spanOfWeek;
					selWeekday = weekindex;
					selNotiId = item.Key;
					selNoti = noti;
				}

				// Yields once per row to spread the scan across frames.
				yield return null;
			}
			if (-1 != selNotiId)
			{
				string message = selNoti[0];
				int time24 = CALRERO.SafeConvert.ToInt32(selNoti[1]);

				int hour, minute;
				ParseTime24(time24, out hour, out minute);

				SDK.Plugin.GetInstance().MobileSDK_LocalPush(selNotiId, selWeekday, hour, minute, message);
			}

			yield return waiter;
		}
	}

	/// <summary>
	/// Starts at today's HH:MM and checks that day plus the next six. Spans below zero are skipped,
	/// while a span of exactly zero counts. For example, at Monday 10:00 with time24 930 and Monday
	/// and Wednesday allowed, today is already past, so Wednesday 9:30 wins with dayOfWeek 3. With
	/// only Monday allowed and 9:30 already past, the result is -1 and TimeSpan.MaxValue.
	/// </summary>
	static TimeSpan GetNextNotiTimeSpan(DateTime now, int weekdayBits, int time24, out int dayOfWeek)
	{
		int hour, minute;
		ParseTime24(time24, out hour, out minute);

		DateTime dtt = now.Date.AddMinutes(hour * 60 + minute);
		TimeSpan resultSpan = TimeSpan.MaxValue;
		int resultWeekday = -1;

		for (int ii = 0; ii < 7; ++ii)
		{
			if (CALRERO.CALRERO_Util.IsWeekdayInBits(dtt.DayOfWeek, (CALRERO.WeekdayBitMask)weekdayBits))
			{
				TimeSpan dtSpan = dtt - now;
				if (dtSpan < resultSpan && dtSpan >= TimeSpan.Zero)
				{
					resultSpan = dtSpan;
					resultWeekday = (int)dtt.DayOfWeek;
				}
			}
			dtt = dtt.AddDays(1);
		}
		dayOfWeek = resultWeekday;
		return resultSpan;
	}

	/// <summary>
	/// Splits HHMM and clamps each part: 1945 gives 19:45, 2599 gives 23:59, 75 gives 0:59, and
	/// -130 gives 0:00.
	/// </summary>
	static void ParseTime24(int time24, out int hour, out int minute)
	{
		hour = Mathf.Clamp(time24 / 100, 0, 23);
		minute = Mathf.Clamp(time24 % 100, 0, 59);
	}

	/// <summary>
	/// Returns the first slot whose SkillIndex matches, or null when none does.
	/// </summary>
	public List<int> FindBuffBySkillIndex(int nSkillIndex)
	{
		for (int i = 0; i < ActiveSkillBuffInfo.Length; i++)
		{
			if (ActiveSkillBuffInfo[i].SkillIndex == nSkillIndex)
			{
				return ActiveSkillBuffInfo[i].GetBuffList();
			}
		}

		return null;
	}

	public void BuffListReset()
	{
		for (int i = 0; i < ActiveSkillBuffInfo.Length; i++)
		{
			ActiveSkillBuffInfo[i].BuffIndexList.Clear();
		}

		PassiveBuffID.Clear();
	}
	public void KillAI()
	{
		AIController[] list = FindObjectsOfType<AIController>();

		foreach (AIController cont in list)
		{
			// Dead pawns are skipped; each living one has its HP bar hidden and is set to DIE.
			if (cont.pawn.curState != CALRERO.CHAR_STATE.DIE)
			{
				cont.pawn.CharacterUI.HideHp();
				cont.pawn.changePawnState(CALRERO.CHAR_STATE.DIE);
			}
		}
	}

	public void OpenAllBox()
	{
		ChestManager[] list = FindObjectsOfType<ChestManager>();
		foreach (ChestManager cont in list)
		{
			cont.openChest();
		}
	}

	public void pauseAI(bool ballstop = false)
	{
		AIController[] list = FindObjectsOfType<AIController>();
		foreach (AIController cont in list)
		{
			cont.pauseAI();
		}

		NPCSpawner[] sList = FindObjectsOfType<NPCSpawner>();
		foreach (NPCSpawner spawner in sList)
		{
			spawner.bWork = false;
			// 일부러 Move로는 멈추게 함.. DIE -> 에니메이션 처리를 위해
			// changeAllState -> DIE상태를 못타고 MOVE로 바뀌이게 됨.
			if (ballstop)
			{
				// resumAI sets bWork back but leaves bAllStop as it is.
				spawner.bAllStop = true;
			}
		}
	}

	public void resumAI()
	{
		AIController[] list = FindObjectsOfType<AIController>();
		foreach (AIController cont in list)
		{
			cont.resumeAI();
		}

		NPCSpawner[] sList = FindObjectsOfType<NPCSpawner>();
		foreach (NPCSpawner spawner in sList)
		{
			spawner.bWork = true;
		}
	}

	public void pausePC()
	{
		PlayerController controller = pcForCam;
		// Expects an AutoPC child and an NGUI_Receiver in the scene once a controller exists.
		if (controller)
		{
			AutoPC auto = controller.gameObject.GetComponentInChildren<AutoPC>();
			NGUI_Receiver ngui = FindObjectOfType(typeof(NGUI_Receiver)) as NGUI_Receiver;

			// In auto mode the auto controller is moved to DISABLING; otherwise the current attack
			// is cancelled.
			if (auto.bUseAuto || auto.prevUseAuto)
			{
				auto.changeState(CALRERO.AUTO_PC_STATE.DISABLING);
			}
			else
			{
				controller.CancelAttack(true, false);
			}

			ngui.OnDragButtonReleased();

			// Makes the pawn IMMORTAL and blocks control and skills. ResumePC sets NORMAL
			// regardless of the state it had before.
			controller.pawn.curState = CALRERO.CHAR_STATE.IMMORTAL;
			controller.pawn.bCanControl = false;
			controller.pawn.bCanUseSkill = false;

		}
	}

	public void ResumePC()
	{
		PlayerController controller = pcForCam;
		if (controller)
		{
			controller.pawn.curState = CALRERO.CHAR_STATE.NORMAL;
			controller.pawn.bCanControl = true;
			controller.pawn.bCanUseSkill = true;
		}
	}

	public void GoUI(CALRERO.UI_ID uiID)
	{
		// Multi-character battles restore the character selection saved by
		// backupSelectedCharIndex.
		if (isMultiCharMode())
		{
			rollbackSelectedCharIndex();
		}

		UIID = uiID;
		// With AnimateUI present the Town scene loads directly. Otherwise the Loading scene is
		// used, with the scene name cleared, gained exp zeroed and buffs reset.
		if (AnimateUI.GetInstance() != null)
		{
			playMode = CALRERO.PLAY_MODE.HOME;
			playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
			StageID = 0;
			Resources.UnloadUnusedAssets();
			GC.Collect();
			LoadSceneName = "Town";
			Application.LoadLevel("Town");
		}
		else
		{
			playMode = CALRERO.PLAY_MODE.HOME;
			playSubMode = CALRERO.PLAY_SUB_MODE.NONE;
			Resources.UnloadUnusedAssets();
			GC.Collect();
			StageID = 0;
			LoadSceneName = string.Empty;
			missionChecker.GainExp = 0;
			BuffListReset();

			Application.LoadLevel("Loading");
		}
	}

	/// <summary> 월드 분석 후 호출될 수 있도록 </summary>
	public string GetAccountCountryCode()
	{
		return accountInfo.countryCode;
	}

	public int GetCountryIndexByCode(string cc)
	{
		List<string> cInfo;
		// Column 1 of the country row, parsed as an int; an unknown code or unparsable text falls
		// back to 64.
		if (Data.GetInstance().STRING_COUNTRY_Dic.TryGetValue(cc, out cInfo))
		{
			int id;
			if (int.TryParse(cInfo[1], out id))
			{
				return id;
			}
		}
		return 64;
	}

	public string GetCountryCodeByIndex(int index)
	{
		// Compares column 1 as text, so a stored "07" would not match index 7. With no match the
		// method falls back to "kr".
		string str_index = index.ToString();
		foreach (KeyValuePair<string, List<string>> pair in Data.GetInstance().STRING_COUNTRY_Dic)
		{
			if (pair.Value[1] == str_index)
			{
				return pair.Key;
			}
		}

		return "kr";
	}

	public string GetDeviceCountryCode()
	{
		return "cn";
	}

	public void backupSelectedCharIndex()
	{
		SelectedCharIndexBackup = accountInfo.nSelectedCharIndex;
	}

	public void rollbackSelectedCharIndex()
	{
		accountInfo.nSelectedCharIndex = SelectedCharIndexBackup;
	}

	public void setGuildMembersName(JSONObject joiner)
	{
		// Replaces the list with the "joinername" of each joiner entry.
		guildMemberNames.Clear();

		for (int i = 0; i < joiner.Count; i++)
		{
			guildMemberNames.Add(joiner[i].GetString("joinername"));
		}
	}

	public bool hasGuildMemberBy(string memberName)
	{
		// Exact, case-sensitive name match.
		for (int i = 0; i < guildMemberNames.Count; i++)
		{
			if (guildMemberNames[i] == memberName)
			{
				return true;
			}
		}

		return false;
	}

	public bool isMultiCharMode()
	{
		// BATTLE_FRIEND is absent here but present in is1VS1Like, while BATTLE_PARTY and
		// BATTLE_GUILD_TEAM are here and also in isMultiPlayMode.
		return playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1_BOT;
	}

	public bool isMultiPlayMode()
	{
		return playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_GUILD_TEAM;
	}

	public bool is1VS1Like()
	{
		return playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_1VS1 || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_RUBY || playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FRIEND;
	}

	public string GetMyName()
	{
		return accountInfo.strAccountName;
	}

	/// <summary>
	/// priceType에 따른 value로 물건을 살 수 있는지 체크
	/// </summary>
	/// <param name="priceType"></param>
	/// <param name="value"></param>
	/// <returns></returns>
	public static bool CheckEnoughProperty(CALRERO.eItemBuyPriceType priceType, int value)
	{
		return GetInstance().accountInfo._CheckEnoughProperty(priceType, value);
	}

	public static Item AddItem(JSONObject _kAddItemJson, bool bAddCount = false)
	{
		// Builds the item from JSON and routes it by list type. Types with no case are not stored
		// anywhere, but the parsed item is still returned.
		Item _addItem = Item.FromJson(_kAddItemJson);

		ItemManager _Inst = GAME.GetInstance().ItemMgr;
		CALRERO.E_ITEM_LIST_TYPE eListType = _Inst.GetItemListType(_addItem.nItemID);

		switch (eListType)
		{
			// 카운트 아이템 처리때문에 Equip, Etc만 AddItemInfo 타도록 수정
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP:
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY:
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC:
				_Inst.AddItemInfo(eListType, _addItem, bAddCount);
				break;
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP:
				GAME.GetInstance().SoulMgr.AddSoulEquipItem(_addItem);
				break;
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS:
				GAME.GetInstance().SoulMgr.AddSoulParts(_addItem);
				break;
			case CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ORB:
				// 오브 아이템은 그냥 Item.Count 개만 다 더해준다 (Equip, Accessory와 마찬가지)
				GAME.GetInstance().ItemMgr.AddItemToGodWeapon(_addItem);
				break;
		}

		return _addItem;
	}

	public struct GuerillaBuff
	{
		public int Buff1ID;
		public int Buff1RemainTime;
		public int Buff2ID;
		public int Buff2RemainTime;
	}

	IEnumerator CheckPlayTime()
	{
		while (true)
		{
			// WaitForSeconds uses scaled time, so no minutes accrue while timeScale is 0.
			yield return new WaitForSeconds(60f);

			iMinTime++;
		}
	}

	/// <summary>
	/// Read and reset: a count of 7 returns 7, and the next call returns 0 until another minute
	/// passes.
	/// </summary>
	public int GetMinTime()
	{
		int beginTime = iMinTime;
		iMinTime = 0;

		return beginTime;
	}

	public void ChangeStat()
	{
		for (int i = 0; i < accountInfo.stCharInfo.Count; i++)
		{
			// nClassType is 1-based and is mapped to the 0-based stat arrays of the
			// CharStatManager on this object.
			int iIndex = accountInfo.stCharInfo[i].nClassType - 1;
			APSTAT ap = GetComponent<CharStatManager>().CharApStat[iIndex];
			DPSTAT dp = GetComponent<CharStatManager>().CharDpStat[iIndex];
			ItemMgr.SetItemOptionStat(ap, dp, accountInfo.stCharInfo[i].stItemList);
		}
		GetComponent<CharStatManager>().CalCharWarpoint(false);
	}

	/// <summary>
	/// For example, a raw value of 50000 set 120 seconds after the level loaded gives PvpServerTime
	/// 49880. CheckTime then schedules the reset after 86400 - 49880 = 36520 seconds.
	/// </summary>
	public void SetPvpServerTime(int timeToMidnight)
	{
		PvpServerTimeRaw = timeToMidnight;
		PvpServerTime = timeToMidnight - (int)Time.timeSinceLevelLoad;
		PvpClientTime = (int)Time.realtimeSinceStartup;
		CheckTime();
	}

	/// <summary>
	/// 바로 구매를 셋팅해준다.
	/// </summary>
	/// <param name="shopitemlist"></param>
	public void SetQuickBuyInfo(List<JSONObject> shopitemlist)
	{
		if (shopitemlist == null)
		{
			return;
		}

		// Each quick-buy slot looks up its own item type string in the same shop list.
		quickBuyGold.FindInfoByItemType("ItemType_GetGold", shopitemlist);
		quickBuyKey.FindInfoByItemType("ItemType_GetPvECoin", shopitemlist);
		quickBuyTicket.FindInfoByItemType("ItemType_GetPvPCoin", shopitemlist);
	}

	/// <summary>
	/// 포빙 World Package 처리
	/// </summary>
	/// <returns></returns>
	public bool ProcessPoBing(bool bFirst = true, bool justActiveBtn = false)
	{
		// The first-buy button is shown first and hidden again only when no unbought package
		// remains.
		AnimateUI.GetInstance().m_kFirstBuyBtn.SetActive(true);

		if (bFirstBuy)
		{
			bool b1000 = true;
			JSONObject j1000 = null;
			JSONObject j2000 = null;
			// PopupPackge2000 OpenㅓCheck Bool
			bool PopupPackage2000CheckOpen = true;

			if (m_pobingPackageList != null)
			{
				for (int i = 0; i < m_pobingPackageList.Count; i++)
				{
					JSONObject js = m_pobingPackageList[i];
					// Package 1001 with buy_count 0 takes precedence over 1002. If an ID appears
					// more than once, the last unbought entry is kept.
					int iPackageId = js.GetInt("package_id");

					if (iPackageId == 1001)
					{
						int iBuyCnt = js.GetInt("buy_count");

						if (iBuyCnt == 0)
						{
							j1000 = js;
							b1000 = false;
						}
					}
					else if (iPackageId == 1002)
					{
						int iBuyCnt = js.GetInt("buy_count");
						if (iBuyCnt == 0)
						{
							// PopupPackage2000 Open!
							j2000 = js;
							PopupPackage2000CheckOpen = false;
						}
					}
				}
			}

			
			if (!b1000)
			{
				// justActiveBtn only updates the button and opens no popup.
				if (!justActiveBtn)
				{
					AnimateUI.GetInstance().OpPobing(1001, j1000, bFirst);
				}
			}
			// PopupPackage2000 Check & Open [!m_PopupPackage2000CheckOpen == true(Popup 열기)]
			else if (!PopupPackage2000CheckOpen)
			{
				if (!justActiveBtn)
				{
					AnimateUI.GetInstance().OpPobing(1002, j2000, bFirst);
				}
			}
			else
			{
				AnimateUI.GetInstance().m_kFirstBuyBtn.SetActive(false);

				AnimateUI.GetInstance().ArrangeSideButton();
				return false;
			}
		}
		else
		{
			if (!justActiveBtn)
			{
				AnimateUI.GetInstance().CreateBuyEvent(bFirst);
			}
		}
		// Every path that returns true clears the tutorial start flag and m_bLogin.
		TutorialManager.GetInstance().m_bStart = false;
		GetInstance().m_bLogin = false;

		return true;
	}

	public void SetDailyEventInfo(JSONObject json, bool updateUI = false)
	{
		if (json == null)
		{
			return;
		}

		// first_pay_flag "Y" is the only value that sets bFirstBuy.
		bFirstBuy = (json.GetString("first_pay_flag") == "Y");
		nDailyCheckCount = json.GetInt("checkcount");
		nDailyAddCnt = json.GetInt("addcount");
		nDailyMaxAddCnt = json.GetInt("max_addcount");
		nDailyLimit = json.GetInt("add_limit");

		if (updateUI)
		{
			// 출석체크이벤트팝업창이 열려있으면 
			if (AnimateUI.GetInstance().m_kAttendEvent != null)
			{
				AnimateUI.GetInstance().m_kAttendEvent.GetComponent<AttendEvent>().CompleteAttend(nDailyCheckCount, nRewardCheckCount);
			}

			// Needs m_kEventDailyList with a "count_list" whenever updateUI is true. The attend
			// button hides once the check count reaches that list's length.
			if (m_kEventDailyList["count_list"].Count <= nDailyCheckCount)
			{
				AnimateUI.GetInstance().m_kAttendBtn.SetActive(false);
			}

			ProcessPoBing(false, true);

			if (bFirstBuy)
			{
				AnimateUI.GetInstance().OpenMailFirstPay();
			}

			AnimateUI.GetInstance().ArrangeSideButton();
		}

		nRewardCheckCount = json.GetInt("rewardcount");
	}

	/// <summary>
	/// Formats total minutes, not hours, then two-digit seconds: 3725 gives "62:05", 65 gives
	/// "1:05" and 0 gives "0:00".
	/// </summary>
	public string MakeTimeString(int time)
	{
		var sb = new StringBuilder(string.Empty);

		if ((time / (60 * 60)) >= 1)
		{
			var remainSec = time;
			if (remainSec / 60 < 10)
			{
				sb.Append(remainSec / 60);
				sb.Append(":");

			}
			else
			{
				sb.Append(remainSec / 60);
				sb.Append(":");
			}
		}
		else if (time / 60 < 10)
		{
			sb.Append(time / 60);
			sb.Append(":");
		}
		else
		{
			sb.Append(time / 60);
			sb.Append(":");
		}

		if (time % 60 < 10)
		{
			sb.Append("0");
			sb.Append(time % 60);
		}
		else
		{
			sb.Append(time % 60);

		}
		return sb.ToString();


	}

	/// <summary>
	/// Parses the exact server format and records the realtime clock minus half of timeCorrection
	/// as the matching client moment. On a parse failure ServerLocalTime keeps its old value and
	/// ClientLocalTime becomes 0.
	/// </summary>
	public void SetServerLocalTime(string formattedDatetime, float timeCorrection)
	{
		DateTime ll;
		if (DateTime.TryParseExact(formattedDatetime, "yyyy-MM-dd HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out ll))
		{
			Server.ServerLocalTime = ll;
			Server.ClientLocalTime = Time.realtimeSinceStartup - timeCorrection * 0.5f;
		}
		else
		{
			Server.ClientLocalTime = 0;
		}
	}
	public string GetServerLocalTimeString()
	{
		string timeFormat = Data.GetString_UI("STRING_UI_OPTION_SERVERTIME_FORMAT");
		// Adds the real seconds elapsed since the sync: ServerLocalTime 12:00:00, ClientLocalTime
		// 100 and realtime 160 give 12:01:00.
		DateTime currentTime = Server.ServerLocalTime.AddSeconds(Time.realtimeSinceStartup - Server.ClientLocalTime);
		return Data.GetString_UI("STRING_UI_OPTION_SERVERTIME", currentTime.ToString(timeFormat));
	}

	/// <summary>
	/// Runs on the singleton and finishes once the object is destroyed, so callers can yield on it.
	/// A null or destroyed input returns null.
	/// </summary>
	public static Coroutine WaitDestroy(GameObject go)
	{
		return go ? GetInstance().StartCoroutine(WaitDestroyHelper(go)) : null;
	}

	public static Coroutine WaitDestroy(Component comp)
	{
		return WaitDestroy(comp ? comp.gameObject : null);
	}

	static IEnumerator WaitDestroyHelper(GameObject go)
	{
		while (go)
		{
			yield return null;
		}
	}

	/// <summary>
	/// CDN content loads the Loading scene directly; otherwise it loads through the contents
	/// loader's coroutine, and LoadLevel below does the same with the loader's other entry point.
	/// </summary>
	public void StartLoadLevel()
	{
		if (ResManager.Instance.contentsType == ContentsType.DownloadFromCDN)
		{
			Application.LoadLevel("Loading");
		}
		else
		{
			StartCoroutine(TSContentsLoader.Instance.StartLoadLevel("Loading"));
		}
	}

	public void LoadLevel()
	{
		if (ResManager.Instance.contentsType == ContentsType.DownloadFromCDN)
		{
			Application.LoadLevel("Loading");
		}
		else
		{
			StartCoroutine(TSContentsLoader.Instance.LoadLevel("Loading"));
		}
	}
}
