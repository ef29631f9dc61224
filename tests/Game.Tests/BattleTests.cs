using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using UnityEngine;
using Xunit;
using static BattleDriver;

/// <summary>
/// The offline battle against the AI on the engine loop: Menu and GameScene as the host registers
/// them, the battle started by the menu's offline button, played through GameManagerController, the
/// host server and the client, by touches and button presses as the player makes them.
/// </summary>
public class BattleTests : EngineTest
{
    /// <summary>
    /// Both scenes are needed: StartBattle loads Menu, and the offline press moves on to the
    /// GAMEPLAY scene checked in the first test.
    /// </summary>
    public BattleTests()
    {
        MenuScenes.Register();
        GameScenes.Register();
    }

    #region Jobs
    [Fact]
    public void OfflineStartFromTheMenuBuildsTheBattleAgainstTheAI()
    {
        StartBattle();

        GameManagerController game = GameManagerController.Instance;
        Assert.Equal(SCENE_NAME.GAMEPLAY, Engine.ActiveScene.name);
        Assert.True(LoadingController.Instance.ScenePrepareDone);
        Assert.Equal(NETWORK_ROLE.HOST, game.NetworkServer_GC.Role);
        Assert.IsType<RealmWarsAILevel_1>(AIManager.Instance.AI);
        // The home kingdom takes the offline identity and the enemy takes the AI's ID. The host
        // server holds exactly those two kingdoms, whose IDs sorted as strings come out as "1"
        // then "10".
        Assert.Equal(NetworkManager.OFFLINE_IDENTIFY_ID.ToString(), game.Client_GC.HomeKingdom.ClientID);
        Assert.Equal(AIManager.Instance.ClientID, game.Client_GC.EnemyKingdom.ClientID);
        Assert.Equal(new[] { "1", "10" }, game.NetworkServer_GC.HostGameManager.ServerKingdoms.Select(k => k.ClientID).OrderBy(id => id));
        Assert.Equal(PlayerData.Instance.PlayerDataFile.PlayerName, game.Client_GC.HomeKingdom.KingdomName);
    }

    [Fact]
    public void DeployingACardSpendsStaminaAndTheTeamReachesTheEnemy()
    {
        StartBattle();
        ClientKingdom home = GameManagerController.Instance.Client_GC.HomeKingdom;
        ServerKingdom serverHome = ServerHome();
        GUISlot swordman = Card(0);
        Assert.Equal(SOLDIER_CLASS.SWORDMAN, swordman.SoldierClass);

        // Too little stamina: the card is refused.
        home.StaminaManager.SetCurrentStamina(swordman.Cost - 1);
        // The team count is taken before the refused deploy; after half a second of frames the
        // server must still hold the same number, so nothing was spawned.
        int teams = serverHome.TeamSoldiers.Count;
        DeployCard(0);
        Engine.Run(0.5f);
        Assert.Equal(teams, serverHome.TeamSoldiers.Count);

        home.StaminaManager.SetCurrentStamina(home.StaminaManager.GetMaxStamina());
        float stamina = home.StaminaManager.GetCurrentStamina();
        DeployCard(0);
        // Stamina is read right after the thirteen frames that Drag steps. The accepted range runs
        // from 0.01 below to 1 above the full value minus the cost. For example, 10 stamina and a
        // cost of 3 accept 6.99 to 8.
        Assert.InRange(home.StaminaManager.GetCurrentStamina(), stamina - swordman.Cost - 0.01f, stamina - swordman.Cost + 1f);
        Engine.Run(0.5f);
        // The newest team is last in the server's list, and half a second after the drag it must
        // still be in DEPLOY.
        ServerTeamSoldier team = serverHome.TeamSoldiers.Last();
        Assert.Equal(SOLDIER_CLASS.SWORDMAN, team.TeamBestJob);
        Assert.Equal(TEAM_STATE.DEPLOY, team.State);

        // The deploy clock runs out, the team marches and meets the enemy.
        var states = new HashSet<TEAM_STATE>();
        // Steps at most 1200 frames, which is 40 s at the 30 frames a second the drivers assume,
        // recording every state the team passes through. The loop stops at the first FIGHTING, and
        // MARCHING must be among the recorded states.
        for (int i = 0; i < 30 * 40 && !states.Contains(TEAM_STATE.FIGHTING); i++)
        {
            Engine.Step();
            states.Add(team.State);
        }
        Assert.Contains(TEAM_STATE.MARCHING, states);
        Assert.Contains(TEAM_STATE.FIGHTING, states);
    }

