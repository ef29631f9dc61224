/*
 * Serializable save data for the player. SavedPlayerData extends SaveGame and gathers profile,
 * clan, unlocks, skins, currency, win and loss counters, tutorial flags, tome book stocks,
 * stickers, daily state, tournament data and sound settings. The small classes above it are the
 * element types for its lists and fields. Unlocked and bonus races, classes and maps are kept as
 * byte arrays, and skins as lists of CharacterSoldierKind.
 */
#region NAMESPACE
using System;
using System.Collections.Generic;
#endregion

#region SERIALIZED DATA
/// <summary>
/// Ser design data player base on rule, level
/// </summary>
[Serializable]
public class Ser_PlayerDesignData
{
    public int NextLevelExpPoint; //To next player level (Limit xp point)
    public int NextLevelClanXP; //To next clan level (Limit clan xp)
    public int LevelWinningGold; //Win gold point when pass level
    public int TrophyBonusPerBattle;
    public int BreakWallsXpPerBattle;
    public int BreakCastleXpPerBattle;
}
#endregion

#region ACHIEVEMENT
[Serializable]
public class AchievementData
{
    public int AchievementID;
    public bool GotReward;
    public int CurrentLevel;
    public int CurrentProcessCount;
}
#endregion

#region XP TOME BOOK
[Serializable]
public class XpTomeBookData
{
    public XP_TOME_BOOK ID;
    public int number;
}
#endregion

#region TROPHY TOME BOOK
[Serializable]
public class TrophyTomeBookData
{
    public TROPHY_TOME_BOOK ID;
    public int number;
}
#endregion

[Serializable]
public class SavedPlayerData : SaveGame
{
    public string PlayerID;
    public string PlayerName;
    /// <summary>
    /// Level starts at 1 on a newly constructed record, while the other numeric fields start at 0.
    /// </summary>
    public int Level = 1;
    public int LevelXP;
    public string ClanID;
    public int ClanLevel;
    public string ClanName;
    /// <summary>
    /// Array and list fields have no initializer, so they are null on a newly constructed record,
    /// and readers must handle that.
    /// </summary>
    public byte[] UnlockSoldierRaces;
    public byte[] UnlockSoldierClasses;
    public byte[] UnlockMap; // danh sách map đã unlock 
    public List<CharacterSoldierKind> UnlockGoldenSkinTypes;
    public List<CharacterSoldierKind> UnlockUltimateSkinTypes;
    public List<CharacterSoldierKind> EquippedSkinTypes;
    public byte[] BonusSoldierRaces;
    public byte[] BonusSoldierClasses;
    public int TrophyEXP;
    public int Money;
    public byte RankID;

    /// <summary>
    /// Both streak counters are bytes, so each ranges from 0 to 255.
    /// </summary>
    public byte ContinuousWinCount; //reset after lose
    public byte ContinuousLoseCount; //reset after win

    /// <summary>
    /// The totals are unsigned, so they cannot go below zero.
    /// </summary>
    public uint TotalWin;
    public uint TotalLose;

    public long TotalPlayedTimeTicks;
    public string WinnerAnnouncer;
    public PlayerUsageUnit[] UsageUnits;

    /// <summary>
    /// Holds per-player copies of the values defined on Ser_PlayerDesignData, such as the
    /// next-level XP and gold amounts.
    /// </summary>
    public Ser_PlayerDesignData Design_Data;

    public int BonusExp;
    public int BonusClan;
    public int BonusMoney;
    public int BonusTrophy;

    public bool IsHaveBonus;
    public bool IsHaveBonusCharacters;
    public bool IsPassedGamePlayTutorial;
    public bool IsPassedMenuTutorial;

    #region PLAYER ACHIEVEMENT DATA
    public List<AchievementData> PlayerAchievement;
    #endregion

    #region FIRST WIN IN DAY
    /// <summary>
    /// Stored as a long rather than a DateTime, unlike DailyDateDayBeginTimeData below.
    /// </summary>
    public long LastTimeFirstWinInDay;
    #endregion

    #region XP TOME BOOK (sách tăng kinh nghiệm tướng.)
    public List<XpTomeBookData> PlayerXpTomeBookRemain;
    #endregion

    #region TROPHY TOME BOOK (sách tăng cúp)
    public List<TrophyTomeBookData> PlayerTrophyTomeBookRemain;
    #endregion

    #region USE TOME BOOK AFTER BATTLE
    public int PrevUseXpTomeBook;
    public int PrevUseTrophyTomeBook;
    #endregion

    #region STICKER SHOP
    /// <summary>
    /// Save unlock sticker set
    /// </summary>
    public List<STICKER_SET> UnlockableStickerSets; //trả xài.

    /// <summary>
    /// save used stickers
    /// </summary>
    public List<Sticker> UsedStickers; 
    #endregion

    #region DAILY, WEEKLY SEASON
    /// <summary>
    /// 0: sunday, ..., 6: saturday
    /// </summary>
    public int DailyCurrentDay;
    /// <summary>
    /// DailyCurrentVip is an int, and IsMaxVip is a separate flag kept beside it.
    /// </summary>
    public int DailyCurrentVip;
    public bool IsMaxVip;

    public DateTime DailyDateDayBeginTimeData;
    #endregion

    #region MINI MAP
    public byte SelectedMiniMap;
    #endregion

    #region TOURNAMENT EVENT
    public TournamentEventData TournamentCurrentDailyEvent;
    public TournamentEventData TournamentCurrentWeeklyEvent;

    public TournamentEventData TournamentDailyData;
    public TournamentEventData TournamentWeeklyData;
    #endregion

    #region MUTE MUSIC, SOUND
    public bool IsSoundMute;
    public bool IsMusicMute;
    #endregion

    #region UNLOCK CHARACTER NOTIFY
    public List<CharacterSoldierKind> NewUnits; 
    #endregion
}
