/*
 * Loads one level-design prefab when the scene starts, choosing its resource folder from the play
 * mode: guerilla, expedition, bossraid or elite subfolders, or leveldesign_prefab itself for
 * scenario. For example, GUERILLA with name "A" loads "leveldesign_prefab/guerilla/A". An empty
 * LevelDesignName, or any other mode, loads nothing.
 */
using UnityEngine;

public class LevelDesignLoader : MonoBehaviour {
	void Start() {
		if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.EXPEDITION)
		{
			if (!GAME.GetInstance().LevelDesignName.Equals(string.Empty))
			{
				if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.GUERILLA)
				{
                    ResManager.Instance.Load("leveldesign_prefab/guerilla/" + GAME.GetInstance().LevelDesignName);
				}
				else
				{
                    ResManager.Instance.Load("leveldesign_prefab/expedition/" + GAME.GetInstance().LevelDesignName);
				}
			}
		}
		else if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.RAID || GAME.GetInstance().playMode == CALRERO.PLAY_MODE.ELITE)
		{
			if (!GAME.GetInstance().LevelDesignName.Equals(string.Empty))
			{
				if (GAME.GetInstance().playMode == CALRERO.PLAY_MODE.RAID)
				{
					ResManager.Instance.Load("leveldesign_prefab/bossraid/" + GAME.GetInstance().LevelDesignName);
				}
				else
				{
					ResManager.Instance.Load("leveldesign_prefab/elite/" + GAME.GetInstance().LevelDesignName);
				}
			}
		}
		else if(GAME.GetInstance().playMode == CALRERO.PLAY_MODE.SCENARIO)
		{
			if (!GAME.GetInstance().LevelDesignName.Equals(string.Empty))
			{
                ResManager.Instance.Load("leveldesign_prefab/" + GAME.GetInstance().LevelDesignName);
            }
		}
		
		// Cleared in every mode, even when nothing loaded, so each name is used by a single Start.
		GAME.GetInstance().LevelDesignName = string.Empty;
	}
}
