/*
 * Loads the game's sprite groups from Unity Resources folders, answers name lookups against them,
 * and builds the Resources paths for soldiers' Spine skeleton and material data. Each sprite group
 * has its own loader, which fills a property with Resources.LoadAll, and the Get methods scan
 * those arrays for a sprite with a matching name, returning null when none matches. Soldier avatar
 * names come from per-race class tables, with team, lock and skin suffixes appended, and the same
 * naming drives both the small slot lookups and the large detail lookups. A group's loader has to
 * run before that group is queried, because the lookups read the arrays directly. UnloadAssets
 * clears every group, drops the static instance and asks Unity and the runtime to reclaim memory.
 */
using System;
using UnityEngine;

/// <summary>
/// Scene object built on PineGameObject; Awake registers the instance, and other code reaches it
/// through the static Instance.
/// </summary>
public class ResourceManager : PineGameObject
{
	/// <summary>
	/// Assigned during Awake through CreateSingleton and set back to null by UnloadAssets, so code
	/// that reads it after unloading gets null.
	/// </summary>
	public static ResourceManager Instance;

	/// <summary>
	/// Every sprite array here stays null until its loader runs, and only this class can assign it
	/// because the setters are private. Initialize fills this one and SlotGoldenSprites.
	/// </summary>
	public Sprite[] SlotSprites  { get; private set; }
	public Sprite[] SlotGoldenSprites { get; private set; }
	public Sprite[] GUISprites  { get; private set; }
	public Sprite[] FieldSprites  { get; private set; }
	/// <summary>
	/// The large detail avatars are split over two packs; GetLargeSlotSprite searches pack 1 before
	/// pack 2.
	/// </summary>
	public Sprite[] SlotDetailAvatar_Pack_1 { get; private set; } // Normal
	public Sprite[] SlotDetailAvatar_Pack_2 { get; private set; } // Normal
	public Sprite[] SlotDetailAvatarGolden_Pack_1 { get; private set; } // Gold
	public Sprite[] SlotDetailAvatarGolden_Pack_2 { get; private set; } // Gold
	public Sprite[] MenuGUISprites { get; private set; }

	/// <summary>
	/// Filled by LoadMiniMapAssets and read by GetMiniMapSprite.
	/// </summary>
	public Sprite[] MiniMapSprites { get; private set; }

	/// <summary>
	/// Each sticker set is loaded on demand, from a GAME_PATH folder, through LoadStickers or its
	/// own loader, and is read by GetStickerSprite.
	/// </summary>
	public Sprite[] TreantStickers { get; private set; }
	public Sprite[] GunnerStickers { get; private set; }
	public Sprite[] AxeStickers { get; private set; }
	public Sprite[] QueenStickers { get; private set; }
	public Sprite[] TextStickers { get; private set; }

	/// <summary>
	/// Filled by LoadSplashScreenSpriteAssets and read through GetSplashScreenMini.
	/// </summary>
	public Sprite[] SplashScreenSprites { get; private set; }

	protected override void Awake ()
	{
		// The base setup runs before the singleton registration.
		base.Awake ();
		// Instance is passed by reference so that the helper can assign the static field.
		CreateSingleton<ResourceManager> (ref Instance);
	}

	/// <summary>
	/// Call this when the loaded sprites are no longer needed. Every group goes through
	/// DestroyResourceSprites, including groups that were never loaded; the null check in that
	/// helper skips those.
	/// </summary>
	public void UnloadAssets ()
	{
		// Slot Sprites
		DestroyResourceSprites (SlotSprites);
		DestroyResourceSprites (SlotGoldenSprites);

		// GUI Sprites
		DestroyResourceSprites (GUISprites);

		// Field Sprites
		DestroyResourceSprites (FieldSprites);

		// Menu Slot Detail Avatars
		DestroyResourceSprites (SlotDetailAvatar_Pack_1);
		DestroyResourceSprites (SlotDetailAvatar_Pack_2);

		DestroyResourceSprites (SlotDetailAvatarGolden_Pack_1);
		DestroyResourceSprites (SlotDetailAvatarGolden_Pack_2);

		// Menu GUI Sprites
		DestroyResourceSprites (MenuGUISprites);
		DestroyResourceSprites (MiniMapSprites);
		DestroyResourceSprites (SplashScreenSprites);

		// Stickers
		DestroyResourceSprites (TreantStickers);
		DestroyResourceSprites (AxeStickers);
		DestroyResourceSprites (GunnerStickers);
		DestroyResourceSprites (TextStickers);
		DestroyResourceSprites (QueenStickers);

		// The managed references are dropped before UnloadUnusedAssets, so Unity can treat the
		// sprites' assets as unreferenced. Assets that are still referenced elsewhere stay loaded.
		Instance = null;
		Resources.UnloadUnusedAssets ();
		// Forces a managed collection after the asset unload has been requested.
		GC.Collect ();
	}

	/// <summary>
	/// Sets each entry of the passed array to null. Arrays are reference types, so the property
	/// that owns the array sees the cleared entries as well. Assigning null to the parameter
	/// changes only the local variable, not the property. A null argument does nothing.
	/// </summary>
	void DestroyResourceSprites (Sprite[] sprites)
	{
		if (sprites != null) {
			for (int i = sprites.Length - 1; i >= 0; i--) {
				sprites [i] = null;
			}
			sprites = null;
		}
	}

