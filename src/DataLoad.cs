using UnityEngine;
using System.Collections.Generic;
using CALRERO;

/// <summary>
/// Reads the data tables that Data asks for. Each table is a tab-separated text asset in the
/// resources folder: Data/NAME, or appBundle/Data/NAME for a table that ships with the app itself
/// (the patcher's strings). A per-nation table adds the language postfix of the options, as in
/// Data/STRING_MSG_en. The first skipRowCount lines are headers; every other non-empty line is a
/// row, and a row's cells are kept as strings.
/// </summary>
public class DataLoad : MonoBehaviour
{
	// Equal cells of all tables share one string while loading; Data purges the pool once every
	// table is built.
	Dictionary<string, string> m_stringPool = new Dictionary<string, string>();

	/// <summary>
	/// Keyed by the int in column nSubKey; the value holds the cells from column 1 on, so a key in
	/// column 0 is left out and a key in column 1 is value[0].
	/// </summary>
	public Dictionary<int, List<string>> makeDic(string path, int skipRowCount, int nSubKey, bool bNeedCheckNation, bool bAppBundle)
	{
		Dictionary<int, List<string>> dic = new Dictionary<int, List<string>>();
		foreach (string[] row in ReadRows(path, skipRowCount, bNeedCheckNation, bAppBundle))
			dic[int.Parse(row[nSubKey])] = MakeList(row, 1);
		return dic;
	}

	/// <summary>
	/// As makeDic, keyed by the text in column nSubKey.
	/// </summary>
	public Dictionary<string, List<string>> makeDic_str(string path, int skipRowCount, int nSubKey, bool bNeedCheckNation, bool bAppBundle)
	{
		Dictionary<string, List<string>> dic = new Dictionary<string, List<string>>();
		foreach (string[] row in ReadRows(path, skipRowCount, bNeedCheckNation, bAppBundle))
			dic[row[nSubKey]] = MakeList(row, 1);
		return dic;
	}

	/// <summary>
	/// The cells of column valueIndex, in row order.
	/// </summary>
	public List<string> makeDic_strlist(string path, int skipRowCount, int valueIndex, bool bNeedCheckNation, bool bAppBundle)
	{
		List<string> list = new List<string>();
		foreach (string[] row in ReadRows(path, skipRowCount, bNeedCheckNation, bAppBundle))
			list.Add(Pool(row[valueIndex]));
		return list;
	}

	/// <summary>
	/// Keyed by the ints of columns subKey1 and subKey2; the value holds the cells from column
	/// skipIndex on.
	/// </summary>
	public Dictionary<IntInt, List<string>> makeDic_MultiKey(string path, int skipRowCount, int skipIndex, int subKey1, int subKey2, bool bNeedCheckNation, bool bAppBundle)
	{
		Dictionary<IntInt, List<string>> dic = new Dictionary<IntInt, List<string>>();
		foreach (string[] row in ReadRows(path, skipRowCount, bNeedCheckNation, bAppBundle))
			dic[new IntInt(int.Parse(row[subKey1]), int.Parse(row[subKey2]))] = MakeList(row, skipIndex);
		return dic;
	}

	/// <summary>
	/// Keyed by the text of column subKey1 and the int of column subKey2; the value holds the cells
	/// from column skipIndex on.
	/// </summary>
	public Dictionary<StringInt, List<string>> makeDic_MultiDic(string path, int skipRowCount, int skipIndex, int subKey1, int subKey2, bool bNeedCheckNation)
	{
		Dictionary<StringInt, List<string>> dic = new Dictionary<StringInt, List<string>>();
		foreach (string[] row in ReadRows(path, skipRowCount, bNeedCheckNation, false))
			dic[new StringInt(Pool(row[subKey1]), int.Parse(row[subKey2]))] = MakeList(row, skipIndex);
		return dic;
	}

	public void PurgeStringPool()
	{
		m_stringPool.Clear();
	}

	IEnumerable<string[]> ReadRows(string path, int skipRowCount, bool bNeedCheckNation, bool bAppBundle)
	{
		string name = (bAppBundle ? "appBundle/Data/" : "Data/") + path;
		if (bNeedCheckNation)
			name += OptionManager.Instance.GetNationPostfix();

		string[] lines = Resources.Load<TextAsset>(name).text.Split('\n');
		for (int i = skipRowCount; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			if (line.Length > 0)
				yield return line.Split('\t');
		}
	}

	List<string> MakeList(string[] row, int first)
	{
		List<string> list = new List<string>(row.Length - first);
		for (int i = first; i < row.Length; i++)
			list.Add(Pool(row[i]));
		return list;
	}

	string Pool(string cell)
	{
		string shared;
		if (m_stringPool.TryGetValue(cell, out shared))
			return shared;
		m_stringPool.Add(cell, cell);
		return cell;
	}
}
