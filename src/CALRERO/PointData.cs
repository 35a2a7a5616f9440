/*
 * Keeps a bar of child UILabels in step with the values in GAME.GetInstance().accountInfo, and
 * runs the quick-purchase flow for keys, tickets and gold. PointSetup finds labels by GameObject
 * name, caches the four key and ticket labels and fills the others. PointUpdate and PointUpdateAll
 * later rewrite labels by name. All three end by calling SetKeyValue, which needs the labels
 * PointSetup cached. A quick buy passes through AskQuickBuy, a purchase popup and a server
 * request. The response handler then writes the new count into accountInfo and raises the
 * QuickBuyInfo buy count.
 */
using UnityEngine;
using CALRERO;
using CALRERO.Attributes;
using SimpleJSON;

/// <summary>
/// Large values are clipped for display: most counters read "+999999" above 999999, and cash and
/// gold are shortened by MakeReadableUnit.
/// </summary>
public class PointData : MonoBehaviour {
    #region public 멤버 변수
    /// <summary>
    /// Icon and value that InitCommonShopPoint sets for the selected shop's currency.
    /// </summary>
    public UISprite CommonPointIcon;
    public UILabel CommonShopPoint;
	public UIButton CashBtn;		
	public UIButton GoldBtn;		
	/// <summary>
	/// KeyBtn and TicketBtn gate SetKeyValue: when either is null or its GameObject is inactive,
	/// the matching key or ticket texts are not refreshed.
	/// </summary>
	public UIButton TicketBtn;		
	public UIButton KeyBtn;
    public UIButton GameGuideBtn;
	#endregion

    #region private 멤버 변수
	/// <summary>
	/// Cached by PointSetup from children named "Key" and "Ticket"; they stay null until PointSetup
	/// has run.
	/// </summary>
	private UILabel m_PvePoint;
	private UILabel m_PvpPoint;
	
	/// <summary>
	/// Cached from "KeyChargeTime" and "TicketChargeTime"; SetKeyValue writes the refill countdown
	/// into them.
	/// </summary>
	private UILabel m_RemainderPveTime;
	private UILabel m_RemainderPvpTime;

    /// <summary>
    /// Popup opened by the quick-buy flow; while it still exists, no second purchase popup is
    /// opened.
    /// </summary>
    private GameObject m_popup = null;

	/// <summary>
	/// Rule page set by PointSetup or GuideType and passed to the guide window in OnClickGameGuide.
	/// </summary>
	private COMMON_RULE_TYPE m_eGuideType;
	#endregion

    #region Getter & Setter
	public COMMON_RULE_TYPE GuideType{
		get{return m_eGuideType;}
		set{m_eGuideType = value;}
	}
	#endregion

