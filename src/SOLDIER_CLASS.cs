/// <summary>
/// Saved in decks and sent in commands as an int, and used as an array index (below 1000).
/// NONE = 0 means no class. Each race's units follow in their SUMMARY_ORDER, minions right after
/// their summoner; the spawn calls pass NECROMANCER_MINION as 27 and BOMB_SHIP_MINION as 31, so
/// the order must not change.
/// </summary>
public enum SOLDIER_CLASS
{
	NONE,
	BOW_MAN,

	/* HUMAN */
	SWORDMAN,
	GUNNER,
	GIANT,
	CAVALRY,
	PRIEST,
	LANCER,
	BALLOON,
	GLADIATOR,

	/* ELF */
	HUNTRESS,
	DRUID,
	CENTAURUS,
	TREANT,
	TREANT_MINION,
	GROVE,
	ANGEL,

	/* ORC */
	BEAST,
	SPEARMAN,
	SHAMAN,
	RIDER,
	AXE,
	HORDE,
	WINGS_RIDER,

	/* UNDEAD */
	SKELETON,
	FLETCHER,
	NECROMANCER,
	NECROMANCER_MINION,
	DRAGON,
	BOMB_BAT,
	BOMB_SHIP,
	BOMB_SHIP_MINION,

	MAGE,
	UNKNOWN,
}
