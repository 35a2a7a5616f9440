/*
 * Shows the coupon entry popup: Start fills the labels and the input hint from UI strings, Confirm
 * sends the entered code to the server and closes the popup, and Cancel closes the touch keyboard
 * spacer and the popup.
 */
using UnityEngine;

public class CouponPopupControl : MonoBehaviour {

	public UILabel TitleLabel;
	public UILabel DescriptionLabel;
	public UILabel ConfirmCaption;
	public UILabel CancelCaption;
	public UIInput InputBox;
	
	// Use this for initialization
	void Start () {
		InitString();
	}
	
	public void InitString() {
		TitleLabel.text = Data.GetString_UI("STRING_UI_OPTION_COUPON_LABEL");
		DescriptionLabel.text = Data.GetString_UI("STRING_UI_OPTION_COUPON_RULE");
		ConfirmCaption.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
		CancelCaption.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_005");
		InputBox.label.text = Data.GetString_UI("STRING_UI_OPTION_COUPON_INPUT");
	}
	
	public void OnClickConfirm() {
		// Entries of length 0 or 1 are rejected with a one-button failure popup, and this popup
		// stays open. For example, "A" fails and "AB" is sent.
		if(InputBox.value.Length <= 1)
		{
			PopupControl pop = PopupControl.OneButton(AnimateUI.GetInstance());
			pop.Message = Data.GetString_MSG("STRING_MSG_OPTION_COUPON_FAIL");
		}
		else
		{
			NetClient.GetInstance().SendDORVAFENCoupon(InputBox.value);
			Destroy(gameObject);
		}
	}
	
	public void OnClickCancel() {
		CALRERO.TouchKeyboardSpacer.Close();
		Destroy(gameObject);
	}

}
