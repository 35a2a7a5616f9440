/*
 * Shows up to two purchasable packages side by side. Init binds the first two list entries to
 * Package1 and Package2 and hides any panel without data. SortPackages and CountBuyableItem are
 * static helpers over the same list. Each panel fetches a localized price asynchronously, fills
 * its item cells and blocks buying once the purchase limit is reached. The buy buttons start an
 * in-app purchase and close the popup.
 */
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class BigBenefitShop : MonoBehaviour
{
	[System.Serializable]
	public class PackageUI
	{
		public GameObject PackageRoot;

		public UILabel uiSubtitle;
		public UILabel uiRemainCount;
		public UILabel uiItemPrice;
		public UIButton uiBuyBtn;
		public UISprite uiBought;
		public GameObject[] ItemList;
	}

	public UILabel uiTitle;
	public UILabel Descript1;
	public UILabel Descript2;

	public PackageUI Package1;

	public PackageUI Package2;

	public UIButton receiveBtn;

	private ShopItem item1;
	private ShopItem item2;

	public void Init(List<ShopItem> list)
	{
		// 텍스트 초기화
		InitString();

		// With fewer than two entries the missing slot stays null, which UpdateItemList turns into
		// a hidden panel; entries past the second are ignored.
		item1 = list.Count > 0 ? list[0] : null;
		item2 = list.Count > 1 ? list[1] : null;

		UpdateItemList(Package1, item1);
		UpdateItemList(Package2, item2);
	}


	public static void SortPackages(List<ShopItem> list)
	{
		// 정렬
		list.Sort(delegate(ShopItem x, ShopItem y)
		{
			// Orders by price descending, then package_id ascending: prices 5 and 10 put the 10
			// first, and equal prices with ids 7 and 3 put 3 first.
			if (x.buy_price_value < y.buy_price_value) return 1;
			else if (y.buy_price_value < x.buy_price_value) return -1;

			if (x.package_id < y.package_id) return -1;
			else if (y.package_id < x.package_id) return 1;

			return 0;
		});
	}
	public static int CountBuyableItem(List<ShopItem> list)
	{
		int count =0;
		// Only the first two entries are considered, matching the two panels; an entry counts when
		// max_buy_count exceeds buy_count.
		int _count = Mathf.Min(list.Count, 2);
		for (int i=0;i< _count;i++)
		{
			int buyable = list[i].max_buy_count - list[i].buy_count;
			if (buyable > 0) count++;
		}

		return count;
	}

	void UpdateItemList(PackageUI ui, ShopItem data)
	{
		// 리스트가 없으면
		if (data == null)
		{
			ui.PackageRoot.SetActive(false);
			return;
		}

		ui.uiSubtitle.text = Data.GetString_UI(data.name1);
		// Placeholder until the price callback writes the localized price into this same label.
		ui.uiItemPrice.text = "...";

		// 가격 정보를 로컬라이징 요청.
		IAPManager.Instance.InAppPurchase_GetPriceAsync(data.product_id, data.buy_price_value, priceValue => ui.uiItemPrice.text = priceValue);

		Item[] items = data.item_list;
		GameObject[] cellList = ui.ItemList;

		for (int i = 0; i < cellList.Length; ++i)
		{
			GameObject go = cellList[i];
			var slot = go.GetChildComponent<UISprite>("Slot");
			var count = go.GetChildComponent<UILabel>("Count");
			var icon = go.GetChildComponent<UISprite>("ItemIcon");
			var label = go.GetChildComponent<UILabel>("Label");
			var type = go.GetChildComponent<UISprite>("ItemType");
			var rank = go.GetChildComponent<UISprite>("ItemRank");

			// Cells beyond the package's item count hide their label, count, type and rank; slot
			// and icon are left as they are.
			if (i >= items.Length)
			{
				label.gameObject.SetActive(false);
				count.gameObject.SetActive(false);
				type.enabled = false;
				rank.enabled = false;
				continue;
			}

			var item = items[i];

			label.text = ItemSharedControl.MakeItemCaption(item.nItemID, item.nItemCnt);
			if (item.nItemCnt > 1 && ItemSharedControl.IsCounting(item.nItemID))
			{
				count.text = string.Format("x{0:D}", item.nItemCnt);
				count.gameObject.SetActive(true);
			}
			else
			{
				count.gameObject.SetActive(false);
			}

			// Grade is floored at 1, so grade 0 selects itemslot02_01 and grade 3 selects
			// itemslot02_03.
			slot.spriteName = string.Format("itemslot02_{0:D2}", Mathf.Max(item.nEnchantGrade, 1));

			icon.atlas = ResManager.Instance.LoadAtlas("Atlas/" + GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, false));
			icon.spriteName = GAME.GetInstance().ItemMgr.GetItemIcon(item.nItemID, item.nEnchantLevel, item.nEnchantGrade, true);

			// Reset before SetSoulEquipMark, which decides the mark for this item.
			type.enabled = false;
			GAME.GetInstance().SoulMgr.SetSoulEquipMark(item.nItemID, icon, type);

			E_ITEM_EQUIP_TYPE kItemType = GAME.GetInstance().ItemMgr.GetItemEquipType(item.nItemID);
			// The rank badge appears only for items with a non-default equip type whose base class
			// column reads ItemClass_Equip.
			if (kItemType != default(E_ITEM_EQUIP_TYPE) 
				&& Data.GetInstance().ITEM_BASE_Dic[item.nItemID][2].Equals("ItemClass_Equip"))
			{
				rank.spriteName = string.Format("rank_ES_c{0:D2}", Mathf.Max(item.nEnchantGrade, 1));
				rank.MakePixelPerfect();
			}
			else
			{
				rank.enabled = false;
			}

			go.GetComponentInChildren<ItemTooltipTouch>().InitTooltipTouch(item.nItemID, Mathf.Max(item.nEnchantGrade, 1));
		}

		// Clamped at 0, so an over-bought entry shows 0 remaining; at 0 the buy button is disabled
		// and the bought marker shown.
		int remainCount = Mathf.Max(data.max_buy_count - data.buy_count, 0);
		ui.uiRemainCount.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_005", remainCount);

		if (remainCount == 0)
		{
			ui.uiBuyBtn.SetDisable(true);
			ui.uiBought.enabled = true;
		}
	}

	public static void BackgroundRetrieveData()
	{
		// Requests the cheap package list for the current account and selected character, with the
		// Google billing type.
		UINetManager.GetInstance().RequestShopCheapPackageList(true, GAME.CurrentAID,GAME.GetInstance().getSelectedCharacterInfo().nCID, eBillingType.Global_aOS_Google);
	}

	void ClosePopup()
	{
		Destroy(gameObject);
	}

	[UsedImplicitly]
	public void OnCloseBtn()
	{
		ClosePopup();
	}

	[UsedImplicitly]
	public void OnBuyBtn1()
	{
		IAPManager.Instance.InAppPurchase_CheapPackage(item1);

		// 결과 보여줄 필요 없으니 Result 안받은 상태로 만들어줌
		if (AnimateUI.GetInstance())
		{
			AnimateUI.GetInstance().CheapPackageShopList = null;
		}

		ClosePopup();
	}

	[UsedImplicitly]
	public void OnBuyBtn2()
	{
		IAPManager.Instance.InAppPurchase_CheapPackage(item2);

		// 결과 보여줄 필요 없으니 Result 안받은 상태로 만들어줌
		if (AnimateUI.GetInstance())
		{
			AnimateUI.GetInstance().CheapPackageShopList = null;
		}

		ClosePopup();
	}

	void InitString()
	{
		uiTitle.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_001");
		Descript1.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_008");
		Descript2.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_009");
		Package1.uiBuyBtn.title.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_BUTTON_001");
		Package2.uiBuyBtn.title.text = Data.GetString_UI("STRING_UI_TOOLPACKAGE_BUTTON_001");		
	}

	public void OnClickReceived()
	{
		UINetManager.GetInstance().RequestBuyThirdInfo(GAME.CurrentAID,GAME.GetInstance().getSelectedCharacterInfo().nCID);
	}

	public void test()
	{
	}

	public List<Item> SetJsonAddItem(JSONObject _kAddItemJson, string _kFuncName, bool bAddCount = false, bool bGetItem = true)
	{
		var itemList = new List<Item>();

		// Each JSON element is added through JsonAddItem between BeginSoulUpdate and
		// EndSoulUpdate, and the returned list keeps the input order.
		GAME.GetInstance().SoulMgr.BeginSoulUpdate();

		for (int i = 0; i < _kAddItemJson.Count; ++i)
		{
			var item = JsonAddItem(_kAddItemJson[i], bAddCount, bGetItem);
			itemList.Add(item);
		}
		GAME.GetInstance().SoulMgr.EndSoulUpdate();

		// 소울 갯수는 무조건 1개
		for (int i = 0; i < itemList.Count; i++)
		{
			var itemSubType = GAME.GetInstance().ItemMgr.GetItemListType(itemList[i].nItemID);
			if (itemSubType == E_ITEM_LIST_TYPE.E_ITEM_LIST_SOUL_EQUIP)
			{
				itemList[i].nItemCnt = 1;
			}
		}

		// 구슬 아이템 정렬
		GAME.GetInstance().ItemMgr.CheckOrbItemSorting();

		return itemList;
	}

	public Item JsonAddItem(JSONObject _kAddItemJson, bool bAddCount = false, bool bGetItem = true)
	{
		var item = GAME.AddItem(_kAddItemJson, bAddCount);
		return item;
	}
}
