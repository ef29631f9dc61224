/*
 * Defines an orc horde soldier that throws a harpoon. Attack picks a flight time from the distance
 * to its target, snapshots the target's ids and schedules OnHarpoonDropped through the
 * delay-method service. The delayed hit lands only if the same living target is still selected.
 * After each finished attack round, the soldier drops a target that reports a pillar id.
 */
using UnityEngine;

public class Horde : ServerSoldier
{
    public const float DISTANCE_TO_SHOT_HARPOON = 1f;
    public const float DISTANCE_TO_HIDE_HARPOON = 0.4f;
    public const float HARPOON_FLY_DURATION = 0.3f;
    public const float HARPOON_FLY_INSTANCE_DURATION = 0.2f;
    public const float HARPOON_FLY_VERY_FAST_INSTANCE_DURATION = 0.05f;

    public Horde() : base()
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
        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.HORDE;
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        float distance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;
        float shotDuration = HARPOON_FLY_DURATION;
        // Flight time steps down with distance: over 1 gives 0.3 seconds, 1 or less gives 0.2, and
        // 0.4 or less gives 0.05. Example: a target 0.7 away is hit after 0.2 seconds.
        if (distance <= DISTANCE_TO_SHOT_HARPOON)
        {
            shotDuration = HARPOON_FLY_INSTANCE_DURATION;
            if (distance <= DISTANCE_TO_HIDE_HARPOON)
            {
                shotDuration = HARPOON_FLY_VERY_FAST_INSTANCE_DURATION;
            }
        }

        Vector3 droppedPosition = _EnemyTarget.GetPosition();

        // These ids let the callback reject a target that was swapped in during flight.
        string targetClientID = _EnemyTarget.GetClientId();
        int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
        int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
        int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            OnHarpoonDropped(targetClientID, targetTeamID, targetSoldierID, targetPillarID);
        }, shotDuration);

    }

    /// <summary>
    /// On harpoon dropped
    /// </summary>
    protected void OnHarpoonDropped(string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        // Check hit target
        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead() 
            && _EnemyTarget.GetClientId().Equals(targetClientID) && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID 
            && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
        {
            // Runs only when the current target is alive and matches all four captured ids.
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass,  ClientID, TeamID, SoldierID, -1);
        }
    }

    /// <summary>
    /// Done attack marking
    /// </summary>
    protected override void DoneAttackRound()
    {
        // After the base round ends, a target whose pillar id is above -1 is let go, so the horde
        // does not keep attacking it round after round.
        base.DoneAttackRound();
        // Use skill to pillar
        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }
}
