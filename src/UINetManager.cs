/*
 * Builds and sends the client's server requests for accounts, login, scenario missions, dungeon
 * runs, item actions, mail and friends, and it also opens and closes the battle popup. Nearly
 * every request method works the same way: it shows the middle loading indicator, then passes
 * HttpManager.send2 a WebRequest. That request holds the endpoint URL, a JSON body whose "op"
 * field names the server action, and the Receive or Respond method that takes the reply. Some
 * requests first store a caller value in a field, such as the sweep count, the friend list type or
 * the end-of-stage flag, and public getters expose it while the reply is handled. The class is
 * reached through the static GetInstance singleton, and _KillThis tears it down so the next
 * GetInstance call builds a fresh one.
 */
using UnityEngine;
using CALRERO;

public partial class UINetManager : MonoBehaviour
{
	/// <summary>
	/// MATCH_WAIT is given the same value as DRAW_COIN, so both are 0 and MAX is 1. A MATCH_WAIT
	/// argument therefore takes the DRAW_COIN branch in OpenBattlePopup.
	/// </summary>
	public enum BATTLE_POPUP { DRAW_COIN = 0, MAX, MATCH_WAIT = DRAW_COIN }
	public int GachaTryCnt { get { return m_nGachaTryCount; } }

	/// <summary>
	/// NonSerialized keeps Unity from serializing these public fields, so they hold only runtime
	/// values and are neither saved with the object nor edited in the inspector.
	/// </summary>
	[System.NonSerialized] public MissionRootMgr InGameMission = null;
	[System.NonSerialized] public GameObject IngameBattle = null;

	[System.NonSerialized] public GameObject battlePopupGO = null;
	[System.NonSerialized] public long FriendAID = 0;
	[System.NonSerialized] public int SpSkillIndex = 0;
	[System.NonSerialized] public GameObject FriendObj = null;
	[System.NonSerialized] private Item m_eqiupItem = null;
	public FRIEND_LIST_TYPE FriendListType { get { return m_eFriendListType; } }
	[System.NonSerialized] public string strFriendName;
	[System.NonSerialized] public int m_nLastClearStageID = 0;
	[System.NonSerialized] public bool bInAchiveProcess = false;

	/// <summary>
	/// Stays MAX until one of the friend request methods stores the list type its caller passed;
	/// RequestAllSendKey always sets FRIEND.
	/// </summary>
	FRIEND_LIST_TYPE m_eFriendListType = FRIEND_LIST_TYPE.MAX;

	int m_nGachaTryCount = 0;
	int m_nRecommendRewardID = 0;
	public int RecommendRewardID { get { return m_nRecommendRewardID; } }

	int m_nSweepCnt = 0;
	public int SweepCnt { get {return m_nSweepCnt;} }

	int m_nGachaID = 0;
	public int GachaID { get { return m_nGachaID; } }
	int m_nSoulLevelUpStackBk = 0;
	int m_nSoulLevelUpGoldStackBk = 0;
	int m_nSubSoulIDStackBk = 0;
	/// <summary>
	/// These three properties have setters but no getters, so outside code can store the backup
	/// values without reading them back through the property.
	/// </summary>
	public int SoulLevelUpStackBk { set { m_nSoulLevelUpStackBk = value; } }
	public int SoulLevelUpGoldStackBk { set { m_nSoulLevelUpGoldStackBk = value; } }
	public int SubSoulIDStackBk { set { m_nSubSoulIDStackBk = value; } }

	bool m_bFriendTabClick = false;
	public bool IsFriendTabClick { get { return m_bFriendTabClick; } }
	bool m_bIngameMissionInfo = false;
	public bool IsIngameMission {  get { return m_bIngameMissionInfo; } }
	bool m_bEndStage = false;
	public bool IsClear {  get { return m_bEndStage; } }

	bool m_bEquipInfo = false;
	public bool IsEquipInfoOpen { get { return m_bEquipInfo; } }
	bool m_bEquippedSoul = false;
	public bool IsEquippedSoul { get { return m_bEquippedSoul; } }
	bool m_bFriendReqPopup = false;
	public bool IsFriendReqPopup { get {return m_bFriendReqPopup;} }

	GameObject m_OneBtnPopup = null;
	public GameObject NetMgrPopup { get { return m_OneBtnPopup; } }

