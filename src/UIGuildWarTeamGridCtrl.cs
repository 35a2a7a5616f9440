using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The members of a guild battle team while it is being made, a row each whose button puts the
/// member out (the player's own row leaves the team), and in the team list window the guild's
/// teams, a row each (its master) whose button joins it.
/// </summary>
public class UIGuildWarTeamGridCtrl : MonoBehaviour
{
	public UILabel TeamCount;
	private List<UIGuildMemberCell> m_members = new List<UIGuildMemberCell>();

	public void AddTeam(long aid, int level, int guildPoint, string name, int classType, bool bMaster, bool bReposition)
	{
		this.AddRow(aid, level, guildPoint, name, classType, bMaster, true);
		// The one who made the team starts the match.
		if (bMaster && aid == GAME.CurrentAID)
		{
			base.GetComponentInParent<UIGuildWarTeamMake>().IsMaster = true;
		}
		if (bReposition)
		{
			base.GetComponent<UIGrid>().Reposition();
		}
	}

	private UIGuildMemberCell AddRow(long aid, int level, int guildPoint, string name, int classType, bool bMaster, bool bTeam)
	{
		GameObject row = CALRERO.CALRERO_Util.CreatePrefab("UI/UI_GuildWarTeamCell", base.transform);
		row.transform.Find("Out").gameObject.SetActive(bTeam);
		row.transform.Find("Join").gameObject.SetActive(!bTeam);
		UIGuildMemberCell cell = row.GetComponent<UIGuildMemberCell>();
		cell.InitWarMember(aid, level, guildPoint, name, classType, bMaster);
		this.m_members.Add(cell);
		return cell;
	}

	public void RemoveTeam(long aid)
	{
		UIGuildMemberCell cell = this.m_members.Find((UIGuildMemberCell member) => member.JoinerAID == aid);
		if (cell != null)
		{
			this.m_members.Remove(cell);
			Object.Destroy(cell.gameObject);
			base.GetComponent<UIGrid>().Reposition();
		}
	}

	public void InitGrid(scGwSquadList squadList)
	{
		this.TeamCount.text = squadList.count.ToString();
		foreach (UIGuildMemberCell row in this.m_members)
		{
			Object.Destroy(row.gameObject);
		}
		this.m_members.Clear();
		for (int i = 0; i < squadList.count; i++)
		{
			stGwMember master = squadList.masters[i];
			this.AddRow(master.AID, master.LEVEL, master.GuildExpPoint, master.userName, master.CLASS, true, false).SquadID = squadList.squadIDs[i];
		}
		base.GetComponent<UIGrid>().Reposition();
	}

	public void OnClickClose()
	{
		Object.Destroy(AnimateUI.GetInstance().m_GuildWarTeamList);
	}
}
