/*
 * Drives the running client through the Town's dungeon, arena and guild modes, checking both what
 * the screens show and what the server's record holds afterwards. Each test enters the Town, wraps
 * its work in WorldOneCleared so the modes unlock, changes the shared record, taps the client's
 * own buttons, and polls with GameSession.Until until the client and record agree. InTown and
 * OpenTile are the shared entry steps, and WorldOneCleared's constructor and Dispose bracket every
 * test's work. Every test puts back the record fields it changed, so the next test starts from the
 * same record and a client that shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>
/// Joined to the "Game" xUnit collection, so these tests run one at a time with the collection's
/// other classes rather than in parallel, all acting on the one client and record the session
/// holds.
/// </summary>
[Collection("Game")]
public class DungeonTests
{
	/// <summary>
	/// Shared by every test: the client scene, the web operations and the player's record; a test
	/// that leaves a change in the record passes it to the next test.
	/// </summary>
	readonly GameSession session;

	/// <summary>
	/// xUnit builds a new instance for each test and passes in the collection's session.
	/// </summary>
	public DungeonTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>The Town is loaded and its hero stands ready to walk to the gates.</summary>
	internal static bool InTown()
	{
		// May be null while a scene is loading, so each link of the chain is checked before the
		// next is read.
		AnimateUI town = AnimateUI.GetInstance();
		// The walking agent's nav is the last link checked; without it, WalkTo in OpenTile would
		// have no path to walk.
		return Engine.LoadedScene == "Town" && town != null && town.m_kHomeCharacter != null && town.m_kHomeCharacter.m_KAutoPC != null
			&& town.m_kHomeCharacter.m_KAutoPC.nav != null;
	}

	/// <summary>
	/// The server's record gives the hero world 1 cleared with three stars at level 10 (as ten won
	/// stages would); the game's tutorial-end request, account refresh and background clear-info
	/// request bring it to the client. Disposing it gives the record back its own stages and level.
	/// </summary>
	internal sealed class WorldOneCleared : IDisposable
	{
		/// <summary>
		/// The live record, changed in place; the saved copies below are what Dispose writes back
		/// into it.
		/// </summary>
		readonly PlayerRecord record;
		/// <summary>
		/// A new dictionary holding the same StageRecord objects, so stages 1 to 10 replaced below
		/// are still held here with their old values.
		/// </summary>
		readonly Dictionary<int, StageRecord> stages;
		/// <summary>
		/// Only Characters[0] is read and written, so the record needs at least one character.
		/// </summary>
		readonly int lastStage, level;
		/// <summary>
		/// Not changed here, but saved so Dispose can undo exp a test earns, such as the elite
		/// sweep's 200.
		/// </summary>
		readonly long exp;

		public WorldOneCleared(PlayerRecord record)
		{
			this.record = record;
			// Taken before the loop below overwrites keys 1 to 10.
			stages = new Dictionary<int, StageRecord>(record.Stages);
			lastStage = record.LastStageId;
			level = record.Characters[0].Level;
			exp = record.Characters[0].Exp;
			// Ten three-star clears of world 1; stages with higher ids are left as they were.
			for (int id = 1; id <= 10; id++)
				record.Stages[id] = new StageRecord { WorldId = 1, StageId = id, Rank = 3, Count = 1 };
			record.LastStageId = 10;
			// Raised but never lowered: a level 4 hero becomes 10, and a level 12 hero stays 12.
			record.Characters[0].Level = Math.Max(level, 10);
			// Waits for the client to see stage 10 as the last cleared stage.
			Refresh(10);
		}

		/// <summary>
		/// Sends three requests and then polls until the client's tutorial flag, last clear, level
		/// and clear count match the record; `stage` is the last clear stage id to wait for.
		/// </summary>
		void Refresh(int stage)
		{
			// Ends the tutorial on the client side; the wait below needs m_bTutorial to be true.
			UINetManager.GetInstance().OnRequestTutorialEnd(GAME.CurrentAID);
			UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
			UINetManager.GetInstance().OnRequestMissionModeInfoDumy(GAME.CurrentAID);
			MissionChecker clears = GAME.GetInstance().missionChecker;
			// The clear count counts every stage with a rank above 0: ten new three-star stages
			// plus any ranked stages above 10 make the total.
			Assert.True(GameSession.Until(() => GAME.GetInstance().m_bTutorial && clears.LastClearStageID == stage
				&& GAME.GetInstance().getSelectedCharacterInfo().nLevel == record.Characters[0].Level
				&& clears.StageClearCnt == record.Stages.Values.Count(s => s.Rank > 0)));
		}

		public void Dispose()
		{
			// Cleared and refilled rather than reassigned, because the field is readonly and the
			// record keeps this dictionary; stages added during the test are dropped too.
			record.Stages.Clear();
			foreach (KeyValuePair<int, StageRecord> stage in stages)
				record.Stages.Add(stage.Key, stage.Value);
			record.LastStageId = lastStage;
			record.Characters[0].Level = level;
			record.Characters[0].Exp = exp;
			// Also sends the gold, keys and other fields the test restored inside its using block,
			// since the account refresh carries them to the client.
			Refresh(lastStage);
		}
	}

	/// <summary>The dungeon (or arena) button walks the hero to the gate; the mode bridge shows the tile.</summary>
	static ModeMainItemInfo OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE mode, bool arena = false)
	{
		// WalkTo moves the Town hero to the side button before it is pressed; the arena button
		// leads to the expedition tile.
		GameSession.WalkTo(arena ? SideBtnControl.GetInstance().ArenaBtn : SideBtnControl.GetInstance().DungeonBtn);
		ModeMainItemInfo tile = null;
		// Polls until the mode bridge has built the tile for the wanted mode type.
		Assert.True(GameSession.Until(() => (tile = Find<ModeMainItemInfo>(t => t.ModeType == mode)) != null), "no tile " + mode);
		// A lock still shown means the unlock from WorldOneCleared has not reached the client.
		Assert.False(tile.Lock.enabled, mode + " is locked");
		return tile;
	}

	[Fact]
	public void EliteDungeonBossIsBeatenAndPaidFromTheTown()
	{
		session.EnterTown();
		// Must pass before WorldOneCleared, which sends its requests from the Town.
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		using (new WorldOneCleared(record))
		{
			// Saved after the unlock so the asserts below count only what this run changes.
			int gold = record.Gold, keys = record.Key;
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.ELITE));
			UIEliteDungeonLoby lobby = null;
			Assert.True(GameSession.Until(() => (lobby = Find<UIEliteDungeonLoby>()) != null && lobby.backBtnTitle.text == "Elite Dungeon"), "no elite lobby");
			// The lobby lists four boss icons; the first one is the boss this test plays.
			Assert.Equal(4, lobby.BossIconCtrl.ItemList.Count);
			// All three of the first boss's daily tries are still left.
			Assert.Equal("3/3", lobby.BossIconCtrl.ItemList[0].GetComponent<UIEliteDungeonBossIcon>().ClearCount.text);
			Assert.Equal("1", lobby.BotCtrl.PlayCost.text);
			Assert.Equal("Gold", lobby.BotCtrl.RewardExplain[0].text);

			// Start: a key and a try are spent and the boss's level is played; it is won when the boss falls.
			GameSession.Click(lobby.Startbtn);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the dungeon did not load");
			// The key is spent on the server when the level loads, before any fight.
			Assert.Equal(keys - 1, record.Key);
			// The try count is kept in the record's elite entry for dungeon 1.
			Assert.Equal(1, record.EliteDungeons[1].Count);
			Pawn boss = null;
			Assert.True(GameSession.Until(() => (boss = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no boss");
			// Damage equal to the boss's whole HP fells it at once, so the test does not fight it
			// out.
			boss.takeDamage(boss.stat.HP, GAME.GetInstance().Player, true);

			CommonResult result = null;
			Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null), "no result");
			// The result shows the same 1500 that the record gains below.
			Assert.Equal("1500", result.GainGoldLabel.text);
			Assert.Equal(gold + 1500, record.Gold);
			Assert.Equal(3, record.EliteDungeons[1].Rank);

			// A touch on the result goes back to the Town's elite lobby, which the player closes.
			Assert.True(GameSession.Until(() => result.MainbuttonCollider.enabled));
			GameSession.Click(result);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
			// The longer wait covers the loading scene's trip back to the Town.
			Assert.True(GameSession.Until(() => InTown() && (lobby = Find<UIEliteDungeonLoby>()) != null, 900), "not back in the elite lobby");
			// One of the three tries is now used.
			Assert.Equal("2/3", lobby.BossIconCtrl.ItemList[0].GetComponent<UIEliteDungeonBossIcon>().ClearCount.text);
			GameSession.Click(lobby.transform.Find("Close"));
			Assert.True(GameSession.Until(() => Find<UIEliteDungeonLoby>() == null), "the elite lobby stayed open");
		}
		// Checked after Dispose: the Town UI root must again hold exactly eight children, so a
		// window left open by the test fails here.
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void DarkRoadWaveIsBeatenWithItsBonusSoulAndPaidFromTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		using (new WorldOneCleared(record))
		{
			// The hero at level 15 (on both sides, as the party tests do), whose bonus soul is lent at it.
			int gold = record.Gold, keys = record.Key, level = record.Characters[0].Level;
			// Set in both places because the bonus card reads the client's level, not the
			// record's.
			record.Characters[0].Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = 15;
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.DARK));
			DarkDungeonControl road = null;
			Assert.True(GameSession.Until(() => (road = DarkDungeonControl.GetInstance()) != null), "no dark road");
			Assert.Equal("Road of Shadows", road.DungeonName.text);
			// Three of three tries are left before the run.
			Assert.Equal("3/3", road.PlayCount.text);

			// Start: a key and a try are spent; the run opens on its bonus card, whose soul's info the
			// player closes to let the wave come, and it is won when the wave is down.
			GameSession.Click(road.EngageBtn);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the dark road did not load");
			Assert.Equal(keys - 1, record.Key);
			Assert.Equal(1, record.DarkDungeons[1].Count);
			SoulInfoControl bonus = null;
			Assert.True(GameSession.Until(() => (bonus = Find<SoulInfoControl>()) != null), "no bonus card");
			// The bonus card shows the soul that the game's PicServiceCard names.
			Assert.Equal(GAME.GetInstance().PicServiceCard, bonus.SelectedSoul.nSoulID);
			// Lent at the hero's level 15, its skill strikes for its SKILL_LEVEL row of level 15.
			Assert.EndsWith(" for 240% of attack.", bonus.SkillAbility.SkillBasicInfos[0].Info.text);
			// Put back before the fight, so only the bonus card used level 15.
			record.Characters[0].Level = GAME.GetInstance().getSelectedCharacterInfo().nLevel = level;
			// Closing the soul's info lets the wave come.
			GameSession.Click(bonus.transform.Find("Dark"));
			Pawn dummy = null;
			Assert.True(GameSession.Until(() => (dummy = Find<Pawn>(p => p.bNPC)) != null), "no wave");
			// One damage call with the pawn's whole HP ends the wave.
			dummy.takeDamage(dummy.stat.HP, GAME.GetInstance().Player, true);

			CommonResult result = null;
			Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null), "no result");
			// The dark road pays 2000 gold, shown on the result and added to the record.
			Assert.Equal("2000", result.GainGoldLabel.text);
			Assert.Equal(gold + 2000, record.Gold);
			Assert.Equal(3, record.DarkDungeons[1].Rank);

			// A touch on the result goes back to the Town's dark road, which the player closes.
			Assert.True(GameSession.Until(() => result.MainbuttonCollider.enabled));
			GameSession.Click(result);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
			// Waits through the loading scene back to the Town with the dark road window open
			// again.
			Assert.True(GameSession.Until(() => InTown() && (road = DarkDungeonControl.GetInstance()) != null, 900), "not back on the dark road");
			Assert.Equal("2/3", road.PlayCount.text);
			GameSession.Click(road.transform.Find("Close"));
			// The mode bridge stays open under the road window and is closed separately.
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => DarkDungeonControl.GetInstance() == null && ModeBridgeControl.GetInstance() == null), "the dark road stayed open");
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void ThreeStarDarkRoadIsSweptForAKeyAndPaidFromTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		StageRecord played;
		// Saved so the entry can be put back or removed after the sweep.
		bool wasPlayed = record.DarkDungeons.TryGetValue(1, out played);
		// A three-star clear with no tries used, which is the state a sweep is checked against
		// here.
		record.DarkDungeons[1] = new StageRecord { WorldId = 1, StageId = 1, Rank = 3 };
		using (new WorldOneCleared(record))
		{
			int gold = record.Gold, keys = record.Key;
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.DARK));
			DarkDungeonControl road = null;
			Assert.True(GameSession.Until(() => (road = DarkDungeonControl.GetInstance()) != null), "no dark road");
			// Opens the sweep window that the road holds as SweepControl.
			GameSession.Click(road.transform.Find("Sweep"));
			MissionSweepControl sweep = road.SweepControl;
			// One sweep costs one key.
			Assert.Equal("1", sweep.SweepInfo.OnceNeedKey.text);

			// One run: a key and a try are spent and the clear's gold is paid.
			GameSession.Click(sweep.SweepInfo.OnceSweepBtn);
			SweepRewardControl reward = null;
			Assert.True(GameSession.Until(() => (reward = Find<SweepRewardControl>()) != null), "no sweep result");
			Assert.Equal("2000", reward.Gold.text);
			// Gold, keys and the try count are compared in one array so a failure shows all three.
			Assert.Equal(new[] { gold + 2000, keys - 1, 1 }, new[] { record.Gold, record.Key, record.DarkDungeons[1].Count });
			// Unity's overloaded equality makes a destroyed component compare equal to null, so
			// this confirms the sweep window was destroyed.
			Assert.True(sweep == null, "the sweep window stayed open");
			Assert.Equal("2/3", road.PlayCount.text);

			GameSession.Click(reward.CloseBtn);
			GameSession.Click(road.transform.Find("Close"));
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => DarkDungeonControl.GetInstance() == null && ModeBridgeControl.GetInstance() == null), "the dark road stayed open");
			// Restored inside the using block so that WorldOneCleared's Dispose refresh sends
			// these values to the client.
			record.Gold = gold;
			record.Key = keys;
			if (wasPlayed)
				record.DarkDungeons[1] = played;
			else
				record.DarkDungeons.Remove(1);
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void ThreeStarEliteDungeonIsSweptForAKeyAndPaidFromTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		StageRecord played;
		bool wasPlayed = record.EliteDungeons.TryGetValue(1, out played);
		// Same three-star setup as the dark road sweep, for elite dungeon 1.
		record.EliteDungeons[1] = new StageRecord { WorldId = 1, StageId = 1, Rank = 3 };
		using (new WorldOneCleared(record))
		{
			int gold = record.Gold, keys = record.Key;
			// Saved here only to check the 200 exp the sweep pays; WorldOneCleared restores it on
			// Dispose.
			long exp = record.Characters[0].Exp;
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.ELITE));
			UIEliteDungeonLoby lobby = null;
			Assert.True(GameSession.Until(() => (lobby = Find<UIEliteDungeonLoby>()) != null && lobby.backBtnTitle.text == "Elite Dungeon"), "no elite lobby");
			// Selects the first boss, since the sweep acts on the selected boss.
			GameSession.Click(lobby.BossIconCtrl.ItemList[0].GetComponent<UIEliteDungeonBossIcon>());
			GameSession.Click(lobby.SweepBtn);
			MissionSweepControl sweep = lobby.SweepControl;
			// The sweep window's text names the three-star precondition.
			Assert.Equal("Sweeping a three-star elite dungeon pays its rewards at once.", sweep.Description.text);
			Assert.Equal("1", sweep.SweepInfo.OnceNeedKey.text);

			// One run: a key and a try are spent and the clear's gold and exp are paid.
			GameSession.Click(sweep.SweepInfo.OnceSweepBtn);
			SweepRewardControl reward = null;
			Assert.True(GameSession.Until(() => (reward = Find<SweepRewardControl>()) != null), "no sweep result");
			Assert.Equal("1500", reward.Gold.text);
			// A long array, because Exp is a long; gold, keys, tries and exp are checked together.
			Assert.Equal(new long[] { gold + 1500, keys - 1, 1, exp + 200 }, new long[] { record.Gold, record.Key, record.EliteDungeons[1].Count, record.Characters[0].Exp });
			Assert.True(sweep == null, "the sweep window stayed open");
			// The selected boss's icon shows one try used.
			Assert.Equal("2/3", lobby.BossIconCtrl.ItemList[0].GetComponent<UIEliteDungeonBossIcon>().ClearCount.text);

			GameSession.Click(reward.CloseBtn);
			GameSession.Click(lobby.transform.Find("Close"));
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => Find<UIEliteDungeonLoby>() == null && ModeBridgeControl.GetInstance() == null), "the elite lobby stayed open");
			// Exp is not reset here; Dispose puts back the value saved when the unlock began.
			record.Gold = gold;
			record.Key = keys;
			if (wasPlayed)
				record.EliteDungeons[1] = played;
			else
				record.EliteDungeons.Remove(1);
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void DailyResetGivesBackTheDarkRoadsTriesAndCountsALoginDay()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		StageRecord road;
		bool played = record.DarkDungeons.TryGetValue(1, out road);
		// Saved so the day counters the reset raises can be put back.
		int loginDay = record.LoginDay, attendance = record.AttendCount;
		// Count 3 marks all three of the day's tries as used.
		record.DarkDungeons[1] = new StageRecord { WorldId = 1, StageId = 1, Count = 3 };
		using (new WorldOneCleared(record))
		{
			MissionChecker checker = GAME.GetInstance().missionChecker;
			// The client has the used tries from the unlock's clear-info request.
			Assert.Equal(3, checker.DarkDungeonInfoDic[1].nEngageCnt);

			// Yesterday's record; the game's own reset timer fires (GAME.CheckTime's Invoke).
			record.Day = record.Day.AddDays(-1);
			// Unity's Invoke runs the named method on this component after the given delay, here 0
			// seconds, so it runs on a later frame.
			GAME.GetInstance().Invoke("OnTimePass", 0);
			// Both the login day count and the used tries must change for the new day to count as
			// seen.
			Assert.True(GameSession.Until(() => GAME.GetInstance().m_ILoginCount == loginDay + 1 && checker.DarkDungeonInfoDic[1].nEngageCnt == 0), "no new day");
			// The reset also adds one attendance.
			Assert.Equal(attendance + 1, record.AttendCount);

			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.DARK));
			DarkDungeonControl dark = null;
			Assert.True(GameSession.Until(() => (dark = DarkDungeonControl.GetInstance()) != null), "no dark road");
			// All three tries are back after the reset.
			Assert.Equal("3/3", dark.PlayCount.text);
			GameSession.Click(dark.transform.Find("Close"));
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => DarkDungeonControl.GetInstance() == null && ModeBridgeControl.GetInstance() == null), "the dark road stayed open");

			// The record's day is left as moved; only these counters and the dungeon entry are put
			// back.
			record.LoginDay = loginDay;
			record.AttendCount = attendance;
			if (played)
				record.DarkDungeons[1] = road;
			else
				record.DarkDungeons.Remove(1);
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void GoldExpeditionStageIsWonAgainstTheMirrorTeamAndPaidFromTheTown()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		using (new WorldOneCleared(record))
		{
			// Tickets, expedition points and crystals are saved; cash is put back below.
			int tickets = record.Ticket, points = record.Point("expedition_point"), cash = record.Cash;
			// The stage's enemy was fought before and is left with hit points for a few hits.
			record.Expedition.EnemyHp = 300;
			// The hero wears its legendary weapon (Dawnbreaker), which the war point counts; the
			// client's own stats of the hero at its level come from the same rules.
			CharacterRecord character = record.Characters[0];
			// A hero with no legendary weapon gets one added and removed after the test, marked by
			// `lent`.
			UltimateRecord legend = record.Ultimates.FirstOrDefault(u => u.Cid == character.Cid);
			// `worn` keeps whether an existing weapon was equipped, so it can be put back.
			bool lent = legend == null, worn = legend != null && legend.Equipped;
			if (lent)
				record.Ultimates.Add(legend = new UltimateRecord { Seq = record.NextSeq(), BaseId = 401000101, ItemId = 401000101, Cid = character.Cid, ClassType = character.Class });
			legend.Equipped = true;
			UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
			// Waits until the client's hero has the legendary weapon equipped.
			Assert.True(GameSession.Until(() => GameSession.Idle() && GAME.GetInstance().getSelectedCharacterInfo().GetEquipGodWeapon() != null));
			// Recomputes the client's stats with the weapon, so `own` below includes it.
			GAME.GetInstance().ChangeStat();
			// Class is 1-based while CharStat is indexed from 0, so class 1 reads slot 0.
			STAT own = GAME.GetInstance().GetComponent<CharStatManager>().CharStat[character.Class - 1];
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION, true));
			UIExpeditionLoby lobby = null;
			Assert.True(GameSession.Until(() => (lobby = Find<UIExpeditionLoby>()) != null && lobby.TitleLabel.text == "Gold Expedition"), "no expedition lobby");
			// The lobby sends the team when it opens; the record's first group slot then holds the
			// hero.
			Assert.True(GameSession.Until(() => record.Expedition.Group[0] == GAME.GetInstance().getSelectedCharacterInfo().nCID), "the team was not sent");
			UIExpeditionStageIcon first = lobby.StageIcon[0].GetComponent<UIExpeditionStageIcon>();
			// The first of fifteen stages is the open one.
			Assert.Equal("1 / 15", first.StageNum.text);

			// The open stage shows its enemy team, a mirror of the hero, and starts for its ticket.
			GameSession.Click(first);
			UIExpeditionStageInfo stage = lobby.GetComponentInChildren<UIExpeditionStageInfo>();
			Assert.True(GameSession.Until(() => stage.Ctrl.ItemList.Count == 1), "no stage info");
			Assert.Equal("1 / 15 Stage", stage.StageTitle.text);
			// The enemy team takes the player's name with an added apostrophe.
			Assert.Equal("Enemy team - " + GameSession.PlayerName + "'", stage.ListTitle.text);
			// The stage's boosts (BOOSTER_GROUP): the attack and heal boosts are chosen and paid at the start.
			Assert.Equal("Attack +10%", stage.FunctionTitle[0].text);
			Assert.Equal("Heal 30% HP", stage.FunctionTitle[2].text);
			Assert.Equal("30", stage.FuncCoin[2].text);
			Assert.Equal("icon_ruby_mini", stage.FuncPriceIcon[2].spriteName);
			// Boost1 and Boost3 are the buttons for boosts 0 and 2; FuncChecker shows which are
			// chosen.
			GameSession.Click(stage.transform.Find("Boost1"));
			GameSession.Click(stage.transform.Find("Boost3"));
			Assert.True(stage.FuncChecker[0].enabled && !stage.FuncChecker[1].enabled && stage.FuncChecker[2].enabled);
			// Closed and opened again, the stage's info starts with no boost chosen; they are chosen again.
			GameSession.Click(stage.transform.Find("Close"));
			GameSession.Click(first);
			// Reopening the stage clears both chosen boosts.
			Assert.True(GameSession.Until(() => !stage.FuncChecker[0].enabled && !stage.FuncChecker[2].enabled && GameSession.Idle()), "the boosts stayed chosen");
			GameSession.Click(stage.transform.Find("Boost1"));
			GameSession.Click(stage.transform.Find("Boost3"));
			Assert.True(stage.FuncChecker[0].enabled && !stage.FuncChecker[1].enabled && stage.FuncChecker[2].enabled);
			// Starting charges the ticket and the crystals for the chosen boosts.
			GameSession.Click(stage.transform.Find("Start"));
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Expedition_01"), "no arena");
			Assert.Equal(tickets - 1, record.Ticket);
			// The two chosen boosts cost 50 crystals together, the heal boost's 30 among them.
			Assert.Equal(cash - 50, record.Cash);
			ExpeditionMgr fight = ExpeditionMgr.GetInstance();
			Assert.True(GameSession.Until(() => fight.EnemyPlayer != null && fight.EnemyPlayer.pawn != null), "no enemy");
			// The second fighter's name label shows the mirror's name.
			Assert.Equal(GameSession.PlayerName + "'", fight.battle1vs1UserControl[1].Name.text);
			// The count down and the camera walk; the mirror, with the hero's gear, strikes the hero past
			// its defence, and the hero's attacks, held, fell it.
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "the fight did not open");
			Pawn enemy = fight.EnemyPlayer.pawn, hero = fight.myPlayer.pawn;
			// The mirror copies the hero's attack, defence and max HP, but starts at the 300 HP
			// set in the record.
			Assert.Equal(new[] { own.ATTACK_MIN, own.ATTACK_MAX, own.DEFENCE_POINT, own.HPMax, 300 },
				new[] { enemy.stat.ATTACK_MIN, enemy.stat.ATTACK_MAX, enemy.stat.DEFENCE_POINT, enemy.stat.HPMax, enemy.stat.HP });
			int heroHp = hero.stat.HP;
			Assert.True(GameSession.Until(() => hero.stat.HP < heroHp), "the enemy did not strike");
			// A strike of more than 1 shows damage got past the hero's defence.
			Assert.True(heroHp - hero.stat.HP > 1, "a strike of " + (heroHp - hero.stat.HP));
			hud.Attack.SendMessage("OnPress", true);
			List<int> hits = new List<int>();
			// Held attack for up to 600 steps of 0.1 s, 60 seconds of game time; it stops once the
			// enemy's HP reaches 0.
			for (int hp = enemy.stat.HP, frame = 0; hp > 0 && frame < 600; hp = enemy.stat.HP, frame++)
			{
				Engine.Step(0.1f);
				if (enemy.stat.HP < hp)
					hits.Add(hp - enemy.stat.HP);
			}
			hud.Attack.SendMessage("OnPress", false);
			Assert.Equal(0, enemy.stat.HP);
			// Every hit must do more than 1 damage.
			Assert.All(hits, hit => Assert.True(hit > 1));

			CommonResult result = null;
			Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null), "no result");
			Assert.Equal("Victory", result.WinTitleLabel.text);
			// Winning stage 1 raises the cleared stage count to 1 and pays 60 expedition points.
			Assert.Equal(1, record.Expedition.ClearStage);
			Assert.Equal(points + 60, record.Point("expedition_point"));

			// Back to the Town's expedition lobby, where stage 2 is open now; the player leaves it.
			GameSession.Click(result.transform.Find("BtnGroup/MapBtn"));
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
			// The lobby now opens at stage 2.
			Assert.True(GameSession.Until(() => InTown() && (lobby = Find<UIExpeditionLoby>()) != null && lobby.CurDungeonId == 2, 900), "not back in the expedition lobby");
			GameSession.Click(lobby.transform.Find("Back"));
			Assert.True(GameSession.Until(() => Find<UIExpeditionLoby>() == null), "the expedition stayed open");
			record.Cash = cash;
			if (lent)
				record.Ultimates.Remove(legend);
			// Has no lasting effect when the weapon was removed, since that object is no longer in
			// the record.
			legend.Equipped = worn;
			UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
			// Waits until the client's equipped legendary weapon matches the saved `worn` state.
			Assert.True(GameSession.Until(() => GameSession.Idle() && (GAME.GetInstance().getSelectedCharacterInfo().GetEquipGodWeapon() != null) == worn));
			// Recomputes stats so later tests see them without the lent weapon.
			GAME.GetInstance().ChangeStat();
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void GoldExpeditionStartsOverFromTheLobby()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		ExpeditionRecord run = record.Expedition;
		// The run's fields are saved before the unlock and put back in the finally block below.
		int clear = run.ClearStage, resets = run.Resets, enemyHp = run.EnemyHp, tickets = record.Ticket;
		// A copy of the HP map, since the live map is changed.
		Dictionary<long, int> hp = new Dictionary<long, int>(run.Hp);
		using (new WorldOneCleared(record))
		{
			// The finally block puts the run back even when an assert fails, before
			// WorldOneCleared's Dispose refresh.
			try
			{
				// Three stages cleared, the hero hurt and the fourth stage's enemy touched.
				run.ClearStage = 3;
				run.Resets = 0;
				run.EnemyHp = 5;
				// The hero's run HP is set to 1; the lobby should show it.
				run.Hp[record.Characters[0].Cid] = 1;
				GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION, true));
				UIExpeditionLoby lobby = null;
				// Three cleared stages put the lobby at stage 4.
				Assert.True(GameSession.Until(() => (lobby = Find<UIExpeditionLoby>()) != null && lobby.CurDungeonId == 4), "no expedition lobby at stage 4");
				Assert.Equal(1, lobby.CharInfoArray[0].nCurHp);
				// The colored text shows one start over left out of one.
				Assert.Equal("[ffc300]1[f0dcc8]/1[-]", lobby.ResetBtnCost.text);

				GameSession.Click(lobby.ResetBtn);
				PopupControl confirm = null;
				// Polls for the confirmation popup by its message text.
				Assert.True(GameSession.Until(() => (confirm = Find<PopupControl>(p => p.Message == "Start the expedition over from the first stage?")) != null), "no start over question");
				GameSession.Click(confirm.ConfirmButton);
				Assert.True(GameSession.Until(() => lobby.CurDungeonId == 1), "the lobby did not start over");
				// Starting over clears the stage count, HP map and enemy HP, and adds one used
				// reset.
				Assert.Equal(0, run.ClearStage);
				Assert.Equal(1, run.Resets);
				Assert.Empty(run.Hp);
				// -1 is also the value GoldExpeditionStageLostOffersTheRetry sets for a fresh
				// first stage.
				Assert.Equal(-1, run.EnemyHp);
				// Starting over costs no ticket.
				Assert.Equal(tickets, record.Ticket);
				// The lobby shows stage 1 open, the hero whole and no start over left today.
				UIExpeditionStageIcon first = lobby.StageIcon[0].GetComponent<UIExpeditionStageIcon>();
				Assert.Equal("1 / 15", first.StageNum.text);
				Assert.False(first.StageLock.enabled);
				Assert.False(first.ClearCheck.enabled);
				// With the HP map empty, the hero shows full HP.
				Assert.Equal(lobby.CharInfoArray[0].nMaxHp, lobby.CharInfoArray[0].nCurHp);
				Assert.Equal("[ffc300]0[f0dcc8]/1[-]", lobby.ResetBtnCost.text);
				// No reset is left today, so the button is disabled.
				Assert.False(lobby.ResetBtn.isEnabled);
				GameSession.Click(lobby.transform.Find("Back"));
				// Going back from the lobby leaves the mode bridge open; it is closed next.
				Assert.True(GameSession.Until(() => Find<UIExpeditionLoby>() == null && ModeBridgeControl.GetInstance() != null), "the expedition stayed open");
				GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
				Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
			}
			finally
			{
				run.ClearStage = clear;
				run.Resets = resets;
				run.EnemyHp = enemyHp;
				run.Hp.Clear();
				foreach (KeyValuePair<long, int> pair in hp)
					run.Hp.Add(pair.Key, pair.Value);
			}
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	/// <summary>
	/// The hero, down to its last hit point, falls to the mirror in the first stage: the failure
	/// result names the stage and offers the retry under its label.
	/// </summary>
	[Fact]
	public void GoldExpeditionStageLostOffersTheRetry()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		PlayerRecord record = session.Record;
		ExpeditionRecord run = record.Expedition;
		// Tickets and cash are saved too, since the retry part below sets them to 0 and 29.
		int clear = run.ClearStage, enemyHp = run.EnemyHp, tickets = record.Ticket, cash = record.Cash;
		Dictionary<long, int> hp = new Dictionary<long, int>(run.Hp);
		using (new WorldOneCleared(record))
		{
			try
			{
				run.ClearStage = 0;
				run.EnemyHp = -1;
				// An empty HP map means the hero starts the stage with full HP.
				run.Hp.Clear();
				GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION, true));
				UIExpeditionLoby lobby = null;
				Assert.True(GameSession.Until(() => (lobby = Find<UIExpeditionLoby>()) != null && lobby.CurDungeonId == 1), "no expedition lobby");
				GameSession.Click(lobby.StageIcon[0].GetComponent<UIExpeditionStageIcon>());
				UIExpeditionStageInfo stage = lobby.GetComponentInChildren<UIExpeditionStageInfo>();
				Assert.True(GameSession.Until(() => stage.Ctrl.ItemList.Count == 1), "no stage info");
				GameSession.Click(stage.transform.Find("Start"));
				ExpeditionMgr fight = null;
				Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Expedition_01" && (fight = ExpeditionMgr.GetInstance()) != null
					&& fight.myPlayer != null && fight.myPlayer.pawn != null && fight.EnemyPlayer != null && fight.EnemyPlayer.pawn != null), "no fight");
				Pawn hero = fight.myPlayer.pawn;
				// At 1 HP, any strike from the mirror fells the hero.
				hero.stat.HP = 1;
				Assert.True(GameSession.Until(() => hero.bDied, 900), "the hero did not fall");

				CommonResult result = null;
				// The failure result shows the expedition's retry button and the "Failed" label.
				Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null && result.ExpeditionRestart.activeSelf
					&& result.Faillabel.text == "Failed" && GameSession.Idle()), "no failure");
				Assert.Equal("[f0dcc8]1 / 15 Stage", result.FaillClearTime.text);
				UIButton retry = result.ExpeditionRestart.GetComponent<UIButton>();
				Assert.Equal("Retry", retry.title.text);
				// The fallen hero's run HP is recorded as 0.
				Assert.Equal(0, run.Hp[record.Characters[0].Cid]);

				// Retry opens the stage's info over the result. With no ticket, Start offers the ticket shop
				// and the level stays; a crystal short of the heal boost's 30, the boost offers the crystal
				// shop and stays off; nothing is spent.
				GameSession.Click(retry);
				// The stage info opens under the result's parent, not the lobby.
				Assert.True(GameSession.Until(() => (stage = result.transform.parent.GetComponentInChildren<UIExpeditionStageInfo>()) != null
					&& stage.Ctrl.ItemList.Count == 1 && GameSession.Idle()), "no stage info");
				Assert.Equal("1 / 15 Stage", stage.StageTitle.text);
				record.Ticket = 0;
				// 29 crystals is one short of the heal boost's 30.
				record.Cash = 29;
				UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
				// The client's nPvpPoint is compared with the ticket count here.
				Assert.True(GameSession.Until(() => GameSession.Idle() && GAME.GetInstance().accountInfo.nPvpPoint == 0 && GAME.GetInstance().accountInfo.nCash == 29));
				GameSession.Click(stage.transform.Find("Start"));
				PopupControl shortage = null;
				// With no ticket, Start opens the shop question instead of the fight.
				Assert.True(GameSession.Until(() => (shortage = Find<PopupControl>(p => p.Message == "Not enough tickets. Go to the shop?")) != null), "no ticket shortage");
				GameSession.Click(shortage.CancelButton);
				GameSession.Click(stage.transform.Find("Boost3"));
				// With too few crystals, choosing the heal boost opens the crystal shop question.
				Assert.True(GameSession.Until(() => (shortage = Find<PopupControl>(p => p.Message == "You do not have enough crystals. Go to the shop?")) != null), "no crystal shortage");
				GameSession.Click(shortage.CancelButton);
				Assert.True(GameSession.Until(() => Find<PopupControl>() == null && GameSession.Idle()), "a shortage stayed open");
				Assert.False(stage.FuncChecker[2].enabled);
				// The scene did not change, so no stage was started.
				Assert.Equal("Level_Expedition_01", Engine.LoadedScene);
				// Nothing was spent on either refused action.
				Assert.Equal(new[] { 0, 29 }, new[] { record.Ticket, record.Cash });
				record.Ticket = tickets;
				record.Cash = cash;
				UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
				// Tickets and cash are put back and shown on the client before the real restart.
				Assert.True(GameSession.Until(() => GameSession.Idle() && GAME.GetInstance().accountInfo.nPvpPoint == tickets && GAME.GetInstance().accountInfo.nCash == cash));

				// The fallen hero starts the stage again with the heal boost.
				GameSession.Click(stage.transform.Find("Start"));
				PopupControl noHealth = null;
				// With 0 HP and no heal boost, Start is refused with this popup.
				Assert.True(GameSession.Until(() => (noHealth = Find<PopupControl>(p => p.Message == "Your hero has no health left.")) != null), "the fallen hero started");
				GameSession.Click(noHealth.ConfirmButton);
				// Choosing the heal boost lets the fallen hero start.
				GameSession.Click(stage.transform.Find("Boost3"));
				GameSession.Click(stage.transform.Find("Start"));
				// The wait requires a new hero pawn, so the old fight's pawn cannot satisfy it.
				Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Expedition_01" && (fight = ExpeditionMgr.GetInstance()) != null
					&& fight.myPlayer != null && fight.myPlayer.pawn != null && fight.myPlayer.pawn != hero && fight.EnemyPlayer != null && fight.EnemyPlayer.pawn != null, 900), "no fight again");
				hero = fight.myPlayer.pawn;
				// The hero falls again at 1 HP, which brings a second failure result.
				hero.stat.HP = 1;
				Assert.True(GameSession.Until(() => hero.bDied, 900), "the hero did not fall again");
				Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null && result.ExpeditionRestart.activeSelf && GameSession.Idle()), "no second failure");

				GameSession.Click(result.transform.Find("BtnGroup/MapBtn"));
				Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
				Assert.True(GameSession.Until(() => InTown() && (lobby = Find<UIExpeditionLoby>()) != null, 900), "not back in the expedition lobby");
				GameSession.Click(lobby.transform.Find("Back"));
				Assert.True(GameSession.Until(() => Find<UIExpeditionLoby>() == null), "the expedition stayed open");
			}
			finally
			{
				run.ClearStage = clear;
				run.EnemyHp = enemyHp;
				run.Hp.Clear();
				foreach (KeyValuePair<long, int> pair in hp)
					run.Hp.Add(pair.Key, pair.Value);
				record.Ticket = tickets;
				record.Cash = cash;
			}
		}
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}

	[Fact]
	public void GuildHallOffersTheHeroAndCallsOnAGuildMatesHero()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(InTown), "not in the Town");
		WebOps web = session.Web;
		PlayerRecord record = session.Record;
		// An account from FriendTests.Account acts as the guild mate.
		long briar = FriendTests.Account(web, 7108, "Briar");
		// The mate creates a guild through the server's guild operation.
		web.Dispatch("guild", briar, JSONObject.CreateObject().Put("op", "guild_create").Put("guildname", "Hollow").Put("markindex", 3).Put("guildtype", 0));
		// The player joins the guild by the id that the mate's record now holds.
		web.Dispatch("guild", record.Aid, JSONObject.CreateObject().Put("op", "guild_join").Put("guildid", web.Player(briar).GuildId));
		long mateHero = web.Player(briar).Characters[0].Cid;
		// Registers the mate's first hero so the hall offers it for hire.
		web.Dispatch("gold_expedition", briar, JSONObject.CreateObject().Put("op", "mercenaryregister").Put("cid", mateHero));
		// Opening the guild window loads the client's guild info; the window is closed after.
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		Assert.True(GameSession.Until(() => GAME.GetInstance().guildInfo.bHaveGuild && GameSession.Idle()), "no guild");
		GameSession.Click(AnimateUI.GetInstance().Guild.transform.Find("Close"));
		// Saved before the unlock; the hire cost is checked against it.
		int gold = record.Gold;
		using (new WorldOneCleared(record))
		{
			GameSession.Click(OpenTile(CALRERO.MAIN_MODE_ITEM_TYPE.EXPEDITION, true));
			UIExpeditionLoby lobby = null;
			Assert.True(GameSession.Until(() => (lobby = Find<UIExpeditionLoby>()) != null && GameSession.Idle()), "no expedition lobby");

			// The hall's first tab holds the player's hero; offered, it shows what its hires earned.
			GameSession.Click(lobby.transform.Find("Guild"));
			UIExpeditionGuildCell cell = null;
			Assert.True(GameSession.Until(() => (cell = Find<UIExpeditionGuildCell>()) != null && GameSession.Idle()), "no guild hall");
			Assert.Equal("Offer", cell.RegistBtnLabel.text);
			GameSession.Click(cell.RegistBtn.transform);
			PopupControl ask = null;
			Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Offer your hero to your guild?")) != null), "no offer question");
			GameSession.Click(ask.ConfirmButton);
			// After the offer, the button label becomes "Take Back".
			Assert.True(GameSession.Until(() => (cell = Find<UIExpeditionGuildCell>(c => c.RegistBtnLabel.text == "Take Back")) != null && GameSession.Idle()), "the hero was not offered");
			Assert.Equal(record.Characters[0].Cid, record.Expedition.OfferedCid);
			// A newly offered hero has earned 0 gold.
			Assert.Equal("[ffc300]0 [f0dcc8]Gold", cell.IncomeValue.text);

			// The guild mates' tab: Briar's hero for its gold; calling on it pays Briar and closes the hall.
			GameSession.Click(AnimateUI.GetInstance().ExpeditionGuild.GetComponent<UIExpeditionGuild>().TapBtns[1]);
			// The mates' tab is found by a cell whose hire button is visible.
			Assert.True(GameSession.Until(() => (cell = Find<UIExpeditionGuildCell>(c => c.HireBtn.activeSelf)) != null && GameSession.Idle()), "no guild mates' heroes");
			Assert.Equal("Briar", cell.Name.text);
			// The hire costs 100 gold.
			Assert.Equal("100", cell.HireValue.text);
			GameSession.Click(cell.HireBtn.transform);
			Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Call on this guild hero?")) != null), "no call question");
			GameSession.Click(ask.ConfirmButton);
			// Confirming the hire closes the hall.
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().ExpeditionGuild == null && GameSession.Idle()), "the hall stayed open");
			// The player pays 100 gold on the server and on the client.
			Assert.Equal(gold - 100, record.Gold);
			Assert.Equal(gold - 100, GAME.GetInstance().accountInfo.nGold);
			// The mate's offered hero earns the 100 gold paid.
			Assert.Equal(100, web.Player(briar).Expedition.OfferedIncome);
			// The hired hero id is recorded in the player's expedition record.
			Assert.Equal(mateHero, record.Expedition.HiredCid);
			GameSession.Click(lobby.transform.Find("Back"));
			Assert.True(GameSession.Until(() => Find<UIExpeditionLoby>() == null && ModeBridgeControl.GetInstance() != null), "the expedition stayed open");
			GameSession.Click(ModeBridgeControl.GetInstance().CloseBtn);
			Assert.True(GameSession.Until(() => ModeBridgeControl.GetInstance() == null), "the bridge did not close");
			// Restored inside the using block, so Dispose's account refresh sends them to the
			// client.
			record.Gold = gold;
			record.Expedition.OfferedCid = record.Expedition.HiredAid = record.Expedition.HiredCid = 0;
		}
		// A guild state change sent from the mate's account; the wait below expects the player to
		// have no guild after it.
		web.Dispatch("guild", briar, JSONObject.CreateObject().Put("op", "guild_state_change").Put("changetype", 5));
		// Opening the guild window again reloads the guild info so the client sees the change.
		GameSession.Click(AnimateUI.GetInstance().SideFuncBtn.GuildBtn);
		Assert.True(GameSession.Until(() => !GAME.GetInstance().guildInfo.bHaveGuild && GameSession.Idle()), "the guild stayed");
		GameSession.Click(AnimateUI.GetInstance().Guild.transform.Find("Close"));
		// Waits for the guild window to be gone before the child count check.
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Guild == null));
		// The Town UI root must hold eight children once every window this test opened is closed.
		Assert.Equal(8, AnimateUI.GetInstance().transform.childCount);
	}
}
