/*
 * Runs the options window. Start registers the static instance, sets up the strings and the
 * game-settings tab, and hides the language panel. The tab buttons switch between the settings and
 * info tabs. Other buttons open the coupon, country, exit and web-view popups, start a support
 * mail, copy the account text, show the linked-account status or log out. Web pages are shown
 * through one shared static web view, which each new open replaces.
 */
using UnityEngine;
using CALRERO;
using CALRERO.Attributes;

public class OptionControl : MonoBehaviour {
	
	private static OptionControl _instance = null;
	/// <summary>
	/// Returns null before Start runs and after the registered instance is destroyed.
	/// </summary>
	public static OptionControl GetInstance() { return _instance; }
	
	// Use this for initialization
	void Start () {
		_instance = this;
		InitOption();
		optionLangControl.gameObject.SetActive(false);
	}
	
	void OnDestroy() {
		// Clears the static reference only while it still points to this object, so a newer
		// instance is not unregistered.
		if (_instance == this) {
			_instance = null;
		}
	}
	
	public UILabel Title;
	public UILabel LanguageTitle;

	public UIButton GameSetBtn;
	public UIButton GameInfoBtn;

	public OptionTabControl Option;
	
	public OptionLangControl optionLangControl;

	private string m_currentAuthType = string.Empty;
    	
    public void InitOption()
	{
		InitString();	
		OnClickGameSet();	
		// Shows the version string and the current AID as a decimal number.
		Option.VersionLabelCaption.text = string.Format("Ver:{0:s} | AID:{1:d}", CALRERO.PlatformSupport.Version, GAME.CurrentAID );
		
		// Guest platform types hide the delete-account and logout buttons. All other types leave
		// them as the prefab has them.
		switch( (ePlatformType)PlatformSupport.PlatformType )
		{
		case ePlatformType.EPlatformType_Guest_Editer:
		case ePlatformType.EPlatformType_Guest:
			Option.DisconnectAccBtn.gameObject.SetActive( false );
			Option.LogoutBtn.gameObject.SetActive( false );
			break;				
		}
	}
	
	[UsedImplicitly]
	public void OnClickGameSet()
	{
		Option.InitGameSetTab();
		// The selected tab's button is disabled so it reads as current, while its title alpha is
		// kept at 1. OnClickGameInfo does the mirror image.
		GameSetBtn.isEnabled = false;
		GameInfoBtn.isEnabled = true;
		GameSetBtn.title.alpha = 1f;
		
		// 언어 버튼 활성화 처리.
		base.gameObject.GetComponentInChildren<OptionTabControl>().SetTab.FindChild("Language").SetActive(true);
		base.gameObject.GetComponentInChildren<OptionTabControl>().SetTab.FindChild("LangBtn").SetActive(true);
		// Unlike the two language objects, the quit button is null-checked, and its caption is set
		// to the logout string.
		GameObject go = base.gameObject.GetComponentInChildren<OptionTabControl>().SetTab.FindChild( "QuitBtn" );
		if( go != null )
		{
			go.SetActive(true );
			go.GetComponent<UIButton>().title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_LOGOUT");
		}
	}
	
	[UsedImplicitly]
	public void OnClickGameInfo()
	{
		Option.InitGameInfoTab();
		GameSetBtn.isEnabled = true;
		GameInfoBtn.isEnabled = false;
		GameInfoBtn.title.alpha = 1f;
	}

