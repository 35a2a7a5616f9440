using System.Collections.Generic;
using System.Linq;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class DamageTests
{
	const int BronzeSword = 101000101, LeatherCap = 110000100, TravelerCape = 120000101;

	readonly GameSession session;

	public DamageTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// The hero wears a sword the server gives (its grade 1 row's 50 to 100 attack), enchanted some
	/// levels (the ITEM_ENCHANT rate raises both), plays stage 1-1 and holds attack on the training
	/// dummy (no defence): each hit does what the client's rule gives, a roll from the hero's least
	/// attack (the sword's and what else it wears) up to below its most, times the skill's AP
	/// percent. The record and the client get back what the stage and the sword changed.
	/// </summary>
	[Theory]
	[InlineData(0, 50, 100)]
	[InlineData(3, 65, 130)]
	public void TheWornSwordsAttackIsWhatAHitOnTheDummyDoes(int enchant, int least, int most)
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		PlayerRecord record = session.Record;
		CharacterRecord character = record.Characters.Single(c => c.Cid == GAME.GetInstance().getSelectedCharacterInfo().nCID);
		ItemRecord worn = record.Items.FirstOrDefault(i => i.EquipCid == character.Cid
			&& GAME.GetInstance().ItemMgr.GetItemEquipType(i.ItemId) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON);
		int gold = record.Gold, keys = record.Key, lastStage = record.LastStageId, level = character.Level;
		long exp = character.Exp;
		StageRecord stage;
		bool played = record.Stages.TryGetValue(1, out stage);
		int rank = played ? stage.Rank : 0, count = played ? stage.Count : 0;
		int[] tasks = played ? stage.TaskValues.ToArray() : null;
		session.Web.Grant(record, BronzeSword, 1);
		ItemRecord sword = record.Items.Last();
		sword.Level = enchant;
		sword.EquipCid = character.Cid;
		if (worn != null)
			worn.EquipCid = 0;
		Refresh(record, shown => shown.GetItemToSeq(sword.Seq) != null);

		MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap());
		GameSession.Click(MissionTests.OpenStage(map, 0).EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01"), "the stage did not load");
		Pawn dummy = null;
		BattleUIControl hud = null;
		Assert.True(GameSession.Until(() => (dummy = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null
			&& (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "no dummy");
		Pawn hero = GAME.GetInstance().Player;
		Assert.Equal(new[] { least, most }, new[] { hero.AP_Stat.AP_WEAPON_MIN, hero.AP_Stat.AP_WEAPON_MAX });
		Assert.Equal(new[] { 0, 0 }, new[] { dummy.stat.DEFENCE_POINT, dummy.stat.DEFENCE_POWER });

		// The dummy is given HP enough for a few hits, a frame holds at most one; then it falls.
		dummy.stat.HP = dummy.stat.HPMax = 100000;
		hud.Attack.SendMessage("OnPress", true);
		List<int> hits = new List<int>();
		for (int hp = dummy.stat.HP, frame = 0; hits.Count < 3 && frame < 300; hp = dummy.stat.HP, frame++)
		{
			Engine.Step(0.1f);
			if (dummy.stat.HP < hp)
			{
				hits.Add(hp - dummy.stat.HP);
				Assert.InRange(hp - dummy.stat.HP, (int)(hero.stat.ATTACK_MIN * hero.SkillAp / 100f), (int)((hero.stat.ATTACK_MAX - 1) * hero.SkillAp / 100f));
			}
		}
		hud.Attack.SendMessage("OnPress", false);
		Assert.Equal(3, hits.Count);
		Assert.All(hits, hit => Assert.True(hit > 1));
		dummy.takeDamage(dummy.stat.HP, hero, true);

		CommonResult result = MissionTests.TakeFirstCard();

		record.Items.Remove(sword);
		if (worn != null)
			worn.EquipCid = character.Cid;
		record.Gold = gold;
		record.Key = keys;
		record.LastStageId = lastStage;
		character.Level = level;
		character.Exp = exp;
		if (!played)
			record.Stages.Remove(1);
		else
		{
			stage.Rank = rank;
			stage.Count = count;
			tasks.CopyTo(stage.TaskValues, 0);
		}
		Refresh(record, shown => shown.GetItemToSeq(sword.Seq) == null && (worn == null || shown.GetItemToSeq(worn.Seq) != null));
		GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
		Assert.True(GameSession.Until(MissionTests.InTown, 900), "not back in the Town");
	}

	/// <summary>
	/// A leather cap and a cape the server gives carry their base options: worn in place of the
	/// hero's cap, the cap's level 0 ITEM_ENCHANT_ARM row (10 defence, 50 hit points) and the cape's
	/// ITEM_CAPE DFP_FIX (10) raise the client's own stats; the game's armor enchant request (two
	/// levels) brings the cap's level 2 row (20, 100), and the server's war point stays the client's.
	/// The record gets back its cap, gold and no new gear.
	/// </summary>
	[Fact]
	public void ServerMadeArmorAndCapesRaiseTheHerosDefenceByTheirRows()
	{
		session.EnterTown();
		PlayerRecord record = session.Record;
		long cid = GAME.GetInstance().getSelectedCharacterInfo().nCID;
		int slot = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
		CharStatManager stats = GAME.GetInstance().GetComponent<CharStatManager>();
		ItemRecord worn = record.Items.Single(i => i.EquipCid == cid && i.ItemId == LeatherCap);
		int gold = record.Gold;
		worn.EquipCid = 0;
		Refresh(record, shown => shown.GetItemToSeq(worn.Seq) == null);
		int defence = stats.CharStat[slot].DEFENCE_POINT, hp = stats.CharStat[slot].HP;

		session.Web.Grant(record, LeatherCap, 1);
		ItemRecord cap = record.Items.Last();
		session.Web.Grant(record, TravelerCape, 1);
		ItemRecord cape = record.Items.Last();
		cap.EquipCid = cape.EquipCid = cid;
		Refresh(record, shown => shown.GetItemToSeq(cap.Seq) != null && shown.GetItemToSeq(cape.Seq) != null);
		Assert.Equal(new[] { defence + 20, hp + 50 }, new[] { stats.CharStat[slot].DEFENCE_POINT, stats.CharStat[slot].HP });

		record.Gold = gold + 1500;
		UINetManager.GetInstance().OnRequestItemEnchantArmor(GAME.CurrentAID, cid, cap.Seq, 2);
		Assert.True(GameSession.Until(() => GAME.GetInstance().getSelectedCharacterInfo().GetItemToSeq(cap.Seq).nEnchantLevel == 2
			&& GameSession.Idle() && !AnimateUI.GetInstance().m_bItemAction));
		Assert.Equal(new[] { defence + 30, hp + 100 }, new[] { stats.CharStat[slot].DEFENCE_POINT, stats.CharStat[slot].HP });
		stats.CalCharWarpoint();
		Assert.Equal(session.Web.WarPoint(GAME.CurrentAID, cid), stats.CharWarpoint[slot]);

		record.Items.Remove(cap);
		record.Items.Remove(cape);
		worn.EquipCid = cid;
		record.Gold = gold;
		Refresh(record, shown => shown.GetItemToSeq(worn.Seq) != null && shown.GetItemToSeq(cape.Seq) == null);
	}

	/// <summary>
	/// The game's own account and clear-info requests bring the record's gear, gold and clears to
	/// the client, which works out its stats again as after an item action.
	/// </summary>
	static void Refresh(PlayerRecord record, System.Func<stCharacterInfo, bool> wears)
	{
		UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
		UINetManager.GetInstance().OnRequestMissionModeInfoDumy(GAME.CurrentAID);
		MissionChecker clears = GAME.GetInstance().missionChecker;
		Assert.True(GameSession.Until(() => GameSession.Idle() && GAME.GetInstance().accountInfo.nGold == record.Gold
			&& wears(GAME.GetInstance().getSelectedCharacterInfo())
			&& clears.StageClearCnt == record.Stages.Values.Count(s => s.Rank > 0)));
		GAME.GetInstance().ChangeStat();
	}
}
