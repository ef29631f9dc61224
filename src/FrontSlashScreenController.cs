/*
 * Reveals the splash layers in a timed sequence and raises IsCompletedRole for a caller that polls
 * it. Initialize subscribes to the logo's Spine events and resets all three layer images to
 * transparent with an empty logo track; StartAnim then runs the fade sequence, which a matching
 * Spine event also starts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FrontSlashScreenController : PineGameObject
{
    CanvasGroup m_CanvasGroup_CP;

    [Header("Logo animation spine")]
    public Spine.Unity.SkeletonGraphic LogoSkeleton;

    public const string LOGO_APPEARANCE_ANIM_NAME = "title_appear2";
    public const string LOGO_APPEARANCE_ANIM_EVENT_NAME = "end_anim";

    [Header("Layer images")]
    public Image LayerImg_1;
    public Image LayerImg_2;
    public Image LayerImg_3;

    public bool IsCompletedRole { get; private set; }

    public void Initialize()
    {
        LogoSkeleton.AnimationState.Event += LogoSkeleton_AnimationState_Event;

        m_CanvasGroup_CP = GetComponent<CanvasGroup>();
        ResetToInit();
    }

    public void StartAnim()
    {
        ShowLayerImages();
    }

    public void UpdateCanvasGroupAlpha(float alpha)
    {
        m_CanvasGroup_CP.alpha = alpha;
    }

    void ResetToInit()
    {
        IsCompletedRole = false;
        LogoSkeleton.AnimationState.SetEmptyAnimation(0, 0f);

        LayerImg_1.color = PineUtil.COLOR_ZERO_ALPHA;
        LayerImg_2.color = PineUtil.COLOR_ZERO_ALPHA;
        LayerImg_3.color = PineUtil.COLOR_ZERO_ALPHA;
    }

    void ShowLayerImages()
    {
        // Each call starts a separate coroutine; nothing stops one already running.
        StartCoroutine(ShowLayerImagesCoroutine());
    }

    IEnumerator ShowLayerImagesCoroutine()
    {

        // Timeline: logo hidden, 1 s pause, layer 1 fades in over 1 s, 1.1 s later layers 2 and 3
        // fade in together over 1 s, and the flag is raised 0.2 s into that second fade, about 2.3
        // s after the start.
        LogoSkeleton.color = PineUtil.COLOR_ZERO_ALPHA;

        yield return new WaitForSeconds(1f);
        Color layer1Color = LayerImg_1.color;
        LeanTween.value(LayerImg_1.gameObject, layer1Color, Color.white, 1f).setEase(LeanTweenType.linear).setOnUpdate((Color valueColor) =>
        {
            LayerImg_1.color = valueColor;
        });

        yield return new WaitForSeconds(1.1f);

        Color layer23Color = LayerImg_2.color;
        LeanTween.value(LayerImg_2.gameObject, layer23Color, Color.white, 1f).setEase(LeanTweenType.linear).setOnUpdate((Color valueColor) =>
        {
            LayerImg_2.color = valueColor;
            LayerImg_3.color = valueColor;
        });

        yield return new WaitForSeconds(0.2f);

        IsCompletedRole = true;
    }

    #region Spine animation callback


    void LogoSkeleton_AnimationState_Complete(Spine.TrackEntry trackEntry)
    {
        // Reacts only when the finished track entry is the appearance animation.
        if (trackEntry.animation.name.Equals(LOGO_APPEARANCE_ANIM_NAME))
        {
            ShowLayerImages();
        }
    }

    void LogoSkeleton_AnimationState_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {

        // Only the end_anim event fired by the title_appear2 animation starts the sequence.
        if (trackEntry.animation.name.Equals(LOGO_APPEARANCE_ANIM_NAME) && e.data.name.Equals(LOGO_APPEARANCE_ANIM_EVENT_NAME))
        {
            ShowLayerImages();
        }
    }

    void SetLogoAnim(string animName, bool isLoop)
    {
        LogoSkeleton.AnimationState.SetAnimation(0, animName, isLoop);
    }
    #endregion 

}
