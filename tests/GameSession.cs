using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Servers.Web;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the game through the start, shared by the job tests: the game's singletons live
/// for the whole process, as they do on a device. Each job test goes on from where the launch
/// (and the jobs before it) left the game.
/// </summary>
public sealed class GameSession : IDisposable
{
	readonly IDisposable servers;
	bool inTown;

	/// <summary>The nickname EnterTown gives the new account.</summary>
	public const string PlayerName = "Hero1";

	/// <summary>What the login screen showed when the launch reached it (later jobs move on).</summary>
	public readonly string LaunchScene, EnterLabel, NoticeLabel, ServerLabel;
	public readonly bool EnterEnabled;
	/// <summary>The login screen's notices, as the player saw them there (NoticeTests.AtLogin).</summary>
	public readonly NoticeTests.Seen Notice;

	public GameSession()
	{
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		string data = Path.Combine(Path.GetTempPath(), "GameClientTests-" + Guid.NewGuid().ToString("N"));
		servers = Program.Launch(root, data);
		if (Until(() => LoginControl.GetInstance() != null && LoginControl.GetInstance().LoginBtnPanel.activeSelf))
		{
			LoginControl login = LoginControl.GetInstance();
			LaunchScene = Engine.LoadedScene;
			EnterLabel = login.EnterGameBtn.title.text;
			NoticeLabel = login.NoticeBtn.title.text;
			ServerLabel = login.ChangeServerBtn.transform.Find("Label").GetComponent<UILabel>().text;
			EnterEnabled = login.EnterGameBtn.isEnabled;
			Notice = NoticeTests.AtLogin(login);
		}
	}

	/// <summary>The server's record of the logged-in account.</summary>
	public PlayerRecord Record
	{
		get { return ((Program.RunningServers)servers).Web.Ops.Player(GAME.CurrentAID); }
	}

	/// <summary>The web API stand-in's ops and records (the server answers under their lock): a test
	/// makes other accounts through them.</summary>
	public WebOps Web
	{
		get { return ((Program.RunningServers)servers).Web.Ops; }
	}

	/// <summary>The socket game server stand-in.</summary>
	public Servers.GameSocketServer Game
	{
		get { return ((Program.RunningServers)servers).Game; }
	}

	/// <summary>
	/// Logs in from the login screen and waits for the Town, once; the job tests of the lobby's
	/// screens start from there and leave the game in the Town with their screens closed. A new
	/// account takes the nickname given.
	/// </summary>
	public void EnterTown(string nickname = PlayerName)
	{
		if (inTown)
			return;
		Click(LoginControl.GetInstance().EnterGameBtn);
		Until(() => LobbyControl.GetInstance() != null || AnimateUI.GetInstance() != null);
		LobbyControl lobby = LobbyControl.GetInstance();
		if (lobby != null)
		{
			// A new account: a nickname, then a class and its create button.
			lobby.IDField.value = nickname;
			Until(() => lobby.ConfirmBtn.isEnabled);
			Click(lobby.ConfirmBtn);
			if (!Until(() => UnityEngine.Object.FindObjectOfType<ClassSelectControl>() != null))
				throw new InvalidOperationException("the nickname " + nickname + " was not taken");
			Click(UnityEngine.Object.FindObjectOfType<ClassSelectControl>().Classes[0]);
			Until(() => UnityEngine.Object.FindObjectOfType<ClassInfoControl>() != null);
			Click(UnityEngine.Object.FindObjectOfType<ClassInfoControl>().Classes[0].transform.Find("Create"));
		}
		// A new device sends its new level 1 hero to the opening tutorial first: the player plays it.
		if (Until(() => Engine.LoadedScene == "Play_Tutorial" || (Engine.LoadedScene == "Town" && AnimateUI.GetInstance() != null), 900)
			&& Engine.LoadedScene == "Play_Tutorial")
			PlayTutorial();
		inTown = Until(() => Engine.LoadedScene == "Town" && AnimateUI.GetInstance() != null, 900);
		if (!inTown)
			throw new InvalidOperationException("the game did not reach the Town (scene " + Engine.LoadedScene + ")");
		// A new account is offered the first purchase bonus, then its attendance: the player
		// closes both.
		AnimateUI town = AnimateUI.GetInstance();
		if (Until(() => town.BuyEvent != null, 100))
			Click(town.BuyEvent.transform.Find("Close"));
		if (Until(() => town.m_kAttendEvent != null, 100))
			Click(town.m_kAttendEvent.transform.Find("Close"));
		Until(() => town.BuyEvent == null && town.m_kAttendEvent == null);
	}

	/// <summary>
	/// After a logout (the login screen's buttons up): logs in again from the login screen as
	/// EnterTown does, back to the Town.
	/// </summary>
	public void LogInAgain(string nickname = PlayerName)
	{
		inTown = false;
		EnterTown(nickname);
	}

