/// <summary>
/// Saved with the unlocked sets and sent as an int with a sticker. USED_STICKERS is not a real
/// set: it stands for the recently used stickers.
/// </summary>
public enum STICKER_SET
{
	GUNNER,
	TEXT,
	QUEEN,
	AXE,
	TREANT,
	USED_STICKERS,
}
