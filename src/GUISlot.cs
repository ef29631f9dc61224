/*
 * Runs one deploy card in the battle slot bar. Initialize stores the soldier's race, class, skin,
 * level and cost, loads the active and disabled sprites, and covers the card for enemy slots or in
 * replay mode. UpdateSlot takes the current stamina each call: below cost it fills an energy bar
 * and shows the disabled sprite; at or above cost it plays a ready bounce and a pulsing highlight,
 * then calls TouchUpdate. OnTouchSlot claims a touch that begins inside the card through
 * SpawnController.CurrentActiveFingerID, tells the slot manager which soldier was picked, and
 * lifts the content panel to the root. TouchUpdate or MouseUpdate then drag it and return it on
 * release.
 */
#region System
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
#endregion

#region Implement
public class GUISlot : PineGameObject
{
    /********************* PUBLIC - PROTECTED ********************/
    #region Public

    #region Methods

    public void Initialize(
		SOLDIER_RACE race,
		SOLDIER_CLASS soldierClass,
		SOLDIER_SKIN_TYPE skinType,
		int level,
        int cost, 
        bool isEnemy,
        GUISlotManager slotManager)
    {
        SlotManager = slotManager;
        SoldierRace = race;
        SoldierClass = soldierClass;
        SoldierSkinType = skinType;
        CostTxt.text = cost.ToString();
        IsEnemySlot = isEnemy;
        Cost = cost;
		Level = level;

        ActiveImage.sprite = GameManagerController.Instance.Resource_GC.GetSlotSprite(
            SoldierRace, soldierClass, isEnemy, false, SoldierSkinType);
        DisableImage.sprite = GameManagerController.Instance.Resource_GC.GetSlotSprite(
            SoldierRace, soldierClass, isEnemy, true, SoldierSkinType);

        IsReady = true;
        // Captured before the bar is hidden. UpdateSlot sizes the bar's height as a fraction of
        // this.
        EnergyCoreMaxSizeDelta = EnergyCore.sizeDelta;

        EnergyCore.gameObject.SetActive(false);
        ActiveImage.gameObject.SetActive(true);
        DisableImage.gameObject.SetActive(false);

        _RectTransform = GetComponent<RectTransform>();
        _OriginPosition = ContentPnl.position;
        _OriginLocalPosition = ContentPnl.localPosition;
        _IsTouchDown = false;

        // Enemy cards, and every card in replay, start covered with IsShowed false and no deploy
        // highlight. ShowCard uncovers them later.
        if (isEnemy || GameManagerController.Instance.IsIntoReplayMode())
        {
            HiddeImg.gameObject.SetActive(true);
            HiddeImg.color = Color.white;

            IsShowed = false;
            PossibleDeployImg.gameObject.SetActive(false);
        }
        else
        {
            HiddeImg.gameObject.SetActive(false);

            IsShowed = true;
        }
    }
    /// <summary>
    /// updateTime is only passed on to TouchUpdate.
    /// </summary>
    public void UpdateSlot(float updateTime, float currentStamina)
    {
        // update slot ui
        if (currentStamina < Cost)
        {
            if (!EnergyCore.gameObject.activeSelf)
            {
                EnergyCore.gameObject.SetActive(true);
            }

            float temp = currentStamina / Cost;
            EnergyCore.sizeDelta = (Vector2.up * EnergyCoreMaxSizeDelta.y * temp) + (Vector2.right * EnergyCoreMaxSizeDelta.x);

            IsReady = false;
            if (ActiveImage.gameObject.activeSelf
                || DisableImage.gameObject.activeSelf)
            {
                if (LeanTween.isTweening(ActiveImage.gameObject))
                {
                    LeanTween.cancel(ActiveImage.gameObject);
                    ActiveImage.GetComponent<RectTransform>().localScale = Vector3.one;
                }

                ActiveImage.gameObject.SetActive(false);
                DisableImage.gameObject.SetActive(true);
            }
            if (PossibleDeployImg.gameObject.activeSelf)
            {
                if (LeanTween.isTweening(PossibleDeployImg.gameObject))
                {
                    LeanTween.cancel(PossibleDeployImg.gameObject);
                }

                PossibleDeployImg.gameObject.SetActive(false);
				IsShowPossibleEff = false;
            }
        }
        else
        {
            // IsReady guards this, so it runs once per return to an affordable cost.
            if (!IsReady)
            {
                IsReady = true;
                EnergyCore.gameObject.SetActive(false);

                ActiveImage.gameObject.SetActive(true);
                DisableImage.gameObject.SetActive(false);

                if (!IsEnemySlot)
                {
                    PossibleDeployImg.gameObject.SetActive(true);
                }
				
                // Uncovered cards bounce to 1.2 scale over 0.2 s and back over 0.1 s before the
                // highlight starts. Covered cards just reset their scale.
                if (IsShowed)
                {
                    LeanTween.scale(ActiveImage.gameObject, Vector3.one * 1.2f, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(delegate
                    {
                        LeanTween.cancel(ActiveImage.gameObject);
                        LeanTween.scale(ActiveImage.gameObject, Vector3.one, 0.1f).setEase(LeanTweenType.linear).setOnComplete(delegate
                        {
                            LeanTween.cancel(ActiveImage.gameObject);
                            ActiveImage.GetComponent<RectTransform>().localScale = Vector3.one;

                            if (!IsEnemySlot)
                            {
                                this.PlayPossibleDeployImgAnim();
                            }
                        });
                    });
                }
                else
                {
                    ActiveImage.GetComponent<RectTransform>().localScale = Vector3.one;
                    if (!IsEnemySlot)
                    {
                        this.PlayPossibleDeployImgAnim();
                    }
                }
            }
        }

        // Also starts the highlight when a card is affordable from the first update, since IsReady
        // is already true then and the branch above does nothing. The flag limits this to once
        // until stamina drops below cost again.
        if (currentStamina >= Cost && !IsShowPossibleEff)
        {
            if (!IsEnemySlot)
            {
                this.PlayPossibleDeployImgAnim();
            }

            IsShowPossibleEff = true;
        }

        TouchUpdate(updateTime);
    }

    public void OnTouchSlot()
    {
        bool allow = true;
        // In tutorial mode, only the card whose class matches the tutorial's deploy class is
        // accepted. No card is accepted in the upgrade step, and any card is accepted in the
        // complete step.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            allow = SoldierClass == TutorialGameplayController.Instance.DeployTutClass; // only allow click at TUTORIAL Card
            TutorialGameplayController.Instance.IsTouchOnHighlighCard = true;
            if (TutorialGameplayController.Instance.IsInUpgradeStep())
            {
                allow = false;
                TutorialGameplayController.Instance.IsTouchOnHighlighCard = false;
            }
            else if (TutorialGameplayController.Instance.IsInCompleteStep())
            {
                allow = true;
            }
        }
        
        // Don't allow multi touch
        if (allow) // Don't allow click on Card in Step Upgrade
        {

            bool click = false;
            // Only one drag at a time: a finger is claimed only while no other finger holds
            // CurrentActiveFingerID.
            if (SpawnController.CurrentActiveFingerID <= -1)
            {
                int count = Input.touchCount;
                if (count > 0)
                {
                    Vector3[] corners = new Vector3[4];
                    ContentPnl.GetWorldCorners(corners);

                    // Corners and touch are both converted to viewport space so they compare in
                    // the same units. GetWorldCorners gives corner 0 as bottom-left and corner 2
                    // as top-right.
                    for (int i = 0; i < corners.Length; i++)
                    {
                        corners[i] = Camera.main.ScreenToViewportPoint(corners[i]);
                    }

                    for (int i = 0; i < count; i++)
                    {
                        Touch touch = Input.GetTouch(i);
                        if (touch.phase == TouchPhase.Began)
                        {

                            Vector3 toudPos = Camera.main.ScreenToViewportPoint(touch.position);

                            if (toudPos.x >= corners[0].x && toudPos.x <= corners[2].x
                                && toudPos.y >= corners[0].y && toudPos.y <= corners[2].y)
                            {
                                click = true;
                                SpawnController.CurrentActiveFingerID = touch.fingerId;
                                break;
                            }
                        }
                    }
                }
            }

            // The drag starts only if the battle isn't complete, this slot's client is the home
            // side, and home stamina covers the cost. A claimed finger without enough stamina is
            // released back to -1.
            if (click && 
                !GameManagerController.Instance.IsCompleteBattle &&
                GameManagerController.Instance.GetIsHome(SlotManager.ClientID))
            {
                if (Cost <= GameManagerController.Instance.Client_GC.HomeKingdom.StaminaManager.GetCurrentStamina())
                {
                    AudioController.Instance.PlayButtonSound();
                    SlotManager.SetSlotEquippment(SoldierRace, SoldierClass, Cost, Level);
                    _IsTouchDown = true;
                    // Reparenting to the root frees the panel from the slot layout while it moves.
                    // Release and Reset parent it back.
                    ContentPnl.SetParent(_RectTransform.root);
                }
                else
                {
                    SpawnController.CurrentActiveFingerID = -1;
                }
            }
        }
    }

