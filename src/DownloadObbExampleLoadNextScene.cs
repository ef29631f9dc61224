/*
 * On Android, waits for the main expansion (OBB) file from Google Play, reads it through WWW and
 * then loads the "Splash" scene. OnGUI runs on every GUI event: it resolves the expansion path and
 * logs it once. If the main file is already present it starts loadLevel one time. If it is absent,
 * it calls FetchOBB and starts another loadLevel on each event. Every loadLevel polls until the
 * main path exists, and the downloadStarted flag lets only the first one that gets past polling
 * load the file and switch scenes.
 */
using UnityEngine.UI;

using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class DownloadObbExampleLoadNextScene : MonoBehaviour
{
    // My skin
    [Header("Skin & old UI backgroud")]
    public Texture2D background;
    public GUISkin mySkin;
    [Header("Background Img")]
    public Image BackgroundImg;

    [Header("Config")]
    private string expPath;
    // scene to load after obb file is downloaded
    private string nextScene = "Splash";

    /// <summary>
    /// Collects each logged line, ending each with a newline.
    /// </summary>
    private string logtxt = "";
    /// <summary>
    /// Makes the path logging and the start of loading for an already present main file happen only
    /// once.
    /// </summary>
    private bool alreadyLogged = false;
    private bool downloadStarted = false;

    // Awake
    void Awake ()
	{
    }

    void log(String t)
    {
        logtxt += (t + "\n");
        print("MYLOG " + t);

        Debug.Log("###: " + t);
    }

    void OnGUI()
    {
        // Off Android only a warning label is drawn; nothing is fetched or loaded.
        if (!GooglePlayDownloader.RunningOnAndroid())
        {            
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "Use GooglePlayDownloader only on Android device!");
            return;
        }

        // Get Path
        expPath = GooglePlayDownloader.GetExpansionFilePath();
        // A null path means external storage cannot be reached, so neither a fetch nor a load is
        // started.
        if (expPath == null)
        {
            GUI.Label(new Rect(10, 10, Screen.width - 10, 20), "External storage is not available!");
        }
        else
        {
            string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);

            if (!alreadyLogged)
            {
                alreadyLogged = true;
                log("expPath = " + expPath);
                log("Main = " + mainPath);
                if (mainPath != null)
                    log("Main = " + mainPath.Substring(expPath.Length));

                // Main file is ready. Load it!
                if (mainPath != null)
                {
                    Debug.Log("<>==#### alreadylogged false");
                    StartCoroutine(loadLevel());
                }
            }

            // Main OBB File is not ready.
            if (mainPath == null)
            {
                Debug.Log("<>==#### FetchOBB");
                GooglePlayDownloader.FetchOBB();
                StartCoroutine(loadLevel());
            }
        }
    }


    ///////////////////////////////////////////////////////////////////////////////////////////////////
    protected IEnumerator loadLevel()
    {
        string mainPath;
        do
        {
            // The wait comes before the first check, so even an existing file is loaded half a
            // second later.
            yield return new WaitForSeconds(0.5f);
            mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            log("waiting mainPath " + mainPath);

        } while (mainPath == null);

        // Coroutines that reach this point after the first one end without doing anything.
        if (!downloadStarted)
        {
            downloadStarted = true;

            string uri = "file://" + mainPath;
            log("downloading " + uri);
            using (WWW www = WWW.LoadFromCacheOrDownload(uri, 0))
            {
                yield return www;
                // After an error the scene is not changed, and because downloadStarted stays true
                // no other coroutine tries again.
                if (!string.IsNullOrEmpty(www.error))
                {
                    log("www error: " + www.error);
                }
                else
                {
                    log("Load Next Scene");
                    UnityEngine.SceneManagement.SceneManager.LoadScene(nextScene);
                }
            }
        }
    }
}
