/*
 * Drives the free-for-all battle HUD: a ready countdown, a minutes:seconds play clock, a centred
 * info label, and the ranking list manager found under UserInfoManagerGO. The info label shows the
 * start banner and the respawn countdown. setTimeData is the entry point: it waits out the
 * fractional part of the given seconds, then either runs the ready countdown, which hands over to
 * the play clock at zero, or starts the play clock directly. All timers are coroutines started by
 * name that re-schedule themselves one second at a time, so setPlayTime and matchEnd can cancel
 * them with StopCoroutine and the same name.
 */
using UnityEngine;
using System.Collections;

public class Battle_Free_HUD : MonoBehaviour {
	//===========================================
	// Public members
	//===========================================
	public GameObject TimerGO;
	public GameObject InfoGO;
	public GameObject StartGO;
	public GameObject UserInfoManagerGO;

	public BattleFreeKillCountShow battleFreeKillCountShow;

	//===========================================
	// Private members
	//===========================================
	private UILabel readyTimerLabel;
	private UILabel playTimerLabel;
	private UILabel infoLabel;
	
	[HideInInspector]
	public Battle_UserInfo_Manager battleUserInfoManager;

	/// <summary>
	/// Whole seconds left in the pre-match countdown; setPlayTime treats any value above zero as a
	/// ready countdown still running.
	/// </summary>
	private int remainReadyTime;
	private int remainPlayTime;
	private int resurrectionTime;
	/// <summary>
	/// Set once the play clock has been started, so setPlayTime only stops PlayTimer after it
	/// exists.
	/// </summary>
	private bool bPlayTimeSimul = false;

	//===========================================
	// Private methods
	//===========================================
	private void Awake () {
		// Caches the first label under each assigned object and hides it with alpha 0 until a
		// timer shows it; every GameObject field must be assigned or these lookups throw.
		battleUserInfoManager = UserInfoManagerGO.GetComponentInChildren<Battle_UserInfo_Manager>();

		readyTimerLabel = StartGO.GetComponentInChildren<UILabel>();
		readyTimerLabel.alpha = 0;
		
		playTimerLabel = TimerGO.GetComponentInChildren<UILabel>();
		playTimerLabel.alpha = 0;
		
		infoLabel = InfoGO.GetComponentInChildren<UILabel>();
		infoLabel.alpha = 0;

		setInfoString();
	}

	private void Start() {
		// On screens that are not wide, the AspectUtility on this same object is initialised, so
		// that component must be present.
		if (!GAME.GetInstance().IsWideScreen)
		{
			gameObject.GetComponent<AspectUtility>().InitAspectUtility();
		}
	}

	//===========================================
	// Public methods
	//===========================================
	private void setInfoString() {
		InfoGO.GetComponentInChildren<UILabel>().text = Data.GetString_MSG("STRING_MSG_START_FREEFORALL_001");
	}
	
	/// <summary>
	/// Splits each time into a fractional delay and whole seconds. With remainReadySec 5.3, the
	/// ready coroutine waits 0.3 s, shows 5!, then ticks 4, 3, 2, 1 a second apart. When no whole
	/// ready seconds are left, the play clock starts after its own fractional delay instead.
	/// </summary>
	public void setTimeData(float remainReadySec, float remainPlaySec) {
		float delay = remainReadySec - (int)remainReadySec;
		float playDelay = remainPlaySec - (int)remainPlaySec;

		remainReadyTime = (int)remainReadySec;
		remainPlayTime = (int)remainPlaySec;
		
		readyTimerLabel.text = remainReadyTime + "!";
		calcPlayTimerLabel();
		
		if (remainReadyTime > 0) {
			StartCoroutine("CoStartReadyTimer", delay);
		}
		else {
			StartCoroutine("CoStartPlayTimer", playDelay);
		}
	}

