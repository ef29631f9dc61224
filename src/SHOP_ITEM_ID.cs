/// <summary>
/// Picks the icon of a shop item. Items without an own icon (avatars, maps, stickers, treasure
/// books) keep NONE. Each group stays contiguous and in level order: DesignHelper reads them as
/// ranges.
/// </summary>
public enum SHOP_ITEM_ID
{
	NONE,

	/* GEM PACKS */
	POUCH_OF_GEMS,
	BUNDLE_OF_GEMS,
	SACK_OF_GEMS,
	BOX_OF_GEMS,
	CHEST_OF_GEMS,
	MEGA_CHEST_OF_GEMS,

	/* XP TOME BOOKS */
	TOME_OF_KNOWLEDGE_1,
	TOME_OF_KNOWLEDGE_2,
	TOME_OF_KNOWLEDGE_3,
	TOME_OF_KNOWLEDGE_4,
	TOME_OF_KNOWLEDGE_5,

	/* TROPHY TOME BOOKS */
	TOME_OF_GLORY_1,
	TOME_OF_GLORY_2,
	TOME_OF_GLORY_3,
	TOME_OF_GLORY_4,
	TOME_OF_GLORY_5,
}
