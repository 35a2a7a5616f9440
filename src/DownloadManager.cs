using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches the game's asset bundles from the patch server and keeps them loaded. The patch server's
/// address is the GAME prefab's Server.PatchUrl setting. Under it, version.txt holds the
/// newest app version ("model.major.minor.patch") and on its second line the store page to update
/// from; bundles.txt holds one bundle a line: name, version, CRC, then its asset files separated by
/// commas, all separated by tabs.
/// </summary>
public class DownloadManager : MonoBehaviour
{
	public delegate void ProgressCallback(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename);

	class Download
	{
		public WWW www;
		public AssetBundle bundle;
		public string error;
		public bool done;
	}

	private static DownloadManager _instance;

	public static DownloadManager Instance
	{
		get
		{
			return _instance ?? (_instance = CALRERO.CALRERO_Util.UnityComponentSingleton<DownloadManager>("DownloadManager"));
		}
	}

	public string patchUrl = string.Empty;
	public bool VersionCheckEnd;
	public bool ConfigLoaded;
	public bool versionNotChanged;
	public bool IsShowPopup;
	public List<string> cacheList = new List<string>();
	public List<string> cdnList = new List<string>();
	public Dictionary<string, string> BundleNameByAssetUrlDic = new Dictionary<string, string>();

	private string newPatchUrl = string.Empty;
	private bool useCrc = true;
	private Dictionary<string, BundleBuildState> buildStates = new Dictionary<string, BundleBuildState>();
	private Dictionary<string, Download> downloads = new Dictionary<string, Download>();

	string BundleUrl(string bundleName)
	{
		return patchUrl.TrimEnd('/') + "/" + bundleName;
	}

	/// <summary>
	/// Reads the patch server's address, then moves the patcher on to its cache check.
	/// </summary>
	public IEnumerator GetPatchUrl(UIPatcher uiPatcher)
	{
		patchUrl = GAME.GetInstance().Server.PatchUrl ?? string.Empty;

		yield return null;
		uiPatcher.ChangeToCacheCheck();
	}

	/// <summary>
	/// The version of this app, from Application.version ("model.major.minor.patch").
	/// </summary>
	public void GetAppVersion(out int model, out int major, out int minor, out int patch)
	{
		ParseVersion(Application.version, out model, out major, out minor, out patch);
	}

	static void ParseVersion(string text, out int model, out int major, out int minor, out int patch)
	{
		int[] parts = new int[4];
		string[] split = (text ?? string.Empty).Trim().Split('.');
		for (int i = 0; i < parts.Length && i < split.Length; ++i)
			int.TryParse(split[i], out parts[i]);

		model = parts[0];
		major = parts[1];
		minor = parts[2];
		patch = parts[3];
	}

	public string GetNewPatchUrl()
	{
		return newPatchUrl;
	}

