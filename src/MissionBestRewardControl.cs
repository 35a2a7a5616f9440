using System.Collections.Generic;
using CALRERO;
using UnityEngine;

/// <summary>
/// The best rewards of the stage in the mission popup: the two items the stage's row names for the
/// selected character's class.
/// </summary>
public class MissionBestRewardControl : MonoBehaviour
{
	public BestRewardInfo[] Rewards;

	public void InitBestRewards()
	{
		List<string> missionData = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];
		// Each class has an item and grade column pair; class 1 is the first pair.
		int offset = 2 * (GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1);
		int[] itemColumns = new int[] { (int)MISSION_STAGE.BEST_REWARD_ITEM_PC1, (int)MISSION_STAGE.BEST_REWARD_ITEM2_PC1 };
		for (int i = 0; i < this.Rewards.Length && i < itemColumns.Length; i++)
		{
			int column = itemColumns[i] + offset;
			this.Rewards[i].InitBestReward_Item(int.Parse(missionData[column]), int.Parse(missionData[column + 1]));
		}
	}
}
