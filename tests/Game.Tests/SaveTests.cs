/*
 * Saves two more battle records than the log keeps, pruning after each save, then reads the log
 * back and checks that only the newest records remain, with their result, statistics and command
 * intact.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// Saves under a temporary persistentDataPath: the battle log kept to its limit.
/// </summary>
public class SaveTests : EngineTest
{
    [Fact]
    public void BattleLogKeepsTheNewestRecords()
    {
        // Two over the limit, so pruning must drop records 1 and 2: with a limit of N, the ids
        // left are 3 to N+2.
        int total = GameDataHelper.REMAIN_SAVES + 2;
        for (int i = 1; i <= total; i++)
        {
            PipeCommandList commands = new PipeCommandList();
            commands.PipeCommands.Add(new PipeCommand((uint)i, new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[] { "client", i, 1.5f, true })));
            SavedBattleResultData result = new SavedBattleResultData { HomeName = "Home " + i, HomeClientScores = 2, ClientScores = 1,
                HomeClientRaces = new[] { (int)SOLDIER_RACE.ELF }, HomeClientClasses = new[] { (int)SOLDIER_CLASS.DRUID }, ClientSkinTypes = new[] { (int)SOLDIER_SKIN_TYPE.GOLDEN } };
            GameDataHelper.SaveBattleData(commands, result, new StatisticsInformation { PlayerName = "Home " + i, BattleDuration = i });
            // Pruning after every save, not once at the end, keeps the log at its limit all the
            // way through the loop.
            GameDataHelper.CleanRedundantBattleDataDirectories();
        }

        DateTime[] times = null;
        SaveGame[] saves = GameDataHelper.LoadDataBattleResults(ref times);
        Assert.Equal(GameDataHelper.REMAIN_SAVES, saves.Length);
        Assert.Equal(saves.Length, times.Length);
        SavedBattleResultData[] results = saves.Cast<SavedBattleResultData>().OrderBy(r => r.SaveGameId).ToArray();
        // Records are sorted by SaveGameId first, since the order they load in is not asserted.
        Assert.Equal(Enumerable.Range(total - GameDataHelper.REMAIN_SAVES + 1, GameDataHelper.REMAIN_SAVES), results.Select(r => r.SaveGameId));
        SavedBattleResultData newest = results.Last();
        Assert.Equal(("Home " + total, 2, 1), (newest.HomeName, newest.HomeClientScores, newest.ClientScores));
        Assert.Equal(new[] { (int)SOLDIER_CLASS.DRUID }, newest.HomeClientClasses);
        Assert.Equal(new[] { (int)SOLDIER_SKIN_TYPE.GOLDEN }, newest.ClientSkinTypes);

        StatisticsInformation statistics = GameDataHelper.LoadDataStatisticById(total) as StatisticsInformation;
        Assert.Equal(("Home " + total, (float)total), (statistics.PlayerName, statistics.BattleDuration));
        // Record 1 was pruned along with its statistics, so looking it up by id gives null.
        Assert.Null(GameDataHelper.LoadDataStatisticById(1));
        Command command = (GameDataHelper.LoadDataCommandById(total) as PipeCommandList).PipeCommands[0].CommandListInFrame[0];
        // Each parameter is compared as an object, so the int and the float must come back with
        // their own types, not just their values.
        Assert.Equal(new object[] { "client", total, 1.5f, true }, command.Parameters);
    }
}
