/*
 * Shows the achievement list as a dialog with two tabs, quest and event. The quest tab holds one
 * slot per player achievement. Initialize builds the slots, selects the quest tab, then runs
 * AssignData. AssignData scrolls back to the start, redraws every slot from
 * AchievementManagerController and reorders the slots so that claimable ones come first. Slots
 * call back into the dialog in two ways. They raise DeactivePnl while a reward animation plays,
 * which blocks the close button. They also report claims, so the dialog can redraw the THE_WEALTHY
 * slot.
 */
using System.Text.RegularExpressions;
using ReadOnlys;
using UnityEngine;
using UnityEngine.UI;

public class AchievementDialogController : IDialogGUIPanel
{
    /// <summary>
    /// Which tab is showing. ChangeState switches the content, header and button visuals between
    /// the two.
    /// </summary>
    public enum ACHIEVEMENT_DIALOG_STATE
    {
        QUEST,
        EVENT
    }

    [Header("Contents")]
    public GameObject QuestContent;
    public Transform QuestScrollViewSlotContent;
    public GameObject EventContent;

    [Header("Group Title Header Backgrounds")]
    public GameObject QuestGroupHeader;
    public GameObject EventGroupHeader;

    [Header("Buttons")]
    public Image QuestBtnImg;
    public Image EventBtnImg;

    [Header("Battle Log Prefab")]
    public AchievementGUISlotController AchievementGUISlotPrefab;
    /// <summary>
    /// Separator that CreateAchievementSlots places before each slot and once more after the last
    /// one.
    /// </summary>
    public Transform AchieveGUILinePrefab;

    /// <summary>
    /// Raised by a slot while its reward animation runs. While it is active, OnBtnCloseBtnTouch
    /// ignores taps.
    /// </summary>
    [Header("Deactive Dialog")]
    public RectTransform DeactivePnl;

    public ACHIEVEMENT_DIALOG_STATE State { get; private set; }

    /// <summary>
    /// Array order and on-screen order agree. Creation adds both in the same order, and
    /// SortAchievementSlots swaps both together.
    /// </summary>
    private AchievementGUISlotController [] _AchievementGUISlots;

    public override void Initialize()
    {
        base.Initialize();

        this.SetEnableDeactivePnl(false);

        // The slots must exist before AssignData, which iterates _AchievementGUISlots.
        this.InitializeQuestGUI();
        this.InitializeEventGUI();

        // ChangeState does nothing when the state is unchanged. State is therefore first set to
        // EVENT, which forces the QUEST branch to run and set every panel, header and button
        // visibility.
        this.State = ACHIEVEMENT_DIALOG_STATE.EVENT;
        this.ChangeState(ACHIEVEMENT_DIALOG_STATE.QUEST);

        this.AssignData();
    }

    public override void AssignData(params object[] parameters)
    {
        base.AssignData(parameters);

        // Resets the scroll content to its starting position each time data is assigned.
        this.QuestScrollViewSlotContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        this.RefreshAchievementSlots();

        // Sorting comes after the refresh. The sort reads achievements by ID from the manager, not
        // from the slots.
        this.SortAchievementSlots();
    }

    public override void ShowDialog(System.Action callback = null, bool isAnim = true )
    {
        base.ShowDialog(callback, isAnim);
    }

    public override void HideDialog(System.Action callback = null, bool isAnim = true )
    {
        // Only when the start-battle tab is the active one is its achievement notification redrawn
        // before the dialog hides.
        if (MenuController.Instance.MenuGUI.CheckActiveTab(TAB_GUI.START_BATTLE))
        {
            MenuController.Instance.MenuGUI.GetTabStartBattleGUI().RefreshAchievementNotification();
        }

        base.HideDialog(callback, isAnim);
    }

