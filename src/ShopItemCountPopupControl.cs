/*
 * Quantity picker for buying or selling. Each Init variant installs a handler that turns a
 * quantity into a price, plus an item count for stacked pricing, and InternalInit then clamps the
 * allowed range and shows the starting value. The buttons and the text field all go through
 * UpdateValue, which clamps the quantity, reruns the handler and refreshes the visible labels.
 * OnBuyBtn hands the last quantity, price and count to the result handler.
 */
using CALRERO;
using CALRERO.Attributes;
using UnityEngine;

public class ShopItemCountPopupControl : MonoBehaviour
{
	public delegate void PopupResultHandler(int quantity, int price, int itemCount);

	private delegate void UpdateValueHandler(int quantity);

	public UILabel ContentLabel;

	public GameObject ItemCountArea;

	public UILabel ItemLabel;

	public UILabel ItemCountLabel;

	public UISprite ItemTypeIcon;

	public UIInput ValueEdit;

	public UISprite PriceTypeIcon;

	public UILabel PriceLabel;

	public GameObject CancelButton;

	public GameObject BuyButton;

	private PopupResultHandler resultHandler;

	private UpdateValueHandler updateHandler;

	private int countMin;

	private int countMax;

	private int price;

	/// <summary>
	/// Only the stack-price handler sets this; other popups report its current value, which is 0 in
	/// a new instance.
	/// </summary>
	private int itemCount;

	private int inputValue;

	public PopupResultHandler ResultHandler
	{
		set
		{
			resultHandler = value;
		}
	}

	private void Awake()
	{
		EventDelegate.Set(ValueEdit.onSubmit, OnSubmit);
		ValueEdit.onFocusChanged = OnFocusChanged;
	}

	public void InitFlatPriceBuyPopup(string message, int itemid, int countMax, int unitPrice, eItemBuyPriceType priceType)
	{
		// The handler must be set before InternalInit, because InternalInit already computes the
		// price for the starting quantity.
		updateHandler = delegate(int quantity)
		{
			price = unitPrice * quantity;
		};
		InternalInit(1, countMax, priceType);
		InitBuyItemIcon(ItemManager.GetItemType(itemid));
		InitString(message, true);
	}

	public void InitStackPriceBuyPopup(string message, int itemid, int countMax, int buyGroupId, int buyCount, eItemBuyPriceType priceType, int DoubleSwitch, int Discount)
	{
		updateHandler = delegate(int quantity)
		{
			price = Data.GetInstance().CalcStackPrice(SHOP_CASHITEM.PRICE_STACK, buyGroupId, buyCount, quantity);
			if (DoubleSwitch == 2)
			{
				// With DoubleSwitch 2 the price is scaled by Discount percent using integer
				// division, so 1500 at 80 becomes 1200.
				price = price * Discount / 100;
			}
			itemCount = Data.GetInstance().CalcStackPrice(SHOP_CASHITEM.ITEMNUM_STACK, buyGroupId, buyCount, quantity);
		};
		InternalInit(1, countMax, priceType);
		InitBuyItemIcon(ItemManager.GetItemType(itemid));
		InitString(message, true);
	}

	public void InitMaterialSellPopup(string message, int itemid, int countMax, eItemBuyPriceType priceType)
	{
		updateHandler = delegate(int quantity)
		{
			price = Data.GetInstance().CalcItemSellPrice(itemid, quantity);
		};
		InternalInit(1, countMax, priceType);
		// A null type falls to the default case, which hides the count area.
		InitBuyItemIcon(null);
		InitString(message, false);
	}

	private void InternalInit(int countMin, int countMax, eItemBuyPriceType priceType)
	{
		// Leaves 0 ≤ countMin ≤ countMax; a countMax of -3 gives a range of 0 to 0.
		if (countMax < 0)
		{
			countMax = 0;
		}
		if (countMin > countMax)
		{
			countMin = countMax;
		}
		if (countMin < 0)
		{
			countMin = 0;
		}
		this.countMin = countMin;
		this.countMax = countMax;
		SetEditValue(this.countMin);
		switch (priceType)
		{
		case eItemBuyPriceType.PriceType_PayCash:
			PriceTypeIcon.spriteName = "icon_ruby_mini";
			break;
		case eItemBuyPriceType.PriceType_PayGold:
		default:
			PriceTypeIcon.spriteName = "gold_mini";
			break;
		}
	}

