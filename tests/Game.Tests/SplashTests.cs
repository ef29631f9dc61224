/*
 * Runs the splash scene on the engine loop and checks that its front and back phases both
 * complete, that the splash controller destroys itself, and that the menu scene becomes active
 * with its controller present.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The program's start, as the host registers it.
/// </summary>
public class SplashTests : EngineTest
{
    [Fact]
    public void SplashPlaysItsPhasesLoadsTheMenuAndDestroysItself()
    {
        Scenes.Register();
        // The menu scenes are registered too, because the splash ends by loading the menu.
        MenuScenes.Register();
        Engine.LoadScene(SCENE_NAME.SPLASH);
        Engine.Step();
        SplashManagerController splash = SplashManagerController.Instance;
        // The phase controllers are taken before stepping, so they can still be checked after the
        // splash controller is gone.
        FrontSlashScreenController front = splash.Front_GC;
        BackSplashScreenController back = splash.Back_GC;

        // This steps at most 900 frames (30 × 30) and stops early once the splash controller
        // compares equal to null, which is how Unity's equality reports a destroyed object.
        for (int i = 0; i < 30 * 30 && splash != null; i++) Engine.Step();

        Assert.True(splash == null);
        Assert.True(front.IsCompletedRole && back.IsCompletedRole);
        Assert.Equal(SCENE_NAME.MENU, Engine.ActiveScene.name);
        Assert.NotNull(MenuController.Instance);
        AssertNoScriptErrors();
    }
}
