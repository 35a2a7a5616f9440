using System.Collections;
using UnityEngine;

/// <summary>
/// The "Loading" scene: shows the progress while it loads the scene the game is heading for, the
/// named scene, the stage's scene or, with neither, the town. Going into a battle it stays up over
/// the loaded scene as "UI_Loading" (NetClient takes it down once the match starts) and hands the
/// loaded scene on to NetClient, which joins the match.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
	public const string TOWN_SCENE = "Town";
	public UISlider ProgressBar;

	private IEnumerator Start()
	{
		string sceneName = GAME.GetInstance().LoadSceneName;
		if (string.IsNullOrEmpty(sceneName))
		{
			sceneName = TOWN_SCENE;
			if (GAME.GetInstance().StageID > 0 && Data.GetInstance().Mission_Stage_Dic.ContainsKey(GAME.GetInstance().StageID))
			{
				sceneName = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID][4];
			}
		}
		bool battle = GAME.GetInstance().playMode == CALRERO.PLAY_MODE.BATTLE;
		// The gold expedition and the Lord of Masters fight a mirror through ExpeditionMgr.
		bool expedition = GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.LOAD_OF_MASTER;
		if (battle || expedition)
		{
			gameObject.name = "UI_Loading";
			DontDestroyOnLoad(gameObject);
		}
		AsyncOperation loader = Application.LoadLevelAsync(sceneName);
		while (!loader.isDone)
		{
			if (this.ProgressBar != null)
			{
				this.ProgressBar.value = loader.progress;
			}
			yield return null;
		}
		if (battle)
		{
			NetClient.GetInstance().OnLoadSceneCompleted();
		}
		else if (expedition)
		{
			ExpeditionMgr.GetInstance().LoadSceneComplete();
			Destroy(gameObject);
		}
	}
}
