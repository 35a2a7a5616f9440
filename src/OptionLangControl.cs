/*
 * Runs the language picker panel. Enabling the panel re-reads the current language and marks its
 * button. Picking another language asks for confirmation, and confirming saves, sends and applies
 * it. Closing only deactivates the panel, so OnEnable refreshes it each time it reopens.
 */
using UnityEngine;

public class OptionLangControl : MonoBehaviour {
	public UILabel CaptionLabel;
	public UILabel confirmMsgLabel;
	public UILabel confirmCancelBtnLabel;
	public UILabel confirmOKBtnLabel;

	public GameObject[] LangButtonGO;
	private GameObject m_popup;
	
	LANG_CODE currentLang;
	LANG_CODE selectedLang;
	
	void OnEnable() {
		InitString();
		
		currentLang = OptionManager.Instance.LANGCODE;
		UpdateAllButtons();
	}
	
	public void InitString()
	{
		CaptionLabel.text = Data.GetString_UI("STRING_UI_OPTION_009");
	}
	
	public void OnClickPopupCancel() {
		DestroyImmediate(m_popup);
	}
	
	public void OnClickPopupOK() {
		DestroyImmediate(m_popup);
		
		currentLang = selectedLang;
		UpdateAllButtons();
		OptionManager.Instance.LANGCODE = currentLang;	
		
		// After the code is saved, the settings tab is rebuilt, the code is sent to the server and
		// the UI strings are reloaded, in that order.
		FindObjectOfType<OptionControl>().Option.InitGameSetTab();
		NetClient.GetInstance().SendLanguageCode((int)currentLang);
		Data.GetInstance().ReloadUIStringDic();

		// The language is applied at once for local resources, for languages outside the four
		// bundle-font ones, or when that language's content already exists. Otherwise its download
		// is prepared and the Patcher scene is loaded. For example, switching to ja with bundle
		// resources and no ja content goes to Patcher.
		if( ResManager.Instance.contentsType == ContentsType.LocalResource )
		{
			OptionManager.Instance.ApplyNewLanguage();
		}
		else if( IsBundleFont( currentLang ) == false )
		{
			OptionManager.Instance.ApplyNewLanguage();
		}
		else if( TSContentsLoader.Instance.IsExsistLang( currentLang ) == true )
		{
			OptionManager.Instance.ApplyNewLanguage();
		}
		else
		{
			TSContentsLoader.Instance.ReadyLanguageDownload( currentLang );
			Application.LoadLevel( "Patcher" );
		}
	}
	
	
	bool IsBundleFont( LANG_CODE langCode )
	{
		return (     langCode == LANG_CODE.ko 
				  || langCode == LANG_CODE.ja 
				  || langCode == LANG_CODE.zh_hans 
				  || langCode == LANG_CODE.zh_hant );
	}

	void OnClickLanguageButton(LANG_CODE lang) {
		// Picking the current language does nothing. Otherwise selectedLang holds the choice until
		// the popup's OK commits it.
		if (currentLang == lang) return;
		
		PopupControl pop = PopupControl.TwoButton( AnimateUI.GetInstance() );
		m_popup = pop.gameObject;
		pop.SetConfirmBtn(OnClickPopupOK, null);
		pop.SetCancelBtn(OnClickPopupCancel, null);		
		pop.Message = Data.GetString_UI("STRING_UI_OPTION_020");
		
		selectedLang = lang;
	}
	
	void UpdateAllButtons() {
		for (int i=0; i<LangButtonGO.Length; i++) {
			if (LangButtonGO[i].activeSelf) {
				// Each button's array index is compared with the numeric LANG_CODE, so
				// LangButtonGO must be ordered by enum value. Inactive buttons are skipped.
				UpdateButton(LangButtonGO[i], ((int)currentLang)==i);
			}
		}
	}
	
	void UpdateButton(GameObject btn,bool selected) {
		UIButton bt = btn.GetComponent<UIButton>();
		if (selected) {
			bt.isEnabled = false;
			bt.title.alpha = 1;
		} else {
			bt.isEnabled = true;
		}
		// Both branches reset the sprite to the button's normal sprite, whether or not the button
		// was just disabled.
		bt.tweenTarget.GetComponent<UISprite>().spriteName = bt.normalSprite;
	}
	
	public void OnClickClose() {
		gameObject.SetActive(false);
	}
	
	public void OnClickLangBtnKO () { OnClickLanguageButton(LANG_CODE.ko); }
	public void OnClickLangBtnEN () { OnClickLanguageButton(LANG_CODE.en); }
	public void OnClickLangBtnJA () { OnClickLanguageButton(LANG_CODE.ja); }
	public void OnClickLangBtnCNS() { OnClickLanguageButton(LANG_CODE.zh_hans); }
	public void OnClickLangBtnCNT() { OnClickLanguageButton(LANG_CODE.zh_hant); }
	public void OnClickLangBtnES () { OnClickLanguageButton(LANG_CODE.es); }
	public void OnClickLangBtnPT () { OnClickLanguageButton(LANG_CODE.pt); }
	public void OnClickLangBtnTH () { OnClickLanguageButton(LANG_CODE.th); }
	public void OnClickLangBtnVI () { OnClickLanguageButton(LANG_CODE.vi); }
}
