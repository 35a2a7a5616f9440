/*
 * Plays the card-draw effect and then hands the draw result to the result screen. InitGachaProcess
 * stores the result, sets IsEffect and registers FinishGacha on the white background's fade.
 * Meanwhile, Update speeds up the card's spin. FinishGacha then waits one frame, builds
 * UI_GachaResult under AnimateUI, clears IsEffect and destroys this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using CALRERO;
using CALRERO.Attributes;


public class GachaProcessControl : MonoBehaviour
{
	public GameObject	WhiteBackground;
	public UISprite		Card;

	int	m_gachaID;
	int	m_tryCount;
	List<Item>	m_itemList;
	List<Soul>	m_soulList;


	public void InitGachaProcess(int gachaID, int tryCount, List<Item> itemList, List<Soul> soulList)
	{
		GAME.GetInstance().IsEffect = true;

		m_gachaID = gachaID;
		m_tryCount = tryCount;
		m_itemList = itemList;
		m_soulList = soulList;
		
		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_CARDSTART", gameObject.transform);
		EventDelegate.Add(WhiteBackground.GetComponent<TweenAlpha>().onFinished, FinishGacha);
	}

	void Update() {
		// Shortening the rotation duration each frame makes the card spin faster, down to a floor
		// of 0.1 seconds.
		float	dur = Card.GetComponent<TweenRotation>().duration - Time.deltaTime * 0.165f;
		Card.GetComponent<TweenRotation>().duration = Mathf.Max(0.1f, dur);
	}


	void FinishGacha()
	{
		StartCoroutine(FinishGachaDelay());
	}

	IEnumerator FinishGachaDelay()
	{
		yield return new WaitForEndOfFrame();

		GameObject goGachaResult = (GameObject)ResManager.Instance.Load("UI/UI_GachaResult");
		goGachaResult.transform.parent		= AnimateUI.GetInstance().transform;
		goGachaResult.transform.localScale	= Vector3.one;
		goGachaResult.transform.localPosition = Vector3.zero;
		goGachaResult.GetComponent<GachaResultControl>().InitGachaResult(m_gachaID, m_tryCount, m_itemList, m_soulList);
		SoulControl.GetInstance().GachaResultObject = goGachaResult;
		GAME.GetInstance().IsEffect = false;

		DestroyImmediate(gameObject);
	}
}
