/*
 * Fills a shop grid with item entries. The two public Init methods filter the catalog, one by
 * goods group and ownership and one by package tab, and InternalInitItemList then rebuilds the
 * entries through AddItem, lays out the grid and adjusts the parent scroll view. It also tracks
 * whether any entry shows a sub-message and can turn all entry colliders on or off.
 */
using System.Collections.Generic;
using CALRERO;
using UnityEngine;

public class ShopItemControl : MonoBehaviour
{
	private AddItem m_addItem;

	private UIGrid m_grid;

	private List<GameObject> m_itemList;

	/// <summary>
	/// True only when no created entry has an active sub-message label; an empty list leaves it
	/// true.
	/// </summary>
	private bool m_noTooltipText;

	public bool NoTooltipText
	{
		get
		{
			return m_noTooltipText;
		}
	}

	private void Awake()
	{
		m_addItem = GetComponent<AddItem>();
		m_grid = GetComponent<UIGrid>();
	}

	public void Clear()
	{
		m_addItem.DestroyAllItem();
	}

	public void InitShopItemList(int groupId, List<ShopItem> list)
	{
		stCharacterInfo selectedCharacterInfo = GAME.GetInstance().getSelectedCharacterInfo();
		// Keeps entries of the given group and drops buy-once goods the selected character already
		// has.
		List<ShopItem> filteredList = list.FindAll((ShopItem item) => {
			int shop_item_id = item.shop_item_id;
			ShopGoodsType goods = Data.GetInstance().SHOP_GOODS[shop_item_id];
			if (goods.group_id == groupId && (goods.sale_type != eShopSaleType.BuyOnceSale || !selectedCharacterInfo.IsHaveItem(shop_item_id)))
			{
				return true;
			}
			return false;
		});
		InternalInitItemList(filteredList);
	}

	/// <summary>
	/// Tab 2 lists real-money items, tab 3 lists cash items with VIP level 0 and tab 4 lists cash
	/// items above VIP level 0; any other tab gives an empty list.
	/// </summary>
	public void InitShopPackageList(int tapindex, List<ShopItem> list)
	{
		List<ShopItem> packageList = new List<ShopItem>();
		for (int i = 0; i < list.Count; i++)
		{
			ShopItem shopItem = list[i];
			if (shopItem.buy_price_type == eItemBuyPriceType.PriceType_PayReal && tapindex == 2)
			{
				packageList.Add(shopItem);
				continue;
			}
			if (shopItem.buy_price_type == eItemBuyPriceType.PriceType_PayCash)
			{
				if (tapindex == 3 && shopItem.viplevel == 0)
				{
					packageList.Add(shopItem);
					continue;
				}
				if (tapindex == 4 && 0 < shopItem.viplevel)
				{
					packageList.Add(shopItem);
					continue;
				}
			}
		}
		InternalInitItemList(packageList, "UI/UI_ShopItemPackage");
	}

	private void InternalInitItemList(List<ShopItem> catalog, string shopItemName = "UI/UI_ShopItem")
	{
		Clear();
		m_noTooltipText = true;
		int count = catalog.Count;
		m_itemList = m_addItem.InitItems(count, shopItemName, Vector3.one, false, false, false);
		for (int i = 0; i < count; i++)
		{
			ShopComponents component = m_itemList[i].GetComponent<ShopComponents>();
			component.SetShopItem(catalog[i], i);
			m_noTooltipText &= !component.SubMessageLabel.gameObject.activeInHierarchy;
		}
		m_grid.Reposition();
		base.gameObject.GetComponentInParent<UIScrollView>().ResetPosition();
		// Short lists are shifted by 580 - 115 * count, so 3 entries move 235 units and 5 entries
		// move 5. On a non-wide screen the next reset undoes this shift.
		if (count <= 5)
		{
			base.gameObject.GetComponentInParent<UIScrollView>().MoveRelative(new Vector3(580 - 115 * count, 0f));
		}
		if (!GAME.GetInstance().IsWideScreen)
		{
			base.gameObject.GetComponentInParent<UIScrollView>().ResetPosition();
		}
	}

	public void SetItemsEnabled(bool enabled)
	{
		BoxCollider[] componentsInChildren = base.gameObject.GetComponentsInChildren<BoxCollider>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			componentsInChildren[i].enabled = enabled;
		}
	}
}
