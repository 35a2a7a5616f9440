/*
 * Shows one item or soul in a UI slot as a caption, a grade badge with background, and an icon,
 * all read from Data tables. The Set calls can be chained because each returns the control. Each
 * one skips its work when the value has not changed, so the state fields also act as a cache of
 * what is on screen. SetItemIndex and SetSoulIndex switch between item mode and soul mode, and
 * every change ends in IconRefresh, which picks the atlas and sprite for the current mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ItemSharedControl : MonoBehaviour
{
	public UISprite Border;

	public UISprite Background;

	public UISprite Icon;

	public UISprite Face;

	public UISprite Grade;

	public UISprite Check;

	public UILabel Name;

	public UISprite ExtraSprite1;

	public UISprite ExtraSprite2;

	/// <summary>
	/// SetReward applies this grade when it shows an item (index 5), so set it through ItemGrade
	/// before that call.
	/// </summary>
	private int m_nItemGrade;

	/// <summary>
	/// Starts at -1, so the first SetItemIndex call rebuilds unless it is also passed -1.
	/// </summary>
	private int m_index = -1;

	private string m_caption = string.Empty;

	private int m_grade;

	/// <summary>
	/// Starts at 1, so SetItemLevel(1) on a fresh control does not trigger IconRefresh.
	/// </summary>
	private int m_level = 1;

	/// <summary>
	/// Chooses which table m_index refers to: SOUL_Dic when true, the item tables when false.
	/// </summary>
	private bool m_isSoul;

	public int Index
	{
		get
		{
			return this.m_index;
		}
	}

	public string Caption
	{
		get
		{
			return this.m_caption;
		}
	}

	public int ItemGrade
	{
		set
		{
			this.m_nItemGrade = value;
		}
	}

	/// <summary>
	/// An info-class item with a positive count whose info type is one of the ten currency types
	/// becomes the count followed by that currency's name; for example, count 500 of a gold-type
	/// item gives "500 " plus the name of item 303000001. An info item missing from ITEM_INFO_Dic
	/// gives the bare count. Everything else, including count 0, gives the item's own name.
	/// </summary>
	public static string MakeItemCaption(int index, int count = 0)
	{
		List<string> list = Data.GetInstance().ITEM_BASE_Dic[index];
		if (list[2].Equals("ItemClass_Info") && count > 0)
		{
			if (!Data.GetInstance().ITEM_INFO_Dic.ContainsKey(index))
			{
				return count.ToString();
			}
			List<string> list2 = Data.GetInstance().ITEM_INFO_Dic[index];
			string itemType = list2[1];
			if (itemType.Equals("ItemType_GetGold"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000001][0]));
			}
			if (itemType.Equals("ItemType_GetCash"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000005][0]));
			}
			if (itemType.Equals("ItemType_GetPvPCoin"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000003][0]));
			}
			if (itemType.Equals("ItemType_GetPvECoin"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000002][0]));
			}
			if (itemType.Equals("ItemType_GetExpeditionPoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000015][0]));
			}
			if (itemType.Equals("ItemType_GetGuildPoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000016][0]));
			}
			if (itemType.Equals("ItemType_GetRankingPoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000017][0]));
			}
			if (itemType.Equals("ItemType_GetBattlePoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000018][0]));
			}
			if (itemType.Equals("ItemType_GetHonorPoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000019][0]));
			}
			if (itemType.Equals("ItemType_GetPartyPoint"))
			{
				return string.Format("{0:d} {1:s}", count, Data.GetString_NAMING(Data.GetInstance().ITEM_BASE_Dic[303000020][0]));
			}
		}
		return Data.GetString_NAMING(list[0]);
	}

	/// <summary>
	/// Returns false for info-class items that have no ITEM_INFO_Dic entry or whose type is one of
	/// the ten currency types that MakeItemCaption writes the count into; every other item returns
	/// true.
	/// </summary>
	public static bool IsCounting(int nItemID)
	{
		List<string> list = Data.GetInstance().ITEM_BASE_Dic[nItemID];
		if (list[2].Equals("ItemClass_Info"))
		{
			if (!Data.GetInstance().ITEM_INFO_Dic.ContainsKey(nItemID))
			{
				return false;
			}
			List<string> list2 = Data.GetInstance().ITEM_INFO_Dic[nItemID];
			string itemType = list2[1];
			if (itemType.Equals("ItemType_GetGold") || itemType.Equals("ItemType_GetCash") || itemType.Equals("ItemType_GetPvPCoin") || itemType.Equals("ItemType_GetPvECoin") || itemType.Equals("ItemType_GetExpeditionPoint") || itemType.Equals("ItemType_GetGuildPoint") || itemType.Equals("ItemType_GetRankingPoint") || itemType.Equals("ItemType_GetBattlePoint") || itemType.Equals("ItemType_GetHonorPoint") || itemType.Equals("ItemType_GetPartyPoint"))
			{
				return false;
			}
			return true;
		}
		return true;
	}

	/// <summary>
	/// Slots 0 to 4 are fixed currency items with value as the count. Slot 5 treats value as an
	/// item ID and uses the grade from ItemGrade. Slot 6 treats value as a soul ID. Any other index
	/// leaves the control unchanged.
	/// </summary>
	public ItemSharedControl SetReward(int index, int value)
	{
		if (index == 0)
		{
			this.SetGold(value);
		}
		else if (index == 1)
		{
			this.SetCash(value);
		}
		else if (index == 2)
		{
			this.SetKey(value);
		}
		else if (index == 3)
		{
			this.SetTicket(value);
		}
		else if (index == 4)
		{
			this.SetHonor(value);
		}
		else if (index == 5)
		{
			this.SetItemIndex(value, 0).SetItemGrade(this.m_nItemGrade).SetItemLevel(1);
		}
		else if (index == 6)
		{
			this.SetSoulIndex(value).SetItemLevel(1);
		}
		return this;
	}

	public ItemSharedControl SetGold(int value)
	{
		return this.SetItemIndex(303000001, value);
	}

	public ItemSharedControl SetKey(int value)
	{
		return this.SetItemIndex(303000002, value);
	}

	public ItemSharedControl SetTicket(int value)
	{
		return this.SetItemIndex(303000003, value);
	}

	public ItemSharedControl SetHonor(int value)
	{
		return this.SetItemIndex(303000004, value);
	}

	public ItemSharedControl SetCash(int value)
	{
		return this.SetItemIndex(303000005, value);
	}

	public ItemSharedControl SetItemIndex(int index, int count)
	{
		// Rebuilds only when the index changes or the control was showing a soul, so a second call
		// with the same item and a different count keeps the old caption.
		if (this.m_index != index || this.m_isSoul)
		{
			this.m_caption = ItemSharedControl.MakeItemCaption(index, count);
			if (this.Name != null)
			{
				this.Name.text = this.m_caption;
			}
			this.m_index = index;
			this.m_isSoul = false;
			this.IconRefresh();
		}
		return this;
	}

	public ItemSharedControl SetSoulIndex(int index)
	{
		if (this.m_index != index || !this.m_isSoul)
		{
			// Column 4 of the soul row holds its grade, which is applied directly so the badge and
			// background follow the soul.
			List<string> list = Data.GetInstance().SOUL_Dic[index];
			this.m_caption = Data.GetString_NAMING(list[0]);
			if (this.Name != null)
			{
				this.Name.text = this.m_caption;
			}
			this._SetItemGrade(int.Parse(list[4]));
			this.m_index = index;
			this.m_isSoul = true;
			this.IconRefresh();
		}
		return this;
	}

	/// <summary>
	/// Grades 1 to 5 pick numbered sprites; for example, grade 3 gives "soulcard_rank_S03" and
	/// "itemslot02_03". Any other grade hides the badge and uses the first slot background, but it
	/// is still stored in m_grade.
	/// </summary>
	private void _SetItemGrade(int grade)
	{
		if (grade >= 1 && grade <= 5)
		{
			if (this.Grade != null)
			{
				this.Grade.gameObject.SetActive(true);
				this.Grade.spriteName = "soulcard_rank_S0" + grade;
				this.Grade.MakePixelPerfect();
			}
			if (this.Background != null)
			{
				this.Background.spriteName = "itemslot02_0" + grade;
			}
		}
		else
		{
			if (this.Grade != null)
			{
				this.Grade.gameObject.SetActive(false);
			}
			if (this.Background != null)
			{
				this.Background.spriteName = "itemslot02_01";
			}
		}
		this.m_grade = grade;
	}

	public ItemSharedControl SetItemGrade(int grade)
	{
		// An unchanged grade skips both the sprite update and the icon refresh.
		if (this.m_grade != grade)
		{
			this._SetItemGrade(grade);
			this.IconRefresh();
		}
		return this;
	}

	public ItemSharedControl SetItemLevel(int level)
	{
		if (this.m_level != level)
		{
			this.m_level = level;
			this.IconRefresh();
		}
		return this;
	}

	/// <summary>
	/// Soul mode hides Icon and shows Face using SOUL_Dic columns 25 (atlas) and 26 (sprite). Item
	/// mode hides Face and looks the item up first in the equipment table, then the costume table,
	/// then the base table.
	/// </summary>
	private void IconRefresh()
	{
		if (this.m_isSoul)
		{
			if (this.Icon != null)
			{
				this.Icon.gameObject.SetActive(false);
			}
			if (this.Face != null)
			{
				this.Face.gameObject.SetActive(true);
				this.Face.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().SOUL_Dic[this.m_index][25]);
				this.Face.spriteName = Data.GetInstance().SOUL_Dic[this.m_index][26];
			}
		}
		else
		{
			if (this.Face != null)
			{
				this.Face.gameObject.SetActive(false);
			}
			if (this.Icon != null)
			{
				this.Icon.gameObject.SetActive(true);
				if (Data.GetInstance().ITEM_EQUIP_Dic.ContainsKey(this.m_index))
				{
					// The same GetItemIcon call is used twice: its last argument is false for the
					// atlas name and true for the sprite name.
					this.Icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(this.m_index, 0, 1, false));
					this.Icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(this.m_index, 0, 1, true);
				}
				else if (Data.GetInstance().ITEM_COSTUME_Dic.ContainsKey(this.m_index))
				{
					List<string> list = Data.GetInstance().ITEM_COSTUME_Dic[this.m_index];
					// Costume rows keep the atlas and sprite in columns 11 and 12; base rows below
					// use columns 8 and 9.
					this.Icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + list[11]);
					this.Icon.spriteName = list[12];
				}
				else
				{
					this.Icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + Data.GetInstance().ITEM_BASE_Dic[this.m_index][8]);
					this.Icon.spriteName = Data.GetInstance().ITEM_BASE_Dic[this.m_index][9];
				}
			}
		}
	}
}
