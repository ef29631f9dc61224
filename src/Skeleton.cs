/*
 * Skeleton is a plain undead soldier that keeps base behaviour and only sets its race and class
 * after setup.
 */
using MessagePack;
using UnityEngine;

public class Skeleton : ServerSoldier
{
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.SKELETON;
    }
}
