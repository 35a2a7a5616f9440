using System.Reflection;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class GuildWarTests
{
	/// <summary>
	/// Name of the guild founded in the single-member match; the battlefield shows its mirror as
	/// this name with an apostrophe added, and the lobby's ranking is searched for it by this exact
	/// text.
	/// </summary>
	const string GuildName = "Ironoak";
	/// <summary>
	/// Item id of the sword written into the server record for a match, with EquipCid set to the
	/// selected character's CID so the server counts it as worn.
	/// </summary>
	const int BronzeSword = 101000101;
	/// <summary>
	/// Shared through the "Game" collection, so every test here continues from the game state the
	/// previous job left.
	/// </summary>
	readonly GameSession session;

	public GuildWarTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Unlike GameSession.Find this takes any UnityEngine.Object and returns the first live one or
	/// null, which lets the Until conditions below watch a panel appear or go away.
	/// </summary>
	static T Find<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	/// <summary>
	/// Another account founds an open guild, which the hero, at the guild battle's level, joins from
	/// the guild screen; the guild battle button (shown to guild members while the guild war is open)
	/// opens its lobby, whose team button opens the team choice.
	/// </summary>
	UIGuildWarChoice OpenChoice(long founder, string founderName, string guildName)
	{
		// EnterTown returns at once when the session is already in the Town, so each caller can
		// make sure of it cheaply.
		session.EnterTown();
		WebOps web = session.Web;
		AnimateUI town = AnimateUI.GetInstance();
		// The server answers the game under the web ops' lock, so holding it keeps the founder's
		// account and guild from being made halfway through a request the game has on its way.
		lock (web)
		{
			FriendTests.Account(web, founder, founderName);
			// The mark index sent here is the same 5 the founder's create squad packet carries in
			// the team list test.
			web.Dispatch("guild", founder, JSONObject.CreateObject().Put("op", "guild_create").Put("guildname", guildName).Put("markindex", 5).Put("guildtype", 0));
		}
		// Set on both the game's character info and the server's record so the two agree; each
		// test saves the old level first and restores it on both sides at its end.
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = 20;
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfoCell cell = null;
		// The guild list can hold other guilds, so the cell is matched by this guild's name rather
		// than taken first.
		Assert.True(GameSession.Until(() => (cell = System.Array.Find(Object.FindObjectsOfType<UIGuildInfoCell>(), c => c.GuildName1.text == guildName)) != null), "no guild to join");
		GameSession.Click(cell.JoinBtn);
		// Waiting for the indicator to go down as well matters: while it is up it blocks touches,
		// and the Close touch that follows would be lost.
		Assert.True(GameSession.Until(() => GAME.GetInstance().guildInfo.bHaveGuild && !GAME.GetInstance().Indicator.activeSelf), "not in the guild");
		GameSession.Click(town.Guild.transform.Find("Close"));
		Assert.True(GameSession.Until(() => town.Guild == null), "the guild screen did not close");

		// The side buttons are rechecked after joining, and the wait below then expects the guild
		// battle button to come up.
		town.SideFuncBtn.CheckNewFlag(0);
		Assert.True(GameSession.Until(() => town.SideFuncBtn.GuildWarBtn.gameObject.activeSelf), "no guild battle button");
		GameSession.Click(town.SideFuncBtn.GuildWarBtn);
		BattleModeControl lobby = null;
		// The lobby is only used once its team button is enabled; a touch on a disabled NGUI
		// button does nothing.
		Assert.True(GameSession.Until(() => (lobby = BattleModeControl.GetInstance()) != null && lobby.TeamEditBtn.isEnabled), "no guild battle lobby");
		GameSession.Click(lobby.TeamEditBtn);
		UIGuildWarChoice choice = null;
		Assert.True(GameSession.Until(() => (choice = Find<UIGuildWarChoice>()) != null), "no team choice");
		return choice;
	}

	/// <summary>The team choice makes a team of the hero alone, its master.</summary>
	UIGuildWarTeamMake MakeTeam(long founder, string founderName, string guildName)
	{
		GameSession.Click(OpenChoice(founder, founderName, guildName).transform.Find("MakeTeam"));
		UIGuildWarTeamMake team = null;
		// The team panel can exist before its member rows are filled, so the wait also requires a
		// member cell.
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
		// Each step waits for the previous screen to close or open, since a touch sent to a screen
		// that is going away reaches nothing and the next wait would time out.
		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		AnimateUI town = AnimateUI.GetInstance();
		GameSession.Click(town.SideFuncBtn.GuildBtn);
		UIGuildInfo info = null;
		// The page must show this guild's name with the indicator down; then the manage button and
		// the two-button popup's confirm take the hero out, checked by bHaveGuild turning false.
		Assert.True(GameSession.Until(() => town.Guild != null && (info = town.Guild.GetComponentInChildren<UIGuildInfo>()) != null && info.GuildName.text == guildName && !GAME.GetInstance().Indicator.activeSelf), "no guild page");
		GameSession.Click(info.GuildManageBtn);
		GameSession.Click(town.Guild.GetComponent<UIGuildBridge>().TwoButtonPop.ConfirmButton);
		Assert.True(GameSession.Until(() => town.Guild == null && !GAME.GetInstance().guildInfo.bHaveGuild), "still in the guild");
	}

	[Fact]
	public void AGuildMemberJoinsAndLeavesThePlayersSquad()
	{
		// Each test uses its own founder id and guild name (7342/Ashfen, 7322/Ironoak,
		// 7343/Greyhold), so the accounts and guilds they make in the web ops' records stay apart.
		const long PeerAid = 7342;
		const string PeerName = "Garrow";
		session.EnterTown();
		// Saved before OpenChoice raises the level to 20, to be written back on both sides at the
		// end.
		int level = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		UIGuildWarTeamMake team = MakeTeam(PeerAid, PeerName, "Ashfen");
		// The squad id sits in NetClient's private mySquadID field, read by reflection because the
		// peer's join packet needs it.
		int squad = (int)typeof(NetClient).GetField("mySquadID", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(NetClient.GetInstance());
		// The using block closes the peer's connection before the hero leaves the guild.
		using (ChatTests.ChatPeer peer = new ChatTests.ChatPeer(GAME.GetInstance().Server.GameServer, PeerAid, PeerName))
		{
			// The guild's founder joins the squad: he learns its members, the team lists him.
			peer.Send(Protocol.ID.CS_GW_JOIN_SQUAD, new csGwJoinSquad { squadID = squad, myInfo = new stGwMember { AID = PeerAid, CLASS = 1, LEVEL = 20, userName = PeerName } });
			UIGuildMemberCell[] rows = null;
			Assert.True(GameSession.Until(() => (rows = team.GetComponentsInChildren<UIGuildMemberCell>()).Length == 2), "the team does not list the new member");
			Assert.Equal(PeerName, rows[1].Name.text);
			Assert.False(rows[1].MasterMark.enabled);
			scGwJoinSquad joined = CALRERO.CALRERO_Util.BytesToStruct<scGwJoinSquad>(peer.Last(Protocol.ID.SC_GW_JOIN_SQUAD));
			// A Result of 0 is taken as a successful join; the member list's order is the master
			// first, then the newcomer.
			Assert.Equal(0, joined.Result);
			Assert.Equal(GAME.CurrentAID, joined.MasterAID);
			Assert.Equal(new[] { GameSession.PlayerName, PeerName }, new[] { joined.members[0].userName, joined.members[1].userName });

			// The master puts him out with his row's button; the master's leaving then breaks the team up.
			GameSession.Click(rows[1].transform.Find("Out"));
			// Both sides are checked: the team panel drops to one row, and the peer receives the
			// kick-out packet, whose AID is then checked to be the peer's.
			Assert.True(GameSession.Until(() => team.GetComponentsInChildren<UIGuildMemberCell>().Length == 1 && peer.Last(Protocol.ID.SC_GW_KICKOUT) != null), "the member stayed in the team");
			Assert.Equal(PeerAid, CALRERO.CALRERO_Util.BytesToStruct<scGwKickOut>(peer.Last(Protocol.ID.SC_GW_KICKOUT)).AID);
			GameSession.Click(team.transform.Find("Exit"));
			// Waiting for the indicator to drop keeps LeaveGuild's first touch on the lobby from
			// being blocked.
			Assert.True(GameSession.Until(() => Find<UIGuildWarTeamMake>() == null && !GAME.GetInstance().Indicator.activeSelf), "the team stayed");
		}
		LeaveGuild(BattleModeControl.GetInstance(), "Ashfen");
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		// Back in the Town the play mode must be HOME again.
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
		// 15 seconds makes the match end on time with the mirror squad more hurt; the old value is
		// saved and put back after the result.
		session.Game.PlaySeconds = 15;
		GameSession.Click(team.StartBtn.transform);

		// The mirror squad: the guild's and the hero's names marked as mirrors.
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "level_BF_02"), "no battlefield");
		GuildWar_HUD hud = null;
		Assert.True(GameSession.Until(() => (hud = GuildWar_HUD.GetInstance()) != null && hud.MemberGrid.activeSelf, 900), "the guild war did not start");
		// The mirror side is on the left, marked with an apostrophe, and the hero's own guild on
		// the right; the enemy grid's first member is the hero's mirror.
		Assert.Equal(GuildName + "'", hud.LeftGuild.GetComponent<GuildDataControl>().GuildName.text);
		Assert.Equal(GuildName, hud.RightGuild.GetComponent<GuildDataControl>().GuildName.text);
		Assert.Equal(GameSession.PlayerName + "'", hud.MemberGrid.GetComponent<GuildMemberGrid>().EnenmyGuild[0].GetComponent<GuildMemberInfo>().Name.text);

		// The play time runs out with the mirror squad the more hurt.
		BattleUIControl buttons = null;
		Assert.True(GameSession.Until(() => (buttons = BattleUIControl.GetInstance()) != null && buttons.Button.activeSelf), "the fight did not open");
		// Attack is held pressed until the result shows; the wait allows 4000 frames, that is 400
		// seconds of game time at 0.1 s a frame, but Until also stops after a minute of the wall
		// clock.
		buttons.Attack.SendMessage("OnPress", true);
		Assert.True(GameSession.Until(() => hud.GuildWarResult.activeSelf, 4000), "no result");
		BattleResult1vs1Control result = hud.GuildWarResult.GetComponent<BattleResult1vs1Control>();
		Assert.Equal("Victory", result.ResultTitle.text);
		Assert.Equal("+" + WebOps.GuildWarPoints, result.Point.text);
		Assert.Equal("+" + WebOps.GuildWarExp, result.Ruby.text);
		// Index 1 counts wins (the team test checks it rises by one); this exact array holds
		// because the team test copies its saved values back into the record's array after its own
		// match.
		Assert.Equal(new[] { WebOps.GuildWarPoints, 1, 0 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_GUILD_3VS3));
		lock (web)
			Assert.Equal(WebOps.GuildWarExp, web.Dispatch("guild", master, JSONObject.CreateObject().Put("op", "guild_info"))["guildexp"].i);

		session.Game.PlaySeconds = playSeconds;
		session.Record.Items.Remove(sword);

		// Back in the Town's lobby: the player's points and the guild at the top of the ranking.
		GameSession.Click(result.VsFriendCloseBtn);
		// The lobby counts as reloaded only once its history score shows the points just won,
		// waiting up to 900 frames for the scene change.
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && (lobby = BattleModeControl.GetInstance()) != null && lobby.History.Score.text == WebOps.GuildWarPoints.ToString(), 900), "not back in the guild battle lobby");
		RankingInfo row = null;
		// The ranking row is found by the guild's name, since other guilds can be listed above or
		// below it.
		Assert.True(GameSession.Until(() => (row = System.Array.Find(lobby.Ranking.WrapContent.GetComponentsInChildren<RankingInfo>(), r => r.Name.text == GuildName)) != null), "the ranking does not list the guild");
		Assert.Equal(WebOps.GuildWarPoints.ToString(), row.Score.text);

		LeaveGuild(lobby, GuildName);
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}

	/// <summary>
	/// The guild's founder makes a team; the hero finds it in the team list and joins it, leaves it
	/// with its own row's button and joins again; the founder starts the match, which seats both
	/// against the mirror squad, and both win as the play time runs out.
	/// </summary>
	[Fact]
	public void AMemberJoinsATeamFromTheListAndBothFightTheGuildWar()
	{
		const long PeerAid = 7343;
		const string PeerName = "Cadell", Guild = "Greyhold";
		session.EnterTown();
		WebOps web = session.Web;
		int level = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
		// The check after the match reads pvp without asking the record again, so it counts on Pvp
		// returning the record's own array; before is a copy that is written back into it
		// afterwards.
		int[] pvp = session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_GUILD_3VS3), before = (int[])pvp.Clone();
		UIGuildWarChoice choice = OpenChoice(PeerAid, PeerName, Guild);
		using (ChatTests.ChatPeer peer = new ChatTests.ChatPeer(GAME.GetInstance().Server.GameServer, PeerAid, PeerName))
		{
			// The founder makes the squad here, so the hero later finds it in the list instead of
			// making its own.
			peer.Send(Protocol.ID.CS_GW_CREATE_SQUAD, new csGwCreateSquad { GildName = Guild, GuildMarkIndex = 5, LEVEL = 20 });
			Assert.True(GameSession.Until(() => peer.Last(Protocol.ID.SC_GW_CREATE_SQUAD) != null), "no team made");
			// This squad id is needed later for the founder's match packet.
			int squad = CALRERO.CALRERO_Util.BytesToStruct<scGwCreateSquad>(peer.Last(Protocol.ID.SC_GW_CREATE_SQUAD)).squadID;

			// The list shows the founder's team (its master); its join button joins it.
			UIGuildWarTeamMake team = JoinFromTheList(choice);
			UIGuildMemberCell[] rows = team.GetComponentsInChildren<UIGuildMemberCell>();
			Assert.Equal(new[] { PeerName, GameSession.PlayerName }, new[] { rows[0].Name.text, rows[1].Name.text });
			Assert.True(rows[0].MasterMark.enabled);
			Assert.False(team.IsMaster);
			// The founder is told of the hero's joining through an add member packet.
			Assert.True(GameSession.Until(() => peer.Last(Protocol.ID.SC_GW_ADD_MEMBER) != null));

			// The hero's own row leaves the team; the founder is told.
			GameSession.Click(rows[1].transform.Find("Out"));
			Assert.True(GameSession.Until(() => Find<UIGuildWarTeamMake>() == null && peer.Last(Protocol.ID.SC_GW_EXIT_SQUAD) != null), "the hero stayed in the team");
			// The exit packet's AID must be the hero's own account id.
			Assert.Equal(GAME.CurrentAID, CALRERO.CALRERO_Util.BytesToStruct<scGwExitSquad>(peer.Last(Protocol.ID.SC_GW_EXIT_SQUAD)).AID);
			BattleModeControl lobby = BattleModeControl.GetInstance();
			// Leaving closed the team panel, so the team choice is opened again from the lobby to
			// join a second time.
			GameSession.Click(lobby.TeamEditBtn);
			Assert.True(GameSession.Until(() => (choice = Find<UIGuildWarChoice>()) != null), "no team choice");
			JoinFromTheList(choice);

			// The founder starts: both are seated, each with a mirror, and the founder joins the room.
			// The hero fights with a sword it wears on the server; it goes again after the match.
			ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = GAME.GetInstance().getSelectedCharacterInfo().nCID };
			session.Record.Items.Add(sword);
			int playSeconds = session.Game.PlaySeconds;
			session.Game.PlaySeconds = 15;
			// Only the founder, the team's master, starts the match, with the guild war sub mode.
			peer.Send(Protocol.ID.CS_GW_MATCH, new csGwMatch { squadID = squad, MatchType = (int)CALRERO.PLAY_SUB_MODE.BATTLE_GW });
			Assert.True(GameSession.Until(() => peer.Last(Protocol.ID.SC_MATCH_START) != null), "the match did not start");
			scMatchStart start = CALRERO.CALRERO_Util.BytesToStruct<scMatchStart>(peer.Last(Protocol.ID.SC_MATCH_START));
			// Four players: the two members and a mirror of each.
			Assert.Equal(4, start.playerCount);
			// The entity the server gave the peer at login is what its join and ready packets must
			// carry.
			uint entity = CALRERO.CALRERO_Util.BytesToStruct<scLogin>(peer.Last(Protocol.ID.SC_LOGIN)).Entity;
			long cid;
			lock (web)
				cid = web.Player(PeerAid).Character(0).Cid;
			// The peer joins the room the match start named, with its character's CID from the web
			// record, then reports ready.
			peer.Send(Protocol.ID.CS_JOIN, new csJoin { Entity = entity, roomNumber = start.RoomNumber, CID = cid, code = 1, Level = 20, hp = 1000, mp = 100, userName = PeerName, guildName = Guild });
			peer.Send(Protocol.ID.CS_READY, new csReady { Entity = entity });

			Assert.True(GameSession.Until(() => Engine.LoadedScene == "level_BF_02"), "no battlefield");
			GuildWar_HUD hud = null;
			Assert.True(GameSession.Until(() => (hud = GuildWar_HUD.GetInstance()) != null && hud.MemberGrid.activeSelf, 900), "the guild war did not start");
			GuildMemberGrid grid = hud.MemberGrid.GetComponent<GuildMemberGrid>();
			// The hero's side lists the founder first, then the hero; the enemy side lists their
			// mirrors in the same order.
			Assert.Equal(new[] { PeerName, GameSession.PlayerName }, new[] { grid.PlayerGuild[0].GetComponent<GuildMemberInfo>().Name.text, grid.PlayerGuild[1].GetComponent<GuildMemberInfo>().Name.text });
			Assert.Equal(new[] { PeerName + "'", GameSession.PlayerName + "'" }, new[] { grid.EnenmyGuild[0].GetComponent<GuildMemberInfo>().Name.text, grid.EnenmyGuild[1].GetComponent<GuildMemberInfo>().Name.text });

			// The hero's attacks hurt the mirror squad: both members win, the guild once.
			BattleUIControl buttons = null;
			Assert.True(GameSession.Until(() => (buttons = BattleUIControl.GetInstance()) != null && buttons.Button.activeSelf), "the fight did not open");
			buttons.Attack.SendMessage("OnPress", true);
			Assert.True(GameSession.Until(() => hud.GuildWarResult.activeSelf, 4000), "no result");
			BattleResult1vs1Control result = hud.GuildWarResult.GetComponent<BattleResult1vs1Control>();
			Assert.Equal("+" + WebOps.GuildWarPoints, result.Point.text);
			Assert.Equal(before[1] + 1, pvp[1]);
			// The founder also receives the 3vs3 result packet, whose rank points must match what
			// the hero's result screen showed.
			Assert.True(GameSession.Until(() => peer.Last(Protocol.ID.SC_GW_MATCH_RESULT_3VS3) != null), "the founder got no result");
			Assert.Equal(WebOps.GuildWarPoints, CALRERO.CALRERO_Util.BytesToStruct<scGwMatchResultGuildWar3VS3>(peer.Last(Protocol.ID.SC_GW_MATCH_RESULT_3VS3)).RankPoint);
			lock (web)
				Assert.Equal(WebOps.GuildWarExp, web.Dispatch("guild", PeerAid, JSONObject.CreateObject().Put("op", "guild_info"))["guildexp"].i);
			session.Game.PlaySeconds = playSeconds;
			session.Record.Items.Remove(sword);
			// Puts the record's win counts back so the single-member test's exact check still
			// holds.
			System.Array.Copy(before, pvp, before.Length);

			GameSession.Click(result.VsFriendCloseBtn);
			// Waits for the Town scene and its lobby before the peer's connection is closed.
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && (lobby = BattleModeControl.GetInstance()) != null, 900), "not back in the guild battle lobby");
		}
		LeaveGuild(BattleModeControl.GetInstance(), Guild);
		GAME.GetInstance().getSelectedCharacterInfo().nLevel = session.Record.Character(0).Level = level;
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
	}

	/// <summary>The team choice's find button lists the guild's one team, whose row's join button joins it.</summary>
	static UIGuildWarTeamMake JoinFromTheList(UIGuildWarChoice choice)
	{
		GameSession.Click(choice.transform.Find("FindTeam"));
		UIGuildWarTeamGridCtrl list = null;
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_GuildWarTeamList != null && (list = AnimateUI.GetInstance().m_GuildWarTeamList.GetComponentInChildren<UIGuildWarTeamGridCtrl>()) != null && list.GetComponentInChildren<UIGuildMemberCell>() != null), "no team list");
		// The count must be 1: the test's guild has only the founder's team, so the first row is
		// the one to join.
		Assert.Equal("1", list.TeamCount.text);
		UIGuildMemberCell row = list.GetComponentInChildren<UIGuildMemberCell>();
		Assert.True(row.MasterMark.enabled);
		GameSession.Click(row.transform.Find("Join"));
		UIGuildWarTeamMake team = null;
		// Idle is part of the wait so the caller's next touch is not blocked by a request still on
		// its way.
		Assert.True(GameSession.Until(() => (team = Find<UIGuildWarTeamMake>()) != null && team.GetComponentsInChildren<UIGuildMemberCell>().Length == 2 && GameSession.Idle()), "not in the team");
		// Joining closes the team list, leaving the team panel as the only open guild war screen.
		Assert.True(AnimateUI.GetInstance().m_GuildWarTeamList == null);
		return team;
	}
}
