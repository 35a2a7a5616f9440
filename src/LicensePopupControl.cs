/*
 * Shows the license text with a confirm button. Start fills the labels and then resets the scroll
 * view one frame later, after the new content text is in place.
 */
using UnityEngine;
using System.Collections;

public class LicensePopupControl : MonoBehaviour {

	public UILabel ContentLabel;
	public UILabel ConfirmLabel;
	public UIScrollView DraggablePanel;
	
	// Use this for initialization
	void Start () {
		InitString();
		StartCoroutine(DelayResetPosition());
	}
	
	IEnumerator DelayResetPosition() {
		yield return null;
		DraggablePanel.ResetPosition();
	}
	
	public void InitString() {
		ConfirmLabel.text = Data.GetString_UI("STRING_UI_CHALLENGE_CLEARWINDOW_LABEL_010");
		ContentLabel.text = Data.GetString_UI("STRING_UI_OPTION_047");
	}
	
	public void OnClickClose() {
		Destroy(gameObject);
	}
	
}
