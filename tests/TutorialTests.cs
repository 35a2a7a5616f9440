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
	/// plays it, once): its four tips lead the guided fight, whose HUD has no options button, the cut
	/// scenes end it, the device keeps "PlayTutorial" and the Town follows. The tutorial's hero is
	/// lent: the account's own hero is still the server's level 1 Warrior.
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
		Assert.False(session.TutorialOptionsButton, "the opening tutorial showed the options button");
		Assert.Equal(1, PlayerPrefs.GetInt("PlayTutorial"));
		Assert.Equal("Town", Engine.LoadedScene);
		Assert.False(GAME.GetInstance().IsPlayTutorial);
		Assert.Equal(CALRERO.PLAY_MODE.HOME, GAME.GetInstance().playMode);
		CharacterRecord hero = session.Record.Characters[0];
		Assert.Equal(1, hero.Level);
		Assert.Equal(hero.Level, GAME.GetInstance().getSelectedCharacterInfo().nLevel);
		Assert.Equal(1, GAME.GetInstance().getSelectedCharacterInfo().nClassType);
	}

	/// <summary>
	/// A new device's new account (Rookie, made on the nickname screen after a logout) has cleared
	/// stages 1-1 to 1-3 at level 4. Its armor bag is shut with the game's message; clearing stage
	/// 1-4 guides it onto the bag's button, whose touch opens the bag and saves the guide, so the bag
	/// is open after a new login. The shared account's device file comes back at the end.
	/// </summary>
	[Fact]
	public void ClearingStageFourGuidesANewPlayerIntoTheArmorBagWhichStaysOpen()
	{
		session.AsNewAccount("Rookie", record =>
		{
			for (int id = 1; id <= 3; id++)
				record.Stages[id] = new StageRecord { WorldId = 1, StageId = id, Rank = 3, Count = 1 };
			record.LastStageId = 3;
			record.Characters[0].Level = 4;
			UINetManager.GetInstance().RequestRefreshAccount(GAME.CurrentAID);
			UINetManager.GetInstance().OnRequestMissionModeInfoDumy(GAME.CurrentAID);
			Assert.True(GameSession.Until(() => GAME.GetInstance().missionChecker.LastClearStageID == 3
				&& GAME.GetInstance().getSelectedCharacterInfo().nLevel == 4 && GameSession.Idle()));

			AnimateUI town = AnimateUI.GetInstance();
			GameSession.Click(SideBtnControl.GetInstance().InventoryBtn);
			PopupControl shut = null;
			Assert.True(GameSession.Until(() => (shut = GameSession.Find<PopupControl>(p => p.Message == "Armor opens as the tutorial goes on.")) != null));
			Assert.Null(town.Inventory);
			Assert.True(GameSession.Until(() => shut == null), "the message stayed");

			MissionTests.WinStage(MissionTests.OpenStage(MissionTests.TouchFirstStage(MissionTests.OpenStageMap()), 3).EngageBtn);
			Assert.Equal(new[] { 4, 5 }, new[] { record.LastStageId, record.Characters[0].Level });

			// The guide: its text, and a copy of the bag's button over the dark background.
			town = AnimateUI.GetInstance();
			TutorialManager guide = TutorialManager.GetInstance();
			Transform button = null;
			Assert.True(GameSession.Until(() => guide.m_kTutorialObject != null
				&& (button = guide.m_kTutorialObject.transform.Find("InventoryBtn(Clone)")) != null), "no guide");
			Assert.Equal("Armor is open now: tap the armor bag.", guide.m_kTutorialObject.transform.Find("Text/Label").GetComponent<UILabel>().text);
			GameSession.Click(button);
			Assert.True(GameSession.Until(() => town.Inventory != null && guide.m_kTutorialObject == null), "the bag did not open");
			Assert.Contains(13101, record.TutorialSaves);
			GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
			Assert.True(GameSession.Until(() => town.Inventory == null));

			OptionTests.LogOut();
			session.LogInAgain();
			Assert.Equal("Rookie", session.Record.Name);
			GameSession.Click(SideBtnControl.GetInstance().InventoryBtn);
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory != null), "the bag is shut after a new login");
			GameSession.Click(InventoryControl.GetInstance().ReturnBtn.GetComponent<UIButton>());
			Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Inventory == null));
		});
	}
}
