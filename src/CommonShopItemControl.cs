/*
 * Holds the grid of shop entries and rebuilds it from a JSON item array in one of three ways:
 * instantly, with a horizontal slide-in, or with per-entry fold/unfold transitions. The AddItem
 * component fetched in Awake creates and removes the entry objects, and each entry is filled
 * through CommonShopItem.InitItemData. CoInitFinished repositions the grid and scroll view after
 * each rebuild. The transition coroutines share a counter, so the list is shrunk and repositioned
 * only after the last one finishes. SetSoldOut and ResetItem forward purchase and restock updates
 * to the matching entries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CALRERO;

public class CommonShopItemControl : MonoBehaviour
{
	public UIGrid Grid;
	public UIScrollView ScrollView;

	private List<GameObject> m_listItem = new List<GameObject>();
	/// <summary>
	/// Stays true only if no entry shows a recommendation bubble, since every entry ANDs its result
	/// into it.
	/// </summary>
	private bool m_noTooltipText = false;

	private AddItem m_addItem;

	public List<GameObject> ItemList
	{
		get { return m_listItem; }
		set { m_listItem = value; }
	}

	public bool NoTooltipText
	{
		get { return m_noTooltipText; }
	}

	void Awake()
	{
		m_addItem = this.GetComponent<AddItem>();
	}
	
	public void InitShopItems(JSONObject ItemList, SHOP_TYPE type)
	{
		m_addItem.DestroyAllItem();
		m_listItem = m_addItem.InitItems(ItemList.Count, "UI/UI_CommonShopItem", Vector3.one, false, true, false);

		m_noTooltipText = true;
		for (int i = 0; i < ItemList.Count; i++)
		{
			CommonShopItem item = m_listItem[i].GetComponent<CommonShopItem>();
			item.InitItemData(ItemList[i], type);
			// Reads the bubble's active-in-hierarchy state after InitItemData has switched it on
			// or off.
			m_noTooltipText &= !item.SubMessage.gameObject.activeInHierarchy;
		}

		StartCoroutine(CoInitFinished(false));
	}

	int itemInitCounter = 0;
	int itemInitNewSize = 0;

	public void InitShopItemsWithFolding(JSONObject ItemList, SHOP_TYPE type)
	{
		int originLen = m_listItem.Count;
		int newLen = ItemList.Count;

		itemInitNewSize = newLen;

		// When the new list is shorter, the loop still covers the old entries so the extra ones
		// can fold away before removal.
		int loopLen = newLen;

		if (originLen < newLen)
		{
			// New entries beyond the old count are filled and set to their unfolded start state
			// without playing, so their transition skips the fold-out step.
			m_listItem = m_addItem.InitItems(newLen, "UI/UI_CommonShopItem", Vector3.one, false, true, true);

			for (int i = originLen; i < newLen; ++i)
			{
				var item = m_listItem[i].GetComponent<CommonShopItem>();
				item.InitItemData(ItemList[i], type);
				item.Fold(false, true);
			}
		}
		else if (newLen < originLen)
		{
			loopLen = originLen;
		}

		m_noTooltipText = true;

		for (int i = 0; i < newLen; ++i)
		{
			var item = ItemList[i];
			var tooltipText = item.OptString("tooltip_cn", "xxx");
			// Computed from the JSON "tooltip_cn" value rather than from the entries, because the
			// transitions fill the entries later.
			m_noTooltipText &= string.IsNullOrEmpty(tooltipText) || tooltipText == "xxx";
		}

		// A copy is used because the counter callback may replace m_listItem while the coroutines
		// still index it.
		var items = new List<GameObject>(m_listItem);
		for (int i = 0; i < loopLen; ++i)
			StartCoroutine(CoInitItemWithTransition(items[i].GetComponent<CommonShopItem>(), i < ItemList.Count ? ItemList[i] : null, type, i >= originLen, 0));

		StartCoroutine(CoInitFinished(false));
	}
	
	public void InitShopItemsWithSliding(JSONObject ItemList, SHOP_TYPE type)
	{
		m_addItem.DestroyAllItem();
		m_listItem = m_addItem.InitItems(ItemList.Count, "UI/UI_CommonShopItem", Vector3.one, false, true, false);

		m_noTooltipText = true;
		for (int i = 0; i < ItemList.Count; i++)
		{
			CommonShopItem item = m_listItem[i].GetComponent<CommonShopItem>();
			item.InitItemData(ItemList[i], type);
			m_noTooltipText &= !item.SubMessage.gameObject.activeInHierarchy;
		}

		StartCoroutine(CoInitFinished(true));
	}

	/// <summary>
	/// With the slide effect, the view jumps 100 units along x and gets momentum on the next frame
	/// so it glides back; otherwise the scroll position is reset and stopped.
	/// </summary>
	IEnumerator CoInitFinished(bool slideEffect)
	{
		Grid.Reposition();
		
		if (slideEffect)
		{
			ScrollView.currentMomentum = Vector3.zero;
			ScrollView.MoveAbsolute(new Vector3(100, 0));
		}
		
		yield return null;	
				
		if (slideEffect)
		{
			ScrollView.currentMomentum = new Vector3(1.7f, 0);
			SoundManager.GetInstance().UISoundPlay("UI_SND_COMMON_PAGE_CHANGE2", gameObject.transform);
		}
		else
		{
			ScrollView.ResetPosition();
			ScrollView.currentMomentum = Vector3.zero;
		}
	}

	IEnumerator CoInitItemWithTransition(CommonShopItem item, JSONObject jitem, SHOP_TYPE type, bool folded, float delay)
	{
		// StartCoroutine runs up to the first yield, so the counter rises during the starting
		// loop.
		itemInitCounter++;

		if (delay > 0)
			yield return new WaitForSeconds(delay);

		item.ClearResetEffect();
		item.SubMessageObj.SetActive(false);

		if (!folded)
			item.Fold(true, false);

		if (jitem != null)
		{
			yield return new WaitForSeconds(0.32f);
			SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_SOUL_PROMOTION", gameObject.transform);

			item.InitItemData(jitem, type);
			item.Fold(false, false);

			yield return new WaitForSeconds(0.12f);
			item.PlayResetEffect();
		}

		itemInitCounter--;

		// Only the last transition to finish trims the list to the new size and repositions the
		// grid.
		if (itemInitCounter == 0)
		{
			if (m_listItem.Count > itemInitNewSize)
			{
				m_listItem = m_addItem.InitItems(itemInitNewSize, "UI/UI_CommonShopItem", Vector3.one, false, true, true);
			}

			StartCoroutine(CoInitFinished(false));
		}
	}

	/// <summary>
	/// Updates the first entry with this shop item ID: it refreshes soul-parts progress when
	/// relevant and lowers the remaining count.
	/// </summary>
	public void SetSoldOut(int nshopitemid)
	{
		for (int i = 0; i < this.ItemList.Count; ++i)
		{
			if (m_listItem[i].GetComponent<CommonShopItem>().ShopItemInfo.nShopItemID == nshopitemid)
			{
				if (m_listItem[i].GetComponent<CommonShopItem>().ItemListType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_PARTS)
				{
					m_listItem[i].GetComponent<CommonShopItem>().SetSoulPartsprog();	
				}
				
				
				m_listItem[i].GetComponent<CommonShopItem>().RefreshBuyCount();
				return;
			}
		}
	}

	/// <summary>
	/// Every entry folds, restocks after 0.32 s, unfolds, then plays the reset effect 0.12 s later.
	/// </summary>
	public void ResetItem()
	{
		for (int i = 0; i < m_listItem.Count; ++i)
			StartCoroutine(CoResetItemWithTransition(m_listItem[i].GetComponent<CommonShopItem>(), 0));
	}

	IEnumerator CoResetItemWithTransition(CommonShopItem item, float delay)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		item.ClearResetEffect();
		item.Fold(true, false);

		yield return new WaitForSeconds(0.32f);

		SoundManager.GetInstance().UISoundPlay("UI_SND_ETC_SOUL_PROMOTION", gameObject.transform);

		item.ResetItem();
		item.Fold(false, false);

		yield return new WaitForSeconds(0.12f);

		item.PlayResetEffect();
	}
}
