/*
 * Keeps progress counts for three sub-missions and toggles a panel that shows them.
 * SaveKillTaskInfo and RenewalSubMissionCount write into SubMissionCount. The panel reads the
 * counts only through RenewalSubMissionInfo, which ToggleInfo calls when opening, so counts saved
 * while the panel is open stay hidden until it is refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class SubMissionPopControl : MonoBehaviour
{
	public GameObject MissionInfo;

	public GameObject MissionOn;

	public GameObject MissionOff;

	public bool IsShow;

	public int[] SubMissionCount = new int[3];

	public void ToggleInfo()
	{
		if (this.IsShow)
		{
			this.MissionOn.SetActive(false);
			this.MissionOff.SetActive(true);
			this.MissionInfo.SetActive(false);
			this.IsShow = false;
		}
		else
		{
			this.MissionOn.SetActive(true);
			this.MissionOn.GetComponent<UIButtonMessage>().target = GAME.GetInstance().Player.gameObject;
			this.MissionOff.SetActive(false);
			this.MissionInfo.SetActive(true);
			this.RenewalSubMissionInfo();
			this.IsShow = true;
		}
	}

	public void RenewalSubMissionCount(int index, int count)
	{
		this.SubMissionCount[index] = count;
	}

	/// <summary>
	/// Counts only for a Kill task whose column 3 matches MonID, and caps the total at column 5.
	/// For example, with a target of 10, accumulated 8 plus count 5 stores 10, while 3 plus 4
	/// stores 7. Task ID 0 returns false without a lookup.
	/// </summary>
	public bool SaveKillTaskInfo(int nTaskID, int MonID, int count, int accumulationCount, int index)
	{
		if (nTaskID == 0)
		{
			return false;
		}
		List<string> list = Data.GetInstance().Mission_Task_Dic[nTaskID];
		string taskType = list[2];
		if (taskType == "Kill" && int.Parse(list[3]) == MonID)
		{
			if (accumulationCount + count > int.Parse(list[5]))
			{
				count = int.Parse(list[5]);
			}
			else
			{
				count = accumulationCount + count;
			}
			this.SubMissionCount[index] = count;
			return true;
		}
		return false;
	}

	public void RenewalSubMissionInfo()
	{
		StageInfoPopup componentInChildren = base.gameObject.GetComponentInChildren<StageInfoPopup>();
		for (int i = 0; i < 3; i++)
		{
			componentInChildren.Challenges[i].GetComponent<MissionTaskInfo>().RenewalInfo(this.SubMissionCount[i]);
		}
	}
}
