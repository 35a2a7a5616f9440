using CALRERO;
using UnityEngine;

/// <summary>
/// The popup for another player met in town: who they are, asking them to be friends, and their
/// character sheet.
/// </summary>
public class HomeCommunity : MonoBehaviour
{
	public UILabel Name;
	public UILabel Level;
	public UILabel GuildName;

	private Friend m_friend;

	public void InitHomeCommunity(int index)
	{
		this.m_friend = GAME.GetInstance().kVirtrualCharList[index];
		this.Name.text = this.m_friend.strName;
		this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + this.m_friend.nLevel;
		this.GuildName.text = this.m_friend.strGuildName;
	}

	public void OnClickFriendAdd()
	{
		AnimateUI.GetInstance().OpenHomeFriendAddtion();
	}

	public void OnClickInfo()
	{
		UINetManager.GetInstance().RequestFriendCharInfo(GAME.CurrentAID, this.m_friend.nAID, FRIEND_LIST_TYPE.HOME, this.m_friend.strName);
	}

	public void OnClickClose()
	{
		AnimateUI.GetInstance().CloseHomeCommunity();
	}
}