	/**
	 *	@brief 메인(포인트) 설정
	 *	@param iType
	 */
	public void SetKeyValue(int iType, bool bValue)
	{
		// iType 0 refreshes the key pair (nPvePoint) and 1 the ticket pair (nPvpPoint); any other
		// value changes nothing.
		if(iType == 0) //page = KeyChargeTime
		{
			// Skipped when the key button is missing or hidden, so a bar without that button never
			// touches m_PvePoint.
			if(KeyBtn == null || !KeyBtn.gameObject.activeSelf) return;
			
			// bValue only controls the "current/max" text, e.g. 7 and 20 give "7/20"; the
			// countdown below is always recomputed.
			if(bValue) { 
				var sb = new System.Text.StringBuilder();
				sb.Append(GAME.GetInstance().accountInfo.nPvePoint).Append("/").Append(GAME.GetInstance().accountInfo.nPveMaxPoint);
				m_PvePoint.text = sb.ToString();
			}
			
			// At or over the cap the countdown text is cleared instead of showing a timer.
			if(GAME.GetInstance().accountInfo.nPvePoint >= GAME.GetInstance().accountInfo.nPveMaxPoint) {
				m_RemainderPveTime.text = string.Empty;
			}
			else {   
				// nPveInitTime is split into minutes and seconds, e.g. 125 gives 2 and 5, shown as
				// "02:05".
				int min,sec;
				
				if(GAME.GetInstance().accountInfo.nPveInitTime <= 60) {
					min = GAME.GetInstance().accountInfo.nPveInitTime / 60;
					sec =  GAME.GetInstance().accountInfo.nPveInitTime % 60;
				}
				else {
					min = GAME.GetInstance().accountInfo.nPveInitTime / 60;
					sec =  GAME.GetInstance().accountInfo.nPveInitTime % 60;
				}
				
				m_RemainderPveTime.text = string.Format("{0:00}:{1:00}",min,sec);
			}
		}
		else if(iType == 1) //page = TicketChargeTime
		{
			// Same gate as the key branch, on the ticket button.
			if(TicketBtn == null || !TicketBtn.gameObject.activeSelf) return;
			
			if(bValue) { 
				var sb = new System.Text.StringBuilder();
				sb.Append(GAME.GetInstance().accountInfo.nPvpPoint).Append("/").Append(GAME.GetInstance().accountInfo.nPvpMaxPoint);
				m_PvpPoint.text = sb.ToString();
			}
			
			// Same rule as the key branch: at or over nPvpMaxPoint the timer is cleared, otherwise
			// nPvpInitTime is shown as mm:ss.
			if(GAME.GetInstance().accountInfo.nPvpPoint >= GAME.GetInstance().accountInfo.nPvpMaxPoint) {
				m_RemainderPvpTime.text = string.Empty;
			}
			else {
				int min, sec;
				
				if(GAME.GetInstance().accountInfo.nPvpInitTime <= 60) {
					min = GAME.GetInstance().accountInfo.nPvpInitTime / 60;
					sec =  GAME.GetInstance().accountInfo.nPvpInitTime % 60;
				}
				else {
					min = GAME.GetInstance().accountInfo.nPvpInitTime / 60;
					sec =  GAME.GetInstance().accountInfo.nPvpInitTime % 60;
				}
				
				m_RemainderPvpTime.text = string.Format("{0:00}:{1:00}", min, sec);
			}
		}
	}

