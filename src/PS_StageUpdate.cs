using System.Collections;
using UnityEngine;

/// <summary>
/// The patcher screen that fetches the bundles of the chosen world's stages, then loads the game.
/// </summary>
public class PS_StageUpdate : MonoBehaviour
{
	public UISlider progressBar;

	public void DoStart()
	{
		TSContentsLoader.Instance.callbackProgress = OnProgress;
		StartCoroutine(CoDownload());
	}

	IEnumerator CoDownload()
	{
		yield return StartCoroutine(TSContentsLoader.Instance.LevelDownloadStart());
		ResManager.Instance.type = PATCHER_TYPE.NOTING;
		GAME.GetInstance().LoadLevel();
	}

	void OnProgress(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename)
	{
		if (progressBar != null)
			progressBar.value = totalPercent;
	}
}
