/// <summary>
/// A map (terrain) bought with gems.
/// </summary>
public class MapShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public MINI_MAP ID;
	public string Name;
	public int GemCost;
}
