/*
 * One row of the server list popup. Init shows a group's name and status icon and asks PingManager
 * for a connection statistic. The ping callback sets a health icon from the average round time and
 * then has the parent rearrange the list. Selecting the row reports its group id through the
 * parent's onItemSelected. A row given null data stays blank and ignores selection.
 */
using UnityEngine;

public class ServerListItemControl : MonoBehaviour {

	public UILabel nameLabel;
	public UISprite statusIcon;
	public UILabel statusLabel;
	public UISprite connectionHealthIcon;

	public float statusGreenSecs; // connection in ... secs = good
	public float statusYellowSecs; // connection in ... secs = yellow = normal
	
	private ServerListControl parent;
	private int cellGroupId;
	private bool m_bNoneSelect;

	/// <summary>
	/// Stays at float.MaxValue unless a ping succeeds.
	/// </summary>
	internal float pingTime = float.MaxValue;
	
	// Use this for initialization
	public void Init(ServerListControl parent, ServerData data) 
	{
		// With null data, parent stays unset and no ping is requested, so OnItemSelected returns
		// early.
		if(data == null)
		{	m_bNoneSelect = true;
			return;
		}

		this.parent = parent;
		cellGroupId = data.groupId;
		nameLabel.text = data.groupName;

		// The status label starts hidden; the cases below set its text but not its visibility.
		statusLabel.gameObject.SetActive(false);
		switch(data.groupStatus)
		{	case eServerStatus.Recommand:
			statusIcon.spriteName = "server_flag02";
			statusLabel.text = Data.GetString_UI("STRING_UI_SERVERSELEC_006");
			break;
		case eServerStatus.CLOSE:
			statusIcon.spriteName = "server_flag03";
			break;
		case eServerStatus.New:
			statusIcon.spriteName = "server_flag04";
			statusLabel.text = Data.GetString_UI("STRING_UI_SERVERSELEC_011");
			break;
		case eServerStatus.Normal:
			statusIcon.spriteName = "server_flag01";
			statusLabel.text = Data.GetString_UI("STRING_UI_SERVERSELEC_005");
			break;
		case eServerStatus.Hot:
			statusIcon.spriteName = "server_flag05";
			statusLabel.text = Data.GetString_UI("STRING_UI_SERVERSELEC_012");
			break;
		case eServerStatus.Maintenance:
			statusIcon.spriteName = "server_flag03";
			statusLabel.text = Data.GetString_UI("STRING_UI_SERVERSELEC_007");
			break;
		default:
			statusIcon.gameObject.SetActive(false);
			break;
		}

		connectionHealthIcon.gameObject.SetActive(false);

		PingManager.Instance.GetStat(data, gameObject, PingCallback);
	}

	internal void PingCallback(PingManager.Stat stat) {
		// A failed ping dims the name, the status icon and the health icon to alpha 0.3.
		if(stat.status == PingManager.Status.Failed) {
			connectionHealthIcon.spriteName = "server_ping03";
			connectionHealthIcon.alpha = 0.3f;
			nameLabel.alpha = 0.3f;
			statusIcon.alpha = 0.3f;
			connectionHealthIcon.gameObject.SetActive(true);
		}
		else if(stat.status == PingManager.Status.Succeeded)	{
			// Both thresholds use strict less-than. With green 0.1 and yellow 0.3, an average of
			// 0.2 gives server_ping02 and an average of 0.3 gives server_ping03.
			if(stat.roundTimeAvg < statusGreenSecs) {
				connectionHealthIcon.spriteName = "server_ping01";
			}
			else if(stat.roundTimeAvg < statusYellowSecs) {
				connectionHealthIcon.spriteName = "server_ping02";
			}
			else {
				connectionHealthIcon.spriteName = "server_ping03";
			}
			connectionHealthIcon.gameObject.SetActive(true);
			pingTime = stat.roundTimeAvg;
		}

		// Runs for every callback status, including ones that change nothing above.
		parent.ArrangeList();
	}

	public void OnItemSelected() {
		if(m_bNoneSelect == true)	return;
		if(parent.onItemSelected != null) 
		{
			parent.onItemSelected(cellGroupId);
		}
	}
}
