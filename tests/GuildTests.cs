/*
 * Drives the guild window through the game's own UI against the in-process web server, one xUnit
 * fact per feature: founding, joining, accepting requests, donating, ranking, visiting, writing
 * the introduction and handing the guild over. Each fact enters the town, sets up accounts and
 * guilds straight through WebOps.Dispatch server ops, then clicks buttons and waits with
 * GameSession.Until for the UI and the server to settle. Its asserts check labels, the client's
 * GAME state and the server's PlayerRecord or GuildRecord. Every fact ends by disbanding or
 * leaving its guild and putting back any gold, cash, points or hero level it changed, because the
 * GameSession is shared.
 */
using Servers.Web;
using UnityEngine;
using Xunit;

/// <summary>
/// The xUnit collection runs these facts one after another and hands each the same GameSession
/// through the constructor, so state one fact leaves behind is seen by the next.
/// </summary>
[Collection("Game")]
public class GuildTests
{
	/// <summary>
	/// The shared session; its Web and Record give the server side of the logged-in account.
	/// </summary>
	readonly GameSession session;

	public GuildTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// Presses the confirm button of an already shown popup; callers wait for the popup first when
	/// it comes from a server reply.
	/// </summary>
	static void Confirm(PopupControl popup)
	{
		GameSession.Click(popup.ConfirmButton);
	}

	/// <summary>
	/// The account founds a guild through the server's own op: joining is free (type 0) or by
	/// request (type 1).
	/// </summary>
	static void Found(WebOps web, long aid, string name, int mark, int type)
	{
		// Bypasses the UI, so a fact starts with the guild already made; the facts use type 0
		// where a join takes effect at once and type 1 where a join stays a pending request.
		web.Dispatch("guild", aid, JSONObject.CreateObject().Put("op", "guild_create").Put("guildname", name).Put("markindex", mark).Put("guildtype", type));
	}

	/// <summary>
	/// The master disbands the guild from the manager's member tab; the guild window closes.
	/// </summary>
	static void Disband(UIGuildBridge bridge, Transform manager)
	{
		// Expects the manager window already open on its member tab, so callers wait for
		// GuildManager before calling.
		GameSession.Click(manager.Find("Members/Disband"));
		Confirm(bridge.TwoButtonPop);
		// Disbanding closes the whole guild window, so the wait is on AnimateUI's Guild becoming
		// null.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Guild == null));
	}

