using System.Collections;
using UnityEngine;

/// <summary>
/// The patcher screen that fetches a language's font bundles, then goes on to the next scene.
/// </summary>
public class PS_LangsUpdate : MonoBehaviour
{
	public UISlider progressBar;

	public void DoStart()
	{
		TSContentsLoader.Instance.callbackProgress = OnProgress;
		StartCoroutine(CoDownload());
	}

	IEnumerator CoDownload()
	{
		yield return StartCoroutine(TSContentsLoader.Instance.LanguageDownloadStart());
		ResManager.Instance.type = PATCHER_TYPE.NOTING;
		TSContentsLoader.Instance.uiPatcher.GotoNextScene();
	}

	void OnProgress(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename)
	{
		if (progressBar != null)
			progressBar.value = totalPercent;
	}
}
