using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A scrolled column that shows a long list with a few reused cells (the children of this object).
/// Each cell stands for one data index; onInitializeItem fills a cell whenever it gets a new one.
/// </summary>
public class UIWrapContentExpansion : MonoBehaviour
{
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex, int dataIndex);

	public OnInitializeItem onInitializeItem;
	public int itemSize = 100;
	// Set while jumping to a row: the next sort numbers the cells again from the start index.
	public bool RecountIndex;

	private int m_nStartIndex;
	private int m_nMaxIndex;
	private List<Transform> m_cells = new List<Transform>();
	private List<int> m_dataIndex = new List<int>();
	private List<bool> m_dirty = new List<bool>();

	/// <summary>
	/// Lays the first count cells out from the top of the panel, the first standing for
	/// startIndex, up to maxIndex.
	/// </summary>
	public void RepositionChildrenToStartFromTop(UIPanel panel, int startIndex, int maxIndex, int count)
	{
		this.m_nStartIndex = startIndex;
		this.m_nMaxIndex = maxIndex;
		this.m_cells.Clear();
		this.m_dataIndex.Clear();
		this.m_dirty.Clear();
		for (int i = 0; i < base.transform.childCount && i < count; i++)
		{
			Transform cell = base.transform.GetChild(i);
			cell.localPosition = new Vector3(0f, -i * this.itemSize, 0f);
			this.m_cells.Add(cell);
			this.m_dataIndex.Add(startIndex + i);
			this.m_dirty.Add(true);
		}
		this.InitDirtyCells();
	}

	/// <summary>
	/// Puts the cells back in order of their place from the top and fills the ones that changed.
	/// </summary>
	public void SortBasedOnScrollMovement()
	{
		List<int> order = new List<int>();
		for (int i = 0; i < this.m_cells.Count; i++)
		{
			order.Add(i);
		}
		order.Sort((int a, int b) => this.m_cells[b].localPosition.y.CompareTo(this.m_cells[a].localPosition.y));
		for (int i = 0; i < order.Count; i++)
		{
			int cell = order[i];
			this.m_cells[cell].localPosition = new Vector3(0f, -i * this.itemSize, 0f);
			if (this.RecountIndex || this.m_dataIndex[cell] != this.m_nStartIndex + i)
			{
				this.m_dataIndex[cell] = this.m_nStartIndex + i;
			}
			this.m_dirty[cell] = true;
		}
		this.InitDirtyCells();
	}

	private void LateUpdate()
	{
		// The item callback may be set after the cells were laid out; they are filled once it is.
		this.InitDirtyCells();
	}

	private void InitDirtyCells()
	{
		if (this.onInitializeItem == null)
		{
			return;
		}
		for (int i = 0; i < this.m_cells.Count; i++)
		{
			if (!this.m_dirty[i] || this.m_cells[i] == null)
			{
				continue;
			}
			this.m_dirty[i] = false;
			int dataIndex = this.m_dataIndex[i];
			if (dataIndex <= this.m_nMaxIndex)
			{
				this.onInitializeItem(this.m_cells[i].gameObject, i, -(dataIndex - this.m_nStartIndex), dataIndex);
			}
		}
	}
}