	/// <summary>
	/// Plays as a new player of this device: logs the shared account out, removes the device's
	/// login file (userfile-dorvafen) so that the login makes a new account with the nickname given
	/// (the device has played the opening tutorial, so its level 1 hero goes to the Town), and runs
	/// play with the new account's record. At the end the shared account's file is put back and, from
	/// the Town, the shared account logged in again; when play fails, its failure is the one reported.
	/// </summary>
	public void AsNewAccount(string nickname, Action<PlayerRecord> play)
	{
		EnterTown();
		string device = Path.Combine(Application.persistentDataPath, "userfile-dorvafen");
		string shared = File.ReadAllText(device);
		OptionTests.LogOut();
		File.Delete(device);
		bool played = false;
		try
		{
			LogInAgain(nickname);
			Assert.Equal(nickname, Record.Name);
			play(Record);
			played = true;
		}
		finally
		{
			File.WriteAllText(device, shared);
			try
			{
				OptionTests.LogOut();
				LogInAgain();
			}
			catch (Exception) when (!played)
			{
			}
		}
		Assert.Equal(PlayerName, Record.Name);
	}

	/// <summary>The opening tutorial's tips in the order the player saw them (EnterTown plays it).</summary>
	public readonly List<string> TutorialTips = new List<string>();

	/// <summary>Whether the HUD showed its options button at any of the opening tutorial's tips.</summary>
	public bool TutorialOptionsButton;

	/// <summary>
	/// Plays the opening tutorial as a player does: reads each of its four tips and, once a tip lets
	/// touches through, taps the button it points at and holds attack on the training dummies until
	/// the next tip; after the fever lesson the cut scenes play and the game goes to the Town.
	/// </summary>
	void PlayTutorial()
	{
		PlayTutorial tutorial = UnityEngine.Object.FindObjectOfType<PlayTutorial>();
		for (int step = 1; step <= 4; step++)
		{
			UI_IngameTutorial tip = null;
			if (!Until(() => tutorial.ScriptCount == step && (tip = UnityEngine.Object.FindObjectOfType<UI_IngameTutorial>()) != null
				&& tip.gameObject.activeInHierarchy && !tip.ClickBg.enabled))
				throw new InvalidOperationException("the tutorial's tip " + step + " did not show");
			TutorialTips.Add(tip.ExplainLabel.text);
			BattleUIControl hud = BattleUIControl.GetInstance();
			TutorialOptionsButton |= hud.GameOption.activeInHierarchy;
			if (step == 1)
				continue;
			Transform button = step == 3 ? hud.Button.transform.Find("skillButton1") : step == 4 ? hud.FeverButton.transform.Find("FeverBtn") : null;
			if (button != null)
			{
				button.SendMessage("OnPress", true);
				button.SendMessage("OnPress", false);
			}
			hud.Attack.SendMessage("OnPress", true);
			Until(() => tutorial.ScriptCount > step);
			hud.Attack.SendMessage("OnPress", false);
		}
	}

	/// <summary>
	/// Runs frames (a tenth of a second each) until the condition holds; false after maxFrames.
	/// While a web request is on its way, frames run without game time, so the game's own
	/// timeouts never outrun the servers' answers (up to a minute of the wall clock).
	/// </summary>
	public static bool Until(Func<bool> condition, int maxFrames = 600)
	{
		Stopwatch clock = Stopwatch.StartNew();
		for (int i = 0; i < maxFrames && clock.Elapsed.TotalSeconds < 60; i++)
		{
			if (condition())
				return true;
			bool waiting = Engine.RequestsInFlight > 0;
			Engine.Step(waiting ? 0f : 0.1f);
			Thread.Sleep(5);
			if (waiting)
				i--;
		}
		return condition();
	}

	/// <summary>
	/// Touches a Town side button that walks the hero to its mode bridge once the requests before it
	/// have ended: requests sent one after another raise the indicator over the Town, which stops the walk.
	/// </summary>
	public static void WalkTo(UIButton sideButton)
	{
		Until(() => false, 10);
		Assert.True(Until(Idle), "the Town's requests did not end");
		Click(sideButton);
	}

	/// <summary>The first live object of the type that matches (the first one, without a condition).</summary>
	public static T Find<T>(Func<T, bool> which = null) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(), x => which == null || which(x));
	}

	/// <summary>No request is waiting for its answer, and the indicator that blocks touches is down.</summary>
	public static bool Idle()
	{
		return Engine.RequestsInFlight == 0 && (GAME.GetInstance().Indicator == null || !GAME.GetInstance().Indicator.activeSelf);
	}

	/// <summary>A touch on the object: NGUI sends it OnClick.</summary>
	public static void Click(Component widget)
	{
		widget.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	public void Dispose()
	{
		servers.Dispose();
	}
}

[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<GameSession>
{
}
