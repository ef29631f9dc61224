/*
 * Tab that only runs the base initialization; opening and closing do nothing here.
 */
using UnityEngine;
using UnityEngine.UI;
using Firebase.Auth;

public class ClansTabGUI : TabGUI
{
    public override void Initialize()
    {
        base.Initialize();
    }

    protected override void OnOpen()
    {
    }

    protected override void OnClose()
    {
       
    }

}