    /// <summary>
    /// 포인트 설정
    /// </summary>
    public void PointSetup(COMMON_RULE_TYPE _eType = COMMON_RULE_TYPE.MAIN)
    {
        // Stored first so OnClickGameGuide opens the page for the screen that set up this bar.
        m_eGuideType = _eType;

        // GetComponentsInChildren without includeInactive skips labels on inactive objects, so
        // those are neither cached nor filled; a label on this object itself is included.
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();
        for (int i = 0; i < labels.Length; ++i)
        {
            // Labels match on their GameObject name, case-sensitive. The four key and ticket
            // labels are only cached here and get their text later from SetKeyValue.
            if (labels[i].name.Equals("Key"))               m_PvePoint = labels[i];
            else if (labels[i].name.Equals("KeyChargeTime"))    m_RemainderPveTime = labels[i];
			else if (labels[i].name.Equals("Ticket"))       m_PvpPoint = labels[i];
			else if (labels[i].name.Equals("TicketChargeTime")) m_RemainderPvpTime = labels[i];
            else if (labels[i].name.Equals("Cash"))         labels[i].text = MakeReadableUnit(GAME.GetInstance().accountInfo.nCash, 999999, 99999999);
            else if (labels[i].name.Equals("Gold"))
            {
                // The shown gold subtracts SkillSoulLevelUpGoldStack when it is positive, e.g.
                // 50000 gold with a stack of 3000 shows 47000; accountInfo.nGold itself is not
                // changed.
                int gold = GAME.GetInstance().accountInfo.nGold;
                if (GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack > 0)
                {
                    gold -= GAME.GetInstance().SoulMgr.SkillSoulLevelUpGoldStack;
                }

                // Gold gets higher thresholds than cash: only above 9999999 is it shown in units
                // of 10000, capped at 999999999.
                labels[i].text = MakeReadableUnit(gold, 9999999, 999999999);
            }
            else if (labels[i].name.Equals("Honor"))        
            {
                // Values above 999999 read "+999999"; the same clamp repeats for most counters
                // below.
                if (GAME.GetInstance().accountInfo.nHonor > 999999)
                {
                    labels[i].text = "+999999";
                }
                else
                {
                    labels[i].text = GAME.GetInstance().accountInfo.nHonor.ToString();
                }
            }
            else if (labels[i].name.Equals("Medal"))        
            {
                // Medals clamp to the DEF_GUILD_G3VS3_MAXMEDAL constant and are always shown
                // against it, e.g. with a cap of 30, 35 medals read "30 / 30".
                if (GAME.GetInstance().accountInfo.nMedal > Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL"))
                {
                    labels[i].text = Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL") + " / " + Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL");
                }
                else
                {
                    labels[i].text = GAME.GetInstance().accountInfo.nMedal.ToString() + " / " + Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL");
                }
            }
			else if (labels[i].name.Equals("Stone"))        
			{
				if (GAME.GetInstance().accountInfo.nStone > 999999){
					labels[i].text = "+999999";
				}
				else{
					labels[i].text = GAME.GetInstance().accountInfo.nStone.ToString();
				}
			}
			else if (labels[i].name.Equals("PassCount"))        
			{
				// The pass count is shown out of a fixed 3 and clipped there, after the text from
				// STRING_UI_DAYDUNGEON_SUCCESS_NO.
				if (GAME.GetInstance().WeekdayDungeonPassCount > 3){
					labels[i].text = Data.GetString_UI("STRING_UI_DAYDUNGEON_SUCCESS_NO")+": 3 / 3";
				}
				else{
					labels[i].text = Data.GetString_UI("STRING_UI_DAYDUNGEON_SUCCESS_NO")+": "+GAME.GetInstance().WeekdayDungeonPassCount+" / 3";
				}
			}
			else if (labels[i].name.Equals("Expedition"))        
			{
				if (GAME.GetInstance().accountInfo.ExpeditionPoint > 999999){
					labels[i].text = "+999999";
				}
				else{
					labels[i].text = GAME.GetInstance().accountInfo.ExpeditionPoint.ToString();
				}
			}
			else if (labels[i].name.Equals("LOM"))        
			{
				if (GAME.GetInstance().accountInfo.LOMPoint > 999999){
					labels[i].text = "+999999";
				}
				else{
					labels[i].text = GAME.GetInstance().accountInfo.LOMPoint.ToString();
				}
			}
            else if (labels[i].name.Equals("Contribution"))        
            {
                if (GAME.GetInstance().accountInfo.nContributionPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nContributionPoint.ToString();
                }
            }
            else if (labels[i].name.Equals("DonationPoint"))        
            {
                if (GAME.GetInstance().accountInfo.nContributionPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nContributionPoint.ToString();
                }
            }
            else if (labels[i].name.Equals("CombatPoint"))        
            {
                if (GAME.GetInstance().accountInfo.nCombatPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nCombatPoint.ToString();
                }
            }
            else if (labels[i].name.Equals("HonorPoint"))        
            {
                if (GAME.GetInstance().accountInfo.nHonorPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nHonorPoint.ToString();
                }
            }
            else if (labels[i].name.Equals("PartyPoint"))        
            {
                if (GAME.GetInstance().accountInfo.nPartyDungeonPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nPartyDungeonPoint.ToString();
                }
            }
            // 소울 더스트 (암시장 포인트)
			else if (labels[i].name.Equals("SoulDust"))        
			{
                if (GAME.GetInstance().accountInfo.nBlackMarketPoint > 999999){
                    labels[i].text = "+999999";
                }
                else{
                    labels[i].text = GAME.GetInstance().accountInfo.nBlackMarketPoint.ToString();
                }
			}
        }
        
		// Runs after the loop because SetKeyValue writes into the labels just cached; the ticket
		// pair is refreshed before the key pair.
		if(TicketBtn != null && TicketBtn.gameObject.activeSelf) SetKeyValue(1, true);
		if(KeyBtn != null && KeyBtn.gameObject.activeSelf) SetKeyValue(0, true);		
	}

