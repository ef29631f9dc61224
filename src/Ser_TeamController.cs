using System;

/// <summary>
/// Set-up data of one team: where it drops, how long it deploys and its soldiers, whose
/// SoldierID is their index here.
/// </summary>
[Serializable]
public class Ser_TeamController
{
    public string ClientID;
    public int KingdomID;
    public int TeamID;
    public int State; // TEAM_STATE
    public float DeployTime;
    public float PositionX;
    public float PositionY;
    public float PositionZ;
    public Ser_Soldier[] Soldiers;
}
