/*
 * Shows a three-choice satisfaction vote for a GM chat and sends it as a chat message. Start
 * selects the first choice by default. The choice labels come from a semicolon-separated string
 * held by NetClient. OnClickSend builds the message, sends it and closes the panel.
 */
using UnityEngine;
using CALRERO;

public class RaitingControl : MonoBehaviour {
	
	public UILabel Title;

	public UILabel Good;
	public UILabel normal;
	public UILabel bed;

	public UILabel SendBtnLabel;

	public UISprite GoodCheck;
	public UISprite NormalCheck;
	public UISprite BedCheck;
	
	public UIInput inputfield;
	
	int currentRaiting;
	
	void Start () {
		InitString ();
		OnClickGood ();
		NetClient.GetInstance ().bForceGmChatting = false;
	}
	
	void InitString() {
		Title.text = Data.GetString_UI ("STRING_UI_GMCC_LABEL_08");

		SendBtnLabel.text = Data.GetString_UI ("STRING_UI_BAG_LABEL_011");
	}
	
	public void InitOptionString() {
		// Needs at least three parts; the shared string is emptied afterwards so it is read once.
		string[] strings = NetClient.GetInstance().GmccGradeString.Split (';');

		Good.text = strings [0];
		normal.text = strings [1];
		bed.text = strings [2];

		NetClient.GetInstance().GmccGradeString = string.Empty;
	}
	
	public void OnClickGood() {
		OptionProcess(0);
	}
	public void OnClickNormal() {
		OptionProcess(1);
	}
	public void OnClickBed() {
		OptionProcess(2);
	}

	void OptionProcess(int type) {
		// A type outside 0 to 2 is stored but leaves the check sprites unchanged.
		currentRaiting = type;

		if(type == 0) {
			GoodCheck.enabled = true;
			NormalCheck.enabled = false;
			BedCheck.enabled = false;
		} else if(type == 1) {
			GoodCheck.enabled = false;
			NormalCheck.enabled = true;
			BedCheck.enabled = false;

		} else if(type == 2) {
			GoodCheck.enabled = false;
			NormalCheck.enabled = false;
			BedCheck.enabled = true;
		}
	}

	public void OnClickSend() {
		// Builds #EXTE#voteRes#<choice text>#<typed text>; the three choices send grade codes 5, 6
		// and 7.
		string contentText = "#EXTE#" + "voteRes" + "#";

		string tempReason = string.Empty;
		int gradeValue;
		if(currentRaiting == 0) { // good
			tempReason = Good.text;
			gradeValue = 5;
		} else if(currentRaiting == 1) { // normal
			tempReason = normal.text;
			gradeValue = 6;
		} else { // bed
			tempReason = bed.text;
			gradeValue = 7;
		}

		contentText += tempReason + "#" + inputfield.value;

		NetClient.GetInstance().SendGmccChat (gradeValue, contentText);

		OnClickClose ();
	}

	public void OnClickClose() {
		TouchKeyboardSpacer.Close ();
		// Destroys the panel at once rather than at the end of the frame.
		DestroyImmediate (gameObject);
	}
}
