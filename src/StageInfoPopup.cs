/*
 * Fills the three challenge entries from columns 15 to 17 of the current stage's Mission_Stage_Dic
 * row, pairing each with the matching MissionChecker CheckTasks entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class StageInfoPopup : MonoBehaviour
{
	public GameObject[] Challenges;

	private void Start()
	{
		List<string> list = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];
		int num = 15;
		for (int i = 0; i < 3; i++)
		{
			this.Challenges[i].GetComponent<MissionTaskInfo>().InitTaskInfo(i, int.Parse(list[num]), GAME.GetInstance().GetComponent<MissionChecker>().CheckTasks[i]);
			num++;
		}
	}
}
