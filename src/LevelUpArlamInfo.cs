/*
 * Shows the level-up popup. It fills in the level, the class background and before/after labels
 * for keys, tickets and soul limit, keeps the close button off for 2.5 seconds, can recompute
 * equipped soul stats, and notifies the server. InitAchievementLevelUpAlram and
 * InitSweepLevelUpAlram first store their extra data and then call InitLevelUpAlram. OnClickClose
 * uses that stored state: it hands achievement rewards to AchievementControl and opens the sweep
 * reward popup under the right parent for the current play mode. It then shows any pending
 * scenario result and destroys this popup.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using System.Collections.Generic;

public class LevelUpArlamInfo : MonoBehaviour
{
	public UILabel Level;
	public UILabel Description;
	public UILabel BeforeKey;
	public UILabel BeforeTicket;
	public UILabel BeforeSoulLimit;
	public UILabel AfterKey;
	public UILabel AfterTicket;
	public UILabel AfterSoulLimit;
	public UISprite ClassBG;
	public GameObject AlramEffect;
	public UIButton CloseBtn;

	/// <summary>
	/// Each Init entry point sets its own flag. OnClickClose reads these flags to decide whether to
	/// pay out achievement rewards and whether to open the sweep reward popup.
	/// </summary>
	private bool m_bSweep = false;
	private bool m_bAchievement = false;
	/// <summary>
	/// Sweep results are kept until close, then passed to SweepRewardControl.InitSweepReward.
	/// </summary>
	private int m_nMoney = 0;
	private int m_nSweepCnt = 0;
	private int m_nGainExp = 0;
	private List<Item> m_itemList = new List<Item>();
	
	
	/// <summary>
	/// Achievement payloads are held until close. They stay empty JSONObjects unless
	/// InitAchievementLevelUpAlram ran.
	/// </summary>
	private JSONObject m_itemListAchive = new JSONObject();
	private JSONObject m_rewardEvent = new JSONObject();
	private JSONObject m_nextEventInfo = new JSONObject();
	
	// 업적으로 올라갔을 때도 이 백 함수로 올라가니 주의 요망. 
	public void InitAchievementLevelUpAlram(int _nBeforeLevel, int _nLevel, int _nClassType, JSONObject _itemList, JSONObject _rewardEvent, JSONObject _nextEventInfo, bool _bStatRefresh = false)
	{
		// Rewards are not granted here; only OnClickClose passes these to AchievementControl,
		// after the player dismisses the popup.
		m_bAchievement = true;
		m_itemListAchive = _itemList;
		m_rewardEvent = _rewardEvent;
		m_nextEventInfo = _nextEventInfo;
		InitLevelUpAlram(_nBeforeLevel, _nLevel, _nClassType, _bStatRefresh);
	}
	
	public void InitLevelUpAlram(int nBeforeLevel, int nLevel, int nClassType, bool bStatRefresh = false)
	{
		// While the popup is up, this hides mission icon 9 and, if the mission popup is open, its
		// stage buttons. MissionPopupControl is used without a null check whenever MissionControl
		// exists.
		if (MissionControl.GetInstance() != null)
		{
			MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(false);
			
			if (MissionPopupControl.GetInstance().IsOpen)
			{
				MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(false);
				MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(false);
			}
		}
		
		// The close button stays disabled until DelayEnableColider re-enables it 2.5 seconds
		// later.
		CloseBtn.isEnabled = false;
		
		StringBuilder sb = new StringBuilder();
		sb.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_001")).Append(nLevel);
		Level.text = sb.ToString();
		
		sb.Remove(0, sb.Length); 
		// Picks the class background sprite by number; for example, class type 3 gives
		// "lv_up_pc3".
		sb.Append("lv_up_pc").Append(nClassType);
		ClassBG.spriteName = sb.ToString();
		AlramEffect.SetActive(true);
		
		SetLevelUpInfo(nBeforeLevel, nLevel);

		StartCoroutine( DelayEnableColider() );
		
		// Recomputes sub stats, cooldown reduction and added stats for each equipped skill soul of
		// the selected character. In the home screen, the spawned player pawn's stats and its war
		// point are then rebuilt from the account data.
		if( bStatRefresh )
		{	
			foreach( KeyValuePair<int, Soul> pair in GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic )
			{
				GAME.GetInstance().SoulMgr.SetSubStat( GAME.GetInstance().getSelectedCharacterInfo().nClassType, GAME.GetInstance().accountInfo.nSelectedCharIndex, pair.Value );

				// The soul is copied to a local because SetReduceCoolTime takes it by ref, and a
				// property value such as pair.Value can't be passed by ref.
				Soul _soul = pair.Value;
				GAME.GetInstance().SoulMgr.SetReduceCoolTime( ref _soul, GAME.GetInstance().getSelectedCharacterInfo().nClassType );
				GAME.GetInstance().SoulMgr.SetAddStat( GAME.GetInstance().getSelectedCharacterInfo().nClassType, GAME.GetInstance().accountInfo.nSelectedCharIndex, _soul, false, false, false, false );
			}
			
			if( GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME ) 
			{
				AnimateUI.GetInstance().CharacterSpawn.Player.GetComponentInChildren<Pawn>().initStat( GAME.GetInstance().accountInfo.convertCharData() );
				GAME.GetInstance().GetComponent<CharStatManager>().CalCharWarpoint( false );
			}
		}

		NetClient.GetInstance().SendCS_LEVEL_CHANGE();

		SoundManager.GetInstance().UISoundPlay( "UI_SND_ETC_LEVELUP", gameObject.transform );
		
		// Sets the evaluation prompt only when this level-up crosses 15 and the character has not
		// evaluated yet: going from 14 to 16 sets it, from 15 to 16 does not.
		if( nBeforeLevel < 15
		&& nLevel >= 15
		&& !GAME.GetInstance().getSelectedCharacterInfo().bEvaluate )
		{
			GAME.GetInstance().m_needToOpenEvaluate = true;
		}

		StartCoroutine( DelayEnableColider() );
	}

	public void InitSweepLevelUpAlram( int nBeforeLevel, int nLevel, int nClassType, int nMoney, int nSweepCnt, int _nGainExp, List<Item> itemList )
	{
		// Hides the reward progress bar and moves the mission popup to the scenario layer.
		// OnClickClose shows the bar again and puts the popup on the sweep layer.
		CloseBtn.isEnabled = false;
		
		if (MissionControl.GetInstance() != null)
		{
			MissionControl.GetInstance().RewarProgress.gameObject.SetActive(false);
			NGUITools.SetLayer( MissionPopupControl.GetInstance().gameObject, (int)CALRERO.ScenarioType.SCENARIO_TYPE );
		}

		m_bSweep = true;
		m_nMoney = nMoney;
		m_nSweepCnt = nSweepCnt;
		m_nGainExp = _nGainExp;
		m_itemList = itemList;
		// Sweep level-ups always refresh soul stats.
		InitLevelUpAlram( nBeforeLevel, nLevel, nClassType, true );		
	}

	IEnumerator DelayEnableColider()
	{
		// WaitForSeconds uses scaled time, so this delay stalls while Time.timeScale is 0.
		yield return new WaitForSeconds( 2.5f );

		CloseBtn.isEnabled = true;
		// The close button becomes the back-button target only after the delay.
		gameObject.GetComponent<BackButtonHandler>().BackButton = CloseBtn;
	}
	
	public void OnClickClose()
	{
		if( AnimateUI.GetInstance() != null )
		{
			// Clears the AnimateUI reference, because this object is destroyed at the end of this
			// method.
			AnimateUI.GetInstance().LevelUpAlram = null;	
		}
		
		if (m_bAchievement == true)
		{
			AchievementControl.GetInstance().ProcessAchivementReceive(m_itemListAchive, m_rewardEvent);
			AchievementControl.GetInstance().InsertAchiveData(m_nextEventInfo);
		}

		if( m_bSweep )
		{
			GameObject goSweepResult = null;

			// In the home screen, the popup is stored on the controller for the current sub mode.
			// Only the scenario mission view reuses an existing popup; the others load a new one
			// each time.
			if( GAME.GetInstance().playMode == CALRERO.PLAY_MODE.HOME )
			{
				if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.SCENARIO )
				{
					// Re-shows the icon and stage buttons that InitLevelUpAlram hid; only this
					// branch does so.
					MissionControl.GetInstance().CurrentPlate.MissionIconInfos[9].gameObject.SetActive(true);
					
					if (MissionPopupControl.GetInstance().IsOpen)
					{
						MissionPopupControl.GetInstance().PreStageBtn.gameObject.SetActive(true);
						MissionPopupControl.GetInstance().NextStageBtn.gameObject.SetActive(true);
					}
					
					if( MissionControl.GetInstance().SweepPopup != null )
					{	
						goSweepResult = MissionControl.GetInstance().SweepPopup;
					}
					else if( MissionControl.GetInstance().SweepPopup == null ) 
					{	
						goSweepResult = (GameObject)ResManager.Instance.Load( "UI/UI_SweepReward" );
						MissionControl.GetInstance().SweepPopup = goSweepResult;
					}
				}
				else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.GUERILLA )
				{
					goSweepResult = (GameObject)ResManager.Instance.Load( "UI/UI_SweepReward" );
					DarkDungeonControl.GetInstance().SweepPopup = goSweepResult;
				}
				else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.ELITE )
				{
					goSweepResult = (GameObject)ResManager.Instance.Load( "UI/UI_SweepReward" );
					AnimateUI.GetInstance().EliteDungeon.GetComponent<UIEliteDungeonLoby>().SweepPopup = goSweepResult;
				}
				else if( GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_PARTY )
				{
					goSweepResult = (GameObject)ResManager.Instance.Load( "UI/UI_SweepReward" );
					AnimateUI.GetInstance().m_kPartyDungeon.GetComponent<PartyDungeon>().SweepPopup = goSweepResult;
				}

				// Home-screen popups go under AnimateUI on the elite dungeon UI layer; in scenario
				// or battle mode they go under MissionRootMgr instead.
				goSweepResult.transform.parent = AnimateUI.GetInstance().transform;
				
				NGUITools.SetLayer( goSweepResult, (int)CALRERO.EliteDungeonType.DUNGEON_ELITE_UI );
			}
			else if( GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE )
			{
				goSweepResult = (GameObject)ResManager.Instance.Load( "UI/UI_SweepReward" );
				goSweepResult.transform.parent = MissionRootMgr.GetInstance().transform;
			}

			// Resets local position and scale after reparenting so the popup sits at the parent's
			// origin at unit scale.
			goSweepResult.transform.localPosition = Vector3.zero;
			goSweepResult.transform.localScale = Vector3.one;			
			goSweepResult.GetComponent<SweepRewardControl>().InitSweepReward( m_nMoney, m_nGainExp, m_nSweepCnt, m_itemList );

			if( MissionControl.GetInstance() != null )
			{
				MissionControl.GetInstance().RewarProgress.gameObject.SetActive(true);
				NGUITools.SetLayer( MissionPopupControl.GetInstance().gameObject, (int)CALRERO.ScenarioType.SWEEP_TYPE );
			}
		}

		// When GAME's level-up flag is set, it is cleared and any pending ScenarioReward is
		// replaced: a CommonResult popup is built from its JSON, and the reward object is
		// destroyed.
		if( GAME.GetInstance().m_bLevelUp == true )
		{
			GAME.GetInstance().m_bLevelUp = false;

			if( UINetManager.GetInstance().ScenarioReward != null )
			{
				GameObject go = (GameObject)ResManager.Instance.Load( "UI/UI_CommonResult" );
				go.transform.parent = MissionRootMgr.GetInstance().transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
				go.GetComponent<CommonResult>().InitResultInfo( UINetManager.GetInstance().ScenarioReward.GetComponent<ScenarioRewardControl>().ScenarioRewardJSON, false );

				DestroyObject( UINetManager.GetInstance().ScenarioReward );
			}
		}
		
		// Removes the popup at once, after every reward above has been handed off.
		DestroyImmediate( base.gameObject );
	}
	
	private void SetLevelUpInfo(int nBeforeLevel, int nLevel)
	{
		StringBuilder sb = new StringBuilder();
		
		// Before values come from missionChecker, wrapped in NGUI color tags; for example, 30 keys
		// of max 60 gives "<label> : [ffd200]30(60)[-]". After values come from accountInfo, with
		// no label.
		sb.Append(Data.GetString_UI("STRING_UI_HERO_LEVELUP_KEY")).Append(" : ");
		sb.Append("[ffd200]").Append(GAME.GetInstance().missionChecker.BeforeKey);
		sb.Append("(").Append(GAME.GetInstance().missionChecker.BeforeMaxKey).Append(")").Append("[-]");
		BeforeKey.text = sb.ToString();
		
		sb.Remove(0, sb.Length);
		sb.Append(GAME.GetInstance().accountInfo.nPvePoint).Append("(").Append(GAME.GetInstance().accountInfo.nPveMaxPoint).Append(")");
		AfterKey.text = sb.ToString();
		
		
		sb.Remove(0, sb.Length);
		sb.Append(Data.GetString_UI("STRING_UI_HERO_LEVELUP_TICKET")).Append(" : ");
		sb.Append("[ffd200]").Append(GAME.GetInstance().missionChecker.BeforeTicket);
		sb.Append("(").Append(GAME.GetInstance().missionChecker.BeforeMaxTicket).Append(")").Append("[-]");
		BeforeTicket.text = sb.ToString();
		
		sb.Remove(0, sb.Length);
		sb.Append(GAME.GetInstance().accountInfo.nPvpPoint).Append("(").Append(GAME.GetInstance().accountInfo.nPvpMaxPoint).Append(")");
		AfterTicket.text = sb.ToString();
		
		
		sb.Remove(0, sb.Length);
		// The soul limit shown is the level itself, both before and after.
		sb.Append(Data.GetString_UI("STRING_UI_HERO_LEVELUP_SOUL")).Append(" : ").Append(nBeforeLevel);
		BeforeSoulLimit.text = sb.ToString();
		
		AfterSoulLimit.text		        = "" + nLevel;
	}
}
