/*
 * Runs a looping preview in a UI panel where Spine soldier skeletons move up to dummy skeletons
 * and attack them. Initialize gathers tagged SkeletonGraphic children into unit and dummy lists,
 * caches their start positions and picks the x position units advance to. StartReview fades the
 * panel in and then runs one of two cycles. In the reset cycle, once every attack and a dummy's
 * hit reaction finish, the panel fades out, positions reset and the review starts again; in the
 * no-reset cycle units stay where they stopped and attack forever. ReviewSkeleton routes each
 * skeleton's Spine Event and End callbacks back to the controller, which counts finished attacks
 * and plays hit reactions.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine;
using System;
using System.Collections;
using System.Collections.Generic;
using Spine.Unity;

public class ClipSpineReviewController : PineGameObject
{
    [Header("Parent Pnl")]
    public RectTransform ParentPnl;

    [Header("Soldier kind (Must be Pre define)")]
    public SOLDIER_RACE SoldierRace;
    public SOLDIER_CLASS SoldierClass;
    public SOLDIER_SKIN_TYPE SoldierSkinType;

    [Header("If True This Review dont Reset to init State")]
    public bool IsPlayDontResetAnim;

    [Header("If True This Unit can Attack All Dummies")]
    public bool IsAOEDamage;

    /// <summary>
    /// Start positions, matched by index to UnitSpineList and DummySpineList; ResetReview moves
    /// each skeleton back to the entry with its own index.
    /// </summary>
    protected List<Vector3> _UnitPositionList;
    protected List<Vector3> _DummyPositionList;

    protected Coroutine _ReviewCoroutine;
    protected LTDescr _DisplayLeanTween;

    /// <summary>
    /// X position units advance toward before attacking; PlayReviewCoroutine and
    /// PlayDontResetReview stop each unit the design range short of it.
    /// </summary>
    protected Vector3 _DummyCloserPosition;

    /// <summary>
    /// Number of units whose attack entry has ended after a full play this round; a round is over
    /// when it reaches UnitSpineList.Count.
    /// </summary>
    protected int _NumberUnitDoneAnim;
    /// <summary>
    /// Set when any dummy finishes its injured animation; cleared whenever SetPlayDummyAnimation
    /// actually restarts a dummy.
    /// </summary>
    protected bool _IsDummyAnimationComplete;

    protected string _UNIT_ANIMATION_STAND;
    protected string _UNIT_ANIMATION_RUN;
    protected string _UNIT_ANIMATION_ATTACK_REVIEW;

    protected Coroutine ChangeSkinReviewCoroutine;



    #region Public Methods
    public List<ReviewSkeleton> UnitSpineList { get; protected set; }
    public List<ReviewSkeleton> DummySpineList { get; protected set; }
    public List<Image> ImageList { get; protected set; }
    public Ser_Soldier DesignData { get; protected set; }




    /// <summary>
    /// Order matters: animation names and the lists must exist before positions are cached, and
    /// ResetReview needs both the cached positions and the animation names. The final call hides
    /// every skeleton and land image at once, with no fade.
    /// </summary>
    public virtual void Initialize()
    {
        // Design data is always read at level 1; its Range and Speed set how far units walk and
        // how fast.
        DesignData = DesignHelper.GetDesignSoldierData(SoldierRace, SoldierClass, 1);

        InitAnimationName();
        _NumberUnitDoneAnim = 0;
        _IsDummyAnimationComplete = false;

        SetupAllReviewProperties();
        CacheOriginPosition();
        FindDummyCloserPosition();

        ResetReview();
        DisplayReview(false, null, false);
    }


    public virtual void InitAnimationName()
    {
        _UNIT_ANIMATION_ATTACK_REVIEW = SOLDIER_ANIMATION_NAME.REVIEW;
        _UNIT_ANIMATION_STAND = SOLDIER_ANIMATION_NAME.STAND;
        _UNIT_ANIMATION_RUN = SOLDIER_ANIMATION_NAME.RUN;
    }


    /// <summary>
    /// Fades in first and starts the cycle only when the fade completes, so the callback runs after
    /// the cycle has begun. Passing isHaveLand false leaves the land images at their current alpha,
    /// which the reset loop uses to keep the ground visible between rounds.
    /// </summary>
    public virtual void StartReview(Action callback = null, bool isHaveLand = true)
    {
        DisplayReview(true, delegate () {
            if (IsPlayDontResetAnim)
            {
                PlayDontResetReview();
            }
            else
            {
                _ReviewCoroutine = StartCoroutine(PlayReviewCoroutine());
            }

            if (callback != null) callback();
        }, true, isHaveLand);
    }


    /// <summary>
    /// Does nothing until a cycle coroutine has been started. In no-reset mode _ReviewCoroutine
    /// holds PlayReviewDontResetCoroutine, so that loop is the one stopped here. The fade out
    /// includes the land images.
    /// </summary>
    public virtual void StopReview(Action callback = null)
    {
        if (_ReviewCoroutine != null)
        {
            StopCoroutine(_ReviewCoroutine);
            DisplayReview(false, delegate () {
                if (callback != null) callback();
            });
        }
    }


    /// <summary>
    /// Empties both lists after releasing each wrapper's references, so any later call that indexes
    /// the lists sees them empty.
    /// </summary>
    public virtual void DestroyClip()
    {
        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            UnitSpineList[i].Destroy();
        }
        UnitSpineList.Clear();

        length = DummySpineList.Count;
        for (int i = 0; i < length; i++)
        {
            DummySpineList[i].Destroy();
        }
        DummySpineList.Clear();
    }



    /// <summary>
    /// Acts only when the skin actually changes. With isAnim the panel fades out, is reset, starts
    /// loading the new assets and fades back in through StartReview; without it only the skeleton
    /// assets are swapped in place.
    /// </summary>
    public virtual void ChangeSkin(SOLDIER_SKIN_TYPE skinType, bool isAnim)
    {
        if (SoldierSkinType != skinType)
        {
            SoldierSkinType = skinType;

            int length = UnitSpineList.Count;
            for (int i = 0; i < length; i++)
            {
                ReviewSkeleton unitReview = UnitSpineList[i];
                if (LeanTween.isTweening(unitReview.SkeGraphic.gameObject))
                {
                    LeanTween.cancel(unitReview.SkeGraphic.gameObject);
                }
            }

            // Stopping the running cycle and any pending skin load first keeps an older load from
            // applying a stale skin after this one.
            if (_ReviewCoroutine != null) StopCoroutine(_ReviewCoroutine);
            if (ChangeSkinReviewCoroutine != null)
            {
                StopCoroutine(ChangeSkinReviewCoroutine);
                ChangeSkinReviewCoroutine = null;
            }

            if (isAnim)
            {
                DisplayReview(false, delegate ()
                {
                    ResetReview();
                    ChangeSkinReviewCoroutine = StartCoroutine(ChangeSkinCoroutine());
                    StartReview();
                }, true);
            }
            else
            {
                ChangeSkinReviewCoroutine = StartCoroutine(ChangeSkinCoroutine());
            }
        }
    }

    /// <summary>
    /// Both assets load at the same time and are polled every 0.05 seconds until each request is
    /// done; only then is every unit skeleton rebuilt and set to a single play of the stand
    /// animation.
    /// </summary>
    protected virtual IEnumerator ChangeSkinCoroutine()
    {
        string skeletonDataAssetPath = string.Empty;
        string skeletonMaterialPath = string.Empty;
        // The resource manager fills both paths through the ref arguments for the current race,
        // class and skin.
        MenuController.Instance.Resource_GC.GetSoldierSpineDataAssets(SoldierRace, SoldierClass, false, SoldierSkinType,
            ref skeletonDataAssetPath, ref skeletonMaterialPath);

        ResourceRequest skeDataAssetRequest = Resources.LoadAsync<SkeletonDataAsset>(skeletonDataAssetPath);
        ResourceRequest skeMaterialRequest = Resources.LoadAsync<Material>(skeletonMaterialPath);
        WaitForSeconds wait = new WaitForSeconds(0.05f);
        while (!skeDataAssetRequest.isDone || !skeMaterialRequest.isDone)
        {
            yield return wait;
        }

        SkeletonDataAsset skeletonDataAsset = skeDataAssetRequest.asset as SkeletonDataAsset;
        Material skeletonMaterial = skeMaterialRequest.asset as Material;

        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            UnitSpineList[i].ChangeSkin(skeletonDataAsset, skeletonMaterial);
            UnitSpineList[i].SkeGraphic.AnimationState.SetAnimation(0, _UNIT_ANIMATION_STAND, false);
        }

        yield return null;
    }


   


    #endregion



    #region Protected Methods

    /// <summary>
    /// Puts the review back at its starting state: counters cleared, units at their cached
    /// positions looping stand, dummies at theirs. Dummies still playing injured keep it, because
    /// SetPlayDummyAnimation skips them.
    /// </summary>
    protected virtual void ResetReview()
    {
        _NumberUnitDoneAnim = 0;
        _IsDummyAnimationComplete = false;

        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            UnitSpineList[i].SkeGraphic.rectTransform.position = _UnitPositionList[i];
            SetPlayUnitAnimation(UnitSpineList[i], _UNIT_ANIMATION_STAND, true);
        }

        SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.STAND, true);

        length = DummySpineList.Count;
        for (int i = 0; i < length; i++)
        {
            DummySpineList[i].SkeGraphic.rectTransform.position = _DummyPositionList[i];
        }
    }

    /// <summary>
    /// Sorts SkeletonGraphic children of the panel by tag: REVIEW_UNIT ones become units and
    /// REVIEW_DUMMY ones become dummies, while any other tag is ignored. List order follows the
    /// hierarchy order returned by GetComponentsInChildren, and that order becomes each skeleton's
    /// index.
    /// </summary>
    protected virtual void SetupAllReviewProperties()
    {
        UnitSpineList = new List<ReviewSkeleton>();
        DummySpineList = new List<ReviewSkeleton>();
        ImageList = new List<Image>();

        SkeletonGraphic[] skeletonGraphicList = ParentPnl.GetComponentsInChildren<SkeletonGraphic>();
        int length = skeletonGraphicList.Length;
        for (int j = 0; j < length; j++)
        {
            SkeletonGraphic skeGraphic = skeletonGraphicList[j];
            if (skeGraphic.CompareTag(GAME_TAG.REVIEW_UNIT))
            {
                ReviewSkeleton unitReview = new ReviewSkeleton(skeGraphic, this);

                UnitSpineList.Add(unitReview);
            }
            else if (skeGraphic.CompareTag(GAME_TAG.REVIEW_DUMMY))
            {
                ReviewSkeleton dummyReview = new ReviewSkeleton(skeGraphic, this);

                DummySpineList.Add(dummyReview);
            }
        }

        // Only images tagged REVIEW_LAND take part in the fades, and only when the land flag is
        // set.
        Image[] imageArray = ParentPnl.GetComponentsInChildren<Image>();
        length = imageArray.Length;
        for (int i = 0; i < length; i++)
        {
            Image image = imageArray[i];
            if (image.CompareTag(GAME_TAG.REVIEW_LAND))
            {
                ImageList.Add(image);
            }
        }
    }

    /// <summary>
    /// Records world positions as they are at Initialize time, so the scene layout at that moment
    /// defines the reset state.
    /// </summary>
    protected virtual void CacheOriginPosition()
    {
        _UnitPositionList = new List<Vector3>();
        _DummyPositionList = new List<Vector3>();

        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            _UnitPositionList.Add(UnitSpineList[i].SkeGraphic.rectTransform.position);
        }


        length = DummySpineList.Count;
        for (int i = 0; i < length; i++)
        {
            _DummyPositionList.Add(DummySpineList[i].SkeGraphic.rectTransform.position);
        }
    }

    /// <summary>
    /// A child named DummyPosition overrides the computed point. Otherwise the dummy with the
    /// smallest x wins; for example dummies at x 400 and 250 give 250. With no dummies and no
    /// marker the value stays at its default.
    /// </summary>
    protected virtual void FindDummyCloserPosition()    
    {
        string spePosName = "DummyPosition";
        Transform speDummyPos = ParentPnl.Find(spePosName);
        if (speDummyPos == null)
        {
            if (DummySpineList.Count == 1)
            {

                _DummyCloserPosition = DummySpineList[0].SkeGraphic.rectTransform.position;
            }

            else if (DummySpineList.Count > 1)
            {
                int length = DummySpineList.Count;
                _DummyCloserPosition = DummySpineList[0].SkeGraphic.rectTransform.position;
                for (int i = 1; i < length; i++)
                {
                    Vector3 targetPos = DummySpineList[i].SkeGraphic.rectTransform.position;
                    if (_DummyCloserPosition.x > targetPos.x)
                    {
                        _DummyCloserPosition = targetPos;
                    }
                }
            }
        }
        else
        {
            _DummyCloserPosition = speDummyPos.GetComponent<RectTransform>().position;
        }

    }


    /// <summary>
    /// Reacts only to the DEAL_DAMAGE event inside the review attack animation. Area damage hits
    /// every dummy. A unit with a target hits just that dummy and both sides release the pairing so
    /// the next round can pair again. In reset mode an untargeted unit hits every dummy, while in
    /// no-reset mode an untargeted unit causes no hit.
    /// </summary>
    public virtual void AnimationState_Event(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry, Spine.Event e)
    {
        if (trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW)
            && e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {

            if (IsAOEDamage)
            {
                SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.INJURED, false);
            }
            else if (reviewSkeleton.TargetID > -1)
            {
                DummySpineList[reviewSkeleton.TargetID].SkeGraphic.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.INJURED, false);
                DummySpineList[reviewSkeleton.TargetID].SetTargetID(-1);
                reviewSkeleton.SetTargetID(-1);
            }
            else if (IsPlayDontResetAnim == false)
            {
                SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.INJURED, false);
            }
        }

    }


    /// <summary>
    /// Spine raises End when a track entry stops being applied; the IsComplete check counts an
    /// attack only if it played through at least once. Counting here is what lets the reset and
    /// no-reset loops know a round is over. A finished injured animation returns that dummy to a
    /// looping stand.
    /// </summary>
    public virtual void AnimationState_End(ReviewSkeleton reviewSkeleton, TrackEntry trackEntry)
    {
        if (trackEntry.Animation.Name.Equals(_UNIT_ANIMATION_ATTACK_REVIEW)
            && trackEntry.IsComplete)
        {
            _NumberUnitDoneAnim++;

            SetPlayUnitAnimation(reviewSkeleton, _UNIT_ANIMATION_STAND, true);
        }
        else if (trackEntry.Animation.Name.Equals(DUMMY_ANIMATION_NAME.INJURED) && trackEntry.IsComplete)
        {
            reviewSkeleton.SkeGraphic.AnimationState.SetAnimation(0, DUMMY_ANIMATION_NAME.STAND, true);
            _IsDummyAnimationComplete = true;
        }
    }


    /// <summary>
    /// Skips any dummy currently in its injured animation, so repeated hits or a reset do not cut a
    /// hit reaction short. The completion flag is cleared only when some dummy is actually
    /// restarted.
    /// </summary>
    protected virtual void SetPlayDummyAnimation(string animName, bool isLoop)
    {
        int length = DummySpineList.Count;
        for (int i = 0; i < length; i++)
        {
            SkeletonGraphic skeGraphic = DummySpineList[i].SkeGraphic;
            TrackEntry current = skeGraphic.AnimationState.GetCurrent(0);
            if (current == null || !current.animation.name.Equals(DUMMY_ANIMATION_NAME.INJURED))
            {
                _IsDummyAnimationComplete = false;
                skeGraphic.AnimationState.SetAnimation(0, animName, isLoop);
            }
        }
    }


    protected virtual void SetPlayUnitAnimation(ReviewSkeleton unitReview, string animName, bool isLoop)
    {
        if (unitReview != null)
        {
            unitReview.SkeGraphic.AnimationState.SetAnimation(0, animName, isLoop);
        }
    }


    /// <summary>
    /// Picks the nearest dummy not yet claimed by a unit, measured from the unit's cached start
    /// position by squared distance. Example: a unit at (0,0) with free dummies at (300,0) and
    /// (400,0) gives 90000 and 160000, so index 0 is returned. Ties keep the lower index, and -1
    /// means every dummy is taken or none exist.
    /// </summary>
    protected virtual int SeekingAttackDummy(int unitIndex)
    {
        int dummyIndex = -1;

        Vector2 unitPosition = _UnitPositionList[unitIndex];

        // int.MaxValue as a float acts as an upper bound that any real squared distance beats.
        float firstMagnitude = int.MaxValue;
        int length = DummySpineList.Count;
        for (int i = 0; i < length; i++)
        {
            ReviewSkeleton dummyReview = DummySpineList[i];
            Vector2 dummyPosition = dummyReview.SkeGraphic.rectTransform.position;

            float magnitude = (dummyPosition - unitPosition).sqrMagnitude;
            if (dummyReview.TargetID == -1 && firstMagnitude > magnitude)
            {
                dummyIndex = i;
                firstMagnitude = magnitude;
            }
        }

        return dummyIndex;
    }


    /// <summary>
    /// Fades only the alpha of every unit, every dummy and, if the land flag is set, the land
    /// images, holding RGB at white. Showing waits 0.35 seconds and hiding waits 0.25 seconds
    /// before a 0.25 second linear tween, and the callback fires when the tween completes.
    /// </summary>
    protected virtual void DisplayReview(bool isDisplay, Action callback = null, bool isAnim = true, bool isHaveLandImg = true)
    {
        Color origincolor = Color.white * 0f;
        Color targetColor = Color.white;
        if (!isDisplay)
        {
            origincolor = Color.white;
            targetColor = Color.white * 0f;
        }

        // Cancelling the previous fade stops a pending show and hide from both writing alpha and
        // from both firing their callbacks.
        if (_DisplayLeanTween != null && LeanTween.isTweening(_DisplayLeanTween.uniqueId))
        {
            LeanTween.cancel(_DisplayLeanTween.uniqueId);
        }

        if (isAnim)
        {
            float delayTweenTime = !isDisplay ? 0.25f : 0.35f;

            _DisplayLeanTween = LeanTween.value(ParentPnl.gameObject, origincolor, targetColor, 0.25f)
                .setEase(LeanTweenType.linear).setDelay(delayTweenTime)
                .setOnUpdate(delegate (Color color) {
                    Color updateColor = Color.white;
                    updateColor.a = color.a;
                    int length = DummySpineList.Count;
                    for (int i = 0; i < length; i++)
                    {
                        DummySpineList[i].SkeGraphic.color = updateColor;
                    }

                    length = UnitSpineList.Count;
                    for (int i = 0; i < length; i++)
                    {
                        UnitSpineList[i].SkeGraphic.color = updateColor;
                    }

                    if (isHaveLandImg)
                    {
                        length = ImageList.Count;
                        for (int i = 0; i < length; i++)
                        {
                            ImageList[i].color = updateColor;
                        }
                    } 
                })
                .setOnComplete(delegate () {
                    if (callback != null) callback();
                });
        }
        else
        {
            int length = DummySpineList.Count;
            for (int i = 0; i < length; i++)
            {
                DummySpineList[i].SkeGraphic.color = targetColor;
            }

            length = UnitSpineList.Count;
            for (int i = 0; i < length; i++)
            {
                UnitSpineList[i].SkeGraphic.color = targetColor;
            }

            if (isHaveLandImg)
            {
                length = ImageList.Count;
                for (int i = 0; i < length; i++)
                {
                    ImageList[i].color = targetColor;
                }

                if (callback != null) callback();
            }
        }
    }


    /// <summary>
    /// One reset round: after a 0.15 second pause, each unit starts moving toward the dummies, and
    /// the coroutine waits until all attacks and a dummy's hit reaction are done. Then it fades out
    /// everything except the land, resets and starts again. The restart goes through StartReview,
    /// which runs a fresh coroutine each time, so the loop continues until stopped.
    /// </summary>
    protected virtual IEnumerator PlayReviewCoroutine()
    {
        yield return new WaitForSeconds(0.15f);

        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            ReviewSkeleton unitReview = UnitSpineList[i];
            Vector3 targetPosition = _DummyCloserPosition;

            // Design range and speed are scaled by 100 into panel units. Example: closer x 500,
            // unit x 100, Range 2 gives range 200; the gap of 400 exceeds it, so the unit runs to
            // x 300 at its own y. With Speed 4 it covers those 200 units in 0.5 seconds.
            float range = DesignData.Range * 100;
            if (range < Mathf.Abs(targetPosition.x - unitReview.SkeGraphic.rectTransform.position.x))
            {
                targetPosition.x -= range;
                targetPosition.y = unitReview.SkeGraphic.rectTransform.position.y;

                SetPlayUnitAnimation(unitReview, _UNIT_ANIMATION_RUN, true);
            }
            else
            {
                // Already within range, the unit targets its own position, so the move takes no
                // time and the attack starts at once.
                targetPosition = unitReview.SkeGraphic.rectTransform.position;
            }


           
            // The tween receives the unit as its parameter so each completion callback starts the
            // attack on its own unit rather than on the loop variable.
            LeanTween.move(unitReview.SkeGraphic.gameObject, targetPosition,
            (targetPosition - unitReview.SkeGraphic.rectTransform.position).magnitude / (DesignData.Speed * 100))
                .setEase(LeanTweenType.linear)
                .setOnComplete(delegate (object param) {
                    ReviewSkeleton unitReview2 = (ReviewSkeleton)param;
                    SetPlayUnitAnimation(unitReview2, _UNIT_ANIMATION_ATTACK_REVIEW, false);
                }, unitReview);
        }

        yield return null;

        // Both conditions must hold. A round where no dummy plays injured never sets the flag and
        // keeps waiting here.
        while (_NumberUnitDoneAnim < UnitSpineList.Count || !_IsDummyAnimationComplete)
        {
            yield return null;
        }

        yield return null;

        DisplayReview(false, delegate () {
            ResetReview();
            StartReview(null, false);
        }, true, false);
    }


    /// <summary>
    /// First round of the no-reset cycle: units walk and attack as in the reset round, but without
    /// area damage each unit first claims the nearest free dummy. With more units than dummies, the
    /// extra units keep TargetID -1 and their hits injure nothing.
    /// </summary>
    protected virtual void PlayDontResetReview()
    {
        int length = UnitSpineList.Count;
        for (int i = 0; i < length; i++)
        {
            ReviewSkeleton unitReview = UnitSpineList[i];
            Vector3 targetPosition = _DummyCloserPosition;

            float range = DesignData.Range * 100;
            if (range < Mathf.Abs(targetPosition.x - unitReview.SkeGraphic.rectTransform.position.x))
            {
                targetPosition.x -= range;
                targetPosition.y = unitReview.SkeGraphic.rectTransform.position.y;

                SetPlayUnitAnimation(unitReview, _UNIT_ANIMATION_RUN, true);
            }
            else
            {
                targetPosition = unitReview.SkeGraphic.rectTransform.position;
            }

            if (!IsAOEDamage)
            {
                int dummyIndex = SeekingAttackDummy(i);
                if (dummyIndex > -1)
                {
                    ReviewSkeleton dummyReview = DummySpineList[dummyIndex];
                    dummyReview.SetTargetID(i);
                    UnitSpineList[i].SetTargetID(dummyIndex);
                }
            }


            LeanTween.move(unitReview.SkeGraphic.gameObject, targetPosition,
            (targetPosition - unitReview.SkeGraphic.rectTransform.position).magnitude / (DesignData.Speed * 100))
                .setEase(LeanTweenType.linear)
                .setOnComplete(delegate (object param) {
                    ReviewSkeleton unitReview2 = (ReviewSkeleton)param;
                    SetPlayUnitAnimation(unitReview2, _UNIT_ANIMATION_ATTACK_REVIEW, false);
                }, unitReview);

        }

        // From here on, the loop below repeats attacks with units standing where this first move
        // left them.
        _ReviewCoroutine = StartCoroutine(PlayReviewDontResetCoroutine());
    }


    /// <summary>
    /// Runs until stopped, checking each frame whether the round has finished. It then pauses 0.25
    /// seconds, clears the counters, claims targets again and restarts every attack in place.
    /// </summary>
    protected virtual IEnumerator PlayReviewDontResetCoroutine()
    {
        while (true)
        {
            if (_NumberUnitDoneAnim >= UnitSpineList.Count && _IsDummyAnimationComplete)
            {
                yield return new WaitForSeconds(0.25f);

                _NumberUnitDoneAnim = 0;
                _IsDummyAnimationComplete = false;

                int length = UnitSpineList.Count;
                for (int i = 0; i < length; i++)
                {
                    if (!IsAOEDamage)
                    {
                        int dummyIndex = SeekingAttackDummy(i);
                        if (dummyIndex > -1)
                        {
                            ReviewSkeleton dummyReview = DummySpineList[dummyIndex];
                            dummyReview.SetTargetID(i);
                            UnitSpineList[i].SetTargetID(dummyIndex);
                        }
                    }

                    // Staggers attacks randomly: unit i waits between 0 and i × 0.15 seconds, so
                    // unit 0 never waits and unit 2 waits up to 0.3 seconds. Earlier units can
                    // land hits before later ones start.
                    yield return new WaitForSeconds(i * UnityEngine.Random.value * 0.15f);
                    SetPlayUnitAnimation(UnitSpineList[i], _UNIT_ANIMATION_ATTACK_REVIEW, false);
                }

                // Dummies not already injured go back to stand, which also clears the completion
                // flag so the next round waits for a new hit reaction.
                SetPlayDummyAnimation(DUMMY_ANIMATION_NAME.STAND, false);
            }

            yield return null;
        }
    }


    #endregion
}


/// <summary>
/// Pairs one SkeletonGraphic with its controller and forwards the skeleton's Spine callbacks to it.
/// TargetID links a unit to the dummy index it attacks and a dummy to the unit index attacking it,
/// with -1 meaning no pairing.
/// </summary>
public class ReviewSkeleton
{
    protected ClipSpineReviewController _ManagerController;

    public ReviewSkeleton(SkeletonGraphic skeGraphic, ClipSpineReviewController manager)
    {
        _ManagerController = manager;

        SkeGraphic = skeGraphic;
        // The handlers are attached to this AnimationState object, so anything that replaces the
        // state must attach them again.
        SkeGraphic.AnimationState.Event += AnimationState_Event;
        SkeGraphic.AnimationState.End += AnimationState_End;

        TargetID = -1;
    }


    public SkeletonGraphic SkeGraphic { get; protected set; }
    public int IndexID { get; protected set; }
    public int TargetID { get; private set; }



    /// <summary>
    /// Only drops the references. DestroyClip calls this and then empties the lists.
    /// </summary>
    public void Destroy()
    {
        _ManagerController = null;
        SkeGraphic = null;
    }

    public void SetTargetID( int targetID)
    {
        TargetID = targetID;
    }

    public void SetIndexID(int indexID)
    {
        IndexID = indexID;
    }


    /// <summary>
    /// Initialize(true) rebuilds the skeleton and its AnimationState from the new data asset. The
    /// handlers are detached from the old state first and attached to the new one afterwards, so
    /// callbacks keep reaching the controller after the swap.
    /// </summary>
    public void ChangeSkin(SkeletonDataAsset skeDataAsset, Material skeMaterial = null)
    {
        SkeGraphic.AnimationState.Event -= AnimationState_Event;
        SkeGraphic.AnimationState.End -= AnimationState_End;

        SkeGraphic.skeletonDataAsset = skeDataAsset;
        SkeGraphic.material = skeMaterial;
        SkeGraphic.Initialize(true);
        SkeGraphic.AnimationState.Event += AnimationState_Event;
        SkeGraphic.AnimationState.End += AnimationState_End;
    }


    protected void AnimationState_Event(TrackEntry trackEntry, Spine.Event e)
    {
        _ManagerController.AnimationState_Event(this, trackEntry, e);
    }


    protected void AnimationState_End(TrackEntry trackEntry)
    {
        _ManagerController.AnimationState_End(this, trackEntry);
    }
}
