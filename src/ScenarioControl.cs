/*
 * Runs the dialogue shown before and after a stage by stepping through rows of
 * MISSION_SCENARIO_Dic. In each row, column 2 is the text key, column 3 the face sprite, column 4
 * the side ("Left", otherwise right), and column 5 is zero on the last row. Start decides whether
 * the opening dialogue plays. BotMovEnd shows its first line, and NextLabel moves forward one row
 * per call. OnSkipClick closes the dialogue and then either starts the mission or starts the end
 * alarm, depending on bEndScenario, which StartEndScenario sets.
 */
using System;
using CALRERO;
using UnityEngine;

public class ScenarioControl : MonoBehaviour
{
	public GameObject TopBG;

	public GameObject BotBG;

	public GameObject Skip;

	public GameObject LeftChar;

	public GameObject RightChar;

	public GameObject LeftLabelObj;

	public GameObject RightLabelObj;

	public GameObject Top2Move;

	public GameObject Bot2Move;

	public UILabel LeftTextLabel;

	public UILabel RightTextLabel;

	public GameObject LeftNextPage;

	public GameObject RightNextPage;

	public GameObject RightMode;

	public GameObject LeftMode;

	/// <summary>
	/// Set once a line is on screen by BotMovEnd; until then NextLabel ignores calls.
	/// </summary>
	private bool CanLabelUse;

	/// <summary>
	/// Row key of the current line; 0 means there is no scenario.
	/// </summary>
	private int ScenarioIndex;

	/// <summary>
	/// Picks the OnSkipClick branch: false for the opening scenario, true after StartEndScenario.
	/// </summary>
	private bool bEndScenario;