	/// <summary>
	/// Cached singleton reference; it is null until the first GetInstance call and again after
	/// _KillThis.
	/// </summary>
	static UINetManager _instance = null;
	GameObject m_scenarioReward = null;

	JSONObject m_jsonTempFriendList = null;

	/// <summary>
	/// Returns the cached instance. On the first call, or after _KillThis has cleared the cache, it
	/// obtains one from CALRERO_Util.UnityObjectSingleton using the appBundle/Net/UINetManager path
	/// and caches the result.
	/// </summary>
	public static UINetManager GetInstance()
	{
		return _instance ?? (_instance = CALRERO_Util.UnityObjectSingleton<UINetManager>( "appBundle/Net/UINetManager", null));
	}
	
	internal void _KillThis()
	{
		// Stops every coroutine running on this component before the object goes away.
		StopAllCoroutines();
		// The static field is cleared before the object is destroyed, so a later GetInstance call
		// creates a new manager instead of returning the destroyed one.
		UINetManager _inst = _instance;
		_instance = null;
		// DestroyImmediate removes the object within this frame instead of at the end of the
		// frame, as Destroy would.
		DestroyImmediate( _inst.gameObject);
	}

	/// <summary>
	/// Only the DRAW_COIN value, which MATCH_WAIT shares, builds a popup; MAX does nothing.
	/// </summary>
	public void OpenBattlePopup(BATTLE_POPUP popupType)
    {
		if (popupType == BATTLE_POPUP.DRAW_COIN)
		{
			// Any popup already held in battlePopupGO is removed first, so the field tracks only
			// the new one. Destroy on the old object is deferred to the end of the frame, while
			// the new popup is loaded right away.
			Destroy(battlePopupGO);
			battlePopupGO = (GameObject)ResManager.Instance.Load("UI/UI_Battle_Popup");
			// The popup is parented under the AnimateUI root and reset to the parent's origin at
			// unit scale, so it takes the parent's placement and size whatever the loaded asset
			// had.
			battlePopupGO.transform.parent = AnimateUI.GetInstance().transform;
			battlePopupGO.transform.localPosition = Vector3.zero;
			battlePopupGO.transform.localScale = Vector3.one;
			// InitBattlePopup runs only after parenting and placement are done.
			battlePopupGO.GetComponent<Battle_Popup_Manager>().InitBattlePopup();
		}
	}
	public PVP_TYPE m_ePvpType;

	bool m_bRefreshRankList = false;
	bool m_bRefreshModeInfo = false;
	/// <summary>
	/// Removes the popup at once through NGUITools. battlePopupGO keeps the reference, which
	/// Unity's overloaded equality then treats as null.
	/// </summary>
	public void CloseBattlePopup()
	{
		NGUITools.DestroyImmediate(battlePopupGO);
	}

