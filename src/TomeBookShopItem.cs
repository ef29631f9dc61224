/// <summary>
/// An XP or trophy tome book bought with gems.
/// </summary>
public class TomeBookShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public string Name;
	public int Price;
}
