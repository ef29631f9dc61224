/*
 * Drives the menu's card tab through three views. One scroll view holds the unlocked character
 * cards, a second holds the locked cards that can be bought, and a bottom row holds the five cards
 * equipped in the selected deck. Initialize builds both scroll views and links each bottom slot to
 * the collection card of the same race and class through ScrollViewSlotIndex and BottomSlotIndex,
 * then loads the active deck. Swapping, equipping and deck changes all edit EquippedCharacters,
 * copy it into row SelectedDeckIndex of the EQUIPPMENT_SLOTS tables and save it through
 * PlayerData_GC. In tutorial mode a fixed deck is built and one card is highlighted until
 * TutEquipCard writes that deck to row 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardTabGUIController : TabGUI
{
    #region * Header properties

    [Header("ScrollView Equippment GUI, slots, prefab")]
    public ScrollRect EquippedScrollview;
    /// <summary>
    /// Cloned once per unlocked card by the initializers and by UnlockHideCardSlot; each clone is
    /// parented under CardEquipmentPnl, not under ScrollViewContent.
    /// </summary>
    public EquippmentSlotGUI ScrollViewEquippmentSlotPrefab;
    public RectTransform ScrollViewContent;
    /// <summary>
    /// This group and the next are faded from 0 to 1 together after the tutorial card is equipped;
    /// PrepareForTutorial sets both to 0.
    /// </summary>
    public CanvasGroup ScrollViewEquipmentTitleHiddenSpaceCanvasGroup;
    public CanvasGroup ScrollViewEquipmentHiddenCanvasGroup;
    /// <summary>
    /// Cards in the collection scroll view. After ArrangeEquippmentScrollView or
    /// RefreshCardGUIFollowDeck, each card's ScrollViewSlotIndex equals its list position, and
    /// SetSlot and SetlotCoroutine rely on that to reach it. Equipped cards stay in the list, but
    /// their GameObjects are inactive.
    /// </summary>
    public List<EquippmentSlotGUI> ScrollViewSlots { get; private set; }

    [Header("ScrollView Hide Equipment GUI, slots, prefab")]
    public EquippmentHideSlotGUI ScrollViewEquippmentHideSlotPrefab;
    public RectTransform ScrollViewHideContent;
    /// <summary>
    /// Locked slots, one for each card in ALL_AVAILABLE_CHARACTER_CARDS that the player has not
    /// unlocked, kept in ascending RequireLevel order.
    /// </summary>
    public List<EquippmentHideSlotGUI> ScrollViewHideSlots { get; private set; }

    //Card equipped in KIND, not nes CardData :))
    [Header("Five Equipped Cards At Bottom Panel")]
    public EquippmentSlotGUI[] EquippmentSlots;
    /// <summary>
    /// Race, class and skin of each bottom slot, parallel to EquippmentSlots by index.
    /// OnUpdateEquippentSlots reads exactly indexes 0 to 4, so both arrays are expected to hold
    /// five entries.
    /// </summary>
    public CharacterSoldierKind[] EquippedCharacters { get; private set; }
    /// <summary>
    /// Shows the mean energy cost of the bottom row; UpdateAvarageText writes it.
    /// </summary>
    public Text AverageTxt;

    [Header("Parent Panel into GUI (Card Equippement panel, Card Hide Equipment panel, Bottom Panel)")]
    public RectTransform CardEquipmentPnl;
    public RectTransform CardHiddenEquipmentPnl;
    public RectTransform BottomEquipmentCardPnl;
    public CanvasGroup CardEquipmentPnlCanvasGroup;

    [Header("Decks GUI")]
    public Image[] DeckActiveImgs;
    /// <summary>
    /// Row of the EQUIPPMENT_SLOTS tables that edits are written to. It is -1 after Initialize
    /// until ChangeBottomDeck picks a deck, or until TutEquipCard sets it to 0.
    /// </summary>
    public int SelectedDeckIndex { get; private set; }
    /// <summary>
    /// Faded and slid by ChangeDeck; the fade-out completion of the last entry is what triggers the
    /// deck reload.
    /// </summary>
    public CanvasGroup[] EquippedSlotCanvasGroups;
    /// <summary>
    /// ChangeDeck splits this into 35% fade-out and 65% reveal; with the default 0.4 that is 0.14 s
    /// and 0.26 s.
    /// </summary>
    public float DeckAnimTotalDuration = 0.4f;

    [Header("Scrollview Element Panels")]
    public RectTransform TitleCardCollectionPnl;
    public RectTransform LineCatelogyTitlePnl;
    public RectTransform TitleHiddenCardPnl;

    //Tutorial Indicate
    private Image _TutStartImg1;
    private Image _TutStartImg2;
    private Image _TutNewImg;
    /// <summary>
    /// PrepareForTutorial sets this to the collection card whose class is CAVALRY; TutEquipCard
    /// later returns that card's dragged avatar to its start.
    /// </summary>
    public EquippmentSlotGUI _TutEquipmentSlot { get; private set; }
    /// <summary>
    /// Bottom slot holding the tutorial's CAVALRY card; PrepareForTutorial blanks it and
    /// TutEquipCard shows it again.
    /// </summary>
    public EquippmentSlotGUI _TutBottomEquipmentSlot { get; private set; }
    /// <summary>
    /// This and the next two animators are instances of prefabs that PrepareForTutorial loads from
    /// Resources and parents to the tutorial slots.
    /// </summary>
    public Animator _TutMenuFrameHighlightAnimator { get; private set; }
    public Animator _TutInfoHighlightAnimator { get; private set; }
    public Animator _TutBottomSlotHighlightAnimator { get; private set; }

    #endregion

    #region * Cycle Controlling methods

    /// <summary>
    /// Order matters here. The scroll views must exist before UpdateAvarageText reads the bottom
    /// slots' energy text. Panel visibility and skins are refreshed only after the deck is applied,
    /// because the deck decides which collection cards are hidden.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();

        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            InitializeEquippmentScrollViewForTutorial();

        else
            InitializeEquippmentScrollView();

        InitializeHideEquippmentScrollView();

        UpdateAvarageText();

        // Setting -1 makes the following ChangeBottomDeck treat any saved deck index from 0 up as
        // a change, so it runs ChangeDeck without animation and reloads the row synchronously.
        SelectedDeckIndex = -1;

        // Tutorial mode skips loading a saved deck, so SelectedDeckIndex stays -1 until
        // TutEquipCard.
        if (GAME_SETTING.GAME_MODE != GAME_MODE.TUTORIAL)
            ChangeBottomDeck(MenuController.Instance.PlayerData_GC.PlayerDecksData.DeckActiveIndex, false);

        RefreshCardScrollview();
        RefreshCardSkinTypeScrollview();

        // Runs last, so the panel visibility it forces overrides what RefreshCardScrollview just
        // set.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            PrepareForTutorial();
    }

    //Open the tab
    public override void Open(System.Action callback, bool isAnim = true)
    {
        // Each opening clears the new label on every collection card, including the ones
        // UnlockHideCardSlot flagged.
        base.Open(callback, isAnim);
        RefreshEquippmentNewLabel();
    }

    //Close the tab
    public override void Close(System.Action callback, bool isAnim = true)
    {
        base.Close(callback, isAnim);
    }

    public override void UpdateTabGUI(float updateTime)
    {
        base.UpdateTabGUI(updateTime);
    }

    #endregion

    #region * Main methods

    /// <summary>
    /// Copies the race and class of the five bottom kinds into row SelectedDeckIndex of the tables
    /// and saves that deck; skin types are not written here. SelectedDeckIndex must be a valid row:
    /// with the -1 left by Initialize, the table access throws.
    /// </summary>
    public void OnUpdateEquippentSlots()
    {
        EQUIPPMENT_SLOTS.SOLDIER_RACES[SelectedDeckIndex, 0] = EquippedCharacters[0].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[SelectedDeckIndex, 0] = EquippedCharacters[0].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[SelectedDeckIndex, 1] = EquippedCharacters[1].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[SelectedDeckIndex, 1] = EquippedCharacters[1].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[SelectedDeckIndex, 2] = EquippedCharacters[2].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[SelectedDeckIndex, 2] = EquippedCharacters[2].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[SelectedDeckIndex, 3] = EquippedCharacters[3].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[SelectedDeckIndex, 3] = EquippedCharacters[3].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[SelectedDeckIndex, 4] = EquippedCharacters[4].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[SelectedDeckIndex, 4] = EquippedCharacters[4].SoldierClass;

        MenuController.Instance.PlayerData_GC.SavePlayerDeckData(SelectedDeckIndex);
    }

    //Swap order in equipped character panel
    public void SwapSlot(int index1, int index2)
    {
        // A swap is ignored while either slot is still tweening, so a second swap cannot start
        // from a mid-animation position.
        if (LeanTween.isTweening(EquippmentSlots[index1].gameObject) || LeanTween.isTweening(EquippmentSlots[index2].gameObject))
            return;

        // Both the kind array and the slot array are swapped, so EquippedCharacters[i] and
        // EquippmentSlots[i] keep describing the same card. BottomSlotIndex is then rewritten to
        // match the new array positions.
        CharacterSoldierKind tempKind = EquippedCharacters[index1];
        EquippedCharacters[index1] = EquippedCharacters[index2];
        EquippedCharacters[index2] = tempKind;

        EquippmentSlotGUI temp2 = EquippmentSlots[index1];
        EquippmentSlots[index1] = EquippmentSlots[index2];
        EquippmentSlots[index2] = temp2;

        EquippmentSlots[index1].BottomSlotIndex = index1;
        EquippmentSlots[index2].BottomSlotIndex = index2;

        // Positions are read after the swap, so each slot is sent to the other's place. If card A
        // sat at index 0 and B at index 1, B is now at index 0 and animates to A's old position,
        // while A animates to B's.
        Vector3 pos1 = EquippmentSlots[index1].C_Transform.localPosition;
        Vector3 pos2 = EquippmentSlots[index2].C_Transform.localPosition;

        EquippmentSlots[index1].PlaySwapAnimation(pos2);
        EquippmentSlots[index2].PlaySwapAnimation(pos1);
        // Saves the new order into the selected deck.
        OnUpdateEquippentSlots();
    }

    //Equip new character
    public void SetSlot(int indexSlot, int equipmentIndex, int unequipmentIndex, SOLDIER_RACE raceID, SOLDIER_CLASS classID, SOLDIER_SKIN_TYPE skinID)
    {
        // indexSlot is the bottom slot being replaced, equipmentIndex is the collection card being
        // equipped, and unequipmentIndex is the collection card of the kind leaving the bottom
        // row. Both collection indexes address ScrollViewSlots by position.
        EquippedCharacters[indexSlot].SoldierRace = raceID;
        EquippedCharacters[indexSlot].SoldierClass = classID;
        EquippedCharacters[indexSlot].SoldierSkinType = skinID;
        Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(raceID, classID);
        // Refreshes the bottom slot's display for the new kind before the skin is applied.
        EquippmentSlots[indexSlot].AssignData(soldierData);

        EquippmentSlots[indexSlot].ChangeSkin(skinID);

        // Links the bottom slot to its new collection card.
        EquippmentSlots[indexSlot].ScrollViewSlotIndex = equipmentIndex;

        // The two collection cards trade sibling order and local position, so the card that leaves
        // the deck appears exactly where the equipped card was. It is then shown, while the
        // equipped card is hidden.
        int tempSibling = ScrollViewSlots[equipmentIndex].C_RectTransform.GetSiblingIndex();
        ScrollViewSlots[equipmentIndex].C_RectTransform.SetSiblingIndex(ScrollViewSlots[unequipmentIndex].C_RectTransform.GetSiblingIndex());
        ScrollViewSlots[unequipmentIndex].C_RectTransform.SetSiblingIndex(tempSibling);

        // -1 marks a collection card as not being in the bottom row.
        ScrollViewSlots[unequipmentIndex].BottomSlotIndex = -1;

        Vector3 tempPos = ScrollViewSlots[unequipmentIndex].C_Transform.localPosition;
        Vector3 tempPos2 = ScrollViewSlots[equipmentIndex].C_Transform.localPosition;

        ScrollViewSlots[unequipmentIndex].C_Transform.localPosition = tempPos2;
        ScrollViewSlots[equipmentIndex].C_Transform.localPosition = tempPos;

        ScrollViewSlots[unequipmentIndex].SetActiveDisplay(true);
        ScrollViewSlots[equipmentIndex].SetActiveDisplay(false);

        //Show from bottom to scrollview

        Vector3 posSlotScrollview = DragHandeler.ItemBeingDragged.AvatarImg.transform.position;
        // The start point comes from DragHandeler.ItemBeingDragged, so SetSlot expects a drag to
        // be in progress. Both world positions are captured now, before anything moves.
        Vector3 posSlotEquippment = EquippmentSlots[indexSlot].AvatarImg.transform.position;
        // The fly-in animations start in SetlotCoroutine after a short delay.
        StartCoroutine(SetlotCoroutine(indexSlot, unequipmentIndex, posSlotScrollview, posSlotEquippment));

        // Recomputes the average and saves the deck now that the data has changed.
        UpdateAvarageText();
        OnUpdateEquippentSlots();
    }

    //Press Deck in Menu => Load GUI and setup data follow deck index
    public void OnDeckPressed(int deckIndex)
    {
        // Deck switching is disabled during the tutorial, which keeps its fixed deck.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            return;
        ChangeBottomDeck(deckIndex);
    }

    //Unlock new character card
    public void UnlockHideCardSlot(CharacterSoldierKind kind)
    {
        // Adds a collection card for the newly unlocked kind and retires its locked counterpart.
        Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(kind.SoldierRace, kind.SoldierClass);

        //Instantiate new equippment slot
        EquippmentSlotGUI equipmentSlot = Instantiate<EquippmentSlotGUI>(ScrollViewEquippmentSlotPrefab);
        equipmentSlot.transform.SetParent(CardEquipmentPnl.transform, false);
        // Marks the clone as a collection card rather than a bottom slot.
        equipmentSlot.IsOnScrollView = true;
        equipmentSlot.AssignData(soldierData);
        // The new card's index is the list count before Add, so it matches its list position.
        // Sibling index 0 puts it first in the panel.
        equipmentSlot.ScrollViewSlotIndex = ScrollViewSlots.Count;

        // The label stays until the next Open clears every label.
        equipmentSlot.SetNewLabel(true);

        ScrollViewSlots.Add(equipmentSlot);
        equipmentSlot.C_RectTransform.SetSiblingIndex(0);

        //Disable
        int hideSlotNumber = ScrollViewHideSlots.Count;
        // Only the first locked slot with the same race and class is disabled; if none matches,
        // the locked list is unchanged.
        for (int i = 0; i < hideSlotNumber; i++)
        {
            if (kind.SoldierRace == ScrollViewHideSlots[i].SoldierKind.SoldierRace)
            {
                if (kind.SoldierClass == ScrollViewHideSlots[i].SoldierKind.SoldierClass)
                {
                    ScrollViewHideSlots[i].SetEnable(false);
                    break;
                }
            }
        }

        // The refresh may show the collection panel if this is its first visible card, or hide the
        // locked panel if that was its last enabled slot.
        RefreshCardScrollview();
        DisplayNewUnitEffect(true);
    }

    //Buy character card
    public void BuyHideCard(CharacterSoldierKind kind, int money)
    {
        // PlayerData decides whether the purchase succeeds; on failure, neither the top panel nor
        // the card lists change.
        if (PlayerData.Instance.BuyCharacterCard(kind, money))
        {
            MenuController.Instance.MenuGUI.TopGUIPanel_GC.RefreshMenuTopPanelInfo(PlayerData.Instance);
            UnlockHideCardSlot(kind);
        }
    }

    //Display new unit
    public void DisplayNewUnitEffect(bool isShow)
    {
        //If new, display effect
        CharacterSoldierKind newUnit = PlayerData.Instance.GetNewUnit();
        // GetNewUnit signals that there is no new unit by returning a class of NONE, in which case
        // nothing happens.
        if (newUnit.SoldierClass != SOLDIER_CLASS.NONE)
        {
            int newUnitSlotNum = ScrollViewSlots.Count;
            for (int u = 0; u < newUnitSlotNum; u++)
            {
                // Every collection card with the same race and class is affected. When hiding,
                // RefreshNewUnitList runs once per match.
                if (newUnit.SoldierRace == ScrollViewSlots[u].RaceID && newUnit.SoldierClass == ScrollViewSlots[u].ClassID)
                {
                    if (isShow)
                        ScrollViewSlots[u].ShowNewCardEffect();
                    else
                    {
                        ScrollViewSlots[u].StopNewCardEffect();
                        PlayerData.Instance.RefreshNewUnitList();
                    }
                }
            }
        }
    }

    //Choose deck will change character in equippment panel
    private void ChangeBottomDeck(int deckIndex, bool isAnim = true)
    {
        // Re-selecting the current deck does nothing. Otherwise the matching deck image turns
        // white and every other one becomes fully transparent, because Color.white * 0f zeroes all
        // four channels. An index outside DeckActiveImgs clears every image and leaves
        // SelectedDeckIndex and the cards unchanged.
        if (deckIndex != SelectedDeckIndex)
        {
            for (int i = 0; i < DeckActiveImgs.Length; i++)
            {
                if (i == deckIndex)
                {
                    DeckActiveImgs[i].color = Color.white;
                    // SelectedDeckIndex must be set before ChangeDeck runs, because ChangeDeck
                    // reloads from that row.
                    SelectedDeckIndex = i;
                    ChangeDeck(isAnim);
                }
                else
                {
                    DeckActiveImgs[i].color = Color.white * 0f;
                }
            }
        }
    }

    //Init scrollscview by selected deck
    private void InitializeEquippmentScrollView()
    {
        // Builds one collection card per unlocked kind, hides the ones named in the five saved
        // PLAYER_SCENE_DATA slots, then fills the bottom row with those five kinds.
        ScrollViewSlots = new List<EquippmentSlotGUI>();

        CharacterSoldierKind[] characters = MenuController.Instance.PlayerData_GC.UnlockSoldierKinds.ToArray();

        EquippedCharacters = new CharacterSoldierKind[5]{
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_1_RACE, PLAYER_SCENE_DATA.SLOT_1_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_2_RACE, PLAYER_SCENE_DATA.SLOT_2_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_3_RACE, PLAYER_SCENE_DATA.SLOT_3_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_4_RACE, PLAYER_SCENE_DATA.SLOT_4_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_5_RACE, PLAYER_SCENE_DATA.SLOT_5_CLASS)
        };

        //Initialize all character cards
        int charNum = characters.Length;
        for (int i = 0; i < charNum; i++)
        {
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(characters[i].SoldierRace, characters[i].SoldierClass);

            //Instantiate new equippment slot
            EquippmentSlotGUI equipmentSlot = Instantiate<EquippmentSlotGUI>(ScrollViewEquippmentSlotPrefab);
            equipmentSlot.transform.SetParent(CardEquipmentPnl.transform, false);

            equipmentSlot.IsOnScrollView = true;
            equipmentSlot.AssignData(soldierData);
            equipmentSlot.SetNewLabel(false);
            equipmentSlot.ScrollViewSlotIndex = i;
            equipmentSlot.BottomSlotIndex = -1;

            //Add to list
            ScrollViewSlots.Add(equipmentSlot);

            //Check equipped
            int equippedLength = EquippedCharacters.Length;
            // Setting j = equippedLength ends the search at the first match; a matched card is
            // flagged as equipped and its GameObject is deactivated.
            for (int j = 0; j < equippedLength; j++)
            {
                if (EquippedCharacters[j].SoldierRace == equipmentSlot.RaceID && EquippedCharacters[j].SoldierClass == equipmentSlot.ClassID)
                {
                    equipmentSlot.IsEquippment = true;
                    equipmentSlot.gameObject.SetActive(false);
                    j = equippedLength;
                }
            }

            // Unequipped cards move to the front of the panel; ArrangeEquippmentScrollView later
            // overwrites this order by cost.
            if (!equipmentSlot.IsEquippment)
                equipmentSlot.C_RectTransform.SetSiblingIndex(0);
        }

        //Set character on each slot
        for (int i = 0; i < EquippedCharacters.Length; i++)
        {
            Ser_Soldier data = DesignHelper.GetDesignSoldierData(EquippedCharacters[i].SoldierRace, EquippedCharacters[i].SoldierClass);

            EquippmentSlots[i].AssignData(data);
            EquippmentSlots[i].BottomSlotIndex = i;

            //Find link between scrollview slots on equippment slots
            int charLength = ScrollViewSlots.Count;
            // Each bottom slot is linked to the collection card of the same race and class. A
            // bottom kind that is not unlocked leaves its ScrollViewSlotIndex unchanged.
            for (int j = 0; j < charLength; j++)
            {
                if (EquippmentSlots[i].RaceID == ScrollViewSlots[j].RaceID && EquippmentSlots[i].ClassID == ScrollViewSlots[j].ClassID)
                {
                    EquippmentSlots[i].ScrollViewSlotIndex = ScrollViewSlots[j].ScrollViewSlotIndex;
                    j = charLength;
                }
            }
        }

        // Sorting rewrites the indexes set above and relinks both sides.
        ArrangeEquippmentScrollView();
    }

    //Initialize all unequipped cards
    private void InitializeHideEquippmentScrollView()
    {
        int playerLevel = MenuController.Instance.PlayerData_GC.PlayerDataFile.Level;
        CharacterSoldierKind[] allUnlockCards = DesignHelper.GetDesignAllUnlockCharacterByLevel(playerLevel);
        CharacterSoldierKind[] newUnlockCards = DesignHelper.GetDesignUnlockNewCharacterByLevel(playerLevel);
        // Walks down from the player's level until a level yields new cards or level 0 has been
        // tried. At level 7, with none at levels 7 and 6 but some at 5, the level-5 list is kept.
        for (int i = playerLevel; newUnlockCards.Length <= 0 && i >= 0; i--)
            newUnlockCards = DesignHelper.GetDesignUnlockNewCharacterByLevel(i);

        // Unlocked kinds are read here so that only cards the player lacks get locked slots.
        CharacterSoldierKind[] characters = MenuController.Instance.PlayerData_GC.UnlockSoldierKinds.ToArray();
        ScrollViewHideSlots = new List<EquippmentHideSlotGUI>();
        //Loop until all cards
        int charNum = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length;
        // A card from ALL_AVAILABLE_CHARACTER_CARDS gets a locked slot only if no unlocked kind
        // has the same race and class; the inner search stops at the first match.
        for (int i = 0; i < charNum; i++)
        {
            CharacterSoldierKind allCharacterCard = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS[i];
            bool isEquipmented = false;

            int unlockCharNum = characters.Length;
            for (int j = 0; j < unlockCharNum; j++)
            {
                if (characters[j].SoldierRace == allCharacterCard.SoldierRace && characters[j].SoldierClass == allCharacterCard.SoldierClass)
                {
                    isEquipmented = true;
                    j = unlockCharNum;
                }
            }

            if (!isEquipmented)
            {
                Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(allCharacterCard.SoldierRace, allCharacterCard.SoldierClass);
                int cardMoney = DesignHelper.GetDesignOverallCharacterCardMoney(allCharacterCard.SoldierRace, allCharacterCard.SoldierClass);
                int requireLevel = DesignHelper.GetDesignRequireLevelOfCharacter(allCharacterCard.SoldierRace, allCharacterCard.SoldierClass);

                EquippmentHideSlotGUI equipmentHideSlot = Instantiate<EquippmentHideSlotGUI>(ScrollViewEquippmentHideSlotPrefab);
                equipmentHideSlot.C_Transform.SetParent(ScrollViewHideContent, false);

                equipmentHideSlot.Initialize(allCharacterCard, soldierData, cardMoney, requireLevel);

                ScrollViewHideSlots.Add(equipmentHideSlot);

                // isNewUnit is false here, so every slot is created locked.
                bool isNewUnit = false;
                if (isNewUnit)
                {
                    equipmentHideSlot.SetLockCardSlot(false);
                }
                else
                {
                    equipmentHideSlot.SetLockCardSlot(true);
                }
            }
        }
        ArrangeHideEquippmentScrollView();
    }

    //Arrange Card in scrollview by energy number
    private void ArrangeEquippmentScrollView()
    {
        // Exchange sort into descending CostNumber: costs 3, 5, 2 become 5, 3, 2. Index values are
        // swapped along with the slots, so each list position keeps the ScrollViewSlotIndex it
        // already had, and index stays equal to position. Sibling indexes are then set to list
        // positions, hidden cards included.
        int scrollViewSlotsNum = ScrollViewSlots.Count;

        for (int i = 0; i < scrollViewSlotsNum - 1; i++)
            for (int j = i + 1; j < scrollViewSlotsNum; j++)
            {
                if (ScrollViewSlots[i].CostNumber < ScrollViewSlots[j].CostNumber)
                {
                    int tempScrollViewSlotIndex = ScrollViewSlots[i].ScrollViewSlotIndex;
                    ScrollViewSlots[i].ScrollViewSlotIndex = ScrollViewSlots[j].ScrollViewSlotIndex;
                    ScrollViewSlots[j].ScrollViewSlotIndex = tempScrollViewSlotIndex;
                    EquippmentSlotGUI tempSlot = ScrollViewSlots[i];
                    ScrollViewSlots[i] = ScrollViewSlots[j];
                    ScrollViewSlots[j] = tempSlot;
                }
            }

        //Change hierachy position
        for (int i = 0; i < scrollViewSlotsNum; i++)
            ScrollViewSlots[i].C_RectTransform.SetSiblingIndex(i);

        //Reset scroll view slot index on equippment
        for (int i = 0; i < EquippmentSlots.Length; i++)
        {
            // Relinks each bottom slot and its collection card in both directions, because the
            // sort moved cards to new indexes; the search stops at the first match.
            EquippmentSlotGUI equippmentSlot = EquippmentSlots[i];
            for (int j = 0; j < ScrollViewSlots.Count; j++)
            {
                EquippmentSlotGUI scrollViewSlot = ScrollViewSlots[j];
                if (equippmentSlot.RaceID == scrollViewSlot.RaceID && equippmentSlot.ClassID == scrollViewSlot.ClassID)
                {
                    scrollViewSlot.BottomSlotIndex = equippmentSlot.BottomSlotIndex;
                    equippmentSlot.ScrollViewSlotIndex = scrollViewSlot.ScrollViewSlotIndex;
                    j = scrollViewSlotsNum;
                }
            }
        }
    }

    //Arrange Card in hide scrollview by LEVEL
    private void ArrangeHideEquippmentScrollView()
    {
        // Exchange sort into ascending RequireLevel that swaps sibling indexes along with list
        // entries, so panel order follows list order: levels 5, 2, 8 end as 2, 5, 8. Slots flagged
        // IsNew are then moved to the top of the panel, each above the previous one, without
        // changing the list order.
        int scrollViewSlotsNum = ScrollViewHideSlots.Count;

        //Normal (Required Level)
        for (int i = 0; i < scrollViewSlotsNum - 1; i++)
            for (int j = i + 1; j < scrollViewSlotsNum; j++)
            {
                if (ScrollViewHideSlots[i].RequireLevel > ScrollViewHideSlots[j].RequireLevel)
                {
                    int temp = ScrollViewHideSlots[i].C_RectTransform.GetSiblingIndex();
                    ScrollViewHideSlots[i].C_Transform.SetSiblingIndex(ScrollViewHideSlots[j].C_RectTransform.GetSiblingIndex());
                    ScrollViewHideSlots[j].C_RectTransform.SetSiblingIndex(temp);

                    EquippmentHideSlotGUI tempSlot = ScrollViewHideSlots[i];
                    ScrollViewHideSlots[i] = ScrollViewHideSlots[j];
                    ScrollViewHideSlots[j] = tempSlot;
                }
            }

        //New label
        for (int i = 0; i < scrollViewSlotsNum - 1; i++)
            if (ScrollViewHideSlots[i].IsNew)
                ScrollViewHideSlots[i].C_RectTransform.SetSiblingIndex(0);
    }

    #endregion

    #region * Addition methods

    /// <summary>
    /// Waits 0.02 s, then plays two fly-ins using positions SetSlot captured before the swap. The
    /// bottom slot flies in from the dragged card's position, and the returning collection card
    /// flies in from the bottom slot's position.
    /// </summary>
    private IEnumerator SetlotCoroutine(int indexSlot, int unequipmentIndex, Vector3 posSlotScrollview, Vector3 posSlotEquippment)
    {
        yield return new WaitForSeconds(0.02f);
        EquippmentSlots[indexSlot].PlayEquipFromScrollViewAnim(posSlotScrollview);
        ScrollViewSlots[unequipmentIndex].PlayEquipFromScrollViewAnim(posSlotEquippment);
    }

    //Update avarage text after choose new character
    private void UpdateAvarageText()
    {
        // Sums the energy shown on each bottom slot and always divides by 5: energies 3, 4, 5, 2,
        // 6 give 20 / 5 = 4. float.Parse throws if a slot's text is not a number, so the slots
        // must have been assigned data first.
        float average = float.Parse(EquippmentSlots[0].NumberEnergyTxt.text);
        for (int i = 1; i < EquippmentSlots.Length; i++)
            average += float.Parse(EquippmentSlots[i].NumberEnergyTxt.text);
        AverageTxt.text = (average / 5f).ToString();
    }

    /// <summary>
    /// Turns off the collection panel's GridLayoutGroup so its children keep their current
    /// positions. It then resizes every image under ScrollViewContent to its sprite's native size,
    /// so each child must carry an Image.
    /// </summary>
    private void SetDisableGridLayoutGroup()
    {
        CardEquipmentPnl.GetComponent<GridLayoutGroup>().enabled = false;
        for (int i = 0; i < ScrollViewContent.childCount; i++)
            ScrollViewContent.GetChild(i).GetComponent<Image>().SetNativeSize();
    }

    /// <summary>
    /// Does the same after 0.5 s, but disables the GridLayoutGroup on ScrollViewContent itself.
    /// </summary>
    private IEnumerator SetDisableGridLayoutGroupCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        ScrollViewContent.GetComponent<GridLayoutGroup>().enabled = false;
        for (int i = 0; i < ScrollViewContent.childCount; i++)
            ScrollViewContent.GetChild(i).GetComponent<Image>().SetNativeSize();
    }

    //Refresh Equippment GUI
    private void RefreshEquippmentNewLabel()
    {
        // Clears the label on every collection card, whether active or not.
        int scrollViewSlotNum = ScrollViewSlots.Count;
        for (int i = 0; i < scrollViewSlotNum; i++)
            ScrollViewSlots[i].SetNewLabel(false);
    }

    //Refresh CardScrollview GUI
    private void RefreshCardScrollview()
    {
        // A panel counts as empty when none of its slots is activeSelf, so equipped collection
        // cards and disabled locked slots do not count.
        int scrollViewSlotsNum = ScrollViewSlots.Count;
        bool isEmpty = true;
        for (int i = 0; i < scrollViewSlotsNum; i++)
        {
            if (ScrollViewSlots[i].gameObject.activeSelf)
            {
                isEmpty = false;
                break;
            }
        }

        // The panel and its title are toggled only when the panel's state disagrees with its
        // slots. For example, the collection panel becomes active once a first unequipped card
        // appears.
        if (CardEquipmentPnl.gameObject.activeSelf == isEmpty)
        {
            TitleCardCollectionPnl.gameObject.SetActive(!isEmpty);
            CardEquipmentPnl.gameObject.SetActive(!isEmpty);
        }

        scrollViewSlotsNum = ScrollViewHideSlots.Count;
        isEmpty = true;
        for (int i = 0; i < scrollViewSlotsNum; i++)
        {
            if (ScrollViewHideSlots[i].gameObject.activeSelf)
            {
                isEmpty = false;
                break;
            }
        }

        if (CardHiddenEquipmentPnl.gameObject.activeSelf == isEmpty)
        {
            TitleHiddenCardPnl.gameObject.SetActive(!isEmpty);
            CardHiddenEquipmentPnl.gameObject.SetActive(!isEmpty);
        }

        // The line between the two sections is shown only when both panels are active.
        if (!CardEquipmentPnl.gameObject.activeSelf || !CardHiddenEquipmentPnl.gameObject.activeSelf)
            LineCatelogyTitlePnl.gameObject.SetActive(false);
        else
            LineCatelogyTitlePnl.gameObject.SetActive(true);
    }

    //Re-assign data for cards Gui
    private void RefreshCardGUIFollowDeck()
    {
        // Rebuilds the five bottom kinds from row SelectedDeckIndex of the tables; only race and
        // class are read.
        for (int c = 0; c < EquippedCharacters.Length; c++)
        {
            EquippedCharacters[c] = new CharacterSoldierKind(
                EQUIPPMENT_SLOTS.SOLDIER_RACES[this.SelectedDeckIndex, c],
                EQUIPPMENT_SLOTS.SOLDIER_CLASSES[this.SelectedDeckIndex, c]);
        }

        //Initialize all character cards
        for (int characterIndex = 0; characterIndex < ScrollViewSlots.Count; characterIndex++)
        {
            // Indexes are reset to list positions. A card counts as equipped when any bottom kind
            // matches; the break stops a later non-match from overwriting that, so a matched card
            // ends hidden and any other card visible.
            ScrollViewSlots[characterIndex].ScrollViewSlotIndex = characterIndex;
            for (int slotIndex = 0; slotIndex < EquippedCharacters.Length; slotIndex++)
            {
                //Check equipped
                if (EquippedCharacters[slotIndex].SoldierRace == ScrollViewSlots[characterIndex].RaceID
                    && EquippedCharacters[slotIndex].SoldierClass == ScrollViewSlots[characterIndex].ClassID)
                {
                    ScrollViewSlots[characterIndex].IsEquippment = true;
                    ScrollViewSlots[characterIndex].gameObject.SetActive(false);
                    ScrollViewSlots[characterIndex].SetActiveDisplay(false);
                    break;
                }
                else
                {
                    ScrollViewSlots[characterIndex].IsEquippment = false;
                    ScrollViewSlots[characterIndex].gameObject.SetActive(true);
                    ScrollViewSlots[characterIndex].SetActiveDisplay(true);
                }
            }

            // Each unequipped card moves to sibling 0 in list order, so unequipped cards A, B, C
            // end up at the top as C, B, A.
            if (!ScrollViewSlots[characterIndex].IsEquippment)
                ScrollViewSlots[characterIndex].C_RectTransform.SetSiblingIndex(0);
        }

        //Set character on each slot
        for (int charIndex = 0; charIndex < EquippedCharacters.Length; charIndex++)
        {
            Ser_Soldier data = DesignHelper.GetDesignSoldierData(EquippedCharacters[charIndex].SoldierRace, EquippedCharacters[charIndex].SoldierClass);

            EquippmentSlots[charIndex].AssignData(data);
            EquippmentSlots[charIndex].BottomSlotIndex = charIndex;

            //Find link between scrollview slots on equippment slots
            int charLength = ScrollViewSlots.Count;
            // This search does not stop at the first match, so the last matching collection card
            // decides the link.
            for (int j = 0; j < charLength; j++)
            {
                if (EquippmentSlots[charIndex].RaceID == ScrollViewSlots[j].RaceID
                    && EquippmentSlots[charIndex].ClassID == ScrollViewSlots[j].ClassID)
                {
                    EquippmentSlots[charIndex].ScrollViewSlotIndex = ScrollViewSlots[j].ScrollViewSlotIndex;
                }
            }
        }

        // Recomputing the average and saving write the reloaded deck back to its row.
        UpdateAvarageText();
        OnUpdateEquippentSlots();
    }

    //Change deck to new index
    private void ChangeDeck(bool isAnim = true)
    {
        //Force
        if (LeanTween.isTweening(CardEquipmentPnl.gameObject))
            LeanTween.cancel(CardEquipmentPnl.gameObject);
        // Tweens still running from an earlier deck change are cancelled on the panel and on each
        // card, so new tweens do not compete with leftovers after a quick second change.
        for (int i = 0; i < EquippedSlotCanvasGroups.Length; i++)
        {
            if (LeanTween.isTweening(EquippedSlotCanvasGroups[i].gameObject))
                LeanTween.cancel(EquippedSlotCanvasGroups[i].gameObject);
        }

        if (isAnim)
        {
            // DeActivePnl stays active for the whole animation and is turned off only by the
            // completion of the final tween.
            MenuController.Instance.MenuGUI.DeActivePnl.SetActive(true);
            CardEquipmentPnlCanvasGroup.alpha = 1f;
            // With the default 0.4 s, the fade-out takes 0.14 s and the reveal 0.26 s.
            float animDuration = DeckAnimTotalDuration * 0.35f;
            float animPostDuration = DeckAnimTotalDuration * 0.65f;
            LeanTween.value(CardEquipmentPnl.gameObject, 1f, 0f, animDuration)
                .setEase(LeanTweenType.linear)
                .setOnUpdate((float value) =>
            {
                CardEquipmentPnlCanvasGroup.alpha = value;
            })
                .setOnComplete(() =>
                {
                    CardEquipmentPnlCanvasGroup.alpha = 0f;
                });

            // Every bottom card fades out, but only the last one's completion reloads the deck, so
            // the new cards are applied while all of them are invisible.
            int animEquippedCardLength = EquippedSlotCanvasGroups.Length;
            for (int i = 0; i < animEquippedCardLength; i++)
            {
                CanvasGroup canvasGroup = EquippedSlotCanvasGroups[i];
                if (i < animEquippedCardLength - 1)
                {
                    LeanTween.value(canvasGroup.gameObject, 1f, 0f, animDuration)
                    .setEase(LeanTweenType.linear)
                    .setOnUpdate(
                        (float value) =>
                        {
                            canvasGroup.alpha = value;
                        }
                    );
                }
                else
                {
                    LeanTween.value(canvasGroup.gameObject, 1f, 0f, animDuration)
                .setEase(LeanTweenType.linear)
                .setOnUpdate(
                    (float value) =>
                    {
                        canvasGroup.alpha = value;
                    }
                )
                .setOnComplete(() =>
                {
                    //Refresh
                    RefreshCardGUIFollowDeck();

                    // The collection panel fades back in over 90% of the reveal time, 0.234 s by
                    // default.
                    LeanTween.value(CardEquipmentPnl.gameObject, 0f, 1f, animPostDuration * 0.9f)
                    .setEase(LeanTweenType.linear)
                    .setOnUpdate((float value) =>
                    {
                        CardEquipmentPnlCanvasGroup.alpha = value;
                    });

                    // posOffset becomes (50, -50, 50). Each card is shifted back by it plus an
                    // extra horizontal amount, enlarged to 1.35 and made transparent. finalPos
                    // adds the same amounts back, so every card ends where it started.
                    Vector3 posOffset = PineUtil.VECTOR_3_ONE * 50f;
                    Vector3 scaleOffset = PineUtil.VECTOR_3_ONE;
                    posOffset.y = -posOffset.y;
                    for (int slotIndex = 0; slotIndex < animEquippedCardLength; slotIndex++)
                    {
                        EquippedSlotCanvasGroups[slotIndex].transform.position -= posOffset + new Vector3(1f, 0f, 0f) * (i) * 50f;
                        EquippedSlotCanvasGroups[slotIndex].transform.localScale = scaleOffset * 1.35f;
                        EquippedSlotCanvasGroups[slotIndex].alpha = 0f;
                    }
                    // Cards animate from last to first, with a delay of 20% of the reveal per step
                    // from the end. With five cards and the defaults, the last card starts after
                    // 0.052 s and the first after 0.26 s, each moving for 0.208 s.
                    float moveDuration = animPostDuration * 0.8f;
                    float delayDuration = animPostDuration * 0.2f;
                    for (int postIndex = animEquippedCardLength - 1; postIndex >= 0; postIndex--)
                    {
                        CanvasGroup postCanvasGroup = EquippedSlotCanvasGroups[postIndex];
                        float res_moveDuration = moveDuration;
                        Vector3 finalPos = postCanvasGroup.transform.position + posOffset + new Vector3(1f, 0f, 0f) * (i) * 50f;

                        LeanTween.move(postCanvasGroup.transform.gameObject, finalPos, res_moveDuration).setEase(LeanTweenType.easeOutBack).setDelay(delayDuration * (animEquippedCardLength - postIndex));
                        LeanTween.scale(postCanvasGroup.transform.gameObject, PineUtil.VECTOR_3_ONE, res_moveDuration).setEase(LeanTweenType.linear).setDelay(delayDuration * (animEquippedCardLength - postIndex));
                        // Index 0 has the longest delay and finishes last, so its completion turns
                        // DeActivePnl off.
                        if (postIndex > 0)
                        {
                            LeanTween.value(postCanvasGroup.transform.gameObject, 0f, 1f, res_moveDuration)
                            .setEase(LeanTweenType.linear)
                            .setDelay(delayDuration * (animEquippedCardLength - postIndex))
                            .setOnUpdate((float alpha) =>
                            {
                                postCanvasGroup.alpha = alpha;
                            });
                        }
                        else
                        {
                            LeanTween.value(postCanvasGroup.transform.gameObject, 0f, 1f, res_moveDuration)
                            .setEase(LeanTweenType.linear)
                            .setDelay(delayDuration * (animEquippedCardLength - postIndex))
                            .setOnUpdate((float alpha) =>
                            {
                                postCanvasGroup.alpha = alpha;
                            })
                            .setOnComplete(() =>
                            {
                                MenuController.Instance.MenuGUI.DeActivePnl.SetActive(false);
                            });
                        }
                    }
                });
                }
            }
        }
        else
        {
            // Without animation the deck is reloaded at once, which Initialize depends on.
            RefreshCardGUIFollowDeck();
        }
    }

    #region * Tutorial Methods

    //Init scrollscview by selected deck
    private void InitializeEquippmentScrollViewForTutorial()
    {
        // Same build as InitializeEquippmentScrollView, but the collection and the deck are the
        // same five fixed kinds, so every collection card starts hidden as equipped.
        ScrollViewSlots = new List<EquippmentSlotGUI>();

        CharacterSoldierKind[] characters = new CharacterSoldierKind[5]{
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.AXE),
                new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY)
        };

        EquippedCharacters = new CharacterSoldierKind[5]{
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                new CharacterSoldierKind(SOLDIER_RACE.ORC, SOLDIER_CLASS.AXE),
                new CharacterSoldierKind(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY)
        };

        //Initialize all character cards
        int charNum = characters.Length;
        for (int i = 0; i < charNum; i++)
        {
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(characters[i].SoldierRace, characters[i].SoldierClass);

            //Instantiate new equippment slot
            EquippmentSlotGUI equipmentSlot = Instantiate<EquippmentSlotGUI>(ScrollViewEquippmentSlotPrefab);
            equipmentSlot.transform.SetParent(CardEquipmentPnl.transform, false);

            equipmentSlot.IsOnScrollView = true;
            equipmentSlot.AssignData(soldierData);
            equipmentSlot.SetNewLabel(false);
            equipmentSlot.ScrollViewSlotIndex = i;
            equipmentSlot.BottomSlotIndex = -1;

            //Add to list
            ScrollViewSlots.Add(equipmentSlot);

            //Check equipped
            int equippedLength = EquippedCharacters.Length;
            for (int j = 0; j < equippedLength; j++)
            {
                if (EquippedCharacters[j].SoldierRace == equipmentSlot.RaceID && EquippedCharacters[j].SoldierClass == equipmentSlot.ClassID)
                {
                    equipmentSlot.IsEquippment = true;
                    equipmentSlot.gameObject.SetActive(false);
                    j = equippedLength;
                }
            }

            if (!equipmentSlot.IsEquippment)
                equipmentSlot.C_RectTransform.SetSiblingIndex(0);
        }

        //Set character on each slot
        for (int i = 0; i < EquippedCharacters.Length; i++)
        {
            Ser_Soldier data = DesignHelper.GetDesignSoldierData(EquippedCharacters[i].SoldierRace, EquippedCharacters[i].SoldierClass);

            EquippmentSlots[i].AssignData(data);
            EquippmentSlots[i].BottomSlotIndex = i;

            //Find link between scrollview slots on equippment slots
            int charLength = ScrollViewSlots.Count;
            for (int j = 0; j < charLength; j++)
            {
                if (EquippmentSlots[i].RaceID == ScrollViewSlots[j].RaceID && EquippmentSlots[i].ClassID == ScrollViewSlots[j].ClassID)
                {
                    EquippmentSlots[i].ScrollViewSlotIndex = ScrollViewSlots[j].ScrollViewSlotIndex;
                    j = charLength;
                }
            }
        }

        // Sorts by cost and links the bottom row as in the normal build.
        ArrangeEquippmentScrollView();
    }

    /// <summary>
    /// Forces the collection panel, its title and the divider on. It shows the hidden CAVALRY
    /// collection card as the card to drag, and blanks the bottom slot holding CAVALRY so the drag
    /// target looks empty.
    /// </summary>
    private void PrepareForTutorial()
    {
        //Card avaliable
        SOLDIER_CLASS tutUnequippedCard = SOLDIER_CLASS.CAVALRY;

        CardEquipmentPnl.gameObject.SetActive(true);
        TitleCardCollectionPnl.gameObject.SetActive(true);
        LineCatelogyTitlePnl.gameObject.SetActive(true);

        //Card to choose
        int unequippedCardIndex = ScrollViewSlots.Count;
        // Both searches stop at the first CAVALRY card; a CAVALRY card is expected in both lists,
        // because the highlight setup below uses the slots they find.
        for (int i = 0; i < unequippedCardIndex; i++)
        {
            EquippmentSlotGUI cardSlot = ScrollViewSlots[i];
            if (cardSlot.ClassID == tutUnequippedCard)
            {
                cardSlot.gameObject.SetActive(true);
                _TutEquipmentSlot = cardSlot;         
                break;
            }
        }

        int curEquippedCardNum = EquippmentSlots.Length;
        for (int cardIndex = 0; cardIndex < curEquippedCardNum; cardIndex++)
        {
            EquippmentSlotGUI equippmentSlot = EquippmentSlots[cardIndex];

            if (equippmentSlot.ClassID == tutUnequippedCard)
            {
                this._TutBottomEquipmentSlot = equippmentSlot;

                //Hide
                equippmentSlot.AvatarImg.color = PineUtil.COLOR_ZERO_ALPHA;
                equippmentSlot.NumberEnergyTxt.gameObject.SetActive(false);
                break;
            }
        }

        //Highlight
        this._TutMenuFrameHighlightAnimator = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/GUI/Menu/Tutorial/TutMenuFrameHighlight"), this._TutEquipmentSlot.transform, false).GetComponent<Animator>();
        // Two highlights are parented to the tutorial collection card. The bottom highlight is
        // parented to the bottom slot's parent, moved to the slot's local position and starts
        // transparent.
        this._TutInfoHighlightAnimator = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/GUI/Menu/Tutorial/TutInfoHighlight"), this._TutEquipmentSlot.transform, false).GetComponent<Animator>();
        this._TutBottomSlotHighlightAnimator = Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/GUI/Menu/Tutorial/TutBottomSlotHighlight"), this._TutBottomEquipmentSlot.transform.parent, false).GetComponent<Animator>();
        this._TutBottomSlotHighlightAnimator.GetComponent<Image>().rectTransform.localPosition = this._TutBottomEquipmentSlot.GetComponent<RectTransform>().localPosition;
        this._TutBottomSlotHighlightAnimator.GetComponent<Image>().color = PineUtil.COLOR_ZERO_ALPHA;

        // The locked section starts invisible and is faded in by TutEquipCard.
        ScrollViewEquipmentTitleHiddenSpaceCanvasGroup.alpha = 0f;
        ScrollViewEquipmentHiddenCanvasGroup.alpha = 0f;
    }

    /// <summary>
    /// Raises both canvas groups' alpha linearly from 0 toward 1 once per frame as time / duration,
    /// then snaps to 1 and invokes callback, which must not be null. With a duration of 0 or less,
    /// the loop is skipped and callback runs without waiting a frame.
    /// </summary>
    private IEnumerator FadeInEquipmentScrollViewHiddenCanvasGroup(float duration, System.Action callback)
    {
        ScrollViewEquipmentTitleHiddenSpaceCanvasGroup.alpha = 0f;
        ScrollViewEquipmentHiddenCanvasGroup.alpha = 0f;
        float time = 0f;
        float fromValue = 0f;
        float toValue = 1f;

        float distance = toValue - fromValue;

        while (time < duration)
        {
            float value = fromValue + distance * (time / duration);
            ScrollViewEquipmentTitleHiddenSpaceCanvasGroup.alpha = value;
            ScrollViewEquipmentHiddenCanvasGroup.alpha = value;
            // Yields before advancing time, so the first frame shows alpha 0.
            yield return null;
            time += Time.deltaTime;
        }

        ScrollViewEquipmentTitleHiddenSpaceCanvasGroup.alpha = 1f;
        ScrollViewEquipmentHiddenCanvasGroup.alpha = 1f;
        callback.Invoke();
    }

    /// <summary>
    /// Completes the tutorial's equip step. It shows the bottom slot again, returns the dragged
    /// avatar to its drag start and re-enables scrolling. It then hides the collection section,
    /// writes the fixed deck into row 0, saves it, and fades in the locked section before advancing
    /// the tutorial.
    /// </summary>
    public void TutEquipCard()
    {
        _TutBottomEquipmentSlot.AvatarImg.color = Color.white;
        _TutBottomEquipmentSlot.NumberEnergyTxt.gameObject.SetActive(true);

        var drag = _TutEquipmentSlot.AvatarImg.GetComponent<DragHandeler>();
        // The avatar is placed at the start world position, reparented keeping that world
        // position, then given its start local position, so it ends at the stored local
        // coordinates under its start parent.
        _TutEquipmentSlot.AvatarImg.transform.position = drag._StartPosition;
        _TutEquipmentSlot.AvatarImg.transform.SetParent(drag._StartParent, true);
        _TutEquipmentSlot.AvatarImg.transform.localPosition = drag._LocalStartPosition;

        EquippedScrollview.enabled = true;

        CardEquipmentPnl.gameObject.SetActive(false);
        TitleCardCollectionPnl.gameObject.SetActive(false);
        LineCatelogyTitlePnl.gameObject.SetActive(false);

        //Apply equiped cards
        this.SelectedDeckIndex = 0;
        // SelectedDeckIndex has just become 0, so later edits also go to row 0.
        EQUIPPMENT_SLOTS.SOLDIER_RACES[0, 0] = EquippedCharacters[0].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, 0] = EquippedCharacters[0].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[0, 1] = EquippedCharacters[1].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, 1] = EquippedCharacters[1].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[0, 2] = EquippedCharacters[2].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, 2] = EquippedCharacters[2].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[0, 3] = EquippedCharacters[3].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, 3] = EquippedCharacters[3].SoldierClass;

        EQUIPPMENT_SLOTS.SOLDIER_RACES[0, 4] = EquippedCharacters[4].SoldierRace;
        EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, 4] = EquippedCharacters[4].SoldierClass;

        MenuController.Instance.PlayerData_GC.SavePlayerDeckData(0);

        // The tutorial advances only after the 1 s fade ends.
        StartCoroutine(FadeInEquipmentScrollViewHiddenCanvasGroup(1f, () =>
        {
            TutorialMenuController.Instance.CompleteTutStep();
            TutorialMenuController.Instance.DisplayTutorial();
        }));
    }
    #endregion

    #region * Refresh skintype

    //Reload skin on slot
    public void RefreshSkinSlot(CharacterSoldierKind kind)
    {
        // Applies the skin of kind to the first matching collection card, the first matching
        // locked slot and the first matching bottom slot, then stores it in the matching
        // EquippedCharacters entry. Matching uses race and class only, and a kind found nowhere
        // changes nothing.
        bool isShownInFullRace = false;
        //Scrollview Slots
        EquippmentSlotGUI scrollSlot = this.ScrollViewSlots.Find((EquippmentSlotGUI slot) =>
        {
            return slot.RaceID == kind.SoldierRace && slot.ClassID == kind.SoldierClass;
        });
        if (scrollSlot != null)
        {
            scrollSlot.ChangeSkin(kind.SoldierSkinType);
            isShownInFullRace = true;
        }

        //Scrollview Hide Slots
        EquippmentHideSlotGUI scrollHideSlot = this.ScrollViewHideSlots.Find((EquippmentHideSlotGUI slot) =>
        {
            return slot.SoldierKind.SoldierRace == kind.SoldierRace && slot.SoldierKind.SoldierClass == kind.SoldierClass;
        });
        if (scrollHideSlot != null)
        {
            scrollHideSlot.ChangeSkin(kind.SoldierSkinType);
            isShownInFullRace = true;
        }

        //Equipped Slots
        int equipSlotNum = this.EquippmentSlots.Length;
        for (int i = 0; i < equipSlotNum; i++)
        {
            EquippmentSlotGUI equipSlot = this.EquippmentSlots[i];
            if (equipSlot.RaceID == kind.SoldierRace && equipSlot.ClassID == kind.SoldierClass)
            {
                equipSlot.ChangeSkin(kind.SoldierSkinType);
                isShownInFullRace = true;
                break;
            }
        }

        //Assign equipped cards
        equipSlotNum = this.EquippedCharacters.Length;
        for (int i = 0; i < equipSlotNum; i++)
            if (this.EquippedCharacters[i].SoldierRace == kind.SoldierRace && this.EquippedCharacters[i].SoldierClass == kind.SoldierClass)
            {
                this.EquippedCharacters[i].SoldierSkinType = kind.SoldierSkinType;
                break;
            }
    }

    //Refresh card skintype scrollview
    private void RefreshCardSkinTypeScrollview()
    {
        // Only saved skins other than NORMAL are applied; cards without such an entry keep their
        // current skin.
        List<CharacterSoldierKind> equippedTypes = PlayerData.Instance.PlayerDataFile.EquippedSkinTypes;
        int equippedNum = equippedTypes.Count;
        for (int i = 0; i < equippedNum; i++)
        {
            if (equippedTypes[i].SoldierSkinType != SOLDIER_SKIN_TYPE.NORMAL)
            {
                this.RefreshSkinSlot(equippedTypes[i]);
            }
        }
        equippedTypes = null;
    }

    #endregion
    #endregion
}
