/*
 * Drives one shop slot: SetShopItem copies a ShopItem into fields and draws its name, icon, grade,
 * discount badges, remaining-count text and price. A click leads to a confirmation or quantity
 * popup, then to a purchase through in-app billing or an HTTP request. The static response
 * handlers copy the server's account and item data back into the game state and refresh the shop
 * list. Only one popup per slot is open at a time, held in m_popup. The countdown in Update writes
 * the remaining time to the shared ShopControl label.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;
using Type = System.Type;

public class ShopComponents : MonoBehaviour
{
    public UILabel ValueLabel;
    public UILabel OriginalLabel;
    public UILabel LeftTimeLabel;
    public UILabel ItemNameLabel;
    public UILabel ItemDescriptionLabel;
    public UILabel SubMessageLabel;
    public UISprite ItemGradeSprite;
    public UISprite PriceIconSprite;
    public UISprite ItemIconSprite;
    public UISprite SubMessageSprite;
    public UISprite EventSprite;
    public UISprite SoulEquipMark;
    public GameObject ui_Delete;
    
    /// <summary>
    /// The one popup this slot has open, or null; each AskPopup method except the VIP one returns
    /// early while it is set, so popups don't stack.
    /// </summary>
    private GameObject m_popup;

    /// <summary>
    /// When false, OnClickShopConfirm skips the buy-limit check that opens the VIP popup;
    /// OnClickItem clears it for items without a buy group, and SetShopItem sets it back.
    /// </summary>
    private bool m_bNeedCount = true;
    private ShopItem m_shopItemData;
    private int m_itemId;
    private eShopSaleType m_saleType;
    private CALRERO.eItemBuyPriceType m_priceType;
    private int m_price;
    /// <summary>
    /// Quantity sent with a single-item purchase; only the count popup's result handler assigns it.
    /// </summary>
    private int m_itemCount;
    private int m_buyCountMax;
    private int m_buyCount;

    /// <summary>
    /// Message key for the confirmation popup; UpdatePriceInfo sets it by price type, and gold
    /// prices leave the previous value, which starts empty.
    /// </summary>
    private string m_popupString = string.Empty;

    public int OriginlValue = 0;

    /// <summary>
    /// Seconds left on the countdown; Update lowers it by the frame time and SetShopItem reloads it
    /// from the item.
    /// </summary>
    public double lefttime = 0;

    public GameObject yuanjiaObj;

    public UILabel yuanjiaValue;

    public GameObject xingjiabiObj;

    public UILabel xingjiabiValue;

    public GameObject zhekouObj;

    public UILabel zhekouValue;
    public GameObject shouchongObj;

    public UILabel shouchongValue;
    
    // Use this for initialization
    public void Start()
    {
    }

    /// <summary>
    /// Closes any popup this slot still owns, so it doesn't outlive the slot.
    /// </summary>
    void OnDestroy()
    {
        DestroyImmediate(m_popup);
        m_popup = null;
    }

    /// <summary>
    /// Seconds part (0 to 59) of the last countdown value drawn, so the label is rewritten only
    /// once per second.
    /// </summary>
    private float LastSecond = 0f;
    /// <summary>
    /// Shows or hides the two badges from DoubleSwitch: 1 plus no earlier purchases shows
    /// shouchongObj, 2 shows zhekouObj; any other value hides both.
    /// </summary>
    public void UpdateDiscountInfo(ShopItem data)
    {
        m_buyCount = data.buy_count;

        if (shouchongObj != null)
        {
            if (data.total_buy_count == 0 && data.DoubleSwitch == 1)
            {
                shouchongObj.SetActive(true);
                // Integer division, so Discount 200 gives 2 and 150 gives 1.
                shouchongValue.text = Data.GetString_UI("STRING_UI_SHOP_RECHARGE", (data.Discount / 100));
            }
            else
            {
                shouchongObj.SetActive(false);
            }
        }

        if (zhekouObj != null)
        {
            if (data.DoubleSwitch == 2)
            {
                zhekouObj.SetActive(true);
                // Shows the amount taken off: Discount 80 gives 20.
                zhekouValue.text = Data.GetString_UI("STRING_UI_SHOP_DISCOUNT_003", (100 - data.Discount));
            }
            else
            {
                zhekouObj.SetActive(false);
            }

        }
    }

    /// <summary>
    /// Binds the slot to a ShopItem and draws it; the fields it sets are what UpdateBuyCount,
    /// UpdatePriceInfo, the click handlers and the countdown read later.
    /// </summary>
    public void SetShopItem(ShopItem data, int iIndex)
    {
        
        m_bNeedCount = true;

        //生成唯一名字
        int sIndex = gameObject.name.IndexOf("(");
        // Puts the index before the first '(' to make the name unique, e.g. "Slot(Clone)" with
        // index 3 becomes "Slot3(Clone)"; a name without '(' makes IndexOf return -1 and Insert
        // throw.
        gameObject.name = gameObject.name.Insert(sIndex, iIndex.ToString());

        m_shopItemData = data;
        m_buyCount = data.buy_count;
        m_buyCountMax = data.max_buy_count;
        m_saleType = data.sale_type;
        m_priceType = data.buy_price_type;
        m_price = data.buy_price_value;
        OriginlValue = data.OriginlValue;
        lefttime = data.lefttime;
        // An empty item_list gives id 0.
        m_itemId = data.item_list.Length > 0 ? data.item_list[0].nItemID : 0;

        string nameLabelText = Data.GetString_NAMING(data.name1);
        nameLabelText = nameLabelText.Replace("[-]", string.Empty);
        string[] artTokens = nameLabelText.Split(new char[] {'[', ']'});
        // The last text after any bracket is kept as the plain name, e.g. "[tag]Sword" splits into
        // "", "tag", "Sword" and gives "Sword"; the label keeps the tags.
        m_shopItemData.itemName = artTokens[artTokens.Length - 1];
        if (ItemNameLabel != null)
            ItemNameLabel.text = nameLabelText;

        // hide soultype2 mark
        SoulEquipMark.enabled = false;
        // Single items (shop_item_id set) take their icon from item data; packages use the package
        // icon and also fill the original price and grade frame.
        if (ItemIconSprite != null)
        {
            if (data.shop_item_id != 0)
            {
                List<string> rec;
                if (Data.GetInstance().ITEM_BASE_Dic.TryGetValue(m_itemId, out rec))
                {
                    // rec[2] holds the item class; costumes read their atlas and sprite from the
                    // costume table (columns 11 and 12), other items from the base record (columns
                    // 8 and 9).
                    string itemClass = rec[2];

                    if (itemClass == "ItemClass_Costume")
                    {
                        List<string> costumeRec;
                        if (Data.GetInstance().ITEM_COSTUME_Dic.TryGetValue(m_itemId, out costumeRec))
                        {
                            ItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + costumeRec[11]);
                            ItemIconSprite.spriteName = costumeRec[12].ToLower();
                        }
                    }
                    else
                    {
                        ItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + rec[8]);
                        ItemIconSprite.spriteName = rec[9].ToLower();
                    }

                    // soultype2 mark
                    GAME.GetInstance().SoulMgr.SetSoulEquipMark(m_itemId, ItemIconSprite, SoulEquipMark, false);
                }
                else
                {
                    // An id missing from ITEM_BASE_Dic clears the icon rather than leaving the
                    // previous slot's.
                    ItemIconSprite.atlas = null;
                    ItemIconSprite.spriteName = string.Empty;
                }
            }
            else if (data.package_id != 0)
            {
                ItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/evnomex");
                ItemIconSprite.spriteName = "icon_shop_package01";

                if (data.Shop_Icon_Atlas != string.Empty)
                {
                    // A non-empty Shop_Icon_Atlas overrides only the sprite name; the atlas stays
                    // the default one.
                    ItemIconSprite.spriteName = data.Shop_Icon_Atlas;
                }

                if (data.OriginlValue != 0)
                {
                    if (null != ui_Delete)
                    {
                        ui_Delete.SetActive(true);
                    }
                    // The value is in hundredths, so 499 shows as "USD:4.99".
                    OriginalLabel.text = string.Format("USD:{0}", data.OriginlValue / 100f);
                }
                else
                {
                    if (null != ui_Delete)
                    {
                        ui_Delete.SetActive(false);
                    }
                    OriginalLabel.text = string.Empty;

                }

                // Grade is clamped to at least 1 and padded to two digits: grade 0 gives
                // "shop_slot_01", grade 7 gives "shop_slot_07".
                ItemGradeSprite.spriteName = string.Format("shop_slot_{0:D2}", Mathf.Max(1, data.grade));

                // no Tooltip
                m_itemId = 0;
            }

            ItemIconSprite.MakePixelPerfect();
            // SoulEquipMark starts disabled above, so only SetSoulEquipMark can enable it; the
            // enlarged scale is applied after MakePixelPerfect has sized the sprite.
            if (SoulEquipMark.enabled)
            {
                ItemIconSprite.transform.localScale = new Vector3(1.4f, 1.4f);
            }
        }

        // The event marker shows only for a sale with start time at or below 0, end time above 0
        // and a positive rate.
        EventSprite.gameObject.SetActive(data.sale_starttime <= 0 
            && data.sale_endtime > 0 
            && data.sale_rate > 0);

        // Passing 0 redraws the count and price texts without changing m_buyCount.
        UpdateBuyCount(0);
        UpdateDiscountInfo(data);

        // Packages reach this with m_itemId 0, so the tooltip has no item to show.
        ItemIconSprite.GetComponent<ItemTooltipTouch>().InitTooltipTouch(m_itemId, 1);
    }

    /// <summary>
    /// Breaks lefttime into days, hours, minutes and seconds, e.g. 90061 gives 1, 1, 1, 1. It
    /// writes them to the ShopControl label only when the seconds part changed since the last call.
    /// </summary>
    public void UpdateTimeInfo()
    {

        double sec = lefttime;



        if (LastSecond != (int)sec % 60)
        {
            int day = (int)sec / 86400;

            int hour = ((int)sec - day * 86400) / 3600;

            int min = ((int)sec - day * 86400 - hour * 3600) / 60;

            int Sec = (int)sec % 60;

            LastSecond = (int)sec % 60;

            AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().SetLeftTimeLabel(string.Format(Data.GetString_MSG("STRING_MSG_7EVENT_TIMECOUNT"), day, hour, min, Sec));

        }

    }

    /// <summary>
    /// Counts down once per frame while time remains; at 0 or below it calls TimeOver each frame
    /// instead.
    /// </summary>
    void Update()
    {
        if (lefttime > 0)
        {
            lefttime -= Time.deltaTime;
            UpdateTimeInfo();
        }
        else
        {
            TimeOver();
        }
    }

    /// <summary>
    /// 时间结束
    /// </summary>
    public void TimeOver()
    {
    }

    /// <summary>
    /// Chooses the price icon and popup key from m_priceType and writes the price label.
    /// Stack-priced items get their price recomputed here from the buy group and current count.
    /// </summary>
    void UpdatePriceInfo()
    {
        string priceIconName = null;
        switch (m_priceType)
        {
            // stack result
            case eItemBuyPriceType.PriceType_PayCash:
            // Cash and stack prices share this branch and the same icon and message key.
            case eItemBuyPriceType.PriceType_PayStack:
                if (m_shopItemData.buy_group_id != 0)
                {
                    m_price = Data.GetInstance().CalcStackPrice(SHOP_CASHITEM.PRICE_STACK, m_shopItemData.buy_group_id, m_buyCount, Mathf.Min(1, m_buyCountMax - m_buyCount));
                }

                priceIconName = "ruby_mini";
                m_popupString = "STRING_MSG_SHOP_001";
                break;
            case eItemBuyPriceType.PriceType_PayGachaCoin:
                priceIconName = "honor_mini";
                m_popupString = "STRING_MSG_SHOP_009";
                break;
            case eItemBuyPriceType.PriceType_PayGold:
                priceIconName = "gold_mini";
                break;
            case eItemBuyPriceType.PriceType_PayReal:
                m_popupString = "STRING_MSG_SHOP_002";
                break;
        }

        // Real-money prices come from the store asynchronously; "..." stays until the callback
        // replaces it with the store's price string.
        if (m_priceType == eItemBuyPriceType.PriceType_PayReal)
        {
            ValueLabel.text = "...";
            // IAP
            IAPManager.Instance.InAppPurchase_GetPriceAsync(m_shopItemData.product_id, m_shopItemData.buy_price_value,
                (priceValue) =>
                {
                    ValueLabel.text = priceValue;
                });
        }
        else
        {
            if (m_shopItemData.DoubleSwitch == 2)
            {
                // Scales m_price itself, so the stored price is the discounted one: 500 with
                // Discount 80 becomes 400.
                m_price = m_price * m_shopItemData.Discount / 100;
            }

            ValueLabel.text = Data.FormatPrice(m_priceType, m_price);
        }

        if (PriceIconSprite != null)
        {
            if (priceIconName != null)
            {
                PriceIconSprite.spriteName = priceIconName;
                PriceIconSprite.MakePixelPerfect();
            }
            else
            {
                // Price types with no icon name, such as PayReal, hide the icon; nothing here
                // shows it again.
                PriceIconSprite.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds amount to the bought count, then redraws the description, sub-message and price.
    /// Remaining is clamped at 0: max 5 and bought 7 gives 0 rather than -2.
    /// </summary>
    public void UpdateBuyCount(int amount)
    {
        m_buyCount += amount;
        int maxCount = m_buyCountMax;
        int remainCount = Mathf.Max(m_buyCountMax - m_buyCount, 0);

        if (ItemDescriptionLabel != null)
        {
            // "xxx" in name2 means no text. Whatever text is chosen is used as a format string
            // with {0} as remaining and {1} as max, so "{0}/{1}" with 3 left of 5 shows "3/5".
            string buyCount = m_shopItemData.name2 == "xxx" ? string.Empty : Data.GetString_NAMING(m_shopItemData.name2);

            if (m_shopItemData.package_id != 0 && string.IsNullOrEmpty(buyCount))
            {
                // Only packages with no text of their own get the generic package text; when name2
                // already gives text, the subscription checks below run instead.
                buyCount = Data.GetString_NAMING("STRING_NAMING_SHOPITEM_TTC_PACKAGE");
            }
            else if (IsSubscriptionItem())
            {
                // While a subscription runs, its left-day message replaces the text; otherwise the
                // name2 text stays.
                if (GAME.GetInstance().accountInfo.CheckSubscriptionOngoing())
                {
                    buyCount = Data.GetString_MSG("STRING_MSG_RANGEGOODS_LAST_TINE",
                        GAME.GetInstance().accountInfo.SubscriptionLeftDays);
                }
            }
            else if (IsSubscriptionWeekItem())
            {
                if (GAME.GetInstance().accountInfo.CheckSubscriptionWeekOngoing())
                {
                    buyCount = Data.GetString_MSG("STRING_MSG_RANGEGOODS_LAST_TINE",
                        GAME.GetInstance().accountInfo.SubscriptionWeekLeftDays);
                }
            }
            ItemDescriptionLabel.text = string.Format(buyCount, remainCount, maxCount);
        }

        if (SubMessageSprite != null)
        {
            string subMessage = m_shopItemData.tooltip == "xxx" ? string.Empty : Data.GetString_NAMING(m_shopItemData.tooltip);
            // The sprite is the null check, but the label is also written, so both must be
            // assigned together; an empty message hides the sprite.
            SubMessageLabel.text = string.Format(subMessage, remainCount, maxCount);
            SubMessageSprite.gameObject.SetActive(!string.IsNullOrEmpty(subMessage));
        }

        UpdatePriceInfo();
    }

    bool IsSubscriptionItem()
    {
        return InternalCheckItemType("ItemType_Subscription");
    }

    bool IsSubscriptionWeekItem()
    {
        return InternalCheckItemType("ItemType_Subscription_Week");
    }

    /// <summary>
    /// Compares the type of the first listed item with itemtype, ignoring case; packages and empty
    /// item lists always give false.
    /// </summary>
    bool InternalCheckItemType(string itemtype)
    {
        if (m_shopItemData.shop_item_id != 0 && m_shopItemData.item_list.Length > 0)
        {
            string itemtypestr = ItemManager.GetItemType(m_shopItemData.item_list[0].nItemID);
            return (string.Compare(itemtypestr, itemtype, true) == 0);
        }
        return false;
    }

    /// <summary>
    /// Click order: a click that only closed a tooltip is consumed, ShopControl may refuse buying,
    /// then single items go to real-money, costume or count popups and packages to the package
    /// popup.
    /// </summary>
    [UsedImplicitly]
    public void OnClickItem()
    {
        // The tooltip flag is cleared so that the next click opens the purchase.
        if (ItemIconSprite.GetComponent<ItemTooltipTouch>().IsTooltip)
        {
            ItemIconSprite.GetComponent<ItemTooltipTouch>().IsTooltip = false;
            return;
        }

        if (!AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().IsBuyItem())
            return;

        if (m_shopItemData.shop_item_id != 0)   // single item
        {
            // Real-money items are checked first, so a real-money costume still gets the store
            // popup and not the costume one.
            if (m_priceType == eItemBuyPriceType.PriceType_PayReal)
            {
                AskPopup_InAppPurchase();
                return;
            }

            string itemClass = GAME.GetInstance().ItemMgr.GetItemClassStrByID(m_itemId);
            if (string.Compare("ItemClass_Costume", itemClass ?? string.Empty, true) == 0)
            {
                AskPopup_Costume();
                return;
            }
            if (m_shopItemData.buy_group_id != 0)
            {
                AskPopup_BuyCount(m_shopItemData.buy_group_id,
                m_buyCountMax - m_buyCount);
                return;
            }
            // Items without a buy group use a constant limit as the maximum quantity and turn off
            // the buy-limit check made at confirm time.
            if (m_shopItemData.buy_group_id == 0)
            {
                AskPopup_BuyCount(m_shopItemData.buy_group_id,
                Data.GetConstInt("DEF_ULTIMATE_SHOP_BUYLIMIT"));
                m_bNeedCount = false;
                return;
            }
        }
        else if (m_shopItemData.package_id != 0)    // package
        {
            AskPopup_Package();
        }
           
    }

    void AskPopup_InAppPurchase()
    {
        if (m_popup != null)
        {
            return;
        }

        PopupControl popup;

        // An item that is a subscription but not a weekly one, bought while a subscription runs,
        // only gets a one-button notice keyed by the running subscription's shop id; it has no
        // confirm callback.
        if (!IsSubscriptionWeekItem() && IsSubscriptionItem() && GAME.GetInstance().accountInfo.CheckSubscriptionOngoing())
        {
            popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
            popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_SUBSCRIPTION#" + GAME.GetInstance().accountInfo.SubscriptionShopId, GAME.GetInstance().accountInfo.SubscriptionLeftDays);
        }
        else
        {
            popup = PopupControl.TwoButton(NGUIExtensions.FindUIRoot());
            popup.SetConfirmBtn(OnClickShopConfirm);
            popup.Message = Data.GetString_MSG(m_popupString, ItemNameLabel != null ? ItemNameLabel.text : ItemSharedControl.MakeItemCaption(m_itemId, 0));

            string NameText = ItemNameLabel.text;

            NameText = NameText.Replace("[fff400]", string.Empty);
            NameText = NameText.Replace("[-]", string.Empty);

            // The name with its color tags removed is stored in game state for use after the
            // purchase.
            GAME.GetInstance().shopItemName = NameText;
            
        }



        m_popup = popup.gameObject;
    }

    /// <summary>
    /// Three-button popup: confirm, a fitting preview and cancel. The preview is disabled unless
    /// the costume's class index equals the selected character's nClassType plus 1, e.g. nClassType
    /// 0 needs index 1.
    /// </summary>
    void AskPopup_Costume()
    {
        if (m_popup != null)
        {
            return;
        }

        PopupControl popup = PopupControl.ThreeButton(NGUIExtensions.FindUIRoot());
        popup.SetMiddleBtn(OnClickPreview, Data.GetString_UI("STRING_UI_SHOP_COSTUME_FITTING"));
        int classIndexNeed = GAME.GetInstance().ItemMgr.GetCostumeClassIndexByID(m_itemId);
        int classIndexSelected = GAME.GetInstance().getSelectedCharacterInfo().nClassType + 1;
        if (classIndexNeed != classIndexSelected)
        {
            popup.MiddleEnabled = false;
        }
        popup.Message = Data.GetString_MSG(m_popupString, ValueLabel.text, ItemNameLabel.text);
        
        popup.SetConfirmBtn(OnClickShopConfirm);
        popup.SetCancelBtn(OnClickCancel);

        m_popup = popup.gameObject;
    }

    /// <summary>
    /// Opens the quantity popup for the first listed item; item_list must not be empty. Its result
    /// handler stores the chosen quantity and price and goes straight to OnClickShopConfirm.
    /// </summary>
    void AskPopup_BuyCount(int buy_group_id, int remainCount)
    {
        if (m_popup != null)
        {
            return;
        }

        int itemID = m_shopItemData.item_list[0].nItemID;
        ShopItemCountPopupControl popup = ShowItemBuyPopup(NGUIExtensions.FindUIRoot(), 
            m_shopItemData.shop_item_id, itemID, Data.GetString_NAMING(m_shopItemData.name1),
            m_price, m_priceType, buy_group_id, m_buyCount, remainCount, m_shopItemData.DoubleSwitch, m_shopItemData.Discount);
        popup.ResultHandler = delegate(int quantity, int price, int itemCount)
        {
            m_itemCount = quantity;
            m_price = price;
            OnClickShopConfirm();
        };
        m_popup = popup.gameObject;
    }

    /// <summary>
    /// Shown when the buy limit is reached; it has no m_popup guard, but OnClickShopConfirm clears
    /// m_popup before calling it. Its confirm opens the VIP benefit screen.
    /// </summary>
    void AskPopup_VIPBenefit()
    {
        PopupControl popup = PopupControl.TwoButton(NGUIExtensions.FindUIRoot());
        popup.Message = Data.GetStringDual(Data.GetInstance().STRING_MSG_Dic, "STRING_MSG_SHOP_VIPCOUNT#" + m_shopItemData.shop_item_id, "STRING_MSG_SHOP_VIPCOUNT_ALL");
        popup.SetConfirmBtn(ShopControl.OpenVIPBenefit, Data.GetString_UI("STRING_UI_SHOP_BUTTON_003"));
        popup.SetCancelBtn(OnClickCancel);

        m_popup = popup.gameObject;
    }

    void AskPopup_Package()
    {
        if (m_popup != null)
        {
            return;
        }
        // The package popup is loaded rather than built by PopupControl; its Init gets
        // OnClickShopConfirm as the buy callback.
        m_popup = (GameObject)ResManager.Instance.Load("UI/UI_ShopPackagePopup");
        m_popup.GetComponent<ShopPackagePopupControl>().Init(AnimateUI.GetInstance().Shop.transform, m_shopItemData, OnClickShopConfirm);
    }

    /// <summary>
    /// Builds the quantity popup: flat price when buyGroupId is 0, otherwise stack price with the
    /// current buy count and discount settings.
    /// </summary>
    public static ShopItemCountPopupControl ShowItemBuyPopup(Transform parent, 
        int shopitemid,
        int itemid, string itemName, int unitPrice, 
        eItemBuyPriceType priceType, 
        int buyGroupId, int buyCount, int remainCount, int DoubleSwitch = 0, int Discount = 100)
    {
        ShopItemCountPopupControl popup = CALRERO_Util.CreatePrefab<ShopItemCountPopupControl>("UI/UI_ShopItemCountPopup", parent);

        // UI_IngameRoot 아래로 들어가니까 Layer를 강제로 바꿔준다 
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO ||
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA ||
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE || InventoryControl.GetInstance() != null)
        {
            // Layer and depth are forced in those play modes or while the inventory exists, per
            // the note above.
            NGUITools.SetLayer(popup.gameObject, 17);
            popup.GetComponent<UIPanel>().depth = 6;
        }


        if (buyGroupId == 0)
        {
            // With a flat price, remainCount is passed as the maximum quantity.
            popup.InitFlatPriceBuyPopup(Data.GetString_UI("STRING_UI_SHOP_LABEL_002"), itemid, remainCount, unitPrice, priceType);
        }
        else
        {
            //판매한도 : 판매개수[%d/%d]
            string shopText = remainCount == 0 ?  Data.GetStringDual(Data.GetInstance().STRING_MSG_Dic, "STRING_MSG_SHOP_VIPCOUNT#" + shopitemid, "STRING_MSG_SHOP_VIPCOUNT_ALL") :
                Data.GetString_UI("STRING_UI_SHOP_LABEL_001", itemName, remainCount);
            // With remainCount 0 the header shows the VIP-count message; otherwise it shows the
            // item name and the count left.
            popup.InitStackPriceBuyPopup(shopText, itemid, remainCount, buyGroupId, buyCount, priceType,DoubleSwitch, Discount);
        }

        return popup;
    }

    /// <summary>
    /// Returns the inventory-full result as soon as it finds an item that is not a point item, so
    /// the check and its UI run at most once; a list of only point items, or an empty one, gives
    /// false.
    /// </summary>
    static bool CheckInvenFullWithShopItemsAndShowUI(Item[] shopitems)
    {
        for (int i = 0; i < shopitems.Length; i++)
        {
            int itemID = shopitems[i].nItemID;

            // 포인트는 가방 관계 없이 살 수 있다. 
            if (!ItemManager.IsPointItem(itemID))
            {
                return GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI();
            }
        }

        return false;
    }

    /// <summary>
    /// Runs the purchase after a popup confirms. It closes the popup first, then checks in order
    /// and stops at the first failure, each failure showing its own UI.
    /// </summary>
    [UsedImplicitly]
    void OnClickShopConfirm()
    {
        DestroyImmediate(m_popup);
        m_popup = null;

        if (m_shopItemData.shop_item_id != 0)
        {
            // Inventory space is checked before the real-money branch, so in-app purchases are
            // blocked by a full bag too.
            if (CheckInvenFullWithShopItemsAndShowUI(m_shopItemData.item_list))
            {
                return;
            }

            if (m_priceType == eItemBuyPriceType.PriceType_PayReal)
            {
                IAPManager.Instance.InAppPurchase_ShopItem(m_shopItemData);
                return;
            }
            
            if (!GAME.CheckEnoughProperty(m_priceType, m_price))
            {
                HttpErrorManager.ShowPropertyShortage(m_priceType);
                return;
            }

            

            // Reaching the buy limit opens the VIP popup only while m_bNeedCount holds; items
            // without a buy group skip this and go on to the request.
            if (m_buyCount >= m_buyCountMax)
            {
                if (m_bNeedCount == true)
                {
                    AskPopup_VIPBenefit();
                    return;
                }

            }

            // Sends m_itemCount, the quantity from the count popup.
            UINetManager.GetInstance().RequestBuyShopItem(RespondBuyShopItem,
                    GAME.GetInstance().accountInfo.accountID,
                    GAME.GetInstance().getSelectedCharacterInfo().nCID,
                    m_shopItemData.shop_item_id, m_itemCount, SHOP_TYPE.SHOP_CASH);
        }
        else if (m_shopItemData.package_id != 0)
        {

            // Packages also check VIP grade and their own buy limit first; each failure shows a
            // one-button notice kept in m_popup.
            if (GAME.GetInstance().accountInfo.nVipGrade < m_shopItemData.viplevel)
            {
                PopupControl popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
                popup.Message = Data.GetString_MSG("STRING_MSG_BUY_VIP_GRADE", m_shopItemData.viplevel);
                m_popup = popup.gameObject;
                return;
            }

            if (m_shopItemData.buy_count >= m_shopItemData.max_buy_count)
            {
                PopupControl popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
                popup.Message = Data.GetString_MSG("STRING_MSG_SHOP_MAX_COUNT_OVER", m_shopItemData.viplevel);
                m_popup = popup.gameObject;
                return;
            }

            if (CheckInvenFullWithShopItemsAndShowUI(m_shopItemData.item_list))
            {
                return;
            }

            if (m_priceType == eItemBuyPriceType.PriceType_PayReal)
            {
                IAPManager.Instance.InAppPurchase_Package(m_shopItemData);
                return;
            }

            
            if (!GAME.CheckEnoughProperty(m_priceType, m_price))
            {
                HttpErrorManager.ShowPropertyShortage(m_priceType);
                return;
            }

            RequestBuyShopPackage(GAME.CurrentAID, 
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                m_shopItemData.package_id);
        }
    }

    /// <summary>
    /// Fits the costume on the selected character by adding a temporary equipped item (inventory
    /// sequence -1) to its item list. It then respawns the character in PlayerPanel, opens the
    /// preview screen and closes the popup.
    /// </summary>
    [UsedImplicitly]
    void OnClickPreview()
    {
        // 프리뷰 - 장착 리스트에 일시적으로 추가한다
        Item item = new Item() { nInvenSeq = -1, nItemID = m_itemId, nItemType = 3, bEqiup = true };
        GAME.GetInstance().getSelectedCharacterInfo().stItemList.Add(item);

        CharacterSpawn charSpawn = GameObject.Find("PlayerPanel").GetComponentInChildren<CharacterSpawn>();
        // The old model, the spawner's first child, is destroyed before respawning so that two
        // models don't overlap.
        NGUITools.DestroyImmediate(charSpawn.transform.GetChild(0).gameObject);
        charSpawn.SpawnCharacter(GAME.GetInstance().accountInfo.nSelectedCharIndex, true);

        AnimateUI.GetInstance().OpenCostumePreview();

        OnClickCancel();
    }

    [UsedImplicitly]
    void OnClickCancel()
    {
        DestroyImmediate(m_popup);
        m_popup = null;
    }

    /// <summary>
    /// Shows the loading indicator, then posts a buy_package request with the account, character
    /// and package ids; RespondBuyShopPackage handles the reply.
    /// </summary>
    static void RequestBuyShopPackage(long aid, long cid, int package_id)
    {
        GAME.GetInstance().OpenIndicator(0);

        HttpManager.GetInstance().send2(new WebRequest()
        {
            url = HTTP.URL.REQUEST_SHOP,
            handler = RespondBuyShopPackage,
            param = JSONObject.CreateObject().Put("op", "buy_package").Put("aid", aid).Put("cid", cid).Put("package_id", package_id),
        });
    }

    /// <summary>
    /// On success, plays a sound for the currency that changed, then stores the bought items and
    /// the new account values and shows the success popup.
    /// </summary>
    static void RespondBuyShopItem(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
        {
            return;
        }

        JSONObject result = data.result;

        stAccountInfo info = GAME.GetInstance().accountInfo;
        JSONObject jaccount = result["account"];
        // These compares must run before UpdateAccountInfo, which overwrites the local values they
        // compare against.
        bool isGoldChanged = info.nGold != jaccount.GetInt("gold");
        bool isPvePointChanged = info.nPvePoint != jaccount.GetInt("key");
        bool isPvpPointChanged = info.nPvpPoint != jaccount.GetInt("ticket");
        bool isCashChanged = info.nCash != jaccount.GetInt("cash");

        // One sound only, by priority: gold over PvE/PvP points over cash; no change means no
        // sound.
        string clipName =  isGoldChanged ? "UI_SND_ETC_GOLD_BUYSELL" :
                           isPvePointChanged || isPvpPointChanged ? "UI_SND_ETC_GETITEM" :
                           isCashChanged ? "UI_SND_ETC_CASH_BUYSELL" : null;
        if (clipName != null)
        {
            SoundManager.GetInstance().UISoundPlay(clipName, NGUIExtensions.FindUIRoot());
        }

        UpdateItemInventory(result["getitem"]);
        UpdateAccountInfo(jaccount);

        //팝업창을 띄우되, 메인으로는 돌아가지않고 상점으로 유지하며 상점 목록을 업데이트 한다.
        PopupControl popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
        popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_002");
    }

    static void RespondBuyShopPackage(WebRequest data)
    {
        if (HttpErrorManager.CheckErrorAndFinishUI(data))
        {
            return;
        }

        JSONObject result = data.result;
        UpdateItemInventory(result["getitem"]);
        UpdateAccountInfo(result["account"]);

        //팝업창을 띄우되, 메인으로는 돌아가지않고 상점으로 유지하며 상점 목록을 업데이트 한다.
        PopupControl popup = PopupControl.OneButton(NGUIExtensions.FindUIRoot());
        popup.Message = Data.GetString_MSG("STRING_MSG_LOBBY_002");
    }

    /// <summary>
    /// Copies the account fields and VIP info from the reply, refreshes the shop list and updates
    /// the point display if there is one; a null reply changes nothing.
    /// </summary>
    static void UpdateAccountInfo(JSONObject jaccount)
    {
        if (jaccount == null)
        {
            return;
        }

        stAccountInfo myAccount = GAME.GetInstance().accountInfo;
        myAccount.nCash = jaccount["cash"].i;
        myAccount.nGold = jaccount["gold"].i;
        myAccount.nStone = jaccount["stone"].i;
        myAccount.nMedal = jaccount["medal"].i;
        myAccount.nPvePoint = jaccount["key"].i;
        myAccount.nPveMaxPoint = jaccount["keyfillmax"].i;
        myAccount.nPveInitTime = jaccount["keyremainchargesec"].i;
        myAccount.nPvpPoint = jaccount["ticket"].i;
        myAccount.nPvpMaxPoint = jaccount["ticketfillmax"].i;
        myAccount.nPvpInitTime = jaccount["ticketremainchargesec"].i;
        myAccount.nServerTime = jaccount["servertime"].i;
        myAccount.nHonor = jaccount["honorpoint"].i;
        myAccount.countryCode = jaccount["countrycode"].str;
        GAME.GetInstance().accountInfo.UpdateVIPInfo(jaccount["vipinfo"]);

        ShopMainControl.GetInstance().RefreshList(true);

        if ((bool)AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>())
        {
            AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().PointUpdateAll();
        }
    }

    /// <summary>
    /// Adds every received item between BeginSoulUpdate and EndSoulUpdate, so soul updates are
    /// grouped around the whole batch; a null list is skipped.
    /// </summary>
    static void UpdateItemInventory(JSONObject jgetitem)
    {
        if (jgetitem == null)
        {
            return;
        }

        GAME.GetInstance().SoulMgr.BeginSoulUpdate();
        for (int i = 0; i < jgetitem.Count; i++)
        {
            GAME.AddItem(jgetitem[i], false);
        }
        GAME.GetInstance().SoulMgr.EndSoulUpdate();
    }
}
