/*
 * Shows the end-of-battle screen. Initialize stores the star count and the XP, trophy and money
 * bonuses, loads a win or lose animation prefab from Resources, parents it under the panel image
 * and hides the star and button panels. PlayAnimEndBattle fades the panel in and starts that
 * animation when the fade completes. The animation is handed this object and calls
 * OnEndAnimationAppearance, whose coroutine reveals the stars, counts up the bonus texts and fades
 * in the buttons. The _IsLocked flag is shared by the coroutine, the counting callbacks and the
 * button handlers. Initialize must run first, because it creates the animation instance and caches
 * the canvas groups that the other methods use.
 */
#region System

using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
#endregion

#region Implement
public class GUIEndBattle : PineGameObject
{
    #region Var

    /// <summary>
    /// Full-screen backdrop. Initialize makes it transparent black and picks its sprite by result,
    /// and the result animation is parented under it.
    /// </summary>
    public Image PanelImage;

    [Header("Top Components")]
    public RectTransform StarPanel;
    public RectTransform BtnPanel;
    /// <summary>
    /// The two star icons, used as indices 0 and 1 by the reveal coroutine. Each needs a
    /// ParticleSystem as its first child, which PrepareGUI stops and the win reveal plays.
    /// </summary>
    public RectTransform FirstStartCore;
    public RectTransform MainStartCore;

    [Header("Bonus Components")]
    public RectTransform XpPanel;
    public Text XpTxt;
    public RectTransform ScorePanel;
    public Text ScoreTxt;
    public RectTransform MoneyPanel;
    public Text MoneyTxt;

    [Header("Bottom Button Components")]
    public RectTransform StatisticsBtn;
    public RectTransform OkBtn;

    /// <summary>
    /// Resources paths of the EndBattleAnimation prefabs instantiated for a win and for a loss.
    /// </summary>
    private const string Win_Path = "Prefabs/GUI/WinLose/WinSpine";
    private const string Lose_Path = "Prefabs/GUI/WinLose/LoseSpine";

    private EndBattleAnimation _EndAnimation;
    /// <summary>
    /// Number of stars to reveal. The reveal loop indexes the two-element star array with it, so it
    /// is used as 0 to 2.
    /// </summary>
    private int _NumberStar;
    private int _TrophyBonus;
    private int _XpBonus;
    private int _MoneyBonus;
    /// <summary>
    /// Gate for both button handlers. Initialize sets it, the XP counting callback clears it (or it
    /// is cleared at once on a loss with no XP), and the coroutine sets it again while the button
    /// panel fades in.
    /// </summary>
    private bool _IsLocked;

    /// <summary>
    /// Taken in Initialize from the star and button panels, so both panels must carry a
    /// CanvasGroup.
    /// </summary>
    private CanvasGroup StarPnlCanvasGroup;
    private CanvasGroup BtnPnlCanvasGroup;
    private bool _IsWin;

    #endregion

    #region Function

