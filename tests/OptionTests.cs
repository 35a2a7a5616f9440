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
}
