using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Servers;
using Servers.Web;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. It fills the scene table (each scene name the game
/// loads to the root objects that start that scene's flow, kept as prefabs under Scenes/ in the
/// resources folder), starts the stand-in servers on free ports of this machine and points the
/// GAME prefab's settings at them, loads Intro as a player's launch does, and runs the frame loop until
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
		new[] { "Lobby", "Scenes/Lobby" },
		new[] { "Loading", "Scenes/Loading" },
		new[] { "Town", "Scenes/TownMap", "Scenes/Town" },
		new[] { "Level_Scenario_01", "Scenes/Level_Scenario_01" },
		new[] { "Level_Scenario_02", "Scenes/Level_Scenario_02" },
		new[] { "Level_Arena_01", "Scenes/Level_Arena_01" },
		new[] { "Level_Expedition_01", "Scenes/Level_Arena_01", "Scenes/Level_Expedition_01" },
		new[] { "Play_Tutorial", "Scenes/Play_Tutorial" },
		new[] { "level_BF_01", "Scenes/level_BF_01" },
		new[] { "Party_3pve_01", "Scenes/Party_3pve_01" },
		new[] { "Level_Raid_01", "Scenes/Level_Raid_01" },
		// The friend battle's and the ruby battle's arenas are laid out as the 1vs1 arena.
		new[] { "Level_Arena_02", "Scenes/Level_Arena_01" },
		new[] { "Level_Arena_04", "Scenes/Level_Arena_01" },
		new[] { "level_BF_02", "Scenes/level_BF_02" },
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

		// The stand-ins take free ports of this machine; the GAME prefab's settings are pointed at them.
		IPPort settings = ((GameObject)Resources.Load("appBundle/Game/GAME")).GetComponent<GAME>().Server;
		GameSocketServer game = new GameSocketServer(0);
		string gameServer = Host(settings.GameServer) + ":" + game.Port;
		int webPort = FreePort();
		WebApiServer web = new WebApiServer(webPort, Path.Combine(root, "stubs/Servers/Web/patch"), gameServer, Path.Combine(root, "src/Resources/Data"));
		web.Start();
		game.WebOps = web.Ops;
		string webServer = Host(settings.WebServer) + ":" + webPort;
		settings.GameServer = gameServer;
		settings.WebServer = settings.GlobalServer = webServer;
		settings.GlobalServerList = new[] { webServer };
		settings.PatchUrl = "http://" + webServer + "/patch/";
		// A battle's characters come with the gear they wear in the web record, and a 1vs1 result is
		// the web record's 1vs1 ranking entry: total points, wins and losses.
		game.CharacterGear = web.Ops.JoinGear;
		game.Result1vs1 = (aid, result, total) =>
		{
			PlayerRecord player = web.Ops.Player(aid);
			if (player == null)
				return;
			int[] score = player.Pvp((int)CALRERO.PVP_TYPE.MATCH_1VS1);
			score[0] = total;
			if (result == 1)
				score[1]++;
			else if (result == 0)
				score[2]++;
		};
		// A free battle result adds to the web record's free battle ranking entry: total honour
		// points, kills and deaths.
		game.ResultFree = (aid, kills, deaths, total) =>
		{
			PlayerRecord player = web.Ops.Player(aid);
			if (player == null)
				return;
			int[] score = player.Pvp((int)CALRERO.PVP_TYPE.MATCH_FREE);
			score[0] = total;
			score[1] += kills;
			score[2] += deaths;
		};

		Application.LoadLevel("Intro");
		return new RunningServers(web, game);
	}

	static string Host(string address)
	{
		return address.Substring(0, address.LastIndexOf(':'));
	}

	static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	public sealed class RunningServers : IDisposable
	{
		readonly WebApiServer web;
		readonly GameSocketServer game;

		/// <summary>The web API stand-in, whose records the tests read.</summary>
		public WebApiServer Web
		{
			get { return web; }
		}

		/// <summary>The socket game server stand-in (the tests shorten its matches).</summary>
		public GameSocketServer Game
		{
			get { return game; }
		}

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
