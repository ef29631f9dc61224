/*
 * Drives the tutorial's UI: the queen Spine SkeletonGraphic, the tutorial text scaled in and out
 * with LeanTween, the black overlay fade and the parent panel. Awake subscribes to Spine's
 * Complete event, makes the queen transparent, collapses the text to scale zero and starts the
 * looping prepare animation. When the poke animation finishes, OnQueenAnimationEnd chains it into
 * a single play of the call-fighting animation. GetQueenCornerPositions exposes the queen's rect
 * corners so other code can place objects beside her.
 */
using System;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class TutorialGameplayGUIController : PineGameObject {

    /// <summary>
    /// These are animation names looked up in the queen's skeleton data. All of them play on track
    /// 0.
    /// </summary>
    public static readonly string QUEEN_ANIM_PREPARE = "animation1";
    public static readonly string QUEEN_ANIM_CALL_FIGHTING = "animation2";
    public static readonly string QUEEN_ANIM_POKE = "animation3";

    public RectTransform ParentPnl;
    public Text TutTxt;
    public SkeletonGraphic QueenSkeleton;
    public CanvasGroup TextCanvasGroup;
    public Image BlackPnl;

    // Use this for initialization
    protected override void Awake () {
        base.Awake();
        QueenSkeleton.AnimationState.Complete += OnQueenAnimationEnd;

        Color alphaColor = Color.white;
        alphaColor.a = 0;
        QueenSkeleton.color = alphaColor;
        TextCanvasGroup.transform.localScale = PineUtil.VECTOR_3_ONE * 0;

        SetPlayQueenPrepareTut();
    }	

    public void ShowTutTxt(bool isAnim = true, Action callback = null) {
        // Any running scale tween on the text is cancelled first, so a show and a hide never
        // animate against each other.
        if(LeanTween.isTweening(TextCanvasGroup.gameObject)) {
            LeanTween.cancel(TextCanvasGroup.gameObject);
        }

        // On the animated path the callback runs only when the 0.3 second tween completes. On the
        // instant path it runs at once.
        if(isAnim) {
            LeanTween.scale(TextCanvasGroup.gameObject, PineUtil.VECTOR_3_ONE, 0.3f).setEase(LeanTweenType.easeOutBounce).setOnComplete(() =>
            {
                if(callback != null) {
                    callback();
                }
            });
        } else {
            TextCanvasGroup.transform.localScale = PineUtil.VECTOR_3_ONE;
            if(callback != null) {
                callback();
            }
        }
    }

    public void HideTutTxt(bool isAnim = true, Action callback = null) {
        if(LeanTween.isTweening(TextCanvasGroup.gameObject)) {
            LeanTween.cancel(TextCanvasGroup.gameObject);
        }

        if(isAnim) {
            LeanTween.scale(TextCanvasGroup.gameObject, PineUtil.VECTOR_3_ZERO, 0.3f).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                if(callback != null) {
                    callback();
                }
            });
        } else {
            TextCanvasGroup.transform.localScale = PineUtil.VECTOR_3_ONE * 0;
            if(callback != null) {
                callback();
            }
        }
    }

    public void SetParentPnlActive(bool isActive) {
        ParentPnl.gameObject.SetActive(isActive);
    }

    /// <summary>
    /// Tweens the panel's alpha from its current value to 0 over time seconds, keeping its RGB.
    /// </summary>
    public void AnimBlackPanel(float time) {
        Color color = BlackPnl.color;
        color.a = 0;

        LeanTween.color(BlackPnl.rectTransform, color, time).setEase(LeanTweenType.linear);
    }

    private void OnQueenAnimationEnd(Spine.TrackEntry trackEntry) {
        // Complete also fires for the other animations, including each loop of the prepare
        // animation. Only the poke animation's end triggers the chain.
        if(trackEntry.animation.Name.Equals(QUEEN_ANIM_POKE)) {
            SetPlayQueenAnimation(QUEEN_ANIM_CALL_FIGHTING, false);
        }
    }

    public void SetPlayQueenAnimation(string animName, bool isLoop) {
        // Setting an animation on track 0 replaces whatever was playing there.
        QueenSkeleton.AnimationState.SetAnimation(0, animName, isLoop);
    }

    public void SetPlayQueenPrepareTut() {
        SetPlayQueenAnimation(QUEEN_ANIM_PREPARE, true);
    }

    public void SetPlayQueenCallFightingTut() {
        SetPlayQueenAnimation(QUEEN_ANIM_CALL_FIGHTING, false);
    }

    public void SetPlayQueenPokedTut() {
        SetPlayQueenAnimation(QUEEN_ANIM_POKE, false);
    }

    public void FadeOutQueenTut() {
        Color alphaColor = QueenSkeleton.color;
        // The tween always runs the alpha from 1 to 0 over 0.5 seconds, whatever the current alpha
        // is. Only the alpha of the captured colour is changed.
        LeanTween.value(QueenSkeleton.gameObject, 1, 0, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
        {
            alphaColor.a = value;
            QueenSkeleton.color = alphaColor;
        });
    }

    public void FadeInQueenTut() {
        Color alphaColor = QueenSkeleton.color;
        LeanTween.value(QueenSkeleton.gameObject, 0, 1, 0.5f).setEase(LeanTweenType.linear).setOnUpdate((float value) =>
        {
            alphaColor.a = value;
            QueenSkeleton.color = alphaColor;
        });
    }

    public void GetQueenCornerPositions(out Vector3[] corners) {
        // GetWorldCorners fills the four slots in the order bottom-left, top-left, top-right,
        // bottom-right.
        corners = new Vector3[4];
        QueenSkeleton.rectTransform.GetWorldCorners(corners);
    }

    public void SetDisplayQueen() {
        // Makes the queen fully opaque at once, undoing the zero alpha set in Awake.
        QueenSkeleton.color = Color.white;
    }
}
