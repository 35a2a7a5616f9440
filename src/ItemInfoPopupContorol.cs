/*
 * Builds an item detail popup. InitItemInfoPopup reads the item's base table row (name in column
 * 0, price in column 7) and the tier from the equip table. It then sets the icon and main stat by
 * the item manager's class index and hands the option list to ItemParamControl. Finally it shifts
 * the layout by the option count and stores this popup in InventoryControl when one exists.
 * OnClickClose destroys the popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemInfoPopupContorol : MonoBehaviour
{
    public  UILabel    ItemName;
    public  UILabel    MainParamType;
    public  UILabel    MainParamValue;
    public  UILabel    ItemPrice;
    public  UILabel    Tier;

    public  UISprite   ItemSprite;
    public  UISprite   ItemGrade_Icon;
    public  UISprite   BlackBG;
    public  UISprite   SlotBG;

    public GameObject  UnderBG;
    public GameObject  ItemOption;
    public GameObject  CloseBtn;

    protected int      m_nNeedExp;
    
    Item m_stItem;
    public Item ItemInfo
    {
        get
        {
            return m_stItem;
        }
    }

	
    public void InitItemInfoPopup(Item item, CALRERO.BAG_TYPE eBagType)
    {
        m_stItem = item;
        List<string> kItemBaseData = Data.GetInstance().ITEM_BASE_Dic[m_stItem.nItemID];

        ItemName.text = Data.GetString_NAMING(kItemBaseData[0]);
        ItemPrice.text = kItemBaseData[7];

        // Column 7 of the equip table holds the tier. An item without an equip entry has no tier.
        if (Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(item.nItemID))
        {
            // int.Parse throws if the column is not a whole number.
            int iTier = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[item.nItemID][7]);
            Tier.text = "T " + iTier;
        }
        else
        {
            Tier.text = "";
        }

        InitItemIcon(m_stItem);
		InitMainParam(m_stItem);

        ItemOption.GetComponent<ItemParamControl>().InitItemOption_Gacha(m_stItem);

		// Example with 3 options: UnderBG moves to y = -10 - 75 = -85, and the popup moves up
		// 37.5, which is half of that extra height.
		UnderBG.transform.localPosition = new Vector3(0, -10 - (m_stItem.nOptionCnt * 25f), 0);
		gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y + (m_stItem.nOptionCnt * 12.5f), gameObject.transform.localPosition.z);
        // When there is no inventory instance the popup still works; it is just not stored there.
        if (InventoryControl.GetInstance() != null)
        {
            InventoryControl.GetInstance().InventoryItemInfo = gameObject;
        }

        CloseBtn.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_MENU_005");
    }

    public void OnClickClose()
    {
        DestroyObject(gameObject);
    }

    protected void InitMainParam(Item item)
    {
        // Class index 1 uses the item manager's main stat, and 2 shows the item count. Any other
        // index leaves both labels unchanged.
        int iDataIndex = GAME.GetInstance().ItemMgr.getItemClassIndexData(item.nItemID);
        if (iDataIndex == 1)
        {
            List<string> kOption = GAME.GetInstance().ItemMgr.getMainOptionParamater(item.nItemID, item.nEnchantGrade, item.nEnchantLevel);
            MainParamType.text = kOption[0];
            MainParamValue.text = kOption[1];
        }
        else if (iDataIndex == 2)
        {
            MainParamType.text = Data.GetString_UI("STRING_UI_BAG_LABEL_003");
            MainParamValue.text = item.nItemCnt.ToString();
        }
    }

    protected void InitItemIcon(Item item)
    {
        int iDataIndex = GAME.GetInstance().ItemMgr.getItemClassIndexData(item.nItemID);
        if (iDataIndex == 1)
        {
            ItemSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false ));
            ItemSprite.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true);
            ItemSprite.MakePixelPerfect();
    
            // Example: grade 2 gives "soulcard_rank_S02" and the slot background "itemslot02_02".
            UISpriteData kSprie = ItemGrade_Icon.atlas.GetSprite("soulcard_rank_S0" + item.nEnchantGrade);
            ItemGrade_Icon.spriteName = kSprie.name;
            ItemGrade_Icon.MakePixelPerfect();
            SlotBG.spriteName = "itemslot02_0" + item.nEnchantGrade;
        }
        else if (iDataIndex == 2)
        {
            ItemSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().ITEM_BASE_Dic[item.nItemID][8]);
            ItemSprite.spriteName = Data.GetInstance().ITEM_BASE_Dic[item.nItemID][9];
            ItemSprite.MakePixelPerfect();
            // Indexes 2 and 3 hide the grade icon. Any other index besides 1 leaves the icon and
            // grade untouched.
            ItemGrade_Icon.enabled = false;
        }
        else if (iDataIndex == 3)
        {
            ItemSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().ITEM_BASE_Dic[item.nItemID][8]);
            ItemSprite.spriteName = Data.GetInstance().ITEM_BASE_Dic[item.nItemID][9];
            ItemSprite.MakePixelPerfect();
            ItemGrade_Icon.enabled = false;
        }
    }
}
