/*
 * Confirmation dialog for buying a hidden hero card. AssignData stores a character kind and price
 * and fills the name, avatar and price fields, and the confirm button hides the dialog and then
 * buys the card through the equipment tab.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmHeroDialogController : IDialogGUIPanel
{
    [Header("Confirm Board components")]
    public Text NameTxt;
    public Image AvatarImg;
    public Text MoneyTxt;

    // Data
    private CharacterSoldierKind _CharacterKind;
    private int _RequireMoney;

    public override void Initialize()
    {
        base.Initialize();

    }

    public override void AssignData(params object[] parameters)
    {
        // Index 0 must hold a CharacterSoldierKind and index 1 an int. A missing element or a
        // value of another type throws on these casts.
        _CharacterKind = (CharacterSoldierKind)parameters[0];
        _RequireMoney = (int)parameters[1];

        // The displayed name always comes from the level-1 design data of that race and class.
        NameTxt.text = DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierData(_CharacterKind.SoldierRace, _CharacterKind.SoldierClass, 1).SoldierNameTxtID);
        AvatarImg.sprite = MenuController.Instance.Resource_GC.GetSlotSprite(_CharacterKind.SoldierRace, _CharacterKind.SoldierClass, false, false, SOLDIER_SKIN_TYPE.NORMAL);
        MoneyTxt.text = _RequireMoney.ToString();
    }

    public override void PrepareShowDialog()
    {
        base.PrepareShowDialog();
    }

    public override void ShowDialog(System.Action callback = null, bool isAnim = true)
    {
        base.ShowDialog(callback, isAnim);
    }

    public override void HideDialog(System.Action callback = null, bool isAnim = true)
    {
        base.HideDialog(callback, isAnim);
    }

    // GUI Events
    public void OnConfirmBtnTouch()
    {
        // The purchase runs in the hide callback. The stored kind and price are reset only after
        // BuyHideCard has been called with them.
        MenuController.Instance.MenuGUI.DialogPnl.HideDialog(()=> {
            MenuController.Instance.MenuGUI.GetTabCardEquipment().BuyHideCard(_CharacterKind, _RequireMoney);

            _CharacterKind.SoldierRace = SOLDIER_RACE.NONE;
            _CharacterKind.SoldierClass = SOLDIER_CLASS.NONE;
            _RequireMoney = 0;

        }, isAnim: true);

        
    }
}