	// Here we load all resources we need
	public void Initialize ()
	{
		// Must run before GetSlotSprite, GetGUISprite or a USED_STICKERS sticker lookup, because
		// those read these arrays without a null check. The paths are relative to a Resources
		// folder. A missing folder yields an empty array, so lookups then return null instead of
		// failing.
		SlotSprites = Resources.LoadAll<Sprite> ("Images/GUI/Gameplay/Slots/SlotSprites");
		SlotGoldenSprites = Resources.LoadAll<Sprite> ("Images/GUI/Gameplay/Slots/SlotSprites_Golden");
		GUISprites = Resources.LoadAll<Sprite> ("Images/GUI/Gameplay/GUIData");
	}

	public void LoadFieldAssets ()
	{
		// Must run before GetFenceSprite.
		FieldSprites = Resources.LoadAll<Sprite> ("Images/Field/FieldData");
	}

	public void LoadSlotDetailAvatarAssets ()
	{
		// Normal-skin detail avatars. Both packs must be loaded before GetLargeSlotSprite is
		// called with NORMAL or with any skin other than GOLDEN.
		SlotDetailAvatar_Pack_1 = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Slots/Pack_1");
		SlotDetailAvatar_Pack_2 = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Slots/Pack_2");
	}

	public void LoadSlotDetailAvatarGoldenAssets ()
	{
		// Golden detail avatars, which GetLargeSlotSprite reads when it is given GOLDEN.
		SlotDetailAvatarGolden_Pack_1 = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Slots/Pack_1_Golden");
		SlotDetailAvatarGolden_Pack_2 = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Slots/Pack_2_Golden");
	}

	public void LoadMenuGUIAssets ()
	{
		// Source for GetMenuGUISprite, including the XP and trophy book icons.
		MenuGUISprites = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Equip_Data");
	}

	public void LoadMiniMapAssets ()
	{
		MiniMapSprites = Resources.LoadAll<Sprite> ("Images/GUI/Menu/Background_Mini");
	}

	public void LoadSplashScreenSpriteAssets ()
	{
		SplashScreenSprites = Resources.LoadAll<Sprite> ("Images/GUI/Menu/SplashScreenMini");
	}

	/// <summary>
	/// Loads one sticker set per call. USED_STICKERS has no case because GetStickerSprite serves it
	/// from GUISprites, and any set without a case loads nothing.
	/// </summary>
	public void LoadStickers (STICKER_SET stickerSetID)
	{
		switch (stickerSetID) {
		case STICKER_SET.AXE:
			LoadAxeStickers ();
			break;
		case STICKER_SET.GUNNER:
			LoadGunnerStickers ();
			break;
		case STICKER_SET.QUEEN:
			LoadQueenStickers ();
			break;
		case STICKER_SET.TEXT:
			LoadTextStickers ();
			break;
		case STICKER_SET.TREANT:
			LoadTreantStickers ();
			break;

		}
	}

	/// <summary>
	/// Calling a loader again replaces the array with a fresh LoadAll result.
	/// </summary>
	public void LoadTreantStickers ()
	{
		TreantStickers = Resources.LoadAll<Sprite> (GAME_PATH.STICKER_TREANT_AVATAR_PACK_PATH);
	}

	public void LoadGunnerStickers ()
	{
		GunnerStickers = Resources.LoadAll<Sprite> (GAME_PATH.STICKER_GUNNER_AVATAR_PACK_PATH);
	}

	public void LoadAxeStickers ()
	{
		AxeStickers = Resources.LoadAll<Sprite> (GAME_PATH.STICKER_AXE_AVATAR_PACK_PATH);
	}

	public void LoadQueenStickers ()
	{
		QueenStickers = Resources.LoadAll<Sprite> (GAME_PATH.STICKER_QUEEN_AVATAR_PACK_PATH);
	}

	public void LoadTextStickers ()
	{
		TextStickers = Resources.LoadAll<Sprite> (GAME_PATH.STICKER_TEXT_AVATAR_PACK_PATH);
	}

	#region Override
	/// <summary>
	/// Only forwards to the base implementation, with the same delay.
	/// </summary>
	public override void DestroyPineGameObject (float delay = 0)
	{
		base.DestroyPineGameObject (delay);
	}
	#endregion Override

	#region GET
	/// <summary>
	/// Picks the array that matches the set and searches it by name through GetSprite. For example,
	/// (AXE, "x") scans AxeStickers, which is still null if LoadAxeStickers has not run. A set
	/// without a case returns null without searching anything.
	/// </summary>
	public Sprite GetStickerSprite (STICKER_SET stickerSetID, string stickerAnimationID)
	{
		Sprite sprite = null;

		switch (stickerSetID) {
		case STICKER_SET.USED_STICKERS:
			sprite = GetSprite (GUISprites, stickerAnimationID);
			break;
		case STICKER_SET.AXE:
			sprite = GetSprite (AxeStickers, stickerAnimationID);
			break;
		case STICKER_SET.GUNNER:
			sprite = GetSprite (GunnerStickers, stickerAnimationID);
			break;
		case STICKER_SET.QUEEN:
			sprite = GetSprite (QueenStickers, stickerAnimationID);
			break;
		case STICKER_SET.TEXT:
			sprite = GetSprite (TextStickers, stickerAnimationID);
			break;
		case STICKER_SET.TREANT:
			sprite = GetSprite (TreantStickers, stickerAnimationID);
			break;
		}

		return sprite;
	}

