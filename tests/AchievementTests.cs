using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class AchievementTests
{
	readonly GameSession session;

	public AchievementTests(GameSession session)
	{
		this.session = session;
	}

	static List<AchievementItemControl> Rows(AchievementControl screen)
	{
		return screen.AchievementGrid.GetComponent<AchievementGridControl>().ItemList.Select(r => r.GetComponent<AchievementItemControl>()).ToList();
	}

	/// <summary>
	/// The Town's achievement button lists the record's achievements by loop: today's login is
	/// cleared and its claim pays the gold of its reward box; the ongoing tab shows the level still to
	/// reach.
	/// </summary>
	[Fact]
	public void ListsAchievementsAndClaimsAClearedOne()
	{
		session.EnterTown();
		AnimateUI town = AnimateUI.GetInstance();
		PlayerRecord record = session.Record;
		int gold = record.Gold;
		// The opening tutorial is over, so the achievement menu is open.
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial));

		GameSession.Click(SideBtnControl.GetInstance().AchievementsBtn);
		AchievementControl screen = null;
		Assert.True(GameSession.Until(() => (screen = AchievementControl.GetInstance()) != null && Rows(screen).Count == 1));
		AchievementItemControl login = Rows(screen)[0];
		Assert.Equal("Log in today [00ff00](1/1)[-]", login.TitleLabel.text);
		Assert.Equal("500", login.RewardValue1.text);
		Assert.Equal("Claim", login.ReceiveButton.title.text);
		Assert.True(screen.DailyNewSprite.gameObject.activeSelf);

		GameSession.Click(login.ReceiveButton);
		CommonReward reward = null;
		Assert.True(GameSession.Until(() => (reward = Object.FindObjectOfType<CommonReward>()) != null));
		Assert.Equal("500 Gold", reward.GetComponentInChildren<CommonResultItemCell>().ItemName.text);
		Assert.Equal(gold + 500, record.Gold);
		Assert.True(record.AchieveRewards.ContainsKey(1001));
		login = Rows(screen)[0];
		Assert.Equal("Done", login.ReceiveButton.title.text);
		Assert.False(login.ReceiveButton.isEnabled);
		Assert.False(screen.DailyNewSprite.gameObject.activeSelf);
		GameSession.Click(reward.OkBtn);

		GameSession.Click(screen.ContinueNewSprite.transform.parent);
		Assert.True(GameSession.Until(() => Rows(screen).Count == 3));
		// The hero's level is what the jobs before have made it.
		Assert.Equal("Reach level 5 [ff0000](" + record.Characters[0].Level + "/[00ff00]5[ff0000])[-]", Rows(screen)[1].TitleLabel.text);
		Assert.Equal("Go", Rows(screen)[1].ReceiveButton.title.text);

		GameSession.Click(screen.ReturnButton);
		Assert.True(GameSession.Until(() => town.Achievement == null && Object.FindObjectOfType<CommonReward>() == null));
	}
}
