using Servers.Web;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class TutorialTests
{
	readonly GameSession session;

	public TutorialTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>
	/// A new device sends the new level 1 hero to the opening tutorial before the Town (EnterTown
	/// plays it, once): its four tips lead the guided fight, the cut scenes end it, the device keeps
	/// "PlayTutorial" and the Town follows. The tutorial's hero is lent: the account's own hero is
	/// still the server's level 1 Warrior.
	/// </summary>
	[Fact]
	public void TheOpeningTutorialIsPlayedThroughBeforeTheTown()
	{
		session.EnterTown();
		Assert.Equal(new[]
		{
			"Drag the joystick to move.",
			"Tap the attack button to strike the dummy.",
			"Skills hit harder: tap the skill button.",
			"The fever gauge is full: tap it to unleash fever."
		}, session.TutorialTips);
		Assert.Equal(1, PlayerPrefs.GetInt("PlayTutorial"));
		Assert.Equal("Town", Engine.LoadedScene);
		Assert.False(GAME.GetInstance().IsPlayTutorial);
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		CharacterRecord hero = session.Record.Characters[0];
		Assert.Equal(1, hero.Level);
		Assert.Equal(hero.Level, GAME.GetInstance().getSelectedCharacterInfo().nLevel);
		Assert.Equal(1, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
	}
}
