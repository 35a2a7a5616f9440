using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The party's waiting room for a party dungeon: the other members' slots, the party's chat line,
/// inviting friends, leaving, and the master's start.
/// </summary>
public class PartyDungeonJoin : MonoBehaviour
{
	public UILabel DungeonName;
	public UILabel[] MemberNames;
	public UILabel[] MemberLevels;
	public UILabel ChatLabel;
	public UIButton StartBtn;

	private int m_nDungeonID;
	private long[] m_memberAIDs;
	private GameObject m_invitePopup;

	public void InitPartyDungeonJoin(int dungeonID, long partyID)
	{
		this.m_nDungeonID = dungeonID;
		this.m_memberAIDs = new long[this.MemberNames.Length];
		this.DungeonName.text = Data.GetString_NAMING(Data.GetInstance().PARTY_DUNGEON_DIC[dungeonID][0]);
		for (int i = 0; i < this.MemberNames.Length; i++)
		{
			this.ClearSlot(i);
		}
		this.StartBtn.isEnabled = false;
	}

	public void SetCharacter(int index, stPartyFriend member)
	{
		if (index >= this.MemberNames.Length)
		{
			return;
		}
		this.m_memberAIDs[index] = member.AID;
		this.MemberNames[index].text = member.userName;
		this.MemberLevels[index].text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + member.LEVEL;
	}

	public void DeleteCharacter(int aid)
	{
		for (int i = 0; i < this.m_memberAIDs.Length; i++)
		{
			if (this.m_memberAIDs[i] == aid)
			{
				this.ClearSlot(i);
			}
		}
	}

	private void ClearSlot(int index)
	{
		this.m_memberAIDs[index] = 0;
		this.MemberNames[index].text = string.Empty;
		this.MemberLevels[index].text = string.Empty;
	}

	/// <summary>
	/// The master can start once the party has members.
	/// </summary>
	public void SetDisableStartBtn(bool bActive)
	{
		this.StartBtn.isEnabled = bActive;
	}

	public void SetChat(ChatData msg)
	{
		this.ChatLabel.text = msg.message;
	}

	public void OnClickInvite()
	{
		NetClient.GetInstance().SendCS_PARTY_FRIEND_LIST();
	}

	/// <summary>
	/// The server answered with the friends who can be asked: one row a friend, whose invite button
	/// asks the friend into this dungeon's party; the popup's close button closes it.
	/// </summary>
	public void OpenPartyInvite(scPartyFriendList friendList)
	{
		this.DestroyInvite();
		this.m_invitePopup = (GameObject)ResManager.Instance.Load("UI/UI_PartyInvite");
		this.m_invitePopup.transform.parent = base.transform;
		this.m_invitePopup.transform.localScale = Vector3.one;
		this.m_invitePopup.transform.localPosition = Vector3.zero;
		AddItem grid = this.m_invitePopup.GetComponentInChildren<AddItem>();
		List<GameObject> rows = grid.SetItem(friendList.friends.Length, "UI/UI_PartyInviteInfo", Vector3.one);
		for (int i = 0; i < rows.Count; i++)
		{
			rows[i].GetComponent<PartyInviteInfo>().InitPartyInvite(friendList.friends[i], this.m_nDungeonID);
		}
		grid.GetComponent<UIGrid>().Reposition();
		EventDelegate.Set(this.m_invitePopup.transform.Find("Close").GetComponent<UIButton>().onClick, this.DestroyInvite);
	}

	public void DestroyInvite()
	{
		if (this.m_invitePopup != null)
		{
			Object.Destroy(this.m_invitePopup);
			this.m_invitePopup = null;
		}
	}

	public void OnClickStart()
	{
		this.StartBtn.isEnabled = false;
		NetClient.GetInstance().SendCS_PARTY_START(this.m_nDungeonID);
	}

	public void OnClickExit()
	{
		NetClient.GetInstance().SendCS_PARTY_EXIT();
	}

	public void ClosePartyDungeonJoin()
	{
		this.DestroyInvite();
		Object.Destroy(base.gameObject);
	}
}
