using System.Collections;
using UnityEngine;

/// <summary>
/// The patcher's download screen: first tells how many bundles are to be fetched (STARTER_1), then,
/// once confirmed, fetches them with progress while the tip pages turn (STARTER_2), and goes on to
/// the next scene.
/// </summary>
public class PS_Starter : MonoBehaviour
{
	public enum STARTER_TYPE
	{
		STARTER_1,
		STARTER_2,
	}

	public UILabel fileCountLabel;
	public UISlider progressBar;
	public UILabel progressLabel;
	public GameObject[] pages = new GameObject[0];

	private STARTER_TYPE starterType;
	private int page;
	private bool downloading;

	public void ChangeUiSenario(int fileCount)
	{
		if (fileCountLabel != null)
			fileCountLabel.text = fileCount.ToString();
	}

	public void DoStart(STARTER_TYPE type)
	{
		starterType = type;
		page = 0;
		for (int i = 0; i < pages.Length; ++i)
			pages[i].SetActive(i == page);
	}

	public void StartToStarter2()
	{
		if (downloading)
			return;

		downloading = true;
		TSContentsLoader.Instance.callbackProgress = OnProgress;
		StartCoroutine(CoDownload());
	}

	IEnumerator CoDownload()
	{
		yield return StartCoroutine(TSContentsLoader.Instance.CoLoadAssetBundleFromCdn());
		TSContentsLoader.Instance.IsPatcherComplete = true;
		downloading = false;
		TSContentsLoader.Instance.uiPatcher.GotoNextScene();
	}

	void OnProgress(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename)
	{
		if (progressBar != null)
			progressBar.value = totalPercent;
		if (progressLabel != null)
			progressLabel.text = string.Format("{0}/{1}", Mathf.Min(nowIndex + 1, totalCnt), totalCnt);
	}

	public void OnClickToRightPage()
	{
		if (pages.Length == 0)
			return;

		pages[page].SetActive(false);
		page = (page + 1) % pages.Length;
		pages[page].SetActive(true);
	}
}
