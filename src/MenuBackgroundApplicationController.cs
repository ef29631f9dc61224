/*
 * When Unity reports the app pausing, runs the start-battle tab's cancel-search action; also
 * toggles this object's active state.
 */
using com.ootii.Messages;
using UnityEngine;

public class MenuBackgroundApplicationController : PineGameObject
{
    private void OnApplicationPause(bool pauseStatus)
    {
        OnApplicationBackground(pauseStatus);
    }
    private void OnApplicationBackground(bool isGotoBackground)
    {
        // Only a pause (true) cancels; resuming passes false and does nothing.
        if(isGotoBackground)
        {
            MenuController.Instance.MenuGUI.GetTabStartBattleGUI().OnBtnCancelSearchingTouch();
        }
    }

    public void Initialize()
    {

    }

    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
