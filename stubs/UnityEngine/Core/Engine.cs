// Stand-in for the Unity engine: the stand-in's own control class (not part of Unity's API). The start
// and the tests drive the frame loop with Step/Run, fill the scene table with RegisterScene and may set
// the folders; Reset clears everything for a test.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Behaviour> s_Tickers = new List<Behaviour>();
		internal static readonly List<KeyValuePair<Object, float>> s_Destroy = new List<KeyValuePair<Object, float>>();
		internal static GameObject s_Constructing;
		internal static int s_BuildingAsset;
		internal static int s_Suspend;
		internal static bool s_Quit;
		static readonly List<string> s_SceneNames = new List<string>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static string s_PendingScene;
		static AsyncOperation s_PendingLoad;
		internal static string s_LoadedScene = "";
		static string s_ResourcesPath;
		static string s_PersistentDataPath;

		/// <summary>The game's resources folder; by default the nearest src/Resources above the current directory.</summary>
		public static string ResourcesPath
		{
			get
			{
				if (s_ResourcesPath == null)
				{
					for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
					{
						string candidate = Path.Combine(Path.Combine(dir, "src"), "Resources");
						if (Directory.Exists(candidate))
						{
							s_ResourcesPath = candidate;
							break;
						}
					}
				}
				return s_ResourcesPath ?? Path.Combine("src", "Resources");
			}
			set { s_ResourcesPath = value; Resources.s_Cache.Clear(); }
		}

		/// <summary>Application.persistentDataPath (PlayerPrefs live there); by default a folder under the user's temp folder.</summary>
		public static string PersistentDataPath
		{
			get { return s_PersistentDataPath ?? (s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "GameClient")); }
			set { s_PersistentDataPath = value; }
		}

		/// <summary>Length of one frame of Run, in seconds.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Application.version, the app's version as its player settings would give it.</summary>
		public static string AppVersion = "1.0.0.0";

		/// <summary>The last URL that Application.OpenURL was asked to open (nothing is opened).</summary>
		public static string OpenedURL { get; set; }

		internal static int s_RequestsInFlight;

		/// <summary>WWW requests not answered yet; a driver may hold game time while they are on their way.</summary>
		public static int RequestsInFlight { get { return s_RequestsInFlight; } }

		public static bool QuitRequested { get { return s_Quit; } }
		public static string LoadedScene { get { return s_LoadedScene; } }

		public static void RegisterScene(string name, Action build)
		{
			if (!s_SceneNames.Contains(name)) s_SceneNames.Add(name);
			s_Scenes[name] = build;
		}

		/// <summary>Runs one frame: scene load, Start, FixedUpdate, trigger enters, Invoke, Update, coroutines, LateUpdate, end of frame, destruction.</summary>
		public static void Step(float seconds)
		{
			Time.Advance(seconds);
			LoadPendingScene();
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_OnEnabled || mb.m_Started) continue;
				mb.m_Started = true;
				IEnumerator routine = Call(mb, "Start") as IEnumerator;
				if (routine != null) StartCoroutine(mb, routine, null);
			}
			CallAll("FixedUpdate");
			Physics.SendTriggerEnters();
			RunInvokes();
			CallAll("Update");
			ResumeCoroutines(false);
			foreach (Behaviour b in s_Tickers.ToArray())
			{
				if (!b.m_Destroyed && b.isActiveAndEnabled) b.Tick();
			}
			CallAll("LateUpdate");
			ResumeCoroutines(true);
			FlushDestroy(false);
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_OnEnabled && mb.m_Started) Call(mb, message);
			}
		}

		/// <summary>Runs frames of FrameTime, paced by the wall clock, until Application.Quit or maxFrames; returns the frames run.</summary>
		public static int Run(int maxFrames)
		{
			Stopwatch clock = Stopwatch.StartNew();
			int frames = 0;
			while (frames < maxFrames && !s_Quit)
			{
				Step(FrameTime);
				frames++;
				int wait = (int)(frames * FrameTime * 1000f - clock.ElapsedMilliseconds);
				if (wait > 0) Thread.Sleep(wait);
			}
			if (s_Quit)
			{
				foreach (MonoBehaviour mb in s_Behaviours.ToArray()) Call(mb, "OnApplicationQuit");
			}
			return frames;
		}

		/// <summary>Destroys every object, stops coroutines and invokes, and sets time back to zero (the scene table and folders stay).</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (go.transform.parent == null) DestroyGameObject(go);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Tickers.Clear();
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_Destroy.Clear();
			s_PendingScene = null;
			s_PendingLoad = null;
			s_LoadedScene = "";
			s_Quit = false;
			OpenedURL = null;
			Resources.s_Cache.Clear();
			Time.Reset();
		}

		internal static void RequestScene(string name, AsyncOperation load)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			s_PendingScene = name;
			s_PendingLoad = load;
		}

		internal static int SceneIndex(string name) { return s_SceneNames.IndexOf(name); }
		internal static string SceneName(int index) { return index >= 0 && index < s_SceneNames.Count ? s_SceneNames[index] : null; }

		static void LoadPendingScene()
		{
			if (s_PendingScene == null) return;
			AsyncOperation load = s_PendingLoad;
			if (load != null && !load.m_AllowSceneActivation)
			{
				load.m_Progress = 0.9f;
				return;
			}
			string name = s_PendingScene;
			s_PendingScene = null;
			s_PendingLoad = null;
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.parent == null && !go.m_DontDestroy) DestroyGameObject(go);
			}
			s_LoadedScene = name;
			Time.LevelLoaded();
			try
			{
				s_Scenes[name]();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			if (load != null)
			{
				load.m_Progress = 1f;
				load.m_IsDone = true;
			}
			int index = SceneIndex(name);
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (!mb.m_Destroyed && mb.m_OnEnabled) Invoke(mb, "OnLevelWasLoaded", index, true);
			}
		}
	}
}
