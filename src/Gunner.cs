using UnityEngine;

/// <summary>
/// Human unit that drops a pillar target after each attack round.
/// </summary>
public class Gunner : ServerSoldier
{
    public Gunner() : base()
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
        JobClass = SOLDIER_CLASS.GUNNER;
    }

    /// <summary>
    /// Done attack marking
    /// </summary>
    protected override void DoneAttackRound()
    {
        base.DoneAttackRound();
        // Use skill to pillar
        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }
}
