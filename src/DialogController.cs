using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's dialog hub: shows the menu dialogs one above the other and hides them from the top.
/// Like the dialogs and tabs, the panel is hidden by moving it off screen, not by deactivating it.
/// </summary>
public class DialogController : PineGameObject
{
    #region Dialogs
    [Header("Dialogs")]
    public CharacterDetailDialogController CharacterDetailDialog;
    public ConfirmHeroDialogController ConfirmHeroDialog;
    public ConfirmBuyShopItemDialog ConfirmBuyShopItemDialog;
    public ConfirmMiniMapDialogController ConfirmMiniMapDialog;
    public UnlockTreasureItemDialog UnlockTreasureItemDialog;
    public DailyRewardDialogController DailyRewardDialog;
    public ActivityLogController ActivityLogDialog;
    public AchievementDialogController AchievementDialog;
    public LevelUpDialogController LevelUpDialog;
    public ProfileDialogController ProfileDialog;
    public SettingDialogController SettingDialog;
    #endregion

    private const float _HIDE_POSITION_DEACTIVE = 10000f;

    /// <summary>
    /// True from the first dialog shown until the last one has finished hiding.
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// The dialogs on screen, bottom first; the last one is the top.
    /// </summary>
    private List<IDialogGUIPanel> _ShownDialogs = new List<IDialogGUIPanel>();
    private IDialogGUIPanel[] _Dialogs;

    #region Initialize
    /// <summary>
    /// Every dialog is initialized once and starts hidden without animation or side effects.
    /// </summary>
    public void Initialize()
    {
        _Dialogs = new IDialogGUIPanel[] { CharacterDetailDialog, ConfirmHeroDialog, ConfirmBuyShopItemDialog, ConfirmMiniMapDialog,
            UnlockTreasureItemDialog, DailyRewardDialog, ActivityLogDialog, AchievementDialog, LevelUpDialog, ProfileDialog, SettingDialog };
        _ShownDialogs.Clear();
        for (int i = 0; i < _Dialogs.Length; i++)
        {
            _Dialogs[i].Initialize();
            _Dialogs[i].SetActiveDialogGUI(false);
        }
        SetActivePanel(false);
    }
    #endregion

    #region Show
    /// <summary>
    /// Shows a dialog above the ones already open; AssignData receives the parameters first.
    /// </summary>
    public void ShowDialog(IDialogGUIPanel dialog, bool isAnim, Action callback, params object[] parameters)
    {
        SetActivePanel(true);
        _ShownDialogs.Remove(dialog);
        _ShownDialogs.Add(dialog);
        dialog.C_Transform.SetAsLastSibling();
        dialog.AssignData(parameters);
        // The dialog shows on the next frame, after the caller's handler has returned (the menu
        // tutorial advances its step after opening the details, whose show displays that step).
        StartCoroutine(ShowDialogNextFrame(dialog, callback, isAnim));
    }

    private System.Collections.IEnumerator ShowDialogNextFrame(IDialogGUIPanel dialog, Action callback, bool isAnim)
    {
        yield return null;
        dialog.ShowDialog(callback, isAnim);
    }

    public void ShowCharacterDetailInfoDialog(CharacterSoldierKind kind, bool isAnim)
    {
        ShowDialog(CharacterDetailDialog, isAnim, null, kind);
    }

    public void ShowConfirmDialog(CharacterSoldierKind kind, int price, bool isAnim)
    {
        ShowDialog(ConfirmHeroDialog, isAnim, null, kind, price);
    }

    /// <summary>
    /// One reward (an achievement treasure); closing it returns to the dialog below.
    /// </summary>
    public void ShowUnlockTreasureItemDialog(Sprite itemSprite, bool isAnim)
    {
        UnlockTreasureItemsDescrition item = new UnlockTreasureItemsDescrition();
        item.Initialize();
        item.ItemSprite = itemSprite;
        item.ItemAmount = 1;
        ShowUnlockTreasureMultipleItemsDialog(new List<UnlockTreasureItemsDescrition>() { item }, false, string.Empty, string.Empty, null, isAnim);
    }

