/*
 * Shows one shop at a time, filled from server JSON, and lets the player step left and right
 * between shops, buy reset counts or, in the black market, open soul grinding. InitShopData is the
 * entry point: it caches the JSON, then internal_InitShopData passes the item list to ItemCtrl
 * with an animation mode and runs a per-type setup that fills the title, reset VIP type, allowance
 * and price. Stepping to another shop reuses a cached entry for up to a minute; otherwise
 * RequestCommonShopList fetches it, and RespondCommonShopList reruns the same setup with the mode
 * saved in m_shopResetMode. The black market also keeps a countdown label updated once per second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using CALRERO;
using CALRERO.Attributes;

public class CommonShopMain : MonoBehaviour
{
	public UILabel ResetBtnLavel;
	public UILabel BackBtnLabel;
	public UILabel ResetPrice0;
	public UILabel ResetPrice1;
	public UILabel ResetTimeTitle;

	public UIButton ResetBtn;
	public UIButton BlackMaketResetBtn;
	public UIButton SoulGrindBtn;

	public CommonShopItemControl ItemCtrl;

	public GameObject BlackMarketBtn;
	public GameObject BlackBG;
	public GameObject LeftShopBtn;
	public GameObject RightShopBtn;
	public GameObject DragPanelObj;

	public UIPanel		 DragUIPanel;
	public UILabel		 SubMissonMsgLabel;

	/// <summary>
	/// Reset count already used, read from "currentresetcount" each time a shop's data is applied;
	/// compared against the VIP allowance.
	/// </summary>
	[System.NonSerialized()] public int m_nResetCount;
	/// <summary>
	/// VIP reset allowance of the current shop; InitBlackMarket does not set it, so it keeps the
	/// previous shop's value there.
	/// </summary>
	[System.NonSerialized()] public int m_nMaxCnt;

	/// <summary>
	/// Two-button popup opened last; OnClickCancelBtn destroys it.
	/// </summary>
	GameObject		 TwoBtnPopup;

	/// <summary>
	/// Stays MAX until a per-type init runs.
	/// </summary>
	VIP_TYPE m_eResetType = VIP_TYPE.MAX;
	/// <summary>
	/// Shop currently shown; the arrow buttons change it.
	/// </summary>
	SHOP_TYPE eType;
	/// <summary>
	/// Shop the screen was opened with; the back button uses it even after the arrows have moved
	/// eType.
	/// </summary>
	SHOP_TYPE callbackShopType;
	int		m_nResetPrice;
	int		m_nRemainSec;
	string	m_strRemainTitle;
	Coroutine m_countTimeCo;

	StringBuilder m_strBuild = new StringBuilder();

	/// <summary>
	/// Battle-tab menu pages keyed by MAIN_MODE_ITEM_TYPE value; the first and last keys are the
	/// wrap-around bounds for GetNextShop.
	/// </summary>
	SortedList<int, List<string>> menuPages;
	/// <summary>
	/// Shop JSON keyed by shop type; each entry carries its own "_cacheexpire" stamp.
	/// </summary>
	Dictionary<int,JSONObject> cachedShopData;
	
	/// <summary>
	/// Zero means not captured yet; the positions are captured once so repeated offsets are added
	/// to the originals and do not build up.
	/// </summary>
	Vector3 LeftShopBtnYposbackup = Vector3.zero;
	Vector3 RightShopBtnYposbackup = Vector3.zero;
	/// <summary>
	/// Offset used when ItemCtrl reports no tooltip text, lifting the panel and arrows by 40.
	/// </summary>
	Vector3 ShopBtnMovePos = new Vector3(0f,40f);

	/// <summary>
	/// Flat (shop, menu) pairs: even indexes hold SHOP_TYPE values and odd indexes the matching
	/// menu. FindShopMenuId depends on this layout, and the black market is not listed, so it has
	/// no menu neighbour.
	/// </summary>
	static int[] _ShopMenuMapTable = new int[] {
		(int) SHOP_TYPE.SHOP_GUILD,				(int)MAIN_MODE_ITEM_TYPE.GUILD,
		(int) SHOP_TYPE.SHOP_EXPEDITION,		(int) MAIN_MODE_ITEM_TYPE.EXPEDITION,
		(int) SHOP_TYPE.BATTLE_FREE,			(int)MAIN_MODE_ITEM_TYPE.BATTLE_FREE,
		(int) SHOP_TYPE.SHOP_PARTY,				(int)MAIN_MODE_ITEM_TYPE.BATTLE_PARTY_1,
		(int) SHOP_TYPE.BATTLE_1VS1,			(int)MAIN_MODE_ITEM_TYPE.BATTLE_1VS1,
		(int) SHOP_TYPE.SHOP_LOM,				(int)MAIN_MODE_ITEM_TYPE.BATTLE_LOM,
	};
	
	GameObject m_soulGrind;

	public SHOP_TYPE ShopType { get { return eType; } }
	public GameObject SoulGrindPopup { set { m_soulGrind = value; } }

	/// <summary>
	/// Also sets the wrap point for arrow navigation by loading menuPages before the first
	/// GetNextShop call.
	/// </summary>
	public void InitShopData(JSONObject json, SHOP_TYPE type)
	{
		callbackShopType = type;
		cachedShopData = new Dictionary<int, JSONObject>();

		if(GAME.GetInstance().IsWideScreen == false)
		{
			// 와이드가 아닐경우 대비
			Vector4 clip = DragUIPanel.baseClipRegion;
			// On narrow screens the drag panel clip width is cut to 1150.
			clip.z = 1150;
			DragUIPanel.baseClipRegion = clip;
		}

		menuPages = Data.GetInstance().GetMainMenu( (int) HOME_TAB_TYPE.BATTLE);
		// Caches the initial data first, so returning to this shop within a minute needs no
		// request.
		SetCachedShopData(type, json);
		internal_InitShopData(json, type, ShopResetMode.Change);
		AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
	}

	/// <summary>
	/// Shared by the first open, cache hits and server replies; resetMode only chooses ItemCtrl's
	/// animation.
	/// </summary>
	void internal_InitShopData(JSONObject json, SHOP_TYPE type, ShopResetMode resetMode = ShopResetMode.Normal)
	{
		eType = type;

		m_nResetCount = json.OptInt("currentresetcount");
			
		JSONObject itemlist = json["shopitemlist"];

		switch(resetMode) {
		case ShopResetMode.Normal: ItemCtrl.InitShopItems(itemlist, eType); break;
		case ShopResetMode.Change: ItemCtrl.InitShopItemsWithSliding(itemlist, eType); break;
		case ShopResetMode.Renewal: ItemCtrl.InitShopItemsWithFolding(itemlist, eType); break;
		}
		
		// Captures the arrow positions only the first time, before any offset has moved them.
		if (LeftShopBtnYposbackup == Vector3.zero) {
			LeftShopBtnYposbackup = LeftShopBtn.transform.localPosition;
			RightShopBtnYposbackup = RightShopBtn.transform.localPosition;
		}


		if(ItemCtrl.NoTooltipText){
			StartCoroutine(CoAdjustArrowPosition(ShopBtnMovePos));
		}else{
			StartCoroutine(CoAdjustArrowPosition(Vector3.zero));
		}

		// A type not listed here leaves the title, reset type, allowance and price from the
		// previous shop.
		switch(type)
		{
		case SHOP_TYPE.SHOP_GUILD:				InitGuildShop();				break;
		case SHOP_TYPE.SHOP_EXPEDITION:			InitExpeditionShop();			break;
		case SHOP_TYPE.BATTLE_FREE:				InitFreeBattleShop();			break;
		case SHOP_TYPE.SHOP_PARTY:				InitPartyShop();				break;
		case SHOP_TYPE.BATTLE_1VS1:				Init1vs1BattleShop();			break;
		case SHOP_TYPE.SHOP_LOM:				InitLOMShop();					break;
		case SHOP_TYPE.SHOP_BLACK_MARKET:		InitBlackMarket(json);			break;
		}

		ResetPrice0.text = m_nResetPrice.ToString();

		// The black market skips the count button, the upper point and the arrows; InitBlackMarket
		// hides the arrows itself.
		if (type != SHOP_TYPE.SHOP_BLACK_MARKET)
		{
			SetInitCntBtn(m_nMaxCnt);
			SetUpperPoint(type, true);

			// An arrow is shown only if stepping that way reaches a shop the player meets the
			// requirement for.
			LeftShopBtn.SetActive(GetNextShop(false) == -1 ? false : true);
			RightShopBtn.SetActive(GetNextShop(true) == -1 ? false : true);
		}
	}

	/// <summary>
	/// Waits briefly, then places the panel and arrows at their original positions plus offset,
	/// e.g. a right arrow backed up at (500,0) moves to (500,40) with ShopBtnMovePos.
	/// </summary>
	IEnumerator CoAdjustArrowPosition(Vector3 offset)
	{
		yield return new WaitForSeconds(0.01f);

		DragPanelObj.transform.localPosition = Vector3.zero + offset;
		LeftShopBtn.transform.localPosition = LeftShopBtnYposbackup + offset;
		RightShopBtn.transform.localPosition = RightShopBtnYposbackup + offset;
	}

	/// <summary>
	/// Each per-shop init sets the title, the VIP type whose grade value gives the allowance,
	/// m_nMaxCnt and the ruby reset price.
	/// </summary>
	void InitGuildShop()
	{
		InitString(Data.GetString_UI("STRING_UI_GUILD_SHOP"));
		m_eResetType = VIP_TYPE.SHOPRESET_GUILDSHOP;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_GUILDSHOP, GAME.GetInstance().accountInfo.nVipGrade);
		m_nResetPrice = Data.GetConstInt("DEF_GUILD_SHOP_RESET_COST_RUBY");
	}

	void InitExpeditionShop()
	{
		InitString(Data.GetString_UI("STRING_UI_EXPEDITION_SHOP_TITLE"));
		m_eResetType = VIP_TYPE.SHOPRESET_FELLOWSHOP;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_FELLOWSHOP, GAME.GetInstance().accountInfo.nVipGrade);
		m_nResetPrice = Data.GetConstInt("DEF_EXPEDITION_SHOP_RESET_COST_RUBY");
	}

	void InitFreeBattleShop()
	{
		InitString(Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_SHOP"));
		m_eResetType = VIP_TYPE.SHOPRESET_BATTLE;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_BATTLE, GAME.GetInstance().accountInfo.nVipGrade);
		m_nResetPrice = Data.GetConstInt("DEF_HONOR_SHOP_RESET_COST_RUBY");
	}

	void InitPartyShop()
	{
		InitString(Data.GetString_UI("STRING_UI_3PVE_SHOP_LABEL_TITLE"));
		m_eResetType = VIP_TYPE.SHOPRESET_COOSHOP;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_COOSHOP, GAME.GetInstance().accountInfo.nVipGrade);
		m_nResetPrice = Data.GetConstInt("DEF_3PVE_SHOP_RESET_COST_RUBY");
	}

	void Init1vs1BattleShop()
	{
		InitString(Data.GetString_UI("STRING_UI_1VS1REAL_SHOP"));
		m_eResetType = VIP_TYPE.SHOPRESET_PVPSHOP;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_PVPSHOP, GAME.GetInstance().accountInfo.nVipGrade);

		m_nResetPrice = Data.GetConstInt("DEF_1VS1REAL_RESET_COST_RUBY");
	}

	void InitLOMShop()
	{
		InitString(Data.GetString_UI("STRING_UI_BATTLE_RANKING_SHOP"));
		m_eResetType = VIP_TYPE.SHOPRESET_BATTLE;
		m_nMaxCnt = Data.GetVIPValue(VIP_TYPE.SHOPRESET_BATTLE, GAME.GetInstance().accountInfo.nVipGrade);
		m_nResetPrice = Data.GetConstInt("DEF_EXPEDITION_SHOP_RESET_COST_RUBY");
	}

	/// <summary>
	/// Price comes from the reply's "reset_ruby" and falls back to the constant when the key is
	/// absent; the normal reset button is swapped for the black-market buttons.
	/// </summary>
	void InitBlackMarket(JSONObject json)
	{
		InitString(Data.GetString_UI("STRING_UI_MAIN_SHOP_BLACKMARKET"));
		m_eResetType = VIP_TYPE.SHOPRESET_BLACKMARKET;
		m_nResetPrice = json.OptInt("reset_ruby", Data.GetConstInt("DEF_BLACKMARKET_SHOP_RESET_COST_RUBY"));

		BlackMarketBtn.SetActive(true);
		ResetBtn.gameObject.SetActive(false);

		var open_blackmarket_1 = Data.GetVIPValue(VIP_TYPE.SHOP_OPEN_BLACKMARKET_1, GAME.GetInstance().accountInfo.nVipGrade);
		var open_blackmarket_2 = Data.GetVIPValue(VIP_TYPE.SHOP_OPEN_BLACKMARKET_2, GAME.GetInstance().accountInfo.nVipGrade);
		// When both VIP values are positive, the reset-time title wins because it is assigned
		// second.
		if (open_blackmarket_1 > 0) m_strRemainTitle = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_CLOSE_TIME");
		if (open_blackmarket_2 > 0) m_strRemainTitle = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_RESET_TIME");

		ResetPrice1.text = m_nResetPrice.ToString();

		SoulGrindBtn.title.text = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_SOUL_DISASSEMBLE");
		BlackMaketResetBtn.title.text = Data.GetString_UI("STRING_UI_SHOP_BLACKMARKET_RESET");

		m_nRemainSec = json.GetInt("shopremainsec");

		LeftShopBtn.SetActive(false);
		RightShopBtn.SetActive(false);

		// time count
		if (m_countTimeCo != null) StopCoroutine(m_countTimeCo);
		// A zero delay fills the label on the next frame instead of after a second.
		m_countTimeCo = StartCoroutine(CoCountTime(0.0f));
	}

	void InitString(string title)
	{
		ResetBtnLavel.text = Data.GetString_UI("STRING_UI_GUILD_SHOP_RESET");
		if(SubMissonMsgLabel){
			SubMissonMsgLabel.text = Data.GetString_UI("STRING_UI_CHONGZHI");
		}
		BackBtnLabel.text = title;
	}

	/// <summary>
	/// With bOpen true the upper bar shows the shop's point; with false it restores the point group
	/// that belongs to shoptype. Does nothing when there is no upper bar.
	/// </summary>
	void SetUpperPoint(SHOP_TYPE shoptype, bool bOpen)
	{
		UpperBtnControl upperCtrl = AnimateUI.GetInstance().HomeUpperBtn;

		if(upperCtrl == null)
			return;

		if(bOpen == true)
		{
			upperCtrl.SetCommonShopPoint(shoptype);
		}
		else if(bOpen == false)
		{
			switch(shoptype)
			{
			case SHOP_TYPE.SHOP_GUILD :			upperCtrl.SetContributionPointGroup();		break;
			case SHOP_TYPE.SHOP_EXPEDITION :	upperCtrl.SetExpeditionPointBtns();			break;
			case SHOP_TYPE.BATTLE_FREE :		upperCtrl.SetFreePointBtns();				break;
			case SHOP_TYPE.SHOP_PARTY :			upperCtrl.SetPartyPointBtns();				break;
			case SHOP_TYPE.BATTLE_1VS1 :		upperCtrl.Set1vs1PointBtns();				break;
			case SHOP_TYPE.SHOP_LOM :			upperCtrl.SetLOMPointBtns();				break;
			case SHOP_TYPE.SHOP_BLACK_MARKET :	upperCtrl.SetBlackMarketPoint();			break;
			}
		}
	}

	[UsedImplicitly]
	public void OnClickBackBtn()
	{
		// Restores the upper bar for the shop originally opened, not the one currently shown.
		SetUpperPoint(callbackShopType, false);
		AnimateUI.GetInstance().CloseCommonShop(callbackShopType);
	}

	/// <summary>
	/// Called after a purchase; marks the item sold and drops this shop's cache so the next visit
	/// fetches fresh data.
	/// </summary>
	public void UpdateShopData(int shopitemid)
	{
		// NOTE: 새로고침 요청은 여기서 하지 말것!!!
		
		// 지금샵 장비버튼 일때는ID를 안보낸다.(장비구매 -> 새로고침 -> 아이템 구매 의 상황때문에 예외처리)
		if (shopitemid != 0) ItemCtrl.SetSoldOut(shopitemid);

		SetUpperPoint(eType, true);

		// 캐시
		cachedShopData.Remove((int)eType);
	}

	[UsedImplicitly]
	public void OnClickResetBtn()
	{
		// Remaining resets = grade allowance minus used; e.g. allowance 3, used 1 gives 2, so the
		// confirm popup opens. At 0 or below the player is pointed elsewhere.
		if (Data.GetVIPValue(m_eResetType, GAME.GetInstance().accountInfo.nVipGrade) - m_nResetCount > 0)
		{
			ResetCount();
		}
		else
		{
			// The top VIP grade equals the dictionary count minus one; at that grade no upgrade is
			// possible, so only an error popup is shown.
			if (Data.GetInstance().VIP_LEVEL_Dic.Count - 1 == GAME.GetInstance().accountInfo.nVipGrade)
			{
				PopupControl popup = PopupControl.OneButton(gameObject.transform);
				popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_ERROR_11");
				return;
			}
			else
			{
				string strMsg = string.Empty;
				
				// VIP 레벨 인 경우는 VIP Tab의 VIP 레벨 업을 유도
				if (GAME.GetInstance().accountInfo.nVipGrade > 0)
				{
					strMsg = Data.GetString_MSG("STRING_MSG_ALERT_RESET_COUNT_SHORTFALL");
				}
				// VIP 레벨이 아닌 경우는 프리미엄 상점 탭으로 유도
				else
				{
					strMsg = Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", 1);
				}
				
				// Confirm leads to the ruby tab of the main shop.
				PopupControl pc = PopupControl.TwoButton(AnimateUI.GetInstance());
				pc.Message = strMsg;
				pc.SetConfirmBtn(OnShopToMainShop, Data.GetString_UI("STRING_UI_SHOP_CHARGE_TAB"));
				pc.SetCancelBtn(OnClickCancelBtn);
				TwoBtnPopup = pc.gameObject;				
			}
		}
		
		
	}

	public void OnShopToMainShop()
	{
		BlackBG.SetActive(false);
		AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
	}

	/// <summary>
	/// If the soul sequence check fails, it only requests the soul list with a refresh delay type
	/// and returns without opening the popup.
	/// </summary>
	[UsedImplicitly]
	public void OnClickSoulGrind()
	{
		if (!GAME.GetInstance().SoulMgr.CheckSoulSeq())
		{
			GAME.GetInstance().SoulMgr.DelayType = SOUL_DELAY_TYPE.REFRESH_SOULSEQ;
			UINetManager.GetInstance().RequestSoulList(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
			return;
		}

		// Loads the grind UI as a child at unit scale and the local origin, and keeps it in
		// m_soulGrind.
		GameObject go = (GameObject)ResManager.Instance.Load("UI/UI_SoulGrind");
		go.transform.parent = gameObject.transform;
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.zero;
		go.GetComponent<SoulGrindControl>().InitSoulGrind();
		m_soulGrind = go;
	}

	public void ResetCount()
	{
		// Message 설정
		PopupControl popup = PopupControl.TwoButton(AnimateUI.GetInstance());
		// Message arguments are price, remaining resets and allowance; e.g. price 50, allowance 3,
		// used 1 gives (50, 2, 3).
		popup.Message = Data.GetString_MSG("STRING_MSG_FREEFORALL_SHOP_RESET_DESC", m_nResetPrice, Data.GetVIPValue(m_eResetType, GAME.GetInstance().accountInfo.nVipGrade) - m_nResetCount, Data.GetVIPValue(m_eResetType, GAME.GetInstance().accountInfo.nVipGrade));
		popup.SetConfirmBtn(OnRequestResetShop, Data.GetString_UI("STRING_UI_1VS1REAL_RESET"));
		popup.SetCancelBtn(OnClickCancelBtn);
		TwoBtnPopup = popup.gameObject;
	}

	[UsedImplicitly]
	public void OnRequestResetShop()
	{
		// Sends the reset for the shop currently shown and closes the confirm popup; the list
		// itself is not refreshed here.
		UINetManager.GetInstance().OnRequestShopBuyCountReset(GAME.GetInstance().accountInfo.accountID, eType);
		OnClickCancelBtn();
	}

	[UsedImplicitly]
	public void OnResetGuildShop()
	{
		// Always resets the guild shop, whatever eType is.
		UINetManager.GetInstance().OnRequestShopBuyCountReset(GAME.GetInstance().accountInfo.accountID, SHOP_TYPE.SHOP_GUILD);
		OnClickCancelBtn();
	}

	[UsedImplicitly]
	public void OnResetExpeditionShop()
	{
		// Always resets the expedition shop, whatever eType is.
		UINetManager.GetInstance().OnRequestShopBuyCountReset(GAME.GetInstance().accountInfo.accountID, SHOP_TYPE.SHOP_EXPEDITION);
		OnClickCancelBtn();
	}

	[UsedImplicitly]
	public void OnClickCancelBtn()
	{
		DestroyObject(TwoBtnPopup);
		TwoBtnPopup = null;
	}

	/// <summary>
	/// With the flag false, maps a shop to its menu by matching even slots and returning the next
	/// odd slot; with true, the reverse. Returns -1 when there is no match, e.g. for the black
	/// market.
	/// </summary>
	static int FindShopMenuId(int shop_or_menu, bool MenuToShop_IfTrue_Or_ShopToMenu)
	{
		int i;
		for (i = 0; i < _ShopMenuMapTable.Length; i += 2)
		{
			int from = (MenuToShop_IfTrue_Or_ShopToMenu ? i + 1 : i);
			int to = (MenuToShop_IfTrue_Or_ShopToMenu ? i : i + 1);

			if (_ShopMenuMapTable[from] == shop_or_menu)
			{
				return _ShopMenuMapTable[to];
			}
		}
		return -1;
	}

	/// <summary>
	/// Steps the menu enum one value at a time, wrapping between the first and last keys, for at
	/// most Count-1 steps. It returns the first menu that passes CheckMenuRequirement and maps to a
	/// shop, or -1.
	/// </summary>
	int GetNextShop(bool next)
	{
		int current_menu = FindShopMenuId((int) eType, false);
		if (current_menu == -1)	 return -1;

		MAIN_MODE_ITEM_TYPE menu = (MAIN_MODE_ITEM_TYPE) current_menu;
		// Requires menuPages to have at least one entry, or Keys[0] throws.
		MAIN_MODE_ITEM_TYPE first = (MAIN_MODE_ITEM_TYPE) menuPages.Keys[0];
		MAIN_MODE_ITEM_TYPE last = (MAIN_MODE_ITEM_TYPE) menuPages.Keys[menuPages.Count - 1];
		int i;
		for (i = 0; i < menuPages.Count - 1; i++)
		{
			if (next)
			{
				menu = menu + 1;
			}
			else
			{
				menu = menu - 1;
			}

			if (menu < first)
			{
				menu = last;
			}

			if (menu > last)
			{
				menu = first;
			}

			if (CheckMenuRequirement(menu))
			{
				int shop = FindShopMenuId((int) menu, true);
				if (shop != -1)
				{
					return shop;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// The required level is the fourth column of the menu's row; a missing row or a failed parse
	/// gives -1, which always fails. The guild menu needs level 0 but also needs guild membership.
	/// </summary>
	bool CheckMenuRequirement(MAIN_MODE_ITEM_TYPE menutype)
	{
		List<string>	lst;
		int needlv = -1;
		if (Data.GetInstance().MAIN_BATTLE_WINDOW_Dic.TryGetValue((int) menutype, out lst))
		{
			needlv = SafeConvert.ToInt32(lst[3], -1);
		}

		// 길드 샵에서는 하우스 탭 상점 버튼(길드샵)이 안보이므로 
		// 레벨제한으로 이동하는 상점이 활성화되지 않아야 된다
		if(menutype == MAIN_MODE_ITEM_TYPE.GUILD) needlv = 0;

		// 현재는 '길드 상점'만 길드가입 여부 체크!!
		if (menutype == MAIN_MODE_ITEM_TYPE.GUILD && GAME.GetInstance().guildInfo.bHaveGuild == false) return false;

		int selChar = GAME.GetInstance().GetCharacterByLevel(true);		// True: 레벨반환, False: 간지반환
		// Compares against the level of the character index returned by GetCharacterByLevel(true).
		return (needlv != -1 && GAME.GetInstance().accountInfo.stCharInfo[selChar].nLevel >= needlv);
	}

	/// <summary>
	/// eType is set before loading, so a later server reply is applied to the new shop.
	/// </summary>
	void ChangeShop(bool next)
	{
		int shop = GetNextShop(next);
		if (shop != -1)
		{
			eType = (SHOP_TYPE) shop;

			JSONObject cache = GetCachedShopData(eType);
			if (cache != null)
			{
				// 있으면
				internal_InitShopData(cache, eType, ShopResetMode.Change);
			}
			else
			{
				// Saves the slide mode for RespondCommonShopList to use when the reply arrives.
				m_shopResetMode = ShopResetMode.Change;
				// 없으면
				RequestCommonShopList(GAME.GetInstance().accountInfo.accountID, eType);
			}
			
			// Runs after a cache hit's init, so the arrow states just computed are the ones
			// restored.
			StartCoroutine(CoHideArrowButton());
		}
	}

	IEnumerator CoHideArrowButton()
	{
		// 상점 슬라이딩이 끝날 때 까지만 화살표 버튼 숨기기
		bool left = LeftShopBtn.activeSelf;
		// Records each arrow's state when the coroutine starts and restores it after 0.5 s.
		bool right = RightShopBtn.activeSelf;
		LeftShopBtn.SetActive(false);
		RightShopBtn.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		LeftShopBtn.SetActive(left);
		RightShopBtn.SetActive(right);
	}

	/// <summary>
	/// Expired entries are removed on lookup, so a hit is always under a minute old.
	/// </summary>
	JSONObject GetCachedShopData(SHOP_TYPE shoptype)
	{
		JSONObject data;
		if (cachedShopData.TryGetValue((int) shoptype, out data))
		{
			if (Time.realtimeSinceStartup >= data.OptInt("_cacheexpire"))
			{
				cachedShopData.Remove((int) shoptype);
				data = null;
			}
		}
		return data;
	}

	void SetCachedShopData(SHOP_TYPE shoptype, JSONObject json)
	{
		if (json == null)
		{
			cachedShopData.Remove((int) shoptype);
			return;
		}

		cachedShopData[(int) shoptype] = json;
		// Stamps the expiry as whole seconds in the JSON itself; e.g. at 125.7 s it stores
		// (int)185.7 = 185.
		json.Put("_cacheexpire", (int)(Time.realtimeSinceStartup + 60f));		// one minute
	}

	[UsedImplicitly]
	public void OnLeftShopBtn()
	{ 
		ChangeShop(false);
	}

	[UsedImplicitly]
	public void OnRightShopBtn()
	{ 
		ChangeShop(true);
	}

	/// <summary>
	/// Only ever raises the title alpha: when the allowance is positive and fully used, or when it
	/// is 0. Negative values show nothing.
	/// </summary>
	private void SetInitCntBtn(int nCnt)
	{
		// -1일 때는 표시 안함
		if (nCnt > 0)
		{
			if (m_nResetCount >= nCnt)
			{
				ResetBtn.title.alpha = 1.0f;
			}
		}
		// 0일 때는 초기화 불가 표시
		else if (nCnt == 0)
		{
			ResetBtn.title.alpha = 1.0f;
		}
	}

	/// <summary>
	/// Drops the cache; the black market refetches its list with the fold animation, while other
	/// shops reset their items locally.
	/// </summary>
	public void ResetCommonShop()
	{
		// Reset Button
		SetInitCntBtn(m_nMaxCnt);
	
		// 캐시초기화
		SetCachedShopData(eType, null);
		if (eType == SHOP_TYPE.SHOP_BLACK_MARKET)
		{
			m_shopResetMode = ShopResetMode.Renewal;
			RequestCommonShopList(GAME.GetInstance().accountInfo.accountID, SHOP_TYPE.SHOP_BLACK_MARKET);
		}
		else
		{
			ItemCtrl.ResetItem();
		}
	}

	/// <summary>
	/// Formats m_nRemainSec as "title HH:MM:SS"; e.g. 3725 gives 01:02:05. TimeSpan.Hours leaves
	/// out whole days, so 90000 shows 01:00:00.
	/// </summary>
	IEnumerator CoCountTime(float fTime)
	{
		yield return new WaitForSeconds(fTime);

		// Clears the shared builder before reuse.
		m_strBuild.Remove(0, m_strBuild.Length);

		System.DateTime dtDateTime = DateTime.Now.AddSeconds(m_nRemainSec);
		TimeSpan timeSpan = dtDateTime - DateTime.Now;
		m_strBuild.Append(m_strRemainTitle).Append(" ").Append(timeSpan.Hours.ToString().PadLeft(2, '0')).Append(":");
		m_strBuild.Append(timeSpan.Minutes.ToString().PadLeft(2, '0')).Append(":");
		m_strBuild.Append(timeSpan.Seconds.ToString().PadLeft(2, '0'));

		ResetTimeTitle.text = m_strBuild.ToString();

		m_nRemainSec--;

		// Each tick starts a new coroutine to schedule the next one, so the countdown runs for as
		// long as this component is active. Calling InitBlackMarket a second time stops the
		// running chain before starting a new one.
		m_countTimeCo = StartCoroutine(CoCountTime(1.0f));
	}

	/// <summary>
	/// Normal redraws plainly, Change slides, Renewal folds.
	/// </summary>
	enum ShopResetMode { Normal, Change, Renewal }

	void RequestCommonShopList(long aid, SHOP_TYPE shoptype)
	{
		// Shows a screen indicator while the shop_list request carries the account and shop type.
		GAME.GetInstance().OpenIndicator(CALRERO.LoadingType.SCREEN);
		HttpManager.GetInstance().send2(new WebRequest() {
			url = HTTP.URL.REQUEST_SHOP,
			handler = RespondCommonShopList,
			param = JSONObject.CreateObject().Put ("op", "shop_list").Put("aid", aid).Put("shoptype", (int) shoptype),
		});
	}

	/// <summary>
	/// Set just before a request and set back to Normal once the reply has been applied.
	/// </summary>
	ShopResetMode m_shopResetMode = ShopResetMode.Normal;

	void RespondCommonShopList(WebRequest data)
	{
		// On an error the reply is dropped and the cache and view stay as they were.
		if (HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		JSONObject json = data.result;

		// Caches under eType as it is when the reply arrives, not necessarily the type that was
		// requested.
		SetCachedShopData(eType, json);
		internal_InitShopData(json, eType, m_shopResetMode);
		m_shopResetMode = ShopResetMode.Normal;
	}
}