	/// <summary>
	/// Linear search by exact, case-sensitive name. The first match wins and no match gives null.
	/// The array must not be null and must not contain null entries, because each entry's name is
	/// read.
	/// </summary>
	public Sprite GetSlotSprite (Sprite[] slotSprites, string name)
	{
		Sprite slotSprite = null;

		int count = slotSprites.Length;

		for (int i = 0; i < count; i++) {
			if (slotSprites [i].name.Equals (name)) {
				slotSprite = slotSprites [i];
				break;
			}
		}

		return slotSprite;
	}

	/// <summary>
	/// Builds the avatar name from all five arguments. Only GOLDEN searches the golden set; NORMAL,
	/// ULTIMATE and any other skin search SlotSprites, while the name still carries the skin affix
	/// that GetSpriteName added.
	/// </summary>
	public Sprite GetSlotSprite (SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isEnemySlot, bool isLocked, SOLDIER_SKIN_TYPE skinType)
	{
		Sprite slotSprite = null;

		string spriteName = GetSpriteName (soldierRace, soldierClass, isEnemySlot, isLocked, skinType);

		switch (skinType) {
		case SOLDIER_SKIN_TYPE.NORMAL:
			slotSprite = GetSlotSprite (SlotSprites, spriteName);
			break;
		case SOLDIER_SKIN_TYPE.GOLDEN:
			slotSprite = GetSlotSprite (SlotGoldenSprites, spriteName);
			break;
		default:
			slotSprite = GetSlotSprite (SlotSprites, spriteName);
			break;
		}

		return slotSprite;
	}

	/// <summary>
	/// Same first-match name search as GetSlotSprite, over a single detail pack.
	/// </summary>
	public Sprite GetLargeSlotSprite (Sprite[] largeSprites, string name)
	{
		Sprite largeSlotSprite = null;

		int count = largeSprites.Length;

		for (int i = 0; i < count; i++) {
			if (largeSprites [i].name.Equals (name)) {
				largeSlotSprite = largeSprites [i];
				break;
			}
		}

		return largeSlotSprite;
	}

	/// <summary>
	/// Tries the first pack and falls back to the second only when nothing matched, so a name
	/// present in both packs resolves to pack 1.
	/// </summary>
	public Sprite GetLargeSlotSprite (Sprite[] largeSprites_1, Sprite[] largeSprites_2, string name)
	{
		Sprite largeSlotSprite = GetLargeSlotSprite (largeSprites_1, name);

		if (largeSlotSprite == null) {
			largeSlotSprite = GetLargeSlotSprite (largeSprites_2, name);
		}

		return largeSlotSprite;
	}

	/// <summary>
	/// Always builds the friendly, unlocked name by passing false for isEnemySlot and isLocked, so
	/// the base ends in "_blue". For example, ELF, TREANT, NORMAL gives "treant_avatar_blue" with
	/// no skin affix, searched in pack 1 and then in pack 2.
	/// </summary>
	public Sprite GetLargeSlotSprite (SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, SOLDIER_SKIN_TYPE skinType)
	{
		Sprite largeSlotSprite = null;

		string spriteName = GetSpriteName (soldierRace, soldierClass, false, false, skinType);

		switch (skinType) {
		case SOLDIER_SKIN_TYPE.NORMAL:
			largeSlotSprite = GetLargeSlotSprite (SlotDetailAvatar_Pack_1, SlotDetailAvatar_Pack_2, spriteName);
			break;
		case SOLDIER_SKIN_TYPE.GOLDEN:
			largeSlotSprite = GetLargeSlotSprite (SlotDetailAvatarGolden_Pack_1, SlotDetailAvatarGolden_Pack_2, spriteName);
			break;
		default:
			largeSlotSprite = GetLargeSlotSprite (SlotDetailAvatar_Pack_1, SlotDetailAvatar_Pack_2, spriteName);
			break;
		}

		return largeSlotSprite;
	}

	/// <summary>
	/// Maps race and class to a base avatar name, then appends "_red" for an enemy or "_blue"
	/// otherwise, and then "_locked" if the slot is locked. For example, HUMAN, GUNNER, enemy,
	/// locked gives "ranger_avatar_red_locked". A race other than the four handled ones, or a class
	/// not listed for the race, leaves the base empty, so only the suffixes remain.
	/// </summary>
	public string GetSpriteName (SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isEnemySlot, bool isLocked)
	{
		string spriteName = string.Empty;

		if (soldierRace == SOLDIER_RACE.NONE) {
			spriteName = GetNoneRaceSpriteName (soldierClass);
		} else if (soldierRace == SOLDIER_RACE.HUMAN) {
			spriteName = GetHumanRaceSpriteName (soldierClass);
		} else if (soldierRace == SOLDIER_RACE.ELF) {
			spriteName = GetElfRaceSpriteName (soldierClass);
		} else if (soldierRace == SOLDIER_RACE.ORC) {
			spriteName = GetOrcRaceSpriteName (soldierClass);
		} else if (soldierRace == SOLDIER_RACE.UNDEAD) {
			spriteName = GetUndeadRaceSpriteName (soldierClass);
		}

		var newSb = new System.Text.StringBuilder (spriteName);
		newSb.Append (isEnemySlot ? "_red" : "_blue");
		if (isLocked) {
			newSb.Append ("_locked");
		}

		return newSb.ToString ();
	}

