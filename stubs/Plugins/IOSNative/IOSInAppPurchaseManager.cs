// Stand-in for the iOS native plug-in's StoreKit manager. Billing is not rebuilt: no store answers
// here, so loading the store fails and a purchase always ends Failed, never paid.
using System;
using System.Collections.Generic;

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
	public static event Action<IOSStoreKitVerificationResponse> OnVerificationComplete;
	public static event Action<ISN_Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;
	public static event Action<IOSStoreKitRestoreResult> OnRestoreComplete;

	private readonly List<string> productIds = new List<string>();

	// The products the store described; it describes none.
	public List<IOSProductTemplate> Products = new List<IOSProductTemplate>();

	public void AddProductId(string productId)
	{
		if (!productIds.Contains(productId))
			productIds.Add(productId);
	}

	public void LoadStore()
	{
		if (OnStoreKitInitComplete != null)
			OnStoreKitInitComplete(new ISN_Result(false));
	}

	public void BuyProduct(string productId)
	{
		if (OnTransactionComplete != null)
			OnTransactionComplete(new IOSStoreKitResult(productId, InAppPurchaseState.Failed));
	}
}