    /// <summary>
    /// 포인트 업데이트
    /// </summary>
    public void PointUpdate(string strLabel, int nPoint)
    {
        // Rescans the children on every call, so labels activated since PointSetup are found too.
        // Every label with a matching name is rewritten; if none matches, no text changes.
        UILabel[] labels = this.gameObject.GetComponentsInChildren<UILabel>();

        for (int i = 0; i < labels.Length; ++i)
        {
            if (labels[i].name == strLabel)
            {
                // For "Key" or "Ticket" the plain number written here is replaced with
                // "current/max" from accountInfo by the SetKeyValue calls at the end. This happens
                // when the matching button is active and these are the labels PointSetup cached.
                if (strLabel.Equals("Key") || strLabel.Equals("Ticket") || strLabel.Equals("Gvg")) labels[i].text = nPoint.ToString();
                else if (strLabel.Equals("Cash")) labels[i].text = MakeReadableUnit(nPoint, 999999, 99999999);
                else if (strLabel.Equals("Gold")) labels[i].text = MakeReadableUnit(nPoint, 9999999, 999999999);
                else if (strLabel.Equals("HonorPoint") || strLabel.Equals("Stone") || 
					strLabel.Equals("Combat") || strLabel.Equals("Party")) 
                {
                    // nPoint above 999999 reads "+999999", otherwise the number itself.
                    if (nPoint > 999999){
                        labels[i].text = "+999999";
                    }
                    else{
                        labels[i].text = nPoint.ToString();
                    }
                }
                else if (strLabel.Equals("Medal")) 
                {
                    // Same medal clamp as in PointSetup, applied to nPoint.
                    if (nPoint > Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL"))
                    {
                        labels[i].text = Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL") + " / " + Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL");
                    }
                    else
                    {
                        labels[i].text = nPoint.ToString() + " / " + Data.GetConstInt("DEF_GUILD_G3VS3_MAXMEDAL");
                    }
                }
				else if (strLabel.Equals("PassCount")) 
                {
                    // Clipped at the fixed 3, e.g. 5 reads "...: 3 / 3".
                    if (nPoint > 3){
                        labels[i].text = Data.GetString_UI("STRING_UI_DAYDUNGEON_SUCCESS_NO") + ": 3 / 3";
                    }
                    else{
                        labels[i].text = Data.GetString_UI("STRING_UI_DAYDUNGEON_SUCCESS_NO") + ": " + nPoint.ToString() + " / 3";
                    }
                }
				else if (strLabel.Equals("Expedition")) 
                {
                    if (nPoint > 999999){
                        labels[i].text = "+999999";
                    }
                    else{
                        labels[i].text = nPoint.ToString();
                    }
                }
				else if (strLabel.Equals("LOM")) 
				{
					if (nPoint > 999999){
						labels[i].text = "+999999";
					}
					else{
						labels[i].text = nPoint.ToString();
					}
				}
                else if (strLabel.Equals("Contribution")) 
                {
                    if (GAME.GetInstance().accountInfo.nContributionPoint  > 999999){
                        labels[i].text = "+999999";
                    }
                    else{
                        labels[i].text = nPoint.ToString();
                    }
                }
                else if (labels[i].name.Equals("SoulDust"))        
                {
                    if (GAME.GetInstance().accountInfo.nBlackMarketPoint > 999999)
                    {
                        labels[i].text = "+999999";
                    }
                    else
                    {
                        labels[i].text = nPoint.ToString();
                    }
                }
                else if (labels[i].name.Equals("DonationPoint"))        
                {
                    if (GAME.GetInstance().accountInfo.nContributionPoint > 999999){
                        labels[i].text = "+999999";
                    }
                    else{
                        labels[i].text = nPoint.ToString();
                    }
                }
                else if (labels[i].name.Equals("PartyPoint"))        
                {
                    if (GAME.GetInstance().accountInfo.nPartyDungeonPoint > 999999){
                        labels[i].text = "+999999";
                    }
                    else{
                        labels[i].text = nPoint.ToString();
                    }
                }
                else labels[i].text = nPoint.ToString();
            }
        }
        
		// Re-derives the key and ticket texts from accountInfo whatever strLabel was, so nPoint
		// never sets those texts directly.
		if (TicketBtn != null && TicketBtn.gameObject.activeSelf) SetKeyValue(1, true);
		if (KeyBtn != null && KeyBtn.gameObject.activeSelf) SetKeyValue(0, true);
    }
	
