using System;

/// <summary>
/// Set-up data of one kingdom at battle start, passed to ServerKingdom and ClientKingdom.
/// </summary>
[Serializable]
public class Ser_Kingdom
{
    public string ClientID;
    public int KingdomID;
    public int KingdomLayerMaskID;
    public string KingdomName;
    public int KingdomTrophyScore;
    public string KingdomAnnounce;
    public int KingdomLevel;
    public float PositionX;
    public float PositionY;
    public float PositionZ;
    public Ser_TeamController[] Army;
    public Ser_Pillar[] Pillars;
    public ObstacleBound[] ObstacleBounds;
}