    /// <summary>
    /// Must be called before PlayAnimEndBattle. It shows this object, stores the results, creates
    /// the result animation and resets every panel to hidden through PrepareGUI.
    /// </summary>
    public void Initialize(bool isWin, int numberStar, int xpBonus, int trophyBonus, int moneyBonus)
    {
        this.gameObject.SetActive(true);

        // Starts fully transparent so PlayAnimEndBattle can fade it up to opaque white.
        PanelImage.color = new Color(0f, 0f, 0f, 0f);
        _NumberStar = numberStar;
        _TrophyBonus = trophyBonus;
        _XpBonus = xpBonus;
        _MoneyBonus = moneyBonus;

        if (isWin)
        {
            _EndAnimation = Instantiate(Resources.Load<EndBattleAnimation>(Win_Path));
            PanelImage.sprite = GameManagerController.Instance.Resource_GC.GetGUISprite("transparent_ui_win");
        }
        else
        {
            _EndAnimation = Instantiate(Resources.Load<EndBattleAnimation>(Lose_Path));
            PanelImage.sprite = GameManagerController.Instance.Resource_GC.GetGUISprite("transparent_ui_lose");
        }

        StarPnlCanvasGroup = StarPanel.GetComponent<CanvasGroup>();
        BtnPnlCanvasGroup = BtnPanel.GetComponent<CanvasGroup>();

        RectTransform rect = _EndAnimation.GetComponent<RectTransform>();
        // Passing false keeps the prefab's local layout values. The animation is then centred
        // under the panel at unit scale.
        rect.SetParent(PanelImage.rectTransform, false);
        rect.anchoredPosition = Vector3.zero;
        rect.localScale = Vector3.one;

        // Gives the animation this object so it can call OnEndAnimationAppearance back.
        _EndAnimation.Initialize(this);

        // Stays locked until the reveal finishes, so OK and Statistics do nothing during the
        // animation.
        _IsLocked = true;
        _IsWin = isWin;

        PrepareGUI();
    }