    /// <summary>
    /// Mouse counterpart of TouchUpdate. Releasing the left button returns the panel to its slot
    /// and springs its scale back to one over 0.15 s. Otherwise the panel follows the mouse.
    /// </summary>
    public void MouseUpdate(float updateTime)
    {
        if (_IsTouchDown)
        {
            // release mouse from card
            if (Input.GetMouseButtonUp(0))
            {
                ContentPnl.SetParent(_RectTransform);
                _IsTouchDown = false;
                ContentPnl.localPosition = _OriginLocalPosition;

                if (LeanTween.isTweening(ContentPnl.gameObject))
                {
                    LeanTween.cancel(ContentPnl.gameObject);
                }
                LeanTween.scale(ContentPnl.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack);
            }
            else
            {
                // reposition of card active
                ContentPnl.position = Input.mousePosition;
                Vector3 maxPosition = GameManagerController.Instance.Field_GC.BoxField.bounds.min;
                Vector3 minPosition = Camera.main.ScreenToWorldPoint(C_Transform.position);
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePosition.y = Mathf.Clamp(mousePosition.y, minPosition.y, maxPosition.y);

                // The scale is the clamped distance to the field's lower bound divided by the
                // distance from the C_Transform point to that bound. It is 1 at the bar's height
                // and 0 at the field edge, so halfway gives 0.5.
                float temp = Mathf.Abs(mousePosition.y - maxPosition.y) / Mathf.Abs(minPosition.y - maxPosition.y);
                ContentPnl.localScale = new Vector3(temp, temp, 1);

            }
        }
    }

