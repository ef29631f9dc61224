/*
 * Plays a treasure-chest reveal: a Spine chest idles, jumps and opens, then pooled reward items
 * fly out into a centred row before the claim button fades in. Awake builds a fixed pool of reward
 * items once. AssignData must run before ShowDialog: it fills that pool from the given
 * descriptions, swaps the chest's skeleton and material, and clears _IsFinished. ShowDialog starts
 * the Show coroutine after the base show completes, and Show sets _IsFinished at its end. Only
 * after that does OnTouchEvent close the dialog; HideDialog fades the chest out and then runs both
 * its own callback and the one passed to AssignData.
 */
using System.Collections;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data for one reward; a default instance has null effect lists until Initialize is called.
/// </summary>
public struct UnlockTreasureItemsDescrition
{
    public Sprite ItemSprite;
    public int ItemAmount;
    public float SpriteWidth;
    public float SpriteHeight;
    public List<GameObject> BackEffectList;
    public List<GameObject> FrontEffectList;

    public void Initialize()
    {
        BackEffectList = new List<GameObject>();
        FrontEffectList = new List<GameObject>();
    }
}

public class UnlockTreasureItemDialog : IDialogGUIPanel
{
    [Header("Unlock treasure item prefab")]
    public UnlockTreasureItem ItemPrefab;

    [Header("Unlock treasure dialog")]
    public SkeletonGraphic TreasureSkeleton;
    public ParticleSystem TreasureDuskEffect;
    public RectTransform TouchArea;
    public Button BtnClaim;
    public Vector3 CenterRewardLocalPosition;
    public Vector3 OriginScale;

    /// <summary>
    /// Read once in Awake as the pool size; AssignData shows at most this many descriptions and
    /// leaves any beyond it undisplayed.
    /// </summary>
    public int REWARD_CACHE_SIZE = 5;

    /// <summary>
    /// Becomes true only at the end of Show, so touches during the reveal are ignored.
    /// </summary>
    private bool _IsFinished = false;
    private const string TREASURE_IDLE = "01_idle";
    private const string TREASURE_OPEN = "02_jump";
    private const string TREASURE_OPENING = "03_open";

    private UnlockTreasureItem[] _RewardItemList;
    /// <summary>
    /// Chooses in OnTouchEvent whether every dialog closes or only the top one.
    /// </summary>
    private bool _IsHideAll = false;
    private System.Action CloseDialogCallback;

    protected override void Awake()
    {
        base.Awake();
        // The pool is created once and reused by each AssignData call.
        _RewardItemList = new UnlockTreasureItem[REWARD_CACHE_SIZE];
        for (int i = 0; i < _RewardItemList.Length; ++i)
        {
            var rewardItem = Instantiate(ItemPrefab);
            rewardItem.C_RectTransform.SetParent(this.C_Transform, false);
            rewardItem.C_RectTransform.localPosition = CenterRewardLocalPosition;
            rewardItem.C_RectTransform.localScale = OriginScale;
            rewardItem.Hide();
            _RewardItemList[i] = rewardItem;
        }
        // Making the touch area the last sibling draws it above the reward items parented just
        // before it, so it is hit first by UI raycasts.
        TouchArea.SetAsLastSibling();
    }

