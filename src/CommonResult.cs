/*
 * Builds the result screen shown when a battle ends. InitResultInfo picks a layout from the
 * current play mode (elite, expedition, scenario, guerilla, or party battle as a sub-mode). It
 * fills stars, reward items, experience, gold and clear time from the server JSON, and writes the
 * new rank into the MissionChecker records held by the GAME singleton. InitPartyDungeon is a
 * separate entry point for party-dungeon results. The button handlers then reset shared GAME state
 * and either load the "Loading" scene, open another UI, or ask UINetManager for the next battle or
 * a retry. Most handlers first divert to home when NetClient.bNeedGMCCOpenHome is set, and to the
 * raid start effect when GAME.IsRaidStart is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using CALRERO;

//@DESC 미션 결과에 사용한다.
public class CommonResult : MonoBehaviour
{
	public UILabel	TimelabelStar2 	= null;   // 소대장 미션 타임
	public UILabel	TimelabelStar3 	= null;    // 사단장 미션 타임
	
	public UILabel	GainExpLabel		= null;
	public UILabel	GainGoldLabel		= null;
	public UILabel 	RestartValueLabel 	= null;
	public UILabel	NextValueLabel		= null;
	
	public UILabel	ComboTitle			= null;
	public UILabel	ComboValue			= null;
	public UILabel	ClearTIme	 		= null;
		
	public UIButton	TresureBtn			= null;
	public UIButton	SoulEditBtn			= null;
	
	public UILabel	Faillabel			= null;
	public UILabel	FaillClearTime		= null;
	public UILabel	FailExplain			= null;
	public UILabel	ExpeditionPointLabel	= null;
	public UILabel	WinTitleLabel		= null;
	public UILabel	Description			= null;
	
	/// <summary>
	/// Each star is a pair of tweens (Start1/Start01 and so on). SetStar plays the first one, two
	/// or three pairs depending on the rank.
	/// </summary>
	public UITweener	Start1	= null;
	public TweenScale	Start01	= null;
	public UITweener	Start2	= null;
	public TweenScale	Start02	= null;
	public UITweener	Start3	= null;
	public TweenScale	Start03	= null;
	
	/// <summary>
	/// DelayActEffect indexes this array at 0, 1 and 2, so a three-star result needs at least three
	/// entries.
	/// </summary>
	public GameObject[]	StarEffect	= null;

	public UISprite		ResultFlag		= null;
	public UISprite		ResultBg		= null;
	public UISprite		Flag			= null;
	public UISprite		mapIcon			= null;
	public UISprite		RestartValueIcon	= null;
	public UISprite		NextStartvalueIcon	= null;
	
	public GameObject	NeedgroupStar=null;
	public UIButton		NextMissionBtn		= null;
	public UIButton		PartyDungeonCloseBtn= null;
	public UIButton		RestartBtn			= null;
	
	public GameObject	FailGroup			= null;
	public GameObject	ResultStarGroup		= null;
	public GameObject	StartGroup			= null;
	public GameObject	RewardGroup			= null;
	public GameObject	RewardItemScrollModule = null;
	public GameObject	FailBtnGroup		= null;
	public GameObject	ExpGroup			= null;
	public GameObject	BtnGroup			= null;
	public GameObject	BtnGroup2			= null;
	
	public GameObject	LightGroup			= null;
	public GameObject	ComboInfo			= null;
	public GameObject	ExpCoin				= null;
	public GameObject	ExpeditionPoint		= null;
	public GameObject	MovingObj			= null;
	public GameObject	ExpeditionRestart	= null;
	
	/// <summary>
	/// Receives the level and experience animation data in every success path and in
	/// InitPartyDungeon.
	/// </summary>
	public MissionPlayerResultInfo	ExpInfo	= null;
	
	/// <summary>
	/// Enabled only by DelayActCollider, 2.5 seconds after SetEliteMode runs for elite or guerilla
	/// results.
	/// </summary>
	public BoxCollider	MainbuttonCollider	= null;
	public CommonResultItemCtrl		ItemCtrl	= null;
	
	/// <summary>
	/// The stage this result belongs to, captured in the scenario and party branches. GetClearRank
	/// compares against it, and OnClickClose copies it back into GAME.StageID.
	/// </summary>
	int	m_nStageID = 0;
	/// <summary>
	/// The star count last passed to SetStar with a positive value. It stays 0 when no stars were
	/// shown, and GetClearRank uses it as the rank just earned.
	/// </summary>
	private int m_nRankCount = 0;
	/// <summary>
	/// Set by OnClickNextStage so that closing the mission info popup turns the next button back
	/// on.
	/// </summary>
	private bool m_bNextBtnClick = false;
	
	/// <summary>
	/// Contribution data stored by SetPartyContibution and handed to the contribution popup in
	/// OnClickContribution. It is null until that setter runs.
	/// </summary>
	private scPartyResultContribute scPartyResultContribute;
	
	/// <summary>
	/// The popup created by OpenMissionInfo; null until that method first runs.
	/// </summary>
	public GameObject MissionInfo
	{
		get{ return m_MissionInfo; }
	}
	
	/// <summary>
	/// Fills button and label captions from the UI string table. RestartBtn and ComboTitle are
	/// checked for null, while the other references are used directly.
	/// </summary>
	void Start()
	{
		if(RestartBtn) RestartBtn.title.text = Data.GetString_UI(/*일반어_판에다시도전하기*/"STRING_UI_MISSION_CLEARWINDOW_LABEL_001");
		
		// A caption that is already set on the next button, for example by the prefab, is kept.
		// Only an empty title is replaced.
		if(NextMissionBtn.title.text.Equals(string.Empty))
		NextMissionBtn.title.text = Data.GetString_UI(/*일반어_다음단계로*/"STRING_UI_MISSION_CLEARWINDOW_LABEL_002");
		
		if(ComboTitle)	ComboTitle.text = Data.GetString_UI(/*일반어_콤보*/"STRING_UI_MISSION_CLEARWINDOW_LABEL_009");
		TresureBtn.title.text = Data.GetString_UI(/*일반어_장비획득*/"STRING_UI_GACHASHOP_MAIN");
		
		SoulEditBtn.title.text = Data.GetString_UI(/*일반어_소울조합*/"STRING_UI_SENARIO_REWARD_ADVICE_ICON003");
						
		Faillabel.text = Data.GetString_UI(/*일반어_실패*/"STRING_UI_SENARIO_REWARD_RESULT_FAIL");
		FailExplain.text = Data.GetString_UI (/*일반어_danger*/"STRING_UI_SENARIO_REWARD_ADVICE_MESSAGE");
		
	}
	
	/// <summary>
	/// The main entry point after a stage ends. bFail picks the failure layout. The json holds the
	/// server result (rank, getitem, beforeinfo, character) for the success branches; the scenario
	/// failure branch does not read it. The playMode branches are mutually exclusive, and the party
	/// branch runs only when playMode matched none of them.
	/// </summary>
	public void InitResultInfo(JSONObject json, bool bFail = false)
	{
		GAME.GetInstance().IsBossDie = false;	// BossRaid 일때 보스가 사망했으면 TRUE;
		
		// The last cleared stage is recorded only on success. A failure leaves the previous value
		// in place.
		if(bFail == false)
			UINetManager.GetInstance().m_nLastClearStageID = GAME.GetInstance().StageID;
		
		if(GAME.GetInstance().playMode == PLAY_MODE.ELITE)//@ 정예일때
		{
			GAME.GetInstance().missionChecker.LastWorld = GAME.GetInstance().WorldID;
			// Points the back-button handler at this object's own UIButton, so the back key acts
			// like a click on the result screen.
			gameObject.GetComponent<BackButtonHandler>().BackButton = gameObject.GetComponent<UIButton>();
			SetEliteMode(bFail);
			
			BgmManager.GetInstance ().stopBgm ();
			
			if(bFail)
			{			
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_FAIL",gameObject.transform);
				FaillClearTime.text = SetPlayTime(bFail, GAME.GetInstance().EliteClearTime);
				Description.enabled = true;
				Description.text = Data.GetString_UI (/*일반어_danger*/"STRING_UI_SENARIO_REWARD_ADVICE_EXIT");
			}
			else if(bFail == false)
			{		
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_CLEAR",gameObject.transform);
				SetStar(json.GetInt("rank"));
				ItemCtrl.InitItems(json["getitem"]);
				
				JSONObject beforeLevel = json["beforeinfo"];
				ExpInfo.InitPlayerResult(GAME.GetInstance().getSelectedCharacterInfo().nLevel,
					GAME.GetInstance().getSelectedCharacterInfo().nExp, beforeLevel["beforeexp"].ll);
				
				// Gold gained is the account gold now held minus the server's beforegold. For
				// example, 5200 held after 5000 before shows 200.
				GainGoldLabel.text = (GAME.GetInstance().accountInfo.nGold - beforeLevel.GetInt("beforegold")).ToString();
								
				//이전 경험치 계산
				SetGainExp(beforeLevel.GetInt("beforelevel"), beforeLevel.GetInt("beforeexp"), json.Get("character").GetInt("totalexp"));	
				
				// Columns 12 and 11 of the elite dungeon row are turned into time strings for the
				// two-star and three-star labels.
				List<string> eliteDic = Data.GetInstance().ELITE_DUNGEON_Dic[GAME.GetInstance().EliteDungeonID];
				
				TimelabelStar2.text = GAME.GetInstance().MakeTimeString(int.Parse(eliteDic[12]));
				TimelabelStar3.text = GAME.GetInstance().MakeTimeString(int.Parse(eliteDic[11]));
				
				ClearTIme.text = SetPlayTime(bFail, GAME.GetInstance().EliteClearTime);
				
				//서버에 보내기 위해서 저장 되어 있는 Rank정보를 갱신 해준다.
				MissionChecker checker = GAME.GetInstance().missionChecker;
				// Updates the stored rank for this elite dungeon. MissionRewardInfos is indexed by
				// WorldID-1, so world 1 uses entry 0.
				CALRERO.stMissionInfo newInfo = new CALRERO.stMissionInfo();
				
				if(checker.EliteDungeonInfoDic.ContainsKey(GAME.GetInstance().EliteDungeonID))
				{
					newInfo = checker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID];
					newInfo.nRank = json.GetInt("rank");
					
					CALRERO.MissionRewardInfo dropInfo = checker.MissionRewardInfos[GAME.GetInstance().WorldID-1];
					// The rank count first loses the rank read from the stored entry, then gains
					// the new rank, so the world total reflects only the latest rank for this
					// dungeon.
					dropInfo.AddRankCnt(-(checker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID].nRank));
					dropInfo.AddRankCnt(newInfo.nRank);
					
					checker.EliteDungeonInfoDic[GAME.GetInstance().EliteDungeonID] = newInfo;
					checker.MissionRewardInfos[GAME.GetInstance().WorldID-1] = dropInfo;
				}
				else if(!checker.EliteDungeonInfoDic.ContainsKey(GAME.GetInstance().EliteDungeonID))
				{
					// A first clear creates the entry and adds its full rank to the world's count.
					// This entry must already exist in MissionRewardInfos.
					newInfo.InitMissionInfo(GAME.GetInstance().WorldID, GAME.GetInstance().EliteDungeonID, json.GetInt("rank"));
					CALRERO.MissionRewardInfo dropInfo = checker.MissionRewardInfos[GAME.GetInstance().WorldID-1];
					checker.EliteDungeonInfoDic.Add(GAME.GetInstance().EliteDungeonID, newInfo);
					dropInfo.AddRankCnt(newInfo.nRank);
					checker.MissionRewardInfos[GAME.GetInstance().WorldID-1] = dropInfo;
				}
			}		
			// Clears checker data and the elite IDs after both outcomes. Anything that needs
			// EliteDungeonID or EliteClearTime must read it above this point.
			GAME.GetInstance().GetComponent<MissionChecker>().ResetAllData(true);
			GAME.GetInstance().EliteClearTime = 0f;
			GAME.GetInstance().EliteDungeonID = 0;
			GAME.GetInstance().EliteDungeonIndex = 0;
			GAME.GetInstance().BuffListReset();	
		}
		else if(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
		{
			// Hides the 1-vs-1 battle control before the expedition result layout is applied.
			ExpeditionMgr.GetInstance().battle1vs1Control.gameObject.SetActive(false);
			
			SetExpeditionMode(bFail);
			
			// Column 0 of the current expedition row is the stage number shown as "n / 15".
			// OnClickRestart and OnClickNextStage reuse it for their requests.
			int nStageIndex = 	int.Parse (Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][0]);
			
			BgmManager.GetInstance().stopBgm ();
			if(bFail)
			{
				SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_LOSE",gameObject.transform);
				ExpeditionRestart.SetActive(true);
				ExpeditionRestart.GetComponent<UIButton>().title.text = Data.GetString_UI("STRING_UI_SWEEP_RESULT_BUTTON_002"/*재도전*/);
				// The text is wrapped in NGUI color markup, the same as the clear-time string
				// below.
				FaillClearTime.text = "[f0dcc8]" + nStageIndex.ToString() + " / 15 " + Data.GetString_UI("STRING_UI_EXPEDITION_STAGE");
				
				NextMissionBtn.gameObject.SetActive(false);
			}
			else
			{
				// Stage 15, the last one in the "/ 15" count, plays the completion sound instead
				// of the win sound.
				if(nStageIndex == 15)
					SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_BATTLE_COMPLETE",gameObject.transform);
				else 
					SoundManager.GetInstance().UISoundPlay("BGM_SND_PVP_WIN",gameObject.transform);
				
				WinTitleLabel.text =  Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
				ClearTIme.text = "[f0dcc8]" + nStageIndex.ToString () + " / 15 " + Data.GetString_UI("STRING_UI_EXPEDITION_STAGE");
				ItemCtrl.InitItems(json["getitem"]);
				
				ExpeditionPointLabel.text = "+ " + json.GetInt("retexpoint");
				// The server's returned point, gold and ruby values replace the account totals
				// outright rather than being added to them.
				GAME.GetInstance().accountInfo.ExpeditionPoint = json.GetInt("retexpoint");
				GAME.GetInstance().accountInfo.nGold = json.GetInt("retgold");
				GAME.GetInstance().accountInfo.nCash = json.GetInt("retruby");
				
				ResultFlag.spriteName = "expedition_result_flag";
				
				RestartValueIcon.spriteName = "icon_ticket_mini";
				// The restart cost is column 6 of the current row. The restart button is disabled
				// when the cost is more than the account's nPvpPoint.
				RestartValueLabel.text = Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][6];
				if(int.Parse (RestartValueLabel.text) > GAME.GetInstance().accountInfo.nPvpPoint)
					RestartBtn.isEnabled = false;
				
				// Column 5 equal to "0" marks a row with no next stage. Otherwise the next stage's
				// cost comes from column 6 of the row five index positions ahead, which matches
				// the +5 step in OnClickNextStage.
				if(Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][5].Equals("0"))
					NextMissionBtn.gameObject.SetActive(false);
				else
				{
					NextValueLabel.text = Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex+5][6];
					NextStartvalueIcon.spriteName = "icon_ticket_mini";
					
					if(int.Parse (NextValueLabel.text) > GAME.GetInstance().accountInfo.nPvpPoint)
						NextMissionBtn.isEnabled = false;
				}
			}
			
		}
		else if(GAME.GetInstance().playMode == PLAY_MODE.SCENARIO)// @시나리오 일때
		{
			GAME.GetInstance().missionChecker.LastWorld = GAME.GetInstance().WorldID;
			// Registers this result object with the enclosing MissionRootMgr.
			NGUITools.FindInParents<MissionRootMgr>(gameObject).MissionResult = gameObject;
			m_nStageID = GAME.GetInstance().StageID;
			
			if(bFail)
			{			
				// Always play sound when stage is failed;
				BgmManager.GetInstance().stopBgm();
				SoundManager.GetInstance().UISoundPlay("BGM_SND_STAGE_FAIL",gameObject.transform);
				FailGroup.SetActive(true);
				FailBtnGroup.SetActive (true);
				
				ResultStarGroup.SetActive(false);
				RewardItemScrollModule.SetActive(false);
				ExpGroup.SetActive(false);
				RewardGroup.SetActive(false);
				NextMissionBtn.isEnabled = false;
				
				// The failure layout shows the play time tracked by MissionChecker rather than a
				// clear time.
				FaillClearTime.text = SetPlayTime(bFail, GAME.GetInstance().missionChecker.fStagePlayTime);
				FailExplain.text = Data.GetString_MSG(System.String.Empty);
				List<string> fstageDic= Data.GetInstance().Mission_Stage_Dic[m_nStageID];
				
				// Column 8 of a stage row is its entry cost, compared against nPvePoint.
				RestartValueLabel.text = fstageDic[8];
				List<string> fnextstageDic = null;
				
				// The next stage row is read only when column 6 is positive. The later checks test
				// column 6 again before they touch fnextstageDic, so a zero never reaches the null
				// list.
				if(CALRERO.SafeConvert.ToInt32(fstageDic[6])>0)
					fnextstageDic = Data.GetInstance().Mission_Stage_Dic[m_nStageID+1];
				
				if(CALRERO.SafeConvert.ToInt32(fstageDic[6])==0)
				{
					NextMissionBtn.isEnabled = false;
				}		
				else if(CALRERO.SafeConvert.ToInt32(fstageDic[6])>0 && int.Parse(fnextstageDic[8])> GAME.GetInstance().accountInfo.nPvePoint)
				{
					NextMissionBtn.isEnabled = false;
					NextValueLabel.text = fnextstageDic[8];
				}
				else if(CALRERO.SafeConvert.ToInt32(fstageDic[6])>0 && int.Parse(fnextstageDic[8])<= GAME.GetInstance().accountInfo.nPvePoint)
				{
					NextMissionBtn.isEnabled = true;
					NextValueLabel.text = fnextstageDic[8];
				}
				
				// When the clear count is below this stage's ID, this stage has not been cleared
				// yet, so the next button stays off even if the cost is affordable.
				if(GAME.GetInstance().missionChecker.StageClearCnt < m_nStageID)
				{
					NextMissionBtn.isEnabled = false;
				}
				
				// During the tutorial on stages 1 and 2, the first three children of BtnGroup are
				// hidden and every collider under FailBtnGroup is disabled. This leaves the player
				// no button to press there.
				if(TutorialManager.GetInstance().m_bIsTutorial == true && GAME.GetInstance().StageID <=2)
				{
					if(BtnGroup != null && BtnGroup.activeSelf == true)
					for(int i=0; i<3; ++i)
					{
						BtnGroup.transform.GetChild(i).gameObject.SetActive(false);
					}
					
					var Btns = FailBtnGroup.GetComponentsInChildren<BoxCollider>();
					for(int i=0; i<Btns.Length; ++i)
						Btns[i].enabled = false;
				}
			}
			else if(bFail == false)
			{
				// The scenario result nests the rank under "taskinfo", while elite and guerilla
				// read "rank" at the top level.
				SetStar(json["taskinfo"].GetInt("rank"));
				ItemCtrl.InitItems(json["getitem"]);
				
				JSONObject beforeLevel = json["beforeinfo"];
				ExpInfo.InitPlayerResult(GAME.GetInstance().getSelectedCharacterInfo().nLevel, 
					GAME.GetInstance().getSelectedCharacterInfo().nExp, beforeLevel["beforeexp"].ll);
				
				//이전 경험치 계산
				SetGainExp(beforeLevel.GetInt("beforelevel"), beforeLevel.GetInt("beforeexp"), json.Get("character").GetInt("totalexp"));
				GainGoldLabel.text = (GAME.GetInstance().accountInfo.nGold - beforeLevel.GetInt("beforegold")).ToString();
												
				List<string> stageDic= Data.GetInstance().Mission_Stage_Dic[m_nStageID];
				
				TimelabelStar2.text = GAME.GetInstance().MakeTimeString(int.Parse(stageDic[14]));
				TimelabelStar3.text = GAME.GetInstance().MakeTimeString(int.Parse(stageDic[13]));
				
				ClearTIme.text = SetPlayTime(bFail, GAME.GetInstance().missionChecker.fStagePlayTime);
				ComboValue.text = GAME.GetInstance().Player.AccumulatedComboCount.ToString();
				RestartValueLabel.text = stageDic[8];
				
				// Enables restart only when the stage cost (column 8) fits within nPvePoint. For
				// example, a cost of 6 with 5 points disables the button.
				if(int.Parse(stageDic[8])> GAME.GetInstance().accountInfo.nPvePoint)
				{
					RestartBtn.isEnabled = false;
				}
				else if(int.Parse(stageDic[8])<= GAME.GetInstance().accountInfo.nPvePoint)
				{
					RestartBtn.isEnabled = true;
				}
				
				MissionChecker checker = GAME.GetInstance().missionChecker;
				CALRERO.stMissionInfo newInfo = new CALRERO.stMissionInfo();
				newInfo.InitMissionInfo(GAME.GetInstance().WorldID, GAME.GetInstance().StageID, json["taskinfo"].GetInt("rank"));
				
				// Records the clear in the world's stage list. That list is read as ordered by
				// stage ID, so its last entry is taken as the furthest stage cleared.
				if(checker.ScenarioInfoDic.ContainsKey(GAME.GetInstance().WorldID))
				{
					List<CALRERO.stMissionInfo> PastList = checker.ScenarioInfoDic[GAME.GetInstance().WorldID];
					CALRERO.stMissionInfo pastInfo = PastList[PastList.Count-1];
					CALRERO.MissionRewardInfo dropInfo = checker.MissionRewardInfos[GAME.GetInstance().WorldID-1];
					
					// A stage beyond the last recorded one is appended. It raises StageClearCnt
					// and LastClearStageID and adds its full rank to the world's count.
					if(pastInfo.nStageID < newInfo.nStageID)
					{
						PastList.Add(newInfo);
						checker.StageClearCnt++;
						checker.LastClearStageID = newInfo.nStageID;
						
						dropInfo.AddRankCnt(newInfo.nRank);
					}
					else if(pastInfo.nStageID >= newInfo.nStageID)
					{
						// A replayed stage keeps the better rank. For a stored 2 and a new 3, the
						// count gets -2 and then +3 and the entry is replaced. For a stored 3 and
						// a new 1, the new entry takes rank 3 and the count is unchanged. If no
						// entry has this stage ID, nothing is stored.
						for(int i=0; i< PastList.Count; ++i)
						{
							if(PastList[i].nStageID == newInfo.nStageID)
							{
								if(PastList[i].nRank <= newInfo.nRank)
								{
									dropInfo.AddRankCnt(-(PastList[i].nRank));
									dropInfo.AddRankCnt(newInfo.nRank);
									
									PastList[i] = newInfo;
								}
								else if(PastList[i].nRank > newInfo.nRank)
								{
									newInfo.nRank = PastList[i].nRank;
									PastList[i] = newInfo;
								}
							}
						}
					}
					// The changed reward info is written back into the list at WorldID-1.
					checker.MissionRewardInfos[GAME.GetInstance().WorldID-1] = dropInfo;
				}
				else if(!checker.ScenarioInfoDic.ContainsKey(GAME.GetInstance().WorldID))//@추가 하자
				{
					// The first clear in a world creates its stage list and appends a new reward
					// entry. MissionRewardInfos[WorldID-1] then lines up only when worlds are
					// first cleared in order.
					List<CALRERO.stMissionInfo> StageInfo = new List<CALRERO.stMissionInfo>();
					StageInfo.Add(newInfo);
					checker.ScenarioInfoDic.Add(GAME.GetInstance().WorldID, StageInfo);
					checker.StageClearCnt++;
					checker.LastClearStageID = newInfo.nStageID;
					
					CALRERO.MissionRewardInfo rewardInfo = new CALRERO.MissionRewardInfo();
					rewardInfo.InitRewardInfo(GAME.GetInstance().WorldID, newInfo.nRank);
					checker.MissionRewardInfos.Add(rewardInfo);			
				}
							
				// Without a next stage row the next button is disabled. With one, column 6 of the
				// current row and column 8 of the next row decide it, as in the failure branch.
				if(Data.GetInstance().Mission_Stage_Dic.ContainsKey(m_nStageID+1))
				{
					List<string> nextstageDic= Data.GetInstance().Mission_Stage_Dic[m_nStageID+1];
					
					if(CALRERO.SafeConvert.ToInt32(stageDic[6])==0)
					{
						NextMissionBtn.isEnabled = false;
					}		
					else if(CALRERO.SafeConvert.ToInt32(stageDic[6])>0 && int.Parse(nextstageDic[8])> GAME.GetInstance().accountInfo.nPvePoint)
					{
						NextMissionBtn.isEnabled = false;
						NextValueLabel.text = nextstageDic[8];
					}
					else if(CALRERO.SafeConvert.ToInt32(stageDic[6])>0 && int.Parse(nextstageDic[8])<= GAME.GetInstance().accountInfo.nPvePoint)
					{
						NextMissionBtn.isEnabled = true;
						NextValueLabel.text = nextstageDic[8];
					}
				}
				else if(!Data.GetInstance().Mission_Stage_Dic.ContainsKey(m_nStageID+1))
				{
					NextMissionBtn.isEnabled = false;
				}
			}
		}
		else if(GAME.GetInstance().playMode == PLAY_MODE.GUERILLA)
		{
			GAME.GetInstance().missionChecker.LastWorld = GAME.GetInstance().WorldID;
			gameObject.GetComponent<BackButtonHandler>().BackButton = gameObject.GetComponent<UIButton>();
			// Guerilla results reuse the elite layout.
			SetEliteMode(bFail);
			
			BgmManager.GetInstance ().stopBgm ();
			
			if(bFail)
			{			
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_FAIL",gameObject.transform);
				FaillClearTime.text = SetPlayTime(bFail, GAME.GetInstance().missionChecker.fStagePlayTime);
				Description.enabled = true;
				Description.text = Data.GetString_UI (/*일반어_danger*/"STRING_UI_SENARIO_REWARD_ADVICE_EXIT");
			}
			else if(bFail == false)
			{		
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_CLEAR",gameObject.transform);
				SetStar(json.GetInt("rank"));
				
				JSONObject beforeLevel = json["beforeinfo"];
				ExpInfo.InitPlayerResult(GAME.GetInstance().getSelectedCharacterInfo().nLevel,
					GAME.GetInstance().getSelectedCharacterInfo().nExp, beforeLevel["beforeexp"].ll);
				
				GainGoldLabel.text = (GAME.GetInstance().accountInfo.nGold - beforeLevel.GetInt("beforegold")).ToString();
								
				//이전 경험치 계산
				SetGainExp(
					beforeLevel.GetInt("beforelevel"), 
					beforeLevel.GetInt("beforeexp"),
					json.Get("character").GetInt("totalexp"));	
				
				// Columns 11 and 10 of the guerilla dungeon row feed the two-star and three-star
				// time labels.
				List<string> darkDic= Data.GetInstance().GUERILLA_DUNGEON_Dic[GAME.GetInstance().DarkDungeonID];
				
				TimelabelStar2.text = GAME.GetInstance().MakeTimeString(int.Parse(darkDic[11])); 
				TimelabelStar3.text = GAME.GetInstance().MakeTimeString(int.Parse(darkDic[10])); 
				
				ItemCtrl.InitItems(json["getitem"]);
				
				ClearTIme.text = SetPlayTime(bFail, GAME.GetInstance().missionChecker.fStagePlayTime);
				
				//서버에 보내기 위해서 저장 되어 있는 Rank정보를 갱신 해준다.
				MissionChecker checker = GAME.GetInstance().missionChecker;
				CALRERO.stMissionInfo newInfo = new CALRERO.stMissionInfo();
				
				int nDarkDungeonID = GAME.GetInstance().DarkDungeonID;
				
				if(checker.DarkDungeonInfoDic.ContainsKey(nDarkDungeonID))
				{
					newInfo = checker.DarkDungeonInfoDic[nDarkDungeonID];
					newInfo.nRank = json.GetInt("rank");
					// A repeat clear keeps the stored entry, sets its rank and passes 1 to
					// SetEngageCnt. The world count is adjusted by the stored rank and the new
					// rank, as in the elite branch.
					newInfo.SetEngageCnt(1);
					
					CALRERO.MissionRewardInfo dropInfo = checker.MissionRewardInfos[GAME.GetInstance().WorldID-1];
					dropInfo.AddRankCnt(-(checker.DarkDungeonInfoDic[GAME.GetInstance().DarkDungeonID].nRank));
					dropInfo.AddRankCnt(newInfo.nRank);
					
					checker.DarkDungeonInfoDic[nDarkDungeonID] = newInfo;
					checker.MissionRewardInfos[GAME.GetInstance().WorldID-1] = dropInfo;
				}else if(!checker.DarkDungeonInfoDic.ContainsKey(nDarkDungeonID))
				{						
					// A first clear passes 1 as the fourth InitMissionInfo argument. The reward
					// list here is indexed by the dark dungeon ID minus one.
					newInfo.InitMissionInfo(GAME.GetInstance().WorldID, nDarkDungeonID, json.GetInt("rank"), 1);
					CALRERO.MissionRewardInfo dropInfo = checker.MissionRewardInfos[nDarkDungeonID-1];
					checker.DarkDungeonInfoDic.Add(nDarkDungeonID, newInfo);
					dropInfo.AddRankCnt(newInfo.nRank);
					checker.MissionRewardInfos[nDarkDungeonID-1] = dropInfo;
				}
			}		
			// Unlike the elite branch, DarkDungeonID is not cleared here.
			GAME.GetInstance().GetComponent<MissionChecker>().ResetAllData(true);
			GAME.GetInstance().BuffListReset();	
		}
		else if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
		{
			m_nStageID = GAME.GetInstance().StageID;
			
			// SetPartyDungeonMode lays out the win screen for a true argument, so the success flag
			// is passed inverted.
			SetPartyDungeonMode(!bFail);
			
			BgmManager.GetInstance().stopBgm ();
			
			if(!bFail)
			{
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_CLEAR",gameObject.transform);
				WinTitleLabel.text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
				ClearTIme.text = SetPlayTime(false, GAME.GetInstance().missionChecker.fStagePlayTime);
				ResultFlag.spriteName = "expedition_result_flag";
				
				JSONObject beforeLevel = json["beforeinfo"];
				ExpInfo.InitPlayerResult(GAME.GetInstance().getSelectedCharacterInfo().nLevel, 
					GAME.GetInstance().getSelectedCharacterInfo().nExp, beforeLevel["beforeexp"].ll);
				
				GainGoldLabel.text = (GAME.GetInstance().accountInfo.nGold - beforeLevel.GetInt("beforegold")).ToString();
				
				//이전 경험치 계산
				SetGainExp(beforeLevel.GetInt("beforelevel"), beforeLevel.GetInt("beforeexp"), json.Get("character").GetInt("totalexp"));
				
				List<string> stageDic = Data.GetInstance().Mission_Stage_Dic[m_nStageID];
				TimelabelStar2.text = GAME.GetInstance().MakeTimeString(int.Parse(stageDic[14]));
				TimelabelStar3.text = GAME.GetInstance().MakeTimeString(int.Parse(stageDic[13]));
			}
			else
			{
				SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_FAIL",gameObject.transform);
			}			
			// Party results swap the normal button row for BtnGroup2.
			BtnGroup.SetActive(false);
			BtnGroup2.SetActive(true);
			UILabel[] btnlabel = BtnGroup2.GetComponentsInChildren<UILabel>();
			
				btnlabel[1].text = Data.GetString_UI("STRING_UI_PARTY_LOSE_BUTTON_002"/*확인*/);
		}
		
		// Scenario stages bind the next button to OnClickNextStage. The button is shown only when
		// column 6 of the stage row is nonzero, and this overrides the SetActive choices made
		// above.
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.SCENARIO)
		{
			NextMissionBtn.SetFunction(OnClickNextStage);
			int nextstage = CALRERO.SafeConvert.ToInt32(Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][6]);
			
			if(nextstage == 0)
				NextMissionBtn.gameObject.SetActive (false);
			else if(nextstage > 0)
				NextMissionBtn.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Must be called before OnClickContribution, which passes this data to the popup.
	/// </summary>
	public void SetPartyContibution(scPartyResultContribute scData)
	{
		this.scPartyResultContribute = scData;
	}
	
	/// <summary>
	/// The entry point for party-dungeon results, driven by explicit server values instead of
	/// InitResultInfo's JSON layout. bResult true means a win. On a win, every item in "getitem" is
	/// added to the inventory, and the new level and experience are written to the selected
	/// character and to every entry in stCharInfo.
	/// </summary>
	public void InitPartyDungeon(JSONObject kItemObject, int iExp, int iGold, int iClearTime, int iLevel, bool bResult)
	{	
		SetPartyDungeonMode(bResult);
		gameObject.GetComponent<BackButtonHandler>().BackButton = PartyDungeonCloseBtn;
				
		if(bResult)
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_CLEAR",gameObject.transform);
			
			if(ExpGroup != null)
				ExpGroup.SetActive(true);
			
			var arr = kItemObject["getitem"];
			for(int i=0; i<arr.Count; i++)
			{
				GAME.AddItem(arr[i]);
			}
			
			WinTitleLabel.text = Data.GetString_UI("STRING_UI_EXPEDITION_BATTLE_WIN");
			ClearTIme.text = SetPlayTime(bResult, iClearTime);
			
			ResultFlag.spriteName = "expedition_result_flag";
			GainGoldLabel.text = iGold.ToString();
			
			// 경험치 바꿔주기
			int nBeforeExp = kItemObject.GetInt("before_exp");
			int nAfterExp = kItemObject.GetInt("exp");
			
			int nBeforeLevel = kItemObject.GetInt("before_level");
			int nAfterLevel = kItemObject.GetInt("level");
			
			// The selected character's level and exp are updated before SetGainExp, because
			// SetGainExp reads them as the current values.
			GAME.GetInstance().getSelectedCharacterInfo().nLevel = nAfterLevel;
			GAME.GetInstance().getSelectedCharacterInfo().nExp = nAfterExp;
			
			SetGainExp(nBeforeLevel, nBeforeExp, 0);
			
			if(nAfterExp == 0)
				iExp = 0;
			
			ExpInfo.InitPartyPlayerResult(bResult, nBeforeExp, nAfterExp, nBeforeLevel, nAfterLevel);
			ItemCtrl.InitItems(arr);
			
			for(int i= 0; i< GAME.GetInstance().accountInfo.stCharInfo.Count; ++i)
			{
				GAME.GetInstance().accountInfo.stCharInfo[i].nLevel = nAfterLevel;
				GAME.GetInstance().accountInfo.stCharInfo[i].nExp = nAfterExp;
			}
		}
		else
		{
			SoundManager.GetInstance().UISoundPlay("UI_SND_GAMEUI_MISSION_FAIL",gameObject.transform);
			
			if(ExpGroup != null)
				ExpGroup.SetActive(false);
		}
		
		BtnGroup.SetActive(false);
		BtnGroup2.SetActive(true);
		UILabel[] btnlabel = BtnGroup2.GetComponentsInChildren<UILabel>();
		btnlabel[0].text = Data.GetString_UI("STRING_UI_PARTY_LOSE_BUTTON_002"/*확인*/);
		
		// When a global match is in progress, the BtnGroup2 buttons are disabled until the match
		// ends.
		checkGlobalMatching(NetClient.GetInstance().IsGlobalMatching());
	}
	
	/// <summary>
	/// Turns on the failure background and hides the light effects; every failure layout calls it.
	/// </summary>
	public void SetFailBg()
	{
		ResultBg.enabled = true;
		LightGroup.SetActive(false);
	}
	
	/// <summary>
	/// Applies the elite and guerilla layout. Failure hides the rewards and stars, shows the fail
	/// group and moves its buttons down 50 units. Success shows rewards and experience, hides combo
	/// info and shifts the coin and moving object.
	/// </summary>
	public void SetEliteMode(bool bFail)
	{
		if(bFail)
		{
			SetFailBg();
			
			RewardItemScrollModule.SetActive(false);
			FailGroup.SetActive(true);
			ResultStarGroup.SetActive(false);
			FailBtnGroup.SetActive(true);
			
			FailBtnGroup.transform.localPosition = new Vector3(0, -50, 0);
			
			ExpGroup.SetActive(false);
			RewardGroup.SetActive(false);
		}
		else
		{	
			RewardItemScrollModule.SetActive(true);
			
			FailGroup.SetActive(false);
			
			ResultStarGroup.SetActive(true);
			FailBtnGroup.SetActive(false);
			ExpGroup.SetActive(true);
			ComboInfo.SetActive(false);
			RewardGroup.SetActive(true);
			
			ExpCoin.transform.localPosition = new Vector3(109, 0, 0);
			MovingObj.transform.localPosition = new Vector3(0, -40, 0);
		}
		BtnGroup.SetActive(false);
		
		// StartCoroutine with a string finds the coroutine by its method name, so renaming
		// DelayActCollider breaks this call silently.
		StartCoroutine("DelayActCollider");
	}
	
	/// <summary>
	/// Applies the expedition layout. Both outcomes hide the restart button, which InitResultInfo's
	/// expedition branch does not show again.
	/// </summary>
	public void SetExpeditionMode(bool bFail)
	{
		if(!bFail)
		{
			mapIcon.spriteName = "scenario_icon_03_1";
			FailGroup.SetActive(false);
			StartGroup.SetActive(false);
			ExpGroup.SetActive(false);
			ComboInfo.SetActive(false);
			ExpCoin.SetActive(false);
			ExpeditionPoint.SetActive(true);
			RestartBtn.gameObject.SetActive(false);
			ExpGroup.SetActive(false);
		}
		else
		{
			SetFailBg();
			RewardItemScrollModule.SetActive(false);
			ResultStarGroup.SetActive(false);
			FailBtnGroup.SetActive(true);
			RewardGroup.SetActive(false);
			ExpGroup.SetActive(false);
			FailGroup.SetActive(true);
			RestartBtn.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// A true argument lays out the win screen (coin and experience shown, fail group hidden), and
	/// false the loss screen. Callers pass a success flag.
	/// </summary>
	public void SetPartyDungeonMode(bool bFail)
	{
		if(bFail)
		{
			FailGroup.SetActive(false);
			StartGroup.SetActive(false);
			ExpGroup.SetActive(false);
			ComboInfo.SetActive(false);
			ExpCoin.SetActive(true);
			ExpeditionPoint.SetActive(false);
			RestartBtn.gameObject.SetActive(false);		
			ExpGroup.SetActive(true);
		}
		else
		{
			SetFailBg();
			RewardItemScrollModule.SetActive(false);
			ResultStarGroup.SetActive(false);
			FailBtnGroup.SetActive(true);
			RewardGroup.SetActive(false);
			ExpCoin.SetActive(false);
			ExpGroup.SetActive(true);
			FailGroup.SetActive(true);
			RestartBtn.gameObject.SetActive(false);
		}
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DelayActCollider()
	{
		yield return new WaitForSeconds(2.5f);		
		MainbuttonCollider.enabled = true;
	}
	
	//@DESC 별갯수에 따라 달성도를 표현 해준다
	public void SetStar(int nCount)
	{
		if(nCount <= 0) return;
		
		if(nCount >= 1) 
		{
			Start1.PlayForward();
			Start01.PlayForward();
			SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_COMMON_BUTTONSTART",
				Start1.duration + Start1.delay, gameObject.transform);
		}
		
		if(nCount >= 2) 
		{
			Start2.PlayForward() ;
			Start02.PlayForward();
			SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_COMMON_BUTTONSTART",
				Start2.duration + Start2.delay, gameObject.transform);
		}
		
		if(nCount>2)
		{
			Start3.PlayForward() ;
			Start03.PlayForward();
			SoundManager.GetInstance().UISoundPlayDelyaed("UI_SND_COMMON_BUTTONSTART",
				Start3.duration + Start3.delay, gameObject.transform);
		}
		
		// The glow effects follow on a separate timer from the tweens.
		StartCoroutine(DelayActEffect(nCount));
		
		m_nRankCount = nCount;
	}
	
	/// <summary>
	/// Turns on the star glows at 0.2, 0.5 and 0.8 seconds after the call, one for each earned
	/// star.
	/// </summary>
	IEnumerator DelayActEffect(int nCount)
	{
		if(nCount <= 0) yield break;
		
		yield return new WaitForSeconds(0.2f);
		
		if(nCount >= 1)
			StarEffect[0].SetActive(true);		
		
		yield return new WaitForSeconds(0.3f);
		
		if(nCount >= 2)
			StarEffect[1].SetActive(true);
		
		yield return new WaitForSeconds(0.3f);
		
		if(nCount > 2)
			StarEffect[2].SetActive(true);
	}
	
	/// <summary>
	/// Loads the raid start effect under MissionRootMgr and passes it the pending RaidID. It then
	/// clears that ID and hides this result screen.
	/// </summary>
	public void BossRaidStart()
	{
		GameObject obj =(GameObject)ResManager.Instance.Load("UI/UI_RaidStartEffect");
		obj.transform.parent = MissionRootMgr.GetInstance().transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		obj.GetComponent<RaidStartCtrl>().InitRaidStartEffect(GAME.GetInstance().RaidID, gameObject);
		
		GAME.GetInstance().RaidID = 0;
		MissionRootMgr.GetInstance().m_kRaidStartEffect = obj;
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A party sweep needs the ticket cost from column 4 of the party dungeon row and at least one
	/// play left today. If the tickets fall short, a popup offers the ticket shop. If no plays
	/// remain, a one-button popup explains why.
	/// </summary>
	public void OnClickPartySweep()
	{
		int nDungeonID = GAME.GetInstance().missionChecker.PartyMapIndex;
		
		if(GAME.GetInstance().accountInfo.nPvpPoint < int.Parse(Data.GetInstance().PARTY_DUNGEON_DIC[nDungeonID][4]))
		{
			PopupControl control = PopupControl.TwoButton(MissionRootMgr.GetInstance().transform);
			control.SetConfirmBtn(this.OnClickTicketShop);
			control.Message = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_FAILNEEDTICKET");				
			return;
		}
		
		// The play count is indexed by the dungeon ID minus one.
		int nCurPlayCount = GAME.GetInstance().accountInfo.GetPvpCurPlayCount(PLAY_SUB_MODE.BATTLE_PARTY, nDungeonID-1);
				
		if(nCurPlayCount == 0)
		{
			PopupControl control = PopupControl.OneButton(MissionRootMgr.GetInstance().transform);
			control.PopupContent.text = Data.GetString_MSG("STRING_MSG_3PVE_PARTY_ACCEPT_INVITEDAILYCNANCE");				
			return;
		}
		
		UINetManager.GetInstance().RequestPartyDungeonSweep(GAME.GetInstance().accountInfo.accountID, 
			GAME.GetInstance().getSelectedCharacterInfo().nCID , nDungeonID, 1);	// 소탕은 무조건 1회
	}
	
	/// <summary>
	/// Clears the stage, scene and gained-experience state, sets the mode to HOME with no UI, and
	/// loads the "Loading" scene. A pending raid start takes priority over all of this.
	/// </summary>
	public void OnClickReturnHome()
	{	
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		GAME.GetInstance().UIID = UI_ID.NONE;
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Calls OnClickReturnMap after waiting five seconds.
	/// </summary>
	IEnumerator DelayActReturnMap()
	{
		yield return new WaitForSeconds(5f);
		OnClickReturnMap();
	}
	
	/// <summary>
	/// Returns to the map for the mode just played. Party sub-mode returns without doing anything.
	/// </summary>
	public void OnClickReturnMap()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_PARTY)
			return;
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().UIID = UI_ID.NONE;
		// Scenario is the default UI. Elite, expedition and guerilla then replace it with their
		// own dungeon UI before the mode is set to HOME.
		if(GAME.GetInstance().playMode != PLAY_MODE.ELITE
			&& GAME.GetInstance().playMode != PLAY_MODE.EXPEDITION)
			GAME.GetInstance().UIID = UI_ID.SCENARIO;
			
		if(GAME.GetInstance().playMode == PLAY_MODE.ELITE)
			GAME.GetInstance().UIID = UI_ID.ELITE_DUNGEON;
		else if(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
			GAME.GetInstance().UIID = UI_ID.EXPEDITION_DUNGEON;
		else if(GAME.GetInstance().playMode == PLAY_MODE.GUERILLA)
			GAME.GetInstance().UIID = UI_ID.DARK_DUNGEON;
		
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		
		Application.LoadLevel("Loading");
	}
	
//	@DESC 다시 도전할 수 있는 데이터를 요청한다.
	public void OnClickRestart()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
		{
			int nStageIndex = 	int.Parse (Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][0]);
			UINetManager.GetInstance().OnReqGoldExpedition_Stage(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID, nStageIndex);
		}
		else
		{
			if(GAME.GetInstance().IsRaidStart == true)
			{
				BossRaidStart();
				return;
			}
			
			// 소울원석 사용 등의 이유로... 부활한 캐릭으로 다시 전투하러 가는 것이므로...
			//        CID 셋팅
			if(GAME.GetInstance().missionChecker.IsResurrection)
			{
				for(int i= 0, size = GAME.GetInstance().accountInfo.stCharInfo.Count; i<size; i++)
				{
					if(GAME.GetInstance().missionChecker.EngageCID
						== GAME.GetInstance().accountInfo.stCharInfo[i].nCID)
					{
						GAME.GetInstance().accountInfo.nSelectedCharIndex = i;
					}
				}
			}
	
	
			// MissionChecker keeps the starting level and experience, which the next result is
			// measured against.
			GAME.GetInstance().GetComponent<MissionChecker>().InitLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
			GAME.GetInstance().GetComponent<MissionChecker>().InitExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;
			UINetManager.GetInstance().RequestPveTask(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().missionChecker.EngageCID, GAME.GetInstance().WorldID,
				GAME.GetInstance().StageID, true);
		}
			
	}
	
	/// <summary>
	/// Expedition-only retry from the failure screen. It disables the parent collider after the
	/// request so the request cannot be sent twice.
	/// </summary>
	public void OnClickExpeditionRestart()
	{	
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
		{
			int nStageIndex = 	int.Parse (Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][0]);
			UINetManager.GetInstance().OnReqGoldExpedition_Stage(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID, nStageIndex);
			ExpeditionRestart.GetComponentInParent<BoxCollider>().enabled = false;
		}
	}
	
