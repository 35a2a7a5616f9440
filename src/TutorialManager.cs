/*
 * Runs a singleton tutorial sequencer whose steps are keys in Data.TUTORIAL_Dic. StartTutorial may
 * redirect a step through CheckSkipTutorial, then loads its TutorialInfo. SetTutorialMode places
 * the UI_Tutorial overlay under a root object and either hands the step to TutorialControl or
 * polls in a coroutine until the step can advance to m_iNextStep. When a step has no table row,
 * the sequence ends and CheckCoditionTutorial starts one WaitConditionTutorial coroutine per
 * pending group in m_ActiveTutorialList; each polls game state every frame until its condition
 * launches that tutorial. The cleared list from SetConditionTutorial prunes pending groups in
 * InitTutorial and gates menus through CheckOpen and CheckLockBtn. m_kTutorialInfo and
 * m_kTutorialObject hold the current step and overlay, and every coroutine reads or replaces them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialManager : MonoBehaviour {
	/// <summary>
	/// Number of the step now running. StartTutorial sets it to 999999 when the sequence ends, and
	/// CheckOpen compares menu indices against it.
	/// </summary>
	public int m_iPassiveStep;
	public bool m_bNextStep;
	/// <summary>
	/// Set by NextStep and by E_DIE_BOSS steps. Cleared when a step cannot start, when the sequence
	/// ends, and by EndTutorial.
	/// </summary>
	public bool m_bIsTutorial;
	/// <summary>
	/// Raised while a step waits for a server reply. CheckWebPacket advances the step once
	/// something outside these methods sets it back to false.
	/// </summary>
	public bool m_bIsWebReceive;

	/// <summary>
	/// Overlay loaded from "UI/UI_Tutorial" only when absent, re-parented under the current root
	/// for each step. It is destroyed with DestroyImmediate when the sequence ends, so the next
	/// CreateTutorialObject call loads it again.
	/// </summary>
	public GameObject m_kTutorialObject = null;
	public TutorialInfo m_kTutorialInfo = null;
	
	/// <summary>
	/// These handles let StartTutorial stop the previous step's polling before the next step
	/// starts; otherwise two pollers could both advance the sequence.
	/// </summary>
	private Coroutine m_kObjectCo = null;
	private Coroutine m_kSearchCo = null;
	private Coroutine m_kWebCo = null;

	public bool m_bSkip;
	public bool m_bStart;

	public bool m_bTalk;
	/// <summary>
	/// Set when the last cleared entry belongs to the 23100 or 23200 group. While it is set,
	/// LEVEL_1 waiters skip their check. It is cleared when a sequence ends.
	/// </summary>
	bool m_bWait;

	/// <summary>
	/// True while a LEVEL_1 condition has reached its level but the main UI has not yet met the
	/// child-count test. CheckWaitTutorial exposes it.
	/// </summary>
	bool m_bWaitCloseWindow;

	/// <summary>
	/// Lets CheckWebPacket advance without a reply for any step other than 10000. It is reset as
	/// soon as it is used.
	/// </summary>
	public bool m_bWaitWebSkip;

	/// <summary>
	/// When set, SetConditionTutorial drops the current step's group base from the incoming cleared
	/// list before storing it.
	/// </summary>
	public bool m_bNotSaveTutorial;

	public List<Item> m_kReceiveItem = new List<Item>();

	/// <summary>
	/// One popup is reused: ShowNotOpenContents creates it once and afterwards only replaces its
	/// message.
	/// </summary>
	PopupControl m_kLockPoup = null;

	/// <summary>
	/// UI id passed to InitTutorial. The OPEN_RAID web condition runs its shortcut only when this
	/// is NONE.
	/// </summary>
	CALRERO.UI_ID m_eUIID;

	/// <summary>
	/// Callback that OpenLockEffect runs after the unlock animation and then clears. CheckOpen
	/// plays the animation only while this is set.
	/// </summary>
	public DelegateFunc m_kDelegateFunc;

	/// <summary>
	/// Cleared tutorial numbers, normally supplied by SetConditionTutorial. CheckSkipTutorial and
	/// TempConditionValue append to it locally, so it can hold duplicates.
	/// </summary>
	List<int> m_ClearConditionTutorialList = new List<int>();

	/// <summary>
	/// Pending group starts. Steps inside a group are the base plus a sub index, so step 13106
	/// belongs to base 13100 (13106 % 100 = 6). Entries are removed as their tutorials fire or are
	/// found cleared.
	/// </summary>
	public List<int> m_ActiveTutorialList = new List<int>()
	{
		10000, 10100, 11000, 13000, 13100, 14000, 14100, 15000, 15100,
		16000, 17000, 17100, 19000, 19100, 19200, 19300, 20000, 20100,
		21000, 21100, 22000, 24000, 25000, 27000, 28000, 29000, 31000
	};

	/// <summary>
	/// Shortcut values with no named enum member, cast from raw numbers so RunShortcut's switch can
	/// match them by name.
	/// </summary>
	const CALRERO.SHORTCUT_TYPE SHORTCUT_CHARACTER = (CALRERO.SHORTCUT_TYPE)23;
	const CALRERO.SHORTCUT_TYPE SHORTCUT_PASSIVE = (CALRERO.SHORTCUT_TYPE)24;
	const CALRERO.SHORTCUT_TYPE SHORTCUT_WEAPON = (CALRERO.SHORTCUT_TYPE)25;
	const CALRERO.SHORTCUT_TYPE SHORTCUT_RAID = (CALRERO.SHORTCUT_TYPE)26;
	const CALRERO.SHORTCUT_TYPE SHORTCUT_POWERUP = (CALRERO.SHORTCUT_TYPE)27;

	#region 인스턴스 처리

	private static TutorialManager _instance = null;
	/// <summary>
	/// Creates the component on first call through CALRERO_Util under the name "TutorialManager"
	/// and caches it in the static field; later calls return the cached instance.
	/// </summary>
	public static TutorialManager GetInstance()
	{
		if (_instance == null)
		{
			_instance = CALRERO.CALRERO_Util.UnityComponentSingleton<TutorialManager>("TutorialManager");
		}

		return _instance;
	}

	#endregion

	#region 튜토리얼 세팅

	/// <summary>
	/// Entry point for a sequence. It returns false at once when GAME.m_bTutorial is set. Otherwise
	/// it prunes pending groups against the cleared list, maps step 0 to 1 (InitTutorial(0) starts
	/// step 1), and returns whether StartTutorial got the step running.
	/// </summary>
	public bool InitTutorial(int iPassiveStep, CALRERO.UI_ID _eUIID = CALRERO.UI_ID.NONE)
	{
		// 운영 예외처리
		if (GAME.GetInstance().m_bTutorial)
			return false;

		m_eUIID = _eUIID;

		m_bStart = true;

		// The field starts non-null, but SetConditionTutorial can store whatever list it is given.
		if (m_ClearConditionTutorialList != null)
		{
			CheckClearActiveTutorial();
		}

		m_bNextStep = false;
		
		m_kSearchCo = null;
		
		iPassiveStep = (iPassiveStep == 0 ? 1 : iPassiveStep);
		
		bool isStart = StartTutorial(iPassiveStep, m_bStart);

		if (GAME.GetInstance().m_bLogin)
		{
			// After login, a request for 999999 leaves m_bStart false once StartTutorial returns.
			// Every WaitConditionTutorial loop then idles at its top check until another
			// InitTutorial sets it again.
			if (iPassiveStep == 999999)
				m_bStart = false;
		}

		return isStart;
	}

	/// <summary>
	/// Stops the previous step's pollers and applies skip redirects. A step with no table row ends
	/// the sequence. Otherwise the step's info is loaded and started. bStart true means the step is
	/// entered fresh (from InitTutorial or a condition), which runs its shortcut; false means it
	/// continues from a previous step, which records the next step in GAME and may ask the server
	/// to save.
	/// </summary>
	bool StartTutorial(int iPassiveStep, bool bStart = false)
	{
		if (m_kObjectCo != null)
		{
			StopCoroutine(m_kObjectCo);
		}
		
		if (m_kSearchCo != null)
		{
			StopCoroutine(m_kSearchCo);
		}
		
		if (m_kWebCo != null)
		{
			StopCoroutine(m_kWebCo);
		}
		
		// Clearing the handles lets SetTutorialMode's m_kSearchCo null check start a fresh search.
		m_kObjectCo = m_kSearchCo = m_kWebCo = null;

		// The step may be replaced here, e.g. 19300 becomes 19302 when the character already owns
		// a god weapon, or 999999 when CheckSkipTutorial marks the group complete.
		iPassiveStep = CheckSkipTutorial(iPassiveStep);
		
		m_iPassiveStep = iPassiveStep;

		if (Data.GetInstance().TUTORIAL_Dic.ContainsKey(m_iPassiveStep) == false)
		{
			// StopAllCoroutines also cancels every condition waiter, which is why
			// CheckCoditionTutorial runs again at the end of this branch.
			StopAllCoroutines();

			m_kSearchCo = null;

			CheckDirectAction();
			
			m_iPassiveStep = 999999;

			m_kTutorialInfo = null;

			m_bIsTutorial = false;
			
			if (m_bWait)
			{
				m_bWait = false;
			}
			
			DestroyImmediate(m_kTutorialObject);
			
			// Ending on a sub-step drops its group from the pending list: 13106 % 100 = 6 removes
			// 13100, while ending on 13000 removes nothing.
			int subIndex_s = iPassiveStep % 100;

			if (subIndex_s != 0)
			{
				m_ActiveTutorialList.Remove(iPassiveStep - subIndex_s);
			}

			// On a fresh start this looks at the last cleared entry. If it is a sub-step, e.g.
			// 23105, and its base 23100 is not itself cleared, the base is removed and 23105 is
			// queued, so the group resumes at that step. Bases 23100 and 23200 also remove 23000
			// and raise m_bWait.
			if (bStart)
			{
				if (m_ClearConditionTutorialList.Count > 0)
				{
					int lastTutorialIndex = m_ClearConditionTutorialList[m_ClearConditionTutorialList.Count - 1];

					int lastSubIndex_s = lastTutorialIndex % 100;

					if (lastSubIndex_s != 0)
					{ 
						bool isOpen =false;

						int tempValue = lastTutorialIndex - lastSubIndex_s;
						// Linear scan for the base value among the cleared entries.
						for (int i = 0; i < m_ClearConditionTutorialList.Count; i++)
						{
							if (m_ClearConditionTutorialList[i] == tempValue)
								isOpen = true;
						}

						if (!isOpen)
						{
							m_ActiveTutorialList.Remove(lastTutorialIndex - lastSubIndex_s);
							if (lastTutorialIndex - lastSubIndex_s == 23100
							|| lastTutorialIndex - lastSubIndex_s == 23200)
							{
								m_bWait = true;

								m_ActiveTutorialList.Remove(23000);
							}

							m_ActiveTutorialList.Add(lastTutorialIndex);
						}
					}
				}
			}

			CheckCoditionTutorial(m_ActiveTutorialList);

			return false;
		}

		// A null info returns without the cleanup above, so the condition waiters are not
		// restarted on this path.
		m_kTutorialInfo = Tutorial_Util.GetTutorialInfo(iPassiveStep);

		if (m_kTutorialInfo == null)
		{
			m_bIsTutorial = false;

			return false;
		}

		// Steps 10001 and 30000 and above are moved to the in-game root when the main UI is not
		// loaded.
		if (m_kTutorialInfo.m_iPassiveStep == 10001
			|| m_kTutorialInfo.m_iPassiveStep >= 30000)
		{
			if (AnimateUI.GetInstance() == null)
			{
				m_kTutorialInfo.m_eRoot = TUTORIAL_ROOT.E_INGAME_UI;
			}
		}

		// CheckStartCondition returns true on every path, but for CHARACTER_SELECT with a medic it
		// replaces m_kTutorialInfo, so the info used below can differ from the one fetched above.
		if (CheckStartCondition(m_kTutorialInfo) == false)
			{
			m_bIsTutorial = false;

			DestroyImmediate(m_kTutorialObject);

			CheckCoditionTutorial(m_ActiveTutorialList);

			return false;
		}

		if (bStart)
		{
			// 숏컷 진입
			if (m_kTutorialInfo != null && m_kTutorialInfo.m_iShortCutType != (int)CALRERO.SHORTCUT_TYPE.DEFAULT)
			{
				// For NORMAL_DUNGEON the next step is set to the step itself, and CheckWebPacket
				// re-enters it once the reply arrives. Trace: step X requests mission mode info,
				// the method returns without SetTutorialMode, and then StartTutorial(X) with
				// bStart false reaches SetTutorialMode.
				RunShortcut(m_kTutorialInfo.m_iShortCutType, m_kTutorialInfo.m_iShortCutWorld, m_kTutorialInfo.m_iShortCutStage);

				if (m_kTutorialInfo.m_iShortCutType == (int)CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON)
				{
					m_kTutorialInfo.m_iNextStep = m_kTutorialInfo.m_iPassiveStep;
					m_bIsWebReceive = true;
					m_kWebCo = StartCoroutine(CheckWebPacket());
					return true;
				}
			}
		}
		else
		{
			// A continued step records its successor in GAME. A saved step with an active step
			// other than -1 sends the save request and returns without calling SetTutorialMode.
			GAME.GetInstance().m_iTutorialStep = m_kTutorialInfo.m_iNextStep;

			if (m_kTutorialInfo.m_bSave && m_kTutorialInfo.m_iActiveStep != -1)
			{
				UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, m_kTutorialInfo.m_iPassiveStep);
				return true;
			}
		}

		SetTutorialMode();

		return true;
	}

	/// <summary>
	/// Attaches the overlay under the step's root and returns the root, not the overlay. When the
	/// root is missing, the overlay is left untouched and null is returned, which sends
	/// SetTutorialMode into SearchRootObject.
	/// </summary>
	GameObject CreateTutorialObject()
	{
		GameObject kGameObject = null;

		kGameObject = Tutorial_Util.GetRootObject(m_kTutorialInfo.m_eRoot);
		
		if (kGameObject != null)
		{
			if (m_kTutorialObject == null)
			{
				m_kTutorialObject = (GameObject)ResManager.Instance.Load("UI/UI_Tutorial");
			}

			m_kTutorialObject.SetActive(true);
			m_kTutorialObject.transform.parent = kGameObject.transform;
			// Re-parenting keeps the previous local transform, so scale and position are reset
			// relative to the new root.
			m_kTutorialObject.transform.localScale = Vector3.one;
			m_kTutorialObject.transform.localPosition = Vector3.zero;

			// BattleScene 특수처리
			if (m_kTutorialInfo.m_eRoot == TUTORIAL_ROOT.E_BATTLE_UI)
			{
				// Battle-root overlays get layer 12 on the overlay and its children through
				// NGUITools.
				NGUITools.SetLayer(m_kTutorialObject, 12);
			}

			if (m_kTutorialObject.activeSelf)
			{
				m_kTutorialObject.SetActive(true);
			}
		}
		else
		{
			return null;
		}

		return kGameObject;
	}

	/// <summary>
	/// Waits one frame, then checks about every half second. It advances to m_iNextStep once
	/// m_bIsWebReceive is cleared or the mission popup is open. For steps other than 10000 it also
	/// advances when m_bWaitWebSkip is set. It has no timeout.
	/// </summary>
	IEnumerator CheckWebPacket()
	{
		yield return null;

		while (true)
		{
			// Each pass waits 0.5 s here plus one frame at the bottom of the loop.
			yield return new WaitForSeconds(0.5f);

			if (m_bIsWebReceive == false || (MissionPopupControl.GetInstance() != null && MissionPopupControl.GetInstance().IsOpen))
			{
				// 받았으면 TutorialMode를 진행시킴
				StartTutorial(m_kTutorialInfo.m_iNextStep);

				break;
			}

			if (m_kTutorialInfo.m_iPassiveStep == 10000)
			{
				if (MissionPopupControl.GetInstance() != null && MissionPopupControl.GetInstance().IsOpen)
				{
					StartTutorial(m_kTutorialInfo.m_iNextStep);

					break;
				}
			}
			else if (m_bWaitWebSkip)
			{
				m_bWaitWebSkip = false;
				StartTutorial(m_kTutorialInfo.m_iNextStep);

				break;
			}

			yield return null;
		}
	}

	IEnumerator CheckDieBoss()
	{
		yield return null;

		while (true)
		{
			if (GAME.GetInstance().missionChecker.m_kMissionClearWebPacket != null
				&& !GAME.GetInstance().missionChecker.m_bRewardBox)
			{
				StartTutorial(m_kTutorialInfo.m_iNextStep);
				break;
			}

			yield return null;
		}
	}

	#endregion

	#region 튜토리얼 진행

	/// <summary>
	/// Shows the current info. Sub-mode comparisons rely on enum order: E_WAIT_TALK and above hide
	/// the overlay, E_ACTION_CLICK up to E_WAIT_TALK put it in wait mode, and lower values hide it.
	/// Wait steps then poll for a reply or an object, E_DIE_BOSS hides the overlay, and every other
	/// mode is passed to TutorialControl.InitTutorialInfo. Without a root, one SearchRootObject
	/// retry loop is started.
	/// </summary>
	public void SetTutorialMode()
	{
		if (m_kTutorialInfo == null)
			return;

		// Waiters assign m_kTutorialInfo directly, so the step number is synced from it here.
		m_iPassiveStep = m_kTutorialInfo.m_iPassiveStep;

		GameObject kRootObject = CreateTutorialObject();

		if (kRootObject != null && m_kTutorialObject != null)
		{
			if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_WAIT)
			{
				if (m_kTutorialInfo.m_eSubMode >= TUTORIAL_SUB_MODE.E_WAIT_TALK)
				{
					m_kTutorialObject.SetActive(false);
				}
				// Wait 모드
				else if (m_kTutorialInfo.m_eSubMode >= TUTORIAL_SUB_MODE.E_ACTION_CLICK)
				{
					m_kTutorialObject.GetComponent<TutorialControl>().SetWaitMode();
				}
				else
				{
					m_kTutorialObject.SetActive(false);
				}

				m_bNextStep = false;

				if (m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_WAIT_WEB)
				{
					m_bIsWebReceive = true;
					m_kWebCo = StartCoroutine(CheckWebPacket());
				}
				else
				{
					// 튜토리얼 완료 조건 체크
					m_kObjectCo = StartCoroutine(CheckObject());
				}
			}
			else if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_DIE_BOSS)
			{
				m_kTutorialObject.SetActive(false);
				m_bIsTutorial = true;
			}
			else
			{
				if (m_kTutorialObject.activeSelf == false)
				{
					m_kTutorialObject.SetActive(true);
				}

				m_kTutorialObject.GetComponent<TutorialControl>().InitTutorialInfo(m_kTutorialInfo);
			}
		}
		else if (m_kSearchCo == null)
		{
			// The m_kSearchCo guard keeps the retry loop from starting twice, since
			// SearchRootObject itself calls back into this method.
			m_kSearchCo = StartCoroutine(SearchRootObject());
		}
	}

	// 다음 튜토리얼
	public void NextStep()
	{
		// Needs m_kTutorialInfo to be set. It stops the overlay's sound and, for steps 10, 13002,
		// 15002, 18002 and 20002, clears the mission result before moving to the next step.
		m_bIsTutorial = true;

		if (m_kTutorialObject != null)
		{
			m_kTutorialObject.GetComponent<TutorialControl>().StopSound();
		}

		if (m_kTutorialInfo.m_iPassiveStep == 10
			|| m_kTutorialInfo.m_iPassiveStep == 13002
			|| m_kTutorialInfo.m_iPassiveStep == 15002
			|| m_kTutorialInfo.m_iPassiveStep == 18002
			|| m_kTutorialInfo.m_iPassiveStep == 20002)
		{
			GAME.GetInstance().missionChecker.ClearMissionResult(true);
		}

		StartTutorial(m_kTutorialInfo.m_iNextStep);
	}

	/// <summary>
	/// Retries SetTutorialMode at each end of frame until an overlay exists. Its own calls cannot
	/// start a second loop because m_kSearchCo stays non-null until it exits.
	/// </summary>
	IEnumerator SearchRootObject()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();

			SetTutorialMode();

			if (m_kTutorialObject != null)
			{
				m_kSearchCo = null;
				break;
			}
		}
	}

		/// <summary>
		/// Polls at each end of frame for the step's object. A name such as "A;B" is split at the
		/// first ';' into "A" and "B". The second name is tried only when the first is not found,
		/// and finding it redirects the next step to m_iActiveStep. Destroy-wait steps advance once
		/// the object is gone; all other steps advance once it appears.
		/// </summary>
		IEnumerator CheckObject()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();

			// 객체체크
			GameObject kGameObject = null;

			int iIndex = m_kTutorialInfo.m_szObjectName.IndexOf(";");

			// 두 개로 체크
			if (iIndex != -1)
			{
				string szFirstName = m_kTutorialInfo.m_szObjectName.Substring(0, iIndex);

				// The length argument takes everything after the separator: for "A;B", iIndex 1
				// gives Substring(2, 1).
				string szSecondName = m_kTutorialInfo.m_szObjectName.Substring(iIndex + 1, (m_kTutorialInfo.m_szObjectName.Length - iIndex - 1));

				kGameObject = Tutorial_Util.GetStringToActionObject(szFirstName, m_kTutorialInfo.m_eRoot);

				// 첫번째가 없으면 두번째
				if (kGameObject == null)
				{
					kGameObject = Tutorial_Util.GetStringToActionObject(szSecondName, m_kTutorialInfo.m_eRoot);

					if (kGameObject != null)
					{
						m_kTutorialInfo.m_iNextStep = m_kTutorialInfo.m_iActiveStep;
					}
				}
			}
			// 1개만
			else
			{
				kGameObject = Tutorial_Util.GetStringToActionObject(m_kTutorialInfo.m_szObjectName, m_kTutorialInfo.m_eRoot);
			}

			// 없어졌을 때 진행
			if (m_kTutorialInfo.m_eMode == TUTORIAL_MODE.E_WAIT
				&& m_kTutorialInfo.m_eSubMode == TUTORIAL_SUB_MODE.E_WAIT_DESTROY_OBJECT)
			{
				// The destroy wait fires on the first frame the lookup returns null, including
				// when the name never matched anything.
				if (kGameObject == null)
				{
					if (m_kTutorialObject.activeSelf == true)
					{
						m_kTutorialObject.SetActive(true);
					}

					StartTutorial(m_kTutorialInfo.m_iNextStep);
					break;
				}
			}
			// 일반적인 경우
			else
			{
				// Objects whose name contains "Popup" get panel depth 15 and UI_VIPBenefit objects
				// get layer 12 before the next step starts.
				if (kGameObject != null)
				{
					// DeadPopup은 이상하게 덧씌어짐
					if (kGameObject.name.Contains("Popup"))
					{
						kGameObject.GetComponent<UIPanel>().depth = 15;
					}
					else if (kGameObject.name.Contains("UI_VIPBenefit"))
					{
						// VipPopup 은 레벨처리가 좀 이상함
						NGUITools.SetLayer(kGameObject, 12);
					}
					
					// The overlay may have been destroyed by an ended sequence, so it is recreated
					// before being activated.
					if (m_kTutorialObject == null)
					{
						CreateTutorialObject();
					}

					if (m_kTutorialObject.activeSelf == false)
					{
						m_kTutorialObject.SetActive(true);
					}

					StartTutorial(m_kTutorialInfo.m_iNextStep);
					break;
				}
			}

			yield return null;
		}
	}

	IEnumerator RunShortcutCoroutine()
	{
		RunShortcut(m_kTutorialInfo.m_iShortCutType, m_kTutorialInfo.m_iShortCutWorld, m_kTutorialInfo.m_iShortCutStage);

		if (m_kTutorialInfo.m_iShortCutType == (int)CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON)
		{
			m_kTutorialInfo.m_iNextStep = m_kTutorialInfo.m_iPassiveStep;
			m_bIsWebReceive = true;
			m_kWebCo = StartCoroutine(CheckWebPacket());
			yield return null;
		}
	}

	/// <summary>
	/// Does nothing without the main UI. It stores the type on AnimateUI, then switches on it.
	/// GACHA, PASSIVE and POWERUP reset the stored type to DEFAULT before opening the soul window;
	/// the other cases leave it set. The four dungeon types set world and stage and then request
	/// mission mode info.
	/// </summary>
	public void RunShortcut(int iType, int iWorldID, int iStageID)
	{
		//프롤로그
		if (AnimateUI.GetInstance() == null)
			return;

		AnimateUI.GetInstance().ShortCutType = (CALRERO.SHORTCUT_TYPE)iType;

		switch (AnimateUI.GetInstance().ShortCutType)
		{
			// 던젼 진입
			case CALRERO.SHORTCUT_TYPE.NORMAL_DUNGEON:
			case CALRERO.SHORTCUT_TYPE.BOSS_DUNGEON:
			case CALRERO.SHORTCUT_TYPE.DARK_DUNGEON:
			case CALRERO.SHORTCUT_TYPE.ELITE_DUNGEON:
				// 월드, 스테이지 설정
				GAME.GetInstance().WorldID = iWorldID;
				GAME.GetInstance().StageID = iStageID;
				UINetManager.GetInstance().RequestMissionModeInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
				break;
            
            case CALRERO.SHORTCUT_TYPE.GACHA:
                AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
                AnimateUI.GetInstance().OpenSoulWindow((int)CALRERO.E_INVENTORY_TYPE.Skill);

				break;

			case CALRERO.SHORTCUT_TYPE.ETC:
				// 해당 보상을 받는 UI 오픈.
				AnimateUI.GetInstance().OpenTreasureBoxPopup();
				break;

			case CALRERO.SHORTCUT_TYPE.MAX:
				AnimateUI.GetInstance().OpenArmorWindow();
				break;

			case SHORTCUT_CHARACTER:
				AnimateUI.GetInstance().OnClickChar();
				break;

			case SHORTCUT_PASSIVE:
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
				AnimateUI.GetInstance().OpenSoulWindow((int)CALRERO.E_INVENTORY_TYPE.Passive);
				break;

			case SHORTCUT_WEAPON:
				AnimateUI.GetInstance().OpenWeaponWindow();
				break;

			case SHORTCUT_RAID:
				AnimateUI.GetInstance().OpenRaidBridge(false);
				break;

			case SHORTCUT_POWERUP:
				AnimateUI.GetInstance().ShortCutType = CALRERO.SHORTCUT_TYPE.DEFAULT;
				AnimateUI.GetInstance().OpenSoulWindow((int)CALRERO.E_INVENTORY_TYPE.Skill);

				if (AnimateUI.GetInstance().SoulWindow != null)
				{
					// After the skill window opens, every activated card of RARE grade or higher
					// gets its click handler run.
					SoulGridControl iBundle = SoulControl.GetInstance().SoulFunc.ActiveTable;

					for (int i = 0; i < iBundle.ActivateObjs.Count; i++)
					{
						if (iBundle.ActivateObjs[i].GetComponent<SoulCardInfo>().Soul.nGrade >= (int)CALRERO.SOUL_GRADE.RARE)
						{
							iBundle.ActivateObjs[i].GetComponent<SoulCardInfo>().OnClickSoulCard();
						}
					}
				}
				break;
		}
	}

	IEnumerator OpenSoulWindowToInfo()
	{
		yield return new WaitForEndOfFrame();

		AnimateUI.GetInstance().OpenSoulWindow((int)CALRERO.E_INVENTORY_TYPE.Skill);

		// 스킬창이 열리는 Wait
		yield return new WaitForSeconds(0.5f);
	}

	public void SetSoulInfo(int iIndex, bool bFlag)
	{
		// Forwards to the overlay's TutorialControl, so the overlay must exist when this is
		// called.
		m_kTutorialObject.GetComponent<TutorialControl>().SetSoulInfo(iIndex, bFlag);
	}

	public void SetCharacterinfo(long nCID, int iDropCode)
	{
		m_kTutorialObject.GetComponent<TutorialControl>().SetCharacterInfo(nCID, iDropCode);
	}

	/// <summary>
	/// Only CHARACTER_SELECT is examined. A medic's m_kTutorialInfo field, not the parameter, is
	/// replaced by the active step's info, while an assassin keeps it. Every path returns true.
	/// </summary>
	public bool CheckStartCondition(TutorialInfo _kTutorialInfo)
	{
		switch (_kTutorialInfo.m_iConditionType)
		{
			case (int)CALRERO.CONDITION_TYPE.CHARACTER_SELECT:
				{
					int classIndex = GAME.GetInstance().getSelectedCharacterInfo().nClassType;

					switch (classIndex)
					{
						// 어쌔신
						case (int)CALRERO.PC_CLASS.ASSASSIN:

							break;
						// 메딕
						case (int)CALRERO.PC_CLASS.MEDIC:
							m_kTutorialInfo = Tutorial_Util.GetTutorialInfo(_kTutorialInfo.m_iActiveStep);
                            break;
					}

					return true;
				}
		}

		return true;
	}


	#endregion

	#region 튜토리얼 체크

	// 튜토리얼 체크
	public void CheckTutorial()
	{
		// Cancels every coroutine, including a running step's pollers, then starts a fresh waiter
		// for each pending group.
		StopAllCoroutines();

		CheckCoditionTutorial(m_ActiveTutorialList);
    }

	/// <summary>
	/// Starts a waiter for each entry that has a table row when its root exists or the entry is
	/// 10000; when its root is not the main UI and the main-UI root is absent; or when the entry
	/// lies in 24000 to 29999. List.Find returns 0 when nothing matches, so an entry is skipped
	/// while its m_iClearStep is itself still pending, e.g. 13000 is skipped while 13100 is listed.
	/// </summary>
	void CheckCoditionTutorial(List<int> _iActionStepList)
	{
		if (_iActionStepList == null)
			return;

		for (int i = 0; i < _iActionStepList.Count; i++)
		{
            if (Data.GetInstance().TUTORIAL_Dic.ContainsKey(_iActionStepList[i]))
            {
                TutorialInfo kTempData = Tutorial_Util.GetTutorialInfo(_iActionStepList[i]);
            	// Root 있을 때 체크
            	if (Tutorial_Util.GetRootObject(kTempData.m_eRoot) != null
            		|| _iActionStepList[i] == 10000)
            	{
            		// 튜토리얼이 클리어되지 않은 것만 실행
            		if (_iActionStepList.Find(item => item == kTempData.m_iClearStep) == 0)
            		{
            			StartCoroutine(WaitConditionTutorial(kTempData));
            		}
            	}
            	else if (kTempData.m_eRoot != TUTORIAL_ROOT.E_MAIN_UI
            		   && Tutorial_Util.GetRootObject(TUTORIAL_ROOT.E_MAIN_UI) == false)
            	{
            		// 튜토리얼이 클리어되지 않은 것만 실행
            		if (_iActionStepList.Find(item => item == kTempData.m_iClearStep) == 0)
            		{
            			StartCoroutine(WaitConditionTutorial(kTempData));
            		}
            	}
                else if (_iActionStepList[i] >= 24000
                    && _iActionStepList[i] < 30000
                    && _iActionStepList.Find(item => item == kTempData.m_iClearStep) == 0)
                {
                    StartCoroutine(WaitConditionTutorial(kTempData));
                }
            }
		}
	}

	/// <summary>
	/// One waiter per pending group, checked at each end of frame and idle while m_bStart is false.
	/// A break inside the switch only leaves the switch, so the check repeats next frame. A firing
	/// condition usually removes the group, records a step in GAME, sets m_kTutorialInfo and shows
	/// it, then ends the waiter. bFlag records that a shortcut was run, which lets later checks
	/// skip the UI test.
	/// </summary>
	IEnumerator WaitConditionTutorial(TutorialInfo _kConditionTutorial)
	{
		bool bFlag = false;

		while (true)
		{
			yield return new WaitForEndOfFrame();

			if (m_bStart == false)
			{
				yield return null;
				continue;
			}

			switch (_kConditionTutorial.m_iConditionType)
			{
				// 해당 월드, 스테이지에 들어갔을 때
				case (int)CALRERO.CONDITION_TYPE.STAGE_START:
					{
						// Needs world and stage to match exactly. When the object name is not
						// "None", it also waits for that object.
						if (GAME.GetInstance().WorldID == _kConditionTutorial.m_iConditionValue1
							&& GAME.GetInstance().StageID == _kConditionTutorial.m_iConditionValue2)
						{
							if (_kConditionTutorial.m_szObjectName.Equals("None") == false
								&& Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot) == null)
							{
								break;
							}

							m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

							if (AnimateUI.GetInstance() == null)
							{
								if (Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot) == null)
								{
									// Outside the main UI a missing object costs one frame, and
									// the step then proceeds anyway with info reloaded from the
									// table; 10000 is moved to the in-game root.
									yield return null;
								}

								m_kTutorialInfo = Tutorial_Util.GetTutorialInfo(_kConditionTutorial.m_iPassiveStep);

								if (_kConditionTutorial.m_iPassiveStep == 10000)
								{
									// 인게임에서 튜토리얼 진행
									m_kTutorialInfo.m_eRoot = TUTORIAL_ROOT.E_INGAME_UI;

									GAME.GetInstance().m_iTutorialStep = m_kTutorialInfo.m_iPassiveStep;
								}
							}
							else
							{
								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iPassiveStep;
								m_kTutorialInfo = _kConditionTutorial;
							}

							SetTutorialMode();
							yield break;
						}

						break;
					}

					// 해당 월드, 스테이지에 들어갔을 때 실행
				case (int)CALRERO.CONDITION_TYPE.STAGE_START_TIMER:
					{
						if (GAME.GetInstance().WorldID == _kConditionTutorial.m_iConditionValue1
							&& GAME.GetInstance().StageID == _kConditionTutorial.m_iConditionValue2)
						{
							m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

							GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
							m_kTutorialInfo = _kConditionTutorial;

							SetTutorialMode();
							yield break;
						}

						break;
					}

				case (int)CALRERO.CONDITION_TYPE.STAGE_CLEAR:
					{
						if (Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot) != null)
						{
							// Stage number across worlds: world 2, stage 3 gives (2 - 1) * 10 + 3
							// = 13, which must equal the engaged stage and the current StageID.
							int stageValue = (_kConditionTutorial.m_iConditionValue1 - 1) * 10 + _kConditionTutorial.m_iConditionValue2;

							if (GAME.GetInstance().WorldID == _kConditionTutorial.m_iConditionValue1
								&& GAME.GetInstance().missionChecker.EngageStageID == stageValue)
							{
								if (GAME.GetInstance().StageID == GAME.GetInstance().missionChecker.EngageStageID)
								{
									if (UINetManager.GetInstance().IsClear)
									{
										m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

										GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
										m_kTutorialInfo = _kConditionTutorial;
										SetTutorialMode();
										yield break;
									}
									else
									{
										// 주인공이 죽었으면 이벤트가 실행이 되면 안됨
										GAME.GetInstance().m_iTutorialStep = 999999;
										yield break;
									}
								}
							}
						}

						break;
					}

				case (int)CALRERO.CONDITION_TYPE.STAGE_CLEAR_IN_DUNGEON:
					{
						// 던젼 클리어하면 이벤트 실행
						if (Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot) != null)
						{
							int stageValue = (_kConditionTutorial.m_iConditionValue1 - 1) * 10 + _kConditionTutorial.m_iConditionValue2;

							if (GAME.GetInstance().WorldID == _kConditionTutorial.m_iConditionValue1
								&& GAME.GetInstance().missionChecker.EngageStageID == stageValue
								&& GAME.GetInstance().StageID == GAME.GetInstance().missionChecker.EngageStageID)
							{
								m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
								m_kTutorialInfo = _kConditionTutorial;
								SetTutorialMode();
								yield break;
							}
						}

						break;
					}

					// 월드에, 스테이지 클리어 했을 때
				case (int)CALRERO.CONDITION_TYPE.STAGE_CLEAR_OVER:
					{
						// With the name "None", the root itself is the trigger object.
						GameObject kGameObject = _kConditionTutorial.m_szObjectName == "None"
							? Tutorial_Util.GetRootObject(_kConditionTutorial.m_eRoot)
							: Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot);

						if (kGameObject != null)
						{
							if (GAME.GetInstance().missionChecker.LastClearStageID >= _kConditionTutorial.m_iConditionValue2)
							{
								// Reads as bFlag || (AnimateUI exists && childCount < 9); after a
								// shortcut has run, the child-count test is skipped.
								if (bFlag || AnimateUI.GetInstance() != null && AnimateUI.GetInstance().transform.childCount < 9)
								{
									m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

									GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

									m_kTutorialInfo = _kConditionTutorial;

									StartTutorial(_kConditionTutorial.m_iPassiveStep, true);
									yield break;
								}
								else if (_kConditionTutorial.m_iPassiveStep >= 12000)
								{
									// 오브젝트가 생성되었을 때 실행한다
									m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

									// This start shows the step directly and records the step
									// itself, not its successor, in GAME.
									GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iPassiveStep;

									m_kTutorialInfo = _kConditionTutorial;

									SetTutorialMode();

									yield break;
								}
							}
						}
						else
						{
							// When the trigger is missing, the shortcut runs once and the info's
							// shortcut type is zeroed so later frames do not repeat it.
							if (_kConditionTutorial.m_iShortCutType != (int)CALRERO.SHORTCUT_TYPE.DEFAULT)
							{
								bFlag = true;

								RunShortcut(_kConditionTutorial.m_iShortCutType, _kConditionTutorial.m_iShortCutWorld, _kConditionTutorial.m_iShortCutStage);

								_kConditionTutorial.m_iShortCutType = 0;
							}
						}

						break;
					}

				// 웹에 요청했을 때 실행
				case (int)CALRERO.CONDITION_TYPE.WEB:
					{
						int idx = _kConditionTutorial.m_iConditionValue1;
						switch (idx) //  웹 체크용도Index
						{
							// 보스 레이드를 클릭했을 때
							case (int)CALRERO.TUTORIAL_WEB.TRAIN_BRIEFING:
								{
									if (MissionRootMgr.GetInstance() != null 
										&& MissionRootMgr.GetInstance().m_kRaidStartEffect != null)
									{
										m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

										GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

										m_kTutorialInfo = _kConditionTutorial;

										SetTutorialMode();
										yield break;
									}
									break;
								}

							// 상점 클릭했을 때
							case (int)CALRERO.TUTORIAL_WEB.OPEN_SHOP:
								{
									if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().Shop != null)
									{
										m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

										GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

										m_kTutorialInfo = _kConditionTutorial;
										SetTutorialMode();
										yield break;
									}
									break;
								}

							// 레이드를 클릭했을 때
							case (int)CALRERO.TUTORIAL_WEB.OPEN_RAID:
								{
									// Like STAGE_CLEAR_OVER, a shortcut run sets bFlag so the next
									// frame fires. CheckSkipTutorial is called first for its side
									// effects: for 21100 or 21101 with raid inactive it reports
									// completion, removes 21100 and returns 999999, which ends the
									// waiter.
									if (bFlag || (AnimateUI.GetInstance() != null
										&& AnimateUI.GetInstance().Raid != null))
									{
										m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

										GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

										m_kTutorialInfo = _kConditionTutorial;

										SetTutorialMode();
										yield break;
									}
									else if (m_eUIID == CALRERO.UI_ID.NONE)
									{
										if (_kConditionTutorial.m_iShortCutType != (int)CALRERO.SHORTCUT_TYPE.DEFAULT)
										{
											if (CheckSkipTutorial(_kConditionTutorial.m_iPassiveStep) == 999999)
											{
												yield break;
											}

											bFlag = true;

											RunShortcut(_kConditionTutorial.m_iShortCutType, _kConditionTutorial.m_iShortCutWorld, _kConditionTutorial.m_iShortCutStage);

											_kConditionTutorial.m_iShortCutType = (int)CALRERO.SHORTCUT_TYPE.DEFAULT;
										} 
									}
									break;
								}

							// 스킬을 뽑았을 때
							case (int)CALRERO.TUTORIAL_WEB.SOUL_GACHA:
								{
									if (AnimateUI.GetInstance() != null)
									{
										GameObject temp = Tutorial_Util.GetStringToActionObject("UI_GachaResult", TUTORIAL_ROOT.E_MAIN_UI);

										if (temp != null)
										{
											int iSkillCount = 0;
											// Counts activated skill souls in the first entry of
											// SkillSoulDic. When the count equals the constant,
											// step 31000 starts directly whatever this waiter's
											// own step is.
											for (int i = 0; i < GAME.GetInstance().SoulMgr.SkillSoulDic[0].Count; i++)
											{
												if (GAME.GetInstance().SoulMgr.SkillSoulDic[0][i].bActivate)
												{
													iSkillCount++;
												}
											}

											if (AnimateUI.GetInstance() != null
												&& AnimateUI.GetInstance().SoulWindow == true
												&& iSkillCount == Data.GetConstInt("DEF_2ndCLASS_RESTRICTION_SOUL_COUNT"))
											{
												m_ActiveTutorialList.Remove(31000);

												StartTutorial(31000);

												yield break;
											}
										}
									}
									break;
								}

							// 스킬업을 했을 때
							case (int)CALRERO.TUTORIAL_WEB.SOUL_GRADE_UP:
								{
									if (AnimateUI.GetInstance() != null
										&& AnimateUI.GetInstance().SoulWindow != null)
									{
										GameObject temp = Tutorial_Util.GetStringToActionObject("UI_SoulGradeUpPopup", TUTORIAL_ROOT.E_MAIN_UI);

										if (temp != null)
										{
											// 튜토리얼 완료
											m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

											GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

											m_kTutorialInfo = _kConditionTutorial;

											SetTutorialMode();
											yield break;
										}
									}

									break;
								}
						}

						break;
					}

				// 미션 완료했을 때
				case (int)CALRERO.CONDITION_TYPE.COMPLETE_MISSION:
					{
						if (GAME.GetInstance().WorldID == _kConditionTutorial.m_iConditionValue1)
						{
							if (GAME.GetInstance().missionChecker.MissionRewardInfos != null 
								&& GAME.GetInstance().missionChecker.MissionRewardInfos.Count >= _kConditionTutorial.m_iConditionValue1)
							{
								// Reward infos are indexed by world minus one, so world 3 reads
								// index 2; the Count check above keeps that index in range.
								int rateIndex = GAME.GetInstance().missionChecker.MissionRewardInfos[_kConditionTutorial.m_iConditionValue1 - 1].nRankCnt;

								if (rateIndex >= _kConditionTutorial.m_iConditionValue2
									&& MissionControl.GetInstance() != null)
								{
									m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

									GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

									m_kTutorialInfo = _kConditionTutorial;

									StartTutorial(m_kTutorialInfo.m_iPassiveStep, true);

									yield break;
								}
							}
						}
						break;
					}

					// 캐릭터 레벨 달성 시
				case (int)CALRERO.CONDITION_TYPE.LEVEL_1:
					{
						if (m_bWait == true)
						{
							break;
						}

						// 레벨 조건을 달성했으면
						if (_kConditionTutorial.m_iConditionValue1 <= GAME.GetInstance().getSelectedCharacterInfo().nLevel)
						{
							// Marks the level as reached. It is cleared only if the menu test
							// below passes on this frame.
							m_bWaitCloseWindow = true;

							// 메뉴가 하나도 없으면
							if (AnimateUI.GetInstance() != null && AnimateUI.GetInstance().transform.childCount < 9)
							{
								m_bWaitCloseWindow = false;

								m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;

								m_kTutorialInfo = _kConditionTutorial;

								StartTutorial(m_kTutorialInfo.m_iPassiveStep, true);

								yield break;
							}

							// Both branches below overwrite this, picking the main UI when
							// AnimateUI exists and the in-game UI otherwise.
							TUTORIAL_ROOT eRoot = TUTORIAL_ROOT.E_BATTLE_UI;

							if (AnimateUI.GetInstance() != null)
							{
								eRoot = TUTORIAL_ROOT.E_MAIN_UI;
							}
							else { eRoot = TUTORIAL_ROOT.E_INGAME_UI; }

							GameObject levelUpAlram = Tutorial_Util.GetStringToActionObject("UI_LevelUpAlram", eRoot);

							// If the level-up notice is showing and no step is active, step 30000
							// starts instead of this waiter's step, and the group stays pending.
							if (levelUpAlram != null
								&& m_iPassiveStep < 1000000
								&& m_kTutorialInfo == null)
							{
								StartTutorial(30000);
								yield break;
							}
						}

						break;
					}

				case (int)CALRERO.CONDITION_TYPE.LEVEL_2:
					{
						// Same soul count as the SOUL_GACHA case, here gated on the main UI's
						// child count instead of the gacha result window.
						if (AnimateUI.GetInstance() != null
							&& AnimateUI.GetInstance().transform.childCount < 9)
						{
							int iSkillCount = 0;
							for (int i = 0; i < GAME.GetInstance().SoulMgr.SkillSoulDic[0].Count; i++)
							{
								if (GAME.GetInstance().SoulMgr.SkillSoulDic[0][i].bActivate)
								{
									iSkillCount++;
								}
							}

							if (iSkillCount == Data.GetConstInt("DEF_2ndCLASS_RESTRICTION_SOUL_COUNT"))
							{
								// 튜토리얼 완료
								m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
								m_kTutorialInfo = _kConditionTutorial;
								StartTutorial(m_kTutorialInfo.m_iPassiveStep, true);
								yield break;
							}
						}
						break;
					}

				case (int)CALRERO.CONDITION_TYPE.COMPLETE_TUTORIAL:
					{
						if (Tutorial_Util.GetRootObject(_kConditionTutorial.m_eRoot) != null)
						{
							// Fires when the selected character's class type equals the first
							// condition value and the root exists.
							if (GAME.GetInstance().getSelectedCharacterInfo().nClassType == _kConditionTutorial.m_iConditionValue1)
							{
								m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
								m_kTutorialInfo = _kConditionTutorial;
								SetTutorialMode();
								yield break;
							}
						}

						break;
					}

					// 결과창이 뜨면
				case (int)CALRERO.CONDITION_TYPE.EXIST_RESULT_POPUP:
					{
						// Fires on the first frame after m_bStart is set, with no further check.
						m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

						StartTutorial(_kConditionTutorial.m_iPassiveStep, true);

						yield break;
					}

					// 전설의 무기가 활성화되었을 때
				case (int)CALRERO.CONDITION_TYPE.USE_SOUL_ALL:
					{
						if (AnimateUI.GetInstance() != null 
							&& AnimateUI.GetInstance().m_kGodWeapon != null)
						{
							bool isActive = false;

							// Column 1 of each ULTIMATE_Dic row is read as a class type; the scan
							// stops at the first matching weapon reported active.
							foreach (var item in Data.GetInstance().ULTIMATE_Dic)
							{
								int classType = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[item.Key][1]);

								if (classType == GAME.GetInstance().getSelectedCharacterInfo().nClassType)
								{
									isActive = GAME.GetInstance().ItemMgr.IsGodWeaponActive(item.Key);

									if (isActive)
										break;
								}
							}

							if (isActive)
							{
								StartTutorial(_kConditionTutorial.m_iPassiveStep);
							}

							// Once the god-weapon UI exists, the waiter ends whether or not a step
							// started, and the group stays in the pending list.
							yield break;
						}

						break;
					}

					// 캐릭터 선택에서 직업이상 캐릭터 선택
				case (int)CALRERO.CONDITION_TYPE.CHARACTER_SELECT:
					{
						// 검사
						if (Tutorial_Util.GetStringToActionObject(_kConditionTutorial.m_szObjectName, _kConditionTutorial.m_eRoot) != null)
						{
							// An assassin shows this step, a medic starts the active step through
							// StartTutorial, and any other class ends the waiter with nothing
							// shown.
							m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);
							int iClass = GAME.GetInstance().getSelectedCharacterInfo().nClassType;

							if (iClass == (int)CALRERO.PC_CLASS.ASSASSIN)
							{
								GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
								m_kTutorialInfo = _kConditionTutorial;
								SetTutorialMode();
							}
							else if (iClass == (int)CALRERO.PC_CLASS.MEDIC)
							{
								StartTutorial(_kConditionTutorial.m_iActiveStep);
							}

							yield break;
						}

						break;
					}

					// 조건 없이 바로 실행
				case (int)CALRERO.CONDITION_TYPE.NONE:
					{
						// These three steps go through StartTutorial with bStart so that skip
						// rules and shortcuts apply; every other NONE step is shown immediately.
						if (_kConditionTutorial.m_iPassiveStep == 15100
							|| _kConditionTutorial.m_iPassiveStep == 15111
							|| _kConditionTutorial.m_iPassiveStep == 15123)
						{
							m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

							GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iPassiveStep;
							m_kTutorialInfo = _kConditionTutorial;
							StartTutorial(_kConditionTutorial.m_iPassiveStep, true);
							yield break;
						}

						m_ActiveTutorialList.Remove(_kConditionTutorial.m_iPassiveStep);

						GAME.GetInstance().m_iTutorialStep = _kConditionTutorial.m_iNextStep;
						m_kTutorialInfo = _kConditionTutorial;
						SetTutorialMode();
						yield break;
					}
			}

			// Combined with the end-of-frame wait at the top, each pass spans a frame boundary.
			yield return null;
		}
	}

		#region 클리어 튜토리얼
	// 완료한 튜토리얼 조건을 체크한다
	void CheckClearActiveTutorial()
	{
		// Removes each cleared entry and its thousand-level base: 13106 gives subIndex 106 and
		// removes 13106 and 13000; 15100 gives 100 and removes 15100 and 15000.
		for (int i = 0; i < m_ClearConditionTutorialList.Count; i++)
		{
			// 차례대로 Clear시킴
			m_ActiveTutorialList.Remove(m_ClearConditionTutorialList[i]);

			int subIndex = (m_ClearConditionTutorialList[i] % 1000);
			
			// 폐기한 100 조건값을 강제로 지운다.
			if (m_ClearConditionTutorialList[i] % 1000 == 100
				|| subIndex != 0)
			{
				m_ActiveTutorialList.Remove(m_ClearConditionTutorialList[i] - subIndex);
			}
		}
	}

	/// <summary>
	/// 클리어된 튜토리얼 조건 설정
	/// </summary>
	/// <param name="_ConditionTutorialList"></param>
	public void SetConditionTutorial(List<int> _ConditionTutorialList)
	{
		// Needs m_kTutorialInfo when the flag is set. The current step's group base is removed
		// from the incoming list, e.g. step 13106 removes 13100. The list reference itself is then
		// stored, so the caller's list and this field are the same object.
		if (m_bNotSaveTutorial)
		{
			int step_s = m_kTutorialInfo.m_iPassiveStep % 100;
			step_s = m_kTutorialInfo.m_iPassiveStep - step_s;

			_ConditionTutorialList.Remove(step_s);
		}

		m_ClearConditionTutorialList = _ConditionTutorialList;

		// 튜토리얼 버튼 업데이트
		if (AnimateUI.GetInstance() != null)
		{
			AnimateUI.GetInstance().SideFuncBtn.GetComponent<SideBtnControl>().CheckNewFlag((int)CALRERO.SIDE_BUTTON.SIDE_HERO);
		}
	}

	// 임시용
    public void TempConditionValue(int _iValue)
    {
        // Appends without a duplicate check. Pending groups are pruned against it only at the next
        // InitTutorial.
        m_ClearConditionTutorialList.Add(_iValue);
    }

	#endregion

	#endregion

	#region 기타

	/// <summary>
	/// Passive tutorial steps that open a menu, as CheckOpen takes them.
	/// </summary>
	public static class TUTORIAL_ID
	{
		public const int ARMOR_INVENTORY_TUTORIAL = 20100;
	}

	/// <summary>
	/// Answers whether a menu with this tutorial index may open. With a step running, it compares
	/// the step against the index: 13103 against 13100 gives 13103 / 13100 = 1 &lt; 100 and sub
	/// index 3 &lt; 5. If a callback is set, the lock effect plays and false is returned while the
	/// callback runs later. Otherwise the menu opens only if the index is in the cleared list, with
	/// a popup on refusal.
	/// </summary>
	public bool CheckOpen(int iIndex, bool bPopup = true)
	{
		if (GAME.GetInstance().m_bTutorial)
			return true;

		if (m_kTutorialInfo != null
			&& m_iPassiveStep > 10000
			&& m_iPassiveStep >= iIndex
			&& m_iPassiveStep / iIndex < 100)
		{
			if (m_iPassiveStep % 100 < 5
				&& m_iPassiveStep != 20100
				&& m_kDelegateFunc != null)
			{
				StartCoroutine(OpenLockEffect());
				return false;
			}

			return true;
		}
		else
		{
			// An exact match is required: clearing 13000 does not open a menu asked for as 13100.
			for (int i = 0; i < m_ClearConditionTutorialList.Count; i++)
			{
				if (m_ClearConditionTutorialList[i] == iIndex)
				{
					return true;
				}
			}

            // 팝업
            if (bPopup)
            {
                ShowNotOpenContents(iIndex);
            }

			return false;
		}
	}

	/// <summary>
	/// Needs an overlay whose TutorialControl has a dummy object. It plays the unlock sound,
	/// attaches the effect under the step's object, and waits 0.9 s. If that object has fewer than
	/// four children it stops with the callback still set. Otherwise it hides child 3, waits 1 s,
	/// then runs and clears m_kDelegateFunc.
	/// </summary>
	IEnumerator OpenLockEffect()
	{
		if (m_kTutorialObject != null)
		{
			TutorialControl kTutorialControl = m_kTutorialObject.GetComponent<TutorialControl>();

			if (kTutorialControl.m_kDumyObject != null)
			{
				GameObject obj = Tutorial_Util.GetStringToActionObject(kTutorialControl.m_kTutorialInfo.m_szObjectName, TUTORIAL_ROOT.E_MAIN_UI);

				// Lock 클릭 사운드
				SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_BUTTON_UNROCK", gameObject.transform);

				// 이펙트
				GameObject kEffect = (GameObject)ResManager.Instance.Load("effect/EF_UI_Lock_openfx");

				kEffect.transform.parent = obj.transform;
				kEffect.transform.localPosition = Vector3.zero;
				kEffect.transform.localScale = Vector3.one;

				yield return new WaitForSeconds(0.9f);

				// 다른 탭으로 이동 시 해당 버튼 자물쇠 삭제하지 않고 바로 선택된 탭으로 이동
				if (obj.transform.childCount < 4)
					yield break;

				// lock 삭제
				obj.transform.GetChild(3).gameObject.SetActive(false);

				yield return new WaitForSeconds(1f);

				m_kDelegateFunc();

                m_kDelegateFunc = null;
			}
		}

		yield return null;
	}
    
	/// <summary>
	/// Maps the menu index to a message key; an index with no case passes string.Empty. Without an
	/// existing popup and without the main UI, nothing is shown.
	/// </summary>
	void ShowNotOpenContents(int iIndex)
	{
		string szMessage = string.Empty;

		switch (iIndex)
		{
			// 영웅의 사당
			case 13100:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK27_003");
				break;

			// 장비
			case 20100:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK41_001");
				break;

			// 무기
			case 15100:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK35_001");
				break;

			// 업적
			case 17100:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK39_005");
				break;

			// 미션
			case 18100:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK46_006");
				break;

			// ETC
			case 22000:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK49_007");
				break;

			// 레이드
			case 21000:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK53_008");
				break;

			// 상점
			case 23000:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK55_009");
				break;

			// 전설의 무기
			case 19200:
				szMessage = Data.GetString_MSG("STRING_MSG_TUTORIAL_BUTTON_LOCK73_010");
				break;


		}

		if (m_kLockPoup == null && AnimateUI.GetInstance() != null)
        {
            m_kLockPoup = PopupControl.SimplePopup(
                            AnimateUI.GetInstance().transform,
                            new Vector3(0, 180),
                            szMessage,
                            1f);
        }
        else if (m_kLockPoup != null)
        {
            m_kLockPoup.Message = szMessage;
        }
	}

	/// <summary>
	/// For each cleared entry 13100, 15100, 17100, 21000 or 19200, it hides the last child of the
	/// matching transform. Duplicated entries hide the same child again. It returns 0, including
	/// when the list is null.
	/// </summary>
	public int CheckLockBtn(Transform kTreasure, Transform kInventory, Transform kWeaponInven,
		Transform Achievement, Transform Shop, Transform BossRaid, Transform GodWeapon)
	{
		if (m_ClearConditionTutorialList == null)
			return 0;

		for (int i = 0; i < m_ClearConditionTutorialList.Count; i++)
		{
			// 방어구
			if (m_ClearConditionTutorialList[i] == 13100)
			{
				// A 13100 entry is tested separately from the else-if chain below, so one entry
				// can only match one branch in total.
				Transform Armor = kInventory.GetChild(kInventory.childCount - 1);
				Armor.gameObject.SetActive(false);
			}

			// 무기
			if (m_ClearConditionTutorialList[i] == 15100)
			{
				Transform Weapon = kWeaponInven.GetChild(kWeaponInven.childCount - 1);
				Weapon.gameObject.SetActive(false);
			}
			// 업적
			else if (m_ClearConditionTutorialList[i] == 17100)
			{
				// 업적의 경우 잠금 처리만 해주면 된다.
				Transform Ture_Achievement = Achievement.GetChild(Achievement.childCount - 1);
				Ture_Achievement.gameObject.SetActive(false);
			}

			// 레이드
			else if (m_ClearConditionTutorialList[i] == 21000)
			{
				// 레이드의 경우 잠금 처리만 해주면 된다.
				Transform Ture_BossRaid = BossRaid.GetChild(BossRaid.childCount - 1);
				Ture_BossRaid.gameObject.SetActive(false);
			}

			// 전설의 무기
			else if (m_ClearConditionTutorialList[i] == 19200)
			{
				// 전설무기 잠금 처리만 해주면 된다.
				Transform Ture_GodWeapon = GodWeapon.GetChild(GodWeapon.childCount - 1);
				Ture_GodWeapon.gameObject.SetActive(false);
			}
		}

		return 0;
	}


	/// <summary>
	/// Tutorial 종료
	/// </summary>
	public void EndTutorial()
	{
        // Clears the step and overlay and stops every coroutine, condition waiters included. The
        // pending list is unchanged, so waiters return only with CheckTutorial or the end of
        // another sequence.
        m_bIsTutorial = false;
		m_kTutorialInfo = null;

		DestroyImmediate(m_kTutorialObject);

		StopAllCoroutines();
	}

    public bool CheckWaitTutorial()
    {
        // True from the moment a LEVEL_1 level is reached until the main UI allows that tutorial
        // to start.
        return m_bWaitCloseWindow;
    }

    /// <summary>
    /// 중복된 튜토리얼 스킵하기
    /// </summary>
    int CheckSkipTutorial(int _iPassiveStep)
	{
		// Redirects a step from the player's current state. Some branches jump deeper into the
		// group; others mark the group done by returning 999999, sending the server a completion
		// step and appending the base to the cleared list. Trace for 19: both souls active and two
		// equip slots, one with a non-empty equip list, gives 46.
		if (_iPassiveStep == 19)
		{
			Soul kSoul100101 = GAME.GetInstance().SoulMgr.GetSkillSoulBySoulID(100101, GAME.GetInstance().accountInfo.nSelectedCharIndex);
			Soul kSoul100301 = GAME.GetInstance().SoulMgr.GetSkillSoulBySoulID(100301, GAME.GetInstance().accountInfo.nSelectedCharIndex);

			// 1차스킬이 활성화 됨.
			if (kSoul100101.bActivate == true)
			{
				// 2차스킬이 인벤 상에 존재(활성화)하지 않음 
				if (kSoul100301.bActivate == false)
				{
					// First skill active and second not gives 25. With both active, zero equip
					// entries gives 28, one gives 30, and more gives 31 unless a slot already
					// holds a soul.
					_iPassiveStep = 25;
				}
				// 두 스킬이 모두 활성화 되었음
				else
				{
					// 스킬 장착 슬롯
					if (GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.Count == 0)
					{
						_iPassiveStep = 28;
					}
					// 빈칸이 하나있으면
					else if (GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.Count == 1)
					{
						_iPassiveStep = 30;
					}
					else
					{
						_iPassiveStep = 31;

						// 이미 다 장착한게 있으면 다이렉트로 해줌
						foreach (Soul item in GAME.GetInstance().getSelectedCharacterInfo().EquipSkillSoulDic.Values)
						{
							// 이미 하나를 장착했다면
							if (item.nSoulEquipIDList.Count > 0)
							{
								_iPassiveStep = 46;
								break;
							}
						}
					}
				}
			}
		}
		// 링 장착
		else if (_iPassiveStep == 13100)
		{
			// A ring with three or more random options completes the group; exactly two jumps to
			// 13106.
			List<Item> kSelectList = GAME.GetInstance().getSelectedCharacterInfo().GetEquipItems(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY);
			Item isExistRing = kSelectList.Find(item => (GAME.GetInstance().ItemMgr.getItemTypeBycode(item.nItemID) == "ItemType_Ring"));
			// 완성된 반지가 이미 있으면
			if (isExistRing != null && isExistRing.m_kRandomOptionList.Count >= 3)
			{
				_iPassiveStep = 999999;
				UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 13017);

				m_ClearConditionTutorialList.Add(13000);
			}
			else if (isExistRing != null && isExistRing.m_kRandomOptionList.Count == 2)
			{
				// 반지만 완성 했으면 강화란으로 진입시킨다.
				_iPassiveStep = 13106;
			}
		}
		// 무기 장착
		else if (_iPassiveStep == 15100)
		{
			bool isExist = false;

			// Checks the inventory's weapon-slot items for either of the two listed item IDs. With
			// neither present it goes to 15109, unless a character weapon with enchant grade 2 and
			// a positive enchant level completes the group.
			List<Item> kList = GAME.GetInstance().ItemMgr.GetItemList(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);
			kList = kList.FindAll(item => (GAME.GetInstance().ItemMgr.getEquipPosBycode(item.nItemID) == "EquipPosition_Weapon"));

			for (int i = 0; i < kList.Count; i++)
			{
				// 기본 무기가 하나라도 있으면
				if (kList[i].nItemID == 101890600
					|| kList[i].nItemID == 102890700)
				{
					isExist = true;
					break;
				}
			}

			// 무기가 없으면
			if (!isExist)
			{
				_iPassiveStep = 15109;

				kList = GAME.GetInstance().getSelectedCharacterInfo().stItemList;
				kList = kList.FindAll(item => (GAME.GetInstance().ItemMgr.getEquipPosBycode(item.nItemID) == "EquipPosition_Weapon"));

				// 강화된 무기가 있다면...
				for (int i = 0; i < kList.Count; i++)
				{
					if (kList[i].nEnchantGrade == 2 && kList[i].nEnchantLevel > 0)
					{
						_iPassiveStep = 999999;

						UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 15119);

						m_ClearConditionTutorialList.Add(15100);
						break;
					}
				}
			}
		}
		// 완성 갑옷 튜토리얼
		else if (_iPassiveStep == 16000)
		{
			// 미션 보상을 체크한다.
			if (GAME.GetInstance().missionChecker.MissionRewardInfos[0].bHalfClear)
			{
				// Uses the half-clear flag of the first mission reward entry; the list must hold
				// at least one entry here.
				_iPassiveStep = 999999;

				UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 16005);

				m_ClearConditionTutorialList.Add(16000);
			}
        }
		// 갑옷 완성도 튜토리얼
		else if (_iPassiveStep == 20100)
		{
			List<Item> kList = GAME.GetInstance().ItemMgr.GetItemList(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP);

            kList = GAME.GetInstance().getSelectedCharacterInfo().stItemList;
			kList = kList.FindAll(item => (GAME.GetInstance().ItemMgr.getEquipPosBycode(item.nItemID) == "EquipPosition_Head"));

			for (int i = 0; i < kList.Count; i++)
			{
				// 강화된 투구가 있으면 튜토리얼 스킵
				if (kList[i].nEnchantLevel > 0 )
				{
					_iPassiveStep = 999999;

					UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 15131);

					m_ClearConditionTutorialList.Add(15100);
					break;
				}
			}
		}
		// 레이드 튜토리얼
		else if (_iPassiveStep == 21100 || _iPassiveStep == 21101)
		{
			// Needs AnimateUI loaded. With raid inactive, both raid steps end the group and 21100
			// leaves the pending list.
			if (!AnimateUI.GetInstance().m_bRaidActive)
			{
				_iPassiveStep = 999999;

				UINetManager.GetInstance().OnRequestTutorialSet(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, 21106);

				m_ActiveTutorialList.Remove(21100);
			}
		}
		// 전설의 무기가 이미 있으면
		else if (_iPassiveStep == 19300)
		{
			// Owning any god weapon moves the start to 19302.
			if (GAME.GetInstance().getSelectedCharacterInfo().stGodWeaponList.Count > 0)
			{
				_iPassiveStep = 19302;
			}
		}

		return _iPassiveStep;
	}

	/// <summary>
	/// 클리어 되었는지??
	/// </summary>
	/// <param name="eClearStep"></param>
	/// <returns></returns>
	public bool IsClearTutorial(TUTORIAL_CONDITION_INDEX eClearStep)
	{
		bool bReturn = false;

		if (m_ClearConditionTutorialList.Find(Step => Step == (int)eClearStep) == 0)
		{
			bReturn = true;
		}

		return bReturn;
	}

	void CheckDirectAction()
	{
	}

	/// <summary>
	/// Runs after the current frame ends, so the UI closes happen outside the caller's frame work.
	/// </summary>
	public void HomeStart()
	{
		StartCoroutine(CoHomeStart());
	}

	IEnumerator CoHomeStart()
	{
		// Closes the achievement window, attendance event, mission window with its mode bridge and
		// level-up notice where present, waits 0.5 s, then advances with NextStep. AnimateUI must
		// exist.
		yield return new WaitForEndOfFrame();

		if (AnimateUI.GetInstance().Achievement != null)
		{
			AnimateUI.GetInstance().CloseAchievement();
		}

		if (AnimateUI.GetInstance().m_kAttendEvent != null)
		{
			DestroyObject(AnimateUI.GetInstance().m_kAttendEvent);
		}

		if (MissionControl.GetInstance() != null)
		{
			MissionControl.GetInstance().OnClickClose();
			AnimateUI.GetInstance().CloseModeBidge();
		}

		if (AnimateUI.GetInstance().LevelUpAlram != null)
		{
			DestroyImmediate(AnimateUI.GetInstance().LevelUpAlram);
		}

		yield return new WaitForSeconds(0.5f);

		NextStep();
	}

	/// <summary>
	/// False when GAME.m_bTutorial is set. Otherwise it reports whether a pending group is about to
	/// fire: each group is paired with a last-cleared stage (13100 with 4, 19100 with 10), a level
	/// (24000 with 10, 29000 with 30), or for 21100 an active raid while 21000 is no longer
	/// pending.
	/// </summary>
	public bool CheckPlayingTutorial()
	{
		if (GAME.GetInstance().m_bTutorial)
			return false;

		bool bPlaying = false;

		if (m_ActiveTutorialList.Contains(13100) && GAME.GetInstance().missionChecker.LastClearStageID == 4)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(14100) && GAME.GetInstance().missionChecker.LastClearStageID == 5)
		{
			bPlaying = true;
		}
		else if ((m_ActiveTutorialList.Contains(20100) || m_ActiveTutorialList.Contains(20102))
			&& GAME.GetInstance().missionChecker.LastClearStageID == 6)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(17100) && GAME.GetInstance().missionChecker.LastClearStageID == 7)
		{
			bPlaying = true;
		}
		else if ((m_ActiveTutorialList.Contains(15100) || m_ActiveTutorialList.Contains(15102))
			&& GAME.GetInstance().missionChecker.LastClearStageID == 8)
		{
			bPlaying = true;
		}
		else if (!m_ActiveTutorialList.Contains(21000) && m_ActiveTutorialList.Contains(21100) && AnimateUI.GetInstance().m_bRaidActive)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(19100) && GAME.GetInstance().missionChecker.LastClearStageID == 10)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(24000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 10)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(25000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 14)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(27000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 16)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(26000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 18)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(28000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 21)
		{
			bPlaying = true;
		}
		else if (m_ActiveTutorialList.Contains(29000) && GAME.GetInstance().getSelectedCharacterInfo().nLevel == 30)
		{
			bPlaying = true;
		}

		return bPlaying;
	}
	#endregion

	/// <summary>
	/// Callback type held by m_kDelegateFunc and run by OpenLockEffect.
	/// </summary>
	public delegate void DelegateFunc();
}
