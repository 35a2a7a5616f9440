/*
 * Sets up iOS in-app purchases and Game Center through the ISN_Singleton managers, and defines the
 * account state class stAccountInfo. InitInAppPurchase registers product ids, attaches static
 * handlers and loads the store. When the store reports success, the localized price of each
 * available product is stored in ApplePriceList under its id. InitGameCenterManager attaches
 * callbacks once and starts Game Center; OnAuthFinished then records authorization and updates the
 * side button UI. stAccountInfo holds currencies, points, VIP data, PvP play counts and
 * per-character item and soul lists, and turns the selected character into CharacterData for
 * spawning.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kept across scene loads by Awake; the Game Center calls check the two flags below before acting.
/// </summary>
public class iOSNativeManager : ISN_Singleton<iOSNativeManager> {
	/// <summary>
	/// Set once InitGameCenterManager has attached its handlers and called Init; it blocks a second
	/// round of subscriptions.
	/// </summary>
	private bool GameCenterIsInitialized;

    /// <summary>
    /// Set only by a successful OnAuthFinished; this class never clears it.
    /// </summary>
    private bool GameCenterIsAuthorized;

    /// <summary>
    /// Filled by OnStoreKitInitComplete through AddPrice; a later price for the same id overwrites
    /// the earlier one.
    /// </summary>
    public Dictionary<string, string> ApplePriceList = new Dictionary<string, string>();

    private void Awake() {
		DontDestroyOnLoad (gameObject);
	}

	public void initNativeManager(){
	}

	public void InitInAppPurchase() {
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_30diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_150diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_300diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_540diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_990diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1490diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1990diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_2490diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_2990diamondproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1monthproduct");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1001");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1002");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1003");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1004");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_1005");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p1");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p2");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p3");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p4");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p5");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p6");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_200");
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId("was_p7");

        // Handlers are attached before LoadStore so that the store's init result reaches
        // OnStoreKitInitComplete.
        IOSInAppPurchaseManager.OnVerificationComplete += HandleOnVerificationComplete;
		IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
		IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
        IOSInAppPurchaseManager.OnRestoreComplete += OnRestoreComplete;

        ISN_Singleton<IOSInAppPurchaseManager>.Instance.LoadStore();
    }

    public void BuyProduct(string productID){
        ISN_Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct(productID);
	}

    /// <summary>
    /// Only logs the transaction state; every state branch is empty, so nothing is granted here.
    /// </summary>
    static void OnTransactionComplete (IOSStoreKitResult result) {
		logger.info("=========== OnTransactionComplete: state: " + result.State.ToString());
		switch(result.State) {
			case InAppPurchaseState.Purchased:
				break;
			case InAppPurchaseState.Failed:
				break;

			case InAppPurchaseState.Restored:
				break;

			case InAppPurchaseState.Deferred:
				break;
		}
    }

    static void OnRestoreComplete (IOSStoreKitRestoreResult res) {
    }
    static void HandleOnVerificationComplete (IOSStoreKitVerificationResponse response) {
    }

    void AddPrice(string id, string price) {
        ApplePriceList[id] = price;
    }

    /// <summary>
    /// A static handler, so it reaches this manager through ISN_Singleton Instance to record
    /// prices; products not marked available get no entry.
    /// </summary>
    static void OnStoreKitInitComplete(ISN_Result result) {
		if(result.IsSucceeded) {

            int cur = 0;
            foreach (IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.instance.Products) {
                if (tpl.IsAvaliable) {
                    cur++;
                    ISN_Singleton<iOSNativeManager>.Instance.AddPrice(tpl.Id, tpl.LocalizedPrice);
                }
            }

            foreach (IOSProductTemplate tpl in ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products) {
				System.Text.StringBuilder finalString = new System.Text.StringBuilder();
				finalString.AppendLine("Id:" + tpl.Id);
				finalString.AppendLine("DisplayName:" + tpl.DisplayName);
				finalString.AppendLine("Description:" + tpl.Description);
				finalString.AppendLine("Price:" + tpl.Price);
				finalString.AppendLine("LocalizedPrice:" + tpl.LocalizedPrice);
				finalString.AppendLine("CurrencySymbol:" + tpl.CurrencySymbol);
				finalString.AppendLine("CurrencyCode:" + tpl.CurrencyCode);
			}
		}
    }

    /// <summary>
    /// Calls Init directly; the authorization flag changes only if InitGameCenterManager has
    /// attached OnAuthFinished.
    /// </summary>
    public void GameCenter_Login(){
		GameCenterManager.Init();
    }

    public bool IsGameCenterAvailable()
    {
        // True only after initialization and a successful authentication.
        return GameCenterIsAuthorized && GameCenterIsInitialized;
    }

    public void GameCenter_ShowBoard(){
        if (GameCenterIsInitialized && GameCenterIsAuthorized) {
		    GameCenterManager.ShowLeaderboards();
        }
    }

	// Game Center
	public void InitGameCenterManager(){
		if (GameCenterIsInitialized) {
			return;
		}
        GameCenterManager.OnAchievementsProgress += HandleOnAchievementsProgress;
		GameCenterManager.OnAchievementsReset += HandleOnAchievementsReset;
		GameCenterManager.OnAchievementsLoaded += OnAchievementsLoaded;
        GameCenterManager.OnScoreSubmitted += OnScoreSubmitted;
        GameCenterManager.OnLeadrboardInfoLoaded += OnLeadrboardInfoLoaded;
        GameCenterManager.OnAuthFinished += OnAuthFinished;

        GameCenterManager.Init();
		// The flag is set as soon as Init is requested, before the authentication result arrives.
		GameCenterIsInitialized = true;
	}

    /// <summary>
    /// Submits 100 only when the stored progress is exactly 0, so an achievement already in
    /// progress or done is not submitted again.
    /// </summary>
    public void CheckAchievementByID(string achieveID)
    {
        if (GameCenterIsInitialized) {
            float progress = GameCenterManager.GetAchievementProgress(achieveID);
            if (progress == 0.0f) {
                GameCenterManager.SubmitAchievement(100, achieveID);
            }
        }
    }

    void OnAchievementsLoaded(ISN_Result result) {
		if(result.IsSucceeded) {

            foreach(GK_AchievementTemplate achievement in GameCenterManager.Achievements) {
			}
		}
	}

    /// <summary>
    /// Detaches itself first, so it runs once per subscription. With no sets it returns; otherwise
    /// it loads board info for the first set only.
    /// </summary>
    void OnLeaderboardSetsInfoLoaded( ISN_Result res ) {
        GameCenterManager.OnLeaderboardSetsInfoLoaded -= OnLeaderboardSetsInfoLoaded;
        if(res.IsSucceeded) {

            foreach(GK_LeaderboardSet leaderBoardSet in GameCenterManager.LeaderboardSets) {
			
            }
		}

		//If number of sets bigger then zero, we can start loading leaderboards
		if(GameCenterManager.LeaderboardSets.Count == 0) {
			return;
		}

		//Loading information about leaderboard inside the set
        GK_LeaderboardSet set = GameCenterManager.LeaderboardSets[0];
		set.OnLoaderboardsInfoLoaded += OnLoaderboardsInfoLoaded;
		set.LoadLeaderBoardsInfo();
    }

	/// <summary>
	/// Detaches from the set that raised the event, so each LoadLeaderBoardsInfo call is handled
	/// once.
	/// </summary>
	void OnLoaderboardsInfoLoaded(ISN_LoadSetLeaderboardsInfoResult res) {
        res.LeaderBoardsSet.OnLoaderboardsInfoLoaded -= OnLoaderboardsInfoLoaded;

        if (res.IsSucceeded) {
            foreach (GK_LeaderBoardInfo leaderBoard in res.LeaderBoardsSet.BoardsInfo) {
            }
        }
    }

    void HandleOnAchievementsReset (ISN_Result obj) {
	}

	void HandleOnAchievementsProgress (GK_AchievementProgressResult result) {
		if(result.IsSucceeded) {
            GK_AchievementTemplate achievment = result.Achievement;
		}
	}

	void OnScoreSubmitted(GK_LeaderboardResult result) {
		if(result.IsSucceeded) {
            GK_Score score = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
		}
	}

    void OnLeadrboardInfoLoaded(GK_LeaderboardResult result) {
        if (result.IsSucceeded) {
            GK_Score score = result.Leaderboard.GetCurrentPlayerScore(GK_TimeSpan.ALL_TIME, GK_CollectionType.GLOBAL);
        }
	}

	/// <summary>
	/// Detaches itself on the first result, whether or not it succeeded.
	/// </summary>
	void OnScoreSubmitted(ISN_Result result) {
        GameCenterManager.OnScoreSubmitted -= OnScoreSubmitted;
        if (result.IsSucceeded) {
		}
	}

    /// <summary>
    /// SideBtnControl may be missing from the scene, so both branches check it; a failed login
    /// leaves GameCenterIsAuthorized as it was and turns the Game Center UI off.
    /// </summary>
    void OnAuthFinished(ISN_Result res) {

        SideBtnControl popup = UnityEngine.Object.FindObjectOfType<SideBtnControl>();

        if (res.IsSucceeded) {
            GameCenterIsAuthorized = true;
            if (popup != null) {
                popup.CheckGameCenterUI();
            }
            
        } else {
            if (popup != null) {
                popup.ForceToDisableGameCenterUI();
            }
        }
    }

    void OnPlayerSignatureRetrieveResult(GK_PlayerSignatureResult result) {
        if (result.IsSucceeded) {
        }
        // Unsubscribes after the first result, whatever its outcome.
        GameCenterManager.OnPlayerSignatureRetrieveResult -= OnPlayerSignatureRetrieveResult;
    }
}

/// <summary>
/// Account-wide values, VIP data and per-character lists. nSelectedCharIndex picks the entry in
/// stCharInfo that most character methods read, so it must be a valid index into that list.
/// </summary>
[System.Serializable]
public class stAccountInfo
{
    public long accountID;
    public int nCash;
    public int nGold;
    public int nHonor;
    public int nStone;
    public int nPvePoint;
    public int nPveMaxPoint;
    public int nPveInitTime;
    public int nPvpPoint;
    public int nPvpMaxPoint;
    public int nPvpInitTime;
    /// <summary>
    /// Keyed by the sub mode cast from each record's PvpType; UpdatePvpPlayCount replaces the whole
    /// entry for that key.
    /// </summary>
    public Dictionary<CALRERO.PLAY_SUB_MODE, scPvpPlayCount> PvPPlayCountDic = new Dictionary<CALRERO.PLAY_SUB_MODE, scPvpPlayCount>();
	public int nMedal;
    public int nAttendanceCount = -1;
    /// <summary>
    /// -1 means no VIP data yet; UpdateVIPInfo does not count the first grade it receives as a
    /// level-up.
    /// </summary>
    public int nVipGrade = -1;
    public int nServerTime;
    public int nCharacterSlot;
    public int nCharacterCnt;
    public int nSelectedCharIndex;
    public int nGuildSkillBuffTime;
    public string strAccountName;
	public List<stCharacterInfo> stCharInfo;
	public List<Soul> stSoulList;

    public List<Soul> stEquipList;
    public List<Soul> SkillEquipList1;
    public List<Soul> SkillEquipList2;
    public List<Soul> SkillEquipList3;

    public List<Soul> SubEquipList1;
    public List<Soul> SubEquipList2;
    public List<Soul> SubEquipList3;
    public List<int> TutorialList;
	public List<long> SelectedCharList;
    public string countryCode;
    public bool bEnableFriendBattle;

	public int ExpeditionPoint;
    public int nStageClearCnt;
    // vip 정보
    public int nVipExp;
    public int nVipTotalExp;
    public bool vipLevelUp;
    public List<int> vipObtainedRewardGradeList;
    public int nFreeBattleGamePoint;
    public int nContributionPoint;
    public int nHonorPoint;
    public int nPartyDungeonPoint;
    public int nCombatPoint;
    public int LOMPoint;
    public int nBlackMarketPoint;
    public long SubscriptionShopId;
    public int SubscriptionLeftDays;
    public long SubscriptionWeekShopId;
    public int SubscriptionWeekLeftDays;

    /// <summary>
    /// Copies the server values; lastStageID goes into nStageClearCnt and overloadPoint into
    /// LOMPoint, and accountID is not set here. VIP data is updated whether or not bLogin is set.
    /// </summary>
    public void SetAccountInfo(int cash,int gold, int honor, int stone, int characterSlot, 
		int characterCnt, int pvePoint, int pveMaxPoint, int pveInitTIme, int pvpPoint, int pvpMaxPoint, 
        int pvpInitTime, int serverTime, int Medal, int lastStageID, JSONObject jvipinfo, int contributionPoint
      , int honorPoint, int partyDungeonPoint, int combatPoint, int blackMarketPoint, int overloadPoint, int expeditionpoint, string accountName="", string countrycode="kr", string friendPvpFlag = "", bool bLogin = true){
		this.nCash = cash;
		this.nGold = gold;
		this.nHonor = honor;
		this.nStone = stone;
		this.nCharacterSlot = characterSlot;
		this.nCharacterCnt = characterCnt;
		this.nPvePoint = pvePoint;
		this.nPveMaxPoint = pveMaxPoint;
		this.nPveInitTime = pveInitTIme;
		this.nPvpPoint = pvpPoint;
		this.nPvpMaxPoint = pvpMaxPoint;
		this.nPvpInitTime = pvpInitTime;
		this.nServerTime = serverTime;
		this.strAccountName = accountName;
        this.countryCode = countrycode;
		this.nMedal = Medal;
		this.nStageClearCnt = lastStageID;
        this.nContributionPoint = contributionPoint;
        this.nHonorPoint = honorPoint;
        this.nPartyDungeonPoint = partyDungeonPoint;
        this.nCombatPoint = combatPoint;
        this.nBlackMarketPoint = blackMarketPoint;
        this.LOMPoint = overloadPoint;
        this.ExpeditionPoint = expeditionpoint;

        UpdateVIPInfo(jvipinfo);

        // On login, the character, soul, tutorial and selected-character lists start over as new
        // empty lists.
        if (bLogin)
		{
            this.stCharInfo.Clear();
			this.stCharInfo = new List<stCharacterInfo>();
			this.stSoulList = new List<Soul>();
            this.TutorialList = new List<int>();
            this.SelectedCharList = new List<long>();

            // Only "Y" or "N" change the friend-battle flag; any other value, including the
            // default "", leaves it as it was.
            if (friendPvpFlag.Equals("Y"))
            {
                this.bEnableFriendBattle = true;
            }
            else if (friendPvpFlag.Equals("N"))
            {
                this.bEnableFriendBattle = false;
            }
        }
	}

    /// <summary>
    /// Once vipLevelUp is set it stays true until ShowVIPLevelUpUI resets it, even if later updates
    /// do not raise the grade. Example: grade 3, then viplevel 4 arrives, so the flag becomes true.
    /// </summary>
    public void UpdateVIPInfo(JSONObject jvipinfo)
    {
        // null 일때는 정보를 업데이트하지 않는다.
        if (jvipinfo != null)
        {
            // OptInt falls back to the current value, so a missing key leaves that field
            // unchanged.
            int newLevel = jvipinfo.OptInt("viplevel", this.nVipGrade);
            int newPoint = jvipinfo.OptInt("vippoint", this.nVipExp);
            int newTotalPoint = jvipinfo.OptInt("totalvippoint", this.nVipTotalExp);

            // vip 레벨 업 체크(처음 로그인시 -1임).
            vipLevelUp = vipLevelUp || (this.nVipGrade != -1 && newLevel > this.nVipGrade);

            this.nVipGrade = newLevel;
            this.nVipExp = newPoint;
            this.nVipTotalExp = newTotalPoint;
        }
    }

    /// <summary>
    /// The sprite name is "icon_vip" plus the grade read from GAME's accountInfo, e.g. grade 5
    /// gives "icon_vip5"; the shop's VIP view is refreshed only while the shop exists.
    /// </summary>
    public void UpdateVIP_UI()
    {
        if (AnimateUI.GetInstance())
        {
            string vipIconStr = "icon_vip" + GAME.GetInstance().accountInfo.nVipGrade;
            AnimateUI.GetInstance().SideFuncBtn.VIPBtn.SetSpriteName(vipIconStr);
            if (AnimateUI.GetInstance().Shop)
            { AnimateUI.GetInstance().Shop.GetComponentInChildren<ShopControl>().UpdateVIPInfo();}
            
        }
    }
    /// <summary>
    /// The popup is created only when AnimateUI exists, but the server notice and chat are sent
    /// either way. The chat text joins name, "VIP" and grade with "@", e.g. "Name@VIP@5". Resetting
    /// the flag means each level-up is announced once.
    /// </summary>
    public void ShowVIPLevelUpUI()
    {
        if (vipLevelUp == true)
        {
            // VIPLevel UP UI 생성
            if (AnimateUI.GetInstance()) { VIPLevelUpControl.Create(AnimateUI.GetInstance().transform, nVipGrade); }
            // VIPLevelUp 정보를 Server에 Send
            NetClient.GetInstance().SendCS_VIP_CHANGE();
            // VIPLevelUp을 모두에게 공지
            NetClient.GetInstance().SendChat(CHAT_TYPE.ITEM, strAccountName + "@" + "VIP" + "@" + nVipGrade, accountID, 0L, null);
            // 다시 초기화
            vipLevelUp = false;
        }
    }

    /// <summary>
    /// Replaces the list's contents with the JSON array's ints in ascending order; a null array
    /// leaves it empty. Example: [5,2,3] becomes [2,3,5].
    /// </summary>
    public void UpdateVipObtainedRewards(JSONObject jvipoptainrewards)
    {
        if(vipObtainedRewardGradeList == null)
        { vipObtainedRewardGradeList = new List<int>(); }        
        int arrLength = jvipoptainrewards != null ? jvipoptainrewards.Count : 0;
        vipObtainedRewardGradeList.Clear();
        for (int i = 0; i < arrLength; i++)
        { vipObtainedRewardGradeList.Add(jvipoptainrewards.GetInt(i)); }
        vipObtainedRewardGradeList.Sort();
    }

    public bool CheckSubscriptionOngoing()
    {
        // Both a nonzero shop id and at least one day left are needed; the weekly check below uses
        // the same rule.
        return (SubscriptionShopId != 0) && SubscriptionLeftDays > 0;
    }

    public bool CheckSubscriptionWeekOngoing()
    {
        return (SubscriptionWeekShopId != 0) && SubscriptionWeekLeftDays > 0;
    }

    public void SetGuildBuffInfo(int nExpBuff = 0, int nSkillBuff = 0) {
        
    }

    #region ==============CASH

    /// <summary>
    /// Only the cash and gold price types are checked; any other type returns false. Example: gold
    /// 100 against a price of 100 gives true.
    /// </summary>
    internal bool _CheckEnoughProperty(CALRERO.eItemBuyPriceType priceType, int value)
    {
        switch (priceType)
        {
            case CALRERO.eItemBuyPriceType.PriceType_PayCash:
                return this.nCash >= value;
            case CALRERO.eItemBuyPriceType.PriceType_PayGold:
                return this.nGold >= value;
        }
        return false;
    }


    #endregion


    /// <summary>
    /// Builds a summary string locally, then calls Dump on each character info and each soul; both
    /// lists must be non-null.
    /// </summary>
    public void Dump()
	{
		string temp = "accountID : " + accountID;
		temp += "nCash : " + nCash;
		temp += "nGold : " + nGold;
		temp += "nPvePoint : " + this.nPvePoint;
		temp += "nPveMaxPoint : " + nPveMaxPoint;
		temp += "nPveInitTime : " + nPveInitTime;
		temp += "nPvpPoint : " + this.nPvpPoint;
		temp += "nPvpMaxPoint : " + nPvpMaxPoint;
		temp += "nPvpInitTime : " + nPvpInitTime;
		temp += "nServerTime : " + nServerTime;	
		temp += "nCharacterSlot : " + nCharacterSlot;
		temp += "nCharacterCnt : " + nCharacterCnt;
		temp += "strAccountName : " + strAccountName;

		foreach(stCharacterInfo charInfo in this.stCharInfo)
		{
			charInfo.Dump();
		}

		foreach(Soul soulInfo in this.stSoulList)
		{
			soulInfo.Dump();
		}
    }

	/// <summary>
	/// Changes the stored selection as a side effect, so later calls such as GetSoulEquipCount use
	/// the new index.
	/// </summary>
	public CharacterData convertCharDataByIndex(int charIndex)
	{
		this.nSelectedCharIndex = charIndex;
		CharacterData charData = convertCharData();
		return charData;
	}

	/// <summary>
	/// Reads the selected character's class, experience, level and equipped god weapon id. Among
	/// equipped items, a weapon fills weaponIDGL and the last weapon seen wins; every other item is
	/// appended to partIDGLs. Souls follow, filtered by the character's nCID.
	/// </summary>
	public CharacterData convertCharData()
	{
		CharacterData charData = new CharacterData();

		charData.code = this.stCharInfo[this.nSelectedCharIndex].nClassType;
		charData.Exp = stCharInfo[this.nSelectedCharIndex].nExp;
		charData.Level = stCharInfo[this.nSelectedCharIndex].nLevel;

        GodWeaponItem equipGodWeapon = stCharInfo[this.nSelectedCharIndex].GetEquipGodWeapon();
        if (equipGodWeapon != null) {
            charData.GodWeaponID = equipGodWeapon.m_iItemID;
        }
        
        foreach (Item item in stCharInfo[this.nSelectedCharIndex].stItemList) // 무기 + 방어구
		{
			if (item.bEqiup == true) 
			{
                if (item.IsWeapon())
				{
					charData.weaponIDGL.ID = item.nItemID;
                    charData.weaponIDGL.GRADE = item.nEnchantGrade;
                    charData.weaponIDGL.LEVEL = item.nEnchantLevel;
				}
				else
				{
					charData.partIDGLs.Add(new IDGL(item.nItemID, item.nEnchantGrade, item.nEnchantLevel, 0));
				}
			}
		}

		foreach (Soul skill in stSoulList) // 매칭되는 Cid의 skill을 옮김
		{
			if (skill.nCID == stCharInfo[this.nSelectedCharIndex].nCID)
			{
                // A soul counts only when it sits in an equip slot above 0; NORMAL cards become
                // active skills and PASSIVE cards passive skills.
                if(skill.nEquipSlot > 0 && skill.eCardType == CALRERO.SLOT_STATE.NORMAL)
				{
                    // A soul fits when its class equals the character's class plus one or is below
                    // 2. Example: a character of class 2 takes souls of class 3, 0 or 1.
                    if (this.stCharInfo[this.nSelectedCharIndex].nClassType == skill.nClassType - 1 || skill.nClassType < 2)
                    {
                        charData.soulSkillIDGLs.Add(new IDGL(skill.nSoulID, skill.nGrade, skill.nLevel, skill.nStarLevel));
                    }
				}
                else if (skill.nEquipSlot > 0 && skill.eCardType == CALRERO.SLOT_STATE.PASSIVE)
                {
                    if (this.stCharInfo[this.nSelectedCharIndex].nClassType == skill.nClassType - 1 || skill.nClassType < 2)
                    {
                        // Passive entries put the star level in the second IDGL position, where
                        // active skills put the grade.
                        charData.passiveSkills.Add(new IDGL(skill.nSoulID, skill.nStarLevel, skill.nLevel, 0));
                    }
                }
            }
		}
		return charData;
	}

	public List<Item> GetEquipItemByCharIndex(int nIndex)
	{
		return this.stCharInfo[nIndex].getEquipItems();
	}

	/// <summary>
	/// In HOME mode, souls are matched to the selected character's nCID; in SCENARIO and GUERILLA,
	/// to the mission's EngageCID. In any other mode the list comes back empty.
	/// </summary>
	public List<Soul> getEquipSoulItems()
	{
		List<Soul> equipSouls = new List<Soul>();
		foreach (Soul soul in this.stSoulList)
		{
			if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
			{
				if (soul.nEquipSlot > 0 && soul.nCID == this.stCharInfo[this.nSelectedCharIndex].nCID)
				{ 
					equipSouls.Add(soul); 
				}
			}
			else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA)
			{
				if (soul.nEquipSlot > 0 && soul.nCID == GAME.GetInstance().missionChecker.EngageCID)
				{ 
					equipSouls.Add(soul); 
				}
			}
		}
		return equipSouls;
	}

	/// <summary>
	/// Returns the first soul whose nSoulSeq matches; with no match the result is a new default
	/// Soul, not null.
	/// </summary>
	public Soul GetSoul(int nSoulSeq)
	{
		Soul _soul = new Soul();
		for (int i = 0; i < this.stSoulList.Count; i++)
		{
			if (this.stSoulList[i].nSoulSeq == nSoulSeq)
			{
				_soul = this.stSoulList[i];
				break;
			}
		}
		return _soul;
	}

	/// <summary>
	/// Counts souls in an equip slot above 0 that belong to the selected character's nCID.
	/// </summary>
	public int GetSoulEquipCount()
	{
		int cnt = 0;
		for (int i = 0; i < this.stSoulList.Count; i++)
		{
			if (this.stSoulList[i].nEquipSlot > 0 && this.stSoulList[i].nCID == this.stCharInfo[this.nSelectedCharIndex].nCID)
			{
				cnt++;
			}
		}
		return cnt;
	}

	public void InitPveTime(int nTime)
	{
		this.nPveInitTime = nTime;
	}

	public void InitPvpTime(int nTime)
	{
		this.nPvpInitTime = nTime;
	}

	/// <summary>
	/// The argument is added, so a negative value lowers the points, e.g. 10 plus -3 gives 7;
	/// SetPvpPoint works the same way.
	/// </summary>
	public void SetPvePoint(int nReduce)
	{
		this.nPvePoint += nReduce;
	}

	public void SetPvpPoint(int nReduce)
	{
		this.nPvpPoint += nReduce;
	}
	public int GetCharMaxLevel()
    {
        // Returns the highest level among all characters, or 0 when there are none.
        int charlevel = 0;
        for (int i = 0; i < stCharInfo.Count; i++)
        {
            if(stCharInfo[i].nLevel > charlevel)
                charlevel = stCharInfo[i].nLevel;
        }
        return charlevel;
    }

    #region ======================PVP
    public void UpdatePvpPlayCount(scPvpPlayCount scData)
    {
        PvPPlayCountDic[(CALRERO.PLAY_SUB_MODE)scData.PvpType] = scData;
    }
    //길드전 카운트는 별도로 온다
    public void InitGuildWarPlayCount()
    {
        // Builds a one-entry record for PvpType 3 with 0 plays out of 5. Storing it through
        // UpdatePvpPlayCount replaces any entry already held for that type.
        scPvpPlayCount scData = new scPvpPlayCount();
        scData.PvpType = 3;
        scData.DataCount = 1;
        scData.PlayCountOfMode = new stUserPlayCount[1];
        scData.PlayCountOfMode[0].MatchType = 3;
        scData.PlayCountOfMode[0].DailyPlayCount = 0;
        scData.PlayCountOfMode[0].DailyPlayLimitCount = 5;

        UpdatePvpPlayCount(scData);
    }
    public void UpdatePvpResetCnt(scPvpPlayCntReset scData)
    {
        // An unknown pvptype is ignored; matching entries are written into the stored
        // PlayCountOfMode array.
        if(PvPPlayCountDic.ContainsKey((CALRERO.PLAY_SUB_MODE)scData.pvptype))
        {
            scPvpPlayCount countData = PvPPlayCountDic[(CALRERO.PLAY_SUB_MODE)scData.pvptype];
            for(int i=0; i< countData.PlayCountOfMode.Length; i++)
            {
                // This compares MapIndex minus 1 with mapindex and writes to the matching entry i.
                if((long)(countData.PlayCountOfMode[i].MapIndex-1) == scData.mapindex)
                {
                    countData.PlayCountOfMode[i].resetcount = (uint)scData.currentresetcount;
                }
            }
        }
    }
    public int GetPvpCurPlayCount(CALRERO.PLAY_SUB_MODE playMode, int mapIndex = 1)
    {
        // Remaining plays are the maximum minus the current count for the map, e.g. 5 - 2 = 3; an
        // unknown mode gives 0.
        if (PvPPlayCountDic.ContainsKey(playMode))
        { return PvPPlayCountDic[playMode].GetMaxPlayCount(mapIndex) - PvPPlayCountDic[playMode].GetCurPlayCount(mapIndex); }
        else
        { return 0; }
    }
    public int GetPvpCurPlayedCountForDailyReward(CALRERO.PLAY_SUB_MODE playMode, int mapIndex = 1)
    {
        if (PvPPlayCountDic.ContainsKey(playMode))
        { return PvPPlayCountDic[playMode].GetCurPlayCount(mapIndex); }
        else
        { return 0; }
    }
    public int GetPvpMaxPlayCount(CALRERO.PLAY_SUB_MODE playMode, int mapIndex = 1)
    {
        if (PvPPlayCountDic.ContainsKey(playMode))
        { return PvPPlayCountDic[playMode].GetMaxPlayCount(mapIndex); }
        else
        { return 0; }
    }
    public bool IsPlayableByPlayCount(CALRERO.PLAY_SUB_MODE playMode, int mapIndex = 1)
    {
        // True only when at least one play remains; an unknown mode is never playable.
        if (PvPPlayCountDic.ContainsKey(playMode))
        { return PvPPlayCountDic[playMode].GetMaxPlayCount(mapIndex) - PvPPlayCountDic[playMode].GetCurPlayCount(mapIndex) > 0; }
        else
        { return false; }
    }
    public uint GetPvpResetCnt(CALRERO.PLAY_SUB_MODE playMode, int mapIndex = 1)
    {
        if (PvPPlayCountDic.ContainsKey(playMode))
        {
            // An unknown mode reports 0 resets.
            return PvPPlayCountDic[playMode].GetResetCount(mapIndex);
        }
        else
        {
            return 0;
        }
    }
    #endregion  

    /// <summary>
    /// Selects the first character whose class matches; with no match the selection stays
    /// unchanged.
    /// </summary>
    public void ChangeSelectedCharByClassCode(int classcode)
    {
        for (int i = 0; i < stCharInfo.Count; i++)
        {
            if (classcode == stCharInfo[i].nClassType)
            {
                nSelectedCharIndex = i;
                break;
            }
        }
    }
}
