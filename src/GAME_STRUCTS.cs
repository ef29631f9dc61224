/*
 * Shared game data with no methods beyond two struct constructors: value types naming a soldier
 * kind and a sticker, the fixed list of playable cards, mutable cross-scene player state, loadout
 * slot tables, per-race summary indices, battlefield coordinates, localization keys, announcer
 * lines and scene names. Readonly fields are fixed at type initialization, while PLAYER_SCENE_DATA
 * and EQUIPPMENT_SLOTS are writable statics that any code can change and later read. Several
 * tables describe the same soldier classes independently, so adding a class means editing each of
 * them, because nothing here links them.
 */
using UnityEngine;

/// <summary>
/// Value type that identifies a soldier by race, class and skin. The Serializable attribute lets
/// Unity serialize its public fields. default(CharacterSoldierKind) gives each field its enum's
/// zero value, which need not be the NORMAL skin.
/// </summary>
[System.Serializable]
public struct CharacterSoldierKind
{
	public SOLDIER_RACE SoldierRace;
	public SOLDIER_CLASS SoldierClass;
	public SOLDIER_SKIN_TYPE SoldierSkinType;

	/// <summary>
	/// Two-argument form that chains to the full constructor with SOLDIER_SKIN_TYPE.NORMAL, so new
	/// CharacterSoldierKind(HUMAN, SWORDMAN) yields skin NORMAL.
	/// </summary>
	public CharacterSoldierKind(SOLDIER_RACE race, SOLDIER_CLASS sClass) : this(race, sClass, SOLDIER_SKIN_TYPE.NORMAL) {
	}
	
	public CharacterSoldierKind(SOLDIER_RACE race, SOLDIER_CLASS sClass, SOLDIER_SKIN_TYPE skinType)
	{
		SoldierRace = race;
		SoldierClass = sClass;
		SoldierSkinType = skinType;
	}
}

/// <summary>
/// Pairs a sticker set with an animation name string. In a default instance AnimNameID is null, so
/// readers that use the name must handle that case.
/// </summary>
[System.Serializable]
public struct Sticker
{
	public STICKER_SET SetID;
	public string AnimNameID;

	public Sticker(STICKER_SET setID, string animNameID)
	{
		SetID = setID;
		AnimNameID = animNameID;
	}
}

/// <summary>
/// Holds the 27 playable cards, grouped as 8 human, 6 elf, 7 orc and 6 undead. Every entry uses the
/// two-argument constructor and so has the NORMAL skin.
/// </summary>
public static class ALL_AVAILABLE_CHARACTER_CARDS
{
	/// <summary>
	/// readonly only stops the array reference from being replaced; its elements can still be
	/// overwritten. Array position is not the summary index: CENTAURUS is second in the elf block
	/// (index 9 overall), but SUMMARY_ORDER.CENTAURUS is 2.
	/// </summary>
	public static readonly CharacterSoldierKind[] CHARACTERS = 
	{
		/* HUMAN */
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.PRIEST),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.BALLOON),
		new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GLADIATOR),

		/* ELF */
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.CENTAURUS),
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.DRUID),
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.TREANT),
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.GROVE),
		new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.ANGEL),

		/* ORC */
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.BEAST),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.SPEARMAN),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.SHAMAN),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.RIDER),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.AXE),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE),
		new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.WINGS_RIDER),

		/* UNDEAD */
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.SKELETON),
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.FLETCHER),
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.NECROMANCER),
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.DRAGON),
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.BOMB_BAT),
		new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.BOMB_SHIP),
	};
}

/// <summary>
/// Writable statics that keep values for the life of the app, across scene loads. Code in one scene
/// can set them and another scene can read them.
/// </summary>
public static class PLAYER_SCENE_DATA
{
	/* Default Skin */
	public static SOLDIER_SKIN_TYPE SLOT_1_SKIN;
	/// <summary>
	/// Skin fields have no initializer, so they start at SOLDIER_SKIN_TYPE's zero value.
	/// </summary>
	public static SOLDIER_SKIN_TYPE SLOT_2_SKIN;
	public static SOLDIER_SKIN_TYPE SLOT_3_SKIN;
	public static SOLDIER_SKIN_TYPE SLOT_4_SKIN;
	public static SOLDIER_SKIN_TYPE SLOT_5_SKIN;

