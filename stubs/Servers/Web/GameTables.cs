// Stands in for the game's web API server: the few rows of the game's data tables it consults (the
// same tab-separated files the client loads, header line first, key in column 0): what kind an item
// is, where it is worn, what it sells for and how far it stacks.
using System.Collections.Generic;
using System.IO;

namespace Servers.Web
{
	public class GameTables
	{
		readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
		readonly string folder;

		/// <summary>
		/// Reads tables from folder (the game's Data folder) as they are first asked for; with no
		/// folder every cell is empty.
		/// </summary>
		public GameTables(string folder)
		{
			this.folder = folder;
		}

		public string Cell(string table, long id, string column)
		{
			Dictionary<string, Dictionary<string, string>> rows = Table(table);
			Dictionary<string, string> row;
			string cell;
			if (rows.TryGetValue(id.ToString(), out row) && row.TryGetValue(column, out cell))
				return cell;
			return string.Empty;
		}

		/// <summary>
		/// The keys of the rows whose column holds value.
		/// </summary>
		public List<int> Ids(string table, string column, string value)
		{
			List<int> ids = new List<int>();
			foreach (KeyValuePair<string, Dictionary<string, string>> row in Table(table))
			{
				string cell;
				int id;
				if (row.Value.TryGetValue(column, out cell) && cell == value && int.TryParse(row.Key, out id))
					ids.Add(id);
			}
			return ids;
		}

		public int Int(string table, long id, string column)
		{
			int value;
			int.TryParse(Cell(table, id, column), out value);
			return value;
		}

		Dictionary<string, Dictionary<string, string>> Table(string name)
		{
			Dictionary<string, Dictionary<string, string>> rows;
			if (tables.TryGetValue(name, out rows))
				return rows;
			rows = new Dictionary<string, Dictionary<string, string>>();
			tables[name] = rows;
			string file = folder == null ? null : Path.Combine(folder, name + ".txt");
			if (file == null || !File.Exists(file))
				return rows;
			string[] lines = File.ReadAllLines(file);
			string[] header = lines.Length > 0 ? lines[0].Split('\t') : new string[0];
			for (int n = 1; n < lines.Length; ++n)
			{
				string[] cells = lines[n].Split('\t');
				if (cells[0].Trim().Length == 0)
					continue;
				Dictionary<string, string> row = new Dictionary<string, string>();
				for (int i = 0; i < cells.Length && i < header.Length; ++i)
					row[header[i].Trim()] = cells[i].Trim();
				rows[cells[0].Trim()] = row;
			}
			return rows;
		}

		/// <summary>
		/// A CONST value by its key (the table's KEY column), or fallback.
		/// </summary>
		public int Const(string key, int fallback)
		{
			foreach (Dictionary<string, string> row in Table("CONST").Values)
			{
				string name, value;
				int n;
				if (row.TryGetValue("KEY", out name) && name == key && row.TryGetValue("VALUE", out value) && int.TryParse(value, out n))
					return n;
			}
			return fallback;
		}

		public string ItemClass(int itemId)
		{
			return Cell("ITEM_BASE", itemId, "ITEM_CLASS");
		}

		/// <summary>
		/// Where an equip item is worn (ITEM_EQUIP.EQUIP_POS through ITEM_BASE.CLASS_INDEXID).
		/// </summary>
		public string EquipPos(int itemId)
		{
			return Cell("ITEM_EQUIP", Int("ITEM_BASE", itemId, "CLASS_INDEXID"), "EQUIP_POS");
		}

		public int SellPrice(int itemId)
		{
			return Int("ITEM_BASE", itemId, "SELL_MONEY");
		}

		public bool Stacks(int itemId)
		{
			return Int("ITEM_BASE", itemId, "STACK_MAX") > 1;
		}
	}
}