	/// <summary>
	/// Pushes the current accountInfo values through PointUpdate one name at a time; each call
	/// rescans the children and runs SetKeyValue again.
	/// </summary>
	public void PointUpdateAll()
	{
		PointUpdate("Cash", GAME.GetInstance().accountInfo.nCash);
		PointUpdate("Gold", GAME.GetInstance().accountInfo.nGold);
		PointUpdate("HonorPoint", GAME.GetInstance().accountInfo.nHonorPoint);
		PointUpdate("Key", GAME.GetInstance().accountInfo.nPvePoint);
		PointUpdate("Ticket", GAME.GetInstance().accountInfo.nPvpPoint);
		PointUpdate("Medal", GAME.GetInstance().accountInfo.nMedal);
		PointUpdate("Expedition", GAME.GetInstance().accountInfo.ExpeditionPoint);
		PointUpdate("Contribution", GAME.GetInstance().accountInfo.nContributionPoint);
		PointUpdate("Combat", GAME.GetInstance().accountInfo.nCombatPoint);
		PointUpdate("Party", GAME.GetInstance().accountInfo.nPartyDungeonPoint);
		PointUpdate("LOM", GAME.GetInstance().accountInfo.LOMPoint);
        PointUpdate("SoulDust", GAME.GetInstance().accountInfo.nBlackMarketPoint);
	}

    /// <summary>
    /// shop별 공용 point initiailze
    /// </summary>
    public void InitCommonShopPoint(SHOP_TYPE eType)
    {
        // Shop types without a case leave the icon and value as they were; the values are shown
        // without the 999999 clamp.
        switch (eType)
        {
            case SHOP_TYPE.SHOP_GUILD:          // 길드
                CommonPointIcon.spriteName = "icon_contribution_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.nContributionPoint.ToString();
                break;
            case SHOP_TYPE.SHOP_EXPEDITION:     // 원정대
                CommonPointIcon.spriteName = "icon_expedition_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.ExpeditionPoint.ToString();
                break;
            case SHOP_TYPE.BATTLE_1VS1:         // 결투장
                CommonPointIcon.spriteName = "icon_battle_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.nCombatPoint.ToString();
                break;
            case SHOP_TYPE.BATTLE_FREE:         // 명예의 전당 상점
                CommonPointIcon.spriteName = "icon_honor_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.nHonorPoint.ToString();
                break;
            case SHOP_TYPE.SHOP_PARTY:          // 파티
                CommonPointIcon.spriteName = "icon_3pve_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.nPartyDungeonPoint.ToString();
                break;
            case SHOP_TYPE.SHOP_LOM:            // 랭킹
                CommonPointIcon.spriteName = "icon_ranking_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.LOMPoint.ToString();
                break;
            case SHOP_TYPE.SHOP_BLACK_MARKET:          // 암시장
                CommonPointIcon.spriteName = "icon_souldust_mini";
                CommonShopPoint.text = GAME.GetInstance().accountInfo.nBlackMarketPoint.ToString();
                break;
        }
    }

	/// <summary>
	/// The flag is set before GoUI, so it is already in place when the ticket shop UI is entered.
	/// </summary>
	public void OnClickBuyTicket(){
		GAME.GetInstance().IsPointCharge = true;
		GAME.GetInstance().GoUI(UI_ID.SHOP_TICKET);
	}
	
