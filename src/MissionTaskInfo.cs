/*
 * Renders one mission task row: its description, reward and completion mark. InitTaskInfo reads
 * the task's data row by ID and formats the naming string by task type, with column 5 as the
 * target value and column 3 as the NPC code. RenewalInfo later rewrites only Kill tasks with a new
 * count, using the ID stored by InitTaskInfo.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class MissionTaskInfo : MonoBehaviour {

    public UILabel Content;
    public UILabel RewardType;
    public UILabel Reward;
    public UISprite Checker;
    public GameObject TaskEffect;
    /// <summary>
    /// Stays 0 until InitTaskInfo gets a nonzero ID, and RenewalInfo does nothing while it is 0.
    /// </summary>
    int TaskID = 0;

    public void InitTaskInfo(int nIndex, int nTaskID, bool bCheck)
    {
        if (nTaskID == 0)
        {
            return;
        }

        this.TaskID = nTaskID;
        List<string> taskinfo = Data.GetInstance().Mission_Task_Dic[nTaskID];
        List<string> monsterName = new List<string>();
        string Tx_task = Data.GetString_NAMING(taskinfo[0]);
        string task = taskinfo[2];

        StringBuilder sb = new StringBuilder();

        switch (task)
        {
            /* 퍼펙트 , 노히트, 미션종료를 조건으로 받으나 UI에 텍스트만 표기 */

            case "HP1":
            case "HP2":
            case "Combo":

                // These types show only the target value from column 5; nothing here tracks
                // progress for them.
                sb.AppendFormat(Tx_task, taskinfo[5]);
                this.Content.text = sb.ToString();

                break;

            case "Kill":
                monsterName = GAME.GetInstance().GetNPCStatByCode(int.Parse(taskinfo[3]));

                // The Kill text takes the monster name, current count and target. A completed task
                // shows target of target; otherwise the checker's stored TaskValues count is
                // shown.
                if (GAME.GetInstance().GetComponent<MissionChecker>().CheckTasks[nIndex])
                {
                    /* 미션 테스크 만족하면 */
                    sb.AppendFormat( Tx_task, Data.GetString_NAMING(monsterName[0]), taskinfo[5], taskinfo[5]);
                }
                else if (!GAME.GetInstance().GetComponent<MissionChecker>().CheckTasks[nIndex])
                {
                    /* 못하면 */
                    sb.AppendFormat(Tx_task, Data.GetString_NAMING(monsterName[0]), GAME.GetInstance().GetComponent<MissionChecker>().TaskValues[nIndex], taskinfo[5]);
                }

                this.Content.text = sb.ToString();


                break;

            case "Time1":

                sb.AppendFormat(Tx_task, taskinfo[5]);
                this.Content.text = sb.ToString();

                break;

            case "Time2":
                monsterName = GAME.GetInstance().GetNPCStatByCode(int.Parse(taskinfo[3]));

                // The Time2 argument order is value first and monster name second, unlike Kill.
                sb.AppendFormat( Tx_task, taskinfo[5], Data.GetString_NAMING(monsterName[0]));

                this.Content.text = sb.ToString();


                break;

            case "Item":
                this.Content.text = Data.GetString_NAMING(Data.GetInstance().Mission_Task_Dic[nTaskID][0]);
                break;

            case "Skill2":
                this.Content.text = Tx_task;
                break;

            case "Die":
                this.Content.text = Tx_task;
                break;
        }


        
        if (RewardType != null)
        {
            /// RewardType & Reward
            if (taskinfo[6].Equals("Gold"))
            {
                // Column 6 picks the reward label and its colour; any other value leaves the label
                // as it was.
                this.RewardType.color = new Color32(209, 149, 0, 255);
                this.Reward.color = new Color32(209, 149, 0, 255);
                RewardType.text = Data.GetString_UI("STRING_UI_GOLD");
            }
            else if (taskinfo[6].Equals("Exp"))
            {
                this.RewardType.color = Color.green;
                this.Reward.color = Color.green;
                RewardType.text = "EXP";
            }
            else if (taskinfo[6].Equals("Cash"))
            {
                this.RewardType.color = new Color32(170, 0, 255, 255);
                this.Reward.color = new Color32(170, 0, 255, 255);
                RewardType.text =Data.GetString_UI("STRING_UI_BAG_CATEGORY_017");
            }

            sb.Remove(0, sb.Length);
            // The reward amount from column 7 is shown with a leading plus.
            sb.Append("+");
            sb.Append(taskinfo[7]);

            this.Reward.text = sb.ToString();

            // RewardType is placed 10 units past the content label's right edge, and Reward's x is
            // then set to RewardType's width plus 5.
            float width = this.Content.width + this.Content.transform.localPosition.x + 10.0f;
            this.RewardType.transform.localPosition = new Vector3(width, 10, 0);
            width = this.RewardType.width + 5.0f;
            this.Reward.transform.localPosition = new Vector3(width, 0, 0);
        }


        // The check mark follows bCheck, but TaskEffect is only ever switched on here, never off.
        if (bCheck)
        {
            this.Checker.enabled = true;

            if (this.TaskEffect != null)
            {
                TaskEffect.SetActive(true);
            }
        }
        else if (!bCheck)
        {
            this.Checker.enabled = false;
        }


    }

    /// <summary>
    /// Only Kill tasks are refreshed, and the count is capped at the target from column 5.
    /// </summary>
    public void RenewalInfo(int count)
    {
        if (TaskID == 0)
        {
            return;
        }

        List<string> taskinfo = Data.GetInstance().Mission_Task_Dic[TaskID];
        string Tx_task = Data.GetString_NAMING(taskinfo[0]);
        string task = taskinfo[2];

        switch (task)
        {
            case "Kill":
                List<string> monsterName = GAME.GetInstance().GetNPCStatByCode(int.Parse(taskinfo[3]));

                // A count above the target is clamped to it and turns on the check mark.
                if (count > int.Parse(taskinfo[5]))
                {
                    count = int.Parse(taskinfo[5]);

                    if (this.Checker.enabled == false)
                    {
                        this.Checker.enabled = true;
                    }
                }

                // Same argument order as the Kill text in InitTaskInfo: name, count, target.
                Tx_task = string.Format(Tx_task, Data.GetString_NAMING(monsterName[0]), count, taskinfo[5]);

                this.Content.text = Tx_task;

                break;
        }

    }
}
