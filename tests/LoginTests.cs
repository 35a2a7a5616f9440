using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class LoginTests
{
	readonly GameSession session;

	public LoginTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void LoginCreatesTheHeroAndTheLobbyShowsTheAccount()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		Assert.Equal(GameSession.PlayerName, record.Name);
		// The hero made at login is the account's first character (the characters job adds others).
		Assert.Equal(1, record.Characters[0].Class);
		AnimateUI town = AnimateUI.GetInstance();
		CharacterBaseInfo info = town.HomeCharacterInfo.GetComponent<CharacterBaseInfo>();
		Assert.Equal(record.Name, info.Name.text);
		Assert.Equal(record.Characters[0].Level.ToString(), info.Level.text);
		Transform upper = town.HomeUpperBtn.transform.GetChild(0);
		Assert.Equal(record.Gold.ToString(), upper.Find("Gold/Gold").GetComponent<UILabel>().text);
		Assert.Equal(record.Cash.ToString(), upper.Find("Cash/Cash").GetComponent<UILabel>().text);
		// The side buttons' labels come from the STRING_UI table (SideBtnControl.InitString).
		Assert.Equal("Guild", town.SideFuncBtn.GuildBtn.title.text);
		// The HUD's clock shows the server's time, which the login told.
		Assert.True(GameSession.Until(() => town.ServerTimeObj.activeSelf));
		Assert.Matches(@"^Server time \d\d:\d\d:\d\d$", town.ServerTimeLabel.text);
	}
}
