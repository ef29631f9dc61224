using UnityEngine;

/// <summary>
/// Human melee unit with the base behaviour.
/// </summary>
public class Cavalry : ServerSoldier
{
    public Cavalry() : base()
    { }

    /// <summary>
    /// Initialize server soldier and object
    /// </summary>
    /// <param name="soldierData"></param>
    /// <param name="teamController"></param>
    /// <param name="layerTeam"></param>
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.CAVALRY;
    }
}