	/* Default Race */
	public static SOLDIER_RACE SLOT_1_RACE = SOLDIER_RACE.HUMAN;
	public static SOLDIER_CLASS SLOT_1_CLASS = SOLDIER_CLASS.SWORDMAN;
	
	public static SOLDIER_RACE SLOT_2_RACE = SOLDIER_RACE.HUMAN;
	public static SOLDIER_CLASS SLOT_2_CLASS = SOLDIER_CLASS.GUNNER;
	
	public static SOLDIER_RACE SLOT_3_RACE = SOLDIER_RACE.HUMAN;
	public static SOLDIER_CLASS SLOT_3_CLASS = SOLDIER_CLASS.CAVALRY;
	
	public static SOLDIER_RACE SLOT_4_RACE = SOLDIER_RACE.HUMAN;
	public static SOLDIER_CLASS SLOT_4_CLASS = SOLDIER_CLASS.GIANT;
	
	public static SOLDIER_RACE SLOT_5_RACE = SOLDIER_RACE.ELF;
	public static SOLDIER_CLASS SLOT_5_CLASS = SOLDIER_CLASS.HUNTRESS;

	/* Type of Replay */
	public static int REPLAY_BATTLE_ID = 0;
	/// <summary>
	/// The battle log flag and scroll offset start at false and 0, and keep whatever a scene last
	/// wrote to them.
	/// </summary>
	public static bool SHOW_BATTLE_LOG_IN_MENU = false;
	public static float BATTLE_LOG_SCROLLVIEW_OFFSET = 0f;

	/* Minimap when play replay */
	public static MINI_MAP SELECTED_MINI_MAP;

	/// <summary>
	/// Both bonuses start at zero. The XP bonus is a float and the trophy bonus an int.
	/// </summary>
	public static float XP_TOME_BOOK_BONUS = 0f;
	public static int TROPHY_TOME_BOOK_BONUS = 0;
}

/// <summary>
/// Two parallel 3×5 tables indexed [row, slot], where SOLDIER_RACES[r, i] pairs with
/// SOLDIER_CLASSES[r, i], for example [0, 4] gives ELF and HUNTRESS. All three rows are currently
/// identical. GetLength(0) is 3 and GetLength(1) is 5. The fields are not readonly, so the arrays
/// themselves can be replaced.
/// </summary>
public static class EQUIPPMENT_SLOTS
{ 
	public static SOLDIER_RACE[,] SOLDIER_RACES = new SOLDIER_RACE[,] { { SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.ELF }, 
													                    { SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.ELF },
													                    { SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.HUMAN, SOLDIER_RACE.ELF } };

	public static SOLDIER_CLASS[,] SOLDIER_CLASSES = new SOLDIER_CLASS[,] { { SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.GUNNER, SOLDIER_CLASS.CAVALRY, SOLDIER_CLASS.GIANT, SOLDIER_CLASS.HUNTRESS }, 
													{ SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.GUNNER, SOLDIER_CLASS.CAVALRY, SOLDIER_CLASS.GIANT, SOLDIER_CLASS.HUNTRESS },
													{ SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.GUNNER, SOLDIER_CLASS.CAVALRY, SOLDIER_CLASS.GIANT, SOLDIER_CLASS.HUNTRESS } };
}

/// <summary>
/// Indices restart at 0 for each race, so values overlap across races: SWORDMAN, HUNTRESS, BEAST
/// and SKELETON are all 0. An index is only meaningful together with its race. The ranges are human
/// 0–7, elf 0–6, orc 0–6 and undead 0–5.
/// </summary>
public static class SUMMARY_ORDER
{
	/* HUMAN */
	public static readonly int SWORDMAN = 0;
	public static readonly int GUNNER = 1;
	public static readonly int GIANT = 2;
	public static readonly int CAVALRY = 3;
	public static readonly int PRIEST = 4;
	public static readonly int LANCER = 5;
	public static readonly int BALLOON = 6;
	public static readonly int GLADIATOR = 7;

