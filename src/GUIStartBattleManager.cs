/*
 * Plays the battle-start intro: a black panel eases to partial transparency, a line background
 * drops in, and a Spine sword animation plays with a sound. After that both name plates slide back
 * from off-screen and two slide images shoot outward. Finally the whole canvas group fades, the
 * panel scales up, the object deactivates and a callback runs. Initialize records the resting
 * positions and then calls PrepareStartBattleAnim to displace everything, and PlayStartBattleAnim
 * tweens back to those recorded positions. Initialize must therefore run before playing.
 * DestroyPineGameObject removes the Spine event handler that Initialize adds.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GUIStartBattleManager : PineGameObject {
    #region Constants
    /// <summary>
    /// This name is set on Spine track 0 when the intro plays and is compared in the end handler.
    /// </summary>
    private const string START_BATTLE_ANIM_NAME = "01_sword";
    #endregion
    #region Properties
    [Header("GUI Start Battle Component")]
    public Image PanelImage;
    public SkeletonGraphic _StartPineAnimation;
    public RectTransform HomeNamePanel;
    public RectTransform HomeNamePlateImg;
    public Text HomeName;
    public Text HomeSloganTxt;
    public RectTransform VisitorNamePanel;
    public RectTransform VisitorNamePlateImg;
    public Text VisitorName;
    public Text VisitorSloganTxt;
    public Image LineBgImg;
    public Image LeftSlideImg;
    public Image RightSlideImg;

    /// <summary>
    /// These resting positions are recorded in Initialize and used as the return targets of the
    /// slide-in tweens.
    /// </summary>
    private Vector2 HomeNamePlateImgOriginalPos;
    private Vector2 VisitorPlateImgOriginalPos;
    private Vector2 LineBgImgOriginalPos;
    #endregion

    public void Initialize(string homeName, string visitorName) {
        HomeName.text = homeName;
        VisitorName.text = visitorName;
        // The positions must be read before PrepareStartBattleAnim offsets them; otherwise the
        // offset positions would become the return targets.
        HomeNamePlateImgOriginalPos = HomeNamePlateImg.anchoredPosition;
        VisitorPlateImgOriginalPos = VisitorNamePlateImg.anchoredPosition;
        LineBgImgOriginalPos = LineBgImg.rectTransform.anchoredPosition;
        // Each call to Initialize adds another handler, and DestroyPineGameObject removes only
        // one.
        _StartPineAnimation.AnimationState.End += OnSpineAnimationEnd;

        PrepareStartBattleAnim();
    }
    #region Methods
    public void PrepareStartBattleAnim() {
        HomeNamePlateImg.localPosition = new Vector2(HomeNamePlateImg.localPosition.x - 600, HomeNamePlateImg.localPosition.y);
        VisitorNamePlateImg.localPosition = new Vector2(VisitorNamePlateImg.localPosition.x + 600, VisitorNamePlateImg.localPosition.y);
        LineBgImg.transform.localPosition = new Vector2(LineBgImg.transform.localPosition.x, LineBgImg.transform.localPosition.y + 300);
        // Vector4.zero converts to fully transparent black, which hides the line, the slide images
        // and the Spine graphic until their tweens or OnStart callbacks show them.
        LineBgImg.color = Vector4.zero;
        LeftSlideImg.transform.localPosition = Vector3.zero;
        LeftSlideImg.color = Vector4.zero;
        RightSlideImg.transform.localPosition = Vector3.zero;
        RightSlideImg.color = Vector4.zero;
        _StartPineAnimation.color = Vector4.zero;
    }

    /// <summary>
    /// From the call, 0.2s of delay and 0.25s of darkening pass, then 0.5s of delay and 1s of line
    /// movement. After another 2s delay comes a 0.32s scale, so the callback fires about 4.27s
    /// after the call.
    /// </summary>
    public void PlayStartBattleAnim(Action callback = null) {
        // 200 out of 255 gives a panel alpha of about 0.78.
        float opacity = 200;
        // The panel starts fully opaque, so the tween lowers its alpha from 1 to about 0.78 rather
        // than darkening it from clear.
        PanelImage.color = Color.black;
        DOTween.To(() => PanelImage.color,
                   (color) => PanelImage.color = color,
                   new Color(0,0,0,opacity/255),
                   0.25f)
            .SetEase(Ease.InCubic)
            .SetDelay(0.2f)
            .SetAutoKill(true)
            .OnComplete(() => {
                DOTween.To(() => LineBgImg.color,
                        (color) => LineBgImg.color = color,
                        Color.white,
                        1f)
                    .SetEase(Ease.Linear)
                    .SetAutoKill(true)
                    .SetDelay(0.5f)
                    .OnStart(() => {
                        // This runs when the line fade actually starts, after its 0.5s delay, so
                        // the sword animation and the sound line up with the line appearing.
                        _StartPineAnimation.color = Color.white;
                        _StartPineAnimation.AnimationState.SetAnimation(0, START_BATTLE_ANIM_NAME, false);
                        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_START_BATTLE, 1f);
                    });

                // Unlike the other tweens here, this one is not killed automatically when it
                // completes.
                LineBgImg.transform.DOLocalMove(LineBgImgOriginalPos, 1f)
                    .SetEase(Ease.OutBack)
                    .SetDelay(0.5f)
                    .SetAutoKill(false)
                    .OnComplete(() => {
                        HomeNamePlateImg.transform.DOLocalMove(HomeNamePlateImgOriginalPos, 0.2f)
                            .SetEase(Ease.OutBack)
                            .SetDelay(0.1f)
                            .SetAutoKill(true);
                        VisitorNamePlateImg.transform.DOLocalMove(VisitorPlateImgOriginalPos, 0.2f)
                            .SetEase(Ease.OutBack)
                            .SetDelay(0.1f)
                            .SetAutoKill(true);

                        // The slide images start at the local origin and are invisible until their
                        // OnStart, then move 800 units left and right.
                        LeftSlideImg.transform.DOLocalMoveX(-800, 0.5f)
                            .SetEase(Ease.OutExpo)
                            .SetDelay(0.6f)
                            .SetAutoKill(true)
                            .OnStart(() => { LeftSlideImg.color = Color.white; });
                        RightSlideImg.transform.DOLocalMoveX(800, 0.5f)
                            .SetEase(Ease.OutExpo)
                            .SetDelay(0.6f)
                            .SetAutoKill(true)
                            .OnStart(() => { RightSlideImg.color = Color.white; });

                        // This object must carry a CanvasGroup, since the final fade hides
                        // everything under it.
                        CanvasGroup cv = GetComponent<CanvasGroup>();

                        DOTween.To(() => cv.alpha,
                               (value) => cv.alpha = value,
                               0f,
                               0.3f)
                           .SetDelay(2)
                           .SetEase(Ease.Linear)
                           .SetAutoKill(true);

                        // The deactivation and the callback hang on this 0.32s scale, which starts
                        // together with the 0.3s fade and so finishes after it.
                        PanelImage.transform.DOScale(Vector3.one * 1.2f, 0.32f)
                            .SetDelay(2)
                            .SetEase(Ease.Linear)
                            .SetAutoKill(true)
                            .OnComplete(
                                () => {
                                gameObject.SetActive(false);
                                callback?.Invoke();
                            });
                    });
            });
    }

    /// <summary>
    /// The tutorial path skips every tween and hides the object and invokes the callback at once.
    /// </summary>
    public void PlayStartBattleForTutorialAnim(Action callback = null) {
        gameObject.SetActive(false);
        callback?.Invoke();
    }

    public void OnSpineAnimationEnd(Spine.TrackEntry trackEntry) {
        if(trackEntry.Animation.Name.Equals(START_BATTLE_ANIM_NAME)) {

        }
    }

    public override void DestroyPineGameObject(float delay = 0) {
        // The handler is removed before the base destruction.
        _StartPineAnimation.AnimationState.End -= OnSpineAnimationEnd;
        base.DestroyPineGameObject(delay);
    }

    public void SetHomeName(string name) {
        HomeName.text = name;
    }

    public void SetHomeSlogan(string slogan) {
        HomeSloganTxt.text = slogan;
    }

    public void SetVisitorName(string name) {
        VisitorName.text = name;
    }

    public void SetVisitorSlogan(string slogan) {
        VisitorSloganTxt.text = slogan;
    }

    /// <summary>
    /// The plate eases to namePlateToPos over 0.25s, then after a 2.5s delay the group fades out
    /// over 0.5s.
    /// </summary>
    private void PlaySideComponentsAnim(RectTransform namePlate, Vector2 namePlateFromPos, Vector2 namePlateToPos, CanvasGroup cvg) {
        DOTween.To(() => namePlate.anchoredPosition,
                   (Vector2 desValue) => namePlate.anchoredPosition = desValue,
                   namePlateToPos,
                   0.25f)
            .SetEase(Ease.OutBack)
            .SetAutoKill(true)
            .OnComplete(() => {
                DOTween.To(() => cvg.alpha,
                    (float desAlpha) => cvg.alpha = desAlpha,
                    0,
                    0.5f)
                .SetEase(Ease.OutCubic)
                .SetDelay(2.5f)
                .SetAutoKill(true);
            });
    }
    #endregion
}
