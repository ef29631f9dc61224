/*
 * Tab with no behaviour of its own: Initialize only calls the base version and the open and close
 * hooks are empty.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TVChannelTabGUI : TabGUI
{
    #region Variable


    #endregion Variable

    #region Main method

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

    #endregion Main method

    #region Other Method



    #endregion Other method
}
