namespace CALRERO
{
	/// <summary>
	/// Billing channels as the servers number them (21000 is the Google store, the one
	/// PlatformSupport.BillingType names; 22002/22004 and 41002/41004 are MOL's).
	/// </summary>
	public enum eBillingType
	{
		Global_aOS_Google = 21000,
		Global_aOS_MOL = 22002,
		Global_aOS_MOLPin = 22004,
		Global_aOS_MyCard = 22006,
		DMM = 23000,
		Global_iOS_MOL = 41002,
		Global_iOS_MOLPin = 41004,
		Global_iOS_MyCard = 41006,
		Global_iOS_PayPal = 41008,
	}
}
