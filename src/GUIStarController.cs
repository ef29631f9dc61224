/*
 * Plays the star-award animation for a two-sided battle GUI, where home and visitor each have a
 * main star and a first star. Reset hides every star image and both award panels and stops the
 * four current-star particle systems, and Initialize calls it to set that hidden state before any
 * award plays. The two public play methods only pick which panel, star image, target slot and
 * particle system to hand to one private chain of tweens. In that chain the panel fades in, an
 * enlarged star shrinks into view, flies to its slot, lights that slot and starts the slot's
 * particles. FadeOutGUIWhenEndBattle fades both current-star groups and stops the same four
 * particle systems.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GUIStarController : PineGameObject {
    #region Properties
    [Header("Getting Stars Properties")]
    public RectTransform GettingHomeStarPanel;
    public RectTransform GettingVisitorStarPanel;
    public RectTransform GettingHomeMainStarCore;
    public RectTransform GettingHomeFirstStarCore;
    public RectTransform GettingVisitorMainStarCore;
    public RectTransform GettingVisitorFirstStarCore;
    public Text GettingHomePlayerNameTxt;
    public Text GettingVisitorPlayerNameTxt;

    [Header("Canvas Groups")]
    public CanvasGroup CurrentHomeCG;
    public CanvasGroup CurrentVisitorCG;

    [Header("Curent Star Properties")]
    public RectTransform CurrentHomeMainStarCore;
    public RectTransform CurrentHomeFirstStarCore;
    public RectTransform CurrentVisitorMainStarCore;
    public RectTransform CurrentVisitorFirstStarCore;
    public ParticleSystem CurrentHomeMainStarCoreParticle;
    public ParticleSystem CurrentHomeFirstStarCoreParticle;
    public ParticleSystem CurrentVisitorMainStarCoreParticle;
    public ParticleSystem CurrentVisitorFirstStarCoreParticle;
    #endregion
    #region Methods
    public void Initialize() {
        Reset();
    }

    public void Reset() {
        // Each star is set to white with alpha 0, so the later tweens toward Color.white only fade
        // it in and never change its hue. Every referenced RectTransform needs an Image, and each
        // panel needs a CanvasGroup, for these lookups to succeed.
        GettingHomeMainStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GettingHomeFirstStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GettingVisitorMainStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GettingVisitorFirstStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        GettingHomeStarPanel.GetComponent<CanvasGroup>().alpha = 0;
        GettingVisitorStarPanel.GetComponent<CanvasGroup>().alpha = 0;
        CurrentHomeMainStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        CurrentHomeFirstStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        CurrentVisitorMainStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        CurrentVisitorFirstStarCore.GetComponent<Image>().color = new Color(1, 1, 1, 0);
        
        CurrentHomeMainStarCoreParticle.Stop();
        CurrentHomeFirstStarCoreParticle.Stop();
        CurrentVisitorMainStarCoreParticle.Stop();
        CurrentVisitorFirstStarCoreParticle.Stop();
    }

    /// <summary>
    /// Both the main and the first star use the same home panel, so two awards played at once tween
    /// the alpha of the same CanvasGroup.
    /// </summary>
    public void PlayHomeGettingStarAnim(bool isMain) {
        if (isMain) {
            PlayGetStarAnim(GettingHomeStarPanel, GettingHomeMainStarCore, CurrentHomeMainStarCore, CurrentHomeMainStarCoreParticle);
        }
        else {
            PlayGetStarAnim(GettingHomeStarPanel, GettingHomeFirstStarCore, CurrentHomeFirstStarCore, CurrentHomeFirstStarCoreParticle);
        }
    }

    public void PlayVisitorGettingStarAnim(bool isMain) {
        if (isMain) {
            PlayGetStarAnim(GettingVisitorStarPanel, GettingVisitorMainStarCore, CurrentVisitorMainStarCore, CurrentVisitorMainStarCoreParticle);
        }
        else {
            PlayGetStarAnim(GettingVisitorStarPanel, GettingVisitorFirstStarCore, CurrentVisitorFirstStarCore, CurrentVisitorFirstStarCoreParticle);
        }
    }

    /// <summary>
    /// Both fades run in parallel over the same duration, and the particles stop at once rather
    /// than when the fade ends. The tweens are not stored, so this class cannot cancel them.
    /// </summary>
    public void FadeOutGUIWhenEndBattle(float time) {
        DOTween.To(() => CurrentHomeCG.alpha,
                   (value) => CurrentHomeCG.alpha = value,
                   0,
                   time);

        DOTween.To(() => CurrentVisitorCG.alpha,
                   (value) => CurrentVisitorCG.alpha = value,
                   0,
                   time);
        
        CurrentHomeMainStarCoreParticle.Stop();
        CurrentHomeFirstStarCoreParticle.Stop();
        CurrentVisitorMainStarCoreParticle.Stop();
        CurrentVisitorFirstStarCoreParticle.Stop();
    }

    public void SetHomePlayerName(string playerName) {
        GettingHomePlayerNameTxt.text = playerName;
    }

    /// <summary>
    /// Despite the enemy wording, this writes the visitor-side name text.
    /// </summary>
    public void SetEnemyPlayerName(string playerName) {
        GettingVisitorPlayerNameTxt.text = playerName;
    }

    /// <summary>
    /// The timeline is a 0.15s panel fade-in, a 0.25s delay, a 0.25s shrink and fade-in, a 0.5s
    /// delay, a 0.6s flight and a 0.1s slot fade-in, about 1.85s in total before the star is
    /// restored.
    /// </summary>
    private void PlayGetStarAnim(RectTransform starPanel, RectTransform gettingStar, RectTransform currentStar, ParticleSystem gettingEffect) {
        // Each call loads and instantiates its own burst effect. The effect plays once where the
        // star appears and once where it lands, and is destroyed 0.5s after the slot lights.
        ParticleSystem eff = Instantiate(Resources.Load<ParticleSystem>("Prefabs/Effects/Particle/particle_you_win_02"));
        CanvasGroup starPanelCanvas = starPanel.GetComponent<CanvasGroup>();
        // The star grows fourfold from its current scale, and the sequence below always ends it at
        // Vector3.one. For example, a star at scale 1 jumps to 4 and then shrinks back to 1.
        gettingStar.localScale = gettingStar.localScale * 4;
        Image gettingStarImg = gettingStar.GetComponent<Image>();
        // The parent is saved so the star can be put back in its own hierarchy once the flight
        // ends.
        RectTransform originParent = (RectTransform)gettingStar.parent;
        Image currentStarImg =  currentStar.GetComponent<Image>();

        DOTween.To(() => starPanelCanvas.alpha,
                    (value) => starPanelCanvas.alpha = value,
                    1,
                    0.15f)
            .SetEase(Ease.Linear)
            .SetAutoKill(true)
            .OnComplete(() => {
                Sequence seq = DOTween.Sequence();
                seq.Append(gettingStar.DOScale(Vector3.one, 0.25f));
                seq.Join(DOTween.To(() => gettingStarImg.color,
                                   (value) => gettingStarImg.color = value,
                                   Color.white,
                                   0.25f));
                // The delay counts from the moment the panel is fully visible, because this
                // sequence is built in the panel tween's OnComplete.
                seq.SetDelay(0.25f);
                seq.SetAutoKill(true);
                seq.OnComplete(() => {
                    eff.transform.parent = gettingStar.parent;
                    eff.transform.position = gettingStar.position;
                    eff.Play(true);
                    // The star leaves the panel hierarchy before seq1 fades the panel's
                    // CanvasGroup to 0. A CanvasGroup's alpha also applies to its children, so the
                    // star would otherwise fade out with the panel.
                    gettingStar.parent = this.C_Transform;
                    Sequence seq1 = DOTween.Sequence();
                    // The target world position is read once, when the tween is built, so a slot
                    // that moves during the flight is not followed.
                    seq1.Append(DOTween.To(() => gettingStar.position,
                                            (value) => gettingStar.position = value,
                                            currentStar.position,
                                            0.6f));
                    // During the 0.6s flight the scale goes 1 to 3 over 0.2–0.4s, then 3 to 0.9
                    // over 0.4–0.6s, so the pulse ends exactly as the star arrives.
                    seq1.Insert(0.2f, gettingStar.DOScale(3f, 0.2f));
                    seq1.Insert(0.4f, gettingStar.DOScale(0.9f, 0.2f));
                    // The panel fades out over the first 0.4s of the flight, in parallel with the
                    // move.
                    seq1.Insert(0, DOTween.To(() => starPanelCanvas.alpha,
                                    (value) => starPanelCanvas.alpha = value,
                                    0,
                                    0.4f));
                    seq1.SetDelay(0.5f);
                    seq1.SetAutoKill(true);
                    seq1.OnComplete(() => {
                        eff.transform.parent = gettingStar.parent;
                        eff.transform.position = gettingStar.position;
                        eff.Play(true);
                        DOTween.To(() => currentStarImg.color,
                                (value) => currentStarImg.color = value,
                                Color.white,
                                0.1f)
                            .SetEase(Ease.Linear)
                            .SetAutoKill(true)
                            .OnComplete(() => {
                                // The star returns to its original parent at anchored position
                                // zero. It stays white at scale 0.9, and only Reset hides it
                                // again.
                                gettingStar.parent = originParent;
                                gettingStar.anchoredPosition = Vector3.zero;
                                // The slot's own particles keep running until Reset or
                                // FadeOutGUIWhenEndBattle stops them.
                                gettingEffect.Play(true);
                                Destroy(eff.gameObject, 0.5f);
                            });
                    });
                });
            });
    }
    #endregion
}
