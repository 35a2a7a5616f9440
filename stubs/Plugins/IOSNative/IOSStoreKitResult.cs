// Stand-in for the iOS native plug-in's result of a StoreKit transaction.
public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier;
	public InAppPurchaseState State;

	public IOSStoreKitResult(string productId, InAppPurchaseState state) : base(state == InAppPurchaseState.Purchased || state == InAppPurchaseState.Restored)
	{
		ProductIdentifier = productId;
		State = state;
	}
}
