/*
 * Drives a two-tab soul detail panel: one tab shows basic skill info, the other the per-grade
 * ability list. Both init methods store the soul in m_soul, refresh the captions through
 * InitString and hand the soul to child SkillAbilityInfo rows. The tab click handlers switch which
 * GameObject is active, swap which button is disabled, and then re-run the matching init with the
 * stored soul. OnClickChangeAbility passes that same stored soul to the regrant list it spawns, so
 * an init must run first or the list gets the default empty Soul.
 */
using UnityEngine;
using CALRERO;
using CALRERO.Attributes;
using CALRERO.Networking;
using System.Text;

public class SkillAbilityControl : MonoBehaviour
{
    public UILabel Description; // 설명.
    public UISprite CurrentStar;
    public UISprite NewAbilityMark;
    public UISprite NewAbilityBtnMark;
    public UIButton ChangeAbilityBtn;

    public UIButton SkillBasicInfoBtn;
    public UIButton SkillAbilityBtn;

    public GameObject SkillBasicInfo;
    public GameObject SkillAbility;
    
    /// <summary>
    /// Used by fixed index, so the array must hold three assigned rows: 0 shows the NORMAL-grade
    /// ability, 1 the skill and equipment stat totals, and 2 the soul stat bonuses.
    /// </summary>
    public SkillAbilityInfo[] SkillBasicInfos = new SkillAbilityInfo[3];
    /// <summary>
    /// Every entry is filled in a loop, with entry i shown as the grade whose enum value is i+1, so
    /// entry 0 gets grade value 1.
    /// </summary>
    public SkillAbilityInfo[] SkillInfos = new SkillAbilityInfo[3];

    /// <summary>
    /// Starts as an empty Soul so SoulInfo and the click handlers have an object to work on before
    /// any init runs.
    /// </summary>
    private Soul m_soul = new Soul();

    public Soul SoulInfo
    {
        get { return m_soul; }
    }

    public void InitSkillBasicInfo(Soul soul)
    {
        InitString();

        m_soul = soul;

        SkillBasicInfo.SetActive(true);
        SkillAbility.SetActive(false);
        // The disabled button marks the open tab; its caption alpha is reset to 1 so the label
        // stays fully visible while the button is disabled.
        SkillBasicInfoBtn.isEnabled = false;
        SkillBasicInfoBtn.title.alpha = 1f;
        SkillAbilityBtn.isEnabled = true;

        SkillBasicInfos[0].InitAbilityInfo(SOUL_GRADE.NORMAL, m_soul);
        SkillBasicInfos[1].InitSkillAddStat(m_soul.nSoulID, m_soul.nSoulEquipIDList);
        SkillBasicInfos[2].InitSoulAddStat(m_soul.nSoulID, m_soul.nStarLevel, m_soul.nLevel);

        // The rows change size when they are filled, so the table is repositioned only after all
        // three have been initialised.
        SkillBasicInfo.GetComponentInChildren<UITable>().Reposition();

        // The new-ability mark is changed only in home play mode; in other modes it keeps whatever
        // state it already had.
        if (GAME.GetInstance().playMode == PLAY_MODE.HOME && NewAbilityMark != null) // 홈상태.
        {
            NewAbilityMark.enabled = false;

            if (soul.bNewMagicAbility == true ||
                soul.bNewRareAbility == true ||
                soul.bNewEpicAbility == true)
            {
                NewAbilityMark.enabled = true;
            }
        }
    }

    public void InitSkillAbilityInfo(Soul soul)
    {
        InitString();

        m_soul = soul;

        StringBuilder sbSprName = new StringBuilder();
        // The sprite name is built from the star level, e.g. star level 3 gives
        // "soul_change_rank03".
        sbSprName.Append("soul_change_rank0").Append(m_soul.nStarLevel);
        
        CurrentStar.spriteName = sbSprName.ToString();
        CurrentStar.MakePixelPerfect();

        for (var i = 0; i < SkillInfos.Length; i++)
        {
            SkillInfos[i].InitAbilityInfo((SOUL_GRADE)(i+1), soul);
        }

        // In popup mode the change button is hidden, and nothing here shows it again.
        if (SoulInfoControl.GetInstance().IsPopup)
        {
            ChangeAbilityBtn.gameObject.SetActive(false);
        }

        if (GAME.GetInstance().playMode == PLAY_MODE.HOME && NewAbilityBtnMark != null) // 홈상태.
        {
            NewAbilityBtnMark.enabled = false;

            if (soul.bNewMagicAbility == true ||
                soul.bNewRareAbility == true ||
                soul.bNewEpicAbility == true)
            {
                NewAbilityBtnMark.enabled = true;
            }
        }
    }

