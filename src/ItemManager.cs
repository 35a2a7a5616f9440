/*
 * Keeps the client's inventory state and answers item questions by reading the static item tables
 * held by Data. Three per-type item lists, keyed by the integer value of E_ITEM_LIST_TYPE, are
 * filled through AddItemInfo, which first credits currency-like info items straight to the account
 * and keeps them out of the lists. Table helpers map an item ID through its ITEM_BASE row to rows
 * in the equip, enchant, grade and costume tables; stat, war-point, icon and upgrade checks are
 * all built from these lookups. Upgrade checks show popups and record the first missing material
 * for a later search popup. A separate orb list is kept unique by inventory sequence, re-sorted
 * lazily and grouped into stacks for the orb UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Several methods reach the manager through GAME.GetInstance().ItemMgr rather than this, so they
/// act on whichever instance that property returns; the item tables are never copied, every lookup
/// reads Data.GetInstance() directly.
/// </summary>
public class ItemManager : ScriptableObject
{
	/// <summary>
	/// Values index szTempTextColor through GetTextColor. E_NORMAL_TEXT is set to 2, so it shares
	/// E_RANDOM_TEXT's value and yields the same color tag.
	/// </summary>
	public enum eOptionTextColor
	{
		E_FIXED_TEXT,
		E_FIXED_VALUE,
		E_RANDOM_TEXT,
		E_RANDOM_VALUE,
		E_RED_COLOR,
		E_NORMAL_TEXT = 2
	}

	public List<Item> EquipItem = new List<Item>();

	public List<Item> DropItems = new List<Item>();

	/// <summary>
	/// Items chosen as upgrade materials; DeleteMaterialItem removes each of them from the selected
	/// character's item list and then empties this list.
	/// </summary>
	public List<Item> MaterialItem = new List<Item>();

	public List<Item> SellItems = new List<Item>();

	public Item BaseItem = new Item();

	public Item ResultItem = new Item();

	/// <summary>
	/// Read by GetInvenType: 0 selects the weapon keys and 1 the cape keys when the weapon
	/// inventory is open.
	/// </summary>
	public int MainTabIndex;

	public int CurrentTabIndex;

	/// <summary>
	/// Three lists indexed by the integer value of an E_ITEM_LIST_TYPE. GetItemCount(0) and
	/// GetInvenCount read index 0 as the equipment list, while index 2 is the list that holds
	/// use-class and brake items.
	/// </summary>
	private List<Item>[] m_kItemList = new List<Item>[]
	{
		new List<Item>(),
		new List<Item>(),
		new List<Item>()
	};

	/// <summary>
	/// Fourteen slots, zeroed at the start of SetItemOptionStat before stats are rebuilt.
	/// </summary>
	public int[] ItemOptionValues = new int[14];

	public bool CanBuyItem = true;

	public int DropGold;

	/// <summary>
	/// -1 until the first check. CheckInvenFullAndShowUI sets 0 when nothing is full, 1 for the
	/// weapon side and 2 for the armor side; OnClickToInventory opens the tab that matches.
	/// </summary>
	private int iLockInvenType = -1;

	public float ReinforceSaleRate;

	public float UpgradeSaleRate;

	/// <summary>
	/// First material ID that CheckItemMaterial found missing or short. CheckItemAction resets it
	/// to 0 before each check, and OnClickSearchMaterialInfo hands it to the material-gain popup.
	/// </summary>
	public int m_iMaterialItemID;

	/// <summary>
	/// Slot 0 holds the text lines for stats that drop in a before/after comparison and slot 1 the
	/// lines for stats that rise. SetWarPointData replaces the list objects rather than copying
	/// into them.
	/// </summary>
	public List<string>[] m_kWarPointDataList = new List<string>[]
	{
		new List<string>(),
		new List<string>()
	};

	/// <summary>
	/// War point shown beside each slot of m_kWarPointDataList: 0 for before, 1 for after.
	/// </summary>
	public int[] m_iWarPoint = new int[2];

	/// <summary>
	/// Set when AddItemToGodWeapon adds an orb; CheckOrbItemSorting sorts once and clears it, so
	/// several additions cost one sort.
	/// </summary>
	private bool m_bOrbItemSorting;

	public bool m_bOrbInvenPacketOK;

	/// <summary>
	/// Flat list of owned orbs. AddGodWeaponOrbItem keeps it unique by m_iOrbInvenSeq, and
	/// SortOrbItem reorders it in place.
	/// </summary>
	private List<GodWeaponOrbItem> m_kOrbItemList = new List<GodWeaponOrbItem>();

	/// <summary>
	/// Stacks of identical orbs keyed 0, 1, 2 and so on. Only SortOrbItem rebuilds it, so adding or
	/// deleting orbs leaves it holding the previous grouping until the next sort.
	/// </summary>
	private Dictionary<int, List<GodWeaponOrbItem>> m_kOrbDic = new Dictionary<int, List<GodWeaponOrbItem>>();

	/// <summary>
	/// Bracketed hex color tags put in front of label text. There are five entries, one for each
	/// distinct eOptionTextColor value from 0 to 4.
	/// </summary>
	private string[] szTempTextColor = new string[]
	{
		"[FF7300]",
		"[FFC300]",
		"[F0DCC8]",
		"[1EFF00]",
		"[FF0000]"
	};

	/// <summary>
	/// Six tier color tags, read by index 0 to 5 through GetTierColor.
	/// </summary>
	private string[] szTempTierColor = new string[]
	{
		"[F0DCC8]",
		"[41FF41]",
		"[2DA5FF]",
		"[9664FF]",
		"[FF6400]",
		"[E62800]"
	};

	/// <summary>
	/// 해당 타입, 시리얼 번호
	/// </summary>
	public Item GetItemToSeq(CALRERO.E_ITEM_LIST_TYPE _eItemListType, int _iItemSeq)
	{
		// Linear scan that returns the first entry with this inventory sequence, or null.
		// AddItemInfo relies on it to tell new entries from updates.
		int num = (int)_eItemListType;
		for (int i = 0; i < this.m_kItemList[num].Count; i++)
		{
			if (this.m_kItemList[num][i].nInvenSeq == _iItemSeq)
			{
				return this.m_kItemList[num][i];
			}
		}
		return null;
	}

	/// <summary>
	/// 해당 타입. 아이템 ID
	/// </summary>
	public Item GetItemToID(CALRERO.E_ITEM_LIST_TYPE _eItemListType, int _iItemID)
	{
		// Returns only the first entry with this item ID. When an ID is split across several
		// entries with different sequences, callers such as CheckItemMaterial see only that one
		// entry's nItemCnt.
		int num = (int)_eItemListType;
		for (int i = 0; i < this.m_kItemList[num].Count; i++)
		{
			if (this.m_kItemList[num][i].nItemID == _iItemID)
			{
				return this.m_kItemList[num][i];
			}
		}
		return null;
	}

	public List<Item> GetItemList(CALRERO.E_ITEM_LIST_TYPE _eItemListType)
	{
		// Returns the live list, so callers that filter it with FindAll get copies, but calls such
		// as Add or Remove on the result change the manager's state.
		return this.m_kItemList[(int)_eItemListType];
	}

	/// <summary>
	/// 장비, 기타 ITEM TYPE별 인벤토리 카운트
	/// </summary>
	public int GetItemCount(int iType)
	{
		// 0 asks for the equipment count; any other value returns the sum of the other two lists.
		if (iType == 0)
		{
			return this.m_kItemList[0].Count;
		}
		return this.m_kItemList[1].Count + this.m_kItemList[2].Count;
	}

	/// <summary>
	/// 무기, 방어구 TYPE별 인벤토리 카운트
	/// </summary>
	public int GetInvenCount(CALRERO.INVEN_TYPE eInvenType)
	{
		// Weapon-side load counts the unequipped weapons, capes and costumes in list 0, then adds
		// the use-class items from list 2. For example, 4 loose weapons, 1 loose cape, an equipped
		// costume and 3 use items give 8.
		if (eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			int weaponCount = 0;
			for (int i = 0; i < this.m_kItemList[0].Count; i++)
			{
				if (this.GetItemEquipType(this.m_kItemList[0][i].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON && !this.m_kItemList[0][i].bEqiup)
				{
					weaponCount++;
				}
				else if (this.GetItemEquipType(this.m_kItemList[0][i].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE && !this.m_kItemList[0][i].bEqiup)
				{
					weaponCount++;
				}
				else if (this.GetItemEquipType(this.m_kItemList[0][i].nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME && !this.m_kItemList[0][i].bEqiup)
				{
					weaponCount++;
				}
			}
			// Use-class items are counted here and subtracted again on the armor side below, so
			// the two counts never both include them.
			List<Item> useItems = this.m_kItemList[2].FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemClassStrByID(item.nItemID) == "ItemClass_Use");
			weaponCount += useItems.Count;
			return weaponCount;
		}

		if (eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
		{
			int excludedCount = 0;
			// Armor-side load is everything in lists 1 and 2 minus the brake items and the
			// use-class items. For example, 10 + 8 entries with 2 brake entries and 1 use item
			// give 15.
			List<Item> brakeItems = this.m_kItemList[2].FindAll((Item item) => item.nItemID == Data.GetConstInt("DEF_ULTIMATE_BRAKE"));
			excludedCount = brakeItems.Count;
			List<Item> useItems = this.m_kItemList[2].FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemClassStrByID(item.nItemID) == "ItemClass_Use");
			excludedCount += useItems.Count;
			return this.m_kItemList[1].Count + this.m_kItemList[2].Count - excludedCount;
		}
		return 0;
	}

	public bool CheckInvenFullAndShowUI()
	{
		// The tutorial never reports a full inventory and leaves iLockInvenType untouched.
		if (TutorialManager.GetInstance().m_bIsTutorial)
		{
			return false;
		}
		// Reset before the checks so that a stale 1 or 2 from an earlier call cannot steer
		// OnClickToInventory.
		this.iLockInvenType = 0;
		int constInt = Data.GetConstInt("DEF_WEAPONUI_ITEM_SLOT_MAX");
		int constInt2 = Data.GetConstInt("DEF_ARMORUI_ITEM_SLOT_MAX");
		int invenCount = this.GetInvenCount(CALRERO.INVEN_TYPE.INVEN_WEAPON);
		int invenCount2 = this.GetInvenCount(CALRERO.INVEN_TYPE.INVEN_ARMOR);
		bool flag = false;
		// The weapon side is tested first, so when both sides are full only the weapon side is
		// recorded and opened.
		if (invenCount >= constInt)
		{
			flag = true;
			this.iLockInvenType = 1;
		}
		else if (invenCount2 >= constInt2)
		{
			flag = true;
			this.iLockInvenType = 2;
		}
		if (flag)
		{
			string text = Data.GetString_MSG("STRING_MSG_INVEN_FULL_INVENCLEAR");
			// The popup is attached under AnimateUI when it exists, otherwise under
			// MissionRootMgr; if neither exists the parent stays null.
			Transform parent = null;
			if (AnimateUI.GetInstance() != null)
			{
				parent = AnimateUI.GetInstance().transform;
			}
			else if (MissionRootMgr.GetInstance() != null)
			{
				parent = MissionRootMgr.GetInstance().transform;
			}
			PopupControl popupControl = PopupControl.TwoButton(parent);
			popupControl.Message = text;
			popupControl.SetConfirmBtn(new PopupControl.ButtonClicked(this.OnClickToInventory), null);
			if (AnimateUI.GetInstance() != null)
			{
				// The popup object is stored on AnimateUI so that UI can track the open popup.
				AnimateUI.GetInstance().m_kPopUp = popupControl.gameObject;
			}
			return true;
		}
		return false;
	}

	public void OnClickToInventory()
	{
		if (AnimateUI.GetInstance() != null)
		{
			// Opens the tab chosen by the last CheckInvenFullAndShowUI. A value of 0 or -1 opens
			// nothing, but the shop below is still closed.
			if (this.iLockInvenType == 1)
			{
				AnimateUI.GetInstance().OpenInventory(CALRERO.INVEN_TYPE.INVEN_WEAPON, 0, 0);
			}
			else if (this.iLockInvenType == 2)
			{
				AnimateUI.GetInstance().OpenInventory(CALRERO.INVEN_TYPE.INVEN_ARMOR, 1, 0);
			}
			// When the common shop is open it is animated closed and the inventory's black
			// background is hidden, so the inventory is not left under the shop.
			if (AnimateUI.GetInstance().CommonShop != null)
			{
				AnimateUI.GetInstance().PlayReverse(CALRERO.UI_ANIMATION.COMMON_SHOP, false);
				InventoryControl.GetInstance().BlackBG.SetActive(false);
			}
		}
		else if (AnimateUI.GetInstance() == null)
		{
			// Outside the main UI, only the mission result screen is handled; it is sent to its
			// own inventory button handler.
			MissionRootMgr.GetInstance().MissionResult.GetComponent<CommonResult>().OnClickInventoryBtn();
		}
	}

	private bool CheckPropertyItem(CALRERO.E_ITEM_LIST_TYPE _eItemListType, Item _kItem)
	{
		bool flag = false;
		// Only ItemClass_Info items can be turned into account points; every other class returns
		// false and is stored as an item.
		string itemClass = ItemManager.GetItemClass(_kItem.nItemID);
		if (itemClass == "ItemClass_Info")
		{
			// The info row is found through the CLASS_INDEXID column of the base row. Without that
			// row the method returns false and AddItemInfo stores the item normally.
			int key = CALRERO.SafeConvert.ToInt32(ItemManager.GetITEM_BASE(_kItem.nItemID, CALRERO.ITEM_BASE.CLASS_INDEXID));
			List<string> list = null;
			if (!Data.GetInstance().ITEM_INFO_Dic.TryGetValue(key, out list))
			{
				return false;
			}
			flag = true;
			// While bItemToProperty is set, the amount becomes 0. The method still returns true,
			// so the item is neither credited nor stored.
			int num = (!GAME.GetInstance().bItemToProperty) ? _kItem.nItemCnt : 0;
			// Column 1 of the info row is the item type string that picks the account field.
			switch (list[1])
			{
			case "ItemType_GetGold":
				// Gold and cash each have their own extra switch, bItemToGold and bItemToRuby,
				// that zeroes the credit even when bItemToProperty is off.
				GAME.GetInstance().accountInfo.nGold += ((!GAME.GetInstance().bItemToGold) ? num : 0);
				break;
			case "ItemType_GetPvECoin":
				GAME.GetInstance().accountInfo.nPvePoint += num;
				break;
			case "ItemType_GetPvPCoin":
				GAME.GetInstance().accountInfo.nPvpPoint += num;
				break;
			case "ItemType_GetCash":
				GAME.GetInstance().accountInfo.nCash += ((!GAME.GetInstance().bItemToRuby) ? num : 0);
				break;
			case "ItemType_GetExpeditionPoint":
				GAME.GetInstance().accountInfo.ExpeditionPoint += num;
				break;
			case "ItemType_GetGuildPoint":
				GAME.GetInstance().accountInfo.nContributionPoint += num;
				break;
			case "ItemType_GetRankingPoint":
				GAME.GetInstance().accountInfo.LOMPoint += num;
				break;
			case "ItemType_GetBattlePoint":
				GAME.GetInstance().accountInfo.nCombatPoint += num;
				break;
			case "ItemType_GetHonorPoint":
				GAME.GetInstance().accountInfo.nHonorPoint += num;
				break;
			case "ItemType_GetPartyPoint":
				GAME.GetInstance().accountInfo.nPartyDungeonPoint += num;
				break;
			case "ItemType_GetPassiveSoul":
				GAME.GetInstance().accountInfo.nStone += num;
				break;
			default:
				// An unrecognised info type is not a point item, so it falls through to normal
				// storage.
				flag = false;
				break;
			}
		}
		return flag;
	}

	public void AddItemInfo(CALRERO.E_ITEM_LIST_TYPE _eItemListType, Item _kItem, bool bAddCount = false)
	{
		// Point items are credited by CheckPropertyItem and never enter a list, so the order
		// matters: this check runs before the equipped and duplicate checks.
		if (this.CheckPropertyItem(_eItemListType, _kItem))
		{
			return;
		}
		// Equipped items are not kept in these lists; GetInvenCount and the other counts therefore
		// see only loose items.
		if (_kItem.bEqiup)
		{
			return;
		}
		int num = (int)_eItemListType;
		// Entries are unique by nInvenSeq inside one list. A known sequence updates the count of
		// the entry already stored instead of adding the new object.
		if (this.GetItemToSeq(_eItemListType, _kItem.nInvenSeq) == null)
		{
			this.m_kItemList[num].Add(_kItem);
		}
		else
		{
			Item itemToSeq = this.GetItemToSeq(_eItemListType, _kItem.nInvenSeq);
			// With bAddCount the counts add up, otherwise the incoming count replaces the old one.
			// For example, stored 3 and incoming 2 give 5, or 2.
			if (bAddCount)
			{
				itemToSeq.nItemCnt += _kItem.nItemCnt;
			}
			else
			{
				itemToSeq.nItemCnt = _kItem.nItemCnt;
			}
		}
	}

	public void DeleteItem(CALRERO.E_ITEM_LIST_TYPE _eItemListType, Item _kItem)
	{
		int num = (int)_eItemListType;
		// List.Remove matches by Equals, so the exact stored object (or an equal one) must be
		// passed; nothing happens when it is absent.
		this.m_kItemList[num].Remove(_kItem);
	}

	public void DeleteItem(CALRERO.E_ITEM_LIST_TYPE _eITemListType, int _iItemSeq)
	{
		int num = (int)_eITemListType;
		for (int i = 0; i < this.m_kItemList[num].Count; i++)
		{
			if (this.m_kItemList[num][i].nInvenSeq == _iItemSeq)
			{
				this.m_kItemList[num].Remove(this.m_kItemList[num][i]);
			}
		}
	}

	public void ItemClear()
	{
		// Empties the three item lists only; the orb list, the orb stacks and the war-point
		// comparison data are kept.
		for (int i = 0; i < this.m_kItemList.Length; i++)
		{
			this.m_kItemList[i].Clear();
		}
	}

	public CALRERO.E_ITEM_LIST_TYPE GetItemListType(int _ItemID)
	{
		// Unknown IDs, whose class string is null, and any class not listed below fall back to the
		// equipment list.
		CALRERO.E_ITEM_LIST_TYPE result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
		string itemClassStrByID = this.GetItemClassStrByID(_ItemID);
		if (itemClassStrByID == null)
		{
			return result;
		}
		if (itemClassStrByID.Equals("ItemClass_Equip"))
		{
			// Equipment is split by growth type: accessories get their own list and every other
			// equip type stays in the equipment list.
			CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(_ItemID);
			if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
			{
				result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY;
			}
			else
			{
				result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
			}
		}
		else if (itemClassStrByID.Equals("ItemClass_Costume"))
		{
			// Costumes share the equipment list with weapons, armor and capes.
			result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_EQUIP;
		}
		else if (itemClassStrByID.Equals("ItemClass_Use") || itemClassStrByID.Equals("ItemClass_Info"))
		{
			// Use and info items both go to the ETC list, which the material checks later search
			// by ID.
			result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC;
		}
		else if (itemClassStrByID.Equals("Soul_Equip"))
		{
			result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP;
		}
		else if (itemClassStrByID.Equals("Soul_Parts"))
		{
			result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS;
		}
		else if (itemClassStrByID.Equals("ItemClass_Orb"))
		{
			result = CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ORB;
		}
		return result;
	}

	public void SetSellItem(Item item)
	{
		// Works on the selected character's item list, not on m_kItemList. The first entry with
		// the same sequence loses one unit when it is stacked; a single unit is removed with
		// List.Remove.
		int count = GAME.GetInstance().getSelectedCharacterInfo().stItemList.Count;
		int i = 0;
		while (i < count)
		{
			if (GAME.GetInstance().getSelectedCharacterInfo().stItemList[i].nInvenSeq == item.nInvenSeq)
			{
				if (GAME.GetInstance().getSelectedCharacterInfo().stItemList[i].nItemCnt > 1)
				{
					GAME.GetInstance().getSelectedCharacterInfo().stItemList[i].nItemCnt--;
					break;
				}
				GAME.GetInstance().getSelectedCharacterInfo().stItemList.Remove(item);
				break;
			}
			else
			{
				i++;
			}
		}
	}

	public CALRERO.E_ITEM_EQUIP_TYPE GetItemEquipType(int code)
	{
		// The base row's table ID leads to the ITEM_EQUIP row, whose column 2 holds the growth
		// type string. A missing base or equip row yields E_ITEM_EQUIP_NONE.
		int baseToTableID = this.GetBaseToTableID(code);
		CALRERO.E_ITEM_EQUIP_TYPE result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE;
		if (baseToTableID != 0 && Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(baseToTableID))
		{
			if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Weapon")
			{
				result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON;
			}
			else if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Armor")
			{
				result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR;
			}
			else if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Accessory")
			{
				result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY;
			}
			else if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Cape")
			{
				result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE;
			}
			else if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_None")
			{
				// Rows with growth type None are reported as costumes.
				result = CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_COSTUME;
			}
		}
		return result;
	}

	public int GetEquipGrowthID(int _iItemID)
	{
		int baseToTableID = this.GetBaseToTableID(_iItemID);
		if (baseToTableID != 0 && Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(baseToTableID))
		{
			// Column 3 is the start row in the growth table; when it is 0, column 4 is used
			// instead. For example, columns "0" and "5001" give 5001. int.Parse throws
			// FormatException on text that is not a number.
			int num = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][3]);
			if (num == 0)
			{
				num = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][4]);
			}
			return num;
		}
		return 0;
	}

	/// <summary>
	/// Base테이블의 code로 ITEM_EQUIP아이템의 테이블순서 찾기
	/// </summary>
	public int GetBaseToTableID(int _iItemID)
	{
		List<string> list;
		// Column 4 of the ITEM_BASE row links the item to its row in the class table; 0 means no
		// base row or no link, and callers treat 0 as "no table".
		if (Data.GetInstance().ITEM_BASE_Dic.TryGetValue(_iItemID, out list))
		{
			return CALRERO.SafeConvert.ToInt32(list[4]);
		}
		return 0;
	}

	public List<string> GetEquipTable(int _iItemID)
	{
		List<string> result;
		// Returns the ITEM_EQUIP row, or null when the item has no link or the equip table has no
		// such row.
		if (this.GetBaseToTableID(_iItemID) != 0 && Data.GetInstance().ITEM_EQUIP_Dic.TryGetValue(this.GetBaseToTableID(_iItemID), out result))
		{
			return result;
		}
		return null;
	}

	public string getItemTypeBycode(int code)
	{
		// A zero table link returns null before the class is read. Each class reads its own table
		// and column: equip and use column 0, info column 3, costume column 1.
		int baseToTableID = this.GetBaseToTableID(code);
		if (baseToTableID == 0)
		{
			return null;
		}
		if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Equip")
		{
			return Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][0];
		}
		if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Use")
		{
			return Data.GetInstance().ITEM_USE_Dic[baseToTableID][0];
		}
		if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Info")
		{
			return Data.GetInstance().ITEM_INFO_Dic[baseToTableID][3];
		}
		if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Costume")
		{
			return Data.GetInstance().ITEM_COSTUME_Dic[baseToTableID][1];
		}
		return null;
	}

	public int GetOptionChangeIndex(int _iItemID)
	{
		// Gives a base number per equip type. For an accessory, the tab slot from GetTabItemType
		// is added to 2 and scaled, so slot 3 gives 50000 and slot -1 gives 10000.
		CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(_iItemID);
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON)
		{
			return 10000;
		}
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR)
		{
			return 20000;
		}
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
		{
			int tabItemType = this.GetTabItemType(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, _iItemID);
			return (tabItemType + 2) * 10000;
		}
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
		{
			return 90000;
		}
		return 0;
	}

	/// <summary>
	/// Code 인벤토리 위치잡기
	/// </summary>
	public int GetTabItemType(CALRERO.INVEN_MAIN_TAB eMainTab, int iItemID)
	{
		int result = -1;
		string text;
		// The costume tab reads the item type string; every other tab reads the equip position
		// string.
		if (eMainTab != CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_COSTUM)
		{
			text = this.getEquipPosBycode(iItemID);
		}
		else
		{
			text = this.getItemTypeBycode(iItemID);
		}
		// Each result joins a weapon/armor position, an accessory position and a material bag
		// position that share one slot. For example, Head, Ring and BagPosition_WeaponMaterial all
		// give 1. A string that matches nothing gives -1.
		if (text.Equals("EquipPosition_Weapon"))
		{
			result = 0;
		}
		else if (text.Equals("EquipPosition_Head") || text.Equals("EquipPosition_Ring") || text.Equals("BagPosition_WeaponMaterial"))
		{
			result = 1;
		}
		else if (text.Equals("EquipPosition_Body") || text.Equals("EquipPosition_Necklace") || text.Equals("BagPosition_ArmorMaterial"))
		{
			result = 2;
		}
		else if (text.Equals("EquipPosition_Hand") || text.Equals("EquipPosition_Earing") || text.Equals("ItemType_MakeCape") || text.Equals("BagPosition_CapeMaterial"))
		{
			result = 3;
		}
		else if (text.Equals("EquipPosition_Foot") || text.Equals("EquipPosition_Belt") || text.Equals("BagPosition_ETC"))
		{
			result = 4;
		}
		else if (text.Equals("EquipPosition_Cape") || text.Equals("EquipPosition_Bracelet"))
		{
			result = 5;
		}
		else if (text.Equals("EquipPosition_Costume") || text.Equals("EquipPosition_Amulet"))
		{
			result = 6;
		}
		return result;
	}

	public int getEquipItemIndex(CALRERO.INVEN_MAIN_TAB eMainTab, int iItemID)
	{
		// Same source strings as GetTabItemType but a different numbering: Weapon is 4 here, not
		// 0. Unmatched strings also give 0, the same as Head and Ring.
		int result = 0;
		string value;
		if (eMainTab != CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_COSTUM)
		{
			value = this.getEquipPosBycode(iItemID);
		}
		else
		{
			value = this.getItemTypeBycode(iItemID);
		}
		if (value == "EquipPosition_Head" || value == "EquipPosition_Ring")
		{
			result = 0;
		}
		else if (value == "EquipPosition_Body" || value == "EquipPosition_Necklace")
		{
			result = 1;
		}
		else if (value == "EquipPosition_Hand" || value == "EquipPosition_Earing")
		{
			result = 2;
		}
		else if (value == "EquipPosition_Foot" || value == "EquipPosition_Belt")
		{
			result = 3;
		}
		else if (value == "EquipPosition_Weapon" || value == "EquipPosition_Bracelet")
		{
			result = 4;
		}
		else if (value == "EquipPosition_Cape" || value == "EquipPosition_Amulet")
		{
			result = 5;
		}
		else if (value == "EquipPosition_Costume")
		{
			result = 6;
		}
		return result;
	}

	public string getEquipPosBycode(int code)
	{
		string result;
		// Equip items read column 1 of their equip row and costumes read column 2 of their costume
		// row. Other classes and unknown IDs return null.
		if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(code))
		{
			int key = int.Parse(Data.GetInstance().ITEM_BASE_Dic[code][4]);
			if (Data.GetInstance().ITEM_BASE_Dic[code][2].Equals("ItemClass_Equip"))
			{
				result = Data.GetInstance().ITEM_EQUIP_Dic[key][1];
			}
			else
			{
				if (!Data.GetInstance().ITEM_BASE_Dic[code][2].Equals("ItemClass_Costume"))
				{
					return null;
				}
				result = Data.GetInstance().ITEM_COSTUME_Dic[key][2];
			}
		}
		else
		{
			result = null;
		}
		return result;
	}

	public static string GetITEM_BASE(int itemid, CALRERO.ITEM_BASE col)
	{
		string result;
		// ID 0 and IDs without a base row both give an empty string, so callers can compare
		// strings without a null check.
		if (itemid == 0)
		{
			result = string.Empty;
		}
		else
		{
			List<string> list;
			if (Data.GetInstance().ITEM_BASE_Dic.TryGetValue(itemid, out list))
			{
				result = list[(int)col];
			}
			else
			{
				result = string.Empty;
			}
		}
		return result;
	}

	public static string GetITEM_INFO(int itemid, CALRERO.ITEM_INFO col)
	{
		string result;
		if (itemid == 0)
		{
			result = string.Empty;
		}
		else
		{
			Dictionary<int, List<string>> iTEM_INFO_Dic = Data.GetInstance().ITEM_INFO_Dic;
			List<string> list = null;
			// The ID is first tried as an ITEM_INFO key directly. Failing that, the base row's
			// column 4 link is tried, unless it is 0.
			if (!iTEM_INFO_Dic.TryGetValue(itemid, out list))
			{
				List<string> list2;
				if (Data.GetInstance().ITEM_BASE_Dic.TryGetValue(itemid, out list2))
				{
					int key = CALRERO.SafeConvert.ToInt32(list2[4]);
					if (key != 0)
					{
						iTEM_INFO_Dic.TryGetValue(key, out list);
					}
				}
			}
			if (list != null)
			{
				result = list[(int)col];
			}
			else
			{
				result = string.Empty;
			}
		}
		return result;
	}

	public static string GetItemClass(int itemid)
	{
		return ItemManager.GetITEM_BASE(itemid, CALRERO.ITEM_BASE.ITEM_CLASS);
	}

	public static string GetItemName(int itemid, string fallback = "")
	{
		// Uses the fallback when the name is empty or the ID is unknown; for example
		// GetItemName(0, "?") returns "?".
		string iTEM_BASE = ItemManager.GetITEM_BASE(itemid, CALRERO.ITEM_BASE.NAME);
		return (!string.IsNullOrEmpty(iTEM_BASE)) ? iTEM_BASE : fallback;
	}

	public static string GetItemType(int itemid)
	{
		return ItemManager.GetITEM_INFO(itemid, CALRERO.ITEM_INFO.ITEM_TYPE);
	}

	public static bool IsPointItem(int itemid)
	{
		// Matching is case-insensitive through ToLower. An unknown item gives an empty type and
		// returns false. This list includes the subscription type and leaves out the passive-soul
		// type that CheckPropertyItem credits.
		switch (ItemManager.GetItemType(itemid).ToLower())
		{
		case "itemtype_getgold":
		case "itemtype_getpvecoin":
		case "itemtype_getpvpcoin":
		case "itemtype_getcash":
		case "itemtype_getexpeditionpoint":
		case "itemtype_getguildpoint":
		case "itemtype_getrankingpoint":
		case "itemtype_getbattlepoint":
		case "itemtype_gethonorpoint":
		case "itemtype_getpartypoint":
		case "itemtype_subscription":
			return true;
		default:
			return false;
		}
	}

	public List<string> getItemClassData(int code)
	{
		// Returns the whole row of the class-specific table. Classes other than the four listed,
		// and unknown IDs, return null; a dangling column 4 link throws KeyNotFoundException.
		if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(code))
		{
			int key = int.Parse(Data.GetInstance().ITEM_BASE_Dic[code][4]);
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Equip")
			{
				return Data.GetInstance().ITEM_EQUIP_Dic[key];
			}
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Use")
			{
				return Data.GetInstance().ITEM_USE_Dic[key];
			}
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Info")
			{
				return Data.GetInstance().ITEM_INFO_Dic[key];
			}
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Costume")
			{
				return Data.GetInstance().ITEM_COSTUME_Dic[key];
			}
			return null;
		}
		else
		{
			List<string> result = null;
			return result;
		}
	}

	/// <summary>
	/// 아이템 아이콘 밑에 색깔 틀을 만들기 위한 아이템 타입(장비 = 1, 소비 = 2, 정보 = 3)
	/// </summary>
	public int getItemClassIndexData(int code)
	{
		// Unknown IDs and classes other than the three named all share the value 4.
		if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(code))
		{
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Equip")
			{
				return 1;
			}
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Use")
			{
				return 2;
			}
			if (Data.GetInstance().ITEM_BASE_Dic[code][2] == "ItemClass_Info")
			{
				return 3;
			}
			return 4;
		}
		else
		{
			int result = 4;
			return result;
		}
	}

	public string GetItemClassStrByID(int code)
	{
		if (Data.GetInstance().ITEM_BASE_Dic.ContainsKey(code))
		{
			return Data.GetInstance().ITEM_BASE_Dic[code][2];
		}
		return null;
	}

	public int GetCostumeClassIndexByID(int nItemID)
	{
		// The costume table is keyed by the item ID itself here. Column 6 names the class; unknown
		// IDs or class names give 5.
		if (Data.GetInstance().ITEM_COSTUME_Dic.ContainsKey(nItemID))
		{
			if (Data.GetInstance().ITEM_COSTUME_Dic[nItemID][6] == "Warrior")
			{
				return 2;
			}
			if (Data.GetInstance().ITEM_COSTUME_Dic[nItemID][6] == "Swordmaster")
			{
				return 3;
			}
			if (Data.GetInstance().ITEM_COSTUME_Dic[nItemID][6] == "Wizard")
			{
				return 4;
			}
		}
		return 5;
	}

	public void SetItemWearing(Item equipItem, Item stripItem)
	{
		// One pass over the character list swaps in both objects: the entry whose sequence matches
		// equipItem and the entry whose sequence matches stripItem are each replaced by the object
		// passed in.
		int count = GAME.GetInstance().getSelectedCharacterInfo().stItemList.Count;
		for (int i = 0; i < count; i++)
		{
			Item item = GAME.GetInstance().getSelectedCharacterInfo().stItemList[i];
			if (item.nInvenSeq == equipItem.nInvenSeq)
			{
				GAME.GetInstance().getSelectedCharacterInfo().stItemList[i] = equipItem;
			}
			else if (item.nInvenSeq == stripItem.nInvenSeq)
			{
				GAME.GetInstance().getSelectedCharacterInfo().stItemList[i] = stripItem;
			}
		}
	}

	public int GetDropBoxIDByClass(int nClass, int DroupboxGroupID)
	{
		// An unknown group gives 0. A Common group uses column 2 for everyone; a Class group uses
		// column 3 for class 1, column 4 for class 2 and column 5 for any other class value.
		if (!Data.GetInstance().Droup_Box_Group_Dic.ContainsKey(DroupboxGroupID))
		{
			return 0;
		}
		List<string> list = Data.GetInstance().Droup_Box_Group_Dic[DroupboxGroupID];
		if (list[1] == "Common")
		{
			return int.Parse(list[2]);
		}
		if (list[1] == "Class")
		{
			// Any class other than 1 or 2 falls through to column 5.
			if (nClass == 1)
			{
				return int.Parse(list[3]);
			}
			if (nClass == 2)
			{
				return int.Parse(list[4]);
			}
			return int.Parse(list[5]);
		}
		return 0;
	}

	public string GetResModelByIDGradeNLevel(int nItemID, int nGrade, int nLevel = 0)
	{
		// Weapons have one row per grade, so start 1000 and grade 3 give row 1002. Armor has six
		// rows per grade plus the level, so start 2000, grade 2 and level 4 give row 2010. A zero
		// table link returns null.
		int baseToTableID = this.GetBaseToTableID(nItemID);
		if (baseToTableID != 0)
		{
			int num = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][3]);
			if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Weapon")
			{
				num += nGrade - 1;
				return Data.GetInstance().ITEM_GRADE_WEAPON_Dic[num][9];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Armor")
			{
				num = num + (nGrade - 1) * 6 + nLevel;
				return Data.GetInstance().ITEM_ENCHANT_ARM_Dic[num][14];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Cape")
			{
				int key = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][4]);
				return Data.GetInstance().ITEM_CAPE_Dic[key][3];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_None")
			{
				return Data.GetInstance().ITEM_COSTUME_Dic[nItemID][7];
			}
		}
		return null;
	}

	public string GetResTextureByIDGradeNLevel(int nItemID, int nGrade, int nLevel)
	{
		// Same row arithmetic as GetResModelByIDGradeNLevel, reading the texture columns that
		// follow the model columns in each table.
		int baseToTableID = this.GetBaseToTableID(nItemID);
		if (baseToTableID != 0)
		{
			int num = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][3]);
			if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Weapon")
			{
				num += nGrade - 1;
				return Data.GetInstance().ITEM_GRADE_WEAPON_Dic[num][10];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Armor")
			{
				num = num + (nGrade - 1) * 6 + nLevel;
				return Data.GetInstance().ITEM_ENCHANT_ARM_Dic[num][15];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Cape")
			{
				int key = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][4]);
				return Data.GetInstance().ITEM_CAPE_Dic[key][4];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_None")
			{
				return Data.GetInstance().ITEM_COSTUME_Dic[nItemID][8];
			}
		}
		return null;
	}

	public string GetItemIcon(int nItemID, int iLevel = 0, int iGrade = 1, bool useSlice = false)
	{
		int columnOffset = (!useSlice) ? 0 : 1;
		// An icon name longer than five characters in the base row overrides the table-derived
		// icon. useSlice picks the next column (the sprite instead of the atlas).
		if (Data.GetInstance().ITEM_BASE_Dic[nItemID][8 + columnOffset].Length > 5)
		{
			return Data.GetInstance().ITEM_BASE_Dic[nItemID][8 + columnOffset];
		}
		int baseToTableID = this.GetBaseToTableID(nItemID);
		// Costumes are handled before the zero-link check and read columns 11 or 12 of their
		// costume row.
		if (this.GetItemClassStrByID(nItemID).Equals("ItemClass_Costume"))
		{
			return Data.GetInstance().ITEM_COSTUME_Dic[baseToTableID][11 + columnOffset];
		}
		if (baseToTableID != 0)
		{
			// The weapon row is the start plus grade minus 1; the armor row adds six rows per
			// grade plus the level. For example, start 2000, grade 1 and level 3 give 2003.
			int tableID = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][3]);
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Weapon")
			{
				tableID += iGrade - 1;
				return Data.GetInstance().ITEM_GRADE_WEAPON_Dic[tableID][11 + columnOffset];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Armor")
			{
				tableID = tableID + (iGrade - 1) * 6 + iLevel;
				return Data.GetInstance().ITEM_ENCHANT_ARM_Dic[tableID][16 + columnOffset];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Accessory")
			{
				tableID = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][4]);
				// A grade below 1 is treated as 1, so grade 0 reads the first accessory row rather
				// than the row before it.
				if (iGrade < 1)
				{
					iGrade = 1;
				}
				return Data.GetInstance().ITEM_GRADE_ACCESSORY_Dic[tableID + (iGrade - 1)][8 + columnOffset];
			}
			if (Data.GetInstance().ITEM_EQUIP_Dic[nItemID][2] == "GrowthType_Cape")
			{
				tableID = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][4]);
				return Data.GetInstance().ITEM_CAPE_Dic[tableID][5 + columnOffset];
			}
		}
		// Items with no matching branch get a single space, not an empty string or null.
		return " ";
	}

	public int GetTierByItemID(int nItemID)
	{
		// Column 7 of the equip row is the tier. An item with no equip link looks up row 0, which
		// must exist or the indexer throws.
		int baseToTableID = this.GetBaseToTableID(nItemID);
		return int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][7]);
	}

	public CALRERO.BUFF_TYPE GetBuffTypeByID(int nBuffID)
	{
		// Maps fixed buff IDs, three per type. Any other ID is reported as EXP50, the same as the
		// first group.
		if (nBuffID == 310000001 || nBuffID == 310000002 || nBuffID == 310000003)
		{
			return CALRERO.BUFF_TYPE.EXP50;
		}
		if (nBuffID == 310000004 || nBuffID == 310000005 || nBuffID == 310000006)
		{
			return CALRERO.BUFF_TYPE.SOUL50;
		}
		if (nBuffID == 310000082 || nBuffID == 310000083 || nBuffID == 310000084)
		{
			return CALRERO.BUFF_TYPE.EXP100;
		}
		if (nBuffID == 310000085 || nBuffID == 310000086 || nBuffID == 310000087)
		{
			return CALRERO.BUFF_TYPE.SOUL100;
		}
		return CALRERO.BUFF_TYPE.EXP50;
	}

	public void DeleteMaterialItem()
	{
		// Removes by object reference from the character list, then clears the queue so the same
		// materials cannot be removed twice.
		int count = this.MaterialItem.Count;
		for (int i = 0; i < count; i++)
		{
			GAME.GetInstance().getSelectedCharacterInfo().stItemList.Remove(this.MaterialItem[i]);
		}
		this.MaterialItem.Clear();
	}

	public void SetParameterOption(APSTAT _kAPState, DPSTAT _kDPState, string _szParameter, int _iValue)
	{
		// Adds onto whatever the stat objects already hold, so callers reset them first, as
		// SetItemOptionStat does. Unknown parameter names are ignored.
		if (_szParameter == "ParameterType_AP_MIN")
		{
			_kAPState.AP_WEAPON_MIN += _iValue;
		}
		else if (_szParameter == "ParameterType_AP_MAX")
		{
			_kAPState.AP_WEAPON_MAX += _iValue;
		}
		else if (_szParameter == "ParameterType_HP")
		{
			_kDPState.HP_ITEM_VALUE += _iValue;
		}
		else if (_szParameter == "ParameterType_RATE_HP")
		{
			// Rate options are stored in hundredths, so 250 becomes 2.5. MP rate is scaled the
			// same way.
			_kDPState.HP_ITEM_PER += (float)_iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_MP")
		{
			_kDPState.MP_ITEM_VALUE += _iValue;
		}
		else if (_szParameter == "ParameterType_RATE_MP")
		{
			_kDPState.MP_ITEM_PER += (float)_iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_AP")
		{
			_kAPState.AP_ITEM_OPTION_VALUE += _iValue;
		}
		else if (_szParameter == "ParameterType_RATE_AP")
		{
			_kAPState.AP_ITEM_OPTION_PER += _iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_DFP")
		{
			_kDPState.DEFENCE_POINT_ITEM_VALUE += _iValue;
		}
		else if (_szParameter == "ParameterType_RATE_DFP")
		{
			_kDPState.DEFENCE_POINT_ITEM_PER += _iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_CPR")
		{
			// Critical probability is scaled by 0.01 like the rate options but is added to a VALUE
			// field, not a PER field.
			_kAPState.CRITICAL_PROB_ITEM_VALUE += _iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_CP")
		{
			_kDPState.CRITICAL_PROTECTION_ITEM_PER += _iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_CR")
		{
			_kAPState.CRITICAL_RATING_ITEM_PER += _iValue * 0.01f;
		}
		else if (_szParameter == "ParameterType_DCR")
		{
			_kDPState.DECREASE_CRIRICAL_RATING_ITEM_PER += _iValue * 0.01f;
		}
	}

	public void ResetItemState(APSTAT _kAPState, DPSTAT _kDPState)
	{
		// Zeroes each of the fourteen fields that SetParameterOption writes, so a full rebuild
		// starts from nothing.
		_kAPState.AP_WEAPON_MAX = 0;
		_kAPState.AP_WEAPON_MIN = 0;
		_kAPState.AP_ITEM_OPTION_PER = 0f;
		_kAPState.AP_ITEM_OPTION_VALUE = 0;
		_kAPState.CRITICAL_PROB_ITEM_VALUE = 0f;
		_kAPState.CRITICAL_RATING_ITEM_PER = 0f;
		_kDPState.HP_ITEM_VALUE = 0;
		_kDPState.HP_ITEM_PER = 0f;
		_kDPState.MP_ITEM_VALUE = 0;
		_kDPState.MP_ITEM_PER = 0;
		_kDPState.DEFENCE_POINT_ITEM_VALUE = 0;
		_kDPState.DEFENCE_POINT_ITEM_PER = 0f;
		_kDPState.CRITICAL_PROTECTION_ITEM_PER = 0f;
		_kDPState.DECREASE_CRIRICAL_RATING_ITEM_PER = 0f;
	}

	public void SetItemOptionStat(APSTAT _kAPStat, DPSTAT _kDPStat, List<Item> kItemList)
	{
		// The option array and both stat objects are cleared first; this whole item list then
		// fully defines the item part of the stats.
		Array.Clear(this.ItemOptionValues, 0, 14);
		this.ResetItemState(_kAPStat, _kDPStat);
		for (int i = 0; i < kItemList.Count; i++)
		{
			CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(kItemList[i].nItemID);
			List<ItemOption> optionList = this.GetOptionList(kItemList[i]);
			for (int j = 0; j < optionList.Count; j++)
			{
				// An option's effective value is its base value plus its added value.
				int optionValue = optionList[j].nOptionValue + optionList[j].nOptionAddValue;
				if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
				{
					// Weapons and capes scale the option by the enchant row at growth start plus
					// enchant level; column 5 is in ten-thousandths. For example, option 200 with
					// bonus 1500 gives 200 × 0.15 = 30, so 230.
					int enchantID = this.GetEquipGrowthID(kItemList[i].nItemID);
					enchantID += kItemList[i].nEnchantLevel;
					int enchantBonus = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ENCHANT_Dic[enchantID][5]);
					double bonus = (double)(optionValue * (enchantBonus * 0.0001f));
					// Convert.ToInt32 on a double rounds to the nearest integer, with halves going
					// to the even neighbour, rather than truncating.
					optionValue += Convert.ToInt32(bonus);
				}
				this.SetParameterOption(_kAPStat, _kDPStat, optionList[j].szOptionType, optionValue);
			}
		}
	}

	public string GetOptionStrByType(string strType)
	{
		// Builds a UI string key from the parameter name, for example ParameterType_HP becomes
		// STRING_UI_ITEM_OPTION_HP. When the key has no entry, the key itself is returned as the
		// label.
		string text = strType.Replace("ParameterType", "STRING_UI_ITEM_OPTION");
		if (Data.GetInstance().STRING_UI_Dic.ContainsKey(text))
		{
			return Data.GetInstance().STRING_UI_Dic[text][0];
		}
		return text;
	}

	public void ItemStateChange()
	{
	}

	public void SetItemIcon(GameObject _kGameObject, Item _Item, CALRERO.E_ITEM_EQUIP_TYPE _eItemEquipType)
	{
		// Grade 0 is shown as grade 1, so the frame sprite name becomes itemslot02_01; grade 3
		// gives itemslot02_03.
		string spriteName = "itemslot02_0" + ((_Item.nEnchantGrade != 0) ? _Item.nEnchantGrade : 1);
		string spriteName2 = "soulcard_rank_S0" + ((_Item.nEnchantGrade != 0) ? _Item.nEnchantGrade : 1);
		// The same icon lookup runs twice: once for the atlas path and once with useSlice for the
		// sprite name inside that atlas.
		string text = "Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(_Item.nItemID, _Item.nEnchantLevel, _Item.nEnchantGrade, false);
		string iconAtlasName = GAME.GetInstance().ItemMgr.GetItemIcon(_Item.nItemID, _Item.nEnchantLevel, _Item.nEnchantGrade, true);
		// The prefab's child order is fixed: 0 frame, 1 rank badge, 2 tier label, 3 icon.
		_kGameObject.transform.GetChild(0).gameObject.GetComponent<UISprite>().spriteName = spriteName;
		_kGameObject.transform.GetChild(1).gameObject.GetComponent<UISprite>().spriteName = spriteName2;
		_kGameObject.transform.GetChild(1).gameObject.GetComponent<UISprite>().MakePixelPerfect();
		// Non-equipment shows no tier. Equipment reads column 7 of the ITEM_EQUIP row keyed by the
		// item ID itself.
		_kGameObject.transform.GetChild(2).gameObject.GetComponent<UILabel>().text = ((_eItemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_NONE) ? string.Empty : ("T " + Data.GetInstance().ITEM_EQUIP_Dic[_Item.nItemID][7]));
		_kGameObject.transform.GetChild(3).gameObject.GetComponent<UISprite>().atlas = ResManager.Instance.LoadAtlas(text);
		_kGameObject.transform.GetChild(3).gameObject.GetComponent<UISprite>().spriteName = iconAtlasName;
	}

	public string GetTextColor(ItemManager.eOptionTextColor _eOptionColor)
	{
		// Indexes szTempTextColor by the enum value; E_NORMAL_TEXT and E_RANDOM_TEXT therefore
		// share one tag.
		return this.szTempTextColor[(int)_eOptionColor];
	}

	/// <summary>
	/// Index에 들어갈 색상(아이템 등급 별): 0~5
	/// </summary>
	public string GetTierColor(int _iTierColor)
	{
		// An index outside 0–5 throws IndexOutOfRangeException.
		return this.szTempTierColor[_iTierColor];
	}

	public List<string> getMainOptionParamater(int _iItemID, int _iGrade, int _iLevel)
	{
		// The result is a flat list of name/value pairs: even positions hold labels, odd positions
		// hold values.
		string optionName = " ";
		string emptyValue = " ";
		List<string> list = new List<string>();
		int baseToTableID = this.GetBaseToTableID(_iItemID);
		int optionIndex;
		if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Weapon")
		{
			// Weapons get two label-only pairs, label 008 first, then label 007, each with a blank
			// value.
			for (optionIndex = 0; optionIndex < 2; optionIndex++)
			{
				optionName = Data.GetString_UI((optionIndex != 1) ? "STRING_UI_BAG_LABEL_008" : "STRING_UI_BAG_LABEL_007");
				list.Add(optionName);
				list.Add(emptyValue);
			}
			return list;
		}
		if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Armor")
		{
			// For armor the enchant row is moved by (grade − 1) × 5 + grade; for example, start
			// 3000 and grade 2 give 3007. Columns 4/5 and then 6/7 supply two type/value pairs.
			baseToTableID = baseToTableID + (_iGrade - 1) * 5 + _iGrade;
			optionIndex = 0;
			int columnOffset = 0;
			while (optionIndex < 2)
			{
				string optionType = Data.GetInstance().ITEM_ENCHANT_ARM_Dic[baseToTableID][4 + columnOffset];
				int optionValue = int.Parse(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[baseToTableID][5 + columnOffset]);
				list.Add(this.GetOptionStrByType(optionType));
				list.Add(this.GetOptionValue(optionType, optionValue));
				optionIndex++;
				columnOffset += 2;
			}
			return list;
		}
		// Accessories get an empty list with no pairs.
		if (Data.GetInstance().ITEM_EQUIP_Dic[baseToTableID][2] == "GrowthType_Accessory")
		{
			return list;
		}
		// Any other growth type gets a single blank pair.
		list.Add(optionName);
		list.Add(emptyValue);
		return list;
	}

	public string GetOptionValue(string szOptionType, float fValue)
	{
		// Rate values and critical values are stored in hundredths and shown with two decimals, so
		// 250 becomes "2.50%". The CP test also matches CPR, and the CR test also matches DCR.
		if (szOptionType.Contains("RATE"))
		{
			return string.Format("{0:F2}%", fValue * 0.01f);
		}
		if (szOptionType.Contains("CP") || szOptionType.Contains("CR"))
		{
			return string.Format("{0:F2}%", fValue * 0.01f);
		}
		return fValue.ToString();
	}

	public List<string> GetRankGrade(int _iRanking, int _nTotalPlayerCnt)
	{
		// Returns two strings: a naming key and an icon name. Rank 1, ranks 2–10 and ranks 11–200
		// have fixed grades.
		string[] array3 = new string[2];
		if (_iRanking == 1)
		{
			array3[0] = "STRING_NAMING_FREEFORALL_GRADE_1";
			array3[1] = "ICN_BATTLE_001";
		}
		else if (_iRanking <= 10)
		{
			array3[0] = "STRING_NAMING_FREEFORALL_GRADE_2";
			array3[1] = "ICN_BATTLE_002";
		}
		else if (_iRanking <= 200)
		{
			array3[0] = "STRING_NAMING_FREEFORALL_GRADE_3";
			array3[1] = "ICN_BATTLE_003";
		}
		else
		{
			// Beyond rank 200 a percentile is taken with integer division against the players past
			// 200. For example, 1200 players and rank 250 give 250 × 100 / 1000 = 25, which is
			// GRADE_6.
			int num = _nTotalPlayerCnt - 200;
			int num2 = _iRanking * 100 / num;
			if (num2 <= 1)
			{
				array3[0] = "STRING_NAMING_FREEFORALL_GRADE_4";
				array3[1] = "ICN_BATTLE_004";
			}
			else if (num2 <= 10)
			{
				array3[0] = "STRING_NAMING_FREEFORALL_GRADE_5";
				array3[1] = "ICN_BATTLE_005";
			}
			else if (num2 <= 30)
			{
				array3[0] = "STRING_NAMING_FREEFORALL_GRADE_6";
				array3[1] = "ICN_BATTLE_006";
			}
			else if (num2 <= 60)
			{
				array3[0] = "STRING_NAMING_FREEFORALL_GRADE_7";
				array3[1] = "ICN_BATTLE_007";
			}
			else
			{
				array3[0] = "STRING_NAMING_FREEFORALL_GRADE_8";
				array3[1] = "ICN_BATTLE_008";
			}
		}
		return new List<string>(array3);
	}

	public string GetOptionGradeColor(int _iItemGrade)
	{
		string text = string.Empty;
		// Grades 1–5 get a color tag; grade 0 and any other value give an empty string.
		switch (_iItemGrade)
		{
		case 0:
			text = string.Empty;
			break;
		case 1:
			text = "[FFFFFF]";
			break;
		case 2:
			text = "[00C800]";
			break;
		case 3:
			text = "[0082E6]";
			break;
		case 4:
			text = "[7800E6]";
			break;
		case 5:
			text = "[FF6400]";
			break;
		}
		return text;
	}

	public List<ItemOption> GetOptionList(Item _kItem)
	{
		List<ItemOption> list = new List<ItemOption>();
		// Base options come first, then random options; entries with sequence 0 are empty slots
		// and are skipped.
		for (int i = 0; i < _kItem.m_kBaseOptionList.Count; i++)
		{
			if (_kItem.m_kBaseOptionList[i].nOptionSeq != 0)
			{
				list.Add(_kItem.m_kBaseOptionList[i]);
			}
		}
		for (int j = 0; j < _kItem.m_kRandomOptionList.Count; j++)
		{
			if (_kItem.m_kRandomOptionList[j].nOptionSeq != 0)
			{
				list.Add(_kItem.m_kRandomOptionList[j]);
			}
		}
		return list;
	}

	public int GetOptionGrade(Item _kItem, bool bMin)
	{
		// The search starts at 5 for the lowest grade or at 0 for the highest grade, so an item
		// with no random options returns 5 or 0.
		int num = (!bMin) ? 0 : 5;
		for (int i = 0; i < _kItem.m_kRandomOptionList.Count; i++)
		{
			if (bMin)
			{
				if (num > _kItem.m_kRandomOptionList[i].nOptionGrade)
				{
					num = _kItem.m_kRandomOptionList[i].nOptionGrade;
				}
			}
			else if (num < _kItem.m_kRandomOptionList[i].nOptionGrade)
			{
				num = _kItem.m_kRandomOptionList[i].nOptionGrade;
			}
		}
		return num;
	}

	public int GetNextTableID(int _iItemID, int _iLevel, int _iGrade)
	{
		// Only armor has a next row. Other types and items without a table link give 0.
		int baseToTableID = this.GetBaseToTableID(_iItemID);
		if (baseToTableID == 0)
		{
			return 0;
		}
		CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(_iItemID);
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR)
		{
			int equipGrowthID = this.GetEquipGrowthID(_iItemID);
			int num = equipGrowthID + (_iGrade - 1) * 6 + _iLevel;
			int num2 = num + 1;
			// Column 0 of the growth start row holds the row count for the item. For example,
			// start 2000, grade 1 and level 2 give current row 2002; with a count of 3 the next
			// row 2003 is not below 2003, so 2002 is returned.
			int num3 = int.Parse(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[equipGrowthID][0]);
			if (num2 < equipGrowthID + num3)
			{
				return num2;
			}
			return num;
		}
		return 0;
	}

	public int GetRefiningTableID(int iItemID, string szOptionType, int iOptionLevel, int iItemTier)
	{
		// The tier comes from the equip row keyed by the item ID itself. HP, AP and DFP use
		// separate ranges; for example, AP at tier 3 and option level 0 gives 200000 + 300 + 1 =
		// 200301. Other types give 0.
		int tier = int.Parse(Data.GetInstance().ITEM_EQUIP_Dic[iItemID][7]);
		int refiningID = 0;
		if (szOptionType.Equals("ParameterType_AP"))
		{
			refiningID = 200000 + tier * 100 + iOptionLevel + 1;
		}
		else if (szOptionType.Equals("ParameterType_DFP"))
		{
			refiningID = 300000 + tier * 100 + iOptionLevel + 1;
		}
		else if (szOptionType.Equals("ParameterType_HP"))
		{
			refiningID = 100000 + tier * 100 + iOptionLevel + 1;
		}
		return refiningID;
	}

	public string GetOptionIcon(string szOptionType)
	{
		// Only AP, DFP and HP have a refine icon; other types give an empty string.
		string text = string.Empty;
		if (szOptionType.Equals("ParameterType_AP"))
		{
			text = "equip_icon_refine01";
		}
		else if (szOptionType.Equals("ParameterType_DFP"))
		{
			text = "equip_icon_refine02";
		}
		else if (szOptionType.Equals("ParameterType_HP"))
		{
			text = "equip_icon_refine03";
		}
		return text;
	}

	private bool CheckItemLevel(int _nNeedLevel)
	{
		bool result = true;
		// Compares against the selected character's level and shows the popup under AnimateUI, so
		// AnimateUI must exist.
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel < _nNeedLevel)
		{
			PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0f, 0f), Data.GetString_MSG("STRING_MSG_SOUL_004"), 1f);
			result = false;
		}
		return result;
	}

	public bool CheckItemGold(int _iNeedGold, bool bArmor)
	{
		bool result = true;
		// Weapon-side callers get the shared property-shortage handler, while armor-side callers
		// get a short guild-gold message.
		if (GAME.GetInstance().accountInfo.nGold < _iNeedGold)
		{
			result = false;
			if (bArmor)
			{
				PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0f, 0f), Data.GetString_MSG("STRING_MSG_GUILD_NEED_GOLD"), 1f);
			}
			else
			{
				HttpErrorManager.ShowPropertyShortage(CALRERO.eItemBuyPriceType.PriceType_PayGold);
			}
		}
		return result;
	}

	public bool CheckItemMaterial(int[] _iNeedItemID, int[] _nNeedItemCnt, bool bArmor, bool bPopup)
	{
		bool result = true;
		// The two arrays are read in parallel, so the count array must be at least as long. Zero
		// IDs are skipped, and materials are looked up only in the ETC list.
		for (int i = 0; i < _iNeedItemID.Length; i++)
		{
			if (_iNeedItemID[i] != 0)
			{
				Item itemToID = GAME.GetInstance().ItemMgr.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, _iNeedItemID[i]);
				// Missing and short materials fail in the same way; only the first entry found
				// with that ID is counted.
				if (itemToID == null || (itemToID != null && itemToID.nItemCnt < _nNeedItemCnt[i]))
				{
					// The first failing material is recorded so the confirm button of the popup
					// can open its search screen.
					GAME.GetInstance().ItemMgr.m_iMaterialItemID = _iNeedItemID[i];
					result = false;
					if (bArmor)
					{
						PopupControl.SimplePopup(AnimateUI.GetInstance().transform, new Vector3(0f, 0f), Data.GetString_MSG("STRING_UI_MAIL_INVEN_002"), 1f);
					}
					else
					{
						// Without bPopup the weapon side fails silently; the armor side always
						// shows its short message.
						if (!bPopup)
						{
							return result;
						}
						string message = string.Format(Data.GetString_UI("STRING_UI_BAG_NEEDMOREMATERIAL2"), Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[_iNeedItemID[i]][0]));
						PopupControl popupControl = PopupControl.TwoButton(AnimateUI.GetInstance().transform);
						popupControl.Message = message;
						popupControl.SetConfirmBtn(new PopupControl.ButtonClicked(GAME.GetInstance().ItemMgr.OnClickSearchMaterialInfo), null);
					}
					// Stops at the first shortage, so at most one popup appears per call.
					return result;
				}
			}
		}
		return result;
	}

	public static bool CheckItemAction(int _iNeedGold, int[] _iNeedItemID, int[] _nNeedItemCnt, int _nNeedLevel = 0, bool _bArmor = false, bool bPopup = true)
	{
		// Cleared first, so a stale material ID from an earlier check cannot reach the search
		// popup.
		GAME.GetInstance().ItemMgr.m_iMaterialItemID = 0;
		bool result = true;
		// Zero gold with an empty first material means the item is at its limit; the call returns
		// false with the max-power message.
		if (_iNeedGold == 0 && _iNeedItemID[0] == 0 && _nNeedItemCnt[0] == 0)
		{
			result = false;
			if (bPopup)
			{
				PopupControl.OneButton(AnimateUI.GetInstance().transform).SetMessage(Data.GetString_UI("STRING_UI_BAG_MAXPOWER"));
			}
		}
		else
		{
			// The checks short-circuit, so only the first failure shows a popup. Armor checks
			// level, then materials, then gold; other items check gold, then materials, and never
			// check level.
			result = false;
			if (_bArmor)
			{
				if (GAME.GetInstance().ItemMgr.CheckItemLevel(_nNeedLevel) && GAME.GetInstance().ItemMgr.CheckItemMaterial(_iNeedItemID, _nNeedItemCnt, _bArmor, bPopup) && GAME.GetInstance().ItemMgr.CheckItemGold(_iNeedGold, _bArmor))
				{
					result = true;
				}
			}
			else if (GAME.GetInstance().ItemMgr.CheckItemGold(_iNeedGold, _bArmor) && GAME.GetInstance().ItemMgr.CheckItemMaterial(_iNeedItemID, _nNeedItemCnt, _bArmor, bPopup))
			{
				result = true;
			}
		}
		return result;
	}

	public void OnClickSearchMaterialInfo()
	{
		// Loads the material-gain UI under the inventory at unit scale and fills it with the
		// material recorded by the last failed check.
		GameObject gameObject = (GameObject)ResManager.Instance.Load("UI/UI_SoulPartsGain");
		gameObject.transform.parent = InventoryControl.GetInstance().transform;
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.one;
		gameObject.GetComponent<SoulPartsGainControl>().InitItemMaterialGain(this.m_iMaterialItemID);
	}

	public bool CheckNewItemAction(CALRERO.INVEN_TYPE m_eInvenType)
	{
		bool flag = false;
		// Each side looks only at its own equip types in the selected character's list, and the
		// first item that can be upgraded ends the search with true.
		List<Item> stItemList = GAME.GetInstance().getSelectedCharacterInfo().stItemList;
		if (m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			stItemList = stItemList.FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE);
		}
		else
		{
			stItemList = stItemList.FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR || GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY);
		}
		for (int i = 0; i < stItemList.Count; i++)
		{
			flag = this.CheckActionItem(stItemList[i]);
			if (flag)
			{
				return flag;
			}
		}
		if (m_eInvenType != CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			// On the armor side the filtered list is narrowed to accessories before the empty-slot
			// check, and its result replaces the false found so far.
			stItemList = stItemList.FindAll((Item item) => GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID) == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY);
			return this.CheckEmptyAccessoryAction(stItemList);
		}
		return flag;
	}

	public bool CheckEmptyAccessoryAction(List<Item> _kItemList)
	{
		// With six or more accessories in the given list no slot counts as empty. Slots are
		// scanned from 5 down to 0, and a slot takes part only once the character level reaches
		// its DEF_ACCESSORY_TAB_INDEX constant.
		if (_kItemList.Count < 6)
		{
			int nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
			for (int i = 5; i >= 0; i--)
			{
				int constInt = Data.GetConstInt(string.Format("DEF_ACCESSORY_TAB_INDEX{0}", i + 1));
				if (nLevel >= constInt)
				{
					// For an unlocked slot with nothing in the given list, list 1 is searched for
					// an item of that slot that the character can already wear.
					List<Item> list = this.m_kItemList[1].FindAll((Item item) => GAME.GetInstance().ItemMgr.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, item.nItemID) == i);
					Item item2 = _kItemList.Find((Item item) => GAME.GetInstance().ItemMgr.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, item.nItemID) == i);
					if (item2 == null)
					{
						for (int j = 0; j < list.Count; j++)
						{
							List<string> equipTable = this.GetEquipTable(list[j].nItemID);
							// Column 6 of the equip row is the level needed to wear the item; the
							// first item that qualifies returns true.
							int num = CALRERO.SafeConvert.ToInt32(equipTable[6]);
							if (nLevel >= num)
							{
								return true;
							}
						}
					}
				}
			}
		}
		return false;
	}

	private bool CheckWeaponAction(int _iTableID, bool bRefine = false)
	{
		// The enchant row supplies gold in column 6 and up to two material ID/count pairs in
		// columns 7–10. With bRefine both gold and materials stay 0, so nothing is checked and the
		// result stays false.
		bool canUpgrade = false;
		int goldCost = 0;
		if (!bRefine)
		{
			goldCost = int.Parse(Data.GetInstance().ITEM_ENCHANT_Dic[_iTableID][6]);
		}
		if (GAME.GetInstance().accountInfo.nGold >= goldCost)
		{
			for (int i = 0; i < 2; i++)
			{
				int material_itemcode = 0;
				int materialCount = 0;
				if (!bRefine)
				{
					material_itemcode = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ENCHANT_Dic[_iTableID][7 + i * 2]);
					materialCount = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ENCHANT_Dic[_iTableID][8 + i * 2]);
				}
				if (material_itemcode != 0)
				{
					Item itemToID = this.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, material_itemcode);
					if (itemToID != null)
					{
						// The second material is looked at only when the first one passed;
						// otherwise the method returns false at once.
						if (i > 0 && !canUpgrade)
						{
							return canUpgrade;
						}
						// A material counts as enough only when the held count is larger than the
						// listed count; for example, holding 5 against a need of 5 fails here.
						if (itemToID.nItemCnt > materialCount)
						{
							canUpgrade = true;
						}
						else
						{
							canUpgrade = false;
						}
					}
					else
					{
						canUpgrade = false;
					}
				}
			}
		}
		return canUpgrade;
	}

	private bool CheckArmorAction(int _iTableID)
	{
		bool result = false;
		// The enchant row supplies gold in column 9, one material ID and count in columns 10 and
		// 11, and the required level in column 8.
		int goldCost = Convert.ToInt32(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[_iTableID][9]);
		int materialItemCode = Convert.ToInt32(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[_iTableID][10]);
		int materialCount = Convert.ToInt32(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[_iTableID][11]);
		int requiredLevel = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ENCHANT_ARM_Dic[_iTableID][8]);
		// A required level of -1 returns false before anything else is checked.
		if (requiredLevel == -1)
		{
			return false;
		}
		if (GAME.GetInstance().getSelectedCharacterInfo().nLevel >= requiredLevel && GAME.GetInstance().accountInfo.nGold >= goldCost)
		{
			// Level and gold must both be met. A material ID of 0 then needs no material;
			// otherwise the first ETC entry with that ID must hold at least the count.
			if (materialItemCode != 0)
			{
				Item itemToID = this.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, materialItemCode);
				if (itemToID != null && itemToID.nItemCnt >= materialCount)
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}
		}
		return result;
	}

	private bool CheckAccessryAction(Item _kItem)
	{
		bool result = false;
		// Accessories below grade 3 never report an action.
		if (_kItem.nEnchantGrade < 3)
		{
			return false;
		}
		List<Item> list = this.GetItemList(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ACCESSORY);
		// Candidates are the other grade-3+ accessories in the same slot, with the item itself
		// skipped by sequence.
		list = list.FindAll((Item item) => this.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, item.nItemID) == this.getEquipItemIndex(CALRERO.INVEN_MAIN_TAB.WEAPON_TAB_CAPE, _kItem.nItemID));
		list = list.FindAll((Item item) => item.nEnchantGrade >= 3);
		// True when some candidate's best random option grade is higher than this item's worst
		// one; for example, worst 2 against a candidate best of 4.
		int optionGrade = this.GetOptionGrade(_kItem, true);
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].nInvenSeq != _kItem.nInvenSeq)
			{
				int optionGrade2 = this.GetOptionGrade(list[i], false);
				if (optionGrade2 > optionGrade)
				{
					result = true;
					break;
				}
			}
		}
		if (result && _kItem.m_kRandomOptionList.Count < 4)
		{
			return true;
		}
		return result;
	}

	public bool CheckActionItem(Item _kItem)
	{
		bool result = false;
		// Dispatches by equip type; costumes and unknown types give false.
		CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(_kItem.nItemID);
		if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON)
		{
			// Weapon and cape enchant rows are the growth start plus the enchant level, one row
			// per level.
			int tableID = GAME.GetInstance().ItemMgr.GetEquipGrowthID(_kItem.nItemID) + _kItem.nEnchantLevel;
			result = this.CheckWeaponAction(tableID, false);
			if (result)
			{
				return result;
			}
		}
		else if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ARMOR)
		{
			int tableID = this.GetEquipGrowthID(_kItem.nItemID);
			// Armor rows are the growth start plus six per grade above 1 plus the level, matching
			// GetNextTableID.
			tableID = tableID + (_kItem.nEnchantGrade - 1) * 6 + _kItem.nEnchantLevel;
			result = this.CheckArmorAction(tableID);
		}
		else if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
		{
			int tableID = GAME.GetInstance().ItemMgr.GetEquipGrowthID(_kItem.nItemID) + _kItem.nEnchantLevel;
			result = this.CheckWeaponAction(tableID, false);
		}
		else if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_ACCESSORY)
		{
			result = this.CheckAccessryAction(_kItem);
		}
		return result;
	}

	public void SetItemWarPoint(Item _kItem)
	{
		// Builds the item's option totals with AP min and max merged, then sums the war point of
		// every non-zero total into nWarpoint.
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		this.SetOptionValue(dictionary, _kItem, true);
		int warPoint = 0;
		foreach (KeyValuePair<string, int> keyValuePair in dictionary)
		{
			if (keyValuePair.Value != 0)
			{
				warPoint += this.GetOptionWarPoint(keyValuePair.Key, keyValuePair.Value);
			}
		}
		_kItem.nWarpoint = warPoint;
	}

	private int GetOptionWarPoint(string _szParam, int _iValue)
	{
		// All conversion constants are read from Data on every call, even when the option type
		// uses none of them.
		float hpToPowerLevel = Data.GetConstFloat("HP_TO_POWERLEVEL");
		float damageToPowerLevel = Data.GetConstFloat("DAMAGE_TO_POWERLEVEL");
		float cprValue = Data.GetConstFloat("DEF_POWERLEVEL_CPR_VALUE_1");
		float cpValue = Data.GetConstFloat("DEF_POWERLEVEL_CP_VALUE_1");
		float dcrValue = Data.GetConstFloat("DEF_POWERLEVEL_DCR_VALUE_1");
		float crValue = Data.GetConstFloat("DEF_POWERLEVEL_CR_VALUE_2");
		float critDmgToPowerLevel = Data.GetConstFloat("CRI_DMG_TO_POWERLEVEL");
		float critDmgProtectToPowerLevel = Data.GetConstFloat("CRI_DMG_PROTECT_TO_POWERLEVEL");
		float critProbToPowerLevel = Data.GetConstFloat("CRI_PROB_TO_POWERLEVEL");
		float critProtectToPowerLevel = Data.GetConstFloat("CRI_PROTECT_TO_POWERLEVEL");
		float dmgDecToPowerLevel = Data.GetConstFloat("DMG_DEC_TO_POWERLEVEL");
		float damageValue = Data.GetConstFloat("DEF_POWERLEVEL_DAMAGE_VALUE_1");
		int warPoint = 0;
		switch (_szParam)
		{
		case "ParameterType_HP":
		{
			// The selected character's class type minus 1 picks its stat entry; the item's current
			// percent bonus there raises the flat value before conversion.
			int classIndex = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
			warPoint = (int)(_iValue * (1f + GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[classIndex].HP_ITEM_PER / 100f) * hpToPowerLevel);
			break;
		}
		case "ParameterType_AP":
		{
			int classIndex = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
			warPoint = (int)(_iValue * (1f + GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[classIndex].AP_ITEM_OPTION_PER / 100f) * damageToPowerLevel);
			break;
		}
		case "ParameterType_DFP":
		{
			int classIndex = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
			warPoint = (int)(_iValue * (1f + GAME.GetInstance().GetComponent<CharStatManager>().CharDpStat[classIndex].DEFENCE_POINT_ITEM_PER / 100f) * dmgDecToPowerLevel);
			break;
		}
		case "ParameterType_CPR":
			// Both constants are cut to int before multiplying, and the product is divided by 100
			// in integer arithmetic, so the result is truncated.
			warPoint = _iValue * (int)cprValue * (int)critProbToPowerLevel / 100;
			break;
		case "ParameterType_CP":
			warPoint = _iValue * (int)cpValue * (int)critProtectToPowerLevel / 100;
			break;
		case "ParameterType_CR":
			// The float product is truncated to int and then divided by 10000 in integer
			// arithmetic.
			warPoint = (int)(_iValue * crValue * critDmgToPowerLevel) / 10000;
			break;
		case "ParameterType_DCR":
			warPoint = (int)(_iValue * dcrValue * critDmgProtectToPowerLevel) / 10000;
			break;
		case "ParameterType_AP_WPN":
		{
			int classIndex = GAME.GetInstance().getSelectedCharacterInfo().nClassType - 1;
			// AP min and max arrive merged, so halving gives their average; for example, 100 + 140
			// = 240 gives 120 before the damage constant is subtracted. _iValue / 2 is integer
			// division.
			warPoint = (int)((_iValue / 2 - damageValue) * (1f + GAME.GetInstance().GetComponent<CharStatManager>().CharApStat[classIndex].AP_ITEM_OPTION_PER / 100f) * damageToPowerLevel);
			break;
		}
		}
		return warPoint;
	}

	/// <summary>
	/// 수치 변경 비교표만 설정(정수값, String)
	/// </summary>
	public void SetChangeItemToWarpoint(Item _kBefore, Item _kAfter, int iBeforeWarpoint, int iAfterWarPoint)
	{
		// After-values are added and before-values subtracted per option key, so each entry holds
		// the change; for example, HP 500 after and 300 before give +200.
		Dictionary<string, int> dictionary = new Dictionary<string, int>();
		this.SetOptionValue(dictionary, _kAfter, true);
		this.SetOptionValue(dictionary, _kBefore, false);
		List<string> list = new List<string>();
		List<string> list2 = new List<string>();
		foreach (KeyValuePair<string, int> keyValuePair in dictionary)
		{
			string keyString = keyValuePair.Key;
			// The merged AP key has no label of its own, so it is shown with the plain AP option
			// label.
			if (keyString.Contains("AP_WPN"))
			{
				keyString = "STRING_UI_ITEM_OPTION_AP";
			}
			// Rises go to the after list with an explicit plus sign, drops go to the before list
			// with their own minus sign, and unchanged stats are left out.
			if (keyValuePair.Value > 0)
			{
				string item = string.Format("{0} +{1}", Data.GetString_UI(this.GetOptionStrByType(keyString)), keyValuePair.Value);
				list2.Add(item);
			}
			else if (keyValuePair.Value < 0)
			{
				string item2 = string.Format("{0} {1}", Data.GetString_UI(this.GetOptionStrByType(keyString)), keyValuePair.Value);
				list.Add(item2);
			}
		}
		// The before war point is stored next to the drops in slot 0 and the after war point next
		// to the rises in slot 1.
		this.SetWarPointData(list, iBeforeWarpoint, true);
		this.SetWarPointData(list2, iAfterWarPoint, false);
	}

	private void SetOptionValue(Dictionary<string, int> _kValueDic, Item _kItem, bool bType)
	{
		// A null item adds nothing, so comparing against an empty slot shows the full values of
		// the other item.
		if (_kItem == null)
		{
			return;
		}
		List<ItemOption> optionList = this.GetOptionList(_kItem);
		for (int i = 0; i < optionList.Count; i++)
		{
			CALRERO.E_ITEM_EQUIP_TYPE itemEquipType = this.GetItemEquipType(_kItem.nItemID);
			string optionType = optionList[i].szOptionType;
			// Every option type containing "AP_" (weapon AP min and max) is folded into one key,
			// which GetOptionWarPoint halves again.
			if (optionType.Contains("AP_"))
			{
				optionType = "ParameterType_AP_WPN";
			}
			// A key seen before is added to or subtracted from; a new key is inserted with the
			// signed value.
			if (_kValueDic.ContainsKey(optionType))
			{
				int optionValue = optionList[i].nOptionValue + optionList[i].nOptionAddValue;
				if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
				{
					int enchantID = this.GetEquipGrowthID(_kItem.nItemID);
					enchantID += _kItem.nEnchantLevel;
					int enchantBonus = Convert.ToInt32(Data.GetInstance().ITEM_ENCHANT_Dic[enchantID][5]);
					double bonus = (double)(optionValue * (enchantBonus * 0.0001f));
					optionValue += Convert.ToInt32(bonus);
				}
				if (bType)
				{
					_kValueDic[optionType] += optionValue;
				}
				else
				{
					_kValueDic[optionType] -= optionValue;
				}
			}
			else
			{
				int optionValue = optionList[i].nOptionValue + optionList[i].nOptionAddValue;
				if (itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_WEAPON || itemEquipType == CALRERO.E_ITEM_EQUIP_TYPE.E_ITEM_EQUIP_CAPE)
				{
					int enchantID = this.GetEquipGrowthID(_kItem.nItemID);
					enchantID += _kItem.nEnchantLevel;
					int enchantBonus = Convert.ToInt32(Data.GetInstance().ITEM_ENCHANT_Dic[enchantID][5]);
					double bonus = (double)(optionValue * (enchantBonus * 0.0001f));
					optionValue += Convert.ToInt32(bonus);
				}
				if (bType)
				{
					_kValueDic.Add(optionType, optionValue);
				}
				else
				{
					_kValueDic.Add(optionType, -optionValue);
				}
			}
		}
	}

	private void SetWarPointData(List<string> kDataList, int iWarPoint, bool bBefore)
	{
		// bBefore picks slot 0, otherwise slot 1. The passed list object is stored itself, so
		// later changes to it by the caller show up here.
		int slot = (!bBefore) ? 1 : 0;
		this.m_iWarPoint[slot] = iWarPoint;
		this.m_kWarPointDataList[slot] = kDataList;
	}

	public void SetChangWarpointClear()
	{
		// Clears the stored list objects in place and zeroes both war points.
		for (int i = 0; i < 2; i++)
		{
			this.m_iWarPoint[i] = 0;
			this.m_kWarPointDataList[i].Clear();
		}
	}

	#region Orb
	public void AddItemToGodWeapon(Item kItem)
	{
		// Turns an inventory item into a fresh orb record with no owner ID, no slot and no
		// experience; the orb type comes from column 8 of its ITEM_ORB row.
		GodWeaponOrbItem godWeaponOrbItem = new GodWeaponOrbItem();
		godWeaponOrbItem.m_iAID = 0L;
		godWeaponOrbItem.m_iOrbInvenSeq = kItem.nInvenSeq;
		godWeaponOrbItem.m_iOrbID = kItem.nItemID;
		godWeaponOrbItem.m_iSlotNum = 0;
		godWeaponOrbItem.m_iExp = 0;
		// Only the base options are copied, as type and value.
		godWeaponOrbItem.m_iOrbType = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ORB_Dic[godWeaponOrbItem.m_iOrbID][8]);
		for (int i = 0; i < kItem.m_kBaseOptionList.Count; i++)
		{
			GodWeaponOption godWeaponOption = new GodWeaponOption();
			godWeaponOption.m_szOptionType = kItem.m_kBaseOptionList[i].szOptionType;
			godWeaponOption.m_iOptionValue = kItem.m_kBaseOptionList[i].nOptionValue;
			godWeaponOrbItem.m_kOptionList.Add(godWeaponOption);
		}
		this.AddGodWeaponOrbItem(godWeaponOrbItem);
		// Marks the list for sorting; the next CheckOrbItemSorting sorts and rebuilds the stacks.
		this.m_bOrbItemSorting = true;
	}

	public void AddGodWeaponOrbItem(GodWeaponOrbItem _kOrbItem)
	{
		// An orb whose inventory sequence is already present is dropped and the stored record is
		// kept. This call does not set the sort flag itself.
		if (this.m_kOrbItemList.Find((GodWeaponOrbItem item) => item.m_iOrbInvenSeq == _kOrbItem.m_iOrbInvenSeq) == null)
		{
			this.m_kOrbItemList.Add(_kOrbItem);
		}
	}

	public bool CheckOrbItemSorting()
	{
		// Returns true only when a sort actually ran, so callers can refresh their view once.
		if (this.m_bOrbItemSorting)
		{
			this.SortOrbItem();
			this.m_bOrbItemSorting = false;
			return true;
		}
		return false;
	}

	public GodWeaponOrbItem GetOrbItem(int _iOrbType)
	{
		// First orb of the type in the current list order, or null.
		return this.m_kOrbItemList.Find((GodWeaponOrbItem item) => item.m_iOrbType == _iOrbType);
	}

	public List<GodWeaponOrbItem> GetOrbItemList(int _iOrbItemID)
	{
		List<GodWeaponOrbItem> result = this.m_kOrbItemList.FindAll((GodWeaponOrbItem item) => item.m_iOrbID == _iOrbItemID);
		return result;
	}

	public Dictionary<int, List<GodWeaponOrbItem>> GetOrbItemDic(int _iOrbType)
	{
		// Type 0 returns the live stack dictionary itself. Any other type gets a new dictionary of
		// the matching stacks, keyed again from 0, with each stack's type read from its first orb.
		if (_iOrbType == 0)
		{
			return this.m_kOrbDic;
		}
		int num = 0;
		Dictionary<int, List<GodWeaponOrbItem>> dictionary = new Dictionary<int, List<GodWeaponOrbItem>>();
		foreach (KeyValuePair<int, List<GodWeaponOrbItem>> keyValuePair in this.m_kOrbDic)
		{
			if (keyValuePair.Value[0].m_iOrbType == _iOrbType)
			{
				dictionary.Add(num++, keyValuePair.Value);
			}
		}
		return dictionary;
	}

	public int GetGodWeaponOrbCnt()
	{
		return this.m_kOrbItemList.Count;
	}

	public GodWeaponOrbItem GetGodWeaponOrbItem(int _iIndex)
	{
		if (this.m_kOrbItemList.Count > _iIndex)
		{
			return this.m_kOrbItemList[_iIndex];
		}
		return null;
	}

	private int OrbInvenSort(GodWeaponOrbItem a, GodWeaponOrbItem b)
	{
		// Orders by type ascending, then orb level (column 1) descending, then experience
		// ascending.
		if (a.m_iOrbType > b.m_iOrbType)
		{
			return 1;
		}
		if (a.m_iOrbType < b.m_iOrbType)
		{
			return -1;
		}
		int orbLevelA = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ORB_Dic[a.m_iOrbID][1]);
		int orbLevelB = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ORB_Dic[b.m_iOrbID][1]);
		if (orbLevelA < orbLevelB)
		{
			return 1;
		}
		if (orbLevelA > orbLevelB)
		{
			return -1;
		}
		if (a.m_iExp > b.m_iExp)
		{
			return 1;
		}
		if (a.m_iExp < b.m_iExp)
		{
			return -1;
		}
		return 0;
	}

	public void SortOrbItem()
	{
		// An empty list also clears the stacks, so the UI never shows stacks for orbs that are
		// gone.
		if (this.m_kOrbItemList.Count > 0)
		{
			this.m_kOrbItemList.Sort(new Comparison<GodWeaponOrbItem>(this.OrbInvenSort));
			this.SetOrbStackToSort();
		}
		else
		{
			this.m_kOrbItemList.Clear();
			this.m_kOrbDic.Clear();
		}
	}

	private void SetOrbStackToSort()
	{
		// Groups runs of adjacent orbs with the same ID and experience. For example, A/0, A/0,
		// A/5, B/0 give stacks 0:[A/0, A/0], 1:[A/5], 2:[B/0]. The grouping depends on the sort
		// having placed equal orbs next to each other.
		this.m_kOrbDic.Clear();
		int stackIndex = 0;
		int startIndex = 0;
		while (startIndex < this.m_kOrbItemList.Count)
		{
			List<GodWeaponOrbItem> stack = new List<GodWeaponOrbItem>();
			GodWeaponOrbItem godWeaponOrbItem = this.m_kOrbItemList[startIndex];
			stack.Add(godWeaponOrbItem);
			int i = startIndex;
			while (i < this.m_kOrbItemList.Count)
			{
				if (i + 1 >= this.m_kOrbItemList.Count)
				{
					startIndex = i + 1;
					break;
				}
				if (godWeaponOrbItem.m_iOrbID == this.m_kOrbItemList[i + 1].m_iOrbID && godWeaponOrbItem.m_iExp == this.m_kOrbItemList[i + 1].m_iExp)
				{
					stack.Add(this.m_kOrbItemList[i + 1]);
				}
				else
				{
					startIndex = i + 1;
					break;
				}
				i++;
			}
			this.m_kOrbDic.Add(stackIndex, stack);
			if (startIndex >= this.m_kOrbItemList.Count)
			{
				break;
			}
			stackIndex++;
		}
	}

	public GodWeaponOrbItem GetOrbItemHighGrade(int _iOrbType, int _iIndex = 0)
	{
		GodWeaponOrbItem result = null;
		// Returns the orb at _iIndex in the first stack of this type that is big enough, following
		// the dictionary's enumeration order.
		foreach (KeyValuePair<int, List<GodWeaponOrbItem>> keyValuePair in this.m_kOrbDic)
		{
			if (keyValuePair.Value[0].m_iOrbType == _iOrbType)
			{
				if (keyValuePair.Value.Count > _iIndex)
				{
					result = keyValuePair.Value[_iIndex];
					break;
				}
				// When index 1 is asked for and a matching stack holds one orb, the index drops to
				// 0, so later stacks of the type answer with their first orb.
				if (_iIndex == 1)
				{
					_iIndex = 0;
				}
			}
		}
		return result;
	}

	public void DeleteOrbItem(int _iOrbSeq)
	{
		// Removes only the first orb with this sequence; the stacks stay as they are until the
		// next sort.
		for (int i = 0; i < this.m_kOrbItemList.Count; i++)
		{
			if (this.m_kOrbItemList[i].m_iOrbInvenSeq == _iOrbSeq)
			{
				this.m_kOrbItemList.Remove(this.m_kOrbItemList[i]);
				break;
			}
		}
	}
	#endregion

	public int GetGodWeaponWarPoint(int _iIndex)
	{
		// Sums the war point of both option lists that GodWeaponUtil returns for the character at
		// _iIndex in the account's character array.
		List<GodWeaponOption> optionList = GodWeaponUtil.GetOptionList(GAME.GetInstance().accountInfo.stCharInfo[_iIndex].stGodWeaponList, 0, 0);
		List<GodWeaponOption> optionList2 = GodWeaponUtil.GetOptionList(GAME.GetInstance().accountInfo.stCharInfo[_iIndex].stGodWeaponList, 1, 0);
		int warPoint = 0;
		for (int i = 0; i < optionList.Count; i++)
		{
			warPoint += this.GetOptionWarPoint(optionList[i].m_szOptionType, optionList[i].m_iOptionValue);
		}
		for (int j = 0; j < optionList2.Count; j++)
		{
			warPoint += this.GetOptionWarPoint(optionList2[j].m_szOptionType, optionList2[j].m_iOptionValue);
		}
		return warPoint;
	}

	public bool IsGodWeaponNewMark()
	{
		// Only ULTIMATE rows whose column 1 equals the selected character's class type are
		// checked; the first weapon with something to do returns true.
		foreach (KeyValuePair<int, List<string>> keyValuePair in Data.GetInstance().ULTIMATE_Dic)
		{
			int classType = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[keyValuePair.Key][1]);
			if (classType == GAME.GetInstance().getSelectedCharacterInfo().nClassType)
			{
				bool isNew = this.IsGodWeaponNewFlag(keyValuePair.Key);
				if (isNew)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool IsGodWeaponNewFlag(int _iGodWeaponID)
	{
		// A weapon not yet owned is flagged when it can be activated; an owned one is flagged when
		// it can level up or take an orb.
		GodWeaponItem godWeaponToID = GAME.GetInstance().getSelectedCharacterInfo().GetGodWeaponToID(_iGodWeaponID);
		if (godWeaponToID == null)
		{
			bool canActivate = this.IsGodWeaponActive(_iGodWeaponID);
			if (canActivate)
			{
				return true;
			}
		}
		else
		{
			bool canLevelUp = this.IsGodWeaponLevelup(godWeaponToID);
			if (canLevelUp)
			{
				return true;
			}
			bool canFillOrb = this.IsGodWeaponOrbCheckList(godWeaponToID);
			if (canFillOrb)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsGodWeaponActive(int _iGodWeaponID)
	{
		// Five trigger groups of four columns each, starting at column 8. A locked trigger among
		// the first four clears the result, while an unlocked fifth trigger sets it to true
		// whatever the first four gave.
		bool active = true;
		List<string> list = Data.GetInstance().ULTIMATE_Dic[_iGodWeaponID];
		int i = 0;
		int column = 8;
		while (i < 5)
		{
			bool locked = false;
			GodWeaponUtil.GetTriggerData(list[column], CALRERO.SafeConvert.ToInt32(list[column + 1]), CALRERO.SafeConvert.ToInt32(list[column + 2]), CALRERO.SafeConvert.ToInt32(list[column + 3]), out locked);
			if (locked)
			{
				if (i != 4)
				{
					active = false;
				}
			}
			else if (!locked && i == 4)
			{
				active = true;
			}
			i++;
			column += 4;
		}
		if (active)
		{
			return true;
		}
		return false;
	}

	public bool IsGodWeaponLevelup(GodWeaponItem _kGodWeaponItem)
	{
		if (_kGodWeaponItem == null)
		{
			return false;
		}
		// Below the level cap, leveling needs the brake item count from column 14 and the gold
		// from column 10 of the weapon's ITEM_ULTIMATE row.
		if (_kGodWeaponItem.m_iLevel < Data.GetConstInt("DEF_ULTIMATE_ENCHANT_LIMIT"))
		{
			int constInt = Data.GetConstInt("DEF_ULTIMATE_BRAKE");
			Item itemToID = this.GetItemToID(CALRERO.E_ITEM_LIST_TYPE.E_ITEM_LIST_ETC, constInt);
			int brakeCount = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_kGodWeaponItem.m_iItemID][14]);
			int goldCost = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ULTIMATE_Dic[_kGodWeaponItem.m_iItemID][10]);
			if (itemToID != null && itemToID.nItemCnt >= brakeCount && GAME.GetInstance().accountInfo.nGold >= goldCost)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsGodWeaponOrbCheckList(GodWeaponItem _kGodWeaponItem)
	{
		if (_kGodWeaponItem == null)
		{
			return false;
		}
		// Six orb slots unlock at the levels held in columns 28–33 of the weapon's ULTIMATE row.
		for (int i = 0; i < 6; i++)
		{
			int unlockLevel = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ULTIMATE_Dic[_kGodWeaponItem.m_iBaseItemID][28 + i]);
			if (_kGodWeaponItem.m_iLevel >= unlockLevel)
			{
				GodWeaponOrbItem godWeaponOrbItem = _kGodWeaponItem.m_kOrbList.Find((GodWeaponOrbItem item) => item.m_iSlotNum == i + 1);
				if (godWeaponOrbItem == null)
				{
					// Slots 1–2 take orb type 1, slots 3–4 type 2 and slots 5–6 type 3.
					int iSlotType = (i < 2) ? 1 : ((i < 4) ? 2 : 3);
					GodWeaponOrbItem godWeaponOrbItem2 = this.m_kOrbItemList.Find((GodWeaponOrbItem item) => item.m_iOrbType == iSlotType);
					if (godWeaponOrbItem2 != null)
					{
						return true;
					}
				}
				else
				{
					// A filled slot is flagged when its orb has a next ID (column 4 not 0) and
					// another orb of the same type is owned.
					int nextOrbID = CALRERO.SafeConvert.ToInt32(Data.GetInstance().ITEM_ORB_Dic[godWeaponOrbItem.m_iOrbID][4]);
					if (nextOrbID != 0)
					{
						GodWeaponOrbItem godWeaponOrbItem3 = this.m_kOrbItemList.Find((GodWeaponOrbItem item) => item.m_iOrbType == godWeaponOrbItem.m_iOrbType);
						if (godWeaponOrbItem3 != null)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public void SetGodWeaponOptionStat(APSTAT _kAPStat, DPSTAT _kDPStat, List<GodWeaponItem> kItemList)
	{
		// Adds onto the stats without resetting them, so calling it after SetItemOptionStat layers
		// the weapon options on top; the reset there would wipe them if the calls ran the other
		// way round.
		List<GodWeaponOption> optionList = GodWeaponUtil.GetOptionList(kItemList, 0, 0);
		List<GodWeaponOption> optionList2 = GodWeaponUtil.GetOptionList(kItemList, 1, 0);
		for (int i = 0; i < optionList.Count; i++)
		{
			this.SetParameterOption(_kAPStat, _kDPStat, optionList[i].m_szOptionType, optionList[i].m_iOptionValue);
		}
		for (int j = 0; j < optionList2.Count; j++)
		{
			this.SetParameterOption(_kAPStat, _kDPStat, optionList2[j].m_szOptionType, optionList2[j].m_iOptionValue);
		}
	}

	public CALRERO.ITEM_TOOLTIP_TYPE GetTooltipTypeByItemBase(int _nItemID)
	{
		// Maps the item class to a tooltip type. Info and use items go on to their own tables
		// through the column 4 link, and unknown IDs or classes give DEFAULT.
		if (!Data.GetInstance().ITEM_BASE_Dic.ContainsKey(_nItemID))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
		}
		string key = Data.GetInstance().ITEM_BASE_Dic[_nItemID][2];
		if (key.Equals("ItemClass_Equip"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.EQUIP;
		}
		if (key.Equals("Soul_Equip"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.SOUL_EQUIP;
		}
		if (key.Equals("Soul_Parts"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.SOUL;
		}
		if (key.Equals("ItemClass_Costume"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.EQUIP;
		}
		if (key.Equals("ItemClass_Info"))
		{
			int nIndexID = int.Parse(Data.GetInstance().ITEM_BASE_Dic[_nItemID][4]);
			return this.GetTooltipTypeByItemInfo(nIndexID);
		}
		if (key.Equals("ItemClass_Orb"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.ORB;
		}
		if (key.Equals("ItemClass_Use"))
		{
			int nIndexID2 = int.Parse(Data.GetInstance().ITEM_BASE_Dic[_nItemID][4]);
			return this.GetTooltipTypeByItemUse(nIndexID2);
		}
		return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
	}

	public CALRERO.ITEM_TOOLTIP_TYPE GetTooltipTypeByItemUse(int _nIndexID)
	{
		if (!Data.GetInstance().ITEM_USE_Dic.ContainsKey(_nIndexID))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
		}
		// Among use items only the cape-making material has its own tooltip type.
		string text = Data.GetInstance().ITEM_USE_Dic[_nIndexID][0];
		if (text.Equals("ItemType_MakeCape"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.MATERIAL;
		}
		return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
	}

	public CALRERO.ITEM_TOOLTIP_TYPE GetTooltipTypeByItemInfo(int _nIndexID)
	{
		if (!Data.GetInstance().ITEM_INFO_Dic.ContainsKey(_nIndexID))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
		}
		// Column 1 of the info row is the type string; material, point and real-cash types each
		// get their own tooltip.
		string text = Data.GetInstance().ITEM_INFO_Dic[_nIndexID][1];
		if (text.Equals("ItemType_Material") || text.Equals("Itemtype_Boost") || text.Equals("ItemType_Ultimate"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.MATERIAL;
		}
		if (text.Equals("ItemType_GetGold") || text.Equals("ItemType_GetPvECoin") || text.Equals("ItemType_GetPvPCoin") || text.Equals("ItemType_GetCash") || text.Equals("ItemType_GetExpeditionPoint") || text.Equals("ItemType_GetGuildPoint") || text.Equals("ItemType_GetRankingPoint") || text.Equals("ItemType_GetBattlePoint") || text.Equals("ItemType_GetHonorPoint") || text.Equals("ItemType_GetPartyPoint") || text.Equals("ItemType_GetPassiveSoul"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.POINT;
		}
		if (text.Equals("ItemType_Subscription") || text.Equals("ItemType_Subscription_Week") || text.Equals("ItemType_GetRealCash"))
		{
			return CALRERO.ITEM_TOOLTIP_TYPE.REAL_CASH;
		}
		return CALRERO.ITEM_TOOLTIP_TYPE.DEFAULT;
	}

	/// <summary>
	/// 타입별 클릭 채크
	/// </summary>
	public string GetInvenType(int iType)
	{
		// The key is chosen by the open inventory: on the weapon side by MainTabIndex (0 weapon, 1
		// cape) and iType (0 sell, anything else smelt); the armor side always gives
		// ACCESSORY_SELL, and anything else gives "None".
		string result = "None";
		if (InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_WEAPON)
		{
			if (this.MainTabIndex == 0)
			{
				if (iType == 0)
				{
					result = "WEAPON_SELL";
				}
				else
				{
					result = "WEAPON_SMELT";
				}
			}
			else if (this.MainTabIndex == 1)
			{
				if (iType == 0)
				{
					result = "CAPE_SELL";
				}
				else
				{
					result = "CAPE_SMELT";
				}
			}
		}
		else if (InventoryControl.GetInstance().m_eInvenType == CALRERO.INVEN_TYPE.INVEN_ARMOR)
		{
			result = "ACCESSORY_SELL";
		}
		return result;
	}
}
