/*
 * Builds a recycled scroll list of raid boss entries from the "bosslist" array of a server JSON
 * reply. InitGrid destroys earlier cells, creates at most five cell objects through AddItem and
 * registers SetRaidInfo as the wrap content's item callback. The wrap content then refills those
 * few cells from the stored list as rows scroll into view. The stored list and index are shared
 * state that SetRaidInfo reads, so InitGrid must run first.
 */
using UnityEngine;
using System.Collections.Generic;
using CALRERO;

public class RaidGridCtrl : MonoBehaviour
{
	public AddItem AddItemComponent;
	public UIWrapContentExpansion WrapContent;

	/// <summary>
	/// Index given to InitGrid, passed to every cell's initButton.
	/// </summary>
	int m_nIndex;
	/// <summary>
	/// Set when InitGrid reaches its end and never cleared here, so it stays true after the first
	/// full run.
	/// </summary>
	bool m_bComplateRadeInfo = false;

	List<GameObject> m_listRaidInfo = new List<GameObject>();
	JSONObject m_raidInfoList = new JSONObject();

	public List<GameObject> RaidInfoList { get { return m_listRaidInfo;} set {m_listRaidInfo = value;}}

	public void InitGrid(int index, JSONObject json)
	{
		m_nIndex = index;

		// Cells from an earlier call are destroyed before new ones are made, so repeated calls do
		// not stack rows.
		if(m_listRaidInfo.Count > 0)
		{
			gameObject.GetComponent<AddItem>().DestroyAllItem();
			m_listRaidInfo.Clear();
		}

		m_raidInfoList = json["bosslist"];
		
		// A null list returns before any cells are created, but the earlier cells are already gone
		// and the completion flag keeps its old value.
		if (m_raidInfoList == null)
			return;

		// Caps the number of physical cells: 12 bosses give 5 reused cells, and 3 bosses give 3.
		int nCreateCount = 5;
		if(m_raidInfoList.Count < nCreateCount)
			nCreateCount = m_raidInfoList.Count;

		AddItemComponent.ItemCount = nCreateCount;

		// Only index 0 shows the no-boss message and object on the raid panel when the list is
		// empty.
		if(m_raidInfoList.Count == 0 && index == 0)
		{
			AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().NoBossMSg.enabled = true;
			AnimateUI.GetInstance().Raid.GetComponent<RaidinfoCtrl>().NoBoss.SetActive(true);
		}

		m_listRaidInfo = AddItemComponent.SetItem("UI/UI_RaidCell", Vector3.one);
		// The first call enables the wrap content and hooks the callback. Later calls only
		// reposition, re-sort and reset the scroll view so a rebuilt list starts at the top.
		if (!WrapContent.enabled)
		{
			WrapContent.enabled = true;
			WrapContent.onInitializeItem = SetRaidInfo;
			WrapContent.RepositionChildrenToStartFromTop(
				gameObject.GetComponentInParent<UIPanel>(), 
				0, 
				m_raidInfoList.Count,
				nCreateCount);
		}
		else if (WrapContent.enabled)
		{
			WrapContent.RepositionChildrenToStartFromTop(
				gameObject.GetComponentInParent<UIPanel>(), 
				0, 
				m_raidInfoList.Count,
				nCreateCount);
			WrapContent.SortBasedOnScrollMovement();
			WrapContent.GetComponentInParent<UIScrollView>().ResetPosition();
		}

		WrapContent.GetComponent<UIGrid>().enabled = true;
		WrapContent.GetComponent<UIGrid>().Reposition();

		m_bComplateRadeInfo = true;
	}

	
	/// <summary>
	/// _nDataIndex is the row in the stored list. Rows past its end leave the cell as it was.
	/// </summary>
	public void SetRaidInfo(GameObject _go, int _wrapIndex, int _realIndex, int _nDataIndex)
	{
		if( m_raidInfoList.Count > _nDataIndex )
		{
			JSONObject Info = m_raidInfoList[_nDataIndex];
			_go.GetComponent<RaidinfoItemCtrl>().initButton(m_nIndex);
			_go.GetComponent<RaidinfoItemCtrl>().InitData(
				Info.GetInt("dungeonid"), 
				Info.GetInt("remainsec"), 
				Info.GetInt("remainhp"), 
				Info.GetString("creaternick"), 
				Info.GetInt("bossraidid"), 
				Info.GetString("getreward"), 
				Info.GetString("doreward"));
		}
	}
	
	public bool IsRaidListComplate()
	{
		return m_bComplateRadeInfo;
	}
}
