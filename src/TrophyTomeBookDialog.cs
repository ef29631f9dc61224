/*
 * Trophy slot panel: matches each slot to save data by book ID, keeps at most one slot ticked, and
 * reports the choice to the controller, which updates the icon. Each choice also saves the slot
 * index as PrevUseTrophyTomeBook.
 */
using System.Collections.Generic;
using UnityEngine;

public class TrophyTomeBookDialog : TomeBookDialog
{
    [Header("Book Slot")]
    public TrophyTomeBookSlot[] Slots;

    [Header("Tome book controller")]
    public TomeBookBonusController TomeBookController;

    public override void Initialize()
    {
        base.Initialize();
        // Each slot starts at zero books and greyed; Reset then unticks them, and AssignData later
        // fills in real counts.
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            Slots[i].Initialize();
        }
        Reset();
    }

    public void AssignData(List<TrophyTomeBookData> trophyBooks)
    {
        // Matches by ID, not by position: for each slot the first entry with the same ID wins, and
        // a slot with no matching entry keeps its current state.
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            int trophyDataLength = trophyBooks.Count;
            for (int j = 0; j < trophyDataLength; j++)
            {
                if (Slots[i].TomeBookID == trophyBooks[j].ID)
                {
                    Slots[i].AssignData(trophyBooks[j]);
                    break;
                }
            }
        }
    }

    public void SetTrophyBookAmountText(TROPHY_TOME_BOOK bookID, int number)
    {
        // Updates only the first slot with that ID.
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            if (Slots[i].TomeBookID == bookID)
            {
                Slots[i].SetRemainText(number);
                break;
            }
        }
    }

    public void Reset()
    {
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            Slots[i].UnTick();
            Slots[i].RefreshText();
        }
    }

    public int GetSelectedTrophyTomeBookLevel()
    {
        // Returns the ticked slot's book ID cast to int, not its array index, or -1 when nothing
        // is ticked.
        int id = -1;
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            if (Slots[i].Ticked)
            {
                id = (int)Slots[i].TomeBookID;
                break;
            }
        }
        return id;
    }

    public void RefreshInformation(List<TrophyTomeBookData> trophyBooks)
    {
        // Like AssignData, but only counts and greying are updated; ticks and bonus text stay as
        // they are.
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            int trophyDataLength = trophyBooks.Count;
            for (int j = 0; j < trophyDataLength; j++)
            {
                if (Slots[i].TomeBookID == trophyBooks[j].ID)
                {
                    Slots[i].SetRemainText(trophyBooks[j].number);
                    break;
                }
            }
        }
    }

    public void RefreshTouchArea()
    {
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            Slots[i].RefreshIconTouchArea();
        }
    }

    public void OnBookSlotTouch(int index)
    {
        PlayerChoseIndexBook(index);
    }

    /// <summary>
    /// index is a position in Slots. The slot at index toggles and every other slot is unticked, so
    /// at most one stays ticked. Example: tapping an already ticked slot 1 unticks it,
    /// displaySprite stays null, the controller shows N/A and -1 is saved; an index outside the
    /// array unticks all with the same result.
    /// </summary>
    public void PlayerChoseIndexBook(int index)
    {
        int slotLength = Slots.Length;
        Sprite displaySprite = null;
        string displaySprteText = string.Empty;
        for (int i = 0; i < slotLength; i++)
        {
            if (index == i)
            {
                Slots[i].Tick();
                // Tick refuses slots with no books, so a tap on an empty slot leaves it unticked
                // and counts as no choice.
                if (Slots[i].Ticked)
                {
                    displaySprite = Slots[i].TrophyBookIconImg.sprite;
                    displaySprteText = Slots[i].DisplayValueTxt.text;
                }
            }
            else
            {
                Slots[i].UnTick();
            }
        }

        TomeBookController.SetTrophyDisplayInfo(displaySprite, displaySprteText);

        if (displaySprite == null)
        {
            // Save
            PlayerData.Instance.PlayerDataFile.PrevUseTrophyTomeBook = -1;
        }
        else
        {
            PlayerData.Instance.PlayerDataFile.PrevUseTrophyTomeBook = index;
        }
        // Save data is written on every choice, including the restore replayed by the controller's
        // Initialize.
        PlayerData.Instance.SavePlayerFileData();
    }
}
