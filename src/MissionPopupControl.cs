/*
 * Shows the stage-info popup for the current GAME.StageID and starts, sweeps or resets that stage.
 * InitMissionPopup reads the stage's row from Mission_Stage_Dic and fills the labels. It also sets
 * boostid, m_scenarioInfo and m_bSweepError, which the click handlers read later, so it must run
 * before them. The three booster toggles keep 0/1 flags plus a running cash total in FuncUseFee.
 * DoEngage sends these flags with the start request. GetInstance returns whichever popup was
 * enabled last.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;

public class MissionPopupControl : MonoBehaviour
{
	// Component
	public UILabel							Title;
	
	public UILabel							QuestTitle;
	public UILabel							QuestContent;
	public UILabel							EngageTitle;
	public UILabel							EngagePrice;
	public UILabel							RecommendedAPTitle;
	public UILabel							RecommendedAP;
	public UILabel							CurrentWPTitle;
	public UILabel							CurrentWP;
	public UILabel							RecommendedLvTitle;
	public UILabel							RecommendedLv;
	public UILabel							Description;
	public UILabel							ClearTime2;
	public UILabel							ClearTime3;
	
	public GameObject						BlackBG;
	public GameObject[]						BuffButton = new GameObject[3];
	public UILabel[]						FuncPrice = new UILabel[3];
	public UISprite[]						FuncPriceIcon = new UISprite[3];
	public UISprite[]						FuncChecker = new UISprite[3];
	public UISprite							StageType;

	public UIButton							EngageBtn;
	public UIButton							CloseBtn;
	public UIButton							SweepBtn;
	public UIButton							PreStageBtn;
	public UIButton							NextStageBtn;

	public MissionBestRewardControl			BestReward;
	public MissionTaskControl				Task;
	
	/// <summary>
	/// Func1Use to Func3Use are 0/1 flags for the three booster slots and are passed as-is to the
	/// start requests. FuncUseFee sums the cash price of every slot switched on without an owned
	/// booster item. boostid is the BOOSTER_Dic key taken from column 42 of the stage row.
	/// </summary>
	int Func1Use = 0;
	int Func2Use = 0;
	int Func3Use = 0;
	int FuncUseFee = 0;
	int boostid = 0;
	
	/// <summary>
	/// Set when this stage has no rank-3 clear. OnClickSweep then refuses to sweep unless the VIP
	/// grade unlocks one-star sweep.
	/// </summary>
	bool m_bSweepError = false;

	/// <summary>
	/// The mission info for the current stage, found by the scan in InitMissionPopup or built fresh
	/// with zeros. When the scan finds no matching entry, it keeps the last entry scanned.
	/// </summary>
	stMissionInfo m_scenarioInfo = new stMissionInfo();
	/// <summary>
	/// Supplies the reset count for the DARK icon type in OnClickInitCnt and the extra stage id
	/// sent by OnClickInitConfirm.
	/// </summary>
	stMissionInfo m_guerrillaInfo = new stMissionInfo();

	public GameObject ResetPopup
	{
		get {return m_ResetPopup;}
		set {m_ResetPopup = value;}
	}
	bool m_bPopupOpen = false;
	public  bool IsOpen
	{
		get {return m_bPopupOpen;}
		set {m_bPopupOpen = value;}
	}

	bool m_bSweepOpen = false;
	public  bool IsSweepOpen
	{
		get {return m_bSweepOpen;}
		set {m_bSweepOpen = value;} 
	}

	GameObject m_ResetPopup;	// 스테이지 초기화 팝업	
	GameObject m_popup;			// stage 도전 창의 팝업 

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable only while it still points at this object, so
	/// disabling an older popup cannot unregister a newer one.
	/// </summary>
	static MissionPopupControl	_instance = null;
	
	public static MissionPopupControl GetInstance()
	{
		return _instance;
	}
	void OnEnable() {
		_instance = this;
	}
	void OnDisable() {
		if( _instance == this )
		{
			_instance = null;
		}
	}

	/// <summary>
	/// nRank is read only in SCENARIO mode when the stage is not yet counted as cleared. The
	/// indexer throws if StageID has no row, and each int.Parse throws on a non-numeric cell.
	/// </summary>
	public void InitMissionPopup(int nRank = 0)
	{
		m_bPopupOpen = true;

		m_bSweepError = false;
		List<string>	missionData = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];
		// boostid must be set before InitString, because InitString labels the buff buttons
		// through GetFunctionName(boostid, ...).
		boostid = int.Parse(missionData[42]);
		InitString();
		
		GAME.GetInstance().missionChecker.IconType = STAGE_ICON_TYPE.NORMAL;
		
		// The stage number within the world comes from the last digit of StageID. For example,
		// StageID 23 shows as stage 3. StageID 30 gives 0, which is shown as 10 and switches the
		// icon type to BOSS.
		int nNowStage = GAME.GetInstance().StageID % 10;
		if(nNowStage == 0)
		{
			nNowStage = 10;
			GAME.GetInstance().missionChecker.IconType = STAGE_ICON_TYPE.BOSS;
		}
		
		Title.text = GAME.GetInstance().WorldID + "-" + nNowStage + " " + Data.GetString_NAMING(missionData[0]);
		
		RecommendedAP.text 	= missionData[9];
		RecommendedLv.text	= Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + missionData[7];
		
		// Integer division scales the war point to the table's units, so 12345 becomes 1234. It
		// turns red when below the recommended value in column 9 and gold otherwise.
		int curWP = GAME.GetInstance().GetComponent<CharStatManager>().GetWarPointByCurChar() / 10;
		
		if (int.Parse(missionData[9]) > curWP)
			CurrentWP.color = Color.red;
		else if (int.Parse(missionData[9]) <= curWP)
			CurrentWP.color = new Color(1f,0.7647059f,0.03529412f);
		CurrentWP.text		= curWP.ToString();

		QuestTitle.text = Data.GetString_TOOLTIP( missionData[1] );
		QuestContent.text = Data.GetString_TOOLTIP( missionData[2] );
		EngagePrice.text = missionData[8];

		ClearTime2.text = GAME.GetInstance().MakeTimeString(int.Parse(missionData[14]));
		ClearTime3.text = GAME.GetInstance().MakeTimeString(int.Parse(missionData[13]));
		
		BestReward.InitBestRewards();
		
		Task.gameObject.SetActive(true);
		Task.InitMissionTask();
		
		Description.enabled = false;

		EngageBtn.isEnabled = true;
		// Column 7 is the required level. The two ifs are complementary: a character below it gets
		// a disabled engage button and a red label, anyone else gets an enabled button and a green
		// label.
		if(int.Parse(missionData[7]) > GAME.GetInstance().getSelectedCharacterInfo().nLevel)
		{
			EngageBtn.isEnabled = false;
			RecommendedLv.color = Color.red;
		} 
		if(int.Parse(missionData[7]) <= GAME.GetInstance().getSelectedCharacterInfo().nLevel)
		{
			EngageBtn.isEnabled = true;
			RecommendedLv.color = new Color(0.1176f,1f,0f );
		}

		// Lacking PVE points only dims the price; the engage button stays enabled and
		// OnClickEngage repeats the check.
		if(int.Parse(missionData[8]) > GAME.GetInstance().accountInfo.nPvePoint)
		{
			EngagePrice.alpha = 0.5f;
		}
		else if(int.Parse(missionData[8]) <= GAME.GetInstance().accountInfo.nPvePoint)
		{
			EngagePrice.alpha = 1f;
		}
		
		if (GAME.GetInstance().playMode == PLAY_MODE.HOME)
			StartCoroutine( AnimateUI.GetInstance().DelaySetStageMoveBtn( 0f ) );
		
		// This overwrites the sweep title that InitString chose by sub-mode, so the button shows
		// this label from here on.
		SweepBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_003a");
		SweepBtn.SetFunction( OnClickSweep );
	
		if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
		{
			// A clear count above StageID - 1 means this stage is counted as cleared (StageID 5
			// needs a count of at least 5). The world's list is then scanned for this StageID: a
			// rank-3 entry enables sweep, and a lower rank sets m_bSweepError.
			if(GAME.GetInstance().missionChecker.StageClearCnt > GAME.GetInstance().StageID - 1)
			{		
				List<stMissionInfo> missionInfo = GAME.GetInstance().missionChecker.ScenarioInfoDic[GAME.GetInstance().WorldID];
				for (int i = 0; i < missionInfo.Count; i++ )
				{
					m_scenarioInfo = missionInfo[i];
					if(missionInfo[i].nRank == 3)
					{
						if(missionInfo[i].nStageID == GAME.GetInstance().StageID)
						{
							SweepBtn.isEnabled = true;
							break;
						}
						
					}
					if (missionInfo[i].nRank <3)
					{
						if(missionInfo[i].nStageID == GAME.GetInstance().StageID)
						{
							m_bSweepError = true;
							break;	
						}
					}
				}
			}
			else if(GAME.GetInstance().missionChecker.StageClearCnt <= GAME.GetInstance().StageID - 1)
			{
				// The stage is not cleared yet, so a fresh info built with zeros for this world
				// and stage replaces m_scenarioInfo, and sweep is flagged as an error.
				stMissionInfo missionInfo = new stMissionInfo();
				missionInfo.InitMissionInfo(GAME.GetInstance().WorldID, GAME.GetInstance().StageID, 
				                            0,0,0);
				
				m_scenarioInfo = missionInfo;
				m_bSweepError = true;
			}	
		}
		else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
		{
			if(GAME.GetInstance().missionChecker.StageClearCnt > GAME.GetInstance().StageID - 1)
			{
				List<stMissionInfo> missionInfo = GAME.GetInstance().missionChecker.ScenarioInfoDic[GAME.GetInstance().WorldID];
				for (int i = 0; i < missionInfo.Count; i++ )
				{
					m_scenarioInfo = missionInfo[i];
					if(missionInfo[i].nRank == 3)
					{
						if(missionInfo[i].nStageID == GAME.GetInstance().StageID)
						{
							SweepBtn.isEnabled = true;
							break;
						}
						
					}
					if (missionInfo[i].nRank <3)
					{
						if(missionInfo[i].nStageID == GAME.GetInstance().StageID)
						{
							m_bSweepError = true;
							break;	
						}
					}
				}
			}
			else if(GAME.GetInstance().missionChecker.StageClearCnt <= GAME.GetInstance().StageID - 1)
			{
				// In scenario mode an uncleared stage uses the rank passed in. Rank 3 enables
				// sweep and leaves m_scenarioInfo as it was. A lower rank builds the same zeroed
				// info and sets the same error flag, whether the stage is the next one (count
				// equals StageID - 1) or further ahead.
				if(nRank == 3)
				{
					SweepBtn.isEnabled = true;
				}
				else if (nRank <3)
				{
					if(GAME.GetInstance().missionChecker.StageClearCnt == GAME.GetInstance().StageID - 1)
					{
						stMissionInfo missionInfo = new stMissionInfo();
						missionInfo.InitMissionInfo(GAME.GetInstance().WorldID, GAME.GetInstance().StageID, 
						                            0,0,0);
						
						m_scenarioInfo = missionInfo;
						m_bSweepError = true;
					}
					else if(GAME.GetInstance().missionChecker.StageClearCnt < GAME.GetInstance().StageID - 1)
					{
						stMissionInfo missionInfo = new stMissionInfo();
						missionInfo.InitMissionInfo(GAME.GetInstance().WorldID, GAME.GetInstance().StageID, 
						                            0,0,0);
						
						m_scenarioInfo = missionInfo;
						m_bSweepError = true;
					}
				}
			}	
		}
		// The sprite follows the "Boss" text in column 11, not the last-digit rule that set the
		// icon type above.
		if(missionData[11].Equals("Boss"))
		{
			StageType.spriteName = "stagetype_02";
		}
		else
		{
			StageType.spriteName = "stagetype_01";
		}

		GetFunctionMoney( boostid );

		BlackBG.GetComponent<BoxCollider>().enabled = true;

		// While m_iPassiveTutorialStep is anything other than 999999, the booster buttons on stage
		// ids up to 2 have their UIButton disabled.
		if (GAME.GetInstance().m_iPassiveTutorialStep != 999999 && GAME.GetInstance().StageID <= 2)
		{
			for (int i=0; i<BuffButton.Length; i++)
				BuffButton[i].GetComponent<UIButton>().enabled = false;
		}
	}

	[UsedImplicitly]
	public void OnClickEngage()
	{
		if(int.Parse(EngagePrice.text) > GAME.GetInstance().accountInfo.nPvePoint)
		{
	   		HttpErrorManager.ShowErrorMsg(HTTP.ERRORCODE.NO_KEY_ENTERDUNGEON, HTTP.URL.SERVER_LIST);
			return;
		}
		
		// 인벤 공간 부족 알림
		if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
			return;
		
		DoEngage();
	}
	
	[UsedImplicitly]
	void OnClickInvenExtendConfirm()
	{
		// 팝업 삭제
		if ( m_popup != null )
		{
			DestroyImmediate( m_popup );
			m_popup = null;
		}
		
		// Animation 실행
		if (AnimateUI.GetInstance() != null) {
			DestroyImmediate( m_popup );
			StartCoroutine( MoveToInventory( AnimateUI.GetInstance() ) );
		} else {
			GAME.GetInstance().GoUI( UI_ID.INVEN );
		}
	}
	
	/// <summary>
	/// The three stage panels close first; the one-frame yield lets that take effect before the
	/// armor window opens.
	/// </summary>
	private IEnumerator MoveToInventory( AnimateUI animateUI )
	{
		animateUI.CloseStageInfo();
		animateUI.CloseMissionPlate();
		animateUI.CloseModeBidge();
		
		yield return null;
		animateUI.OpenArmorWindow();
	}
	
	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseStageInfo();
	}

	/// <summary>
	/// Clears buffs and stores the character's current level and exp, with GainExp set to 0, in
	/// MissionChecker before the request. It also records which character and stage were engaged.
	/// Sub-modes other than SCENARIO and GUERILLA send no request.
	/// </summary>
	void DoEngage()
	{
		if(m_popup != null)
		{
			DestroyImmediate(m_popup);
			m_popup = null;
		}

		if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
		{
			AnimateUI.GetInstance().ShortCutType = SHORTCUT_TYPE.DEFAULT;
			GAME.GetInstance().SoulMgr.IsSoulShortcut = false;
		}
		
		
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().GetComponent<MissionChecker>().InitLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		GAME.GetInstance().GetComponent<MissionChecker>().InitExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;

		GAME.GetInstance().missionChecker.EngageCID = GAME.GetInstance().getSelectedCharacterInfo().nCID;
		GAME.GetInstance().missionChecker.EngageStageID = GAME.GetInstance().StageID;
		
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
			// Columns 4 and 5 of the stage row name the scene and level design to load. The engage
			// button is disabled so that it cannot send a second request while this one is
			// pending.
			GAME.GetInstance().LoadSceneName = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][4];
			GAME.GetInstance().LevelDesignName = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][5];
			EngageTitle.transform.parent.GetComponent<UIButton>().isEnabled = false;
			
			bool isPVE = false;

			UINetManager.GetInstance().RequestPvePlayStart(GAME.GetInstance().accountInfo.accountID
			                                               , GAME.GetInstance().getSelectedCharacterInfo().nCID
			                                               , GAME.GetInstance().WorldID
			                                               , GAME.GetInstance().StageID
			                                               , Func1Use
			                                               , Func2Use
			                                               , Func3Use
			                                               , isPVE
			                                               , EngageBtn);
		}
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
		{
			// Guerilla runs load the scene named in column 4 of the dungeon row for DarkDungeonID.
			// The booster flags are sent the same way as in scenario mode.
			GAME.GetInstance().LoadSceneName 
				= Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID][4];
			
			UINetManager.GetInstance().RequestGuerrillaStart(GAME.GetInstance().accountInfo.accountID
			                                                 ,GAME.GetInstance().getSelectedCharacterInfo().nCID
			                                                 ,GAME.GetInstance().DarkDungeonID
			                                                 ,GAME.GetInstance().WorldID
			                                                 ,Func1Use
			                                                 ,Func2Use
			                                                 ,Func3Use);
			
		}
	}

	[UsedImplicitly]
	public void OnClickAttackBuff()
	{
		List<string> booster = null;
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            booster = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
			return;

		int itemId = int.Parse(booster[11]);
		
		Item item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemId);

		if(FuncChecker[0].enabled == true)
		{
			FuncChecker[0].enabled = false;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[3],0, 0, false);
			Func1Use = 0; 
			if(item == null)
			   FuncUseFee -= int.Parse(booster[13]);
		}
		else
		{
			if(item == null)
			{
				// The check covers what is already committed. For example, with 100 cash, a fee of
				// 60 already set and a price of 50, 110 exceeds 100 and the slot stays off.
				if(GAME.GetInstance().accountInfo.nCash < int.Parse(booster[13]) + FuncUseFee)
				{
					ShowLackOfCash();
					return;
				}
				
				FuncUseFee += int.Parse(booster[13]);
			}
			
			FuncChecker[0].enabled = true;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[3], int.Parse(booster[4]), 0, false);
			Func1Use = 1; 
		}
	}
	
	[UsedImplicitly]
	public void OnClickDefenceBuff()
	{
		List<string> booster = null;
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            booster = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
			return;

		int itemId = int.Parse(booster[14]);
		
		Item item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemId);
		
		if(FuncChecker[1].enabled == true)
		{
			Func2Use = 0; 
			FuncChecker[1].enabled = false;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[6],0, 1, false);
			if(item == null)
				FuncUseFee -= int.Parse(booster[16]);
		}
		else
		{
			if(item == null)
			{
				if(GAME.GetInstance().accountInfo.nCash < int.Parse(booster[16]) + FuncUseFee)
				{
					this.ShowLackOfCash();
					return;
				}
				
				FuncUseFee += int.Parse(booster[16]);
			}
			
			Func2Use = 1;
			FuncChecker[1].enabled = true;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[6],int.Parse(booster[7]), 1, false);
		}
	}

	[UsedImplicitly]
	public void OnClickExpBuff()
	{
		List<string> booster = null;
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(boostid))
        {
            booster = Data.GetInstance().BOOSTER_Dic[boostid];
        }
        else
			return;

		int itemId = int.Parse(booster[17]);
		
		Item item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemId);
		
		if(FuncChecker[2].enabled == true)
		{
			Func3Use = 0;
			FuncChecker[2].enabled = false;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[9], 0, 2, false);
			if(item == null)
				FuncUseFee -= int.Parse(booster[19]);
		}
		else
		{
			if(item == null)
			{
				if(GAME.GetInstance().accountInfo.nCash < int.Parse(booster[19]) + FuncUseFee)
				{
					this.ShowLackOfCash();
					return;
				}
				
				FuncUseFee += int.Parse(booster[19]);
			}
			
			Func3Use = 1;
			FuncChecker[2].enabled = true;
			GAME.GetInstance().GetComponent<MissionChecker>().SetFunctionBtnUse(booster[9], int.Parse(booster[10]), 2, false);
		}
	}

	/// <summary>
	/// Calling the handler for each slot that is on switches it off and takes its price back out of
	/// FuncUseFee. If boostid has no booster row, the handlers return early and nothing changes.
	/// </summary>
	public void ResetBuffBtn()
	{
		if(FuncChecker[0].enabled == true)
			OnClickAttackBuff();
		if(FuncChecker[1].enabled == true)
			OnClickDefenceBuff();
		if(FuncChecker[2].enabled == true)
			OnClickExpBuff();
	}

	[UsedImplicitly]
	public void OnClickSweep()
	{
		if (( m_bSweepError && Data.GetVIPValue(VIP_TYPE.UNLOCK_1STARSWEEP, GAME.GetInstance().accountInfo.nVipGrade) == 0 )
            || m_scenarioInfo.nRank == 0)
		{
			PopupControl control = PopupControl.OneButton( transform );
			control.Message = Data.GetString_MSG("STRING_MSG_SWEEP_001");
		}
		else
		{
			// 인벤 공간 부족 알림
			if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
				return;
			
			if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME)
			{
				MissionControl.GetInstance().MissionSweep.gameObject.SetActive(true);
				MissionControl.GetInstance().MissionSweep.InitSweep();
				m_bSweepOpen = true;
			}
			else if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
			{
				GameObject sweep = (GameObject)ResManager.Instance.Load("UI/UI_Sweep");
				sweep.transform.parent = MissionRootMgr.GetInstance().transform;
				sweep.transform.localPosition	= Vector3.zero;
				sweep.transform.localScale	 	= Vector3.one;
				
				sweep.GetComponent<MissionSweepControl>().InitSweep();
				
				MissionRootMgr.GetInstance().SweepControl = sweep.GetComponent<MissionSweepControl>();
			}
		}
	}
	
	[UsedImplicitly]
	public void OnClickInitCnt()
	{
		int CurCnt = 0;
		int MaxCnt = 0;
		int i = 0;
		bool onlyVip = false;

		if(GAME.GetInstance().missionChecker.IconType == STAGE_ICON_TYPE.NORMAL 
		   || GAME.GetInstance().missionChecker.IconType == STAGE_ICON_TYPE.BOSS)
		{
			i = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_NORMAL, GAME.GetInstance().accountInfo.nVipGrade);
			
			if(i > 0)
			{
				onlyVip = true;
			}
			
			CurCnt = i - GAME.GetInstance().missionChecker.ResetInitCnt;
			MaxCnt = GetInitOpenLevel(VIP_TYPE.DUNGEONCOUNT_RESET_NORMAL);
		}
		else if(GAME.GetInstance().missionChecker.IconType == STAGE_ICON_TYPE.DARK)
		{
			i = Data.GetVIPValue(VIP_TYPE.DUNGEONCOUNT_RESET_DARK, GAME.GetInstance().accountInfo.nVipGrade);
			
			if(i > 0)
			{
				onlyVip = true;
			}
			
			CurCnt = i - m_guerrillaInfo.nResetInitCnt;
			MaxCnt = GetInitOpenLevel(VIP_TYPE.DUNGEONCOUNT_RESET_DARK);
		}
		
		// The popup is parented to the mode's root, falling back to this popup's own transform.
		Transform transRoot = GAME.GetInstance().playMode == PLAY_MODE.HOME ? MissionControl.GetInstance().transform
				:  GAME.GetInstance().playMode == PLAY_MODE.SCENARIO ? MissionRootMgr.GetInstance().transform
				   : transform;
		if( onlyVip == false )
		{
			// With no allowance at this grade, the message names MaxCnt. Confirming destroys this
			// popup via OnClickCashShop and opens the ruby shop.
			PopupControl control = PopupControl.TwoButton( transRoot );
			control.SetConfirmBtn( OnClickCashShop, null );
			control.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_LEVEL_SHORTFALL", MaxCnt);
			m_ResetPopup = control.gameObject;
		}
		else if(CurCnt == 0)
		{
			PopupControl control = PopupControl.TwoButton( transRoot );
			control.SetConfirmBtn( OnClickCashShop, null );		
			control.Message = Data.GetString_MSG("STRING_MSG_ALERT_RESET_COUNT_SHORTFALL");
			m_ResetPopup = control.gameObject;
		}
		else
		{
			PopupControl control = PopupControl.ThreeButton( transRoot );
			control.SetConfirmBtn( OnClickInitConfirm, Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010") );
			control.SetMiddleBtn( OnClickVIPBenefit, Data.GetString_NAMING("STRING_NAMING_VIP_TOP") );

			// The message is formatted with the ruby cost constant, the remaining count and the
			// total allowance.
			int	iNowMoney = Data.GetConstInt( "DEF_RESET_COST_RUBY_SCENARIO" );
			string msg = string.Format( Data.GetString_UI("STRING_UI_RESET_WINDOW_MSG_001"),
                iNowMoney, CurCnt, i);

			control.Message = msg;
			m_ResetPopup = control.gameObject;
		}
	}

	[UsedImplicitly]
	public void OnClickVIPBenefit()
	{
		VIPBenefitControl.Create( NGUIExtensions.FindUIRoot(), GAME.GetInstance().accountInfo.nVipGrade );
	}
	
	[UsedImplicitly]
	public void OnClickInitConfirm()
	{
		int type = 0;

		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
		{
			type = 1;
		}

		UINetManager.GetInstance().OnRequestPveCountReset( GAME.GetInstance().accountInfo.accountID
		                                                            ,GAME.GetInstance().getSelectedCharacterInfo().nCID
		                                                            ,type
		                                                            ,GAME.GetInstance().WorldID
		                                                            ,GAME.GetInstance().StageID
		                                                            ,m_guerrillaInfo.nStageID );
	}
	
	/// <summary>
	/// The message goes under MissionRootMgr when it exists, otherwise under AnimateUI. With
	/// neither, nothing is shown.
	/// </summary>
	public void ShowLackOfCash()
	{
		if (MissionRootMgr.GetInstance() != null) {
			HttpErrorManager.GetInstance().OpenWebMessage( MissionRootMgr.GetInstance().transform, 
				Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY );
		} else if (AnimateUI.GetInstance() != null) {
			HttpErrorManager.GetInstance().OpenWebMessage( AnimateUI.GetInstance().gameObject.transform, 
				Data.GetString_MSG("STRING_MSG_LOBBY_003"), UI_ID.SHOP_RUBY );
		}
	}

	/// <summary>
	/// For each slot i, an owned item shows its icon with "_mini" and the owned count. Otherwise
	/// the currency icon comes from column 12+3i and the price text from column 13+3i; slot 1, for
	/// example, reads columns 14, 15 and 16. A price type that is neither gold nor cash leaves the
	/// previous sprite in place.
	/// </summary>
	void GetFunctionMoney(int BoostId)
	{
		List<string> booster = null;
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
        {
            booster = Data.GetInstance().BOOSTER_Dic[BoostId];
        }
        else
			return;

		for(int i = 0; i < 3; i++)
		{
			int itemId = int.Parse(booster[11 + (i * 3)]);

			Item item = GAME.GetInstance().ItemMgr.GetItemToID(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, itemId);

			if(item != null)
			{
				FuncPriceIcon[i].spriteName  = GAME.GetInstance().ItemMgr.GetItemIcon(itemId, 0, 1, true) + "_mini";
				FuncPrice[i].text			 = string.Format(Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_013"),item.nItemCnt);
			}
			else if(item == null)
			{
				FuncPriceIcon[i].enabled	 = true;
				//결제 방식
				int listnum = 12 + (i * 3);

				if(booster[listnum].Equals("PriceType_PayGold"))
				{
					FuncPriceIcon[i].spriteName	 = "icon_coin_gold_mini";
				}
				else if(booster[listnum].Equals("PriceType_PayCash"))
				{
					FuncPriceIcon[i].spriteName	 = "icon_ruby_mini";
				}
				//가격
				listnum = 13 + (i * 3);
				FuncPrice[i].text = booster[listnum];
			}
		}
	}

	/// <summary>
	/// Formats the naming string in column 2+3i with the number in column 4+3i, so slot 2 uses
	/// columns 8 and 10. Returns null when boostid has no booster row.
	/// </summary>
	string GetFunctionName(int BoostId, int Functionindex)
	{
		List<string> booster = null;
        if (Data.GetInstance().BOOSTER_Dic.ContainsKey(BoostId))
        {
            booster = Data.GetInstance().BOOSTER_Dic[BoostId];
        }
		if(booster != null)
		{
			string str = Data.GetString_NAMING(booster[2 + (Functionindex * 3)]);

			return string.Format(str, int.Parse(booster[4 + (Functionindex * 3)]));
		}
		return null;
	}

	[UsedImplicitly]
	public void OnClickSoulEdit()
	{
		// Hides the stage arrows and icon 9 of the current plate before opening the soul view.
		PreStageBtn.gameObject.SetActive(false);
		NextStageBtn.gameObject.SetActive(false);
		MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(false);
		AnimateUI.GetInstance().ClickSoul(0);
	}

	[UsedImplicitly]
	public void OnClickPreStage()
	{
		// The shared StageID changes before the request, so the request and every later reader of
		// StageID see the new stage.
		GAME.GetInstance().StageID--;
		
		UINetManager.GetInstance().RequestPveTask( GAME.GetInstance().accountInfo.accountID
		                                           ,GAME.GetInstance().getSelectedCharacterInfo().nCID
		                                           ,GAME.GetInstance().WorldID
		                                           ,GAME.GetInstance().StageID
		                                          ,false);
	}

	[UsedImplicitly]
	public void OnClickNextStage()
	{
		GAME.GetInstance().StageID++;
		
		UINetManager.GetInstance().RequestPveTask( GAME.GetInstance().accountInfo.accountID
		                                           ,GAME.GetInstance().getSelectedCharacterInfo().nCID
		                                           ,GAME.GetInstance().WorldID
		                                           ,GAME.GetInstance().StageID
		                                          ,false);
	}
	
	public void OnClickCashShop()
	{
		// Destroys the reset popup stored by OnClickInitCnt, then opens the ruby tab of the shop.
		GameObject.DestroyObject( m_ResetPopup );
		AnimateUI.GetInstance().OpenShop( RegularShopTabs.Ruby );
	}
	
	/// <summary>
	/// Relies on boostid having been set, which InitMissionPopup does just before calling this.
	/// </summary>
	private void InitString()
	{
		RecommendedAPTitle.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_LABEL_001");
		RecommendedLvTitle.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_LABEL_002");
		CurrentWPTitle.text = Data.GetString_UI("STRING_UI_DARKDUNGEON_LOBBY_INFO_CHARACTERPOWER");
		
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.GUERILLA)
		{
			SweepBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_001");
		}
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
			SweepBtn.title.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_003a");
		}
		
		EngageTitle.text = Data.GetString_UI("STRING_UI_SENARIO_STAGE_BUTTON_002");
		BuffButton[0].GetComponentInChildren<UILabel>().text = GetFunctionName(boostid, 0);
		BuffButton[1].GetComponentInChildren<UILabel>().text = GetFunctionName(boostid, 1);
		BuffButton[2].GetComponentInChildren<UILabel>().text = GetFunctionName(boostid, 2);
	}
	
	/// <summary>
	/// Returns the first VIP grade from 0 to 14 whose value is positive. For example, values 0, 0,
	/// 1 give grade 2. When no grade has a value it also returns 0, the same as when grade 0 has
	/// one.
	/// </summary>
	int GetInitOpenLevel( CALRERO.VIP_TYPE eType )
	{
		for( int i = 0; i < 15; i++ )
		{
			int iValue = Data.GetVIPValue( eType, i );
			if( iValue > 0 )
			{
				return i;
			}
		}
		return 0;
	}	
}
