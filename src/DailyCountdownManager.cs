/*
 * Checks once a second whether 24 hours have passed since the stored daily begin time. When they
 * have, it opens the daily reward dialog and ends the loop. StartCountdDown launches this
 * coroutine and StopCountdown halts it.
 */
using System;
using System.Collections;
using UnityEngine;

public class DailyCountdownManager : PineGameObject
{
    private WaitForSeconds _WaitForOneSecond;
    private Coroutine _Coroutine;

    protected override void Awake()
    {
        base.Awake();
        // One cached wait object is reused by every pass of the loop instead of allocating a new
        // one each second.
        _WaitForOneSecond = new WaitForSeconds(1);
    }

    public void StartCountdDown()
    {
        _Coroutine = StartCoroutine(StartRunCoroutine());
    }

    public void StopCountdown()
    {
        if (_Coroutine != null)
        {
            StopCoroutine(_Coroutine);
            _Coroutine = null;
        }
    }

    public static bool CheckNewDailyBonusAvaible()
    {
        return (DateTime.UtcNow - MenuController.Instance.PlayerData_GC.PlayerDataFile.DailyDateDayBeginTimeData).TotalHours >= 24;
    }

    private IEnumerator StartRunCoroutine()
    {
        while (true)
        {
            yield return _WaitForOneSecond;
            if (CheckNewDailyBonusAvaible())
            {
                MenuController.Instance.MenuGUI.DialogPnl.ShowDailyRewardDialog(true, true);
                break;
            }
        }
    }
}
