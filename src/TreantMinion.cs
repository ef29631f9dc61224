using UnityEngine;

/// <summary>
/// Elf minion spawned by the Treant's summon skill, with the base behaviour.
/// </summary>
public class TreantMinion : ServerSoldier
{
    public TreantMinion() : base()
    {
    }

    /// <summary>
    /// Initialize server soldier and object
    /// </summary>
    /// <param name="soldierData"></param>
    /// <param name="teamController"></param>
    /// <param name="layerTeam"></param>
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.TREANT_MINION;
    }
}