    /// <summary>
    /// Expects [0] the description list, [1] the hide-all flag and [2] the close callback; [3]
    /// material and [4] skeleton-asset resource paths are read only when both are present.
    /// </summary>
    public override void AssignData(params object[] parameters)
    {
        // Removed before the skeleton is reinitialized and added back afterwards, so repeated
        // calls leave a single subscription.
        TreasureSkeleton.AnimationState.Complete -= OnAnimationEnd;
        TreasureSkeleton.color = Color.white;


        var itemDescriptionList = (List<UnlockTreasureItemsDescrition>)parameters[0];
        _IsHideAll = (bool)parameters[1];
        CloseDialogCallback = (System.Action)parameters[2];

        string treasureMaterial = string.Empty;
        string treasureSkeletonDataAsset = string.Empty;
        if (parameters.Length > 4)
        {
            treasureMaterial = (string)parameters[3];
            treasureSkeletonDataAsset = (string)parameters[4];
        }

        var rewardCount = _RewardItemList.Length;
        for (int i = 0; i < rewardCount; ++i)
        {
            var item = _RewardItemList[i];
            if (i < itemDescriptionList.Count)
            {
                item.AssignData(itemDescriptionList[i]);
                // Shown items start at zero scale on the chest. Show picks out shown items by
                // their CanvasGroup alpha, so Display and Hide decide which items join the reveal.
                item.C_RectTransform.localScale = PineUtil.VECTOR_3_ZERO;
                item.Display();
                item.C_RectTransform.localPosition = TreasureSkeleton.rectTransform.localPosition;
            }
            else
            {
                item.C_RectTransform.localPosition = CenterRewardLocalPosition;
                item.Hide();
            }
            // Fireworks are cleared on every pooled item so nothing from a previous showing stays
            // visible.
            item.DisplayFirework(false, ParticleSystemStopBehavior.StopEmittingAndClear);
        }

        // If either path is missing, both fall back to the defaults, so a custom material is never
        // paired with the default skeleton.
        if (string.IsNullOrEmpty(treasureSkeletonDataAsset) || string.IsNullOrEmpty(treasureMaterial))
        {
            treasureMaterial = GAME_PATH.DEFAULT_TREASURE_MATERIAL;
            treasureSkeletonDataAsset = GAME_PATH.DEFAULT_TREASURE_SKELETON_DATA_ASSET;
        }

        var material = Resources.Load<Material>(treasureMaterial);
        var skeletonDataAsset = Resources.Load<SkeletonDataAsset>(treasureSkeletonDataAsset);
        TreasureSkeleton.skeletonDataAsset = skeletonDataAsset;
        TreasureSkeleton.material = material;
        TreasureSkeleton.Initialize(true);
        TreasureSkeleton.AnimationState.Complete += OnAnimationEnd;
        TreasureSkeleton.AnimationState.SetAnimation(0, TREASURE_IDLE, true);
        TreasureSkeleton.color = Color.white;
        TreasureDuskEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

        // The button stays disabled and transparent until the end of Show.
        BtnClaim.interactable = false;
        BtnClaim.image.color = PineUtil.COLOR_ZERO_ALPHA;

        _IsFinished = false;
    }

    public override void ShowDialog(System.Action callback, bool isAnim = true)
    {
        // The reveal begins only after the base show has finished and the caller's callback has
        // run.
        base.ShowDialog(() =>
        {
            callback?.Invoke();
            StartCoroutine(Show());
        }, isAnim);
    }

    public override void HideDialog(System.Action callback, bool isAnim = true)
    {
        // Background effects are removed on every pooled item, hidden ones included.
        var cachedItemCount = _RewardItemList.Length;
        for (int i = 0; i < cachedItemCount; ++i)
        {
            _RewardItemList[i].DeleteBgEffect();
        }

        // A 0.1 s alpha fade of the chest; both callbacks wait for it to finish.
        LeanTween.value(TreasureSkeleton.gameObject, Color.white, PineUtil.COLOR_ZERO_ALPHA, 0.1f).setEase(LeanTweenType.linear).setOnUpdate((Color value) =>
        {
            TreasureSkeleton.color = value;
        }).setOnComplete(() => {
            callback?.Invoke();
            CloseDialogCallback?.Invoke();
        });
    }

    public void OnTouchEvent()
    {
        if (_IsFinished)
        {
            if (_IsHideAll)
                MenuController.Instance.MenuGUI.DialogPnl.HideAllDialog(null, true);
            else
                MenuController.Instance.MenuGUI.DialogPnl.HideDialog(null, true);
        }
    }

