using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The members of a guild battle team while it is being made (rows of UIGuildMemberCell), and in
/// the team list window the number of teams found.
/// </summary>
public class UIGuildWarTeamGridCtrl : MonoBehaviour
{
	public UILabel TeamCount;
	private List<UIGuildMemberCell> m_members = new List<UIGuildMemberCell>();

	public void AddTeam(long aid, int level, int guildPoint, string name, int classType, bool bMaster, bool bReposition)
	{
		GameObject row = (GameObject)ResManager.Instance.Load("UI/UI_GuildMemberCell");
		row.transform.parent = base.transform;
		row.transform.localScale = Vector3.one;
		row.transform.localPosition = Vector3.zero;
		UIGuildMemberCell cell = row.GetComponent<UIGuildMemberCell>();
		cell.InitWarMember(aid, level, guildPoint, name, classType, bMaster);
		this.m_members.Add(cell);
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
	}
}
