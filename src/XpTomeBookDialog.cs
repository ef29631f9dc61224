/*
 * Xp slot panel that follows the Trophy panel step for step with XpTomeBookSlot entries, saves the
 * chosen slot index as PrevUseXpTomeBook and sends the chosen icon and bonus text to the
 * controller's SetXpDisplayInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class XpTomeBookDialog : TomeBookDialog
{
    [Header("Book Slot")]
    public XpTomeBookSlot[] Slots;

    [Header("Tome book controller")]
    public TomeBookBonusController TomeBookController;

    public override void Initialize()
    {
        base.Initialize();
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            Slots[i].Initialize();
        }
        // Reset after slot setup leaves every slot unticked, which the controller's restore relies
        // on when it replays the saved choice.
        Reset();
    }

    public void AssignData(List<XpTomeBookData> xpBooks)
    {
        // Each slot takes the first data entry with the same ID; slots with no match are left as
        // they are, and the work grows as slots times entries.
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            int xpDataLength = xpBooks.Count;
            for (int j = 0; j < xpDataLength; j++)
            {
                if (Slots[i].TomeBookID == xpBooks[j].ID)
                {
                    Slots[i].AssignData(xpBooks[j]);
                    break;
                }
            }
        }
    }

    public void SetXpBookAmountText(XP_TOME_BOOK bookID, int number)
    {
        // Only the first slot with that ID is updated.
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

    public int GetSelectedXpTomeBookLevel()
    {
        // Returns the ticked slot's book ID as int, not its index, or -1 when none is ticked.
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

    /// <summary>
    /// Refreshes counts only; ticks are kept.
    /// </summary>
    public void RefreshInformation(List<XpTomeBookData> xpBooks)
    {
        int slotLength = Slots.Length;
        for (int i = 0; i < slotLength; i++)
        {
            int xpDataLength = xpBooks.Count;
            for (int j = 0; j < xpDataLength; j++)
            {
                if (Slots[i].TomeBookID == xpBooks[j].ID)
                {
                    Slots[i].SetRemainText(xpBooks[j].number);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Called by the controller just before it opens this panel, so buttons match current counts.
    /// </summary>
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
    /// index is a position in Slots; the slot there gets Tick and all others are unticked. The slot
    /// counts as chosen only if it reports Ticked afterwards, and then its icon sprite and bonus
    /// text are sent on; otherwise null and an empty string are sent, which the controller shows as
    /// N/A.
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
                if (Slots[i].Ticked)
                {
                    displaySprite = Slots[i].XpBookIconImg.sprite;
                    displaySprteText = Slots[i].DisplayValueTxt.text;
                }
            }
            else
            {
                Slots[i].UnTick();
            }
        }

        TomeBookController.SetXpDisplayInfo(displaySprite, displaySprteText);

        // -1 is saved when nothing is chosen, so the next Initialize skips the restore.
        if (displaySprite == null)
        {
            // Save
            PlayerData.Instance.PlayerDataFile.PrevUseXpTomeBook = -1;
        }
        else
        {
            PlayerData.Instance.PlayerDataFile.PrevUseXpTomeBook = index;
        }
        // Saved on every call, including the replay from the controller's Initialize.
        PlayerData.Instance.SavePlayerFileData();
    }
}
