/*
 * Holds the in-game mission UI root: two cameras fitted to the screen ratio, slots for the sweep
 * and character purchase popups, and tween playback by group. Start deactivates the object and
 * registers it on UINetManager. Because of this, GetInstance falls back to that reference while
 * the object is inactive.
 */
using UnityEngine;
using System.Collections;

public class MissionRootMgr : MonoBehaviour 
{
	public GameObject UICamera;
	public GameObject UpperCamera;
	
	//하우스에서 미션 정보 유지가 필요해 정보 하나만 드러냄	
	//코드에서 미션결과에 대한 변수 설정을 위해 태그: HideInInspector 
	[HideInInspector] public GameObject MissionResult;
	
	public GameObject m_kRaidStartEffect;

	// 컨티뉴 팝업에 캐릭터 구입 기능을 넣기 위해서.
	private GameObject m_buyCharPopup = null;
	public GameObject BuyCharPopup
	{
		get{ return m_buyCharPopup; }
		set{ m_buyCharPopup = value; }
	}
	
	// 소탕 레이어를 보스일 경우 upper쪽에 보여주기 위해 별개로 선언중.
	private MissionSweepControl m_sweepControl = null;
	public MissionSweepControl SweepControl
	{
		get{ return m_sweepControl; }
		set{ m_sweepControl = value; }
	}
	
	// 소탕 결과 팝업을 보스일 경우 upper쪽에 보여주기 위해 별개로 선언중.
	private SweepRewardControl m_sweepReward = null;
	public SweepRewardControl SweepReward
	{
		get{ return m_sweepReward; }
		set{ m_sweepReward = value; }
	}
	
	// 소탕 결과 팝업을 보스일 경우 upper쪽에 보여주기 위해 별개로 선언중.
	private GameObject m_sweepPopup = null;
	public GameObject SweepPopup
	{
		get{ return m_sweepPopup; }
		set{ m_sweepPopup = value; }
	}

	static MissionRootMgr _instance = null;
	
	/// <summary>
	/// Returns the enabled instance. While no instance is enabled, it returns UINetManager's
	/// InGameMission, which Start sets.
	/// </summary>
	public static MissionRootMgr GetInstance()
	{
		if (_instance == null)
		{
			return UINetManager.GetInstance().InGameMission;
		}
		return _instance;
	}
	
	void OnEnable()
	{
		_instance = this;
	}

	void OnDisable()
	{
		// Clears the registration only if it is this object's, so a newer enabled instance is not
		// lost.
		if (_instance == this)
		{
			_instance = null;
		}
	}
	
	// Use this for initialization
	void Start() 
	{
		//비율에 대한 대응이 가능하도록 코드 보완
		if(!GAME.GetInstance().IsWideScreen)
		{
			UICamera.GetComponent<AspectUtility>().InitAspectUtility();
			UpperCamera.GetComponent<AspectUtility>().InitAspectUtility();
		}			
		
		// Deactivating runs OnDisable and clears _instance, so from then on GetInstance returns
		// the reference registered on the next line.
		gameObject.SetActive(false);

		UINetManager.GetInstance().InGameMission = this;
	}
	
	public void PlayForward( CALRERO.UI_ANIMATION uiAnimIndex )
	{
		// GetComponentsInChildren without arguments skips inactive children, so only active tweens
		// whose tweenGroup equals the enum's integer value are played.
		UITweener[] kTweens = gameObject.GetComponentsInChildren<UITweener>();
		
		foreach( UITweener tween in kTweens )
		{
			if(tween.tweenGroup == ( int )uiAnimIndex )
			{
				tween.PlayForward();
			}			
		}
	}

	public void PlayReverse( CALRERO.UI_ANIMATION uiAnimIndex )
	{
		UITweener[] kTweens = gameObject.GetComponentsInChildren<UITweener>();
		
		foreach( UITweener tween in kTweens )
		{
			if(tween.tweenGroup == ( int )uiAnimIndex )
			{
				tween.PlayReverse();
			}	
		}
	}

	/// <summary>
	/// This overload compares tweenGroup against the same integer space as the UI_ANIMATION
	/// overloads, so equal numeric values from the two enums select the same tweens.
	/// </summary>
	public void PlayForward( CALRERO.UI_INGAME_ANIM uiAnimIndex )
	{
		UITweener[] kTweens = gameObject.GetComponentsInChildren<UITweener>();
		
		foreach( UITweener tween in kTweens )
		{
			if(tween.tweenGroup == ( int )uiAnimIndex )
			{
				tween.PlayForward();
			}	
		}
	}

	public void PlayReverse( CALRERO.UI_INGAME_ANIM uiAnimIndex )
	{
		UITweener[] kTweens = gameObject.GetComponentsInChildren<UITweener>();
		
		foreach( UITweener tween in kTweens )
		{
			if(tween.tweenGroup == ( int )uiAnimIndex )
			{
				tween.PlayReverse();
			}		
		}
	}

	public void OnClickGameOption()
	{
		GameObject kGameOption	= (GameObject)ResManager.Instance.Load("UI/UI_GameOption");
		kGameOption.transform.parent		= NGUITools.GetRoot(gameObject).transform;
		kGameOption.transform.localPosition	= Vector3.zero;
		kGameOption.transform.localScale	= Vector3.one;
		kGameOption.layer = (int)CALRERO.ScenarioType.SCENARIO_TYPE;
		
		// Pauses the game; nothing in this class resumes it.
		Time.timeScale = 0;
	}
	
	IEnumerator DestroyUIPrefab(GameObject go)
	{
		// Waits for the duration of the first TweenPosition found under go, then destroys it. The
		// wait uses scaled time and stalls while timeScale is 0.
		float fTime = go.GetComponentInChildren<TweenPosition>().duration;
		yield return new WaitForSeconds(fTime);
		
		DestroyImmediate(go);
	}
}
