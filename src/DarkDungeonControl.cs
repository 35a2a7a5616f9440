/*
 * Fills the dark dungeon screen from GUERILLA_DUNGEON rows keyed by world id. InitDarkDungeon
 * picks a world and remembers it in m_nDungeonID and in GAME.DarkDungeonID. It then shows the
 * name, description and plays left, and enables the engage button. The previous and next buttons
 * step that id by one. Engage and sweep act on the id last shown. The static instance is set in
 * Awake and cleared on destroy only while it still points to this object.
 */
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The dark road (dark dungeon) screen: one dungeon a world, its plays left today, entering it and
/// sweeping it. Each world's dark dungeon has the world's number as its id.
/// </summary>
public class DarkDungeonControl : MonoBehaviour
{
	private static DarkDungeonControl _instance;

	public UILabel DungeonName;
	public UILabel Description;
	public UILabel PlayCount;
	public UIButton EngageBtn;
	public GameObject BlackBG;
	public MissionSweepControl SweepControl;
	public GameObject SweepPopup;
	public GameObject ResetPopup;

	private int m_nDungeonID;

	public static DarkDungeonControl GetInstance()
	{
		return _instance;
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// Shows the world's dungeon; 0 keeps the dungeon shown last, or the first one.
	/// </summary>
	public void InitDarkDungeon(int worldID = 0)
	{
		Dictionary<int, List<string>> dungeons = Data.GetInstance().GUERILLA_DUNGEON_Dic;
		if (worldID == 0)
		{
			// The fallback order is the argument, then this screen's last id, then the id kept on
			// GAME, which outlives this object.
			worldID = (this.m_nDungeonID != 0) ? this.m_nDungeonID : GAME.GetInstance().DarkDungeonID;
		}
		// An unknown id, such as 0 on a first open, falls to the first key the dictionary yields,
		// so the table needs at least one row for the lookup below.
		if (!dungeons.ContainsKey(worldID))
		{
			foreach (int key in dungeons.Keys)
			{
				worldID = key;
				break;
			}
		}
		this.m_nDungeonID = worldID;
		GAME.GetInstance().DarkDungeonID = worldID;
		List<string> dungeon = dungeons[worldID];
		this.DungeonName.text = Data.GetString_NAMING(dungeon[(int)GUERILLA_DUNGEON.NAME_CN]);
		this.Description.text = Data.GetString_NAMING(dungeon[(int)GUERILLA_DUNGEON.DESC]);
		int engageCount = 0;
		// A world with no record counts as no plays used.
		if (GAME.GetInstance().missionChecker.DarkDungeonInfoDic.ContainsKey(worldID))
		{
			engageCount = GAME.GetInstance().missionChecker.DarkDungeonInfoDic[worldID].nEngageCnt;
		}
		int tryCount = SafeConvert.ToInt32(dungeon[(int)GUERILLA_DUNGEON.TRY_VALUE]);
		// The label shows plays left over plays allowed; for example, TRY_VALUE 3 with 1 engage
		// gives "2/3".
		this.PlayCount.text = string.Format("{0}/{1}", tryCount - engageCount, tryCount);
		// The dungeon opens with its scenario stage and while plays are left.
		bool bOpen = SafeConvert.ToInt32(dungeon[(int)GUERILLA_DUNGEON.CONDITION_STAGE_ID]) <= GAME.GetInstance().missionChecker.LastClearStageID;
		// For example, with condition stage 20 and last cleared stage 25, the button is on after 2
		// of 3 plays and off after 3 of 3.
		this.EngageBtn.isEnabled = bOpen && engageCount < tryCount;
	}

	public void OnClickPrevWorld()
	{
		this.ChangeWorld(-1);
	}

	public void OnClickNextWorld()
	{
		this.ChangeWorld(1);
	}

	private void ChangeWorld(int step)
	{
		// Moves only when the next id exists, so the buttons do nothing at either end, and a gap
		// such as ids 1 and 3 cannot be crossed.
		if (Data.GetInstance().GUERILLA_DUNGEON_Dic.ContainsKey(this.m_nDungeonID + step))
		{
			this.InitDarkDungeon(this.m_nDungeonID + step);
		}
	}

	public void OnClickEngage()
	{
		if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
		{
			return;
		}
		// Disabled so a second tap sends no second start request; only a later InitDarkDungeon
		// sets it again.
		this.EngageBtn.isEnabled = false;
		List<string> dungeon = Data.GetInstance().GUERILLA_DUNGEON_Dic[this.m_nDungeonID];
		GAME.GetInstance().LoadSceneName = dungeon[(int)GUERILLA_DUNGEON.DUNGEON_SCENE_NAME];
		MissionChecker checker = GAME.GetInstance().missionChecker;
		// The dungeon id goes in twice, and the three boost flags are sent as 1 or 0 from
		// BoostUseCheck.
		UINetManager.GetInstance().RequestGuerrillaStart(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, this.m_nDungeonID, this.m_nDungeonID, checker.BoostUseCheck[0] ? 1 : 0, checker.BoostUseCheck[1] ? 1 : 0, checker.BoostUseCheck[2] ? 1 : 0);
	}

	public void OnClickSweep()
	{
		if (GAME.GetInstance().ItemMgr.CheckInvenFullAndShowUI())
		{
			return;
		}
		GameObject popup = (GameObject)ResManager.Instance.Load("UI/UI_Sweep");
		popup.transform.parent = AnimateUI.GetInstance().transform;
		popup.transform.localPosition = Vector3.zero;
		popup.transform.localScale = Vector3.one;
		// The popup's component replaces any SweepControl set before.
		this.SweepControl = popup.GetComponent<MissionSweepControl>();
		this.SweepControl.InitSweep();
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseGuerrillaInfo();
	}
}
