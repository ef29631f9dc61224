/*
 * Simulates a kingdom's cannon on the host as a state machine driven by UpdateCannon. In FINDING
 * it picks the nearest living enemy soldier outside bowman teams. In ATTACK it fires on a timed
 * cycle and goes back to finding when the target dies or leaves range. Each shot schedules
 * CannonBallDropped through OuterDelayMethod_GC after a flight delay, and the drop damages and
 * pushes enemies near the captured target position. The cannon starts in STOP and does nothing
 * until SetCannonFind, with AssignData supplying its stats.
 */
using System.Collections.Generic;
using UnityEngine;

public class ServerCannon
{
    /// <summary>
    /// Targets at or within this distance get the shortest flight delay.
    /// </summary>
    public const float DISTANCE_TO_SHOT_CANNON_BALL = 1.35f;
    public const float CANNON_BALL_FLY_DURATION = 0.4f;
    public const float CANNON_BALL_FLY_INSTANT_DURATION = 0.2f;
    public const float CANNON_BALL_FLY_DIRECTLY_DURATION = 0.35f;

    /// <summary>
    /// Current target; null while finding.
    /// </summary>
    private IServerBattleObject _EnemyTarget;
    /// <summary>
    /// Seconds accumulated in the current attack cycle.
    /// </summary>
    private float _TimeToAttack;
    /// <summary>
    /// Whether the current cycle has already fired its one shot.
    /// </summary>
    private bool _IsAttackOnce;

    // extra ability
    private int _MaxTargets;

    public CANNON_STATE State { get; private set; }

    public string ClientID { get; private set; }

    public int Damage { get; private set; }
    public float AttackSpeed { get; private set; }
    public float AttackRadius { get; private set; }
    public float ExplosionAOE { get; private set; }
    public float MaxTimeAttack { get; private set; }
    public float TimeAttackDealDamage { get; private set; }
    public Vector3 Position { get; private set; }
    public float ExplosionImpulse { get; private set; }
    public float ExplosionImpulseOnAir { get; private set; }

    public ServerCannon(string clientID, Vector3 position, float attackSpeed)
    {
        ClientID = clientID;
        Position = position;

        State = CANNON_STATE.STOP;
        _IsAttackOnce = false;

        // Because the timer starts at attackSpeed, the first shot comes after only
        // TimeAttackDealDamage seconds in ATTACK when AssignData later sets the same AttackSpeed.
        _TimeToAttack = attackSpeed;
    }

    public void AssignData(int damage, float attackSpeed, float attackRadius, float explosionAOE, float maxTimeAttack,
        float timeAttackDealDamage, float explosionImpulse, float explosionImpulseOnAir, int maxTargets)
    {
        Damage = damage;
        AttackSpeed = attackSpeed;
        AttackRadius = attackRadius;
        ExplosionAOE = explosionAOE;
        ExplosionImpulse = explosionImpulse;
        ExplosionImpulseOnAir = explosionImpulseOnAir;
        MaxTimeAttack = maxTimeAttack;
        TimeAttackDealDamage = timeAttackDealDamage;

        _MaxTargets = maxTargets;
    }

    /// <summary>
    /// Changes only these four combat stats; timing, impulses and the target limit keep their
    /// AssignData values.
    /// </summary>
    public void Upgrade(int damage, float attackSpeed, float attackRadius, float explosionAOE)
    {
        Damage = damage;
        AttackSpeed = attackSpeed;
        AttackRadius = attackRadius;
        ExplosionAOE = explosionAOE;
    }

    public void UpdateCannon(float updateTime)
    {
        // STOP and DEATH do nothing on update.
        switch (State)
        {
            case CANNON_STATE.FINDING:
            {
                UpdateFinding(updateTime);
                break;
            }
            case CANNON_STATE.ATTACK:
            {
                UpdateAttack(updateTime);
                break;
            }
        }
    }

    public void SetCannonStop()
    {
        State = CANNON_STATE.STOP;
    }

