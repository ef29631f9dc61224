/*
 * Fades the attached Image in over a given time and then starts a scaling coroutine. StopEffect
 * stops whichever coroutines are running, puts the scale back to OriginScale and runs an optional
 * callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Image))]
public class GUISeletecScallingEffect : PineGameObject
{
    public Image DisplayImage { get; private set; }
    public Coroutine AnimScalingCoroutine { get; private set; }
    public Coroutine AnimDisplayCoroutine { get; private set; }

    public Vector3 OriginScale { get; private set; }
    public Vector3 DesScale { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        DisplayImage = GetComponent<Image>();
    }

    public void StartEffectLoop(Vector3 oriScale, Vector3 desScale, float animTime)
    {
        OriginScale = oriScale;
        DesScale = desScale;
        // The fade's callback starts the scaling coroutine, so scaling begins only after the image
        // is opaque. Both handles are stored so StopEffect can stop them.
        AnimDisplayCoroutine = StartCoroutine(DisplayAnimCoroutine(true, animTime, () =>
        {
            AnimScalingCoroutine = StartCoroutine(ScalingAnimCoroutine());
        }));
    }

    public void StopEffect(System.Action callback = null, bool isImmediate = true)
    {
        if (AnimScalingCoroutine != null)
        {
            // Handles are cleared after stopping so a second StopEffect call skips the
            // StopCoroutine calls.
            StopCoroutine(AnimScalingCoroutine);
            AnimScalingCoroutine = null;
        }
        if (AnimDisplayCoroutine != null)
        {
            StopCoroutine(AnimDisplayCoroutine);
            AnimDisplayCoroutine = null;
        }
        C_RectTransform.localScale = OriginScale;
        if (callback != null)
        {
            callback();
        }
    }

    public void HideEffect()
    {
    }

    private IEnumerator ScalingAnimCoroutine()
    {
        yield return null;
    }

    private IEnumerator DisplayAnimCoroutine(bool fadeIn, float duration, System.Action callback)
    {
        float beginAlpha = 0f;
        float desAlpha = 1f;
        if (fadeIn)
        {
            beginAlpha = 0;
            desAlpha = 1;
        }
        else
        {
            beginAlpha = 1;
            desAlpha = 0;
        }
        // The offset is +1 for a fade-in and -1 for a fade-out.
        var offset = desAlpha - beginAlpha;
        var time = 0f;
        var color = new Color(1f, 1f, 1f, 1f);
        // Each step waits a frame before advancing time, and percent is clamped at 1. With
        // duration 0 the division gives infinity, which is clamped to 1, so the image is opaque
        // after one frame.
        while (time <= duration)
        {
            yield return null;
            time += Time.deltaTime;
            var percent = time / duration;
            if (percent > 1f)
            {
                percent = 1f;
            }
            // For a fade-in with duration 0.5, after 0.25 s percent is 0.5 and alpha is 0.5. RGB
            // is forced to white on every step.
            color.a = percent * offset;
            DisplayImage.color = color;
        }
        // One further frame passes before the callback runs.
        yield return null;
        callback();
    }
}