	/* ELF */
	public static readonly int HUNTRESS = 0;
	public static readonly int CENTAURUS = 2;
	public static readonly int TREANT = 3;
	public static readonly int DRUID = 1;
	public static readonly int TREANT_MINION = 4;
	public static readonly int GROVE = 5;
	public static readonly int ANGEL = 6;

	/* ORC */
	public static readonly int BEAST = 0;
	public static readonly int SPEARMAN = 1;
	public static readonly int SHAMAN = 2;
	public static readonly int RIDER = 3;
	public static readonly int AXE = 4;
	public static readonly int HORDE = 5;
	public static readonly int WINGS_RIDER = 6;

	/* UNDEAD */
	public static readonly int SKELETON = 0;
	public static readonly int FLETCHER = 1;
	public static readonly int NECROMANCER = 2;
	public static readonly int DRAGON = 3;
	public static readonly int BOMB_BAT = 4;
	public static readonly int BOMB_SHIP = 5;
}

/// <summary>
/// These are prefab names, not paths: an attack-down debuff avatar and a bomb slow effect.
/// </summary>
public static class BUFF_EFFECT_PREFAB_NAME {
	public static readonly string ATTACK_DOWN_DEBUFF_NAME = "AttackDownBuffAvatar";
	public static readonly string SLOW_DOWN_DEBUFF_NAME = "BombSlowEffect";
}

public static class PRE_DEFINE_POSITION 
{
	/// <summary>
	/// Blue objects sit at negative x and red at positive x. Castles (±5.45), cannons (±5.55) and
	/// lower bow men (±2.85) mirror exactly, but walls (-2.85 / 2.9), upper bow men (-2.825 / 2.85)
	/// and upper bow Y (1.48 / 1.49) do not. One side cannot simply be computed by negating the
	/// other.
	/// </summary>
	public static readonly float BLUE_CASTLE_POS_X = -5.45f;
	/// <summary>
	/// Coordinates with no initializer are 0f, for example both castle Y values.
	/// </summary>
	public static readonly float BLUE_CASTLE_POS_Y;
	public static readonly float BLUE_CASTLE_POS_Z = 1f;
	
	public static readonly float RED_CASTLE_POS_X = 5.45f;
	public static readonly float RED_CASTLE_POS_Y;
	public static readonly float RED_CASTLE_POS_Z = 1f;

	public static readonly float BLUE_WALL_POS_X = -2.85f;
	public static readonly float BLUE_WALL_POS_Y = 0.6f;
	public static readonly float BLUE_WALL_POS_Z = 1f;
	
	public static readonly float RED_WALL_POS_X = 2.9f;
	public static readonly float RED_WALL_POS_Y = 0.6f;
	public static readonly float RED_WALL_POS_Z = 1f;

	public static readonly float BLUE_BOW_MAN_UP_POS_X = -2.825f;
	public static readonly float BLUE_BOW_MAN_UP_POS_Y = 1.48f;
	public static readonly float BLUE_BOW_MAN_UP_POS_Z;
	public static readonly float BLUE_BOW_MAN_DOWN_POS_X = -2.85f;
	public static readonly float BLUE_BOW_MAN_DOWN_POS_Y = 0.21f;
	/// <summary>
	/// The side-specific lower bow man depth is -8, while the shared BOW_MAN_DOWN_POS_Z below is
	/// -5. These are separate values and do not derive from each other.
	/// </summary>
	public static readonly float BLUE_BOW_MAN_DOWN_POS_Z = -8f;

