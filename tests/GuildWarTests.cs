using System.Reflection;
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

	/// <summary>
	/// Another account founds an open guild, which the hero, at the guild battle's level, joins from
	/// the guild screen; the guild battle button (shown to guild members while the guild war is open)
	/// opens its lobby, whose team choice makes a team of the hero alone, its master.
	/// </summary>
	UIGuildWarTeamMake MakeTeam(long founder, string founderName, string guildName)
	{
		session.EnterTown();
		WebOps web = session.Web;
		AnimateUI town = AnimateUI.GetInstance();
		lock (web)
		{
			FriendTests.Account(web, founder, founderName);
			web.Dispatch("guild", founder, JSONObject.CreateObject().Put("op", "guild_create").Put("guildname", guildName).Put("markindex", 5).Put("guildtype", 0));
		}
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = 20;
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfoCell cell = null;
		Assert.True(GameSession.Until(() => (cell = System.Array.Find(Object.FindObjectsOfType<UIGuildInfoCell>(), c => c.GuildName1.text == guildName)) != null), "no guild to join");
		GameSession.Click(cell.JoinBtn);
		Assert.True(GameSession.Until(() => GAME.GetInstance().guildInfo.bHaveGuild && !GAME.GetInstance().Indicator.activeSelf), "not in the guild");
		GameSession.Click(town.Guild.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.Guild == null), "the guild screen did not close");

		town.SideFuncBtn.CheckNewFlag(0);
		Assert.True(GameSession.Until(() => town.SideFuncBtn.GuildWarBtn.gameObject.activeSelf), "no guild battle button");
		GameSession.Click(town.SideFuncBtn.GuildWarBtn);
		BattleModeControl lobby = null;
		Assert.True(GameSession.Until(() => (lobby = BattleModeControl.GetInstance()) != null && lobby.TeamEditBtn.isEnabled), "no guild battle lobby");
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
		return team;
	}

	/// <summary>From the guild battle lobby back to the Town, where the hero leaves the guild again.</summary>
	static void LeaveGuild(BattleModeControl lobby, string guildName)
	{
		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		AnimateUI town = AnimateUI.GetInstance();
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfo info = null;
		Assert.True(GameSession.Until(() => town.Guild != null && (info = town.Guild.GetComponentInChildren<UIGuildInfo>()) != null && info.GuildName.text == guildName && !GAME.GetInstance().Indicator.activeSelf), "no guild page");
		GameSession.Click(info.GuildManageBtn);
		GameSession.Click(town.Guild.GetComponent<UIGuildBridge>().TwoButtonPop.ConfirmButton);
		Assert.True(GameSession.Until(() => town.Guild == null && !GAME.GetInstance().guildInfo.bHaveGuild), "still in the guild");
	}

	[Fact]
	public void AGuildMemberJoinsAndLeavesThePlayersSquad()
	{
		const long PeerAid = 7342;
		const string PeerName = "Garrow";
		session.EnterTown();
		int level = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		UIGuildWarTeamMake team = MakeTeam(PeerAid, PeerName, "Ashfen");
		int squad = (int)typeof(NetClient).GetField("mySquadID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NetClient.GetInstance());
		using (ChatTests.ChatPeer peer = new ChatTests.ChatPeer(GAME.GetInstance().Server.GameServer, PeerAid, PeerName))
		{
			// The guild's founder joins the squad: he learns its members, the team lists him.
			peer.Send(Protocol.ID.CS_GW_JOIN_SQUAD, new csGwJoinSquad { squadID = squad, myInfo = new stGwMember { AID = PeerAid, CLASS = 1, LEVEL = 20, userName = PeerName } });
			UIGuildMemberCell[] rows = null;
			Assert.True(GameSession.Until(() => (rows = team.GetComponentsInChildren<UIGuildMemberCell>()).Length == 2), "the team does not list the new member");
			Assert.Equal(PeerName, rows[1].Name.text);
			Assert.False(rows[1].MasterMark.enabled);
			scGwJoinSquad joined = CALRERO.CALRERO_Util.BytesToStruct<scGwJoinSquad>(peer.Last(Protocol.ID.SC_GW_JOIN_SQUAD));
			Assert.Equal(0, joined.Result);
			Assert.Equal(GAME.CurrentAID, joined.MasterAID);
			Assert.Equal(new[] { GameSession.PlayerName, PeerName }, new[] { joined.members[0].userName, joined.members[1].userName });

			// He leaves it again; the master's leaving then breaks it up.
			peer.Send(Protocol.ID.CS_GW_EXIT_SQUAD, new csGwExitSquad { squadID = squad, AID = PeerAid });
			Assert.True(GameSession.Until(() => team.GetComponentsInChildren<UIGuildMemberCell>().Length == 1), "the member stayed in the team");
			GameSession.Click(team.transform.Find("Exit"));
			Assert.True(GameSession.Until(() => Find<UIGuildWarTeamMake>() == null && !GAME.GetInstance().Indicator.activeSelf), "the team stayed");
		}
		LeaveGuild(BattleModeControl.GetInstance(), "Ashfen");
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}

	[Fact]
	public void ASquadOfOneWinsAGuildWarAgainstItsMirrorSquad()
	{
		session.EnterTown();
		WebOps web = session.Web;
		stCharacterInfo hero = GAME.GetInstance().getSelectedCharacterInfo();
		int level = hero.nLevel;
		long master = 7322;
		UIGuildWarTeamMake team = MakeTeam(master, "Brannoc", GuildName);
		BattleModeControl lobby = null;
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

		LeaveGuild(lobby, GuildName);
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}
}
