/*
 * Runs the elite dungeon lobby. InitInfo picks the selected boss icon (dungeon) from one of three
 * sources: a shortcut, the server JSON's clear progress, or the in-game mission screen. It then
 * passes that choice to BossIconCtrl and BotCtrl. SelectBossIcon updates start-button state, sweep
 * eligibility and the bottom panel whenever an icon is chosen. Start sends an entry request
 * carrying MissionChecker's three booster flags, while sweep and reset open popups whose buttons
 * call back into this class. DungeonID and CurrentBossIconIndex are the state these handlers
 * share.
 */
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;


//--------------------------------------------------
// 엘리트던전
//--------------------------------------------------
public class UIEliteDungeonLoby : UnityEngine.MonoBehaviour
{
    public UILabel backBtnTitle;
    public UILabel ResetTimingLabel;
    public UIButton Startbtn, SweepBtn;

    private UnityEngine.GameObject m_popup;

    public UIEliteDungeonBot BotCtrl;
    public UIEliteDungeonBossIconCtrl BossIconCtrl;

    public int CurrentBossIconIndex;


    private int DungeonID;
    // For 1 star sweep
    private bool m_bSweepError;
    /// <summary>
    /// Star rank from the last SelectBossIcon call that was under the entry limit. A value of 0
    /// refuses sweep.
    /// </summary>
    private int m_nSelectedClearRank;
    private MissionSweepControl m_sweepControl;

	public MissionSweepControl SweepControl
	{
		get
		{
			return this.m_sweepControl;
		}
	}

    // For 1 star sweep
    private UnityEngine.GameObject m_sweepPopup;

    public UnityEngine.GameObject SweepPopup
    {
        get { return m_sweepPopup; }
        set { m_sweepPopup = value; }
    }

    // for repeatable popup
    private UnityEngine.GameObject m_resetPopup;

    public UnityEngine.GameObject ResetPopup
    {
        get { return m_resetPopup; }
    }

    #region 기본 함수

    void Start()
    {
        backBtnTitle.text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_TITLE");
        ResetTimingLabel.text = Data.GetString_UI("STRING_UI_ELITEDUNGEON_DESC_INITIALIZATION");
    }

