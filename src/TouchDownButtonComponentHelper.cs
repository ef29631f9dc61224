/*
 * Gives each Button under this object a TouchDownButtonComponent at Start, so pressing it plays
 * the button sound. It covers this object's own Button and every child Button, inactive ones
 * included. Objects with the exception tag, or that already have the component, are skipped.
 */
using UnityEngine;
using UnityEngine.UI;
using IxriLio.Helper.Attribute;

public class TouchDownButtonComponentHelper : PineGameObject
{
    #region Constants definitions
    private string _ExceptTab = "NotAutoAddTouchDownComponent";
    #endregion

    #region MonoBehaviour's Methods
    private void Start()
    {
        if (GetComponent<Button>() != null)
        {
            AddTouchDownButtonComponent(GetComponent<Button>());
        }

        // The results include this object's own Button. Because it already has the component, its
        // second pass adds nothing.
        Button[] buttons = this.gameObject.GetComponentsInChildren<Button>(true);
        for (int i = 0, countI = buttons.Length; i < countI; i++)
        {
            AddTouchDownButtonComponent(buttons[i]);
        }
    }
    #endregion

    #region Support Methods
    private void AddTouchDownButtonComponent(Button uiButton)
    {
        var buttonGameObject = uiButton.gameObject;
        // Both checks keep each button to at most one component and let the tag opt a button out.
        if (buttonGameObject.GetComponent<TouchDownButtonComponent>() == null && !buttonGameObject.CompareTag(this._ExceptTab))
        {
            buttonGameObject.AddComponent<TouchDownButtonComponent>();
        }
    }
    #endregion
}
