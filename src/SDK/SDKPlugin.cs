/*
 * Declares the contract between the game and a native platform plugin. It pairs methods the game
 * calls for login, payment, analytics logging, local push and sharing with settable callbacks
 * through which results come back. Every callback has the same one-string signature, so whatever a
 * result carries travels as text that the receiver must parse.
 */
namespace SDK
{
	/// <summary>
	/// The single string argument is the only payload, so the plugin has to encode any structured
	/// result into it.
	/// </summary>
	public delegate void SDKCallback(string param);

	interface ISDKPlugin
	{	  
		/// <summary>
		/// These are settable so the game can attach handlers for login, order-number, payment,
		/// update and platform-change results; an unassigned property holds null, meaning no
		/// handler is attached.
		/// </summary>
		SDKCallback onLoginFinished{get;set;}
		SDKCallback onGetOrderNo{get;set;}
		SDKCallback onPayFinished{get;set;}
		SDKCallback onAppUpdateFinished{get;set;}
		SDKCallback onGoogleIABResult{get;set;}
		SDKCallback onChangePlatformType{get;set;}

        /// <summary>
        /// Each billing provider has its own result callback, matching the provider pay methods
        /// further down.
        /// </summary>
        SDKCallback onMOLBillingResult { get; set; }
        SDKCallback onMyCardBillingResult { get; set; }
        SDKCallback onPayPalBillingResult { get; set; }

		void Init();
		void Security_Init();
		void Security_Check();
		string GetMetaData(string key);
		void MobileSDK_AppUpdate(string baseaddr);
		void MobileSDK_RegisterAccount();
		void MobileSDK_DataWarehouse();
		void MobileSDK_GameStart();
		void MobileSDK_GameEnd();
		void MobileSDK_CustomEvent(string eventID);
		void MobileSDK_LogInit();
		void MobileSDK_LogStart();
		void MobileSDK_LogLoadResource();
		void MobileSDK_LogActivation();
		void MobileSDK_LogCreateRole();
		void MobileSDK_LogLogin();
		void MobileSDK_LogLoginAgain();
		void MobileSDK_LogOffLine();
		void MobileSDK_LogLogout();
		void MobileSDK_LogCustomEvent();
		string MobileSDK_DeviceAddress();
		void MobileSDK_LocalPush(int id, int dayOfWeek, int hour, int minute, string message);
		
		void Baidu_Event(string eventLog, string eventLabel);
		
		void SetServerID(string serverID, long snailAccID);
		void SetAccountName(string accountName);
		
		void MobileSDK_ShowAD();
		void CopyToClipboard(string text);		
		void ChangePlatformType(int newPlatformType);
		
		void Guest_Login();
		void Google_Login();
		void Google_Logout(bool disconnect);
		void Facebook_Login();
		void Facebook_Logout(bool disconnect);
		void ShareToFB();

		void InviteFBFriend();
		string sdCardPathAos(string fileName);
		void Gb_TjEnterGame(int severID, string roleName, int roleLevel);
		
		void Google_Pay(string productId, string payload, int price, int groupId, string roleName, int iLevel, string productName);
		void Google_Consume(string purchaseToken);
		/// <summary>
		/// Product IDs travel as one string argument rather than as an array.
		/// </summary>
		void Google_GetSkuDetails(string productIdArrayInJSON);
		void Google_GetPurchases(string continuationToken);

        void MOL_Pay(int amount, string description, string customid, string type);
        void GameBoss_Pay(string goodsId, string roleLevel, string roleName, string serverCode, string state);
        void MyCard_Pay(string bllingID, string AuthCode);
        void PayPal_Pay();

        void Statistic_Event_Login(string userID);
        void Statistic_Event_Purchase(string item, int price, string channel, string userID);
	}
}
