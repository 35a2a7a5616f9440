using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The seven-day event window: for the chosen day, its missions (SevenDayGridCtrl) and its package
/// (shop). Rewards can be taken for the days the event has reached.
/// </summary>
public class SevenDayevent : MonoBehaviour
{
	public SevenDayGridCtrl MissionGrid;
	public SevenDayShop shop;
	public UIToggle[] DayTabs;

	private JSONObject m_json;
	private int m_nEventDay = 1;
	private int m_nSelectedDay = 1;

	public void InitData(JSONObject json)
	{
		this.m_json = json;
		this.m_nEventDay = json.GetInt("event_day");
		this.SelectDay(this.m_nSelectedDay);
	}

	public void SelectDay(int day)
	{
		this.m_nSelectedDay = day;
		if (day - 1 < this.DayTabs.Length)
		{
			this.DayTabs[day - 1].value = true;
		}
		JSONObject missions = JSONObject.CreateArray();
		JSONObject allMissions = this.m_json["event_list"];
		for (int i = 0; allMissions != null && i < allMissions.Count; i++)
		{
			if (allMissions[i].GetInt("day") == day)
			{
				missions.Put(allMissions[i]);
			}
		}
		this.MissionGrid.InitGrid(missions, -1);
		JSONObject packages = this.m_json["package_list"];
		for (int i = 0; packages != null && i < packages.Count; i++)
		{
			if (packages[i].GetInt("buy_day") == day)
			{
				this.shop.InitData(packages[i]);
			}
		}
	}

	/// <summary>
	/// A day tab's change: a tab turned on shows its day and turns the day shown before off; the tab
	/// of the day shown stays on.
	/// </summary>
	public void OnDayTab()
	{
		int shown = this.m_nSelectedDay;
		for (int i = 0; i < this.DayTabs.Length; i++)
		{
			if (this.DayTabs[i].value && i + 1 != shown)
			{
				this.SelectDay(i + 1);
				this.DayTabs[shown - 1].value = false;
				return;
			}
		}
		this.DayTabs[shown - 1].value = true;
	}

	/// <summary>
	/// The close button: the window goes and the Town forgets it.
	/// </summary>
	public void OnClickClose()
	{
		AnimateUI.GetInstance().m_SevendayEvent = null;
		Destroy(this.gameObject);
	}

	/// <summary>
	/// True when the chosen day has been reached.
	/// </summary>
	public bool IsEnableGetByDayCount()
	{
		return this.m_nSelectedDay <= this.m_nEventDay;
	}
}
