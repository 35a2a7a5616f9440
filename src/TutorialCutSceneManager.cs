using CALRERO;
using System.Collections;
using UnityEngine;

/// <summary>
/// The camera of the play tutorial's closing cut scenes. The first cut scene hands back to the
/// tutorial script when it ends, which starts the second; when that one ends, or when the player
/// skips, the tutorial is marked as played and the game goes home.
/// </summary>
public class TutorialCutSceneManager : MonoBehaviour
{
	public Animation cameraWalk;
	public string firstCutSceneAnim;
	public string secondCutSceneAnim;
	public string bgmName;

	public PlayTutorial tutorialscript;
	public Animator PCAnimator;
	public Animator zngaAnimator;
	public Animator KnwuAnimator;
	public GameObject FighterKnwu;

	private Camera mainCamera;
	private bool bEnded;

	public void StartBGM()
	{
		BgmManager.GetInstance().playBgm(this.bgmName);
	}

	public void StartCutScene(bool bFirst)
	{
		this.ChangeCamera(true);
		base.StartCoroutine(this.PlayCutScene(this.firstCutSceneAnim, bFirst));
	}

	public void SecondCutScene()
	{
		this.ChangeCamera(true);
		base.StartCoroutine(this.PlayCutScene(this.secondCutSceneAnim, false));
	}

	private IEnumerator PlayCutScene(string animName, bool bFirst)
	{
		if (this.cameraWalk != null && !string.IsNullOrEmpty(animName) && this.cameraWalk[animName] != null)
		{
			this.cameraWalk.Play(animName);
			yield return new WaitForSeconds(this.cameraWalk[animName].length);
		}
		if (bFirst)
		{
			this.ChangeCamera(false);
			this.tutorialscript.DoNextScript();
		}
		else
		{
			this.EndCutScene();
		}
	}

	private void ChangeCamera(bool bCutScene)
	{
		if (this.mainCamera == null)
		{
			this.mainCamera = Camera.main;
		}
		if (this.mainCamera != null)
		{
			this.mainCamera.enabled = !bCutScene;
		}
		Camera cutSceneCamera = base.GetComponentInChildren<Camera>();
		if (cutSceneCamera != null)
		{
			cutSceneCamera.enabled = bCutScene;
		}
	}

	/// <summary>
	/// Ends the tutorial: the "PlayTutorial" key keeps the next login from sending the character
	/// here again.
	/// </summary>
	public void EndCutScene()
	{
		if (this.bEnded)
		{
			return;
		}
		this.bEnded = true;
		base.StopAllCoroutines();
		PlayerPrefs.SetInt("PlayTutorial", 1);
		PlayerPrefs.Save();
		GAME.GetInstance().IsPlayTutorial = false;
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		GAME.GetInstance().StageID = 0;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().StartLoadLevel();
	}
}
