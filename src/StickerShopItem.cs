/// <summary>
/// A sticker set bought with gems.
/// </summary>
public class StickerShopItem
{
	public SHOP_ITEM_ID ShopItemID;
	public STICKER_SET StickerSetID;
	public string Name;
	public int Price;
}
