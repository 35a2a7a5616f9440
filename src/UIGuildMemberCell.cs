using CALRERO;
using UnityEngine;

/// <summary>
/// One guild member row: name, level, guild points or donation, the master's mark. A touch opens
/// the member's character sheet.
/// </summary>
public class UIGuildMemberCell : MonoBehaviour
{
	public UILabel Name;
	public UILabel Level;
	public UILabel Point;
	public UILabel Donation;
	public UISprite MasterMark;

	public long JoinerAID;
	public string JoinerName;
	// The guild battle team a row of the team list stands for.
	public int SquadID;

	public void InitMember(JSONObject joiner, long masterAID)
	{
		this.JoinerAID = joiner.GetLong("joineraid");
		this.JoinerName = joiner.GetString("joinername");
		this.Name.text = this.JoinerName;
		this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + joiner.GetInt("joinerlevel");
		this.Point.text = joiner.GetInt("joinerpoint").ToString();
		this.SetDonation(joiner.GetInt("joinerdonationexp"));
		this.MasterMark.enabled = this.JoinerAID == masterAID;
	}

	/// <summary>
	/// A member of a guild battle team.
	/// </summary>
	public void InitWarMember(long aid, int level, int guildPoint, string name, int classType, bool bMaster)
	{
		this.JoinerAID = aid;
		this.JoinerName = name;
		this.Name.text = name;
		this.Level.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + level;
		this.Point.text = guildPoint.ToString();
		this.MasterMark.enabled = bMaster;
		this.SetViewType(1);
	}

	public void SetDonation(int donationExp)
	{
		this.Donation.text = donationExp.ToString();
	}

	/// <summary>
	/// 1 shows the guild points, 2 the donation.
	/// </summary>
	public void SetViewType(int viewType)
	{
		this.Point.gameObject.SetActive(viewType != 2);
		this.Donation.gameObject.SetActive(viewType == 2);
	}

	public void OnClickSelect()
	{
		UIGuildManageMember manage = base.GetComponentInParent<UIGuildManageMember>();
		if (manage != null)
		{
			manage.SelectMember(this);
		}
	}

	public void OnClickJoinSquad()
	{
		NetClient.GetInstance().SendGWJoinSquad(this.SquadID);
	}

	/// <summary>
	/// A guild battle team member's row: the player's own leaves the team, another's is put out by
	/// the team's master.
	/// </summary>
	public void OnClickKickOutOrExit()
	{
		NetClient.GetInstance().SendGwKickOutOrExit(this.JoinerAID);
	}

	public void OnClickInfo()
	{
		UINetManager.GetInstance().RequestFriendCharInfo(GAME.CurrentAID, this.JoinerAID, FRIEND_LIST_TYPE.GUILD, this.JoinerName);
	}
}
