/*
 * Central table of resource path strings for prefabs, map grounds, weather, effects, Spine
 * skeleton and material assets, queens and stickers. Every value is a relative, slash-separated
 * path or fragment with no file extension. Most character entries are pieces rather than full
 * paths: a race folder, a skin or team affix, a class folder, a file name and a material or
 * skeleton suffix. Those pieces only name an asset once they are joined together. The class has no
 * methods, and every field is static readonly, so each value is fixed when the type initializes.
 */
using UnityEngine;

/// <summary>
/// The fields are static readonly rather than const, so they are read at run time and cannot be
/// used as switch case labels or attribute arguments.
/// </summary>
public static class GAME_PATH {
	/// <summary>
	/// The kingdom and team soldier prefabs share the folder "Prefabs/Kingdoms" and differ only in
	/// the last segment.
	/// </summary>
	public static readonly string KINGDOM_PREFAB_PATH = "Prefabs/Kingdoms/Kingdom";
	public static readonly string TEAM_PREFAB_PATH = "Prefabs/Kingdoms/TeamSoldier";

	/* PARTICLE */
	public static readonly string WATER_FOOT_PREFAB_PATH = "Prefabs/Effects/Particle/Water_footstep";

	/* MAPS */
	public static readonly string GRASS_LAND_PATH = "Prefabs/BG_Detail/MapGrounds/GrassLandGround";
	/// <summary>
	/// All four ground paths sit in "Prefabs/BG_Detail/MapGrounds", one per map, so a new map adds
	/// one entry here.
	/// </summary>
	public static readonly string VOLCANO_PATH = "Prefabs/BG_Detail/MapGrounds/VolcanoGround";
	public static readonly string ICEBERG_PATH = "Prefabs/BG_Detail/MapGrounds/IcebergGround";
	public static readonly string SMUG_PATH = "Prefabs/BG_Detail/MapGrounds/SmugLandGround";

	/* WEATHER */
	public static readonly string WEATHER_RAINNY = "Prefabs/BG_Detail/Weathers/Weather_Rainny";
	/// <summary>
	/// Each weather prefab is a separate full path, with no affix to combine.
	/// </summary>
	public static readonly string WEATHER_SNOW = "Prefabs/BG_Detail/Weathers/Weather_Snowy";
	public static readonly string WEATHER_SUNSHINE = "Prefabs/BG_Detail/Weathers/Weathers_Sunshine";

	/* SPINE DATA */
	public static readonly string DEFAULT_TREASURE_SKELETON_DATA_ASSET = "Spines/BonusChest/treasure_level_SkeletonData";
	/// <summary>
	/// Each treasure kind comes as a pair of strings in the same folder, one ending in
	/// _SkeletonData and one in _Material, and the two have to be kept in step.
	/// </summary>
	public static readonly string DEFAULT_TREASURE_MATERIAL = "Spines/BonusChest/treasure_level_Material";

	/// <summary>
	/// The XP and trophy book treasures each have their own subfolder under "Spines/BonusChest".
	/// </summary>
	public static readonly string TREASURE_XP_TOME_BOOK_SKELETON_DATA_ASSET = "Spines/BonusChest/TreasureXp/treasure_exp_SkeletonData";
	public static readonly string TREASURE_XP_TOME_BOOK_MATERIAL = "Spines/BonusChest/TreasureXp/treasure_exp_Material";

	public static readonly string TREASURE_TROPHY_TOME_BOOK_SKELETON_DATA_ASSET = "Spines/BonusChest/TreasureTrophy/treasure_cup_SkeletonData";
	public static readonly string TREASURE_TROPHY_TOME_BOOK_MATERIAL = "Spines/BonusChest/TreasureTrophy/treasure_cup_Material";

	/// <summary>
	/// The level 1 daily chest reuses the exact file names of the default treasure and is told
	/// apart only by its Chest_lv1 folder. Levels 2 and 3 add _02 and _03 to the file name as well.
	/// </summary>
	public static readonly string DAILY_TREASURE_LV1_SKELETON_DATA_ASSET = "Spines/BonusChest/Chest_lv1/treasure_level_SkeletonData";
	public static readonly string DAILY_TREASURE_LV1_MATERIAL = "Spines/BonusChest/Chest_lv1/treasure_level_Material";

	public static readonly string DAILY_TREASURE_LV2_SKELETON_DATA_ASSET = "Spines/BonusChest/Chest_lv2/treasure_level_02_SkeletonData";
	public static readonly string DAILY_TREASURE_LV2_MATERIAL = "Spines/BonusChest/Chest_lv2/treasure_level_02_Material";

