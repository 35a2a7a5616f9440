/*
 * Opens the option popup only when no OptionBtnDelegate exists yet, placing "UI/UI_GameOption"
 * under this UI's root. Outside BATTLE play mode it pauses the game by setting Time.timeScale to
 * 0. The backgrounding variant waits 0.1 s first; WaitForSeconds counts scaled time, so the wait
 * finishes before the pause takes effect.
 */
using UnityEngine;
using System.Collections;
using CALRERO;

public class GameOptionControl : MonoBehaviour
{
	public void OnClickGameOption()
	{		
		if(FindObjectOfType<OptionBtnDelegate>() == null)
		{
			GameObject objectPrefab = (GameObject)ResManager.Instance.Load("UI/UI_GameOption");
			objectPrefab.transform.parent = NGUITools.GetRoot(gameObject).transform;
			objectPrefab.transform.localPosition = Vector3.zero;
			objectPrefab.transform.localScale = Vector3.one;
			
			if(GAME.GetInstance().playMode != PLAY_MODE.BATTLE)
			{
				Time.timeScale = 0.0f;
			}
		}
	}

	public void OnClickGameOptionForBackgrouding()
	{		
		if(FindObjectOfType<OptionBtnDelegate>() == null)
		{
			GameObject objectPrefab = (GameObject)ResManager.Instance.Load("UI/UI_GameOption");
			objectPrefab.transform.parent = NGUITools.GetRoot(gameObject).transform;
			objectPrefab.transform.localPosition = Vector3.zero;
			objectPrefab.transform.localScale = Vector3.one;
			
			StartCoroutine( CoDelayedTimeScaleZero() );
		}
	}
	
	IEnumerator CoDelayedTimeScaleZero()
	{
		yield return new WaitForSeconds(0.1f);
		
		if(GAME.GetInstance().playMode != PLAY_MODE.BATTLE)
		{
			Time.timeScale = 0.0f;
		}
	}
}
