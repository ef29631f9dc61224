/*
 * Runs a review scene in which the UnitSummon skeleton, skinned from the base SoldierRace and
 * SoldierClass, is shown with a set of minion skeletons and training dummies. When an
 * attack-review animation raises a "summon_key" event, a coroutine raises the minions, makes them
 * visible and waits out SummonDuration. It then sends each minion toward the dummies to attack.
 * SetupAllReviewProperties sorts the panel's SkeletonGraphics and land images into the lists that
 * DisplayReview fades and the other methods iterate, so it must run before them. The minion stats
 * come from MinionDesignData, which Initialize fetches before the base initialization runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using UnityEngine.UI;

public class ClipSpineSummonReviewController : ClipSpineReviewController
{
    [Header("Summon Parameters")]
    public SkeletonGraphic UnitSummonSkeleton;
    /// <summary>
    /// Seconds from the summon event until the minions start moving. The first 0.2 s pass before
    /// they are made opaque, and the rest pass before the move phase.
    /// </summary>
    public float SummonDuration;
    /// <summary>
    /// Race and class of the units in UnitSpineList. Both select the level-1 design data in
    /// Initialize and the minion spine assets loaded in ChangeSkinCoroutine.
    /// </summary>
    public SOLDIER_RACE MinionRace;
    public SOLDIER_CLASS MinionClass;

    /// <summary>
    /// Wraps UnitSummonSkeleton. It is kept out of UnitSpineList by name and fades together with
    /// the dummies.
    /// </summary>
    public ReviewSkeleton UnitSummon { get; private set; }
    /// <summary>
    /// Level-1 design data of the minion. Its Speed sets how fast every minion walks in
    /// PlayDontResetReview.
    /// </summary>
    public Ser_Soldier MinionDesignData { get; private set; }

    // Summon unit
    private Coroutine _SummonUnitReviewCoroutine;

    public override void Initialize()
    {
        // Get MinionDesignData
        MinionDesignData = DesignHelper.GetDesignSoldierData(MinionRace, MinionClass, 1);

        base.Initialize();
    }

    public override void StartReview(System.Action callback = null, bool isHaveLand = true)
    {
        DisplayReview(true, () =>
        {
            // Runs only after the fade-in tween finishes. Setting track 0 replaces whatever
            // UnitSummon was playing, and false plays REVIEW once instead of looping.
            UnitSummon.SkeGraphic.AnimationState.SetAnimation(0, SOLDIER_ANIMATION_NAME.REVIEW, false);
            if (callback != null)
                callback();
        }, isAnim: true, isHaveLandImg: isHaveLand);
    }

    /// <summary>
    /// Rebuilds all three lists from scratch, so calling it again drops earlier entries rather than
    /// adding duplicates.
    /// </summary>
    protected override void SetupAllReviewProperties()
    {
        // Get unit's spines component
        UnitSpineList = new List<ReviewSkeleton>();

        // Get dummies spines
        DummySpineList = new List<ReviewSkeleton>();

        // Get lands images
        ImageList = new List<Image>();

        // Setup UnitSummon
        UnitSummon = new ReviewSkeleton(UnitSummonSkeleton, this);

        // GetComponentsInChildren skips inactive children by default, so disabled skeletons under
        // ParentPnl are not collected.
        SkeletonGraphic[] skeletonGraphics = ParentPnl.GetComponentsInChildren<SkeletonGraphic>();
        int totalSkeletonGraphics = skeletonGraphics.Length;
        for (int i = 0; i < totalSkeletonGraphics; ++i)
        {
            SkeletonGraphic skeletonGraphic = skeletonGraphics[i];
            // A REVIEW_UNIT graphic becomes a minion unless its GameObject name equals
            // UnitSummonSkeleton's, which keeps the summoner out of UnitSpineList. Matching is by
            // name, so any other unit graphic with that name is excluded as well.
            if (skeletonGraphic.CompareTag(GAME_TAG.REVIEW_UNIT) && !skeletonGraphic.name.Equals(UnitSummon.SkeGraphic.gameObject.name))
            {
                var reviewSkeletonModel = new ReviewSkeleton(skeletonGraphic, this);
                UnitSpineList.Add(reviewSkeletonModel);

            }
            else if (skeletonGraphic.CompareTag(GAME_TAG.REVIEW_DUMMY))
            {
                var dummySkeletonModel = new ReviewSkeleton(skeletonGraphic, this);
                DummySpineList.Add(dummySkeletonModel);
            }
        }

        Image[] landImages = ParentPnl.GetComponentsInChildren<Image>();
        // The counter is reused for the image count. Only images tagged REVIEW_LAND are kept for
        // fading.
        totalSkeletonGraphics = landImages.Length;
        for (int i = 0; i < totalSkeletonGraphics; ++i)
        {
            Image image = landImages[i];
            if (image.CompareTag(GAME_TAG.REVIEW_LAND))
            {
                ImageList.Add(image);
            }
        }
    }

    public override void AnimationState_Event(ReviewSkeleton reviewSkeleton, Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.AnimationState_Event(reviewSkeleton, trackEntry, e);

        // The base handler runs first. After it, only events from the
        // _UNIT_ANIMATION_ATTACK_REVIEW animation, whichever review skeleton plays it, can start
        // the summon. The coroutine handle is stored so that ChangeSkin can stop it.
        if (trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW))
        {
            // Summon Unit
            if (e.data.name.Equals("summon_key"))
            {
                // Summon unit
                _SummonUnitReviewCoroutine = StartCoroutine(PlaySummonedUnitReview());
            }
        }
    }

    /// <summary>
    /// Fades dummies, UnitSummon and, optionally, the land images. When showing, minions are left
    /// out, so they keep their current color until PlaySummonedUnitReview turns them opaque after
    /// the summon event. They fade only when hiding.
    /// </summary>
    protected override void DisplayReview(bool isDisplay, System.Action callback, bool isAnim = true, bool isHaveLandImg = true)
    {
        // Color.white * 0 is fully transparent black. The animated path uses only its alpha and
        // rebuilds white with that alpha.
        Color startColor = Color.white * 0;
        Color endColor = Color.white;
        if (!isDisplay)
        {
            startColor = Color.white;
            endColor = Color.white * 0;
        }
        // Cancels a running fade so that two tweens never write the same colors. A new fade always
        // starts from the fixed start color, not from the current one.
        if (_DisplayLeanTween != null && LeanTween.isTweening(_DisplayLeanTween.uniqueId))
        {
            LeanTween.cancel(_DisplayLeanTween.uniqueId);
        }

        if (isAnim)
        {
            // Showing waits 0.35 s before the 0.25 s fade and hiding waits 0.25 s. A show
            // therefore finishes 0.6 s after the call and a hide 0.5 s after it.
            float delayTime = (isDisplay) ? 0.35f : 0.25f;
            _DisplayLeanTween = LeanTween.value(ParentPnl.gameObject, startColor, endColor, 0.25f)
                .setEase(LeanTweenType.linear)
                .setDelay(delayTime)
                .setOnUpdate((Color color) =>
                {
                    // Only the alpha is taken from the tweened color. RGB stays white, so the
                    // graphics are never darkened toward black mid-fade.
                    Color color2 = Color.white;
                    color2.a = color.a;

                    int totalDummies = DummySpineList.Count;
                    for (int i = 0; i < totalDummies; ++i)
                    {
                        DummySpineList[i].SkeGraphic.color = color2;
                    }

                    // SummonUnit
                    UnitSummon.SkeGraphic.color = color2;

                    if (!isDisplay)
                    {
                        int totalAlies = UnitSpineList.Count;
                        for (int i = 0; i < totalAlies; ++i)
                        {
                            UnitSpineList[i].SkeGraphic.color = color2;
                        }
                    }

                    if (isHaveLandImg)
                    {
                        int totalLandImages = ImageList.Count;
                        for (int i = 0; i < totalLandImages; ++i)
                        {
                            ImageList[i].color = color2;
                        }
                    }

                    
                })
                .setOnComplete(() =>
                {
                    if (callback != null)
                        callback();
                });
        }
        else
        {
            // Without animation every list, including the minions, jumps straight to endColor in
            // the same call.
            int totalDummies = DummySpineList.Count;
            for (int i = 0; i < totalDummies; ++i)
            {
                DummySpineList[i].SkeGraphic.color = endColor;
            }

            // SummonUnit
            UnitSummon.SkeGraphic.color = endColor;

            int totalAlies = UnitSpineList.Count;
            for (int i = 0; i < totalAlies; ++i)
            {
                UnitSpineList[i].SkeGraphic.color = endColor;
            }

            if (isHaveLandImg)
            {
                int totalLandImages = ImageList.Count;
                for (int i = 0; i < totalLandImages; ++i)
                {
                    ImageList[i].color = endColor;
                }

                if (callback != null)
                    callback();
            }
        }
    }

    private IEnumerator PlaySummonedUnitReview()
    {
        int totalUnits = UnitSpineList.Count;
        for (int i = 0; i < totalUnits; ++i)
        {
            var unitSkeletonTarger = UnitSpineList[i];
            SetPlayUnitAnimation(unitSkeletonTarger, SOLDIER_ANIMATION_NAME.RAISE, false);
        }

        // RAISE starts on every minion first, and the minions become opaque 0.2 s into that
        // animation.
        yield return new WaitForSeconds(0.2f);
        
        for (int i = 0; i < totalUnits; ++i)
        {
            var unitSkeletonTarger = UnitSpineList[i];
            unitSkeletonTarger.SkeGraphic.color = Color.white;
        }

        // Together with the 0.2 s above, the total wait equals SummonDuration. For example, 1.5
        // gives 0.2 + 1.3 before the move phase begins.
        yield return new WaitForSeconds(SummonDuration - 0.2f);

        // After summon completed
        PlayDontResetReview();

        yield break;
    }

    protected override void PlayDontResetReview()
    {
        // Loop to move unit 
        int totalUnits = UnitSpineList.Count;
        for (int i = 0; i < totalUnits; ++i)
        {
            var unitSkeletonTarger = UnitSpineList[i];
            Vector3 pos = _DummyCloserPosition;
            // DesignData.Range is scaled by 100 before it is compared with horizontal distances
            // between rectTransform positions.
            float range = DesignData.Range * 100;

            // Move units
            if (range < Mathf.Abs(pos.x - unitSkeletonTarger.SkeGraphic.rectTransform.position.x))
            {
                pos.x -= range;
                pos.y = unitSkeletonTarger.SkeGraphic.rectTransform.position.y;

                // Setup unit animation
                SetPlayUnitAnimation(unitSkeletonTarger, _UNIT_ANIMATION_RUN, true);
            }
            else
            {
                pos = unitSkeletonTarger.SkeGraphic.rectTransform.position;
            }

            // Dettect target
            if (!IsAOEDamage)
            {
                // Without AOE damage, each minion is paired with the dummy index returned by
                // SeekingAttackDummy(i), and both sides store each other's index. A result of -1
                // leaves both unpaired.
                int dummyIndex = SeekingAttackDummy(i);
                if (dummyIndex > -1)
                {
                    var dummySkeletonTarget = DummySpineList[dummyIndex];
                    dummySkeletonTarget.SetTargetID(i);
                    UnitSpineList[i].SetTargetID(dummyIndex);
                }
            }

            // Duration is distance divided by MinionDesignData.Speed * 100, which keeps the
            // walking speed constant. For example, 500 units at Speed 2 take 2.5 s, and a minion
            // that stays put attacks at once. The skeleton is passed as the completion parameter
            // and cast back, so each callback plays the attack on its own minion.
            LeanTween.move(unitSkeletonTarger.SkeGraphic.gameObject, pos, (pos - unitSkeletonTarger.SkeGraphic.rectTransform.position).magnitude / (MinionDesignData.Speed * 100)).setEase(LeanTweenType.linear).setOnComplete((object param) =>
            {
                var skeletonTarget = (ReviewSkeleton)param;
                SetPlayUnitAnimation(skeletonTarget, _UNIT_ANIMATION_ATTACK_REVIEW, false);
            }, unitSkeletonTarger);
        }



        // Start review animations
        _ReviewCoroutine = StartCoroutine(PlayReviewDontResetCoroutine());
    }

    public override void ChangeSkin(SOLDIER_SKIN_TYPE skinType, bool isAnim)
    {
        if (SoldierSkinType != skinType)
        {
            // Only a real skin change stops a pending summon sequence and clears its handle, and
            // this happens before the base class applies the new skin.
            if (_SummonUnitReviewCoroutine != null)
            {
                StopCoroutine(_SummonUnitReviewCoroutine);
                _SummonUnitReviewCoroutine = null;
            }
        }
        base.ChangeSkin(skinType, isAnim);
    }

    /// <summary>
    /// Loads the minion assets for MinionRace and MinionClass, then UnitSummon's for SoldierRace
    /// and SoldierClass, both in the current SoldierSkinType, polling every 0.05 s. It applies the
    /// first pair to every minion and the second to UnitSummon.
    /// </summary>
    protected override IEnumerator ChangeSkinCoroutine()
    {
        var wait = new WaitForSeconds(0.05f);
        string skeletonDataAssetPath = string.Empty;
        string skeletonMaterialPath = string.Empty;
        MenuController.Instance.Resource_GC.GetSoldierSpineDataAssets(MinionRace, MinionClass, false, SoldierSkinType, ref skeletonDataAssetPath, ref skeletonMaterialPath);

        // List of review skeletons
        ResourceRequest skeletonDataRequest = Resources.LoadAsync<SkeletonDataAsset>(skeletonDataAssetPath);
        ResourceRequest skeletonMaterialRequest = Resources.LoadAsync<Material>(skeletonMaterialPath);
        while (!skeletonDataRequest.isDone && !skeletonMaterialRequest.isDone)
        {
            yield return wait;
        }

        SkeletonDataAsset skeletonDataAsset = skeletonDataRequest.asset as SkeletonDataAsset;
        Material skeletonMaterial = skeletonMaterialRequest.asset as Material;

        // Summoned
        string summonSkeletonDataAssetPath = string.Empty;
        string summonSkeletonMaterialPath = string.Empty;
        MenuController.Instance.Resource_GC.GetSoldierSpineDataAssets(SoldierRace, SoldierClass, false, SoldierSkinType, ref summonSkeletonDataAssetPath, ref summonSkeletonMaterialPath);


        // List of review skeletons
        ResourceRequest summonSkeDataRequest = Resources.LoadAsync<SkeletonDataAsset>(summonSkeletonDataAssetPath);
        ResourceRequest summonSkeMaterialRequest = Resources.LoadAsync<Material>(summonSkeletonMaterialPath);
        while (!summonSkeDataRequest.isDone && !summonSkeMaterialRequest.isDone)
        {
            yield return wait;
        }

        SkeletonDataAsset summonSkeletonDataAsset = summonSkeDataRequest.asset as SkeletonDataAsset;
        Material summonSkeletonMaterial = summonSkeMaterialRequest.asset as Material;

        int totalReviewSkeletons = UnitSpineList.Count;
        for (int i = 0; i < totalReviewSkeletons; ++i)
        {
            // Change skin
            UnitSpineList[i].ChangeSkin(skeletonDataAsset, skeletonMaterial);
        }

        // Change skin
        UnitSummon.ChangeSkin(summonSkeletonDataAsset, summonSkeletonMaterial);

        yield return null;
    }

}
