/*
 * Checks the Menu scene started through MenuDriver over EngineTest's temporary save folder. The
 * constructor's SetUpMenu sets tutorial mode and registers the scene. Each test then starts the
 * menu and changes the profile or the remote config. It starts the menu again either by
 * Engine.Reset plus a new registration, or by SceneManager.LoadScene over the saved files. Each
 * test also fails on any logged exception.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuDriver;

/// <summary>
/// The Menu scene as the host registers it, run on the engine loop with a temporary save folder:
/// the profile, the tabs, the pending battle bonus and the version check.
/// </summary>
public class MenuTests : EngineTest
{
    public MenuTests()
    {
        SetUpMenu();
    }

    [Fact]
    public void ProfileIsCreatedSavedAndFoundAgainOnTheNextStart()
    {
        MenuController menu = StartMenu();
        SavedPlayerData profile = menu.PlayerData_GC.PlayerDataFile;
        // A first start with no profile file makes a Guest_ profile and saves it. The game mode is
        // still TUTORIAL because the new profile has not passed the tutorial.
        Assert.StartsWith("Guest_", profile.PlayerName);
        Assert.True(File.Exists(Path.Combine(SaveFolder, "playerdata")));
        Assert.Equal(GAME_MODE.TUTORIAL, GAME_SETTING.GAME_MODE);
        Assert.Equal(profile.PlayerName, menu.MenuGUI.GetTabStartBattleGUI().PlayerNameTxt.text);
        Assert.Equal("1", menu.MenuGUI.TopGUIPanel_GC.LevelTxt.text);
        Assert.False(menu.MenuGUI.VersionUpdateDialog_GO.IsActive);
        string playerID = profile.PlayerID;

        // A new start of the program over the same save folder.
        Engine.Reset();
        // The scene is registered again after the reset, as the constructor did before the first
        // start.
        MenuScenes.Register();
        menu = StartMenu();
        // An equal PlayerID shows the second start read the saved file instead of making a new
        // guest.
        Assert.Equal(playerID, menu.PlayerData_GC.PlayerDataFile.PlayerID);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TabsOpenAndClose()
    {
        MenuController menu = StartMenuPastTutorial();
        // Passing the menu tutorial switches the game mode to OFFLINE on the restart.
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Assert.True(menu.MenuGUI.CheckActiveTab(TAB_GUI.START_BATTLE));

        // START_BATTLE comes last, so the loop ends on the tab the menu opened with. Each press is
        // followed by a second of frames before the check.
        foreach (TAB_GUI tab in new[] { TAB_GUI.CARDS, TAB_GUI.SHOP, TAB_GUI.TOURNAMENT, TAB_GUI.START_BATTLE })
        {
            menu.MenuGUI.OnTabPressed((int)tab);
            Engine.Run(1f);
            Assert.True(menu.MenuGUI.CheckActiveTab(tab));
            // Tab contents are indexed by the TAB_GUI value, and only the pressed tab's content
            // may be active.
            for (int i = 0; i < menu.MenuGUI.TabGUIContents.Length; i++)
            {
                Assert.Equal(i == (int)tab, menu.MenuGUI.TabGUIContents[i].IsActive);
            }
        }
        AssertNoScriptErrors();
    }

    [Fact]
    public void PendingBattleBonusIsCountedUpWithLevelUpAndNewCards()
    {
        MenuController menu = StartMenuPastTutorial();
        SavedPlayerData profile = menu.PlayerData_GC.PlayerDataFile;
        // What the end of a won battle leaves for the menu.
        menu.PlayerData_GC.AddBonusAfterBattle(profile.Design_Data.NextLevelExpPoint + 5, 0, 0, 30);
        menu.PlayerData_GC.SavePlayerData();

        // Loading the Menu again over the saved file makes it count the bonus up, and three
        // seconds of frames run before the results are read.
        SceneManager.LoadScene(SCENE_NAME.MENU);
        Engine.Run(3f);
        menu = MenuController.Instance;
        profile = menu.PlayerData_GC.PlayerDataFile;
        Assert.Equal(2, profile.Level);
        Assert.Equal(30, profile.TrophyEXP);
        Assert.Equal("30", menu.MenuGUI.TopGUIPanel_GC.TrophyTxt.text);
        foreach (CharacterSoldierKind card in DesignHelper.GetDesignUnlockNewCharacterByLevel(2))
        {
            Assert.Contains(menu.PlayerData_GC.UnlockSoldierKinds, kind => kind.SoldierRace == card.SoldierRace && kind.SoldierClass == card.SoldierClass);
        }

        LevelUpDialogController levelUp = menu.MenuGUI.DialogPnl.LevelUpDialog;
        Assert.True(levelUp.IsActive);
        Assert.Equal("2", levelUp.LevelTxt.text);
        // After the dialog is closed and four seconds of frames run, level 2 must be shown and the
        // bonus marked as used, both in memory and in the file reloaded below.
        levelUp.OnCloseBtnTouch();
        Engine.Run(4f);
        Assert.False(levelUp.IsActive);
        Assert.Equal("2", menu.MenuGUI.TopGUIPanel_GC.LevelTxt.text);
        Assert.False(profile.IsHaveBonus);

        SavedPlayerData saved = (SavedPlayerData)GameDataHelper.LoadPlayerData();
        Assert.Equal(2, saved.Level);
        Assert.False(saved.IsHaveBonus);
        AssertNoScriptErrors();
    }

    [Fact]
    public void NewerRemoteVersionShowsTheUpdateDialogWhoseButtonOpensTheStore()
    {
        string config = Path.Combine(SaveFolder, "remote-config.json");
        // The remote version is one above the game's latest, written as raw JSON into the save
        // folder so that it is deleted with the folder.
        File.WriteAllText(config, "{ \"GameVersion\": " + (GAME_SETTING.LASTEST_VERSION + 1) + ", \"GameUrlUpdate\": \"https://store.example/update\" }");
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", config);
        try
        {
            MenuController menu = StartMenu();
            Engine.Run(1f);
            Assert.True(menu.MenuGUI.VersionUpdateDialog_GO.IsActive);
            menu.MenuGUI.VersionUpdateDialog_GO.OnUpdateBtnTouch();
            Assert.Equal("https://store.example/update", Engine.OpenedURL);
            AssertNoScriptErrors();
        }
        finally
        {
            // The variable is process-wide, so it is cleared even when an assertion fails; tests
            // never run side by side, so no other test sees it meanwhile.
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null);
        }
    }

    /// <summary>
    /// A profile that has passed the menu tutorial, back in the menu (as after a battle).
    /// </summary>
    private static MenuController StartMenuPastTutorial()
    {
        // The flag is set in memory only. RestartMenu saves it before loading the Menu again, so
        // the restart sees a passed tutorial.
        MenuController menu = StartMenu();
        menu.PlayerData_GC.PlayerDataFile.IsPassedMenuTutorial = true;
        return RestartMenu(menu.PlayerData_GC);
    }
}
