/*
 * Fills one ranking-board row's labels and sprites from a RankInfo: rank, name, score, level,
 * class icon, rank flag and rank-type text. InitUserInfo fills a row for any listed user and keeps
 * that entry, which OnClickFriendInfo later reads to request the user's character info.
 * InitPlayerInfo fills the local player's row from the account and the selected character instead,
 * and compares the current rank with last week's rank. OnClickFriendInfo depends on InitUserInfo
 * having run first, because m_rankInfo is set only there.
 */
using UnityEngine;
using System.Text;
using CALRERO;

public class RankingUserInfo : MonoBehaviour {
	public UILabel Rank;            //자신 순위
	public UILabel Level;		    //레벨
	public UILabel Name;		    //닉네임		
	public UILabel RankType;        //1vs1 자유전투 ...
	public UILabel Score;           //점수
	public UILabel RankChanged;     //순위 변동
		
	public UISprite RankFlag;       //순위별 깃발
	public UISprite TopRankerBG;    //1위 유저 빛나는 바탕
	public UISprite ClassType;      //클래스 이미지	
	public UISprite Upward;         //상승중
	public UISprite Degradation;    //하락중

	public UIImageButton FriendInfoBtn;

	/// <summary>
	/// Set only by InitUserInfo and read by OnClickFriendInfo.
	/// </summary>
	private RankInfo m_rankInfo;

