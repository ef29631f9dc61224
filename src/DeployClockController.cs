/*
 * Shows a radial clock whose fill tracks deploy progress. It uses the blue image for the home side
 * and the red one otherwise, and it mirrors itself horizontally when this client is not the host.
 * Initialize must run first because it picks the image, sets the mirror sign and hides the clock
 * at once. Display pops the clock in, Hide fades and enlarges it out, and SetDeployClockProcess
 * updates the fill and starts a pulsing scale loop the first time it is called.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DeployClockController : PineGameObject
{
    [Header("Canvas")]
    public Canvas ParentCanvas;
    public CanvasGroup CanvasGroup_CG;
    [Header("Clock Core property")]
    public Image ClockCoreBlueImg;
    public Image ClockCoreRedImg;

    private const float DISPLAY_ANIM_DURATION = 0.5f;
    public Image ClockCoreImg { get; private set; }
    /// <summary>
    /// Becomes true only when Display finishes. Initialize sets it back to false.
    /// </summary>
    public bool IsReadyToRun { get; private set; }

    private LTDescr _IdleAnim;
    /// <summary>
    /// The sign of the x scale, 1 for the host and -1 otherwise, so that each scale tween keeps the
    /// mirroring.
    /// </summary>
    private float _Normal;

    public void Initialize(bool isHome = true)
    {
        if (isHome)
        {
            ClockCoreImg = ClockCoreBlueImg;
            ClockCoreRedImg.gameObject.SetActive(false);
        }
        else
        {
            ClockCoreImg = ClockCoreRedImg;
            ClockCoreBlueImg.gameObject.SetActive(false);
        }

        _Normal = 1f;
        if (!GameManagerController.Instance.GetIsHost())
        {
            _Normal = -1f;
            // Multiplies the current x scale, so the flip is relative to whatever scale the object
            // already has.
            C_Transform.SetLocalScaleX(C_Transform.localScale.x * _Normal);
        }
        IsReadyToRun = false;
        ClockCoreImg.fillAmount = 0;
        _IdleAnim = null;
        Hide(null, false);
    }

    public void SetDeployClockProcess(float percent)
    {
        // Image.fillAmount is clamped to the range 0 to 1, so percent works as a fraction.
        ClockCoreImg.fillAmount = percent;

        // Started once: a scale ping-pong to 1.2 times normal every 0.4 seconds that loops forever
        // (a loop count of -1) until Hide cancels it.
        if (_IdleAnim == null)
        {
            Vector3 scaleTarget = PineUtil.VECTOR_3_ONE;
            scaleTarget.x *= _Normal;
            _IdleAnim = LeanTween.scale(gameObject, scaleTarget * 1.2f, 0.4f)
                .setLoopType(LeanTweenType.pingPong)
                .setEase(LeanTweenType.linear)
                .setLoopCount(-1);
        }
    }

    public void Display(Action callback, bool isAnim = true)
    {
        if (isAnim)
        {
            // Scale target for float up anim
            CanvasGroup_CG.alpha = 0;
            C_Transform.localScale = PineUtil.VECTOR_3_ONE * 0.15f;
            C_Transform.SetLocalScaleX(_Normal);

            // The alpha fade ends at 0.425 seconds, before the 0.5 second scale tween, so the fade
            // is done when the callback fires.
            LeanTween.value(gameObject, CanvasGroup_CG.alpha, 1f, 0.425f)
                .setEase(LeanTweenType.linear)
                .setOnUpdate((float value) => { CanvasGroup_CG.alpha = value; });


            Vector3 scaleTarget = PineUtil.VECTOR_3_ONE;
            scaleTarget.x *= _Normal;
            LeanTween.scale(gameObject, scaleTarget, 0.5f)
                .setEase(LeanTweenType.easeOutBack)
                .setOnComplete(() =>
                {
                    IsReadyToRun = true;
                    callback?.Invoke();
                });
        }
        else
        {
            IsReadyToRun = true;
            CanvasGroup_CG.alpha = 1;
            C_Transform.localScale = PineUtil.VECTOR_3_ONE;
            C_Transform.SetLocalScaleX(_Normal);
            callback?.Invoke();
        }
    }

    public void Hide(Action callback, bool isAnim = true)
    {
        if (_IdleAnim != null)
        {
            // Stops the pulse loop so it does not fight the hide scale tween.
            LeanTween.cancel(_IdleAnim.uniqueId);
        }
        if (isAnim)
        {
            LeanTween.value(gameObject, CanvasGroup_CG.alpha, 0f, 0.5f)
                .setEase(LeanTweenType.linear)
                .setOnUpdate((float value) => { CanvasGroup_CG.alpha = value; });

            // Scale target for float up anim
            Vector3 scaleTarget = PineUtil.VECTOR_3_ONE;
            scaleTarget.x *= _Normal;
            LeanTween.scale(gameObject, scaleTarget * 2f, 0.5f)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(() =>
                {
                    callback?.Invoke();
                });
        }
        else
        {
            // The instant hide only clears alpha and leaves the scale as it is.
            CanvasGroup_CG.alpha = 0;
            callback?.Invoke();
        }
    }
}
