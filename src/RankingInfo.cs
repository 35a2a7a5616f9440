using UnityEngine;
using CALRERO;

/// <summary>
/// One row of a ranking list or of the free battle result board: rank, class icon, name, level
/// and score, with kills and deaths (wins and losses for guilds) where the list has them.
/// </summary>
public class RankingInfo : MonoBehaviour
{
	public UILabel Rank;
	public UILabel Name;
	public UILabel Level;
	public UILabel Score;
	public UILabel Kill;
	public UILabel Death;

	public UISprite ClassType;

	public void Init1vs1RankInfo(RankInfo rankInfo)
	{
		SetRow(rankInfo.m_iRank, rankInfo.m_szName, rankInfo.m_iLevel, rankInfo.m_iScore);
		SetClass(rankInfo.m_iClassType);
		SetText(Kill, string.Empty);
		SetText(Death, string.Empty);
	}

	public void InitFreeRankInfo(RankInfo rankInfo)
	{
		SetRow(rankInfo.m_iRank, rankInfo.m_szName, rankInfo.m_iLevel, rankInfo.m_iScore);
		SetClass(rankInfo.m_iClassType);
		SetText(Kill, rankInfo.m_iKill.ToString());
		SetText(Death, rankInfo.m_iDeath.ToString());
	}

	public void InitGuildRankInfo(stGuildWarRankInfo rankInfo)
	{
		SetRow(rankInfo.nRank, rankInfo.strGuildName, rankInfo.nGuildLevel, rankInfo.nPoint);
		if (ClassType != null)
			ClassType.enabled = false;
		SetText(Kill, rankInfo.nWin.ToString());
		SetText(Death, rankInfo.nLose.ToString());
	}

	/// <summary>
	/// A row of the free battle result board.
	/// </summary>
	public void InitRankInfo(int iRank, int iClassType, string szName, int iKill, int iDeath, int iScore)
	{
		SetText(Rank, iRank.ToString());
		SetText(Name, szName);
		SetText(Level, string.Empty);
		SetText(Score, iScore.ToString());
		SetClass(iClassType);
		SetText(Kill, iKill.ToString());
		SetText(Death, iDeath.ToString());
	}

	void SetRow(int iRank, string szName, int iLevel, int iScore)
	{
		SetText(Rank, iRank.ToString());
		SetText(Name, szName);
		SetText(Level, Data.GetString_UI("STRING_UI_HERO_ABILTIY_001") + iLevel);
		SetText(Score, iScore.ToString());
	}

	void SetClass(int iClassType)
	{
		if (ClassType == null)
			return;
		ClassType.enabled = true;
		ClassType.spriteName = "arena_myinfo_s_pc0" + iClassType;
	}

	static void SetText(UILabel label, string text)
	{
		if (label != null)
			label.text = text;
	}
}