    public void TouchUpdate(float updateTime)
    {
        // If no touch matches the claimed finger, fingerID stays -1 and the release branch runs.
        Touch touch = new Touch();
        if (_IsTouchDown)
        {
            int fingerID = -1;
            int count = Input.touches.Length; 
            for(int i= 0; i < count; i++)
            {
                Touch touchTemp = Input.touches[i];
                if (touchTemp.fingerId == SpawnController.CurrentActiveFingerID)
                {
                    touch = touchTemp;
                    fingerID = touchTemp.fingerId;
                    break;
                }
            }

            // check move card
            if (fingerID > -1 && touch.phase == TouchPhase.Moved)
            {
                // reposition of card active
                ContentPnl.position = touch.position;
                Vector3 maxPosition = GameManagerController.Instance.Field_GC.BoxField.bounds.min;
                Vector3 minPosition = Camera.main.ScreenToWorldPoint(C_Transform.position);
                Vector3 mousePosition = Camera.main.ScreenToWorldPoint(touch.position);
                mousePosition.y = Mathf.Clamp(mousePosition.y, minPosition.y, maxPosition.y);

                float temp = Mathf.Abs(mousePosition.y - maxPosition.y) / Mathf.Abs(minPosition.y - maxPosition.y);
                ContentPnl.localScale = new Vector3(temp, temp, 1);
            }
            // check release touch
            else if (fingerID <= -1 || touch.phase == TouchPhase.Canceled || touch.phase == TouchPhase.Ended)
            {
                ContentPnl.SetParent(_RectTransform);
                _IsTouchDown = false;
                ContentPnl.localPosition = _OriginLocalPosition;

                if (LeanTween.isTweening(ContentPnl.gameObject))
                {
                    LeanTween.cancel(ContentPnl.gameObject);
                }
                LeanTween.scale(ContentPnl.gameObject, Vector3.one, 0.15f).setEase(LeanTweenType.easeOutBack);
            }
        }
    }