	public static readonly float RED_BOW_MAN_UP_POS_X = 2.85f;
	public static readonly float RED_BOW_MAN_UP_POS_Y = 1.49f;
	public static readonly float RED_BOW_MAN_UP_POS_Z;
	public static readonly float RED_BOW_MAN_DOWN_POS_X = 2.85f;
	public static readonly float RED_BOW_MAN_DOWN_POS_Y = 0.22f;
	public static readonly float RED_BOW_MAN_DOWN_POS_Z = -8f;

	public static readonly float BLUE_CANNON_POS_X = -5.55f;
	public static readonly float BLUE_CANNON_POS_Y = 0.634f;
	public static readonly float BLUE_CANNON_POS_Z;

	public static readonly float RED_CANNON_POS_X = 5.55f;
	public static readonly float RED_CANNON_POS_Y = 0.634f;
	public static readonly float RED_CANNON_POS_Z;

	/// <summary>
	/// These are shared depth values not tied to a side. The upper bow man and weather Z are 0f
	/// because they have no initializer.
	/// </summary>
	public static readonly float AIR_SOLDIER_OFFSET = -7f;
	public static readonly float BOW_MAN_UP_POS_Z;
	public static readonly float BOW_MAN_DOWN_POS_Z = -5f;
	public static readonly float WEATHER_POS_Z;

	/// <summary>
	/// The river spans x from -0.9 to 0.7, a width of 1.6 centred at -0.1 rather than 0. Its left
	/// bank sits 0.2 further from the midline than its right bank.
	/// </summary>
	public static readonly float RIVER_MIN_X = -0.9f;
	public static readonly float RIVER_MAX_X = 0.7f;
}


/************************************** GAME_LANGUAGE **********************************/

public static class LANGUAGE_TEXT_ID 
{
	/* RACE */
	public static readonly string HUMAN_RACE_ID = "race human";
	/// <summary>
	/// These are lookup keys, not display text. A key need not match its constant name, for example
	/// PRIEST_ID is "sorceress", GLADIATOR_ID "infantry", ANGEL_ID "guardian", NECROMANCER_ID
	/// "summoner" and HORDE_ID "goblins".
	/// </summary>
	public static readonly string ELF_RACE_ID = "race elf";
	public static readonly string ORC_RACE_ID = "race orc";
	public static readonly string UNDEAD_RACE_ID = "race undead";

	public static readonly string SWORDMAN_ID = "swordsman";
	public static readonly string GUNNER_ID = "gunner";
	public static readonly string GIANT_ID = "giant";
	public static readonly string CAVALRY_ID = "cavalry";
	public static readonly string PRIEST_ID = "sorceress";
	public static readonly string LANCER_ID = "lancer";
	public static readonly string BALLOON_ID = "balloon";
	public static readonly string GLADIATOR_ID = "infantry";

	public static readonly string HUNTRESS_ID = "huntress";
	public static readonly string DRUID_ID = "druid";
	public static readonly string CENTAUR_ID = "centaur";
	public static readonly string TREANT_ID = "treant";
	public static readonly string GROVE_ID = "grove";
	public static readonly string ANGEL_ID = "guardian";

	public static readonly string BEAST_ID = "beast";
	public static readonly string SPEARMAN_ID = "spearman";
	public static readonly string SHAMAN_ID = "shaman";
	public static readonly string RIDER_ID = "rider";
	public static readonly string AXE_ID = "axe";
	public static readonly string HORDE_ID = "goblins";
	public static readonly string WIND_RIDER_ID = "wind rider";

	public static readonly string SKELETON_ID = "skeleton";
	public static readonly string FLETCHER_ID = "fletcher";
	public static readonly string NECROMANCER_ID = "summoner";
	public static readonly string DRAGON_ID = "dark wings";
	public static readonly string BOMBBATS_ID = "boom bat";
	public static readonly string BOMBSHIP_ID = "boom ship";

