/*
 * Keeps the main screen's side menu in step with game state: it sets each button's localized
 * title, shows or hides buttons, and toggles the small "new" markers beside them. Other code
 * reaches it through the static instance. Start fills the titles, picks which buttons are visible
 * and starts a repeating timer. Every five minutes the timer asks the server for fresh flags
 * through CheckNewFlag. RefreshNewFlag then applies the flags to the markers. Any call that
 * changes which buttons are active ends with ArrangeButtons so the grid closes the gaps.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

public class SideBtnControl : MonoBehaviour 
{
	public UIButton FirstBuyList;
	public UIButton RewardListBtn;
	public UIButton AttendanceBtn;
	public UIButton EventBtn;
	public UIButton Group3EventBtn;
	public UIButton LimitShopBtn;
	public UIButton TPShopBtn;
	public UIButton AccountBtn;
	public UIButton TreasureBoxBtn;
	public UIButton TreasureShopBtn;
	public UIButton ShopBtn;
	public UIButton BlackMarketBtn;
	public UIButton FunctionExtendBtn;
	public UIButton RankBtn;
	public UIButton FriendBtn;
	public UIButton MailBtn;
	public UIButton OptionBtn;
	public UIButton ExtendBtn;
	public UIButton GridFuncExtendBtn;
	public UIButton GuildBtn;
	public UIButton SoulBtn;
	public UIButton InventoryBtn;
	public UIButton WeaponBtn;
	public UIButton GodWeaponBtn;
	public UIButton DungeonBtn;
	public UIButton ArenaBtn;
	public UIButton AchievementsBtn;
	public UIButton GuildWarBtn;
	
	public UIButton ChatBtn;
	public UIButton CGPBtn;
	public UIButton VIPBtn;
	public UIButton BattlePowerBtn;
	public UIButton Sevenday;
	public UIButton ShareBtn;
	public UIButton UpdateRewardBtn;
	
	public UIToggle  ReplayKitBtn;
	
	public UISprite EventSprite;
	public Transform FunctionArrow;
	
	public GameObject MissionNew;
	public GameObject RewardExtendNew;
	public GameObject AttendNew;
	public GameObject EventNew;
	public GameObject TreasureNew;
	public GameObject ShopExtendNew;
	public GameObject FunciotnExtendNew;
	public GameObject FriendNew;
	public GameObject MailNew;
	public GameObject GuildNew;
	public GameObject SoulNew;
	public GameObject InventoryNew;
	public GameObject WeaponNew;
	public GameObject AchievementNew;
	public GameObject RankRewardNew;
	public GameObject GodWeaponNew;
	public GameObject BlackMarketObject;
	public GameObject SevenDayNew;
	public GameObject TreasureShopNew;
	
	public GameObject GameCenter;
	
	public GameObject FunctionGroup; 
	public GameObject ContentGroup; 
	public GameObject VIPNewMark; 
	
	public UIGrid ButtonGrid;
	public UIPanel ChatBtnPanel;
	public UIPanel ChatPanel;
	
	public UIToggle function1;
	public UIToggle function2;
	public UISprite GuildWarAlramLock;

	/// <summary>
	/// Set while an instance is enabled; null once it is disabled, so GetInstance callers must
	/// handle null.
	/// </summary>
	private static SideBtnControl _instance = null;

	public static SideBtnControl GetInstance()
	{
		return _instance;
	}

	void OnEnable()
	{
		_instance = this;
	}

	/// <summary>
	/// Cleared only if this object is still the registered one, so an older instance being disabled
	/// cannot unregister a newer one that enabled later.
	/// </summary>
	void OnDisable()
	{
		if(this == _instance)
			_instance = null;
	}

	/// <summary>
	/// Titles are set first. The visibility changes follow, and ArrangeButtons runs last so the
	/// grid lays out only the buttons that ended up active.
	/// </summary>
	void Start()
	{
		InitString();

		if ( GAME.GetInstance().bGroup3EventEnough == true )
		{
			Group3EventBtn.gameObject.SetActive( false );
			// Hiding a button leaves a hole in the side layout, so AnimateUI is asked to rearrange
			// the side buttons right away.
			AnimateUI.GetInstance().ArrangeSideButton();
		}

		GodWeaponBtn.gameObject.SetActive(true);
		TreasureShopBtn.gameObject.SetActive(false);
		TreasureBoxBtn.gameObject.SetActive(true);

		// Both intervals are 300 seconds, so only the first branch runs: one timer with type 1.
		// Separate timers for types 0 and 1 start only when the two values differ.
		int checkTime = 300; 	// 5분
		int checkTime2 = 300;	// 5분

		if(checkTime == checkTime2)
			StartCoroutine(CheckNewFlagTimer(checkTime, 1));
		else
		{
			StartCoroutine(CheckNewFlagTimer(checkTime, 0));
			StartCoroutine(CheckNewFlagTimer(checkTime2, 1));
		}

		if (GAME.GetInstance().bInSevendayEvent == false)
			Sevenday.gameObject.SetActive(false);

		// The account-link button is shown only for platform types NONE, ANDROID_GOOGLE and
		// IOS_GOOGLE; every other platform hides it.
		if (CALRERO.PlatformSupport.PlatformType == PLATFORM_TYPE.NONE ||
			CALRERO.PlatformSupport.PlatformType == PLATFORM_TYPE.ANDROID_GOOGLE ||
			CALRERO.PlatformSupport.PlatformType == PLATFORM_TYPE.IOS_GOOGLE )
			AccountBtn.gameObject.SetActive( true );
		else
			AccountBtn.gameObject.SetActive( false );
		
		CheckGameCenterUI();
		
		function1.gameObject.SetActive(false);
		function2.gameObject.SetActive(false);
		
		
		ArrangeButtons();
	}

	public void CheckGameCenterUI()
	{
		// Hides the first UIButton found under GameCenter. The GameCenter object itself stays
		// active.
		GameCenter.GetComponentInChildren<UIButton>().gameObject.SetActive(false);
	}

	#region 게임센터Btn [GameCenterBtn]
	public void ForceToDisableGameCenterUI()
	{
	}
#endregion

	#region 사이드 버튼 문자열 셋팅 [SideBtnBtn]
	public void InitString()
	{
		FirstBuyList.title.text = Data.GetString_UI("STRING_UI_MAIN_FIRSTPAY");
		RewardListBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_GIFT");
		AttendanceBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_DAILY");
		EventBtn.title.text    = Data.GetString_UI("STRING_UI_MAIN_EVENT");
		Group3EventBtn.title.text    = Data.GetString_UI("STRING_NAMING_FACEBOOK_RACE");
		LimitShopBtn.title.text    = Data.GetString_UI("STRING_UI_Limit");
		ShareBtn.title.text = Data.GetString_UI("STRING_UI_WECHAT_001");
		TreasureShopBtn.title.text = Data.GetString_UI("STRING_UI_GACHASHOP_MAIN");
		TreasureBoxBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_TREASURE");   
		TPShopBtn.title.text   = Data.GetString_UI("STRING_UI_MAIN_TOOLPACKAGE");   
		ShopBtn.title.text   = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_003");
		FunctionExtendBtn.title.text    = Data.GetString_UI("STRING_UI_MAIN_FUNCTION");
		RankBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_RANKING");
		FriendBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_006");
		MailBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_004");
		OptionBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_001");
		GuildBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_TITLE");
		SoulBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_TITLE");
		InventoryBtn.title.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_001");
		WeaponBtn.title.text = Data.GetString_UI("STRING_UI_BAG_CATEGORY_002");
		DungeonBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_ADVENTURE");
		ArenaBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_BATTLE");
		AchievementsBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_002");
		GuildWarBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_BATTLE_PVP_G3VS3");
		Sevenday.title.text = Data.GetString_UI("STRING_UI_7EVENT_TITLE");
		BattlePowerBtn.title.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_BATTLE_POWER");
		
		GodWeaponBtn.title.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_TOWN");
		AccountBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_LINKACCOUNT");
		UpdateRewardBtn.title.text = Data.GetString_NAMING("STRING_NAMING_EVENTGROUP_GENGXIN_TITLE");

		// Builds the VIP icon name from the grade; for example, grade 3 gives "icon_vip3". The
		// name goes to the first child UISprite and also through SetSpriteName.
		StringBuilder sb = new StringBuilder();
		sb.Append("icon_vip").Append(GAME.GetInstance().accountInfo.nVipGrade);
		VIPBtn.GetComponentInChildren<UISprite>().spriteName = sb.ToString();
		VIPBtn.SetSpriteName(sb.ToString(), null, null); 
	}
#endregion

	void RefreshNewSprites()
	{
		AchievementNew.SetActive(GAME.GetInstance().NewAchievement);
		FriendNew.SetActive(GAME.GetInstance().NewFriend);
		MailNew.SetActive(GAME.GetInstance().NewMail);
		
		// The function-extend marker is on whenever the friend or mail marker is on, because those
		// buttons sit inside that group.
		if(FriendNew.activeSelf || MailNew.activeSelf) {
			FunciotnExtendNew.SetActive(true);
		} else if(FriendNew.activeSelf == false && MailNew.activeSelf == false) {
			FunciotnExtendNew.SetActive(false);
		}
	}
	
	#region 업적요청
	void OnClickAchievement()
	{
	}
#endregion

	#region 리더보드요청
	void OnClickLeaderboard()
	{
		return;
	}  
	#endregion
	
	#region CGP요구sent
	void OnClickCGP()
	{ 
		return;
	}
	#endregion



	#region New플래그 체크 [CheckNewFlag]
	public void AllCheckNewFlag()
	{
	}

	/// <summary>
	/// Applies server flags to the markers. Some markers ignore the flags and query managers
	/// directly: inventory, weapon, soul, treasure and god weapon. It ends by re-laying the grid,
	/// because the guild war and other buttons may have changed visibility.
	/// </summary>
	public void RefreshNewFlag(bool bMission, bool bAchive, bool bGift, bool bUser, bool bGuild, bool bMail, bool bFriend, bool bBossRaidActive, bool bBossRaidReward, bool bshop ,bool bBlackMarket, bool bSeven, bool bGuildWar, bool bGachaShop) {
		MissionNew.SetActive(bMission);
		AchievementNew.SetActive(bAchive);
		GuildNew.SetActive(bGuild);
		MailNew.SetActive(bMail);
		FriendNew.SetActive(bFriend);
		RewardExtendNew.SetActive(bGift);
		EventNew.SetActive(bUser);
		ShopExtendNew.SetActive(bshop);
		BlackMarketObject.SetActive(bBlackMarket);
		SevenDayNew.SetActive(bSeven);
		TreasureShopNew.SetActive(bGachaShop);

		if(bBlackMarket == true)
			BlackMarketBtn.title.text = Data.GetString_UI("STRING_UI_MAIN_SHOP_BLACKMARKET");

		if(AttendanceBtn.gameObject.activeSelf) {
			// The attendance marker is updated only while that button is shown and the reward
			// count is within the size of the daily list. It lights when the reward count differs
			// from the daily check count.
			if(GAME.GetInstance().nRewardCheckCount <= GAME.GetInstance().m_kEventDailyList["count_list"].Count) {
				bool bActive = (GAME.GetInstance().nRewardCheckCount != GAME.GetInstance().nDailyCheckCount) ? true : false;
				AttendNew.SetActive(bActive);
			}
		}

		InventoryNew.SetActive(GAME.GetInstance().ItemMgr.CheckNewItemAction(INVEN_TYPE.INVEN_ARMOR));
		WeaponNew.SetActive(GAME.GetInstance().ItemMgr.CheckNewItemAction(INVEN_TYPE.INVEN_WEAPON));
		SoulNew.SetActive(GAME.GetInstance().SoulMgr.CheckNewFlag());

		TreasureNew.SetActive(GachaTraits.IsFreeGachaAvail());
		GodWeaponNew.SetActive(GAME.GetInstance().ItemMgr.IsGodWeaponNewMark());
		AnimateUI.GetInstance().RaidAlarmActive(bBossRaidActive, bBossRaidReward);
		// The guild war button follows bGuildWar but is hidden anyway when the player has no
		// guild. Otherwise, and also when bGuildWar is false, the lock sprite is on while the
		// selected character's level is below the level read from the battle window table.
		GuildWarBtn.gameObject.SetActive(bGuildWar);
		if(bGuildWar==true && GAME.GetInstance().guildInfo.bHaveGuild==false){
			GuildWarBtn.gameObject.SetActive(false);
		}else{
			int eLockCharacterLevel = int.Parse(Data.GetInstance().MAIN_BATTLE_WINDOW_Dic[11][3]);
			if(GAME.GetInstance().getSelectedCharacterInfo().nLevel < eLockCharacterLevel){ 
				GuildWarAlramLock.enabled = true;
			}else if(GAME.GetInstance().getSelectedCharacterInfo().nLevel >= eLockCharacterLevel){
				GuildWarAlramLock.enabled = false;
			}
		}

		bool bNew = false;
		if(bFriend || bMail)
			bNew = true;
		// Recomputed from the raw friend and mail flags, which matches the two markers set above.
		FunciotnExtendNew.SetActive(bNew);

		// Passes the buttons that the tutorial may lock, so locked buttons stay locked after the
		// refresh.
		TutorialManager.GetInstance().CheckLockBtn(TreasureBoxBtn.transform, InventoryBtn.transform, WeaponBtn.transform, AchievementsBtn.transform, ShopBtn.transform, AnimateUI.GetInstance().RaidAlram.transform, GodWeaponBtn.transform);
		
		// The VIP marker lights when fewer grade rewards have been collected than the current
		// grade; for example, grade 5 with 3 rewards collected. A stored "VIPMark" value of 1 or
		// more suppresses it.
		if(GAME.GetInstance().accountInfo.vipObtainedRewardGradeList.Count < GAME.GetInstance().accountInfo.nVipGrade) {
			VIPNewMark.SetActive(true);
			
			int nMark = PlayerPrefs.GetInt("VIPMark", 0);
			if(nMark >= 1) {
				VIPNewMark.SetActive(false);
			}
		}
		else
			VIPNewMark.SetActive(false);
		
		ArrangeButtons();
	}

	public void RefreshNewFlagInven()
	{
		InventoryNew.SetActive(GAME.GetInstance().ItemMgr.CheckNewItemAction(INVEN_TYPE.INVEN_ARMOR));
		WeaponNew.SetActive(GAME.GetInstance().ItemMgr.CheckNewItemAction(INVEN_TYPE.INVEN_WEAPON));
	}
	
	public void ArrangeButtons()
	{
		ButtonGrid.Reposition();
	}
	
	// 매일이벤트 체크
	public void EventCheckNewFlag() {
		// Same rule as the attendance check in RefreshNewFlag. Here the marker is found as child
		// index 2 of the attendance button, so it depends on that child order.
		bool bActive = (GAME.GetInstance().nRewardCheckCount != GAME.GetInstance().nDailyCheckCount) ? true : false;
		AttendanceBtn.transform.GetChild(2).gameObject.SetActive(bActive);
	}
	
	/// <summary>
	/// Loops for as long as the coroutine lives, waiting iCheckTime seconds (300 means five
	/// minutes) between rounds. A round is skipped while AnimateUI reports a pending friend
	/// request. Timer requests pass false for the indicator.
	/// </summary>
	IEnumerator CheckNewFlagTimer(int iCheckTime, int iType)
	{
		while(true)
		{
			yield return new WaitForSeconds(iCheckTime);
			
			if(AnimateUI.GetInstance().IsFriendRequest == false)
				CheckNewFlag(iType, false, true);
		}
	}

	public void CheckNewFlag(int iType, bool bIndicator = true, bool bFlag = false, bool bRun = false)
	{
		// During the tutorial, requests are dropped unless bRun forces them.
		if(TutorialManager.GetInstance().m_bIsTutorial && bRun == false) {
			return;
		}
		// The reply arrives later through the network manager. It uses the account ID, chat
		// channel, flag type and minimum time.
		UINetManager.GetInstance().OnRequestRefreshNewFlag(GAME.GetInstance().accountInfo.accountID, NetClient.GetInstance().chatChannelID, iType, GAME.GetInstance().GetMinTime(), bIndicator);
		BigBenefitShop.BackgroundRetrieveData();
	}
	
	/// <summary>
	/// Shows or hides the share button, then re-lays the grid so its slot opens or closes.
	/// </summary>
	public void CheckFBBtnNewFlag(bool isActive) {
		ShareBtn.gameObject.SetActive(isActive);

		ArrangeButtons();
	}
#endregion
}
