/*
 * Implements ISDKPlugin for a build without platform services. Most hooks do nothing. Sign-in
 * requests open PlatformSupport.ShowFakeLogin with the current onLoginFinished, and billing and
 * update requests answer at once through the matching callback property. Callers reach one shared
 * instance through GetInstance, set the callback properties they need, then call the request
 * methods. Answers run synchronously inside the request call, so a callback set afterwards misses
 * them.
 */
using System.Net.NetworkInformation;
using CALRERO;
using UnityEngine;

namespace SDK
{
	/// <summary>
	/// ISDKPlugin for this desktop build. Stand-ins: every sign-in goes to the game's own dev login
	/// (PlatformSupport.ShowFakeLogin); billing answers that nothing was paid; ads, pushes, sharing,
	/// security and statistics do nothing, as no such service is here.
	/// </summary>
	public class Plugin : ISDKPlugin
	{
		private static Plugin _instance;

		/// <summary>
		/// Builds the instance on the first call and returns that same object afterwards. The
		/// implicit public constructor means new Plugin() elsewhere would give a separate instance
		/// with its own callbacks.
		/// </summary>
		public static Plugin GetInstance()
		{
			return _instance ?? (_instance = new Plugin());
		}

		public SDKCallback onLoginFinished { get; set; }
		public SDKCallback onGetOrderNo { get; set; }
		public SDKCallback onPayFinished { get; set; }
		public SDKCallback onAppUpdateFinished { get; set; }
		public SDKCallback onGoogleIABResult { get; set; }
		public SDKCallback onChangePlatformType { get; set; }
		public SDKCallback onMOLBillingResult { get; set; }
		public SDKCallback onMyCardBillingResult { get; set; }
		public SDKCallback onPayPalBillingResult { get; set; }

		/// <summary>
		/// Invokes the callback with param when one is set; with no callback the answer is dropped
		/// without error.
		/// </summary>
		static void Answer(SDKCallback callback, string param)
		{
			if (callback != null)
				callback(param);
		}

		public void Init() { }
		public void Security_Init() { }
		public void Security_Check() { }

		public string GetMetaData(string key)
		{
			// Every key reads as empty, so callers never get a meta data value.
			return string.Empty;
		}

		/// <summary>
		/// There is no store update: answers at once that none is needed.
		/// </summary>
		public void MobileSDK_AppUpdate(string baseaddr)
		{
			Answer(onAppUpdateFinished, string.Empty);
		}

		public void MobileSDK_RegisterAccount() { }
		public void MobileSDK_DataWarehouse() { }
		public void MobileSDK_GameStart() { }
		public void MobileSDK_GameEnd() { }
		public void MobileSDK_CustomEvent(string eventID) { }
		public void MobileSDK_LogInit() { }
		public void MobileSDK_LogStart() { }
		public void MobileSDK_LogLoadResource() { }
		public void MobileSDK_LogActivation() { }
		public void MobileSDK_LogCreateRole() { }
		public void MobileSDK_LogLogin() { }
		public void MobileSDK_LogLoginAgain() { }
		public void MobileSDK_LogOffLine() { }
		public void MobileSDK_LogLogout() { }
		public void MobileSDK_LogCustomEvent() { }

		/// <summary>
		/// The hardware address of the first network interface that has one.
		/// </summary>
		public string MobileSDK_DeviceAddress()
		{
			// PhysicalAddress.ToString gives the bytes as hex digits with no separators, so an
			// interface without a hardware address yields an empty string and is passed over.
			foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
			{
				string address = nic.GetPhysicalAddress().ToString();
				if (!string.IsNullOrEmpty(address))
					return address;
			}
			// Reached when no interface has an address, including when the system lists none.
			return string.Empty;
		}

		public void MobileSDK_LocalPush(int id, int dayOfWeek, int hour, int minute, string message) { }
		public void Baidu_Event(string eventLog, string eventLabel) { }
		public void SetServerID(string serverID, long snailAccID) { }
		public void SetAccountName(string accountName) { }
		public void MobileSDK_ShowAD() { }

		public void CopyToClipboard(string text)
		{
			GUIUtility.systemCopyBuffer = text;
		}

		/// <summary>
		/// Signs in for the new platform; the result reaches onLoginFinished, which hands it on.
		/// </summary>
		public void ChangePlatformType(int newPlatformType)
		{
			// The delegate is read at this call, so onLoginFinished must be set before any
			// sign-in; the guest, Google and Facebook sign-ins take this same path.
			PlatformSupport.ShowFakeLogin(onLoginFinished);
		}

		public void Guest_Login()
		{
			PlatformSupport.ShowFakeLogin(onLoginFinished);
		}

		public void Google_Login()
		{
			PlatformSupport.ShowFakeLogin(onLoginFinished);
		}

		public void Google_Logout(bool disconnect) { }

		public void Facebook_Login()
		{
			PlatformSupport.ShowFakeLogin(onLoginFinished);
		}

		public void Facebook_Logout(bool disconnect) { }
		public void ShareToFB() { }
		public void InviteFBFriend() { }

		public string sdCardPathAos(string fileName)
		{
			// fileName is passed on unchanged to PlatformSupport.GetPrivatePath.
			return PlatformSupport.GetPrivatePath(fileName);
		}

		public void Gb_TjEnterGame(int severID, string roleName, int roleLevel) { }

		public void Google_Pay(string productId, string payload, int price, int groupId, string roleName, int iLevel, string productName)
		{
			// The Google billing answers are JSON text tagged with "op", so one onGoogleIABResult
			// handler can tell which request each answers.
			Answer(onGoogleIABResult, "{\"op\":\"Google_Pay\",\"RESPONSE_CODE\":1}");
		}

		public void Google_Consume(string purchaseToken)
		{
			Answer(onGoogleIABResult, "{\"op\":\"Google_Consume\",\"RESPONSE_CODE\":1}");
		}

		public void Google_GetSkuDetails(string productIdArrayInJSON)
		{
			Answer(onGoogleIABResult, "{\"op\":\"Google_GetSkuDetails\",\"RESPONSE_CODE\":1}");
		}

		public void Google_GetPurchases(string continuationToken)
		{
			// The purchase query reports code 0 with empty item, data and signature lists, so
			// there is nothing to restore or consume.
			Answer(onGoogleIABResult, "{\"op\":\"Google_GetPurchases\",\"RESPONSE_CODE\":0,\"INAPP_PURCHASE_ITEM_LIST\":[],\"INAPP_PURCHASE_DATA_LIST\":[],\"INAPP_DATA_SIGNATURE_LIST\":[]}");
		}

		public void MOL_Pay(int amount, string description, string customid, string type)
		{
			// MOL, MyCard and PayPal each answer their own callback with an empty string.
			Answer(onMOLBillingResult, string.Empty);
		}

		public void GameBoss_Pay(string goodsId, string roleLevel, string roleName, string serverCode, string state)
		{
			// This answer also goes to onGoogleIABResult, carrying an empty "result" field instead
			// of a response code.
			Answer(onGoogleIABResult, "{\"op\":\"GameBoss_Pay\",\"result\":\"\"}");
		}

		public void MyCard_Pay(string bllingID, string AuthCode)
		{
			Answer(onMyCardBillingResult, string.Empty);
		}

		public void PayPal_Pay()
		{
			Answer(onPayPalBillingResult, string.Empty);
		}

		public void Statistic_Event_Login(string userID) { }
		public void Statistic_Event_Purchase(string item, int price, string channel, string userID) { }
	}
}