	/// <summary>
	/// Adds the skin affix after the four-argument name: "_gold" for GOLDEN, "_ultimate" for
	/// ULTIMATE, and nothing otherwise. The two parts are handed to PineUtil.CreateStrings in that
	/// order.
	/// </summary>
	public string GetSpriteName (SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isEnemySlot, bool isLocked, SOLDIER_SKIN_TYPE skinType)
	{
		string skinAffix = string.Empty;

		string spriteName = GetSpriteName (soldierRace, soldierClass, isEnemySlot, isLocked);

		switch (skinType) {
		case SOLDIER_SKIN_TYPE.NORMAL:
			skinAffix = string.Empty;
			break;
		case SOLDIER_SKIN_TYPE.GOLDEN:
			skinAffix = "_gold";
			break;
		case SOLDIER_SKIN_TYPE.ULTIMATE:
			skinAffix = "_ultimate";
			break;
		default:
			skinAffix = string.Empty;
			break;
		}

		spriteName = PineUtil.CreateStrings (new string[] { spriteName, skinAffix });

		return spriteName;
	}

	/// <summary>
	/// Gives an empty base for every class.
	/// </summary>
	string GetNoneRaceSpriteName (SOLDIER_CLASS soldierClass)
	{
		string slotSpriteName = string.Empty;

		return slotSpriteName;
	}

	/// <summary>
	/// Maps each human class to its base avatar name; classes not listed give an empty base.
	/// Several names differ from the enum names, for example GUNNER maps to "ranger_avatar" and
	/// CAVALRY to "knight_avatar", so art must be named after the mapped string.
	/// </summary>
	string GetHumanRaceSpriteName (SOLDIER_CLASS soldierClass)
	{
		string slotSpriteName = string.Empty;

		switch (soldierClass) {
		case SOLDIER_CLASS.SWORDMAN:
			slotSpriteName = "warriors_avatar";
			break;
		case SOLDIER_CLASS.GUNNER:
			slotSpriteName = "ranger_avatar";
			break;
		case SOLDIER_CLASS.GIANT:
			slotSpriteName = "giant_avatar";
			break;
		case SOLDIER_CLASS.CAVALRY:
			slotSpriteName = "knight_avatar";
			break;
		case SOLDIER_CLASS.PRIEST:
			slotSpriteName = "priest_avatar";
			break;
		case SOLDIER_CLASS.LANCER:
			slotSpriteName = "spear_avatar";
			break;
		case SOLDIER_CLASS.BALLOON:
			slotSpriteName = "balloon_avatar";
			break;
		case SOLDIER_CLASS.GLADIATOR:
			slotSpriteName = "gladiator_avatar";
			break;
		default:
			break;
		}

		return slotSpriteName;
	}

	/// <summary>
	/// Elf mapping. GROVE maps to "mini_treant_avatar", and classes not listed give an empty base.
	/// </summary>
	string GetElfRaceSpriteName (SOLDIER_CLASS soldierClass)
	{
		string slotSpriteName = string.Empty;

		switch (soldierClass) {
		case SOLDIER_CLASS.HUNTRESS:
			slotSpriteName = "bow_elf_avatar";
			break;
		case SOLDIER_CLASS.CENTAURUS:
			slotSpriteName = "centaur_avatar";
			break;
		case SOLDIER_CLASS.TREANT:
			slotSpriteName = "treant_avatar";
			break;
		case SOLDIER_CLASS.DRUID:
			slotSpriteName = "druid_avatar";
			break;
		case SOLDIER_CLASS.GROVE:
			slotSpriteName = "mini_treant_avatar";
			break;
		case SOLDIER_CLASS.ANGEL:
			slotSpriteName = "angel_avatar";
			break;
		default:
			break;
		}

		return slotSpriteName;
	}

	/// <summary>
	/// Orc mapping. Only the seven listed classes get a base name; for example, RIDER maps to
	/// "calvary_orc_avatar".
	/// </summary>
	string GetOrcRaceSpriteName (SOLDIER_CLASS soldierClass)
	{
		string slotSpriteName = string.Empty;

		switch (soldierClass) {
		case SOLDIER_CLASS.BEAST:
			slotSpriteName = "giant_orc_avatar";
			break;
		case SOLDIER_CLASS.SPEARMAN:
			slotSpriteName = "axe_thrower_avatar";
			break;
		case SOLDIER_CLASS.SHAMAN:
			slotSpriteName = "priest_orc_avatar";
			break;
		case SOLDIER_CLASS.RIDER:
			slotSpriteName = "calvary_orc_avatar";
			break;
		case SOLDIER_CLASS.AXE:
			slotSpriteName = "warrior_orc_avatar";
			break;
		case SOLDIER_CLASS.HORDE:
			slotSpriteName = "horde_avatar";
			break;
		case SOLDIER_CLASS.WINGS_RIDER:
			slotSpriteName = "wind_rider_avatar";
			break;
		default:
			break;
		}
		return slotSpriteName;
	}

