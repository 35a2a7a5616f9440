using CALRERO;
using UnityEngine;

/// <summary>
/// The first-purchase package offer: the package's name, text and price, bought through the
/// store like the shop's packages.
/// </summary>
public class ShopPobing : MonoBehaviour
{
	public UILabel Title;
	public UILabel Description;
	public UILabel Price;

	private int m_nPackageID;
	private ShopItem m_package;

	public void init(int packageID, JSONObject package, bool bFirst)
	{
		this.m_nPackageID = packageID;
		this.m_package = ShopItem.FromJson_PackageItem(package);
		this.Title.text = this.m_package.name1;
		this.Description.text = this.m_package.desciption;
		// A real-money price is the store's own text, as the shop's packages show it.
		IAPManager.Instance.InAppPurchase_GetPriceAsync(this.m_package.product_id, this.m_package.buy_price_value, price => this.Price.text = price);
	}

	public void OnClickBuy()
	{
		IAPManager.Instance.InAppPurchase_Package(this.m_package);
	}

	public void OnClickClose()
	{
		Object.Destroy(base.gameObject);
	}
}
