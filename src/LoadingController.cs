/*
 * Shows a full-screen loading overlay with a progress bar while it changes scenes. LoadingScene
 * resets the bar, shows the overlay and fades it in. The fade callback then starts LoadAsynScene,
 * and an asset unload is requested right away. The coroutine holds back scene activation while the
 * bar fills, then lets the scene activate. It waits for ScenePrepareDone and then fades the
 * overlay out and disables it. For the gameplay and tutorial scenes, ScenePrepareDone starts
 * false, so the overlay stays until other code sets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingController : PineGameObject
{
    #region Constanst
    public static LoadingController Instance;
    /// <summary>
    /// Length in seconds of each fade in or out.
    /// </summary>
    public float FADE_ANIM_DURATION = 0.1f;

    [Header("Loading Parameters")]
    public CanvasGroup CanvasGroup_CP;
    public Text LoadingTxt;

    [Header("Loading Bar")]
    public RectTransform LoadingBar;

    [Header("Speed of bar")]
    public float SpeedBar = 1f;
    /// <summary>
    /// This class sets it to true only when loading scenes other than GAMEPLAY and TUT_GAMEPLAY.
    /// For those two, the overlay stays up until code elsewhere sets it.
    /// </summary>
    public bool ScenePrepareDone;
    #endregion

    #region Initialize
    protected override void Awake()
    {
        base.Awake();
        this.CreateSingleton<LoadingController>(ref Instance, true);

        // The overlay starts hidden, and it neither takes input nor blocks raycasts.
        this.SetEnableCanvasGroup(false);
    }

    public void LoadingScene(string sceneName)
    {
        this.LoadingBar.SetLocalScaleX(0);
        this.SetEnableCanvasGroup(true);
        if (sceneName.Equals(SCENE_NAME.GAMEPLAY) || sceneName.Equals(SCENE_NAME.TUT_GAMEPLAY))
        {
            this.ScenePrepareDone = false;
        }
        else
            this.ScenePrepareDone = true;

        this.FadeInCanvasGroup(() =>
        {
            this.StartCoroutine(this.LoadAsynScene(sceneName));
        });

        // Called straight away, so the unload runs while the fade-in is still going, not after the
        // new scene loads.
        ResourceManager.Instance.UnloadAssets();
    }

    /// <summary>
    /// Skips the overlay, the bar and the ScenePrepareDone wait entirely.
    /// </summary>
    public void LoadingSceneImmediate(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }

    private IEnumerator LoadAsynScene(string loadingSceneName)
    {
        Application.backgroundLoadingPriority = ThreadPriority.High;
        var asynOpera = SceneManager.LoadSceneAsync(loadingSceneName, LoadSceneMode.Single);
        // While activation is held back, Unity reports progress of at most 0.9, so process stays
        // at 90 or below inside the loop.
        asynOpera.allowSceneActivation = false;

        var process = 0;
        var scaleX = 0.0f;
        this.LoadingBar.SetLocalScaleX(0);
        while (scaleX < 0.98f)
        {
            yield return null;
            process = (int)(asynOpera.progress * 100);

            if (!this.ScenePrepareDone && process > 98)
            {
                process = 98;
            }
            // With SpeedBar 1, scaleX stays at 0 while process is 0. Once process is at least 1,
            // each frame adds 0.02, so the bar reaches 0.98 after 49 frames.
            scaleX = (scaleX + this.SpeedBar * 0.02f > process) ? process : (scaleX + this.SpeedBar * 0.02f);
            this.LoadingBar.SetLocalScaleX(scaleX);
        }
        this.LoadingBar.SetLocalScaleX(1);
        asynOpera.allowSceneActivation = true;

        // Activation has already been allowed, so the new scene may be running while the overlay
        // waits here.
        while (!this.ScenePrepareDone)
        {
            yield return null;
        }

        this.OnLoadingAsynCompleted();
    }

    private void OnLoadingAsynCompleted()
    {
        this.FadeOutCanvasGroup(() =>
        {
            this.SetEnableCanvasGroup(false);
        });
    }

    #region Tween

    private void FadeInCanvasGroup(Action callback)
    {
        FadeCanvasGroup(0, 1, callback);
    }

    private void FadeOutCanvasGroup(Action callback)
    {
        FadeCanvasGroup(1, 0, callback);
    }

    private void FadeCanvasGroup(float originAlpha, float desAlpha, Action callback)
    {
        // The alpha is set to the start value first, so the tween always begins there. The
        // callback runs once the linear tween finishes.
        this.CanvasGroup_CP.alpha = originAlpha;
        LeanTween.value(this.gameObject, originAlpha, desAlpha, FADE_ANIM_DURATION)
                    .setOnUpdate((float value) =>
                    {
                        this.CanvasGroup_CP.alpha = value;
                    }).setEase(LeanTweenType.linear).setOnComplete(callback);
    }

    /// <summary>
    /// Alpha, interactivity and raycast blocking always change together, so a hidden overlay never
    /// swallows touches.
    /// </summary>
    private void SetEnableCanvasGroup(bool enable)
    {
        this.CanvasGroup_CP.alpha = (enable) ? 1 : 0;
        this.CanvasGroup_CP.interactable = enable;
        this.CanvasGroup_CP.blocksRaycasts = enable;
    }
    #endregion
    #endregion
}