	public static readonly string DAILY_TREASURE_LV3_SKELETON_DATA_ASSET = "Spines/BonusChest/Chest_lv3/treasure_level_03_SkeletonData";
	public static readonly string DAILY_TREASURE_LV3_MATERIAL = "Spines/BonusChest/Chest_lv3/treasure_level_03_Material";

	/* EFFECTS */
	public static readonly string GUI_GEM_DISPLAY_EFFECT = "Prefabs/GUI/Effects/PremiumShopItemEffect";
	/// <summary>
	/// These GUI effect prefabs live under "Prefabs/GUI/Effects" and are separate from the particle
	/// path above.
	/// </summary>
	public static readonly string GUI_TOME_BOOK_DISPLAY_EFFECT = "Prefabs/GUI/Effects/TomeBookSelectedEffect";

	/// <summary>
	/// There is one base folder per race. Appending a skin affix gives, for example,
	/// "Spines/Chars/Human" + "_Golden" = "Spines/Chars/Human_Golden".
	/// </summary>
	public static readonly string SOLDIER_HUMAN_DATA_FOLDER_PATH = "Spines/Chars/Human";
	public static readonly string SOLDIER_ELF_DATA_FOLDER_PATH = "Spines/Chars/Elf";
	public static readonly string SOLDIER_ORC_DATA_FOLDER_PATH = "Spines/Chars/Orc";
	public static readonly string SOLDIER_UNDEAD_DATA_FOLDER_PATH = "Spines/Chars/Undead";

	/// <summary>
	/// The normal skin affix is string.Empty, so appending it leaves the race folder unchanged. The
	/// golden folder affix is "_Golden", while the golden file affix below is "_Gold", so folder
	/// and file affixes are not interchangeable.
	/// </summary>
	public static readonly string SOLDIER_NORMAL_DATA_FOLDER_AFFIX = string.Empty;
	public static readonly string SOLDIER_GOLDEN_DATA_FOLDER_AFFIX = "_Golden";
	public static readonly string SOLDEIR_ULTIMATE_DATA_FOLDER_AFFIX = "_Ultimate";

	/// <summary>
	/// Team folder names have no leading underscore, unlike the team file parts "_Blue" and "_Red"
	/// further down, so the same team gets two different strings depending on where it goes.
	/// </summary>
	public static readonly string SOLDIER_TEAM_BLUE_FOLDER_NAME = "Blue";
	public static readonly string SOLDIER_TEAM_RED_FOLDER_NAME = "Red";

	/// <summary>
	/// These are the skin parts of file names and mirror the folder affixes above, with the normal
	/// skin again empty.
	/// </summary>
	public static readonly string SPINE_DATA_NORMAL_FILE_AFFIX = string.Empty;
	public static readonly string SPINE_DATA_GOLD_FILE_AFFIX = "_Gold";
	public static readonly string SPINE_DATA_ULTIMATE_FILE_AFFIX = "_Ultimate";

	public static readonly string SPINE_DATA_TEAM_BLUE_FILE_NAME = "_Blue";
	public static readonly string SPINE_DATA_TEAM_RED_FILE_NAME = "_Red";

	/// <summary>
	/// These are the soldier file suffixes, "_Ske_Material" and "_Ske_SkeletonData". They differ
	/// from the generic _Material and _SkeletonData suffixes used for queens.
	/// </summary>
	public static readonly string SPINE_DATA_MATERIAL_FILE_AFFIX = "_Ske_Material";
	public static readonly string SPINE_DATA_SKELETON_ANIMATION_FILE_DATA_AFFIX = "_Ske_SkeletonData";

	/// <summary>
	/// Class folder names are listed by race in the same grouping as the file names below. Each
	/// class has one folder entry and one file entry.
	/// </summary>
	public static readonly string SPINE_DATA_SWORDMAN_FOLDER_NAME = "Swordman";
	public static readonly string SPINE_DATA_GUNNER_FOLDER_NAME = "Gunner";
	public static readonly string SPINE_DATA_GIANT_FOLDER_NAME = "Giant";
	public static readonly string SPINE_DATA_CAVALRY_FOLDER_NAME = "Cavalry";
	public static readonly string SPINE_DATA_PRIEST_FOLDER_NAME = "Priest";
	public static readonly string SPINE_DATA_LANCER_FOLDER_NAME = "Lancer";
	public static readonly string SPINE_DATA_BALLOON_FOLDER_NAME = "Balloon";
	public static readonly string SPINE_DATA_GLADIATOR_FOLDER_NAME = "Gladiator";

