/*
 * Runs the startup splash as a singleton: Start initializes both splash controllers, then one
 * coroutine plays the front splash, waits each frame for its IsCompletedRole, does the same for
 * the back splash, loads the menu scene asynchronously while filling a loading bar, fades
 * everything out over FadeOutDuration and finally destroys this object, whose OnDestroy clears
 * Instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashManagerController : PineGameObject
{
    public static SplashManagerController Instance;

    [Header("Canvas Group")]
    public CanvasGroup CanvasGroup_CP;

    [Header("Loading Bar")]
    public RectTransform LoadingBar;

    [Header("Animation Phase controllers")]
    public FrontSlashScreenController Front_GC;
    public BackSplashScreenController Back_GC;

    [Header("Speed of bar")]
    public float SpeedBar = 1f;

    [Header("Fade out duration")]
    public float FadeOutDuration = 1f;

    #region Main method

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton(ref Instance, true, true);
    }

    void Start()
    {
        Front_GC.Initialize();
        Back_GC.Initialize();

        StartCoroutine(StartLoadingMenu());
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    #endregion Main method

    #region Other method

    IEnumerator StartLoadingMenu()
    {
        LoadingBar.SetLocalScaleX(0f);

        Front_GC.StartAnim();

        while (!Front_GC.IsCompletedRole)
        {
            yield return null;
        }

        Back_GC.StartAnim();

        while (!Back_GC.IsCompletedRole)
        {
            yield return null;
        }

        AsyncOperation ao = SceneManager.LoadSceneAsync(SCENE_NAME.MENU);
        ao.allowSceneActivation = true;

        float scaleX = 0f;
        
        LoadingBar.SetLocalScaleX(0f);
        


        while (scaleX < 1f)
        {
            // The bar moves only once the load reports over 0.99, then grows SpeedBar * 0.02 per
            // frame, capped at the progress; with SpeedBar 1 it needs 50 frames to go from 0 to 1,
            // and the loop ends only when progress reaches 1.
            if (scaleX < ao.progress && ao.progress > 0.99f)
            {
                scaleX = scaleX + SpeedBar * 0.02f > ao.progress ? ao.progress : scaleX + SpeedBar * 0.02f;
            }

            LoadingBar.SetLocalScaleX(scaleX);

            yield return null;
        }

        yield return new WaitForSeconds(0.1f);
        float begin = 1f;
        float end = 0f;
        float time = 0f;
        while (time < FadeOutDuration)
        {
            // Linear fade from 1 to 0: with FadeOutDuration 1 and time 0.25 alpha is 0.75.
            float alpha = begin + (end - begin) * (time / FadeOutDuration);
            CanvasGroup_CP.alpha = alpha;
            Front_GC.UpdateCanvasGroupAlpha(alpha);
            Back_GC.UpdateCanvasGroupAlpha(alpha);

            time += Time.deltaTime;
            yield return null;
        }

        ao.allowSceneActivation = false;

        OnCompleteLoading();
    }

    void OnCompleteLoading()
    {
        Destroy(gameObject);
    }

    #endregion Other method
}
