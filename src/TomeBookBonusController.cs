/*
 * Runs the tome book bonus panel: two book icons, Xp and Trophy, that open a shared board holding
 * one of two slot dialogs showing how many books of each kind remain. Initialize needs Awake to
 * have created the two selection effects first; it loads remaining counts into both dialogs,
 * restores the previously used books from save data and closes everything. Touch handlers open,
 * swap or close the board through Show, Hide and the ChangeTo methods, which share _DialogState
 * and _IsAnim. The dialogs call back into SetXpDisplayInfo and SetTrophyDisplayInfo when a book is
 * picked, and these update the icon, its pulse and the notification badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class TomeBookBonusController : PineGameObject
{
    [Header("Parent Board Book Dialog")]
    public RectTransform BoardBookParent;
    public Image BackgroundImg;
    /// <summary>
    /// Backdrop tint when the board is open; Show and Hide fade between BackgroundColor * 0 (every
    /// channel, alpha included, zero) and this colour.
    /// </summary>
    public Color BackgroundColor;

    [Header("Tome book active")]
    public RectTransform TomeBookSelectedEffectPrefab;
    /// <summary>
    /// Resting scale of both book icons; the selected pulse grows to 1.2 times this, and every
    /// reset returns to it.
    /// </summary>
    public Vector3 OriginDisplayTomeBookLocalScale;

    [Header("Xp Tome book active display")]
    public Image XpDisplayImg;
    public Sprite XpDisplayNotSelectedSprite;
    public Text XpDisplayInfoTxt;
    public CanvasGroup XpInfoDisplayCanvasGroup;
    public CanvasGroup XpNotificationCanvasGroup;

    [Header("Trophy Tome book active display")]
    public Image TrophyDisplayImg;
    public Sprite TrophyDisplayNotSelectedSprite;
    public Text TrophyDisplayInfoTxt;
    public CanvasGroup TrophyInfoDisplayCanvasGroup;
    public CanvasGroup TrophyNotificationCanvasGroup;

    [Header("Selected Arrow Tome Book")]
    public Image SelectedArrowImg;

    [Header("Xp & Trophy Tome Panels")]
    public XpTomeBookDialog XpDialog;
    public TrophyTomeBookDialog TrophyDialog;

    /// <summary>
    /// Caption under a book icon when no book of that kind is chosen.
    /// </summary>
    public string TomeBookNotUseText = "N/A";
    private const float _ANIM_TIME = 0.25f;

    /// <summary>
    /// _DialogState values: board closed, Xp dialog showing, Trophy dialog showing.
    /// </summary>
    private const int HIDE_DIALOG = 0;
    private const int XP_ACTIVE_DIALOG = 1;
    private const int TROPHY_ACTIVE_DIALOG = 2;

    /// <summary>
    /// Set by the touch handlers and ChangeTo methods before any animation starts, and set back to
    /// HIDE_DIALOG only when a hide finishes; Hide reads it to pick the icon to shrink towards.
    /// </summary>
    private int _DialogState;
    /// <summary>
    /// Board's resting local position, captured in Initialize; Show tweens the board back here.
    /// </summary>
    private Vector3 _BoardBookPnlOriginPos;

    /// <summary>
    /// True while Show's animated open runs; touch handlers ignore input while it is set, and both
    /// Show and Hide clear it.
    /// </summary>
    private bool _IsAnim;
    private ParticleSystem XpSelectedEffect;
    private ParticleSystem TrophySelectedEffect;

    /// <summary>
    /// Whether a book of each kind is currently chosen; the notification refreshes keep the badge
    /// hidden while these are true.
    /// </summary>
    private bool _IsChosingXpBook = false;
    private bool _IsChosingTrophyBook = false;

    /// <summary>
    /// Mirrors the last SetActive call.
    /// </summary>
    public bool IsActive { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // display book
        var xpEffect = Instantiate<RectTransform>(TomeBookSelectedEffectPrefab);
        xpEffect.SetParent(XpDisplayImg.rectTransform.parent, false);
        xpEffect.SetAsFirstSibling(); // set effect behind image
        XpSelectedEffect = xpEffect.GetComponent<ParticleSystem>();
        // trophy book
        var trophyEffect = Instantiate<RectTransform>(TomeBookSelectedEffectPrefab);
        trophyEffect.SetParent(TrophyDisplayImg.rectTransform.parent, false);
        trophyEffect.SetAsFirstSibling(); // set effect behind image
        TrophySelectedEffect = trophyEffect.GetComponent<ParticleSystem>();
    }

    public void Initialize()
    {
        // Setup parent dialog
        _BoardBookPnlOriginPos = BoardBookParent.localPosition;

        // Setup children dialog
        // Xp related
        XpDialog.Initialize();
        // Counts here come from MenuController's player data, while the notification checks below
        // read PlayerData.Instance.
        XpDialog.AssignData(MenuController.Instance.PlayerData_GC.PlayerDataFile.PlayerXpTomeBookRemain);
        // Trophy related
        TrophyDialog.Initialize();
        TrophyDialog.AssignData(MenuController.Instance.PlayerData_GC.PlayerDataFile.PlayerTrophyTomeBookRemain);

        TrophyDisplayImg.rectTransform.localScale = OriginDisplayTomeBookLocalScale;
        XpDisplayImg.rectTransform.localScale = OriginDisplayTomeBookLocalScale;
        _DialogState = HIDE_DIALOG;
        _IsAnim = false;

        Hide(false);
        SetActive(false);

        // Clears any particles so neither icon glows until a choice is restored below.
        XpSelectedEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        TrophySelectedEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        // A saved index of -1 means no Xp book was in use; otherwise the dialog's
        // PlayerChoseIndexBook replays the choice, which reports back through SetXpDisplayInfo and
        // saves the result again.
        if (PlayerData.Instance.PlayerDataFile.PrevUseXpTomeBook > -1)
        {
            XpDialog.PlayerChoseIndexBook(PlayerData.Instance.PlayerDataFile.PrevUseXpTomeBook);
        }
        else
        {
            XpDisplayInfoTxt.text = TomeBookNotUseText;
        }

        // Same restore for the Trophy book. Initialize unticked every slot, so the saved slot's
        // toggle ticks it; a slot with Remain 0 refuses the tick, so the icon shows N/A and -1 is
        // saved.
        if (PlayerData.Instance.PlayerDataFile.PrevUseTrophyTomeBook > -1)
        {
            TrophyDialog.PlayerChoseIndexBook(PlayerData.Instance.PlayerDataFile.PrevUseTrophyTomeBook);
        }
        else
        {
            TrophyDisplayInfoTxt.text = TomeBookNotUseText;
        }

        // Both slot panels start at their hidden offset and transparent; Show later brings in only
        // the chosen one.
        XpDialog.Hide(false, null);
        TrophyDialog.Hide(false, null);

        // Starts the badge pulses, then sets each badge's visibility from the remaining counts and
        // the current choice.
        InitBooksNotification();
        RefreshXpNotification();
        RefreshTrophyNotification();
    }

    // Touch event
    public void OnTrophyTomeBookTouch()
    {
        // Book icons ignore touches in tutorial mode and while the open animation runs.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            return;
        }
        if (_IsAnim)
        {
            return;
        }
        // When the board is open this else branch runs even if Trophy is already showing;
        // ChangeToTrophyDialog then hides the hidden Xp panel with animation and shows Trophy
        // again.
        if (_DialogState == HIDE_DIALOG) // Close -> Trophy 
        {
            _DialogState = TROPHY_ACTIVE_DIALOG;
            // Slot buttons are enabled or disabled by remaining count before the dialog appears.
            TrophyDialog.RefreshTouchArea();
            // State is set before Show, because Show does not set it and a later Hide reads it.
            Show(TROPHY_ACTIVE_DIALOG);
        }
        else // Xp <-> Trophy
        {
            ChangeToTrophyDialog();
        }
    }

    public void OnXpTomeBookTouch()
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            return;
        }
        if (_IsAnim)
        {
            return;
        }
        // Mirror of the Trophy handler: open straight to Xp, or swap panels if the board is
        // already open.
        if (_DialogState == HIDE_DIALOG) // Close -> Xp
        {
            _DialogState = XP_ACTIVE_DIALOG;
            XpDialog.RefreshTouchArea();
            Show(XP_ACTIVE_DIALOG);
        }
        else // Xp <-> Trophy
        {
            ChangeToXpDialog();
        }
    }

    /// <summary>
    /// Closes the board with animation; ignored while the open animation is still running.
    /// </summary>
    public void OnHiddenTouch()
    {
        if (_IsAnim)
        {
            return;
        }
        Hide();
    }

    /// <summary>
    /// Called by XpTomeBookDialog after a choice: a non-null sprite means a book is chosen, null
    /// means none.
    /// </summary>
    public void SetXpDisplayInfo(Sprite sprite, string info)
    {
        // Set xp icon 
        if (sprite != null)
        {
            XpInfoDisplayCanvasGroup.alpha = 1f;
            XpDisplayImg.sprite = sprite;
            XpDisplayInfoTxt.text = info;
            // Starts the pulse and glow on the icon; the badge is hidden because a book is now in
            // use.
            DisplaySelectedPlayAnim(XpDisplayImg.rectTransform, XpSelectedEffect, true);

            _IsChosingXpBook = true;
            XpNotificationCanvasGroup.alpha = 0f;
        }
        else
        {
            XpDisplayInfoTxt.text = TomeBookNotUseText;
            XpDisplayImg.sprite = XpDisplayNotSelectedSprite;
            DisplaySelectedPlayAnim(XpDisplayImg.rectTransform, XpSelectedEffect, false);
            // Cleared before RefreshXpNotification, which reads it to decide whether the badge
            // reappears.
            _IsChosingXpBook = false;

            RefreshXpNotification();
        }
    }

    /// <summary>
    /// Trophy twin of SetXpDisplayInfo, called by TrophyTomeBookDialog.PlayerChoseIndexBook.
    /// </summary>
    public void SetTrophyDisplayInfo(Sprite sprite, string info)
    {
        // Set trophy icon 
        if (sprite != null)
        {
            TrophyInfoDisplayCanvasGroup.alpha = 1f;
            TrophyDisplayImg.sprite = sprite;
            TrophyDisplayInfoTxt.text = info;
            DisplaySelectedPlayAnim(TrophyDisplayImg.rectTransform, TrophySelectedEffect, true);
            _IsChosingTrophyBook = true;
            TrophyNotificationCanvasGroup.alpha = 0f;
        }
        else
        {
            TrophyDisplayInfoTxt.text = TomeBookNotUseText;
            TrophyDisplayImg.sprite = TrophyDisplayNotSelectedSprite;
            DisplaySelectedPlayAnim(TrophyDisplayImg.rectTransform, TrophySelectedEffect, false);
            // Cleared before RefreshTrophyNotification for the same reason as in the Xp version.
            _IsChosingTrophyBook = false;

            RefreshTrophyNotification();
        }
    }

    /// <summary>
    /// Hides by moving to local Y 10000 instead of deactivating, so the GameObject stays active;
    /// the shown position is local Y 0.
    /// </summary>
    public void SetActive(bool isActive)
    {
        if (isActive)
        {
            IsActive = true;
            C_RectTransform.SetLocalPositionY(0);
        }
        else
        {
            IsActive = false;
            C_RectTransform.SetLocalPositionY(10000);
        }
    }

    /// <summary>
    /// Updates one slot's count and shows the badge whether or not an Xp book is chosen; a later
    /// RefreshXpNotification recomputes it.
    /// </summary>
    public void SetXpRemainBooks(XP_TOME_BOOK bookID, int number)
    {
        XpDialog.SetXpBookAmountText(bookID, number);
        XpNotificationCanvasGroup.alpha = 1f;
    }

    public void SetTrophyRemainBooks(TROPHY_TOME_BOOK bookID, int number)
    {
        TrophyDialog.SetTrophyBookAmountText(bookID, number);
        TrophyNotificationCanvasGroup.alpha = 1f;
    }

    /// <summary>
    /// Reloads all Xp counts from MenuController's player data, then recomputes the badge.
    /// </summary>
    public void RefreshXpInformation()
    {
        XpDialog.RefreshInformation(MenuController.Instance.PlayerData_GC.PlayerDataFile.PlayerXpTomeBookRemain);
        RefreshXpNotification();
    }

    public void RefreshTrophyInformation()
    {
        TrophyDialog.RefreshInformation(MenuController.Instance.PlayerData_GC.PlayerDataFile.PlayerTrophyTomeBookRemain);
        RefreshTrophyNotification();
    }

    /// <summary>
    /// Opens the board on the given dialog; any value other than XP_ACTIVE_DIALOG shows Trophy. It
    /// does not change _DialogState, so callers set it first.
    /// </summary>
    public void Show(int nextDialog, bool isAnim = true)
    {
        SetActive(true);
        if (isAnim)
        {
            // Blocks touch input until the scale tween below completes.
            _IsAnim = true;
            // Backdrop starts fully transparent and fades to BackgroundColor in 0.125 s.
            BackgroundImg.color = BackgroundColor * 0f;
            LeanTween.color(BackgroundImg.rectTransform, BackgroundColor, 0.125f).setEase(LeanTweenType.linear);

            Vector3 destinationPos = new Vector3();
            if (nextDialog == XP_ACTIVE_DIALOG)
            {
                // The arrow's local X is set to the local X of the chosen icon's parent container.
                SelectedArrowImg.rectTransform.SetLocalPositionX(XpDisplayImg.rectTransform.parent.localPosition.x);
                XpDialog.Show(false);
                TrophyDialog.Hide(false);
                // World position of the chosen icon, where the board starts so it appears to grow
                // out of that icon.
                destinationPos = XpDisplayImg.rectTransform.position;
            }
            else
            {
                SelectedArrowImg.rectTransform.SetLocalPositionX(TrophyDisplayImg.rectTransform.parent.localPosition.x);
                TrophyDialog.Show(false);
                XpDialog.Hide(false);
                destinationPos = TrophyDisplayImg.rectTransform.position;
            }

            SelectedArrowImg.color = PineUtil.COLOR_ZERO_ALPHA;
            LeanTween.color(SelectedArrowImg.rectTransform, Color.white, 0.125f).setEase(LeanTweenType.linear);

            // The board jumps to the icon at zero scale, then moves back to its resting local
            // position while scaling to one, both over 0.25 s with an overshoot ease, so they
            // finish together.
            BoardBookParent.position = destinationPos;
            BoardBookParent.localScale = PineUtil.VECTOR_3_ZERO;
            LeanTween.moveLocal(BoardBookParent.gameObject, _BoardBookPnlOriginPos, _ANIM_TIME).setEase(LeanTweenType.easeOutBack);
            LeanTween.scale(BoardBookParent.gameObject, PineUtil.VECTOR_3_ONE, _ANIM_TIME).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                _IsAnim = false;
            });
        }
        else
        {
            // Instant open: colours and scale are set directly and the board's position is left as
            // it is.
            BackgroundImg.color = BackgroundColor;
            if (nextDialog == XP_ACTIVE_DIALOG)
            {
                SelectedArrowImg.rectTransform.SetLocalPositionX(XpDisplayImg.rectTransform.parent.localPosition.x);
                XpDialog.Show(false);
                TrophyDialog.Hide(false);
            }
            else
            {
                SelectedArrowImg.rectTransform.SetLocalPositionX(TrophyDisplayImg.rectTransform.parent.localPosition.x);
                TrophyDialog.Show(false);
                XpDialog.Hide(false);
            }
            SelectedArrowImg.color = Color.white;
            BoardBookParent.localScale = PineUtil.VECTOR_3_ONE;
            _IsAnim = false;
        }
    }

    /// <summary>
    /// Closes the board; the animated path reverses Show, shrinking the board into the icon of the
    /// current dialog.
    /// </summary>
    public void Hide(bool isAnim = true)
    {
        if (isAnim)
        {
            LeanTween.color(BackgroundImg.rectTransform, BackgroundColor * 0f, 0.125f).setEase(LeanTweenType.linear);

            Vector3 destinationPos = new Vector3();
            // Any state other than Xp, including already hidden, shrinks towards the Trophy icon.
            if (_DialogState == XP_ACTIVE_DIALOG)
            {
                destinationPos = XpDisplayImg.rectTransform.position;
            }
            else
            {
                destinationPos = TrophyDisplayImg.rectTransform.position;
            }
            LeanTween.color(SelectedArrowImg.rectTransform, PineUtil.COLOR_ZERO_ALPHA, 0.125f).setEase(LeanTweenType.linear);
            // Scale is forced to one so the shrink always starts from full size.
            BoardBookParent.localScale = PineUtil.VECTOR_3_ONE;
            LeanTween.move(BoardBookParent.gameObject, destinationPos, _ANIM_TIME).setEase(LeanTweenType.easeInBack);
            // State returns to HIDE_DIALOG and the board goes off-screen only when the shrink
            // finishes, so until then the touch handlers still see the board as open.
            LeanTween.scale(BoardBookParent.gameObject, PineUtil.VECTOR_3_ZERO, _ANIM_TIME).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                _DialogState = HIDE_DIALOG;
                _IsAnim = false;
                SetActive(false);
            });
        }
        else
        {
            SetActive(false);
            SelectedArrowImg.color = PineUtil.COLOR_ZERO_ALPHA;
            _DialogState = HIDE_DIALOG;
            _IsAnim = false;
        }
    }

    /// <summary>
    /// Swaps to Xp while the board stays open: the arrow slides to the Xp icon, the Trophy panel
    /// slides out, and the Xp panel appears without animation once that finishes.
    /// </summary>
    private void ChangeToXpDialog()
    {
        _DialogState = XP_ACTIVE_DIALOG;
        LeanTween.moveLocalX(SelectedArrowImg.gameObject, XpDisplayImg.rectTransform.parent.localPosition.x, _ANIM_TIME).setEase(LeanTweenType.linear);
        TrophyDialog.Hide(true, () =>
        {
            XpDialog.Show(false);
        });
    }

    private void ChangeToTrophyDialog()
    {
        _DialogState = TROPHY_ACTIVE_DIALOG;
        LeanTween.moveLocalX(SelectedArrowImg.gameObject, TrophyDisplayImg.rectTransform.parent.localPosition.x, _ANIM_TIME).setEase(LeanTweenType.linear);
        XpDialog.Hide(true, () =>
        {
            TrophyDialog.Show(false);
        });
    }

    /// <summary>
    /// Turns an icon's selected look on or off; existing tweens on the icon are cancelled first so
    /// a repeated select does not stack a second pulse.
    /// </summary>
    private void DisplaySelectedPlayAnim(RectTransform go, ParticleSystem effect, bool isShow)
    {
        if (LeanTween.isTweening(go.gameObject))
        {
            LeanTween.cancel(go.gameObject);
        }

        if (isShow)
        {
            float animTime = 0.4f;
            go.localScale = OriginDisplayTomeBookLocalScale;
            // Example: with a resting scale of 1, the icon pulses between 1 and 1.2, taking 0.4 s
            // each way and looping forever (-1).
            LeanTween.scale(go, OriginDisplayTomeBookLocalScale * 1.2f, animTime).setEase(LeanTweenType.linear).setLoopPingPong(-1);
            // Simulating zero seconds with restart resets the effect and its children before Play,
            // so a reselect restarts the glow from the beginning.
            effect.Simulate(0, true);
            effect.Play(true);
        }
        else
        {
            // Deselect snaps the icon back to rest and clears particles at once instead of letting
            // them fade.
            go.localScale = OriginDisplayTomeBookLocalScale;
            effect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        }
    }

    /// <summary>
    /// Starts an endless 0.75 s ping-pong between each badge's current scale and 1.1; visibility is
    /// handled separately through alpha, so the pulse runs even while a badge is hidden. Cancelling
    /// first keeps a repeat call from stacking loops.
    /// </summary>
    private void InitBooksNotification()
    {
        LeanTween.cancel(XpNotificationCanvasGroup.gameObject);
        LeanTween.scale(XpNotificationCanvasGroup.gameObject, PineUtil.VECTOR_3_ONE * 1.1f, 0.75f)
            .setEase(LeanTweenType.linear).setLoopType(LeanTweenType.pingPong).setLoopCount(-1);

        LeanTween.cancel(TrophyNotificationCanvasGroup.gameObject);
        LeanTween.scale(TrophyNotificationCanvasGroup.gameObject, PineUtil.VECTOR_3_ONE * 1.1f, 0.75f)
            .setEase(LeanTweenType.linear).setLoopType(LeanTweenType.pingPong).setLoopCount(-1);
    }
    // Refresh xp notification icon
    private void RefreshXpNotification()
    {
        // The badge shows only when at least one Xp book count is above 0 and no Xp book is
        // chosen. Example: counts 0, 2, 0 with nothing chosen give alpha 1; after a choice, or
        // with all counts 0 or an empty list, alpha is 0.
        bool isHaveXpBookToUse = false;
        var xpBookRemain = PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain.ToArray();
        foreach (var xp in xpBookRemain)
        {
            if (xp.number > 0)
            {
                isHaveXpBookToUse = true;
                break;
            }
        }
        if (isHaveXpBookToUse && !_IsChosingXpBook)
        {
            XpNotificationCanvasGroup.alpha = 1f;
        }
        else
        {
            XpNotificationCanvasGroup.alpha = 0f;
        }
    }
    // Refresh trophy notification icon
    private void RefreshTrophyNotification()
    {
        // Same rule for Trophy books, also read from PlayerData.Instance.
        bool isHaveTrophyBookToUse = false;
        var trophyBookRemain = PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain.ToArray();
        foreach (var tro in trophyBookRemain)
        {
            if (tro.number > 0)
            {
                isHaveTrophyBookToUse = true;
                break;
            }
        }

        if (isHaveTrophyBookToUse && !_IsChosingTrophyBook)
        {
            TrophyNotificationCanvasGroup.alpha = 1f;
        }
        else
        {
            TrophyNotificationCanvasGroup.alpha = 0f;
        }
    }
}
