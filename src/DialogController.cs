using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu's dialog hub: shows and hides the menu dialogs.
/// </summary>
public class DialogController : PineGameObject
{
    public bool IsActive { get; private set; }

    public void Initialize() { }
    public bool IsDialogActive() { return IsActive; }
    public void HideDialog(Action callback = null, bool isAnim = true) { }
    public void HideAllDialog(Action callback, bool isAnim) { }
    public void ShowCharacterDetailInfoDialog(CharacterSoldierKind kind, bool isAnim) { }
    public bool IsCharacterDetailInfoActive() { return false; }
    public Button GetCharacterDetailDialogCloseBtn() { return null; }
    public Image GetCharacterDetailDialogCloseBtnHighlight() { return null; }
    public void ShowConfirmDialog(CharacterSoldierKind kind, int price, bool isAnim) { }
    public void ShowUnlockTreasureItemDialog(Sprite sprite, bool isAnim) { }
    public void ShowUnlockTreasureMultipleItemsDialog(List<UnlockTreasureItemsDescrition> items, bool a, string b, string c, Action callback, bool isAnim) { }
    public void ShowDailyRewardDialog(bool a, bool isAnim) { }
    public void ShowActivityLog(bool isAnim) { }
    public ActivityLogController GetActivityLogDialog() { return null; }
    public void ShowAchievementDialog(bool isAnim) { }
    public void ShowLevelUp(int level, bool a, CharacterSoldierKind[] newCards, bool isAnim) { }
    public void ShowProfileDialog(bool isAnim) { }
    public void ShowSettingDialog(bool isAnim) { }
}