	/// <summary>
	/// Reads the new level's cost from design data. UpdateSlot compares against the new cost from
	/// its next call onward.
	/// </summary>
	public void Upgrade(int level)
	{
		var soldierData = DesignHelper.GetDesignSoldierData(SoldierRace, SoldierClass, level);
		Cost = soldierData.Cost;
		Level = level;
        CostTxt.text = Cost.ToString();
	}
    
    /// <summary>
    /// Uncovers the card only once. The cover slides 40 units below the slot over 0.75 s, and its
    /// alpha fades from 1 to 0 between 0.65 s and 0.9 s. Setting IsShowed makes later ready
    /// transitions bounce.
    /// </summary>
    public void ShowCard()
    {
        if (!IsShowed)
        {
            IsShowed = true;

            LeanTween.move(HiddeImg.gameObject, transform.position + Vector3.down * 40, 0.75f).setEase(LeanTweenType.easeInCirc);
            LeanTween.value(HiddeImg.gameObject, 1, 0, 0.25f).setEase(LeanTweenType.linear).setDelay(0.65f)
                .setOnUpdate((float value) =>
                {
                    HiddeImg.color = new Color(1, 1, 1, value);
                });
        }
    }

    /// <summary>
    /// Puts the content panel back home at unit scale at once, with no tween.
    /// </summary>
    public void Reset()
    {
        ContentPnl.SetParent(_RectTransform);
        _IsTouchDown = false;
        ContentPnl.localPosition = _OriginLocalPosition;
        ContentPnl.localScale = Vector3.one;
    }

    #endregion

    #endregion

    /********************* PRIVATE ********************/
    #region Private

    void PlayPossibleDeployImgAnim()
    {
        Color temp = Color.white;
        temp.a = 0.5f;
        PossibleDeployImg.color = temp;

        LeanTween.color(PossibleDeployImg.rectTransform, Color.white, 1).setEase(LeanTweenType.linear).setLoopType(LeanTweenType.pingPong).setLoopCount(-1);
    }

    #endregion

    #region Variable

    public SOLDIER_RACE SoldierRace;
    public SOLDIER_CLASS SoldierClass;
    public SOLDIER_SKIN_TYPE SoldierSkinType;
    /// <summary>
    /// The part of the card that is dragged. Its home local position is recorded in Initialize.
    /// </summary>
    public RectTransform ContentPnl;
    public Text CostTxt;
    public RectTransform EnergyCore;
    public Image ActiveImage;
    public Image DisableImage;
    public RectTransform EnergyCostIcon;

    /// <summary>
    /// Cover shown over unrevealed cards, which ShowCard slides and fades away.
    /// </summary>
    public Image HiddeImg;

    [Header("Tut High light")]
    public Animator TutHighlight;

    [Header("Possible deploy image")]
    public Image PossibleDeployImg;

    public int CostFontSizeBig = 28;
    public Vector3 EnergyCostIconBigScale = Vector3.one;
    /// <summary>
    /// True from a successful OnTouchSlot until release or Reset. Only while it is set do
    /// TouchUpdate and MouseUpdate move the panel.
    /// </summary>
    bool _IsTouchDown;
    Vector3 _OriginPosition;
    Vector3 _OriginLocalPosition;
    RectTransform _RectTransform;

    #endregion

    #region Property

    public GUISlotManager SlotManager { get; private set; }
    /// <summary>
    /// Set when stamina last reached the cost, and true right after Initialize.
    /// </summary>
    public bool IsReady { get; private set; }
    public bool IsEnemySlot { get; private set; }
    public Vector2 EnergyCoreMaxSizeDelta { get; private set; }
    public int Cost { get; private set; }
    public int Level { get; private set; }
    public bool IsShowed { get; private set; }
    /// <summary>
    /// Whether the highlight pulse has been started since stamina last reached the cost.
    /// </summary>
    public bool IsShowPossibleEff { get; private set; }

	#endregion
}
#endregion
