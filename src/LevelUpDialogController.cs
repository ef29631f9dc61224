using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shown when the post-battle XP reaches a new level: the new level and the cards it unlocked.
/// Closing it lets the top panel show the new level and the menu go on with the remaining rewards.
/// AssignData expects the new level (int), the clan flag (bool) and the new cards
/// (CharacterSoldierKind[]).
/// </summary>
public class LevelUpDialogController : IDialogGUIPanel
{
    [Header("Level")]
    public Text TitleTxt;
    public Text LevelTxt;

    [Header("New cards")]
    public Text NewCardsTxt;
    public RectTransform NewCardsContent;
    public Image NewCardSlotPrefab;

    public string LevelUpTitle = "Level up!";
    public string ClanLevelUpTitle = "Clan level up!";

    public int NewLevel { get; private set; }

    private List<Image> _NewCardSlots = new List<Image>();

    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);
        NewLevel = (int)parameters[0];
        bool isClanLevelUp = (bool)parameters[1];
        CharacterSoldierKind[] newCards = parameters[2] as CharacterSoldierKind[] ?? new CharacterSoldierKind[0];

        TitleTxt.text = isClanLevelUp ? ClanLevelUpTitle : LevelUpTitle;
        LevelTxt.text = NewLevel.ToString();

        // The slots of the previous level-up are replaced.
        for (int i = 0; i < _NewCardSlots.Count; i++)
        {
            Destroy(_NewCardSlots[i].gameObject);
        }
        _NewCardSlots.Clear();

        string[] names = new string[newCards.Length];
        for (int i = 0; i < newCards.Length; i++)
        {
            Image slot = Instantiate(NewCardSlotPrefab, NewCardsContent, false);
            slot.sprite = MenuController.Instance.Resource_GC.GetSlotSprite(newCards[i].SoldierRace, newCards[i].SoldierClass, false, false, SOLDIER_SKIN_TYPE.NORMAL);
            _NewCardSlots.Add(slot);
            names[i] = DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierData(newCards[i].SoldierRace, newCards[i].SoldierClass).SoldierNameTxtID);
        }
        NewCardsTxt.text = string.Join(", ", names);
    }

    /// <summary>
    /// The top panel shows the new level first; then the menu processes what is left of the bonus.
    /// </summary>
    public void OnCloseBtnTouch()
    {
        AudioController.Instance.PlayButtonSound();
        MenuController.Instance.MenuGUI.DialogPnl.HideDialog(() =>
        {
            MenuController.Instance.MenuGUI.TopGUIPanel_GC.AnimateTextTopPanelAfterLevelUp(MenuController.Instance.PlayerData_GC, MenuController.Instance.ProcessGainXP);
        });
    }
}
