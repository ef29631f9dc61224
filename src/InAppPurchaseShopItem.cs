/// <summary>
/// A gem pack bought with real money through the store.
/// </summary>
public class InAppPurchaseShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public string Name;
	/// <summary>
	/// Gems the pack gives.
	/// </summary>
	public int Value;
	/// <summary>
	/// Price in the store's currency.
	/// </summary>
	public float Price;
	/// <summary>
	/// The store's product id, by which a purchase is reported back.
	/// </summary>
	public string IDInStore;
}