	[Fact]
	public void GuildIsFoundedShownWithItsMembersAndDisbanded()
	{
		session.EnterTown();
		WebOps web = session.Web;
		PlayerRecord me = web.Player(GAME.CurrentAID);
		int gold = me.Gold;

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		// With no guild the window opens on Pages[0], the create page; the indicator going off
		// marks the server round trip as done.
		Assert.True(GameSession.Until(() => bridge.Pages[0].activeSelf && !GAME.GetInstance().Indicator.activeSelf));
		Assert.False(bridge.Pages[1].activeSelf);

		// The name is checked first; the create button waits for the check, then asks to confirm.
		UIGuildCreate create = bridge.GetComponentInChildren<UIGuildCreate>();
		// A name is cut to the nine letters the guild war's squad request carries.
		create.NameInput.value = "Oakholdstead";
		// The twelve-letter "Oakholdstead" keeps only its first nine letters.
		Assert.Equal("Oakholdst", create.NameInput.value);
		create.NameInput.value = "Oakhold";
		// A name that has not been checked leaves the create button off.
		Assert.False(create.CreateBtn.isEnabled);
		GameSession.Click(create.transform.Find("NameCheckBtn"));
		// The button turns on only after the name check's reply comes back, hence the wait.
		Assert.True(GameSession.Until(() => create.CreateBtn.isEnabled));
		GameSession.Click(create.CreateBtn);
		Assert.Equal("Found the guild Oakhold? This costs gold.", bridge.TwoButtonPop.Message);
		Confirm(bridge.TwoButtonPop);

		// The guild page: its name, one member of thirty, the founder as master; the gold is spent.
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && !GAME.GetInstance().Indicator.activeSelf));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();
		Assert.Equal("Oakhold", info.GuildName.text);
		Assert.Equal("Lv.1", info.GuildLevel.text);
		// A new guild holds only its founder, out of a cap of thirty.
		Assert.Equal("1 / 30", bridge.MemberCount.text);
		Assert.Equal("Manage", info.GuildManageBtn.title.text);
		UIGuildMemberCell member = info.GridCtrl.GetComponentInChildren<UIGuildMemberCell>();
		Assert.Equal(me.Name, member.Name.text);
		Assert.True(member.MasterMark.enabled);
		// Founding costs 10000 gold on the server, and the client's account info and the top bar's
		// gold label both show the new amount.
		Assert.Equal(gold - 10000, me.Gold);
		Assert.Equal(me.Gold, GAME.GetInstance().accountInfo.nGold);
		Assert.Equal(me.Gold.ToString(), AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("Gold").GetComponent<UILabel>().text);
		// A non-zero GuildId marks membership on the server; disbanding sets it back to 0.
		Assert.NotEqual(0L, me.GuildId);
		Assert.True(GAME.GetInstance().guildInfo.bIsMaster);

		// Management lists the members; disbanding (confirmed) closes the window and ends the guild.
		GameSession.Click(info.GuildManageBtn);
		// The manager fills its member list after a reply, so the wait also asks for a member
		// cell.
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentInChildren<UIGuildMemberCell>() != null));
		Disband(bridge, info.GuildManager.transform);
		Assert.Equal(0L, me.GuildId);
		Assert.False(GAME.GetInstance().guildInfo.bHaveGuild);
		// A guild_recommend search by the old name returns an empty guildlist, showing the server
		// no longer has the guild.
		Assert.Equal(0, web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_recommend").Put("guildname", "Oakhold"))["guildlist"].Count);
	}

	[Fact]
	public void MemberJoinsAnOpenGuildFromTheListAndLeavesIt()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long master = FriendTests.Account(web, 7103, "Wren");
		// Wren's guild is open (type 0), so the player's join takes effect without the master.
		Found(web, master, "Ravens", 3, 0);
		long guildId = web.Player(master).GuildId;

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		// The list fills after a reply; other guilds may be listed too, so the loop below picks
		// the row named Ravens.
		Assert.True(GameSession.Until(() => bridge.GetComponentInChildren<UIGuildInfoCell>() != null && !GAME.GetInstance().Indicator.activeSelf));
		UIGuildInfoCell cell = null;
		// If no row matches, cell stays null and the next assert throws.
		foreach (UIGuildInfoCell c in bridge.GetComponentsInChildren<UIGuildInfoCell>())
			if (c.GuildName1.text == "Ravens")
				cell = c;
		Assert.Equal("Master : Wren", cell.MasterName1.text);
		Assert.Equal("Join", cell.JoinBtn.title.text);

		// An open guild takes the player at once and says so: its page shows both members, and the player
		// may leave.
		GameSession.Click(cell.JoinBtn);
		PopupControl joined = null;
		// The && chain evaluates the popup search only once the guild page shows, and the
		// assignment keeps the popup for Confirm.
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && !GAME.GetInstance().Indicator.activeSelf && (joined = GameSession.Find<PopupControl>(p => p.Message == "You joined the guild.")) != null));
		Confirm(joined);
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();
		Assert.Equal("Ravens", info.GuildName.text);
		Assert.Equal("2 / 30", bridge.MemberCount.text);
		// A plain member's manage button reads Leave, where the master's reads Manage.
		Assert.Equal("Leave", info.GuildManageBtn.title.text);
		Assert.Equal(guildId, session.Record.GuildId);

		GameSession.Click(info.GuildManageBtn);
		Confirm(bridge.TwoButtonPop);
		// Leaving closes the guild window just as disbanding does.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Guild == null));
		Assert.Equal(0L, session.Record.GuildId);
		Assert.False(GAME.GetInstance().guildInfo.bHaveGuild);
		// The guild lives on with its master after the member leaves.
		Assert.Equal(guildId, web.Player(master).GuildId);
	}

	[Fact]
	public void MasterAcceptsAJoinRequestFromTheRequestsTab()
	{
		session.EnterTown();
		WebOps web = session.Web;
		PlayerRecord me = session.Record;
		// A type 1 guild, so Fern's join below becomes a request for the master to accept.
		Found(web, me.Aid, "Wardens", 4, 1);
		// Puts back the 10000 gold the founding took.
		me.Gold += 10000;
		long guildId = me.GuildId;
		long fern = FriendTests.Account(web, 7105, "Fern");
		web.Dispatch("guild", fern, JSONObject.CreateObject().Put("op", "guild_join").Put("guildid", guildId));
		// Fern's join is only a request: no guild id yet.
		Assert.Equal(0L, web.Player(fern).GuildId);

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		// The player already has a guild, so the window opens on Pages[1], the guild page.
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && GameSession.Idle()));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();
		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && GameSession.Idle()));
		UIGuildManager manager = info.GuildManager.GetComponent<UIGuildManager>();

		// The requests tab lists Fern; picking the row and accepting makes Fern a member.
		GameSession.Click(manager.transform.Find("RequestTab"));
		UIGuildMemberCell request = null;
		// Taps[1] and Grids[1] are the requests tab and its list; Taps[0] and Grids[0] are the
		// members tab.
		Assert.True(GameSession.Until(() => manager.Taps[1].activeSelf && (request = manager.Grids[1].GetComponentInChildren<UIGuildMemberCell>()) != null && GameSession.Idle()));
		Assert.False(manager.Taps[0].activeSelf);
		Assert.Equal("Fern", request.Name.text);
		// Accept works on the row picked first, so the click on Fern's cell must come before it.
		GameSession.Click(request);
		GameSession.Click(manager.transform.Find("Requests/Accept"));
		// Accepting moves Fern into the guild on the server and takes the row off the requests
		// list.
		Assert.True(GameSession.Until(() => web.Player(fern).GuildId == guildId && manager.Grids[1].GetComponentInChildren<UIGuildMemberCell>() == null && GameSession.Idle()));
		GameSession.Click(manager.transform.Find("MemberTab"));
		// The member tab now lists both the master and Fern.
		Assert.True(GameSession.Until(() => manager.Taps[0].activeSelf && manager.Grids[0].GetComponentsInChildren<UIGuildMemberCell>().Length == 2 && GameSession.Idle()));

		Disband(bridge, manager.transform);
		// Disbanding also clears the guild id of Fern, who was a member.
		Assert.Equal(0L, web.Player(fern).GuildId);
	}

	[Fact]
	public void MemberDonatesCrystalsToTheGuild()
	{
		session.EnterTown();
		PlayerRecord me = session.Record;
		Found(session.Web, me.Aid, "Gilders", 6, 0);
		me.Gold += 10000;
		stCharacterInfo hero = GAME.GetInstance().getSelectedCharacterInfo();
		// Keeps the hero's level, the cash and the contribution points so they can be put back
		// after the donation.
		int level = hero.nLevel, cash = me.Cash, points = me.Point("contribution_point");
		// Raises the hero to at least level 10: a level 3 hero becomes 10, while a level 15 hero
		// stays 15.
		hero.nLevel = System.Math.Max(level, 10);

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && GameSession.Idle()));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();

		// The donate button opens the donation section: the three gifts at their CONST prices.
		Assert.True(GameSession.Until(() => info.InfoGiveBtn.title.text == "Donate"));
		GameSession.Click(info.InfoGiveBtn);
		Assert.True(info.GiveSection.activeSelf && !info.InfoSection.activeSelf);
		Assert.Equal("Crystal", info.GiveTogBtns[1].title.text);
		// The three gift prices, in the order of their toggles.
		Assert.Equal(new[] { "10000", "20", "50" }, new[] { info.GiveToggleValue1.text, info.GiveToggleValue2.text, info.GiveToggleValue3.text });

		// The crystal gift, picked and given: its price is spent, the guild gains its exp, the player's
		// row shows the donation and today's list the gift; the button stays off for the day.
		GameSession.Click(info.GiveTogBtns[1]);
		// Picking a gift toggle turns on that toggle's checker.
		Assert.True(info.GiveTogCheckers[1].enabled);
		GameSession.Click(info.GiveBtn);
		// The give button going off marks the donation as done.
		Assert.True(GameSession.Until(() => !info.GiveBtn.isEnabled && GameSession.Idle()));
		// The crystal gift costs 20 cash, and the client's nCash follows the server.
		Assert.Equal(cash - 20, me.Cash);
		Assert.Equal(me.Cash, GAME.GetInstance().accountInfo.nCash);
		// The fresh guild's exp equals the 30 the crystal gift brings.
		Assert.Equal(30, session.Web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_info"))["guildexp"].i);
		Assert.Equal("30", info.GiveGridCtrl.GetComponentInChildren<UIGuildMemberCell>().Donation.text);
		Assert.Equal(GameSession.PlayerName + " : Crystal", info.GiveSection.transform.Find("List/Grid").GetComponentInChildren<UILabel>().text);

		GameSession.Click(info.transform.Find("Give/BackBtn"));
		Assert.True(info.InfoSection.activeSelf && !info.GiveSection.activeSelf);
		// Puts the cash, contribution points and hero level back to their values from before the
		// donation.
		me.Cash = cash;
		me.Points["contribution_point"] = points;
		hero.nLevel = level;
		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentInChildren<UIGuildMemberCell>() != null));
		Disband(bridge, info.GuildManager.transform);
	}

	[Fact]
	public void GuildPageAndRankingTabShowTheGuildsRankPointsAndAttendance()
	{
		session.EnterTown();
		WebOps web = session.Web;
		PlayerRecord me = session.Record;
		Found(web, me.Aid, "Toppers", 7, 0);
		me.Gold += 10000;
		// Sent before the GuildRecord is edited below.
		web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_state_change").Put("changetype", 4));
		// The guild, the best by its exp, attended a day ago and made its points a week ago.
		GuildRecord guild = web.Guild(me);
		guild.Exp = 900;
		guild.Day = guild.Day.AddDays(-1);
		guild.Week = guild.Week.AddDays(-7);

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && GameSession.Idle()));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();
		// The guild page's rank label is "1" followed by a UI string.
		Assert.Equal("1" + Data.GetString_UI("STRING_UI_BATTLE_CLEAR_009"), info.GuildRankingPoint.text);
		Assert.Equal("900", info.GuildPointPoint.text);
		// The attendance stamped a day ago counts as yesterday's single member; none is counted
		// for today.
		Assert.Equal("Yesterday: 1 members", info.YesterdayCheckLabel.text);
		Assert.Equal("Today: 0 members", info.TodayCheckLabel.text);

		// The ranking tab lists the guilds, this one first with last week's points.
		GameSession.Click(bridge.TapBtns[1]);
		UIGuildInfoCell top = null;
		Assert.True(GameSession.Until(() => bridge.Taps[1].activeSelf && (top = bridge.Taps[1].GetComponentInChildren<UIGuildInfoCell>()) != null && GameSession.Idle()));
		Assert.False(bridge.Taps[0].activeSelf);
		Assert.Equal("Toppers", top.GuildName2.text);
		Assert.Equal("1", top.RankLabel.text);
		// The ranking cell shows the 900 exp as last week's points, since Week was moved back
		// seven days.
		Assert.EndsWith("(  Last week : 900  )", top.GuildPoint.text);
		// The player's own guild gets no visit button in the ranking, unlike other guilds in the
		// list.
		Assert.False(top.VisitBtn.gameObject.activeSelf);

		GameSession.Click(bridge.TapBtns[0]);
		// Returns to the first tab so the guild page and its manage button are in view again.
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && bridge.Taps[0].activeSelf && GameSession.Idle()));
		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentInChildren<UIGuildMemberCell>() != null));
		Disband(bridge, info.GuildManager.transform);
	}

	[Fact]
	public void VisitOpensAnotherGuildsPage()
	{
		session.EnterTown();
		WebOps web = session.Web;
		long master = FriendTests.Account(web, 7106, "Moss");
		// The master's guild is made by request (type 1) and the player never joins it.
		Found(web, master, "Harbor", 8, 1);
		// The changedata text comes back as the introduction asserted on the visited page.
		web.Dispatch("guild", master, JSONObject.CreateObject().Put("op", "guild_state_change").Put("changetype", 2).Put("changedata", "Ships welcome."));

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildInfoCell cell = null;
		// Searches the scene for the Harbor row, since the list can also hold guilds left by other
		// facts or accounts.
		Assert.True(GameSession.Until(() => (cell = GameSession.Find<UIGuildInfoCell>(c => c.GuildName1.text == "Harbor")) != null && GameSession.Idle()));

		// Visit opens the guild's page over the list: its name, master, members and introduction.
		GameSession.Click(cell.VisitBtn);
		UIGuildInfo page = null;
		// The visited page is found as the UIGuildInfo whose SharedFormMasterName is set.
		Assert.True(GameSession.Until(() => (page = GameSession.Find<UIGuildInfo>(i => i.SharedFormMasterName != null)) != null && GameSession.Idle()));
		Assert.Equal("Harbor", page.GuildName.text);
		Assert.Equal("Master", page.MaterTitle.text);
		Assert.Equal("Moss", page.SharedFormMasterName.text);
		Assert.Equal("Members 1 / 30 members", page.GuildMemberLabel.text);
		Assert.Equal("Ships welcome.", page.IntroduceLabel.text);
		Assert.Equal("Moss", page.GridCtrl.GetComponentInChildren<UIGuildMemberCell>().Name.text);
		// Visiting does not make the player a member.
		Assert.False(GAME.GetInstance().guildInfo.bHaveGuild);

		// The visited page closes first, then the guild window beneath it.
		GameSession.Click(page.transform.Find("Close"));
		Assert.True(GameSession.Until(() => GameSession.Find<UIGuildInfo>(i => i.SharedFormMasterName != null) == null));
		GameSession.Click(AnimateUI.GetInstance().Guild.transform.Find("Close"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Guild == null));
		web.Dispatch("guild", master, JSONObject.CreateObject().Put("op", "guild_state_change").Put("changetype", 5));
	}

	[Fact]
	public void MasterWritesTheIntroductionAndAsksAMemberToTakeTheGuild()
	{
		session.EnterTown();
		WebOps web = session.Web;
		PlayerRecord me = session.Record;
		Found(web, me.Aid, "Lanterns", 1, 0);
		me.Gold += 10000;
		long guildId = me.GuildId;
		long ash = FriendTests.Account(web, 7104, "Ash");
		// An open guild, so Ash is a member at once and shows up in the manager's list.
		web.Dispatch("guild", ash, JSONObject.CreateObject().Put("op", "guild_join").Put("guildid", guildId));

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && !GAME.GetInstance().Indicator.activeSelf));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();

		// Info/Introduce opens the text input; its OK writes the introduction, and the page shows it.
		GameSession.Click(info.IntroduceLabel);
		UIGuildTextInput input = info.GetComponentInChildren<UIGuildTextInput>();
		Assert.Equal("Introduction", input.Title.text);
		input.TextInput.value = "Lamps lit nightly.";
		GameSession.Click(input.transform.Find("OkBtn"));
		Assert.True(GameSession.Until(() => info.IntroduceLabel.text == "Lamps lit nightly." && !GAME.GetInstance().Indicator.activeSelf));
		// OK closes the text input once the reply is back.
		Assert.Null(info.GetComponentInChildren<UIGuildTextInput>());
		// The server's guild_info returns the new text as guildintroduce.
		Assert.Equal("Lamps lit nightly.", web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_info"))["guildintroduce"].str);

		// Handing the guild to a member is checked first, then asked of the member.
		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentsInChildren<UIGuildMemberCell>().Length == 2));
		// Picks Ash's row, because Entrust acts on the selected member.
		foreach (UIGuildMemberCell cell in info.GuildManager.GetComponentsInChildren<UIGuildMemberCell>())
			if (cell.Name.text == "Ash")
				GameSession.Click(cell);
		GameSession.Click(info.GuildManager.transform.Find("Members/Entrust"));
		Assert.True(GameSession.Until(() => bridge.TwoButtonPop != null && bridge.TwoButtonPop.Message == "Hand the guild over to Ash?"));
		Confirm(bridge.TwoButtonPop);
		PopupControl asked = null;
		Assert.True(GameSession.Until(() => (asked = GameSession.Find<PopupControl>(p => p.Message == "You asked to hand the guild over. Wait for the member's answer.")) != null));
		Confirm(asked);
		// The server's entrust check returns Ash as prevaid, so the handover request is stored and
		// waiting.
		Assert.Equal(ash, web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_entrust_check").Put("entrustid", ash))["prevaid"].i);

		// The manager is still open from the handover, so disbanding works from it directly.
		Disband(bridge, info.GuildManager.transform);
		Assert.Equal(0L, me.GuildId);
		Assert.Equal(0L, web.Player(ash).GuildId);
	}

	[Fact]
	public void AskedMemberTakesTheGuildOver()
	{
		session.EnterTown();
		WebOps web = session.Web;
		PlayerRecord me = session.Record;
		long oren = FriendTests.Account(web, 7107, "Oren");
		Found(web, oren, "Beacons", 9, 0);
		// The player joins Oren's open guild as a plain member.
		web.Dispatch("guild", me.Aid, JSONObject.CreateObject().Put("op", "guild_join").Put("guildid", web.Player(oren).GuildId));
		// Oren's handover request is pending before the window opens, so opening the window asks
		// the player at once.
		web.Dispatch("guild", oren, JSONObject.CreateObject().Put("op", "guild_entrust_ask").Put("entrustid", me.Aid));

		// The guild window asks the member; accepting closes it and makes the member the master.
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		Assert.True(GameSession.Until(() => bridge.TwoButtonPop != null && GameSession.Idle()));
		Assert.Equal("Oren wants to hand the guild over to you. Accept?", bridge.TwoButtonPop.Message);
		Confirm(bridge.TwoButtonPop);
		PopupControl told = null;
		// Accepting closes the guild window and then tells the player the new role.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Guild == null && (told = GameSession.Find<PopupControl>(p => p.Message == "You are now the master of Beacons.")) != null));
		Confirm(told);
		// The server now holds the player as master.
		Assert.Equal(me.Aid, web.Guild(me).MasterAid);

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		UIGuildInfo info = null;
		// Once the player is master, the reopened window shows Manage on the button.
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && GameSession.Idle() && (info = bridge.GetComponentInChildren<UIGuildInfo>()).GuildManageBtn.title.text == "Manage"));
		// The answered handover request is not asked again.
		Assert.Null(GameSession.Find<PopupControl>(p => p.Message.StartsWith("Oren asks")));
		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentsInChildren<UIGuildMemberCell>().Length == 2));
		Disband(bridge, info.GuildManager.transform);
		// Disbanding by the new master also removes Oren from the guild.
		Assert.Equal(0L, web.Player(oren).GuildId);
	}

	[Fact]
	public void GuildSkillPanelShowsTheGuildsLevelAndYesterdaysAttendance()
	{
		session.EnterTown();
		PlayerRecord me = session.Record;
		Found(session.Web, me.Aid, "Embers", 2, 0);
		me.Gold += 10000;

		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		UIGuildBridge bridge = AnimateUI.GetInstance().Guild.GetComponent<UIGuildBridge>();
		Assert.True(GameSession.Until(() => bridge.Pages[1].activeSelf && GameSession.Idle()));
		UIGuildInfo info = bridge.GetComponentInChildren<UIGuildInfo>();
		// The shop button's label being set shows the page has filled.
		Assert.True(GameSession.Until(() => info.ShopBtn.title.text == "Guild Shop"));

		// Info/SkillBtn opens the skill panel over the guild page; its close button takes it away.
		GameSession.Click(info.transform.Find("Info/SkillBtn"));
		UIGuildSkillInfo skill = info.GetComponentInChildren<UIGuildSkillInfo>();
		Assert.Equal("Lv.1", skill.GuildLevel.text);
		// A new guild has no attendance for yesterday.
		Assert.Equal("Yesterday: 0 members", skill.Attendance.text);
		GameSession.Click(skill.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => info.GetComponentInChildren<UIGuildSkillInfo>() == null));

		GameSession.Click(info.GuildManageBtn);
		Assert.True(GameSession.Until(() => info.GuildManager != null && info.GuildManager.GetComponentInChildren<UIGuildMemberCell>() != null));
		Disband(bridge, info.GuildManager.transform);
		// The player's guild id is back to 0, as it was before this fact.
		Assert.Equal(0L, me.GuildId);
	}
}
