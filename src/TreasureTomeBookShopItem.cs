/// <summary>
/// A treasure that gives one random XP (IsXp) or trophy tome book, bought with gems.
/// </summary>
public class TreasureTomeBookShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public string Name;
	public int Price;
	/// <summary>
	/// Text shown as the slot's value.
	/// </summary>
	public string Value;
	public bool IsXp;
}
