/*
 * Sends the player back to the menu when the app resumes after staying paused at least
 * STAY_BATTLE_DURATION seconds. Unity's pause callback feeds one handler that stamps UTC time on
 * pause and measures the gap on resume.
 */
using UnityEngine;
using DG.Tweening;
using System;
using Random = UnityEngine.Random;
using UnityEngine.Playables;
using GamePlay;

public class BackgroundApplicationController : PineGameObject
{
    public System.DateTime BackgroundDateTime { get; private set; }
    public bool IsOnBackground { get; private set; }

    [Header("Stay battle duration")]
    [Range(2, 10)]
    public double STAY_BATTLE_DURATION = 6;

    /* Features */
    private void OnApplicationPause(bool pauseStatus)
    {
        OnApplicationBackground(pauseStatus);
    }
    private void OnApplicationBackground(bool isGotoBackground)
    {
        if (isGotoBackground)
        {
            BackgroundDateTime = DateTime.UtcNow;
            IsOnBackground = true;
        }
        else
        {
            // Skips resumes with no recorded pause, so the unset default timestamp never yields a
            // huge elapsed time.
            if (IsOnBackground)
            {
                DateTime _curDateTime = DateTime.UtcNow;
                double distanceCount = (_curDateTime - BackgroundDateTime).TotalSeconds;
                if (distanceCount >= STAY_BATTLE_DURATION)
                {
                    GameManagerController.Instance.ReturnToMenuFromGoToBackgroundState();
                }
                // Cleared whether or not the menu return happened, so a repeated resume does
                // nothing until the next pause.
                IsOnBackground = false;

                FirebaseModuleManagerController.Instance.Analytic_GC.LogEventGMTOpen(PineUtil.GetGMTTimeWithStringFormat(), PineUtil.GetTimeZoneAnalytic());
                FirebaseModuleManagerController.Instance.Analytic_GC.LogEventDailyUserLevel(PlayerData.Instance.PlayerDataFile.Level);
            }
        }
    }
    /* Initialize */
    public void Initialize()
    {
        IsOnBackground = false;
    }
    public void SetActive(bool isActive)
    {
        gameObject.SetActive(isActive);
    }
}
