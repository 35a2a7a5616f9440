using UnityEngine;

/// <summary>
/// The guild battle team being made: the team's master starts the match, anyone may leave.
/// </summary>
public class UIGuildWarTeamMake : MonoBehaviour
{
	public GameObject StartBtn;
	public bool IsMaster;

	public void OnClickStart()
	{
		this.StartBtn.GetComponent<UIButton>().isEnabled = false;
		NetClient.GetInstance().SendGwMatch();
	}

	public void OnClickExit()
	{
		if (this.IsMaster)
		{
			NetClient.GetInstance().SendGWDestroySquad();
		}
		else
		{
			NetClient.GetInstance().SendGwExitSquad();
		}
		AnimateUI.GetInstance().CloseGuildWarTeamMake();
	}
}
