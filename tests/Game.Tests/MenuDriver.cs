using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Opens the Menu as the host registers it, for the tests that need it: a new player's first
/// start, and the start again over the profile once it is changed and saved.
/// </summary>
public static class MenuDriver
{
    /// <summary>
    /// The Menu scene registered for a new player: tutorial mode until the profile says otherwise,
    /// no battle log shown on start.
    /// </summary>
    public static void SetUpMenu()
    {
        GAME_SETTING.GAME_MODE = GAME_MODE.TUTORIAL;
        PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU = false;
        MenuScenes.Register();
    }

    /// <summary>
    /// Loads Menu and runs its start (the remote config answers on the main thread a frame later).
    /// </summary>
    public static MenuController StartMenu(float seconds = 1f)
    {
        Engine.LoadScene(SCENE_NAME.MENU);
        Engine.Run(seconds);
        return MenuController.Instance;
    }

    /// <summary>
    /// The profile saved and the menu started again over the saved files (as after a battle).
    /// </summary>
    public static MenuController RestartMenu(PlayerData player)
    {
        player.SavePlayerData();
        SceneManager.LoadScene(SCENE_NAME.MENU);
        Engine.Run(1f);
        return MenuController.Instance;
    }
}
