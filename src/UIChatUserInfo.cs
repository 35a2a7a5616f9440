/*
 * InitUserInfo stores the touched player's account id and name. Each button sends a request about
 * that player and then destroys the popup.
 */
using CALRERO;
using UnityEngine;

/// <summary>
/// The popup for a player touched in the chat: whisper, character sheet, friend request, block.
/// </summary>
public class UIChatUserInfo : MonoBehaviour
{
	public UILabel Name;

	private long m_nAID;
	private string m_strName;

	public void InitUserInfo(long aid, string name)
	{
		this.m_nAID = aid;
		this.m_strName = name;
		this.Name.text = name;
	}

	public void OnClickWhisper()
	{
		// Without a chat control the whisper is skipped, but the popup still closes.
		if (UIChatControl.GetInstance() != null)
		{
			UIChatControl.GetInstance().OnReqWhip(this.m_strName);
		}
		this.OnClickClose();
	}

	public void OnClickInfo()
	{
		UINetManager.GetInstance().RequestFriendCharInfo(GAME.CurrentAID, this.m_nAID, FRIEND_LIST_TYPE.CHAT, this.m_strName);
		this.OnClickClose();
	}

	public void OnClickFriend()
	{
		UINetManager.GetInstance().RequestFriendRequest(GAME.CurrentAID, this.m_nAID);
		this.OnClickClose();
	}

	public void OnClickBlock()
	{
		UINetManager.GetInstance().RequestChatBlockAdd(GAME.CurrentAID, this.m_nAID);
		this.OnClickClose();
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
