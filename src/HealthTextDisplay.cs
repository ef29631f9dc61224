/*
 * Adds a numeric health label on a Canvas to the health bar, and the label's CanvasGroup alpha
 * follows the bar's visibility. The int-based Initialize has to run first because it caches the
 * CanvasGroup that DisplayHealth uses. It then hands off to the base Initialize. HP updates are
 * converted to a fraction for the base tween, and Upgrade gives the label a scale pop using
 * LeanTween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HealthTextDisplay : HealthDisplay
{
    [Header("Health Text")]
    public Canvas HealthCanvas;
    public Text HealthGUIText;

    private CanvasGroup _HealthCanvasGroup;

    public void Initialize(string clientID, int teamID, int soldierID, Transform targetObject, int health)
    {
        HealthCanvas.worldCamera = Camera.main;
        // This caching must come before this.Initialize, because the base Initialize calls the
        // overridden DisplayHealth, which reads _HealthCanvasGroup.
        _HealthCanvasGroup = HealthCanvas.GetComponent<CanvasGroup>();

        HealthGUIText.text = health.ToString();

        this.Initialize(clientID, teamID, soldierID, targetObject);
    }

    public void UpdateHealthCoreByTween(int currentHP, int maxHP, bool isDisplay = true)
    {
        // Multiplying by 1.0f forces float division, so 30 of 120 gives 0.25 instead of the
        // integer result 0.
        this.UpdateHealthCoreByTween(currentHP * 1.0f / maxHP, isDisplay);
        HealthGUIText.text = currentHP.ToString();
    }

    public override void UpdateHealthDisplay(float updateTime)
    {
        base.UpdateHealthDisplay(updateTime);

        // The label is unflipped separately, since its own world scale can still be negative.
        if (HealthGUIText.transform.lossyScale.x < 0.0f) ExtensionHelper.SetLocalScaleX(HealthGUIText.transform, HealthGUIText.transform.localScale.x * -1);
    }

    /// <summary>
    /// This matches the base logic and also drives the canvas alpha. During the fade it copies the
    /// colour's alpha, so the text fades along with the sprites.
    /// </summary>
    public override void DisplayHealth(bool isDisplay, bool isAnim = false)
    {
        if (!isDisplay)
        {
            if (!isAnim)
            {
                HealthBarSprite.color = Color.white * 0.0f;
                HealthCoreSprite.color = Color.white * 0.0f;
                HealthCoreWhiteSprite.color = Color.white * 0.0f;
                _HealthCanvasGroup.alpha = 0.0f;
            }
            else if(!_IsPlayingHiddenAnim)
            {
                DOTween.To(() => Color.white, delegate (Color value)
                {
                    HealthBarSprite.color = value;
                    HealthCoreSprite.color = value;
                    HealthCoreWhiteSprite.color = value;
                    _HealthCanvasGroup.alpha = value.a;
                }, Color.white * 0.0f, 0.2f);
                _IsPlayingHiddenAnim = true;
            }
        }
        else
        {
            HealthBarSprite.color = Color.white;
            HealthCoreSprite.color = _OriginColor;
            HealthCoreWhiteSprite.color = Color.white;
            _HealthCanvasGroup.alpha = 1.0f;
        }
    }

    public override void Reset()
    {
        base.Reset();
        HealthGUIText.text = "0";
    }

    public override void Upgrade(int currentHp)
    {
        HealthGUIText.text = currentHp.ToString();
        // The pop only plays while the bar is visible and no pop is already running, so repeated
        // calls cannot stack the scale. For example, a scale of 1 grows to 1.35 after a 0.1 s
        // delay over 0.3 s, then returns over 0.3 s.
        if (HealthBarSprite.color.a > 0.0f && !LeanTween.isTweening(HealthGUIText.gameObject))
        {
            Vector3 scale = HealthGUIText.transform.localScale;
            LeanTween.scale(HealthGUIText.gameObject, scale * 1.35f, 0.3f).setEase(LeanTweenType.linear).setDelay(0.1f).setOnComplete(delegate ()
            {
                LeanTween.scale(HealthGUIText.gameObject, scale, 0.3f).setEase(LeanTweenType.linear).setOnComplete(delegate ()
                {
                    // Cancelling here clears any leftover tweens, so the next isTweening check
                    // returns false.
                    LeanTween.cancel(HealthGUIText.gameObject);
                });
            });
        }
    }
}
