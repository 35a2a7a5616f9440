using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GuildWarTests
{
	const string GuildName = "Ironoak";
	const int BronzeSword = 101000101;
	readonly GameSession session;

	public GuildWarTests(GameSession session)
	{
		this.session = session;
	}

	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	[Fact]
	public void ASquadOfOneWinsAGuildWarAgainstItsMirrorSquad()
	{
		session.EnterTown();
		WebOps web = session.Web;
		AnimateUI town = AnimateUI.GetInstance();
		long master;
		lock (web)
		{
			master = FriendTests.Account(web, 7322, "Brannoc");
			web.Dispatch("guild", master, JSONObject.CreateObject().Put("op", "guild_create").Put("guildname", GuildName).Put("markindex", 5).Put("guildtype", 0));
		}
		// The hero, at the guild battle's level, joins the open guild from the guild screen.
		stCharacterInfo hero = GAME.GetInstance().getSelectedCharacterInfo();
		int level = hero.nLevel;
		hero.nLevel = session.Record.Character(0).Level = 20;
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfoCell cell = null;
		Assert.True(GameSession.Until(() => (cell = System.Array.Find(Object.FindObjectsOfType<UIGuildInfoCell>(), c => c.GuildName1.text == GuildName)) != null), "no guild to join");
		GameSession.Click(cell.JoinBtn);
		Assert.True(GameSession.Until(() => GAME.GetInstance().guildInfo.bHaveGuild && !GAME.GetInstance().Indicator.activeSelf), "not in the guild");
		GameSession.Click(town.Guild.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.Guild == null), "the guild screen did not close");

		// The guild battle button (shown to guild members while the guild war is open) opens its lobby.
		town.SideFuncBtn.CheckNewFlag(0);
		Assert.True(GameSession.Until(() => town.SideFuncBtn.GuildWarBtn.gameObject.activeSelf), "no guild battle button");
		GameSession.Click(town.SideFuncBtn.GuildWarBtn);
		BattleModeControl lobby = null;
		Assert.True(GameSession.Until(() => (lobby = BattleModeControl.GetInstance()) != null && lobby.TeamEditBtn.isEnabled), "no guild battle lobby");

		// A team of one: its master starts the match.
		GameSession.Click(lobby.TeamEditBtn);
		UIGuildWarChoice choice = null;
		Assert.True(GameSession.Until(() => (choice = Find<UIGuildWarChoice>()) != null), "no team choice");
		GameSession.Click(choice.transform.Find("MakeTeam"));
		UIGuildWarTeamMake team = null;
		Assert.True(GameSession.Until(() => (team = Find<UIGuildWarTeamMake>()) != null && team.GetComponentInChildren<UIGuildMemberCell>() != null), "no team");
		UIGuildMemberCell member = team.GetComponentInChildren<UIGuildMemberCell>();
		Assert.Equal(GameSession.PlayerName, member.Name.text);
		Assert.True(member.MasterMark.enabled);
		Assert.True(team.IsMaster);
		// The hero fights with a sword it wears on the server; it goes again after the match.
		ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = hero.nCID };
		session.Record.Items.Add(sword);
		int playSeconds = session.Game.PlaySeconds;
		session.Game.PlaySeconds = 15;
		GameSession.Click(team.StartBtn.transform);

		// The mirror squad: the guild's and the hero's names marked as mirrors.
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "level_BF_02"), "no battlefield");
		GuildWar_HUD hud = null;
		Assert.True(GameSession.Until(() => (hud = GuildWar_HUD.GetInstance()) != null && hud.MemberGrid.activeSelf, 900), "the guild war did not start");
		Assert.Equal(GuildName + "'", hud.LeftGuild.GetComponent<GuildDataControl>().GuildName.text);
		Assert.Equal(GuildName, hud.RightGuild.GetComponent<GuildDataControl>().GuildName.text);
		Assert.Equal(GameSession.PlayerName + "'", hud.MemberGrid.GetComponent<GuildMemberGrid>().EnenmyGuild[0].GetComponent<GuildMemberInfo>().Name.text);

		// The play time runs out with the mirror squad the more hurt.
		BattleUIControl buttons = null;
		Assert.True(GameSession.Until(() => (buttons = BattleUIControl.GetInstance()) != null && buttons.Button.activeSelf), "the fight did not open");
		buttons.Attack.SendMessage("OnPress", true);
		Assert.True(GameSession.Until(() => hud.GuildWarResult.activeSelf, 4000), "no result");
		BattleResult1vs1Control result = hud.GuildWarResult.GetComponent<BattleResult1vs1Control>();
		Assert.Equal("Victory", result.ResultTitle.text);
		Assert.Equal("+" + WebOps.GuildWarPoints, result.Point.text);
		Assert.Equal(WebOps.GuildWarExp.ToString(), result.Rank.text);
		Assert.Equal(new[] { WebOps.GuildWarPoints, 1, 0 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_GUILD_3VS3));
		lock (web)
			Assert.Equal(WebOps.GuildWarExp, web.Dispatch("guild", master, JSONObject.CreateObject().Put("op", "guild_info"))["guildexp"].i);

		session.Game.PlaySeconds = playSeconds;
		session.Record.Items.Remove(sword);

		// Back in the Town's lobby: the player's points and the guild at the top of the ranking.
		GameSession.Click(result.VsFriendCloseBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && (lobby = BattleModeControl.GetInstance()) != null && lobby.History.Score.text == WebOps.GuildWarPoints.ToString(), 900), "not back in the guild battle lobby");
		RankingInfo top = lobby.Ranking.WrapContent.transform.GetChild(0).GetComponent<RankingInfo>();
		Assert.True(GameSession.Until(() => top.Name.text == GuildName), "the ranking does not list the guild");
		Assert.Equal(WebOps.GuildWarPoints.ToString(), top.Score.text);

		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");

		// The hero leaves the guild again.
		town = AnimateUI.GetInstance();
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfo info = null;
		Assert.True(GameSession.Until(() => town.Guild != null && (info = town.Guild.GetComponentInChildren<UIGuildInfo>()) != null && info.GuildName.text == GuildName && !GAME.GetInstance().Indicator.activeSelf), "no guild page");
		GameSession.Click(info.GuildManageBtn);
		GameSession.Click(town.Guild.GetComponent<UIGuildBridge>().TwoButtonPop.ConfirmButton);
		Assert.True(GameSession.Until(() => town.Guild == null && !GAME.GetInstance().guildInfo.bHaveGuild), "still in the guild");
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}
}
