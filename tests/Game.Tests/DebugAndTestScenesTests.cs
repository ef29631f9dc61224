using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The Menu's debug win/lose panel on the saved profile, and the circle physics test
/// scene, both as the host registers them.
/// </summary>
public class DebugAndTestScenesTests : EngineTest
{
    [Fact]
    public void DebugWinRaisesLoseLowersAndDeleteRecreatesTheProfile()
    {
        SavedPlayerData start = OpenMenu().PlayerDataFile;
        int totalXP = start.LevelXP, level = start.Level, money = start.Money, trophies = start.TrophyEXP;
        Ser_PlayerDesignData design = start.Design_Data;

        MenuTestWinLoseDebug panel = UnityEngine.Object.FindObjectOfType<MenuTestWinLoseDebug>();
        panel.OnWinFullScoresBtnTouch();
        Assert.Equal("Win 1", panel.WinTxt.text);
        SavedPlayerData won = Quit();
        Assert.Equal((level, totalXP + design.BreakWallsXpPerBattle + design.BreakCastleXpPerBattle), (won.Level, won.LevelXP));
        Assert.Equal(money + design.LevelWinningGold, won.Money);
        Assert.Equal(trophies + design.TrophyBonusPerBattle, won.TrophyEXP);

        OpenMenu();
        panel = UnityEngine.Object.FindObjectOfType<MenuTestWinLoseDebug>();
        panel.IsHasLoseScore.isOn = false;
        panel.OnLoseBtnTouch();
        SavedPlayerData lost = Quit();
        Assert.Equal(Math.Max(0, won.TrophyEXP - design.TrophyBonusPerBattle), lost.TrophyEXP);
        Assert.Equal(won.Money, lost.Money);

        OpenMenu();
        File.WriteAllText(Path.Combine(SaveFolder, "extra"), "x");
        UnityEngine.Object.FindObjectOfType<MenuTestWinLoseDebug>().OnDeleteDataTouch();
        Assert.False(File.Exists(Path.Combine(SaveFolder, "extra")));
        SavedPlayerData fresh = Quit();
        Assert.NotEqual(start.PlayerID, fresh.PlayerID);
        Assert.StartsWith("Guest_", fresh.PlayerName);
        Assert.Equal(1, fresh.Level);
        Assert.Equal(0, fresh.TrophyEXP);
    }

    [Fact]
    public void PhysicsSandboxCirclesCollideAndSeparate()
    {
        TestScenes.Register();
        Engine.LoadScene("TestPinePhysics");
        PhysicsController physics = UnityEngine.Object.FindObjectOfType<PhysicsController>();
        TestPinePhysics a = physics.Balls[0], b = physics.Balls[1];
        Engine.Step();

        // A click right of ball A launches it towards ball B.
        Vector3 target = Camera.main.WorldToScreenPoint(new Vector3(3f, 0f, 0f));
        Input.SetMouse(target, true);
        Engine.Step();
        Input.SetMouse(target, false);
        Engine.Step();
        Assert.True(a.Velocity.x > 0f && b.Velocity == Vector3.zero);

        int frames = 0;
        while (!Touching(physics, a, b) && ++frames < 200) Engine.Step();
        Assert.True(Touching(physics, a, b));
        float before = a.Velocity.x;
        while (Touching(physics, a, b) && ++frames < 200) Engine.Step();
        Assert.False(Touching(physics, a, b));

        // The bounce (restitution 0.8, equal masses) hands most of A's speed to B; momentum is kept
        // up to the per-frame damping.
        Assert.True(b.Velocity.x > a.Velocity.x && a.Velocity.x >= 0f);
        Assert.True(b.transform.position.x > 1f);
        Assert.InRange(a.Velocity.x + b.Velocity.x, before * 0.95f, before);
    }

    private static bool Touching(PhysicsController physics, TestPinePhysics a, TestPinePhysics b) =>
        physics.CheckColliderCircleVsCircle(a.GetCircleBound(), b.GetCircleBound());

    // The Menu as the host registers it, run until its start has settled; gives the live profile.
    private static PlayerData OpenMenu()
    {
        MenuScenes.Register();
        MenuDriver.StartMenu();
        return PlayerData.Instance;
    }

    // Quitting destroys everything (PlayerData saves in OnDestroy); gives the profile as saved.
    private static SavedPlayerData Quit()
    {
        Engine.Reset();
        return (SavedPlayerData)GameDataHelper.LoadPlayerData();
    }
}
