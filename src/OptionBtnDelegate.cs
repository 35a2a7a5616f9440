/*
 * Runs the in-battle option menu, whose exit and retry buttons each open a two-button popup before
 * anything is done. Start decides whether exit is allowed. OnClickExit and OnClickRetry store
 * their popup in m_exitPopup and wire confirm to OnClickConfirm or OnClickRetryLevel and cancel to
 * OnClickCancel. The confirm handlers dispatch on GAME's sub-mode first and then its play mode, to
 * report a result to the server or end the dungeon through MissionChecker. Most branches then
 * close the popup and call OnClickReturn, which resets Time.timeScale and destroys this menu.
 */
using UnityEngine;

using CALRERO;
using CALRERO.Attributes;

public class OptionBtnDelegate : MonoBehaviour
{
	public GameObject FunctionBtn;
	public UIButton ExitBtn;

	public GameObject m_exitPopup = null;

	/// <summary>
	/// Any one of the three checks disables exit: a dead boss, a passive tutorial step other than
	/// 999999, or the free battle tutorial sub-mode.
	/// </summary>
	void Start()
	{
		InitString();
		if (GAME.GetInstance().IsBossDie)
		{
			ExitBtn.isEnabled = false;
		}
		else if (GAME.GetInstance().m_iPassiveTutorialStep != 999999)
		{
			ExitBtn.isEnabled = false;
		}
		else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
		{
			ExitBtn.isEnabled = false;
		}
		else
		{
			ExitBtn.isEnabled = true;
		}
	}

	[UsedImplicitly]
	public void OnClickExit()
    {
        // The popup hangs under the UI root rather than under this menu, so destroying the menu
        // leaves it alive; m_exitPopup keeps it reachable for OnClickCancel.
        PopupControl popup = PopupControl.TwoButton(NGUITools.GetRoot(gameObject).transform);
		m_exitPopup = popup.gameObject;
		
		popup.Message = (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)? Data.GetString_MSG("STRING_MSG_ALERT_PVP_LEAVE_001"): //플레이 모드가 PvP이면 = "PvP를 중단하시겠습니까? \n 패배로 간주되며, 보상보너스 적용초기화 및 \n점수가 반영됩니다. \n보상이 지급되지 않습니다."
						(GAME.GetInstance().playMode == PLAY_MODE.RAID)? Data.GetString_MSG("STRING_MSG_BOSSRAID_EXIT"):				// 아니면 보스 레이드 중단의 기본 메시지
						(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)? Data.GetString_MSG("STRING_MSG_EXPEDITION_BATTLE_CANCEL"): // 아니면 파티 대전 중단 메시지
						(GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)? Data.GetString_MSG("STRING_MSG_ALERT_PVP_LEAVE_003") : Data.GetString_MSG("STRING_MSG_ALERT_MISSION_END_001");	//아니면 한번 더 묻는 종료 메시지가 나옴
		
		popup.SetConfirmBtn(OnClickConfirm);	//OnClickConfirm은 강제 종료
		popup.SetCancelBtn(OnClickCancel);		//OnClickCancel은 강제 종료 취소

		popup.GetComponent<UIPanel>().depth += 120;// 팝업에 depth 120추가
    }
	[UsedImplicitly]
	void OnClickRetry()
	{
		// Shares m_exitPopup with the exit popup, so whichever popup opened last is the one
		// OnClickCancel destroys.
		PopupControl popup = PopupControl.TwoButton( NGUITools.GetRoot( gameObject ).transform );
		m_exitPopup = popup.gameObject;
		popup.Message = Data.GetString_MSG("STRING_MSG_ALERT_MISSION_RESTART_001");
		popup.SetConfirmBtn( OnClickRetryLevel );
		popup.SetCancelBtn(OnClickCancel);
	}
	
	
	/// <summary>
	/// Time.timeScale returns to 1 unless the tutorial is in a stopped E_NOT_CO wait, which forces
	/// it back to 0. The player's state is cleared before the menu destroys itself.
	/// </summary>
	public void OnClickReturn()//일시정지 해제
	{
		Time.timeScale = 1.0f;
		if (TutorialManager.GetInstance().m_bIsTutorial &&
			TutorialManager.GetInstance().m_kTutorialInfo.m_eWaitMode == TUTORIAL_WAIT_MODE.E_NOT_CO &&
			TutorialManager.GetInstance().m_kTutorialInfo.m_bStop)
		{
			Time.timeScale = 0.0f;
		}

		if (GAME.GetInstance().Player)
			GAME.GetInstance().Player.GetComponent<PlayerController>().ClearAllState(true, false, false);
		NGUITools.DestroyImmediate( gameObject );
	}

