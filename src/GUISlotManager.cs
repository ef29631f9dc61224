using System.Runtime.InteropServices;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the deployable card slots for one client; Slots stays null until Initialize runs, so every
/// other method expects Initialize first.
/// </summary>
public class GUISlotManager : PineGameObject
{

    #region --- VARIABLE ---

    [Header("GUI slot")]
    public GUISlot SlotPrefab;
    /// <summary>
    /// The _ client I.
    /// </summary>
    private string _ClientID = string.Empty;
    /// <summary>
    /// The _ slots.
    /// </summary>
    public List<GUISlot> Slots
    {
        get;
        private set;
    }

    /// <summary>
    /// Gets the select soldier class.
    /// </summary>
    /// <value>The select soldier class.</value>
    public SOLDIER_CLASS SelectedSoldierClass
    {
        get;
        private set;
    }
    /// <summary>
    /// Gets the select soldier race.
    /// </summary>
    /// <value>The select soldier race.</value>
    public SOLDIER_RACE SelectedSoldierRace
    {
        get;
        private set;
    }
    /// <summary>
    /// Gets the select soldier skin.
    /// </summary>
    /// <value>The select soldier skin.</value>
    public SOLDIER_SKIN_TYPE SelectedSoldierSkin
    {
        get;
        private set;
    }
    #endregion --- VARIABLE ---

    #region --- UNTIY FUNCTION ---
    protected override void Awake()
    {
        base.Awake();

    }
    #endregion --- UNTIY FUNCTION ---

    #region --- FUNCTION ---

