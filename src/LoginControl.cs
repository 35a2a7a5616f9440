/*
 * Drives the login screen. Start initialises game subsystems, then asks a global server, taken
 * from a shuffled copy of the configured list, for the server groups. On POST_DATA_ERROR it moves
 * to another server. The received groups, plus any custom servers from configuration, go to
 * NetClient, a default group is selected, and notices are then requested and shown. Entering the
 * game resolves a platform type and starts the SDK login, either directly or through a selector
 * popup. FinishSDKLogin then sends the game login request. A static field exposes the enabled
 * screen to other code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using SDK;

using CALRERO;
using CALRERO.Attributes;
using CALRERO.Logging;
using HTTP;

public class LoginControl : MonoBehaviour {

	const int INVALID_PLATFORM = -1;
	const int GUEST = 101;
	const int GOOGLE_PLUS = 103;

	public GameObject	AgeSprite;
	public GameObject ViolenceSprite;
	public UILabel		VersionLabel;
	public GameObject	LoginBtnPanel;

	public UIButton		NoticeBtn;

	public GameObject	ChangeServerBtn;
	public UIButton		EnterGameBtn;
	public UIButton SwitchAccount;

	GameObject				noticePopup;
	GameObject				serverListPopup;
	List<string> 			activeGlobalServerList;
	List<GlobalNoticeControl.Item> noticeList;

	private PopupControl popup;

	//NAVER 계정 스위치용
	public UIInput Account;
	private Dictionary<int, string> accountInfos = new Dictionary<int, string>();

	public bool bUseFacebook = true;

	static LoginControl _instance = null;
	
	/**
	 * GetInstance()
	 * return Singleton class instance
	 */
	public static LoginControl GetInstance()
	{
		return _instance;
	}
	
	void OnEnable()
	{
		_instance = this;
	}

	void OnDisable()
	{
		// The shared instance is cleared only if it still points here, so disabling an old screen
		// after a new one is enabled does not wipe the new reference.
		if(_instance == this)
			_instance = null;
	}

	// Login Component Initialize
	void InitGame()
	{
		// Start calls this before reading any UI strings. It begins font, sound and data loading
		// and resets login-related GAME state.
		ResManager.Instance.FontLoad();

		SwitchAccount.gameObject.SetActive(false);
				
		Screen.sleepTimeout = -2;

		SoundManager.GetInstance();

		Data.GetInstance().SetLoadingDelay(0.1f);
		Data.GetInstance().StartLoad();

		// Aspect correction runs only on devices that are not wide-screen.
		if(!GAME.GetInstance().IsWideScreen)
			 gameObject.GetComponent<AspectUtility>().InitAspectUtility();

		//PreLoading Reset..
		GAME.GetInstance().LoadSceneName = string.Empty;

		GAME.GetInstance().m_bLogin = true;
		// Removes any TutorialManager left over from an earlier scene.
		TutorialManager tut = FindObjectOfType(typeof(TutorialManager)) as TutorialManager;
		if(tut != null) GameObject.DestroyObject(tut.gameObject);
	}

	/*
	 * Serverlist를 받고 나서 현재 접속할 서버를 설정한다.
	 * 
	 */
	void PrepareServerList()
	{
		// Copying before shuffling leaves the configured list untouched. TryToGetServerList takes
		// servers from the end of this copy, so the order in which they are tried is random.
		activeGlobalServerList = new List<string>(GAME.GetInstance().Server.GlobalServerList);
		activeGlobalServerList.Shuffle();

		// With no global servers, only custom servers are offered and no HTTP request is made.
		if(activeGlobalServerList.Count == 0)
		{	// We have no any Global Server to connect to
			List<ServerData> newList = new List<ServerData>();

			// Add Custom Server to Avaliable Server List
			AddCustomServerList(newList);

			// We just skip the network procedure.
			NetClient.GetInstance().SetServerGroupList(newList);

			// SelectServerGroup is skipped for an empty list because GetDefaultServerGroupId reads
			// the list's last element.
			if(newList.Count > 0)
			{	SelectServerGroup(GetDefaultServerGroupId(newList));
			}

			CheckServerListAvailablity();
		}
		else
		{	// We don't need to use Avaliable Server List, Just TryToGetServerList with Global Server List
			TryToGetServerList();
		}
	}

	/// <summary>
	/// Coroutine that downloads the account list from the current global server and fills
	/// accountInfos, which OnClickEnter reads. The body holds ';'-separated entries whose first
	/// ','-field is an integer id. For example, "7,a;\r\n9,b;" splits into "7,a", "\r\n9,b" and a
	/// trailing empty piece. The loop skips the last piece and strips the line break, giving ids 7
	/// and 9.
	/// </summary>
	IEnumerator DownloadAccoutInfoText()
	{
		string textPath = "http://" + GAME.GetInstance().Server.GlobalServer + "/sg_account_lib.xml";
		WWW www = new WWW(textPath);
		yield return www;

		string content = www.text;

		string[] accounts = content.Split(';');

		accountInfos.Clear();

		//最后一个是空串
		for(int i = 0; i < accounts.Length - 1; ++i)
		{
			//过滤掉"/r""/n"
			string account = accounts[i].Replace("\r\n", string.Empty);

			string[] infos = account.Split(',');

			// int.Parse throws on a non-numeric id and Add throws on a repeated id. Either
			// exception stops the coroutine, and entries parsed before it stay in the dictionary.
			int id = int.Parse(infos[0]);

			accountInfos.Add(id, account);
		}
	}

	void Start () {		
		
		// Load Next Scene Check Qulity
		InitGame();
		
		VersionLabel.text = "Ver."+" "+PlatformSupport.Version;

		EnterGameBtn.title.text = Data.GetString_UI("STRING_UI_SERVERSELEC_002");
		NoticeBtn.title.text = Data.GetString_UI("STRING_UI_AVATARMAKE_004");
		SwitchAccount.title.text = Data.GetString_UI("STRING_NAMING_SWITCH");

		Account.value = string.Empty;

		PrepareServerList();
	}

	void CheckUserAgreement()
	{
		// Passing true makes the popup destroy itself at once when the stored agreement version
		// already matches.
		var ctrl = "UI/UI_LoginAgreement".CreatePrefab<LoginAgreementControl>(NGUIExtensions.FindUIRoot());
		ctrl.Init(true);
	}

	//! getServerList을 할 수 있도록 시도한다.
	//! 가용한 서버가 없으면 false로 리턴한다.
	public bool TryToGetServerList()
	{
		int activeListCount = activeGlobalServerList.Count;

		// Once the copy is empty, the indicator is closed, the login panel is updated and a
		// server-check message is shown.
		if(activeListCount == 0)
		{	// All Check failed, no available Server.
			GAME.GetInstance().CloseIndicator (true);
			CheckServerListAvailablity();
			HttpErrorManager.GetInstance().OpenInsecureMessage(transform, Data.GetString_MSG("STRING_MSG_SERVER_CHECK"), false);
			return false;
		}
		
		CheckServerListAvailablity();
		// The last remaining entry of the shuffled copy becomes the current global server, and the
		// list is requested from it.
		GAME.GetInstance().Server.GlobalServer = activeGlobalServerList.PopLast();
		RequestServerList();
		return true;
	}

	/// <summary>
	/// Appends one ServerData per configured custom server, splitting its game and web server
	/// addresses into ip and port. groupStatus keeps its default value. Callers invoke this after
	/// adding fetched groups, so custom entries come last in the list.
	/// </summary>
	static void AddCustomServerList(List<ServerData> serverList)
	{
		var customList = GAME.GetInstance().Server.CustomServerList;
		for(var iter = 0; iter < customList.Length; ++iter)
		{	var svrData = new ServerData();
			svrData.groupId = customList[iter].ServerID;
			svrData.groupName = customList[iter].Name;

			string g_ip;
			int g_port;
			CALRERO_Util.ParseIPPort(customList[iter].GameServer, out g_ip, out g_port, 0);
			svrData.cs_game = new ServerData.Detail()
					{	ip = g_ip, port = g_port
					};
			CALRERO_Util.ParseIPPort(customList[iter].WebServer, out g_ip, out g_port, 0);
			svrData.web_server = new ServerData.Detail()
					{	ip = g_ip, port = g_port
					};

			serverList.Add(svrData);
		}
	}

	/// <summary>
	/// The login panel is shown only when NetClient holds a non-null, non-empty group list.
	/// </summary>
	public void CheckServerListAvailablity()
	{
		var serverList = NetClient.GetInstance().ServerGroupList;
		LoginBtnPanel.SetActive(serverList != null && serverList.Count > 0);
	}

	[UsedImplicitly]
	public void OnClickEnter() {
		PlayerPrefs.Save();

		PlatformSupport.PlatformType = GOOGLE_PLUS;
		PlatformSupport.PlatformType = PlatformSupport.UnifyPlatformType;

		// CheckLoginValidity starts the SDK login before the account field is read, so it runs
		// even when the field is empty.
		CheckLoginValidity();

		string id = Account.value;

		int myId = 0;
		if(id != string.Empty)
		{
			// A non-numeric entry makes int.Parse throw.
			myId = int.Parse(id);
		}
		else
		{
			return;
		}

		string text;

		// Only ids loaded by DownloadAccoutInfoText are found; for any other id an error is logged
		// and nothing more happens.
		if(accountInfos.ContainsKey(myId))
		{
			text = accountInfos[myId];
		}
		else
		{
			Debug.LogError("并未在账号列表中搜索到指定账号id:" + myId);
			return;
		}

		// The whole stored entry for the id, not just the id, is passed to NetClient.
		NetClient.GetInstance().OnLoginFinished_Dorvafen(text);
	}

	/// <summary>
	/// Logs out of Google or Facebook, whichever was used, then sets the platform type to
	/// INVALID_PLATFORM before running CheckLoginValidity again.
	/// </summary>
	[UsedImplicitly]
	public void OnClickEnterEx() {
		switch(PlatformSupport.LoginPlatformType)
		{   case ePlatformType.EPlatformType_Google:
			Plugin.GetInstance().Google_Logout(false);
			break;
		case ePlatformType.EPlatformType_Facebook:
			Plugin.GetInstance().Facebook_Logout(false);
			break;
		default:
			break;
		}

		PlatformSupport.PlatformType = INVALID_PLATFORM;
		CheckLoginValidity();
	}

	/// <summary>
	/// The platform type ends as PlatformSupport.UnifyPlatformType. A value of -1, equal to
	/// INVALID_PLATFORM, opens the login selector, whose chosen code goes to DoSDKLogin. Any other
	/// value logs in directly with that type.
	/// </summary>
	void CheckLoginValidity()
	{
		if (!bUseFacebook)
		{
			PlatformSupport.PlatformType = GUEST;
		}

		PlatformSupport.PlatformType = PlatformSupport.UnifyPlatformType;

		if(PlatformSupport.PlatformType == -1)
		{
			var selector = NetClient.GetInstance().LoginSelectorUIName.CreatePrefab<LoginSelectorControl>(
				NGUIExtensions.FindUIRoot());
			selector.Init();
			selector.onSelect = (int platformType) => {	NetClient.GetInstance().DoSDKLogin(platformType); };
		}else
		{
			NetClient.GetInstance().DoSDKLogin(PlatformSupport.PlatformType);
		}
	}

	/*
	* SDK 에서 사용자 key를 받아왔다면 FinishSDKLogin를 통해서 Request를 한다.
	*/
	public void FinishSDKLogin()
	{
		// Resets play mode, sub mode and scene name, opens the indicator and sends the login
		// request for GAME's current account id. It then hides the login buttons.
		GAME.GetInstance().playMode = PLAY_MODE.HOME;
		GAME.GetInstance().playSubMode = PLAY_SUB_MODE.NONE;
		GAME.GetInstance().LoadSceneName = string.Empty;
		GAME.GetInstance().OpenIndicator ();
		UINetManager.GetInstance().RequestLogin(GAME.GetInstance().accountInfo.accountID);

		// 로그인 버튼 숨기기
		LoginBtnPanel.SetActive(false);
	}
	
	[UsedImplicitly]
	public void OnChangeServerBtn()
	{
		// In Unity a destroyed popup compares equal to null, so the list can be opened again after
		// it closes. While it is open, a second one is not created.
		if(serverListPopup != null)
			return;

		var server = "UI/UI_ServerList"
				.CreatePrefab<ServerListControl>(NGUITools.GetRoot(gameObject).transform);
		server.onItemSelected = (int serverGroupIndex) => {
			SelectServerGroup(serverGroupIndex);
			// Destruction is delayed by the value TweenPlayReverse returns.
			Destroy(server.gameObject, server.gameObject.TweenPlayReverse("CenterAnchor"));
		};
		server.Init(NetClient.GetInstance().InitialServerGroupID);
		serverListPopup = server.gameObject;
	}

	/// <summary>
	/// Makes the group with this id current. It stores the id in NetClient and OptionManager, shows
	/// the group's name and writes its web and game addresses to GAME as ip:port strings. An
	/// unknown id changes nothing. A group in Maintenance shows a popup and disables the enter
	/// button, with its title at alpha 0.3.
	/// </summary>
	public void SelectServerGroup(int serverGroupId)
	{	var selectedServerGroup = NetClient.GetInstance().FindServerGroup(serverGroupId);
		if(selectedServerGroup == null)
			return;

		NetClient.GetInstance().SetInitialServerGroupID(serverGroupId);
		ChangeServerName(selectedServerGroup.groupName);
		OptionManager.Instance.SERVERINDEX = serverGroupId;
		GAME.GetInstance().Server.WebServer = selectedServerGroup.web_server.ip + ":" + selectedServerGroup.web_server.port;
		GAME.GetInstance().Server.GameServer = selectedServerGroup.cs_game.ip + ":" + selectedServerGroup.cs_game.port;
		ChangeServerBtn.GetComponent<Collider>().enabled = true;

		if (selectedServerGroup.groupStatus == eServerStatus.Maintenance)
		{	var maintenancePopup = PopupControl.OneButton(this);
			maintenancePopup.Message = Data.GetString_INTRO("STRING_UI_INTRO_002");
		}

		EnterGameBtn.isEnabled = (selectedServerGroup.groupStatus != eServerStatus.Maintenance);
		logger.info("isEnabled1 = " + (selectedServerGroup.groupStatus != eServerStatus.Maintenance));
		EnterGameBtn.title.alpha = selectedServerGroup.groupStatus != eServerStatus.Maintenance ? 1.0f : 0.3f;
	}	

	[UsedImplicitly]
	public void OnClickNotice()
	{
		// Notices already received are shown from index 0; otherwise they are requested first.
		if(noticeList != null)
		{
			ShowNotice(0);
		}
		else
		{
			UINetManager.GetInstance().RequestGlobalNotice(RespondGlobalNotice);
		}
	}

	#region helper methods

	void ChangeServerName(string name) {
		var label = ChangeServerBtn.GetChildComponent<UILabel>("Label");
		if(label) {
			label.text = name;
		}
		var button = ChangeServerBtn.GetComponent<UISprite>();
		if(button && label) {
			// The button sprite becomes the label width plus 50, so a 120-wide label gives a
			// 170-wide button.
			button.width = label.width + 50;
		}
	}

	void ShowNotice(int noticeIndex) {
		// Only one notice popup is open at a time, and none opens when the list is empty.
		if(noticePopup != null) {
			return;
		}
		if(noticeList.Count == 0) {
			return;
		}
		var notice = "UI/UI_GlobalNoticePopup".CreatePrefab<GlobalNoticeControl>(this);
		notice.Init(noticeList, noticeIndex);
		noticePopup = notice.gameObject;
	}

	#endregion

	// < Server List

	//! RequestServerList 하는 중에 에러가 발생하였다.(HttpRequest 등)
	//! @see RequestServerList
	//! @see TryToGetServerList
	public void OnReceiveError()
	{
		// Re-shows the login panel after a failed server-list request.
		LoginBtnPanel.SetActive(true);
	}

	void RequestServerList()
	{	//	NOTE: DO NOT CHANGE, WebServer force it to be like this...
		// The value finally sent as platform_type is PlatformSupport.UnifyPlatformType.
		var platformType = PlatformSupport.PlatformType;
		if(platformType == INVALID_PLATFORM) {
			platformType = GUEST;
		}
		
		platformType = PlatformSupport.UnifyPlatformType;
		
		GAME.GetInstance().OpenIndicator ();
		HttpManager.GetInstance().send2(
				new WebRequest {
					handler = RespondServerList,
					param = JSONObject.CreateObject()
						.Put("op", "serverlist")
						.Put("platform_type", platformType)
						.Put("billing_type", 21000)
						.Put("version", PlatformSupport.VersionCode)
						.Put("wp_version", PlatformSupport.current_wp_version)
				}
				);
	}

	/// <summary>
	/// Chooses the group to preselect. It uses the saved SERVERINDEX if that id is in the list,
	/// else the last Recommand group found, else the last group. For example, a saved 5 with groups
	/// 1, 3 (Recommand) and 4 gives 3; with no Recommand group it gives 4. The list must not be
	/// empty.
	/// </summary>
	static int GetDefaultServerGroupId(List<ServerData> list)
	{	var idx = OptionManager.Instance.SERVERINDEX;
		var static_recommandIds = -1;
		var isFind = false;
		for(int i = 0; i < list.Count; ++i)
		{
			if(list[i].groupId == idx) isFind = true;
			if(list[i].groupStatus == eServerStatus.Recommand)
				static_recommandIds = list[i].groupId;
		}
		if(isFind == false)
			idx = -1;	// current server is not exist
		if(idx == -1 )
		{	if(static_recommandIds != -1)	// Found recommand server status
				idx = static_recommandIds;
			else // recommand server is not exist at this moment, last server is used
				idx = list[list.Count -1].groupId;
		}
		return idx;
	}

	/// <summary>
	/// On success, parses the wp version and the server groups. POST_DATA_ERROR tries another
	/// global server through TryToGetServerList, and any other code shows a retry popup.
	/// </summary>
	void RespondServerList(WebRequest data)
	{
		switch(data.resultcode)
		{
		case ERRORCODE.SUCCESS:
			{
				HttpErrorManager.CheckErrorAndFinishUI(data);

				logger.info("RespondServerList : " + data.result.Print(false, false));

				JSONObject result = data.result;
			
				// set Data
				List<JSONObject> serverList = result["serverlist"].list;
				// UseFacebook
				bUseFacebook = result.GetInt("bUseFacebook") != 0;
				int server_wp_vesion = result.GetInt("server_wp_version");
				// If the client's wp version is older than the server's, a popup offers to open
				// the store; if it is newer, only is_NewVersion is set.
				if(PlatformSupport.current_wp_version < server_wp_vesion)
				{
					GAME.GetInstance().is_UpdateRewardOldVersion = true;
					popup = PopupControl.TwoButton(this);
					popup.Message = Data.GetString_MSG("STRING_MSG_GAME_ERROR");
					popup.SetConfirmBtn(GotoMarket, Data.GetString_UI("STRING_UI_GENXIN_2"));
					popup.SetCancelBtn(closePopup, Data.GetString_UI("STRING_UI_GENXIN_1"));
				}
				// 스토어의 값이 더 높은경우(베타버전에서 받은경우)
				else if(PlatformSupport.current_wp_version > server_wp_vesion)
				{
					GAME.GetInstance().is_NewVersion = true;
				}

				// An empty list disables the server button, shows the version error as its name
				// and returns before the notice request.
				if(serverList.Count == 0)
				{
					var versionPopup = PopupControl.OneButton(this);
					versionPopup.Message = Data.GetString_MSG("STRING_MSG_GAMEVERSION_ERROR");
					LoginBtnPanel.SetActive (true);
					logger.info("isEnabled2 = false");
					ChangeServerBtn.GetComponent<Collider>().enabled = false;
					ChangeServerName(Data.GetString_MSG("STRING_MSG_GAMEVERSION_ERROR"));
					return;
				}
				else
				{
					List<ServerData> ServerGroupList = new List<ServerData>();
					for(int groupIndex = 0; groupIndex < serverList.Count; ++groupIndex)
					{	var svrData = serverList[groupIndex];
						var svrGroup = new ServerData {
							groupId = svrData.GetInt("server_group_id"),
							groupStatus = (eServerStatus)svrData.GetInt("server_group_status"),
							groupName = svrData.GetString("server_group_name")
						};
						// Closed groups are dropped here, so they never reach NetClient or the
						// server popup.
						if(svrGroup.groupStatus == eServerStatus.CLOSE)
							continue;

						List<JSONObject> detailInfoList = svrData["server_info"].list;
						for(int detailIndex = 0; detailIndex < detailInfoList.Count; ++detailIndex)
						{	var detailData = detailInfoList[detailIndex];
							var detail = new ServerData.Detail {
								ip = detailData.GetString("server_public_ip"),
								port = detailData.GetInt("server_public_port"),
								status = detailData.GetInt("server_status")
							};
							// Each detail fills cs_game or web_server according to its
							// server_type. Other types are ignored, and a later entry of the same
							// type replaces an earlier one.
							switch(detailData.GetString("server_type"))
							{
							case "cs_game" : svrGroup.cs_game = detail; break;
							case "web_server": svrGroup.web_server = detail; break;
							}
						}
						ServerGroupList.Add(svrGroup);
					}

					// Add Custom Server to Avaliable Server List
					AddCustomServerList(ServerGroupList);

					NetClient.GetInstance().SetServerGroupList(ServerGroupList);
					if(ServerGroupList.Count > 0)
					{	SelectServerGroup(GetDefaultServerGroupId(ServerGroupList));
					}

					CheckServerListAvailablity();
				}

				// 공지사항 요청 
				UINetManager.GetInstance().RequestGlobalNotice(RespondGlobalNotice);
			}
			break;
		case ERRORCODE.POST_DATA_ERROR:
			logger.info("TryToGetServerList RespondServerList");
			TryToGetServerList();
			break;
		default:
			HttpManager.GetInstance().ShowRetryPopup(false);
			break;
		}
	}

	public void GotoMarket()
	{
		Application.OpenURL(AnimateUI.m_shopUrl);
	}

	public void closePopup()
	{
		Destroy(popup);
	}

	/*
 	 *  Notice response
 	 */
	public void RespondGlobalNotice(WebRequest data)
	{
		// An error reply ends handling and leaves any earlier noticeList in place.
		if(HttpErrorManager.CheckErrorAndFinishUI(data))
			return;

		// get notice
		JSONObject list = data.result["noticelist"];
		
		// A missing noticelist keeps the previous noticeList; if none was ever received, the
		// notice button is disabled.
		if(list)
		{
			noticeList = new List<GlobalNoticeControl.Item>();
			
			for(int i = 0; i < list.Count; i++)
			{	JSONObject tmp = list[i];
				var noticeData = new GlobalNoticeControl.Item {
					index = tmp.GetInt("idx"),
					style = (eGlobalNoticeType)tmp.GetInt("noticeStyle"),
					tag = (eGlobalNoticeTag)tmp.GetInt("noticeTag"),
					title = tmp.GetString("title")
				};

				noticeList.Add(noticeData);
			}
		}

		if(noticeList == null)
		{
			NoticeBtn.isEnabled = false;
			return;
		}
		
		int index = 0;
		
		// if exist, then show first notice
		if(noticeList.Count > 0)
		{
			var noticeData = noticeList[0];
			// Only the first notice gets a body, taken from the reply's noticebody field, and its
			// idx is the index shown.
			noticeData.body = data.result.OptString("noticebody");
			index = noticeData.index;
		}
		
		NoticeBtn.isEnabled = noticeList.Count > 0;
		
		ShowNotice(index);
	}

}
