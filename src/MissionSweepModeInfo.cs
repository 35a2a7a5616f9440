/*
 * Sets up the once and multi sweep buttons for the selected stage and sends the sweep request when
 * one is pressed. InitSweepMode picks a setup method by play sub-mode. Each setup method reads the
 * per-run key cost from its data table, enables or dims each button against the account's PVE
 * points, and stores the multi-run count in m_nSweepCnt. OnClickMultiSweep sends that stored
 * count, so InitSweepMode has to run before the multi button is pressed, and again whenever points
 * or play counts change. The inventory handler either closes this panel and opens the armor
 * window, or switches to the inventory UI when no AnimateUI exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class MissionSweepModeInfo : MonoBehaviour {

    public UILabel OnceNeedKey;
    public UILabel MultiNeedKey;
    public UIButton OnceSweepBtn;
    public UIButton MultiSweepBtn;

    /// <summary>
    /// Run count that the multi button shows and sends. It stays 0 until a SetBtnState_ method
    /// runs, and it is kept even while the multi button is disabled.
    /// </summary>
    private int m_nSweepCnt;
    private GameObject m_popup;


    /// <summary>
    /// Sub-modes other than the three handled here match no branch and leave the buttons and
    /// m_nSweepCnt as they were.
    /// </summary>
    public void InitSweepMode()
    {

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
        {
            SetBtnState_Scenario();
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            SetBtnState_DarkRoad();
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
        {
            SetBtnState_Elite();
        }
    }

    /// <summary>
    /// Elite setup: the per-run cost comes from column 8 of the elite dungeon row. The multi count
    /// is the VIP play limit minus this dungeon's engage count, capped by the const sweep limit and
    /// then by what the points can pay for.
    /// </summary>
    private void SetBtnState_Elite()
    {
        //상수 인덱스
        int maxSweepCnt = Data.GetConstInt("DEF_SENARIO_AUTOCLEAR_COUNT");

        //하나 필요한 열쇠의 수를 가져옴
        int TxNeedKeyCntOnce = int.Parse(Data.GetInstance().ELITE_DUNGEON_Dic[GAME.GetInstance().EliteDungeonID][8]);

        //한번 버튼에 텍스트 출력
        StringBuilder sb = new StringBuilder();
        // The same format string labels both buttons with a run count; the once button always gets
        // 1.
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), 1);
        OnceSweepBtn.title.text = sb.ToString();

        //한번 필요 열쇠수 찍고
        OnceNeedKey.text = TxNeedKeyCntOnce.ToString();


        //해당 스테이지 한판 입장 가능 / 불가능 체크
        if (GAME.GetInstance().accountInfo.nPvePoint >= TxNeedKeyCntOnce)
        {
            // Points at or above one run's cost enable the once button; otherwise the button is
            // disabled and its cost label dimmed to 0.7 alpha.
            OnceSweepBtn.isEnabled = true;
            OnceNeedKey.alpha = 1.0f;
        }
        else if (GAME.GetInstance().accountInfo.nPvePoint < TxNeedKeyCntOnce)
        {
            OnceSweepBtn.isEnabled = false;
            OnceNeedKey.alpha = 0.7f;
        }

        //정예 던전 VIP 제한 수
        int nVipEliteRestrictCount = Data.GetVIPValue(CALRERO.VIP_TYPE.DUNGEONCOUNT_MAX_ELITE, GAME.GetInstance().accountInfo.nVipGrade);

        //여러번 토탈 필요열쇠.
        int TxMaxPlayCnt = nVipEliteRestrictCount - GAME.GetInstance().missionChecker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID].nEngageCnt;

        //영구히 기본적으로 검증하자
        if (TxMaxPlayCnt > maxSweepCnt)
        {
            // TxMaxPlayCnt can exceed the const cap when the VIP limit is high, and this clamp
            // keeps the multi count within it.
            TxMaxPlayCnt = maxSweepCnt;
        }

        // Example: VIP limit 10, engage count 3 and cap 5 give 7, clamped to 5; at cost 6 that
        // totals 30 points.
        int TxTotalNeedKeyCnt = TxMaxPlayCnt * TxNeedKeyCntOnce;


        if (TxTotalNeedKeyCnt <= GAME.GetInstance().accountInfo.nPvePoint)
        {
            MultiSweepBtn.isEnabled = true;
            MultiNeedKey.alpha = 1.0f;

            // Points cover every remaining run, so the multi button offers the full TxMaxPlayCnt.
            m_nSweepCnt = TxMaxPlayCnt;
        }
        else if (TxTotalNeedKeyCnt > GAME.GetInstance().accountInfo.nPvePoint) // 동적으로 체크
        {
            // Integer division floors the affordable runs: 20 points at cost 6 gives 3, which is
            // offered as 3 runs for 18.
            int TxValueCnt = GAME.GetInstance().accountInfo.nPvePoint / TxNeedKeyCntOnce;

            if (TxValueCnt > 1) // 가능 횟수가 2번 이상일때
            {

                if (TxValueCnt > TxMaxPlayCnt)
                {
                    TxValueCnt = TxMaxPlayCnt;
                }

                MultiSweepBtn.isEnabled = true;
                MultiNeedKey.alpha = 1.0f;
                m_nSweepCnt = TxValueCnt;

            }
            else if (TxValueCnt < 2)
            {
                MultiSweepBtn.isEnabled = false;
                MultiNeedKey.alpha = 0.7f;

                // Fewer than two affordable runs disables multi sweep, yet the label still shows
                // TxMaxPlayCnt and its full cost.
                m_nSweepCnt = TxMaxPlayCnt;
            }

        }

        if (TxMaxPlayCnt < 2)
        {
            // This check runs after the point logic, so with fewer than two remaining plays (zero
            // or negative included) the multi button is disabled even when points were enough.
            MultiSweepBtn.isEnabled = false;
            MultiNeedKey.alpha = 0.7f;

            m_nSweepCnt = TxMaxPlayCnt;
        }

        // VIP에 의한 다회 소탕 오픈시. //////////////////////////////////////////////////////////
        if (Data.GetVIPValue(CALRERO.VIP_TYPE.UNLOCK_5SWEEP_ELITE, GAME.GetInstance().accountInfo.nVipGrade) == 0)
        {
            // A VIP unlock value of 0 disables multi sweep whatever the points are. It runs last,
            // so it overrides every earlier enable.
            MultiSweepBtn.isEnabled = false;
            MultiNeedKey.alpha = 0.7f;

            m_nSweepCnt = TxMaxPlayCnt;
        }


        //완전하게 동적으로 바뀌는 횟수 다회 버튼.
        sb.Remove(0, sb.Length);
        // The multi label is rebuilt from the final m_nSweepCnt, after all the overrides above.
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), m_nSweepCnt);

        MultiSweepBtn.title.text = sb.ToString();

        // The cost label is the per-run cost times the run count, e.g. 6 × 5 = 30.
        MultiNeedKey.text = (TxNeedKeyCntOnce * m_nSweepCnt).ToString();


    }

    /// <summary>
    /// Same steps as the elite setup, but the cost comes from column 7 of the guerilla dungeon row.
    /// The play limit, engage count and unlock flag come from the dark dungeon entries.
    /// </summary>
    private void SetBtnState_DarkRoad()
    {
        //상수 인덱스
        int maxSweepCnt = Data.GetConstInt("DEF_SENARIO_AUTOCLEAR_COUNT");

        //하나 필요한 열쇠의 수를 가져옴
        int TxNeedKeyCntOnce = int.Parse(Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][7]);

        //한번 버튼에 텍스트 출력
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), 1);
        OnceSweepBtn.title.text = sb.ToString();

        //한번 필요 열쇠수 찍고
        OnceNeedKey.text = TxNeedKeyCntOnce.ToString();


        //해당 스테이지 한판 입장 가능 / 불가능 체크
        if (GAME.GetInstance().accountInfo.nPvePoint >= TxNeedKeyCntOnce)
        {
            OnceSweepBtn.isEnabled = true;
            OnceNeedKey.alpha = 1.0f;
        }
        else if (GAME.GetInstance().accountInfo.nPvePoint < TxNeedKeyCntOnce)
        {
            OnceSweepBtn.isEnabled = false;
            OnceNeedKey.alpha = 0.7f;
        }

        //다크로드 던전 VIP 제한 수
        int nVipDarkRestrictCount = Data.GetVIPValue(CALRERO.VIP_TYPE.DUNGEONCOUNT_MAX_DARK, GAME.GetInstance().accountInfo.nVipGrade);

        //여러번 토탈 필요열쇠.
        int TxMaxPlayCnt = nVipDarkRestrictCount - GAME.GetInstance().missionChecker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID].nEngageCnt;
        

        //영구히 기본적으로 검증하자
        if (TxMaxPlayCnt > maxSweepCnt)
        {
            // Same clamp to the const sweep cap as in the elite setup.
            TxMaxPlayCnt = maxSweepCnt;
        }

        int TxTotalNeedKeyCnt = TxMaxPlayCnt * TxNeedKeyCntOnce;


        if (TxTotalNeedKeyCnt <= GAME.GetInstance().accountInfo.nPvePoint)
        {
            MultiSweepBtn.isEnabled = true;
            MultiNeedKey.alpha = 1.0f;

            m_nSweepCnt = TxMaxPlayCnt;
        }

        else if (TxTotalNeedKeyCnt > GAME.GetInstance().accountInfo.nPvePoint) // 동적으로 체크
        {
            int TxValueCnt = GAME.GetInstance().accountInfo.nPvePoint / TxNeedKeyCntOnce;

            if (TxValueCnt > 1) // 가능 횟수가 2번 이상일때
            {

                if (TxValueCnt > TxMaxPlayCnt)
                {
                    TxValueCnt = TxMaxPlayCnt;
                }

                MultiSweepBtn.isEnabled = true;
                MultiNeedKey.alpha = 1.0f;
                m_nSweepCnt = TxValueCnt;

            }
            else if (TxValueCnt < 2)
            {
                MultiSweepBtn.isEnabled = false;
                MultiNeedKey.alpha = 0.7f;

                m_nSweepCnt = TxMaxPlayCnt;
            }

        }

        if (TxMaxPlayCnt < 2)
        {
            // Fewer than two remaining dark dungeon plays disables multi sweep regardless of
            // points.
            MultiSweepBtn.isEnabled = false;
            MultiNeedKey.alpha = 0.7f;

            m_nSweepCnt = TxMaxPlayCnt;
        }

        // VIP에 의한 다회 소탕 오픈시. //////////////////////////////////////////////////////////
        if (Data.GetVIPValue(CALRERO.VIP_TYPE.UNLOCK_5SWEEP_DARK, GAME.GetInstance().accountInfo.nVipGrade) == 0)
        {
            // The dark dungeon VIP unlock flag is applied last, as in the elite setup.
            MultiSweepBtn.isEnabled = false;
            MultiNeedKey.alpha = 0.7f;

            m_nSweepCnt = TxMaxPlayCnt;
        }


        //완전하게 동적으로 바뀌는 횟수 다회 버튼.
        sb.Remove(0, sb.Length);
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), m_nSweepCnt);

        MultiSweepBtn.title.text = sb.ToString();

        MultiNeedKey.text = (TxNeedKeyCntOnce * m_nSweepCnt).ToString();


    }
    
    /// <summary>
    /// Scenario setup has no VIP play limit or engage count: the const cap alone bounds the multi
    /// count. The cost comes from column 8 of the mission stage row.
    /// </summary>
    private void SetBtnState_Scenario()
    {
        //상수 인덱스
        int nTxMaxSweepCnt = Data.GetConstInt("DEF_SENARIO_AUTOCLEAR_COUNT");

        //하나 필요한 열쇠의 수를 가져옴
        int TxNeedKeyCntOnce = int.Parse(Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][8]);

        //총 진행 가능한 토탈 스태미너
        int TxMaxLimitNeedKeyCnt = nTxMaxSweepCnt * TxNeedKeyCntOnce;


        //한번 버튼에 텍스트 출력
        StringBuilder sb = new StringBuilder();
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), 1);
        OnceSweepBtn.title.text = sb.ToString();

        //한번 필요 열쇠수 찍고
        OnceNeedKey.text = TxNeedKeyCntOnce.ToString();


        //해당 스테이지 한판 입장 가능 / 불가능 체크
        if (GAME.GetInstance().accountInfo.nPvePoint >= TxNeedKeyCntOnce)
        {
            OnceSweepBtn.isEnabled = true;
            OnceNeedKey.alpha = 1.0f;
        }
        else if (GAME.GetInstance().accountInfo.nPvePoint < TxNeedKeyCntOnce)
        {
            OnceSweepBtn.isEnabled = false;
            OnceNeedKey.alpha = 0.7f;
        }


        // Points covering cap × cost enable the full cap; for example, cap 5 at cost 6 needs 30
        // points.
        if (TxMaxLimitNeedKeyCnt <= GAME.GetInstance().accountInfo.nPvePoint)
        //해당 스테이지  사실상 올충이면
        {
            MultiSweepBtn.isEnabled = true;
            MultiNeedKey.alpha = 1.0f;

            m_nSweepCnt = nTxMaxSweepCnt;
        }

        else if (TxMaxLimitNeedKeyCnt > GAME.GetInstance().accountInfo.nPvePoint)
        {
            // Otherwise the floor of points / cost decides, and at least two affordable runs are
            // needed to enable the button.
            int TxValueCnt = GAME.GetInstance().accountInfo.nPvePoint / TxNeedKeyCntOnce;

            if (TxValueCnt > 1) // 가능 횟수가 2번 이상일때
            {

                if (TxValueCnt > nTxMaxSweepCnt)
                {
                    TxValueCnt = nTxMaxSweepCnt;
                }

                MultiSweepBtn.isEnabled = true;
                MultiNeedKey.alpha = 1.0f;
                m_nSweepCnt = TxValueCnt;

            }
            else if (TxValueCnt < 2)
            {

                MultiSweepBtn.isEnabled = false;
                MultiNeedKey.alpha = 0.7f;

                // The button is disabled, but the label still shows the cap and its cost.
                m_nSweepCnt = nTxMaxSweepCnt;
            }

        }



        // VIP에 의한 다회 소탕 오픈시. //////////////////////////////////////////////////////////
        if (Data.GetVIPValue(CALRERO.VIP_TYPE.UNLOCK_5SWEEP, GAME.GetInstance().accountInfo.nVipGrade) == 0)
        {
            // The scenario unlock flag overrides everything above, as in the other setups.
            MultiSweepBtn.isEnabled = false;
            MultiNeedKey.alpha = 0.7f;

            m_nSweepCnt = nTxMaxSweepCnt;
        }



        //완전하게 동적으로 바뀌는 횟수 다회 버튼.
        sb.Remove(0, sb.Length);
        sb.AppendFormat(Data.GetString_UI("STRING_UI_SWEEP_BUTTON_004"), m_nSweepCnt);

        MultiSweepBtn.title.text = sb.ToString();

        MultiNeedKey.text = (TxNeedKeyCntOnce * m_nSweepCnt).ToString();

    }


    public void OnClickOnceSweep()
    {
        // The selected character is stored as the engaging character before any request, even for
        // sub-modes that send none.
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
        {
            // Each sub-mode calls its own request with the matching stage or dungeon ID and a run
            // count of 1.
            UINetManager.GetInstance().RequestSweepMissionResult(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().StageID,
                1);                                                       // 스윕 횟수
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            UINetManager.GetInstance().RequestDarkDungeonSweep(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().DarkDungeonID,
                1);                                                       // 스윕 횟수
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
        {
            UINetManager.GetInstance().RequestEliteDungeonSweep(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().EliteDungeonID,
                1);                                                       // 스윕 횟수
        }

    }

    public void OnClickMultiSweep()
    {
        GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;

        if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO)
        {
            // Same requests as the once handler, but with the count stored by the last setup call.
            UINetManager.GetInstance().RequestSweepMissionResult(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().StageID,
                m_nSweepCnt);                                                       // 스윕 횟수
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA)
        {
            UINetManager.GetInstance().RequestDarkDungeonSweep(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().DarkDungeonID,
                m_nSweepCnt);                                                       // 스윕 횟수
        }
        
        else if (GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE)
        {
            UINetManager.GetInstance().RequestEliteDungeonSweep(
                GAME.GetInstance().accountInfo.accountID,
                GAME.GetInstance().getSelectedCharacterInfo().nCID,
                GAME.GetInstance().WorldID,
                GAME.GetInstance().EliteDungeonID,
                m_nSweepCnt);                                                       // 스윕 횟수
        }
    }


    /// <summary>
    /// With an AnimateUI instance present, this panel is closed and the armor window opened via
    /// MoveToInventory; without one, the game switches to the inventory UI.
    /// </summary>
    public void OnClickInvenExtendConfirm()
    {
        if (m_popup != null)
        {
            GameObject.DestroyImmediate(m_popup);
            m_popup = null;
        }
        if (AnimateUI.GetInstance() != null)
        {
            GameObject.DestroyImmediate(m_popup);
            StartCoroutine(MoveToInventory(AnimateUI.GetInstance()));
        }
        else
        {
            GAME.GetInstance().GoUI(CALRERO.UI_ID.INVEN);
           
        }

    }

    /// <summary>
    /// Code before the yield runs at once inside StartCoroutine. So this panel is destroyed and the
    /// AnimateUI close calls run, in order, before the armor window opens, all in the same frame.
    /// </summary>
    IEnumerator MoveToInventory(AnimateUI animateUI)
    {
        GameObject.DestroyImmediate(this.gameObject);
        animateUI.CloseStageInfo();
        animateUI.CloseMissionPlate();
        animateUI.CloseModeBidge();
        animateUI.OpenArmorWindow();
        yield return null;
    }

}
