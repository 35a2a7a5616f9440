using CALRERO;
using UnityEngine;

/// <summary>
/// The player's own record on the battle mode screen: rank, score, kills and deaths for this week
/// or last week, the new-reward mark and the reward window, the point shop and the switch between the
/// top ranks and the ranks around the player.
/// </summary>
public class BattleHistoryControl : MonoBehaviour
{
	public UILabel Rank;
	public UILabel Score;
	public UILabel Kill;
	public UILabel Death;
	public GameObject RewardNewFlag;
	public UIButton UpperRankBtn;

	public void InitBattleHistory()
	{
		this.ShowRecord(BattleModeControl.GetInstance().PlayerInfo);
		this.RewardNewFlag.SetActive(BattleModeControl.GetInstance().IsRewardNewFlag);
	}

	public void OnClickThisWeek()
	{
		this.ShowRecord(BattleModeControl.GetInstance().PlayerInfo);
	}

	public void OnClickLastWeek()
	{
		this.ShowRecord(BattleModeControl.GetInstance().PlayerInfoLastWeek);
	}

	private void ShowRecord(RankInfo info)
	{
		if (info == null)
		{
			return;
		}
		this.Rank.text = info.m_iRank.ToString();
		this.Score.text = info.m_iScore.ToString();
		this.Kill.text = info.m_iKill.ToString();
		this.Death.text = info.m_iDeath.ToString();
	}

	/// <summary>
	/// Opens the point shop of the battle mode shown.
	/// </summary>
	public void OnClickCommonShop()
	{
		SHOP_TYPE shopType = (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE) ? SHOP_TYPE.BATTLE_FREE : SHOP_TYPE.BATTLE_1VS1;
		AnimateUI.GetInstance().m_eShopType = shopType;
		UINetManager.GetInstance().OnRequestCommonShopList(GAME.GetInstance().accountInfo.accountID, shopType);
	}

	/// <summary>
	/// Opens the reward window of the battle mode shown: its goals and the reward of the player's rank.
	/// </summary>
	public void OnClickReward()
	{
		PVP_TYPE pvpType = (GAME.GetInstance().playSubMode == PLAY_SUB_MODE.BATTLE_FREE) ? PVP_TYPE.MATCH_FREE : PVP_TYPE.MATCH_1VS1;
		UINetManager.GetInstance().RequestRankingRewardInfo(GAME.GetInstance().accountInfo.accountID, GAME.GetInstance().getSelectedCharacterInfo().nCID, (int)pvpType);
	}

	public void OnClickUpperRank()
	{
		this.RequestRank(true);
	}

	public void OnClickPlayerRank()
	{
		this.RequestRank(false);
	}

	private void RequestRank(bool bTopRank)
	{
		BattleModeControl.GetInstance().Ranking.IsTopRank = bTopRank;
		UINetManager.GetInstance().RequestPvpRanking(GAME.GetInstance().accountInfo.accountID, 1, 100, PVP_TYPE.MATCH_1VS1, true);
	}
}