	/// <summary>
	/// Compares this app with the newest version; an older app is sent to the store page.
	/// </summary>
	public IEnumerator CheckAppPatch()
	{
		VersionCheckEnd = false;
		using (WWW www = new WWW(BundleUrl("version.txt")))
		{
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				TSContentsLoader.Instance.ErrorToVerData();
				yield break;
			}

			string[] lines = www.text.Split('\n');
			newPatchUrl = lines.Length > 1 ? lines[1].Trim() : string.Empty;

			int model, major, minor, patch, newModel, newMajor, newMinor, newPatch;
			GetAppVersion(out model, out major, out minor, out patch);
			ParseVersion(lines[0], out newModel, out newMajor, out newMinor, out newPatch);
			if (CALRERO.CALRERO_Util.GetVersionCode(model, major, minor, patch) < CALRERO.CALRERO_Util.GetVersionCode(newModel, newMajor, newMinor, newPatch))
			{
				TSContentsLoader.Instance.Needpatch();
				yield break;
			}
		}
		VersionCheckEnd = true;
	}

	/// <summary>
	/// Loads the bundle manifest.
	/// </summary>
	public IEnumerator DoStart()
	{
		ConfigLoaded = false;
		using (WWW www = new WWW(BundleUrl("bundles.txt")))
		{
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				TSContentsLoader.Instance.ErrorToBMData();
				yield break;
			}

			buildStates.Clear();
			BundleNameByAssetUrlDic.Clear();
			foreach (string line in www.text.Split('\n'))
			{
				string[] fields = line.Trim().Split('\t');
				if (fields.Length < 3)
					continue;

				BundleBuildState state = new BundleBuildState { bundleName = fields[0] };
				int.TryParse(fields[1], out state.version);
				uint.TryParse(fields[2], out state.crc);
				if (fields.Length > 3 && fields[3].Length > 0)
					state.lastBuildDependencies = fields[3].Split(',');

				buildStates[state.bundleName] = state;
				foreach (string asset in state.lastBuildDependencies)
					BundleNameByAssetUrlDic[asset.ToLower()] = state.bundleName;
			}
		}
		ConfigLoaded = true;
	}

	public Dictionary<string, BundleBuildState> GetBuildStatesDict()
	{
		return buildStates;
	}

	bool IsCached(string bundleName)
	{
		BundleBuildState state;
		return buildStates.TryGetValue(bundleName, out state) && Caching.IsVersionCached(BundleUrl(bundleName), state.version);
	}

	/// <summary>
	/// Empties the cache when asked to. The lists of cached and missing bundles are made by
	/// CheckUpdateFileList once the manifest is loaded.
	/// </summary>
	public IEnumerator CheckingCaching(bool cleanCache)
	{
		if (cleanCache)
			Caching.ClearCache();

		versionNotChanged = false;
		yield return null;
	}

	/// <summary>
	/// Splits the start bundles into the ones in the cache and the ones to fetch.
	/// </summary>
	public void CheckUpdateFileList(string[] bundleNames)
	{
		cacheList.Clear();
		cdnList.Clear();
		for (int i = 0; bundleNames != null && i < bundleNames.Length; ++i)
		{
			if (IsCached(bundleNames[i]))
				cacheList.Add(bundleNames[i]);
			else
				cdnList.Add(bundleNames[i]);
		}
	}

	public bool IsExsistCache(List<string> bundleNames)
	{
		foreach (string name in bundleNames)
		{
			if (!IsCached(name))
				return false;
		}
		return true;
	}

	public bool GetCrcCheck()
	{
		return useCrc;
	}

	public void SetCrcCheck(bool check)
	{
		useCrc = check;
	}

	/// <summary>
	/// Starts fetching the bundle, from the cache when its version is there. Does nothing when it is
	/// already loaded or on its way.
	/// </summary>
	public void StartDownload(string bundleName)
	{
		Download download;
		if (downloads.TryGetValue(bundleName, out download) && download.error == null)
			return;

		download = new Download();
		downloads[bundleName] = download;
		StartCoroutine(CoDownload(bundleName, download));
	}

	IEnumerator CoDownload(string bundleName, Download download)
	{
		BundleBuildState state;
		buildStates.TryGetValue(bundleName, out state);
		int version = state != null ? state.version : 0;
		uint crc = (state != null && useCrc) ? state.crc : 0;

		download.www = WWW.LoadFromCacheOrDownload(BundleUrl(bundleName), version, crc);
		yield return download.www;

		if (string.IsNullOrEmpty(download.www.error))
			download.bundle = download.www.assetBundle;
		else
			download.error = download.www.error;

		download.done = true;
		download.www.Dispose();
		download.www = null;

		if (download.error != null && !IsShowPopup)
			TSContentsLoader.Instance.ErrorToConnect();
	}

	/// <summary>
	/// Queues a bundle that is not loaded yet; false when it is loaded or on its way already.
	/// </summary>
	public bool AddRequestedDownload(string bundleName)
	{
		Download download;
		if (downloads.TryGetValue(bundleName, out download) && download.error == null)
			return false;

		StartDownload(bundleName);
		return true;
	}

	public IEnumerator WaitDownload(string bundleName)
	{
		if (string.IsNullOrEmpty(bundleName))
			yield break;

		StartDownload(bundleName);
		Download download = downloads[bundleName];
		while (!download.done)
			yield return null;
	}

	/// <summary>
	/// Fetches again every bundle that failed.
	/// </summary>
	public void RetryRequeast()
	{
		List<string> failed = new List<string>();
		foreach (KeyValuePair<string, Download> pair in downloads)
		{
			if (pair.Value.error != null)
				failed.Add(pair.Key);
		}
		foreach (string name in failed)
			StartDownload(name);
	}

	/// <summary>
	/// The loaded bundle, or null while it is missing.
	/// </summary>
	public AssetBundle GetWWW(string bundleName)
	{
		Download download;
		return (bundleName != null && downloads.TryGetValue(bundleName, out download)) ? download.bundle : null;
	}

	public string GetError(string bundleName)
	{
		Download download;
		return (bundleName != null && downloads.TryGetValue(bundleName, out download)) ? download.error : null;
	}

	/// <summary>
	/// Reports how far the listed bundles have come: their count, the share done over all, the
	/// first unfinished one with its own share and name.
	/// </summary>
	public void ProgressOfBundles(string[] bundleNames, ProgressCallback progress)
	{
		if (progress == null || bundleNames.Length == 0)
			return;

		float sum = 0f;
		int nowIndex = bundleNames.Length - 1;
		float nowPercent = 1f;
		bool foundNow = false;
		for (int i = 0; i < bundleNames.Length; ++i)
		{
			Download download;
			float done = 0f;
			if (downloads.TryGetValue(bundleNames[i], out download))
				done = download.done ? 1f : (download.www != null ? download.www.progress : 0f);

			sum += done;
			if (!foundNow && done < 1f)
			{
				foundNow = true;
				nowIndex = i;
				nowPercent = done;
			}
		}
		progress(bundleNames.Length, sum / bundleNames.Length, nowIndex, nowPercent, bundleNames[nowIndex]);
	}
}