	public static readonly string SPINE_DATA_HUNTRESS_FOLDER_NAME = "Huntress";
	public static readonly string SPINE_DATA_CENTAURUS_FOLDER_NAME = "Centaurus";
	public static readonly string SPINE_DATA_TREANT_FOLDER_NAME = "Treant";
	public static readonly string SPINE_DATA_DRUID_FOLDER_NAME = "Druid";
	/// <summary>
	/// Two classes share one asset here: TREANT_MINION and GROVE both use folder "Grove" and file
	/// "Woodman", so any change to one has to be repeated on the other to keep them sharing.
	/// </summary>
	public static readonly string SPINE_DATA_TREANT_MINION_FOLDER_NAME = "Grove";
	public static readonly string SPINE_DATA_GROVE_FOLDER_NAME = "Grove";
	public static readonly string SPINE_DATA_ANGEL_FOLDER_NAME = "Angel";

	public static readonly string SPINE_DATA_BEAST_FOLDER_NAME = "Beast";
	public static readonly string SPINE_DATA_SPEARMAN_FOLDER_NAME = "Spearman";
	public static readonly string SPINE_DATA_SHAMAN_FOLDER_NAME = "Shaman";
	public static readonly string SPINE_DATA_RIDER_FOLDER_NAME = "Rider";
	public static readonly string SPINE_DATA_AXE_FOLDER_NAME = "Axe";
	public static readonly string SPINE_DATA_HORDE_FOLDER_NAME = "Horde";
	public static readonly string SPINE_DATA_WINGS_RIDER_FOLDER_NAME = "WingsRider";

	public static readonly string SPINE_DATA_SKELETON_FOLDER_NAME = "Skeleton";
	public static readonly string SPINE_DATA_FLETCHER_FOLDER_NAME = "Fletcher";
	public static readonly string SPINE_DATA_NECROMANCER_FOLDER_NAME = "Necromancer";
	/// <summary>
	/// The necromancer minion points at the skeleton's folder and file ("Skeleton" /
	/// "Swordman_Undeath"), so it shows the same Spine data as the skeleton class.
	/// </summary>
	public static readonly string SPINE_DATA_NECROMANCER_MINION_FOLDER_NAME = "Skeleton";
	public static readonly string SPINE_DATA_DRAGON_FOLDER_NAME = "Dragon";
	public static readonly string SPINE_DATA_BOMB_BAT_FOLDER_NAME = "BombBat";
	public static readonly string SPINE_DATA_BOMB_SHIP_FOLDER_NAME = "BombShip";
	/// <summary>
	/// The bomb ship minion uses the bomb bat's folder "BombBat" and file "Boombat".
	/// </summary>
	public static readonly string SPINE_DATA_BOMB_SHIP_MINION_FOLDER_NAME = "BombBat";

	/// <summary>
	/// File names often differ from their class folder names, for example folder "Gunner" holds
	/// "Gunman", "Cavalry" holds "Knight" and "Lancer" holds "Spearman", so folder and file
	/// constants cannot be derived from each other.
	/// </summary>
	public static readonly string SPINE_DATA_SWORDMAN_FILE_NAME = "Swordman";
	public static readonly string SPINE_DATA_GUNNER_FILE_NAME = "Gunman";
	public static readonly string SPINE_DATA_GIANT_FILE_NAME = "Giant";
	public static readonly string SPINE_DATA_CAVALRY_FILE_NAME = "Knight";
	public static readonly string SPINE_DATA_PRIEST_FILE_NAME = "Priest";
	public static readonly string SPINE_DATA_LANCER_FILE_NAME = "Spearman";
	public static readonly string SPINE_DATA_BALLOON_FILE_NAME = "Human_Balloon";
	public static readonly string SPINE_DATA_GLADIATOR_FILE_NAME = "Gladiator";

	public static readonly string SPINE_DATA_HUNTRESS_FILE_NAME = "Bowman_Elf";
	public static readonly string SPINE_DATA_CENTAURUS_FILE_NAME = "Centuar";
	public static readonly string SPINE_DATA_TREANT_FILE_NAME = "Treant";
	public static readonly string SPINE_DATA_DRUID_FILE_NAME = "Druid";
	public static readonly string SPINE_DATA_TREANT_MINION_FILE_NAME = "Woodman";
	public static readonly string SPINE_DATA_GROVE_FILE_NAME = "Woodman";
	public static readonly string SPINE_DATA_ANGEL_FILE_NAME = "Angel";

	/// <summary>
	/// The orc beast file name is "Giant", the same as the human giant's. Only the race and class
	/// folders keep the two assets apart.
	/// </summary>
	public static readonly string SPINE_DATA_BEAST_FILE_NAME = "Giant";
	public static readonly string SPINE_DATA_SPEARMAN_FILE_NAME = "Orc_Axe";
	public static readonly string SPINE_DATA_SHAMAN_FILE_NAME = "Dark_Shaman";
	public static readonly string SPINE_DATA_RIDER_FILE_NAME = "Cavalry_Orc";
	public static readonly string SPINE_DATA_AXE_FILE_NAME = "Orc_footman";
	public static readonly string SPINE_DATA_HORDE_FILE_NAME = "Air_Striker_Orc";
	public static readonly string SPINE_DATA_WINGS_RIDER_FILE_NAME = "Pretanodon";

