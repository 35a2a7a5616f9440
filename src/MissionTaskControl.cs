/*
 * Fills the stage's mission task rows from its data row: child i of this object shows the task ID
 * in column 15 + i. A task of type Time2 turns on the mission checker's Time2 check, using the
 * boss ID from the task's column 3.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTaskControl : MonoBehaviour {
    /// <summary>
    /// 미션 목록 초기화
    /// </summary>
    public void InitMissionTask()
    {
        List<string> stage = Data.GetInstance().Mission_Stage_Dic[GAME.GetInstance().StageID];

        int nChildCount = this.gameObject.transform.childCount;
        // Task IDs begin at column 15, so the child count sets how many columns are read; for
        // example, three children read columns 15 to 17.
        int firstTaskIndex = 15;

        for (int i = 0; i < nChildCount; i++)
        {
            int nTaskID = int.Parse(stage[firstTaskIndex + i]);
            
            if (nTaskID > 0)
            {
                this.gameObject.transform.GetChild(i).GetComponent<MissionTaskInfo>().InitTaskInfo(i, nTaskID, GAME.GetInstance().GetComponent<MissionChecker>().CheckTasks[i]);
            }
            else if (nTaskID == 0)
            {
                this.gameObject.transform.GetChild(i).gameObject.SetActive(false);
            }

            List<string> taskInfo = Data.GetInstance().Mission_Task_Dic[nTaskID];

            if (taskInfo[2].Equals("Time2"))
            {
                GAME.GetInstance().missionChecker.Time2Check = true;
                GAME.GetInstance().missionChecker.Time2BossID = int.Parse(taskInfo[3]);
            }
        }
    }
}
