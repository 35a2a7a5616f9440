/*
 * Two xUnit tests drive the game client through free battle from the Town. The first fights a
 * match against a bot named after the player, checks the kill banner, the result screen's ranking
 * and the server record, then goes home and closes the lobby and bridge. The second opens the
 * lobby's guide, checks its text and closes everything. Both raise the first character to level 10
 * in the server record and in the client, and put the old level back as their last step.
 */
using System;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// Every class in the "Game" collection shares one GameSession, and xUnit runs them one after
/// another, so whatever a test changes in the record or client it undoes before returning.
/// </summary>
[Collection("Game")]
public class FreeBattleTests
{
	const int BronzeSword = 101000101;

	readonly GameSession session;

	public FreeBattleTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void AFreeBattleAgainstTheMirrorBotIsRankedByKillsAndTheGameComesBackToTheTown()
	{
		session.EnterTown();
		// Free battle opens at level 10: the hero has reached it on the server and in the game.
		CharacterRecord hero = session.Record.Characters[0];
		// Kept so the final line can restore the level.
		int level = hero.Level;
		// The chained assignment sets the same level in the server record and in the client's
		// selected character, so both sides agree.
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 10;
		// The Warrior fights with a sword that it wears on the server for this battle (the battle's
		// characters come with their server gear; the jobs before may have taken its first one off).
		ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = hero.Cid };
		session.Record.Items.Add(sword);

		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		// The tile is assigned inside the polled lambda, so once Until returns true it holds the
		// free battle tile found.
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null && (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.FREE)) != null), "no free battle tile");
		Assert.Equal("Free Battle", tile.TypeName.text);

		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() != null && BattleModeControl.GetInstance().EngageBtn.title.text == "Fight"), "no free battle lobby");
		BattleModeControl lobby = BattleModeControl.GetInstance();
		Assert.Equal("Free Battle", lobby.ReturnBtn.title.text);

		GameSession.Click(lobby.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "level_BF_01"), "no battlefield");
		NetClient net = NetClient.GetInstance();
		// Two entries means the player and the bot have both joined the HUD's user list.
		Assert.True(GameSession.Until(() => net.battleFreeHUD != null && net.battleFreeHUD.battleUserInfoManager.UserInfoList.Count == 2), "the bot did not join");

		Battle_Free_HUD hud = net.battleFreeHUD;

		// The ready count, then the start banner; the attack button is held until the bot falls to
		// the player's first kill.
		Assert.True(GameSession.Until(() => hud.InfoGO.GetComponentInChildren<UILabel>().text == "Start!"), "the fight did not start");
		BattleUIControl buttons = BattleUIControl.GetInstance();
		NetPlayer bot = null;
		// The bot is the net player whose name is the player's with an apostrophe appended, the
		// same name its board row shows.
		Assert.True(GameSession.Until(() => (bot = net.netPlayers.Values.FirstOrDefault(p => p.UserName == GameSession.PlayerName + "'")) != null), "no bot");
		buttons.Attack.SendMessage("OnPress", true);
		// The larger second argument gives the kill more time to land than the default wait
		// allows.
		Assert.True(GameSession.Until(() => bot.pawn.bDied, 4000), "the bot did not fall");
		buttons.Attack.SendMessage("OnPress", false);
		Assert.True(GameSession.Until(() => hud.battleFreeKillCountShow.labelKillCount.text == "Kill!"), "no kill banner");
		// Entry 0 of the user list is the player and entry 1 is the bot, so one kill shows as
		// 1K/0D and 0K/1D.
		Assert.Equal("1K/0D", hud.battleUserInfoManager.UserInfoList[0].GO.GetComponent<Battle_UserInfo>().pointLabel.text);
		Assert.Equal("0K/1D", hud.battleUserInfoManager.UserInfoList[1].GO.GetComponent<Battle_UserInfo>().pointLabel.text);
		// The bot comes back after a while.
		Assert.True(GameSession.Until(() => !bot.pawn.bDied, 4000), "the bot did not come back");

		// The match's time is cut short: the result ranks the player first by kills, and the record
		// holds them.
		session.Game.PlaySeconds = 0;
		BattleResultFreeControl result = null;
		// A non-empty rank label means the result has been filled in, not just created.
		Assert.True(GameSession.Until(() => (result = UnityEngine.Object.FindObjectOfType<BattleResultFreeControl>()) != null && result.PlayerRank.text != ""), "no result");
		// Reset as soon as the result is up, so later matches in the shared session do not also
		// end at once.
		session.Game.PlaySeconds = 90;
		Assert.Equal("Rank 1", result.PlayerRank.text);
		// The rank panel's labels, in child order: title, rank, honour gained and total.
		Assert.Equal(new[] { "Champion", "Rank 1", "Honor + 1", "Total 1" }, result.PlayerRankObject.GetComponentsInChildren<UILabel>().Select(l => l.text));
		RankingInfo[] board = result.Ranking.GetComponent<BattleResultRankControl>().TopGrid.GetComponent<RankGridControl>().m_listRank.Select(r => r.GetComponent<RankingInfo>()).ToArray();
		// Each board row reads rank, name, kills, deaths and score; the player's single kill
		// scores 10.
		Assert.Equal(new[] { "1", GameSession.PlayerName, "1", "0", "10" }, new[] { board[0].Rank.text, board[0].Name.text, board[0].Kill.text, board[0].Death.text, board[0].Score.text });
		Assert.Equal(new[] { "2", GameSession.PlayerName + "'", "0", "1", "0" }, new[] { board[1].Rank.text, board[1].Name.text, board[1].Kill.text, board[1].Death.text, board[1].Score.text });
		// The record's three free-match numbers after one match with one kill.
		Assert.Equal(new[] { 1, 1, 0 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_FREE));

		// Home goes back to the Town, where the free battle lobby opens again on the new ranking.
		GameSession.Click(result.CloseTitle.GetComponentInParent<UIButton>());
		// 900 allows for the scene load back to the Town.
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && BattleModeControl.GetInstance() != null, 900), "not back in the Town's free battle lobby");
		lobby = BattleModeControl.GetInstance();
		// The lobby's history fills in after it opens, so the test waits for the score before
		// reading kills and deaths.
		Assert.True(GameSession.Until(() => lobby.History.Score.text == "1"), "no new honour points");
		Assert.Equal(new[] { "1", "0" }, new[] { lobby.History.Kill.text, lobby.History.Death.text });

		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		// Eight children is the Town's UI with no screen left open over it.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.childCount == 8), "a screen stayed open over the Town");
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
		session.Record.Items.Remove(sword);
	}

	[Fact]
	public void TheFreeBattleLobbysGuideShowsItsRulesAndCloses()
	{
		session.EnterTown();
		CharacterRecord hero = session.Record.Characters[0];
		int level = hero.Level;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 10;
		// The level is raised before the Town wait, so the arena's free battle tile is already
		// unlocked.
		Assert.True(GameSession.Until(DungeonTests.InTown), "not in the Town");
		// This test reaches the bridge by walking to the arena button rather than calling
		// OpenBattleBridge.
		GameSession.WalkTo(SideBtnControl.GetInstance().ArenaBtn);
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.FREE)) != null), "no free battle tile");
		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() != null), "no free battle lobby");
		BattleModeControl lobby = BattleModeControl.GetInstance();

		GameSession.Click(lobby.transform.Find("Guide"));
		UIExpeditionRule rule = Find<UIExpeditionRule>();
		Assert.Equal(new[] { "Guide", "Free Battle" }, new[] { rule.Title.text, rule.SubTitle.text });
		Assert.True(rule.SubTitleObj.activeInHierarchy);
		Assert.StartsWith("Every hero on the battlefield fights every other.", rule.Explain.text);
		GameSession.Click(rule.transform.Find("Close"));
		// Closing must remove the rule popup and also clear AnimateUI's CommonRule reference.
		Assert.True(GameSession.Until(() => Find<UIExpeditionRule>() == null && AnimateUI.GetInstance().CommonRule == null), "the guide stayed open");

		GameSession.Click(lobby.ReturnBtn);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.childCount == 8), "a screen stayed open over the Town");
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
	}
}
