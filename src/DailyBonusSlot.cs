/*
 * Displays one day of the daily reward dialog. Initialize stores the parent controller and the
 * zero-based day index. AssignData counts the non-zero rewards for that day, picks an icon and
 * amount, and chooses between a plain icon and a level 1, 2 or 3 treasure chest with matching
 * spine asset paths and particle effects. It then sets the claim visuals from a state code. A
 * claim touch is forwarded to the parent with the day index. ShowEffect, StopEffect and
 * ShowGetRewardEffect drive the effects and animations, which are created lazily and reused across
 * AssignData calls.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class DailyBonusSlot : PineGameObject
{
    #region Members

    [Header("Daily Properties")]
    public Text DayNumberTxt;
    public Image IconBonusImg;
    public Text AmountBonusTxt;
    public Image AmountBonusBgImg;
    public Image TickyImg;
    public Button ClaimBtn;
    public CanvasGroup AmountCanvasGroup;

    public Color BgAlreadyClaimedColor;
    public Color AmountBgActiveColor;
    public Color AmountBgInActiveColor;

    [Header("Effect Particle")]
    public DailyBonusSlotEffect TreasureFrontEffectPrefab;
    public GameObject TreasureBackEffectPrefab;

    [Header("Floating Prefab")]
    public FloatingBoughtItem FloatingItemPrefab;


    /// <summary>
    /// Parent controller;
    /// </summary>
    public DailyRewardDialogController DailyDialogController { private set; get; }

    /// <summary>
    /// Day index;
    /// </summary>
    public int DayIndex { private set; get; }

    /// <summary>
    /// Path to spine material of the reward.
    /// </summary>
    public String TreasureSpineMaterialPath { private set; get; }

    /// <summary>
    /// Path to skeleton data asset of the reward.
    /// </summary>
    public String TreasureSpineSkeletonDataAssetPath { private set; get; }

    /// <summary>
    /// Set at the end of AssignData to the count of non-zero reward entries, plus one when a
    /// treasure is present.
    /// </summary>
    public int NumberReward { private set; get; }


    private DailyBonusSlotEffect _TreasureFrontEffect;
    private ParticleSystem _TreasureBackEffect;

    #endregion

    #region Implementation
    /// <summary>
    /// Initialize daily slot.
    /// </summary>
    public void Initialize(DailyRewardDialogController controller, int dayIndex)
    {
        DailyDialogController = controller;
        DayIndex = dayIndex;
    }

    /// <summary>
    /// Assign data.
    /// </summary>
    public void AssignData(DailyDayBonus dayBonus, int state)
    {
        // icon and amount end up as those of the last non-zero reward checked, in the order XP,
        // trophy, gem. amountRewards counts every non-zero entry.
        Sprite iconSprite = null;
        int amount = 0;
        int amountRewards = 0;
        //Check Xp
        int length = dayBonus.XpRewards.Length;
        for (int index = 0; index < length; index++)
        {
            if(dayBonus.XpRewards[index] > 0)
            {
                amountRewards++;
                amount = dayBonus.XpRewards[index];
                // The array index is cast to XP_TOME_BOOK, so XpRewards positions must line up
                // with that enum's values. TrophyRewards relies on the same match with
                // TROPHY_TOME_BOOK below.
                iconSprite = MenuController.Instance.Resource_GC.GetXpTomeBookSprite((XP_TOME_BOOK)index);
            }
        }
        //Check Trophy
        length = dayBonus.TrophyRewards.Length;
        for (int index = 0; index < length; index++)
        {
            if (dayBonus.TrophyRewards[index] > 0)
            {
                amountRewards++;
                amount = dayBonus.TrophyRewards[index];
                iconSprite = MenuController.Instance.Resource_GC.GetTrophyTomeBookSprite((TROPHY_TOME_BOOK)index);
            }
        }
        //Check Gem
        if(dayBonus.GemRewards > 0)
        {
            amountRewards++;
            amount = dayBonus.GemRewards;
            iconSprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.PREMIUM_GEMS_1);
        }

        // A chest is shown when a treasure is present or more than one reward exists, and amount
        // is zeroed so no number appears. For example, 50 XP plus 10 gems with no treasure gives
        // amountRewards 2 and, if this is not the last day, a level 1 chest.
        if (dayBonus.TreasureRewards > 0 || amountRewards > 1)
        {
            if (dayBonus.TreasureRewards > 0) amountRewards++;
            amount = 0;
            if(DayIndex + 1 == DesignHelper.GetDesignDailyVipLength(PlayerData.Instance.PlayerDataFile.DailyCurrentVip))
            {
                // The last day of the current VIP daily length always gets the level 3 chest,
                // whatever the count, together with both back and front effects.
                iconSprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.DAILY_TREASURE_LV_3);
                //Init components
                TreasureSpineMaterialPath = GAME_PATH.DAILY_TREASURE_LV3_MATERIAL;
                TreasureSpineSkeletonDataAssetPath = GAME_PATH.DAILY_TREASURE_LV3_SKELETON_DATA_ASSET;
                //Treasure back effect
                CreateTreasureBackEffect();
                //Treasure front effect
                CreateTreasureFrontEffect();
            }
            else if(amountRewards <= 2)
            {
                // Two or fewer rewards, the treasure included, give a level 1 chest whose front
                // effect has no glow. A treasure-only day counts as 1.
                iconSprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.DAILY_TREASURE_LV_1);
                //Init components
                TreasureSpineMaterialPath = GAME_PATH.DAILY_TREASURE_LV1_MATERIAL;
                TreasureSpineSkeletonDataAssetPath = GAME_PATH.DAILY_TREASURE_LV1_SKELETON_DATA_ASSET;
                //Treasure front effect
                CreateTreasureFrontEffect();
                _TreasureFrontEffect.IsGlowEffectAvailable = false;
            }
            else if (amountRewards > 2)
            {
                // Three or more rewards give a level 2 chest with the full front effect.
                iconSprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.DAILY_TREASURE_LV_2);
                //Init components
                TreasureSpineMaterialPath = GAME_PATH.DAILY_TREASURE_LV2_MATERIAL;
                TreasureSpineSkeletonDataAssetPath = GAME_PATH.DAILY_TREASURE_LV2_SKELETON_DATA_ASSET;
                //Treasure front effect
                CreateTreasureFrontEffect();
            }
        }
        else if (dayBonus.GemRewards > 0)
        {
            // A lone gem reward keeps the gem icon and gets a front effect without flying dust,
            // scaled to 0.7.
            CreateTreasureFrontEffect();
            _TreasureFrontEffect.IsFlyingDuskAvailable = false;
            _TreasureFrontEffect.C_RectTransform.localScale = PineUtil.VECTOR_3_ONE * 0.7f;
        }
        else
        {
            
            // A lone XP or trophy reward shrinks the icon to 0.7. If there is no reward at all,
            // the icon sprite stays null.
            for (int index = 0, length1 = dayBonus.XpRewards.Length; index < length1; index++)
            {
                if(dayBonus.XpRewards[index] > 0)
                {
                    IconBonusImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE * 0.7f;
                    break;
                }
            }
            for (int index = 0, length1 = dayBonus.TrophyRewards.Length; index < length1; index++)
            {
                if(dayBonus.TrophyRewards[index] > 0)
                {
                    IconBonusImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE * 0.7f;
                    break;
                }
            }
        }
        // Shown to players as one-based.
        DayNumberTxt.text = (DayIndex + 1).ToString();
        IconBonusImg.sprite = iconSprite;
        IconBonusImg.SetNativeSize();
        // When amount is 0 (any chest, or no reward), the amount text and its background go fully
        // transparent. UnlockSlot later reads that background alpha.
        if(amount > 0)
        {
            AmountBonusTxt.text = amount.ToString();
            AmountBonusTxt.color = Color.white;
            AmountBonusBgImg.color = AmountBgActiveColor;
        }
        else
        {
            AmountBonusTxt.text = string.Empty;
            AmountBonusTxt.color = PineUtil.COLOR_ZERO_ALPHA;
            AmountBonusBgImg.color = PineUtil.COLOR_ZERO_ALPHA;
        }

        //Claim or not claim
        if(state == 0)
        {
            // State 0 means claimable: the button is visible and interactable, and the tick is
            // hidden.
            Color btnColor = Color.white;
            btnColor.a = 1f;
            ClaimBtn.interactable = true;
            ClaimBtn.image.color = btnColor;
            TickyImg.color = PineUtil.COLOR_ZERO_ALPHA;
            if(amount > 0)
            {
                AmountBonusBgImg.color = AmountBgActiveColor;
                AmountCanvasGroup.alpha = 1f;
            }
        }
        else if(state == -1)
        {
            // State -1 means already claimed: the button is hidden, the tick is shown, and the
            // amount is faded out.
            ClaimBtn.interactable = false;
            ClaimBtn.image.color = PineUtil.COLOR_ZERO_ALPHA;
            TickyImg.color = Color.white;
            if (amount > 0)
            {
                AmountBonusBgImg.color = AmountBgActiveColor;
                AmountCanvasGroup.alpha = 0f;
            }
        }
        else if (state == 1)
        {
            // State 1 means not yet available: the button and tick are hidden, and the amount uses
            // the inactive background. Any other state value leaves the claim visuals as they
            // were.
            Color btnColor = Color.white;
            ClaimBtn.interactable = false;
            ClaimBtn.image.color = PineUtil.COLOR_ZERO_ALPHA;
            TickyImg.color = PineUtil.COLOR_ZERO_ALPHA;
            if(amount > 0)
            {
                AmountBonusBgImg.color = AmountBgInActiveColor;
                AmountCanvasGroup.alpha = 1f;
            }
        }
        NumberReward = amountRewards;
    }

    /// <summary>
    /// Unlock the slot.
    /// </summary>
    public void UnlockSlot()
    {
        // Makes a slot claimable. The background alpha tells whether an amount is shown, because
        // AssignData sets it to zero alpha when the amount is 0.
        Color btnColor = Color.white;
        ClaimBtn.interactable = true;
        ClaimBtn.image.color = Color.white;
        TickyImg.color = PineUtil.COLOR_ZERO_ALPHA;
        if (AmountBonusBgImg.color.a > 0)
        {
            AmountBonusBgImg.color = AmountBgActiveColor;
            AmountCanvasGroup.alpha = 1f;
        }
    }

    /// <summary>
    /// Stop show effect.
    /// </summary>
    public void StopEffect()
    {
        // Both checks are needed because a slot may have no front effect, no back effect, or
        // neither.
        if (_TreasureFrontEffect != null)
        {
            _TreasureFrontEffect.Stop();
        }
        if (_TreasureBackEffect != null)
        {
            _TreasureBackEffect.Stop(true);
        }
    }

    /// <summary>
    /// Play show effect.
    /// </summary>
    public void ShowEffect()
    {
        if (_TreasureFrontEffect != null)
        {
            _TreasureFrontEffect.Play();
        }
        if (_TreasureBackEffect != null)
        {
            // Simulate(0) resets the particles to their start so that Play restarts the effect
            // from the beginning.
            _TreasureBackEffect.Simulate(0);
            _TreasureBackEffect.Play();
        }
    }

    /// <summary>
    /// Gets the front effect.
    /// </summary>
    /// <returns>The front effect.</returns>
    public ParticleSystem[] GetFrontEffect()
    {
        // Requires AssignData to have created the front effect, which happens for chest and
        // lone-gem slots. Otherwise _TreasureFrontEffect is null.
        return _TreasureFrontEffect.GetEffects();
    }

    /// <summary>
    /// Gets the back effect.
    /// </summary>
    /// <returns>The back effect.</returns>
    public ParticleSystem GetBackEffect()
    {
        // Returns null unless this is the last-day chest.
        return _TreasureBackEffect;
    }

    public void OnClaimTouch()
    {
        // What a claim actually does is decided by the parent controller.
        DailyDialogController.OnClaimCallback(DayIndex);
    }

    /// <summary>
    /// Show claim effect.
    /// </summary>
    public void ShowGetRewardEffect(Action callback = null)
    {
        FloatingBoughtItem item = Instantiate(FloatingItemPrefab);
        item.AssignData(IconBonusImg.sprite, 0, IconBonusImg.rectTransform);
        item.StartAnimation();
        // The tick animation runs alongside the floating icon, and the callback is passed through
        // to it.
        ShowGetRewardTicky(callback);
        
    }

    public void ShowGetRewardTicky(Action callback = null)
    {
        // The amount and the claim button fade over 0.2 s. The tick then fades in over 0.3 s while
        // shrinking from 1.3 to 1. The callback fires when the button fade completes, not after
        // the tick animation.
        Single ani1 = 0.2f;
        Single ani2 = 0.3f;
        //Hide amount
        LeanTween.value(AmountCanvasGroup.gameObject, 1f, 0f, ani1).setEase(LeanTweenType.linear).setOnUpdate((Single value) =>
        {
            AmountCanvasGroup.alpha = value;
        });
        LeanTween.color(ClaimBtn.image.rectTransform, PineUtil.COLOR_ZERO_ALPHA, ani1).setEase(LeanTweenType.linear).setOnComplete(() =>
        {
            TickyImg.rectTransform.localScale = PineUtil.VECTOR_3_ONE * 1.3f;
            TickyImg.color = PineUtil.COLOR_ZERO_ALPHA;
            LeanTween.color(TickyImg.rectTransform, Color.white, ani2).setEase(LeanTweenType.linear);
            LeanTween.scale(TickyImg.rectTransform, PineUtil.VECTOR_3_ONE, ani2).setEase(LeanTweenType.linear);

            ClaimBtn.image.color = PineUtil.COLOR_ZERO_ALPHA;
            ClaimBtn.interactable = false;
            if (callback != null)
            {
                callback();
            }
        });
    }

    /// <summary>
    /// Create instance of treasure front effect.
    /// </summary>
    private void CreateTreasureFrontEffect()
    {
        // Created only once. Later calls reuse the instance, so flags and scale set on it persist
        // across AssignData calls.
        if(_TreasureFrontEffect == null)
        {
            _TreasureFrontEffect = Instantiate(TreasureFrontEffectPrefab);
            _TreasureFrontEffect.C_RectTransform.SetParent(IconBonusImg.rectTransform, false);
            _TreasureFrontEffect.C_RectTransform.localPosition = PineUtil.VECTOR_3_ZERO;
        }
    }

    /// <summary>
    /// Create instance of treasure back effect.
    /// </summary>
    private void CreateTreasureBackEffect()
    {
        if(_TreasureBackEffect == null)
        {
            RectTransform backRect = Instantiate(TreasureBackEffectPrefab).GetComponent<RectTransform>();
            // The back effect is parented to the slot rather than the icon so it can sit as the
            // icon's sibling at the icon's position.
            backRect.SetParent(C_RectTransform, false);
            backRect.localPosition = IconBonusImg.rectTransform.localPosition;
            // One sibling index below the icon, so the back effect is drawn behind it.
            backRect.SetSiblingIndex(IconBonusImg.rectTransform.GetSiblingIndex() - 1);
            backRect.localScale = PineUtil.VECTOR_3_ONE * 1.25f;
            _TreasureBackEffect = backRect.GetComponent<ParticleSystem>();
        }
    }

    #endregion
}