	/// <summary>
	/// Undead mapping. NECROMANCER_MINION and BOMB_SHIP_MINION have no entry, so they give an empty
	/// base.
	/// </summary>
	string GetUndeadRaceSpriteName (SOLDIER_CLASS soldierClass)
	{
		string slotSpriteName = string.Empty;

		switch (soldierClass) {
		case SOLDIER_CLASS.SKELETON:
			slotSpriteName = "skeleton_avatar";
			break;
		case SOLDIER_CLASS.FLETCHER:
			slotSpriteName = "fletcher_avatar";
			break;
		case SOLDIER_CLASS.NECROMANCER:
			slotSpriteName = "dark_lord_avatar";
			break;
		case SOLDIER_CLASS.DRAGON:
			slotSpriteName = "skulldragon_avatar";
			break;
		case SOLDIER_CLASS.BOMB_BAT:
			slotSpriteName = "boombat_avatar";
			break;
		case SOLDIER_CLASS.BOMB_SHIP:
			slotSpriteName = "boomship_avatar";
			break;
		default:
			break;
		}

		return slotSpriteName;
	}

	/// <summary>
	/// Searches GUISprites by exact name; Initialize must have run first.
	/// </summary>
	public Sprite GetGUISprite (string name)
	{
		Sprite guiSprite = null;

		int count = GUISprites.Length;

		for (int i = 0; i < count; i++) {
			if (GUISprites [i].name.Equals (name)) {
				guiSprite = GUISprites [i];
				break;
			}
		}

		return guiSprite;
	}

	/// <summary>
	/// Searches MenuGUISprites by exact name; LoadMenuGUIAssets must have run first.
	/// </summary>
	public Sprite GetMenuGUISprite (string name)
	{
		Sprite menuGUISprite = null;

		int count = MenuGUISprites.Length;

		for (int i = 0; i < count; i++) {
			if (MenuGUISprites [i].name.Equals (name)) {
				menuGUISprite = MenuGUISprites [i];
				break;
			}
		}

		return menuGUISprite;
	}

	/// <summary>
	/// Searches MiniMapSprites by exact name; LoadMiniMapAssets must have run first.
	/// </summary>
	public Sprite GetMiniMapSprite (string name)
	{
		Sprite miniMapSprite = null;

		int count = MiniMapSprites.Length;

		for (int i = 0; i < count; i++) {
			if (MiniMapSprites [i].name.Equals (name)) {
				miniMapSprite = MiniMapSprites [i];
				break;
			}
		}

		return miniMapSprite;
	}

	/// <summary>
	/// Searches the field set that LoadFieldAssets fills, with the same first-match rule.
	/// </summary>
	public Sprite GetFenceSprite (string spriteName)
	{
		Sprite fenceSprite = null;

		var count = FieldSprites.Length;

		for (int i = 0; i < count; i++) {
			if (FieldSprites [i].name.Equals (spriteName)) {
				fenceSprite = FieldSprites [i];
				break;
			}
		}

		return fenceSprite;
	}

	/// <summary>
	/// General form of the name search, used for stickers and splash images. A null array fails at
	/// the Length read.
	/// </summary>
	public Sprite GetSprite (Sprite[] sprites, string spriteName)
	{
		Sprite sprite = null;

		int count = sprites.Length;

		for (int i = 0; i < count; i++) {
			if (sprites [i].name.Equals (spriteName)) {
				sprite = sprites [i];
				break;
			}
		}

		return sprite;
	}

	/// <summary>
	/// Levels 1 to 5 map to "book_xp_01" through "book_xp_05", and any other value passes an empty
	/// name to the lookup. The lookup reads MenuGUISprites, so LoadMenuGUIAssets must run first.
	/// </summary>
	public Sprite GetXpTomeBookSprite (XP_TOME_BOOK xpTomeBookID)
	{
		string xpBookSpriteName = string.Empty;

		switch (xpTomeBookID) {
		case XP_TOME_BOOK.LEVEL_1:
			xpBookSpriteName = "book_xp_01";
			break;
		case XP_TOME_BOOK.LEVEL_2:
			xpBookSpriteName = "book_xp_02";
			break;
		case XP_TOME_BOOK.LEVEL_3:
			xpBookSpriteName = "book_xp_03";
			break;
		case XP_TOME_BOOK.LEVEL_4:
			xpBookSpriteName = "book_xp_04";
			break;
		case XP_TOME_BOOK.LEVEL_5:
			xpBookSpriteName = "book_xp_05";
			break;
		default:
			xpBookSpriteName = string.Empty;
			break;
		}

		return GetMenuGUISprite (xpBookSpriteName);
	}