    /// <summary>
    /// Switches to the looping open animation once the one-shot jump finishes; completions of the
    /// other animations fall through unchanged.
    /// </summary>
    public void OnAnimationEnd(TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name.Equals(TREASURE_OPEN))
        {
            TreasureSkeleton.AnimationState.SetAnimation(0, TREASURE_OPENING, true);
        }
    }

    IEnumerator Show()
    {
        // Timeline: the chest idles 0.5 s, jumps, and the dust effect starts 0.6 s later.
        yield return new WaitForSeconds(0.5f);
        TreasureSkeleton.AnimationState.SetAnimation(0, TREASURE_OPEN, false);
        yield return new WaitForSeconds(0.6f);
        TreasureDuskEffect.Play(true);

        var itemCount = _RewardItemList.Length;

        int totalImages = 0;
        for (int i = 0; i < itemCount; ++i)
        {
            var item = _RewardItemList[i];
            if (item.CanvasGroup_GC.alpha > 0)
            {
                totalImages++;
            }
        }

        float animTime = 0.35f;
        float delayTime = 0.25f;
        float animTimePingPong = 0.2f;
        float offset = 200;
        // Centres the row on x = 0: with 3 items and offset 200, halfWidth is 200, so the items
        // land at -200, 0 and 200.
        float halfWidth = (totalImages - 1) * offset / 2f;

        int index = 0;
        var indices = new List<int>();
        for (int i = 0; i < totalImages; ++i)
        {
            indices.Add(i);
        }

        for (int i = 0; i < itemCount; ++i)
        {
            var item = _RewardItemList[i];
            if (item.CanvasGroup_GC.alpha > 0)
            {
                // Stagger uses the pool index. AssignData fills shown items from index 0 without
                // gaps, so this matches the row index. With 5 items the last starts after 1.0 s.
                float delay = delayTime * i;
                item.StopEffect(ParticleSystemStopBehavior.StopEmittingAndClear);
                if (!string.IsNullOrEmpty(item.NumberTxt.text))
                {
                    item.HideText();
                }
                float posX = index * offset - halfWidth;
                float posY = CenterRewardLocalPosition.y;
                item.TextCanvasGroup_GC.alpha = 0;
                var targetPosition = new Vector3(posX, posY, 0);
                // The item is passed as the tween parameter so each callback acts on its own item.
                // On arrival it fires fireworks and pulses to 1.5x and back, then plays its effect
                // and fades its text in over 0.2 s.
                LeanTween.move(item.C_RectTransform, targetPosition, animTime).setEase(LeanTweenType.linear).setDelay(delay).setOnComplete((object parameters) =>
                {
                    var rewardItem = (UnlockTreasureItem)parameters;
                    rewardItem.DisplayFirework(true, ParticleSystemStopBehavior.StopEmitting);
                    LeanTween.scale(rewardItem.C_RectTransform, OriginScale * 1.5f, animTimePingPong).setEase(LeanTweenType.linear).setLoopPingPong(1).setOnComplete(() =>
                    {
                        rewardItem.PlayEffect();
                        if (!string.IsNullOrEmpty(rewardItem.NumberTxt.text))
                        {
                            LeanTween.value(rewardItem.gameObject, 0, 1, 0.2f).setEase(LeanTweenType.linear).setOnUpdate((float passedValue) =>
                            {
                                rewardItem.TextCanvasGroup_GC.alpha = passedValue;
                            });
                        }
                    });
                }, item);

                // Runs alongside the move: it grows to 1.5x over 0.14 s, then shrinks back over
                // the next 0.14 s while it spins a full turn.
                LeanTween.scale(item.C_RectTransform, OriginScale * 1.5f, animTime * .4f).setEase(LeanTweenType.linear).setDelay(delay).setOnComplete(() =>
                {
                    LeanTween.scale(item.C_RectTransform, OriginScale, animTime * .4f).setEase(LeanTweenType.linear);
                });

                LeanTween.rotate(item.C_RectTransform, 360, animTime).setEase(LeanTweenType.linear).setDelay(delay);
                index++;
            }
        }

        // The last of 5 items finishes at about 1.0 + 0.35 + 0.4 + 0.2 = 1.95 s, just inside this
        // 2 s wait.
        yield return new WaitForSeconds(2);
        LeanTween.color(BtnClaim.image.rectTransform, Color.white, 0.2f).setEase(LeanTweenType.linear);
        yield return new WaitForSeconds(0.2f);
        // Enabling the button and setting _IsFinished come after the 0.2 s fade, so claiming is
        // possible only once the button is fully shown.
        BtnClaim.interactable = true;
        _IsFinished = true;
    }
}
