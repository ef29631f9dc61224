/*
 * Names the Firebase Remote Config keys read by RemoteConfigController; each string must match the
 * key defined on the Remote Config side.
 */
using UnityEngine;

public static class RemoteConfigConstant
{
    public static readonly string PHOTON_SERVER_ID = "PhotonSerVerID";
    public static readonly string GAME_VERSION = "GameVersion";
    public static readonly string GAME_URL_UPDATE = "GameUrlUpdate";

    public static readonly string PLAYER_LEVEL_OFFSET_FIND_MATCH = "UserFindLevelHigherLower";
    public static readonly string BOT_TROPHIES_MIN = "trophies_min";
    public static readonly string BOT_TROPHIES_MAX = "trophies_max";
}
