using System;
using System.IO;
using Servers;
using Servers.Web;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. It fills the scene table (each scene name the game
/// loads to the root objects that start that scene's flow, kept as prefabs under Scenes/ in the
/// resources folder), starts the stand-in servers on this machine at the addresses of the GAME
/// prefab's settings, loads Intro as a player's launch does, and runs the frame loop until
/// Application.Quit or the frame limit.
/// Usage: Start [frames] [data folder]
/// </summary>
public static class Program
{
	static readonly string[][] Scenes =
	{
		new[] { "Intro", "Scenes/Intro" },
		new[] { "Patcher", "Scenes/Patcher" },
		new[] { "Login", "Scenes/Login" },
		new[] { "Level_Scenario_01", "Scenes/Level_Scenario_01" },
	};

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
		// The exe sits in start/bin/<configuration>/<framework>/ of the checkout.
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		using (Launch(root, args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "GameClient")))
			Engine.Run(frames);
		return 0;
	}

	/// <summary>
	/// Points the engine at the checkout's resources and the data folder, fills the scene table,
	/// starts the servers and loads Intro. Disposing the result stops the servers.
	/// </summary>
	public static IDisposable Launch(string root, string dataFolder)
	{
		Engine.ResourcesPath = Path.Combine(root, "src/Resources");
		Engine.PersistentDataPath = dataFolder;
		foreach (string[] scene in Scenes)
		{
			string[] entry = scene;
			Engine.RegisterScene(entry[0], () =>
			{
				Console.WriteLine("Scene: " + entry[0]);
				for (int i = 1; i < entry.Length; i++)
					UnityEngine.Object.Instantiate(Resources.Load(entry[i]));
			});
		}

		IPPort settings = ((GameObject)Resources.Load("appBundle/Game/GAME")).GetComponent<GAME>().Server;
		WebApiServer web = new WebApiServer(Port(settings.WebServer), Path.Combine(root, "stubs/Servers/Web/patch"), settings.GameServer, Path.Combine(root, "src/Resources/Data"));
		web.Start();
		GameSocketServer game = new GameSocketServer(Port(settings.GameServer));

		Application.LoadLevel("Intro");
		return new RunningServers(web, game);
	}

	static int Port(string address)
	{
		return int.Parse(address.Substring(address.LastIndexOf(':') + 1));
	}

	sealed class RunningServers : IDisposable
	{
		readonly WebApiServer web;
		readonly GameSocketServer game;

		public RunningServers(WebApiServer web, GameSocketServer game)
		{
			this.web = web;
			this.game = game;
		}

		public void Dispose()
		{
			web.Stop();
			game.Dispose();
		}
	}
}
