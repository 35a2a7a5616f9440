// Stand-in for the infinite-list asset's populator: it holds the rows, first row and grid type the
// game gives it. No cells are built or drawn.
using System;
using System.Collections;
using UnityEngine;

public class InfiniteListPopulator : MonoBehaviour
{
	public ArrayList dataList = new ArrayList();
	public int startIndex;
	public Enum gridType;

	public void InitTableView(ArrayList data, int startIndex, Enum gridType)
	{
		dataList = data;
		this.startIndex = startIndex;
		this.gridType = gridType;
	}
}