    public UnityEngine.GameObject BlackBG;
    public void InitInfo(JSONObject json)
    {
        this.InitString();
        
        GAME.GetInstance().missionChecker.IconType = CALRERO.STAGE_ICON_TYPE.ELITE;

        // Set only in the progress branch. Elsewhere it stays 0, which the code below turns into
        // 1001.
        int clearIndex = 0;
        if (AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.ELITE_DUNGEON)
        {
            CurrentBossIconIndex = FindIndexByDungeonID(GAME.GetInstance().EliteDungeonID);
        }
        else if (MissionControl.GetInstance() == null)
        {
            // Counts upward from 1000. Each listed dungeon adds 1 when its stage id (column 6) is
            // no higher than its scenario's entry count plus (scenario - 1) × 10. For example,
            // scenario 2 with 4 entries admits stage ids up to 14, and two qualifying dungeons
            // give 1002.
            int lastclear = 1000;

            for (int i = 0; i < json.Get("elitedungeonlist").Count; i++)
            {
                List<string> ELITE_DUNGEON_Data = Data.GetInstance().ELITE_DUNGEON_Dic[json.Get("elitedungeonlist")[i].GetInt("dungeonid")];
                int nStageID = CALRERO.SafeConvert.ToInt32(ELITE_DUNGEON_Data[6]);

                if (GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(CALRERO.SafeConvert.ToInt32(ELITE_DUNGEON_Data[7])) &&
                    nStageID <= GAME.GetInstance().missionChecker.ScenarioInfoDic[CALRERO.SafeConvert.ToInt32(ELITE_DUNGEON_Data[7])].Count + ((CALRERO.SafeConvert.ToInt32(ELITE_DUNGEON_Data[7]) - 1) * 10))
                {
                    lastclear++;
                }
            }

            // With no clears it becomes 1, the first elite dungeon's id, so FindIndexByDungeonID
            // gives its index, 1.
            if (lastclear == 1000)
            {
                lastclear = 1;
            }

            clearIndex = lastclear;
            CurrentBossIconIndex = FindIndexByDungeonID(lastclear);
        }
        else if (MissionControl.GetInstance() != null)
        {
            CurrentBossIconIndex = FindIndexByDungeonID(GAME.GetInstance().EliteDungeonID);
            BlackBG.SetActive(true);
        }

        int lastScenario = json.GetInt("laststage");
        int nFirstScenario = 0;
        // For laststage 5 or more this is laststage / 5, so 12 gives 2. It is used only to force
        // index 1 when nothing is selected.
        if (lastScenario <= 4)
            nFirstScenario = 0;
        else
            nFirstScenario = (lastScenario / 5);

        if (nFirstScenario > 0 && CurrentBossIconIndex == 0)
            CurrentBossIconIndex = 1;
        BossIconCtrl.InitItems(lastScenario, CurrentBossIconIndex, json["elitedungeonlist"]);

        // Index 0 means no dungeon matched, so the panel uses the json "selectedidx". DungeonID is
        // not set here, and OnClickStartBtn returns early on index 0.
        if (CurrentBossIconIndex == 0)
        {
            BotCtrl.InitData(CurrentBossIconIndex + 1, json.GetInt("selectedidx"));
        }
        else
        {
            DungeonID = clearIndex;
            if (DungeonID == 0)
            {
                DungeonID = 1001;
            }
            // In the shortcut and mission-screen cases the stored EliteDungeonID wins. Otherwise
            // the computed id is written back to it.
            if(MissionControl.GetInstance() != null || AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.ELITE_DUNGEON)
            {
                DungeonID = GAME.GetInstance().EliteDungeonID;
            }
            else
            {
                GAME.GetInstance().EliteDungeonID = DungeonID;
            }
            BotCtrl.InitData(CurrentBossIconIndex, DungeonID);
        }
    }
    #endregion

    #region 버튼 이벤트
    [UsedImplicitly]
    public void OnClickClose()
    {
        AnimateUI.GetInstance().CloseEliteDungeon();
    }

    [UsedImplicitly]
    public void OnClickStartBtn()
    {
        // Checks run in order: full inventory, no selection, then keys against the PlayCost label
        // (column 8 of the dungeon row). Scene and level names come from columns 2 and 3, and each
        // booster flag is sent as 1 or 0.
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }
        if (CurrentBossIconIndex == 0)
        {
            return;
        }

