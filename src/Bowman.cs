/*
 * Defines a bowman whose target search keeps only soldiers: a target that is not a ServerSoldier,
 * or is out of attack range, is cleared. On entering attack it informs clients through the pipe
 * command queue. Each attack snapshots the target's ids and schedules OnArrowDropped after
 * TIME_TO_COME_TARGET seconds, which deals damage only if the same living target is still
 * selected. SetDeath puts the soldier into the death state and notifies both clients and its team
 * controller.
 */
using UnityEngine;

public class Bowman : ServerSoldier
{
    public const float TIME_TO_COME_TARGET = 0.15f;

    public Bowman() : base()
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
        Race = SOLDIER_RACE.NONE;
        JobClass = SOLDIER_CLASS.BOW_MAN;
    }

    /// <summary>
    /// Update find target
    /// </summary>
    /// <param name="updateTime"></param>
    protected override void UpdateSoldierFind(float updateTime)
    {
        // A new target is searched for only when none is held or the held one is dead. A living
        // target is kept even if a nearer one appears.
        if (_EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead())
        {
            _EnemyTarget = GetNearestEnemyTarget();
        }

        if (_EnemyTarget != null)
        {
            // A non-soldier target returned by the search is cleared, so the next update searches
            // again.
            if (_EnemyTarget is ServerSoldier)
            {
                if (CheckIntoAttackRange(_EnemyTarget))
                {
                    State = SOLDIER_STATE.ATTACK;
                    _IsAttackOnce = false;

                    // Send to client
                    Vector3 lastPosition = GetPosition();
                    // The command is keyed to the current key frame index. It carries the bowman's
                    // ids, the target's client, pillar, team and soldier ids, and the bowman's x
                    // and y.
                    GameManagerController.Instance.PipeCommand_GC.AddCommand(
                            GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                            COMMAND_ID.CLIENT_SET_SOILDER_ATTACK_STATE,
                            new object[]
                            {
                                ClientID,
                                TeamID,
                                SoldierID,
                                _EnemyTarget.GetClientId(),
                                _EnemyTarget.GetIBattleObjectPillarId(),
                                _EnemyTarget.GetIBattleObjectTeamId(),
                                _EnemyTarget.GetIBattleObjectSoldierId(),
                                lastPosition.x, lastPosition.y
                            });
                }
                else
                {
                    _EnemyTarget = null;
                }
            }
            else
            {
                _EnemyTarget = null;
            }
        }
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        // The ids are captured now so the delayed callback can tell whether _EnemyTarget changed
        // while the arrow was in flight.
        string targetClientID = _EnemyTarget.GetClientId();
        int targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
        int targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
        int targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            OnArrowDropped(targetClientID,targetTeamID,targetSoldierID,targetPillarID);
        }, TIME_TO_COME_TARGET);
    }

    /// <summary>
    /// On arrow dropped
    /// </summary>
    protected void OnArrowDropped(string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        // Check hit target
        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead()
            && _EnemyTarget.GetClientId().Equals(targetClientID) && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID
            && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
        {
            // Reached only when the current target is alive and matches all four captured ids.
            // Otherwise the arrow deals nothing.
            _EnemyTarget.IBattleObjectInjure(Damage, true, SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE, ClientID, TeamID,  SoldierID, 1);
        }
    }

    /// <summary>
    /// Set Death
    /// </summary>
    public void SetDeath()
    {
        // The state becomes death before OnDeath runs. Buffs are cleared before the client
        // command, and the team controller is told last.
        State = SOLDIER_STATE.DEATH;
        OnDeath(null);
        BuffedList.Clear();

        // Send to client
        GameManagerController.Instance.PipeCommand_GC.AddCommand(
                   GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                   COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE,
                   new object[] { ClientID, TeamID, SoldierID });

        // Destroy soldier
        _TeamController.OnSoldierDeath();

    }
}
