/*
 * Server-side elf soldier of class ANGEL that keeps the base combat behaviour, except that after
 * every attack round on a pillar (pillar id above -1) it drops the target so a new search starts.
 */
using UnityEngine;

public class Angel : ServerSoldier
{
    //InitData
    public Angel()
    {
        
    }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.ANGEL;
    }

    protected override void DoneAttackRound()
    {
        base.DoneAttackRound();

        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }
}
