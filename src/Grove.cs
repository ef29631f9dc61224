/*
 * Server-side elf soldier of class GROVE that only sets its race and class after the base
 * initialisation.
 */
using UnityEngine;

public class Grove : ServerSoldier
{
    //InitData
    public Grove()
    {
        
    }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.GROVE;
    }

    
}
