/*
 * Drives the main menu screen: a column of selector buttons (MenuSelectTabs) paired by index with
 * tab contents (TabGUIContents), the top info panel, several dialogs, and the tutorial's
 * hand-and-highlight animations. Initialize must run first. It hides every dialog, closes every
 * tab, and then opens the Cards tab in tutorial mode or the Start Battle tab otherwise. Every tab
 * switch goes through SelectTab, which closes the old content and opens the new one in the close
 * callback, so the content index can lag the selector index during an animated switch. The
 * tutorial animations share TutHand and one coroutine slot, and each public Display method cancels
 * whatever is running before it starts or hides its own sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuGUIController : PineGameObject
{
    // Tab Menus
    public MenuSelectTab[] MenuSelectTabs;
    /// <summary>
    /// Tab bodies. SelectTab indexes them by the same position as MenuSelectTabs, while
    /// GetTabGUIBaseOnID finds them by their TabID.
    /// </summary>
    public TabGUI[] TabGUIContents;
    public MenuTopPanelController TopGUIPanel_GC;

    // Dialog
    public LoginDialog LoginDialog_GO;
    public LostConnectionDialog LostConnectionDialog_GO;
    public VersionUpdateDialog VersionUpdateDialog_GO;
    public VertifyDialog VertifyDialog_GO;
    public DialogController DialogPnl;

    /// <summary>
    /// Blocking panel; ProcessGainXP turns it on, and DisplayDeActiveDialog switches it either way.
    /// </summary>
    public GameObject DeActivePnl;

    [Header("Tutorial")]
    public RectTransform TutHand;

    [Header("Left Tab Deactive")]
    public Image LeftTabDeactivePnl;

    /// <summary>
    /// Index of the selected selector button; it is -1 until the first SelectTab.
    /// </summary>
    private int _SelectedIndex;
    /// <summary>
    /// Index of the content on screen; after an animated switch it changes only when the old
    /// content's close callback runs.
    /// </summary>
    private int _SelectedTabContentIndex;
    /// <summary>
    /// The one running tutorial coroutine; each Display method stops it before starting another.
    /// </summary>
    private Coroutine _TutHandAnimationCoroutine;

    /// <summary>
    /// Created only by PrepareForTutorial and stays null otherwise, so the Start Battle tutorial
    /// animation needs tutorial setup first.
    /// </summary>
    private Image _TutStartBattleFrameHightlightImg;

    protected override void Awake()
    {
        base.Awake();
    }

    public void Initialize()
    {
        TopGUIPanel_GC.RefreshMenuTopPanelInfo(MenuController.Instance.PlayerData_GC);

        DialogPnl.Initialize();
        HideDialog(false);

        LoginDialog_GO.Initialize();
        LoginDialog_GO.HideDialog(null, false);

        LostConnectionDialog_GO.Initialize();
        LostConnectionDialog_GO.HideDialog(null, false);

        VertifyDialog_GO.Initialize();
        VertifyDialog_GO.HideDialog(null, false);

        // The value -1 makes the first SelectTab see a change. For example, outside the tutorial,
        // SelectTab(START_BATTLE) clamps -1 to 0, closes selector 0, opens the Start Battle
        // selector, closes content 0 and opens Start Battle content. Because isAnim is false, both
        // indices then become START_BATTLE.
        _SelectedIndex = -1;
        // Every tab starts closed without animation; the loop indexes MenuSelectTabs by
        // TabGUIContents positions.
        for (var i = 0; i < TabGUIContents.Length; i++)
        {
            TabGUIContents[i].Initialize(0.5f);
            TabGUIContents[i].Close(null, false);
            MenuSelectTabs[i].Close(false);
            MenuSelectTabs[i].AnimTime = .5f;
        }

        // Tutorial mode prepares the highlights and opens on Cards; other modes open on Start
        // Battle and hide the hand.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            PrepareForTutorial();
            SelectTab((int) TAB_GUI.CARDS, false);
        }
        else
        {
            SelectTab((int) TAB_GUI.START_BATTLE, false);
            TutHand.gameObject.SetActive(false);
        }

        // Runs after the first selection, so a pending new unit re-shows the Cards notification
        // even though SelectTab has just stopped it when opening Cards.
        RefreshLeftTab();
    }

    public void UpdateMenuGUI(float updateTime)
    {
    }

    public CardTabGUIController GetTabCardEquipment()
    {
        return GetTabGUIBaseOnID(TAB_GUI.CARDS) as CardTabGUIController;
    }

    public StartBattleTabGUI GetTabStartBattleGUI()
    {
        return GetTabGUIBaseOnID(TAB_GUI.START_BATTLE) as StartBattleTabGUI;
    }

    public ShopTabGUI GetTabShopGUI()
    {
        return GetTabGUIBaseOnID(TAB_GUI.SHOP) as ShopTabGUI;
    }

    /// <summary>
    /// Linear search by TabID that returns null when no content carries the ID. The typed getters
    /// above then return null as well, and their as-cast also yields null on a type mismatch.
    /// </summary>
    private TabGUI GetTabGUIBaseOnID(TAB_GUI tabID)
    {
        TabGUI selectedTab = null;
        for (var i = 0; i < TabGUIContents.Length; i++)
        {
            if (TabGUIContents[i].TabID == tabID)
            {
                selectedTab = TabGUIContents[i];
                break;
            }
        }
        return selectedTab;
    }

    /// <summary>
    /// In tutorial mode, closing the character detail dialog resumes the tutorial once the hide
    /// completes; any other dialog, or any other mode, is simply hidden.
    /// </summary>
    public void HideDialog(bool isAnim = true)
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            if (DialogPnl.IsCharacterDetailInfoActive())
            {
                DialogPnl.HideDialog(() =>
                                     {
                                         TutorialMenuController.Instance.DisplayTutorial();
                                     },
                    isAnim);
            }
            else
            {
                DialogPnl.HideDialog(null, isAnim);
            }
        }
        else
        {
            DialogPnl.HideDialog(null, isAnim);
        }
    }

    /// <summary>
    /// During the tutorial only a Start Battle press in step 4 gets through; it completes that step
    /// and then switches tab. Every other tutorial press is dropped before the button sound plays.
    /// </summary>
    public void OnTabPressed(int index)
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            if (TutorialMenuController.Instance.IsInStep4() && index == (int) TAB_GUI.START_BATTLE)
            {
                TutorialMenuController.Instance.CompleteTutStep(true);
            }
            else
            {
                return;
            }
        }

        AudioController.Instance.PlayButtonSound();
        SelectTab(index);
    }

    /// <summary>
    /// Shows the blocking panel and passes every value straight to the top panel; this method does
    /// not hide the panel again.
    /// </summary>
    public void ProcessGainXP(bool isLevelUp, int thisLevel, int thisXP, int thisMaxXP, int nextMaxXP, int thisClanLevel,
        int thisTrophyXP, int thisMoney, int desXP, int desClanXP, int desTrophyXP, int desMoney,
        CharacterSoldierKind[] bonusCharacters)
    {
        DisplayDeActiveDialog(true);
        TopGUIPanel_GC.ProcessGainXp(isLevelUp, thisLevel, thisXP, thisMaxXP, nextMaxXP,
            thisClanLevel,
            thisTrophyXP, thisMoney, desXP, desClanXP, desTrophyXP, desMoney, bonusCharacters);
    }

    public void DisplayDeActiveDialog(bool isActive)
    {
        DeActivePnl.SetActive(isActive);
    }

    public void RefreshTopGUI()
    {
        TopGUIPanel_GC.RefreshGUI(MenuController.Instance.PlayerData_GC);
    }

    /// <summary>
    /// Compares against the content index, not the selector index, so during an animated switch it
    /// still reports the old tab until that tab's close callback runs.
    /// </summary>
    public bool CheckActiveTab(TAB_GUI tabID)
    {
        var result = false;
        if (TabGUIContents[_SelectedTabContentIndex].TabID == tabID)
        {
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Moves one step toward index 0 with no wrap; at index 0 it does nothing.
    /// MenuSwipeTabController calls this for a downward swipe.
    /// </summary>
    public void SelectUpTab()
    {
        var index = _SelectedIndex - 1;
        if (index >= 0)
        {
            SelectTab(index);
        }
    }

    /// <summary>
    /// Moves one step toward the last selector and does nothing at the last one.
    /// MenuSwipeTabController calls this for an upward swipe.
    /// </summary>
    public void SelectDownTab()
    {
        var index = _SelectedIndex + 1;
        if (index < MenuSelectTabs.Length)
        {
            SelectTab(index);
        }
    }

    /// <summary>
    /// A new unit lights the Cards notification and the card tab's new-unit effect. Otherwise only
    /// the notification is stopped, and the effect is left as it is.
    /// </summary>
    public void RefreshLeftTab()
    {
        var tabCard = MenuSelectTabs[(int) TAB_GUI.CARDS];
        if (PlayerData.Instance.HasNewUnit())
        {
            tabCard.ShowNotification();
            GetTabCardEquipment().DisplayNewUnitEffect(true);
        }
        else
        {
            tabCard.StopNotification();
        }
    }

    #region Go to start battle GUI

    public void SelectStartBattleTab()
    {
        SelectTab((int) TAB_GUI.START_BATTLE, false);
    }

    #endregion

    #region GUI

    /// <summary>
    /// Example, animated switch from Cards to Start Battle: the Cards new-unit effect is switched
    /// off, the Cards selector closes and the Start Battle selector opens, the Cards content starts
    /// closing, and only in its callback does the content index move and Start Battle content open.
    /// </summary>
    private void SelectTab(int index, bool isAnim = true)
    {
        if (_SelectedIndex == (int) TAB_GUI.CARDS
            && index != (int) TAB_GUI.CARDS
            )
        {
            GetTabCardEquipment().DisplayNewUnitEffect(false);
        }

        if (_SelectedIndex != index)
        {
            // Before the first selection the index is -1; it is clamped to 0 so there is a
            // selector to close.
            if (_SelectedIndex < 0) _SelectedIndex = 0;
            MenuSelectTabs[_SelectedIndex].Close(isAnim);
            MenuSelectTabs[index].Open(isAnim);
            // The new content opens only after the old one finishes closing, and the index is
            // updated inside the callback so CheckActiveTab matches what is on screen.
            TabGUIContents[_SelectedTabContentIndex].Close(() =>
                                                           {
                                                               _SelectedTabContentIndex = index;
                                                               TabGUIContents[index].Open(null, isAnim);
                                                           },
                isAnim);
            _SelectedIndex = index;
        }
        else
        {
            // Selecting the current tab again closes and reopens its selector and leaves the
            // content alone.
            MenuSelectTabs[_SelectedIndex].Close(isAnim);
            MenuSelectTabs[index].Open(isAnim);
        }

        // Without animation the content index is set at once instead of waiting on the callback.
        if (!isAnim)
        {
            _SelectedTabContentIndex = _SelectedIndex;
        }

        // Visiting Cards clears its notification; RefreshLeftTab can raise it again.
        if (_SelectedIndex == (int) TAB_GUI.CARDS)
        {
            MenuSelectTabs[_SelectedIndex].StopNotification();
        }
    }

    #endregion

    #region Tutorial

    /// <summary>
    /// Locks the equipped scroll view, makes the card frame highlight and the hand transparent, and
    /// creates the Start Battle highlight that DisplayTutStartBattleAnimation needs.
    /// </summary>
    private void PrepareForTutorial()
    {
        var cardTab = GetTabCardEquipment();
        cardTab.EquippedScrollview.enabled = false;
        cardTab._TutMenuFrameHighlightAnimator.gameObject.GetComponent<Image>().color = PineUtil.COLOR_ZERO_ALPHA;
        TutHand.GetComponent<Image>().color = PineUtil.COLOR_ZERO_ALPHA;

        var startBattleTabTransform = MenuSelectTabs[(int) TAB_GUI.START_BATTLE].C_Transform;
        // The highlight is parented to the Start Battle selector's transform, then centred and
        // made transparent.
        _TutStartBattleFrameHightlightImg = Instantiate(Resources.Load<Image>("Prefabs/GUI/Menu/Tutorial/TutTabStartBattleFrameHighlight"), startBattleTabTransform);
        _TutStartBattleFrameHightlightImg.rectTransform.localPosition = PineUtil.VECTOR_3_ZERO;
        _TutStartBattleFrameHightlightImg.color = PineUtil.COLOR_ZERO_ALPHA;
    }

    /// <summary>
    /// Stops the shared coroutine and cancels tweens on the hand and the card frame highlight
    /// before starting or hiding, so two sequences never drive them at once.
    /// </summary>
    public void DisplayCardTutHandAnimation(bool isDisplay)
    {
        if (_TutHandAnimationCoroutine != null)
        {
            StopCoroutine(_TutHandAnimationCoroutine);
        }
        if (LeanTween.isTweening(TutHand.gameObject)) LeanTween.cancel(TutHand.gameObject);
        var cardTabHighlight = GetTabCardEquipment()._TutMenuFrameHighlightAnimator.gameObject;
        if (LeanTween.isTweening(cardTabHighlight)) LeanTween.cancel(cardTabHighlight);

        if (isDisplay)
        {
            _TutHandAnimationCoroutine = StartCoroutine(DisplayCardTutHandAnimCoroutine());
        }
        else
        {
            HideCardTutHandAnim();
        }
    }
    /// <summary>
    /// After one frame, the frame fades in over 0.2 s and holds for 1.5 s, then slides to the info
    /// button and shrinks to (0.12, 0.3) over 0.5 s. The hand fades in 0.2 s later and moves over
    /// 0.4 s. After 0.5 s it starts pulsing to 0.8 scale, and 0.3 s later the info animator gets
    /// Play.
    /// </summary>
    private System.Collections.IEnumerator DisplayCardTutHandAnimCoroutine()
    {
        yield return null;

        var controller = GetTabCardEquipment();
        controller._TutEquipmentSlot.SetNewLabel(true);

        var frameHighlight = controller._TutMenuFrameHighlightAnimator.GetComponent<Image>();
        var tutHandImage = TutHand.GetComponent<Image>();
        var infoBtn = controller._TutInfoHighlightAnimator.GetComponent<Image>();

        // Unity fills corners bottom-left, top-left, top-right, bottom-right, so index 2 is the
        // top-right and the mean of 0 and 2 is the centre; corners (0,0) and (4,2) give (2,1).
        var corners = new Vector3[4];
        frameHighlight.rectTransform.GetWorldCorners(corners);
        var tutHandOriginPos = corners[2];
        controller._TutInfoHighlightAnimator.GetComponent<RectTransform>().GetWorldCorners(corners);
        var tutHandDesPos = (corners[0] + corners[2]) / 2f;

        var highlightOriginPos = frameHighlight.rectTransform.localPosition;
        var highlightDesPos = infoBtn.rectTransform.localPosition;

        // Resets to a known start so a restart after cancellation begins with transparent,
        // unscaled images.
        frameHighlight.color = PineUtil.COLOR_ZERO_ALPHA;
        frameHighlight.rectTransform.localPosition = highlightOriginPos;
        frameHighlight.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
        TutHand.position = tutHandOriginPos;
        TutHand.localScale = PineUtil.VECTOR_3_ONE;
        tutHandImage.color = PineUtil.COLOR_ZERO_ALPHA;

        LeanTween.color(frameHighlight.rectTransform, Color.white, .2f).setEase(LeanTweenType.easeOutCubic);
        yield return new WaitForSeconds(1.5f);

        LeanTween.moveLocal(frameHighlight.gameObject, highlightDesPos, .5f).setEase(LeanTweenType.easeOutCirc);
        LeanTween.scale(frameHighlight.gameObject, new Vector3(.12f,.3f), .5f).setEase(LeanTweenType.easeOutCirc);

        yield return new WaitForSeconds(0.2f);

        LeanTween.color(TutHand, Color.white, 0.3f).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(0.2f);

        LeanTween.move(tutHandImage.gameObject, tutHandDesPos, 0.4f).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(0.5f);
        // Loop count -1 repeats the pulse without end; it stops only when a Display method cancels
        // tweens on the hand.
        LeanTween.scale(tutHandImage.gameObject, PineUtil.VECTOR_3_ONE * 0.8f, 0.3f).setEase(LeanTweenType.easeOutCirc).setLoopCount(-1).setLoopType(LeanTweenType.linear);

        yield return new WaitForSeconds(0.3f);

        controller._TutInfoHighlightAnimator.SetTrigger("Play");
    }

    /// <summary>
    /// Only fades out; position and scale stay where they were, and the next display sequence
    /// resets them.
    /// </summary>
    private void HideCardTutHandAnim()
    {
        var controller = GetTabCardEquipment();
        var frameHighlight = controller._TutMenuFrameHighlightAnimator.GetComponent<Image>();
        controller._TutInfoHighlightAnimator.SetTrigger("Idle");

        LeanTween.color(frameHighlight.rectTransform, PineUtil.COLOR_ZERO_ALPHA, .2f).setEase(LeanTweenType.easeInCubic);
        LeanTween.color(TutHand, PineUtil.COLOR_ZERO_ALPHA, .2f).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Cancels hand tweens and the shared coroutine; tweens already running on the close-button
    /// highlight are not cancelled here.
    /// </summary>
    public void DisplayInfoTutHandAnimation(bool isDisplay)
    {
        if (LeanTween.isTweening(TutHand.gameObject))
        {
            LeanTween.cancel(TutHand.gameObject);
        }
        if (_TutHandAnimationCoroutine != null)
        {
            StopCoroutine(_TutHandAnimationCoroutine);
        }
        if (isDisplay)
        {
            // Resolves to the parameterless overload below, which is the coroutine, not a
            // recursive call.
            _TutHandAnimationCoroutine = StartCoroutine(DisplayInfoTutHandAnimation());
        }
        else
        {
            HideInfoTutHandAnimation();
        }
    }

    /// <summary>
    /// Makes the character detail dialog's close-button highlight transparent, waits one frame,
    /// then fades it in over 0.25 s.
    /// </summary>
    private System.Collections.IEnumerator DisplayInfoTutHandAnimation()
    {
        var closeBtn = MenuController.Instance.MenuGUI.DialogPnl.GetCharacterDetailDialogCloseBtn();
        var closeBtnHighlight = MenuController.Instance.MenuGUI.DialogPnl.GetCharacterDetailDialogCloseBtnHighlight();
        closeBtnHighlight.color = PineUtil.COLOR_ZERO_ALPHA;
        yield return null;
        LeanTween.color(closeBtnHighlight.rectTransform, Color.white, 0.25f).setEase(LeanTweenType.easeOutCubic);
    }

    private void HideInfoTutHandAnimation()
    {
        var closeBtnHighlight = MenuController.Instance.MenuGUI.DialogPnl.GetCharacterDetailDialogCloseBtnHighlight();
        LeanTween.color(closeBtnHighlight.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.05f).setEase(LeanTweenType.easeInCubic);
    }

    /// <summary>
    /// Uses the same cancel-then-start pattern, here covering the card frame highlight and the
    /// hand.
    /// </summary>
    public void DisplayTutEquipCardAnimation(bool isDisplay)
    {
        var controller = GetTabCardEquipment();
        var frameHighlightAnimator = controller._TutMenuFrameHighlightAnimator.GetComponent<Image>();
        if (LeanTween.isTweening(frameHighlightAnimator.gameObject))
        {
            LeanTween.cancel(frameHighlightAnimator.gameObject);
        }
        if (LeanTween.isTweening(TutHand.gameObject))
        {
            LeanTween.cancel(TutHand.gameObject);
        }
        if (_TutHandAnimationCoroutine != null) StopCoroutine(_TutHandAnimationCoroutine);

        if (isDisplay)
        {
            _TutHandAnimationCoroutine = StartCoroutine(DisplayTutEquipCardAnimationCoroutine());
        }
        else
        {
            HideTutEquipCardAnimation();
        }
    }
    /// <summary>
    /// Points the hand from the top-right of the fixed equipment slot's avatar to the centre of the
    /// bottom slot's avatar. Both highlights fade in over 0.2 s, then the hand fades in over 0.2 s
    /// before the loop starts.
    /// </summary>
    private System.Collections.IEnumerator DisplayTutEquipCardAnimationCoroutine()
    {
        var controller = GetTabCardEquipment();
        var frameHighlight = controller._TutMenuFrameHighlightAnimator.GetComponent<Image>();
        var tutHandImg = TutHand.GetComponent<Image>();
        var bottomHighlight = controller._TutBottomSlotHighlightAnimator.GetComponent<Image>();

        var corners = new Vector3[4];
        controller._TutEquipmentSlot.FixAvatarImg.rectTransform.GetWorldCorners(corners);
        var originHandTut = corners[2];
        controller._TutBottomEquipmentSlot.AvatarImg.rectTransform.GetWorldCorners(corners);
        var desHandTut = (corners[0] + corners[2]) / 2f;

        TutHand.position = originHandTut;
        TutHand.localScale = PineUtil.VECTOR_3_ONE;
        tutHandImg.color = PineUtil.COLOR_ZERO_ALPHA;
        frameHighlight.rectTransform.localPosition = new Vector3(0,0,0);
        frameHighlight.rectTransform.localScale = PineUtil.VECTOR_3_ONE;
        frameHighlight.color = PineUtil.COLOR_ZERO_ALPHA;
        bottomHighlight.color = PineUtil.COLOR_ZERO_ALPHA;

        yield return null;

        LeanTween.color(frameHighlight.rectTransform, Color.white, .2f).setEase(LeanTweenType.easeOutCubic);
        LeanTween.color(bottomHighlight.rectTransform, Color.white, .2f).setEase(LeanTweenType.easeOutCubic);

        yield return new WaitForSeconds(0.2f);

        LeanTween.color(TutHand, Color.white, 0.2f).setEase(LeanTweenType.easeOutCubic);
        
        yield return new WaitForSeconds(0.2f);

        // Each cycle lasts 1.5 + 0.5 + 0.2 + 0.5 = 2.7 s: move, press to 0.8 scale, fade out, jump
        // back to the start, then fade in. The loop never exits on its own and ends when the
        // shared coroutine is stopped.
        while (true)
        {
            LeanTween.move(TutHand.gameObject, desHandTut, 1.5f).setEase(LeanTweenType.easeOutCubic);
            yield return new WaitForSeconds(1.5f);
            LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE * 0.8f, 0.2f).setEase(LeanTweenType.easeOutCubic);
            yield return new WaitForSeconds(0.5f);
            LeanTween.color(TutHand, PineUtil.COLOR_ZERO_ALPHA, 0.2f).setEase(LeanTweenType.easeInCubic);
            yield return new WaitForSeconds(0.2f);
            TutHand.position = originHandTut;
            TutHand.localScale = PineUtil.VECTOR_3_ONE;
            LeanTween.color(TutHand, Color.white, 0.2f).setEase(LeanTweenType.easeOutCubic);
            yield return new WaitForSeconds(0.5f);
        }
    }

    /// <summary>
    /// Fades the hand and both highlights out without resetting their position or scale.
    /// </summary>
    private void HideTutEquipCardAnimation()
    {
        var controller = GetTabCardEquipment();
        var frameHighlight = controller._TutMenuFrameHighlightAnimator.GetComponent<Image>();
        var bottomHighlight = controller._TutBottomSlotHighlightAnimator.GetComponent<Image>();

        LeanTween.color(TutHand, PineUtil.COLOR_ZERO_ALPHA, .1f).setEase(LeanTweenType.linear);
        LeanTween.color(frameHighlight.rectTransform, PineUtil.COLOR_ZERO_ALPHA, .05f).setEase(LeanTweenType.linear);
        LeanTween.color(bottomHighlight.rectTransform, PineUtil.COLOR_ZERO_ALPHA, .05f).setEase(LeanTweenType.linear);
    }

    /// <summary>
    /// Reads _TutStartBattleFrameHightlightImg, which exists only after PrepareForTutorial.
    /// </summary>
    public void DisplayTutStartBattleAnimation(bool isDisplay)
    {
        if (LeanTween.isTweening(_TutStartBattleFrameHightlightImg.gameObject))
        {
            LeanTween.cancel(_TutStartBattleFrameHightlightImg.gameObject);
        }
        if (LeanTween.isTweening(TutHand.gameObject))
        {
            LeanTween.cancel(TutHand.gameObject);
        }
        if (_TutHandAnimationCoroutine != null) StopCoroutine(_TutHandAnimationCoroutine);

        if (isDisplay)
        {
            _TutHandAnimationCoroutine = StartCoroutine(DisplayTutStartBattleAnimationCoroutine());
        }
        else
        {
            HideTutStartBattleAnimation();
        }
    }
    private System.Collections.IEnumerator DisplayTutStartBattleAnimationCoroutine()
    {
        var corners = new Vector3[4];
        _TutStartBattleFrameHightlightImg.rectTransform.GetWorldCorners(corners);
        // Places the hand at 0.7 of the top-right x and 0.7 of the sum of the bottom-left and
        // top-left y; top-right x 500 with y values 100 and 200 gives (350, 210).
        TutHand.position = new Vector3(corners[2].x * .7f, (corners[0].y + corners[1].y) * .7f);

        var tutHandImg = TutHand.GetComponent<Image>();

        TutHand.localScale = PineUtil.VECTOR_3_ONE;
        tutHandImg.color = PineUtil.COLOR_ZERO_ALPHA;
        _TutStartBattleFrameHightlightImg.color = PineUtil.COLOR_ZERO_ALPHA;

        yield return null;

        LeanTween.color(_TutStartBattleFrameHightlightImg.rectTransform, Color.white, .5f).setEase(LeanTweenType.easeOutCubic);

        yield return new WaitForSeconds(0.25f);
        LeanTween.color(TutHand, Color.white, 0.35f).setEase(LeanTweenType.easeOutCirc);

        yield return new WaitForSeconds(0.5f);

        // Pulses until a later Display call cancels tweens on the hand.
        LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE * 0.8f, 0.25f).setEase(LeanTweenType.easeOutCubic).setLoopType(LeanTweenType.linear).setLoopCount(-1);
    }

    /// <summary>
    /// Fades out within 0.05 s; the Display wrapper has already cancelled the pulse.
    /// </summary>
    private void HideTutStartBattleAnimation()
    {
        LeanTween.color(TutHand, PineUtil.COLOR_ZERO_ALPHA, 0.05f).setEase(LeanTweenType.easeInCubic);
        LeanTween.color(_TutStartBattleFrameHightlightImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.05f).setEase(LeanTweenType.easeInCubic);
    }

    /// <summary>
    /// Same pattern for the avatar profile highlight on the Start Battle tab.
    /// </summary>
    public void DisplayTutAvatarProfileAnimation(bool isDisplay)
    {
        var avatarBtnHighlightImg = GetTabStartBattleGUI()._TutAvatarProfileHighlightImg.rectTransform;
        if (LeanTween.isTweening(avatarBtnHighlightImg.gameObject))
        {
            LeanTween.cancel(avatarBtnHighlightImg.gameObject);
        }
        if (LeanTween.isTweening(TutHand.gameObject))
        {
            LeanTween.cancel(TutHand.gameObject);
        }
        if (_TutHandAnimationCoroutine != null) StopCoroutine(_TutHandAnimationCoroutine);

        if (isDisplay)
        {
            _TutHandAnimationCoroutine = StartCoroutine(DisplayTutAvatarProfileAnimationCoroutine());
        }
        else
        {
            HideTutAvatarProfileAnimation();
        }
    }
    private System.Collections.IEnumerator DisplayTutAvatarProfileAnimationCoroutine()
    {
        var avatarBtnHighlightImg = GetTabStartBattleGUI()._TutAvatarProfileHighlightImg;
        var corners = new Vector3[4];
        avatarBtnHighlightImg.rectTransform.GetWorldCorners(corners);
        // The hand is placed at the highlight's centre, the midpoint of its bottom-left and
        // top-right corners.
        TutHand.position = new Vector3((corners[0].x + corners[2].x) * .5f, (corners[0].y + corners[2].y) * .5f);
        var tutHandImg = TutHand.GetComponent<Image>();

        TutHand.localScale = PineUtil.VECTOR_3_ONE;
        tutHandImg.color = PineUtil.COLOR_ZERO_ALPHA;
        avatarBtnHighlightImg.color = PineUtil.COLOR_ZERO_ALPHA;

        yield return null;

        LeanTween.color(avatarBtnHighlightImg.rectTransform, Color.white, .5f).setEase(LeanTweenType.easeOutCubic);

        yield return new WaitForSeconds(0.25f);
        LeanTween.color(TutHand, Color.white, 0.35f).setEase(LeanTweenType.easeOutCirc);

        yield return new WaitForSeconds(0.5f);

        LeanTween.scale(TutHand.gameObject, PineUtil.VECTOR_3_ONE * 0.8f, 0.25f).setEase(LeanTweenType.easeOutCubic).setLoopType(LeanTweenType.linear).setLoopCount(-1);
    }

    private void HideTutAvatarProfileAnimation()
    {
        var avatarBtnHighlightImg = GetTabStartBattleGUI()._TutAvatarProfileHighlightImg;
        LeanTween.color(TutHand, PineUtil.COLOR_ZERO_ALPHA, 0.05f).setEase(LeanTweenType.easeInCubic);
        LeanTween.color(avatarBtnHighlightImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.05f).setEase(LeanTweenType.easeInCubic);
    }
    #endregion

}
