using UnityEngine;

/// <summary>
/// One friend of the party room's invite list: the name, and the invite button that asks the friend
/// into the party with the player's own sheet.
/// </summary>
public class PartyInviteInfo : MonoBehaviour
{
	public UILabel Name;

	private stPartyFriend m_friend;
	private int m_nDungeonID;

	public void InitPartyInvite(stPartyFriend friend, int dungeonID)
	{
		this.m_friend = friend;
		this.m_nDungeonID = dungeonID;
		this.Name.text = friend.userName;
	}

	public void OnClickInvite()
	{
		stCharacterInfo info = GAME.GetInstance().getSelectedCharacterInfo();
		stAccountInfo account = GAME.GetInstance().accountInfo;
		stPartyFriend me = new stPartyFriend
		{
			AID = GAME.CurrentAID,
			CLASS = info.nClassType,
			LEVEL = info.nLevel,
			VIPGrade = account.nVipGrade,
			WarPoint = GAME.GetInstance().GetComponent<CharStatManager>().CharWarpoint[info.nClassType - 1],
			userName = account.strAccountName
		};
		NetClient.GetInstance().SendCS_PARTY_INVITE(me, this.m_friend.AID, this.m_nDungeonID);
	}
}