    /// <summary>
    /// Only records the soul; no panel content is refreshed.
    /// </summary>
    public void InitSkillAbilityWithoutBtn(Soul soul)
    {
        m_soul = soul;
    }

    public void OnClickSkillStat()
    {
        SkillBasicInfo.SetActive(true);
        SkillAbility.SetActive(false);

        SkillBasicInfoBtn.isEnabled = false;
        SkillAbilityBtn.isEnabled = true;

        // InitSkillBasicInfo sets the same active states and button states again and also rebuilds
        // all three rows.
        InitSkillBasicInfo(m_soul);
    }

    public void OnClickSkillStatWithoutBtn()
    {
        SkillBasicInfo.SetActive(true);
        SkillAbility.SetActive(false);

        SkillBasicInfoBtn.isEnabled = false;
        SkillAbilityBtn.isEnabled = true;
        SkillBasicInfoBtn.title.alpha = 1f;

        InitSkillAbilityWithoutBtn(m_soul);
    }

    public void OnClickEvolutionStat()
    {
        SkillBasicInfo.SetActive(false);
        SkillAbility.SetActive(true);

        SkillBasicInfoBtn.isEnabled = true;
        SkillAbilityBtn.isEnabled = false;
        SkillAbilityBtn.title.alpha = 1f;

        InitSkillAbilityInfo(m_soul);
    }

    /// <summary>
    /// When true, the basic button is disabled and the ability button enabled, and both use the
    /// ability button's pressed sprite as their disabled look. When false, both are disabled and
    /// show their normal sprite, so they look idle rather than pressed.
    /// </summary>
    public void SetButtonState(bool bEnable)
    {
        if(bEnable == true)
        {
            SkillBasicInfoBtn.disabledSprite = SkillAbilityBtn.pressedSprite;
            SkillAbilityBtn.disabledSprite = SkillAbilityBtn.pressedSprite;
            SkillBasicInfoBtn.isEnabled = !bEnable;
            SkillAbilityBtn.isEnabled = bEnable;
            SkillBasicInfoBtn.title.alpha = 1f;
        }
        else if (bEnable == false)
        {
            SkillBasicInfoBtn.disabledSprite = SkillBasicInfoBtn.normalSprite;
            SkillAbilityBtn.disabledSprite = SkillAbilityBtn.normalSprite;
            SkillBasicInfoBtn.isEnabled = bEnable;
            SkillAbilityBtn.isEnabled = bEnable;
        }

    }

    [UsedImplicitly]
    public void OnClickChangeAbility()
    {
        // 개별 영혼 상세창 리롤 리스트.
        var csSoulRegrantList = (GameObject)ResManager.Instance.Load("UI/UI_SoulRegrantList");

        // The list is parented under SoulControl, and its local position and scale are reset so it
        // sits at the parent's origin at unit scale.
        csSoulRegrantList.transform.parent = SoulControl.GetInstance().transform;
        csSoulRegrantList.transform.localPosition = Vector3.zero;
        csSoulRegrantList.transform.localScale = Vector3.one;

        var csScript = csSoulRegrantList.GetComponent<SoulRegrantListControl>();
        // The star level is passed both inside the soul and as its own argument.
        csScript.InitRegrantList(m_soul, m_soul.nStarLevel, 1);

        // The spawned list is stored on SoulMgr so other code can reach it.
        GAME.GetInstance().SoulMgr.m_kSoulRegrant = csSoulRegrantList;
    }

    /// <summary>
    /// The change button and description are optional in the prefab and are set only when assigned.
    /// </summary>
    private void InitString()
    {
        SkillBasicInfoBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_086");
        SkillAbilityBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_LABEL_087");

        if (ChangeAbilityBtn != null)
            ChangeAbilityBtn.title.text = Data.GetString_UI("STRING_UI_SOUL_PASSIVEWINDOW_LABEL_031");

        if (Description != null)
            Description.text = Data.GetString_MSG("STRING_MSG_SOUL_057");
    }
}
