using System;
using Servers.Web;
using UnityEngine;
using Xunit;
using static GameSession;

/// <summary>Play in a level as a player plays it: the stick, the monsters' hits, drops.</summary>
[Collection("Game")]
public class BattlePlayTests
{
	readonly GameSession session;

	public BattlePlayTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>Stage 2-1 is played (play, given the goblin) and won, and the player goes home.</summary>
	void PlayStageTwoOne(Action<Pawn> play)
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		int raids = session.Web.Raids.Count;
		using (new DungeonTests.WorldOneCleared(session.Record))
			WorldTwoTests.HomeThroughRaidBoss(WorldTwoTests.PlayFirstStage(play));
		session.Web.Raids.RemoveRange(raids, session.Web.Raids.Count - raids);
	}

	/// <summary>
	/// The battle stick: held and dragged up, the hero runs the way the camera looks up the screen,
	/// its feet on the ground; let go, it stops and the stick goes back to its rest point. Dragged
	/// down, it runs back to the goblin (which waits where the hero started), and its attack strikes it.
	/// </summary>
	[Fact]
	public void TheStickWalksTheHeroToTheGoblin()
	{
		PlayStageTwoOne(goblin =>
		{
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf && hud.JoyStic.activeInHierarchy), "no stick");
			Pawn hero = GAME.GetInstance().Player;
			Transform stick = hud.JoyStic.transform.Find("joystickSprite");
			Vector3 rest = stick.localPosition;
			RunsUpAndStops(stick, hero, 2);

			stick.SendMessage("OnPress", true);
			stick.localPosition = rest - new Vector3(0f, 60f, 0f);
			Assert.True(GameSession.Until(() => Vector3.Distance(hero.transform.position, goblin.transform.position) < 1f, 20), "the hero did not reach the goblin");
			stick.SendMessage("OnPress", false);
			hud.Attack.SendMessage("OnPress", true);
			Assert.True(GameSession.Until(() => goblin.stat.HP < goblin.stat.HPMax), "the goblin was not struck");
			hud.Attack.SendMessage("OnPress", false);
		});
	}

	/// <summary>
	/// The stick held and dragged up: the hero runs the way the camera looks up the screen, its feet on
	/// the ground; let go (and settled for the frames given), the stick is back at its rest point and
	/// the hero stands still on the ground.
	/// </summary>
	public static void RunsUpAndStops(Transform stick, Pawn hero, int settle)
	{
		Vector3 rest = stick.localPosition, start = hero.transform.position;
		stick.SendMessage("OnPress", true);
		stick.localPosition = rest + new Vector3(0f, 60f, 0f);
		GameSession.Until(() => false, 10);
		Vector3 way = hero.transform.position - start, up = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().CalculateDir(0f, 1f);
		Assert.Equal(0f, hero.transform.position.y);
		way.y = 0f;
		Assert.True(way.magnitude > 1f, "the hero did not move");
		Assert.True(Vector3.Angle(way, up) < 5f, "the hero ran " + way + ", not " + up);

		stick.SendMessage("OnPress", false);
		Assert.Equal(rest, stick.localPosition);
		GameSession.Until(() => false, settle);
		Vector3 stop = hero.transform.position;
		GameSession.Until(() => false, 5);
		Assert.Equal(stop, hero.transform.position);
		Assert.Equal(0f, stop.y);
	}

	/// <summary>
	/// A new player's pause menu in stage 1-1: a new account (Leaver) of this device, which has played
	/// the opening tutorial, logs in straight to the Town without having ended the tutorial. The HUD's
	/// options button opens the menu and the play time stands; resume plays on; Leave is on and asks
	/// again, cancel stays in the menu, and the confirm ends the stage unwon, whose result goes home to
	/// the Town.
	/// </summary>
	[Fact]
	public void TheOptionsButtonPausesResumesAndLeavesANewPlayersStage()
	{
		session.EnterTown();
		int tips = session.TutorialTips.Count;
		session.AsNewAccount("Leaver", record =>
		{
			Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
			Assert.Equal(1, PlayerPrefs.GetInt("PlayTutorial"));
			Assert.Equal(tips, session.TutorialTips.Count);
			Assert.Equal(0, record.TutorialDone);
			MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap());
			GameSession.Click(MissionTests.OpenStage(map, 0).EngageBtn);
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_01" && GAME.GetInstance().Player != null
				&& (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf && hud.GameOption.activeInHierarchy), "no options button");
			MissionChecker checker = GAME.GetInstance().missionChecker;

			OptionBtnDelegate menu = null;
			GameSession.Click(hud.GameOption.transform);
			Assert.True(GameSession.Until(() => (menu = Find<OptionBtnDelegate>()) != null), "no pause menu");
			float time = checker.fStagePlayTime;
			GameSession.Until(() => false, 5);
			Assert.Equal(time, checker.fStagePlayTime);
			Assert.Equal(new[] { "Resume", "Leave" }, new[] { menu.FunctionBtn.transform.Find("ReturnBtn/Label").GetComponent<UILabel>().text,
				menu.FunctionBtn.transform.Find("ExitBtn/Label").GetComponent<UILabel>().text });
			Assert.True(menu.ExitBtn.isEnabled, "Leave is off");
			GameSession.Click(menu.FunctionBtn.transform.Find("ReturnBtn"));
			Assert.True(menu == null, "the menu stayed open");
			GameSession.Until(() => false, 5);
			Assert.True(checker.fStagePlayTime > time, "the play did not go on");

			GameSession.Click(hud.GameOption.transform);
			Assert.True(GameSession.Until(() => (menu = Find<OptionBtnDelegate>()) != null), "no pause menu");
			GameSession.Until(() => false, 1); // the menu's first frame (its Start) comes before a touch
			PopupControl ask = null;
			GameSession.Click(menu.ExitBtn);
			Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Leave the stage? Nothing gained in it will be kept.")) != null), "leave did not ask");
			GameSession.Click(ask.CancelButton);
			Assert.True(GameSession.Until(() => ask == null), "cancel did not close");
			Assert.True(menu != null && Engine.LoadedScene == "Level_Scenario_01", "cancel left the menu or the stage");

			GameSession.Click(menu.ExitBtn);
			Assert.True(GameSession.Until(() => (ask = Find<PopupControl>(p => p.Message == "Leave the stage? Nothing gained in it will be kept.")) != null), "leave did not ask");
			GameSession.Click(ask.ConfirmButton);
			CommonResult result = null;
			Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null && result.Faillabel.gameObject.activeInHierarchy), "the stage did not end");
			Assert.True(menu == null, "the menu stayed open");
			GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
			Assert.True(GameSession.Until(MissionTests.InTown, 900), "not back in the Town");
			Assert.Equal(1f, Time.timeScale);
		});
	}

	/// <summary>
	/// The cave goblin, struck once, hits back: each stab lands at its attack clip's event and takes
	/// what the client's rule gives (its NPC row's attack times its skill's AP percent, less the
	/// hero's defence, at least 1); the hero, down to its last hit points, falls to the next one, and the die
	/// popup's return ends the stage as failed. The record gets back its key.
	/// </summary>
	[Fact]
	public void TheGoblinHitsBackUntilTheHeroFalls()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		PlayerRecord record = session.Record;
		using (new DungeonTests.WorldOneCleared(record))
		{
			int keys = record.Key;
			MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap("Mossy Caves"), "Mossy Caves");
			GameSession.Click(MissionTests.OpenStage(map, 0).EngageBtn);
			Pawn goblin = null;
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_02" && (goblin = Find<Pawn>(p => p.bNPC)) != null
				&& GAME.GetInstance().Player != null && (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "no goblin");
			Pawn hero = GAME.GetInstance().Player;
			goblin.stat.HP = goblin.stat.HPMax = 100000;
			hud.Attack.SendMessage("OnPress", true);
			Assert.True(GameSession.Until(() => goblin.stat.HP < goblin.stat.HPMax), "the goblin was not struck");
			hud.Attack.SendMessage("OnPress", false);

			int hp = hero.stat.HP;
			Assert.True(GameSession.Until(() => hero.stat.HP < hp, 900), "the goblin did not hit back");
			// A roll from the least attack up to below the most, less the defence, and at least 1.
			Assert.InRange(hp - hero.stat.HP, Math.Max(1, goblin.stat.ATTACK_MIN * goblin.SkillAp / 100 - hero.stat.DEFENCE_POINT),
				Math.Max(1, (goblin.stat.ATTACK_MAX - 1) * goblin.SkillAp / 100 - hero.stat.DEFENCE_POINT));

			hero.stat.HP = 1;
			Assert.True(GameSession.Until(() => hero.bDied, 900), "the hero did not fall");
			DiePopupControl die = null;
			Assert.True(GameSession.Until(() => (die = Find<DiePopupControl>()) != null), "no die popup");
			GameSession.Click(die.ReturnBtn);
			CommonResult result = null;
			Assert.True(GameSession.Until(() => (result = Find<CommonResult>()) != null && result.Faillabel.gameObject.activeInHierarchy
				&& result.Faillabel.text == "Failed"), "no failure");
			Assert.Equal(keys - 1, record.Key);
			Assert.Equal(0, record.Stages[11].Rank);

			GameSession.Click(result.transform.Find("BtnGroup/HomeBtn"));
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Loading"), "the result did not leave");
			Assert.True(GameSession.Until(MissionTests.InTown, 900), "not back in the Town");
			record.Key = keys;
		}
	}

	/// <summary>
	/// A monster's drop: the goblin, its HP down to a hit, falls to the hero's attack and drops one
	/// of the five buffs of its DROP_GROUP row (one roll, always a buff); the hero standing there
	/// walks into it and picks it up, and the buff's message shows.
	/// </summary>
	[Fact]
	public void TheFallenGoblinsDropIsPickedUp()
	{
		PlayStageTwoOne(goblin =>
		{
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf), "no HUD");
			Pawn hero = GAME.GetInstance().Player;
			goblin.stat.HP = 1;
			DropItem drop = null;
			hud.Attack.SendMessage("OnPress", true);
			Assert.True(GameSession.Until(() => (drop = Find<DropItem>()) != null), "nothing dropped");
			hud.Attack.SendMessage("OnPress", false);
			Assert.True(goblin.bDied);
			int code = drop._itemCode;
			Assert.InRange(code, 1002, 1006);
			Assert.True(GameSession.Until(() => drop == null), "the drop was not picked up");
			string[] messages = { "Attack up 20%!", "Defence up 20%!", "30% of HP recovered!", "30% of MP recovered!", "Fever gauge +40!" };
			Assert.Equal(messages[code - 1002], hero.PlayerUi.ImageMessageLabel.text);
		});
	}

	/// <summary>
	/// Stage 2-1's boosts: the attack and heal boosts chosen on its info are paid at the start
	/// (BOOSTER_GROUP: 20 and 30 crystals). While the record's crystal is short the server refuses
	/// the start (the game shows the shortage and spends no key); with enough it takes both prices
	/// and the level loads. The record gets back its crystal.
	/// </summary>
	[Fact]
	public void AStagesBoostsArePaidAtItsStart()
	{
		session.EnterTown();
		Assert.True(GameSession.Until(MissionTests.InTown), "not in the Town");
		PlayerRecord record = session.Record;
		int cash = record.Cash, raids = session.Web.Raids.Count;
		using (new DungeonTests.WorldOneCleared(record))
		{
			int keys = record.Key;
			MissionControl map = MissionTests.TouchFirstStage(MissionTests.OpenStageMap("Mossy Caves"), "Mossy Caves");
			MissionPopupControl info = MissionTests.OpenStage(map, 0);
			Assert.Equal(new[] { "20", "30" }, new[] { info.FuncPrice[0].text, info.FuncPrice[2].text });
			GameSession.Click(info.BuffButton[0].transform);
			GameSession.Click(info.BuffButton[2].transform);
			Assert.True(info.FuncChecker[0].enabled && !info.FuncChecker[1].enabled && info.FuncChecker[2].enabled);

			record.Cash = 49;
			GameSession.Click(info.EngageBtn);
			PopupControl shortage = null;
			Assert.True(GameSession.Until(() => (shortage = Find<PopupControl>(p => p.Message == "Not enough crystals. Go to the crystal shop?")) != null), "no shortage");
			Assert.Equal(new[] { 49, keys }, new[] { record.Cash, record.Key });
			GameSession.Click(shortage.CancelButton);

			record.Cash = cash;
			Assert.True(GameSession.Until(() => info.EngageBtn.isEnabled && Find<PopupControl>() == null));
			GameSession.Click(info.EngageBtn);
			Assert.True(GameSession.Until(() => Engine.LoadedScene == "Level_Scenario_02"), "the stage did not load");
			Assert.Equal(new[] { cash - 50, keys - 1 }, new[] { record.Cash, record.Key });
			Pawn goblin = null;
			Assert.True(GameSession.Until(() => (goblin = Find<Pawn>(p => p.bNPC)) != null && GAME.GetInstance().Player != null), "no goblin");
			goblin.takeDamage(goblin.stat.HP, GAME.GetInstance().Player, true);
			WorldTwoTests.HomeThroughRaidBoss(MissionTests.TakeFirstCard());
		}
		session.Web.Raids.RemoveRange(raids, session.Web.Raids.Count - raids);
		record.Cash = cash;
	}
}
