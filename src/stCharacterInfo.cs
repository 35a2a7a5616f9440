using System.Collections.Generic;
using CALRERO;

/// <summary>
/// One of the account's characters: its level and exp, the gear it wears (stItemList holds only
/// equipped items; loose items live in ItemManager), its legendary weapons and the souls it has
/// equipped, keyed by soul sequence.
/// </summary>
[System.Serializable]
public class stCharacterInfo
{
	public long nCID;
	/// <summary>
	/// Class type, 1-based.
	/// </summary>
	public int nClassType;
	public int nLevel;
	public long nExp;
	/// <summary>
	/// Passive soul exp, spent on sub soul growth.
	/// </summary>
	public int nSkillExp;
	public string strName;
	/// <summary>
	/// The character the account plays ("equipflag" Y).
	/// </summary>
	public bool bEquipFlag;
	public bool bEvaluate;
	public int nActiveSlotCount;
	public int nPassiveSlotCount;

	public List<Item> stItemList = new List<Item>();
	public List<GodWeaponItem> stGodWeaponList = new List<GodWeaponItem>();
	public Dictionary<int, Soul> EquipSkillSoulDic = new Dictionary<int, Soul>();
	public Dictionary<int, Soul> EquipSubSoulDic = new Dictionary<int, Soul>();
	/// <summary>
	/// Equip slot of each equipped skill soul, by soul sequence.
	/// </summary>
	public Dictionary<int, int> EquipSlotIndexDic = new Dictionary<int, int>();

	/// <summary>
	/// bInit starts the character afresh: its gear, legendary weapons and equipped souls are
	/// cleared for the caller to fill.
	/// </summary>
	public void SetCharacterInfo(long cid, int level, int classType, int skillExp, long exp, string equipFlag, bool bInit)
	{
		nCID = cid;
		nLevel = level;
		nClassType = classType;
		nSkillExp = skillExp;
		nExp = exp;
		bEquipFlag = equipFlag == "Y";

		if (bInit)
		{
			stItemList.Clear();
			stGodWeaponList.Clear();
			EquipSkillSoulDic.Clear();
			EquipSubSoulDic.Clear();
			EquipSlotIndexDic.Clear();
		}
	}

	public void Dump()
	{
		string strDump = "nCID:" + nCID;
		strDump += " nClassType:" + nClassType;
		strDump += " nLevel:" + nLevel;
		strDump += " nExp:" + nExp;
		strDump += " nSkillExp:" + nSkillExp;
		strDump += " bEquipFlag:" + bEquipFlag;
		strDump += " items:" + stItemList.Count;
		UnityEngine.Debug.Log(strDump);
	}

	#region Item
	/// <summary>
	/// Every item the character wears.
	/// </summary>
	public List<Item> getEquipItems()
	{
		return stItemList.FindAll((Item item) => item.bEqiup);
	}