	/// <summary>
	/// Waits out the fractional part of the ready time so later ticks land on whole seconds.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator CoStartReadyTimer(float delay) {
		yield return new WaitForSeconds(delay);
		startReadyTimer();
	}

	/// <summary>
	/// Shows the ready number and the info message together before the first one-second tick.
	/// </summary>
	void startReadyTimer() {
		readyTimerLabel.alpha = 1;
		infoLabel.alpha = 1;
		
		StartCoroutine("ReadyTimer");
	}
	
	/// <summary>
	/// One tick of the ready countdown: waits a second, decrements, and restarts itself by name
	/// while time remains. At zero it starts the play clock and hides the ready number.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator ReadyTimer() {
		yield return new WaitForSeconds(1);
		
		remainReadyTime--;
		
		if (remainReadyTime > 0) {
			readyTimerLabel.text = remainReadyTime + "!";
		}
		else if (remainReadyTime == 0) {
			startPlayTimer();
		}
		
		if (remainReadyTime > 0) {
			StartCoroutine("ReadyTimer");
		}
		else {
			readyTimerLabel.alpha = 0;
			ShowStartLabel();
		}
	}
	
	void setRemainPlayTime(int sec) {
		remainPlayTime = sec;
	}

	/// <summary>
	/// Delays the play clock by the fractional part of the play time given to setTimeData.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator CoStartPlayTimer(float delay) {
		yield return new WaitForSeconds(delay);
		startPlayTimer();
	}

	/// <summary>
	/// Marks the play clock as running, shows it and the Start! banner, then begins the per-second
	/// ticks.
	/// </summary>
	void startPlayTimer() {
		bPlayTimeSimul = true;
		playTimerLabel.alpha = 1;
		
		ShowStartLabel();
		
		StartCoroutine("PlayTimer");
	}

	/// <summary>
	/// Reuses the info label as a large Start! banner, and HideStartLabel hides it again one second
	/// later.
	/// </summary>
	void ShowStartLabel() {
		infoLabel.alpha = 1;
		infoLabel.text = "Start!";
		infoLabel.fontSize = 100; 
		StartCoroutine("HideStartLabel");
	}
	
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator HideStartLabel() {
		yield return new WaitForSeconds(1);
		infoLabel.alpha = 0;
	}

	/// <summary>
	/// One tick of the play clock: decrements, redraws, and restarts itself by name while time
	/// remains. At zero in the free-battle tutorial sub-mode, the clock is hidden and the first
	/// FreeBattleTutorial found makes the result. In other modes the ticking simply stops with
	/// 00:00 showing.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator PlayTimer() {
		yield return new WaitForSeconds(1);
		
		remainPlayTime--;
		
		calcPlayTimerLabel();
		
		if (remainPlayTime > 0) {
			StartCoroutine("PlayTimer");
		}
		else {
			if(GAME.GetInstance().playSubMode == CALRERO.PLAY_SUB_MODE.BATTLE_FREE_TUTORIAL)
			{
				playTimerLabel.alpha = 0;

				FreeBattleTutorial[] pFreeBattleTutorial = (FreeBattleTutorial[])FindObjectsOfType(typeof(FreeBattleTutorial));
				if (pFreeBattleTutorial.Length > 0)
				{
					pFreeBattleTutorial[0].MakeResult();
				}
			}
		}
	}
	
	/// <summary>
	/// Writes a literal 0 before the minutes and pads the seconds to two digits: 125 gives 02:05
	/// and 70 gives 01:10.
	/// </summary>
	void calcPlayTimerLabel() {
		if (remainPlayTime % 60 > 9) {
			playTimerLabel.text = "0" + remainPlayTime/60 + ":" + remainPlayTime%60;
		}
		else {
			playTimerLabel.text = "0" + remainPlayTime/60 + ":0" + remainPlayTime%60;
		}
	}
	
	/// <summary>
	/// Overrides the local clock: a running ready countdown is stopped and hidden, the play clock
	/// is shown, an existing PlayTimer is stopped, and the label is redrawn. No new PlayTimer is
	/// started here, so the value shown stays until another call changes it.
	/// </summary>
	public void setPlayTime(int remainTime) {
		if (remainReadyTime > 0) {
			StopCoroutine("ReadyTimer");
			readyTimerLabel.alpha = 0;
			infoLabel.alpha = 0;
			remainReadyTime = 0;
		}
		
		playTimerLabel.alpha = 1;
		
		if (bPlayTimeSimul) {
			StopCoroutine("PlayTimer");
		}
		
		remainPlayTime = remainTime;
		calcPlayTimerLabel();
	}
	
	/// <summary>
	/// Stops the play clock ticks and hides the clock.
	/// </summary>
	public void matchEnd() {
		StopCoroutine("PlayTimer");
		
		playTimerLabel.alpha = 0;
	}
	
	/// <summary>
	/// Shows a respawn countdown in the info label; with duration 3 it displays 3, 2, 1 a second
	/// apart and then hides the label.
	/// </summary>
	public void startResurrection(int duration) {
		resurrectionTime = duration;
		infoLabel.alpha = 1;
		infoLabel.fontSize = 100; 
		StartCoroutine("CoResurrection");
	}
	
	/// <summary>
	/// Sets the number before waiting, so the last value seen is 1; a duration of zero still shows
	/// 0 for one second.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
	System.Collections.IEnumerator CoResurrection() {
		infoLabel.text = resurrectionTime.ToString();
		yield return new WaitForSeconds(1);
		resurrectionTime--;
		
		if (resurrectionTime > 0) {
			StartCoroutine("CoResurrection");
		}
		else {
			infoLabel.alpha = 0;
		}
	}
	
	/// <summary>
	/// Hides the info label while a respawn countdown is active; the coroutine keeps running and
	/// updating the text underneath.
	/// </summary>
	public void checkResurrectionTimer() {
		if (resurrectionTime > 0) {
			infoLabel.alpha = 0;
		}
	}

	/// <summary>
	/// Turns the Camera component on this object on or off; that component must exist.
	/// </summary>
	public void SetHudCam(bool bUse)
	{
		Camera hudCam = gameObject.GetComponent<Camera>();

		hudCam.enabled = bUse;
	}
}
