using System.Linq;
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

	[Fact]
	public void TheServerButtonListsTheServersGroupsAndTheChosenOneNamesIt()
	{
		session.EnterTown();
		LoginControl login = OptionTests.LogOut();
		try
		{
			GameSession.Click(login.ChangeServerBtn.transform);
			ServerListControl list = null;
			Assert.True(GameSession.Until(() => (list = GameSession.Find<ServerListControl>()) != null));
			Assert.Equal("Select Server", list.RootPanel.transform.Find("Title").GetComponent<UILabel>().text);
			// The web stand-in's one group, recommended, both as the current server and in the list.
			ServerListItemControl current = list.CurrentServerCell.GetComponentInChildren<ServerListItemControl>();
			ServerListItemControl[] cells = list.ServerListGrid.GetComponentsInChildren<ServerListItemControl>();
			Assert.Equal(new[] { "Local" }, cells.Select(c => c.nameLabel.text));
			Assert.Equal("Local", current.nameLabel.text);
			Assert.Equal("Recommended", cells[0].statusLabel.text);
			// Its game server answers the list's connection check.
			Assert.True(GameSession.Until(() => cells[0].connectionHealthIcon.gameObject.activeSelf));
			Assert.NotEqual(0.3f, cells[0].nameLabel.alpha);

			GameSession.Click(cells[0]);
			Assert.True(GameSession.Until(() => GameSession.Find<ServerListControl>() == null));
			Assert.Equal("Local", login.ChangeServerBtn.transform.Find("Label").GetComponent<UILabel>().text);
			Assert.Equal(1, OptionManager.Instance.SERVERINDEX);
		}
		finally
		{
			session.LogInAgain();
		}
	}
}
