/*
 * Drives the patcher screens. Init looks up five panels by name into objPanels, which is indexed
 * by casting PATCHER_TYPE values, so the name order must line up with those values. Start asks
 * DownloadManager for the patch URL, passing this screen; ChangeToCacheCheck then registers it
 * with TSContentsLoader so loading stages reach the cache check panel. Step hides the UI and shows
 * the panel for the chosen type, and Finish either shows the starter download screen or loads
 * Login, depending on TSContentsLoader.IsReqDownload.
 */
using UnityEngine;

public class UIPatcher : MonoBehaviour {
	private GameObject objBackground = null;
	/// <summary>
	/// Five slots, one per panel name listed in Init.
	/// </summary>
	private GameObject[] objPanels = new GameObject[5];
	private PATCHER_TYPE type = PATCHER_TYPE.NOTING;

	public PS_Starter ps_starter = null;
	public PS_CacheCheck ps_cacheCheck = null;
	public GameObject backGround = null;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		// Keeps the screen awake while patching runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		string[] str = new string[] { "PS_CacheCheck", "Panel_Starter_1", "Panel_Starter_2", "PS_StageUpdate", "PS_LangsUpdate" };

		for (int i=0; i<str.Length; ++i) {
			objPanels[i] = PatcherUtil.findChild(this.gameObject, str[i], true);
		}

		if (objPanels[(int)PATCHER_TYPE.CACHECHECK])
		{
			ps_cacheCheck = objPanels[(int)PATCHER_TYPE.CACHECHECK].GetComponent<PS_CacheCheck>();
			// The cache check panel gets a back reference to this screen.
			ps_cacheCheck.uiPatcher = this;
		}

		objBackground = PatcherUtil.findChild(this.gameObject, "BackGroundPanel", true);
		objBackground.SetActive(false);
		backGround.SetActive(true);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine (DownloadManager.Instance.GetPatchUrl (this));
	}
	
	public	void ChangeToCacheCheck()
	{
		// Keeps a type already set, such as STAGE_UPDATE from ReadyLevelDownload, and falls back
		// to the cache check only when none is set.
		if (ResManager.Instance.type == PATCHER_TYPE.NOTING)
		{
			ResManager.Instance.type = PATCHER_TYPE.CACHECHECK;
		}

		Step(ResManager.Instance.type);
		// Registering here spares TSContentsLoader its lookup by object name.
		TSContentsLoader.Instance.uiPatcher = this;
	}
	
	public	void Finish()
	{
		if (TSContentsLoader.Instance.IsReqDownload)
		{
			ResManager.Instance.type = PATCHER_TYPE.STARTER_1;
			Step(ResManager.Instance.type);
		}
		else
		{
			GotoNextScene();
		}
	}
	
	public	void GotoNextScene()
	{
		if(ResManager.Instance.IsLocalResource() )
		{
			Application.LoadLevel("Login");
			return;
		}
		
		ResManager.Instance.LoadInAppFont();
		LANG_CODE currentLang = OptionManager.Instance.LANGCODE;
		// Korean and English keep the in-app font; other languages switch fonts to asset bundles.
		if (currentLang != LANG_CODE.ko && currentLang != LANG_CODE.en)
		{
			ResManager.Instance.ChangeFontToAssetBundle();
		}
		
		GAME.GetInstance().OpenIndicator( 0 );

		StartCoroutine(TSContentsLoader.Instance.LoadLevel("Login"));
	}

	void Step(PATCHER_TYPE new_type)
	{
		type = new_type;
		HideUI();
		switch (type)
		{
			case PATCHER_TYPE.CACHECHECK:	ShowCacheCheck();	break;
			case PATCHER_TYPE.STARTER_1:
			case PATCHER_TYPE.STARTER_2:	ShowStarter();		break;
			case PATCHER_TYPE.LANGS_UPDATE:	ShowLangsUpdate();	break;
			case PATCHER_TYPE.STAGE_UPDATE:	ShowStageUpdate();	break;
			default:	return;
		}

	}
	
	void HideUI()
	{
		backGround.SetActive(false);
		// Step updates type before this runs, so the starter stays visible when moving between its
		// two stages.
		if (type != PATCHER_TYPE.STARTER_1 && type != PATCHER_TYPE.STARTER_2) {
			ps_starter.gameObject.SetActive(false);
		}

		for (int i=0; i<objPanels.Length; ++i)
		{
			if (i == (int) type)
			{
				objPanels[(int)type].SetActive(true);
			}
			objPanels[i].SetActive(false);
		}
	}
	
	// for Cache
	public void OnClickConfirm()
	{
		// Switches to the second starter stage and starts it.
		Step(PATCHER_TYPE.STARTER_2);
		ps_starter.StartToStarter2( );
	}

	// for StageDownload
	public void OnClickToSpeedUp()
	{
	}

	//-------------------------------------------------------------------------------
	public void SetCacheCheckState(CACHECHECK_STATE s)
	{
		ps_cacheCheck.UpdateStatus( s );
	}
	//-------------------------------------------------------------------------------
	private void ShowCacheCheck()
	{
		objBackground.SetActive(false);
		objPanels[(int)type].SetActive(true);
		StartCoroutine(ps_cacheCheck.DoStart());
	}
	
	private void ShowStarter()
	{
		ps_starter.gameObject.SetActive(true);
		objPanels[(int)type].SetActive(true);
		// The starter layout uses the number of pending CDN downloads.
		ps_starter.ChangeUiSenario(DownloadManager.Instance.cdnList.Count);

		if (type == PATCHER_TYPE.STARTER_1 ) 
		{
			objBackground.SetActive (false);
			ps_starter.DoStart(PS_Starter.STARTER_TYPE.STARTER_1);
		} else {
			objBackground.SetActive (true);
			// The ten-timer is on for the second starter stage and off for stage updates.
			objBackground.GetComponent<BackGround2>().isTenTimer = true;
			ps_starter.DoStart(PS_Starter.STARTER_TYPE.STARTER_2);
		}
	}
	
	private void ShowStageUpdate()
	{
		objBackground.SetActive(true);
		objBackground.GetComponent<BackGround2>().isTenTimer = false;
		objBackground.GetComponent<BackGround2>().StartChageBkgnd();
		objPanels[(int)type].SetActive(true);

		PS_StageUpdate ps_stageUpdate = objPanels[(int)type].GetComponent<PS_StageUpdate>() ;
		if (ps_stageUpdate != null)
		{
			ps_stageUpdate.DoStart();
		}
	}
	
	private void ShowLangsUpdate()
	{
		objBackground.SetActive(true);
		objBackground.GetComponent<BackGround2>().StartChageBkgnd();
		objPanels[(int)type].SetActive(true);
		
		PS_LangsUpdate ps_langsUpdate = objPanels[(int)type].GetComponent<PS_LangsUpdate>() ;
		if (ps_langsUpdate != null) 
		{
			ps_langsUpdate.DoStart();
		}
	}
}
