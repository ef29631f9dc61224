/*
 * Draws a world-space health bar from three sprites: a background bar, a coloured core and a white
 * core that flashes on damage. Awake caches the core's starting scale and colour, and Initialize
 * stores the IDs and hides the bar. UpdateHealthCoreByTween shrinks both cores toward MinimumPos
 * and raises their sorting order. When the flash ends, it either drops the sorting order back to 0
 * or, once health has reached zero, fades the whole bar out. _IsEnd latches that zero-health state
 * until Initialize or Reset clears it, and Reset restores full size, colours and sorting before
 * showing the bar.
 */
using UnityEngine;
using DG.Tweening;

public class HealthDisplay : PineGameObject
{
    [Header("Health Bar Images")]
    public Transform HealthBar;
    public SpriteRenderer HealthBarSprite;
    public Transform HealthCore;
    public SpriteRenderer HealthCoreSprite;
    public Transform HealthCoreWhite;
    public SpriteRenderer HealthCoreWhiteSprite;
    public Vector3 MinimumPos;
    public string ClientID { get; protected set; }
    public int TeamID { get; protected set; }
    public int SoldierID { get; protected set; }

    protected Vector3 _OriginScale;
    protected Color _OriginColor;
    protected const float _UPDATE_HIDDEN_TIME_LIMIT = 1.0f;
    protected bool _IsEnd = false;
    protected Tweener _HiddenTweenerObj = null;
    protected bool _IsPlayingHiddenAnim = false;

    protected override void Awake()
    {
        base.Awake();
        // HealthCoreWhite is also sized from this HealthCore scale in the tweens and in Reset, so
        // both cores share one starting width.
        _OriginScale = HealthCore.localScale;
        _OriginColor = HealthCoreSprite.color;
    }

    public virtual void Initialize(string clientID, int teamID, int soldierID, Transform targetObject)
    {
        ClientID = clientID;
        TeamID = teamID;
        SoldierID = soldierID;

        _IsEnd = false;
        _HiddenTweenerObj = null;
        _IsPlayingHiddenAnim = false;

        // This hides the bar at once, with no fade, so a fresh bar stays invisible until its first
        // update.
        DisplayHealth(false);
        _IsEnd = false;
    }

    public virtual void UpdateHealthCoreByTween(float percent, bool isDisplay = true)
    {
        // Order 3 lifts the bar above sprites at lower orders while it animates, and the flash's
        // completion or Reset puts it back to 0.
        HealthBarSprite.sortingOrder = 3;
        HealthCoreSprite.sortingOrder = 3;
        HealthCoreWhiteSprite.sortingOrder = 3;

        bool isEnd = false;
        if (percent <= 0.0f) isEnd = true;

        // This latches: after a zero, a later percent of 0.3 leaves _IsEnd true.
        if (!_IsEnd) _IsEnd = isEnd;

        DisplayHealth(isDisplay);

        // Tweening
        if (DOTween.IsTweening(HealthCore))
            DOTween.Kill(HealthCore, false);

        if (DOTween.IsTweening(HealthCoreWhite))
            DOTween.Kill(HealthCoreWhite, false);

        // For example, percent 0.25 with MinimumPos.x = -1 gives 0.25 of the original width at
        // local x -0.75, while percent 1 gives x 0.
        HealthCore.DOScaleX(_OriginScale.x * percent, 0.2f).SetEase(Ease.Linear).SetAutoKill(true);
        HealthCore.DOLocalMoveX(MinimumPos.x * (1.0f - percent), 0.21f).SetEase(Ease.Linear).SetAutoKill(true);

        // The white core resizes over 0.2 s while its material fades to 0.75 in the first 0.1 s.
        // The appended fade to 0 then runs from 0.2 s to 0.3 s.
        Sequence seq = DOTween.Sequence();
        seq.Append(HealthCoreWhite.DOScaleX(_OriginScale.x * percent, 0.2f).SetEase(Ease.Linear));
        seq.Insert(0, HealthCoreWhite.DOLocalMoveX(MinimumPos.x * (1.0f - percent), 0.2f).SetEase(Ease.Linear));
        seq.Insert(0.0f, HealthCoreWhiteSprite.material.DOFade(0.75f, 0.1f).SetEase(Ease.Linear));
        seq.Append(HealthCoreWhiteSprite.material.DOFade(0.0f, 0.1f).SetEase(Ease.Linear));
        seq.SetAutoKill(true);
        seq.OnComplete(delegate ()
        {
            // This stops an earlier pending delay, so only the latest one resets the sorting
            // order.
            if (_HiddenTweenerObj != null) _HiddenTweenerObj.Kill(false);

            if (!_IsEnd)
            {
                float time = 0.0f;
                float limitTime = 0.0f;
                // This tween of a throwaway local serves only as a 0.2 s timer before the sorting
                // order drops back to 0.
                _HiddenTweenerObj = DOTween.To(() => time, x => limitTime = x, 10.0f, 0.2f).OnComplete(delegate ()
                {
                    HealthBarSprite.sortingOrder = 0;
                    HealthCoreSprite.sortingOrder = 0;
                    HealthCoreWhiteSprite.sortingOrder = 0;
                });
            }
            else
            {
                DisplayHealth(false, true);
            }
        });

        seq.Play();
    }