	/// <summary>
	/// Same scheme with "book_trophy_" names. The local variable is still called xpBookSpriteName
	/// here.
	/// </summary>
	public Sprite GetTrophyTomeBookSprite (TROPHY_TOME_BOOK trophyTomeBookID)
	{
		string xpBookSpriteName = string.Empty;

		switch (trophyTomeBookID) {
		case TROPHY_TOME_BOOK.LEVEL_1:
			xpBookSpriteName = "book_trophy_01";
			break;
		case TROPHY_TOME_BOOK.LEVEL_2:
			xpBookSpriteName = "book_trophy_02";
			break;
		case TROPHY_TOME_BOOK.LEVEL_3:
			xpBookSpriteName = "book_trophy_03";
			break;
		case TROPHY_TOME_BOOK.LEVEL_4:
			xpBookSpriteName = "book_trophy_04";
			break;
		case TROPHY_TOME_BOOK.LEVEL_5:
			xpBookSpriteName = "book_trophy_05";
			break;
		default:
			xpBookSpriteName = string.Empty;
			break;
		}

		return GetMenuGUISprite (xpBookSpriteName);
	}

	/// <summary>
	/// Returns two Resources paths through the ref parameters. The folder is the race folder, "/",
	/// the class folder followed by the skin folder affix, "/", and the team folder. The file is
	/// the class file name, the skin file affix and the team file name, with "_Orc" added for
	/// BEAST. isEnemy is negated because the team helpers take isBlue.
	/// </summary>
	public void GetSoldierSpineDataAssets (SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, bool isEnemy, SOLDIER_SKIN_TYPE skinType, ref string skeletonDataPath, ref string materialPath)
	{
		var soldierSpineRaceFolder = GetSoldierSpineRaceDataFolderPath (soldierRace);
		var soldierClassFolder = GetSoldierClassFolderName (soldierClass);
		var soldierSkinTypeFolderAffix = GetSoldierSkinTypeFolderAffix (skinType);
		var soldierTeamColorFolder = GetSoldierTeamColorFolderName (!isEnemy);
		var finalFolder = PineUtil.CreateStrings (new string[] {soldierSpineRaceFolder, "/", soldierClassFolder, soldierSkinTypeFolderAffix, "/", soldierTeamColorFolder});

		var soldierClassFile = GetSoldierClassFileName (soldierClass);
		var soldierSkinTypeFileName = GetSoldierSkinTypeFileAffix (skinType);
		var soldierTeamColorFile = GetSoldierTeamColorFileName (!isEnemy);
		string finalFile = string.Empty;
		if (soldierClass == SOLDIER_CLASS.BEAST) {
			finalFile = PineUtil.CreateStrings (new string[] {soldierClassFile, soldierSkinTypeFileName, soldierTeamColorFile, "_Orc"});
		} else {
			finalFile = PineUtil.CreateStrings (new string[] {soldierClassFile, soldierSkinTypeFileName, soldierTeamColorFile});
		}

		// These three classes end their paths with the literal suffixes "_Skel_SkeletonData" and
		// "_Skel_Material". Every other class uses the GAME_PATH affixes.
		if (soldierClass == SOLDIER_CLASS.GIANT || soldierClass == SOLDIER_CLASS.BEAST || soldierClass == SOLDIER_CLASS.TREANT) {
			skeletonDataPath = PineUtil.CreateStrings (new string[]{ finalFolder, "/", finalFile, "_Skel_SkeletonData" });
			materialPath = PineUtil.CreateStrings (new string[] { finalFolder, "/", finalFile, "_Skel_Material" });
		} else {
			skeletonDataPath = PineUtil.CreateStrings (new string[]{ finalFolder, "/", finalFile, GAME_PATH.SPINE_DATA_SKELETON_ANIMATION_FILE_DATA_AFFIX });
			materialPath = PineUtil.CreateStrings (new string[] { finalFolder, "/", finalFile, GAME_PATH.SPINE_DATA_MATERIAL_FILE_AFFIX });
		}
	}

	/// <summary>
	/// A race without a case, such as NONE, gives an empty race folder.
	/// </summary>
	string GetSoldierSpineRaceDataFolderPath (SOLDIER_RACE race)
	{
		var folder = string.Empty;
		switch (race) {
		case SOLDIER_RACE.HUMAN:
			folder = GAME_PATH.SOLDIER_HUMAN_DATA_FOLDER_PATH;
			break;
		case SOLDIER_RACE.ELF:
			folder = GAME_PATH.SOLDIER_ELF_DATA_FOLDER_PATH;
			break;
		case SOLDIER_RACE.ORC:
			folder = GAME_PATH.SOLDIER_ORC_DATA_FOLDER_PATH;
			break;
		case SOLDIER_RACE.UNDEAD:
			folder = GAME_PATH.SOLDIER_UNDEAD_DATA_FOLDER_PATH;
			break;
		}
		return folder;
	}

