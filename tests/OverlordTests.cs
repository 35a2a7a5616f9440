using System;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class OverlordTests
{
	/// <summary>The web stand-in's Lord of Masters plays a day.</summary>
	const int OverlordPlaysADay = 5;
	readonly GameSession session;

	public OverlordTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>The battle bridge's Lord of Masters tile opens the lobby once the server answers.</summary>
	static UI_LOMLoby OpenLobby()
	{
		AnimateUI.GetInstance().OpenBattleBridge();
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() != null
			&& (tile = Array.Find(UnityEngine.Object.FindObjectsOfType<ModeMainItemInfo>(), t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.RANKING)) != null), "no Lord of Masters tile");
		Assert.Equal("Lord of Masters", tile.TypeName.text);
		GameSession.Click(tile);
		UI_LOMLoby lobby = null;
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_LOMLoby != null && (lobby = AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>()).MyRank.text != ""), "no lobby");
		return lobby;
	}

	static UI_LOMEnemyInfoCell[] Cells(UI_LOMCellCtrl list)
	{
		return list.ItemList.Select(c => c.GetComponent<UI_LOMEnemyInfoCell>()).ToArray();
	}

	static void CloseToTown(UI_LOMLoby lobby)
	{
		GameSession.Click(lobby.transform.Find("Close"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().m_LOMLoby == null && ModeBridgeControl.GetInstance() != null), "the lobby did not close");
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
	}

	[Fact]
	public void TheLordOfMastersLobbyListsTheLadderAndTheChallengeThatTookThePlayersRank()
	{
		session.EnterTown();
		// The Lord of Masters opens at level 30: the hero has reached it on the server and in the game.
		CharacterRecord hero = session.Record.Characters[0];
		int level = hero.Level;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 30;

		// The first visit puts the player on the ladder, alone at the top.
		UI_LOMLoby lobby = OpenLobby();
		Assert.Equal(new[] { "1", "5/5" }, new[] { lobby.MyRank.text, lobby.PlayCount.text });
		UI_LOMEnemyInfoCell mine = Cells(lobby.TargetCell).Single();
		Assert.True(mine.MyMark.enabled);
		Assert.Equal(GameSession.PlayerName, mine.Name.text);
		Assert.False(mine.ChallengeBtn.gameObject.activeSelf);
		Assert.Null(AnimateUI.GetInstance().m_LOMHistory);
		Assert.Equal(1, session.Record.OverlordRank);
		CloseToTown(lobby);

		// Another player challenges the player and wins: the two ranks swap.
		long oswin = FriendTests.Account(session.Web, 7401, "Oswin");
		session.Web.Dispatch("request_overload", oswin, JSONObject.CreateObject().Put("op", "overlord_result").Put("target", GAME.CurrentAID).Put("iswin", 1));
		Assert.Equal(2, session.Record.OverlordRank);

		// The lobby opens with the battle record of that challenge, and Oswin above the player.
		lobby = OpenLobby();
		UI_LOMBattleHistory history = AnimateUI.GetInstance().m_LOMHistory.GetComponent<UI_LOMBattleHistory>();
		UI_LOMBattleHistoryCell record = history.HistoryList[0];
		Assert.True(record.gameObject.activeSelf);
		Assert.False(history.HistoryList[1].gameObject.activeSelf);
		Assert.Equal(new[] { "Defeated", "Oswin", "Lv.1", "2 place", "1", "Revenge( 5/5 )" },
			new[] { record.ResultLable.text, record.Name.text, record.Level.text, record.CurrentRank.text, record.ChangeRank.text, record.RevengeBtnLabel.text });
		Assert.Equal("2", lobby.MyRank.text);
		UI_LOMEnemyInfoCell[] cells = Cells(lobby.TargetCell);
		Assert.Equal(new[] { "1 Oswin True", "2 " + GameSession.PlayerName + " False" }, cells.Select(c => c.Rank.text + " " + c.Name.text + " " + c.ChallengeBtn.isEnabled));
		GameSession.Click(history.transform.Find("Close"));
		Assert.Null(AnimateUI.GetInstance().m_LOMHistory);

		// The top ranks' tab lists the ladder from the top.
		GameSession.Click(lobby.transform.Find("TopRanking"));
		Assert.True(GameSession.Until(() => Cells(lobby.TopRankCell).Length == 2 && Cells(lobby.TopRankCell)[1].Name.text == GameSession.PlayerName), "no top ranks");
		Assert.Equal(new[] { "1 Oswin False", "2 " + GameSession.PlayerName + " True" }, Cells(lobby.TopRankCell).Select(c => c.Rank.text + " " + c.Name.text + " " + c.MyMark.enabled));

		CloseToTown(lobby);
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.childCount == 8), "a screen stayed open over the Town");
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
	}

	[Fact]
	public void AChallengeWonAgainstAHigherRankFightsItsMirrorAndTakesItsRank()
	{
		session.EnterTown();
		PlayerRecord me = session.Record;
		CharacterRecord hero = me.Characters[0];
		int level = hero.Level, rank = me.OverlordRank, plays = me.OverlordPlays;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 30;

		// Ysolde comes onto the ladder below the player; the record lets her hold the player's rank.
		PlayerRecord ysolde = session.Web.Player(FriendTests.Account(session.Web, 7402, "Ysolde"));
		foreach (long aid in new[] { GAME.CurrentAID, ysolde.Aid })
			session.Web.Dispatch("request_overload", aid, JSONObject.CreateObject().Put("op", "overlord_list"));
		int high = me.OverlordRank, low = ysolde.OverlordRank;
		me.OverlordRank = low;
		ysolde.OverlordRank = high;
		// Ysolde has taken off her armour, so the hero's weapon cuts her mirror (against armour as good
		// as its weapon, a hit does the least damage, 1).
		ItemRecord[] armour = ysolde.Items.Where(i => GAME.GetInstance().ItemMgr.GetItemEquipType(i.ItemId) != CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON).ToArray();
		foreach (ItemRecord piece in armour)
			piece.EquipCid = 0;

		// The lobby opens with a play left; when the day's plays are used up meanwhile (on another
		// device), the challenge is refused.
		me.OverlordPlays = OverlordPlaysADay - 1;
		UI_LOMLoby lobby = OpenLobby();
		Assert.Equal(low.ToString(), lobby.MyRank.text);
		me.OverlordPlays = OverlordPlaysADay;
		GameSession.Click(Cells(lobby.TargetCell).Single(c => c.Name.text == "Ysolde").ChallengeBtn);
		PopupControl refused = null;
		Assert.True(GameSession.Until(() => (refused = GameSession.Find<PopupControl>(p => p.Message == "No more entries are left for today.")) != null), "the challenge was not refused");
		GameSession.Click(refused.ConfirmButton);
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);

		// With a play left, the challenge counts it and the fight is played: the hero holds attack
		// until the mirror falls.
		me.OverlordPlays = OverlordPlaysADay - 1;
		GameSession.Click(Cells(lobby.TargetCell).Single(c => c.Name.text == "Ysolde").ChallengeBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Arena_01"), "no arena");
		Assert.Equal(OverlordPlaysADay, me.OverlordPlays);
		ExpeditionMgr fight = ExpeditionMgr.GetInstance();
		Assert.True(GameSession.Until(() => fight.EnemyPlayer != null && fight.EnemyPlayer.pawn != null), "no enemy");
		Assert.Equal("Ysolde", fight.battle1vs1UserControl[1].Name.text);
		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.GameOption.activeSelf), "the fight did not open");
		hud.Attack.SendMessage("OnPress", true);

		// The won challenge takes Ysolde's rank; the result leaves for the Town's lobby, which shows it.
		BattleResult1vs1Control result = null;
		Assert.True(GameSession.Until(() => (result = GameSession.Find<BattleResult1vs1Control>()) != null && result.VsAI.activeSelf, 1500), "no result");
		hud.Attack.SendMessage("OnPress", false);
		Assert.Equal(new[] { high, low }, new[] { me.OverlordRank, ysolde.OverlordRank });
		Assert.Equal(high + " place", result.VsAIRank.text);
		GameSession.Click(result.VsAICloseBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Town" && AnimateUI.GetInstance() != null && AnimateUI.GetInstance().m_LOMLoby != null
			&& (lobby = AnimateUI.GetInstance().m_LOMLoby.GetComponent<UI_LOMLoby>()).MyRank.text == high.ToString(), 900), "not back in the lobby");
		Assert.Equal(GameSession.PlayerName, Cells(lobby.TargetCell).Single(c => c.MyMark.enabled).Name.text);
		if (AnimateUI.GetInstance().m_LOMHistory != null)
			GameSession.Click(AnimateUI.GetInstance().m_LOMHistory.transform.Find("Close"));
		CloseToTown(lobby);
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().transform.childCount == 8), "a screen stayed open over the Town");
		ysolde.OverlordRank = 0;
		foreach (ItemRecord piece in armour)
			piece.EquipCid = ysolde.Characters[0].Cid;
		me.OverlordRank = rank;
		me.OverlordPlays = plays;
		hero.Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
	}
}