	/// <summary>
	/// The description keys keep their own spellings, for example CAVALRY_DESC_ID is "calvary
	/// desc", SPEARMAN_DESC_ID "axe thrower desc" and GROVE_DESC_ID "bush desc", so they cannot be
	/// built from the name keys.
	/// </summary>
	public static readonly string SWORDMAN_DESC_ID = "swordman desc";
	public static readonly string GUNNER_DESC_ID = "gunner desc";
	public static readonly string GIANT_DESC_ID = "giant desc";
	public static readonly string CAVALRY_DESC_ID = "calvary desc";
	public static readonly string PRIEST_DESC_ID = "priest desc";
	public static readonly string LANCER_DESC_ID = "lancer desc";
	public static readonly string BALLOON_DESC_ID = "balloon desc";
	public static readonly string GLADIATOR_DESC_ID = "infantry desc";

	public static readonly string AXE_DESC_ID = "axe desc";
	public static readonly string RIDER_DESC_ID = "rider desc";
	public static readonly string SHAMAN_DESC_ID = "shaman desc";
	public static readonly string HORDE_DESC_ID = "horde desc";
	public static readonly string WINGS_RIDER_DESC_ID = "wings rider desc";
	public static readonly string BEAST_DESC_ID = "beast desc";
	public static readonly string SPEARMAN_DESC_ID = "axe thrower desc";

	public static readonly string HUNTRESS_DESC_ID = "huntress desc";
	public static readonly string CENTAUR_DESC_ID = "centaur desc";
	public static readonly string DRUID_DESC_ID = "druid desc";
	public static readonly string TREANT_DESC_ID = "treant desc";
	public static readonly string GROVE_DESC_ID = "bush desc";
	public static readonly string ANGEL_DESC_ID = "angel desc";

	public static readonly string SKELETON_DESC_ID = "skeleton desc";
	public static readonly string FLETCHER_DESC_ID = "fletcher desc";
	public static readonly string NECROMANCER_DESC_ID = "necromancer desc";
	public static readonly string DRAGON_DESC_ID = "dragon desc";
	public static readonly string BOMBBAT_DESC_ID = "boombat desc";
	public static readonly string BOMBSHIP_DESC_ID = "boomship desc";

	/* TUTORIAL */
	public static readonly string TUT_TEXT_1_ID = "tutorial text 1";
	public static readonly string TUT_TEXT_2_ID = "tutorial text 2";

	/* HOME SHOP */
	public static readonly string XP_TOME_BOOK_DESCRIPTION_ID = "xp desc";
	public static readonly string TROPHY_TOME_BOOK_DESCRIPTION_ID = "trophy desc";

	/* SHOP */
	public static readonly string SHOP_TAB_TITLE_GOLDEN_AVATAR_ID = "golden avatar";
	public static readonly string SHOP_TAB_TITLE_BOOK_OF_KNOWLEDGE_ID = "book xp";
	public static readonly string SHOP_TAB_TITLE_BOOK_OF_TROPHY_ID = "book trophy";
	public static readonly string SHOP_TAB_TITLE_TREASURE_OF_BOOK_ID = "book treasure";
	public static readonly string SHOP_TAB_TITLE_TERRAIN_ID = "terrain";
	public static readonly string SHOP_TAB_TITLE_GEM_ID = "gem";
	public static readonly string SHOP_TAB_TITLE_STICKER_ID = "sticker";
}

/// <summary>
/// Literal English lines rather than localization keys, so they bypass any language setting.
/// </summary>
public static class ANNOUNCER_TEXT {
	public static readonly string ANNOUNCER_TEXT_1 = "I am the best !";
	public static readonly string ANNOUNCER_TEXT_2 = "You think you can beat me ?";
	public static readonly string ANNOUNCER_TEXT_3 = "Victory is mine";
}

/// <summary>
/// Maps each constant to a scene name string, for example GAMEPLAY to "GameScene" and TUT_MENU to
/// "TutorialMenuScene".
/// </summary>
public static class SCENE_NAME {
	public static readonly string MENU = "Menu";
	public static readonly string GAMEPLAY = "GameScene";
	public static readonly string REPLAY = "ReplayScene";
	public static readonly string SPLASH = "Splash";
	public static readonly string TUT_GAMEPLAY = "TutorialGameScene";
	public static readonly string TUT_MENU = "TutorialMenuScene";
}