    public void SetEnableDeactivePnl(bool isActive)
    {
        this.DeactivePnl.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Called by a slot after a claim. A claim of any other achievement redraws the THE_WEALTHY
    /// slot from fresh manager data. A claim of THE_WEALTHY itself skips this. Only the first
    /// matching slot is redrawn.
    /// </summary>
    public void OnClaimRewardAchievementCallback( int achievementID) {
        if ( achievementID != ACHIEVEMENT.THE_WEALTHY ) {
            int slotCount = _AchievementGUISlots.Length;
            for ( int i = 0; i < slotCount; i++ ) {
                if ( this._AchievementGUISlots[i].AchievementID == ACHIEVEMENT.THE_WEALTHY ) {
                    Achievement achievement = AchievementManagerController.Instance.GetAchievement( ACHIEVEMENT.THE_WEALTHY );
                    this._AchievementGUISlots[i].RefreshGUI( achievement );
                    break;
                }
            }
        }
    }
    #region Button Callback

    public void OnBtnCloseBtnTouch()
    {
        // Closing is ignored while a reward animation holds DeactivePnl active.
        if (DeactivePnl.gameObject.activeSelf)
        {
            return;
        }

        MenuController.Instance.MenuGUI.HideDialog();
    }

    public void OnBtnQuestBtnTouch()
    {
        this.ChangeState(ACHIEVEMENT_DIALOG_STATE.QUEST);
    }

    public void OnBtnEventBtnTouch()
    {
        this.ChangeState(ACHIEVEMENT_DIALOG_STATE.EVENT);
    }

    #endregion

    #region Helper

    private void InitializeQuestGUI()
    {
        this.CreateAchievementSlots();
    }

    private void InitializeEventGUI()
    {
        
    }

    private void ChangeState(ACHIEVEMENT_DIALOG_STATE nextState)
    {
        if (this.State != nextState)
        {
            this.State = nextState;

            // The open tab's button image is hidden and the other tab's image is shown, alongside
            // the matching content and header.
            if (this.State == ACHIEVEMENT_DIALOG_STATE.QUEST)
            {
                this.EventContent.SetActive(false);
                this.QuestContent.SetActive(true);

                this.EventBtnImg.gameObject.SetActive(true);
                this.QuestBtnImg.gameObject.SetActive(false);

                this.EventGroupHeader.SetActive(false);
                this.QuestGroupHeader.SetActive(true);
            }
            else
            {
                this.QuestContent.SetActive(false);
                this.EventContent.SetActive(true);

                this.QuestBtnImg.gameObject.SetActive(true);
                this.EventBtnImg.gameObject.SetActive(false);

                this.QuestGroupHeader.SetActive(false);
                this.EventGroupHeader.SetActive(true);
            }
        }
    }

    #endregion


    #region QUEST

    private void CreateAchievementSlots() {
        // Creates one slot per entry in PlayerAchievements, each preceded by a separator, then
        // adds one closing separator. For 3 achievements the children are line, slot, line, slot,
        // line, slot, line.
        int achievementSlotCount = AchievementManagerController.Instance.PlayerAchievements.Count;
        _AchievementGUISlots = new AchievementGUISlotController[achievementSlotCount];

        for ( int i = 0; i < achievementSlotCount; i++ ) {
            RectTransform spaceTransform = Instantiate( this.AchieveGUILinePrefab ).GetComponent< RectTransform >();
            spaceTransform.SetParent( this.QuestScrollViewSlotContent, false );

            AchievementGUISlotController slotLevel1 = Instantiate( this.AchievementGUISlotPrefab );
            slotLevel1.transform.SetParent( this.QuestScrollViewSlotContent, false );
            // The slot only keeps the ID here. Its visuals are filled later by
            // RefreshAchievementSlots.
            slotLevel1.Initialize( this, AchievementManagerController.Instance.PlayerAchievements[i].AchievementID);
            _AchievementGUISlots[i] = slotLevel1;
        }
       
        Transform spaceTransformLast =  Instantiate(this.AchieveGUILinePrefab);
        spaceTransformLast.SetParent(this.QuestScrollViewSlotContent, false);
    }

    private void RefreshAchievementSlots()
    {
        int achievementSlotCount = this._AchievementGUISlots.Length;
        for (int i = 0; i < achievementSlotCount; i++)
        {
            AchievementGUISlotController avhievementSlot = this._AchievementGUISlots[i];
            // Each slot is redrawn from the manager's current Achievement for that slot's ID.
            Achievement achievement = AchievementManagerController.Instance.GetAchievement(avhievementSlot.AchievementID);

            avhievementSlot.RefreshGUI(achievement);
        }
    }

    /// <summary>
    /// Selection-style sort, descending by a score computed per achievement. In-progress
    /// achievements score their ratio ProcessCount/MaxRequireProcess. Progress equal to the
    /// requirement scores 10, and progress above it scores 20. A taken reward at StarLevel 3 or
    /// more scores -10, and that case takes priority over the other two. The resulting order is
    /// over-requirement, exactly complete, in progress by highest ratio, then finished.
    /// </summary>
    private void SortAchievementSlots()
    {
        int achievementSlotCount = this._AchievementGUISlots.Length;
        for (int i = 0; i < achievementSlotCount - 1; i++)
        {
            Achievement achievement = AchievementManagerController.Instance.GetAchievement(this._AchievementGUISlots[i].AchievementID);
            float min = (achievement.ProcessCount * 1f / achievement.MaxRequireProcess);
            if (achievement.GotReward && achievement.StarLevel >= 3)
            {
                min = -10;
            }
            else if (achievement.ProcessCount == achievement.MaxRequireProcess)
            {
                min = 10;
            }
            else if (achievement.ProcessCount > achievement.MaxRequireProcess)
            {
                min = 20;
            }
            // Compares slot i's score with each later slot and swaps whenever a later one scores
            // higher. After the inner loop, slot i holds the highest score from i onward. Example:
            // scores 0.3, 10, -10 become 10, 0.3, -10.
            for (int j = i + 1; j < achievementSlotCount; j++)
            {
                Achievement achievement2 = AchievementManagerController.Instance.GetAchievement(this._AchievementGUISlots[j].AchievementID);
                float min2 = (achievement2.ProcessCount * 1f / achievement2.MaxRequireProcess);
                if (achievement2.GotReward && achievement2.StarLevel >= 3)
                {
                    min2 = -10;
                }
                else if (achievement2.ProcessCount == achievement2.MaxRequireProcess)
                {
                    min2 = 10;
                }
                else if (achievement2.ProcessCount > achievement2.MaxRequireProcess)
                {
                    min2 = 20;
                }
                if (min < min2)
                {
                    AchievementGUISlotController temp = this._AchievementGUISlots[i];
                    // The two SetSiblingIndex calls exchange the two slots' places in the
                    // hierarchy and leave the separators between them where they were. This keeps
                    // screen order in step with the array.
                    int tempSiblingIndex = this._AchievementGUISlots[i].C_RectTransform.GetSiblingIndex();
                    this._AchievementGUISlots[i].C_RectTransform.SetSiblingIndex(this._AchievementGUISlots[j].C_RectTransform.GetSiblingIndex());
                    this._AchievementGUISlots[j].C_RectTransform.SetSiblingIndex(tempSiblingIndex);
                    this._AchievementGUISlots[i] = this._AchievementGUISlots[j];
                    this._AchievementGUISlots[j] = temp;
                    // After the swap, slot i holds a different achievement, so its score is
                    // recomputed for the remaining comparisons.
                    achievement = AchievementManagerController.Instance.GetAchievement(this._AchievementGUISlots[i].AchievementID);
                    min = (achievement.ProcessCount * 1f / achievement.MaxRequireProcess);
                    if (achievement.GotReward && achievement.StarLevel >= 3)
                    {
                        min = -10;
                    }
                    else if (achievement.ProcessCount == achievement.MaxRequireProcess)
                    {
                        min = 10;
                    }
                    else if (achievement.ProcessCount > achievement.MaxRequireProcess)
                    {
                        min = 20;
                    }
                }
            }
        }
    }

    #endregion
}
