/*
 * Drives one slot in the treasure shop grid. InitItem fills the slot's background, icon, count and
 * name and stores the item's cost and index. OnClickItem toggles the selection and reports it to
 * TreasureShopMain through AddBuyItem or RemoveBuyItem. ClearInfo empties the slot, and
 * ReFillEffect replays its scale tween. The selection sprite depends on whether the gold tab is
 * current.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;
using System.Text;
using System;

public class TreasureShopItem : MonoBehaviour {
    public UISprite Background;
    public UILabel Name;
    public UILabel ItemCount;
    public UISprite Icon;
    public UISprite Select;
    public UISprite EquipMark;
    private bool bSelect = false;

    [SerializeField]
    Item m_item;

    int cost;
    int index;

    public void InitItem(Item item,int ncost, int nMyIndex)
    {
        if (GAME.GetInstance().CurTapTypeGold)
            Select.spriteName = "RS_select01";
        else
            Select.spriteName = "RS_select02";

        bSelect = false;
        Select.enabled = false;

        index = nMyIndex;
        cost = ncost;
        m_item = item;
        ItemCount.text = string.Empty;
        EquipMark.enabled = false;

        List<string> itembase = Data.GetInstance().ITEM_BASE_Dic[item.nItemID];
        int enchantGrade = item.nEnchantGrade;
        // Grade 0 is drawn as grade 1; a Soul_Equip item instead takes its grade from column 1 of
        // its SOUL_EQUIP_Dic row.
        if (enchantGrade == 0) enchantGrade = 1;

        if (itembase[2].Equals("Soul_Equip")) {
            enchantGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[item.nItemID][1]);
        }

        StringBuilder builder = new StringBuilder();
        // Grade 2 gives itemslot02_02.
        builder.Append("itemslot02_0").Append(enchantGrade);
        Background.spriteName = builder.ToString();

        // The builder is emptied and reused for the atlas path and the count text.
        builder.Remove(0,builder.Length);
        builder.Append("Atlas/").Append(GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID,item.nEnchantLevel,enchantGrade,false));
        Icon.atlas = ResManager.Instance.LoadAtlas(builder.ToString());
        Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, enchantGrade);
        Icon.transform.localPosition = Vector3.zero;

        GAME.GetInstance().SoulMgr.SetSoulEquipMark(item.nItemID, this.Icon, this.EquipMark);

        // A count appears only above one and only for items that ItemSharedControl counts; five
        // gives x5.
        if (item.nItemCnt > 1) {
            if (ItemSharedControl.IsCounting(item.nItemID)) {
                builder.Remove(0, builder.Length);
                builder.Append("x").Append(item.nItemCnt);
                ItemCount.text = builder.ToString();
            }
        }

        // Info and Use item icons are raised 22 units.
        if (itembase[2].Equals("ItemClass_Info") || itembase[2].Equals("ItemClass_Use"))
            Icon.gameObject.transform.localPosition = new Vector3(0, 22, 0);

        Name.text = ItemSharedControl.MakeItemCaption(item.nItemID, item.nItemCnt);
    }

    public void OnClickItem()
    {
        // A tap that opened a tooltip only clears the tooltip flag and leaves the selection
        // unchanged.
        if (Background.GetComponent<ItemTooltipTouch>().IsTooltip)
        {
            Background.GetComponent<ItemTooltipTouch>().IsTooltip = false;
            return;
        }

        // The cost and index reported here are the ones stored by InitItem; ClearInfo resets both
        // to zero.
        if (!bSelect)
        {
            AnimateUI.GetInstance().TreasureShop.GetComponent<TreasureShopMain>().AddBuyItem(index, cost);
            bSelect = true;
            Select.enabled = true;
        }
        else
        {
            AnimateUI.GetInstance().TreasureShop.GetComponent<TreasureShopMain>().RemoveBuyItem(index, cost);
            bSelect = false;
            Select.enabled = false;
        }
    }

    public void ClearInfo()
    {
        if (GAME.GetInstance().CurTapTypeGold)
            Select.spriteName = "RS_select01";
        else
            Select.spriteName = "RS_select02";

        bSelect = false;
        Select.enabled = false;

        index = 0;
        cost = 0;
        m_item = null;
        ItemCount.text = string.Empty;
        Icon.atlas = null;
        Icon.spriteName = string.Empty;
        Name.text = string.Empty;
        EquipMark.enabled = false;
    }

    public void ReFillEffect()
    {
        // Resetting first makes the scale tween replay from its start on each call.
        gameObject.GetComponent<TweenScale>().ResetToBeginning();
        gameObject.GetComponent<TweenScale>().PlayForward();
    }
}