	/// <summary>
	/// Maps each class to its folder name; a class without a case gives an empty name. The minion
	/// classes have entries here even though the avatar name tables leave them out.
	/// </summary>
	string GetSoldierClassFolderName (SOLDIER_CLASS soldierClass)
	{
		var folder = string.Empty;
		switch (soldierClass) {
		case SOLDIER_CLASS.SWORDMAN:
			folder = GAME_PATH.SPINE_DATA_SWORDMAN_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.GUNNER:
			folder = GAME_PATH.SPINE_DATA_GUNNER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.GIANT:
			folder = GAME_PATH.SPINE_DATA_GIANT_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.CAVALRY:
			folder = GAME_PATH.SPINE_DATA_CAVALRY_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.PRIEST:
			folder = GAME_PATH.SPINE_DATA_PRIEST_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.LANCER:
			folder = GAME_PATH.SPINE_DATA_LANCER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.BALLOON:
			folder = GAME_PATH.SPINE_DATA_BALLOON_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.GLADIATOR:
			folder = GAME_PATH.SPINE_DATA_GLADIATOR_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.HUNTRESS:
			folder = GAME_PATH.SPINE_DATA_HUNTRESS_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.CENTAURUS:
			folder = GAME_PATH.SPINE_DATA_CENTAURUS_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.TREANT:
			folder = GAME_PATH.SPINE_DATA_TREANT_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.DRUID:
			folder = GAME_PATH.SPINE_DATA_DRUID_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.GROVE:
			folder = GAME_PATH.SPINE_DATA_TREANT_MINION_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.TREANT_MINION:
			folder = GAME_PATH.SPINE_DATA_GROVE_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.ANGEL:
			folder = GAME_PATH.SPINE_DATA_ANGEL_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.BEAST:
			folder = GAME_PATH.SPINE_DATA_BEAST_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.SPEARMAN:
			folder = GAME_PATH.SPINE_DATA_SPEARMAN_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.SHAMAN:
			folder = GAME_PATH.SPINE_DATA_SHAMAN_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.RIDER:
			folder = GAME_PATH.SPINE_DATA_RIDER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.AXE:
			folder = GAME_PATH.SPINE_DATA_AXE_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.HORDE:
			folder = GAME_PATH.SPINE_DATA_HORDE_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.WINGS_RIDER:
			folder = GAME_PATH.SPINE_DATA_WINGS_RIDER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.SKELETON:
			folder = GAME_PATH.SPINE_DATA_SKELETON_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.FLETCHER:
			folder = GAME_PATH.SPINE_DATA_FLETCHER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.NECROMANCER:
			folder = GAME_PATH.SPINE_DATA_NECROMANCER_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.NECROMANCER_MINION:
			folder = GAME_PATH.SPINE_DATA_NECROMANCER_MINION_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.DRAGON:
			folder = GAME_PATH.SPINE_DATA_DRAGON_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.BOMB_BAT:
			folder = GAME_PATH.SPINE_DATA_BOMB_BAT_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.BOMB_SHIP:
			folder = GAME_PATH.SPINE_DATA_BOMB_SHIP_FOLDER_NAME;
			break;
		case SOLDIER_CLASS.BOMB_SHIP_MINION:
			folder = GAME_PATH.SPINE_DATA_BOMB_SHIP_MINION_FOLDER_NAME;
			break;
		}
		return folder;
	}

	/// <summary>
	/// Gives the blue team folder unless isBlue is false.
	/// </summary>
	string GetSoldierTeamColorFolderName (bool isBlue)
	{
		var folder = GAME_PATH.SOLDIER_TEAM_BLUE_FOLDER_NAME;
		if (!isBlue) {
			folder = GAME_PATH.SOLDIER_TEAM_RED_FOLDER_NAME;
		}
		return folder;
	}

	/// <summary>
	/// Starts from the normal affix, which GOLDEN and ULTIMATE override, so any other skin value
	/// uses the normal folder.
	/// </summary>
	string GetSoldierSkinTypeFolderAffix (SOLDIER_SKIN_TYPE skin)
	{
		var folderAffix = GAME_PATH.SOLDIER_NORMAL_DATA_FOLDER_AFFIX;
		if (skin == SOLDIER_SKIN_TYPE.GOLDEN) {
			folderAffix = GAME_PATH.SOLDIER_GOLDEN_DATA_FOLDER_AFFIX;
		} else if (skin == SOLDIER_SKIN_TYPE.ULTIMATE) {
			folderAffix = GAME_PATH.SOLDEIR_ULTIMATE_DATA_FOLDER_AFFIX;
		}
		return folderAffix;
	}

