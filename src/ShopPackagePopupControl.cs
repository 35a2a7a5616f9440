/*
 * Builds a popup that shows the items inside a package. One Init overload takes a purchasable
 * ShopItem: it fills title, description, item slots and price, and keeps a buy callback. The other
 * takes a plain item array with a caller's title and a day-numbered message, and hides the buy
 * button. Both parent the popup under the given transform and copy the title, stripped of its
 * colour tags, into GAME.shopItemName. Awake caches the grid's AddItem, so Init has to run after
 * Awake.
 */
using System;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class ShopPackagePopupControl : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;
    public GameObject BuyBtn;

    public GameObject ItemGrid;
    public GameObject PackageItem;
    
    private AddItem itemAdder;
    private Action buyHandler;

    public void Init(
        Transform parent,
        ShopItem data,
        Action buyHandler)
    {
        // Reset after reparenting so the popup sits at the parent's origin at unit scale.
        transform.parent = parent;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        this.buyHandler = buyHandler;
        
        Title.text = data.name1;
        // Writes into the caller's ShopItem, setting its itemName to the package name.
        data.itemName = data.name1;
        Description.text = data.desciption;

        UpdateItemList(data.item_list);
		UpdatePriceInfo(data);
		
		GetShopItemName();
    }
    
    public void Init(
        Transform parent,
        Item[] list,
        string title,
        int day)
    {
        transform.parent = parent;
        transform.localScale = Vector3.one;
        transform.localPosition = Vector3.zero;

        Title.text = title;
        // The day number is appended after "00"; day 3 gives a key ending in _003.
        Description.text = Data.GetString_MSG("STRING_MSG_7ENENT_PACKAGE_00" + day.ToString());

        UpdateItemList(list, true);
        BuyBtn.SetActive(false);
		
		GetShopItemName();
    }

    private void GetShopItemName()
    {
	    // Removes the NGUI colour tags [fff400] and [-] so the stored name is plain text.
	    var tmp = Title.text.Replace("[fff400]", string.Empty);
	    tmp = tmp.Replace("[-]", string.Empty);
	    
	    GAME.GetInstance().shopItemName = tmp;
    }

    private void Awake()
    {
        itemAdder = ItemGrid.GetComponent<AddItem>();
    }

    private void UpdateItemList(Item[] list, 
        bool b7Day = false)
    {
        // Loops over the objects InitItems returns and indexes list in step with them.
        var items = itemAdder.InitItems(list.Length, PackageItem);

        for (var i = 0; i < items.Count; i++) {
            var data = list[i];
            var obj = items[i];

            var numLabel = obj.GetChildComponent<UILabel>("Label");
            var numBase = obj.GetChildComponent<UISprite>("Slot");
            var icon = obj.GetChildComponent<UISprite>("ItemIcon");
            var rankIcon = obj.GetChildComponent<UISprite>("ItemRank");
            var typeIcon = obj.GetChildComponent<UISprite>("ItemType");
            var countLabel = obj.GetChildComponent<UILabel>("CountLabel");
            // The item's ITEM_BASE_Dic row supplies the naming key in column 0 and the item class
            // in column 2.
            var itemBase = Data.GetInstance().ITEM_BASE_Dic[data.nItemID];

            numLabel.text = Data.GetString_NAMING(itemBase[0]);

            if (!b7Day) {
	            // The slot sprite follows the grade, raised to at least 1 and padded to two
	            // digits: grade 0 gives itemslot02_01 and grade 3 gives itemslot02_03. The b7Day
	            // listing always uses the first slot.
	            numBase.spriteName = string.Format("itemslot02_{0:D2}", Mathf.Max(data.nEnchantGrade, 1));
            } else {
	            numBase.spriteName = "itemslot02_01";
            }
            
            // The same icon call gives the atlas name when its last argument is false and the
            // sprite name in its default form.
            icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" +
                GAME.GetInstance().ItemMgr.GetItemIcon(data.nItemID, data.nEnchantLevel, data.nEnchantGrade, false));
            icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(data.nItemID, data.nEnchantLevel, data.nEnchantGrade);

            var type = itemBase[2];
            // The rank mark starts hidden. It is shown only for equipment types other than none
            // and cape, and only for classes outside the four excluded here.
            rankIcon.gameObject.SetActive(false);
            // 룬과 정보 아이템은 랭크가 나오지 않는다 = 아예 다른 아이템에서는 레어도 문구가 없다.
            if (type != "ItemClass_Costume" && type != "ItemClass_Info" && type != "ItemClass_Use" && type != "ItemClass_Orb") {
                var itemEquip = GAME.GetInstance().ItemMgr.GetItemEquipType(data.nItemID);
                // 망토는 등급이 안나옴
                
                if (itemEquip != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE 
                    && itemEquip != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
                {
                    rankIcon.gameObject.SetActive(true);
                    rankIcon.spriteName = string.Format("rank_ES_c{0:D2}", Mathf.Max(data.nEnchantGrade, 1));
                    rankIcon.MakePixelPerfect();
                }
            }

            // N0 adds group separators, so 1500 shows as 1,500 in cultures that use commas.
            countLabel.text = data.nItemCnt.ToString("N0");
            typeIcon.enabled = false;
            GAME.GetInstance().SoulMgr.SetSoulEquipMark(data.nItemID, icon, typeIcon, true);
		    
		    // Soul parts always lose the rank mark, even if it was turned on above, and their icon
		    // is shrunk to 0.88 scale.
		    if (type.Equals("Soul_Parts")){
			    rankIcon.gameObject.SetActive(false);
			    icon.transform.localScale = new Vector3(0.88f, 0.88f);
		    }
		    
            var t = obj.GetComponentInChildren<ItemTooltipTouch>();
            t.InitTooltipTouch(data.nItemID, 1);
        }
    }

    /// <summary>
    /// Only PayCash prices get the ruby_mini icon; any other type hides the icon. A PayReal price
    /// shows "..." until the store's asynchronous price lookup replaces it.
    /// </summary>
    private void UpdatePriceInfo(ShopItem data)
    {
        string costCurrency = null;
        switch (data.buy_price_type) {
            case eItemBuyPriceType.PriceType_PayCash:
                costCurrency = "ruby_mini";
                break;
        }

        BuyBtn.UILabel_Text(Data.GetString_UI("STRING_UI_BAG_LABEL_004"));
		
		var ValueLabel = BuyBtn.GetChildComponent<UILabel>("PriceLabel");
        if (data.buy_price_type == eItemBuyPriceType.PriceType_PayReal) {
			ValueLabel.text = "...";
			IAPManager.Instance.InAppPurchase_GetPriceAsync(data.product_id, data.buy_price_value, (priceValue) => {
				ValueLabel.text = priceValue;
			});
		} else {
			ValueLabel.text = Data.FormatPrice(data.buy_price_type, data.buy_price_value);
		}
		
        var icon = BuyBtn.GetChildComponent<UISprite>("PriceIcon");
        if (costCurrency != null) {
            icon.spriteName = costCurrency;
            icon.MakePixelPerfect();
        } else {
            icon.gameObject.SetActive(false);
        }
    }

    [UsedImplicitly]
    public void OnClickBuy()
    {
        // The Init overload without a buy callback leaves buyHandler null, so the click does
        // nothing.
        if (buyHandler != null) {
            buyHandler();
        }
    }

    [UsedImplicitly]
    public void OnClickClose()
    {
        Destroy(gameObject);
    }

    internal sealed class SR
    {
        internal const string 버튼_구입 = "STRING_UI_BAG_LABEL_004";
    }
}
