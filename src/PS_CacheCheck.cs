using System.Collections;
using UnityEngine;

/// <summary>
/// The patcher's first screen: runs the version and cache check and shows how far it is.
/// </summary>
public class PS_CacheCheck : MonoBehaviour
{
	public UIPatcher uiPatcher;
	public UISlider progressBar;

	private CACHECHECK_STATE state = CACHECHECK_STATE.CCS_EMPTY;

	public IEnumerator DoStart()
	{
		yield return StartCoroutine(TSContentsLoader.Instance.StartVersionCheck());
		uiPatcher.Finish();
	}

	public void UpdateStatus(CACHECHECK_STATE newState)
	{
		state = newState;
		if (progressBar != null)
			progressBar.value = ((int)state + 1) / (float)CACHECHECK_STATE.CCS_MAX;
	}
}