	/// <summary>
	/// Registers a new account and sends sno in the aid field, together with the user id, name,
	/// country code and platform type. The request carries a timeout value of 40, and
	/// RespondCreateAccount takes the reply.
	/// </summary>
	public void RequestCreateAccount(string sno, string userid, string username, string countrycode)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.CREATE_ACCOUNT,
			handler = this.RespondCreateAccount,
			timeout = 40.0f,
			param = JSONObject.CreateObject().Put("op", "createaccount")
				.Put("aid", sno)
				.Put("userid", userid)
				.Put("username", username)
				.Put("cc", countrycode)
                .Put("platform_type", PlatformSupport.PlatformType)
        });
    }

	/// <summary>
	/// Creates a character of classType for account aid, with the same timeout value of 40 as
	/// account creation.
	/// </summary>
	public void RequestCreateCharacter(long aid, int classType)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.CREATE_CHARACTER,
			handler = this.RespondCreateCharacter,
			timeout = 40.0f,
			param = JSONObject.CreateObject().Put("op", "createcharacter")
				.Put("aid", aid)
				.Put("class", classType)
		});
	}

	/// <summary>
	/// Starts a login for GAME.CurrentAID. When that id is 0 or negative, nothing is sent and no
	/// indicator opens.
	/// </summary>
	public void RequestCharBaseInfo()
	{
		long aid = GAME.CurrentAID;
		
		if (aid > 0)
		{
			// The indicator is opened here because RequestLogin does not open one itself.
			GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);			
			this.RequestLogin(aid);
		}
	}

	/// <summary>
	/// Sends the login body: the account id, platform and version fields, the device address from
	/// the SDK plugin, and device details from Unity's SystemInfo (unique id, model, OS, GPU name,
	/// system and graphics memory). Callers other than RequestCharBaseInfo must open any indicator
	/// themselves.
	/// </summary>
	public void RequestLogin(long aid)
	{
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.LOGIN,
            handler = this.RespondLogin,
			timeout = 40.0f,
			param = JSONObject.CreateObject().Put("op", "login")
				.Put("aid", aid)
                .Put("platform_type", PlatformSupport.PlatformType)
                .Put("billing_type", 21000)
                .Put("version", PlatformSupport.VersionCode)
                .Put("s_mac", SDK.Plugin.GetInstance().MobileSDK_DeviceAddress())
                .Put("s_os_type", 1)
                .Put("wp_version", PlatformSupport.current_wp_version)
                .Put("x_unityunique", SystemInfo.deviceUniqueIdentifier)
                .Put("x_devicemodel", SystemInfo.deviceModel)
                .Put("x_os", SystemInfo.operatingSystem)
                .Put("x_gfxmodel", SystemInfo.graphicsDeviceName)
                .Put("x_sysmem", SystemInfo.systemMemorySize)
                .Put("x_gfxmem", SystemInfo.graphicsMemorySize)
        });
	}

	/// <summary>
	/// Reports a finished scenario mission with its kill counts, gold, task values, combo,
	/// boosters, clear time and object count. ReceiveMissionResult takes the reply.
	/// </summary>
	public void RequestMissionResult(long aID, long cID, int worldID, int stageID, JSONObject killCntList, int gold, int task1Value, int task2Value, int task3Value, int maxcombo, int accruecombo,
		int buff1, int buff2, int buff3, int clearTime, int objectcount, bool bEndStage = false)
	{
		// Before anything is sent, the player's states and buffs are cleared, the player and AI
		// are paused, and the mission checker is marked ended, so play stops while the result is
		// in flight.
		GAME.GetInstance().Player.GetComponent<PlayerController>().ClearAllState(true, false,false);
		GAME.GetInstance().Player.BuffController.ClearAllBuffstate();
		GAME.GetInstance().pausePC();
		GAME.GetInstance().pauseAI(false);
		GAME.GetInstance().missionChecker.bMissionEnd = true;

		// Copies the auto-play toggle into MissionChecker.MissionAuto and into the MSAuto
		// preference (1 on, 0 off). PlayerPrefs.Save then writes it to disk at once.
		if (GAME.GetInstance().Player.PlayerUi.AutoOn.enabled)
		{
			GAME.GetInstance().gameObject.GetComponent<MissionChecker>().MissionAuto = true;
			PlayerPrefs.SetInt("MSAuto", 1);
		}
		else
		{
			GAME.GetInstance().gameObject.GetComponent<MissionChecker>().MissionAuto = false;
			PlayerPrefs.SetInt("MSAuto", 0);
		}
		PlayerPrefs.Save();

		// Kept for IsClear. A stage-end report outside world 1 also calls OnReqRaidCheck before
		// sending: for example, worldID 2 with bEndStage true checks, but worldID 1 never does.
		m_bEndStage = bEndStage;
		if (bEndStage && worldID > 1)
			OnReqRaidCheck(aID, stageID);
		// 0:End(Mission Result), 1:Stage End
		int stageEndCheck = 0;
		if (bEndStage) stageEndCheck = 1;
		// In the tutorial's world 1 stage 1, the reported clear time is replaced by 50, whatever
		// time the caller measured.
		if (TutorialManager.GetInstance().m_bIsTutorial && worldID == 1 && stageID == 1)
			clearTime = 50;

		// Unlike most requests in this class, this one opens no indicator and sets no timeout.
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO ,
			handler = this.ReceiveMissionResult,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("worldid", worldID)
				.Put("stageid", stageID)
				.Put("gamemoney", gold)
				.Put("task1value", task1Value)
				.Put("task2value", task2Value)
				.Put("task3value", task3Value)
				.Put("maxcombo", maxcombo)
				.Put("accruecombo", accruecombo)
				.Put("booster1", buff1)
				.Put("booster2", buff2)
				.Put("booster3", buff3)
				.Put("cleartime", clearTime)
				.Put("clear", stageEndCheck)
				.Put("objectcount", objectcount)
				.Put("killcount", killCntList)
				.Put("op", "mission_result")
        });
	}

	/// <summary>
	/// Reports sweepCnt runs through mission_result_sweep in a single request. The count stays in
	/// m_nSweepCnt, readable through SweepCnt after this call, and the mission checker is marked
	/// ended first.
	/// </summary>
	public void RequestSweepMissionResult( long aID, long cID, int worldID, int stageID, int sweepCnt)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		GAME.GetInstance().missionChecker.bMissionEnd = true;
		m_nSweepCnt = sweepCnt;
		HttpManager.GetInstance().send2(new WebRequest
        {		
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceiveSweepResult,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("worldid", worldID)
				.Put("stageid", stageID)
				.Put("sweep_count", sweepCnt)
				.Put("op", "mission_result_sweep")
        });
	}

	/// <summary>
	/// Sells items, sending szString as sourceseq and nItemCnt as sellcount; the count is one when
	/// left out.
	/// </summary>
	public void RequestSellItem(long aID, long cID, string szString, int nItemCnt = 1)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemSell,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("sourceseq", szString)
				.Put("sellcount", nItemCnt)
				.Put("op", "sellitem")
        });
	}

	/// <summary>
	/// Starts a scenario stage. The play mode is set to SCENARIO and reqButton is disabled before
	/// sending, and the same button is handed to the request as disabledButton.
	/// </summary>
	public void RequestPvePlayStart(long aID, long cID, int worldID, int stageID, int booster1, int booster2, int booster3, bool bInfinityKey, UIButton reqButton)
	{
		GAME.GetInstance().playMode = PLAY_MODE.SCENARIO;
		reqButton.SetDisable(true);
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceivePvePlayStart,
			disabledButton = reqButton,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("worldid", worldID)
				.Put("stageid", stageID)
				.Put("booster1", booster1)
				.Put("booster2", booster2)
				.Put("booster3", booster3)
				.Put("op", "mission_start")
        });
	}

	/// <summary>
	/// Stores bIngame for IsIngameMission and records stageID as GAME's StartStageID before it asks
	/// for the stage's task info.
	/// </summary>
	public void RequestPveTask(long aID, long cID, int worldID, int stageID, bool bIngame = false)
	{
		m_bIngameMissionInfo = bIngame;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		GAME.GetInstance().StartStageID = stageID;
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceivePveTask,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("worldid", worldID)
				.Put("stageid", stageID)
				.Put("op", "mission_taskinfo")
        });
	}

	/// <summary>
	/// Shows AnimateUI's collider panel instead of the loading indicator. Only the account id goes
	/// into the body; cID is not sent.
	/// </summary>
	public void RequestMissionModeInfo(long aID, long cID)
	{
		AnimateUI.GetInstance().ColliderPanel.SetActive(true);
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceiveMissionModeInfo,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("op", "mission_modeinfo")
        });
	}

	/// <summary>
	/// Uses the item at ItemSeq through the useitem op, and ReceiveUseItem takes the reply.
	/// </summary>
	public void RequestUseItem(long aID, long cID, int ItemSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveUseItem,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("op", "useitem")
        });
	}

	/// <summary>
	/// Requests EnchantCnt armor enchant attempts in one request, sent as try_count. The indicator
	/// opens only when bIndicator is true, and the reply goes to ReceiveItemAction, as for most
	/// item actions here.
	/// </summary>
	public void OnRequestItemEnchantArmor(long aID, long cID, int ItemSeq, int EnchantCnt, bool bIndicator = false)
	{
		if (bIndicator) GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("try_count", EnchantCnt)
				.Put("op", "enchantarmor")
        });
	}

	/// <summary>
	/// Evolves the armor at ItemSeq; the reply shares the ReceiveItemAction handler.
	/// </summary>
	public void OnRequestItemEvolutionArmor(long aID, long cID, int ItemSeq )
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("op", "evolutionarmor")
        });
	}

	/// <summary>
	/// Sends the metalworkarmor op for ItemSeq; ReceiveItemAction takes the reply.
	/// </summary>
	public void OnRequestMetalWorkArmor(long aID, long cID, int ItemSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("op", "metalworkarmor")
        });
	}

	/// <summary>
	/// Chooses the op from the equip slot. ITEM_EQUIP_WEAPON sends enchantweapon, and any other
	/// type sends enchantcape with the same fields, which is the body OnRequestItemCape also
	/// builds.
	/// </summary>
	public void OnRequestEnchantWeapon(long aID, long cID, int ItemSeq, int UseRuby, int UseTalisman, E_ITEM_EQUIP_TYPE eItemEquipType)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		if (eItemEquipType == E_ITEM_EQUIP_TYPE.ITEM_EQUIP_WEAPON)
		{
			HttpManager.GetInstance().send2(new WebRequest {
				url = HTTP.URL.REQUEST_ITEM,
				handler = this.ReceiveItemAction,
				param = JSONObject.CreateObject().Put("aid", aID)
					.Put("cid", cID)
					.Put("itemseq", ItemSeq)
					.Put("useruby", UseRuby)
					.Put("usetalisman", UseTalisman)
					.Put("op", "enchantweapon")
            });
		}
		else
		{
			HttpManager.GetInstance().send2(new WebRequest {
				url = HTTP.URL.REQUEST_ITEM,
				handler = this.ReceiveItemAction,
				param = JSONObject.CreateObject().Put("aid", aID)
					.Put("cid", cID)
					.Put("itemseq", ItemSeq)
					.Put("useruby", UseRuby)
					.Put("usetalisman", UseTalisman)
					.Put("op", "enchantcape")
            });
		}
	}

	/// <summary>
	/// Asks for the option details of ItemSeq, which go to ReceiveItemOption_Detail instead of the
	/// shared item-action handler.
	/// </summary>
	public void OnRequestOptionalDetail(long aID, long cID, int ItemSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemOption_Detail,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("op", "getoptiondetail")
        });
	}

	/// <summary>
	/// Refines the option at OptionSeq using the material item MaterialSeq, with UseRuby sent as
	/// useruby.
	/// </summary>
	public void OnrequestRefiningOption(long aID, long cID, int ItemSeq, int UseRuby, int OptionSeq, int MaterialSeq)
    {
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("useruby", UseRuby)
				.Put("optionseq", OptionSeq)
				.Put("materialseq", MaterialSeq)
				.Put("op", "refiningoption")
        });
	}

	/// <summary>
	/// Adds or changes one option, sending OptionIndex as optionseq and the material item as
	/// materialseq.
	/// </summary>
	public void OnRequestItemOptionConvert(long aID, long cID, int ItemSeq, int OptionIndex, int MaterialSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("optionseq", OptionIndex)
				.Put("materialseq", MaterialSeq)
				.Put("op", "optionadd")
        });
	}

  /// <summary>
  /// Works like OnRequestItemOptionConvert but sends no option index and uses the option_allchange
  /// op.
  /// </summary>
  public void OnRequestAllItemOptionConvert(long aID, long cID, int ItemSeq, int MaterialSeq)
  {
    GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
    HttpManager.GetInstance().send2(new WebRequest {
      url = HTTP.URL.REQUEST_ITEM,
      handler = this.ReceiveItemAction,
      param = JSONObject.CreateObject().Put("aid", aID)
        .Put("cid", cID)
        .Put("itemseq", ItemSeq)
        .Put("materialseq", MaterialSeq)
        .Put("op", "option_allchange")
    });
  }

  /// <summary>
  /// Same body as OnRequestItemOptionConvert, with the optionadd_reroll op.
  /// </summary>
  public void OnRequestItemOptionConvert_Reroll(long aID, long cID, int ItemSeq, int OptionIndex, int MaterialSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("optionseq", OptionIndex)
				.Put("materialseq", MaterialSeq)
				.Put("op", "optionadd_reroll")
        });
	}

	/// <summary>
	/// bInfo chooses between the disassemble_info and disassemble ops; szStringSeq is sent as
	/// sourceseq, and both replies go to ReceiveItemDissamble.
	/// </summary>
	public void OnRequestItemDisassmele(long aID, long cID, string szStringSeq, bool bInfo)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		
		if (bInfo)
			HttpManager.GetInstance().send2(new WebRequest {
				url = HTTP.URL.REQUEST_ITEM,
				handler = this.ReceiveItemDissamble,
				param = JSONObject.CreateObject().Put("aid", aID)
					.Put("cid", cID)
					.Put("sourceseq", szStringSeq)
					.Put("op", "disassemble_info")
            });
		else
			HttpManager.GetInstance().send2(new WebRequest {
				url = HTTP.URL.REQUEST_ITEM,
				handler = this.ReceiveItemDissamble,
				param = JSONObject.CreateObject().Put("aid", aID)
					.Put("cid", cID)
					.Put("sourceseq", szStringSeq)
					.Put("op", "disassemble")
            });
    }

	/// <summary>
	/// Builds exactly the body OnRequestEnchantWeapon sends for a non-weapon slot.
	/// </summary>
	public void OnRequestItemCape(long aID, long cID, int ItemSeq, int UseRuby, int UseTalisman)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveItemAction,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("useruby", UseRuby)
				.Put("usetalisman", UseTalisman)
				.Put("op", "enchantcape")
        });
	}

	/// <summary>
	/// Unequips the item at ItemSeq, and ReceiveUnEquipItem takes the reply.
	/// </summary>
	public void OnRequestItemUnEquip(long aID, long cID, int ItemSeq)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_ITEM,
			handler = this.ReceiveUnEquipItem,
			param = JSONObject.CreateObject().Put("aid", aID)
				.Put("cid", cID)
				.Put("itemseq", ItemSeq)
				.Put("op", "unequipitem")
        });
	}

	/// <summary>
	/// Sets the scenario play mode and stores the selected character's CID as the mission checker's
	/// EngageCID before it starts the dungeon with dark_passage_start.
	/// </summary>
	public void RequestGuerrillaStart(long aID, long cID, int dungeonID, int worldID, int booster1, int booster2, int booster3)
	{
		GAME.GetInstance().playMode = PLAY_MODE.SCENARIO;
		GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceiveGuerrillaStart,
			param = JSONObject.CreateObject().Put( "aid", aID)
				.Put( "cid", cID)
				.Put( "dungeonid", dungeonID)
				.Put( "worldid", worldID)
				.Put( "booster1", booster1)
				.Put( "booster2", booster2)
				.Put( "booster3", booster3)
				.Put( "op", "dark_passage_start")
        });
	}

	/// <summary>
	/// Reports a finished dungeon run. Unlike RequestMissionResult, the caller supplies the clear
	/// value sent to the server directly.
	/// </summary>
	public void RequestGuerrillaResult(long aID, long cID, int dungeonID, int worldID,
		JSONObject killCount, int gameMoney, int clear, int maxcombo, int accruecombo,
		int buff1, int buff2, int buff3, int clearTime, bool bEndStage = false)
	{
		// As in RequestMissionResult, the player's states and buffs are cleared and play is paused
		// before the result is sent.
		GAME.GetInstance().Player.GetComponent<PlayerController>().ClearAllState(true, false, false);
		GAME.GetInstance().Player.BuffController.ClearAllBuffstate();

		GAME.GetInstance().missionChecker.bMissionEnd = true;
		// Kept only for IsClear; it does not change the clear value in the body.
		m_bEndStage = bEndStage;
		GAME.GetInstance().pausePC();
		GAME.GetInstance().pauseAI(false);

		// Saves the auto-play toggle under the GLAuto key (1 on, 0 off) and into
		// MissionChecker.GuerillaAuto.
		if (GAME.GetInstance().Player.PlayerUi.AutoOn.enabled)
		{
			GAME.GetInstance().gameObject.GetComponent<MissionChecker>().GuerillaAuto = true;
			PlayerPrefs.SetInt("GLAuto", 1);
		}
		else
		{
			GAME.GetInstance().gameObject.GetComponent<MissionChecker>().GuerillaAuto = false;
			PlayerPrefs.SetInt("GLAuto", 0);
		}
		PlayerPrefs.Save();

		// Unlike RequestMissionResult, this report opens the indicator and activates
		// MissionRootMgr's object before sending.
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		MissionRootMgr.GetInstance().gameObject.SetActive(true);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceiveGuerrillaResult,
			param = JSONObject.CreateObject().Put( "aid", aID)
				.Put( "cid", cID)
				.Put( "dungeonid", dungeonID)
				.Put( "worldid", worldID)
				.Put( "gamemoney", gameMoney)
				.Put( "clear", clear)
				.Put( "maxcombo", maxcombo)
				.Put( "accruecombo", accruecombo)
				.Put( "booster1", buff1)
				.Put( "booster2", buff2)
				.Put( "booster3", buff3)
				.Put( "cleartime", clearTime)
				.Put( "killcount", killCount)
				.Put( "op", "dark_passage_result")
        });
	}

	/// <summary>
	/// Sweeps the dungeon _sweepCnt times in one request and keeps the count readable through
	/// SweepCnt.
	/// </summary>
	public void RequestDarkDungeonSweep(long _aID, long _cID, int _worldID, int _dungeonID, int _sweepCnt)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		m_nSweepCnt = _sweepCnt;
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_SCENARIO,
			handler = this.ReceiveDarkDungeonSweep,
			param = JSONObject.CreateObject().Put( "aid", _aID)
				.Put( "cid", _cID)
				.Put( "worldid", _worldID)
				.Put( "dungeonid", _dungeonID)
				.Put( "sweep_count", _sweepCnt)
				.Put( "op", "dark_passage_result_sweep")
        });
	}
    /// <summary>
    /// Fetches the mailbox list, and ReceiveMailList takes the reply.
    /// </summary>
    public void RequestMailList(long aID)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
            url = HTTP.URL.REQUEST_MAIL,
            handler = this.ReceiveMailList,
            param = JSONObject.CreateObject().Put( "aid", aID)
            .Put("op", "mail_list")
        });
    }

    /// <summary>
    /// Sends the same body as RequestMailList; only the reply handler, ReceiveMailList_FirstPay,
    /// differs.
    /// </summary>
    public void RequestMailList_FirstPay(long aID)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
            url = HTTP.URL.REQUEST_MAIL,
            handler = this.ReceiveMailList_FirstPay,
            param = JSONObject.CreateObject().Put( "aid", aID)
            .Put("op", "mail_list")
        });
    }

    /// <summary>
    /// Fetches one mail by iMailSeq through the mail_detail op.
    /// </summary>
    public void RequestMailDetail(long aID, int iMailSeq)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_MAIL,
			handler = this.ReceiveMailDetail,
			param = JSONObject.CreateObject().Put("aid", aID)
			.Put("mailseq", iMailSeq)
			.Put("op", "mail_detail")
		});
    }

    /// <summary>
    /// Opens a mail for character cID; unlike the other mail requests, it shows no indicator.
    /// </summary>
    public void RequestMailOpen(long aID, long cID, int iMailSeq)
    {
        HttpManager.GetInstance().send2(new WebRequest {
            url = HTTP.URL.REQUEST_MAIL,
            handler = this.ReceiveMailOpen,
            param = JSONObject.CreateObject().Put("aid", aID)
            .Put("cid", cID)
            .Put("mailseq", iMailSeq)
            .Put("op", "mail_open")
        });
    }

	/// <summary>
	/// Keeps bClick for IsFriendTabClick, then fetches the player's own friend list.
	/// </summary>
	public void RequestFriendList(long aID, bool bClick = false)
    {
		m_bFriendTabClick = bClick;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveFriendList,
			param = JSONObject.CreateObject().Put( "aid", aID)
			.Put("op", "my_list")
		});
    }

	/// <summary>
	/// Fetches the list of pending friend requests through the friend_request_list op.
	/// </summary>
	public void RequestJoinList(long aID)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveJoinList,
			param = JSONObject.CreateObject().Put( "aid", aID)
			.Put("op", "friend_request_list")
		});
	}

    /// <summary>
    /// Removes friendAID from the friend list, and ReceiveDeleteFriend takes the reply.
    /// </summary>
    public void RequestDeleteFriend(long aID, long friendAID)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
            handler = this.ReceiveDeleteFriend,
			param = JSONObject.CreateObject().Put( "aid", aID)
            .Put("friend_aid", friendAID)
            .Put("op", "delete")
		});
    }

	/// <summary>
	/// Stores eType and friendName first, so FriendListType and strFriendName hold them after this
	/// call; aIDList is sent as send_list.
	/// </summary>
	public void RequestSendKeyFriend(long aID, JSONObject aIDList, FRIEND_LIST_TYPE eType, string friendName)
	{
		m_eFriendListType = eType;
		strFriendName = friendName;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveSendKeyFriend,
			param = JSONObject.CreateObject().Put( "aid", aID)
			.Put("send_list", aIDList)
			.Put("op", "sendgift")
		});
	}

	/// <summary>
	/// Uses the same sendgift op as RequestSendKeyFriend, but forces the list type to FRIEND,
	/// leaves strFriendName unchanged, and routes the reply to ReceiveSendKeyAllFriend.
	/// </summary>
	public void RequestAllSendKey(long aID, JSONObject aIDList)
	{
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		m_eFriendListType = FRIEND_LIST_TYPE.FRIEND;
		HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveSendKeyAllFriend,
			param = JSONObject.CreateObject().Put( "aid", aID)
			.Put("send_list", aIDList)
			.Put("op", "sendgift")
		});
	}

	bool bCheckRefreshToFriend = true;

    /// <summary>
    /// Before sending, sets the list type, the singleton's strFriendName and GAME.FriendAID, and
    /// turns off AnimateUI's IsUIIDMove. BATTLE_1VS1_GLOBAL goes to REQUEST_FRIEND_GLOBAL; every
    /// other type goes to REQUEST_FRIEND with the same body.
    /// </summary>
    public void RequestFriendCharInfo(long aID, long friendAID, FRIEND_LIST_TYPE eType, string strName = "")
    {
		m_eFriendListType = eType;
		AnimateUI.GetInstance().IsUIIDMove = false;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		GetInstance().strFriendName = strName;
        GAME.GetInstance().FriendAID = friendAID;
		if (eType == FRIEND_LIST_TYPE.BATTLE_1VS1_GLOBAL)
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_FRIEND_GLOBAL,
				handler = this.ReceiveFriendCharInfo,
				param = JSONObject.CreateObject().Put("aid", aID)
				.Put("friend_aid", friendAID)
				.Put("op", "detail_info")
			});
		else
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_FRIEND,
				handler = this.ReceiveFriendCharInfo,
				param = JSONObject.CreateObject().Put("aid", aID)
				.Put("friend_aid", friendAID)
				.Put("op", "detail_info")
			});
    }

    /// <summary>
    /// Asks for one character of a friend by friend_cid. For global friends, the server address is
    /// switched only around the send.
    /// </summary>
    public void RequestFriendCharInfoWithCID(long aID, long friendAID, long friendCID, FRIEND_LIST_TYPE eType, bool bGlobalFriend = false)
	{
		m_eFriendListType = eType;
		GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
		// WebServer is saved and, for global friends, replaced by the other player's web address.
		// It is restored once send2 returns, so only work done during that call sees the swapped
		// address.
		string szTemp = GAME.GetInstance().Server.WebServer;
		if (bGlobalFriend)
		{
			GAME.GetInstance().Server.WebServer = NetClient.GetInstance().GetOtherPlayerWebIP();
		}
		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveFriendCharInfo,
			param = JSONObject.CreateObject().Put("aid", aID)
			.Put("friend_aid", friendAID)
			.Put("friend_cid", friendCID)
			.Put("op", "detail_info")
		});
		if (bGlobalFriend)
		{
			GAME.GetInstance().Server.WebServer = szTemp;
		}
	}

    /// <summary>
    /// Sends a friend invitation to friendAID, and ReceiveFriendInvite takes the reply.
    /// </summary>
    public void RequestFriendRequest(long aID, long friendAID)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveFriendInvite,
			param = JSONObject.CreateObject().Put("aid", aID)
            .Put("friend_aid", friendAID)
            .Put("op", "invite_friend")
		});
    }
    
    /// <summary>
    /// The indicator opens only in popup mode, and bPopup is kept for IsFriendReqPopup.
    /// </summary>
    public void RequestAcceptFriend(long aID, long friendAID, bool bPopup = false)
    {
		if (bPopup)
			GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);

		m_bFriendReqPopup = bPopup;
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveAcceptFriend,
			param = JSONObject.CreateObject().Put("aid", aID)
            .Put("friend_aid", friendAID)
            .Put("op", "accept_friend")
		});
    }

    /// <summary>
    /// Mirrors RequestAcceptFriend with the decline_friend op; the indicator and the stored flag
    /// follow bPopup in the same way.
    /// </summary>
    public void RequestRejectFriend(long aID, long friendAID, bool bPopup = false)
    {
		if (bPopup)
			GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);

		m_bFriendReqPopup = bPopup;
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveRejectFriend,
			param = JSONObject.CreateObject().Put("aid", aID)
            .Put("friend_aid", friendAID)
            .Put("op", "decline_friend")
		});
    }

    /// <summary>
    /// Searches for a player by friendName, and ReceiveFriendSearch takes the reply.
    /// </summary>
    public void RequestFriendSearch(long aID, string friendName)
    {
        GAME.GetInstance().OpenIndicator(INDICATOR_MODE.MIDDLE);
        HttpManager.GetInstance().send2(new WebRequest {
			url = HTTP.URL.REQUEST_FRIEND,
			handler = this.ReceiveFriendSearch,
			param = JSONObject.CreateObject().Put("aid", aID)
            .Put("friend_name", friendName)
            .Put("op", "search_friend")
		});
    }

}
