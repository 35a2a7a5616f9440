using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Game")]
public class OptionTests
{
	readonly GameSession session;

	public OptionTests(GameSession session)
	{
		this.session = session;
	}

	/// <summary>Opens the options screen from the Town's option button; its rows once laid out.</summary>
	internal static OptionControl Open()
	{
		GameSession.Click(AnimateUI.GetInstance().OptionBtn.transform);
		Assert.True(GameSession.Until(() => OptionControl.GetInstance() != null && OptionControl.GetInstance().Option.OptionGrid.transform.childCount == 4));
		return OptionControl.GetInstance();
	}

	internal static void Close(OptionControl options)
	{
		GameSession.Click(options.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => AnimateUI.GetInstance().Option == null && OptionControl.GetInstance() == null));
	}

	/// <summary>
	/// Logs out from the info tab's Logout button; the login screen once its server list and notices
	/// have answered (GameSession.LogInAgain goes back to the Town).
	/// </summary>
	internal static LoginControl LogOut()
	{
		OptionControl options = Open();
		GameSession.Click(options.GameInfoBtn);
		Assert.True(options.Option.LogoutBtn.gameObject.activeInHierarchy);
		Assert.Equal("Log Out", options.Option.LogoutBtn.title.text);
		GameSession.Click(options.Option.LogoutBtn);
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Login" && LoginControl.GetInstance() != null
			&& LoginControl.GetInstance().LoginBtnPanel.activeSelf && GameSession.Idle()));
		return LoginControl.GetInstance();
	}

	static PopupControl UpdateOffer()
	{
		return GameSession.Find<PopupControl>(p => p.Message == "A new version of the game is available.");
	}

	static OptionContentInfo[] Rows(OptionControl options)
	{
		return options.Option.OptionGrid.GetComponentsInChildren<OptionContentInfo>();
	}

	[Fact]
	public void OptionsSwitchSoundQualityAndPushAndKeepThemInPlayerPrefs()
	{
		session.EnterTown();
		OptionControl options = Open();
		OptionContentInfo[] rows = Rows(options);
		Assert.Equal(new[] { "Graphics Quality", "Music", "Sound Effects", "Push Notifications" }, rows.Select(r => r.Title.text));
		Assert.Equal(new[] { "High", "Medium", "Low" }, rows[0].TogBtn.Select(t => t.title.text));
		// The chosen button is the one whose toggle is off: music is on, the quality high.
		Assert.Equal(new[] { false, true }, new[] { rows[1].TogBtn[0].value, rows[1].TogBtn[1].value });
		Assert.False(rows[0].TogBtn[0].value);

		// Low quality, music, effects and push off: applied, and saved in PlayerPrefs.
		GameSession.Click(rows[0].TogBtn[2]);
		GameSession.Click(rows[1].TogBtn[1]);
		GameSession.Click(rows[2].TogBtn[1]);
		GameSession.Click(rows[3].TogBtn[1]);
		Assert.Equal(new[] { true, true, false }, rows[0].TogBtn.Select(t => t.value));
		Assert.Equal(new[] { true, false }, new[] { rows[1].TogBtn[0].value, rows[1].TogBtn[1].value });
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Equal(0f, NGUITools.soundVolume);
		Assert.Equal(new[] { 0, 0, 0, 0 }, new[] { "QUALITY", "BGM", "SFX", "PUSH" }.Select(k => PlayerPrefs.GetInt(k, -1)));

		// The settings a launch reads back (OptionManager.Init) are the saved ones, and the
		// screen opened again shows them.
		OptionManager.Instance.Init();
		Assert.False(OptionManager.Instance.BGM || OptionManager.Instance.SFX || OptionManager.Instance.PUSH);
		Close(options);
		options = Open();
		rows = Rows(options);
		Assert.False(rows[0].TogBtn[2].value);
		Assert.Equal(new[] { true, false }, new[] { rows[3].TogBtn[0].value, rows[3].TogBtn[1].value });

		// Everything back on, the quality high.
		GameSession.Click(rows[0].TogBtn[0]);
		foreach (OptionContentInfo row in rows.Skip(1))
			GameSession.Click(row.TogBtn[0]);
		Assert.Equal(QUALITY_CODE.HIGH, OptionManager.Instance.QUALITY);
		Assert.Equal(1f, NGUITools.soundVolume);
		Assert.Equal(new[] { 2, 1, 1, 1 }, new[] { "QUALITY", "BGM", "SFX", "PUSH" }.Select(k => PlayerPrefs.GetInt(k, -1)));

		// Language: only English ships, and it is the language in use, so its button is the chosen
		// (disabled) one and the panel only closes.
		GameSession.Click(options.Option.LanguageBtn);
		OptionLangControl lang = options.optionLangControl;
		Assert.True(lang.gameObject.activeSelf);
		Assert.Equal("Language", lang.CaptionLabel.text);
		Assert.Single(lang.LangButtonGO);
		Assert.False(lang.LangButtonGO[0].GetComponent<UIButton>().isEnabled);
		GameSession.Click(lang.transform.Find("CloseBtn"));
		Assert.False(lang.gameObject.activeSelf);
		Assert.Equal(LANG_CODE.en, OptionManager.Instance.LANGCODE);

		// The info tab: the version and the account.
		GameSession.Click(options.GameInfoBtn);
		Assert.True(options.Option.InfoTab.activeSelf && !options.Option.SetTab.activeSelf);
		Assert.EndsWith("| AID:" + GAME.CurrentAID, options.Option.VersionLabelCaption.text);
		Close(options);
	}

	[Fact]
	public void LogoutGoesToTheLoginScreenWhichOffersTheUpdateOfANewerServerAndLogsBackIn()
	{
		session.EnterTown();
		long aid = GAME.CurrentAID;
		// The server's data is a version ahead of this client: the login screen offers the store's
		// update, and Later goes on with the login.
		int version;
		lock (session.Web)
		{
			version = session.Web.WpVersion;
			session.Web.WpVersion = version + 1;
		}
		try
		{
			LogOut();
			PopupControl update = null;
			Assert.True(GameSession.Until(() => (update = UpdateOffer()) != null), "no update offered");
			Assert.Equal(new[] { "Update", "Later" }, new[] { update.ConfirmButton.title.text, update.CancelButton.title.text });
			GameSession.Click(update.CancelButton);
			Assert.True(GameSession.Until(() => UpdateOffer() == null));
		}
		finally
		{
			lock (session.Web)
				session.Web.WpVersion = version;
			session.LogInAgain();
		}
		Assert.Equal(aid, GAME.CurrentAID);
		Assert.Equal(GameSession.PlayerName, session.Record.Name);

		// The same version as the client's: nothing is offered, and Enter Game goes back to the account.
		LogOut();
		Assert.Null(UpdateOffer());
		session.LogInAgain();
		Assert.Equal(aid, GAME.CurrentAID);
		Assert.Equal(session.Record.Name, AnimateUI.GetInstance().HomeCharacterInfo.GetComponent<CharacterBaseInfo>().Name.text);
	}

	[Fact]
	public void TheCountryButtonOpensThePickerWithTheAccountsCountryChosen()
	{
		session.EnterTown();
		OptionControl options = Open();
		GameSession.Click(options.GameInfoBtn);
		Assert.Equal("Country", options.Option.StaffBtn.title.text);
		GameSession.Click(options.Option.StaffBtn);
		OptionCountry picker = null;
		Assert.True(GameSession.Until(() => (picker = GameSession.Find<OptionCountry>()) != null));
		SelectCountryGridCtrl grid = picker.GetComponentInChildren<SelectCountryGridCtrl>();
		Assert.True(GameSession.Until(() => grid.SelectedIndex != -1));
		Assert.Equal("Choose your country.", picker.SubTitle.text);
		Assert.Equal(new[] { "Korea", "China" }, grid.CountryList.Select(c => c.GetComponent<OptionSelectCountry>().m_CountryName.text));
		// The account was made with the device's country, China: its cell alone is highlighted.
		Assert.Equal("cn", session.Record.CountryCode);
		Assert.Equal(new[] { false, true }, grid.CountryList.Select(c => c.GetComponent<OptionSelectCountry>().m_SelectBG.activeSelf));
		// A touch on another country moves the highlight there.
		GameSession.Click(grid.CountryList[0].transform);
		Assert.Equal(new[] { true, false }, grid.CountryList.Select(c => c.GetComponent<OptionSelectCountry>().m_SelectBG.activeSelf));
		GameSession.Click(picker.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => GameSession.Find<OptionCountry>() == null));
		Close(options);
	}

	[Fact]
	public void DeleteAccountAsksForTheConfirmWordAndAWrongWordDeletesNothing()
	{
		session.EnterTown();
		long aid = GAME.CurrentAID;
		OptionControl options = Open();
		GameSession.Click(options.GameInfoBtn);
		Assert.True(options.Option.DisconnectAccBtn.gameObject.activeInHierarchy);
		Assert.Equal("Delete Account", options.Option.DisconnectAccBtn.title.text);
		GameSession.Click(options.Option.DisconnectAccBtn);
		ExitPopup exit = null;
		Assert.True(GameSession.Until(() => (exit = GameSession.Find<ExitPopup>()) != null));
		Assert.Equal("Deleting the account cannot be undone. Type \"delete\" to confirm.", exit.m_kInfoLabel.text);
		Assert.Equal("OK", exit.m_kBtnLabel.text);

		// A wrong word: the failure popup, no request, and the account stays logged in.
		exit.m_kInputText.value = "delete it";
		GameSession.Click(exit.transform.Find("OkBtn"));
		PopupControl failed = GameSession.Find<PopupControl>(p => p.Message == "The text does not match. The account was not deleted.");
		Assert.NotNull(failed);
		Assert.True(GameSession.Idle());
		Assert.True(GameSession.Until(() => failed == null));
		Assert.Equal("Town", Engine.LoadedScene);
		Assert.Equal(aid, GAME.CurrentAID);
		Assert.NotNull(exit);

		// Close goes back to the options.
		GameSession.Click(exit.transform.Find("CloseBtn"));
		Assert.True(GameSession.Until(() => exit == null));
		Assert.True(options.Option.InfoTab.activeInHierarchy);
		Close(options);
	}

	/// <summary>
	/// Deletes the logged-in account from the options with the confirm word: the game logs out.
	/// </summary>
	static void DeleteAccount()
	{
		OptionControl options = Open();
		GameSession.Click(options.GameInfoBtn);
		GameSession.Click(options.Option.DisconnectAccBtn);
		ExitPopup exit = null;
		Assert.True(GameSession.Until(() => (exit = GameSession.Find<ExitPopup>()) != null));
		exit.m_kInputText.value = "delete";
		GameSession.Click(exit.transform.Find("OkBtn"));
		Assert.True(GameSession.Until(() => Engine.LoadedScene == "Login" && LoginControl.GetInstance() != null
			&& LoginControl.GetInstance().LoginBtnPanel.activeSelf && GameSession.Idle()), "not logged out");
	}

	/// <summary>
	/// On a new device (the shared account's login file set aside) a new account is made and deleted;
	/// the device's next account takes the deleted one's nickname. It is deleted too, and the shared
	/// account's file put back and logged in again.
	/// </summary>
	[Fact]
	public void ADeletedAccountsNicknameIsFreeAgain()
	{
		session.EnterTown();
		long aid = GAME.CurrentAID;
		string device = Path.Combine(Application.persistentDataPath, "userfile-dorvafen"), kept = device + ".kept";
		LogOut();
		File.Move(device, kept);
		try
		{
			session.LogInAgain("Quill");
			long gone = GAME.CurrentAID;
			Assert.NotEqual(aid, gone);
			DeleteAccount();
			lock (session.Web)
				Assert.Null(session.Web.Player(gone));

			session.LogInAgain("Quill");
			Assert.NotEqual(gone, GAME.CurrentAID);
			Assert.Equal("Quill", session.Record.Name);
			DeleteAccount();
		}
		finally
		{
			File.Delete(device);
			File.Move(kept, device);
			session.LogInAgain();
		}
		Assert.Equal(aid, GAME.CurrentAID);
	}
}
