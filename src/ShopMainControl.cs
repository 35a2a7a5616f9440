/*
 * Runs the tabbed shop screen and loads each tab's item or package list from the server on first
 * use. Selecting a tab restyles the tab sprites, moves the marker and starts CoSelectTab, which
 * waits one frame and looks up the tab's SHOP_Dic row. It then either fills ItemControl from a
 * cached list or sends a request. Each response stores its list and restarts CoSelectTab for the
 * pending tab, so the second pass finds the list and draws it. The live component is reached
 * through a static instance that OnEnable sets and OnDisable clears.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class ShopMainControl : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable only if it still points at this component, so a
	/// newer enabled shop is not cleared by an older one.
	/// </summary>
	private static ShopMainControl _instance = null;

	public ShopItemControl ItemControl;
	public ShopMainControl.NamedTab[] Tabs;
	public GameObject SelectedTabMarker;

	public UISprite EventSprite;
	public UISprite LeftArrowSprite;
	public UISprite RightArrowSprite;
	public UILabel VATInformation;

	// drag
	public GameObject DragObj;
	public UIPanel DragPanel;
	
	[HideInInspector]
	public float SoulSaleRate;
	[HideInInspector]
	public float EquipSaleRate;
	
	[HideInInspector]
	public int EquipFreeGachaTime;
	[HideInInspector]
	public int SoulFreeGachaTime;
	
	[HideInInspector]
	public int ServerTime;

	private List<ShopItem> shopItemList;
	private List<ShopItem> shopPackageList;
	public int selectedTab;
	/// <summary>
	/// Index of the tab whose data is loading, or -1 when nothing is pending; repeat clicks on that
	/// tab are ignored until the response redraws it.
	/// </summary>
	private int newSelectedTab = -1;

	private Bounds bounds;
	private float offsetX;
	private float dragWidth;
	/// <summary>
	/// One-based SHOP_Dic key of the shown tab (tab index plus one), exposed as ShopID.
	/// </summary>
	private int m_nShopIndex;

    public int ShopID
    {
        get { return m_nShopIndex; }
    }

    public static ShopMainControl GetInstance()
	{
		return _instance;
	}

	void OnEnable()
	{
		_instance = this;
	}

	void OnDisable()
	{
		if (_instance == this) _instance = null;
	}

	/// <summary>
	/// Stores each tab's position on its sprite so OnClickTab can read it back. Label text comes
	/// from the tab's UI string key.
	/// </summary>
	public void InitShopMain(RegularShopTabs defaultTab)
	{
		for (var i = 0; i < Tabs.Length; i++) {
			Tabs[i].sprite.gameObject.UILabel_Text(Data.GetString_UI(Tabs[i].name));
			
			AddItem.SetIndex(Tabs[i].sprite.gameObject, i);
		}

		VATInformation.text = Data.GetString_MSG("STRING_MSG_SHOP_002_AOS");
		
		// On screens that are not wide, the drag panel's clip width (z) is narrowed to 1150.
		if (!GAME.GetInstance().IsWideScreen) {
			Vector4 vector4 = this.DragPanel.baseClipRegion;
			vector4.z = 1150;
			this.DragPanel.baseClipRegion = vector4;
		}
		ShowEventIcon();

		SelectTab(GetTabIndex(defaultTab));
	}

	/// <summary>
	/// Its only effect is clearing GAME's ShopEventActive flag; list updates call it as well.
	/// </summary>
	void ShowEventIcon()
	{
		GAME.GetInstance().ShopEventActive = false;
	}

	/// <summary>
	/// Ruby maps to 0, Other to 2 and every other value to 1, so Ruby opens SHOP_Dic key 1.
	/// </summary>
	private static int GetTabIndex(RegularShopTabs tab)
	{
		switch (tab) {
			case RegularShopTabs.Ruby: return 0;
			case RegularShopTabs.Other: return 2;
			default: return 1;
		}

	}
	
	public void ClickSubTab(RegularShopTabs tab)
	{
		SelectTab(GetTabIndex(tab));
	}
	
	[UsedImplicitly]
	public void OnClickTab(GameObject go)
	{
		// Reads the index that InitShopMain stored on the tab sprite.
		int index = go.GetComponent<AddItem.Index>();

		SelectTab(index);
	}
	
	/// <summary>
	/// With resetData true both caches are dropped, so CoSelectTab requests the tab's list again;
	/// with false the current tab is redrawn from what is cached.
	/// </summary>
	public void RefreshList(bool resetData = true)
	{
		if (resetData) {
			shopItemList = null;
			shopPackageList = null;
		}

		StartCoroutine(CoSelectTab(selectedTab, selectedTab));
	}
	private void SelectTab(int index)
	{
		// A click on the tab that is already loading does nothing, which keeps a second request
		// from being sent.
		if (newSelectedTab != -1 && newSelectedTab == index) {
			return;
		}
		
		for (var i = 0; i < Tabs.Length; i++) {
			Tabs[i].sprite.spriteName = (index == i) ? "btn_shop_tab_now" : "btn_shop_tab";
		}

		// Parenting the marker to the chosen tab sprite and zeroing its local position centres it
		// on that tab.
		if (SelectedTabMarker) {
			SelectedTabMarker.transform.parent = Tabs[index].sprite.transform;
			SelectedTabMarker.transform.localPosition = Vector3.zero;
			SelectedTabMarker.SetActive(true);
		}

		selectedTab = index;

		// The shop's remaining-time label is cleared on every tab change and hidden only on the
		// tab whose name key is STRING_UI_VIP.
		if (AnimateUI.GetInstance().Shop != null
			&& AnimateUI.GetInstance().Shop.GetComponent<ShopControl>() != null)
		{
			var sc = AnimateUI.GetInstance().Shop.GetComponent<ShopControl>();
			sc.SetLeftTimeLabel(string.Empty);

		    if (Tabs[index].name == "STRING_UI_VIP") {
		        sc.LefttimeLabel.gameObject.SetActive(false);
		    } else {
			    sc.LefttimeLabel.gameObject.SetActive(true);
		    }
		}

		StartCoroutine(CoSelectTab(index, index));
	}

	private IEnumerator CoSelectTab(int index, int requestIndex)
	{
		// A requestIndex of -1, passed after a response arrives, clears the pending marker so the
		// tab can be chosen again.
		newSelectedTab = requestIndex;

		// wait 1-frame after changing marker
		yield return null;

		// Example: tab 0 reads SHOP_Dic[1]. Column 1 of the row is the shop type, and column 2 is
		// passed to InitShopItemList.
		m_nShopIndex = index + 1;
		var Item = Data.GetInstance().SHOP_Dic[m_nShopIndex];
		var shopTabType = Item[1];
		if (shopTabType == "ShopType_Package")
		{
			if (shopPackageList == null) {
				// Package data comes from this control's own request; its response goes to
				// RespondShopPackageList.
				RequestShopPackageList(GAME.CurrentAID, GAME.GetInstance().getSelectedCharacterInfo().nCID, eBillingType.Global_aOS_Google);
			} else {
				ItemControl.InitShopPackageList(index, shopPackageList);
			}
		} else {
			if (shopItemList == null)
			{
				// Any type other than ShopType_CashItem, including unknown types, requests the
				// billing shop list.
				var shopType = SHOP_TYPE.SHOP_BILLING;
				switch (shopTabType)
				{
					case "ShopType_Ruby":
						shopType = SHOP_TYPE.SHOP_BILLING;
						break;
					case "ShopType_CashItem":
						shopType = SHOP_TYPE.SHOP_CASH;
						break;
				}
				
				// The response is handled by UINetManager.RespondShopList rather than by this
				// class.
				UINetManager.GetInstance().RequestShopList(
					new HttpManager.WebHandler(UINetManager.GetInstance().RespondShopList),
					GAME.GetInstance().accountInfo.accountID,
					shopType,
					eBillingType.Global_aOS_Google);
			} else {
				ItemControl.InitShopItemList(SafeConvert.ToInt32(Item[2]), shopItemList);
			}
		}

		// The list area is raised 40 units when ItemControl reports no tooltip text.
		if (ItemControl.NoTooltipText == true) {
			DragObj.transform.localPosition = new Vector3(0, 40);
		} else {
			DragObj.transform.localPosition = Vector3.zero;
		}
	}
	
	public void ClearItems()
	{
		ItemControl.Clear();
	}
	
	/// <summary>
	/// Converts the server's goods dictionary into ShopItems in the dictionary's enumeration order,
	/// then caches and shows them.
	/// </summary>
	public void MakeShopItemList(Dictionary<int, ShopGoodsType> itemlist)
	{
		List<ShopItem> list = new List<ShopItem>(itemlist.Count);
		foreach (var item in itemlist.Values) {
			list.Add(ShopItem.FromShopGoodsType(item));
		}

		UpdateShopItemList(list);
	}

	/// <summary>
	/// Takes the pending tab at call time and passes -1 so the rerun clears the pending marker.
	/// </summary>
	private void UpdateShopItemList(List<ShopItem> list)
	{
		shopItemList = list;
		ShowEventIcon();
		
		StartCoroutine(CoSelectTab(newSelectedTab, -1));
	}

	private void UpdateShopPackageList(List<ShopItem> list)
	{
		shopPackageList = list;
		ShowEventIcon();
		StartCoroutine(CoSelectTab(newSelectedTab, -1));
	}
	
	private void RequestShopPackageList(long aid, long cid, eBillingType billingtype)
	{
		// The loading indicator opened here is closed through the HttpErrorManager check in the
		// response.
		GAME.GetInstance().OpenIndicator(0);

		HttpManager.GetInstance().send2(new WebRequest
		{
			url = HTTP.URL.REQUEST_SHOP, 
			handler = RespondShopPackageList,
			param = JSONObject.CreateObject()
				.Put("op", "shop_package_list")
				.Put("aid", aid)
				.Put("cid", cid)
				.Put("billingtype", (int)billingtype)
		});
	}

	private void RespondShopPackageList(WebRequest data)
	{
		if (HttpErrorManager.CheckErrorAndFinishUI(data)) return;

		var result = data.result;

		var packagelist = result["packagelist"].list;
		// 마켓포인트 구입 패키지에는 초보자 패키지와 1일차 패키지를 넣지 않음.
		
		// item display list
		var itemlist = new List<ShopItem>(packagelist.Count);
		var saveItemList = new List<ShopItem>(packagelist.Count);
		for (var i = 0; i < packagelist.Count; i++) {
			var item = packagelist[i];
			var packageId = item.GetInt("package_id");
			// Only the displayed list skips packages 1001 and 1002. saveItemList keeps every
			// package, so AnimateUI.PackageShopList still holds them, and each package is
			// converted twice, once for each list.
			if (packageId != 1001 && packageId != 1002) {
				itemlist.Add(ShopItem.FromJson_PackageItem(item));
			}

			saveItemList.Add(ShopItem.FromJson_PackageItem(item));
		}
		
		AnimateUI.GetInstance().PackageShopList = saveItemList;
		
		UpdateShopPackageList(itemlist);
	}

	/// <summary>
	/// name is a UI string key used for the tab label and for the VIP check.
	/// </summary>
	[Serializable]
	public struct NamedTab
	{
		public string name;
		public UISprite sprite;
	}
}
