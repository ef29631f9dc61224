using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// Saves under a temporary persistentDataPath: the profile read back by a fresh PlayerData,
/// achievement progress and claims, and the battle log kept to its limit.
/// </summary>
public class SaveTests : EngineTest
{
    public SaveTests()
    {
        GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;

        new GameObject("GameDesignDataController").AddComponent<GameDesignDataController>();
        new GameObject("AchievementManagerController").AddComponent<AchievementManagerController>();
    }

    [Fact]
    public void NewProfileIsReadBackByAFreshPlayerData()
    {
        PlayerData first = NewPlayerData();
        first.LoadPlayerData();
        first.InitializePlayerDeckData();
        string playerID = first.PlayerDataFile.PlayerID;
        int gems = first.PlayerDataFile.Money;
        CharacterSoldierKind card = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.First(kind => !first.UnlockSoldierKinds.Contains(kind));

        first.AddGems(120);
        first.UnlockCharacterCard(card);
        EQUIPPMENT_SLOTS.SOLDIER_RACES[1, 2] = card.SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[1, 2] = card.SoldierClass;
        first.SavePlayerDeckData(1);
        UnityEngine.Object.DestroyImmediate(first.gameObject);
        EQUIPPMENT_SLOTS.SOLDIER_RACES[1, 2] = SOLDIER_RACE.NONE;

        PlayerData second = NewPlayerData();
        second.LoadPlayerData();
        second.InitializePlayerDeckData();
        Assert.Equal(playerID, second.PlayerDataFile.PlayerID);
        Assert.Equal(gems + 120, second.PlayerDataFile.Money);
        Assert.Contains(card, second.UnlockSoldierKinds);
        Assert.Contains(card, second.PlayerDataFile.NewUnits);
        Assert.Equal(1, second.PlayerDecksData.DeckActiveIndex);
        Assert.Equal((byte)card.SoldierClass, second.PlayerDecksData.Decks[1].CLASSES[2]);
        Assert.Equal(card.SoldierRace, EQUIPPMENT_SLOTS.SOLDIER_RACES[1, 2]);
        Assert.Equal(card.SoldierClass, PLAYER_SCENE_DATA.SLOT_3_CLASS);
    }

    [Fact]
    public void AchievementReachesItsLevelAndPaysOnce()
    {
        PlayerData player = NewPlayerData();
        player.LoadPlayerData();
        AchievementManagerController manager = AchievementManagerController.Instance;
        int id = ACHIEVEMENT.HEAD_HUNTER;
        Achievement start = manager.GetAchievement(id);
        Assert.Equal(0, start.StarLevel);
        Assert.True(start.MaxRequireProcess > 0 && start.GemeReward > 0);

        CharacterSoldierKind mine = new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN);
        CharacterSoldierKind enemy = new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.BEAST);
        GAME_SETTING.GAME_MODE = GAME_MODE.REPLAY;
        manager.ReportUnitKillEnemy(mine, enemy, false, false);
        GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;
        Assert.Equal(0, manager.GetAchievement(id).ProcessCount);
        for (int i = 0; i < start.MaxRequireProcess; i++)
        {
            manager.ReportUnitKillEnemy(mine, enemy, false, false);
        }
        Assert.Equal(start.MaxRequireProcess, manager.GetAchievement(id).ProcessCount);
        Assert.True(manager.GetTotalCanGetRewardAchievement() >= 1);

        int gems = player.PlayerDataFile.Money;
        manager.ClaimBonusAchievement(id);
        manager.ClaimBonusAchievement(id);
        Assert.Equal(gems + start.GemeReward, player.PlayerDataFile.Money);

        manager.UpdateAchievement(id);
        Achievement next = manager.GetAchievement(id);
        Assert.Equal(1, next.StarLevel);
        Assert.False(next.GotReward);
        Assert.True(next.MaxRequireProcess > start.MaxRequireProcess);
        manager.ClaimBonusAchievement(id);
        Assert.Equal(gems + start.GemeReward, player.PlayerDataFile.Money);

        player.LoadPlayerData();
        Assert.Equal(1, manager.GetAchievement(id).StarLevel);
        Assert.Equal(gems + start.GemeReward, player.PlayerDataFile.Money);
    }

    [Fact]
    public void BattleLogKeepsTheNewestRecords()
    {
        int total = GameDataHelper.REMAIN_SAVES + 2;
        for (int i = 1; i <= total; i++)
        {
            PipeCommandList commands = new PipeCommandList();
            commands.PipeCommands.Add(new PipeCommand((uint)i, new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[] { "client", i, 1.5f, true })));
            SavedBattleResultData result = new SavedBattleResultData { HomeName = "Home " + i, HomeClientScores = 2, ClientScores = 1,
                HomeClientRaces = new[] { (int)SOLDIER_RACE.ELF }, HomeClientClasses = new[] { (int)SOLDIER_CLASS.DRUID }, ClientSkinTypes = new[] { (int)SOLDIER_SKIN_TYPE.GOLDEN } };
            GameDataHelper.SaveBattleData(commands, result, new StatisticsInformation { PlayerName = "Home " + i, BattleDuration = i });
            GameDataHelper.CleanRedundantBattleDataDirectories();
        }

        DateTime[] times = null;
        SaveGame[] saves = GameDataHelper.LoadDataBattleResults(ref times);
        Assert.Equal(GameDataHelper.REMAIN_SAVES, saves.Length);
        Assert.Equal(saves.Length, times.Length);
        SavedBattleResultData[] results = saves.Cast<SavedBattleResultData>().OrderBy(r => r.SaveGameId).ToArray();
        Assert.Equal(Enumerable.Range(total - GameDataHelper.REMAIN_SAVES + 1, GameDataHelper.REMAIN_SAVES), results.Select(r => r.SaveGameId));
        SavedBattleResultData newest = results.Last();
        Assert.Equal(("Home " + total, 2, 1), (newest.HomeName, newest.HomeClientScores, newest.ClientScores));
        Assert.Equal(new[] { (int)SOLDIER_CLASS.DRUID }, newest.HomeClientClasses);
        Assert.Equal(new[] { (int)SOLDIER_SKIN_TYPE.GOLDEN }, newest.ClientSkinTypes);

        StatisticsInformation statistics = GameDataHelper.LoadDataStatisticById(total) as StatisticsInformation;
        Assert.Equal(("Home " + total, (float)total), (statistics.PlayerName, statistics.BattleDuration));
        Assert.Null(GameDataHelper.LoadDataStatisticById(1));
        Command command = (GameDataHelper.LoadDataCommandById(total) as PipeCommandList).PipeCommands[0].CommandListInFrame[0];
        Assert.Equal(new object[] { "client", total, 1.5f, true }, command.Parameters);
    }

    #region HELPER
    private static PlayerData NewPlayerData()
    {
        return new GameObject("PlayerData").AddComponent<PlayerData>();
    }

    #endregion
}
