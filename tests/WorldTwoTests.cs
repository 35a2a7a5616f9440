using System;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

[Collection("Game")]
public class WorldTwoTests
{
	readonly GameSession session;

	public WorldTwoTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// With world 1 cleared the stage map opens on world 2: its first stage's icon opens the stage's
	/// info (after the world's levels are downloaded, on a device that lacks them), its start loads
	/// world 2's level, where the player plays (play, given the goblin), then the goblin falls, and
	/// the first reward card is taken. Returns the result.
	/// </summary>
	internal static CommonResult PlayFirstStage(Action<Pawn> play = null)
	{
		MissionControl map = MissionTests.OpenStageMap("Mossy Caves");
		Assert.Equal("2-1", map.CurrentPlate.MissionIconInfos[0].StageIndex.text);
		map = MissionTests.TouchFirstStage(map, "Mossy Caves");
		MissionPopupControl info = MissionTests.OpenStage(map, 0);
		Assert.Equal("2-1 Cave Mouth", info.Title.text);
		Assert.Equal("Defeat Cave Goblin (0/1)", info.Task.transform.GetChild(0).GetComponent<MissionTaskInfo>().Content.text);

		GameSession.Click(info.EngageBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_02"), "the stage did not load");
		Pawn goblin = null;
		Assert.True(GameSession.Until(() => (goblin = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no goblin");
		if (play != null)
			play(goblin);
		if (goblin.stat.HP > 0)
			goblin.takeDamage(goblin.stat.HP, GAME.GetInstance().Player, true);

		CommonResult result = MissionTests.TakeFirstCard();
		return result;
	}

	/// <summary>
	/// A world 2 stage's end has the server roll a raid boss's appearance; the result's home button
	/// shows the boss found (its name is returned), then the result comes back and home leads to the Town.
	/// </summary>
	internal static string HomeThroughRaidBoss(CommonResult result)
	{
		Assert.True(GameSession.Until(() => GAME.GetInstance().IsRaidStart), "no raid boss appeared");
		GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
		RaidStartCtrl boss = null;
		Assert.True(GameSession.Until(() => (boss = Find<RaidStartCtrl>()) != null), "no raid boss shown");
		string name = boss.BossName.text;
		Assert.True(GameSession.Until(() => result.gameObject.activeSelf && !GAME.GetInstance().IsRaidStart), "the result did not come back");
		GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
		Assert.True(GameSession.Until(MissionTests.InTown, 900), "not back in the Town");
		return name;
	}

	[Fact]
	public void WorldTwosFirstStageIsPlayedFromTheWorldMap()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		PlayerRecord record = session.Record;
		int raids = session.Web.Raids.Count;
		using (new DungeonTests.WorldOneCleared(record))
		{
			int gold = record.Gold, keys = record.Key;
			long exp = record.Characters[0].Exp;
			CommonResult result = PlayFirstStage();
			Assert.Equal("1100", result.GainGoldLabel.text);
			Assert.Equal("330", result.GainExpLabel.text);
			Assert.Equal(gold + 1100, record.Gold);
			Assert.Equal(keys - 1, record.Key);
			Assert.Equal(exp + 330, record.Characters[0].Exp);
			Assert.Equal(2, record.Stages[11].WorldId);
			Assert.Equal(3, record.Stages[11].Rank);
			Assert.Equal("Cave Ogre", HomeThroughRaidBoss(result));
		}
		// The raid boss the stage found goes, so that other tests find none open.
		session.Web.Raids.RemoveRange(raids, session.Web.Raids.Count - raids);
	}
}
