/*
 * Sets Remote Config defaults, starts a fetch and, on success, activates the fetched values so the
 * Get* methods read them. Until activation, or when a fetch fails, GetValue returns the defaults
 * registered in Initialize. The status flags are written from the fetch continuation, which may
 * run off Unity's main thread.
 */
using Firebase.RemoteConfig;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

public class RemoteConfigController : PineGameObject
{
    public bool IsFetchSuccessful { get; private set; }
    public bool IsFetchThrotted { get; private set; }
 
    public void Initialize()
    {
        // These defaults apply until fetched values are activated; with them, GetOffsetLevel
        // returns 3 and GetBotTrophiesRange gives -25 and 25. GAME_URL_UPDATE has no default here,
        // so GetUpdateVersionUrl depends on a fetched value.
        FirebaseRemoteConfig.SetDefaults(new Dictionary<string, object>()
        {
            {RemoteConfigConstant.PHOTON_SERVER_ID,string.Empty},
            {RemoteConfigConstant.GAME_VERSION,0},
            {RemoteConfigConstant.PLAYER_LEVEL_OFFSET_FIND_MATCH,3},
            {RemoteConfigConstant.BOT_TROPHIES_MIN,-25},
            {RemoteConfigConstant.BOT_TROPHIES_MAX,25},
        });

        Debug.Log("RemoteConfig configured and ready!");

        FetchData();
    }

    public void FetchData()
    {
        Debug.Log("<>===### Fetching data...");

        // A zero cache expiration asks the server on every call instead of reusing a cached fetch,
        // which makes the Throttled failure below more likely when called often.
        Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
        fetchTask.ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        if (fetchTask.IsCanceled)
        {
            Debug.Log("<>===### Fetch canceled.");
        }
        else if (fetchTask.IsFaulted)
        {
            Debug.Log("<>===### Fetch encountered an error.");
        }
        else if (fetchTask.IsCompleted)
        {
            Debug.Log("<>===### Fetch completed successfully!");
        }

        // The outcome is taken from Info.LastFetchStatus; the task flags above only decide the log
        // line.
        var info = FirebaseRemoteConfig.Info;
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                // Fetched values are invisible to GetValue until ActivateFetched moves them into
                // the active set.
                FirebaseRemoteConfig.ActivateFetched();
                Debug.Log(String.Format("<>===### Remote data loaded and ready (last fetch time {0}).",
                                    info.FetchTime));
                IsFetchSuccessful = true;
                IsFetchThrotted = false;
                DisplayData();
                break;
            case LastFetchStatus.Failure:
                switch (info.LastFetchFailureReason)
                {
                    case FetchFailureReason.Error:
                        Debug.Log("<>===### Fetch failed for unknown reason");
                        break;
                    case FetchFailureReason.Throttled:
                        Debug.Log("<>===### Fetch throttled until " + info.ThrottledEndTime);
                        // IsFetchThrotted stays true until a later fetch succeeds; an Error
                        // failure or a pending status leaves both flags unchanged.
                        IsFetchThrotted = true;
                        break;
                }
                break;
            case LastFetchStatus.Pending:
                Debug.Log("<>===### Latest Fetch call still pending.");
                break;
        }
    }

    public void DisplayData()
    {
        Debug.Log("<>===### Current Data");
        Debug.Log("<>===### PhotonServerID: " + FirebaseRemoteConfig.GetValue(RemoteConfigConstant.PHOTON_SERVER_ID).StringValue);
        Debug.Log("<>===### GameVersion: " + FirebaseRemoteConfig.GetValue(RemoteConfigConstant.GAME_VERSION).LongValue);
        Debug.Log("<>===### GameUrlUpdate: " + FirebaseRemoteConfig.GetValue(RemoteConfigConstant.GAME_URL_UPDATE).StringValue);
        Debug.Log("<>===### UserFindLevelHigherLower: " + FirebaseRemoteConfig.GetValue(RemoteConfigConstant.PLAYER_LEVEL_OFFSET_FIND_MATCH).LongValue);
        Debug.Log("<>===### trophies_min: " + (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.BOT_TROPHIES_MIN).LongValue);
        Debug.Log("<>===### trophies_max: " + (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.BOT_TROPHIES_MAX).LongValue);
    }

    public string GetUpdateVersionUrl()
    {
        return FirebaseRemoteConfig.GetValue(RemoteConfigConstant.GAME_URL_UPDATE).StringValue;
    }

    public int GetNewestVersion()
    {
        // The explicit cast narrows LongValue to 32 bits, so in the default unchecked context a
        // value beyond the int range wraps rather than throwing.
        return (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.GAME_VERSION).LongValue;
    }

    public int GetOffsetLevel()
    {
        return (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.PLAYER_LEVEL_OFFSET_FIND_MATCH).LongValue;
    }

    /// <summary>
    /// Fills both ref arguments from the current active values, overwriting whatever the caller
    /// passed in.
    /// </summary>
    public void GetBotTrophiesRange(ref int minTrophyOffset, ref int maxTrophyOffset)
    {
        minTrophyOffset = (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.BOT_TROPHIES_MIN).LongValue;
        maxTrophyOffset = (int)FirebaseRemoteConfig.GetValue(RemoteConfigConstant.BOT_TROPHIES_MAX).LongValue;
    }
}
