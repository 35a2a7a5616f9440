// Stand-in for the Unity engine (UnityEngine.Application): scene loading through the scene table the
// start fills (Engine.RegisterScene), quitting the frame loop, and the app's folders and settings.
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public static string loadedLevelName { get { return Engine.s_LoadedScene; } }
		public static int loadedLevel { get { return Engine.SceneIndex(Engine.s_LoadedScene); } }
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; }
		public static SystemLanguage systemLanguage { get { return s_Language; } set { s_Language = value; } }
		static SystemLanguage s_Language = SystemLanguage.English;
		public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
		public static string version { get { return Engine.AppVersion; } }
		public static string dataPath { get { return Engine.ResourcesPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(Engine.ResourcesPath, "StreamingAssets"); } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }

		/// <summary>The folder of PlayerPrefs and saved files (Engine.PersistentDataPath), made when first asked for.</summary>
		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(Engine.PersistentDataPath);
				return Engine.PersistentDataPath;
			}
		}

		public static void OpenURL(string url) { Engine.OpenedURL = url; }
		public static void Quit() { Engine.s_Quit = true; }
		public static void LoadLevel(string name) { Engine.RequestScene(name, null); }
		public static void LoadLevel(int index) { LoadLevel(Engine.SceneName(index) ?? index.ToString()); }

		public static AsyncOperation LoadLevelAsync(string levelName)
		{
			AsyncOperation op = new AsyncOperation();
			Engine.RequestScene(levelName, op);
			return op;
		}

		public static AsyncOperation LoadLevelAsync(int index) { return LoadLevelAsync(Engine.SceneName(index) ?? index.ToString()); }
	}
}
