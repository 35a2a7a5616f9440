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
	/// The battle stick: held and dragged up, the hero runs the way the camera looks up the screen;
	/// let go, it stops and the stick goes back to its rest point.
	/// </summary>
	[Fact]
	public void TheStickWalksTheHero()
	{
		PlayStageTwoOne(goblin =>
		{
			BattleUIControl hud = null;
			Assert.True(GameSession.Until(() => (hud = BattleUIControl.GetInstance()) != null && hud.Button.activeSelf && hud.JoyStic.activeInHierarchy), "no stick");
			Pawn hero = GAME.GetInstance().Player;
			Transform stick = hud.JoyStic.transform.Find("joystickSprite");
			Vector3 rest = stick.localPosition, start = hero.transform.position;
			stick.SendMessage("OnPress", true);
			stick.localPosition = rest + new Vector3(0f, 60f, 0f);
			GameSession.Until(() => false, 10);
			Vector3 way = hero.transform.position - start, up = GAME.GetInstance().CameracontrollerObj.GetComponent<CameraController>().CalculateDir(0f, 1f);
			way.y = 0f;
			Assert.True(way.magnitude > 1f, "the hero did not move");
			Assert.True(Vector3.Angle(way, up) < 5f, "the hero ran " + way + ", not " + up);

			stick.SendMessage("OnPress", false);
			Assert.Equal(rest, stick.localPosition);
			GameSession.Until(() => false, 2);
			Vector3 stop = hero.transform.position;
			GameSession.Until(() => false, 5);
			Assert.Equal(stop, hero.transform.position);
		});
	}
}