    public void SetCannonFind()
    {
        State = CANNON_STATE.FINDING;
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
            COMMAND_ID.CLIENT_SET_CANNON_BALL_FINDING_STATE, new object[] { ClientID });
    }

    public void SetDeathState()
    {
        State = CANNON_STATE.DEATH;
    }

    #region Update cannon implementation
    private void UpdateFinding(float updateTime)
    {
        if (_EnemyTarget == null)
        {
            ServerSoldier nearTarget = null;
            float minDistance = int.MaxValue;
            // Reach is widened by this kingdom's main pillar bound range: a soldier is in reach
            // when its x gap is within AttackRadius plus that bound plus the soldier's own bound.
            float minBoundRange = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(ClientID).GetMainPillar().BoundRange;
            for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
            {
                ServerKingdom kingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                if (!kingdom.ClientID.Equals(ClientID))
                {
                    for (int j = 0; j < kingdom.TeamSoldiers.Count; j++)
                    {
                        ServerTeamSoldier serverTeam = kingdom.TeamSoldiers[j];
                        if (serverTeam.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
                        {
                            for (int k = 0; k < serverTeam.Soldiers.Count; k++)
                            {
                                ServerSoldier soldier = serverTeam.Soldiers[k];
                                if (soldier.State != SOLDIER_STATE.DEATH)
                                {
                                    Vector3 soldierPos = soldier.GetPosition();
                                    // Only the horizontal gap counts when choosing, and because of
                                    // <= a later soldier at the same distance replaces an earlier
                                    // one.
                                    float distance = Mathf.Abs(soldierPos.x - Position.x);
                                    float rangeDis = this.AttackRadius + minBoundRange + soldier.GetBoundRange();
                                    if (distance <= rangeDis && distance <= minDistance)
                                    {
                                        nearTarget = soldier;
                                        minDistance = distance;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if (nearTarget != null)
            {
                // The target's client, team and soldier IDs go out with the new state.
                State = CANNON_STATE.ATTACK;
                _EnemyTarget = nearTarget;
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, 
                    COMMAND_ID.CLIENT_SET_CANNON_BALL_ATTACK_STATE, new object[] { this.ClientID, _EnemyTarget.GetClientId(),
                    _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId() });
            }
        }
    }

    private void UpdateAttack(float updateTime)
    {
        // A target that died between cycles sends the cannon straight back to finding without
        // firing.
        if (_EnemyTarget.IBattleObjectIsDead())
        {
            _EnemyTarget = null;
            SetCannonFind();
        }
        else
        {
            _TimeToAttack += updateTime;

            // Example cycle with AttackSpeed 1, TimeAttackDealDamage 0.3 and MaxTimeAttack 0.8:
            // the shot fires once the timer reaches 1.3, and at 1.8 the cycle resets to 0 and the
            // target is checked again.
            if (_TimeToAttack >= (this.AttackSpeed + this.TimeAttackDealDamage))
            {
                if (!_IsAttackOnce)
                {
                    _IsAttackOnce = true;
                    Attack();
                }
                else
                {
                    if (_TimeToAttack >= (this.AttackSpeed + this.MaxTimeAttack))
                    {
                        _IsAttackOnce = false;
                        _TimeToAttack = 0f;

                        // out of range now!
                        if (_EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget = null;
                            SetCannonFind();
                        }
                        else
                        {
                            // This check uses the full 3D distance and no pillar bound, unlike the
                            // x-only search, so a target found through the pillar bound can be
                            // dropped here.
                            float dis = (_EnemyTarget.GetPosition() - this.Position).magnitude;
                            float rangeDis = this.AttackRadius + _EnemyTarget.GetBoundRange();
                            if (dis > rangeDis)
                            {
                                _EnemyTarget = null;
                                SetCannonFind();
                            }
                        }
                    }
                }
            }
        }
    }

    private void Attack()
    {
        // CANNON BALL AIMMING PHASE
        Vector3 targetPosition = _EnemyTarget.GetPosition();
        // Position and type are captured now, so the ball lands where the target was when fired,
        // and only soldiers of this type, plus towers, are hit.
        SOLDIER_TYPE targetType = _EnemyTarget.GetSoldierType();

        float distance = (targetPosition - this.Position).magnitude;
        // Flight delay: 0.2 s within 1.35 units; otherwise 0.4 s when the target's y is below 1
        // and 0.35 s when it is 1 or above.
        if (distance <= DISTANCE_TO_SHOT_CANNON_BALL)
        {
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => { CannonBallDropped(targetPosition, targetType); }, ServerCannon.CANNON_BALL_FLY_INSTANT_DURATION);
        }
        else
        {
            if (targetPosition.y < 1)
            {
                GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => { CannonBallDropped(targetPosition, targetType); }, ServerCannon.CANNON_BALL_FLY_DURATION);
            }
            else
            {
                GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => { CannonBallDropped(targetPosition, targetType); }, ServerCannon.CANNON_BALL_FLY_DIRECTLY_DURATION);
            }
        }
    }

    private void CannonBallDropped(Vector3 droppedPosition, SOLDIER_TYPE targetType)
    {
        // info collects this cannon's client ID, followed by client, team, soldier ID and HP for
        // each hit.
        List<object> info = new List<object>();
        info.Add(this.ClientID);
        int targetResults = 0;

        for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
        {
            ServerKingdom kingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
            if (!kingdom.ClientID.Equals(this.ClientID))
            {
                for (int j = 0; j < kingdom.TeamSoldiers.Count; j++)
                {
                    ServerTeamSoldier serverTeam = kingdom.TeamSoldiers[j];
                    // Bowman teams and teams in the DEATH or NONE state are never hit.
                    if (serverTeam.TeamBestJob != SOLDIER_CLASS.BOW_MAN && serverTeam.State != TEAM_STATE.DEATH &&
                        serverTeam.State != TEAM_STATE.NONE)
                    {
                        for (int k = 0; k < serverTeam.Soldiers.Count; k++)
                        {
                            ServerSoldier soldier = serverTeam.Soldiers[k];
                            // Tower soldiers pass this test even when dead or of a different type
                            // from the target.
                            if ((soldier.State != SOLDIER_STATE.DEATH && soldier.GetSoldierType() == targetType) ||
                                soldier.GetSoldierType() == SOLDIER_TYPE.TOWER)
                            {
                                // hit area exactly!
                                if (CheckTargetIntoAreaRange(droppedPosition, soldier) && CheckTargetIntoAreaRangeAfterWall(soldier))
                                {
                                    // Each hit takes the full Damage, and the impulse uses the air
                                    // value for AIR soldiers.
                                    soldier.Injure(Damage, false, SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE, string.Empty, -1, -1, 0);

                                    float force = soldier.GetSoldierType() == SOLDIER_TYPE.AIR ? this.ExplosionImpulseOnAir : this.ExplosionImpulse;
                                    soldier.PhysicsBody.AddImpulseRadiusForce(droppedPosition, this.ExplosionAOE, force);

                                    info.Add(soldier.ClientID);
                                    info.Add(soldier.TeamID);
                                    info.Add(soldier.SoldierID);
                                    info.Add(soldier.GetCurrentHP());

                                    targetResults += 1;
                                    if (targetResults >= _MaxTargets)
                                    {
                                        // Setting all three loop indices past their ends and then
                                        // breaking leaves every loop; for example, with
                                        // _MaxTargets at 3 the third hit ends the drop.
                                        k = serverTeam.Soldiers.Count;
                                        j = kingdom.TeamSoldiers.Count;
                                        i = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    protected bool CheckTargetIntoAreaRange(Vector3 droppedPosition, IServerBattleObject target)
    {
        bool isInTheRange = false;

        float distanceFromDroppedPlaceToTargetPos = (target.GetPosition() - droppedPosition).magnitude;
        // A hit needs the 3D distance from the drop to be within ExplosionAOE plus the target's
        // bound, and the vertical gap to be below a fraction of AttackRadius plus that bound. With
        // AttackRadius 2 and bound 0.5, the gap must be under about 0.884.
        isInTheRange = distanceFromDroppedPlaceToTargetPos <= (this.ExplosionAOE + target.GetBoundRange());

        float yDiffer = target.GetPosition().y;
        float cal = (this.AttackRadius + target.GetBoundRange()) * 0.353553f;
        if (isInTheRange && Mathf.Abs(yDiffer - droppedPosition.y) < cal)
        {
            isInTheRange = true;
        }
        else
        {
            isInTheRange = false;
        }

        return isInTheRange;
    }

    private bool CheckTargetIntoAreaRangeAfterWall(ServerSoldier soldier)
    {
        // Uses the same x-only reach test as the search, so a blast cannot hit soldiers the cannon
        // could not have targeted.
        float minBoundRange = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(ClientID).GetMainPillar().BoundRange;
        Vector3 soldierPos = soldier.GetPosition();

        float distance = Mathf.Abs(soldierPos.x - Position.x);
        float rangeDis = this.AttackRadius + minBoundRange + soldier.GetBoundRange();
        return distance <= rangeDis;
    }
    #endregion
}
