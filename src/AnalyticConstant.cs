/*
 * Collects the fixed strings for the game's Firebase Analytics events, grouped per event as an
 * event name (EVENT_NAME_*), a parameter name (*_ID_*) and a parameter value or value prefix
 * (*_VALUE_*). AnalyticGoogleController reads these fields. For most events it passes a prefix
 * ending in an underscore to PineUtil.CreateStrings together with a number such as the player
 * level. The fields are static readonly rather than const, so callers read them from this class at
 * run time.
 */
using UnityEngine;

public static class AnalyticConstant
{
    /// <summary>
    /// The find-match event has one event name and four parameter IDs, each paired with the same
    /// USER_LEVEL_ prefix that the controller combines with the player level.
    /// </summary>
    public static readonly string EVENT_NAME_FIND_MATCH = "REALM_WAR_FIND_MATCH";
    public static readonly string EVENT_FIND_MATCH_ID_CALL_MATCH = "CALL_MATCH";
    public static readonly string EVENT_FIND_MATCH_VALUE_CALL_BACK = "USER_LEVEL_";
    public static readonly string EVENT_FIND_MATCH_ID_CANCEL_MATCH = "CANCEL_MATCH";
    public static readonly string EVENT_FIND_MATCH_VALUE_CANCEL_MATCH = "USER_LEVEL_";
    public static readonly string EVENT_FIND_MATCH_ID_RETURN_BOT_USER = "RETURN_BOT_USER";
    public static readonly string EVENT_FIND_MATCH_VALUE_RETURN_BOT_USER = "USER_LEVEL_";
    public static readonly string EVENT_FIND_MATCH_ID_RETURN_REAL_USER = "RETURN_REAL_USER";
    public static readonly string EVENT_FIND_MATCH_VALUE_RETURN_REAL_USER = "USER_LEVEL_";

    public static readonly string EVENT_NAME_USER_LOGIN = "REALM_WAR_USER_LOGIN";
    public static readonly string EVENT_USER_LOGIN_ID_ACCOUNT_TYPE = "ACCOUNT_TYPE";
    public static readonly string EVENT_USER_LOGIN_VALUE_GUEST = "GUEST";
    public static readonly string EVENT_USER_LOGIN_VALUE_FACEBOOK = "FACEBOOK";
    public static readonly string EVENT_USER_LOGIN_VALUE_GOOGLE_PLUS = "GOOGLE_PLUS";
    public static readonly string EVENT_USER_LOGIN_VALUE_GOOGLE_PLAY = "GOOGLE_PLAY";
    public static readonly string EVENT_USER_LOGIN_VALUE_MAIL = "MAIL";

    /// <summary>
    /// For the zone-play event both the parameter ID and the value are prefixes, combined with a
    /// GMT text and a time text in LogEventGMTOpen.
    /// </summary>
    public static readonly string EVENT_NAME_ZONE_PLAY = "REALM_WAR_ZONE_PLAY";
    public static readonly string EVENT_ZONE_PLAY_ID_GMT_OPEN = "GMT_";
    public static readonly string EVENT_ZONE_PLAY_VALUE_OPEN_AT = "OPEN_AT_";

    public static readonly string EVENT_NAME_HERO_BATTLE = "HERO_BATTLE";
    public static readonly string EVENT_HERO_BATTLE_ID_USER_LEVEL = "USER_LEVEL_";
    public static readonly string EVENT_HERO_BATTLE_VALUE = string.Empty;

    public static readonly string EVENT_NAME_BATTLE_TRIPS = "BATTLE_TRIPS";
    public static readonly string EVENT_BATTLE_TRIPS_ID_USER_LEVEL = "USER_LEVEL_";
    public static readonly string EVENT_BATTLE_TRIPS_VALUE_START_BATTLE = "START_BATTLE";
    public static readonly string EVENT_BATTLE_TRIPS_VALUE_END_BATTLE = "END_BATTLE";

    public static readonly string EVENT_NAME_BATTLE_REAL_TRIP = "BATTLE_REAL_TRIP";
    public static readonly string EVENT_BATTLE_REAL_TRIP_ID_USER_LEVEL = "USER_LEVEL_";
    public static readonly string EVENT_BATTLE_REAL_TRIP_VALUE_START_BATTLE = "START_BATTLE";
    public static readonly string EVENT_BATTLE_REAL_TRIP_VALUE_END_BATTLE = "END_BATTLE";

    public static readonly string EVENT_NAME_DAILY_USER_LEVEL = "DAILY_USER_LEVEL";
    /// <summary>
    /// Unlike the other level fields, this one is used as the parameter ID on its own, and the
    /// player level goes into the value instead.
    /// </summary>
    public static readonly string EVENT_DAILY_USER_ID_USER_LEVEL = "USER_LEVEL";
    public static readonly string EVENT_DAILY_USER_VALUE = string.Empty;

    public static readonly string EVENT_NAME_DAILY_CLAIM_REWARDS = "DAILY_CLAIM_REWARDS";
    public static readonly string EVENT_DAILY_CLAIM_REWARD_ID_WEEK = "WEEK_";
    public static readonly string EVENT_DAILY_CLAIM_REWARD_VALUE = string.Empty;
}
