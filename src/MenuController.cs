using UnityEngine;

/// <summary>
/// The menu scene's hub, its counterpart of GameManagerController.
/// </summary>
public class MenuController : PineGameObject
{
    public static MenuController Instance;

    public MenuGUIController MenuGUI;
    public ResourceManager Resource_GC;
    public PlayerData PlayerData_GC;
    public UnitIAPManager UnitIAPManager_GO;

    public void PlayOfflineMode() { }
    public void StartFindingMatchProcessing() { }
    public void CancelFindingMatch() { }
    public void PlayPreviousVideo(int id) { }
    public void ProcessGainXP() { }
    public void VertifyFirebaseProcessing() { }
}