	#region 퀵 상점
	[UsedImplicitly]
	public void ToShopKey(){
	    // Key and ticket buys go straight to the quick-buy flow, checked against their VIP
	    // purchase limit and the QuickBuyInfo kept on GAME.
	    AskQuickBuy(VIP_TYPE.SHOPCOUNT_KEY, GAME.GetInstance().quickBuyKey, "STRING_MSG_SHOP_BUY_KEY", RespondBuyShopItemKey);
	}
	
	[UsedImplicitly]
	public void ToShopTicket(){
        AskQuickBuy(VIP_TYPE.SHOPCOUNT_TIKET_N, GAME.GetInstance().quickBuyTicket, "STRING_MSG_SHOP_BUY_TICKET", RespondBuyShopItemTicket);
	}
	
	[UsedImplicitly]
	public void ToShopRuby() {
		// If the shop is open, it only switches to the Ruby tab. Otherwise the inventory is closed
		// first, if it is open, and the shop is created on that tab.
		if(AnimateUI.GetInstance().Shop != null) {
			AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>().ClickSubTab(RegularShopTabs.Ruby);
		}
		else {
			if(AnimateUI.GetInstance()!=null && AnimateUI.GetInstance().Inventory != null) {
				AnimateUI.GetInstance().ReverseInventory();
			}
			AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
		}
	}
	
	[UsedImplicitly]
	public void ToShopGold() {
		// With the shop open, gold switches to its tab; without it, gold is bought through the
		// quick-buy popup instead of opening the shop.
		if(AnimateUI.GetInstance().Shop != null) {
            AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>().ClickSubTab(RegularShopTabs.Gold);
		}
		else {
            AskQuickBuy(VIP_TYPE.SHOPCOUNT_GOLD, GAME.GetInstance().quickBuyGold, "STRING_MSG_SHOP_BUY_GOLD", RespondBuyShopItemGold);
		}
	}

    /// <summary>
    /// elapsed is whole seconds since PvpClientTime was recorded. When PvpServerTimeRaw minus
    /// elapsed goes negative, e.g. 30 - 45 = -15, the shop list is requested first. In that case
    /// the popup opens only from the success callback.
    /// </summary>
    private void AskQuickBuy(VIP_TYPE vipMaxBuy, QuickBuyInfo buyInfo, string message, HttpManager.WebHandler buyHandler)
    {
        int elapsed = (int)(Time.realtimeSinceStartup - GAME.GetInstance().PvpClientTime);
        if (GAME.GetInstance().PvpServerTimeRaw - elapsed < 0)
        {
            // 시간 동기화
            HttpManager.WebHandler syncTimeHandler = null;
            // Delegates in a multicast handler run in the order they were added, so
            // RespondShopList handles the response before the lambda moves on to the popup; on
            // failure no popup opens.
            syncTimeHandler += UINetManager.GetInstance().RespondShopList;
            syncTimeHandler += (data) => {
                if (data.resultcode == HTTP.ERRORCODE.SUCCESS)
                {
                    AskQuickBuy_NoCheck(vipMaxBuy, buyInfo, message, buyHandler);
                }
            };
            UINetManager.GetInstance().RequestShopList(syncTimeHandler, GAME.CurrentAID, SHOP_TYPE.SHOP_CASH, eBillingType.Global_aOS_Google);
        }
        else
        {
            AskQuickBuy_NoCheck(vipMaxBuy, buyInfo, message, buyHandler);
        }
    }

