/**
  @file TSContentsLoader.cs
  @brief Main class to load AssetBundle
*/
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using CALRERO;

using LitJson;

[System.Serializable]
public class TSContentsLoader : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance, filled on first access rather than in Awake.
	/// </summary>
	private static TSContentsLoader instance = null;
	private const string scenarioBundleNamePrefix = "scene_scenario_";
    private bool bCleanCache = false;    
    /// <summary>
    /// Cache limit in megabytes; Awake turns it into bytes as 1770 * 1024 * 1024 = 1,855,979,520,
    /// which still fits in an int, and CacheSizeCheck compares against it in megabytes.
    /// </summary>
    private int maximumCachingSize = 1770;
	public StartFiles startFiles;
	static Dictionary<string, int> zh;
	/// <summary>
	/// Font bundle base names looked up by the integer value of LANG_CODE in MakeLangToBundleList,
	/// so the order must follow that enum; with nine entries only values 0 through 8 can be
	/// indexed, and several codes share font_en.
	/// </summary>
	private readonly static string[] LANG_CODE_BUNDLE_NAME = { "font_en", "font_en", "font_jp", "font_cns", "font_cnt", "font_en", "font_th", "font_kr", "font_en" };
	/// <summary>
	/// Scenario bundles that ReadyLevelDownload got accepted by DownloadManager; LevelDownloadStart
	/// waits on exactly these.
	/// </summary>
	public List<string> stageFiles;
	/// <summary>
	/// Font bundles accepted by ReadyLanguageDownload and waited on by LanguageDownloadStart.
	/// </summary>
	public List<string> langsFiles;
	private bool isNetInfoComplete = false;
	public string bundleStartFiles = "ts_startfiles.txt";
	/// <summary>
	/// Maps a dependency's file name without extension to the bundle that contains it;
	/// GenerateResourceMap clears and rebuilds it.
	/// </summary>
	private Dictionary<string, string> resMap = new Dictionary<string, string>();
	/// <summary>
	/// Stays true unless StartVersionCheck finds the CDN list empty; UIPatcher.Finish uses it to
	/// choose between the starter download screen and the Login scene.
	/// </summary>
	public bool IsReqDownload = true;
	public bool IsStartFilesComplete = false;
	public bool IsStageFilesComplete = false;
	public bool IsLangsFilesComplete = false;
	public bool IsPatcherComplete = false;
	public int IsSelectedWorldID = 1;
	/// <summary>
	/// Called without a null check by every download coroutine here, so it must be assigned before
	/// any of them starts.
	/// </summary>
	public OnProgressDelegate callbackProgress = null;	
	public bool IsDirectScenarioWorld;
	[HideInInspector]
	public UIPatcher uiPatcher = null;
	/// <summary>
	/// Returns the loader found in the scene or else creates one; only a loader created here is
	/// marked DontDestroyOnLoad.
	/// </summary>
	public static TSContentsLoader Instance
	{
		get
		{
			if (!instance)
			{
				instance = FindObjectOfType(typeof(TSContentsLoader)) as TSContentsLoader;
			}
			if (!instance)
			{
				GameObject obj = new GameObject("TSContentsLoader");
				instance = obj.AddComponent(typeof(TSContentsLoader)) as TSContentsLoader;
				DontDestroyOnLoad(obj);
			}
			return instance;
		}
	}

	void Awake()
	{
		// Applies the cache limit before anything is cached; the field is in megabytes and the
		// Unity setting is in bytes.
		Caching.maximumAvailableDiskSpace = maximumCachingSize*1024*1024;
        startFiles = new StartFiles();
        stageFiles = new List<string>();
        langsFiles = new List<string>();
		IsPatcherComplete = false;
		bundleStartFiles = "ts_startfiles.txt";
	}
		
	/// <summary>
	/// A true value also tells the patcher UI the cache is ready; false only clears the flag.
	/// </summary>
	public void SetNetInfoComplete(bool isComplete)
	{
		isNetInfoComplete = isComplete;

		if( isNetInfoComplete ) {
			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_CACHE_READY);
		}
	}

	/// <summary>
	/// Looks the patcher up by the object name UI_Patcher only while the field is empty;
	/// UIPatcher.ChangeToCacheCheck can also set the field directly.
	/// </summary>
	void FindUIPathcer()
	{
		if (uiPatcher == null) {
			GameObject obj = GameObject.Find("UI_Patcher");
			if (obj) {
				uiPatcher = obj.GetComponent<UIPatcher>();
			}
		}
	}

	/// <summary>
	/// State messages are dropped with no error when no patcher UI is found, so the loading steps
	/// run the same with or without a screen.
	/// </summary>
	void SendMessageToUIPatcher(CACHECHECK_STATE state)
	{
		FindUIPathcer();
		if (uiPatcher != null) {
			uiPatcher.SetCacheCheckState(state);
		}
	}

	public bool GetNetInfoComplete()
	{
		return isNetInfoComplete;
	}
	//InnerFunction
	public bool StartFilesComplete() { return IsStartFilesComplete; }
	
	/// <summary>
	/// Starts the app patch check, then keeps polling each frame until DownloadManager reports
	/// VersionCheckEnd, so callers resume only after that flag is set.
	/// </summary>
	IEnumerator CheckVersion()
	{
		yield return DownloadManager.Instance.CheckAppPatch( );
		
		while (!DownloadManager.Instance.VersionCheckEnd)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Same pattern for configuration: this returns only once ConfigLoaded is true.
	/// </summary>
	IEnumerator ReadyDownLoaded()
	{
		yield return DownloadManager.Instance.DoStart();

		while (!DownloadManager.Instance.ConfigLoaded)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Inverts each bundle's dependency list: for a bundle listing "Assets/UI/Title.prefab",
	/// resMap["Title"] becomes that bundle's name.
	/// </summary>
	void GenerateResourceMap()
	{
		resMap.Clear();
		foreach (KeyValuePair<string, BundleBuildState> pair in DownloadManager.Instance.GetBuildStatesDict()) {
			string[] spBundles = pair.Value.lastBuildDependencies;
			for (int j=0; j<spBundles.Length; ++j) {
				string fileName = Path.GetFileNameWithoutExtension(spBundles[j]);
				// When two bundles list files with the same base name, the bundle visited last
				// wins.
				resMap[fileName] = pair.Value.bundleName;
			}
		}
	}

	/// <summary>
	/// Compares total cache space in whole megabytes, truncated by integer division: 1,800,000,000
	/// bytes gives 1716, below 1770, so the result is false.
	/// </summary>
	public bool CacheSizeCheck()
	{
		if( (Caching.spaceFree+Caching.spaceOccupied)/1048576 < maximumCachingSize )
		{
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Runs the startup patch sequence and reports each stage to the patcher UI;
	/// IsStartFilesComplete turns true only at the end, and IsPatcherComplete only when nothing
	/// remains on the CDN list, otherwise CoLoadAssetBundleFromCdn sets it later.
	/// </summary>
	public IEnumerator StartVersionCheck()
	{
		IsStartFilesComplete = false;
		IsReqDownload = true;
		
		// With local resources nothing is checked or downloaded and both completion flags are set
		// at once.
		if( ResManager.Instance.IsLocalResource() )
		{
			IsStartFilesComplete = true;
			IsPatcherComplete = true;
			yield return null;
		}
		else
		{
			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_VERSION);			

			yield return StartCoroutine(CheckVersion());

			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_CACHE_READY);

			yield return StartCoroutine(DownloadManager.Instance.CheckingCaching(bCleanCache));
			
			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_CACHE_FILECHECK);

			yield return StartCoroutine(ReadyDownLoaded());

			// The start file list has to be loaded before CheckUpdateFileList, which reads
			// startFiles.assetBundles.
			LoadStartFileFromResources(bundleStartFiles);
			
			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_CACHE_LOADING);

			// When the version is unchanged the update list is not rebuilt and no bundles are
			// loaded from the cache here.
			if (!DownloadManager.Instance.versionNotChanged)
			{
				CheckUpdateFileList();
				yield return StartCoroutine(CoLoadAssetBundleFromCache());
			}
			
			SendMessageToUIPatcher(CACHECHECK_STATE.CCS_FINISH);
			
			IsStartFilesComplete = true;
			
			// An empty CDN list means no further download is needed, so the patcher is done and
			// UIPatcher.Finish goes straight to the next scene.
			if( DownloadManager.Instance.cdnList.Count <= 0 ) 
			{
				IsReqDownload = false;
				IsPatcherComplete = true;
			}
		}
	}

	/// <summary>
	/// Loads every bundle on the cache list with CRC checking turned off, then restores the
	/// previous CRC setting once all of them are loaded.
	/// </summary>
	IEnumerator CoLoadAssetBundleFromCache()
	{
		bool useCRC = DownloadManager.Instance.GetCrcCheck();

		DownloadManager.Instance.SetCrcCheck(false);	
		if( DownloadManager.Instance.cacheList.Count > 0  )
		{
				
			for( int i = 0; i < DownloadManager.Instance.cacheList.Count; ++i ) 
			{
				DownloadManager.Instance.StartDownload(DownloadManager.Instance.cacheList[i]);
			}
			// Resets the progress display to zero before polling starts; ToArray hands the wait
			// its own array of names.
			callbackProgress(0, 0, 0, 0.0f, string.Empty);
			yield return StartCoroutine( FinishedIsDownload(DownloadManager.Instance.cacheList.ToArray(), delegate(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename) {
				callbackProgress(totalCnt, totalPercent, nowIndex, nowPercent, filename);
			}) );
		}
			
		DownloadManager.Instance.SetCrcCheck(useCRC);
	}

	void CheckUpdateFileList()
	{
		DownloadManager.Instance.CheckUpdateFileList(startFiles.assetBundles);
	}

	/// <summary>
	/// Starts every CDN download and waits for all of them; with an empty list it only sets the
	/// completion flags.
	/// </summary>
	public IEnumerator CoLoadAssetBundleFromCdn()
	{
		IsStartFilesComplete = false;
		if( DownloadManager.Instance.cdnList.Count > 0  )
		{
			for( int i = 0; i < DownloadManager.Instance.cdnList.Count; ++i ) 
			{
				DownloadManager.Instance.StartDownload(DownloadManager.Instance.cdnList[i]);
			}
			callbackProgress(0, 0, 0, 0.0f, string.Empty);
			yield return StartCoroutine( FinishedIsDownload(DownloadManager.Instance.cdnList.ToArray(), delegate(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename) {
				callbackProgress(totalCnt, totalPercent, nowIndex, nowPercent, filename);
			}) );
		}
		IsStartFilesComplete = true;
		IsPatcherComplete = true;
		yield return null;
	}

	/// <summary>
	/// Shows the loading indicator, then hands the scene name to StartLoadLevel.
	/// </summary>
	public IEnumerator LoadLevel(string scene_name)
	{
		GAME.GetInstance().OpenIndicator( 0 );
		
		yield return StartCoroutine(StartLoadLevel(scene_name));
	}

	public IEnumerator PreLoadAssetScene( string sceneName )
	{
		if( ResManager.Instance.IsLocalResource() )
		{
			yield return null;
		}
		else
		{
			if( sceneName.Length <= 0 )
			{
				yield return null;
			}
			string bundleName = ResManager.Instance.GetBundleNameByAssetPath(sceneName);
			yield return StartCoroutine(DownloadManager.Instance.WaitDownload(bundleName));
			
			string errMsg = DownloadManager.Instance.GetError(bundleName);
			if( errMsg != null ) 
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Polls once per frame until GetWWW returns a bundle for every name in filelist, reporting
	/// progress through ProgressOfBundles on each pass.
	/// </summary>
	public IEnumerator FinishedIsDownload(string[] filelist, DownloadManager.ProgressCallback progressAction = null)
	{
		bool sceneBundleSucceed = false;
		// progressAction is invoked without a null check, so callers must supply one despite the
		// default.
		progressAction(0, 0, 0, 0.0f, string.Empty);
		while (true)
		{
			// Reset on each pass so a single missing bundle keeps the loop going.
			sceneBundleSucceed = true;
			foreach (string sceneBundleName in filelist)
			{
				if (DownloadManager.Instance.GetWWW(sceneBundleName) == null)
				{
					sceneBundleSucceed = false;
				}
			}
			
			DownloadManager.Instance.ProgressOfBundles(filelist, progressAction);
			
			yield return null;
			
			// Checked after the yield, so the wait always lasts at least one frame, even for an
			// empty list.
			if (sceneBundleSucceed)
				break;
		}
	}
	
	public void DumpCache()
	{
	}
	
	AssetBundle IsDownloadAsset(string bundleName)
	{
		AssetBundle ab = DownloadManager.Instance.GetWWW(bundleName);
		if( ab == null )
		{
			return null;
		}
		
		return ab;
	}

	void LoadStartFileFromResources(string filename)
	{
		// Reads the JSON list from Resources, where "ts_startfiles.txt" becomes
		// "appBundle/ts_startfiles", and replaces startFiles with the parsed object.
		TextAsset assetFile = (TextAsset)Resources.Load("appBundle/" + Path.GetFileNameWithoutExtension(filename));
		startFiles = JsonMapper.ToObject<StartFiles>(assetFile.text);
		
		// The font bundle is appended after parsing so it joins the list that CheckUpdateFileList
		// receives.
		AddAssetBundleToLanguageFont();
	}
	
	/// <summary>
	/// Only Korean, Japanese and the two Chinese variants add a font bundle; any other language
	/// leaves the list as parsed.
	/// </summary>
	void AddAssetBundleToLanguageFont()
	{
		string langBundleFilename = null;
		switch( OptionManager.Instance.LANGCODE )
		{
		case LANG_CODE.ko:
			langBundleFilename = "font_kr.assetBundle";		break;
		case LANG_CODE.ja:
			langBundleFilename = "font_jp.assetBundle";		break;
		case LANG_CODE.zh_hans:	
			langBundleFilename = "font_cns.assetBundle";	break;
		case LANG_CODE.zh_hant:
			langBundleFilename = "font_cnt.assetBundle";	break;
		}
		
		if( langBundleFilename != null )
		{
			// Arrays have fixed length, so the names are copied into a List, extended and written
			// back as a new array.
			List<string> assetBundleArray = new List<string>(startFiles.assetBundles);
			assetBundleArray.Add(langBundleFilename);
			startFiles.assetBundles = assetBundleArray.ToArray();
			assetBundleArray.Clear();
		}
	}	
	
	//-------------------------------------------------------
	public IEnumerator WaitingDownload(WWW www, System.Action<float> progressAction = null)
	{
		// Raises the download's thread priority, then either yields the WWW directly or, given a
		// callback, reports progress each frame until it finishes or errors.
		www.threadPriority = ThreadPriority.High;
		if ( progressAction == null )
		{
			yield return www;
		}
		else
		{
			while ( www.isDone == false && www.error == null ) 
			{
				progressAction(www.progress);

				yield return null;
			}
		}
		
		if (www.error != null)
		{
			bool waitComfirm = true;
			while (waitComfirm)
			{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// In local mode the scene loads at once; otherwise it waits for the scene's bundle and loads
	/// the scene by its file name without extension.
	/// </summary>
	public IEnumerator StartLoadLevel(string sceneName)
	{
		if( ResManager.Instance.IsLocalResource() )
		{
			Application.LoadLevel(sceneName);
			yield return null;
		}
		else
		{
			string bundleName = ResManager.Instance.GetBundleNameByAssetPath(sceneName);
			yield return StartCoroutine(DownloadManager.Instance.WaitDownload(bundleName));
			
			string errMsg = DownloadManager.Instance.GetError(bundleName);
			
			AssetBundle assetBundle = DownloadManager.Instance.GetWWW(bundleName);
			// If the bundle is still missing after the wait, no scene is loaded.
			if( assetBundle != null ) 
			{
				string scene = Path.GetFileNameWithoutExtension(sceneName);
				
				// Frees unused assets and waits one frame before the scene switch.
				Resources.UnloadUnusedAssets();
				yield return 0;
				
				Application.LoadLevel(scene);
			}
		}
	}
	
	/// <summary>
	/// unloadAllLoadedObjects is passed to AssetBundle.Unload and decides whether objects already
	/// loaded from the bundle are destroyed too.
	/// </summary>
	public void UnLoadFont(string bundleName, bool unloadAllLoadedObjects )
	{
		AssetBundle assetBundle = DownloadManager.Instance.GetWWW(bundleName);
		if (assetBundle == null)
			return;
		if( assetBundle != null ) assetBundle.Unload(unloadAllLoadedObjects);
	}
	
	/// <summary>
	/// Returns null in local resource mode, when the bundle is not loaded, or when the asset is not
	/// in it; lookup uses the base name, so "UI/Hero.prefab" is loaded as "Hero".
	/// </summary>
	public UnityEngine.Object GetAsset(string bundleName, string objectName, Type type)
	{
		if( ResManager.Instance.IsLocalResource() )
		{
			return null;
		}
		
		string asName = Path.GetFileNameWithoutExtension(objectName);
		
		AssetBundle assetBundle = DownloadManager.Instance.GetWWW(bundleName);
		if( assetBundle != null ) 
		{
			UnityEngine.Object asset = assetBundle.Load(asName, type);
			if( asset != null ) return asset;
		}
		
		return null;
	}
	
	/// <summary>
	/// Waits for one bundle through DownloadManager; in local mode it returns after one frame.
	/// </summary>
	public IEnumerator WaitDownload(string bundleName)
	{
		if( ResManager.Instance.IsLocalResource() )
		{
			yield return null;
		}
		else
		{
			yield return StartCoroutine(DownloadManager.Instance.WaitDownload(bundleName));
			
			string errMsg = DownloadManager.Instance.GetError(bundleName);
		}
	}
	
	public  bool IsExsistLevel()
	{
		int worldId = GAME.GetInstance().WorldID;
		// Pairs worlds: an even id uses the odd id before it, so world 4 and world 3 both check
		// scenario bundles 3 and 4, and the result comes from DownloadManager.IsExsistCache on
		// that pair.
		int innerWorldId = (worldId % 2 == 0)?(worldId-1):(worldId);

		List<string> bundlenList = new List<string>();	
		string name = string.Format("{0}{1}{2}", scenarioBundleNamePrefix, innerWorldId, ResManager.Instance.assetBundleExtensionName);
		bundlenList.Add(name);
		name = string.Format("{0}{1}{2}", scenarioBundleNamePrefix, innerWorldId + 1, ResManager.Instance.assetBundleExtensionName);
		bundlenList.Add(name);
		if( DownloadManager.Instance.IsExsistCache(bundlenList) == true ) 
		{
			bundlenList.Clear();
			return true;
		}		
		
		bundlenList.Clear();
		
		return false;
	}
	
	/// <summary>
	/// Waits for the current world's bundle while the loading indicator is shown, closing it
	/// afterwards.
	/// </summary>
	IEnumerator DownloadStage()
	{	
		int stage = GAME.GetInstance().StageID;
		int world = GAME.GetInstance().WorldID;
		
		GAME.GetInstance().OpenIndicator( 0 );
		
		string asset = MakeStageToBundle(world, stage);
		yield return StartCoroutine(WaitDownload(asset));
		
		GAME.GetInstance().CloseIndicator( true );
	}
	
	/// <summary>
	/// True only when every named bundle is loaded; an empty list returns true.
	/// </summary>
	bool IsDownloadList(List<string> assets)
	{
		foreach( string name in assets )
		{
			if( IsDownloadAsset(name) ) continue;
			else
				return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Queues the scenario bundle pair for a world, using the same pairing as IsExsistLevel, and
	/// records only names DownloadManager accepts; must be called before LevelDownloadStart.
	/// </summary>
	public void ReadyLevelDownload(int worldID)
	{
		IsSelectedWorldID = worldID;
		IsStageFilesComplete = false;
		stageFiles.Clear();
		
		int select_world_1 = (worldID % 2 == 0)?(worldID-1):(worldID);
		
		List<string> bundlenList = new List<string>();	
		string name = string.Format("{0}{1}{2}", scenarioBundleNamePrefix, select_world_1 , ResManager.Instance.assetBundleExtensionName);
		bundlenList.Add(name);
		name = string.Format("{0}{1}{2}", scenarioBundleNamePrefix, select_world_1 + 1, ResManager.Instance.assetBundleExtensionName);
		bundlenList.Add(name);
		
		foreach(string assetName in bundlenList)
		{
			if( DownloadManager.Instance.AddRequestedDownload(assetName) ) 
			{
				stageFiles.Add(assetName);
			}
		}
	
		// Tells UIPatcher.Step which update panel to show.
		ResManager.Instance.type = PATCHER_TYPE.STAGE_UPDATE;
	}
	
	/// <summary>
	/// Waits until each bundle in stageFiles is loaded; with none accepted it finishes after one
	/// frame.
	/// </summary>
	public IEnumerator LevelDownloadStart()
	{
		callbackProgress(0, 0, 0, 0.0f, string.Empty);
		yield return StartCoroutine( FinishedIsDownload(stageFiles.ToArray(), delegate(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename) {
			callbackProgress(totalCnt, totalPercent, nowIndex, nowPercent, filename);
		}) );
			
		IsStageFilesComplete = true;			
	}

	/// <summary>
	/// True only when each font bundle for the language is loaded.
	/// </summary>
	public  bool IsExsistLang(LANG_CODE index)
	{
		List<string> bundlenList = MakeLangToBundleList(index);
		
		foreach(string name in bundlenList)
		{
			AssetBundle af = DownloadManager.Instance.GetWWW(name);
			if( af == null ) 
			{
				return false;
			}
		}
		return true;
	}
	
	public  bool IsBundleExsist(string bundlename)
	{
		AssetBundle af = DownloadManager.Instance.GetWWW(bundlename);

		if( af == null ) return false;

		return true;
	}
	
	/// <summary>
	/// Queues the font bundle for a language, keeps the names DownloadManager accepted, and records
	/// the language index as sub_type; must run before LanguageDownloadStart.
	/// </summary>
	public void ReadyLanguageDownload(LANG_CODE index)
	{
		IsLangsFilesComplete = false;
		langsFiles.Clear();
		
		List<string> bundlenList = MakeLangToBundleList(index);
		
		foreach (string assetName in bundlenList)
		{
			if( DownloadManager.Instance.AddRequestedDownload(assetName) ) 
			{
				langsFiles.Add(assetName);
			}
		}
		
		ResManager.Instance.type = PATCHER_TYPE.LANGS_UPDATE;
		ResManager.Instance.sub_type = (int)index;
	}
	
	public IEnumerator LanguageDownloadStart()
	{
		callbackProgress(0, 0, 0, 0.0f, string.Empty);
		yield return StartCoroutine( FinishedIsDownload(langsFiles.ToArray(), delegate(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename) {
			callbackProgress(totalCnt, totalPercent, nowIndex, nowPercent, filename);
		}));

		IsLangsFilesComplete = true;
	}
	
	/// <summary>
	/// Shows a retry/exit popup where retry asks DownloadManager to repeat its requests.
	/// </summary>
	public void ErrorToConnect()
	{
		string tryagainStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_TRY");
		string gameEndStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_GAMEEND");
		string msgStr = Data.GetString_INTRO("STRING_MSG_DOWNLOAD_ERROR");
		
		ShowPopup(null, msgStr, new PopupControl.ButtonClicked( OnClickToRetryDownload ), 
				 new PopupControl.ButtonClicked( OnClickToExit ), tryagainStr, gameEndStr);
	}
	
	public void ErrorToConnect(List<string> listFaileds)
	{
		ErrorToConnect();
	}
	
	/// <summary>
	/// Same popup, but retry reruns DownloadManager.DoStart after one second.
	/// </summary>
	public void ErrorToBMData()
	{
		string tryagainStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_TRY");
		string gameEndStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_GAMEEND");
		string msgStr = Data.GetString_INTRO("STRING_MSG_DOWNLOAD_ERROR");
		
		ShowPopup(null, msgStr, new PopupControl.ButtonClicked( OnClickToRetry ), 
				 new PopupControl.ButtonClicked( OnClickToExit ), tryagainStr, gameEndStr);
	}
	
	/// <summary>
	/// Same popup, but retry reruns the app patch check after one second.
	/// </summary>
	public void ErrorToVerData()
	{
		string tryagainStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_TRY");
		string gameEndStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_GAMEEND");
		string msgStr = Data.GetString_INTRO("STRING_MSG_DOWNLOAD_ERROR");
		
		ShowPopup(null, msgStr, new PopupControl.ButtonClicked( OnClickToVerRetry ), 
				 new PopupControl.ButtonClicked( OnClickToExit ), tryagainStr, gameEndStr);
	}
	
	/// <summary>
	/// One-button popup whose button opens the new patch URL and quits.
	/// </summary>
	public void Needpatch()
	{
		string tryagainStr = Data.GetString_INTRO("STRING_UI_INTRO_014");
		string gameEndStr = Data.GetString_INTRO("STRING_UI_INTRO_OKAY");		
		
		ShowPopup(null, tryagainStr, new PopupControl.ButtonClicked( OnClickOpenWeb ),
				  null, gameEndStr, string.Empty, false );
	}	
	
	/// <summary>
	/// Any open popup is closed first, because ShowPopup ignores requests while one exists; the
	/// only button quits.
	/// </summary>
	public void ErrorToCacheSize()
	{
		string gameEndStr = Data.GetString_INTRO("STRING_MSG_EXCEPTION_PATCH_GAMEEND");	
		string msgStr = Data.GetString_INTRO("STRING_UI_INTRO_012");
		
		GameObject popup = FindPopup();
		if( popup )
		{
			ClosePopup();
		}
		ShowPopup(null, msgStr, new PopupControl.ButtonClicked( OnClickToExit ), 
				  null, gameEndStr, string.Empty, false );	
	}
	
	/// <summary>
	/// Shows a one-button notice with localized text; its button only closes the popup.
	/// </summary>
	public void NotiPopup(string idxMsg, string idxBtnName)
	{
		string btnName = Data.GetString_INTRO(idxBtnName);	
		string msg = Data.GetString_INTRO(idxMsg);
		
		Instance.ShowPopup(null, msg, new PopupControl.ButtonClicked( OnClickToClose ), 
				  null, btnName, string.Empty, false );			
	}
	
	/// <summary>
	/// Stops this loader's coroutines before quitting so no patch step keeps running.
	/// </summary>
	public void OnClickOpenWeb()
	{
		Application.OpenURL(DownloadManager.Instance.GetNewPatchUrl());
		StopAllCoroutines();
		OnClickToExit();

	}
	
	public void OnClickToVerRetry()
	{
		ClosePopup();
		StartCoroutine(DeleyStartToVerRetry());
	}
	
	IEnumerator DeleyStartToVerRetry()
	{
		yield return new WaitForSeconds(1);
		yield return DownloadManager.Instance.CheckAppPatch( );
	}	
	
	
	public void OnClickToClose()
	{
		ClosePopup();
	}
	
	
	public void OnClickToRetryDownload()
	{
		ClosePopup();
		DownloadManager.Instance.RetryRequeast();
	}	
	
	public void OnClickToRetry()
	{
		ClosePopup();
		StartCoroutine(DeleyStartToRetry());
	}
	
	IEnumerator DeleyStartToRetry()
	{
		yield return new WaitForSeconds(1);
		yield return DownloadManager.Instance.DoStart();
	}
	
	public void OnClickToExit()
	{
		ClosePopup();
		CALRERO_Util.Quit();
	}
	
	/// <summary>
	/// Clears the popup flag in DownloadManager even when no popup is found.
	/// </summary>
	void ClosePopup()
	{
		DownloadManager.Instance.IsShowPopup = false;

		GameObject obj = FindPopup();
		if( obj == null ) return;
		PopupControl popup = obj.GetComponent<PopupControl>();
		if(popup) popup.ClosePopup();
	}
	
	/// <summary>
	/// Matches the popup by object name, with or without the (Clone) suffix that instantiation
	/// adds.
	/// </summary>
	GameObject FindPopup()
	{	
		GameObject objPopupPanel = GameObject.Find("UI_TwoBtnPopup");
		if(objPopupPanel) return objPopupPanel;
		
		objPopupPanel = GameObject.Find("UI_TwoBtnPopup(Clone)");
		return objPopupPanel;
	}
	
	/// <summary>
	/// Shows at most one popup: returns early when one exists; otherwise creates it under the given
	/// parent or the UI root, marks DownloadManager as showing a popup, and sets labels and
	/// callbacks.
	/// </summary>
	public void ShowPopup(Transform parent, string msg, PopupControl.ButtonClicked callbackOk, PopupControl.ButtonClicked callbackCancel,
	                      string btnNameOk = "", string btnNameCancel = "", bool isTwoBtn = true)
	{
		if( FindPopup() ) {
			return;
		}
		
		if( parent == null ) {
			parent = GameObject.Find("UI Root (2D)").transform;
			if( parent == null ) {
			return;
			}
		}
		
		PopupControl popup = PopupControl.TwoButton(parent);
		if( popup == null ) {
			return;
		}
		
		ResManager.Instance.UpdateFontForOnView(popup.gameObject);
		DownloadManager.Instance.IsShowPopup = true;
		
		if( callbackOk != null ) {
			popup.SetConfirmBtn(callbackOk);
		}
		
		if( isTwoBtn ) {
			popup.CancelButton.GetComponentInChildren<UILabel>().text = btnNameCancel;
			popup.SetCancelBtn(callbackCancel);
		}
		else 
		{
			// Single-button layout: the confirm button is centred at x 0 and the cancel button is
			// moved along x to 9000.
			Vector3 scale = popup.ConfirmButton.transform.localPosition;
			scale.x = 0;
			popup.ConfirmButton.transform.localPosition = scale;
			scale = popup.CancelButton.transform.localPosition;
			scale.x = 9000;
			popup.CancelButton.transform.localPosition = scale;
		}
		
		popup.ConfirmButton.GetComponentInChildren<UILabel>().text = btnNameOk;
	
		popup.SetMessage(msg);
	}
	
	string MakeStageToBundle(int worldId, int stageId)
	{	
		int stageIndex = stageId % 5;
		if (stageIndex == 0)
		{
			stageIndex = 5;
		}
		
		// The name depends only on worldId: world 3 gives "scene_scenario_3" plus the ResManager
		// extension.
		string name = string.Concat(scenarioBundleNamePrefix, worldId, ResManager.Instance.assetBundleExtensionName);
		
		return name;
	}
	
	List<string> MakeLangToBundleList(LANG_CODE index)
	{
		List<string> bundleNameList = new List<string>();
		// Index 2, for example, gives "font_jp" plus the ResManager extension.
		bundleNameList.Add(LANG_CODE_BUNDLE_NAME[(int)index]+ResManager.Instance.assetBundleExtensionName);
		return bundleNameList;
	}

	/// <summary>
	/// Gets the type.
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="ext">Ext.</param>
	static Type GetType(string ext)
	{
		// The match ignores case, so ".PNG" maps to Texture; unknown extensions return null.
		switch (ext.ToLowerInvariant())
		{
			case ".atlas":				return typeof(UIAtlas);
			case ".prefab":   			return typeof(GameObject);
			case ".png":
			case ".jpg":
			case ".bmp":      			return typeof(Texture);
			case ".mat": 				return typeof(Material);
			case ".txt":      			return typeof(TextAsset);
						
			default: return null;
		}
	}
	/// <summary>
	/// 업데이트 목록 
	/// </summary>
	[System.Serializable]
	public class StartFiles
	{
		/// <summary>
		/// Bundle names from the start file JSON, plus any font bundle added after parsing.
		/// </summary>
		public string[] assetBundles;
	}
	
	/// <summary>
	/// 프로그레스바 업데이트 델리게이트
	/// </summary>
	public delegate void OnProgressDelegate(int totalCnt, float totalPercent, int nowIndex, float nowPercent, string filename);
};
