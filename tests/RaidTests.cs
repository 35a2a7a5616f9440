using System;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class RaidTests
{
	readonly GameSession session;

	public RaidTests(GameSession session)
	{
		this.session = session;
	}

	static bool InTown()
	{
		AnimateUI town = AnimateUI.GetInstance();
		return Engine.LoadedScene == "Town" && town != null && town.m_kHomeCharacter != null && town.m_kHomeCharacter.m_KAutoPC != null;
	}

	/// <summary>The raid bridge's cell of the first raid on the tab shown, once the server has listed it.</summary>
	static RaidinfoItemCtrl FirstRaid()
	{
		RaidinfoItemCtrl cell = null;
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Raid != null && (cell = Find<RaidinfoItemCtrl>(x => x.gameObject.activeInHierarchy && x.FinderName.text != "")) != null), "no raid listed");
		return cell;
	}

	[Fact]
	public void TheRaidScreenOpensFromTheDungeonGateAndItsCloseGoesBackToTheGate()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		// The raid tile opens at level 10 once world 1 is cleared.
		using (new DungeonTests.WorldOneCleared(session.Record))
		{
			GameSession.WalkTo(SideBtnControl.GetInstance().DungeonBtn);
			ModeMainItemInfo tile = null;
			Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.RAID)) != null), "no raid tile");
			Assert.False(tile.Lock.enabled, "the raid tile is locked");
			GameSession.Click(tile);
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Raid != null && AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().IsRaidListComplate()), "no raid screen");

			// Its close takes the player back to the gate, whose tiles take touches again.
			Transform close = AnimateUI.GetInstance().Raid.transform.Find("Close");
			Assert.True(close != null, "the raid screen has no close button");
			GameSession.Click(close);
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Raid == null), "the raid screen stayed open");
			Assert.True(ModeBridgeControl.GetInstance() != null, "the gate is gone");
			Assert.True(ModeBridgeControl.GetInstance().ColliderState, "the gate's tiles take no touch");
			Assert.Equal(CALRERO.PLAY_SUB_MODE.NONE, GAME.GetInstance().playSubMode);
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the gate stayed open");
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void ARaidBossFoundAfterAStageIsJoinedKilledRewardedAndItsRecordShown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		CharacterRecord hero = record.Character(0);
		// Boss raids open at level 10, after the tutorial and once world 1's ten stages are cleared,
		// as the server's record says (the game's own requests end the tutorial and fetch the clears);
		// they go at the end.
		DungeonTests.WorldOneCleared world1 = new DungeonTests.WorldOneCleared(record);

		// World 2's first stage is played from the world map: its end rolls the ogre raid's
		// appearance, which the result shows before the Town.
		CommonResult stage = WorldTwoTests.PlayFirstStage();
		Assert.True(GameSession.Until(() => GAME.GetInstance().IsRaidStart), "no raid boss appeared");
		Assert.Equal(1, GAME.GetInstance().RaidID);
		Assert.Equal("Cave Ogre", WorldTwoTests.HomeThroughRaidBoss(stage));
		int gold = record.Gold;
		long exp = hero.Exp;

		// The dungeon bridge's raid tile lists it; its join button shows the boss, whose enter loads the raid.
		GameSession.WalkTo(SideBtnControl.GetInstance().DungeonBtn);
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.RAID)) != null), "no raid tile");
		GameSession.Click(tile);
		RaidinfoItemCtrl cell = FirstRaid();
		Assert.Equal(GameSession.PlayerName, cell.FinderName.text);
		Assert.Equal("1000", cell.RemainHP.text);
		GameSession.Click(cell.JoinBtn);
		RaidJoinCtrl join = null;
		Assert.True(GameSession.Until(() => (join = Find<RaidJoinCtrl>()) != null && join.RemainHP.text != ""), "no raid join");
		Assert.Equal("Cave Ogre", join.BossName.text);
		Assert.Equal("1000", join.RemainHP.text);
		GameSession.Click(join.JoinBtn.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Raid_01", 900), "the raid did not load");

		// The boss comes with the raid's HP left; its fall ends the raid and its result shows the record.
		Pawn boss = null;
		Assert.True(GameSession.Until(() => (boss = Find<Pawn>(p => p.bNPC && p.IsRaidBoss)) != null && GAME.GetInstance().Player != null, 900), "no raid boss");
		Assert.Equal(1000, boss.stat.HP);
		boss.takeDamage(boss.stat.HP, GAME.GetInstance().Player, true);
		RaidHistoryCtrl result = null;
		Assert.True(GameSession.Until(() => (result = Find<RaidHistoryCtrl>(r => r.ForIngame)) != null && result.RaidHistoryGrid.transform.childCount == 1, 900), "no raid result");
		Assert.Equal("Cave Ogre", result.BossName.text);
		Assert.Equal("Ended", result.RemainTime.text);
		Assert.True(result.Complete_Check.activeSelf, "the raid is not cleared");
		RaidHistoryCellCtrl joiner = result.RaidHistoryGrid.transform.GetChild(0).GetComponent<RaidHistoryCellCtrl>();
		Assert.Equal(GameSession.PlayerName, joiner.Name.text);
		Assert.Equal("1,000", joiner.Demage.text);
		Assert.Equal(exp + 300, hero.Exp);

		// Back in the Town the raid bridge opens again, with no raid open; the reward tab pays the
		// cleared raid's gold once.
		GameSession.Click(result.transform.Find("Close"));
		Assert.True(GameSession.Until(() => InTown() && AnimateUI.GetInstance().Raid != null, 900), "not back at the raid bridge");
		RaidinfoCtrl bridge = AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>();
		Assert.True(GameSession.Until(() => bridge.IsRaidListComplate()), "no raid list");
		Assert.True(bridge.NoBoss.activeSelf, "the cleared raid is still open");
		bridge.OnClickCompleteTab();
		cell = FirstRaid();
		Assert.True(cell.RewardBtn.isEnabled, "no reward to take");
		GameSession.Click(cell.RewardBtn);
		Assert.True(GameSession.Until(() => Find<CommonReward>() != null), "no reward shown");
		Assert.Equal(gold + 2000, record.Gold);
		GameSession.Click(Find<CommonReward>().transform.Find("OkBtn"));
		Assert.True(GameSession.Until(() => Find<CommonReward>() == null), "the reward stayed open");

		// The raid's record from the list.
		cell = FirstRaid();
		GameSession.Click(cell.transform.Find("History"));
		RaidHistoryCtrl history = null;
		Assert.True(GameSession.Until(() => (history = Find<RaidHistoryCtrl>(r => !r.ForIngame)) != null && history.RaidHistoryGrid.transform.childCount == 1), "no raid record");
		Assert.Equal(GameSession.PlayerName, history.FinderName.text);
		Assert.Equal("Cleared", history.Complete.text);
		GameSession.Click(history.transform.Find("Close"));
		Assert.True(GameSession.Until(() => Find<RaidHistoryCtrl>() == null), "the record stayed open");

		GameSession.Click(AnimateUI.GetInstance().Raid.transform.Find("Close"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Raid == null), "the raid bridge stayed open");
		Assert.Equal(CALRERO.PLAY_SUB_MODE.NONE, GAME.GetInstance().playSubMode);
		world1.Dispose();
	}
}