        // 입장키가 부족
        if (GAME.GetInstance().accountInfo.nPvePoint < int.Parse(BotCtrl.PlayCost.text))
        {
            HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().gameObject.transform, Data.GetString_MSG("STRING_MSG_CHARGE_KEY"), UI_ID.SHOP_KEY);
            return;
        }
        
        if (GAME.GetInstance().playMode != CALRERO.PLAY_MODE.ELITE)
        {
            GAME.GetInstance().playMode = CALRERO.PLAY_MODE.ELITE;
        }
        GAME.GetInstance().LoadSceneName = Data.GetInstance().ELITE_DUNGEON_Dic[DungeonID][2];
        GAME.GetInstance().LevelDesignName = Data.GetInstance().ELITE_DUNGEON_Dic[DungeonID][3];
        GAME.GetInstance().EliteDungeonID = DungeonID;
        GAME.GetInstance().EliteDungeonIndex = CurrentBossIconIndex;
        UINetManager.GetInstance().OnReqEliteDungeonStart(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, DungeonID
             , GAME.GetInstance().WorldID,
        GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[0] ? 1 : 0,
        GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[1] ? 1 : 0,
        GAME.GetInstance().GetComponent<MissionChecker>().BoostUseCheck[2] ? 1 : 0, Startbtn);
    }

    [UsedImplicitly]
    void ExtensionConfirm()
    {
        // Drops the stored popup before switching to the inventory UI.
        if (m_popup != null)
        {
            UnityEngine.Object.DestroyImmediate(m_popup);
            m_popup = null;
        }

        GAME.GetInstance().GoUI(UI_ID.INVEN);
    }

    [UsedImplicitly]
    public void OnClickEditHonBtn()
    {
        AnimateUI.GetInstance().PlayReverse(UI_ANIMATION.ELITE_DUNGEON, false);
        AnimateUI.GetInstance().ClickSoul(0);
    }

    [UsedImplicitly]
    public void OnClickVIPBenefit()
    {
        VIPBenefitControl.Create(NGUIExtensions.FindUIRoot(), GAME.GetInstance().accountInfo.nVipGrade);
    }

    /// <summary>
    /// The VIP value for the account's grade is the maximum number of resets, and 0 means resets
    /// are not permitted. The remaining count subtracts nResetInitCnt, read from
    /// EliteDungeonInfoDic for the current DungeonID. The three branches show a VIP-level prompt, a
    /// count-exhausted prompt, or the cost dialog, and each stores its popup in m_resetPopup.
    /// </summary>
    [UsedImplicitly]
    public void OnClickInit()
    {
        int resetCount = 0;  // 인게임 초기화 구매 잔여 횟수
        int resetLevel = 0;  // 초기화가 열리는 VIP 레벨
        int resetMaxCount = 0;   // VIP 레벨에 따른 초기화 횟수
        bool bIsPermit = false;

        resetMaxCount = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_ELITE, GAME.GetInstance().accountInfo.nVipGrade);
        if (resetMaxCount > 0)
            bIsPermit = true;
        resetCount = resetMaxCount - GAME.GetInstance().missionChecker.EliteDungeonInfoDic[DungeonID].nResetInitCnt;
        // Used only in the not-permitted message, as the first VIP level that allows resets.
        resetLevel = GetInitOpenLevel(VIP_TYPE.DUNGEONCOUNT_RESET_ELITE);


        if (!bIsPermit)
        {
            PopupControl popup = PopupControl.TwoButton(transform);
            popup.SetConfirmBtn(OnClickCashShop, null);
            popup.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", resetLevel);
            m_resetPopup = popup.gameObject;
        }
        else if (resetCount == 0)
        {
            PopupControl popup = PopupControl.TwoButton(transform);
            popup.SetConfirmBtn(OnClickCashShop, null);
            popup.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_COUNT_SHORTFALL");
            m_resetPopup = popup.gameObject;
        }
        else
        {
            PopupControl popup = PopupControl.ThreeButton(transform);
            popup.SetConfirmBtn(OnClickInitConfirm, Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010"));
            popup.SetMiddleBtn(OnClickVIPBenefit, Data.GetString_NAMING("STRING_NAMING_VIP_TOP"));
            int resetCost = Data.GetConstInt("DEF_RESET_COST_RUBY_ELITE");
            // Message arguments in order: ruby cost, remaining resets, maximum resets.
            string strMessage = string.Format(Data.GetString_UI("STRING_UI_RESET_WINDOW_MSG_001"), resetCost, resetCount, resetMaxCount);
            popup.Message = strMessage;
            m_resetPopup = popup.gameObject;
        }
    }

    [UsedImplicitly]
    public void OnClickSweep()
    {
        // Refuses when no rank is recorded, or when the rank is below 3 and the 1-star sweep VIP
        // unlock is 0.
        if ((m_bSweepError && Data.GetAccountVIPValue(VIP_TYPE.UNLOCK_1STARSWEEP) == 0) ||
            m_nSelectedClearRank == 0)
        {
            PopupControl popup = PopupControl.OneButton(transform);
            popup.Message = Data.GetString_MSG("STRING_MSG_SWEEP_001");
            return;
        }

        // 인벤토리가 가득 찼나 검사
        if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
        {
            return;
        }

        // 메인 게임에서 팝업 출력
        if (GAME.GetInstance().playMode == PLAY_MODE.HOME && MissionControl.GetInstance() != null)
        {
            MissionControl.GetInstance().MissionSweep.gameObject.SetActive(true);
            MissionControl.GetInstance().MissionSweep.InitSweep();
        }
        else if (GAME.GetInstance().playMode == PLAY_MODE.HOME && MissionControl.GetInstance() == null)
        {
            UnityEngine.GameObject pPopup = (UnityEngine.GameObject)ResManager.Instance.Load("UI/UI_Sweep");
            pPopup.transform.parent = AnimateUI.GetInstance().transform;
            pPopup.transform.localPosition = UnityEngine.Vector3.zero;
            pPopup.transform.localScale = UnityEngine.Vector3.one;
            pPopup.GetComponent<MissionSweepControl>().InitSweep();

            m_sweepControl = pPopup.GetComponent<MissionSweepControl>();
        }
    }
    #endregion

    #region 호출 함수

    /// <summary>
	/// 보스 아이콘 선택 시 발동
	/// </summary>
	public void SelectBossIcon(int index, int stageid, bool canplay, int clearstar, int clearcount)
    {
        // 입장횟수 초과 체크
        int dungeonVipValue = Data.GetAccountVIPValue(VIP_TYPE.DUNGEONCOUNT_MAX_ELITE);        
        // At or above the VIP entry maximum, only the start button changes. The sweep rank and
        // flag keep their values from the previous selection.
        if (clearcount >= dungeonVipValue)
        {
            Startbtn.isEnabled = false;
        }
        else
        {
            Startbtn.isEnabled = true;

            m_nSelectedClearRank = clearstar;

            // For 1 star sweep
            if (clearstar == 3)
            {
                m_bSweepError = false;
            }
            else if (clearstar < 3)
            {
                m_bSweepError = true;
            }
        }

        // Re-selecting the current icon stops after the button updates above.
        if (CurrentBossIconIndex == index)
            return;
        
        // Index 0 means nothing is selected, so there is no icon to deselect.
        if (CurrentBossIconIndex != 0)
            BossIconCtrl.DeselectBoss(CurrentBossIconIndex);

        CurrentBossIconIndex = index;
        DungeonID = stageid;
        BotCtrl.InitData(index, DungeonID);
    }

    /// <summary>
    /// 플레이 횟수 변경
    /// </summary>
    public void ChangePlayCount(int count)
    {
        BossIconCtrl.ChangeClearCount(CurrentBossIconIndex, count);
    }

    /// <summary>
    /// Returns the one-based position of ID in ELITE_DUNGEON_Dic's enumeration, or 0 if absent. For
    /// example, the third key enumerated gives 3.
    /// </summary>
    public int FindIndexByDungeonID(int ID)
    {
        int Icnt = 1;
        foreach (KeyValuePair<int, List<string>> kvp in Data.GetInstance().ELITE_DUNGEON_Dic)
        {
            if (ID == kvp.Key)
            {
                return Icnt;
            }
            Icnt++;
        }

        return 0;
    }
	#endregion

    #region 초기화 관련
    [UsedImplicitly]
    public void OnClickCashShop()
    {
        // Closes the reset popup before opening the ruby shop tab.
        UnityEngine.Object.DestroyObject(m_resetPopup);
        AnimateUI.GetInstance().CreateOrOpenShop(RegularShopTabs.Ruby);
    }

    [UsedImplicitly]
    void OnClickInitConfirm()
    {
        UnityEngine.Object.DestroyImmediate(m_resetPopup);
        GAME.GetInstance().EliteDungeonID = DungeonID;
        // Stores the id before the request and passes the dungeon row's column 7 value together
        // with the current StageID.
        UINetManager.GetInstance().OnRequestPveCountReset(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 2, int.Parse(Data.GetInstance().ELITE_DUNGEON_Dic[DungeonID][7]), GAME.GetInstance().StageID, DungeonID);
    }

    int GetInitOpenLevel(VIP_TYPE eType)
    {
        // Returns the first VIP grade from 0 to 14 with a positive value, or 0 when none has one.
        for (int i = 0; i < 15; i++)
        {
            int balue = Data.GetVIPValue(eType, i);
            if (balue > 0)
                return i;
        }
        return 0;
    }
    #endregion

    void InitString()
    {
        Startbtn.title.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_006");
        SweepBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_004");
    }
}