    /// <summary>
    /// Gets the client I.
    /// </summary>
    /// <value>The client I.</value>
    public string ClientID
    {
        get
        {
            return _ClientID;
        }
    }
    /// <summary>
    /// Inits the GUI.
    /// </summary>
    /// <param name="clientID">Client I.</param>
    public void Initialize(string clientID)
    {
        _ClientID = clientID;
        Slots = new List<GUISlot>();
    }
    /// <summary>
    /// Adds the new slot.
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="cost">Cost.</param>
    public void AddNewSlot(SOLDIER_RACE race, SOLDIER_CLASS soldierClass, SOLDIER_SKIN_TYPE skinType, int level, int cost, bool isEnemy)
    {
        GUISlot slot = Instantiate<GUISlot>(SlotPrefab);
        slot.C_Transform.SetParent(C_Transform, false);
        slot.Initialize(race, soldierClass, skinType, level, cost, isEnemy, this);
        // Slots for the non-home client get the big cost font and icon scale; the home client
        // keeps the prefab's sizes.
        if (!GameManagerController.Instance.GetIsHome(ClientID))
        {
            slot.CostTxt.fontSize = slot.CostFontSizeBig;
            slot.EnergyCostIcon.localScale = slot.EnergyCostIconBigScale;
        }

        Slots.Add(slot);
        // The tutorial highlight always starts hidden; ShowHighlightCardForTutorial turns it on
        // later.
        slot.TutHighlight.gameObject.SetActive(false);
        // Runs after every own-side add, so InitForTutorial only acts on the call that brings the
        // count to exactly five.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL && !isEnemy)
        {
            InitForTutorial();
        }
    }
    /// <summary>
    /// Updates the GUI slot.
    /// </summary>
    public void UpdateGUISlot(float updateTime, float currentStamina)
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].UpdateSlot(updateTime, currentStamina);
        }
    }
    /// <summary>
    /// Sets the slot equippment.
    /// </summary>
    /// <param name="race">Race</param>
    /// <param name="soldierClass">Soldier class.</param>
    /// <param name="cost">Cost.</param>
    /// <param name="level">Level.</param>
    public void SetSlotEquippment(SOLDIER_RACE race, SOLDIER_CLASS soldierClass, int cost, int level)
    {
        SelectedSoldierRace = race;
        SelectedSoldierClass = soldierClass;
        GameManagerController.Instance.Client_GC.CreateSelectTeamCharacter(SelectedSoldierRace, SelectedSoldierClass, cost, level);
    }
    /// <summary>
    /// Upgrade the specified level.
    /// </summary>
    /// <param name="level">Level.</param>
    public void Upgrade(int level)
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].Upgrade(level);
        }
    }
    /// <summary>
    /// Shows the hidden card.
    /// </summary>
    /// <param name="soldierClass">Soldier class.</param>
    public void ShowHiddenCard(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            GUISlot slot = Slots[i];
            // Only the first still-hidden slot with this race and class is revealed, so duplicate
            // cards need one call each.
            if (!slot.IsShowed && slot.SoldierRace == soldierRace && slot.SoldierClass == soldierClass)
            {
                slot.ShowCard();
                break;
            }
        }
    }
    /// <summary>
    /// Resets the slot.
    /// </summary>
    public void ResetSlots()
    {
        for (int i = 0; i < Slots.Count; i++)
        {
            Slots[i].Reset();
        }
    }

    /// <summary>
    /// Used for tutorial
    /// </summary>
    public void InitForTutorial()
    {
        // When the tutorial has five slots the last one is hidden; with any other count nothing
        // changes.
        if (Slots.Count == 5)
        {
            Slots[Slots.Count - 1].gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Used for tutorial
    /// </summary>
    public void ShowHighlightCardForTutorial()
    {
        // Falls back to slot 0 when no slot matches the tutorial class, and throws if Slots is
        // empty.
        int highlightCardIndex = GetTutCardIndex();
        if (!Slots[highlightCardIndex].TutHighlight.gameObject.activeSelf)
        {
            Slots[highlightCardIndex].TutHighlight.gameObject.SetActive(true);
        }
        int n = Slots.Count;
        for (int i = 0; i < n; i++)
        {
            // Moves the deploy hint far off screen instead of disabling it;
            // HideHighlightCardForTutorial puts it back at zero.
            Slots[i].PossibleDeployImg.rectTransform.localPosition = new Vector3(0, 10000, 0);
        }
    }
    /// <summary>
    /// Used for tutorial
    /// </summary>
    public void HideHighlightCardForTutorial()
    {
        int highlightCardIndex = GetTutCardIndex();

        if (Slots[highlightCardIndex].TutHighlight.gameObject.activeSelf)
        {
            Slots[highlightCardIndex].TutHighlight.gameObject.SetActive(false);
        }
        int n = Slots.Count;
        for (int i = 0; i < n; i++)
        {
            Slots[i].PossibleDeployImg.rectTransform.localPosition = PineUtil.VECTOR_3_ZERO;
        }
    }

    /// <summary>
    /// Used for tutorial
    /// </summary>
    /// <returns>The tut card index.</returns>
    private int GetTutCardIndex()
    {
        int result = 0;
        int count = Slots.Count;

        for (int i = 0; i < count; i++)
        {
            if (Slots[i].SoldierClass == TutorialGameplayController.Instance.DeployTutClass)
            {
                result = i;
                break;
            }
        }
        return result;
    }
    /// <summary>
    /// Used to get skin from GUI slot
    /// </summary>
    /// <returns>The skin from slot.</returns>
    /// <param name="soldierClass">Soldier class.</param>
    public SOLDIER_SKIN_TYPE GetSkinFromSlot(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        // NORMAL is returned when no slot has this race and class; with duplicates the first match
        // wins.
        SOLDIER_SKIN_TYPE result = SOLDIER_SKIN_TYPE.NORMAL;
        GUISlot slot = Slots.Find(s => s.SoldierRace == soldierRace && s.SoldierClass == soldierClass);
        if (slot != null)
        {
            result = slot.SoldierSkinType;
        }
        return result;
    }

    /// <summary>
    /// Gets all skin from slot.
    /// </summary>
    /// <param name="skinTypes">Skin types.</param>
    public void GetAllSkinFromSlot(out SOLDIER_SKIN_TYPE[] skinTypes)
    {
        // The array is ordered like Slots, so index i belongs to slot i.
        skinTypes = new SOLDIER_SKIN_TYPE[Slots.Count];
        for (int i = 0, n = Slots.Count; i < n; i++)
        {
            skinTypes[i] = Slots[i].SoldierSkinType;
        }
    }
    #endregion
}
