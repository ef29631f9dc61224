using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's profile: name, level and trophies, and the way to the guest login.
/// </summary>
public class ProfileDialogController : IDialogGUIPanel
{
    [Header("Profile")]
    public Text PlayerNameTxt;
    public Text LevelTxt;
    public Text TrophyTxt;
    public Text AccountTxt;

    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);
        SavedPlayerData playerDataFile = MenuController.Instance.PlayerData_GC.PlayerDataFile;
        PlayerNameTxt.text = playerDataFile.PlayerName;
        LevelTxt.text = playerDataFile.Level.ToString();
        TrophyTxt.text = playerDataFile.TrophyEXP.ToString();
        AccountTxt.text = MenuController.Instance.PlayerData_GC.PlayerStuffDataFile.AuthenticationMethod.ToString();
    }

    /// <summary>
    /// The profile closes first, then the login dialog opens over the menu.
    /// </summary>
    public void OnLoginBtnTouch()
    {
        AudioController.Instance.PlayButtonSound();
        MenuController.Instance.MenuGUI.DialogPnl.HideDialog(() =>
        {
            MenuController.Instance.MenuGUI.LoginDialog_GO.Initialize();
            MenuController.Instance.MenuGUI.LoginDialog_GO.ShowDialog(null, true);
        });
    }

    public void OnCloseBtnTouch()
    {
        AudioController.Instance.PlayButtonSound();
        MenuController.Instance.MenuGUI.HideDialog();
    }
}
