/*
 * Fills one inventory slot with an item's name, icon, enchant level, grade, main stat and status
 * badge. SetItem branches on item type: type 1 builds its icon and grade through item manager
 * lookups, and every other type takes its icon from base table columns 8 and 9 and shows a count.
 * The slot background's sprite name is cached on the first call, so a slot reused for a non-type-1
 * item can restore the background that a type-1 item replaced.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemComponents : MonoBehaviour {

    public UILabel ValueLabel;
    public UILabel TypeLabel;
    public UILabel ItemNameLabel;
    public UILabel ItemLevel;

    public UISprite BackGroundSprite;
    public UISprite ItemIconSprite;
    public UISprite ItemGrade;
    public UISprite ReinforceChecker;

    public UISprite SlotBG;
    /// <summary>
    /// Captured from the prefab on the first SetItem call and never overwritten afterwards.
    /// </summary>
    string m_strSlotBGDefault;

    public GameObject State;

    Item m_Item;
    public Item ItemInfo { get { return m_Item; } set { m_Item = value; } }


    int m_nSlotIndex;
    public int SlotIndex { get { return m_nSlotIndex; } set { m_nSlotIndex = value; } }

    bool m_bTouch;
    public bool IsTouch { get { return m_bTouch; } }

    public void SetItem(Item item, bool bTouch = true)
    {
        m_Item = item;
        // Stored only to be exposed through IsTouch.
        m_bTouch = bTouch;
        if (m_strSlotBGDefault == null)
            m_strSlotBGDefault = SlotBG.spriteName;

        ItemNameLabel.text = Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[item.nItemID][0]);

        if (item.nItemType == 1)
        {
            // GetItemIcon is called with false for the atlas name and with true for the sprite
            // name inside that atlas.
            ItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false));
            UISpriteData kSprie = ItemIconSprite.atlas.GetSprite(GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true));
            ItemIconSprite.spriteName = kSprie.name;
            // The sprite data's size is copied so the icon shows at its native size.
            ItemIconSprite.width = kSprie.width;
            ItemIconSprite.height = kSprie.height;

            ItemLevel.text = "+" + m_Item.nEnchantLevel;
            // Example: grade 3 gives "icon_soul_rank_03"; the slot background follows the same
            // pattern, giving "itemslot_03".
            kSprie = ItemGrade.atlas.GetSprite("icon_soul_rank_0" + m_Item.nEnchantGrade);
            ItemGrade.enabled = true;
            ItemGrade.spriteName = kSprie.name;
            ItemGrade.MakePixelPerfect();
            SlotBG.spriteName = "itemslot_0" + m_Item.nEnchantGrade;

            // Element 0 is shown as the stat type and element 1 as its value.
            List<string> kOption = GAME.GetInstance().ItemMgr.getMainOptionParamater(item.nItemID, item.nEnchantGrade, item.nEnchantLevel);
            TypeLabel.text = kOption[0];
            ValueLabel.text = kOption[1];

            // The equipped badge wins over the new badge; an item that is neither hides the badge.
            if (item.bEqiup)
            {
                State.SetActive(true);
                State.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_LABEL_001");
            }
            else if (item.bNew && !item.bEqiup)
            {
                State.SetActive(true);
                State.GetComponentInChildren<UILabel>().text = Data.GetString_UI("STRING_UI_BAG_LABEL_002");
            }
            else if(!item.bNew && !item.bEqiup)
            {
                State.SetActive(false);
            }
        }
        else
        {
            ItemIconSprite.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().ITEM_BASE_Dic[item.nItemID][8]);
            ItemIconSprite.spriteName = Data.GetInstance().ITEM_BASE_Dic[item.nItemID][9];
            TypeLabel.text = Data.GetString_UI("STRING_UI_BAG_LABEL_003");
            ValueLabel.text = item.nItemCnt.ToString();
            State.SetActive(false);
            // Clears the leftovers a type-1 item may have put in this reused slot: the level text,
            // the grade icon and the background sprite.
            ItemLevel.text = "";
            ItemGrade.enabled = false;
            SlotBG.spriteName = m_strSlotBGDefault;
        }

        ItemInfo = item;
    }

    /// <summary>
    /// Item Name Label Color Set
    /// </summary>
    void SetLabelColor(int nEnchant)
    {
        // Enchant 0 gives white, 1–2 green, 3–4 blue and 5 magenta. Negative values and values
        // above 5 leave both colors unchanged.
        if (nEnchant == 0)
        {
            ItemNameLabel.color = Color.white;
            ItemLevel.color = Color.white;
        }
        else if (nEnchant > 0 && nEnchant < 3)
        {
            ItemNameLabel.color = Color.green;
            ItemLevel.color = Color.green;
        }
        else if (nEnchant > 2 && nEnchant < 5)
        {
            ItemNameLabel.color = Color.blue;
            ItemLevel.color = Color.blue;
        }
        else if (nEnchant > 3 && nEnchant < 6)
        {
            ItemNameLabel.color = Color.magenta;
            ItemLevel.color = Color.magenta;
        }
    }

    void InitString()
    {
        
    }


}