    /// <summary>
    /// isHideAll: the claim touch closes every dialog, not only this one. Empty paths open the
    /// default chest. closeCallback runs once the dialog has closed.
    /// </summary>
    public void ShowUnlockTreasureMultipleItemsDialog(List<UnlockTreasureItemsDescrition> items, bool isHideAll, string treasureMaterialPath, string treasureSkeletonDataAssetPath, Action closeCallback, bool isAnim)
    {
        ShowDialog(UnlockTreasureItemDialog, isAnim, null, items, isHideAll, closeCallback, treasureMaterialPath, treasureSkeletonDataAssetPath);
    }

    /// <summary>
    /// isAutoPopup: opened by the daily countdown, so the close button stays hidden until the day
    /// is claimed.
    /// </summary>
    public void ShowDailyRewardDialog(bool isAutoPopup, bool isAnim)
    {
        ShowDialog(DailyRewardDialog, isAnim, null, isAutoPopup);
    }

    public void ShowActivityLog(bool isAnim)
    {
        ShowDialog(ActivityLogDialog, isAnim, null);
    }

    public void ShowAchievementDialog(bool isAnim)
    {
        ShowDialog(AchievementDialog, isAnim, null);
    }

    public void ShowLevelUp(int newLevel, bool isClanLevelUp, CharacterSoldierKind[] newCards, bool isAnim)
    {
        ShowDialog(LevelUpDialog, isAnim, null, newLevel, isClanLevelUp, newCards);
    }

    public void ShowProfileDialog(bool isAnim)
    {
        ShowDialog(ProfileDialog, isAnim, null);
    }

    public void ShowSettingDialog(bool isAnim)
    {
        ShowDialog(SettingDialog, isAnim, null);
    }
    #endregion

    #region Hide
    /// <summary>
    /// Hides the top dialog; the callback runs when it is gone. The panel hides with the last one.
    /// </summary>
    public void HideDialog(Action callback = null, bool isAnim = true)
    {
        if (_ShownDialogs.Count == 0)
        {
            SetActivePanel(false);
            if (callback != null) callback();
            return;
        }
        IDialogGUIPanel dialog = _ShownDialogs[_ShownDialogs.Count - 1];
        _ShownDialogs.RemoveAt(_ShownDialogs.Count - 1);
        HideOne(dialog, callback, isAnim);
    }

    /// <summary>
    /// Hides every open dialog, top first; the callback runs once all are gone.
    /// </summary>
    public void HideAllDialog(Action callback, bool isAnim)
    {
        List<IDialogGUIPanel> dialogs = new List<IDialogGUIPanel>(_ShownDialogs);
        _ShownDialogs.Clear();
        if (dialogs.Count == 0)
        {
            SetActivePanel(false);
            if (callback != null) callback();
            return;
        }
        int remain = dialogs.Count;
        for (int i = dialogs.Count - 1; i >= 0; i--)
        {
            HideOne(dialogs[i], () =>
            {
                remain--;
                if (remain == 0 && callback != null) callback();
            }, isAnim);
        }
    }

    /// <summary>
    /// Some dialogs only play their closing effect in HideDialog, so the dialog is also moved off
    /// screen here once that has finished.
    /// </summary>
    private void HideOne(IDialogGUIPanel dialog, Action callback, bool isAnim)
    {
        dialog.HideDialog(() =>
        {
            if (dialog.IsActive) dialog.SetActiveDialogGUI(false);
            if (_ShownDialogs.Count == 0) SetActivePanel(false);
            if (callback != null) callback();
        }, isAnim);
    }
    #endregion

    #region Queries
    public bool IsDialogActive()
    {
        return _ShownDialogs.Count > 0;
    }

    public bool IsCharacterDetailInfoActive()
    {
        return _ShownDialogs.Contains(CharacterDetailDialog);
    }

    public Button GetCharacterDetailDialogCloseBtn()
    {
        return CharacterDetailDialog.BtnClose.GetComponent<Button>();
    }

    public Image GetCharacterDetailDialogCloseBtnHighlight()
    {
        return CharacterDetailDialog._TutCloseBtnHighlight;
    }

    public ActivityLogController GetActivityLogDialog()
    {
        return ActivityLogDialog;
    }
    #endregion

    private void SetActivePanel(bool isActive)
    {
        IsActive = isActive;
        C_Transform.SetLocalPositionY(isActive ? 0f : _HIDE_POSITION_DEACTIVE);
    }
}
