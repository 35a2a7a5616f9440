// Stand-in for the iOS native plug-in's description of a store product.
public class IOSProductTemplate
{
	public string Id;
	public string DisplayName;
	public string Description;
	public float Price;
	public string LocalizedPrice;
	public string CurrencySymbol;
	public string CurrencyCode;
	public bool IsAvaliable;
}
