// Stand-in for the infinite-list asset's populator: it holds the rows, first row and grid type the
// game gives it and builds one cell a row under its table, from the cell prefab the screen's
// prefab sets. Each cell gets its row index and, when the screen names its cells' init method
// (initMethod), its row through that method; then the table lays the cells out. A new
// InitTableView replaces the cells. Written from the game's callers; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class InfiniteListPopulator : MonoBehaviour
{
	public GameObject itemPrefab;
	public Transform table;
	public string initMethod;
	public ArrayList dataList = new ArrayList();
	public int startIndex;
	public Enum gridType;

	List<GameObject> m_cells = new List<GameObject>();

	public void InitTableView(ArrayList data, int startIndex, Enum gridType)
	{
		dataList = data;
		this.startIndex = startIndex;
		this.gridType = gridType;
		foreach (GameObject cell in m_cells)
		{
			NGUITools.Destroy(cell);
		}
		m_cells.Clear();
		if (itemPrefab == null || table == null)
		{
			return;
		}
		for (int i = 0; i < dataList.Count; ++i)
		{
			GameObject cell = Instantiate(itemPrefab, table);
			cell.transform.localScale = Vector3.one;
			cell.GetComponent<InfiniteItemBehavior>().itemDataIndex = i;
			m_cells.Add(cell);
			if (!string.IsNullOrEmpty(initMethod))
			{
				HandRow(cell, dataList[i]);
			}
		}
		UIGrid grid = table.GetComponent<UIGrid>();
		if (grid != null)
		{
			grid.Reposition();
		}
		else if (table.GetComponent<UITable>() != null)
		{
			table.GetComponent<UITable>().Reposition();
		}
	}

	/// <summary>
	/// Calls initMethod on the cell's behaviours that take the row first (any further parameters
	/// keep their defaults); the game's cell types are not known to this assembly.
	/// </summary>
	void HandRow(GameObject cell, object row)
	{
		foreach (MonoBehaviour behaviour in cell.GetComponents<MonoBehaviour>())
		{
			foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] parameters = method.GetParameters();
				if (method.Name != initMethod || parameters.Length == 0 || !parameters[0].ParameterType.IsInstanceOfType(row)
					|| Array.Exists(parameters, p => p.Position > 0 && !p.IsOptional))
				{
					continue;
				}
				object[] args = new object[parameters.Length];
				args[0] = row;
				for (int p = 1; p < parameters.Length; ++p)
				{
					args[p] = parameters[p].DefaultValue;
				}
				method.Invoke(behaviour, args);
				break;
			}
		}
	}
}