//	@DESC 다음스테이지로 넘어가는 부분
	public void OnClickNextStage()
	{	
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION)
		{
			int nStageIndex = 	int.Parse (Data.GetInstance().EXPEDITION_Dic[GAME.GetInstance().ExpeditionDungonIndex][0]);
			UINetManager.GetInstance().OnReqGoldExpedition_Stage(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID, nStageIndex + 1);
			
			GAME.GetInstance().ExpeditionDungonIndex = GAME.GetInstance().ExpeditionDungonIndex + 5;
			// Disables the collider around the next-stage cost icon so a second click cannot send
			// another request.
			NextStartvalueIcon.GetComponentInParent<BoxCollider>().enabled = false;
		}
		else
		{
			if(GAME.GetInstance().IsRaidStart == true)
			{
				BossRaidStart();
				return;
			}
			
			if(!GAME.GetInstance().m_bTutorial)
				TutorialManager.GetInstance().CheckTutorial();
			
			// StageID must be incremented before the scene name (column 4) and level design name
			// (column 5) are read from the new stage's row.
			GAME.GetInstance().StageID++;
		    GAME.GetInstance().LoadSceneName = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][4];
		    GAME.GetInstance().LevelDesignName = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][5];
		
		 	// 소울원석 사용 등의 이유로... 부활한 캐릭으로 다음 미션 도전하러 가는 것이므로...
			//        CID 셋팅
			if(GAME.GetInstance().missionChecker.IsResurrection)
			{
				for(int i= 0, size = GAME.GetInstance().accountInfo.stCharInfo.Count; i<size; i++)
				{
					if(GAME.GetInstance().missionChecker.EngageCID
						== GAME.GetInstance().accountInfo.stCharInfo[i].nCID)
					{
						GAME.GetInstance().accountInfo.nSelectedCharIndex = i;
					}
				}
			}
	
	
			GAME.GetInstance().GetComponent<MissionChecker>().InitLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
			GAME.GetInstance().GetComponent<MissionChecker>().InitExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;
			
			// The button stays disabled until the request completes or the mission info popup is
			// closed, which re-enables it through m_bNextBtnClick.
			NextMissionBtn.isEnabled = false;
			
			m_bNextBtnClick = true;
			
			UINetManager.GetInstance().RequestPveTask(GAME.GetInstance().accountInfo.accountID,
				GAME.GetInstance().missionChecker.EngageCID, GAME.GetInstance().WorldID,
				GAME.GetInstance().StageID, true);
		}
	}
	
	public void OnClickSoulBtn()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().GoUI(UI_ID.SOUL);
	}
	
	public void OnClickInventoryBtn()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		// Stops here when the tutorial manager's open check for this content fails.
		if(!TutorialManager.GetInstance().CheckOpen(13100, true))
			return;
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().GoUI(UI_ID.INVEN);
	}
	
	public void OnClickShopBtn()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().GoUI(UI_ID.SHOP);
	}
	
	public void OnClickTicketShop()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().GoUI(UI_ID.SHOP_TICKET);
	}
	
	public void OnClickGachaBtn()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().GoUI(UI_ID.GACHA);
	}
	
	/// <summary>
	/// Same reset as OnClickReturnHome, but the UI is set to SCENARIO so the home scene opens the
	/// scenario screen.
	/// </summary>
	public void OnClickChar()
	{			
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		if(GAME.GetInstance().IsRaidStart == true)
		{
			BossRaidStart();
			return;
		}
		
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().UIID = UI_ID.SCENARIO;
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Loads the contribution popup as a sibling of this screen and gives it the data from
	/// SetPartyContibution.
	/// </summary>
	public void OnClickContribution()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_PartyContribution");
		obj.transform.parent = transform.parent;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		obj.GetComponent<PartyContribution>().InitPartyContribution(this.scPartyResultContribute);
	}
	
	/// <summary>
	/// Resets stage state and switches to the party PVP UI through GoUI, without loading the
	/// "Loading" scene here.
	/// </summary>
	public void OnClickPartyDungeon()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().GoUI (UI_ID.PVP_PARTY);
	}
	
	/// <summary>
	/// The same reset as OnClickPartyDungeon, but it goes to UI_ID.NONE.
	/// </summary>
	public void OnClickPartyBackHome()
	{
		if(NetClient.GetInstance().bNeedGMCCOpenHome)
		{
			OnClickReturnHome();
			return;
		}
		
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().GetComponent<MissionChecker>().GainExp = 0;
		GAME.GetInstance().BuffListReset();
		GAME.GetInstance().GoUI (UI_ID.NONE);
	}
	
	/// <summary>
	/// Created on the first OpenMissionInfo call and reused on later calls. DestroyUIPrefab
	/// destroys it after the close tween.
	/// </summary>
	private GameObject m_MissionInfo = null;
	
	// 미션 별 보상 정보를 보여줌.
	public void OpenMissionInfo()
	{
		if(m_MissionInfo == null)
		{
			m_MissionInfo = (GameObject)ResManager.Instance.Load("UI/UI_MissionInfo");
			m_MissionInfo.transform.parent = MissionRootMgr.GetInstance().transform;
			m_MissionInfo.transform.localScale = Vector3.one;
			m_MissionInfo.transform.localPosition = Vector3.zero;
		}
		
		m_MissionInfo.GetComponent<MissionPopupControl>().InitMissionPopup(GetClearRank(GAME.GetInstance().WorldID, GAME.GetInstance().StageID));		
		m_MissionInfo.GetComponent<MissionPopupControl>().CloseBtn.SetFunction(OnClickClose);
		m_MissionInfo.GetComponentInChildren<TweenPosition>().PlayForward();
		
		SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2",gameObject.transform);
	}
	
	/// <summary>
	/// Slides the popup out. DestroyUIPrefab destroys it once the tween has had time to finish.
	/// </summary>
	public void OnClickClose()
	{
		m_MissionInfo.GetComponentInChildren<TweenPosition>().PlayReverse();
		
		if(m_bNextBtnClick) NextMissionBtn.isEnabled = true;
		
		// 코루틴에서 OnClickClose를 호출할 수 있도록 StageID 셋팅 해줌.
		// 이렇게 처리 안해주면 GetClearRank에서 return해줌
		GAME.GetInstance().StageID = m_nStageID;
		
		StartCoroutine("DestroyUIPrefab");
	}
	
	/// <summary>
	/// Returns the play-time caption and the time formatted by MakeTimeString, each wrapped in NGUI
	/// color markup. The float time is cast to int, dropping the fraction, so 83.9 is formatted as
	/// 83.
	/// </summary>
	private string SetPlayTime(bool bFail, float fPlayTime)
	{
		StringBuilder sb = new StringBuilder(string.Empty);
		string PlayTimeText = null;
		
		if(bFail)
			PlayTimeText = Data.GetString_UI(/*일반어_클리어타임*/"STRING_UI_SENARIO_REWARD_LABEL_PLAYTIME");
		else if(!bFail)
			PlayTimeText = Data.GetString_UI(/*일반어_클리어타임*/"STRING_UI_SENARIO_REWARD_LABEL_PLAYTIME");
		
		sb.Append("[f0dcc8]");
		sb.Append(PlayTimeText);
		sb.Append("[-]");
		sb.Append(" [ffbe00]");
		sb.Append(GAME.GetInstance().MakeTimeString((int)fPlayTime));
		sb.Append("[-]");
		
		return sb.ToString();
	}
	
	/// <summary>
	/// Sets the gained-experience label from the selected character's current level and exp, so
	/// those must already be updated. On a level-up it shows current exp plus what was left to
	/// fill: with a level table value of 1000, 700 exp before and 250 now, it shows 250 + 300 =
	/// 550. With no level change it shows the difference (900 now and 700 before shows 200), or the
	/// raw current exp at max level.
	/// </summary>
	private void SetGainExp(int nBeforeLevel, int nBeForeExp, int _nTotalExp)
	{
		int curLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		long curExp = GAME.GetInstance().getSelectedCharacterInfo().nExp;
				
		if(curLevel - nBeforeLevel > 0)
		{
			// The value is read from the experience table row for the current level, not the level
			// held before the battle.
			long nMaxExp = long.Parse(Data.GetInstance().GetExpData(curLevel)[0]);
			long exp = nMaxExp - nBeForeExp;	// 레벨업까지 획득으로 표현해서 이해하기 쉽도록 하기 위해..
			
			if(curLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				this.GainExpLabel.text = (curExp + exp).ToString();
			else if(curLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				this.GainExpLabel.text = (curExp + exp).ToString();
			
			// @ 레벨업 이펙트 표시
			SetLevelUpEffect(nBeforeLevel);
		}
		else if(curLevel - nBeforeLevel == 0)
		{
			if(curLevel == Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				this.GainExpLabel.text = curExp.ToString();
			else if(curLevel < Data.GetConstInt("DEF_CHARTER_MAX_LEVEL"))
				this.GainExpLabel.text = (curExp - nBeForeExp).ToString();
		}
	}
	
	/// <summary>
	/// Waits for the popup's tween duration and then destroys it. StartCoroutine starts it by name
	/// from OnClickClose, so the method name must not change.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	IEnumerator DestroyUIPrefab()
	{
		float fTime = m_MissionInfo.GetComponentInChildren<TweenPosition>().duration;
		yield return new WaitForSeconds(fTime);
		DestroyImmediate (m_MissionInfo);
	}
	
	/// <summary>
	/// Scenario mode shows no level-up alarm. In other modes the alarm is created under this
	/// screen, GAME.m_bLevelUp is set, and in HOME mode the alarm is handed to AnimateUI.
	/// </summary>
	private void SetLevelUpEffect(int nBeforeLevel)
	{
		if(GAME.GetInstance().playMode == PLAY_MODE.SCENARIO)
			return;
		
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_LevelUpAlram");
		obj.transform.parent = gameObject.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		obj.GetComponent<LevelUpArlamInfo>().InitLevelUpAlram(
			nBeforeLevel, GAME.GetInstance().getSelectedCharacterInfo().nLevel, 
			GAME.GetInstance().getSelectedCharacterInfo().nClassType, false);
		
		GAME.GetInstance().m_bLevelUp = true;
		
		if(GAME.GetInstance().playMode == PLAY_MODE.HOME)
			AnimateUI.GetInstance().LevelUpAlram = obj;
	}
	
	/// <summary>
	/// Returns the rank to show for a world and stage. Only the first entry with a matching stage
	/// ID is examined. Case by case: for this result's own stage, a stored rank below m_nRankCount
	/// is raised to m_nRankCount, and that entry is moved to the end of the world list. A stored
	/// rank that is equal or higher is kept. Any other stage returns its stored rank. A stage with
	/// no entry returns m_nRankCount when it is this result's stage and 0 otherwise.
	/// </summary>
	private int GetClearRank(int nWorldID, int nStageID)
	{
		bool bCheck = false;
		int nRank = 0;
		
		List<CALRERO.stMissionInfo> Info = new List<CALRERO.stMissionInfo>();
		
		if(GAME.GetInstance().missionChecker.ScenarioInfoDic.ContainsKey(nWorldID))
			Info = GAME.GetInstance().missionChecker.ScenarioInfoDic[nWorldID];
		
		for(int i=0; i<Info.Count; ++i)
		{
   			if(Info[i].nStageID == nStageID)
			{
				bCheck = true;		
				if(Info[i].nRank < m_nRankCount)
				{					
					if(Info[i].nStageID == m_nStageID)
					{						
						CALRERO.stMissionInfo NewInfo = Info[i];
						NewInfo.nRank = m_nRankCount;
						
						// RemoveAt followed by Add changes the list order. The scenario branch of
						// InitResultInfo reads the last entry as the furthest stage.
						GAME.GetInstance().missionChecker.ScenarioInfoDic[nWorldID].RemoveAt(i);
						GAME.GetInstance().missionChecker.ScenarioInfoDic[nWorldID].Add(NewInfo);
						
						nRank = m_nRankCount;
						
						break;
					}						
				}
				if(Info[i].nRank >= m_nRankCount)
				{
					if(Info[i].nStageID == m_nStageID)
					{
						nRank = Info[i].nRank;
						break;
					}
				}
				if(Info[i].nStageID != m_nStageID)
				{
					nRank = Info[i].nRank;
				}				
				break;
			}				
		}
		
		if(bCheck == false && nStageID == m_nStageID)
		{
			nRank = m_nRankCount;
		}		
		return nRank;
	}
	
	// 스태미너 회복 창이나 API_NOT_ENOUGH_CONTRIBUTIONPOINT 팝업 표시 시 BtnGroup2의 버튼들을 비활성화 시킴
	public void SetBtnGroup2State(bool bEnable)
	{
		if(BtnGroup2.activeSelf)
		{
			foreach(var btn in BtnGroup2.GetComponentsInChildren<UIButton>())
			{
				if(btn.name != "ContributionBtn")
				{	
					btn.isEnabled = bEnable;
				}
			}	
		}	
	}	
	
//	@DESC 글로벌매칭 중일때 버튼을 비활성화 하기 위함 GlobalMatchingControl에서 매칭 취소시 false 
    public void checkGlobalMatching(bool bGlobalMatching)
    {
        // While matching, a callback is registered on NetClient that calls this method with false,
        // which turns the BtnGroup2 buttons back on when the matching UI exits.
        if (bGlobalMatching)
        {
            NetClient.GetInstance().ExitGlobalMatchingActionUI = () =>
            {
                this.checkGlobalMatching(false);
            };
        }
        this.SetBtnGroup2State(!bGlobalMatching);
    }
}
