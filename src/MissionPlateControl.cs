/*
 * Lays out one world's mission plate. It reads that world's table row for stage, elite and dark
 * dungeon IDs, places each icon from its table coordinates and stretches line sprites between
 * neighbouring stage icons. It then gives the stage icons a CLEAR, NONE_CLEAR or LOCK state from
 * the scenario progress held by the mission checker. SetMissionPlate drives everything, and its
 * order matters: the world ID must be stored before the reward lookup, and icons must be
 * positioned before lines are drawn between them. The ID fields filled by SetStageIcon carry the
 * stage, elite and dark dungeon IDs into the later steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class MissionPlateControl : MonoBehaviour
{
	// stage
	public MissionIconInfo 	DarkDungeonIconInfo;
	/// <summary>
	/// Nine lines for the ten stage icons; line n runs from icon n to icon n+1, so a tenth icon has
	/// no line of its own.
	/// </summary>
	public UISprite[] 		DrawLine = new UISprite[9];
	/// <summary>
	/// Pointer n shares the width of line n; the states below light or blink pointer n-1 to mark
	/// the path into icon n.
	/// </summary>
	public UISprite[]		LinePointer = new UISprite[9];
	public MissionIconInfo[]MissionIconInfos = new MissionIconInfo[10];

	public MissionIconInfo[] EliteDungeonIconInfos = new MissionIconInfo[2];

	public GameObject		ClearEffect;
	public GameObject		NoneClearEffect;

	[HideInInspector]
	public MissionPlateControl nextPlate;
	[HideInInspector]
	public MissionPlateControl previousPlate;

	/// <summary>
	/// Ten stage IDs in icon order, refilled on every SetMissionPlate call; each state branch
	/// indexes it in step with MissionIconInfos, so it must hold ten entries.
	/// </summary>
	private List<int> m_stageIDList 		= new List<int>();
	private List<int> m_eliteDungeonIDList  = new List<int>();
	private CALRERO.STAGE_STATE m_eStageClearState = CALRERO.STAGE_STATE.NONE_CLEAR;

	// 다크 던젼

	private int m_nDarkDungeonID;

	// 월드 아이디
	private int m_nWorldID;
	public int WorldID { 
		get{ 
			return m_nWorldID; 
		} 
	}

	public CALRERO.STAGE_STATE StageClearState {
		get { 
			return m_eStageClearState;
		}
		set { 
			m_eStageClearState = value; 
		}
	}

	public void InitMissionPlate()
	{
		InitString();
	}

	public void SetMissionPlate(int nWorldID)
	{
		m_nWorldID  = nWorldID;
		MissionChecker missionChecker = GAME.GetInstance().missionChecker;
		// Keyed by world ID, with each list holding that world's reached stages in order; its
		// Count is compared with the world ID below as the number of worlds with recorded
		// progress.
		Dictionary<int,List<CALRERO.stMissionInfo>> stageDic = missionChecker.ScenarioInfoDic;

		// 0. 클라이언트 데이터를 권위있게 하기 위해서 보상 테이블을 클라테이블로 바꿈..
		SetClearReward();

		// 1. 스테이지 아이콘을 보이게한다.
		SetStageIcon(nWorldID);
	
		// 2. 아이콘을 생성하는데 데이터 유무 / 갯수에 따라 다르게 생성한다.
		SetDrawLine();
		// No recorded progress: only the first stage of world 1 opens, every other icon locks, and
		// pointers 0 to 8 are hidden.
		if(stageDic.Count == 0)// 튜토 리얼 00 스테이지 생성 / 클리어 정보가 없는 경우
		{
			for(int i = 0 ; i < MissionIconInfos.Length ; i ++)
			{
				CALRERO.stMissionInfo missionData = new CALRERO.stMissionInfo();
				missionData.InitMissionInfo(nWorldID,m_stageIDList[i],0,0,0);

				if(i == 0  && nWorldID == 1)
				{
					missionData.InitClearState(false,false);
					MissionIconInfos[i].InitIconInfo(i+1,missionData,CALRERO.STAGE_STATE.NONE_CLEAR);
				}
				else if(i>0 || nWorldID > 1 )
				{
					missionData.InitClearState(false,true);
					MissionIconInfos[i].InitIconInfo(i+1,missionData,CALRERO.STAGE_STATE.LOCK);
				}

				// 튜토리얼 제외 시나리오의 처음부터 다음 스테이지 화살표 비활성화
				if(i< LinePointer.Length)
					LinePointer[i].enabled = false;
			}
		}
		else if( stageDic.Count > 0) // 스테이지 비트맵 정보(서버 데이터를 통해 만들어진..) 
		{
			// 서버에 있는 월드 데이터가 월드 아이디 보다 큰 경우
			if(stageDic.Count >= m_nWorldID)
			{
				// The list length picks each icon's state. Example with 3 entries: icons 0 to 2
				// become CLEAR when ranked, icon 3 becomes NONE_CLEAR with pointer 2 blinking, and
				// icons 4 to 9 become LOCK with pointers 3 to 8 hidden.
				List<CALRERO.stMissionInfo> stageList = stageDic[nWorldID];
				for(int i = 0 ; i < MissionIconInfos.Length;i++)
				{
					if( i < stageList.Count)
					{
						if(stageList[i].nRank > 0)
						{
							// The guard covers i = 9, since there are only nine lines.
							if(i<DrawLine.Length)
								DrawLine[i].GetComponentInChildren<UISprite>().enabled = true;

							stageList[i].InitClearState(true,true);

							if(i>0)
								LinePointer[i-1].enabled = true;
							
							MissionIconInfos[i].InitIconInfo(i+1,stageList[i],CALRERO.STAGE_STATE.CLEAR);
						}
					}
					else if( i == stageList.Count)
					{
						// 도전 가능 스테이지 (도전하지 않은 스테이지)
						// 던젼 생성
						CALRERO.stMissionInfo missionInfo = new CALRERO.stMissionInfo();
						missionInfo.InitMissionInfo(nWorldID,m_stageIDList[i],0,0,0);
						missionInfo.InitClearState(false,true);

						if(i>0)
						{
							LinePointer[i-1].enabled = true;
							// Resetting before PlayForward restarts the blink from its starting
							// colour each time the plate is set.
							LinePointer[i-1].GetComponent<TweenColor>().enabled = true;
							LinePointer[i-1].GetComponent<TweenColor>().Reset();
							LinePointer[i-1].GetComponent<TweenColor>().PlayForward();
						}
						MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.NONE_CLEAR);
					}
					else if( i > stageList.Count)
					{
						// 방문 할수 없는 스테이지
						// 던젼 생성
						CALRERO.stMissionInfo missionInfo = new CALRERO.stMissionInfo();
						missionInfo.InitMissionInfo(nWorldID,m_stageIDList[i],0,0,0);
						missionInfo.InitClearState(false,false);
						if(i>0)
						{
							LinePointer[i-1].enabled = false;
							LinePointer[i-1].GetComponent<TweenColor>().enabled = false;
						}
						MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.LOCK);
					}
				}
			}
			// 서버에 저장된 스테이지가 자신의 월드 보다 작은 경우
			else if( stageDic.Count+1 == m_nWorldID )
			{
				// 예외 케이스 - 도장깍기가 되지 않았는데 상위스테이지에 들어온 경우 체크하기 위해서 사용
				int nBeforeBattleStageID 	= 0;
				int nBeforeBattleTotalStage = 0;

				// 예외 케이스 우선 스테이지 캐릭터가 다음 스테이지 캐릭터가 되지 않도록 하고 도장깍기가 끝나지 않은 상태
				if(m_nWorldID-1 > 0)
				{
					List<CALRERO.stMissionInfo> stageList = stageDic[m_nWorldID-1];
					// The previous world's last list entry is the furthest stage reached there.
					// Column 12 is the same column SetStageIcon reads as a world's tenth stage ID.
					nBeforeBattleStageID 	 = stageList[stageList.Count-1].nStageID;
					nBeforeBattleTotalStage  = CALRERO.SafeConvert.ToInt32(Data.GetInstance().Mission_World_Dic[m_nWorldID-1][12]);	
				}
				
				for(int i = 0 ; i <MissionIconInfos.Length;i++)
				{
					CALRERO.stMissionInfo missionInfo = new CALRERO.stMissionInfo();
					missionInfo.InitMissionInfo(nWorldID,m_stageIDList[i],0,0,0);
	
					// Example: if the previous world's tenth stage ID is 110 and its furthest
					// reached stage is 110, this world's first icon opens; if the furthest is 107,
					// every icon here locks.
					if(nBeforeBattleTotalStage <= nBeforeBattleStageID)
					{
						if( i == 0 ) // 도전할수 있는 스테이지
						{
							missionInfo.InitClearState(false,false);
							MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.NONE_CLEAR);
						}
						else if( i > 0 ) // 도전할수 없는 스테이지
						{
							missionInfo.InitClearState(false,true);
							if(i<LinePointer.Length)
							{
								LinePointer[i].enabled = false;
								LinePointer[i].GetComponent<TweenColor>().enabled = false;
							}
							MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.LOCK);
						}
					}
					else if(nBeforeBattleTotalStage > nBeforeBattleStageID)// 예외 케이스 - 도장깎기를 안함.
					{
						missionInfo.InitClearState(false,true);
						if(i<LinePointer.Length)
						{
							LinePointer[i].enabled = false;
							LinePointer[i].GetComponent<TweenColor>().enabled = false;
						}
						MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.LOCK);

					}
				}
			}
			// 자신의 월드보다 한단계 이상 높은 월드
			else if( stageDic.Count < m_nWorldID)
			{
				// Reached only when this world is two or more past the last world with progress,
				// because the count-plus-one case is handled above; all ten icons lock.
				for(int i = 0 ; i <MissionIconInfos.Length;i++)
				{
					CALRERO.stMissionInfo missionInfo = new CALRERO.stMissionInfo();
					missionInfo.InitMissionInfo(nWorldID,m_stageIDList[i],0,0,0);
					missionInfo.InitClearState(false,true);
					if(i<LinePointer.Length)
					{
						LinePointer[i].enabled = false;
						LinePointer[i].GetComponent<TweenColor>().enabled = false;
					}
					MissionIconInfos[i].InitIconInfo(i+1,missionInfo,CALRERO.STAGE_STATE.LOCK);
				}
			}
		}

		// 3. 다크 던젼을 생성 / 초기화 한다.
		DarkDungeonIconInfo.InitDarkRoadInfo(nWorldID,m_nDarkDungeonID);

		// Two elite icons, with IDs taken from world table columns 7 and 14.
		for (int i = 0; i < EliteDungeonIconInfos.Length; i++) {
			EliteDungeonIconInfos [i].InitEliteInfo (nWorldID, m_eliteDungeonIDList[i]);
		}
	}

	/// <summary>
	/// True once the rank count reaches 11 without the half-clear flag, or equals 21 without the
	/// all-clear flag. Example: a count of 21 with bHalfClear false returns true from the first
	/// test.
	/// </summary>
	private bool CheckReward()
	{
		CALRERO.MissionRewardInfo rewardInfo = GAME.GetInstance().missionChecker.MissionRewardInfos[m_nWorldID-1];
		if( rewardInfo.nRankCnt >= 11 && rewardInfo.bHalfClear ==false  )
			return true;
		else if( rewardInfo.nRankCnt == 21 && rewardInfo.bAllClear ==false )
			return true;
		return false;
	}

	private void SetClearReward () {

		// The reward list is indexed by world ID minus one. A world past its end gets a fresh
		// zeroed reward info, so the progress display is still initialised.
		if (GAME.GetInstance().missionChecker.MissionRewardInfos.Count >= m_nWorldID ) {
			MissionControl.GetInstance ().RewardInfo = GAME.GetInstance().missionChecker.MissionRewardInfos [m_nWorldID - 1];
		} else if (GAME.GetInstance ().missionChecker.MissionRewardInfos.Count < m_nWorldID) {
			CALRERO.MissionRewardInfo rewardInfo = new CALRERO.MissionRewardInfo ();
			rewardInfo.InitRewardInfo (m_nWorldID, 0, 0, 0);
			MissionControl.GetInstance ().RewardInfo = rewardInfo;
		} 
	
		MissionControl.GetInstance ().RewarProgress.InitClearReward (MissionControl.GetInstance ().RewardInfo);
	}

	private void SetDrawLine()
	{
		// Must run after SetStageIcon, because each line is built from the icon positions it has
		// just loaded.
		SetMovedArrow(0,MissionIconInfos[0].transform.localPosition,MissionIconInfos[1].transform.localPosition,true);
		SetMovedArrow(1,MissionIconInfos[1].transform.localPosition,MissionIconInfos[2].transform.localPosition,true);
		SetMovedArrow(2,MissionIconInfos[2].transform.localPosition,MissionIconInfos[3].transform.localPosition,true);
		SetMovedArrow(3,MissionIconInfos[3].transform.localPosition,MissionIconInfos[4].transform.localPosition,true);
		SetMovedArrow(4,MissionIconInfos[4].transform.localPosition,MissionIconInfos[5].transform.localPosition,true);
		SetMovedArrow(5,MissionIconInfos[5].transform.localPosition,MissionIconInfos[6].transform.localPosition,true);
		SetMovedArrow(6,MissionIconInfos[6].transform.localPosition,MissionIconInfos[7].transform.localPosition,true);		
		SetMovedArrow(7,MissionIconInfos[7].transform.localPosition,MissionIconInfos[8].transform.localPosition,true);		
		SetMovedArrow(8,MissionIconInfos[8].transform.localPosition,MissionIconInfos[9].transform.localPosition,true);		
	}

	private void SetMovedArrow(int nIndex, Vector3 begin, Vector3 end, bool bPointer = false)
	{
		Vector3 vectorToTarget = end - begin;
		// Example: begin (0,0) and end (100,100) give 45 degrees and a distance of about 141.42,
		// so both sprites get a width of 141 after truncation.
		float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
		float distance = Vector3.Distance(begin, end);

		UISprite lineSprite = DrawLine[nIndex];
		UISprite moveLineSprite = LinePointer[nIndex];
		// Only the line sprite is moved and rotated about the Z axis; the pointer receives only
		// the width.
		lineSprite.transform.localPosition = begin;
		lineSprite.transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
		lineSprite.width = (int)distance;
		moveLineSprite.width = (int)distance;

	}

	// 월드 테이블에서 스테이지 / 엘리트 / 다크 던젼 아이디를 읽고 아이콘 위치를 잡는다.
	private void SetStageIcon(int nWorldID)
	{
		List<string> worldData = Data.GetInstance().Mission_World_Dic[nWorldID];
		m_stageIDList.Clear();
		m_eliteDungeonIDList.Clear();
		m_nDarkDungeonID = 0;

		// Column 7 is skipped because it holds the first elite dungeon ID; columns 2 to 6 and 8 to
		// 12 give the ten stage IDs in icon order.
		int[] stageColumns = { 2, 3, 4, 5, 6, 8, 9, 10, 11, 12 };
		foreach (int nColumn in stageColumns)
			m_stageIDList.Add(CALRERO.SafeConvert.ToInt32(worldData[nColumn]));

		m_nDarkDungeonID = CALRERO.SafeConvert.ToInt32(worldData[13]);
		m_eliteDungeonIDList.Add(CALRERO.SafeConvert.ToInt32(worldData[7]));
		m_eliteDungeonIDList.Add(CALRERO.SafeConvert.ToInt32(worldData[14]));

		for(int i = 0 ; i < m_stageIDList.Count ; i++)
		{
			List<string> stageData = Data.GetInstance().Mission_Stage_Dic[m_stageIDList[i]];
			// Columns 43 and 44 of a stage row are the icon's local X and Y; the elite table uses
			// the same columns, and the dark dungeon table uses 36 and 37.
			float fPosX = CALRERO.SafeConvert.ToSingle(stageData[43]);
			float fPosY = CALRERO.SafeConvert.ToSingle(stageData[44]);
			MissionIconInfos[i].gameObject.transform.localPosition = new Vector3(fPosX, fPosY);
		}

		List<string> darkData = Data.GetInstance().GUERILLA_DUNGEON_Dic[m_nDarkDungeonID];
		DarkDungeonIconInfo.gameObject.transform.localPosition = new Vector3(CALRERO.SafeConvert.ToSingle(darkData[36]), CALRERO.SafeConvert.ToSingle(darkData[37]));

		for(int i = 0 ; i < m_eliteDungeonIDList.Count ; i++)
		{
			List<string> eliteData = Data.GetInstance().ELITE_DUNGEON_Dic[m_eliteDungeonIDList[i]];
			float fPosX = CALRERO.SafeConvert.ToSingle(eliteData[43]);
			float fPosY = CALRERO.SafeConvert.ToSingle(eliteData[44]);
			EliteDungeonIconInfos[i].gameObject.transform.localPosition = new Vector3(fPosX, fPosY);
		}
	}

	// 언어 setText
	private void InitString()
	{
	}
}
