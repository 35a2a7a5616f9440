using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does Unity's part and no more. It fills the scene table (each scene name the game
/// loads to the root objects that start that scene's flow, kept as prefabs under Scenes/ in the
/// resources folder), loads Intro as a player's launch does, and runs the frame loop until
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
	};

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 900;
		// The exe sits in start/bin/<configuration>/<framework>/ of the checkout.
		string root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
		Engine.ResourcesPath = Path.Combine(root, "src/Resources");
		Engine.PersistentDataPath = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "GameClient");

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
		Application.LoadLevel("Intro");
		Engine.Run(frames);
		return 0;
	}
}