    /// <summary>
    /// After a 0.1 s delay, fades the panel from transparent to opaque white and then starts the
    /// result animation. A win fades over 0.5 s with an ease-in, a loss over 0.75 s with an
    /// ease-out. The result sound starts right away, not after the fade.
    /// </summary>
    public void PlayAnimEndBattle()
    {
        Ease ease = Ease.InCubic;
        float delay = 0.50f;
        if (!_IsWin)
        {
            ease = Ease.OutCubic;
            delay = 0.75f;
        }

        Color desColor = new Color(1F, 1F, 1F, 1F);
        DOTween.To(() => { return PanelImage.color; }, (Color value) =>
        {
            PanelImage.color = value;

        }, desColor, delay).SetEase(ease).SetDelay(0.10F)
            .SetAutoKill(true).OnComplete(delegate
            {
                _EndAnimation.PlayAnimation();
            });

        if (_IsWin)
        {
            AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_WIN_END_BATTLE, 1F);
        }
        else
        {
            AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_LOSE_END_BATTLE, 1F);
        }
    }

    public void OnEndAnimationAppearance()
    {
        // Runs the reveal of stars, bonuses and buttons as a coroutine on this object.
        StartCoroutine(PlayAnimationGUIAppearance());
    }

    public void OnBtnStatisticsPress()
    {
        if (_IsLocked)
            return;
        // In replay mode neither button does anything.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
            return;

        GUIController.Instance.DisplayStatisticGUI(true, true, null);
    }

    public void OnBtnOkPress()
    {
        if (_IsLocked)
            return;
        if (GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
            return;


        // Resets the game through the network controller and fades the loading music in.
        GameManagerController.Instance.NetworkServer_GC.ResetGame();

        AudioController.Instance.PlayMusicFadeIn(AudioClipDefines.Instance.BG_INGAME_LOADING,
            3, null);
    }

    /********************* PRIVATE ********************/
    #region Private

    private void PrepareGUI()
    {
        // Hides the stars and stops their particles so the reveal starts from nothing. Both star
        // images are made transparent in either branch.
        StarPanel.gameObject.SetActive(false);
        FirstStartCore.GetChild(0).GetComponent<ParticleSystem>().Stop();
        MainStartCore.GetChild(0).GetComponent<ParticleSystem>().Stop();

        // On a loss, the trophy count is shown at once and the XP panel only if there is XP to
        // count. On a win, every text starts at 0 and counts up later.
        if (!_IsWin)
        {
            FirstStartCore.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            MainStartCore.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);

            // bonus
            if (_XpBonus > 0)
            {
                XpPanel.gameObject.SetActive(true);
            }
            else
            {
                XpPanel.gameObject.SetActive(false);
            }

            ScorePanel.gameObject.SetActive(true);
            
            ScoreTxt.text = _TrophyBonus.ToString();
            XpTxt.text = "0";
            ScoreTxt.text = _TrophyBonus.ToString();
            MoneyTxt.text = "0";
        }
        else
        {
            FirstStartCore.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            // Scaled up here so the win reveal can scale each star back down to one.
            FirstStartCore.transform.localScale *= 2;
            MainStartCore.GetComponent<Image>().color = new Color(0f, 0f, 0f, 0f);
            MainStartCore.transform.localScale *= 2;

            XpTxt.text = "0";
            ScoreTxt.text = "0";
            MoneyTxt.text = "0";
        }

        // Both panels start invisible. The coroutine fades the star panel in first and the button
        // panel last.
        StarPnlCanvasGroup.alpha = 0f;
        BtnPnlCanvasGroup.alpha = 0f;

    }

    private IEnumerator PlayAnimationGUIAppearance()
    {
        StarPanel.gameObject.SetActive(true);

        // The fade has a 0.25 s delay and the coroutine also waits 0.25 s, so the stars start
        // appearing as the star panel begins to fade in.
        DOTween.To(() =>
        {
            return StarPnlCanvasGroup.alpha;

        }, (float value) =>
        {
            StarPnlCanvasGroup.alpha = value;

        }, 1F, 0.25F).SetEase(Ease.Linear).SetAutoKill(true).SetDelay(0.25F);
        yield return new WaitForSeconds(0.25F);

        // start core
        float delayTime = 0f;
        int indexSound = 0;
        RectTransform[] rectTransforms = new RectTransform[] { FirstStartCore, MainStartCore };
        // On a loss, every star fades in at once over 0.35 s and the wait is 0.25 s. On a win,
        // star i starts at i×0.3 s, fading over 0.4 s and shrinking over 0.3 s. With two stars the
        // second finishes at 0.6 s or 0.7 s, inside the 1 s wait.
        for (int i = 0; i < _NumberStar; i++)
        {
            if (!_IsWin)
            {
                Image image = rectTransforms[i].GetComponent<Image>();
                DOTween.To(() =>
                {
                    return image.color;
                },
                (Color colorValue) =>
                {
                    image.color = colorValue;
                },
                Color.white,
                0.35F).SetEase(Ease.InExpo).SetAutoKill(true);

                delayTime = 0.25f;
            }
            else
            {
                Image image = rectTransforms[i].GetComponent<Image>();
                DOTween.To(() =>
                {
                    return image.color;
                },
                (Color colorValue) =>
                {
                    image.color = colorValue;
                },
                Color.white,
                0.4F)
                .SetEase(Ease.Linear).SetDelay(i * 0.3f)
                .SetAutoKill(true);

                rectTransforms[i].DOScale(Vector3.one, 0.3F).SetEase(Ease.InBack).SetDelay(i * 0.3f)
                    .SetAutoKill(true).OnComplete(delegate
                    {
                        image.transform.GetChild(0).GetComponent<ParticleSystem>().Play(true);

                        // indexSound is shared by both completion callbacks, so the first star to
                        // finish plays the tower medal sound and the second plays the castle medal
                        // sound.
                        switch (indexSound)
                        {
                            case 0:
                                AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_END_BATTLE_TOWER_MEDAL, 1F);
                                indexSound += 1;

                                break;
                            case 1:
                                AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_END_BATTLE_CASTLE_MEDAL, 1F);
                                indexSound += 1;

                                break;
                        }
                    });

                delayTime = 1f;
            }
        }

        // Only the last iteration's value counts. With no stars it stays 0 and counting starts at
        // once.
        yield return new WaitForSeconds(delayTime);

        // Starts the bonus counting. The button panel below waits for its callback to clear
        // _IsLocked.
        OnEndBattleDoneAppearanceAnimation();
        float animTime = 0.25f;
        // In tutorial mode the button panel is never faded in here.
        if (GAME_SETTING.GAME_MODE != GAME_MODE.TUTORIAL)
        {
            yield return new WaitForSeconds(animTime);

            // Waits for the counting callback to unlock, then locks again so the buttons can't be
            // pressed during the 0.25 s fade.
            while (_IsLocked)
                yield return null;

            _IsLocked = true;

            DOTween.To(() =>
            {
                return BtnPnlCanvasGroup.alpha;

            }, (float value) =>
            {
                BtnPnlCanvasGroup.alpha = value;

            }, 1F, 0.25F).SetEase(Ease.Linear).SetAutoKill(true);

            yield return new WaitForSeconds(animTime);

            _IsLocked = false;
        }
    }

    /// <summary>
    /// On a loss, the trophy text is set directly and only XP counts up; the lock is cleared when
    /// counting ends, or at once if there is no XP. On a win, both panels show, and XP and trophies
    /// count together over 1.25 s. The XP callback either resets the game (tutorial) or unlocks.
    /// </summary>
    private void OnEndBattleDoneAppearanceAnimation(float delayTime = 0f)
    {
        if (!_IsWin)
        {
            ScoreTxt.text = _TrophyBonus.ToString();

            if (_XpBonus > 0)
            {
                StartCoroutine(CountingScoreAnimate(XpTxt, 0, _XpBonus, 1.25f, delayTime, delegate
                {
                    _IsLocked = false;
                }));
            }
            else
            {
                _IsLocked = false;
            }
        }
        else
        {
            XpPanel.gameObject.SetActive(true);
            ScorePanel.gameObject.SetActive(true);

            StartCoroutine(CountingScoreAnimate(XpTxt, 0, _XpBonus, 1.25f, delayTime, delegate
            {
                if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                {
                    GameManagerController.Instance.NetworkServer_GC.ResetGame();
                }
                else
                {

                    _IsLocked = false;
                }

            }));

            StartCoroutine(CountingScoreAnimate(ScoreTxt, 0, _TrophyBonus, 1.25f, delayTime, null));
        }
    }

    /// <summary>
    /// Counts ScoreTxt from 0 to the trophy bonus over 1.25 s after delayTime. Time is clamped to
    /// the duration, and the text ends on the exact value before unlocking.
    /// </summary>
    private IEnumerator CountingScore(float delayTime = 0f)
    {
        yield return new WaitForSeconds(delayTime);

        int score = 0;
        int desScore = _TrophyBonus;
        float duration = 1.25f;
        float time = 0;

        float gap = (desScore - score);

        while (time < duration)
        {
            // The value is computed before time advances, so the first frame shows 0. For example,
            // 100 trophies at 0.625 s shows 50.
            int thisScore = (int)(gap * (time / duration));
            float updateTime = Time.deltaTime;
            time = (time + updateTime) > duration ? duration : (time + updateTime);
            ScoreTxt.text = thisScore.ToString();
            yield return null;
        }

        ScoreTxt.text = _TrophyBonus.ToString();

        _IsLocked = false;
    }

    /// <summary>
    /// After delayTime, writes "+" and the truncated count every frame. For example, endNumber 50
    /// over 1.25 s shows "+20" at 0.5 s. It always ends on the exact endNumber before running the
    /// callback, and a duration of 0 or less skips the loop.
    /// </summary>
    private IEnumerator CountingScoreAnimate(Text guiText, int startNumber, int endNumber, float duration = 1.25f,
        float delayTime = 0f, System.Action callback = null)
    {
        yield return new WaitForSeconds(delayTime);

        float time = 0;

        float gap = (endNumber - startNumber);
        string prefix = "+";

        while (time < duration)
        {
            int thisScore = (int)(gap * (time / duration));
            guiText.text = prefix + thisScore;
            time += Time.deltaTime;
            yield return null;
        }

        guiText.text = prefix + endNumber;

        if (callback != null)
            callback();
    }

    #endregion

    #endregion
}
#endregion
