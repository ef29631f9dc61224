/*
 * Base for the two slot panels: it slides a panel in from below while fading it in, and out
 * upwards while fading it out, with an optional callback when the move ends. Initialize must run
 * first, since both moves use the height it measures.
 */
using UnityEngine;

public class TomeBookDialog : PineGameObject
{
    [Header("Canvas group")]
    public CanvasGroup TomeBookCVG;

    protected const float _Anim_Time = 0.25f;
    /// <summary>
    /// Panel height from its world corners (corner 2 top-right minus corner 0 bottom-left), used as
    /// the local Y offset for the hidden positions.
    /// </summary>
    protected float _Height;

    public virtual void Initialize()
    {
        Vector3[] corners = new Vector3[4];
        C_RectTransform.GetWorldCorners(corners);
        _Height = corners[2].y - corners[0].y;
    }

    public virtual void Show(bool isAnim = false, System.Action callback = null)
    {
        // Reset tween
        if (LeanTween.isTweening(gameObject))
        {
            // Stops an unfinished Show or Hide so the two do not compete over position and alpha.
            LeanTween.cancel(gameObject);
        }

        if (isAnim)
        {
            // Tween alpha
            LeanTween.value(gameObject, 0f, 1f, 0.225f).setEase(LeanTweenType.linear)
                .setOnUpdate((float value) =>
                {
                    TomeBookCVG.alpha = value;
                });
            // Init position
            C_Transform.SetLocalPositionY(-_Height);
            // Starts one panel height below rest and rises to 0 with an overshoot; alpha reaches 1
            // after 0.225 s, just before the 0.25 s move ends, and the callback waits for the
            // move.
            LeanTween.moveLocalY(gameObject, 0f, _Anim_Time).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
            {
                callback?.Invoke();
            });
        }
        else
        {
            C_Transform.SetLocalPositionY(0f);
            TomeBookCVG.alpha = 1f;
            // Without animation the callback runs synchronously, before Show returns.
            callback?.Invoke();
        }
    }

    public virtual void Hide(bool isAnim = true, System.Action callback = null)
    {
        // Reset tween
        if (LeanTween.isTweening(gameObject))
        {
            LeanTween.cancel(gameObject);
        }

        if (isAnim)
        {
            // Tween alpha
            LeanTween.value(gameObject, 1f, 0f, 0.225f).setEase(LeanTweenType.linear)
                .setOnUpdate((float value) =>
                {
                    TomeBookCVG.alpha = value;
                });

            // The hidden rest is one panel height above, so a panel enters from below and leaves
            // upwards.
            LeanTween.moveLocalY(gameObject, _Height, _Anim_Time).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                callback?.Invoke();
            });
        }
        else
        {
            C_Transform.SetLocalPositionY(_Height);
            TomeBookCVG.alpha = 0f;
            callback?.Invoke();
        }
    }
}
