/*
 * Shows a boss raid status panel, using the first "raiddetail" entry of a server reply and static
 * boss and NPC tables. InitBaseInfo fills the header, stores the remaining time and branches on
 * status "C", "F" or anything else. It also starts a coroutine that hands the same reply to
 * RaidHistoryGridCtrl. Update counts fRemainTime down each frame while it exceeds fServerNeedTime
 * and redraws the label through UpdateTimeInfo. Otherwise it calls TimeOver. OnClickCloseBtn
 * either resets game state and loads the "Loading" scene or destroys the panel, depending on
 * ForIngame.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using CALRERO;

public class RaidHistoryCtrl : MonoBehaviour {

	public GameObject RaidHistoryGrid;
	public UISprite BossIcon;
	public UISprite BossGrade;
	public UILabel BossLevel;
	public UILabel BossName;
	public UILabel FinderName;
	public UILabel RemainTime;

	public UILabel BossKillTitle;
	public UILabel ClearFailTitle;

	public GameObject Complete_BG;
	public GameObject Fail_BG;

	public GameObject Complete_Check;
	public GameObject Fail_Check;

	public UILabel Finder;
	public UILabel TimeTitle;
	public UILabel Complete;
	public UILabel Fail;

	public UILabel EXPTitle;
	public UILabel Exp;
	
	/// <summary>
	/// Chooses what OnClickCloseBtn does.
	/// </summary>
	public bool	ForIngame	= false;

	/// <summary>
	/// Seconds taken from "remaintime", still including fServerNeedTime. It is zeroed for the "C"
	/// and "F" statuses, which sends Update straight to TimeOver.
	/// </summary>
	float	fRemainTime = 0.0f;
	/// <summary>
	/// Seconds field last drawn. The label is rebuilt only when this value changes.
	/// </summary>
	float	LastSecond = 0.0f;
	/// <summary>
	/// Never reset, so TimeOver changes the label at most once per component. If Update runs before
	/// InitBaseInfo, that call happens while fRemainTime is still 0.
	/// </summary>
	bool	bEnd	= false;
	StringBuilder CTime = new StringBuilder(string.Empty);
	/// <summary>
	/// Subtracted before display, and the countdown stops when fRemainTime falls to it.
	/// </summary>
	float	fServerNeedTime = 300.0f;

	void Start()
	{
		InitString();
	}

	void InitString()
	{
		Finder.text = Data.GetString_UI("STRING_UI_BOSSRAID_BRIDGE_004");
		TimeTitle.text = Data.GetString_UI("STRING_UI_BOSSRAID_BRIDGE_005");
		Complete.text = Data.GetString_UI("STRING_UI_BOSSRAID_007");
		Fail.text = Data.GetString_UI("STRING_UI_BOSSRAID_006");

		if(EXPTitle != null)
			EXPTitle.text = Data.GetString_UI ("STRING_UI_BOSSRAID_RESULT_EXP");
	}
	
	public void InitBaseInfo(JSONObject json)
	{
		// Entry 0 holds the raid summary (dungeonid, creaternick, remaintime, status).
		// RaidHistoryGridCtrl treats entries from 1 onward as participants.
		JSONObject  raid = json["raiddetail"][0];

		System.Collections.Generic.List<string>	bosRaData = new System.Collections.Generic.List<string>(), npcData = new System.Collections.Generic.List<string>();

		// Boss row by dungeon id. Column 1 is the NPC key, 26 and 27 are the atlas and sprite, and
		// 5 is the EXP text. In the NPC row, 0 is the naming key, 4 the grade digit and 5 the
		// level.
		bosRaData	= Data.GetInstance().BOSS_RAID_Dic[raid.GetInt ("dungeonid")];
		npcData		= Data.GetInstance().NPC_Dic[int.Parse(bosRaData[1])];

		BossIcon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + bosRaData[26]);
		BossIcon.spriteName = bosRaData[27];
		BossLevel.text = npcData[5];	//레벨
		BossName.text = Data.GetString_NAMING(npcData[0]);
		FinderName.text = raid.GetString("creaternick");
		BossGrade.spriteName = "soulcard_rank_S0" + npcData[4];
		BossGrade.MakePixelPerfect();

		//EXP
		if(Exp != null)
			Exp.text = bosRaData[5];
		
		fRemainTime = raid.GetInt("remaintime");

		string Check = raid.OptString("status");

		// Started before the status branch, so the participant grid fills for every status.
		StartCoroutine( InitRaidGrid( Check, json ) );

		// A finished raid stops the BGM, plays the matching sound, zeroes the timer and shows only
		// the matching background and check. Any other status hides both and leaves the countdown
		// running.
		if(Check == "C")
		{
			BgmManager.GetInstance().stopBgm();
			SoundManager.GetInstance().UISoundPlay( "UI_SND_GAMEUI_MISSION_CLEAR", gameObject.transform );
			fRemainTime = 0.0f;
			Complete_BG.SetActive(true);
			Complete_Check.SetActive(true);
			Fail_BG.SetActive(false);
			Fail_Check.SetActive(false);
			RemainTime.text = Data.GetString_UI("STRING_UI_BOSSRAID_005");

			BossKillTitle.text = Data.GetString_UI("STRING_UI_BOSSRAID_BRIDGE_002");
		}
		else if(Check == "F")
		{
			BgmManager.GetInstance().stopBgm();
			SoundManager.GetInstance().UISoundPlay( "UI_SND_GAMEUI_MISSION_FAIL", gameObject.transform );
			fRemainTime = 0.0f;
			Complete_BG.SetActive(false);
			Complete_Check.SetActive(false);
			Fail_BG.SetActive(true);
			Fail_Check.SetActive(true);
			RemainTime.text = Data.GetString_UI("STRING_UI_BOSSRAID_005");

			ClearFailTitle.text = Data.GetString_UI("STRING_UI_BOSSRAID_BRIDGE_003");
		}
		else
		{
			Complete_BG.SetActive(false);
			Complete_Check.SetActive(false);
			Fail_BG.SetActive(false);
			Fail_Check.SetActive(false);
		}
	}	
	
	public void OnClickCloseBtn()
	{
		//실제 InGame으로 진입할때는 초기화
		if( ForIngame )
		{
			GAME.GetInstance().StageID = 0;
			GAME.GetInstance().LoadSceneName  = string.Empty;
			GAME.GetInstance().gameObject.GetComponent<MissionChecker>().GainExp = 0;
			GAME.GetInstance().BuffListReset();
			GAME.GetInstance().playMode = CALRERO.PLAY_MODE.HOME;
			GAME.GetInstance().playSubMode = CALRERO.PLAY_SUB_MODE.RAID;
			StartCoroutine( DelaySceneLoad( 0.25f ) );
		}
		else
		{
			AnimateUI.GetInstance().RaidHistory = null;
			AnimateUI.GetInstance().HomeUpperBtn.SetTicketPointBtn();
			GameObject.DestroyObject(this.gameObject);
		}
	}
	
	IEnumerator DelaySceneLoad( float fTime  )
	{
		yield return new WaitForSeconds(fTime);
		Application.LoadLevel("Loading");
	}

	IEnumerator InitRaidGrid(string status, JSONObject json)
	{
		// Yields once so the grid is filled after InitBaseInfo has returned.
		yield return new WaitForSeconds(0.0f);

		RaidHistoryGridCtrl GridCtrl = RaidHistoryGrid.GetComponent<RaidHistoryGridCtrl>();
		GridCtrl.InitGrid(json);
	}

	/// <summary>
	/// Draws fRemainTime minus fServerNeedTime in the same HH:MM:SS form as the history cell. For
	/// example, 3905.4 gives 3605, which shows as 01:00:05.
	/// </summary>
	public void UpdateTimeInfo()
	{
		
		//준비시간은 서버에서 300초를 주기때문에 게임상시간에서 빼준다.
		float fTime = fRemainTime - fServerNeedTime;
		
		//초가 바뀔때만 Update.
		if(LastSecond != (int)fTime%60)
		{
			CTime.Remove(0, CTime.Length);	
			//시
			if((int)fTime/3600 >= 1)
			{
				int nHour = (int)fTime/3600;
				if(nHour%12 < 10)
				{
					CTime.Append("0");
					CTime.Append(nHour%12);
				}
				else
				{
					CTime.Append(nHour%12);
				}
				
				CTime.Append(":");
				
				int nMinute = (int)fTime - nHour*3600;
				if(nMinute/60 < 10)
				{
					CTime.Append("0");
					CTime.Append(nMinute/60);
					CTime.Append(":");
				}
				else
				{
					CTime.Append(nMinute/60);
					CTime.Append(":");
				}
			}
			//분
			else
			{
				CTime.Append("00:");
				if((int)fTime/60 < 10)
				{
					CTime.Append("0");
					CTime.Append((int)fTime/60);
					CTime.Append(":");
				}
				else
				{
					CTime.Append((int)fTime/60);
					CTime.Append(":");				
				}
			}
			
			//초
			if((int)fTime%60 < 10)
			{
				CTime.Append("0");
				CTime.Append((int)fTime%60);
			}
			else
			{
				CTime.Append((int)fTime%60);
			}

			LastSecond = (int)fTime%60;

			RemainTime.text = CTime.ToString();
		}
	}

	public void TimeOver()
	{
		if (bEnd)
			return;

		bEnd = true;
		RemainTime.text = Data.GetString_UI("STRING_UI_BOSSRAID_005");
	}
	

	
	/// <summary>
	/// The countdown runs only above fServerNeedTime. Every later frame calls TimeOver, which
	/// returns at once after its first run.
	/// </summary>
	void Update()
	{
		if(fRemainTime > fServerNeedTime)
		{
			fRemainTime -= Time.deltaTime;
			
			UpdateTimeInfo();
		}
		else
		{
			TimeOver();
		}
	}
}
