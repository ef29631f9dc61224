// Stand-in for the Google Play OBB downloader plug-in: reports that it is not running on Android, so there are no expansion files to find or fetch.
using UnityEngine;

public static class GooglePlayDownloader
{
    public static bool RunningOnAndroid() => false;

    public static string GetExpansionFilePath() => null;

    public static string GetMainOBBPath(string expansionFilePath) => null;

    public static string GetPatchOBBPath(string expansionFilePath) => null;

    public static void FetchOBB() => Debug.Log("GooglePlayDownloader: not running on Android, no OBB to fetch.");
}
