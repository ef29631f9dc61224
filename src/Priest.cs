/*
 * Defines a human priest whose shot combines a checked direct hit with an area hit around the spot
 * the target held when the shot was fired. Attack picks a flight time from distance, records that
 * spot with z set to 0 along with the target's ids, and schedules OnArrowDropped through the
 * delay-method service. On landing, the direct hit needs the same living target, but the splash
 * applies regardless. A shot fired at a pillar makes the priest drop its target.
 */
using UnityEngine;
using System.Collections.Generic;

public class Priest : ServerSoldier
{
    public const float DISTANCE_TO_SHOT_ARROW = 1f;
    public const float DISTANCE_TO_SHOT_HIDE_ARROW = 0.25f;
    public const float ARROW_FLY_DURATION = 0.25f;
    public const float ARROW_FLY_INSTANCE_DURATION = 0.2f;
    public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.125f;

    public Priest() : base()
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
        JobClass = SOLDIER_CLASS.PRIEST;
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        float shotDuration = ARROW_FLY_DURATION;

        float distance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;
        // Flight time steps down with distance: over 1 takes 0.25 seconds, 1 or less takes 0.2,
        // and 0.25 or less takes 0.125. Example: at distance 0.2 both tests pass, so the arrow
        // lands after 0.125 seconds.
        if (distance <= DISTANCE_TO_SHOT_ARROW)
        {
            shotDuration = ARROW_FLY_INSTANCE_DURATION;
            if (distance <= DISTANCE_TO_SHOT_HIDE_ARROW)
            {
                shotDuration = ARROW_FLY_VERY_FAST_INSTANCE_DURATION;
            }
        }

        // The landing point is fixed at fire time, so the splash is centred where the target was,
        // not where it moves during flight.
        Vector3 droppedPosition = _EnemyTarget.GetPosition();
        droppedPosition.z = 0;
        // The captured ids let the landing code tell whether _EnemyTarget was replaced in the
        // meantime.
        string targetClientID = _EnemyTarget.GetClientId();
        int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
        int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
        int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            OnArrowDropped(droppedPosition, targetClientID, targetTeamID, targetSoldierID, targetPillarID);
        }, shotDuration);
    }

    /// <summary>
    /// On arrow dropped
    /// </summary>
    /// <param name="droppedPosition"></param>
    protected void OnArrowDropped(Vector3 droppedPosition,string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        // Check hit target
        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead()
            && _EnemyTarget.GetClientId().Equals(targetClientID) && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID
            && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
        {
            // Direct damage is dealt only when the current target is alive and matches every
            // captured id.
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
        }

        // Check other target
        List<ServerKingdom> serverKingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
        // The splash runs whether or not the direct hit landed. It hits every enemy soldier that
        // passes the team and soldier checks and lies within area range of the landing point.
        for (int i = 0; i < serverKingdoms.Count; i++)
        {
            ServerKingdom serverKingdom = serverKingdoms[i];
            if (!serverKingdom.ClientID.Equals(ClientID))
            {
                for (int j = 0; j < serverKingdom.TeamSoldiers.Count; j++)
                {
                    ServerTeamSoldier serverTeamSoldier = serverKingdom.TeamSoldiers[j];
                    // Check attack team
                    if (CheckCanAttackTargetTeam(serverTeamSoldier))
                    {
                        for (int k = 0; k < serverTeamSoldier.Soldiers.Count; k++)
                        {
                            ServerSoldier serverSoldier = serverTeamSoldier.Soldiers[k];
                            // Check target
                            if (CheckCanAttackTargetSoldier(serverSoldier, _EnemyTarget))
                            {
                                // Check area
                                if (CheckTargetIntoAreaRange(droppedPosition, serverSoldier))
                                {
                                    // The splash goes through Injure rather than
                                    // IBattleObjectInjure, with the same Damage.
                                    serverSoldier.Injure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Uses the pillar id captured at fire time, so the target is dropped even if _EnemyTarget
        // changed during flight.
        if (targetPillarID > -1)
        {
            OnLoseEnemyTarget();
        }
    }
}
