/*
 * InitIconInfo stores a boss's state and draws its lock, stars and remaining plays. A touch passes
 * that state to the parent elite lobby, with the index counted from 1.
 */
using UnityEngine;

/// <summary>
/// One elite dungeon boss: locked or open, its stars, and the plays left today. A touch selects it
/// in the elite lobby.
/// </summary>
public class UIEliteDungeonBossIcon : MonoBehaviour
{
	public UISprite Lock;
	public UISprite Selected;
	public UISprite[] Stars;
	public UILabel ClearCount;

	private bool m_bOpen;
	private int m_nIndex;
	private int m_nStageID;
	private int m_nEngageCnt;
	private int m_nRank;
	private int m_nMaxCount;

	public void InitIconInfo(bool bOpen, int index, int stageID, int engageCnt, int rank, int maxCount, int resetCnt)
	{
		this.m_bOpen = bOpen;
		this.m_nIndex = index;
		this.m_nStageID = stageID;
		this.m_nRank = rank;
		this.m_nMaxCount = maxCount;
		this.Lock.enabled = !bOpen;
		for (int i = 0; i < this.Stars.Length; i++)
		{
			// Lights the first rank stars; with rank 2 and three stars, stars 0 and 1 are shown.
			this.Stars[i].enabled = i < rank;
		}
		this.SetClearCount(engageCnt);
	}

	public void SetClearCount(int count)
	{
		this.m_nEngageCnt = count;
		// Shows plays left over the maximum: maxCount 5 and count 2 give "3/5".
		this.ClearCount.text = string.Format("{0}/{1}", this.m_nMaxCount - count, this.m_nMaxCount);
	}

	public void SetSelect(bool bSelect)
	{
		this.Selected.enabled = bSelect;
	}

	public void OnClick()
	{
		// A locked icon ignores touches and stays unselected.
		if (!this.m_bOpen)
		{
			return;
		}
		this.SetSelect(true);
		// m_nIndex counts from 0, hence the +1 for the lobby.
		base.GetComponentInParent<UIEliteDungeonLoby>().SelectBossIcon(this.m_nIndex + 1, this.m_nStageID, this.m_bOpen, this.m_nRank, this.m_nEngageCnt);
	}
}
