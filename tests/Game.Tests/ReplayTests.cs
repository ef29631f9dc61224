using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using static BattleDriver;

/// <summary>
/// Battle history and replay: a battle played from the menu is listed in the
/// history; its Watch button replays it in ReplayScene from the record, with pause and x2, shows
/// the statistics, replays again, and closes back to the menu with the history open.
/// </summary>
public class ReplayTests : EngineTest
{
    private static readonly FieldInfo ReplayKeyFrame = typeof(ReplayBattleController).GetField("KeyFrameIndex", BindingFlags.Instance | BindingFlags.NonPublic);

    public ReplayTests()
    {
        MenuScenes.Register();
        GameScenes.Register();
        ReplayScenes.Register();
    }

    [Fact]
    public void WatchReplaysTheBattleInTheOrderItWasPlayed()
    {
        // The battle: the player deploys, the bot answers, then its wall and castle fall.
        List<string> played = Watch(() =>
        {
            StartBattle();
            ClientKingdom home = GameManagerController.Instance.Client_GC.HomeKingdom;
            for (int card = 1; card <= 2; card++)
            {
                home.StaminaManager.SetCurrentStamina(home.StaminaManager.GetMaxStamina());
                DeployCard(card);
                Engine.Run(6f);
            }
            WinBattle();
            Engine.Run(12f);
            Press<GUIEndBattle>(end => end.OnBtnOkPress());
            RunUntil(() => MenuController.Instance != null, 10f);
        });
        Assert.Equal(2, played.Count(e => e.StartsWith("pillar")));
        Assert.True(played.Count(e => e.StartsWith("deploy 1 ")) >= 2 + 3);

        // The history lists it; Watch starts the replay (with the log on again: the bot turns it off).
        Debug.unityLogger.logEnabled = true;
        Engine.Run(2f);
        Press<StartBattleTabGUI>(tab => tab.OnBtnActivityLogTouch());
        Engine.Run(1f);
        BattleContentLogSlot slot = Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleContentLogSlot>());
        List<string> replayed = Watch(() =>
        {
            slot.OnWatchBtnTouch();
            RunUntil(() => ReplayBattleController.Instance != null && KeyFrame() > 10, 10f);
            Assert.Equal(SCENE_NAME.REPLAY, Engine.ActiveScene.name);
            Assert.Equal(GAME_MODE.REPLAY, GAME_SETTING.GAME_MODE);
            Assert.Null(AIManager.Instance);

            // Pause holds the record; play goes on at x1; x2 plays two recorded frames a frame.
            GUIButtonReviewController review = ReplayBattleController.Instance.ReviewBtnController;
            review.OnPauseBtnTouch();
            int frame = KeyFrame();
            Engine.Run(1f);
            Assert.Equal(frame, KeyFrame());
            Assert.True(review.PlayBtn.gameObject.activeSelf);
            review.OnPlayBtnTouch();
            Engine.Run(1f);
            Assert.InRange(KeyFrame() - frame, 29, 31);
            review.OnSpeedBtnTouch();
            Assert.Equal(2f, Time.timeScale);
            // Pause and play again keep x2.
            review.OnPauseBtnTouch();
            review.OnPlayBtnTouch();
            Assert.Equal(2f, Time.timeScale);
            frame = KeyFrame();
            Engine.Run(1f);
            Assert.InRange(KeyFrame() - frame, 59, 61);
            review.OnSpeedBtnTouch();
            Assert.Equal(1f, Time.timeScale);

            RunUntil(() => GUIController.Instance.StatisticsGUI_GC.gameObject.activeInHierarchy, 120f);
        });
        Assert.Equal(played, replayed);

        // The statistics of the battle, with the replay's close and replay-again panel.
        StatisticsGUIController statistics = GUIController.Instance.StatisticsGUI_GC;
        Assert.True(statistics.ReplayClosePnl.gameObject.activeSelf);
        Assert.Equal(PlayerData.Instance.PlayerDataFile.PlayerName, statistics.PlayerStatistics.PlayerNameTxt.text);

        // Replay again, then close back to the menu with the history open.
        ReplayBattleController first = ReplayBattleController.Instance;
        statistics.ReplayBtnTouch();
        RunUntil(() => ReplayBattleController.Instance != null && ReplayBattleController.Instance != first, 10f);
        Assert.Equal(played, Watch(() => RunUntil(() => GUIController.Instance.StatisticsGUI_GC.gameObject.activeInHierarchy, 120f)));
        Press<StatisticsGUIController>(panel => panel.OnReplayCloseTouch());
        RunUntil(() => MenuController.Instance != null, 10f);
        Engine.Run(2f);
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Assert.True(MenuController.Instance.MenuGUI.DialogPnl.GetActivityLogDialog().IsActive);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<BattleContentLogSlot>());
        AssertNoScriptErrors();
    }

    #region Helpers
    private static int KeyFrame() => (int)ReplayKeyFrame.GetValue(ReplayBattleController.Instance);

    /// <summary>
    /// What the player sees happen while the action runs, frame by frame: teams deployed (each
    /// kingdom's army, by team id and class) and pillars falling.
    /// </summary>
    private static List<string> Watch(Action action)
    {
        var events = new List<string>();
        var seen = new HashSet<string>();
        void Look()
        {
            KingdomManagerClient client = GameManagerController.Instance?.Client_GC;
            if (client == null || client.HomeKingdom == null || client.EnemyKingdom == null) return;
            foreach (ClientKingdom kingdom in new[] { client.HomeKingdom, client.EnemyKingdom })
            {
                // The wall's archers, and teams the host placed (they start in DEPLOY; a card being
                // dragged is a team marching under a team id of its own).
                foreach (ClientTeamSoldier team in kingdom.Army.Where(t => t.TeamBestJob == SOLDIER_CLASS.BOW_MAN || t.State == TEAM_STATE.DEPLOY))
                {
                    string deploy = "deploy " + kingdom.ClientID + " " + team.TeamID + " " + team.TeamBestJob;
                    if (seen.Add(deploy)) events.Add(deploy);
                }
                foreach (ClientPillar pillar in kingdom.Pillars)
                {
                    string fall = "pillar " + kingdom.ClientID + " " + pillar.PillarID;
                    if (pillar.State == PILLAR_STATE.DEATH && seen.Add(fall)) events.Add(fall);
                }
            }
        }
        Engine.OnFrame += Look;
        try { action(); }
        finally { Engine.OnFrame -= Look; }
        return events;
    }
    #endregion
}