    [Fact]
    public void UpgradeRaisesTheKingdomLevel()
    {
        StartBattle();
        ClientKingdom home = GameManagerController.Instance.Client_GC.HomeKingdom;
        GUIUpgrade upgrade = GUIController.Instance.UpgradeGUI;
        int cost = home.UpgradeManager.EnergyUpgrade;
        // Polls once a second for at most 60 s, until the upgrade button is interactable and its
        // ready panel is shown.
        for (int i = 0; i < 60 && !(upgrade.UpgradeBtn.interactable && upgrade.UpgradeReadyPnl.gameObject.activeSelf); i++) Engine.Run(1f);
        Assert.True(upgrade.UpgradeBtn.interactable);
        // Ready for 5 s already: the next level's cooldown still starts from its full time.
        home.UpgradeManager.SetCooldownUpgrade(-5f);
        // This is set on the server as well, because both sides' cooldowns are checked against the
        // same range below.
        ServerHome().UpgradeManager.SetCooldownUpgrade(-5f);

        float stamina = home.StaminaManager.GetCurrentStamina();
        Press<GUIUpgrade>(button => button.OnUpgradeBtnPress());
        Engine.Run(0.5f);
        // The accepted range is the one second below the level-2 time. Half a second of frames has
        // run since the press, so a cooldown that began at its full time lands in it; one that
        // began from -5 would not. For example, a 20 s time accepts 19 to 20.
        float cooldown = DesignHelper.GetDesignOverall(2).TimeToNextUpgrade;
        Assert.InRange(home.UpgradeManager.CooldownUpgrade, cooldown - 1f, cooldown);
        Assert.InRange(ServerHome().UpgradeManager.CooldownUpgrade, cooldown - 1f, cooldown);

        // Both sides must reach level 2. Stamina must drop by the upgrade cost read before the
        // press, and the next cost must come from level 2's design row.
        Assert.Equal(2, home.Level);
        Assert.Equal(2, ServerHome().Level);
        Assert.InRange(home.StaminaManager.GetCurrentStamina(), stamina - cost - 0.01f, stamina - cost + 1f);
        Assert.Equal(DesignHelper.GetDesignOverall(2).CostToNextUpgrade, home.UpgradeManager.EnergyUpgrade);
    }

