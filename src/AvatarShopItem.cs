/// <summary>
/// A golden skin for one card, bought with gems.
/// </summary>
public class AvatarShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public string Name;
	public int Price;
	public CharacterSoldierKind Kind;
}
