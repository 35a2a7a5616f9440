// Stand-in for the Unity engine (UnityEngine.SceneManagement): loads scenes from the scene table the
// start fills (Engine.RegisterScene), as Application.LoadLevel does.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;

		public string name { get { return m_Name; } }
		public int buildIndex { get { return Engine.SceneIndex(m_Name); } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene()
		{
			Scene s = new Scene();
			s.m_Name = Engine.s_LoadedScene;
			return s;
		}

		public static void LoadScene(string sceneName) { Application.LoadLevel(sceneName); }
		public static void LoadScene(int sceneBuildIndex) { Application.LoadLevel(sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return Application.LoadLevelAsync(sceneName); }
	}
}