    [Fact]
    public void DestroyedCastleEndsTheBattleWithTheWinnersScore()
    {
        StartBattle();
        // The design data is captured before the win, so the expected bonuses come from the same
        // profile values.
        Ser_PlayerDesignData design = PlayerData.Instance.PlayerDataFile.Design_Data;
        WinBattle();

        KingdomManagerClient client = GameManagerController.Instance.Client_GC;
        Assert.True(GameManagerController.Instance.IsCompleteBattle);
        // Home scores two, matching the two pillars WinBattle brings down, and the bot scores
        // none.
        Assert.Equal((2, 0), (client.HomeKingdom.Scores, client.EnemyKingdom.Scores));
        SavedPlayerData profile = PlayerData.Instance.PlayerDataFile;
        Assert.True(profile.IsHaveBonus);
        // The pending XP is the sum of the wall and castle rewards, and the trophies come as the
        // single per-battle bonus.
        Assert.Equal(design.BreakWallsXpPerBattle + design.BreakCastleXpPerBattle, profile.BonusExp);
        Assert.Equal(design.TrophyBonusPerBattle, profile.BonusTrophy);

        // The win screen counts up, then OK leads back to the menu.
        Engine.Run(12f);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<WinEndBattleAnimation>());
        Press<GUIEndBattle>(end => end.OnBtnOkPress());
        // Six seconds of frames let the change back to Menu finish before the scene name is
        // checked.
        Engine.Run(6f);
        Assert.Equal(SCENE_NAME.MENU, Engine.ActiveScene.name);
    }

    [Fact]
    public void StatisticsAreShownAndSavedWithTheBattle()
    {
        StartBattle();
        WinBattle();
        Engine.Run(12f);
        Press<GUIEndBattle>(end => end.OnBtnStatisticsPress());
        Engine.Run(1f);
        Assert.True(GUIController.Instance.StatisticsGUI_GC.gameObject.activeInHierarchy);

        // Saved with the battle: the record, the result and the statistics, listed in the history.
        DateTime[] times = null;
        // Assert.Single fails unless exactly one battle result exists, which the fresh save folder
        // guarantees comes from this win. The times array is passed by reference and not checked
        // afterwards.
        SavedBattleResultData result = Assert.Single(GameDataHelper.LoadDataBattleResults(ref times)) as SavedBattleResultData;
        Assert.Equal((PlayerData.Instance.PlayerDataFile.PlayerName, 2, 0), (result.HomeName, result.HomeClientScores, result.ClientScores));
        // Class index 0 of the home side is the swordman card that WinBattle deployed.
        Assert.Equal((int)SOLDIER_CLASS.SWORDMAN, result.HomeClientClasses[0]);
        StatisticsInformation statistics = GameDataHelper.LoadDataStatisticById(result.SaveGameId) as StatisticsInformation;
        Assert.Equal((result.HomeName, 2), (statistics.PlayerName, statistics.PlayerScore));
        UnitStatisticsInformation swordmen = statistics.PlayerUnitStatistics.First(unit => unit.Kind.SoldierClass == SOLDIER_CLASS.SWORDMAN);
        // The building damage comes from the pillar Injure calls, which name the swordman class
        // and the deployed team.
        Assert.True(swordmen.DeployedNumber >= 1 && swordmen.DMGBuilding > 0);
        Assert.True(statistics.BattleDuration > 0);

        // The record replays: its key frames ascend, each holding one bunch of commands, starting
        // with both kingdoms joining.
        PLAYER_SCENE_DATA.REPLAY_BATTLE_ID = result.SaveGameId;
        PipeCommandController pipe = GameManagerController.Instance.PipeCommand_GC;
        pipe.LoadPipeList();
        SavedBattleData record = pipe.BattleData;
        Assert.Equal(("1", "10", true), (record.HomeClientID, record.ClientID, record.IsHost));
        // Sorted plus distinct means the key frames strictly ascend.
        Assert.Equal(record.BattleDataIndex.OrderBy(f => f), record.BattleDataIndex);
        Assert.Equal(record.BattleDataIndex.Count, record.BattleDataIndex.Distinct().Count());
        // Every bunch is decoded back into its commands, and their IDs are flattened in order
        // across the whole record.
        List<COMMAND_ID> commands = record.BattleData.SelectMany(bunch => pipe.GetDataFromNetwork(bunch).C).Select(c => (COMMAND_ID)c.C).ToList();
        Assert.Equal(2, commands.Count(id => id == COMMAND_ID.NEW_KINGDOM_JOIN));
        Assert.Contains(COMMAND_ID.SPAWN_ARMY, commands);
        Assert.Equal(COMMAND_ID.CLIENT_SET_PILLAR_MAIN_DESTROYED, commands.Last(id => id == COMMAND_ID.CLIENT_SET_PILLAR_MAIN_DESTROYED));
    }

    [Fact]
    public void AnalyticsEventsAreLoggedAtBattleStartAndEnd()
    {
        StartBattle();
        // Log keeps every message since the test began, so the END_BATTLE line is searched for in
        // the same list that already holds START_BATTLE.
        Assert.Contains(Log, line => line.StartsWith("[Analytics] BATTLE_TRIPS") && line.EndsWith("START_BATTLE"));
        WinBattle();
        Assert.Contains(Log, line => line.StartsWith("[Analytics] BATTLE_TRIPS") && line.EndsWith("END_BATTLE"));
    }

    [Fact]
    public void StayingInTheBackgroundForfeitsTheBattle()
    {
        StartBattle();
        // The forfeit penalty is the per-battle trophy bonus, expected later as a negative bonus.
        int trophyPenalty = PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle;
        BackgroundApplicationController background = GameManagerController.Instance.BackgroundApplication_GC;

        // A short absence keeps the battle.
        Engine.SetPaused(true);
        Engine.SetPaused(false);
        Engine.Step();
        Assert.False(GameManagerController.Instance.IsCompleteBattle);
        Assert.Contains(Log, line => line.StartsWith("[Analytics] DAILY_USER_LEVEL"));

        // Away for the stay duration (6 s in the scene; shortened here to keep the test short).
        background.STAY_BATTLE_DURATION = 1;
        Engine.SetPaused(true);
        // This sleeps in real time, not in engine frames. 1100 ms is just over the one-second
        // stay, so resuming must end the battle at once, with no Step in between.
        Thread.Sleep(1100);
        Engine.SetPaused(false);
        Assert.True(GameManagerController.Instance.IsCompleteBattle);
        Assert.Equal(-trophyPenalty, PlayerData.Instance.PlayerDataFile.BonusTrophy);

        // Six seconds of frames after the forfeit must bring the player back to the Menu scene.
        Engine.Run(6f);
        Assert.Equal(SCENE_NAME.MENU, Engine.ActiveScene.name);
    }
    #endregion
}
