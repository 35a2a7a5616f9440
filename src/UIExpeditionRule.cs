/*
 * Shows a guide popup whose title, subtitle and body text come from string tables, chosen by a
 * COMMON_RULE_TYPE. Most types set a fixed subtitle and explanation once. The soul and inventory
 * types instead show a row of tab buttons, label and number them, and select the first tab.
 * Clicking a tab swaps the explanation text, disables the chosen button, re-enables the others and
 * scrolls the text back to its start. Closing clears the popup reference held by AnimateUI and
 * then destroys the popup's GameObject.
 */
using UnityEngine;

using CALRERO;
using NotificationSystem;
using GameDataEnum;

public class UIExpeditionRule : MonoBehaviour
{
    public UILabel              Title;
    public UILabel              SubTitle;
    public UILabel              Explain;
    public GameObject           SubTitleObj;
    public GameObject           SoulSubMenu;
    public GameObject           InvenSubMenu;
    /// <summary>
    /// These array sizes are only defaults; the inspector's sizes take their place. SetSoulGuideBtn
    /// and SetInvenGuideBtn write to the first four and first two entries directly, so the arrays
    /// must hold at least that many buttons.
    /// </summary>
    public UIButton[]           SoulSubMenuBtns     = new UIButton[4];
    public UIButton[]           InvenSubMenuBtns    = new UIButton[2];

