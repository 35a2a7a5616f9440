/*
 * Draws one row of a guild list and handles its join and visit buttons. InitInfo1 fills the
 * join-list layout (Explain1) with a join or request button, while InitInfo2 and InitGuildRanking
 * fill the ranking layout (Explain2) with points and rank and hide the join button. The guild ID,
 * type and name stored by the Init methods feed OnClickJoin, which either cancels a pending
 * request or sends a new one, and OnClickInfo, which requests that guild's details.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIGuildInfoCell : MonoBehaviour
{
	/// <summary>
	/// Set once the row shows a pending request; it turns OnClickJoin into a cancel.
	/// </summary>
	private bool bAlreadyJoin;

	private long nGuildID;

	/// <summary>
	/// Guild type from InitInfo1: 0 gives the join caption and any other value the request caption.
	/// It is also sent with the join request.
	/// </summary>
	private int nGuidType;

	private string szGuidlName;

	public UISprite GuildMark;

	public UISprite MyGuildLight;

	public UILabel Level1;

	public UILabel GuildName1;

	public UILabel GuildExplain1;

	public UILabel MasterName1;

	public UILabel Level2;

	public UILabel GuildName2;

	public UILabel GuildPoint;

	public UILabel RankLabel;

	public UILabel MasterName2;

	public UISprite JoinBtnSpr;

	public UIButton JoinBtn;

	public UIButton VisitBtn;

	public UISprite RankSpr;

	public UnityEngine.GameObject Explain1;

	public UnityEngine.GameObject Explain2;

	private void Start()
	{
		this.InitString();
	}

	private void InitString()
	{
		this.VisitBtn.title.text = Data.GetString_UI("STRING_UI_BOSSRAID_RECORD_005");
	}

	/// <summary>
	/// Switches the join button to its cancel icon and caption; nothing in this class clears the
	/// flag again.
	/// </summary>
	private void SetBtnCancelMode()
	{
		this.bAlreadyJoin = true;
		this.JoinBtnSpr.spriteName = "friend_icon_03";
		this.JoinBtn.title.text = Data.GetString_UI("STRING_UI_MISSION_INFOWINDOW_LABEL_005");
	}

	/// <summary>
	/// The join button is hidden whenever the player already has a guild, and the visit button is
	/// hidden on the row for the player's own guild.
	/// </summary>
	public void InitInfo1(long guildid, int guildmark, int guildlevel, string guildname, string mastername, string guildintroduce, bool bJoined, int GuildType)
	{
		this.nGuidType = GuildType;
		if (GAME.GetInstance().guildInfo.bHaveGuild)
		{
			this.JoinBtn.gameObject.SetActive(false);
		}
		if (GAME.GetInstance().guildInfo.nGuildID == guildid)
		{
			this.VisitBtn.gameObject.SetActive(false);
		}
		else
		{
			this.VisitBtn.gameObject.SetActive(true);
		}
		if (GuildType == 0)
		{
			this.JoinBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_JOIN");
		}
		else
		{
			this.JoinBtn.title.text = Data.GetString_UI("STRING_UI_GUILD_REQUEST");
		}
		if (bJoined)
		{
			this.SetBtnCancelMode();
		}
		this.Explain1.SetActive(true);
		this.Explain2.SetActive(false);
		this.nGuildID = guildid;
		this.SetGuildMark(guildmark);
		this.Level1.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + guildlevel.ToString();
		this.GuildName1.text = guildname;
		this.MasterName1.text = Data.GetString_UI("STRING_UI_GUILD_INFO_MASTER") + " : " + mastername;
		this.GuildExplain1.text = guildintroduce;
		this.szGuidlName = guildname;
	}

	public void InitInfo2(long guildid, int guildmark, int guildrank, int guildpoint, int lastguildpoint, int guildlevel, string guildname, string mastername)
	{
		this.JoinBtn.gameObject.SetActive(false);
		if (GAME.GetInstance().guildInfo.nGuildID == guildid)
		{
			this.VisitBtn.gameObject.SetActive(false);
		}
		this.Explain1.SetActive(false);
		this.Explain2.SetActive(true);
		this.nGuildID = guildid;
		this.SetGuildMark(guildmark);
		this.Level2.text = Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + guildlevel.ToString();
		this.GuildName2.text = guildname;
		this.MasterName2.text = Data.GetString_UI("STRING_UI_GUILD_INFO_MASTER") + " : " + mastername;
		// The bracketed hex codes are colour tags inside the label text, giving the current points
		// one colour and the last-week part another.
		this.GuildPoint.text = "[FF0000]" + Data.GetString_UI("STRING_UI_GUILD_POINT") + " " + guildpoint.ToString() + " [F0DCC8](  " + Data.GetString_UI("STRING_UI_GUILD_RANK_LASTWEEK") + " : " + lastguildpoint.ToString() + "  )";
		// Rank 0 shows "-" in front of the rank suffix instead of a number.
		if (guildrank == 0)
		{
			this.RankLabel.text = "-" + Data.GetString_UI("STRING_UI_CHALLENGE_INFOWINDOW_LABEL_012");
		}
		else
		{
			this.RankLabel.text = guildrank.ToString() + Data.GetString_UI("STRING_UI_CHALLENGE_INFOWINDOW_LABEL_012");
		}
	}

	/// <summary>
	/// Reuses one StringBuilder for every label and empties it with Remove(0, Length) between
	/// labels. The player's own guild row is highlighted and its visit button hidden.
	/// </summary>
	public void InitGuildRanking(CALRERO.GuildRankInfo info)
	{
		this.JoinBtn.gameObject.SetActive(false);
		this.nGuildID = info.nGID;
		if (GAME.GetInstance().guildInfo.nGuildID == this.nGuildID)
		{
			this.VisitBtn.gameObject.SetActive(false);
			this.MyGuildLight.enabled = true;
		}
		else
		{
			this.VisitBtn.gameObject.SetActive(true);
			this.MyGuildLight.enabled = false;
		}
		this.Explain1.SetActive(false);
		this.Explain2.SetActive(true);
		this.SetGuildMark(info.nMarkIndex);
		StringBuilder sb = new StringBuilder();
		sb.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_001"));
		sb.Append(info.nGuildLevel);
		this.Level2.text = sb.ToString();
		sb.Remove(0, sb.Length);
		sb.Append(info.strGuildName);
		this.GuildName2.text = sb.ToString();
		sb.Remove(0, sb.Length);
		sb.Append(Data.GetString_UI("STRING_UI_GUILD_INFO_MASTER"));
		sb.Append(" : ");
		sb.Append(info.strMasterName);
		this.MasterName2.text = sb.ToString();
		sb.Remove(0, sb.Length);
		sb.Append(Data.GetString_UI("STRING_UI_GUILD_POINT"));
		sb.Append("[FFC300]");
		sb.Append(" ").Append(info.nPoint);
		sb.Append(" [F0DCC8](  ");
		sb.Append(Data.GetString_UI("STRING_UI_GUILD_RANK_LASTWEEK"));
		sb.Append(" : ").Append(info.nLastPoint).Append("  )");
		this.GuildPoint.text = sb.ToString();
		sb.Remove(0, sb.Length);
		if (info.nRank == 0)
		{
			sb.Append("-");
		}
		else
		{
			sb.Append(info.nRank);
		}
		// Ranks 1, 2 and 3 each get their own flag sprite; every other rank, 0 included, uses
		// battle_rank_flag02.
		if (info.nRank == 1)
		{
			this.RankSpr.spriteName = "battle_rank_flag03";
		}
		else if (info.nRank == 2)
		{
			this.RankSpr.spriteName = "battle_rank_flag04";
		}
		else if (info.nRank == 3)
		{
			this.RankSpr.spriteName = "battle_rank_flag05";
		}
		else
		{
			this.RankSpr.spriteName = "battle_rank_flag02";
		}
		this.RankLabel.text = sb.ToString();
	}

	/// <summary>
	/// Uses the same atlas split as the info panel: mark indexes up to 120 use atlas 1 and 121 to
	/// 240 use atlas 2.
	/// </summary>
	private void SetGuildMark(int nMarkIndex)
	{
		int num = 1;
		if (nMarkIndex <= 120)
		{
			num = 1;
		}
		else if (nMarkIndex <= 240)
		{
			num = 2;
		}
		UIAtlas uIAtlas = ResManager.Instance.LoadAtlas("Atlas/GuildMarkAtlas_" + num.ToString());
		this.GuildMark.atlas = uIAtlas;
		this.GuildMark.spriteName = "guild_mark_" + nMarkIndex.ToString();
	}

	/// <summary>
	/// Both paths first store the guild name in AnimateUI.szGuildNameTemp. A pending request is
	/// cancelled with state code 5 and the player's own account ID twice; otherwise a join request
	/// is sent with the guild ID and type.
	/// </summary>
	public void OnClickJoin()
	{
		if (this.bAlreadyJoin)
		{
			AnimateUI.GetInstance().szGuildNameTemp = this.szGuidlName;
			UINetManager.GetInstance().OnReqGuildJoinerStateChange(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().accountInfo.accountID, 5, string.Empty);
		}
		else
		{
			AnimateUI.GetInstance().szGuildNameTemp = this.szGuidlName;
			UINetManager.GetInstance().OnReqGuildJoinRequest(GAME.GetInstance().accountInfo.accountID, this.nGuildID, this.nGuidType);
		}
	}

	/// <summary>
	/// Requests this row's guild details, with the ID sent as a string.
	/// </summary>
	public void OnClickInfo()
	{
		UINetManager.GetInstance().OnReqGuildInfo(this.nGuildID.ToString());
	}
}