    private void AskQuickBuy_NoCheck(VIP_TYPE vipMaxBuy, QuickBuyInfo buyInfo, string message, HttpManager.WebHandler buyHandler)
    {
        // Unity's object bool test turns false once the popup is destroyed, so a new popup can
        // open after the previous one is gone but never while one is still up.
        if (m_popup)
        {
            return;
        }

        int vipAssign = Data.GetAccountVIPValue(vipMaxBuy);
        // Purchases left under the VIP cap, floored at 0, e.g. a cap of 5 with 3 bought leaves 2,
        // which is passed to the popup as the limit; 0 shows the VIP notice instead.
        int vipRemain = Mathf.Max(0, vipAssign - buyInfo.buy_count);
        if (vipRemain == 0)
        {
            PopupControl popup = PopupControl.TwoButton(NGUIExtensions.FindUIRoot());
            // GetStringDual is given a key specific to this item, built from shop_item_id, and a
            // general key.
            popup.Message = Data.GetStringDual(Data.GetInstance().STRING_MSG_Dic, "STRING_MSG_SHOP_VIPCOUNT#" + buyInfo.shop_item_id, "STRING_MSG_SHOP_VIPCOUNT_ALL");
            popup.SetConfirmBtn(ShopControl.OpenVIPBenefit, Data.GetString_UI("STRING_UI_SHOP_BUTTON_003"));
            m_popup = popup.gameObject;
            return;
        }

        ShopItemCountPopupControl popup2 = ShopComponents.ShowItemBuyPopup(NGUIExtensions.FindUIRoot(), buyInfo.shop_item_id, buyInfo.item_id, Data.GetString_NAMING(buyInfo.name1), buyInfo.price,
                              buyInfo.price_type, buyInfo.buy_group_id, buyInfo.buy_count, vipRemain, buyInfo.DoubleSwitch, buyInfo.Discount);
        // Runs when the player confirms in the popup. The request is sent only if the price can be
        // paid in price_type. The popup is destroyed either way, which frees m_popup for the next
        // buy.
        popup2.ResultHandler = (quantity, price, itemCount) =>
        {
            if (GAME.CheckEnoughProperty(buyInfo.price_type, price))
            {
                // buyHandler is one of the RespondBuyShopItem methods, which applies the result
                // when the server answers.
                UINetManager.GetInstance().RequestBuyShopItem(buyHandler, GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, buyInfo.shop_item_id, quantity, SHOP_TYPE.SHOP_CASH);
            }
            else
            {
                HttpErrorManager.ShowPropertyShortage(buyInfo.price_type);
            }

            Destroy(popup2.gameObject);
        };
        m_popup = popup2.gameObject;

    }

    /// <summary>
    /// Shared tail of the three buy responses. The caller binds updateField to an accountInfo
    /// field, so the first line writes newPoint straight into that field. buy_count then rises by
    /// the bought quantity, so the next VIP check counts this purchase.
    /// </summary>
    private void FinishBuyPoint(JSONObject newAccountData, int newPoint, int buyCount, string labelName, string soundName, QuickBuyInfo buyInfo, out int updateField)
    {
        updateField = newPoint;
        SoundManager.GetInstance().UISoundPlay(soundName, NGUIExtensions.FindUIRoot());
        buyInfo.buy_count += buyCount;

        // 구매완료 팝업
        PopupControl popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
        popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_002");

        // Applies the full account object from the response after the single field was set. Then
        // an open sweep view from either mission system is rebuilt so it shows the new counts.
        UINetManager.GetInstance().JsonSetAccountInfo(newAccountData, false);
        {
            // sweep 보상 열려 있으면 초기화
            if (MissionControl.GetInstance() && MissionControl.GetInstance().MissionSweep.gameObject.activeSelf)
            {
                MissionControl.GetInstance().MissionSweep.InitSweep();
            }
            // 리뉴얼 미션 sweep
            else if (MissionRootMgr.GetInstance() != null && MissionRootMgr.GetInstance().SweepControl != null)
            {
                MissionRootMgr.GetInstance().SweepControl.InitSweep();
            }
        }
    }

