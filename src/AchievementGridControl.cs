/*
 * Builds the scrolling grid of achievement rows for one loop type, using the AddItem component to
 * create and destroy row objects. InitGrid makes count rows and fills them in order. Cleared but
 * unclaimed entries come first through PreProcess, then every other entry of that type in list
 * order. afterProcess then moves claimed entries to the end by destroying their row and appending
 * a fresh one. The reward getters scan the rows whose receive button is in claim state.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Achievement grid control.
/// </summary>
public class AchievementGridControl : MonoBehaviour {

	private List<GameObject> m_listItem = new List<GameObject>(); 

	public List<GameObject> ItemList
	{
		get{ return  m_listItem;}
		set{ m_listItem = value;}
	}

	/// <summary>
	/// TopIndex is the next row to fill. TopCount holds the AchiveList indices already placed by
	/// PreProcess, so the main loop skips them.
	/// </summary>
	private int TopIndex = 0;
	private List<int> TopCount = new List<int>();
	
	/// <summary>
	/// Clear this instance.
	/// </summary>
	public void Clear()
	{
		// Removes every row and resets the counters, then repositions the grid and resets the
		// scroll view so new content starts at the top.
		gameObject.GetComponent<AddItem>().DestroyAllItem();
		
		m_listItem.Clear();
		TopCount.Clear();
		TopIndex = 0;
		gameObject.GetComponent<AddItem>().ItemCount = 0;
		gameObject.GetComponent<UIGrid>().Reposition();
		
		gameObject.GetComponentInParent<UIScrollView>().UpdatePosition();
		gameObject.GetComponentInParent<UIScrollView>().ResetPosition();
		gameObject.GetComponentInParent<UIScrollView>().Press(false);
	}
	
	/// <summary>
	/// Inits the grid.
	/// </summary>
	/// <param name="achieveList">Achieve list.</param>
	/// <param name="count">Count.</param>
	/// <param name="looptype">Looptype.</param>
	public void InitGrid(JSONObject achieveList, int count, int looptype)
	{	
		Clear();

		// Row indexing by TopIndex relies on count being the number of entries of this loop type.
		// CheckTapNewAndCount computes it that way.
		gameObject.GetComponent<AddItem>().ItemCount = count;
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_AchievementItem", Vector3.one, count);
		
		PreProcess(achieveList, looptype);
		
		for(int nLoop = 0; nLoop < achieveList.Count; nLoop++)
		{
			// Skips entries PreProcess already placed, so each entry fills at most one row.
			if(false == TopCount.Contains(nLoop) && achieveList[nLoop].GetInt("event_loop_type") == looptype)
			{
				m_listItem[TopIndex].GetComponent<AchievementItemControl>().SetData(achieveList[nLoop]);
				TopIndex++;
			}
		}
		
		// Claimed entries were already placed by the loop above. Renewing them destroys their row
		// and appends a new one, so they end up last.
		afterProcess(achieveList, looptype);
		
		gameObject.GetComponent<UIGrid>().Reposition();
		
		gameObject.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Pres the process.
	/// </summary>
	/// <param name="achieveList">Achieve list.</param>
	/// <param name="looptype">Looptype.</param>
	private void PreProcess(JSONObject achieveList, int looptype)
	{
		for(int nLoop = 0; nLoop < achieveList.Count; nLoop++)
		{
			// Here a missing rewardflag counts as "N". afterProcess, by contrast, requires an
			// explicit "Y".
			if(achieveList[nLoop].OptString("clearflag") == "Y" && achieveList[nLoop].OptString("rewardflag", "N") == "N" && achieveList[nLoop].GetInt("event_loop_type") == looptype)
			{
				m_listItem[TopIndex].GetComponent<AchievementItemControl>().SetData(achieveList[nLoop]);
				
				TopCount.Add(nLoop);
				TopIndex++;
			}
			
		}
	}
	
	/// <summary>
	/// After the process.
	/// </summary>
	/// <param name="achieveList">Achieve list.</param>
	/// <param name="looptype">Looptype.</param>
	private void afterProcess(JSONObject achieveList, int looptype)
	{
		for(int nLoop = 0; nLoop < achieveList.Count; nLoop++)
		{
			if(achieveList[nLoop].OptString("clearflag") == "Y" && achieveList[nLoop].OptString("rewardflag") == "Y" && achieveList[nLoop].GetInt("event_loop_type") == looptype)
			{
				RenewalData(achieveList[nLoop], achieveList[nLoop].GetInt("event_id"));
			}
		}
	}
	
	/// <summary>
	/// Renewals the data.
	/// </summary>
	/// <param name="data">Data.</param>
	/// <param name="achiveid">Achiveid.</param>
	public void RenewalData(JSONObject data, int achiveid)
	{
		// Only the first row with this achievement id is destroyed. If none matches, a new row is
		// still appended.
		for(int nLoop = 0; nLoop < gameObject.GetComponent<AddItem>().ItemCount; nLoop++)
		{
			if(m_listItem[nLoop].GetComponent<AchievementItemControl>().m_achieveID == achiveid)
			{
				gameObject.GetComponent<AddItem>().DestroyItem(nLoop);
				break;
			}
		}
		
		InsertData(data);
	}
	
	/// <summary>
	/// Inserts the data.
	/// </summary>
	/// <param name="data">Data.</param>
	public void InsertData(JSONObject data)
	{
		// m_listItem is replaced by the list SetItem returns, and the new row is taken as its last
		// element.
		m_listItem = gameObject.GetComponent<AddItem>().SetItem("UI/UI_AchievementItem", Vector3.one, 1);
		gameObject.GetComponent<UIGrid>().Reposition();
		
		m_listItem[m_listItem.Count - 1].GetComponent<AchievementItemControl>().SetData(data);
	}

	/// <summary>
	/// Gets the rewardable list.
	/// </summary>
	/// <returns>The rewardable list.</returns>
	public JSONObject GetRewardableList()
	{
		// Collects the EventID (user_event_idx) of every row whose RewardEnable is true, as
		// strings.
		JSONObject event_idx = new JSONObject();

		for(int nLoop = 0; nLoop < gameObject.GetComponent<AddItem>().ItemCount; nLoop++)
		{
			if(true == m_listItem[nLoop].GetComponent<AchievementItemControl>().RewardEnable())
			{
				event_idx.Put(m_listItem[nLoop].GetComponent<AchievementItemControl>().EventID.ToString());
			}
		}

		return event_idx;
	}

	/// <summary>
	/// Gets the reward list exp.
	/// </summary>
	/// <returns>The reward list exp.</returns>
	public int GetRewardListExp()
	{
		int RewardExp = 0;

		// Sums m_ExpValue over the same rows GetRewardableList selects, so both agree if the rows
		// do not change between the calls.
		for(int nLoop = 0; nLoop < gameObject.GetComponent<AddItem>().ItemCount; nLoop++)
		{
			if(true == m_listItem[nLoop].GetComponent<AchievementItemControl>().RewardEnable())
			{
				RewardExp += m_listItem[nLoop].GetComponent<AchievementItemControl>().m_ExpValue;		
			}
		}
		
		return RewardExp;
	}
}
