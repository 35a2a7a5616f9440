using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class MissionTests
{
	readonly GameSession session;

	public MissionTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>The dungeon button walks the hero to the gate, then the scenario tile opens the stage map
	/// on the world the player's clears have reached.</summary>
	internal static MissionControl OpenStageMap(string world = "Training Grounds")
	{
		GameSession.WalkTo(SideBtnControl.GetInstance().DungeonBtn);
		ModeMainItemInfo tile = null;
		Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == CALRERO.MAIN_MODE_ITEM_TYPE.SCENARIO)) != null), "no scenario tile");
		Assert.Equal("Scenario", tile.TypeName.text);
		GameSession.Click(tile);
		Assert.True(GameSession.Until(() => MissionControl.GetInstance() != null), "no stage map");
		Assert.Equal(world, MissionControl.GetInstance().WorldMapName.text);
		return MissionControl.GetInstance();
	}

	/// <summary>A first touch on the world's first stage: when the world's levels are not on this device
	/// yet, the player downloads them and comes back to the stage map.</summary>
	internal static MissionControl TouchFirstStage(MissionControl map, string world = "Training Grounds")
	{
		GameSession.Click(map.CurrentPlate.MissionIconInfos[0]);
		PopupControl download = null;
		if (GameSession.Until(() => (download = Find<PopupControl>(p => p.Message == "This world's stages must be downloaded first. Download them now?")) != null, 20))
		{
			GameSession.Click(download.ConfirmButton);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Patcher"), "no download");
			Assert.True(GameSession.Until(InTown, 900), "the download did not come back to the Town");
			map = OpenStageMap(world);
		}
		return map;
	}

	/// <summary>A won stage's reward cards: the first is picked and confirmed, and the result shows.</summary>
	internal static CommonResult TakeFirstCard()
	{
		return Confirm(PickFirstCard());
	}

	/// <summary>A touch on a stage's Engage: the stage loads, its dummy is felled, the first card is taken
	/// and the result's Home goes back to the Town.</summary>
	internal static void WinStage(UIButton engage)
	{
		GameSession.Click(engage);
		Pawn dummy = null;
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"
			&& (dummy = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no dummy");
		dummy.takeDamage(dummy.stat.HP, GAME.GetInstance().Player, true);
		GameSession.Click(TakeFirstCard().transform.Find("BtnGroup/HomeBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading") && GameSession.Until(InTown, 900), "not back in the Town");
	}

	/// <summary>The first of a won stage's reward cards is picked: all turn over and the confirm shows.</summary>
	internal static ScenarioRewardControl PickFirstCard()
	{
		ScenarioRewardControl cards = null;
		Assert.True(GameSession.Until(() => (cards = Find<ScenarioRewardControl>()) != null && cards.bRunCardActive), "no reward cards");
		GameSession.Click(cards.Rewards[0].DoSelect.GetComponent<UIButton>());
		Assert.True(GameSession.Until(() => cards.ConfitmBtn.gameObject.activeInHierarchy));
		return cards;
	}

	/// <summary>The cards' confirm: a clear that raised the hero's level shows the level-up alarm first
	/// (seen is shown it), which the player touches away once its close opens; then the result shows.</summary>
	internal static CommonResult Confirm(ScenarioRewardControl cards, Action<LevelUpArlamInfo> seen = null)
	{
		GameSession.Click(cards.ConfitmBtn);
		CommonResult result = null;
		LevelUpArlamInfo alarm = null;
		Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null || (alarm = Find<LevelUpArlamInfo>()) != null), "no result");
		if (alarm != null)
		{
			seen?.Invoke(alarm);
			Assert.True(GameSession.Until(() => alarm.CloseBtn.isEnabled), "the level-up alarm stayed shut");
			GameSession.Click(alarm.CloseBtn);
			Assert.True(GameSession.Until(() => Find<LevelUpArlamInfo>() == null && (result = Find<CommonResult>()) != null), "no result");
		}
		return result;
	}

	/// <summary>A touch on the stage's icon opens its info once the server has told its tasks.</summary>
	internal static MissionPopupControl OpenStage(MissionControl map, int index)
	{
		GameSession.Click(map.CurrentPlate.MissionIconInfos[index]);
		Assert.True(GameSession.Until(() => MissionPopupControl.GetInstance() != null && MissionPopupControl.GetInstance().IsOpen), "no stage info");
		return MissionPopupControl.GetInstance();
	}

	/// <summary>The Town is loaded and its hero stands ready to walk to the gates.</summary>
	internal static bool InTown()
	{
		AnimateUI town = AnimateUI.GetInstance();
		return Engine.LoadedScene == "Town" && town != null && town.m_kHomeCharacter != null && town.m_kHomeCharacter.m_KAutoPC != null
			&& town.m_kHomeCharacter.m_KAutoPC.nav != null;
	}

	internal static void CloseToTown(MissionPopupControl info, MissionControl map)
	{
		GameSession.Click(info.CloseBtn);
		GameSession.Click(map.ReturnBtn);
		GameSession.Until(() => MissionControl.GetInstance() == null);
		GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
		Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the mode bridge stayed open");
	}

	[Fact]
	public void StageOneIsClearedPaidAndSweptFromTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		int gold = record.Gold, keys = record.Key, level = record.Characters[0].Level;
		long exp = record.Characters[0].Exp;

		MissionControl map = OpenStageMap();
		MissionIconInfo first = map.CurrentPlate.MissionIconInfos[0];
		Assert.Equal("1-1", first.StageIndex.text);
		Assert.False(map.CurrentPlate.MissionIconInfos[1].GetComponent<BoxCollider>().enabled);
		// World 1 is not cleared, so the next world's arrow keeps the map on it.
		GameSession.Click(map.NextWorldBtn);
		Assert.Equal("Training Grounds", map.WorldMapName.text);
		map = TouchFirstStage(map);
		MissionPopupControl info = OpenStage(map, 0);
		Assert.Equal("1-1 Dummy Yard", info.Title.text);
		Assert.Equal("1", info.EngagePrice.text);
		Assert.Equal("Defeat Training Dummy (0/1)", info.Task.transform.GetChild(0).GetComponent<MissionTaskInfo>().Content.text);

		// Start: a key is spent and the level is played; the stage is won when its dummy falls.
		GameSession.Click(info.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the stage did not load");
		Assert.Equal(keys - 1, record.Key);
		Pawn dummy = null;
		Assert.True(GameSession.Until(() => (dummy = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no dummy");
		dummy.takeDamage(dummy.stat.HP, GAME.GetInstance().Player, true);

		// The reward cards: one is picked, then the result shows what the server paid.
		ScenarioRewardControl cards = PickFirstCard();
		Assert.Equal("100 Gold", cards.Rewards[0].Name.text);
		// The cards not picked show the stage's best rewards for the hero's class.
		Assert.Equal(new[] { "Bronze Sword", "Leather Cap" }, new[] { cards.Rewards[1].Name.text, cards.Rewards[2].Name.text }.OrderBy(n => n));
		// The clear's 30 exp reach the next level (its EXP row): the level-up alarm shows before the result.
		long need = long.Parse(Data.GetInstance().GetExpData(level + 1)[0]);
		LevelUpArlamInfo alarm = null;
		CommonResult result = Confirm(cards, shown => alarm = shown);
		Assert.NotNull(alarm);
		Assert.Equal("Lv." + (level + 1), alarm.Level.text);
		Assert.Equal("Soul limit : " + level, alarm.BeforeSoulLimit.text);
		Assert.Equal("100", result.GainGoldLabel.text);
		Assert.Equal("30", result.GainExpLabel.text);
		Assert.Equal(gold + 100, record.Gold);
		Assert.Equal(new long[] { level + 1, exp + 30 - need }, new long[] { record.Characters[0].Level, record.Characters[0].Exp });
		Assert.Equal(level + 1, GAME.GetInstance().getSelectedCharacterInfo().nLevel);
		Assert.Equal(3, record.Stages[1].Rank);
		Assert.Equal(gold + 100, GAME.GetInstance().accountInfo.nGold);

		GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
		Assert.True(GameSession.Until(InTown, 900), "not back in the Town");

		// The cleared stage shows its three stars, opens the next one and can now be swept.
		map = OpenStageMap();
		Assert.Equal("scenario_rank02", map.CurrentPlate.MissionIconInfos[0].ClearGrade[2].spriteName);
		Assert.True(map.CurrentPlate.MissionIconInfos[1].GetComponent<BoxCollider>().enabled);
		info = OpenStage(map, 0);
		GameSession.Click(info.SweepBtn);
		Assert.True(map.MissionSweep.gameObject.activeSelf, "no sweep window");
		GameSession.Click(map.MissionSweep.SweepInfo.OnceSweepBtn);
		SweepRewardControl sweep = null;
		Assert.True(GameSession.Until(() => (sweep = Find<SweepRewardControl>()) != null), "no sweep result");
		Assert.Equal("Swept 1 times", sweep.Title.text);
		Assert.Equal("100", sweep.Gold.text);
		Assert.Equal(gold + 200, record.Gold);
		Assert.Equal(keys - 2, record.Key);
		GameSession.Click(sweep.CloseBtn);

		CloseToTown(info, map);
		PutBackLevel(record, level, exp);
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	/// <summary>
	/// A new device's new account (Novice, made on the nickname screen after a logout) clears stage
	/// 1-1 once: its exp reach level 2, which stage 1-2 asks, so 1-2's Engage is on without a replay
	/// and loads the stage. The shared account's device file comes back at the end.
	/// </summary>
	[Fact]
	public void ANewAccountClearsStageOneAndEntersStageTwoWithoutAReplay()
	{
		session.AsNewAccount("Novice", record =>
		{
			Assert.Equal(new long[] { 1, 0 }, new long[] { record.Characters[0].Level, record.Characters[0].Exp });

			WinStage(OpenStage(TouchFirstStage(OpenStageMap()), 0).EngageBtn);
			Assert.Equal(2, GAME.GetInstance().getSelectedCharacterInfo().nLevel);

			MissionPopupControl info = OpenStage(OpenStageMap(), 1);
			Assert.Equal("1-2 Old Gate", info.Title.text);
			Assert.True(info.EngageBtn.isEnabled, "stage 1-2's Engage is off");
			WinStage(info.EngageBtn);
			Assert.Equal(new[] { 1, 3 }, new[] { record.Stages[2].Count, record.Stages[2].Rank });
		});
	}

	/// <summary>Puts back the hero's level and exp on the record; the game's account refresh brings them,
	/// and the Town's hero info shows them.</summary>
	internal static void PutBackLevel(PlayerRecord record, int level, long exp)
	{
		record.Characters[0].Level = level;
		record.Characters[0].Exp = exp;
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		Assert.True(GameSession.Until(() => GAME.GetInstance().getSelectedCharacterInfo().nLevel == level
			&& GAME.GetInstance().getSelectedCharacterInfo().nExp == exp && Idle()), "the hero's level was not put back");
		GAME.GetInstance().ChangeStat();
	}

	/// <summary>A won stage 1-1's Restart shows the stage's info over the result; its start plays the
	/// stage again, with its dummy, where the hero rolls, and that one is won too.</summary>
	[Fact]
	public void AWonStageIsRestartedFromItsResult()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		Dictionary<int, StageRecord> stages = new Dictionary<int, StageRecord>(record.Stages);
		int lastStage = record.LastStageId, gold = record.Gold, keys = record.Key, level = record.Characters[0].Level;
		long exp = record.Characters[0].Exp;

		MissionControl map = TouchFirstStage(OpenStageMap());
		GameSession.Click(OpenStage(map, 0).EngageBtn);
		Pawn dummy = null;
		for (int play = 0; play < 2; play++)
		{
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the stage did not load");
			Pawn won = dummy;
			Assert.True(GameSession.Until(() => (dummy = Find<Pawn>(p => p.bNPC && p != won && p.stat.HP > 0)) != null
				&& GAME.GetInstance().Player != null), "no dummy");
			if (play == 1)
			{
				// The sixth skill button rolls: its SKILL row is used and the button cools down.
				BattleUIControl hud = null;
				Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "no HUD");
				Transform skillButton = hud.Button.transform.Find("skillButton6");
				skillButton.SendMessage("OnPress", true);
				skillButton.SendMessage("OnPress", false);
				Pawn hero = GAME.GetInstance().Player.GetComponent<Pawn>();
				Assert.True(hero.PlayerUi.ButtonInCooltime(5), "the roll was not used");
			}
			dummy.takeDamage(dummy.stat.HP, GAME.GetInstance().Player, true);
			CommonResult result = TakeFirstCard();
			if (play == 1)
			{
				GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
				break;
			}
			GameSession.Click(result.RestartBtn);
			MissionPopupControl info = null;
			Assert.True(GameSession.Until(() => result.MissionInfo != null && (info = result.MissionInfo.GetComponent<MissionPopupControl>()).IsOpen), "no stage info");
			Assert.Equal("1-1 Dummy Yard", info.Title.text);
			GameSession.Click(info.EngageBtn);
		}
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
		Assert.True(GameSession.Until(InTown, 900), "not back in the Town");
		Assert.Equal(keys - 2, record.Key);
		Assert.Equal(gold + 200, record.Gold);

		record.Stages.Clear();
		foreach (KeyValuePair<int, StageRecord> stage in stages)
			record.Stages.Add(stage.Key, stage.Value);
		record.LastStageId = lastStage;
		record.Gold = gold;
		record.Key = keys;
		record.Characters[0].Level = level;
		record.Characters[0].Exp = exp;
		Refresh(record, lastStage);
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	/// <summary>
	/// The Town's mission guide, shown on the Town's start once stage 1-2 is cleared (the server's
	/// record gives the clears; the game's refresh requests bring them, and a replay of stage 1-1
	/// comes back to a new Town), names stage 1-3 and goes to its info on the stage map.
	/// </summary>
	[Fact]
	public void TheTownsMissionGuideGoesToTheNextStage()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		Dictionary<int, StageRecord> stages = new Dictionary<int, StageRecord>(record.Stages);
		int lastStage = record.LastStageId, level = record.Characters[0].Level;
		long exp = record.Characters[0].Exp;
		for (int id = 1; id <= 2; id++)
			record.Stages[id] = new StageRecord { WorldId = 1, StageId = id, Rank = 3, Count = 1 };
		record.LastStageId = 2;
		Refresh(record, 2);

		MissionControl map = TouchFirstStage(OpenStageMap());
		WinStage(OpenStage(map, 0).EngageBtn);

		MissionGuideControl guide = AnimateUI.GetInstance().m_kDirectEffect;
		Assert.True(guide.gameObject.activeSelf, "no mission guide");
		Assert.Equal("Stage 1-3 Straw Field", guide.GuideBtn.title.text);
		Assert.True(GameSession.Until(GameSession.Idle));
		GameSession.Click(guide.GuideBtn);
		MissionPopupControl info = null;
		Assert.True(GameSession.Until(() => (map = MissionControl.GetInstance()) != null
			&& (info = MissionPopupControl.GetInstance()) != null && info.IsOpen), "stage 1-3 was not reached");
		Assert.Equal("Training Grounds", map.WorldMapName.text);
		Assert.Equal("1-3 Straw Field", info.Title.text);
		CloseToTown(info, map);

		record.Stages.Clear();
		foreach (KeyValuePair<int, StageRecord> stage in stages)
			record.Stages.Add(stage.Key, stage.Value);
		record.LastStageId = lastStage;
		record.Characters[0].Level = level;
		record.Characters[0].Exp = exp;
		Refresh(record, lastStage);
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	/// <summary>
	/// World 1 cleared with all its stars (through the record) opens both chapter boxes of the stage
	/// map's progress bar: each shows its DROP_BOX items and pays them once through the box's claim.
	/// </summary>
	[Fact]
	public void WorldOnesChapterBoxesPayTheirItemsOnce()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		int gold = record.Gold, stones = record.Items.Where(i => i.ItemId == 304000101).Sum(i => i.Count);
		Dictionary<int, int> counts = record.Items.ToDictionary(i => i.Seq, i => i.Count);
		using (new DungeonTests.WorldOneCleared(record))
		{
			// The map opens on world 2, which world 1's clears reached; its left arrow goes back.
			MissionControl map = OpenStageMap("Mossy Caves");
			GameSession.Click(map.transform.Find("PreWorld"));
			Assert.Equal("Training Grounds", map.WorldMapName.text);
			MissionClearRewardControl box = map.ClearReward;
			foreach (string chest in new[] { "Half", "All" })
			{
				GameSession.Click(map.transform.Find("Progress/" + chest));
				Assert.True(box.gameObject.activeSelf && box.RewardBtn.isEnabled);
				Assert.Equal("Claim", box.RewardBtn.title.text);
				string[] shown = box.AddItemComponent.GetComponentsInChildren<CommonResultItemCell>().Select(c => c.ItemName.text).ToArray();
				Assert.Equal(chest == "Half" ? 2 : 3, shown.Length);
				GameSession.Click(box.RewardBtn);
				CommonReward reward = null;
				Assert.True(GameSession.Until(() => (reward = Find<CommonReward>()) != null && Idle()), "no reward of " + chest);
				Assert.False(box.gameObject.activeSelf);
				Assert.Equal(shown, reward.ctrl.ItemList.Select(i => i.GetComponent<CommonResultItemCell>().ItemName.text).ToArray());
				GameSession.Click(reward.OkBtn);
				Assert.True(GameSession.Until(() => Find<CommonReward>() == null));
			}
			Assert.Equal(gold + 30000, record.Gold);
			Assert.Equal(stones + 15, record.Items.Where(i => i.ItemId == 304000101).Sum(i => i.Count));
			Assert.Equal(record.Gold, GAME.GetInstance().accountInfo.nGold);
			Assert.Equal(3, record.WorldRewards[1]);

			// A claimed box shows so and is not paid again.
			GameSession.Click(map.transform.Find("Progress/Half"));
			Assert.False(box.RewardBtn.isEnabled);
			Assert.Equal("Claimed", box.RewardBtn.title.text);
			GameSession.Click(box.transform.Find("Close"));
			GameSession.Click(map.ReturnBtn);
			Assert.True(GameSession.Until(() => MissionControl.GetInstance() == null));
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the mode bridge stayed open");

			record.WorldRewards.Remove(1);
			record.Gold = gold;
			record.Items.RemoveAll(i => !counts.ContainsKey(i.Seq));
			record.Items.ForEach(i => i.Count = counts[i.Seq]);
			UINetManager.GetInstance().OnRequestItemInfo(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID);
		}
		Assert.True(GameSession.Until(() => Idle() && GAME.GetInstance().accountInfo.nGold == gold));
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	/// <summary>The game's tutorial-end request, account refresh and background clear-info request
	/// bring the record's clears and the hero's level and exp to the client (the Town's hero info shows them).</summary>
	static void Refresh(PlayerRecord record, int lastStage)
	{
		UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		UINetManager.GetInstance().OnRequestMissionModeInfoDumy(GAME.CurrentAID);
		MissionChecker clears = GAME.GetInstance().missionChecker;
		Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && clears.LastClearStageID == lastStage
			&& GAME.GetInstance().getSelectedCharacterInfo().nLevel == record.Characters[0].Level
			&& GAME.GetInstance().getSelectedCharacterInfo().nExp == record.Characters[0].Exp
			&& clears.StageClearCnt == record.Stages.Values.Count(s => s.Rank > 0)));
		GAME.GetInstance().ChangeStat();
	}
}