	private void Start()
	{
		this.ScenarioIndex = GAME.GetInstance().missionChecker.StageContainScenario();
		// These play modes never show the opening dialogue.
		if (GAME.GetInstance().playMode == PLAY_MODE.BATTLE || GAME.GetInstance().playMode == PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == PLAY_MODE.LOAD_OF_MASTER)
		{
			this.ScenarioIndex = 0;
		}
		// Tutorial step 9 forces scenario row 1 and resets the clear and death counters, so the
		// death and skip checks below let the dialogue play.
		if (GAME.GetInstance().m_iTutorialStep == 9)
		{
			this.ScenarioIndex = 1;
			UINetManager.GetInstance().m_nLastClearStageID = 0;
			GAME.GetInstance().missionChecker.StageClearCnt = 0;
			GAME.GetInstance().missionChecker.DieCount = 0;
			TutorialManager.GetInstance().m_bTalk = true;
		}
		// With no scenario, or on a retry after dying, the scenario panel is hidden and the
		// mission is left as it is.
		if (this.ScenarioIndex == 0 || GAME.GetInstance().missionChecker.DieCount != 0)
		{
			base.GetComponent<BattleUIControl>().Scenario.SetActive(false);
			return;
		}
		this.bEndScenario = false;
		base.GetComponent<BattleUIControl>().SetChallangeReadyMode();
		NPCDirectionMgr.GetInstance().bUseDirectionMgr = true;
		// Mission time is paused while the dialogue is up; OnSkipClick resumes it.
		GAME.GetInstance().GetComponent<MissionChecker>().bCounttime = false;
		// A stage that is already cleared skips straight to the mission, whether by the local
		// count or by the last cleared stage during an in-game mission; for example, StageClearCnt
		// 5 with StageID 3 skips.
		if (GAME.GetInstance().missionChecker.StageClearCnt >= GAME.GetInstance().StageID || (UINetManager.GetInstance().IsIngameMission && UINetManager.GetInstance().m_nLastClearStageID >= GAME.GetInstance().StageID))
		{
			this.OnSkipClick();
			return;
		}
		// Plays only the tweeners in group 1, then points the bottom panel's button messages at
		// this object so they call this component's methods.
		UITweener[] array = base.gameObject.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < array.Length; i++)
		{
			UITweener tweener = array[i];
			if (tweener.tweenGroup == 1)
			{
				tweener.PlayForward();
			}
		}
		UIButtonMessage[] components = this.BotBG.GetComponents<UIButtonMessage>();
		for (int j = 0; j < components.Length; j++)
		{
			UIButtonMessage buttonMessage = components[j];
			buttonMessage.target = base.gameObject;
		}
	}

	public void NextLabel()
	{
		if (!this.CanLabelUse)
		{
			return;
		}
		// A zero in column 5 of the current row marks the last line, so this tap ends the
		// dialogue.
		if (int.Parse(Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][5]) == 0)
		{
			this.OnSkipClick();
		}
		else
		{
			// Side and face come from the next row, read before ScenarioIndex moves on. For
			// example, at row 10, row 11's column 4 decides the side, and row 11's text is shown
			// after the increment.
			bool isLeft = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex + 1][4].Equals("Left");
			if (isLeft)
			{
				UITweener component = this.LeftChar.GetComponent<UITweener>();
				this.LeftMode.SetActive(true);
				this.RightMode.SetActive(false);
				this.LeftNextPage.SetActive(true);
				this.RightNextPage.SetActive(false);
				this.LeftChar.SetActive(true);
				this.RightChar.SetActive(false);
				this.LeftChar.GetComponent<UISprite>().atlas = ResManager.Instance.LoadAtlas("Atlas/Scenario_Face");
				this.LeftChar.GetComponent<UISprite>().spriteName = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex + 1][3];
				component.PlayForward();
			}
			else
			{
				UITweener component2 = this.RightChar.GetComponent<UITweener>();
				this.LeftMode.SetActive(false);
				this.RightMode.SetActive(true);
				this.LeftNextPage.SetActive(false);
				this.RightNextPage.SetActive(true);
				this.RightChar.SetActive(true);
				this.RightChar.GetComponent<UISprite>().atlas = ResManager.Instance.LoadAtlas("Atlas/Scenario_Face");
				this.RightChar.GetComponent<UISprite>().spriteName = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex + 1][3];
				this.LeftChar.SetActive(false);
				component2.PlayForward();
			}
			this.CanLabelUse = false;
			this.ScenarioIndex++;
			// Unlike BotMovEnd, this text is not formatted with the character name.
			string text = Data.GetString_TOOLTIP(Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][2]);
			if (isLeft)
			{
				this.LeftTextLabel.text = text;
			}
			else
			{
				this.RightTextLabel.text = text;
			}
			this.CanLabelUse = true;
			// The next-page arrow stays visible only when this row has a line after it.
			if (int.Parse(Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][5]) != 0)
			{
				if (isLeft)
				{
					this.LeftNextPage.SetActive(true);
				}
				else
				{
					this.RightNextPage.SetActive(true);
				}
			}
			else if (isLeft)
			{
				this.LeftNextPage.SetActive(false);
			}
			else
			{
				this.RightNextPage.SetActive(false);
			}
		}
	}

	public void TopMovEnd()
	{
		this.Skip.SetActive(true);
		UIButtonMessage[] componentsInChildren = this.Skip.GetComponentsInChildren<UIButtonMessage>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			UIButtonMessage buttonMessage = componentsInChildren[i];
			buttonMessage.target = base.gameObject;
		}
	}

	public void BotMovEnd()
	{
		// Shows the row at ScenarioIndex itself; its text may hold a {0} slot, which is filled
		// with the selected character's name.
		bool isLeft = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][4].Equals("Left");
		if (isLeft)
		{
			this.LeftMode.SetActive(true);
			this.RightMode.SetActive(false);
			this.LeftNextPage.SetActive(true);
			this.RightNextPage.SetActive(false);
			this.LeftChar.SetActive(true);
			this.LeftChar.GetComponent<UISprite>().atlas = ResManager.Instance.LoadAtlas("Atlas/Scenario_Face");
			this.LeftChar.GetComponent<UISprite>().spriteName = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][3];
			this.RightChar.SetActive(false);
			UITweener component = this.LeftChar.GetComponent<UITweener>();
			component.PlayForward();
		}
		else
		{
			this.LeftMode.SetActive(false);
			this.RightMode.SetActive(true);
			this.LeftNextPage.SetActive(false);
			this.RightNextPage.SetActive(true);
			this.RightChar.SetActive(true);
			this.RightChar.GetComponent<UISprite>().atlas = ResManager.Instance.LoadAtlas("Atlas/Scenario_Face");
			this.RightChar.GetComponent<UISprite>().spriteName = Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][3];
			this.LeftChar.SetActive(false);
			UITweener component2 = this.RightChar.GetComponent<UITweener>();
			component2.PlayForward();
		}
		string text = Data.GetString_TOOLTIP(Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][2]);
		text = string.Format(text, GAME.GetInstance().getSelectedCharacterInfo().strName);
		if (isLeft)
		{
			this.LeftTextLabel.text = text;
		}
		else
		{
			this.RightTextLabel.text = text;
		}
		this.CanLabelUse = true;
		if (int.Parse(Data.GetInstance().MISSION_SCENARIO_Dic[this.ScenarioIndex][5]) != 0)
		{
			if (isLeft)
			{
				this.LeftNextPage.SetActive(true);
			}
			else
			{
				this.RightNextPage.SetActive(true);
			}
		}
		else if (isLeft)
		{
			this.LeftNextPage.SetActive(false);
		}
		else
		{
			this.RightNextPage.SetActive(false);
		}
	}

	public void OnSkipClick()
	{
		// Opening dialogue: switch back to mission mode, show the player and refresh its path, run
		// the scenario spawner's ScriptSpawn, start the start alarm and play a camera path.
		if (!this.bEndScenario)
		{
			this.LeftMode.SetActive(false);
			this.RightMode.SetActive(false);
			this.LeftNextPage.SetActive(false);
			this.RightNextPage.SetActive(false);
			this.RightChar.SetActive(false);
			this.LeftChar.SetActive(false);
			this.TopBG.SetActive(false);
			this.BotBG.SetActive(false);
			this.Skip.SetActive(false);
			base.GetComponent<BattleUIControl>().SetMissionMode();
			GAME.GetInstance().Player.gameObject.SetActive(true);
			GAME.GetInstance().Player.gameObject.GetComponentInChildren<AutoPC>().refreshFindPath();
			GAME.GetInstance().ScenarioModeKASpawner.ScriptSpawn();
			GAME.GetInstance().missionChecker.EnableStartAlram(0f);
			if (GAME.GetInstance().Player.CODE == 2)
			{
				GAME.GetInstance().Player.PlayerUi.UIControl.SetRPoint();
			}
			NPCDirectionMgr.GetInstance().bUseDirectionMgr = false;
			CameraPathController[] array = UnityEngine.Object.FindObjectsOfType<CameraPathController>();
			for (int i = 0; i < array.Length; i++)
			{
				CameraPathController cameraPathController = array[i];
				if (cameraPathController.cameraPathType == CAMERA_PATH_TYPE.STAGE_START)
				{
					cameraPathController.playCameraPath();
					// Only the first STAGE_START camera path found is played.
					break;
				}
			}
			GAME.GetInstance().GetComponent<MissionChecker>().bCounttime = true;
		}
		else
		{
			// End dialogue: hide the same widgets and hand over to the mission checker's end
			// alarm.
			this.LeftMode.SetActive(false);
			this.RightMode.SetActive(false);
			this.LeftNextPage.SetActive(false);
			this.RightNextPage.SetActive(false);
			this.RightChar.SetActive(false);
			this.LeftChar.SetActive(false);
			this.TopBG.SetActive(false);
			this.BotBG.SetActive(false);
			this.Skip.SetActive(false);
			GAME.GetInstance().missionChecker.StartEndAlram();
		}
	}

	/// <summary>
	/// Reopens the scenario UI for the closing dialogue, taking its row from
	/// StageContainEndScenario and setting up the same group-1 tweens and button routing as Start.
	/// </summary>
	public void StartEndScenario()
	{
		this.bEndScenario = true;
		this.ScenarioIndex = GAME.GetInstance().missionChecker.StageContainEndScenario();
		if (base.GetComponent<BattleUIControl>())
		{
			base.GetComponent<BattleUIControl>().SetChallangeReadyMode();
		}
		NPCDirectionMgr.GetInstance().bUseDirectionMgr = true;
		base.GetComponent<BattleUIControl>().Scenario.SetActive(true);
		UITweener[] array = base.gameObject.GetComponentsInChildren<UITweener>();
		for (int i = 0; i < array.Length; i++)
		{
			UITweener tweener = array[i];
			if (tweener.tweenGroup == 1)
			{
				tweener.PlayForward();
			}
		}
		UIButtonMessage[] components = this.BotBG.GetComponents<UIButtonMessage>();
		for (int j = 0; j < components.Length; j++)
		{
			UIButtonMessage buttonMessage = components[j];
			buttonMessage.target = base.gameObject;
		}
	}
}