    [UsedImplicitly]
	void OnClickConfirm()//강제 중단 처리
	{
		Time.timeScale = 1.0f;

        // Runs before the mode dispatch, so every mode for which is1VS1Like is true resets the win
        // count.
        if (GAME.GetInstance().is1VS1Like())//결투에서는 종료 승리 수 초기화.
        {
            NetClient.GetInstance().WinCount1VS1 = 0;
        }

		// Sub-mode checks come before the play-mode checks, so a matching sub-mode wins over any
		// play-mode branch below.
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO) // 영웅 스토리 중지
		{
			// Folds the current combo into the totals before reporting. Example: max 12 and
			// current 15 gives max 15, and accumulated grows by 15.
			GAME.GetInstance().Player.AccumulatedComboCount += GAME.GetInstance().Player.ComboState.ComboCount;
			
			if (GAME.GetInstance().Player.MaxComboCount < GAME.GetInstance().Player.ComboState.ComboCount)
				GAME.GetInstance().Player.MaxComboCount = GAME.GetInstance().Player.ComboState.ComboCount;
			
			// Boost flags go out as 1 or 0, and play time is truncated to whole units, so 83.9 is
			// sent as 83.
			UINetManager.GetInstance().RequestMissionResult
			    (GAME.GetInstance().accountInfo.accountID
			    , GAME.GetInstance().missionChecker.EngageCID
			    , GAME.GetInstance().WorldID
			    , GAME.GetInstance().StageID
			    , GAME.GetInstance().GetComponent<MissionChecker>().GetGradeKillCnt()
				, 0
				, 0
				, 0
				, 0
				, GAME.GetInstance().Player.MaxComboCount
				, GAME.GetInstance().Player.AccumulatedComboCount
				, GAME.GetInstance().missionChecker.BoostUseCheck[0] ? 1 : 0
				, GAME.GetInstance().missionChecker.BoostUseCheck[1] ? 1 : 0
				, GAME.GetInstance().missionChecker.BoostUseCheck[2] ? 1 : 0				
				, (int)GAME.GetInstance().missionChecker.fStagePlayTime
			    , GAME.GetInstance().GetComponent<MissionChecker>().DestroyedObj
                , false);
			
			// OnClickCancel reads this component's field, so it runs before OnClickReturn destroys
			// the menu.
			OnClickCancel();
			OnClickReturn ();
		}
		else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)// 게릴라 중지
		{
			GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
			GAME.GetInstance().Player.AccumulatedComboCount += GAME.GetInstance().Player.ComboState.ComboCount;
			
			if (GAME.GetInstance().Player.MaxComboCount < GAME.GetInstance().Player.ComboState.ComboCount)
				GAME.GetInstance().Player.MaxComboCount = GAME.GetInstance().Player.ComboState.ComboCount;
			
			// 가드가 죽은채로 넘어감.
			int nreCID = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
			UINetManager.GetInstance().RequestGuerrillaResult
				(GAME.GetInstance().accountInfo.accountID
				 , GAME.GetInstance().missionChecker.EngageCID
				 , nreCID
				 , GAME.GetInstance().WorldID
				 , GAME.GetInstance().missionChecker.GetGradeKillCnt()
				 , 0
				 , 0
				 , GAME.GetInstance().Player.MaxComboCount
				 , GAME.GetInstance().Player.AccumulatedComboCount
				 , GAME.GetInstance().missionChecker.BoostUseCheck[0] ? 1 : 0
				 , GAME.GetInstance().missionChecker.BoostUseCheck[1] ? 1 : 0
				 , GAME.GetInstance().missionChecker.BoostUseCheck[2] ? 1 : 0							
				 , (int)GAME.GetInstance().missionChecker.fStagePlayTime
				 , false
				);
			
			OnClickCancel();
			OnClickReturn();
		}

        else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_1VS1_BOT)// 1VS1 Bot 중지
        {
            GAME.GetInstance().GetComponent<MissionChecker>().StopPCForDataPVP();
            GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.PVP_BOT, true);
            OnClickCancel();
            OnClickReturn();
        }
		else if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE)//PvP 중지
		{
			// Saves whether the auto toggle was on, both in MissionChecker and in PlayerPrefs as 1
			// or 0. Save writes it to storage right away.
			if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			{
				if (GAME.GetInstance().Player.PlayerUi.AutoOn.enabled == true)
				{
					GAME.GetInstance().gameObject.GetComponent<MissionChecker>().Battle_Party_Auto = true;
					PlayerPrefs.SetInt("BattlePartyAuto", 1);
				}
				else
				{
					GAME.GetInstance().gameObject.GetComponent<MissionChecker>().Battle_Party_Auto = false;
					PlayerPrefs.SetInt("BattlePartyAuto", 0);
				}
				PlayerPrefs.Save();
			}

            NetClient.GetInstance().checkPvP();

            // With global matching, the leave and server-change messages go out now, and
            // leaveBattleByOptionMenu(false) is stored in ExitGlobalMatchingAction for later.
            // Otherwise the battle is left at once with true.
            if (NetClient.GetInstance().IsGlobalMatching())
            {
                NetClient.GetInstance().SendLeave();
                NetClient.GetInstance().SendServerChange(false);
                NetClient.GetInstance().ExitGlobalMatchingAction = () => NetClient.GetInstance().leaveBattleByOptionMenu(false);
            }
            else
            {
                NetClient.GetInstance().leaveBattleByOptionMenu(true);
            }
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.RAID)// 보스 레이드 중지
		{
		 	GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.BOSS_RAID, true);
		 	OnClickCancel();
		 	OnClickReturn();
             // These pause calls come after OnClickReturn has reset the time scale and destroyed
             // the menu.
             GAME.GetInstance().pausePC();
             GAME.GetInstance().pauseAI(false);
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)// 파티 대전 중지
		{
			GAME.GetInstance().GetComponent<MissionChecker>().StopPCForDataPVP();
			GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.EXPEDITION, true);
		    OnClickCancel();
			OnClickReturn();
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)// 마스터의 길 중지
		{
			GAME.GetInstance().GetComponent<MissionChecker>().StopPCForDataPVP();
			GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.LOM, true);
			OnClickCancel();
			OnClickReturn();
		}
		else if (GAME.GetInstance().playMode == PLAY_MODE.ELITE) // 도전 미션 중지
        {
			GAME.GetInstance().GetComponent<MissionChecker>().DieIntoDungeon(MissionChecker.DungeonType.ELITE, true);
			OnClickCancel();
			OnClickReturn();
             GAME.GetInstance().pausePC();
             GAME.GetInstance().pauseAI(false);
		}
	}
        
    [UsedImplicitly]
	void OnClickRetryLevel()
	{
		// The two checks amount to an if/else: normal speed, or 0.15 slow motion once the boss is
		// dead.
		if (!GAME.GetInstance().IsBossDie)
		{
			Time.timeScale = 1.0f;
		}
		if (GAME.GetInstance().IsBossDie)
		{
			Time.timeScale = 0.15f;
		}
		
		if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO) // 영웅 스토리 재시작
		{
			// 드랍 아이템 초기화
			GAME.GetInstance().ItemMgr.DropGold = 0;
			GAME.GetInstance().ItemMgr.DropItems.Clear();
			
			GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
			GAME.GetInstance().Player.AccumulatedComboCount += GAME.GetInstance().Player.ComboState.ComboCount;
			
			if (GAME.GetInstance().Player.MaxComboCount < GAME.GetInstance().Player.ComboState.ComboCount)
				GAME.GetInstance().Player.MaxComboCount = GAME.GetInstance().Player.ComboState.ComboCount;
			
			UINetManager.GetInstance().RequestMissionResult
			(GAME.GetInstance().accountInfo.accountID
			 , GAME.GetInstance().missionChecker.EngageCID
			 , GAME.GetInstance().WorldID
			 , GAME.GetInstance().StageID
			 , GAME.GetInstance().GetComponent<MissionChecker>().GetGradeKillCnt()
					 , 0
					 , 0
					 , 0
					 , 0
					 , GAME.GetInstance().Player.MaxComboCount
					 , GAME.GetInstance().Player.AccumulatedComboCount
					 , GAME.GetInstance().missionChecker.BoostUseCheck[0] ? 1 : 0
					 , GAME.GetInstance().missionChecker.BoostUseCheck[1] ? 1 : 0
					 , GAME.GetInstance().missionChecker.BoostUseCheck[2] ? 1 : 0					
					 , (int)GAME.GetInstance().missionChecker.fStagePlayTime
			 , GAME.GetInstance().GetComponent<MissionChecker>().DestroyedObj
					 , false);
			
			OnClickCancel();
			OnClickReturn ();
		}
		else if (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)// 게릴라 재시작
		{
			
			GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
			GAME.GetInstance().Player.AccumulatedComboCount += GAME.GetInstance().Player.ComboState.ComboCount;
			
			if (GAME.GetInstance().Player.MaxComboCount < GAME.GetInstance().Player.ComboState.ComboCount)
				GAME.GetInstance().Player.MaxComboCount = GAME.GetInstance().Player.ComboState.ComboCount;
			
			// 가드가 죽은채로 넘어감.
			int nreCID = int.Parse(Data.GetInstance().Mission_World_Dic[GAME.GetInstance().WorldID][13]);
			UINetManager.GetInstance().RequestGuerrillaResult
					(GAME.GetInstance().accountInfo.accountID
					 , GAME.GetInstance().missionChecker.EngageCID
					 , nreCID
					 , GAME.GetInstance().WorldID
					 , GAME.GetInstance().missionChecker.GetGradeKillCnt()
					 , 0
					 , 0
					 , GAME.GetInstance().Player.MaxComboCount
					 , GAME.GetInstance().Player.AccumulatedComboCount
					 , GAME.GetInstance().missionChecker.BoostUseCheck[0] ? 1 : 0
					 , GAME.GetInstance().missionChecker.BoostUseCheck[1] ? 1 : 0
					 , GAME.GetInstance().missionChecker.BoostUseCheck[2] ? 1 : 0					
					 , (int)GAME.GetInstance().missionChecker.fStagePlayTime
					 , false
					);
		}
	}
        
    /// <summary>
    /// Used by both the exit and retry popups, and called directly by the confirm branches after
    /// they finish.
    /// </summary>
    [UsedImplicitly]
	public void OnClickCancel ()//강제 종료 취소
	{
		NGUITools.DestroyImmediate( m_exitPopup );
	}

	/// <summary>
	/// Labels are found by child path under FunctionBtn, and a missing label is skipped instead of
	/// failing.
	/// </summary>
	private void InitString()
	{
		UILabel returnlabel = FunctionBtn.GetChildComponent<UILabel>("ReturnBtn/Label");
		UILabel exitlabel = FunctionBtn.GetChildComponent<UILabel>("ExitBtn/Label");

		if (returnlabel)
			returnlabel.text = Data.GetString_UI("STRING_UI_MISSION_OPTIONWINDOW_LABEL_001");
		if (exitlabel)
			exitlabel.text = Data.GetString_UI("STRING_UI_MISSION_OPTIONWINDOW_LABEL_003");
	}
}