    /// <summary>
    /// Only Title is set for every type. A type with no branch below leaves the subtitle, body and
    /// submenus as the prefab has them.
    /// </summary>
    public void InitInfo(COMMON_RULE_TYPE eType)
    {
        Title.text = Data.GetString_UI("STRING_UI_GUIDE_TITLE");

        // 원정대
        if (eType == COMMON_RULE_TYPE.EXPEDITION)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_EXPEDITION_RULE_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_EXPEDITION_RULE_DESC");
        }
        // 원정대 - 길드 영웅 등록
        else if( eType == COMMON_RULE_TYPE.GUILD_HERO)
        {
            SubTitle.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_REGISTRATION_RULE");
            Explain.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_REGISTRATION_DESC");
        }
        // 원정대 - 길드 영웅 고용
        else if( eType == COMMON_RULE_TYPE.GUILD_HERO_HIRE )
        {
            SubTitle.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_HIRE_RULE");
            Explain.text = Data.GetString_UI("STRING_UI_EXPEDITION_GUILD_HERO_HIRE_DESC");
        }
        // 배틀대회
        else if (eType == COMMON_RULE_TYPE.FREE_BATTLE)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_RULE_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_BATTLE_FREEFORALL_RULE_DESC");
        }
        // 간지배틀 - 그라디에이터
        else if (eType == COMMON_RULE_TYPE.GLADIATOR)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_PVP_GLADIATOR_RULE_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_PVP_GLADIATOR_RULE_TITLE_DESC");
        }
        // 배틀대회 - 1Vs1
        else if (eType == COMMON_RULE_TYPE.ONE_ON_ONE)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_1VS1REAL_RULE_DESC_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_1VS1REAL_RULE_DESC");
        }
        // 배틀대회 - 배틀완장
        else if (eType == COMMON_RULE_TYPE.BATTLE_RANKING)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_RULE_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_BATTLE_RANKING_RULE_DESC");
        }
        // 배틀대회 - 길드전
        else if (eType == COMMON_RULE_TYPE.GUILD_WAR)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_RULE_TITLE");
            Explain.text = Data.GetString_UI("STRING_UI_GUILD_G3VS3_RULE_DESC");
        }
        // 신무기 조합.
        else if (eType == COMMON_RULE_TYPE.GOD_WEAPON)
        {
            SubTitleObj.SetActive(true);
            SubTitle.text = Data.GetString_UI("STRING_UI_ULTIMATEWEAPON_TITLE");
            // Unlike the other branches, the body text here comes from the message table through
            // GetString_MSG.
            Explain.text = Data.GetString_MSG("STRING_MSG_ULTIMATEWEAPON_GUIDE_01");
        }
        // 소울에 대해
        else if (eType == COMMON_RULE_TYPE.SOUL)
        {
            // Labels and Index values are set first, and then tab 0 is selected, which also fills
            // Explain.
            SoulSubMenu.SetActive(true);
            SetSoulGuideBtn();
            OnClickSoulSubMenu(0);
        }
        // 인벤토리에 대해
        else if (eType == COMMON_RULE_TYPE.INVENTORY)
        {
            InvenSubMenu.SetActive(true);
            SetInvenGuideBtn();
            OnClickInvenSubMenu(0);
        }
    }

    /// <summary>
    /// 소울 설명 셋팅
    /// </summary>
    public void SetSoulGuideBtn()
    {
        SoulSubMenuBtns[0].title.text = Data.GetString_UI("STRING_UI_GUIDE_SOUL_SPECIALABILITY");   // 특별능력
        SoulSubMenuBtns[1].title.text = Data.GetString_UI("STRING_UI_GUIDE_SOUL_PASSIVESOUL");      // 패시브소울
        SoulSubMenuBtns[2].title.text = Data.GetString_UI("STRING_UI_GUIDE_SOUL_MPCHARGE");         // MP충전
        SoulSubMenuBtns[3].title.text = Data.GetString_UI("STRING_UI_GUIDE_SOUL_FEVERUSE");         // 피버사용

        // Each button's Index is set to its position in the array, so 0 through 3 follow the order
        // of the labels above.
        for(int i = 0; i < SoulSubMenuBtns.Length; i++)
            SoulSubMenuBtns[i].Index = i;
    }

    public void SetInvenGuideBtn()
    {
        InvenSubMenuBtns[0].title.text = Data.GetString_UI("STRING_UI_GUIDE_BAG1_TAKEWEAPON");
        InvenSubMenuBtns[1].title.text = Data.GetString_UI("STRING_UI_GUIDE_BAG1_TAKEWING");

        for(int i = 0; i < InvenSubMenuBtns.Length; i++)
            InvenSubMenuBtns[i].Index = i;
    }

    /// <summary>
    /// An index outside 0 to 3 matches no branch. In that case Explain is cleared and every button
    /// ends up enabled.
    /// </summary>
    public void OnClickSoulSubMenu(int _nIndex)
    {
        string strExplain = string.Empty;

        if (_nIndex == 0)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_SOUL_SPECIALABILITY_DESC");
        }
        if (_nIndex == 1)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_SOUL_PASSIVESOUL_DESC");
        }
        if (_nIndex == 2)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_SOUL_MPCHARGE_DESC");
        }
        if (_nIndex == 3)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_SOUL_FEVERUSE_DESC");
        }

        for(int i = 0; i < SoulSubMenuBtns.Length; i++)
        {
            // The selected tab is disabled so it can't be clicked again. Its title alpha is forced
            // to 1 so the label stays fully visible while disabled.
            if (i == _nIndex)
            {
                SoulSubMenuBtns[i].isEnabled = false;
                SoulSubMenuBtns[i].title.alpha = 1f;
            }
            else
            {
                SoulSubMenuBtns[i].isEnabled = true;
            }
        }
        Explain.text = strExplain;
        // Explain must have a UIScrollView among its parents; otherwise GetComponentInParent
        // returns null and this call throws. Resetting brings the view back to the start of the
        // new text.
        Explain.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Works the same way as OnClickSoulSubMenu for the two inventory tabs. Any index other than 0
    /// or 1 clears the text and enables both buttons.
    /// </summary>
    public void OnClickInvenSubMenu(int _nIndex)
    {
        string strExplain = string.Empty;

        if (_nIndex == 0)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_BAG1_TAKEWEAPON_DESC");
        }
        if (_nIndex == 1)
        {
            strExplain = Data.GetString_UI("STRING_UI_GUIDE_BAG1_TAKEWING_DESC");
        }

        for(int i = 0; i < InvenSubMenuBtns.Length; i++)
        {
            if (i == _nIndex)
            {
                InvenSubMenuBtns[i].isEnabled = false;
                InvenSubMenuBtns[i].title.alpha = 1f;
            }
            else
            {
                InvenSubMenuBtns[i].isEnabled = true;
            }
        }
        Explain.text = strExplain;
        Explain.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    public void OnClickClose()
    {
        // The reference held by AnimateUI is cleared before the destroy, so it no longer points at
        // this popup.
        AnimateUI.GetInstance().CommonRule = null;
        
        // DestroyImmediate removes the object at once, not at the end of the frame.
        DestroyImmediate( this.gameObject );
    }
}
