/*
 * Keeps the player's progress in memory and moves it to and from the save files through
 * GameDataHelper, as a Unity component held in the static Instance. LoadPlayerData must run first:
 * it either rebuilds the working lists (unlocked soldiers, bonus soldiers, unit usage, unlocked
 * maps) from the saved player record or creates a new guest record, and it loads or creates a
 * second, smaller file for version and sign-in data. Gameplay methods then change the lists or the
 * record. SavePlayerData turns the lists back into byte arrays before writing, while
 * SavePlayerFileData writes the record as it stands. Deck layouts are kept in a third file and
 * mirrored into the global EQUIPPMENT_SLOTS and PLAYER_SCENE_DATA tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerData : PineGameObject
{
    public enum SOLDIER_DECKS : int { DECK_1 = 0, DECK_2, DECK_3 };
    public enum SOLDIER_SLOT_INDEX : int { SLOT_1 = 0, SLOT_2, SLOT_3, SLOT_4, SLOT_5 };
    public static PlayerData Instance;
    /// <summary>
    /// Deck and slot counts match the members of SOLDIER_DECKS (3) and SOLDIER_SLOT_INDEX (5), and
    /// they bound every deck loop below.
    /// </summary>
    public readonly byte SOLDIER_DECK_TOTAL = 3;
    public readonly byte SOLDIER_SLOT_TOTAL = 5;
    public readonly string PLAYER_DECKS_SAVE_GAME = "playerdecksdata";
    public PlayerDecks PlayerDecksData;
    /// <summary>
    /// Unlocked soldiers as race and class pairs; written to the file as two parallel byte arrays
    /// that share each index.
    /// </summary>
    private List<CharacterSoldierKind> _UnlockSoldierKinds;
    private List<CharacterSoldierKind> _BonusCharacterKinds;
    private List<MINI_MAP> _UnlockMaps;
    /// <summary>
    /// Start of the play-time interval not yet added to TotalPlayedTimeTicks; SavePlayerData moves
    /// it forward on each save.
    /// </summary>
    private DateTime _StartGameDateTime;

    protected override void Awake()
    {
        base.Awake();

        // IsUnique is decided from Instance before CreateSingleton runs, so only an object that
        // found no Instance is flagged; OnDestroy uses the flag to decide whether to write the
        // file.
        if (Instance == null)
        {
            IsUnique = true;
        }
        CreateSingleton<PlayerData>(ref Instance, true);

        // The lists are created here so that LoadPlayerData can clear and refill them;
        // LoadPlayerData therefore has to come after Awake.
        _UnlockSoldierKinds = new List<CharacterSoldierKind>();
        _BonusCharacterKinds = new List<CharacterSoldierKind>();
        UsageUnits = new List<PlayerUsageUnit>();
        _UnlockMaps = new List<MINI_MAP>();

        _StartGameDateTime = DateTime.UtcNow;
    }

    void OnDestroy()
    {
        // Writes the record without rebuilding its arrays, so list changes made since the last
        // SavePlayerData are not part of this write.
        if (IsUnique)
        {
            SavePlayerFileData();
        }
    }

    public bool IsUnique { private set; get; }
    public SavedPlayerData PlayerDataFile { private set; get; }

    public List<PlayerUsageUnit> UsageUnits { private set; get; }

    public List<CharacterSoldierKind> UnlockSoldierKinds
    {
        get
        {
            return _UnlockSoldierKinds;
        }
    }

    public List<CharacterSoldierKind> BonusSoldierKinds
    {
        get
        {
            return _BonusCharacterKinds;
        }
    }
    public List<MINI_MAP> UnlockMap
    {
        get
        {
            return _UnlockMaps;
        }
    }
    public SavedPlayerStuffData PlayerStuffDataFile { get; private set; }

    #region For 4 Quick Slot

    public void InitializePlayerDeckData()
    {
        // On a first run, the defaults below are copied from PLAYER_SCENE_DATA, which the
        // new-player branch of LoadPlayerData fills from the level-1 unlocks; calling
        // LoadPlayerData first gives decks made of those units. The new decks are not written to
        // disk here, only by SavePlayerDeckData.
        LoadPlayerDeckData();
        if (PlayerDecksData == null)
        {
            PlayerDecksData = new PlayerDecks();
            PlayerDecksData.DeckActiveIndex = 0;
            PlayerDecksData.Decks = new SoldierEquippedSlotDeck[SOLDIER_DECK_TOTAL];

            // Every deck starts with the same five race and class pairs as the current scene
            // slots.
            for (int deckIndex = 0; deckIndex < SOLDIER_DECK_TOTAL; deckIndex++)
            {
                PlayerDecksData.Decks[deckIndex] = new SoldierEquippedSlotDeck();
                PlayerDecksData.Decks[deckIndex].RACES = new byte[SOLDIER_SLOT_TOTAL];
                PlayerDecksData.Decks[deckIndex].CLASSES = new byte[SOLDIER_SLOT_TOTAL];

                PlayerDecksData.Decks[deckIndex].RACES[0] = (byte)PLAYER_SCENE_DATA.SLOT_1_RACE;
                PlayerDecksData.Decks[deckIndex].CLASSES[0] = (byte)PLAYER_SCENE_DATA.SLOT_1_CLASS;

                PlayerDecksData.Decks[deckIndex].RACES[1] = (byte)PLAYER_SCENE_DATA.SLOT_2_RACE;
                PlayerDecksData.Decks[deckIndex].CLASSES[1] = (byte)PLAYER_SCENE_DATA.SLOT_2_CLASS;

                PlayerDecksData.Decks[deckIndex].RACES[2] = (byte)PLAYER_SCENE_DATA.SLOT_3_RACE;
                PlayerDecksData.Decks[deckIndex].CLASSES[2] = (byte)PLAYER_SCENE_DATA.SLOT_3_CLASS;

                PlayerDecksData.Decks[deckIndex].RACES[3] = (byte)PLAYER_SCENE_DATA.SLOT_4_RACE;
                PlayerDecksData.Decks[deckIndex].CLASSES[3] = (byte)PLAYER_SCENE_DATA.SLOT_4_CLASS;

                PlayerDecksData.Decks[deckIndex].RACES[4] = (byte)PLAYER_SCENE_DATA.SLOT_5_RACE;
                PlayerDecksData.Decks[deckIndex].CLASSES[4] = (byte)PLAYER_SCENE_DATA.SLOT_5_CLASS;
            }
            // Mirrors the new decks into the 3 by 5 EQUIPPMENT_SLOTS tables, indexed [deck, slot].
            for (int deckIndex = 0; deckIndex < SOLDIER_DECK_TOTAL; deckIndex++)
            {
                for (int slotIndex = 0; slotIndex < SOLDIER_SLOT_TOTAL; slotIndex++)
                {
                    EQUIPPMENT_SLOTS.SOLDIER_RACES[deckIndex, slotIndex] = (SOLDIER_RACE)PlayerDecksData.Decks[deckIndex].RACES[slotIndex];
                    EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deckIndex, slotIndex] = (SOLDIER_CLASS)PlayerDecksData.Decks[deckIndex].CLASSES[slotIndex];
                }
            }
        }
        else
        {
            // A saved layout fills every deck and slot of the global tables, then the active
            // deck's five slots become the current scene slots. DeckActiveIndex must lie between 0
            // and 2, since it indexes Decks.
            for (int deckIndex = 0; deckIndex < SOLDIER_DECK_TOTAL; deckIndex++)
            {
                for (int slotIndex = 0; slotIndex < SOLDIER_SLOT_TOTAL; slotIndex++)
                {
                    EQUIPPMENT_SLOTS.SOLDIER_RACES[deckIndex, slotIndex] = (SOLDIER_RACE)PlayerDecksData.Decks[deckIndex].RACES[slotIndex];
                    EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deckIndex, slotIndex] = (SOLDIER_CLASS)PlayerDecksData.Decks[deckIndex].CLASSES[slotIndex];
                }
            }
            PLAYER_SCENE_DATA.SLOT_1_RACE = (SOLDIER_RACE)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].RACES[0];
            PLAYER_SCENE_DATA.SLOT_1_CLASS = (SOLDIER_CLASS)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].CLASSES[0];

            PLAYER_SCENE_DATA.SLOT_2_RACE = (SOLDIER_RACE)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].RACES[1];
            PLAYER_SCENE_DATA.SLOT_2_CLASS = (SOLDIER_CLASS)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].CLASSES[1];

            PLAYER_SCENE_DATA.SLOT_3_RACE = (SOLDIER_RACE)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].RACES[2];
            PLAYER_SCENE_DATA.SLOT_3_CLASS = (SOLDIER_CLASS)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].CLASSES[2];

            PLAYER_SCENE_DATA.SLOT_4_RACE = (SOLDIER_RACE)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].RACES[3];
            PLAYER_SCENE_DATA.SLOT_4_CLASS = (SOLDIER_CLASS)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].CLASSES[3];

            PLAYER_SCENE_DATA.SLOT_5_RACE = (SOLDIER_RACE)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].RACES[4];
            PLAYER_SCENE_DATA.SLOT_5_CLASS = (SOLDIER_CLASS)PlayerDecksData.Decks[PlayerDecksData.DeckActiveIndex].CLASSES[4];
        }
    }

    /// <summary>
    /// Needs PlayerDecksData to exist, so InitializePlayerDeckData must run first. All three decks
    /// are copied back from EQUIPPMENT_SLOTS, not only the selected one, and selectDeck is stored
    /// as a byte that the next load uses as an index.
    /// </summary>
    public void SavePlayerDeckData(int selectDeck)
    {
        PlayerDecksData.DeckActiveIndex = (byte)selectDeck;

        for (int deckIndex = 0; deckIndex < SOLDIER_DECK_TOTAL; deckIndex++)
        {
            for (int slotIndex = 0; slotIndex < SOLDIER_SLOT_TOTAL; slotIndex++)
            {
                PlayerDecksData.Decks[deckIndex].RACES[slotIndex] = (byte)EQUIPPMENT_SLOTS.SOLDIER_RACES[deckIndex, slotIndex];
                PlayerDecksData.Decks[deckIndex].CLASSES[slotIndex] = (byte)EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deckIndex, slotIndex];
            }
        }
        GameDataHelper.SavePlayerEquipmentDeckCard(PlayerDecksData);
    }

    public void LoadPlayerDeckData()
    {
        // The as cast leaves PlayerDecksData null when nothing usable is loaded, and
        // InitializePlayerDeckData takes that as a first run.
        PlayerDecksData = GameDataHelper.LoadPlayerEquipmentDeckCard() as PlayerDecks;
    }

    #endregion

    public void SavePlayerStuffData()
    {
        GameDataHelper.SavePlayerStuffData(PlayerStuffDataFile);
    }
    public void CreateNewPlayerStuffData()
    {
        // Used by the new-player path, so a fresh install is stamped with the current GAME_SETTING
        // version and no sign-in method.
        PlayerStuffDataFile                     = new SavedPlayerStuffData(); 
        PlayerStuffDataFile.GameVersion         = GAME_SETTING.LASTEST_VERSION;
        PlayerStuffDataFile.AuthenticationMethod = AUTHENTICATION_METHOD.NONE;
        SavePlayerStuffData();
    }

    public void CreateOldPlayerStuffData()
    {
        PlayerStuffDataFile = new SavedPlayerStuffData(); 
        // Used when a player file exists but no stuff file was found, so such a player is stamped
        // with version 0 instead of the latest version.
        PlayerStuffDataFile.GameVersion = 0;
        PlayerStuffDataFile.AuthenticationMethod = AUTHENTICATION_METHOD.NONE;
        SavePlayerStuffData();
    }

    /// <summary>
    /// Turns each working list into a fresh array that matches its current Count, so removals are
    /// saved too. Only the race and class of each soldier kind go into the file.
    /// </summary>
    public void SavePlayerData()
    {
        int unlockSoldierTotal = _UnlockSoldierKinds.Count;
        PlayerDataFile.UnlockSoldierRaces = new byte[unlockSoldierTotal];
        PlayerDataFile.UnlockSoldierClasses = new byte[unlockSoldierTotal];

        for (int soldierIndex = 0; soldierIndex < unlockSoldierTotal; soldierIndex++)
        {
            PlayerDataFile.UnlockSoldierRaces[soldierIndex] = (byte)_UnlockSoldierKinds[soldierIndex].SoldierRace;
            PlayerDataFile.UnlockSoldierClasses[soldierIndex] = (byte)_UnlockSoldierKinds[soldierIndex].SoldierClass;
        }

        int bonusSoldierTotal = _BonusCharacterKinds.Count;
        PlayerDataFile.BonusSoldierRaces = new byte[bonusSoldierTotal];
        PlayerDataFile.BonusSoldierClasses = new byte[bonusSoldierTotal];
        for (int i = 0; i < bonusSoldierTotal; i++)
        {
            PlayerDataFile.BonusSoldierRaces[i] = (byte)_BonusCharacterKinds[i].SoldierRace;
            PlayerDataFile.BonusSoldierClasses[i] = (byte)_BonusCharacterKinds[i].SoldierClass;
        }

        int unlockUnitUsageTotal = UsageUnits.Count;
        // PlayerUsageUnit is a class (its elements are changed in place through the list indexer
        // in IncreaseUsingUnit), so the array and the list hold the same objects.
        PlayerDataFile.UsageUnits = new PlayerUsageUnit[unlockUnitUsageTotal];

        for (int unitIndex = 0; unitIndex < unlockUnitUsageTotal; unitIndex++)
        {
            PlayerDataFile.UsageUnits[unitIndex] = UsageUnits[unitIndex];
        }

        // Adds only the time since the last save and then moves the start forward; without the
        // reset, each save would count the same time again. For example, saves at minute 10 and
        // minute 25 add 10 and 15 minutes, not 10 and 25.
        DateTime currentDateTime = DateTime.UtcNow;
        long playerTimeInTicks = (currentDateTime - _StartGameDateTime).Ticks;
        _StartGameDateTime = currentDateTime;
        PlayerDataFile.TotalPlayedTimeTicks += playerTimeInTicks;

        int unlockMapTotal = _UnlockMaps.Count;
        PlayerDataFile.UnlockMap = new byte[unlockMapTotal];
        for (int mapIndex = 0; mapIndex < unlockMapTotal; mapIndex++)
        {
            PlayerDataFile.UnlockMap[mapIndex] = (byte)_UnlockMaps[mapIndex];
        }

        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    /// <summary>
    /// Writes the record as it is, without rebuilding the arrays from the lists.
    /// </summary>
    public void SavePlayerFileData()
    {
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    public void LoadPlayerData()
    {
        // Clearing and setting Capacity to 0 empties each list and frees its storage, so a second
        // call doesn't add the loaded entries twice.
        _UnlockSoldierKinds.Clear();
        _UnlockSoldierKinds.Capacity = 0;

        _BonusCharacterKinds.Clear();
        _BonusCharacterKinds.Capacity = 0;

        UsageUnits.Clear();
        UsageUnits.Capacity = 0;

        _UnlockMaps.Clear();
        _UnlockMaps.Capacity = 0;

        PlayerDataFile = GameDataHelper.LoadPlayerData() as SavedPlayerData;

        // A loaded record is brought up to date: each field that is missing or zero gets a default
        // before play, which lets files written before those fields existed still load.
        if (PlayerDataFile != null)
        {
            // Race and class arrays are read as pairs by index, so BonusSoldierClasses and
            // UnlockSoldierClasses must be at least as long as their race arrays.
            int unlockedSoldierTotal = PlayerDataFile.UnlockSoldierRaces.Length;
            for (int soldierIndex = 0; soldierIndex < unlockedSoldierTotal; soldierIndex++)
            {
                SOLDIER_RACE soldierRace = (SOLDIER_RACE)PlayerDataFile.UnlockSoldierRaces[soldierIndex];
                SOLDIER_CLASS soldierClass = (SOLDIER_CLASS)PlayerDataFile.UnlockSoldierClasses[soldierIndex];
                CharacterSoldierKind characterSoldierData = new CharacterSoldierKind(soldierRace, soldierClass);
                _UnlockSoldierKinds.Add(characterSoldierData);
            }

            if (PlayerDataFile.BonusSoldierRaces != null)
            {
                int bonusSoldierTotal = PlayerDataFile.BonusSoldierRaces.Length;
                for (int soldierIndex = 0; soldierIndex < bonusSoldierTotal; soldierIndex++)
                {
                    SOLDIER_RACE soldierRace = (SOLDIER_RACE)PlayerDataFile.BonusSoldierRaces[soldierIndex];
                    SOLDIER_CLASS soldierClass = (SOLDIER_CLASS)PlayerDataFile.BonusSoldierClasses[soldierIndex];
                    CharacterSoldierKind characterSoldierData = new CharacterSoldierKind(soldierRace, soldierClass);
                    _BonusCharacterKinds.Add(characterSoldierData);
                }
            }

            if (PlayerDataFile.UsageUnits != null)
            {
                int usageUnitTotal = PlayerDataFile.UsageUnits.Length;
                for (int soldierIndex = 0; soldierIndex < usageUnitTotal; soldierIndex++)
                {
                    UsageUnits.Add(PlayerDataFile.UsageUnits[soldierIndex]);
                }
            }
            else
            {
                // Without saved usage data, each unlocked soldier starts with a usage count of 0.
                int unlockedKindTotal = _UnlockSoldierKinds.Count;
                for (int soldierIndex = 0; soldierIndex < unlockedKindTotal; soldierIndex++)
                {
                    PlayerUsageUnit usageUnit = new PlayerUsageUnit();
                    usageUnit.SoldierRace = (byte)_UnlockSoldierKinds[soldierIndex].SoldierRace; ;
                    usageUnit.SoldierClass = (byte)_UnlockSoldierKinds[soldierIndex].SoldierClass;
                    usageUnit.NumberUsage = 0;
                    UsageUnits.Add(usageUnit);
                }
            }

            if (string.IsNullOrEmpty(PlayerDataFile.WinnerAnnouncer))
            {
                PlayerDataFile.WinnerAnnouncer = ANNOUNCER_TEXT.ANNOUNCER_TEXT_1;
            }

            // New design achievements are added by position: the stored list is taken as a prefix
            // of the design list. For example, 12 stored and 15 in the design add design entries
            // 12 to 14, and the file is saved at once. Achievements already stored are not
            // changed.
            List<AchievementData> achievements = DesignHelper.GetDesignAllAchievementData();
            int achievementTotal = achievements.Count;
            if (achievementTotal > PlayerDataFile.PlayerAchievement.Count)
            {
                for (int deigntIndex = PlayerDataFile.PlayerAchievement.Count; deigntIndex < achievementTotal; deigntIndex++)
                {
                    AchievementData achievement = achievements[deigntIndex];
                    PlayerDataFile.PlayerAchievement.Add(achievement);
                }
                achievements.Clear();
                achievements = null;
                SaveAchievements();
            }

            if (PlayerDataFile.UnlockMap != null)
            {
                int unlockedMapTotal = PlayerDataFile.UnlockMap.Length;
                for (int mapIndex = 0; mapIndex < unlockedMapTotal; mapIndex++)
                {
                    _UnlockMaps.Add((MINI_MAP)PlayerDataFile.UnlockMap[mapIndex]);
                }
            }
            else
            {
                // Without saved maps, only HOLLY is unlocked and the selection goes back to index
                // 0.
                _UnlockMaps.Add(MINI_MAP.HOLLY);
                PlayerDataFile.SelectedMiniMap = 0;
            }

            if (PlayerDataFile.PlayerXpTomeBookRemain == null)
            {
                PlayerDataFile.PlayerXpTomeBookRemain = new List<XpTomeBookData>();
                PlayerDataFile.PrevUseXpTomeBook = -1;
            }

            if (PlayerDataFile.PlayerTrophyTomeBookRemain == null)
            {
                PlayerDataFile.PlayerTrophyTomeBookRemain = new List<TrophyTomeBookData>();
                PlayerDataFile.PrevUseTrophyTomeBook = -1;
            }

            // A VIP value of 0 means the daily gift data was never set. It starts at VIP 1, day 1,
            // with a begin time 48 hours in the past.
            if (PlayerDataFile.DailyCurrentVip == 0)
            {
                PlayerDataFile.DailyCurrentDay = 1;
                PlayerDataFile.DailyCurrentVip = 1;
                PlayerDataFile.IsMaxVip = false;
                PlayerDataFile.DailyDateDayBeginTimeData = (DateTime.UtcNow).Subtract(new TimeSpan(48, 0, 0));
            }

            if (PlayerDataFile.UnlockGoldenSkinTypes == null)
            {
                PlayerDataFile.UnlockGoldenSkinTypes = new List<CharacterSoldierKind>();
            }

            if (PlayerDataFile.UnlockUltimateSkinTypes == null)
            {
                PlayerDataFile.UnlockUltimateSkinTypes = new List<CharacterSoldierKind>();
            }

            if (PlayerDataFile.EquippedSkinTypes == null)
            {
                PlayerDataFile.EquippedSkinTypes = new List<CharacterSoldierKind>();
            }
            if (PlayerDataFile.UnlockableStickerSets == null)
            {
                PlayerDataFile.UnlockableStickerSets = new List<STICKER_SET>();
            }
            if (PlayerDataFile.UsedStickers == null)
            {
                PlayerDataFile.UsedStickers = new List<Sticker>();
            }
            if (PlayerDataFile.NewUnits == null)
            {
                PlayerDataFile.NewUnits = new List<CharacterSoldierKind>();
            }

            // If the player file loaded but the stuff file did not, a version-0 stuff file is
            // created and saved.
            PlayerStuffDataFile = GameDataHelper.LoadPlayerStuffData() as SavedPlayerStuffData;
            if (PlayerStuffDataFile == null)
            {
                CreateOldPlayerStuffData();
            }
        }
        else
        {
            // New player: the level-1 unlock list must hold at least five soldiers, since entries
            // 0 to 4 become the five starting scene slots.
            _UnlockSoldierKinds.AddRange(DesignHelper.GetDesignUnlockNewCharacterByLevel(1));

            PLAYER_SCENE_DATA.SLOT_1_RACE = _UnlockSoldierKinds[0].SoldierRace;
            PLAYER_SCENE_DATA.SLOT_1_CLASS = _UnlockSoldierKinds[0].SoldierClass;

            PLAYER_SCENE_DATA.SLOT_2_RACE = _UnlockSoldierKinds[1].SoldierRace;
            PLAYER_SCENE_DATA.SLOT_2_CLASS = _UnlockSoldierKinds[1].SoldierClass;

            PLAYER_SCENE_DATA.SLOT_3_RACE = _UnlockSoldierKinds[2].SoldierRace;
            PLAYER_SCENE_DATA.SLOT_3_CLASS = _UnlockSoldierKinds[2].SoldierClass;

            PLAYER_SCENE_DATA.SLOT_4_RACE = _UnlockSoldierKinds[3].SoldierRace;
            PLAYER_SCENE_DATA.SLOT_4_CLASS = _UnlockSoldierKinds[3].SoldierClass;

            PLAYER_SCENE_DATA.SLOT_5_RACE = _UnlockSoldierKinds[4].SoldierRace;
            PLAYER_SCENE_DATA.SLOT_5_CLASS = _UnlockSoldierKinds[4].SoldierClass;

            PlayerDataFile = new SavedPlayerData();
            PlayerDataFile.Design_Data = DesignHelper.GetDesignPlayerData(1);
            // The ID is the full GUID text, and the guest name uses its last 8 characters; a GUID
            // ending in 1a2b3c4d gives "Guest_1a2b3c4d".
            Guid uid = Guid.NewGuid();
            PlayerDataFile.PlayerID = uid.ToString();
            string uuid = uid.ToString();
            uuid = uuid.Substring(uuid.Length - 8);
            PlayerDataFile.PlayerName = "Guest_" + uuid;

            int unlockedSoldierTotal = _UnlockSoldierKinds.Count;
            for (int soldierIndex = 0; soldierIndex < unlockedSoldierTotal; soldierIndex++)
            {
                PlayerUsageUnit usageUnit = new PlayerUsageUnit();
                usageUnit.SoldierRace = (byte)_UnlockSoldierKinds[soldierIndex].SoldierRace;
                usageUnit.SoldierClass = (byte)_UnlockSoldierKinds[soldierIndex].SoldierClass;
                usageUnit.NumberUsage = 0;
                UsageUnits.Add(usageUnit);
            }
            if (string.IsNullOrEmpty(PlayerDataFile.WinnerAnnouncer))
            {
                PlayerDataFile.WinnerAnnouncer = ANNOUNCER_TEXT.ANNOUNCER_TEXT_1;
            }
            // A new player stores the whole design achievement list, so later loads only add
            // entries past its length.
            PlayerDataFile.PlayerAchievement = DesignHelper.GetDesignAllAchievementData();

            PlayerDataFile.LastTimeFirstWinInDay = 0;

            _UnlockMaps.Add(MINI_MAP.HOLLY);
            PlayerDataFile.SelectedMiniMap = 0;
            PlayerDataFile.PlayerXpTomeBookRemain = new List<XpTomeBookData>();
            PlayerDataFile.PlayerTrophyTomeBookRemain = new List<TrophyTomeBookData>();
            PlayerDataFile.PrevUseXpTomeBook = -1;
            PlayerDataFile.PrevUseTrophyTomeBook = -1;

            if (PlayerDataFile.DailyCurrentVip == 0)
            {
                PlayerDataFile.DailyCurrentDay = 1;
                PlayerDataFile.DailyCurrentVip = 1;
                PlayerDataFile.IsMaxVip = false;
                PlayerDataFile.DailyDateDayBeginTimeData = (DateTime.UtcNow).Subtract(new TimeSpan(48, 0, 0));
            }

            if (PlayerDataFile.UnlockGoldenSkinTypes == null)
            {
                PlayerDataFile.UnlockGoldenSkinTypes = new List<CharacterSoldierKind>();
            }

            if (PlayerDataFile.UnlockUltimateSkinTypes == null)
            {
                PlayerDataFile.UnlockUltimateSkinTypes = new List<CharacterSoldierKind>();
            }
            // The equipped-skin list is set to a new empty list, but the golden and ultimate skin
            // lists are only set when null.
            PlayerDataFile.EquippedSkinTypes = new List<CharacterSoldierKind>();

            PlayerDataFile.UnlockableStickerSets = new List<STICKER_SET>();
            PlayerDataFile.UnlockableStickerSets.Add(STICKER_SET.GUNNER);
            PlayerDataFile.UnlockableStickerSets.Add(STICKER_SET.TEXT);

            PlayerDataFile.UsedStickers = new List<Sticker>();
            PlayerDataFile.NewUnits = new List<CharacterSoldierKind>();

            // SavePlayerData runs first so the lists filled above become arrays in the new file;
            // the stuff file is created after it.
            SavePlayerData();
            CreateNewPlayerStuffData();
        }
    }

    // When in game you buy soldier
    public bool BuyCharacterCard(CharacterSoldierKind kind, int requireMoney)
    {
        // Succeeds only when Money covers the price. Spending goes through AddGems, so spend-gem
        // achievements are reported, and the new soldier is saved at once. Unlike
        // UnlockCharacterCard, this does not add the unit to NewUnits.
        bool bIsSuccess = false;
        if (PlayerDataFile.Money >= requireMoney)
        {
            bIsSuccess = true;

            AddGems(-requireMoney);
            _UnlockSoldierKinds.Add(kind);
            SavePlayerData();
        }
        return bIsSuccess;
    }

    public void UnlockCharacterCard(CharacterSoldierKind kind)
    {
        // The unlock list gets no duplicate check, but NewUnits is matched on race, class and
        // skin, so the same kind is listed as new only once.
        _UnlockSoldierKinds.Add(kind);
        AchievementManagerController.Instance.ReportRecieveNewUnit(kind);
        int index = PlayerDataFile.NewUnits.FindIndex((CharacterSoldierKind k) => (k.SoldierRace == kind.SoldierRace && k.SoldierClass == kind.SoldierClass && k.SoldierSkinType == kind.SoldierSkinType));
        if (index < 0)
        {
            PlayerDataFile.NewUnits.Add(kind);
        }

        SavePlayerData();
    }

    public void setOnBonusCharacter(CharacterSoldierKind[] bonusKinds)
    {
        // The bonus list is only saved to the file by the next SavePlayerData.
        PlayerDataFile.IsHaveBonusCharacters = true;
        _BonusCharacterKinds.AddRange(bonusKinds);
    }

    /// <summary>
    /// Clears the flag and the list in memory; the file keeps the old bonus arrays until the next
    /// SavePlayerData.
    /// </summary>
    public void SetOffBonusCharacter()
    {
        PlayerDataFile.IsHaveBonusCharacters = false;
        _BonusCharacterKinds.Clear();
        _BonusCharacterKinds.Capacity = 0;
    }

    #region  Design Player Level

    /// <summary>
    /// Returns true when a level is gained. Only one level can be gained per call, and leftover XP
    /// carries over. For example, at 90 of 100 XP, adding 30 gives level +1 with 20 XP, and the
    /// design data for the new level becomes the next threshold. At the maximum level, added XP is
    /// dropped.
    /// </summary>
    public bool IncreasePlayerXP(int xp)
    {
        bool bIsUnlockCharacor = false;
        if (PlayerDataFile.Level < GAME_SETTING.MAX_PLAYER_LEVEL)
        {
            PlayerDataFile.LevelXP += xp;
            if (PlayerDataFile.LevelXP >= PlayerDataFile.Design_Data.NextLevelExpPoint)
            {
                PlayerDataFile.LevelXP -= PlayerDataFile.Design_Data.NextLevelExpPoint;

                PlayerDataFile.Level++;
                PlayerDataFile.Design_Data = DesignHelper.GetDesignPlayerData(PlayerDataFile.Level);
                bIsUnlockCharacor = true;
            }
        }
        return bIsUnlockCharacor;
    }

    public bool IncreaseClanXP(int xp)
    {
        bool bIsUpRank = false;
        return bIsUpRank;
    }

    #endregion

    #region After Wining Battle

    /// <summary>
    /// Battle money goes through AddGems; trophy XP is floored at 0, so 10 trophy XP with a
    /// trophyXP of -25 gives 0.
    /// </summary>
    public void AddBonusAfterBattle(int money, int trophyXP)
    {
        AddGems(money);
        PlayerDataFile.TrophyEXP = ((PlayerDataFile.TrophyEXP + trophyXP) > 0) ? (PlayerDataFile.TrophyEXP + trophyXP) : (0);
    }

    /// <summary>
    /// Only records the pending rewards and sets IsHaveBonus; none of them is added to the player's
    /// totals here.
    /// </summary>
    public void AddBonusAfterBattle(int bonusExp, int bonusClan, int bonusMoney, int bonusTrophy)
    {
        PlayerDataFile.IsHaveBonus = true;
        PlayerDataFile.BonusExp = bonusExp;
        PlayerDataFile.BonusClan = bonusClan;
        PlayerDataFile.BonusMoney = bonusMoney;
        PlayerDataFile.BonusTrophy = bonusTrophy;
    }
    #endregion

    #region Kiem Chac Chi
    public void AddGems(int number)
    {
        // Money never goes below 0: 50 with -80 gives 0. The increase report gets the signed
        // amount and the new total, and a negative amount is also reported as spending.
        PlayerDataFile.Money += number;
        PlayerDataFile.Money = (PlayerDataFile.Money > 0) ? PlayerDataFile.Money : 0;

        AchievementManagerController.Instance.ReportIncreaseGem(number, PlayerDataFile.Money);
        if (number < 0)
        {
            AchievementManagerController.Instance.ReportSpendGem(number);
        }
    }
    #endregion

    #region Battle field

    /// <summary>
    /// No duplicate check; the map is saved to the file at once by SavePlayerData.
    /// </summary>
    public void AddNewMap(MINI_MAP mapID)
    {
        _UnlockMaps.Add(mapID);
        SavePlayerData();
    }

    #endregion

    #region Win / Lost Count
    public void IncreaseWinCount()
    {
        AddWinCountRank(1);
    }
    public void DecreaseWinCount()
    {
        AddWinCountRank(-1);
    }

    private void AddWinCountRank(int unit)
    {
        // At level 3 or below, the rank stays at the low rank and the loss streak is reset on
        // every result; the win streak is left as it is.
        if (PlayerDataFile.Level <= 3) //Mien thue
        {
            PlayerDataFile.RankID = (byte)DesignHelper.DESIGN_UNLOCK_LOW_RANK;
            PlayerDataFile.ContinuousLoseCount = 0;
        }
        else if (unit > 0)
        {
            // A win adds to the streak and stops at the design threshold. For example, with 3 wins
            // needed and a streak of 2, one more win caps it at 3 and sets the high rank. Each
            // further win keeps it at 3.
            int needUpRank = DesignHelper.GetDesignNeedUpRank();
            PlayerDataFile.ContinuousWinCount += (byte)unit;
            if (PlayerDataFile.ContinuousWinCount >= needUpRank)
            {
                PlayerDataFile.ContinuousWinCount = (byte)needUpRank;
                PlayerDataFile.RankID = (byte)DesignHelper.DESIGN_UNLOCK_HIGH_RANK;
            }
            PlayerDataFile.ContinuousLoseCount = 0;
        }
        else
        {
            // A unit of 0 or less takes this loss path. The loss streak caps at the drop threshold
            // and sets the low rank, and the win streak is reset.
            int needDropRank = DesignHelper.GetDesignNeedDropRank();
            PlayerDataFile.ContinuousLoseCount += (byte)(Mathf.Abs(unit));
            if (PlayerDataFile.ContinuousLoseCount >= needDropRank)
            {
                PlayerDataFile.ContinuousLoseCount = (byte)needDropRank;
                PlayerDataFile.RankID = (byte)DesignHelper.DESIGN_UNLOCK_LOW_RANK;
            }

            PlayerDataFile.ContinuousWinCount = 0;
        }
        // Totals are counted at every level; a unit of 0 adds to TotalLose.
        if (unit > 0)
        {
            PlayerDataFile.TotalWin++;
        }
        else
        {
            PlayerDataFile.TotalLose++;
        }
    }
    #endregion


    #region Player used unit
    public void IncreaseUsingUnit(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, uint count = 1)
    {
        // Units of class UNKNOWN are not counted. A known race and class pair adds count to its
        // entry, found by linear search, or creates a new entry with count. Nothing is saved here;
        // the counts reach the file with SavePlayerData.
        if (soldierClass != SOLDIER_CLASS.UNKNOWN)
        {
            int unlockedSoldierTotal = UsageUnits.Count;
            bool isExisted = false;
            for (int soldierIndex = 0; soldierIndex < unlockedSoldierTotal; soldierIndex++)
            {
                if ((UsageUnits[soldierIndex].SoldierRace == (byte)soldierRace) && (UsageUnits[soldierIndex].SoldierClass == (byte)soldierClass))
                {
                    UsageUnits[soldierIndex].NumberUsage += count;
                    isExisted = true;
                    break;
                }
            }
            if (isExisted == false)
            {
                PlayerUsageUnit usageUnit = new PlayerUsageUnit();
                usageUnit.SoldierRace = (byte)soldierRace;
                usageUnit.SoldierClass = (byte)soldierClass;
                usageUnit.NumberUsage = count;
                UsageUnits.Add(usageUnit);
            }
        }
    }
    #endregion

    #region End battle count hours

    /// <summary>
    /// Adds the time played since the last save to the saved total, builds a DateTime from those
    /// ticks and returns its Hour, a value from 0 to 23; a total of 25 hours returns 1.
    /// </summary>
    public int GetHoursFromBeginningToNow()
    {
        DateTime currentUTCTime = DateTime.UtcNow;
        long playerTimeInTicks = (currentUTCTime - _StartGameDateTime).Ticks;

        DateTime resultDayRemain = new DateTime(PlayerDataFile.TotalPlayedTimeTicks + playerTimeInTicks);
        return resultDayRemain.Hour;
    }
    #endregion

    #region GAME ACHIEVEMENTS
    public void ClaimBonusAchievement(Achievement achievement)
    {
        // Writes the record directly, so the list arrays are not rebuilt here.
        AddGems(achievement.GemeReward);
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    public void SaveAchievements()
    {
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }
    #endregion

    public void AddXpTomeBook(XP_TOME_BOOK id, int number)
    {
        // Finds the book by ID, or adds a new entry; the resulting count is floored at 0 in both
        // cases. The record is saved after every call.
        int index = PlayerDataFile.PlayerXpTomeBookRemain.FindIndex((book) => (book.ID == id));
        if (index >= 0)
        {
            XpTomeBookData data = PlayerDataFile.PlayerXpTomeBookRemain[index];
            data.number = (data.number + number) > 0 ? (data.number + number) : 0;
        }
        else
        {
            XpTomeBookData data = new XpTomeBookData();
            data.ID = id;
            data.number = (data.number + number) > 0 ? (data.number + number) : 0;
            PlayerDataFile.PlayerXpTomeBookRemain.Add(data);
        }
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    public void AddTrophyTomeBook(TROPHY_TOME_BOOK id, int number)
    {
        // Same steps as AddXpTomeBook, for the trophy tome list.
        int index = PlayerDataFile.PlayerTrophyTomeBookRemain.FindIndex((book) => (book.ID == id));
        if (index >= 0)
        {
            TrophyTomeBookData data = PlayerDataFile.PlayerTrophyTomeBookRemain[index];
            data.number = (data.number + number) > 0 ? (data.number + number) : 0;
        }
        else
        {
            TrophyTomeBookData data = new TrophyTomeBookData();
            data.ID = id;
            data.number = (data.number + number) > 0 ? (data.number + number) : 0;
            PlayerDataFile.PlayerTrophyTomeBookRemain.Add(data);
        }
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    #region Daily gift

    /// <summary>
    /// Sets IsMaxVip and saves the record at once.
    /// </summary>
    public void SetMaxVip(bool isMax)
    {
        PlayerDataFile.IsMaxVip = true;
        GameDataHelper.SavePlayerData(PlayerDataFile);
    }

    public void InscreaseDay(int day)
    {
        // Moves to the next day within the current VIP tier. Passing the tier's length moves to
        // day 1 of the next tier, or sets the max-VIP flag once the top tier is done. With a 7-day
        // tier, day 3 becomes day 4, and day 7 becomes VIP+1, day 1.
        if ((PlayerDataFile.DailyCurrentDay + 1) > DesignHelper.GetDesignDailyVipLength(PlayerDataFile.DailyCurrentVip))
        {
            if ((PlayerDataFile.DailyCurrentVip + 1) <= DesignHelper.GetDesignMaxVip())
            {
                PlayerDataFile.DailyCurrentDay = 1;
                PlayerDataFile.DailyCurrentVip++;
            }
            else
            {
                SetMaxVip(true);
            }
        }
        else
        {
            PlayerDataFile.DailyCurrentDay++;
        }
        SavePlayerFileData();
    }

    #endregion

    #region Skin

    public void ChangeDataSoldierSkin(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass, SOLDIER_SKIN_TYPE skinType)
    {
        // An equipped skin is found by race and class only, so each soldier kind has at most one
        // entry.
        int index = PlayerDataFile.EquippedSkinTypes.FindIndex((CharacterSoldierKind kind) =>
        {
            return (kind.SoldierRace == soldierRace && kind.SoldierClass == soldierClass);
        });

        if (index > -1)
        {
            CharacterSoldierKind kind = PlayerDataFile.EquippedSkinTypes[index];
            if (kind.SoldierSkinType != skinType)
            {
                // The changed kind is written back at its index, so the list holds the new skin
                // whether or not CharacterSoldierKind is a value type. The file is saved only when
                // the skin actually changes.
                kind.SoldierSkinType = skinType;
                PlayerDataFile.EquippedSkinTypes[index] = kind;
                SavePlayerFileData();
            }
        }
        else
        {
            CharacterSoldierKind kind = new CharacterSoldierKind(soldierRace, soldierClass, skinType);
            PlayerDataFile.EquippedSkinTypes.Add(kind);
            SavePlayerFileData();
        }
    }

    #endregion

    #region STICKER 
    public void UnlockStickerSet(STICKER_SET id)
    {
        // Contains prevents duplicate sets, and the file is written only when a set is added.
        if (!PlayerDataFile.UnlockableStickerSets.Contains(id))
        {
            PlayerDataFile.UnlockableStickerSets.Add(id);
            SavePlayerFileData();
        }
    }
    #endregion

    #region NEW CHARACTER

    public void RefreshNewUnitList()
    {
        // Removes entries from the end until the list is empty; the file is saved even when the
        // list was already empty.
        while (PlayerDataFile.NewUnits.Count > 0)
        {
            PlayerDataFile.NewUnits.RemoveAt(PlayerDataFile.NewUnits.Count - 1);
        }
        SavePlayerFileData();
    }

    public CharacterSoldierKind GetNewUnit()
    {
        // Returns the most recently added new unit without removing it, or a default
        // CharacterSoldierKind when the list is empty.
        CharacterSoldierKind newUnit = new CharacterSoldierKind();
        if (PlayerDataFile.NewUnits.Count > 0)
        {
            newUnit = PlayerDataFile.NewUnits[PlayerDataFile.NewUnits.Count - 1];
        }

        return newUnit;
    }

    public bool HasNewUnit()
    {
        bool ret = PlayerDataFile.NewUnits.Count > 0 ? true : false;

        return ret;
    }
    #endregion

    public void SetAuthenticationMethod(AUTHENTICATION_METHOD method)
    {
        // Needs PlayerStuffDataFile, which LoadPlayerData loads or creates; the stuff file is
        // saved at once.
        PlayerStuffDataFile.AuthenticationMethod = method;
        SavePlayerStuffData();
    }
}
