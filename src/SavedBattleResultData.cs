#region NAMESPACE
using System;
#endregion

#region SERIALIZED DATA
/// <summary>
/// One battle-log entry: both sides' names, announces, scores and decks. Races, classes and skins
/// are stored as ints of SOLDIER_RACE, SOLDIER_CLASS and SOLDIER_SKIN_TYPE, in slot order.
/// </summary>
[Serializable]
public class SavedBattleResultData : SaveGame
{
    #region HOME
    public string HomeClientID;
    public string HomeName;
    public string HomeClientAnnounce;
    public int HomeClientScores;
    public int[] HomeClientRaces;
    public int[] HomeClientClasses;
    public int[] HomeSkinTypes;
    #endregion

    #region ENEMY
    public string ClientID;
    public string ClientName;
    public string ClientAnnounce;
    public int ClientScores;
    public int[] ClientRaces;
    public int[] ClientClasses;
    public int[] ClientSkinTypes;
    #endregion
}
#endregion
