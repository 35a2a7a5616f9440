/*
 * Runs the game's in-app purchase flow as one shared instance: a shop request checks for guest
 * accounts, records the item type and price on NetClient, then picks a payment route (characters
 * at level 100 or above get a payment-choice popup). Most routes first ask the shop server for a
 * billing id. The purchase is then kept in _purchaseList, which is rewritten to a compressed JSON
 * file on every change, and handed to an SDK payment call or a follow-up shop request. SDK results
 * come back through callbacks that Init wires up. Those callbacks post the stored parameters to
 * the server, consume the purchase, and send the billing charge. _purchaseTempSlot is an in-memory
 * stack that carries a purchase from one asynchronous step to the next.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CALRERO
{
	/// <summary>
	/// Reached through Instance. Init must run once before any purchase so that saved pending
	/// purchases are loaded and the SDK result callbacks point at this object.
	/// </summary>
	public class IAPManager
	{
		/// <summary>
		/// A pending purchase: billing_id is its lookup key, and param is the JSON body later
		/// posted to the shop URL, which also ends up holding the billing token.
		/// </summary>
		private class PurchaseInfo
		{
			public string billing_id;

			public JSONObject param;

			public override string ToString()
			{
				return "billing_id=" + this.billing_id + "\n" + this.param.Print(false, false);
			}

			/// <summary>
			/// Serializes as a two-element array, billing_id at index 0 and param at index 1, which
			/// is the order Unpack reads back, so the two must change together.
			/// </summary>
			internal static JSONObject Pack(IAPManager.PurchaseInfo iap)
			{
				JSONObject jSONObject = JSONObject.CreateArray();
				jSONObject.Put(iap.billing_id);
				jSONObject.Put(iap.param);
				return jSONObject;
			}

			/// <summary>
			/// Rebuilds an entry from the array Pack wrote; the element order must match Pack.
			/// </summary>
			internal static IAPManager.PurchaseInfo Unpack(JSONObject data)
			{
				return new IAPManager.PurchaseInfo
				{
					billing_id = data.OptString(0),
					param = data[1]
				};
			}
		}

		/// <summary>
		/// Chooses which id field and op go to the server: Ruby uses shop_item_id, and both package
		/// kinds use package_id. Its int value is also embedded in the MOL pay string.
		/// </summary>
		public enum IAPType
		{
			Ruby,
			Package,
			CheapPackage
		}

		/// <summary>
		/// Travels as WebRequest.userdata so that a create-billing-id response handler knows which
		/// item and type the new billing id belongs to.
		/// </summary>
		private class IAPShopItem
		{
			public IAPManager.IAPType iapType;

			public ShopItem shopData;
		}

		/// <summary>
		/// A price request waiting for SKU details; OnSkuDetailsCompleted_Google drains these and
		/// answers each one.
		/// </summary>
		private class PriceCallback
		{
			public string productId;

			public Action<string> callback;
		}

		/// <summary>
		/// Name handed to PlatformSupport.GetPrivatePath for both loading and storing, so both use
		/// the same file.
		/// </summary>
		private const string STORE_FILE_NAME = "purchasedata";

		private static IAPManager _instance;

		/// <summary>
		/// Optional listener; InvokeErrorHandler forwards messages to it only when it is set.
		/// </summary>
		public Action<string> onError;

		private string channelName;

		private Action channelAction;

		/// <summary>
		/// A one-shot deferred action: InAppPurchase_ContinueAction runs it at most once and
		/// InAppPurchase_DiscardAction drops it.
		/// </summary>
		private Action reservedAction;

		/// <summary>
		/// Last JSON text loaded from or written for the purchase file. It stays null until one of
		/// those succeeds, which is why IAPRawData loads on demand.
		/// </summary>
		private string _purchaseRawData;

		/// <summary>
		/// Pending purchases that survive restarts. SavePurchase, DeletePurchase and SaveIAP
		/// rewrite the whole file after each change, and lookups scan from the end so the newest
		/// entry wins.
		/// </summary>
		private List<IAPManager.PurchaseInfo> _purchaseList = new List<IAPManager.PurchaseInfo>();

		/// <summary>
		/// A stack that is not persisted: a purchase is pushed when it moves on to a payment or
		/// consume step, and popped when the consume or failure result arrives.
		/// </summary>
		private List<IAPManager.PurchaseInfo> _purchaseTempSlot = new List<IAPManager.PurchaseInfo>();

		/// <summary>
		/// Maps a product id to the price string from SKU details. A missing or empty entry makes
		/// IAP_Price_Google fall back to the hint value.
		/// </summary>
		private Dictionary<string, string> _googlePriceList = new Dictionary<string, string>();

		private List<IAPManager.PriceCallback> _priceAsyncCallbacks = new List<IAPManager.PriceCallback>();

		private MycardIABHelp _mycard;

		/// <summary>
		/// Billing type codes for each payment route; they are sent as billing_type and passed to
		/// SendDORVAFENBillingCharge for that route.
		/// </summary>
		private eBillingType m_molIosPinCode = eBillingType.Global_iOS_MOLPin;

		private eBillingType m_molIosCode = eBillingType.Global_iOS_MOL;

		private eBillingType m_mycardIosCode = eBillingType.Global_iOS_MyCard;

		private eBillingType m_paypalIosCode = eBillingType.Global_iOS_PayPal;

		/// <summary>
		/// Used by the wallet path (Proxy_Buy_MOL), while m_molAosPinCode is used by the card path.
		/// </summary>
		private eBillingType m_molAOSCode = eBillingType.Global_aOS_MOL;

		private eBillingType m_molAosPinCode = eBillingType.Global_aOS_MOLPin;

		/// <summary>
		/// Chooses between testWebMycard and productionWebMycard as the base to which
		/// RespondShopBuy_Mycard_IOS appends the authcode.
		/// </summary>
		private bool bMycardTest = true;

		private string testWebMycard = "https://test.mycard520.com.tw/MyCardPay/?AuthCode=";

		private string productionWebMycard = "https://www.mycard520.com.tw/MyCardPay/?AuthCode=";

		/// <summary>
		/// Chooses between testWebPaypal and productionWebPaypal in RespondShopBuy_Paypal_IOS, in
		/// the same way as bMycardTest.
		/// </summary>
		private bool bPaypalTest = true;

		private string testWebPaypal = "https://test.Paypal520.com.tw/PaypalPay/?AuthCode=";

		private string productionWebPaypal = "https://www.Paypal520.com.tw/PaypalPay/?AuthCode=";

		/// <summary>
		/// Creates the instance on first access and returns that same object afterwards.
		/// </summary>
		public static IAPManager Instance
		{
			get
			{
				if (IAPManager._instance == null)
				{
					IAPManager._instance = new IAPManager();
				}
				return IAPManager._instance;
			}
		}

		/// <summary>
		/// Clears the field before invoking the action, so the action runs only once, and if it
		/// stores a new reservedAction that new one is kept.
		/// </summary>
		public void InAppPurchase_ContinueAction()
		{
			if (this.reservedAction != null)
			{
				Action action = this.reservedAction;
				this.reservedAction = null;
				action();
			}
		}

		public void InAppPurchase_DiscardAction()
		{
			this.reservedAction = null;
		}

		/// <summary>
		/// Order: selfInit, then Proxy_Init loads saved purchases and hooks the SDK callbacks, then
		/// the MyCard helper object is created.
		/// </summary>
		public void Init()
		{
			this.selfInit();
			this.Proxy_Init();
			this.Proxy_Init_MYCARD();
		}

		/// <summary>
		/// The price and type are written to NetClient inside the deferred action, so for a guest
		/// nothing is recorded until the warning popup is confirmed.
		/// </summary>
		public void InAppPurchase_ShopItem(ShopItem shopData)
		{
			this.AskBuyWithConfirmOnGuest(delegate
			{
				this.SetIAPTypeNPrice(IAPManager.IAPType.Ruby, shopData.buy_price_value);
				this.OnProxyBuyEx(IAPManager.IAPType.Ruby, shopData);
			});
		}

		/// <summary>
		/// Chooses the route from the selected character's level. For example, level 99 goes
		/// straight to Proxy_Buy, while level 100 opens the choice popup with the default and
		/// wallet options, plus the card option only for Ruby.
		/// </summary>
		public void OnProxyBuyEx(IAPManager.IAPType itype, ShopItem shopData)
		{
			int nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
			if (nLevel >= 100)
			{
				PayChoice payUI = PayChoice.OpenShopChoiceUI(NGUIExtensions.FindUIRoot());
				payUI.SetEnablePay(PayChoice.PayType.IAPPT_DEFAULT);
				payUI.SetEnablePay(PayChoice.PayType.IAPPT_MOL);
				if (itype == IAPManager.IAPType.Ruby)
				{
					payUI.SetEnablePay(PayChoice.PayType.IAPPT_MOLCARD);
				}
				// The button callback reads payUI.currentBtnType when it is clicked, so the chosen
				// button decides the route, not the state at the time the popup opened.
				payUI.SetButtonCallBack(delegate
				{
					this.OnProxyBuy(payUI.currentBtnType, itype, shopData);
				});
			}
			else
			{
				this.Proxy_Buy(itype, shopData);
			}
		}

		/// <summary>
		/// Maps the chosen pay type to a route. IAPPT_DEFAULT goes to Proxy_Buy, and any type not
		/// listed in the switch does nothing.
		/// </summary>
		public void OnProxyBuy(PayChoice.PayType ptype, IAPManager.IAPType itype, ShopItem shopData)
		{
			if (ptype != PayChoice.PayType.IAPPT_DEFAULT)
			{
				switch (ptype)
				{
				case PayChoice.PayType.IAPPT_MOL:
					this.Proxy_Buy_MOL(itype, shopData);
					return;
				case PayChoice.PayType.IAPPT_MOLCARD:
					this.Proxy_Buy_MOL_Card(itype, shopData);
					return;
				case PayChoice.PayType.IAPPT_PALPAL:
					this.Proxy_Buy_PAYPAL(itype, shopData);
					return;
				case PayChoice.PayType.IAPPT_MYCARD:
					this.Proxy_Buy_MYCARD(itype, shopData);
					return;
				default:
					return;
				}
			}
			else
			{
				this.Proxy_Buy(itype, shopData);
			}
		}

		private void Proxy_Init_MOL()
		{
		}

		/// <summary>
		/// Wallet payment: sends "wallet" together with the aOS MOL billing code.
		/// </summary>
		private void Proxy_Buy_MOL(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.IAP_Buy_MOL(itype, shopData, "wallet", this.m_molAOSCode);
		}

		/// <summary>
		/// Card payment: sends "card" together with the aOS MOL pin billing code.
		/// </summary>
		private void Proxy_Buy_MOL_Card(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.IAP_Buy_MOL(itype, shopData, "card", this.m_molAosPinCode);
		}

		private void Proxy_Init_PAYPAL()
		{
		}

		/// <summary>
		/// The PAYPAL choice runs through the same create-billing-id chain as Proxy_Buy_Paypal_IOS.
		/// </summary>
		private void Proxy_Buy_PAYPAL(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.Proxy_Buy_Paypal_IOS(itype, shopData);
		}

		/// <summary>
		/// Each call creates a new GameObject holding a MycardIABHelp, and _mycard refers to the
		/// newest one; OnCloseMycardURL calls into it.
		/// </summary>
		private void Proxy_Init_MYCARD()
		{
			GameObject gameObject = new GameObject("{MycardIABHelp}");
			this._mycard = gameObject.AddComponent<MycardIABHelp>();
		}

		private void Proxy_Buy_MYCARD(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.IAP_Buy_MyCard(itype, shopData);
		}

		/// <summary>
		/// Packages go through the level-gated payment choice, just like Ruby items.
		/// </summary>
		public void InAppPurchase_Package(ShopItem shopData)
		{
			this.AskBuyWithConfirmOnGuest(delegate
			{
				this.SetIAPTypeNPrice(IAPManager.IAPType.Package, shopData.buy_price_value);
				this.OnProxyBuyEx(IAPManager.IAPType.Package, shopData);
			});
		}

		/// <summary>
		/// Unlike the other two entry points, cheap packages always use Proxy_Buy and never show
		/// the payment-choice popup.
		/// </summary>
		public void InAppPurchase_CheapPackage(ShopItem shopData)
		{
			this.AskBuyWithConfirmOnGuest(delegate
			{
				this.SetIAPTypeNPrice(IAPManager.IAPType.CheapPackage, shopData.buy_price_value);
				this.Proxy_Buy(IAPManager.IAPType.CheapPackage, shopData);
			});
		}

		/// <summary>
		/// Answers through the callback instead of a return value; with the shown IAP_Price_Google
		/// the callback runs before this method returns.
		/// </summary>
		public void InAppPurchase_GetPriceAsync(string productId, int hintValue, Action<string> callback)
		{
			this.Proxy_PriceAsync(productId, hintValue, callback);
		}

		/// <summary>
		/// Loads lazily; if the file is missing or cannot be read, the value stays null and every
		/// later read tries loading again.
		/// </summary>
		public string IAPRawData
		{
			get
			{
				if (this._purchaseRawData == null)
				{
					this._LoadPurchaseData();
				}
				return this._purchaseRawData;
			}
		}

		/// <summary>
		/// Stores the item price and type on the shared NetClient instance, where later billing
		/// steps can read them.
		/// </summary>
		private void SetIAPTypeNPrice(IAPManager.IAPType _eType, int _nItemPrice)
		{
			NetClient.GetInstance().SelectedShopItemPrice = _nItemPrice;
			NetClient.GetInstance().IAPType = _eType;
		}

		/// <summary>
		/// Guest accounts get a two-button warning popup, and the action runs only from its confirm
		/// button. Any other account type runs the action at once.
		/// </summary>
		private void AskBuyWithConfirmOnGuest(PopupControl.ButtonClicked action)
		{
			if (PlatformSupport.PlatformType == PlatformSupport.PlatformCode.PlatformType_Guest)
			{
				PopupControl popupControl = PopupControl.TwoButton(NGUIExtensions.FindUIRoot());
				popupControl.Message = Data.GetString_MSG("STRING_MSG_GUEST_ACCOUNT_WARNING_CHECKOUT");
				popupControl.SetConfirmBtn(action, Data.GetString_UI("STRING_UI_SHOP_BUTTON_001"));
			}
			else
			{
				action();
			}
		}

		/// <summary>
		/// Reads the file, decompresses it, decodes UTF-8 and parses JSON. A missing file, any
		/// exception or a null parse returns false and leaves _purchaseList and _purchaseRawData
		/// unchanged.
		/// </summary>
		private bool _LoadPurchaseData()
		{
			string privatePath = PlatformSupport.GetPrivatePath("purchasedata");
			if (!System.IO.File.Exists(privatePath))
			{
				return false;
			}
			string text;
			JSONObject jSONObject;
			try
			{
				byte[] array = System.IO.File.ReadAllBytes(privatePath);
				array = SimpleCompressor.Unchecked.Decompress(array);
				text = System.Text.Encoding.UTF8.GetString(array);
				jSONObject = JSONObject.Parse(text, -2, false, false);
			}
			catch (Exception)
			{
				return false;
			}
			if (jSONObject == null)
			{
				return false;
			}
			// The list is cleared only after parsing has succeeded, so a corrupt file cannot wipe
			// the purchases already in memory.
			this._purchaseList.Clear();
			for (int i = 0; i < jSONObject.Count; i++)
			{
				this._purchaseList.Add(IAPManager.PurchaseInfo.Unpack(jSONObject[i]));
			}
			this._purchaseRawData = text;
			return true;
		}

		/// <summary>
		/// Does the reverse of _LoadPurchaseData: packs every entry, prints, encodes, compresses
		/// and writes. _purchaseRawData is updated before the write, so it changes even when the
		/// write fails and false is returned.
		/// </summary>
		private bool _StorePurchaseData()
		{
			JSONObject jSONObject = JSONObject.CreateArray();
			for (int i = 0; i < this._purchaseList.Count; i++)
			{
				jSONObject.Put(IAPManager.PurchaseInfo.Pack(this._purchaseList[i]));
			}
			string text = jSONObject.Print(false, false);
			this._purchaseRawData = text;
			try
			{
				byte[] bytes = System.Text.Encoding.UTF8.GetBytes(text);
				bytes = SimpleCompressor.Unchecked.Compress(bytes);
				System.IO.File.WriteAllBytes(PlatformSupport.GetPrivatePath("purchasedata"), bytes);
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// An empty or null id returns the last entry. Otherwise it returns the newest match,
		/// scanning backwards. For example, with entries whose ids are a, b, a, the id "a" returns
		/// the third entry. No match returns null.
		/// </summary>
		private IAPManager.PurchaseInfo GetPurchase(string billing_id)
		{
			IAPManager.PurchaseInfo purchaseInfo = null;
			if (string.IsNullOrEmpty(billing_id))
			{
				if (this._purchaseList.Count > 0)
				{
					purchaseInfo = this._purchaseList[this._purchaseList.Count - 1];
				}
			}
			else
			{
				for (int i = this._purchaseList.Count - 1; i >= 0; i--)
				{
					if (this._purchaseList[i].billing_id == billing_id)
					{
						purchaseInfo = this._purchaseList[i];
						break;
					}
				}
			}
			return purchaseInfo;
		}

		/// <summary>
		/// Updates the entry in place when the id matches, otherwise appends a new one, then
		/// rewrites the file. Because GetPurchase treats an empty id as "last entry", an empty
		/// billing_id overwrites the last entry rather than adding one.
		/// </summary>
		private IAPManager.PurchaseInfo SavePurchase(string billing_id, JSONObject param)
		{
			IAPManager.PurchaseInfo purchaseInfo = this.GetPurchase(billing_id);
			if (purchaseInfo == null)
			{
				purchaseInfo = new IAPManager.PurchaseInfo();
				this._purchaseList.Add(purchaseInfo);
			}
			purchaseInfo.billing_id = billing_id;
			purchaseInfo.param = param;
			this._StorePurchaseData();
			return purchaseInfo;
		}

		/// <summary>
		/// Removes one matching entry and rewrites the file only if something was removed. Returns
		/// the entry, or null when none matched; an empty id targets the last entry.
		/// </summary>
		private IAPManager.PurchaseInfo DeletePurchase(string billing_id)
		{
			IAPManager.PurchaseInfo purchase = this.GetPurchase(billing_id);
			if (purchase != null && this._purchaseList.Remove(purchase))
			{
				this._StorePurchaseData();
			}
			return purchase;
		}

		private void PushToSlot(IAPManager.PurchaseInfo data)
		{
			this._purchaseTempSlot.Add(data);
		}

		/// <summary>
		/// Takes from the end of the list, so the most recent push comes out first. With peek set
		/// it returns that entry without removing it, and on an empty slot it returns null.
		/// </summary>
		private IAPManager.PurchaseInfo PopFromSlot(bool peek = false)
		{
			IAPManager.PurchaseInfo result = null;
			if (this._purchaseTempSlot.Count > 0)
			{
				result = this._purchaseTempSlot[this._purchaseTempSlot.Count - 1];
				if (!peek)
				{
					this._purchaseTempSlot.RemoveAt(this._purchaseTempSlot.Count - 1);
				}
			}
			return result;
		}

		/// <summary>
		/// IndexOf compares references here, since PurchaseInfo does not override Equals, so only
		/// the exact instance held in _purchaseList gets updated and stored. Any other instance
		/// returns false and nothing is written.
		/// </summary>
		private bool SaveIAP(IAPManager.PurchaseInfo param, string billing_id, string billing_token)
		{
			int num = this._purchaseList.IndexOf(param);
			if (num != -1)
			{
				param.param.Put("billing_id", billing_id);
				param.param.Put("billing_token", billing_token);
				return this._StorePurchaseData();
			}
			return false;
		}

		private void InvokeErrorHandler(string msg)
		{
			if (this.onError != null)
			{
				this.onError(msg);
			}
		}

		/// <summary>
		/// The Proxy_ methods are the default-route layer, and each one forwards to the Google
		/// implementation.
		/// </summary>
		private void Proxy_Init()
		{
			this.IAP_Init_Google();
		}

		private void Proxy_Buy(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.IAP_Buy_Google(itype, shopData);
		}

		private void Proxy_PriceAsync(string productId, int hitValue, Action<string> callback)
		{
			this.IAP_Price_Google(productId, hitValue, callback);
		}

		/// <summary>
		/// Loads saved purchases first, then replaces the SDK callback fields; these are
		/// assignments, so any handler set there earlier is dropped.
		/// </summary>
		private void IAP_Init_Google()
		{
			this._LoadPurchaseData();
			SDK.Plugin.GetInstance().onGoogleIABResult = new SDK.SDKCallback(this._GoogleIABCallback);
			SDK.Plugin.GetInstance().onMOLBillingResult = new SDK.SDKCallback(this._MOLBillingCallback);
			SDK.Plugin.GetInstance().onMyCardBillingResult = new SDK.SDKCallback(this._MyCardBillingCallBack);
		}

		/// <summary>
		/// Closes the busy indicator, then dispatches on the "op" field. A missing RESPONSE_CODE
		/// becomes -1, which every handler treats as failure because each one proceeds only on 0.
		/// Empty input and unknown ops are ignored.
		/// </summary>
		private void _GoogleIABCallback(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (String.IsNullOrEmpty(param))
			{
				return;
			}
			JSONObject jSONObject = JSONObject.Parse(param, -2, false, false);
			string @string = jSONObject.GetString("op");
			if (@string != null)
			{
				if (!(@string == "Google_Pay"))
				{
					if (!(@string == "Google_Consume"))
					{
						if (!(@string == "Google_GetSkuDetails"))
						{
							if (!(@string == "Google_GetPurchases"))
							{
								if (@string == "GameBoss_Pay")
								{
									this.OnBuyCompleted_Gameboss(jSONObject.GetString("result"));
								}
							}
							else
							{
								this.OnGetPurchases_Google(jSONObject.OptInt("RESPONSE_CODE", -1), jSONObject["INAPP_PURCHASE_ITEM_LIST"], jSONObject["INAPP_PURCHASE_DATA_LIST"], jSONObject["INAPP_DATA_SIGNATURE_LIST"], jSONObject.OptString("INAPP_CONTINUATION_TOKEN"));
							}
						}
						else
						{
							this.OnSkuDetailsCompleted_Google(jSONObject.OptInt("RESPONSE_CODE", -1), jSONObject["DETAILS_LIST"]);
						}
					}
					else
					{
						this.OnConsumeCompleted_Google(jSONObject.OptInt("RESPONSE_CODE", -1));
					}
				}
				else
				{
					this.OnBuyCompleted_Google(jSONObject.OptInt("RESPONSE_CODE", -1), jSONObject.OptString("INAPP_PURCHASE_DATA"), jSONObject.OptString("INAPP_DATA_SIGNATURE"));
				}
			}
		}

		/// <summary>
		/// Closes the indicator and hands the raw result to OnPayFinish_MOL, which also ignores
		/// empty input.
		/// </summary>
		private void _MOLBillingCallback(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
			this.OnPayFinish_MOL(param);
		}

		private void _MyCardBillingCallBack(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (String.IsNullOrEmpty(param))
			{
				return;
			}
			this.OnPayFinish_MyCard(param);
		}

		/// <summary>
		/// hintValue is in hundredths. With no stored price, or an empty one, 14900 is formatted as
		/// "[NT$ 149.00]", using the current culture's decimal separator. Otherwise the stored
		/// price string is passed through unchanged.
		/// </summary>
		private void IAP_Price_Google(string productId, int hintValue, Action<string> callback)
		{
			string text;
			if (!this._googlePriceList.TryGetValue(productId, out text))
			{
				callback(string.Format("[NT$ {0:f}]", (float)hintValue / 100f));
			}
			else if (text == null || text == string.Empty)
			{
				callback(string.Format("[NT$ {0:f}]", (float)hintValue / 100f));
			}
			else
			{
				callback(text);
			}
		}

		/// <summary>
		/// On response 0, fills the price map, with later products overwriting earlier ones that
		/// have the same id. It then copies and clears the pending callbacks before invoking them,
		/// so callbacks that queue new requests are neither lost nor run twice. On any other code
		/// the pending callbacks are kept.
		/// </summary>
		private void OnSkuDetailsCompleted_Google(int responseCode, JSONObject detailsList)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (responseCode != 0)
			{
				return;
			}
			for (int i = 0; i < detailsList.Count; i++)
			{
				JSONObject jSONObject = detailsList[i];
				string @string = jSONObject.GetString("productId");
				string string2 = jSONObject.GetString("price");
				this._googlePriceList[@string] = string2;
			}
			List<IAPManager.PriceCallback> list = new List<IAPManager.PriceCallback>(this._priceAsyncCallbacks);
			this._priceAsyncCallbacks.Clear();
			for (int j = 0; j < list.Count; j++)
			{
				string obj;
				if (this._googlePriceList.TryGetValue(list[j].productId, out obj))
				{
					list[j].callback(obj);
				}
				else
				{
					list[j].callback("[USD {???}");
				}
			}
		}

		/// <summary>
		/// Recovers purchases left unfinished. Each entry is its own JSON string, and only
		/// purchaseState 0 is resent, with developerPayload used as the billing id. A non-empty
		/// continuation token requests the next page, whose result comes back through the same
		/// callback.
		/// </summary>
		private void OnGetPurchases_Google(int responseCode, JSONObject purchaseItemList, JSONObject purchaseDataList, JSONObject dataSignatureList, string continuationToken)
		{
			if (responseCode != 0)
			{
				return;
			}
			for (int i = 0; i < purchaseDataList.Count; i++)
			{
				JSONObject jSONObject = JSONObject.Parse(purchaseDataList.GetString(i), -2, false, false);
				string text = jSONObject.OptString("developerPayload");
				string text2 = jSONObject.OptString("purchaseToken");
				int num = jSONObject.OptInt("purchaseState", -1);
				if (num == 0)
				{
					this.SendPurchaseInfo_Google(text, text2);
				}
			}
			if (!string.IsNullOrEmpty(continuationToken))
			{
				SDK.Plugin.GetInstance().Google_GetPurchases(continuationToken);
			}
		}

		/// <summary>
		/// Starts the default route by asking the server for a billing id;
		/// RespondCreateBillingId_Google continues from there.
		/// </summary>
		private void IAP_Buy_Google(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_Google), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, eBillingType.Global_aOS_Google);
		}

		/// <summary>
		/// Saves the pending purchase, with an empty token, before starting the SDK payment. A
		/// later purchase result or OnGetPurchases_Google can then find it by billing id, even if
		/// the app restarts in between.
		/// </summary>
		private void RespondCreateBillingId_Google(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string product_id = iAPShopItem.shopData.product_id;
			string text = data.result.OptString("billingid");
			int buy_price_value = iAPShopItem.shopData.buy_price_value;
			string itemName = iAPShopItem.shopData.itemName;
			int initialServerGroupID = NetClient.GetInstance().InitialServerGroupID;
			string myName = GAME.GetInstance().GetMyName();
			int nLevel = GAME.GetInstance().getSelectedCharacterInfo().nLevel;
			JSONObject param = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, eBillingType.Global_aOS_Google, text, string.Empty);
			this.SavePurchase(text, param);
			GAME.GetInstance().OpenIndicator(0);
			Debug.LogError("Google_Pay product_id:" + product_id + " billing_id:" + text + "price" + buy_price_value + "groupId" + initialServerGroupID + "roleName" + myName + "iLevel" + nLevel + "productName" + itemName);
			SDK.Plugin.GetInstance().Google_Pay(product_id, text, buy_price_value, initialServerGroupID, myName, nLevel, itemName);
		}

		/// <summary>
		/// Only response 0 is handled; the purchase JSON supplies the billing id, through
		/// developerPayload, and the token that the server post needs.
		/// </summary>
		private void OnBuyCompleted_Google(int responseCode, string purchaseData, string dataSignature)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (responseCode != 0)
			{
				return;
			}
			JSONObject jSONObject = JSONObject.Parse(purchaseData, -2, false, false);
			string text = jSONObject.OptString("developerPayload");
			string text2 = jSONObject.OptString("purchaseToken");
			this.SendPurchaseInfo_Google(text, text2);
		}

		/// <summary>
		/// Only the exact text "success" counts. It is reported through a locally built
		/// scBillingResult with Result 0 for the current account.
		/// </summary>
		private void OnBuyCompleted_Gameboss(string result)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (String.IsNullOrEmpty(result))
			{
				return;
			}
			if (result.Equals("success"))
			{
				Debug.LogError("OnBuyCompleted_Gameboss: success");
				scBillingResult scBillingResult = new scBillingResult();
				scBillingResult.Result = 0u;
				scBillingResult.AID = GAME.CurrentAID;
				NetClient.GetInstance().OnScBillingResult(scBillingResult);
			}
		}

		/// <summary>
		/// When no pending entry matches, the purchase is consumed right away and nothing is posted
		/// to the server. Otherwise the token is stored and saved before the post, so a retry after
		/// a restart still has it. The request runs in the background.
		/// </summary>
		private bool SendPurchaseInfo_Google(string billing_id, string billing_token)
		{
			IAPManager.PurchaseInfo purchase = this.GetPurchase(billing_id);
			if (purchase == null)
			{
				SDK.Plugin.GetInstance().Google_Consume(billing_token);
				return false;
			}
			purchase.param.Put("billing_token", billing_token);
			this.SavePurchase(billing_id, purchase.param);
			GAME.GetInstance().OpenIndicator(0);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				background = true,
				handler = new HttpManager.WebHandler(this.RespondBuyShopItem_Google),
				param = purchase.param
			});
			return true;
		}

		/// <summary>
		/// On POST_DATA_ERROR the retry popup is shown and the pending entry is kept. Otherwise the
		/// entry leaves the file and moves to the slot, where OnConsumeCompleted_Google picks it
		/// up. If no entry matched, a null is pushed, and the later pop sends no charge.
		/// </summary>
		private void RespondBuyShopItem_Google(WebRequest data)
		{
			if (data.resultcode == HTTP.ERRORCODE.POST_DATA_ERROR)
			{
				HttpManager.GetInstance().ShowRetryPopup(true);
				return;
			}
			GAME.GetInstance().CloseIndicator(true);
			string @string = data.param.GetString("billing_id");
			string string2 = data.param.GetString("billing_token");
			this.PushToSlot(this.DeletePurchase(@string));
			GAME.GetInstance().OpenIndicator(0);
			SDK.Plugin.GetInstance().Google_Consume(string2);
		}

		/// <summary>
		/// Pops the newest slot entry and sends the billing charge with its id and stored token. A
		/// failed consume leaves the slot untouched.
		/// </summary>
		private void OnConsumeCompleted_Google(int responseCode)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (responseCode != 0)
			{
				return;
			}
			IAPManager.PurchaseInfo purchaseInfo = this.PopFromSlot(false);
			if (purchaseInfo != null)
			{
				string billing_id = purchaseInfo.billing_id;
				string @string = purchaseInfo.param.GetString("billing_token");
				NetClient.GetInstance().SendDORVAFENBillingCharge(eBillingType.Global_aOS_Google, billing_id, @string);
			}
		}

		/// <summary>
		/// Chooses the id key by type, with any unlisted type treated like Ruby. The type and item
		/// travel in userdata, so the handler can rebuild the purchase parameters from the
		/// response.
		/// </summary>
		private void RequestCreateBillingId(HttpManager.WebHandler handler, IAPManager.IAPType itype, ShopItem shopData, long aid, SHOP_TYPE shoptype, eBillingType billing_type)
		{
			string name;
			int value;
			switch (itype)
			{
			case IAPManager.IAPType.Ruby:
				name = "shop_item_id";
				value = shopData.shop_item_id;
				break;
			case IAPManager.IAPType.Package:
			case IAPManager.IAPType.CheapPackage:
				name = "package_id";
				value = shopData.package_id;
				break;
			default:
				name = "shop_item_id";
				value = shopData.shop_item_id;
				break;
			}
			GAME.GetInstance().OpenIndicator(0);
			logger.info("==================== idkey = " + name + "   idvalue = " + value);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = handler,
				userdata = new IAPManager.IAPShopItem
				{
					iapType = itype,
					shopData = shopData
				},
				param = JSONObject.CreateObject().Put("op", "create_billing_id").Put("aid", aid).Put(name, value).Put("shoptype", (int)shoptype).Put("billing_type", (int)billing_type).Put("product_id", shopData.product_id)
			});
		}

		/// <summary>
		/// Builds the body posted to the shop URL. The op and id key depend on the type, and Ruby
		/// also sends shoptype 0. An IAPType outside the three cases gets no op or id, only the
		/// common fields appended at the end.
		/// </summary>
		private static JSONObject BuildPurchaseParam(IAPManager.IAPType itype, ShopItem shopData, eBillingType billing_type, string billing_id, string billing_token)
		{
			JSONObject jSONObject = JSONObject.CreateObject();
			switch (itype)
			{
			case IAPManager.IAPType.Ruby:
				jSONObject.Put("op", "buy_billing_cash");
				jSONObject.Put("shop_item_id", shopData.shop_item_id);
				jSONObject.Put("shoptype", 0);
				break;
			case IAPManager.IAPType.Package:
				jSONObject.Put("op", "buy_package");
				jSONObject.Put("package_id", shopData.package_id);
				break;
			case IAPManager.IAPType.CheapPackage:
				jSONObject.Put("op", "buy_cheap_package");
				jSONObject.Put("package_id", shopData.package_id);
				break;
			}
			return jSONObject.Put("aid", GAME.CurrentAID).Put("cid", GAME.GetInstance().getSelectedCharacterInfo().nCID).Put("billing_uid", GAME.GetInstance().Login_accToken).Put("billing_type", (int)billing_type).Put("billing_id", billing_id).Put("product_id", shopData.product_id).Put("billing_token", billing_token);
		}

		/// <summary>
		/// Asks for no billing id. Instead it passes the SDK a dash-joined string: server host,
		/// port, account id, character id, product id, type number and the last decimal digit of
		/// the billing type. For example, host h, port 8080, aid 5, cid 7, product p1, Ruby and a
		/// code ending in 3 give "h-8080-5-7-p1-0-3".
		/// </summary>
		public void IAP_Buy_MOL(IAPManager.IAPType itype, ShopItem shopData, string type, eBillingType eosType = eBillingType.Global_aOS_MOL)
		{
			int buy_price_value = shopData.buy_price_value;
			string text = shopData.desciption;
			if (text == null)
			{
				text = string.Empty;
			}
			string param;
			int num;
			CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.WebServer, out param, out num);
			string param_ = string.Format("{0}-{1}-{2}-{3}-{4}-{5}-{6}", new object[]
			{
				param,
				num,
				GAME.CurrentAID,
				GAME.GetInstance().getSelectedCharacterInfo().nCID,
				shopData.product_id,
				(int)itype,
				(int)eosType % 10
			});
			SDK.Plugin.GetInstance().MOL_Pay(buy_price_value, text, param_, type);
		}

		/// <summary>
		/// Any result containing "success" anywhere is reported as a successful billing result for
		/// the current account.
		/// </summary>
		private void OnPayFinish_MOL(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (String.IsNullOrEmpty(param))
			{
				return;
			}
			if (param.Contains("success"))
			{
				scBillingResult scBillingResult = new scBillingResult();
				scBillingResult.Result = 0u;
				scBillingResult.AID = GAME.CurrentAID;
				NetClient.GetInstance().OnScBillingResult(scBillingResult);
			}
		}

		public void IAP_Buy_MyCard(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_Mycard), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, eBillingType.Global_aOS_MyCard);
		}

		/// <summary>
		/// Saves the new purchase and pushes it to the slot before the follow-up shop request goes
		/// out.
		/// </summary>
		private void RespondCreateBillingId_Mycard(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string text = data.result.OptString("billingid");
			JSONObject jSONObject = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, eBillingType.Global_aOS_MyCard, text, string.Empty);
			this.PushToSlot(this.SavePurchase(text, jSONObject));
			GAME.GetInstance().OpenIndicator(0);
			this.IAP_Mycard_Android(iAPShopItem.iapType, iAPShopItem.shopData, text, jSONObject);
		}

		/// <summary>
		/// Sends its own body instead of the saved param. The token is a local time stamp in
		/// MMdd_HHmmss.fff form, and the web server's ip and port are added, split by ParseIPPort.
		/// </summary>
		private void IAP_Mycard_Android(IAPManager.IAPType itype, ShopItem shopData, string billingID, JSONObject payResult)
		{
			string @string = payResult.GetString("product_id");
			string text = payResult.GetString("billing_token");
			text = System.DateTime.Now.ToString("MMdd_HHmmss.fff");
			JSONObject jSONObject = JSONObject.CreateObject();
			jSONObject.Put("op", "buy_billing_cash");
			jSONObject.Put("aid", GAME.CurrentAID);
			jSONObject.Put("cid", GAME.GetInstance().getSelectedCharacterInfo().nCID);
			jSONObject.Put("billing_type", 22003);
			jSONObject.Put("billing_id", billingID);
			jSONObject.Put("product_id", @string);
			jSONObject.Put("billing_token", text);
			jSONObject.Put("billing_uid", GAME.GetInstance().Login_accToken);
			jSONObject.Put("shop_item_id", shopData.shop_item_id);
			string param;
			int num;
			CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.WebServer, out param, out num);
			jSONObject.Put("ip", param);
			jSONObject.Put("port", num);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = new HttpManager.WebHandler(this.RespondShopBuy_Mycard_Android),
				param = jSONObject
			});
		}

		/// <summary>
		/// Starts the SDK payment only when both the billing id it sent and the returned authcode
		/// are non-empty. Otherwise it just closes the indicator.
		/// </summary>
		private void RespondShopBuy_Mycard_Android(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				GAME.GetInstance().CloseIndicator(true);
				return;
			}
			string @string = data.param.OptString("billing_id");
			string string2 = data.result.OptString("authcode");
			if (string.IsNullOrEmpty(string2) || string.IsNullOrEmpty(@string))
			{
				GAME.GetInstance().CloseIndicator(true);
				return;
			}
			SDK.Plugin.GetInstance().MyCard_Pay(@string, string2);
		}

		/// <summary>
		/// Expects fields separated by ';', with the billing id at index 1 and the token at index
		/// 2. For example, "success;B1;T1" sends the charge for B1 with token T1.
		/// </summary>
		private void OnPayFinish_MyCard(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (String.IsNullOrEmpty(param))
			{
				return;
			}
			if (param.Contains("success"))
			{
				string[] array = param.Split(new char[]
				{
					';'
				});
				NetClient.GetInstance().SendDORVAFENBillingCharge(eBillingType.Global_iOS_MyCard, array[1], array[2]);
			}
		}

		public void IAP_Buy_PayPal(IAPManager.IAPType itype, ShopItem shopData)
		{
		}

		private void OnPayFinish_PayPal(string param)
		{
			GAME.GetInstance().CloseIndicator(true);
		}

		private void selfInit()
		{
		}

		/// <summary>
		/// This chain runs: create a billing id, save it with a "mol_" time stamp token, post that
		/// saved param unchanged, then on success send the charge and drop the pending entry.
		/// </summary>
		private void Proxy_Buy_MOL_IOS(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_MOL_IOS), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, this.m_molIosCode);
		}

		private void RespondCreateBillingId_MOL_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string text = data.result.OptString("billingid");
			string text2 = System.DateTime.Now.ToString("mol_yyyyMMdd_HHmmss.fff");
			JSONObject jSONObject = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, this.m_molIosCode, text, text2);
			this.PushToSlot(this.SavePurchase(text, jSONObject));
			GAME.GetInstance().OpenIndicator(0);
			this.IAP_MOL_IOS(iAPShopItem.iapType, iAPShopItem.shopData, text, jSONObject);
		}

		private void IAP_MOL_IOS(IAPManager.IAPType itype, ShopItem shopData, string billingID, JSONObject payparam)
		{
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = new HttpManager.WebHandler(this.RespondShopBuy_MOL_IOS),
				param = payparam
			});
		}

		/// <summary>
		/// Only failCode 2 pops the slot and deletes that purchase from the saved list; any other
		/// code leaves both in place.
		/// </summary>
		public void OnTransactionCompleteFail_MOL_IOS(int failCode)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (failCode == 2)
			{
				IAPManager.PurchaseInfo purchaseInfo = this.PopFromSlot(false);
				if (purchaseInfo != null)
				{
					this.DeletePurchase(purchaseInfo.billing_id);
				}
			}
		}

		/// <summary>
		/// The id and token come from the params that were sent, not from the server result, so
		/// they match what was saved.
		/// </summary>
		private void RespondShopBuy_MOL_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			string @string = data.param.OptString("billing_id");
			string string2 = data.param.OptString("billing_token");
			NetClient.GetInstance().SendDORVAFENBillingCharge(this.m_molIosCode, @string, string2);
			this.DeletePurchase(@string);
		}

		/// <summary>
		/// Cuts off anything after the last '}', so "{...}xx" becomes "{...}". If '}' is missing or
		/// sits at index 0, the text is left as it is. It then opens paymentUrl in a web view.
		/// </summary>
		public void OnGetMolPaymentURL(int billingtype, string jsondatastr)
		{
			int num = jsondatastr.LastIndexOf('}');
			if (0 < num)
			{
				jsondatastr = jsondatastr.Substring(0, num + 1);
			}
			Debug.LogError("MOL返回的DATA" + jsondatastr);
			JSONObject jSONObject = new JSONObject(jsondatastr, -2, false, false);
			string @string = jSONObject.GetString("paymentUrl");
			OptionControl.OpenWeb(NGUIExtensions.FindUIRoot(), @string, new WebViewObjCtrl.OnCloseCallback(this.OnClosePaymentURL), null);
		}

		/// <summary>
		/// Ignores param and reports Result 0 for the current account whenever the payment page
		/// closes.
		/// </summary>
		public void OnClosePaymentURL(JSONObject param)
		{
			scBillingResult scBillingResult = new scBillingResult();
			scBillingResult.Result = 0u;
			scBillingResult.AID = GAME.CurrentAID;
			NetClient.GetInstance().OnScBillingResult(scBillingResult);
		}

		/// <summary>
		/// The card route accepts only Ruby items; any other type returns without a request.
		/// </summary>
		private void Proxy_Buy_MOLCARD_IOS(IAPManager.IAPType itype, ShopItem shopData)
		{
			if (itype != IAPManager.IAPType.Ruby)
			{
				return;
			}
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_MOLCARD_IOS), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, this.m_molIosPinCode);
		}

		private void RespondCreateBillingId_MOLCARD_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string text = data.result.OptString("billingid");
			JSONObject jSONObject = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, this.m_molIosPinCode, text, string.Empty);
			this.PushToSlot(this.SavePurchase(text, jSONObject));
			GAME.GetInstance().OpenIndicator(0);
			this.IAP_MOL_MOLCARD(iAPShopItem.iapType, iAPShopItem.shopData, text, jSONObject);
		}

		/// <summary>
		/// Like IAP_Mycard_IOS, but without ip and port, and with a "mol_" prefixed time stamp as
		/// the token.
		/// </summary>
		private void IAP_MOL_MOLCARD(IAPManager.IAPType itype, ShopItem shopData, string billingID, JSONObject payResult)
		{
			string @string = payResult.GetString("product_id");
			string text = payResult.GetString("billing_token");
			text = System.DateTime.Now.ToString("mol_yyyyMMdd_HHmmss.fff");
			JSONObject jSONObject = JSONObject.CreateObject();
			jSONObject.Put("op", "buy_billing_cash");
			jSONObject.Put("aid", GAME.CurrentAID);
			jSONObject.Put("cid", GAME.GetInstance().getSelectedCharacterInfo().nCID);
			jSONObject.Put("billing_type", (int)this.m_molIosPinCode);
			jSONObject.Put("billing_id", billingID);
			jSONObject.Put("product_id", @string);
			jSONObject.Put("billing_token", text);
			jSONObject.Put("billing_uid", GAME.GetInstance().Login_accToken);
			jSONObject.Put("shop_item_id", shopData.shop_item_id);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = new HttpManager.WebHandler(this.RespondShopBuy_MOLCARD_IOS),
				param = jSONObject
			});
		}

		/// <summary>
		/// Same rule as the MOL failure handler: only failCode 2 removes the newest slot entry and
		/// its saved purchase.
		/// </summary>
		public void OnTransactionCompleteFail_MOLCARD_IOS(int failCode)
		{
			GAME.GetInstance().CloseIndicator(true);
			if (failCode == 2)
			{
				IAPManager.PurchaseInfo purchaseInfo = this.PopFromSlot(false);
				if (purchaseInfo != null)
				{
					this.DeletePurchase(purchaseInfo.billing_id);
				}
			}
		}

		/// <summary>
		/// Sends the charge with the pin billing code and the id and token it sent, then removes
		/// the pending entry.
		/// </summary>
		private void RespondShopBuy_MOLCARD_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			string @string = data.param.OptString("billing_id");
			string string2 = data.param.OptString("billing_token");
			NetClient.GetInstance().SendDORVAFENBillingCharge(this.m_molIosPinCode, @string, string2);
			this.DeletePurchase(@string);
		}

		private void Proxy_Buy_Mycard_IOS(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_Mycard_IOS), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, this.m_mycardIosCode);
		}

		/// <summary>
		/// Saves and pushes the purchase, then sends the follow-up request that returns the
		/// authcode.
		/// </summary>
		private void RespondCreateBillingId_Mycard_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string text = data.result.OptString("billingid");
			JSONObject jSONObject = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, this.m_mycardIosCode, text, string.Empty);
			this.PushToSlot(this.SavePurchase(text, jSONObject));
			GAME.GetInstance().OpenIndicator(0);
			this.IAP_Mycard_IOS(iAPShopItem.iapType, iAPShopItem.shopData, text, jSONObject);
		}

		/// <summary>
		/// The token is a local MMdd_HHmmss.fff time stamp, and ip and port come from ParseIPPort,
		/// as in IAP_Mycard_Android.
		/// </summary>
		private void IAP_Mycard_IOS(IAPManager.IAPType itype, ShopItem shopData, string billingID, JSONObject payResult)
		{
			string @string = payResult.GetString("product_id");
			string text = payResult.GetString("billing_token");
			text = System.DateTime.Now.ToString("MMdd_HHmmss.fff");
			JSONObject jSONObject = JSONObject.CreateObject();
			jSONObject.Put("op", "buy_billing_cash");
			jSONObject.Put("aid", GAME.CurrentAID);
			jSONObject.Put("cid", GAME.GetInstance().getSelectedCharacterInfo().nCID);
			jSONObject.Put("billing_type", (int)this.m_mycardIosCode);
			jSONObject.Put("billing_id", billingID);
			jSONObject.Put("product_id", @string);
			jSONObject.Put("billing_token", text);
			jSONObject.Put("billing_uid", GAME.GetInstance().Login_accToken);
			jSONObject.Put("shop_item_id", shopData.shop_item_id);
			string param;
			int num;
			CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.WebServer, out param, out num);
			jSONObject.Put("ip", param);
			jSONObject.Put("port", num);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = new HttpManager.WebHandler(this.RespondShopBuy_Mycard_IOS),
				param = jSONObject
			});
		}

		/// <summary>
		/// A non-empty authcode is appended to the base URL chosen by bMycardTest. The id, token
		/// and authcode travel with the web view, so the close callback gets them back.
		/// </summary>
		private void RespondShopBuy_Mycard_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			string @string = data.param.OptString("billing_id");
			string string2 = data.param.OptString("billing_token");
			string string3 = data.result.OptString("authcode");
			if (string3 != string.Empty)
			{
				string url;
				if (this.bMycardTest)
				{
					url = this.testWebMycard + string3;
				}
				else
				{
					url = this.productionWebMycard + string3;
				}
				JSONObject jSONObject = new JSONObject();
				jSONObject.Put("billing_id", @string);
				jSONObject.Put("billing_token", string2);
				jSONObject.Put("authcode", string3);
				OptionControl.OpenWeb(NGUIExtensions.FindUIRoot(), url, new WebViewObjCtrl.OnCloseCallback(this.OnCloseMycardURL), jSONObject);
				this.OnCloseMycardURL(jSONObject);
			}
		}

		/// <summary>
		/// Passes the values to the helper with the iOS MyCard code, then removes the pending entry
		/// by its billing id.
		/// </summary>
		public void OnCloseMycardURL(JSONObject param)
		{
			this._mycard.OnCloseMycardURL(param, this.m_mycardIosCode);
			string @string = param.OptString("billing_id");
			this.DeletePurchase(@string);
		}

		private void Proxy_Buy_Paypal_IOS(IAPManager.IAPType itype, ShopItem shopData)
		{
			this.RequestCreateBillingId(new HttpManager.WebHandler(this.RespondCreateBillingId_Paypal_IOS), itype, shopData, GAME.CurrentAID, SHOP_TYPE.SHOP_BILLING, this.m_paypalIosCode);
		}

		/// <summary>
		/// Saves and pushes the purchase, then requests the authcode, with the same structure as
		/// the MyCard iOS chain.
		/// </summary>
		private void RespondCreateBillingId_Paypal_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			IAPManager.IAPShopItem iAPShopItem = (IAPManager.IAPShopItem)data.userdata;
			string text = data.result.OptString("billingid");
			JSONObject jSONObject = IAPManager.BuildPurchaseParam(iAPShopItem.iapType, iAPShopItem.shopData, this.m_paypalIosCode, text, string.Empty);
			this.PushToSlot(this.SavePurchase(text, jSONObject));
			GAME.GetInstance().OpenIndicator(0);
			this.IAP_Paypal_IOS(iAPShopItem.iapType, iAPShopItem.shopData, text, jSONObject);
		}

		private void IAP_Paypal_IOS(IAPManager.IAPType itype, ShopItem shopData, string billingID, JSONObject payResult)
		{
			string @string = payResult.GetString("product_id");
			string text = payResult.GetString("billing_token");
			text = System.DateTime.Now.ToString("MMdd_HHmmss.fff");
			JSONObject jSONObject = JSONObject.CreateObject();
			jSONObject.Put("op", "buy_billing_cash");
			jSONObject.Put("aid", GAME.CurrentAID);
			jSONObject.Put("cid", GAME.GetInstance().getSelectedCharacterInfo().nCID);
			jSONObject.Put("billing_type", (int)this.m_paypalIosCode);
			jSONObject.Put("billing_id", billingID);
			jSONObject.Put("product_id", @string);
			jSONObject.Put("billing_token", text);
			jSONObject.Put("billing_uid", GAME.GetInstance().Login_accToken);
			jSONObject.Put("shop_item_id", shopData.shop_item_id);
			string param;
			int num;
			CALRERO_Util.ParseIPPort(GAME.GetInstance().Server.WebServer, out param, out num);
			jSONObject.Put("ip", param);
			jSONObject.Put("port", num);
			HttpManager.GetInstance().send2(new WebRequest
			{
				url = HTTP.URL.REQUEST_SHOP,
				handler = new HttpManager.WebHandler(this.RespondShopBuy_Paypal_IOS),
				param = jSONObject
			});
		}

		/// <summary>
		/// Builds the payment URL from the base chosen by bPaypalTest plus the authcode, and does
		/// nothing when the authcode is empty.
		/// </summary>
		private void RespondShopBuy_Paypal_IOS(WebRequest data)
		{
			if (HttpErrorManager.CheckErrorAndFinishUI(data))
			{
				return;
			}
			string @string = data.param.OptString("billing_id");
			string string2 = data.param.OptString("billing_token");
			string string3 = data.result.OptString("authcode");
			if (string3 != string.Empty)
			{
				string url;
				if (this.bPaypalTest)
				{
					url = this.testWebPaypal + string3;
				}
				else
				{
					url = this.productionWebPaypal + string3;
				}
				JSONObject jSONObject = new JSONObject();
				jSONObject.Put("billing_id", @string);
				jSONObject.Put("billing_token", string2);
				jSONObject.Put("authcode", string3);
				OptionControl.OpenWeb(NGUIExtensions.FindUIRoot(), url, new WebViewObjCtrl.OnCloseCallback(this.OnClosePaypalURL), jSONObject);
				this.OnClosePaypalURL(jSONObject);
			}
		}

		/// <summary>
		/// Removes the pending entry named by the billing id in param; an empty id removes the last
		/// entry.
		/// </summary>
		public void OnClosePaypalURL(JSONObject param)
		{
			string @string = param.OptString("billing_id");
			this.DeletePurchase(@string);
		}
	}
}
