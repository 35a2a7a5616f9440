/*
 * Drives the shop screen's open and close lifecycle. InitShop picks the starting tab, forcing the
 * Ruby tab while a tutorial gate is closed. It then fills the title and VIP panel, hides the
 * expedition objects, pauses gacha paging and defers an anchor offset pass to the end of the
 * frame. CloseShop reverses this: it checks which other screens and play sub-modes are live,
 * replays or reverses their animations, restores their backgrounds and upper-button sets, and
 * resumes gacha paging after a short delay. IsBuyItem is a half-second purchase lock that all
 * callers share through the m_bBuyItem flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

public class ShopControl : MonoBehaviour
{
    public GameObject ReturnBtn;
    public GameObject ShopMain;
    public UILabel ShopTitle;
    public GameObject VIPPanel;
    public GameObject BlackBG;
    public UILabel LefttimeLabel;

    /// <summary>
    /// Purchase lock, set when IsBuyItem grants a purchase and cleared by ShopBuyDelay.
    /// </summary>
    private bool m_bBuyItem;

    public void InitShop(RegularShopTabs tab)
    {
        // When the tutorial check for id 22000 does not report open, the requested tab is ignored
        // and the shop opens on the Ruby tab.
        if (!TutorialManager.GetInstance().CheckOpen(22000, false))
        {
            tab = RegularShopTabs.Ruby;
        }
        ShopMain.GetComponent<ShopMainControl>().InitShopMain(tab);

        ShopTitle.text = Data.GetString_UI("STRING_UI_MAIN_RIGHTMENU_003");

        UpdateVIPInfo();

        // 원정에서 돌아온 뒤의 샵. - 원정이어하기 기능
        if (AnimateUI.GetInstance().ExpeditionGuild != null)
        {
            // Both expedition objects are hidden while the shop covers them, but only the guild
            // object's presence is tested.
            AnimateUI.GetInstance().ExpeditionBridge.SetActive(false);
            AnimateUI.GetInstance().ExpeditionGuild.SetActive(false);
        }
        // TREASURE_BOX
        if (GAME.GetInstance().UIID == UI_ID.GACHA)
        {
            GameObject go = AnimateUI.GetInstance().TreasureBox;
            if (go)
            {
                // Paging on the gacha screen is turned off while the shop is over it. CloseShop
                // turns it back on through CoGoBackGacha when the screen id is still GACHA.
                go.GetComponent<GachaControl>().OnPaging(false);
            }
        }
        // The anchor correction runs as a coroutine, so it happens after this frame's setup rather
        // than inside InitShop.
        StartCoroutine(AnchorFix());
    }

    IEnumerator AnchorFix()
    {
        // Waiting for the end of the frame lets the tab setup above finish before the anchors are
        // read.
        yield return new WaitForEndOfFrame();
        UIAnchor[] anchors = GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor anchor in anchors)
        {
            // Only top-left anchors are adjusted. Their horizontal relative offset becomes the
            // negated y of the camera's viewport rect, so a rect y of 0.1 gives an offset x of
            // -0.1.
            if (anchor.side == UIAnchor.Side.TopLeft)
            {
                if (anchor.uiCamera != null)
                {
                    anchor.relativeOffset.x = -anchor.uiCamera.rect.y;
                }
                else
                {
                    // An anchor without its own camera borrows the Camera on the first UICamera
                    // found under AnimateUI.
                    UICamera anotherCamera = AnimateUI.GetInstance().GetComponentInChildren<UICamera>();
                    anchor.relativeOffset.x = -anotherCamera.GetComponent<Camera>().rect.y;
                }
            }
        }
    }

    /// <summary>
    /// Reads the account's VIP grade and total VIP exp and shows them as a level label and a gauge.
    /// Below max level it also shows the exp still needed for the next level.
    /// </summary>
    public void UpdateVIPInfo()
    {
        UILabel vipLevelLabel = VIPPanel.GetChildComponent<UILabel>("VIPLevel/Label");
        UISlider gauge = VIPPanel.GetChildComponent<UISlider>("VIPGauge");
        UILabel gaugeLabel = VIPPanel.GetChildComponent<UILabel>("VIPGauge/Label");
        UILabel lblRemindRuby = VIPPanel.GetChildComponent<UILabel>("RemainChargeLabel");
        UISprite spRuby = VIPPanel.GetChildComponent<UISprite>("RubyIcon");
        UILabel lblBenefit = VIPPanel.GetChildComponent<UILabel>("BenefitBtn/Label");

        var playerInfo = GAME.GetInstance().accountInfo;
        int curLevel = playerInfo.nVipGrade;
        int curExp = playerInfo.nVipTotalExp;
        int maxLevel = Data.GetVIPMaxLevel();
        int maxExp;
        // At max level there is no next threshold, so the last one (for maxLevel - 1) is used and
        // exp is clamped to it. With a threshold of 5000 and 7000 exp, the label reads 5000/5000,
        // the gauge is full and the remaining-points row is hidden.
        if (curLevel == maxLevel)
        {
            maxExp = Data.GetVIPLevelUpExp(maxLevel - 1);
            curExp = Mathf.Min(curExp, maxExp);

            lblRemindRuby.gameObject.SetActive(false);
            spRuby.gameObject.SetActive(false);
        }
        else
        {
            // Below max, the current level's threshold is the target. For example, 400 exp toward
            // 1000 shows 600 remaining, a gauge of 0.4 and "400/1000".
            maxExp = Data.GetVIPLevelUpExp(curLevel);

            lblRemindRuby.gameObject.SetActive(true);
            spRuby.gameObject.SetActive(true);
            lblRemindRuby.text = Data.GetString_UI("STRING_UI_SHOP_VIPPOINT", maxExp - curExp);
        }
        vipLevelLabel.text = Data.GetString_UI("STRING_UI_SHOP_VIPLEVEL", curLevel);
        // The float cast avoids integer division, which would keep the gauge at 0 until the
        // threshold is reached.
        gauge.value = curExp / (float)maxExp;
        gaugeLabel.text = string.Format("{0}/{1}", curExp, maxExp);
        lblBenefit.text = Data.GetString_UI("STRING_UI_SHOP_BUTTON_003");
    }
    /// <summary>
    /// Restores whatever the shop was covering. Each block below tests one screen or sub-mode on
    /// its own, so several can apply in one call, and a later block can replace the upper-button
    /// set an earlier one chose.
    /// </summary>
    public void CloseShop()
    {
        var AU = AnimateUI.GetInstance();

        // The shared screen id and collider panel are cleared first, before any other screen's
        // animation is replayed.
        AU.UIID = UI_ID.NONE;
        AU.ColliderPanel.SetActive(false);
        // 원정중 뽑기를 할 경우.
        if (AU.Inventory != null && AU.Shop != null)
        {
            // When both the inventory and the shop exist, the inventory is brought forward and
            // indicator 1 is opened.
            AU.ForwardInventory();
            GAME.GetInstance().OpenIndicator(1);
        }

        ShopMain.GetComponent<ShopMainControl>().ClearItems();

        // 일부 패널에서 4인 모델 회전 버그 수정.
        if (SoulControl.GetInstance() != null)
        {
            // A visible soul info panel is re-initialized with its selected soul so its model
            // state is rebuilt after the shop.
            if (SoulControl.GetInstance().SoulInfo.gameObject.activeSelf)
                SoulControl.GetInstance().SoulInfo.InitSoulInfo(SoulControl.GetInstance().SoulInfo.SelectedSoul, false);
            if (SoulInfoControl.GetInstance() != null && SoulInfoControl.GetInstance().SoulEquipPopup != null)
            {
                SoulInfoControl.GetInstance().SoulEquipPopup.GetComponent<SoulEquipPopupInfo>().BlackBG.enabled = true;
            }

        }

        // Exactly one branch of this chain runs, or none, chosen by the current play sub-mode.
        // Each branch replays that mode's screens and picks its upper buttons.
        if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
        {
            AU.PlayForward(UI_ANIMATION.MISSION_MAP);
            // Mission info is replayed only when a mission popup was open and no soul screen
            // exists. An open sweep is also reactivated and re-initialized.
            if (MissionPopupControl.GetInstance().IsOpen)
            {
                if (SoulControl.GetInstance() == null)
                    AU.PlayForward(UI_ANIMATION.MISSION_INFO);
                if (MissionPopupControl.GetInstance().IsSweepOpen)
                {
                    MissionControl.GetInstance().MissionSweep.gameObject.SetActive(true);
                    MissionControl.GetInstance().MissionSweep.InitSweep();
                }
            }
            if (MissionControl.GetInstance().SweepPopup != null)
            {
                MissionControl.GetInstance().SweepPopup.SetActive(true);
            }
            AU.HomeUpperBtn.SetKeyPointBtn();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
        {
            AU.PlayForward(UI_ANIMATION.GUERRILLA_INFO);
            if (MissionControl.GetInstance() != null)
            {
                AU.PlayForward(UI_ANIMATION.MISSION_MAP);
                DarkDungeonControl.GetInstance().BlackBG.SetActive(true);
            }
            if (DarkDungeonControl.GetInstance().SweepPopup != null)
            {
                DarkDungeonControl.GetInstance().SweepPopup.SetActive(true);
            }
            AU.HomeUpperBtn.SetKeyPointBtn();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.ELITE)
        {
            AU.PlayForward(UI_ANIMATION.ELITE_DUNGEON);
            AU.HomeUpperBtn.SetGRKMenu();
            if (MissionControl.GetInstance() != null)
            {
                AU.PlayForward(UI_ANIMATION.MISSION_MAP);
                AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);
            }
            // The elite lobby background is turned on both when a mission map exists and when no
            // mode bridge exists.
            if (ModeBridgeControl.GetInstance() == null)
            {
                AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().BlackBG.SetActive(true);

            }

            if (AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().SweepPopup != null)
            {
                AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().SweepPopup.SetActive(true);
            }
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.RAID)
        {
            // 부하, 혹은 레이드에 있을 경우
            if (AU.RaidJoin != null)
            {
                // With a raid join screen present, the friend-info animation is reversed.
                // Otherwise the raid info background and the raid bridge are restored.
                AU.PlayReverse(UI_ANIMATION.RAID_FRIEND_INFO);
            }
            else
            {
                AU.Raid.GetComponent<RaidinfoCtrl>().BlackBG.gameObject.SetActive(true);
                AU.PlayForward(UI_ANIMATION.RAID_BRIDGE);
            }
            AU.HomeUpperBtn.SetKeyPointBtn();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.NONE)
        {
            AU.HomeUpperBtn.SetAllUpperMenu();
        }
        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_RUBY)
        {
            AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
            AU.HomeUpperBtn.SetCashPointBtns();
        }
        //커먼샵이 열려있을경우
        if (AU.CommonShop != null)
        {
            AU.PlayReverse(UI_ANIMATION.CHARGE_RUBY_COMMON_SHOP);
            // The common shop background is turned off for shop types other than black market and
            // guild, turned on for black market, and left as is for guild.
            if (AnimateUI.GetInstance().m_eShopType != SHOP_TYPE.SHOP_BLACK_MARKET && AnimateUI.GetInstance().m_eShopType != SHOP_TYPE.SHOP_GUILD)
            {
                AU.CommonShop.GetComponent<CommonShopMain>().BlackBG.SetActive(false);
            }
            else if (AnimateUI.GetInstance().m_eShopType == SHOP_TYPE.SHOP_BLACK_MARKET)
            {
                AU.CommonShop.GetComponent<CommonShopMain>().BlackBG.SetActive(true);
            }
            AU.HomeUpperBtn.SetCommonShopPoint(AU.CommonShop.GetComponent<CommonShopMain>().ShopType);
        }
        //커먼샵이 닫혀있는데 BATTLE_MAIN이 열려 있는 상황
        else if (AU.CommonShop == null)
        {
            // These battle sub-modes are handled only when no common shop is open. All of them
            // replay BATTLE_MAIN and differ only in the upper-button set, and the two 1vs1 modes
            // share one set.
            if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.EXPEDITION_DUNGEON)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.SetExpeditionPointBtns();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.SetFreePointBtns();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.Set1vs1PointBtns();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.Set1vs1PointBtns();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_GUILD_TEAM)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.SetContributionPointGroup();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.LOAD_OF_MASTER)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.SetLOMPointBtns();
            }
            else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
            {
                AU.PlayForward(UI_ANIMATION.BATTLE_MAIN);
                AU.HomeUpperBtn.SetPartyPointBtns();
            }
        }

        //길드윈도우가 열려있을 경우
        if (AU.Guild != null)
        {
            // The guild friend animation is reversed only when no common shop is open, but the
            // guild menu buttons are set either way.
            if (AU.CommonShop == null)
                AU.PlayReverse(UI_ANIMATION.GUILD_MAIN_FRIEND);
            AU.HomeUpperBtn.SetGRKMenu();
        }

        if (AU.BattlePowerPopup != null)
        {
            AU.PlayReverse(UI_ANIMATION.OPEN_CHARGE_RUBY);
        }

        if (FriendControl.GetInstance() != null)
        {
            AU.PlayReverse(UI_ANIMATION.OPEN_CHARGE_RUBY);
        }
        //인벤토리가 열려 있을경우
        if (InventoryControl.GetInstance() != null)
        {
            InventoryControl.GetInstance().BlackBG.SetActive(true);
            AU.HomeUpperBtn.SetInvenPointBtns();
        }

        if (AchievementControl.GetInstance() != null)
        {
            AU.PlayReverse(UI_ANIMATION.OPEN_CHARGE_RUBY);
            AU.HomeUpperBtn.SetUsedPointBtns();
        }
        // 전설 상점이 열려 있을 경우
        if (SoulControl.GetInstance() != null)
        {
            SoulControl.GetInstance().BlackBG.SetActive(true);
        }
        if (AU.TreasureBox != null)
        {
            //뽑기2 또는 뽑기3 판
            if (AU.TreasureBox.GetComponent<GachaControl>().SpecialGachaPageGO.activeSelf
             || AU.TreasureBox.GetComponent<GachaControl>().NormalGachaPageGO.activeSelf
             || AU.TreasureBox.GetComponent<GachaControl>().VIPGachaPageGO.activeSelf)
            {
                AU.TreasureBox.GetComponent<GachaControl>().IsTweenFinishPass = false;
                AU.PlayForward(UI_ANIMATION.TREASURE_GACHA);
                AU.PlayForward(UI_ANIMATION.TREASURE_GACHA_SUB, true);
            }
                //뽑기 메인 판
            else
            {
                AU.PlayForward(UI_ANIMATION.TREASURE_GACHA);
                AU.PlayForward(UI_ANIMATION.TREASURE_GACHA_MAIN);
            }
            AU.HomeUpperBtn.SetUsedPointBtns();
        }

        if (AU.m_kEventWindow != null)
        {
            AU.PlayReverse(UI_ANIMATION.EVENT_LIST_MOVE);
        }
        if (AU.m_SevendayEvent != null)
        {
            AU.PlayReverse(UI_ANIMATION.DAY7_SHOP_MOVE);
        }
        // With the god weapon screen open, orb items are re-sorted before RenewInfo refreshes it.
        // The upper menu is then destroyed, and the gain object of the second function entry's
        // level-up is destroyed immediately. Without that screen, only the re-sort runs.
        if (AU.m_kGodWeapon != null)
        {
            AU.PlayForward(UI_ANIMATION.GOD_WEAPON);
            AU.m_kGodWeapon.GetComponent<GodWeapon>().m_kBG.SetActive(true);
            GAME.GetInstance().ItemMgr.CheckOrbItemSorting();
            AU.m_kGodWeapon.GetComponent<GodWeapon>().RenewInfo();
            AU.HomeUpperBtn.DestroyMenu();
            DestroyImmediate(AU.m_kGodWeapon.GetComponent<GodWeapon>().m_kFuncList[1].GetComponent<GodWeaponLevelUp>().m_kGainObject);
        }
        else
        {
            GAME.GetInstance().ItemMgr.CheckOrbItemSorting();
        }

        //상점 꺼질 때 뽑기 상태 되돌려주기
        if (GAME.GetInstance().UIID == UI_ID.GACHA)
        {
            // Gacha paging, switched off in InitShop, is switched back on 0.3 seconds later.
            StartCoroutine(CoGoBackGacha(0.3f));
        }

        if (AU.TreasureShop != null)
        {
            AU.PlayReverse(UI_ANIMATION.TREASURE_SHOP);
            AU.HomeUpperBtn.SetUsedPointBtns();
        }

        // Re-enables the first BoxCollider under the joystick.
        AnimateUI.GetInstance().JoyStick.GetComponentInChildren<BoxCollider>().enabled = true;

        AU.ReserveSpaceForShop(false, false);       //close shop 에서 변경됨 camera 조절자 fix
    }

    /// <summary>
    /// TreasureBox is read and null-checked only after the wait, so the object present at that
    /// moment is the one re-enabled.
    /// </summary>
    IEnumerator CoGoBackGacha(float delay)
    {
        yield return new WaitForSeconds(delay);

        var go = AnimateUI.GetInstance().TreasureBox;
        if (go)
        {
            go.GetComponent<GachaControl>().OnPaging(true);
        }
    }
    /// <summary>
    /// Static, so it can be called without a shop instance. Opens the VIP benefit view under the UI
    /// root for the account's current VIP grade.
    /// </summary>
    public static void OpenVIPBenefit()
    {
        VIPBenefitControl.Create(NGUIExtensions.FindUIRoot(), GAME.GetInstance().accountInfo.nVipGrade);
    }

    #region Event Handler
    /// <summary>
    /// Both handlers are marked as used implicitly because UI events invoke them, not code in this
    /// class.
    /// </summary>
    [UsedImplicitly]
    public void OnClickClose()
    {
        CloseShop();
    }

    [UsedImplicitly]
    public void OnClickVIPBenefit()
    {
        OpenVIPBenefit();
    }
    #endregion Event Handler

    /// <summary>
    /// Returns true only to the first caller and false to every caller after that until
    /// ShopBuyDelay clears the flag, about one frame plus 0.5 seconds later. For example, two taps
    /// 0.2 seconds apart yield true, then false.
    /// </summary>
    public bool IsBuyItem()
    {
        bool retBool = false;

        if (!m_bBuyItem)
        {
            m_bBuyItem = retBool = true;
            StartCoroutine(ShopBuyDelay());
        }

        return retBool;
    }

    /// <summary>
    /// Clears the purchase lock after the end of the current frame and a further half second.
    /// </summary>
    IEnumerator ShopBuyDelay()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(0.5f);

        m_bBuyItem = false;
    }

    /// <summary>
    /// Shows the caller's text in the remaining-time label unchanged.
    /// </summary>
    public void SetLeftTimeLabel(string sz)
    {
        LefttimeLabel.text = sz;
    }

    /// <summary>
    /// Holds string table keys under descriptive names. Their values match the literals passed to
    /// Data.GetString_UI in InitShop and UpdateVIPInfo.
    /// </summary>
    internal sealed class SR
    {
        internal const string 제목_상점 = "STRING_UI_MAIN_RIGHTMENU_003";
        internal const string 설명_VIP레벨_0D = "STRING_UI_SHOP_VIPLEVEL";
        internal const string 설명_0충전시레벨업_0D = "STRING_UI_SHOP_VIPPOINT";
        internal const string 버튼_혜택보기 = "STRING_UI_SHOP_BUTTON_003";
    }

}
