using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class ClassTests
{
	readonly GameSession session;

	public ClassTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The Sword Master (class 2), bought into a free slot if the account lacks it and made the
	/// character played in the character selection, plays stage 1-1: its hero spawns with its own
	/// animator and twin blades, and its attack lands on the training dummy. Then the Warrior is
	/// played again, with its own level and exp, and a Sword Master bought here and the stage's clear
	/// go from the record.
	/// </summary>
	[Fact]
	public void ASwordMasterPlaysAScenarioStageAndHitsTheDummy()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		PlayerRecord record = session.Record;
		AnimateUI town = AnimateUI.GetInstance();
		CharacterRecord warrior = record.Characters.Single(c => c.Class == 1);
		Dictionary<int, StageRecord> stages = new Dictionary<int, StageRecord>(record.Stages);
		int lastStage = record.LastStageId;
		bool bought = !record.Characters.Exists(c => c.Class == 2);
		if (bought)
		{
			UICharSelector selector = CharacterTests.Open(town);
			GameSession.Click(selector.BuyBtns[1].GetComponent<UIButton>());
			Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().accountInfo.stCharInfo.Count == 2));
		}
		CharacterRecord master = record.Characters.Single(c => c.Class == 2);
		int level = master.Level;
		long exp = master.Exp;
		CharacterTests.Switch(town, master.Cid);
		Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().getSelectedCharacterInfo().nCID == master.Cid && MissionTests.InTown()
			&& town.transform.childCount == 8));

		MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap());
		GameSession.Click(MissionTests.OpenStage(map, 0).EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the stage did not load");
		Pawn dummy = null;
		Assert.True(GameSession.Until(() => (dummy = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no dummy");
		Pawn hero = GAME.GetInstance().Player;
		Assert.Equal(2, hero.CODE);
		Assert.Equal("PCAnimator_PC02", hero.controller.ator.runtimeAnimatorController.name);
		Assert.True(hero.controller.ator.GetCurrentAnimatorStateInfo(0).IsName("ds_idle"));
		Assert.Equal("PC02_blade_01(Clone)", hero.transform.Find("ROOT/Bip01/Bip01 Prop2").GetChild(0).name);

		// The attack button is held until the dummy takes a hit; then it falls and the stage is won.
		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Attack.gameObject.activeInHierarchy), "no attack button");
		int hp = dummy.stat.HP;
		hud.Attack.SendMessage("OnPress", true);
		Assert.True(GameSession.Until(() => dummy.stat.HP < hp), "the attack did not land");
		hud.Attack.SendMessage("OnPress", false);
		Assert.Equal(20001, hero.nUseSkillIndex);
		dummy.takeDamage(dummy.stat.HP, hero, true);
		CommonResult result = MissionTests.TakeFirstCard();
		GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
		Assert.True(GameSession.Until(MissionTests.InTown, 900), "not back in the Town");

		// The Warrior again; the record gives back the stages and drops the Sword Master bought here,
		// and the game's account refresh and clear-info request bring that to the Town.
		CharacterTests.Switch(town = AnimateUI.GetInstance(), warrior.Cid);
		Assert.True(GameSession.Until(() => town.m_CharSelector == null && GAME.GetInstance().getSelectedCharacterInfo().nCID == warrior.Cid));
		// The Warrior keeps its own level and exp through the Sword Master's clear.
		Assert.NotEqual((warrior.Level, warrior.Exp), (master.Level, master.Exp));
		Assert.Equal(warrior.Level.ToString(), town.HomeCharacterInfo.GetComponent<CharacterBaseInfo>().Level.text);
		Assert.Equal(warrior.Exp, GAME.GetInstance().getSelectedCharacterInfo().nExp);
		record.Stages.Clear();
		foreach (KeyValuePair<int, StageRecord> stage in stages)
			record.Stages.Add(stage.Key, stage.Value);
		record.LastStageId = lastStage;
		master.Level = level;
		master.Exp = exp;
		if (bought)
		{
			record.Characters.Remove(master);
			record.Items.RemoveAll(i => i.EquipCid == master.Cid);
			record.Souls.RemoveAll(s => s.Cid == master.Cid);
			record.Group[System.Array.IndexOf(record.Group, master.Cid)] = 0;
		}
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		UINetManager.GetInstance().OnRequestMissionModeInfoDumy(GAME.CurrentAID);
		MissionChecker clears = GAME.GetInstance().missionChecker;
		Assert.True(GameSession.Until(() => GAME.GetInstance().accountInfo.stCharInfo.Count == record.Characters.Count
			&& clears.LastClearStageID == lastStage && clears.StageClearCnt == record.Stages.Values.Count(s => s.Rank > 0)
			&& Idle() && town.transform.childCount == 8));
	}
}
