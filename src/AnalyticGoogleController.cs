/*
 * Sends the game's custom Firebase Analytics events. Initialize is called by
 * FirebaseModuleManagerController once Firebase dependencies are available. After that, each
 * LogEvent* method picks an event name, a parameter name and a value from AnalyticConstant and
 * hands them to the single LogEvent wrapper. Numbers such as level, week or day are turned into
 * text and passed with a constant prefix to PineUtil.CreateStrings first.
 */
using Firebase.Analytics;
using UnityEngine;

public class AnalyticGoogleController : PineGameObject
{
    /// <summary>
    /// Turns Firebase Analytics data collection on and is reached from
    /// FirebaseModuleManagerController.InitializeFirebase after the dependency check succeeds.
    /// </summary>
    public void Initialize()
    {
        Debug.Log("Enabling data collection.");
        FirebaseAnalytics.SetAnalyticsCollectionEnabled(true);

        Debug.Log("Set user properties.");
    }

    //=====================
    //Custom Event
    //=====================
    public void LogEvent(string eventName, string eventID, string eventValue)
    {
        // Every event method funnels through here, logging one event that carries exactly one
        // string parameter named eventID with the value eventValue.
        FirebaseAnalytics.LogEvent(eventName, eventID, eventValue);
    }

    public void LogEventCallMatch(int playerLevel)
    {
        // For example, playerLevel 7 passes the USER_LEVEL_ prefix and "7" to
        // PineUtil.CreateStrings to build the value of the CALL_MATCH parameter.
        LogEvent(AnalyticConstant.EVENT_NAME_FIND_MATCH,
                 AnalyticConstant.EVENT_FIND_MATCH_ID_CALL_MATCH,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_FIND_MATCH_VALUE_CALL_BACK,
                                        playerLevel.ToString()));
    }

    public void LogEventCancelMatch(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_FIND_MATCH,
                 AnalyticConstant.EVENT_FIND_MATCH_ID_CANCEL_MATCH,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_FIND_MATCH_VALUE_CANCEL_MATCH,
                                        playerLevel.ToString()));
    }

    public void LogEventReturnBotUser(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_FIND_MATCH,
                 AnalyticConstant.EVENT_FIND_MATCH_ID_RETURN_BOT_USER,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_FIND_MATCH_VALUE_RETURN_BOT_USER,
                                        playerLevel.ToString()));
    }

    public void LogEventReturnRealUser(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_FIND_MATCH,
                 AnalyticConstant.EVENT_FIND_MATCH_ID_RETURN_REAL_USER,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_FIND_MATCH_VALUE_RETURN_REAL_USER,
                                        playerLevel.ToString()));
    }

    #region USER LOGIN

    public void LogEventUserLogin(string accountTypeValue)
    {
        // accountTypeValue is logged unchanged; AnalyticConstant offers GUEST, FACEBOOK,
        // GOOGLE_PLUS, GOOGLE_PLAY and MAIL for it, but any string is accepted.
        LogEvent(AnalyticConstant.EVENT_NAME_USER_LOGIN,
                 AnalyticConstant.EVENT_USER_LOGIN_ID_ACCOUNT_TYPE,
                 accountTypeValue);
    }

    #endregion

    #region ZONE OPEN

    public void LogEventGMTOpen(string gmtTime, string time)
    {
        // Here the parameter ID itself varies: the GMT text goes into the parameter name and the
        // time text into the value, so each distinct gmtTime yields a different parameter.
        LogEvent(AnalyticConstant.EVENT_NAME_ZONE_PLAY,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_ZONE_PLAY_ID_GMT_OPEN, gmtTime),
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_ZONE_PLAY_VALUE_OPEN_AT, time));
    }
    #endregion

    #region HERO BATTLE
    public void LogEventHeroBattle(int playerLevel, SOLDIER_RACE raceID, SOLDIER_CLASS classID)
    {
        // The level-1 design data for the race and class pair is looked up only to get its
        // localized display name; the level passed is fixed at 1.
        Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(raceID, classID, 1);
        string soldierNameValue = DesignHelper.GetDesignLanguageSoldierName(soldierData.SoldierNameTxtID);

        // The player level moves into the parameter name (USER_LEVEL_ plus level), and the soldier
        // name becomes the value.
        LogEvent(AnalyticConstant.EVENT_NAME_HERO_BATTLE,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_HERO_BATTLE_ID_USER_LEVEL,
                                        playerLevel.ToString()),
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_HERO_BATTLE_VALUE,
                                        soldierNameValue));
    }
    #endregion

    #region Battle Trips
    public void LogEventBattleTripsStartBattle(int playerLevel)
    {
        // Start and end share the same level-based parameter ID and differ only in the
        // START_BATTLE or END_BATTLE value.
        LogEvent(AnalyticConstant.EVENT_NAME_BATTLE_TRIPS,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_BATTLE_TRIPS_ID_USER_LEVEL,
                                        playerLevel.ToString()),
                 AnalyticConstant.EVENT_BATTLE_TRIPS_VALUE_START_BATTLE);
    }

    public void LogEventBattleTripsEndBattle(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_BATTLE_TRIPS,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_BATTLE_TRIPS_ID_USER_LEVEL,
                                        playerLevel.ToString()),
                 AnalyticConstant.EVENT_BATTLE_TRIPS_VALUE_END_BATTLE);
    }
    #endregion

    #region Battle Real Trips
    /// <summary>
    /// This has the same shape as the battle-trips pair but is logged under the BATTLE_REAL_TRIP
    /// event name.
    /// </summary>
    public void LogEventBattleRealTripStartBattle(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_BATTLE_REAL_TRIP,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_BATTLE_REAL_TRIP_ID_USER_LEVEL,
                                        playerLevel.ToString()),
                 AnalyticConstant.EVENT_BATTLE_REAL_TRIP_VALUE_START_BATTLE);
    }
    public void LogEventBattleRealTripEndBattle(int playerLevel)
    {
        LogEvent(AnalyticConstant.EVENT_NAME_BATTLE_REAL_TRIP,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_BATTLE_REAL_TRIP_ID_USER_LEVEL,
                                        playerLevel.ToString()),
                 AnalyticConstant.EVENT_BATTLE_REAL_TRIP_VALUE_END_BATTLE);
    }
    #endregion

    #region Daily rewards
    public void LogEventDailyUserLevel(int playerLevel)
    {
        // The parameter ID is the fixed USER_LEVEL string, and the level text becomes the value.
        LogEvent(AnalyticConstant.EVENT_NAME_DAILY_USER_LEVEL,
                 AnalyticConstant.EVENT_DAILY_USER_ID_USER_LEVEL,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_DAILY_USER_VALUE, playerLevel.ToString()));
    }

    public void LogEventDailyClaimRewards(int vip, int day)
    {
        // vip goes into the parameter name after WEEK_ and day into the value; for vip 2 and day
        // 5, the name is built from WEEK_ and "2" and the value from "5".
        LogEvent(AnalyticConstant.EVENT_NAME_DAILY_CLAIM_REWARDS,
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_DAILY_CLAIM_REWARD_ID_WEEK, vip.ToString()),
                 PineUtil.CreateStrings(AnalyticConstant.EVENT_DAILY_CLAIM_REWARD_VALUE, day.ToString()));
    }
    #endregion
}