	[UsedImplicitly]
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}

    [UsedImplicitly]
	public void OnClickConnect1()
	{
	}
	[UsedImplicitly]
	public void OnClickConnect2()
	{
	}
	
	[UsedImplicitly]
	public void OnClickPopupCancel() {
		Destroy(m_popup);
	}
	
	private GameObject m_popup;
	
	[UsedImplicitly]
	public void OnClickSelectLanguage() {
		optionLangControl.gameObject.SetActive(true);
	}
	
	[UsedImplicitly]
	public void OnClickCoupon() {
		// The coupon popup is attached to the AnimateUI root rather than to this window, at unit
		// scale and at the origin.
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_CouponPopup");
		obj.transform.parent = AnimateUI.GetInstance().transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
	}
	
	[UsedImplicitly]
	public void OnClickStaff() {
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_CountrySelect");
		obj.transform.parent = AnimateUI.GetInstance().transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
	}
	
	[UsedImplicitly]
	public void OnClickCS() {
		string email = "support@mail.example";
		// The subject and body go through MyEscapeURL. The body carries the account name, device
		// model and operating system for the support request.
		string subject = MyEscapeURL(Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_001"));
		string body = MyEscapeURL(Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_002")+"\n\n\n"
			+"________\n\n"
			+Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_003")+"\n\n"
			+Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_004")+GAME.GetInstance().accountInfo.strAccountName+"\n\n"
			+Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_005")+SystemInfo.deviceModel+"\n\n"
			+Data.GetString_UI("STRING_UI_CUSTOMER_CENTER_MAIL_006")+SystemInfo.operatingSystem+"\n\n"
			+"________");
		
		Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
	}
	
    string MyEscapeURL(string url) {
		return WWW.EscapeURL(url).Replace("+", "%20");
    }
	
private void InitString()
{
	Title.text = Data.GetString_UI("STRING_UI_OPTION_001");
	GameSetBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_002");
	GameInfoBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_003");	
	Option.LanguageBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_009");

	Option.VersionCaption.text = Data.GetString_UI("STRING_UI_OPTION_022");	
	Option.SNOCaption.text = Data.GetString_UI("STRING_UI_OPTION_023");
	Option.TypeCaption.text = Data.GetString_UI("STRING_UI_OPTION_024");
	Option.TypeLabelCaption.text = Data.GetString_UI("STRING_UI_OPTION_025");	
	Option.CopyBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_COPY");	

	Option.Connect1Button.title.text = Data.GetString_UI("STRING_UI_OPTION_028");
	Option.Connect1Sprite.spriteName = "option_icon_google";
	Option.Connect2Button.title.text = Data.GetString_UI("STRING_UI_OPTION_027");

	Option.CouponBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_041");
	Option.StaffBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_042");
	Option.CSBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_043");
	Option.HelpBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_045");
	Option.LicenseBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_TERMS");
	Option.LobiBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_049");
	Option.CommunityBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_COMMUNITY");
	
	Option.LinkAccountBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_VIEW_LINKACCOUNT" );
	Option.LogoutBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_LOGOUT");
	Option.DisconnectAccBtn.title.text = Data.GetString_UI("STRING_UI_OPTION_BUTTON_DELETE_ACCOUNT");
}
	
	[UsedImplicitly]
	public void OnClickLicense()
	{
		// The web view is opened before this window is destroyed. The private OpenWeb attaches it
		// to this window's parent, so it outlives the DestroyImmediate.
		this.OpenWeb( "http://terms.platform.example:5100/the_terms.aspx.html" );
		OnClickClose();
	}
	
	[UsedImplicitly]
	public void OnClickCommunity()
	{
		this.OpenWeb( "http://wass.wikia.com/wiki/War_and_Souls_Wiki" );
		OnClickClose();
	}
    
    [UsedImplicitly]
    public void OnClickConnectAccountCheck()
    {
        string LoginMsg = null;
        
        // Two linked login platform types each get their own lookup message, and any other type
        // gets the no-link message.
        switch( PlatformSupport.LoginPlatformType )
        {
        case ePlatformType.EPlatformType_Facebook:
            LoginMsg = Data.GetString_MSG("STRING_MSG_ACCOUNT_LOOKUP_LINK_FACEBOOK");
            break;
        
        case ePlatformType.EPlatformType_Google:
            LoginMsg = Data.GetString_MSG("STRING_MSG_ACCOUNT_LOOKUP_LINK_GOOGLE");
            break;
            
        default:
            LoginMsg = Data.GetString_MSG("STRING_MSG_ACCOUNT_LOOKUP_NOLINK");
            break;
        }
        
        PopupControl popup = PopupControl.OneButton( base.transform );
        popup.Message = LoginMsg;
    }
	
	// 로그아웃
	[UsedImplicitly]
	public void OnClickLogOut()
	{
		NetClient.GetInstance().DoDORVAFENLogout();
	}
	
	// 계정 탈퇴
	[UsedImplicitly]
	public void OnClickBreakAccount()
	{
		// InitExitPopup is called right after loading because the popup's OK check depends on the
		// word it sets.
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_ExitPopup");
		obj.transform.parent = AnimateUI.GetInstance().transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		ExitPopup exitPopup = obj.GetComponent<ExitPopup>();
		exitPopup.InitExitPopup();
	}
	
	/// 클리보드에 카피
    [UsedImplicitly]
	public void OnClickCopyAccountInfo()
	{
		// Copies whatever text the SNO label shows at click time.
		SDK.Plugin.GetInstance().CopyToClipboard(Option.SNOLabelCaption.text);
	}

	/// 웹뷰 오픈
	public static WebViewObject webViewObject;
	
	private static System.Action<string> alr;
	private static System.Action<string> als;
	private static System.Action<string> alt;
	private static System.Action<string> alu;
	/// <summary>
	/// Creates the web view prefab under trans, replaces any earlier web view object, and shows
	/// strUrl below a top margin. The close callback and its param are attached only when callback
	/// is not null, so a param passed alone is ignored.
	/// </summary>
	static public void OpenWeb(Transform trans, string strUrl, WebViewObjCtrl.OnCloseCallback callback = null, JSONObject param = null) {
		GameObject obj = CALRERO.CALRERO_Util.CreatePrefab("UI/UI_WebView", trans);
		
		if( webViewObject != null ) {
			// Only one web view object is kept in the static field, so any earlier one is
			// destroyed before the new one is made.
			Destroy( webViewObject.gameObject );
		}
		
		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		
		webViewObject.name = "WebView";
		obj.GetComponent<WebViewObjCtrl>().web = webViewObject;

		if( callback != null )
		{
			obj.GetComponent<WebViewObjCtrl>().fnCloseCallback = callback;
			obj.GetComponent<WebViewObjCtrl>().param = param;
		}
		
		webViewObject.Init(
			(msg) => {},
			false,
			(msg) => {});
		
		// The top margin is 9.75% of the screen height, plus half of that on non-wide screens. At
		// 1080 pixels, (int)105.3 gives 105, and a non-wide screen adds 52 for a total of 157.
		int nMarginUp = (int)(Screen.height * 0.0975f);
		if( !GAME.GetInstance().IsWideScreen ) nMarginUp += (int)(nMarginUp*0.5f);
		
		
		webViewObject.SetMargins(0, nMarginUp, 0, 0);
		
		// Only spaces are percent-encoded here; every other character in strUrl is passed as it
		// is.
		webViewObject.LoadURL(strUrl.Replace(" ", "%20"));
		webViewObject.SetVisibility(true);
	}


	/// <summary>
	/// Follows the same steps as the static OpenWeb but without a close callback. The prefab is
	/// attached to this window's parent, so the web view outlives the window.
	/// </summary>
	private void OpenWeb( string strUrl ) {
		GameObject obj = CALRERO.CALRERO_Util.CreatePrefab("UI/UI_WebView", transform.parent);
	
		if( webViewObject != null ) {
			Destroy( webViewObject.gameObject );
		}
		
		webViewObject = new GameObject("WebViewObject").AddComponent<WebViewObject>();
		
		webViewObject.name = "WebView";
		obj.GetComponent<WebViewObjCtrl>().web = webViewObject;
		
		webViewObject.Init(
			(msg) => {},
			false,
			(msg) => {});
		
		int nMarginUp = (int)(Screen.height * 0.0975f);
		if( !GAME.GetInstance().IsWideScreen ) nMarginUp += (int)(nMarginUp*0.5f);
		
		
		webViewObject.SetMargins(0, nMarginUp, 0, 0);
		webViewObject.LoadURL(strUrl.Replace(" ", "%20"));
		webViewObject.SetVisibility(true);
	}
}
