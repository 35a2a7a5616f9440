/*
 * A popup shows the account's VIP progress, with an EXP bar and the amount left to the next level.
 * It also shows the benefits and rewards of one VIP level, which the player can page through.
 * Create instantiates the prefab and calls Init, which draws the progress once from accountInfo.
 * UpdateBenefitInfo redraws the text, colour, reward slots and claim button for a level, then
 * stores that level in vipLevelToDisplay. The previous and next buttons cycle that field, the
 * claim request sends it, and the request's callback redraws the same level.
 */
using System;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class VIPBenefitControl : MonoBehaviour
{
    //@ 앵커
    public GameObject CenterAnchor;

    //@ NGUI
    public Color PastBenefitColor;
    public Color CurrentBenefitColor;
    public Color FutureBenefitColor;
    public UIPanel RootPanel;
    public UIPanel BenefitPanel;
    public UILabel Title;
    public UILabel CloseBtnLabel;
    public UILabel ChargeBtnLabel;
    public UILabel VIPGradeLabel;
    public UISlider VIPExpSlider;
    public UILabel VIPExpLabel;
    public UILabel VIPRubyDescLabel;
    public UISprite VIPRubySprite;
    public UILabel VIPRubyLabel;
    public UILabel BenefitTitleLabel;
    public UILabel BenefitContents;
    public UILabel RewardTitleLabel;
    public GameObject   GetRewardBtn;
    public GameObject[] RewardItems;

    //@ Data
    private int vipLevelToDisplay;

    /// <summary>
    /// These margins place the ruby sprite and label to the right of the description label's right
    /// edge.
    /// </summary>
    private const float VipRubyDescMargin  = 10f;
    private const float VIPRubyMargin      = 18f;
    private const float VIPRubyLabelMargin = 42f;

    //@ Functions
    public static VIPBenefitControl Create(Transform parent, int nVipGrade)
    {
        VIPBenefitControl script = CALRERO_Util.CreatePrefab<VIPBenefitControl>("UI/UI_VIPBenefit", parent);
        script.Init(nVipGrade);

        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO ||
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA ||
            GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            // In these three play modes the popup moves to layer 17, and the benefit panel is
            // drawn just above the root panel.
            NGUITools.SetLayer(script.gameObject, 17);
            script.RootPanel  .depth = 99;
            script.BenefitPanel.depth = 100;
        }

        return script;
    }

    public void Init(int nVipGrade)
    {
        vipLevelToDisplay = nVipGrade;
        InitString(nVipGrade);

        stAccountInfo accountInfo = GAME.GetInstance().accountInfo;
        int vipGrade     = accountInfo.nVipGrade;
        int vipExp       = accountInfo.nVipTotalExp;
        int vipMaxLevel  = Data.GetVIPMaxLevel();
        int vipNextExp;

        if (vipGrade == vipMaxLevel)
        {
            vipNextExp = Data.GetVIPLevelUpExp(vipMaxLevel - 1);  // VIP_LEVEL_Dic는 0부터 시작: index로 활용
            // At max level the EXP is clamped to the last threshold, so the bar never passes 1.
            vipExp     = Mathf.Min(vipExp, vipNextExp);
            VIPRubySprite.gameObject.SetActive(false);
            VIPRubyLabel .gameObject.SetActive(false);
        }
        else
        {
            vipNextExp = Data.GetVIPLevelUpExp(vipGrade); // VIP_LEVEL_Dic는 0부터 시작: nextLevelIndex로 활용
            VIPRubySprite.gameObject.SetActive(true);
            VIPRubyLabel .gameObject.SetActive(true);
            // At grade 2, with a threshold of 500 and 320 EXP, the label shows 180.
            VIPRubyLabel .text = unchecked(vipNextExp - vipExp).ToString();
        }
        // With the label at x 0 and width 100, this gives 110. The sprite goes to 128 and the
        // value label to 152. The two-argument Vector3 sets z to 0.
        float vipRubyDescLabelPos = VIPRubyDescLabel.transform.localPosition.x + VipRubyDescMargin + VIPRubyDescLabel.width;
        VIPRubySprite.transform.localPosition = new Vector3(vipRubyDescLabelPos + VIPRubyMargin,      VIPRubySprite.transform.localPosition.y);
        VIPRubyLabel .transform.localPosition = new Vector3(vipRubyDescLabelPos + VIPRubyLabelMargin, VIPRubyLabel.transform.localPosition.y);

        VIPExpSlider.value = (float)vipExp / vipNextExp;
        VIPExpLabel.text   = String.Format("{0}/{1}", vipExp, vipNextExp);

        UpdateBenefitInfo(nVipGrade);
    }

    /// <summary>
    /// The grade label shows the level passed to Create, not accountInfo's grade, and it does not
    /// change when the player pages through levels.
    /// </summary>
    void InitString(int vipGrade)
    {
        Title           .text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_TITLE");
        CloseBtnLabel   .text = Data.GetString_UI("STRING_UI_BAG_MENU_005");
        ChargeBtnLabel  .text = Data.GetString_UI("STRING_UI_SHOP_CHARGE_TAB");
        VIPRubyDescLabel.text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_103");
        RewardTitleLabel.text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_102");

        VIPGradeLabel   .text = vipGrade.ToString();
    }

    bool IsRewardObtained(int vipLevel)
    {
        List<int> vipRewardGrades = GAME.GetInstance().accountInfo.vipObtainedRewardGradeList;
        // BinarySearch gives a non-negative index only when the level is found, and it expects the
        // list to be sorted ascending. A null list counts as nothing claimed.
        return vipRewardGrades != null && 0 <= vipRewardGrades.BinarySearch(vipLevel);
    }

    /// <summary>
    /// The method scans every reward row. Column 0 is the level, and text that cannot be parsed
    /// becomes -1, so that row never matches. Column 1 is the class, where 0 means any class.
    /// Columns 2 to 5 fill in the item. Results follow the dictionary's order.
    /// </summary>
    List<Item> GetVipRewards(int vipLevel, int charClass)
    {
        List<Item> result = new List<Item>();

        foreach (KeyValuePair<int, List<string>> data in Data.GetInstance().VIP_REWARDBOX_Dic)
        {
            if (SafeConvert.ToInt32(data.Value[0], -1) != vipLevel)
                continue;

            int charCxClass = SafeConvert.ToInt32(data.Value[1]);
            if (charCxClass != 0 && charCxClass != charClass)
                continue;

            result.Add(new Item()
            {
                nItemID       = SafeConvert.ToInt32(data.Value[2]),
                nEnchantLevel = SafeConvert.ToInt32(data.Value[3]),
                nEnchantGrade = SafeConvert.ToInt32(data.Value[4]),
                nItemCnt      = SafeConvert.ToInt32(data.Value[5])
            });
        }

        return result;
    }

    void UpdateRewardIcon(GameObject root, Item item)
    {
        UISprite baseBG        = root.GetChildComponent<UISprite>("BaseBG");
        UISprite icon          = root.GetChildComponent<UISprite>("Icon");
        UISprite soulEquipMark = root.GetChildComponent<UISprite>("SoulEquipMark");
        UILabel  nameLabel     = root.GetChildComponent<UILabel>("Label");
        UILabel  count         = root.GetChildComponent<UILabel>("Count");
        UISprite grade         = root.GetChildComponent<UISprite>("Grade");

        List<string> itemBase = Data.GetInstance().ITEM_BASE_Dic[item.nItemID];
        // The enchant grade is raised to at least 1, and soul equipment replaces it with its
        // SOUL_EQUIP_Dic grade.
        int itemGrade         = Mathf.Max(item.nEnchantGrade, 1);

        if (itemBase[2].Equals("Soul_Equip"))
        {
            itemGrade = int.Parse(Data.GetInstance().SOUL_EQUIP_Dic[item.nItemID][1]);
        }

        if (baseBG)
        {
            // Grade 3 gives "itemslot02_03", and the grade sprite below would be "rank_ES_c03".
            baseBG.spriteName = string.Format("itemslot02_{0:D2}", itemGrade);
        }
        if (icon)
        {
            icon.atlas      = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, itemGrade, false));
            icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, itemGrade, true);
        }
        if (soulEquipMark)
        {
            soulEquipMark.enabled = false;
            GAME.GetInstance().SoulMgr.SetSoulEquipMark(item.nItemID, icon, soulEquipMark, false);
        }
        if (grade)
        {
            E_ITEM_EQUIP_TYPE itemEquipType = GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID);
            if (itemEquipType != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_TYPE_NONE && itemBase[2].Equals("ItemClass_Equip"))
            {
                grade.spriteName = string.Format("rank_ES_c{0:D2}", itemGrade);
                grade.MakePixelPerfect();
            }
            else
            {
                grade.enabled = false;
            }
        }
        // The count appears only when there is more than one of the item and the item is a counted
        // type. For example, 5 shows "x5".
        if (count && 1 < item.nItemCnt && ItemSharedControl.IsCounting(item.nItemID))
        {
            count.text = string.Format("x{0:D}", item.nItemCnt);
            count.gameObject.SetActive(true);
        }
        else
        {
            count.gameObject.SetActive(false);
        }
        if (nameLabel)
        {
            nameLabel.text = ItemSharedControl.MakeItemCaption(item.nItemID, item.nItemCnt);
        }
    }

    /// <summary>
    /// The parameter hides the field of the same name, so the field is only updated at the end,
    /// through this.
    /// </summary>
    void UpdateBenefitInfo(int vipLevelToDisplay)
    {
        int vipGrade = GAME.GetInstance().accountInfo.nVipGrade;

        BenefitTitleLabel.text = Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_101", vipLevelToDisplay);
        List<string> vipLevelData;
        // A level with no row gives an empty tooltip key.
        string benefitContent = Data.GetInstance().VIP_LEVEL_Dic.TryGetValue(vipLevelToDisplay, out vipLevelData) ? vipLevelData[1] : string.Empty;
        BenefitContents.text  = Data.GetString_TOOLTIP(benefitContent);
        // With account grade 3, levels 0 to 2 are past, 3 is current and 4 and above are future.
        BenefitContents.color = vipLevelToDisplay < vipGrade ? PastBenefitColor
                              : vipGrade < vipLevelToDisplay ? FutureBenefitColor : CurrentBenefitColor;

        List<Item> vipRewards = GetVipRewards(vipLevelToDisplay, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
        // Rewards beyond the number of prefab slots are not shown.
        int renderCount = Mathf.Min(vipRewards.Count, RewardItems.Length);
        for (int i = 0; i < renderCount; ++i)
        {
            Item vipReward = vipRewards[i];
            RewardItems[i].SetActive(true);
            UpdateRewardIcon(RewardItems[i], vipReward);
        }
        for (int i = vipRewards.Count; i < RewardItems.Length; ++i)
        {
            RewardItems[i].SetActive(false);
        }

        // The button shows only when there is a reward. It is disabled for future levels and for
        // levels already claimed, and enabled for any other reached level.
        GetRewardBtn.SetActive(0 < renderCount);
        if (vipGrade < vipLevelToDisplay)
        {
            GetRewardBtn.UILabel_Text(Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_105"));
            GetRewardBtn.GetComponent<UIButton>().isEnabled = false;
        }
        else if (IsRewardObtained(vipLevelToDisplay))
        {
            GetRewardBtn.UILabel_Text(Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_106"));
            GetRewardBtn.GetComponent<UIButton>().isEnabled = false;
        }
        else
        {
            GetRewardBtn.UILabel_Text(Data.GetString_UI("STRING_UI_VIP_INFOWINDOW_MSG_104"));
            GetRewardBtn.GetComponent<UIButton>().isEnabled = true;
        }

        this.vipLevelToDisplay = vipLevelToDisplay;
    }

    void RefreshVipInfo()
    {
        UpdateBenefitInfo(vipLevelToDisplay);
    }

    public void ClosePopup()
    {
        // The value returned by the reverse tween is used as Destroy's delay.
        Destroy(gameObject, CenterAnchor.TweenPlayReverse());
    }

    #region NGUI

    [UsedImplicitly]
    public void OnClickPreGrade()
    {
        int gradeCount = Data.GetInstance().VIP_LEVEL_Dic.Count;
        // Adding gradeCount keeps the left side non-negative, because C#'s % keeps the sign. With
        // 5 levels, going back from 0 gives 4.
        UpdateBenefitInfo((vipLevelToDisplay + gradeCount - 1) % gradeCount);
    }

    [UsedImplicitly]
    public void OnClickNextGrade()
    {
        int gradeCount = Data.GetInstance().VIP_LEVEL_Dic.Count;
        // With 5 levels, going forward from 4 wraps to 0.
        UpdateBenefitInfo((vipLevelToDisplay + 1) % gradeCount);
    }

    [UsedImplicitly]
    public void OnClickClose()
    {
        ClosePopup();
    }

    [UsedImplicitly]
    public void OnClickCharge()
    {
        ClosePopup();

        // If the shop is already open, this switches it to the ruby tab. Otherwise the shop is
        // created on that tab.
        if (AnimateUI.GetInstance().Shop)
            AnimateUI.GetInstance().Shop.GetComponent<ShopControl>().ShopMain.GetComponent<ShopMainControl>().
                      ClickSubTab(RegularShopTabs.Ruby);
        else
            AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
    }

    [UsedImplicitly]
    public void OnClickGetReward()
    {
        // RefreshVipInfo is the callback, so the same level is redrawn from accountInfo after the
        // reply arrives.
        UINetManager.GetInstance().RequestGetVipReward(
            GAME.GetInstance().accountInfo.accountID,
            GAME.GetInstance().getSelectedCharacterInfo().nCID,
            vipLevelToDisplay,
            RefreshVipInfo);
    }

    #endregion
}
