/*
 * Fades a looping Spine logo and its canvas group in from fully transparent, then raises
 * IsCompletedRole so a caller polling that flag can move on. Initialize must run first: it caches
 * the CanvasGroup that StartAnim and UpdateCanvasGroupAlpha write to, and ResetToInit hides
 * everything.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackSplashScreenController : PineGameObject
{
    CanvasGroup m_CanvasGroup_CP;

    [Header("Logo spine animation")]
    public Spine.Unity.SkeletonGraphic LogoSkeleton;

    public const string LOGO_IDLE_ANIM_NAME = "title_fix";

    public bool IsCompletedRole { get; private set; }

    public void Initialize()
    {
        m_CanvasGroup_CP = GetComponent<CanvasGroup>();

        ResetToInit();
    }

    public void StartAnim()
    {
        StartCoroutine(StartAnimCoroutine());
    }

    public void UpdateCanvasGroupAlpha(float alpha)
    {
        m_CanvasGroup_CP.alpha = alpha;
        Color color = LogoSkeleton.color;
        color.a = alpha;
        LogoSkeleton.color = color;
    }

    IEnumerator StartAnimCoroutine()
    {
        // Each update writes the logo colour and copies its alpha to the canvas group, so both
        // reach 1 together after 1 s.
        LeanTween.value(this.gameObject, PineUtil.COLOR_ZERO_ALPHA, Color.white, 1f).setEase(LeanTweenType.linear).setOnUpdate((Color colorValue) =>
        {
            LogoSkeleton.color = colorValue;
            m_CanvasGroup_CP.alpha = LogoSkeleton.color.a;
        });

        // The extra 0.1 s lets the 1 s fade finish before the flag is raised.
        yield return new WaitForSeconds(1.1f);

        IsCompletedRole = true;
    }

    void ResetToInit()
    {
        IsCompletedRole = false;

        LogoSkeleton.AnimationState.SetAnimation(0, LOGO_IDLE_ANIM_NAME, true);
        LogoSkeleton.color = PineUtil.COLOR_ZERO_ALPHA;

        m_CanvasGroup_CP.alpha = 0f;
    }
}
