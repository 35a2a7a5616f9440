using UnityEngine;

/// <summary>
/// The master's lists in guild management: expel a member or hand the guild over to one (checked
/// with the server first), accept or decline a join request.
/// </summary>
public class UIGuildManageMember : MonoBehaviour
{
	public long EntrustMemberAid;
	public string EntrustMemberName;

	private UIGuildMemberCell m_selected;

	/// <summary>
	/// A row's touch picks the member the buttons act on.
	/// </summary>
	public void SelectMember(UIGuildMemberCell cell)
	{
		this.m_selected = cell;
	}

	public void OnClickExpel()
	{
		if (this.m_selected != null)
		{
			UINetManager.GetInstance().OnReqGuildJoinerStateChange(GAME.CurrentAID, this.m_selected.JoinerAID, 4, this.m_selected.JoinerName);
		}
	}

	public void OnClickAccept()
	{
		this.AnswerRequest(1);
	}

	public void OnClickReject()
	{
		this.AnswerRequest(2);
	}

	private void AnswerRequest(int changeType)
	{
		if (this.m_selected != null)
		{
			UINetManager.GetInstance().OnReqGuildJoinerStateChange(GAME.CurrentAID, this.m_selected.JoinerAID, changeType, this.m_selected.JoinerName);
		}
	}

	public void OnClickEntrust()
	{
		if (this.m_selected != null)
		{
			UINetManager.GetInstance().OnReqGuildEntrustCheck(this.m_selected.JoinerAID, this.m_selected.JoinerName);
		}
	}

	/// <summary>
	/// canEntrust 1 means the member may take the guild; prevAid, when set, is a member already
	/// asked, whose request the new one replaces.
	/// </summary>
	public void OpenPopupGuildEntrustCheck(int canEntrust, int prevAid)
	{
		UIGuildBridge bridge = base.GetComponentInParent<UIGuildBridge>();
		if (canEntrust != 1)
		{
			HttpErrorManager.GetInstance().OpenWebMessage(AnimateUI.GetInstance().transform, Data.GetString_MSG("STRING_MSG_GUILD_ENTRUST_DISABLE"), CALRERO.UI_ID.NONE);
			return;
		}
		string message = Data.GetString_MSG((prevAid != 0) ? "STRING_MSG_GUILD_ENTRUST_CHANGE" : "STRING_MSG_GUILD_ENTRUST_CONFIRM", this.EntrustMemberName);
		bridge.TwoButtonPopup(message, this.OnClickEntrustConfirm, 0, null);
	}

	private void OnClickEntrustConfirm()
	{
		UINetManager.GetInstance().OnReqGuildEntrustAsk(this.EntrustMemberAid);
	}
}
