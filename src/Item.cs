using System.Collections.Generic;

/// <summary>
/// One inventory item as the web server reports it: an equipped or loose piece of gear, a stack of
/// materials, a soul equip item or an orb. nItemType is 1 for equipment, 3 for costumes and 2 for
/// everything else.
/// </summary>
[System.Serializable]
public class Item
{
	public int nInvenSeq;
	public int nItemID;
	public int nItemType;
	public int nItemCnt;
	public int nEnchantGrade;
	public int nEnchantLevel;
	/// <summary>
	/// Class the item is made for, taken from the equip table: a character's class type plus one.
	/// </summary>
	public int nClassType;
	public bool bEqiup;
	public bool bNew;
	/// <summary>
	/// Filled by ItemManager.SetItemWarPoint.
	/// </summary>
	public int nWarpoint;

	public List<ItemOption> m_kBaseOptionList = new List<ItemOption>();
	public List<ItemOption> m_kRandomOptionList = new List<ItemOption>();

	/// <summary>
	/// Number of filled option lines, base and random together.
	/// </summary>
	public int nOptionCnt
	{
		get
		{
			int cnt = 0;
			for (int i = 0; i < m_kBaseOptionList.Count; i++)
			{
				if (m_kBaseOptionList[i].nOptionSeq != 0)
					cnt++;
			}
			for (int i = 0; i < m_kRandomOptionList.Count; i++)
			{
				if (m_kRandomOptionList[i].nOptionSeq != 0)
					cnt++;
			}
			return cnt;
		}
	}

	public bool IsWeapon()
	{
		return GAME.GetInstance().ItemMgr.GetItemEquipType(nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON;
	}

	/// <summary>
	/// An item of the inventory, equip and reward lists. Missing option arrays leave the lists empty.
	/// </summary>
	public static Item FromJson(JSONObject jo)
	{
		Item result = new Item();
		result.nInvenSeq = jo.OptInt("itemseq", 0);
		result.nItemID = jo.GetInt("itemid");
		result.nItemCnt = jo.OptInt("itemea", 0);
		result.nEnchantGrade = jo.OptInt("itemgrade", 0);
		result.nEnchantLevel = jo.OptInt("itemlevel", 0);
		// Only "Y" counts as set, as for the other flags the server sends.
		result.bEqiup = jo.OptString("equipflag") == "Y";
		result.bNew = jo.OptString("newflag") == "Y";
		ReadOptions(jo, "base_option", result.m_kBaseOptionList);
		ReadOptions(jo, "random_option", result.m_kRandomOptionList);
		result.SetTableInfo();
		return result;
	}

	/// <summary>
	/// A soul equip item. These stack by item ID and carry their own inventory sequence.
	/// </summary>
	public static Item FromJsonSoulEquip(JSONObject jo)
	{
		Item result = new Item();
		result.nInvenSeq = jo.OptInt("equipinvenseq", 0);
		result.nItemID = jo.GetInt("itemid");
		result.nItemCnt = jo.OptInt("itemea", 0);
		result.SetTableInfo();
		return result;
	}

	static void ReadOptions(JSONObject jo, string key, List<ItemOption> list)
	{
		if (!jo.Has(key))
			return;
		JSONObject options = jo[key];
		for (int i = 0; i < options.Count; i++)
		{
			ItemOption option = new ItemOption();
			option.nOptionSeq = options[i].GetInt("optionseq");
			option.szOptionType = options[i].GetString("optiontype");
			option.nOptionValue = options[i].GetInt("option_value");
			option.nOptionAddValue = options[i].OptInt("option_add_value", 0);
			option.nOptionGrade = options[i].OptInt("option_grade", 0);
			option.nOptionLevel = options[i].OptInt("option_level", 0);
			option.nOptionExp = options[i].OptInt("option_exp", 0);
			list.Add(option);
		}
	}

	/// <summary>
	/// Item type and class come from the base and equip tables.
	/// </summary>
	void SetTableInfo()
	{
		string itemClass = ItemManager.GetITEM_BASE(nItemID, CALRERO.ITEM_BASE.ITEM_CLASS);
		if (itemClass == "ItemClass_Equip")
		{
			nItemType = 1;
			int tableID = CALRERO.SafeConvert.ToInt32(ItemManager.GetITEM_BASE(nItemID, CALRERO.ITEM_BASE.CLASS_INDEXID));
			List<string> row;
			if (Data.GetInstance().ITEM_EQUIP_Dic.TryGetValue(tableID, out row))
				nClassType = CALRERO.SafeConvert.ToInt32(row[(int)CALRERO.ITEM_EQUIP.EQUIP_CLASS]);
		}
		else if (itemClass == "ItemClass_Costume")
		{
			nItemType = 3;
		}
		else
		{
			nItemType = 2;
		}
	}
}
