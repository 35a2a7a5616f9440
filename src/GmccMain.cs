/*
 * Shows a menu of four inquiry categories whose captions come from a server string. Picking one
 * sends a chat message tagged with that category's number, opens the chat window in that mode and
 * destroys this menu. The click handlers store the category number and caption in fields that
 * OpenChat reads, so those fields must be set before OpenChat runs.
 */
using UnityEngine;

public class GmccMain : MonoBehaviour {

	public UILabel Title;
	public UILabel GameProblemLabel;
	public UILabel ChargeProblemLabel;
	public UILabel BugLable;
	public UILabel ReportLabel;
					
	private int gmcctype;
	private string modename;

	// Use this for initialization
	void Start () {
		InitString();
	}
	
	private void InitString()
	{
		Title.text = Data.GetString_UI("STRING_UI_GMCC_LABEL_01");
	}
	
	public void InitBtnString(string data)
	{
		// Expects at least six '#'-separated fields: field 5 is stored on NetClient, and field 4
		// holds four ';'-separated captions. For example, "a#b#c#d#w;x;y;z#g" gives captions w, x,
		// y and z and stores g. Fewer fields or captions throw an index error.
		string[] mainsplit = data.Split('#');
		
		NetClient.GetInstance().GmccGradeString = mainsplit[5];
		
		string[] btnstring = mainsplit[4].Split(';');
		
		GameProblemLabel.text = btnstring[0];
		ChargeProblemLabel.text = btnstring[1];
		BugLable.text = btnstring[2];
		ReportLabel.text = btnstring[3];
	}	

	public void OnClickGameProblem()
	{
		string stringmsg = "#EXTE#con#" + GameProblemLabel.text;
		
		modename = GameProblemLabel.text;
		gmcctype = 1;
		NetClient.GetInstance().SendGmccChat(1, stringmsg);
		
		OpenChat();
	}
	public void OnClickChargeProblem()
	{
		string stringmsg = "#EXTE#con#" + ChargeProblemLabel.text;
		
		modename = ChargeProblemLabel.text;
		gmcctype = 2;
		NetClient.GetInstance().SendGmccChat(2, stringmsg);
		
		OpenChat();
	}
	public void OnClickBug()
	{
		string stringmsg = "#EXTE#con#" + BugLable.text;
		
		modename = BugLable.text;
		gmcctype = 3;
		NetClient.GetInstance().SendGmccChat(3, stringmsg);
		
		OpenChat();
	}
	public void OnClickReport()
	{
		string stringmsg = "#EXTE#con#" + ReportLabel.text;
		
		modename = ReportLabel.text;
		gmcctype = 4;
		NetClient.GetInstance().SendGmccChat(4, stringmsg);
		
		OpenChat();
	}
	
	
	public void OpenChat()
	{
		GameObject obj = (GameObject)ResManager.Instance.Load("UI/UI_Chat_S");		
		// The chat window is attached to the UI root instead of this menu, so it survives the
		// DestroyImmediate that OnClickClose performs at the end.
		obj.transform.parent = NGUITools.GetRoot(gameObject).transform;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = Vector3.zero;
		
		obj.GetComponent<UIChatControl>().SetGmccMode(gmcctype, modename, false);
		
		AnimateUI.GetInstance().Chatting = obj;
		
		OnClickClose();
	}	
	
	public void OnClickClose()
	{
		DestroyImmediate(gameObject);
	}

}
