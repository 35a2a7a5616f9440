/*
 * Drives the intro. Start resets the time scale, initialises the SDK plugin, the push plugin and
 * the BGM manager, and centres the logo. EndSplash hides the logo panel and, one frame later,
 * begins loading the next scene in the background with activation held back while the intro movie
 * plays. The movie's finish callback releases that activation, so the scene switches only after
 * the movie has ended.
 */
using Ionic.Zlib;
using SDK;
using System;
using System.Collections;
using UnityEngine;

public class IntroManager : MonoBehaviour
{
	public UIPanel LogoRoot;

	public GameObject LogoGroup;

	private AsyncOperation m_loader;

	private void Awake()
	{
	}

	private void Start()
	{
		Time.timeScale = 1f;
		Plugin.GetInstance().Init();
		PushPlugin.Instance.Init();
		BgmManager.GetInstance();
		this.ArrangeLogoToCenter();
	}

	private void mOnReceiveDeferredLink(string deeplink)
	{
		Debug.Log(string.Format("mOnReceiveDeferredLink deeplink: {0}", deeplink));
	}

	private void ArrangeLogoToCenter()
	{
		NGUITools.UpdateWidgetCollider(this.LogoGroup);
		BoxCollider component = this.LogoGroup.GetComponent<BoxCollider>();
		// Moving the group by the negated collider centre puts the centre of its bounds at the
		// parent's origin; for example, a centre of (40, -10) gives a position of (-40, 10).
		this.LogoGroup.transform.localPosition = -component.center;
	}

	public void EndSplash()
	{
		this.LogoRoot.enabled = false;
		base.StartCoroutine(this.CoPlayMovie());
	}

	private IEnumerator CoPlayMovie()
	{
		yield return null;
		// Only local-resource (DEV) content goes straight to Login; every other type goes through Patcher.
		GAME.GetInstance().LoadSceneName = ((ResManager.Instance.contentsType != ContentsType.LocalResource) ? "Patcher" : "Login");
		this.m_loader = Application.LoadLevelAsync(GAME.GetInstance().LoadSceneName);
		this.m_loader.allowSceneActivation = false;
		GameObject Movie = UnityEngine.Object.Instantiate(Resources.Load("appBundle/Game/MoviePlay")) as GameObject;
		MoviePlay mp = Movie.GetComponent<MoviePlay>();
		mp.onFinishedMovie = new Action(this.FinishMovie);
		mp.Play();
	}

	private void FinishMovie()
	{
		Plugin.GetInstance().MobileSDK_AppUpdate(string.Empty);
		this.FinishAppUpdate(null);
	}

	private void FinishAppUpdate(string param)
	{
		// m_loader is already set here, because the movie that leads to this call is created only
		// after LoadLevelAsync.
		this.m_loader.allowSceneActivation = true;
	}
}
