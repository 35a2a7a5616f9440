/*
 * Runs the world-map mission screen. It keeps two mission plates that swap roles, so moving
 * between worlds can slide the old plate out while the new one slides in. InitMission builds both
 * plates, chooses a starting world from scenario progress or an active shortcut, and shows it
 * through GotoWorld. SetWorld is the common step: it sets GAME.WorldID, swaps the plates, fills
 * the new current plate, and updates the title, background and previous-world button. The reward
 * buttons open a MissionClearRewardControl for the half or full chest using the stored RewardInfo,
 * and a static instance lets other code reach the enabled screen.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class MissionControl : MonoBehaviour
{
    public UILabel WorldMapName;
    public UIButton ReturnBtn;

    public GameObject WorldMap;

    public GameObject ScenarioInfo;

    public UIButton PreWorldBtn;
    public UIButton NextWorldBtn;

    public MissionSweepControl MissionSweep;

    public MissionPlateControl PreviousPlate;
    public MissionPlateControl CurrentPlate;

    /// <summary>
    /// Two instances of the same reward component; ClearReward is the one the chest buttons fill
    /// through InitReward.
    /// </summary>
    public MissionClearRewardControl RewarProgress;
    public MissionClearRewardControl ClearReward;

    [HideInInspector]
    public GameObject Popup;
    [HideInInspector]
    public GameObject SweepPopup;

    [HideInInspector]
    public int RankRewardIndex;

    private PopupControl m_clearNotifyPopup;
    public PopupControl ClearNotifyPopup
    {
        get { return m_clearNotifyPopup; }
        set { m_clearNotifyPopup = value; }
    }

    private static MissionControl _instance = null;

    /// <summary>
    /// Rank count, claim flags and world for the completion chests; the reward buttons read it when
    /// they open ClearReward.
    /// </summary>
    private CALRERO.MissionRewardInfo m_rewardInfo = new MissionRewardInfo();
    public CALRERO.MissionRewardInfo RewardInfo
    {
        get { return m_rewardInfo; }
        set { m_rewardInfo = value; }
    }

    /// <summary>
    /// Number of world rows in Mission_World_Dic, set in InitMission. OnClickNextWorld treats it as
    /// the highest world ID that can be opened.
    /// </summary>
    private int m_worldMax;

    /// <summary>
    /// Plate slots 1280 units left and right of centre, used as the tween endpoints when sliding
    /// between worlds.
    /// </summary>
    private Vector3 m_leftPosition = new Vector3(-1280, 0);
    private Vector3 m_centerPosition = Vector3.zero;
    private Vector3 m_rightPosition = new Vector3(1280, 0);

    public static MissionControl GetInstance()
    {
        return _instance;
    }

    void OnEnable()
    {
        // The most recently enabled screen becomes the instance. OnDisable clears it only if it
        // still points here, so disabling an older copy does not clear a newer one.
        _instance = this;
    }

    void OnDisable()
    {
        if(_instance == this)
        {
            _instance = null;
        }
    }

    public void InitMission()
    {
        if (AnimateUI.GetInstance() != null)
        {
            AnimateUI.GetInstance().DisabledUpdateBtn();
        }

        InitString();
        // Must be set before GotoWorld, because next-world navigation is checked against it.
        m_worldMax = Data.GetInstance().Mission_World_Dic.Count;

        AnimateUI.GetInstance().Background.EnableWorldMapBG(true, false);

        // Both plates are created from the same prefab and parented under WorldMap; SetWorld then
        // swaps which one counts as current.
        PreviousPlate = ((GameObject)ResManager.Instance.Load("UI/UI_MissionPlate")).GetComponent<MissionPlateControl>();
        PreviousPlate.transform.parent = WorldMap.transform;
        PreviousPlate.transform.localScale = Vector3.one;
        PreviousPlate.InitMissionPlate();

        CurrentPlate = ((GameObject)ResManager.Instance.Load("UI/UI_MissionPlate")).GetComponent<MissionPlateControl>();
        CurrentPlate.transform.parent = WorldMap.transform;
        CurrentPlate.transform.localScale = Vector3.one;
        CurrentPlate.InitMissionPlate();

        int nMaxWorldID = 0;
        if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count > 0)
        {
            // Takes the world of the first entry stored under the key equal to the dictionary's
            // count. If that entry has 10 items and the world is below 12, the start moves on to
            // the next world.
            nMaxWorldID = GAME.GetInstance().missionChecker.ScenarioInfoDic[GAME.GetInstance().missionChecker.ScenarioInfoDic.Count][0].nWorldID;

            if (GAME.GetInstance().missionChecker.ScenarioInfoDic[GAME.GetInstance().missionChecker.ScenarioInfoDic.Count].Count == 10 && nMaxWorldID < 12)
            {
                nMaxWorldID++;
            }
        }
        else if (GAME.GetInstance().missionChecker.ScenarioInfoDic.Count == 0)
        {
            nMaxWorldID = 1;
        }

        // A pending shortcut overrides the progress-based choice with the world already stored in
        // GAME.
        if (AnimateUI.GetInstance().ShortCutType != SHORTCUT_TYPE.NONE)
        {
            nMaxWorldID = GAME.GetInstance().WorldID;
        }

        GotoWorld(nMaxWorldID);
    }

    public void FinalizeMission()
    {
        PreviousPlate.transform.localPosition = m_rightPosition;
    }

    /// <summary>
    /// Shows a world with no slide animation: the new current plate sits at the centre and the
    /// other plate is parked at the right slot.
    /// </summary>
    public void GotoWorld(int worldIndex)
    {
        SetWorld(worldIndex);

        CurrentPlate.transform.localPosition = Vector3.zero;
        PreviousPlate.transform.localPosition = m_rightPosition;
    }

    void SetWorld(int worldIndex)
    {
        GAME.GetInstance().WorldID = worldIndex;

        // 애니메이션을 위해 월드스크롤뷰를 2개만 사용함, 이전 월드 정보를 가지고 있는 데이터를
        // 현재 월드 정보를 가지고 있는 데이터로 바꿔줌.
        MissionPlateControl temp = PreviousPlate;
        // Swapping before SetMissionPlate means the plate that showed the old world keeps its
        // content as PreviousPlate. That lets the click handlers slide it away while the other
        // plate is refilled.
        PreviousPlate = CurrentPlate;
        CurrentPlate = temp;

        CurrentPlate.SetMissionPlate(worldIndex);

        // Row of the world just stored: column 0 is a naming key for the title, and columns 15 and
        // 16 go to the background sprite change.
        List<string> worldList = Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID];
        WorldMapName.text = Data.GetString_NAMING(worldList[0]);

        AnimateUI.GetInstance().Background.SetChangedSpriteInWorldMap(worldList[15], worldList[16]);

        if (GAME.GetInstance().WorldID == 1) // 첫 번째 월드에서는 이전 월드로 넘어가는 버튼을 비활성화하고 숨김.
        {
            PreWorldBtn.isEnabled = false;
            PreWorldBtn.tweenTarget.GetComponent<UISprite>().enabled = false;
        }
        else if(GAME.GetInstance().WorldID > 1)
        {
            PreWorldBtn.isEnabled = true;
            PreWorldBtn.tweenTarget.GetComponent<UISprite>().enabled = true;
        }

        // 던전 바로가기인 경우 해당 스테이지 아이콘을 선택
        if (AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.NORMAL_DUNGEON || AnimateUI.GetInstance().ShortCutType == SHORTCUT_TYPE.BOSS_DUNGEON)
        {
            if(GAME.GetInstance().StageID > 0 )
            {
                // Converts a global stage ID to a slot on the plate, assuming 10 stages per world.
                // For example, StageID 23 in world 3 gives 23 - 20 - 1 = 2.
                int nRealIndex = GAME.GetInstance().StageID - (10 * (GAME.GetInstance().WorldID - 1)) - 1 ;
                CurrentPlate.MissionIconInfos[nRealIndex].OnClickMissionIcon();
            }
        }
    }

    #region OnClick Event
    public void OnClickPreWorld()
    {
        // SetWorld runs first, so CurrentPlate is already the plate for the lower world when its
        // tween is set up. The lower bound depends on the button being disabled in world 1.
        SetWorld(GAME.GetInstance().WorldID - 1);

        // Each tween is reset before its endpoints are changed and played. The new plate slides in
        // from the left while the old one slides out to the right.
        CurrentPlate.GetComponent<TweenPosition>().ResetToBeginning();
        CurrentPlate.GetComponent<TweenPosition>().from = m_leftPosition;
        CurrentPlate.GetComponent<TweenPosition>().to = m_centerPosition;
        CurrentPlate.GetComponent<TweenPosition>().PlayForward();


        PreviousPlate.GetComponent<TweenPosition>().ResetToBeginning();
        PreviousPlate.GetComponent<TweenPosition>().from = m_centerPosition;
        PreviousPlate.GetComponent<TweenPosition>().to = m_rightPosition;
        PreviousPlate.GetComponent<TweenPosition>().PlayForward();
    }

    public void OnClickNextWorld()
    {
        // First check: no world data exists beyond m_worldMax. Second check: the current plate's
        // clear state must be neither NONE_CLEAR nor LOCK.
        if( GAME.GetInstance().WorldID + 1 > m_worldMax )
        {
            // 다음 월드 데이터가 없음.(아직 업데이트 하지 않은 월드 입니다.)
            PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0, 220.0f), Data.GetString_MSG("STRING_MSG_WORLD_UPDATELOCK"), 1.0f);
            return;
        }
        else
        {
            // A locked or uncleared current world blocks moving forward, including when the next
            // world is the last one (WorldID+1 == m_worldMax).
            if(GetInstance().CurrentPlate.StageClearState == STAGE_STATE.NONE_CLEAR || GetInstance().CurrentPlate.StageClearState == STAGE_STATE.LOCK)
            {
                if (GAME.GetInstance().WorldID + 1 <= m_worldMax)
                {
                    // 다음 월드로 갈 수 있는 조건이 성립하지 않았습니다
                    PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0, 220.0f), Data.GetString_MSG("STRING_MSG_WORLD_LOCK"), 1.0f);
                    return;
                }
            }
        }

        SetWorld(GAME.GetInstance().WorldID + 1);

        // The mirror of OnClickPreWorld: the new plate comes in from the right and the old one
        // leaves to the left.
        CurrentPlate.GetComponent<TweenPosition>().ResetToBeginning();
        CurrentPlate.GetComponent<TweenPosition>().from = m_rightPosition;
        CurrentPlate.GetComponent<TweenPosition>().to = m_centerPosition;
        CurrentPlate.GetComponent<TweenPosition>().PlayForward();
        PreviousPlate.GetComponent<TweenPosition>().ResetToBeginning();
        PreviousPlate.GetComponent<TweenPosition>().from = m_centerPosition;
        PreviousPlate.GetComponent<TweenPosition>().to = m_leftPosition;
        PreviousPlate.GetComponent<TweenPosition>().PlayForward();
    }

    public void OnClickHalfReward()
    {
        // The panel is activated before InitReward fills it and repositions its grid.
        if (ClearReward.gameObject.activeSelf == false)
        {
            ClearReward.gameObject.SetActive(true);
        }
        // 50% 보상 버튼!!
        ClearReward.InitReward(m_rewardInfo.nRankCnt, Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP1"), m_rewardInfo.nWorldID, 17, m_rewardInfo.bHalfClear);
    }

    public void OnClickAllReward()
    {
        if (ClearReward.gameObject.activeSelf == false)
        {
            ClearReward.gameObject.SetActive(true);
        }
        // 100% 보상 버튼!!.
        ClearReward.InitReward(m_rewardInfo.nRankCnt, Data.GetConstInt("DEF_SCENARIO_COMPLETE_GIFT_STEP2"), m_rewardInfo.nWorldID, 18, m_rewardInfo.bAllClear);
    }

    public void OnClickClose()
    {
        AnimateUI.GetInstance().CloseMissionPlate();
    }


    #endregion


    #region Value Setting
    void InitString()
    {
        ReturnBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_TITLE"); 

    }

    #endregion

}
