using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sound and music switches. The flags are saved in the player file, where AudioController reads
/// them before playing anything.
/// </summary>
public class SettingDialogController : IDialogGUIPanel
{
    [Header("Switches")]
    public Toggle SoundToggle;
    public Toggle MusicToggle;
    public Text SoundStateTxt;
    public Text MusicStateTxt;

    public string SoundOnText = "Sound: ON";
    public string SoundOffText = "Sound: OFF";
    public string MusicOnText = "Music: ON";
    public string MusicOffText = "Music: OFF";

    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);
        RefreshGUI();
    }

    public void OnSoundBtnTouch()
    {
        SavedPlayerData playerDataFile = MenuController.Instance.PlayerData_GC.PlayerDataFile;
        playerDataFile.IsSoundMute = !playerDataFile.IsSoundMute;
        MenuController.Instance.PlayerData_GC.SavePlayerFileData();
        // Muted sound plays nothing, so the click is heard only when turning it on.
        AudioController.Instance.PlayButtonSound();
        RefreshGUI();
    }

    /// <summary>
    /// The music keeps running while muted, at volume 0, so turning it back on resumes the track.
    /// </summary>
    public void OnMusicBtnTouch()
    {
        AudioController.Instance.PlayButtonSound();
        SavedPlayerData playerDataFile = MenuController.Instance.PlayerData_GC.PlayerDataFile;
        playerDataFile.IsMusicMute = !playerDataFile.IsMusicMute;
        MenuController.Instance.PlayerData_GC.SavePlayerFileData();
        AudioController.Instance.ChangeMusicVolume(playerDataFile.IsMusicMute ? 0f : AudioController.MUSIC_VOLUME);
        RefreshGUI();
    }

    public void OnCloseBtnTouch()
    {
        AudioController.Instance.PlayButtonSound();
        MenuController.Instance.MenuGUI.HideDialog();
    }

    private void RefreshGUI()
    {
        SavedPlayerData playerDataFile = MenuController.Instance.PlayerData_GC.PlayerDataFile;
        SoundToggle.isOn = !playerDataFile.IsSoundMute;
        MusicToggle.isOn = !playerDataFile.IsMusicMute;
        SoundStateTxt.text = playerDataFile.IsSoundMute ? SoundOffText : SoundOnText;
        MusicStateTxt.text = playerDataFile.IsMusicMute ? MusicOffText : MusicOnText;
    }
}
