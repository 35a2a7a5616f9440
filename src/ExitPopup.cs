/*
 * Asks the user to type a confirmation word before the account is deleted. InitExitPopup must run
 * first, because it sets the word that OnClickOkBtn compares against, and only a match sends the
 * exit request.
 */
using UnityEngine;

public class ExitPopup : MonoBehaviour {
	public UILabel m_kInfoLabel;
	public UILabel m_kBtnLabel;
	public UIInput m_kInputText;
	string m_szCompleteText;
	
	public void InitExitPopup()
	{
		m_szCompleteText = Data.GetString_MSG("STRING_MSG_ACCOUNT_OVERWRITE_TEXT");
		
		m_kInfoLabel.text = string.Format(Data.GetString_MSG("STRING_MSG_ACCOUNT_WARNING_DELETE_ACCOUNT"),m_szCompleteText);
		m_kBtnLabel.text = Data.GetString_UI("STRING_UI_BAG_LABEL_011");
	}
	
	public void OnClickOkBtn()
	{
		// The filtered input is compared with the word ignoring case. An empty or mismatched entry
		// shows a short timed popup and returns without sending anything.
		string szOverwrite = Data.GetFilteredText( m_kInputText.value );
		
		// 문자열을 입력하지 않음.
		if( szOverwrite.Length <= 0 || m_szCompleteText.ToLower() != szOverwrite.ToLower() )
		{
			PopupControl pop = PopupControl.SimplePopup(transform, Vector3.zero, Data.GetString_MSG("STRING_MSG_ACCOUNT_WARNIG_DELETE_ACCOUNT_FAILED"), 1f);
			return;
		}
		
		NetClient.GetInstance().SendDORVAFENExitPlatform();
	}
	
	public void OnClickCloseBtn()
	{
		DestroyObject( gameObject );
	}
}