	private void InitBuyItemIcon(string itemType)
	{
		switch (itemType)
		{
		case "ItemType_GetPvECoin":
			ItemTypeIcon.spriteName = "key_mini";
			break;
		case "ItemType_GetPvPCoin":
			ItemTypeIcon.spriteName = "ticket_mini";
			break;
		case "ItemType_GetGold":
			ItemTypeIcon.spriteName = "icon_coin_gold_mini";
			break;
		case "ItemType_GetCash":
			ItemTypeIcon.spriteName = "icon_ruby_mini";
			break;
		default:
			ItemCountArea.SetActive(false);
			// Moves the message down 40 units into the space of the hidden count area.
			ContentLabel.transform.localPosition += new Vector3(0f, -40f);
			break;
		}
		ItemTypeIcon.MakePixelPerfect();
	}

	private void InitString(string message, bool buy_or_sell)
	{
		ContentLabel.text = message;
		NGUIExtensions.UILabel_Text(ItemLabel, Data.GetString_UI("STRING_UI_SHOP_CHARGE_GOLDCOUNT"));
		NGUIExtensions.UILabel_Text(CancelButton, Data.GetString_UI("STRING_UI_SHOP_BUTTON_002"));
		NGUIExtensions.UILabel_Text(BuyButton, buy_or_sell ? Data.GetString_UI("STRING_UI_SHOP_BUTTON_001") : Data.GetString_UI("STRING_UI_SOUL_INFOWINDOW_MENU_006"));
	}

	private void UpdateValue(int value)
	{
		// Every path clamps here, so a step of +10 at a maximum of 5 still gives 5.
		inputValue = Mathf.Clamp(value, countMin, countMax);
		if (updateHandler != null)
		{
			updateHandler(inputValue);
		}
		if (NGUITools.GetActive(ItemCountLabel))
		{
			ItemCountLabel.text = itemCount.ToString("N0");
		}
		if (NGUITools.GetActive(PriceLabel))
		{
			PriceLabel.text = price.ToString("N0");
		}
	}

	/// <summary>
	/// Writes back the clamped value so the field never shows an out-of-range number.
	/// </summary>
	private void SetEditValue(int value)
	{
		UpdateValue(value);
		ValueEdit.value = inputValue.ToString();
	}

	private void OffsetValue(int amount)
	{
		SetEditValue(inputValue + amount);
	}

	private void OnValueChanged()
	{
		UpdateValue(SafeConvert.ToInt32(ValueEdit.value, inputValue));
	}

	private void OnSubmit()
	{
		// Submitting, or losing focus through OnFocusChanged, parses the field text with the
		// current value as the second argument and rewrites the field clamped.
		SetEditValue(SafeConvert.ToInt32(ValueEdit.value, inputValue));
	}

	[UsedImplicitly]
	private void OnFocusChanged(bool gain)
	{
		if (!gain)
		{
			OnSubmit();
		}
	}

	[UsedImplicitly]
	public void OnBuyBtn()
	{
		// The popup stays open after reporting; here only cancel destroys it.
		if (resultHandler != null)
		{
			resultHandler(inputValue, price, itemCount);
		}
	}

	[UsedImplicitly]
	public void OnCancelBtn()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	[UsedImplicitly]
	public void OnDecByOneBtn()
	{
		OffsetValue(-1);
	}

	[UsedImplicitly]
	public void OnIncByOneBtn()
	{
		OffsetValue(1);
	}

	[UsedImplicitly]
	public void OnDecByTenBtn()
	{
		OffsetValue(-10);
	}

	[UsedImplicitly]
	public void OnIncByTenBtn()
	{
		OffsetValue(10);
	}
}
