using System;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class PvpTests
{
	const int BronzeSword = 101000101;

	readonly GameSession session;

	public PvpTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void AOneOnOneMatchIsWonAgainstTheMirrorBotAndTheGameComesBackToTheTown()
	{
		session.EnterTown();
		// The Warrior fights with a sword that it wears on the server (the battle's characters come
		// with their server gear); it goes again at the end.
		ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = GAME.GetInstance().getSelectedCharacterInfo().nCID };
		session.Record.Items.Add(sword);
		// Its active soul goes into the first skill slot on the server, and the game reloads its
		// equipped souls; it goes back at the end.
		SoulRecord soul = session.Record.Souls.Find(s => !s.Passive && s.Level > 0 && s.Cid == sword.EquipCid);
		int slot = soul.Slot;
		soul.Slot = 1;
		RefreshSouls();
		// The arena button walks the town character to the arena, which then opens the battle bridge.
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null && (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE)) != null), "no 1vs1 tile");
		Assert.Equal("1 vs 1", tile.TypeName.text);

		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() != null && BattleModeControl.GetInstance().EngageBtn.title.text == "Fight"), "no 1vs1 lobby");
		BattleModeControl lobby = BattleModeControl.GetInstance();
		Assert.Equal("Open 12:00 ~ 23:59", lobby.Description.text);
		// A match costs the CONST's tickets, taken by the game server from the record.
		int tickets = session.Record.Ticket;
		Assert.Equal("1", lobby.labelTicketPrice.text);

		GameSession.Click(lobby.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_01"), "no arena");
		Assert.Equal(tickets - 1, session.Record.Ticket);
		Assert.True(GameSession.Until(() => GAME.GetInstance().accountInfo.nPvpPoint == tickets - 1), "the tickets left were not told");
		NetClient net = NetClient.GetInstance();
		Assert.True(GameSession.Until(() => net.battle1vs1Control != null && net.battle1vs1Control.readyTime > 0), "the match did not start");
		Assert.Equal(GameSession.PlayerName, net.battle1vs1Control.LeftPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);
		Assert.Equal(GameSession.PlayerName + "'", net.battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);

		// The count down and the camera walk, then the attack button is held until the bot falls.
		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "the fight did not open");
		// The first skill button: the server takes the SKILL row's MP and answers with its cool
		// time, and the bot, mirroring the skill, spends the same MP.
		Pawn hero = net.myPlayer.pawn;
		int cost = int.Parse(Data.GetInstance().SKILL_Dic[GAME.GetInstance().SkillButton[0]][(int)CALRERO.SKILL_INFO.MP]);
		int mp = hero.stat.MP;
		Transform skillButton = hud.Button.transform.Find("skillButton1");
		skillButton.SendMessage("OnPress", true);
		skillButton.SendMessage("OnPress", false);
		Assert.True(GameSession.Until(() => hero.PlayerUi.ButtonInCooltime(0)), "the skill was not answered");
		Assert.Equal(mp - cost, hero.stat.MP);
		Assert.True(GameSession.Until(() => net.battle1vs1PlayerInfo[1].CurMP == mp - cost), "the bot did not spend the skill's MP");
		hud.Attack.SendMessage("OnPress", true);
		BattleResult1vs1Control result = null;
		Assert.True(GameSession.Until(() => (result = UnityEngine.Object.FindObjectOfType<BattleResult1vs1Control>()) != null, 4000), "no result");
		Assert.True(GameSession.Until(() => result.ResultTitle.text != ""), "no result shown");
		Assert.Equal("Victory", result.ResultTitle.text);
		Assert.Equal("Points [FFD200]+10[-]", result.VsPlayerPoint.text);
		Assert.Equal("( Total 10 )", result.VsPlayerCurPoint.text);
		Assert.Equal(new[] { 10, 1, 0 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_1VS1));

		// Back to the Town, where the 1vs1 lobby opens again on the new ranking.
		GameSession.Click(result.VsPlayerCloseBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && BattleModeControl.GetInstance() != null, 900), "not back in the Town's 1vs1 lobby");
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance().History.Score.text == "10"), "no new rank points");
		Assert.Equal("1", BattleModeControl.GetInstance().History.Rank.text);
		RankingInfo top = BattleModeControl.GetInstance().Ranking.WrapContent.transform.GetChild(0).GetComponent<RankingInfo>();
		Assert.True(GameSession.Until(() => top.Name.text == GameSession.PlayerName), "the ranking does not list the player");
		Assert.Equal("10", top.Score.text);

		// A second match: Leave in the pause menu, then cancel, keeps the win streak; Leave confirmed
		// ends it (a defeat) and the game comes back to the 1vs1 lobby.
		int streak = net.WinCount1VS1;
		Assert.NotEqual(0, streak);
		GameSession.Click(BattleModeControl.GetInstance().EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_01" && (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf && hud.GameOption.activeInHierarchy), "the second fight did not open");
		OptionBtnDelegate menu = null;
		GameSession.Click(hud.GameOption.transform);
		Assert.True(GameSession.Until(() => (menu = Find<OptionBtnDelegate>()) != null), "no pause menu");
		GameSession.Until(() => false, 1); // the menu's first frame (its Start) comes before a touch
		PopupControl ask = null;
		GameSession.Click(menu.ExitBtn);
		Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Leave the battle? It counts as a defeat.")) != null), "leave did not ask");
		GameSession.Click(ask.CancelButton);
		Assert.True(GameSession.Until(() => ask == null), "cancel did not close");
		Assert.Equal(streak, net.WinCount1VS1);
		GameSession.Click(menu.ExitBtn);
		Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Leave the battle? It counts as a defeat.")) != null), "leave did not ask");
		GameSession.Click(ask.ConfirmButton);
		Assert.Equal(0, net.WinCount1VS1);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && BattleModeControl.GetInstance() != null, 900), "not back in the Town's 1vs1 lobby");
		Assert.Equal(new[] { 0, 1, 1 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_1VS1));

		GameSession.Click(BattleModeControl.GetInstance().ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		session.Record.Items.Remove(sword);
		session.Record.Ticket = GAME.GetInstance().accountInfo.nPvpPoint = tickets;
		soul.Slot = slot;
		RefreshSouls();
	}

	/// <summary>
	/// The 1vs1 lobby's reward button opens the reward window on the reward of the player's rank (its
	/// BATTLE_REWARD day row); the reward table lists the rows with the player's rank marked, and its
	/// claim mails the day's reward once.
	/// </summary>
	[Fact]
	public void TheLobbysRewardWindowShowsTheRankRewardAndItsClaimMailsItOnce()
	{
		session.EnterTown();
		// The player leads the 1vs1 ranking; the points and the mailbox are put back at the end.
		int[] score = session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_1VS1);
		int points = score[0], mails = session.Record.Mails.Count;
		score[0] = 1000000;
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null && (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE)) != null), "no 1vs1 tile");
		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() != null && BattleModeControl.GetInstance().History.Rank.text == "1"), "no 1vs1 lobby");
		BattleModeControl lobby = BattleModeControl.GetInstance();

		GameSession.Click(lobby.History.transform.Find("Reward"));
		CommonRewardControl rewards = null;
		Assert.True(GameSession.Until(() => (rewards = CommonRewardControl.GetInstance()) != null), "no reward window");
		Assert.Equal(new[] { "1 vs 1 Rewards", "Rank Reward", "Current ranking : 1" },
			new[] { rewards.Title.text, rewards.TabGrid.transform.GetChild(0).GetComponent<RankingBtnInfo>().BtnName.text, rewards.RewardInfo.Title.text });
		CommonResultItemCell item = rewards.RewardInfo.Items[0].GetComponent<CommonResultItemCell>();
		Assert.Equal(new[] { "Crystal", "x100" }, new[] { item.ItemName.text, item.SoulPartsCnt.text });
		Assert.False(rewards.RewardInfo.Items[1].activeSelf);

		// The reward table lists the day's ranks, the player's marked, and the season's on its tab.
		GameSession.Click(rewards.RewardInfo.RewardBtn);
		Battle_RewardControl table = null;
		Assert.True(GameSession.Until(() => (table = Find<Battle_RewardControl>()) != null), "no reward table");
		BattleRewardItemControl[] rows = table.RewaradItems_1vs1;
		Assert.Equal(new[] { "Rewards", "Rank 1", "100", "Rank 2", "80" }, new[] { table.labelTitle.text, rows[0].labelRank.text, rows[0].labelCount.text, rows[1].labelRank.text, rows[1].labelCount.text });
		Assert.True(rows[0].PlayerRankChecker.enabled);
		Assert.False(rows[1].PlayerRankChecker.enabled);
		GameSession.Click(table.SeasonBtn);
		Assert.Equal("2000", rows[0].labelCount.text);

		// The claim mails the day's reward; a second claim is told it was taken.
		foreach (string answer in new[] { "The 1 vs 1 reward was sent to your mailbox.", "The reward was already claimed." })
		{
			GameSession.Click(table.OneTapVsPlayer);
			PopupControl told = null;
			Assert.True(GameSession.Until(() => (told = Find<PopupControl>(p => p.Message == answer)) != null), "not told: " + answer);
			GameSession.Click(told.ConfirmButton);
			Assert.Equal(mails + 1, session.Record.Mails.Count);
			Assert.Equal(new[] { WebOps.CashItem, 100 }, session.Record.Mails[mails].Items[0]);
		}

		GameSession.Click(table.transform.Find("Close"));
		GameSession.Click(rewards.transform.Find("Close"));
		Assert.True(GameSession.Until(() => CommonRewardControl.GetInstance() == null && Find<Battle_RewardControl>() == null), "the reward window stayed open");
		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		session.Record.Mails.RemoveAt(mails);
		session.Record.RankRewarded = false;
		score[0] = points;
	}

	static void RefreshSouls()
	{
		// The game's equipped souls request, sent as its background refresh sends it (no soul window).
		GAME.GetInstance().SoulMgr.IsBackgroundRefresh = true;
		UINetManager.GetInstance().RequestEquipSoulList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		Assert.True(GameSession.Until(() => !GAME.GetInstance().SoulMgr.IsBackgroundRefresh && GameSession.Idle()), "the souls were not refreshed");
	}
}
