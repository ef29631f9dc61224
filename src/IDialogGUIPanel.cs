/// <summary>
/// Base of the menu dialogs shown through DialogController. It is FreeBaseDialog under the name
/// those dialogs use: the same Initialize, AssignData, PrepareShowDialog, ShowDialog and
/// HideDialog.
/// </summary>
public abstract class IDialogGUIPanel : FreeBaseDialog
{
}