	/// <summary>
	/// Matches GetSoldierClassFolderName case for case, so a class added to one method needs the
	/// same addition in the other.
	/// </summary>
	string GetSoldierClassFileName (SOLDIER_CLASS soldierClass)
	{
		var file = string.Empty;
		switch (soldierClass) {
		case SOLDIER_CLASS.SWORDMAN:
			file = GAME_PATH.SPINE_DATA_SWORDMAN_FILE_NAME;
			break;
		case SOLDIER_CLASS.GUNNER:
			file = GAME_PATH.SPINE_DATA_GUNNER_FILE_NAME;
			break;
		case SOLDIER_CLASS.GIANT:
			file = GAME_PATH.SPINE_DATA_GIANT_FILE_NAME;
			break;
		case SOLDIER_CLASS.CAVALRY:
			file = GAME_PATH.SPINE_DATA_CAVALRY_FILE_NAME;
			break;
		case SOLDIER_CLASS.PRIEST:
			file = GAME_PATH.SPINE_DATA_PRIEST_FILE_NAME;
			break;
		case SOLDIER_CLASS.LANCER:
			file = GAME_PATH.SPINE_DATA_LANCER_FILE_NAME;
			break;
		case SOLDIER_CLASS.BALLOON:
			file = GAME_PATH.SPINE_DATA_BALLOON_FILE_NAME;
			break;
		case SOLDIER_CLASS.GLADIATOR:
			file = GAME_PATH.SPINE_DATA_GLADIATOR_FILE_NAME;
			break;
		case SOLDIER_CLASS.HUNTRESS:
			file = GAME_PATH.SPINE_DATA_HUNTRESS_FILE_NAME;
			break;
		case SOLDIER_CLASS.CENTAURUS:
			file = GAME_PATH.SPINE_DATA_CENTAURUS_FILE_NAME;
			break;
		case SOLDIER_CLASS.TREANT:
			file = GAME_PATH.SPINE_DATA_TREANT_FILE_NAME;
			break;
		case SOLDIER_CLASS.DRUID:
			file = GAME_PATH.SPINE_DATA_DRUID_FILE_NAME;
			break;
		case SOLDIER_CLASS.GROVE:
			file = GAME_PATH.SPINE_DATA_TREANT_MINION_FILE_NAME;
			break;
		case SOLDIER_CLASS.TREANT_MINION:
			file = GAME_PATH.SPINE_DATA_GROVE_FILE_NAME;
			break;
		case SOLDIER_CLASS.ANGEL:
			file = GAME_PATH.SPINE_DATA_ANGEL_FILE_NAME;
			break;
		case SOLDIER_CLASS.BEAST:
			file = GAME_PATH.SPINE_DATA_BEAST_FILE_NAME;
			break;
		case SOLDIER_CLASS.SPEARMAN:
			file = GAME_PATH.SPINE_DATA_SPEARMAN_FILE_NAME;
			break;
		case SOLDIER_CLASS.SHAMAN:
			file = GAME_PATH.SPINE_DATA_SHAMAN_FILE_NAME;
			break;
		case SOLDIER_CLASS.RIDER:
			file = GAME_PATH.SPINE_DATA_RIDER_FILE_NAME;
			break;
		case SOLDIER_CLASS.AXE:
			file = GAME_PATH.SPINE_DATA_AXE_FILE_NAME;
			break;
		case SOLDIER_CLASS.HORDE:
			file = GAME_PATH.SPINE_DATA_HORDE_FILE_NAME;
			break;
		case SOLDIER_CLASS.WINGS_RIDER:
			file = GAME_PATH.SPINE_DATA_WINGS_RIDER_FILE_NAME;
			break;
		case SOLDIER_CLASS.SKELETON:
			file = GAME_PATH.SPINE_DATA_SKELETON_FILE_NAME;
			break;
		case SOLDIER_CLASS.FLETCHER:
			file = GAME_PATH.SPINE_DATA_FLETCHER_FILE_NAME;
			break;
		case SOLDIER_CLASS.NECROMANCER:
			file = GAME_PATH.SPINE_DATA_NECROMANCER_FILE_NAME;
			break;
		case SOLDIER_CLASS.NECROMANCER_MINION:
			file = GAME_PATH.SPINE_DATA_NECROMANCER_MINION_FILE_NAME;
			break;
		case SOLDIER_CLASS.DRAGON:
			file = GAME_PATH.SPINE_DATA_DRAGON_FILE_NAME;
			break;
		case SOLDIER_CLASS.BOMB_BAT:
			file = GAME_PATH.SPINE_DATA_BOMB_BAT_FILE_NAME;
			break;
		case SOLDIER_CLASS.BOMB_SHIP:
			file = GAME_PATH.SPINE_DATA_BOMB_SHIP_FILE_NAME;
			break;
		case SOLDIER_CLASS.BOMB_SHIP_MINION:
			file = GAME_PATH.SPINE_DATA_BOMB_SHIP_MINION_FILE_NAME;
			break;
		}
		return file;
	}

	/// <summary>
	/// Gives the blue file name unless isBlue is false, matching the folder helper.
	/// </summary>
	string GetSoldierTeamColorFileName (bool isBlue)
	{
		var file = GAME_PATH.SPINE_DATA_TEAM_BLUE_FILE_NAME;
		if (!isBlue) {
			file = GAME_PATH.SPINE_DATA_TEAM_RED_FILE_NAME;
		}
		return file;
	}

	/// <summary>
	/// Same three-way choice as the folder affix, applied to the file name.
	/// </summary>
	string GetSoldierSkinTypeFileAffix (SOLDIER_SKIN_TYPE skin)
	{
		var fileAffix = GAME_PATH.SPINE_DATA_NORMAL_FILE_AFFIX;
		if (skin == SOLDIER_SKIN_TYPE.GOLDEN) {
			fileAffix = GAME_PATH.SPINE_DATA_GOLD_FILE_AFFIX;
		} else if (skin == SOLDIER_SKIN_TYPE.ULTIMATE) {
			fileAffix = GAME_PATH.SPINE_DATA_ULTIMATE_FILE_AFFIX;
		}
		return fileAffix;
	}

	/// <summary>
	/// LoadSplashScreenSpriteAssets must run first; otherwise GetSprite receives a null array.
	/// </summary>
	public Sprite GetSplashScreenMini (string spriteName)
	{
		return GetSprite (SplashScreenSprites, spriteName);
	}
    #endregion
}
