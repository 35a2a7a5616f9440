/*
 * A ruby battle is played from the Town's battle bridge through a won match against the mirror bot
 * and back to the lobby. The test checks the crystal stake on the server record, the result
 * screen, the ruby record and the upper bar's cash. To reach the lobby it raises the hero to level
 * 20, and for the fight it adds a sword worn on the server; both are put back later, the sword
 * once the result shows and the level at the very end.
 */
using Servers;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class RubyBattleTests
{
	const int BronzeSword = 101000101;
	readonly GameSession session;

	public RubyBattleTests(GameSession session)
	{
		this.session = session;
	}

	[Fact]
	public void ARubyBattleStakesCrystalsAndTheWinnerTakesThemBack()
	{
		session.EnterTown();
		// The cash read here is the base for both checks: with a stake s, cash c becomes c - s
		// once the arena loads and c + s after the win.
		int cash = session.Record.Cash;
		// The battle bridge's gladiator tile opens the ruby battle lobby from level 20, which the hero
		// has reached on the server and in the game.
		CharacterRecord hero = session.Record.Character(0);
		int level = hero.Level;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 20;
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null && (tile = GameSession.Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.GLADIATOR)) != null), "no ruby battle tile");
		Assert.Equal("Ruby Battle", tile.TypeName.text);
		GameSession.Click(tile);
		RubyBattleRoby lobby = null;
		Assert.True(GameSession.Until(() => (lobby = Object.FindObjectOfType<RubyBattleRoby>()) != null), "no ruby battle lobby");

		// The hero fights with a sword it wears on the server; it goes again after the match.
		ItemRecord sword = new ItemRecord { Seq = session.Record.NextSeq(), ItemId = BronzeSword, EquipCid = GAME.GetInstance().getSelectedCharacterInfo().nCID };
		session.Record.Items.Add(sword);
		GameSession.Click(lobby.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_04"), "no arena");
		Assert.Equal(cash - GameSocketServer.RubyStake, session.Record.Cash);
		NetClient net = NetClient.GetInstance();
		Assert.True(GameSession.Until(() => net.battle1vs1Control != null && net.battle1vs1Control.readyTime > 0), "the match did not start");
		// The right player is the bot, named after the player with a trailing apostrophe.
		Assert.Equal(GameSession.PlayerName + "'", net.battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);

		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "the fight did not open");
		// The press is sent without a release, so the attack goes on until the bot falls; the
		// result gets the long wait bound of 4000.
		hud.Attack.SendMessage("OnPress", true);
		BattleResult1vs1Control result = null;
		Assert.True(GameSession.Until(() => (result = Object.FindObjectOfType<BattleResult1vs1Control>()) != null && result.ResultTitle.text != "", 4000), "no result");
		Assert.Equal("Victory", result.ResultTitle.text);
		Assert.Equal("+10 Crystal", result.ResultRubyLabel.text);
		Assert.True(result.RubyResult.activeSelf);
		Assert.Equal(cash + GameSocketServer.RubyStake, session.Record.Cash);
		// Only the ruby battle's record is checked here, and only its second entry moves for this
		// win.
		Assert.Equal(new[] { 0, 1, 0 }, session.Record.Pvp((int)CALRERO.PVP_TYPE.MATCH_RUBY_PVP));

		// The sword is dropped from the record as soon as the match has ended.
		session.Record.Items.Remove(sword);
		// Back in the Town the lobby opens again, its upper bar showing the crystals won.
		GameSession.Click(result.VsRubyCloseBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && (lobby = Object.FindObjectOfType<RubyBattleRoby>()) != null, 900), "not back in the ruby battle lobby");
		// The upper bar's cash label must show c + s, so the Town has taken the new total from the
		// server.
		Assert.Equal((cash + GameSocketServer.RubyStake).ToString(), AnimateUI.GetInstance().HomeUpperBtn.GetComponentInChildren<PointData>().transform.Find("Cash/Cash").GetComponent<UILabel>().text);
		GameSession.Click(lobby.transform.Find("Close"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().RubyBattle == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		// The level goes back on both the server record and the game's character info, in the same
		// chained way it was raised.
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
	}
}
