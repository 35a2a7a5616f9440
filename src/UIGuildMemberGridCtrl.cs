using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The guild's members (UIGuildMemberCell rows) on the guild info page and its donation section.
/// </summary>
public class UIGuildMemberGridCtrl : MonoBehaviour
{
	private List<GameObject> m_listItem = new List<GameObject>();
	private int m_nViewType = 1;

	public void InitGrid(int startType, JSONObject joiners, long masterAID, bool bGive)
	{
		AddItem addItem = base.GetComponent<AddItem>();
		addItem.DestroyAllItem();
		addItem.ItemCount = joiners.Count;
		this.m_listItem = addItem.SetItem("UI/UI_GuildMemberCell", Vector3.one);
		for (int i = 0; i < this.m_listItem.Count; i++)
		{
			this.m_listItem[i].GetComponent<UIGuildMemberCell>().InitMember(joiners[i], masterAID);
		}
		this.ChangeViewType(bGive ? 2 : startType);
		base.GetComponent<UIGrid>().Reposition();
	}

	public void ChangeViewType(int viewType)
	{
		this.m_nViewType = viewType;
		for (int i = 0; i < this.m_listItem.Count; i++)
		{
			this.m_listItem[i].GetComponent<UIGuildMemberCell>().SetViewType(viewType);
		}
	}

	/// <summary>
	/// Shows the player's own donation after a gift to the guild.
	/// </summary>
	public void UpdateMyDonationInfo(int donationExp)
	{
		GAME.GetInstance().guildInfo.nGivePoint = donationExp;
		for (int i = 0; i < this.m_listItem.Count; i++)
		{
			UIGuildMemberCell cell = this.m_listItem[i].GetComponent<UIGuildMemberCell>();
			if (cell.JoinerAID == GAME.CurrentAID)
			{
				cell.SetDonation(donationExp);
			}
		}
	}
}
