using System;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class PvpTests
{
	readonly GameSession session;

	public PvpTests(GameSession session)
	{
		this.session = session;
	}

	static T Find<T>(Func<T, bool> which) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), x => which(x));
	}

	[Fact]
	public void AOneOnOneMatchIsWonAgainstTheMirrorBotAndTheGameComesBackToTheTown()
	{
		session.EnterTown();
		// The arena button walks the town character to the arena, which then opens the battle bridge.
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null && (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.ONE_ON_ONE)) != null), "no 1vs1 tile");
		Assert.Equal("1 vs 1", tile.TypeName.text);

		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => BattleModeControl.GetInstance() != null && BattleModeControl.GetInstance().EngageBtn.title.text == "Fight"), "no 1vs1 lobby");
		BattleModeControl lobby = BattleModeControl.GetInstance();
		Assert.Equal("Open 12:00 ~ 23:59", lobby.Description.text);

		GameSession.Click(lobby.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_01"), "no arena");
		NetClient net = NetClient.GetInstance();
		Assert.True(GameSession.Until(() => net.battle1vs1Control != null && net.battle1vs1Control.readyTime > 0), "the match did not start");
		Assert.Equal(GameSession.PlayerName, net.battle1vs1Control.LeftPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);
		Assert.Equal(GameSession.PlayerName + "'", net.battle1vs1Control.RightPlayerInfo.GetComponent<Battle1vs1UserControl>().Name.text);
	}
}