	/// <summary>
	/// Worn items of one list type: E_ITEM_LIST_EQUIP for weapon, armor, cape and costume,
	/// E_ITEM_LIST_ACCESSORY for accessories.
	/// </summary>
	public List<Item> GetEquipItems(E_ITEM_LIST_TYPE eListType)
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		return stItemList.FindAll((Item item) => item.bEqiup && itemMgr.GetItemListType(item.nItemID) == eListType);
	}

	public Item GetItemToSeq(int iInvenSeq)
	{
		return stItemList.Find((Item item) => item.nInvenSeq == iInvenSeq);
	}

	/// <summary>
	/// The worn item at an equip position such as "EquipPosition_Head", or null.
	/// </summary>
	public Item GetItemToType(string szEquipPos)
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		return stItemList.Find((Item item) => item.bEqiup && itemMgr.getEquipPosBycode(item.nItemID) == szEquipPos);
	}

	/// <summary>
	/// The worn armor piece shown on an armor tab (0 head, 1 body, 2 hands, 3 feet), or null.
	/// </summary>
	public Item GetItemToTabType(int iTabIndex)
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		return stItemList.Find((Item item) => item.bEqiup
			&& itemMgr.GetItemEquipType(item.nItemID) == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR
			&& itemMgr.getEquipItemIndex(INVEN_MAIN_TAB.ARMOR_TAB_ARMOR, item.nItemID) == iTabIndex);
	}

	public void DeleteItem(int iInvenSeq)
	{
		stItemList.RemoveAll((Item item) => item.nInvenSeq == iInvenSeq);
	}

	/// <summary>
	/// Loose equipment and accessories in the inventory that this character's class can wear. Item
	/// classes are a character class plus one; below 2 fits every class.
	/// </summary>
	public List<Item> GetEquipableItems()
	{
		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		List<Item> list = new List<Item>(itemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP));
		list.AddRange(itemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY));
		return list.FindAll((Item item) => !item.bEqiup
			&& itemMgr.GetItemEquipType(item.nItemID) != E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE
			&& (item.nClassType < 2 || item.nClassType == nClassType + 1));
	}

	/// <summary>
	/// Whether the character already holds the item a shop entry sells, worn or in the inventory.
	/// </summary>
	public bool IsHaveItem(int iShopItemID)
	{
		ShopGoodsType goods;
		if (!Data.GetInstance().SHOP_GOODS.TryGetValue(iShopItemID, out goods))
			return false;

		if (stItemList.Exists((Item item) => item.nItemID == goods.item_id))
			return true;

		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		return itemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP).Exists((Item item) => item.nItemID == goods.item_id)
			|| itemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY).Exists((Item item) => item.nItemID == goods.item_id)
			|| itemMgr.GetItemList(E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC).Exists((Item item) => item.nItemID == goods.item_id);
	}
	#endregion

	#region God Weapon
	public GodWeaponItem GetEquipGodWeapon()
	{
		return stGodWeaponList.Find((GodWeaponItem item) => item.m_bEquipFlag);
	}

	/// <summary>
	/// The owned legendary weapon of a base weapon ID, or null if it is still locked.
	/// </summary>
	public GodWeaponItem GetGodWeaponToID(int iBaseItemID)
	{
		return stGodWeaponList.Find((GodWeaponItem item) => item.m_iBaseItemID == iBaseItemID);
	}

	public GodWeaponItem GetGodWeaponToSeq(int iUltimateSeq)
	{
		return stGodWeaponList.Find((GodWeaponItem item) => item.m_iUltimateSeq == iUltimateSeq);
	}

	public void DeleteEquipGodWeapon(int iUltimateSeq)
	{
		stGodWeaponList.RemoveAll((GodWeaponItem item) => item.m_iUltimateSeq == iUltimateSeq);
	}
	#endregion

	#region War point
	public int GetEquipSoulWarpoint()
	{
		int warpoint = 0;
		foreach (Soul soul in EquipSkillSoulDic.Values)
			warpoint += soul.nWarPoint;
		return warpoint;
	}

	public int GetEquipSubSoulWarpoint()
	{
		int warpoint = 0;
		foreach (Soul soul in EquipSubSoulDic.Values)
			warpoint += soul.nWarPoint;
		return warpoint;
	}

	/// <summary>
	/// Combat power of one part of the character: the worn items of a kind (weapon counts weapon,
	/// cape and costume), or the equipped souls.
	/// </summary>
	public int CalcWarpoint(COMBATPOWER eType)
	{
		if (eType == COMBATPOWER.SOUL)
			return GetEquipSoulWarpoint() + GetEquipSubSoulWarpoint();

		ItemManager itemMgr = GAME.GetInstance().ItemMgr;
		int warpoint = 0;
		List<Item> equipItems = getEquipItems();
		for (int i = 0; i < equipItems.Count; i++)
		{
			E_ITEM_EQUIP_TYPE eEquip = itemMgr.GetItemEquipType(equipItems[i].nItemID);
			bool bCount = false;
			switch (eType)
			{
			case COMBATPOWER.WEAPON:
				bCount = eEquip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || eEquip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE || eEquip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME;
				break;
			case COMBATPOWER.ARMOR:
				bCount = eEquip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR;
				break;
			case COMBATPOWER.ACCESSORY:
				bCount = eEquip == E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY;
				break;
			}
			if (bCount)
			{
				itemMgr.SetItemWarPoint(equipItems[i]);
				warpoint += equipItems[i].nWarpoint;
			}
		}
		return warpoint;
	}
	#endregion
}