    public virtual void UpdateHealthDisplay(float updateTime)
    {
        // If a flipped parent makes the world x-scale negative, negating the local x keeps the bar
        // from being drawn mirrored.
        if (C_Transform.lossyScale.x < 0.0f) ExtensionHelper.SetLocalScaleX(C_Transform, C_Transform.localScale.x * -1.0f);
    }

    public virtual void DisplayHealth(bool isDisplay, bool isAnim = false)
    {
        if (!isDisplay)
        {
            if (!isAnim)
            {
                // Color.white * 0 is (0,0,0,0), which is fully transparent.
                HealthBarSprite.color = Color.white * 0.0f;
                HealthCoreSprite.color = Color.white * 0.0f;
                HealthCoreWhiteSprite.color = Color.white * 0.0f;
            }
            else if (!_IsPlayingHiddenAnim)
            {
                // This fades every sprite from opaque white to transparent over 0.2 s, so the core
                // loses its cached colour during the fade. _IsPlayingHiddenAnim blocks a second
                // fade until Initialize or Reset.
                DOTween.To(() => Color.white, delegate (Color value)
                {
                    HealthBarSprite.color = value;
                    HealthCoreSprite.color = value;
                    HealthCoreWhiteSprite.color = value;
                }, Color.white * 0.0f, 0.2f);
                _IsPlayingHiddenAnim = true;
            }
        }
        else
        {
            HealthBarSprite.color = Color.white;
            HealthCoreSprite.color = _OriginColor;
            HealthCoreWhiteSprite.color = Color.white;
        }
    }

    public virtual void Reset()
    {
        ClientID = null;
        TeamID = -1;
        SoldierID = -1;

        // Local x 0 and the original scale match percent 1, which is full health.
        HealthCore.localScale = _OriginScale;
        ExtensionHelper.SetLocalPositionX(HealthCore, 0.0f);
        HealthCoreSprite.color = _OriginColor;

        HealthCoreWhite.localScale = _OriginScale;
        ExtensionHelper.SetLocalPositionX(HealthCoreWhite, 0.0f);
        HealthCoreWhiteSprite.color = Color.white;

        _IsEnd = false;
        _HiddenTweenerObj = null;
        _IsPlayingHiddenAnim = false;

        HealthBarSprite.sortingOrder = 0;
        HealthCoreSprite.sortingOrder = 0;
        HealthCoreWhiteSprite.sortingOrder = 0;

        DisplayHealth(true);
    }

    /// <summary>
    /// The base class does nothing here, and subclasses override it.
    /// </summary>
    public virtual void Upgrade(int currentHp) { }
}