    private void RespondBuyShopItemKey(WebRequest data)
    {
        // When CheckErrorAndFinishUI returns true the response is dropped and no account value
        // changes. On success the new key count comes from result["account"]["key"], and the
        // bought quantity from the request's buy_count parameter.
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;
        FinishBuyPoint(data.result["account"], data.result["account"].GetInt("key"), data.param.GetInt("buy_count"), "Key", "UI_SND_ETC_GETITEM",
                       GAME.GetInstance().quickBuyKey, out GAME.GetInstance().accountInfo.nPvePoint);
    }
    private void RespondBuyShopItemGold(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;
        // Same steps as the key handler, reading "gold" into nGold with the gold trade sound.
        FinishBuyPoint(data.result["account"], data.result["account"].GetInt("gold"), data.param.GetInt("buy_count"), "Gold", "UI_SND_ETC_GOLD_BUYSELL",
                       GAME.GetInstance().quickBuyGold, out GAME.GetInstance().accountInfo.nGold);
    }
    private void RespondBuyShopItemTicket(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;
        // Same steps as the key handler, reading "ticket" into nPvpPoint.
        FinishBuyPoint(data.result["account"], data.result["account"].GetInt("ticket"), data.param.GetInt("buy_count"), "Ticket", "UI_SND_ETC_GETITEM",
                       GAME.GetInstance().quickBuyTicket, out GAME.GetInstance().accountInfo.nPvpPoint);
    }
	#endregion

	/// <summary>키, 티켓, 돈 단위표시</summary>
	public string MakeReadableUnit(int nValue, int cutMax, int maxValue)
	{
		// Values up to cutMax are shown as plain digits. Above it the value is capped at maxValue,
		// divided by 10000 and followed by the STRING_UI_SI_001 unit. For example, 1234567 with
		// cutMax 999999 gives 123 plus the unit, and 2000000000 gold capped at 999999999 gives
		// 99999.
		if (nValue > cutMax)
		{
			int man = Mathf.Min(nValue, maxValue) / 10000;
			if (man > 0) return man + Data.GetString_UI("STRING_UI_SI_001");
		}

		return nValue.ToString();
	}
    /// <summary>
    /// 게임 가이드
    /// </summary>
    public void OnClickGameGuide()
    {
        // Attaches the guide window under AnimateUI with unit scale and zero local position, then
        // initializes it for m_eGuideType.
        GameObject _commonRule = (GameObject)ResManager.Instance.Load("UI/UI_CommonRule");
        _commonRule.transform.parent = AnimateUI.GetInstance().transform;
        _commonRule.transform.localScale = Vector3.one;
        _commonRule.transform.localPosition = Vector3.zero;
		_commonRule.GetComponent<UIExpeditionRule>().InitInfo(m_eGuideType);
		
		// 인벤토리에서 열면 상점 창 뒤로 숨김
		if(m_eGuideType == CALRERO.COMMON_RULE_TYPE.INVENTORY) NGUITools.SetLayer(_commonRule, (int)UI_LAYER.INVENTORY);
		AnimateUI.GetInstance().CommonRule = _commonRule;
    }
}

namespace CALRERO
{
    /// <summary>
    /// Holds one quick-buy shop entry; the ToShop methods read it from GAME, and FinishBuyPoint
    /// raises buy_count after a purchase.
    /// </summary>
    public class QuickBuyInfo
    {
        public int shop_item_id;
        public int item_id;
        public string name1;
        public int price;
        public int buy_count;
        public int buy_group_id;
        public int DoubleSwitch;
        public eItemBuyPriceType price_type;
        /// <summary>
        /// Stays 100 until FindInfoByItemType copies a Discount from a matching entry.
        /// </summary>
        public int Discount = 100;

        /// <summary>
        /// Copies the first entry whose item_id maps to itemType through ItemManager.GetItemType,
        /// then stops; with no match or an empty list, every field keeps its previous value.
        /// </summary>
        public void FindInfoByItemType(string itemType, System.Collections.Generic.List<JSONObject> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                JSONObject info = list[i];
                int info_item_id = info.GetInt("item_id");
                if (ItemManager.GetItemType(info_item_id) == itemType)
                {
                    shop_item_id = info.GetInt("shop_item_id");
                    item_id = info_item_id;
                    name1 = info.GetString("name_cn1");
                    price = info.GetInt("buy_price_value");
                    buy_count = info.GetInt("buy_count");
                    buy_group_id = info.GetInt("buy_group_id");
                    price_type = (eItemBuyPriceType)info.GetInt("buy_price_type");
                    DoubleSwitch = info.GetInt("DoubleSwitch");
                    Discount = info.GetInt("Discount");
                    break;
                }
            }
        }
    }
}