	public void InitUserInfo(RankInfo rankInfo)
	{
		m_rankInfo = rankInfo;

		//순위 정보 초기화
		Rank.text  = rankInfo.m_iRank.ToString();
		Name.text  = rankInfo.m_szName;

		if (rankInfo.m_eRankType == PVP_TYPE.WARPOINT)
		{
			// War point scores are shown divided by ten with integer division, so 1234 shows as
			// 123.
			Score.text = (rankInfo.m_iScore / 10).ToString();
		}
		else
		{
			Score.text = rankInfo.m_iScore.ToString();
		}

		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_001"));
		strBuilder.Append(rankInfo.m_iLevel);
		Level.text = strBuilder.ToString();

		// Clears the builder so it can be reused for the sprite name.
		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("arena_myinfo_s_pc0");
		// The class number is appended to the prefix, so class 3 gives arena_myinfo_s_pc03.
		strBuilder.Append(rankInfo.m_iClassType);
		ClassType.spriteName = strBuilder.ToString();

		//1위가 아니면 기본 깃발로 초기화
		RankFlag.spriteName = "battle_rank_flag02";

		//1위
		if (rankInfo.m_iRank == 1)
		{
			RankFlag.spriteName = "battle_rank_flag03";
			RankFlag.width		= 53;
			RankFlag.height		= 60;
			Rank.fontSize		= 30;

			Rank.fontStyle = FontStyle.Italic;
			Rank.transform.localPosition = new Vector3(-1f, 17f);
			TopRankerBG.enabled = true;
		}
		else if (rankInfo.m_iRank > 1)
		{
			// Any rank above 1 first gets the default flag size and font, since the row may have
			// been styled for rank 1 before; ranks 2 and 3 then override these values. A rank of 0
			// or below skips both branches and keeps whatever size, font and background the row
			// already had.
			TopRankerBG.enabled = false;

			RankFlag.width = 44;
			RankFlag.height = 50;
			Rank.fontSize = 19;
			Rank.fontStyle = FontStyle.Normal;
			Rank.transform.localPosition = new Vector3(0f, 13f);

			//2위
			if (rankInfo.m_iRank == 2)
			{
				RankFlag.spriteName = "battle_rank_flag04";
				RankFlag.width = 53;
				RankFlag.height = 60;
				Rank.fontSize = 30;
				Rank.fontStyle = FontStyle.Italic;
				Rank.transform.localPosition = new Vector3(-1f, 17f);
			}
			//3위
			else if (rankInfo.m_iRank == 3)
			{
				RankFlag.spriteName = "battle_rank_flag05";
				RankFlag.width = 53;
				RankFlag.height = 60;
				Rank.fontSize = 30;
				Rank.fontStyle = FontStyle.Italic;
				Rank.transform.localPosition = new Vector3(-1f, 17f);
			}
		}

		RankType.text = SetRankTypeString(rankInfo.m_eRankType);

		// The user's own row hides the friend-info button, since it would only request their own
		// data.
		if (GAME.GetInstance().accountInfo.accountID == rankInfo.m_iaID)
		{
			FriendInfoBtn.gameObject.SetActive(false);
		}
		else if (GAME.GetInstance().accountInfo.accountID != rankInfo.m_iaID)
		{
			FriendInfoBtn.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// bLastWeek only controls whether the rank-change label is visible.
	/// </summary>
	public void InitPlayerInfo(RankInfo rankInfo, RankInfo lastWeakRankInfo, bool bLastWeek = true)
	{
		Name.text = GAME.GetInstance().accountInfo.strAccountName;
		Rank.text = rankInfo.m_iRank.ToString();

		if (rankInfo.m_eRankType == PVP_TYPE.WARPOINT)
		{
			Score.text = (rankInfo.m_iScore / 10).ToString();
		}
		else
		{
			Score.text = rankInfo.m_iScore.ToString();
		}

		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Append(Data.GetString_UI("STRING_UI_HERO_ABILTIY_001"));
		strBuilder.Append(GAME.GetInstance().getSelectedCharacterInfo().nLevel);
		Level.text = strBuilder.ToString();

		strBuilder.Remove(0, strBuilder.Length);
		strBuilder.Append("arena_myinfo_s_pc0");
		strBuilder.Append(GAME.GetInstance().getSelectedCharacterInfo().nClassType);
		ClassType.spriteName = strBuilder.ToString();

		// A negative current rank forces bLastWeek to false, so the change label is shown only
		// when the rank is 0 or above and the caller passed true.
		if (rankInfo.m_iRank < 0)
		{
			bLastWeek = false;
		}

		RankChanged.enabled = bLastWeek;

		// A zero rank on either side shows the empty-change text with no arrow. A negative
		// last-week rank skips both branches, leaving the text and arrows as they were.
		if (rankInfo.m_iRank == 0 || lastWeakRankInfo.m_iRank == 0)
		{
			RankChanged.text = Data.GetString_UI("STRING_UI_SOUL_PARTSEMPTY");
			Upward.enabled = false;
			Degradation.enabled = false;
		}
		else if (lastWeakRankInfo.m_iRank > 0)
		{
			// A negative difference means the rank number fell, which is shown as a rise: now 5
			// and last week 8 gives -3, which displays 3 with the upward arrow.
			SetRankChanged(rankInfo.m_iRank - lastWeakRankInfo.m_iRank);
		}

		RankType.text = SetRankTypeString(rankInfo.m_eRankType);
	}

	public void OnClickFriendInfo()
	{
		// Always asks with the 1vs1 list type, whatever rank type the row shows.
		UINetManager.GetInstance().RequestFriendCharInfo(GAME.GetInstance().accountInfo.accountID, m_rankInfo.m_iaID,
			FRIEND_LIST_TYPE.BATTLE_1VS1, m_rankInfo.m_szName);
	}

	private void SetRankChanged(int nSub)
	{
		RankChanged.text = Mathf.Abs(nSub).ToString();

		if (nSub == 0)
		{
			RankChanged.text = Data.GetString_UI("STRING_UI_SOUL_PARTSEMPTY");
			Upward.enabled = false;
			Degradation.enabled = false;
		}
		else if (nSub < 0)
		{
			Upward.enabled = true;
			Degradation.enabled = false;
		}
		else if (nSub > 0)
		{
			Upward.enabled = false;
			Degradation.enabled = true;
		}
	}

	private string SetRankTypeString(PVP_TYPE ePvPtype)
	{
		// Any PVP type not listed below leaves this null, so the label gets null text.
		string type = null;
		switch (ePvPtype)
		{
			case PVP_TYPE.MATCH_1VS1:
				type = Data.GetString_UI("STRING_UI_RANKINGBOARD_LIST_LABEL_002");
				break;
			case PVP_TYPE.MATCH_FREE:
				type = Data.GetString_UI("STRING_UI_RANKINGBOARD_LIST_LABEL_003");
				break;
			case PVP_TYPE.WARPOINT:
				type = Data.GetString_UI("STRING_UI_RANKINGBOARD_LIST_LABEL_001");
				break;
		}

		return type;
	}
}