	public static readonly string SPINE_DATA_SKELETON_FILE_NAME = "Swordman_Undeath";
	public static readonly string SPINE_DATA_FLETCHER_FILE_NAME = "Bowman_Fletcher";
	public static readonly string SPINE_DATA_NECROMANCER_FILE_NAME = "Dark_Lord";
	public static readonly string SPINE_DATA_NECROMANCER_MINION_FILE_NAME = "Swordman_Undeath";
	public static readonly string SPINE_DATA_DRAGON_FILE_NAME = "Dragon_Undead";
	public static readonly string SPINE_DATA_BOMB_BAT_FILE_NAME = "Boombat";
	public static readonly string SPINE_DATA_BOMB_SHIP_FILE_NAME = "Batship";
	public static readonly string SPINE_DATA_BOMB_SHIP_MINION_FILE_NAME = "Boombat";

	/* QUEEN */
	public static readonly string SPINE_DATA_QUEEN_IN_GRASSLAND_PATH = "Spines/Chars/Queen/Grassland";
	/// <summary>
	/// There is one queen base path per map. Team folders "Blue" and "Red" and a map affix are
	/// combined with these below.
	/// </summary>
	public static readonly string SPINE_DATA_QUEEN_IN_ICEBERG_PATH = "Spines/Chars/Queen/Iceberg";
	public static readonly string SPINE_DATA_QUEEN_IN_SMUGLAND_PATH = "Spines/Chars/Queen/Smugland";
	/// <summary>
	/// The folder segment and constant name use "Vocalno", while the matching map affix is
	/// "_volcano". These are independent strings, so editing one does not change the other.
	/// </summary>
	public static readonly string SPINE_DATA_QUEEN_IN_VOCALNO_PATH = "Spines/Chars/Queen/Vocalno";

	public static readonly string SPINE_DATA_QUEEN_TEAM_BLUE_FOLDER = "Blue";
	public static readonly string SPINE_DATA_QUEEN_TEAM_RED_FOLDER = "Red";

	/// <summary>
	/// The grassland affix is empty, so grassland queen file names carry no map part. The other
	/// maps add "_iceberg", "_orc" or "_volcano".
	/// </summary>
	public static readonly string SPINE_DATA_QUEEN_IN_GRASSLAND_AFFIX = string.Empty;
	public static readonly string SPINE_DATA_QUEEN_IN_ICEBERG_AFFIX = "_iceberg";
	public static readonly string SPINE_DATA_QUEEN_IN_SMUGLAND_AFFIX = "_orc";
	public static readonly string SPINE_DATA_QUEEN_IN_VOCALNO_AFFIX = "_volcano";

	/// <summary>
	/// These generic suffixes end queen file names and are shorter than the soldier "_Ske_"
	/// suffixes.
	/// </summary>
	public static readonly string SPINE_SKELETON_DATA_AFFIX = "_SkeletonData";
	public static readonly string SPINE_MATERIAL_AFFIX = "_Material";

	/* STICKER */
	public static readonly string STICKER_TREANT_SPINE_DATA = "Spines/Stickers/ElfTreant/emoticons_elf";
	/// <summary>
	/// Each sticker set has one Spine data path. Unlike the soldier entries, it is a full path with
	/// no separate suffix.
	/// </summary>
	public static readonly string STICKER_GUNNER_SPINE_DATA = "Spines/Stickers/HumanGunner/emoticons_human";
	public static readonly string STICKER_AXE_SPINE_DATA = "Spines/Stickers/OrcAxe/emoticons_orc";
	public static readonly string STICKER_QUEEN_SPINE_DATA = "Spines/Stickers/Queen/sticky_queen";
	public static readonly string STICKER_TEXT_SPINE_DATA = "Spines/Stickers/Text/emotion_text";

	/// <summary>
	/// The avatar packs live under "Images/Stickers", one per sticker set, and pair with the Spine
	/// data paths above by set.
	/// </summary>
	public static readonly string STICKER_TREANT_AVATAR_PACK_PATH = "Images/Stickers/Treant/TreantStickers";
	public static readonly string STICKER_GUNNER_AVATAR_PACK_PATH = "Images/Stickers/Gunner/GunnerStickers";
	public static readonly string STICKER_AXE_AVATAR_PACK_PATH = "Images/Stickers/Axe/AxeStickers";
	public static readonly string STICKER_QUEEN_AVATAR_PACK_PATH = "Images/Stickers/Queen/QueenStickers";
	public static readonly string STICKER_TEXT_AVATAR_PACK_PATH = "Images/Stickers/Text/TextStickers";
}
