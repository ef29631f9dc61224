/*
 * Plays a timed level-up sequence: a panel pops in and shows its crown icon, then the crown
 * detaches and flies to CrownDestination, where it triggers a spine burst and a level-specific
 * flag animation. Each step starts from the previous tween's OnComplete, so the sequence runs as
 * one chain. The chain ends in HideLevelUpAnimation, which restores the starting layout for the
 * next run. The flag's SkeletonGraphic is also exposed for alpha and active-state changes.
 */
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpGUI : PineGameObject
{
    public RectTransform ParentPanel;
    public RectTransform LevelUpPnl;
    public Image CrownIconImg;
    public SkeletonGraphic LevelUpEffPrefab;
    public RectTransform CrownDestination;

    private SpineGraphicEffect _LevelUpSpineEff;
    private SkeletonGraphic _FlagSkeleton;

    // Unity's methods
    protected override void Awake()
    {
        base.Awake();
    }
    public void ShowLevelUpAnimation(int level)
    {
        ParentPanel.gameObject.SetActive(true);
        // Starts at near-zero scale; the panel grows in over 0.1s after a 0.25s delay.
        LevelUpPnl.transform.localScale = Vector3.one * 0.001f;
        CrownIconImg.color = Color.white * 0f;
        CrownIconImg.transform.localScale = Vector3.one * 0.001f;
        LevelUpPnl.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear).SetDelay(0.25f).SetAutoKill(true).
        OnComplete(() =>
        {
            CrownIconImg.color = Color.white;
            CrownIconImg.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.Linear).SetAutoKill(true).
            OnComplete(() =>
            {
                // Taken out of the panel while keeping its world position, so the panel's fade and
                // shrink below do not affect it.
                CrownIconImg.transform.parent = LevelUpPnl.transform.parent;
                var cg = LevelUpPnl.GetComponent<CanvasGroup>();

                // The panel's fade and shrink and the crown's 1.2x pop all start after the same
                // 0.75s delay, so they run together.
                DOTween.To(() => { return cg.alpha; }, (float value) => { cg.alpha = value; }, 0f, 0.3f).SetAutoKill(true).SetEase(Ease.Linear).SetDelay(0.75f);
                LevelUpPnl.transform.DOScale(Vector3.one * 0.001f, 0.3f).SetAutoKill(true).SetEase(Ease.Linear).SetDelay(0.75f);

                CrownIconImg.transform.DOScale(Vector3.one * 1.2f, 0.2f).SetAutoKill(true).SetEase(Ease.Linear).
                SetDelay(0.75f).
                OnComplete(() =>
                {
                    CrownIconImg.transform.DOScale(Vector3.one * 0.5f, 0.4f).SetAutoKill(true).SetEase(Ease.Linear);

                    // Created before the flight; SpineGraphicEffect keeps it transparent until it
                    // is played on arrival and destroys it when its animation completes.
                    var clone = Instantiate(LevelUpEffPrefab);
                    clone.name = "LevelUpFlagEffect";
                    clone.transform.parent = transform.parent;
                    clone.transform.localPosition = Vector3.zero;

                    var levelUpSpineEff = new SpineGraphicEffect(clone);
                    levelUpSpineEff.SkeletonGraphicEffect.transform.position = CrownDestination.position;

                    // The flight takes 0.41s, so arrival comes about 1.91s after the call (0.25 +
                    // 0.1 + 0.2 + 0.75 + 0.2 + 0.41).
                    CrownIconImg.transform.DOMove(CrownDestination.position, 0.41f, false).SetAutoKill(true).SetEase(Ease.Linear).
                    OnComplete(() =>
                    {
                        DOTween.To(() => { return CrownIconImg.color; }, (Color value) => { CrownIconImg.color = value; }, new Color(1f, 1f, 1f, 0f), 0.2f).SetAutoKill(true).SetEase(Ease.Linear);

                        // After this 0.2s fade and grow, HideLevelUpAnimation resets everything.
                        CrownIconImg.transform.DOScale(Vector3.one * 1.5f, 0.2f).SetEase(Ease.Linear).
                        OnComplete(() =>
                        {
                            this.HideLevelUpAnimation();
                        });

                        levelUpSpineEff.PlaySpineGraphicEffect("circle_light");

                        var flagAnimation = "animation";

                        // Levels 2 and 3 get their own flag animations; any other level uses the
                        // default one.
                        if (level == 2)
                        {
                            flagAnimation = "animation2";
                        }
                        else if (level == 3)
                        {
                            flagAnimation = "animation3";
                        }

                        var flag = CrownDestination.GetComponent<SkeletonGraphic>();
                        if (flag != null)
                        {
                            // Rewinds the flag so the new looping animation starts cleanly.
                            flag.Skeleton.SetToSetupPose();
                            if (flag.AnimationState.GetCurrent(0) != null)
                            {
                                flag.AnimationState.GetCurrent(0).MixTime = 0f;
                                flag.AnimationState.GetCurrent(0).TrackTime = 0f;
                            }
                            flag.AnimationState.SetAnimation(0, flagAnimation, true);
                        }

                        // Pulses the destination to 1.5x and back over 0.3s; the final assignment
                        // pins its scale at exactly one.
                        CrownDestination.transform.DOScale(Vector3.one * 1.5f, 0.15f).SetEase(Ease.Linear).SetAutoKill(true).
                        OnComplete(() =>
                        {
                            CrownDestination.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.Linear).SetAutoKill(true).
                            OnComplete(() =>
                            {
                                CrownDestination.transform.localScale = Vector3.one;
                            });
                        });
                    });
                });
            });
        });
    }

    public void HideLevelUpAnimation()
    {
        // Restores the layout from before the animation: the crown is back under the panel at its
        // centre, opaque and full size, and the panel is opaque at scale one. The parent is then
        // hidden.
        this.ParentPanel.gameObject.SetActive(true);
        this.LevelUpPnl.localScale = Vector3.one;

        var cg = LevelUpPnl.GetComponent<CanvasGroup>();
        cg.alpha = 1f;

        CrownIconImg.transform.parent = LevelUpPnl.transform;
        CrownIconImg.transform.localPosition = Vector3.zero;
        CrownIconImg.color = Color.white;
        CrownIconImg.transform.localScale = Vector3.one;
        LevelUpPnl.transform.localScale = Vector3.one;

        this.ParentPanel.gameObject.SetActive(false);
    }

    public void SetFlagSkeletonAlpha(float alpha)
    {
        if (_FlagSkeleton == null)
        {
            // Caches the flag skeleton on first use; SetFlagSkeletonActive does nothing until this
            // has run once.
            _FlagSkeleton = CrownDestination.GetComponent<SkeletonGraphic>();
            _FlagSkeleton.Skeleton.SetColor(Color.white * alpha);
        }
        else
        {
            _FlagSkeleton.Skeleton.SetColor(Color.white * alpha);
        }
    }

    public void SetFlagSkeletonActive(bool active)
    {
        if (_FlagSkeleton != null)
        {
            _FlagSkeleton.gameObject.SetActive(active);
        }
    }
}
