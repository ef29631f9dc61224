/*
 * Simulates one battle unit on the server. Each tick, UpdateSoldier expires and applies buffs,
 * advances the attack timer, runs the handler for the current state, resolves physics pushes from
 * other soldiers and clamps them at the walls, then checks for death. Every state change, target
 * choice, hit, buff and position push is queued through GameManagerController's PipeCommand_GC,
 * tagged with the current KeyFrameIndex, so clients can replay it. Positions are stored relative
 * to the owning ServerTeamSoldier and become world positions by adding the team's position, so
 * Initialize must run before any other call. Targeting scans the teams and pillars of every
 * kingdom held by the host game manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ServerSoldier : IServerBattleObject, CustomPhysics.IPhysicsBody
{
    #region PROPERTIES
    
    /// <summary>
    /// Offset from the soldier's position to the centre of its bound circle; the circle range test
    /// for soldiers and for main pillars adds it on both sides.
    /// </summary>
    public UnityEngine.Vector2 BoundOffset { get; protected set; }
    /// <summary>
    /// Radius of the soldier's bound circle; range tests and the nearest-target search add it to
    /// Range, or subtract it, to measure edge to edge.
    /// </summary>
    public float BoundRange { get; protected set; }
    public string ClientID { get; protected set; }
    public int TeamID { get; protected set; }
    public int SoldierID { get; protected set; }
    /// <summary>
    /// Relative to the team: GetPosition adds _TeamController.Position, so moving the team moves
    /// every soldier in it.
    /// </summary>
    public Vector3 LocalPosition;
    public Vector3 Rotation;
    public int KingdomID;

    public SOLDIER_STATE State { get; protected set; }
    public SOLDIER_RACE Race { get; protected set; }
    public SOLDIER_CLASS JobClass { get; protected set; }
    public Ser_Soldier Design_Data { get; protected set; }
    public int TeamLayer { get; protected set; }
    /// <summary>
    /// Holds at most one buff per Buff_Type, because AddBuff rejects a second buff of a type
    /// already in the list.
    /// </summary>
    public List<BuffEffect> BuffedList { get; protected set; }

    /// <summary>
    /// Recomputed by UpdateBuffToStates from Design_Data.MinDamage plus every active buff;
    /// Initialize and Upgrade set it straight from data.
    /// </summary>
    public int Damage { get; protected set; }
    public int DamageArea { get; protected set; }
    public float Speed { get; protected set; }
    /// <summary>
    /// Threshold for _TimeToAttack: outside ATTACK the timer climbs to this value and stops there,
    /// and in ATTACK the damage and end-of-round frames are measured past it.
    /// </summary>
    public float AttackSpeed { get; protected set; }
    public float Range { get; protected set; }
    /// <summary>
    /// Equals 1 plus the summed attack-speed bonuses; it scales the elapsed time added to
    /// _TimeToAttack and stretches the end-of-round frame.
    /// </summary>
    public float AttackTimeScale { get; protected set; }
    public SOLDIER_TYPE SoldierType { get; protected set; }
    /// <summary>
    /// Soldier types this unit may target; GetNearestEnemyTarget, ChangeTarget and
    /// CheckCanAttackSoldierType check candidates against it.
    /// </summary>
    public SOLDIER_TYPE[] TargetTypes { get; protected set; }

    /// <summary>
    /// Circle body created in Initialize; UpdateSoldierPhysicsBody passes it other soldiers' bodies
    /// to resolve contacts.
    /// </summary>
    public CustomPhysics.PinePhysicsBody PhysicsBody;
    #endregion
    #region FIELDS
    /// <summary>
    /// Injure clamps it at 0 and AddHp caps it at Design_Data.Hp, but StartOvertimeBuff and
    /// SetCurrentHp write it without limits; CheckDeathState reads it to trigger death.
    /// </summary>
    protected int _CurrentHp;
    /// <summary>
    /// Attack cycle clock. It starts a round at AttackSpeed, is reset to 0 after each finished
    /// round or a lost target, and must climb back past AttackSpeed before the next damage frame.
    /// </summary>
    protected float _TimeToAttack;
    protected ServerTeamSoldier _TeamController;
    protected IServerBattleObject _EnemyTarget;
    /// <summary>
    /// Last destination sent to clients while routing without an enemy; UpdateSoldierFind compares
    /// against it so an unchanged waypoint is not resent.
    /// </summary>
    protected Vector3 _TargetPosition;
    /// <summary>
    /// Push velocity from collisions or impulses. UpdateSoldier multiplies it by Speed when
    /// applying it, damps it by 0.98 each tick and zeroes it when the push cooldown expires.
    /// </summary>
    protected Vector3 _Velocity = Vector3.zero;
    /// <summary>
    /// Set once damage has been dealt in the current attack round, so the damage frame fires once
    /// per round; cleared when the round ends or restarts.
    /// </summary>
    protected bool _IsAttackOnce;
    /// <summary>
    /// Added to the enemy position when heading straight at it; StartFindEnemy resets it to zero.
    /// </summary>
    protected Vector3 _RandomOffsetPos;
    /// <summary>
    /// Set by SetTeamTarget and cleared when the soldier enters attack in UpdateSoldierFind.
    /// </summary>
    protected bool _IsHaveTeamTarget;
    /// <summary>
    /// While true, UpdateSoldier applies _Velocity to LocalPosition; SetPhysicsBodyVelocity and
    /// AddImpulsePhysicForce set it, and the cooldown clears it.
    /// </summary>
    protected bool _IsHavePhysicsCollision;
    /// <summary>
    /// Time since the latest push was accepted; reaching _PHYSICS_COOLDOWN_TIME_MAX ends the push.
    /// </summary>
    protected float _PhysicsCooldownTime;
    /// <summary>
    /// Accumulates update time between position broadcasts during a push; the interval is
    /// subtracted rather than zeroed so leftover time carries into the next broadcast.
    /// </summary>
    protected float _PhysicsSyncPositionTime;
    /// <summary>
    /// Random offset around the current enemy, picked once per target switch by GetPillarOffsetPos
    /// or GetSoldierOffsetPos and added to the enemy's live position while chasing.
    /// </summary>
    protected Vector2 _EnemyOffsetPosition;
    private int MessageCount;
    /// <summary>
    /// Push duration in update-time units: a push with no new contact lasts until
    /// _PhysicsCooldownTime reaches 0.2.
    /// </summary>
    protected float _PHYSICS_COOLDOWN_TIME_MAX = 0.2f;
    protected float _PhysicsSyncPositionDelay = 0.006666667f;
    #endregion
    #region MAIN METHODS


    #region UPDATE IN UPDATE TIME METHODS
    protected virtual void UpdateSoldierStand(float updateTime)
    {
    }
    /// <summary>
    /// Runs each tick in FIND. It clears the current target and re-picks one with FindTargetEnemy.
    /// If the target is in range it switches to ATTACK; otherwise it picks a destination (a fence
    /// detour or the enemy itself), sends it to clients and steps toward it. With no living target
    /// it does nothing this tick, not even moving.
    /// </summary>
    protected virtual void UpdateSoldierFind(float updateTime)
    {
        var newTargetPosition = GetPosition();
        var validEnemyTarget = _EnemyTarget;

        _EnemyTarget = null;
        validEnemyTarget = FindTargetEnemy();

        if (validEnemyTarget != null && !validEnemyTarget.IBattleObjectIsDead())
        {       
            var enemyPosition = DetectEnemyPosition(validEnemyTarget);

            // The in-range path stops the soldier where it stands and broadcasts the attack state
            // with the enemy's ids and this soldier's exact position, so clients snap to the same
            // spot.
            if (CheckIntoAttackRange(validEnemyTarget))
            {
                _IsHaveTeamTarget = false;
                _EnemyTarget = validEnemyTarget;
                ChangeFromFindToAttackState();
                _Velocity = Vector3.zero;
                _TargetPosition = GetPosition();

                Vector3 pos = GetPosition();
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_SET_SOILDER_ATTACK_STATE, new object[] { ClientID, TeamID, SoldierID, _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectPillarId(),
                        _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId(), pos.x, pos.y});
            }
            else
            {
                var position = GetPosition();
                var direction = Vector3.zero;
                // The team supplies the y of the lane nearest the soldier; ground soldiers blocked
                // by a fence first move onto that lane before crossing.
                var nearestLine = _TeamController.GetYLineForPosition(position);
                // Gives +1 when the enemy is at larger or equal x and -1 when it is at smaller x; it
                // is the horizontal heading used for routing around the fence.
                float isDownDirection = Mathf.Sign(enemyPosition.x - position.x);

                // Fence detour applies only to non-air units whose straight line to the enemy
                // crosses a fence. Example: at (1, 2.3), lane y 2 and the enemy at larger x, the
                // gap 0.3 is at least 0.05, so the waypoint is (1.05, 2). Once the soldier is
                // within 0.05 of the lane, it heads horizontally instead.
                if (GameManagerController.Instance.Field_GC.CheckLineIntersectWithFence(position, validEnemyTarget.GetPosition()) && SoldierType != SOLDIER_TYPE.AIR)
                {
                    if (Mathf.Abs(position.y - nearestLine) >= 0.05f)
                    {
                        direction = new Vector3(0.05f * isDownDirection, (nearestLine - position.y), 0);

                        newTargetPosition = new Vector3(position.x + 0.05f * isDownDirection, nearestLine, 0);
                        // Clearing validEnemyTarget marks the destination as a waypoint rather
                        // than an enemy, which selects the waypoint branch below.
                        validEnemyTarget = null;
                    }
                    else
                    {
                        // Mathf.Sign never returns 0, so isRight equals isDownDirection (±1); the
                        // horizontal waypoint is at x = ±|BLUE_CANNON_POS_X| on the side the enemy
                        // lies.
                        float isRight = Mathf.Abs(isDownDirection) / isDownDirection;
                        direction = new Vector3(Math.Abs(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X)* isRight, 0, 0);
                        newTargetPosition = new Vector3(direction.x, position.y, 0);
                        validEnemyTarget = null;
                    }
                }
                else
                {
                    // With no fence in the way, it heads at the enemy's current position plus the
                    // random offset.
                    newTargetPosition = validEnemyTarget.GetPosition() + _RandomOffsetPos;              
                    direction = newTargetPosition - position;                                      
                }

                // Waypoint case: a target command is queued only when the waypoint moved. It
                // carries zero offsets and -1 ids so clients know there is no enemy.
                if (validEnemyTarget == null)
                {
                    if (newTargetPosition.x != _TargetPosition.x || newTargetPosition.y != _TargetPosition.y)
                    {
                        _TargetPosition = newTargetPosition;
                        object[] setTargetInfo = new object[] { ClientID, TeamID, SoldierID, _TargetPosition.x, _TargetPosition.y, 0, 0,
                        -1, -1, -1, -1};

                        _EnemyTarget = null;
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                            COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, setTargetInfo);
                    }
                }
                else if (_EnemyTarget == null || validEnemyTarget.GetClientId() != _EnemyTarget.GetClientId() || validEnemyTarget.GetIBattleObjectTeamId() != _EnemyTarget.GetIBattleObjectTeamId()
                      || validEnemyTarget.GetIBattleObjectSoldierId() != _EnemyTarget.GetIBattleObjectSoldierId() || validEnemyTarget.GetIBattleObjectPillarId() != _EnemyTarget.GetIBattleObjectPillarId())
                {
                    // Enemy case: records the enemy, picks a fresh random offset around it and
                    // broadcasts both. The offset picker depends on whether the target is a
                    // ServerPillar; any other target is cast to ServerSoldier.
                    _EnemyTarget = validEnemyTarget;
                    _TargetPosition = new Vector3(_EnemyTarget.GetPosition().x, _EnemyTarget.GetPosition().y, 0);
                    if (_EnemyTarget is ServerPillar)
                    {
                        _EnemyOffsetPosition = GetPillarOffsetPos((ServerPillar)_EnemyTarget);
                    }
                    else
                    {
                        _EnemyOffsetPosition = GetSoldierOffsetPos((ServerSoldier)_EnemyTarget);
                    }
                    object[] setTargetInfo = new object[] { ClientID, TeamID, SoldierID, _TargetPosition.x, _TargetPosition.y, _EnemyOffsetPosition.x, _EnemyOffsetPosition.y,
                    _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId(), _EnemyTarget.GetIBattleObjectPillarId()};

                    GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                        COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, setTargetInfo);
                }
            }

            //Di chuyen den muc tieu
            Vector3 targetPositionToMove = _TargetPosition;

            // While an enemy is held, the soldier chases its live position plus the stored offset,
            // so a moving enemy is followed every tick.
            if (_EnemyTarget != null)
            {
                targetPositionToMove = _EnemyTarget.GetPosition();
                targetPositionToMove.x += _EnemyOffsetPosition.x;
                targetPositionToMove.y += _EnemyOffsetPosition.y;
            }
            var currentPosition = GetPosition();
            // Lerp's t is updateTime·Speed/distance, so each tick moves exactly Speed·updateTime
            // along the line, and t is clamped at 1 so it never overshoots. Example: distance 2,
            // Speed 1, updateTime 0.1 gives t 0.05, a step of 0.1. Stepping stops within 0.01.
            if ((targetPositionToMove - currentPosition).magnitude > 0.01f)
            {
                currentPosition = Vector3.Lerp(currentPosition, targetPositionToMove, updateTime / ((targetPositionToMove - currentPosition).magnitude / Speed));
                LocalPosition = currentPosition - _TeamController.Position;
            }
        }
    }
    protected virtual void UpdateSoldierMarching(float updateTime)
    {
    }
    /// <summary>
    /// Runs each tick in ATTACK. Damage lands once _TimeToAttack reaches AttackSpeed +
    /// AttackDealDamageFrameIndex, and the round ends at AttackSpeed +
    /// AttackFrames·AttackTimeScale. Example: AttackSpeed 1, deal frame 0.3, AttackFrames 0.6,
    /// scale 1: damage at 1.3, round end at 1.6, then the timer restarts at 0.
    /// </summary>
    protected virtual void UpdateSoldierAttack(float updateTime)
    {
        if (_EnemyTarget.IBattleObjectIsDead())
        {
            // If the target died between swings (timer not past AttackSpeed), the target is
            // dropped at once; mid-swing, the timer runs on until the round's last frame so the
            // animation finishes first.
            if (_TimeToAttack <= AttackSpeed)
            {
                OnLoseEnemyTarget();
            }
            else
            {
                _TimeToAttack += updateTime * AttackTimeScale;
                var validAttackFrame = AttackSpeed + Design_Data.AttackFrames * AttackTimeScale;

                if (_TimeToAttack >= validAttackFrame)
                {
                    OnLoseEnemyTarget();
                }
            }
        }
        else
        {
            _TimeToAttack += updateTime * AttackTimeScale;

            var attackDealDamageFrameIndex = AttackSpeed + Design_Data.AttackDealDamageFrameIndex;
            if (_TimeToAttack >= attackDealDamageFrameIndex)
            {
                if (!_IsAttackOnce)
                {
                    _IsAttackOnce = true;
                    // The callback re-checks the target because it runs inside the virtual Attack
                    // rather than here; the base Attack runs it at once, so damage lands in this
                    // tick.
                    Attack(() =>
                    {
                        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                        }
                    });
                }
                else
                {
                    var validAttackFrame = AttackSpeed + Design_Data.AttackFrames * AttackTimeScale;

                    if (_TimeToAttack >= validAttackFrame)
                    {
                        // End of round: the flag and timer reset before the done-attack command.
                        // Then the soldier drops a dead target, or goes back to FIND if the living
                        // target left range, so that target is re-evaluated there.
                        _IsAttackOnce = false;
                        _TimeToAttack = 0;
                        DoneAttackRound();
                        if (_EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead())
                        {
                            _EnemyTarget = null;
                            // Losing the target only while still in ATTACK avoids a second
                            // lose/find broadcast if the state already changed.
                            if (State == SOLDIER_STATE.ATTACK)
                            {
                                OnLoseEnemyTarget();
                            }
                        }
                        else if(!CheckIntoAttackRange(_EnemyTarget))
                        {
                            StartFindEnemy();
                        }
                    }
                }

            }
        }
    }
    protected virtual void UpdateSoldierDeath(float updateTime)
    {
    }
    /// <summary>
    /// Resolves contacts with every other living, deployed soldier in every kingdom, own side
    /// included, by passing both bodies to PhysicsBody.UpdatePhysics. Bowmen, both as this soldier
    /// and as a team's TeamBestJob, take no part.
    /// </summary>
    protected virtual void UpdateSoldierPhysicsBody(float updateTime)
    {
        // True when the current target reports a pillar id below zero; ServerSoldier always
        // reports -1, so this holds whenever the target is a soldier.
        var isEnemyTargetPillar = _EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() < 0;

        if (JobClass != SOLDIER_CLASS.BOW_MAN)
        {
            for (int iKingdom = 0, kingdomCount = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; iKingdom < kingdomCount; iKingdom++)
            {
                var kingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[iKingdom];
                for (int iT = 0; iT < kingdom.TeamSoldiers.Count; iT++)
                {
                    var team = kingdom.TeamSoldiers[iT];
                    if (team.TeamBestJob != SOLDIER_CLASS.BOW_MAN && team.State != TEAM_STATE.DEATH && team.State != TEAM_STATE.DEPLOY)
                    {
                        // Together with the next test, this keeps collisions within one layer: air
                        // collides only with air teams and ground only with non-air teams.
                        // Example: this soldier is ground and the team is AIR, so the first test
                        // passes and the second fails.
                        if (SoldierType != SOLDIER_TYPE.AIR || team.TeamType == SOLDIER_TYPE.AIR)
                        {
                            if (SoldierType == SOLDIER_TYPE.AIR || team.TeamType != SOLDIER_TYPE.AIR)
                            {
                                for (int iSoldier = 0; iSoldier < team.Soldiers.Count; iSoldier++)
                                {
                                    var soldier = team.Soldiers[iSoldier];
                                    if (soldier.State != SOLDIER_STATE.DEATH && soldier.State != SOLDIER_STATE.DEPLOY)
                                    {
                                        // Self is identified by the client, team and soldier id
                                        // triple, so a soldier never collides with its own body.
                                        if (!ClientID.Equals(soldier.ClientID) || TeamID != soldier.TeamID || SoldierID != soldier.SoldierID)
                                        {
                                            // Contact is resolved only while the target flag above
                                            // is set, or when a GIANT is on either side; otherwise
                                            // soldiers pass through each other.
                                            if (isEnemyTargetPillar || (!isEnemyTargetPillar && (soldier.JobClass == SOLDIER_CLASS.GIANT || JobClass == SOLDIER_CLASS.GIANT)))
                                            {
                                                PhysicsBody.UpdatePhysics(updateTime, soldier.PhysicsBody);
                                            }
                                        }
                                    }

                                }
                            }

                        }
                    }
                }
            }
        }
    }

    #endregion
    /// <summary>
    /// Virtual hook that the ATTACK case calls instead of UpdateSoldierAttack directly.
    /// </summary>
    protected virtual void HandleUpdateAttack(float updateTime) { UpdateSoldierAttack(updateTime); }
    #region STATE_RELATIVE METHODS
    /// <summary>
    /// Keeps _TimeToAttack as it is; it was clamped to AttackSpeed while finding, so the damage
    /// frame comes AttackDealDamageFrameIndex later.
    /// </summary>
    protected virtual void ChangeFromFindToAttackState()
    {
        State = SOLDIER_STATE.ATTACK;
        _IsAttackOnce = false;
    }
    /// <summary>
    /// Zeroing the timer makes the soldier wait a full AttackSpeed in FIND before its next strike.
    /// The lose-target command is queued before StartFindEnemy queues the find-state command, so
    /// clients receive them in that order.
    /// </summary>
    protected virtual void OnLoseEnemyTarget()
    {
        _TimeToAttack = 0;
        _IsAttackOnce = false;
        _EnemyTarget = null;
        _TargetPosition = GetPosition();
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
            COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, new object[] { ClientID, TeamID, SoldierID});
        StartFindEnemy();
    }
    /// <summary>
    /// The base runs the callback synchronously.
    /// </summary>
    protected virtual void Attack(Action callback = null) { callback(); }
    /// <summary>
    /// Base death hook; it runs the optional callback, and CheckDeathState calls it with none.
    /// </summary>
    protected virtual void OnDeath(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }
    #endregion
    #region CHECK FUNCTION
    /// <summary>
    /// Kiem tra co the tan công gia nhau hay khong? Dựa vào khoảng cách.
    /// </summary>
    /// <param name="enemyTarget"></param>
    /// <returns></returns>
    protected virtual bool CheckIntoAttackRange(IServerBattleObject enemyTarget)
    {
        bool result = false;
        // Soldiers get the circle test; any other object is treated as a ServerPillar through an
        // as-cast.
        if(enemyTarget is ServerSoldier)
        {
            result = CheckIntoSoldierAttackRange(enemyTarget as ServerSoldier);
        }
        else
        {
            result = CheckIntoPillarAttackRange(enemyTarget as ServerPillar);
        }
        // Ground units other than bowmen are out of range when a fence crosses the straight line
        // to the target, even if the distance fits.
        if(result && JobClass != SOLDIER_CLASS.BOW_MAN && SoldierType != SOLDIER_TYPE.AIR)
        {
            result = !GameManagerController.Instance.Field_GC.CheckLineIntersectWithFence(GetPosition(), enemyTarget.GetPosition());
        }
        return result;
    }
    /// <summary>
    /// Kiem tra co the tan công gia nhau hay khong? Dựa vào khoảng cách.
    /// </summary>
    /// <param name="targetSoldier"></param>
    /// <returns></returns>
    protected virtual bool CheckIntoSoldierAttackRange(ServerSoldier targetSoldier)
    {
        // Two checks must pass. First, the distance between bound centres is at most BoundRange +
        // Range + target.BoundRange. Second, the raw y gap is below (Range + BoundRange)·0.707106,
        // about 1/√2. Example: BoundRange 0.5, Range 1.5, target bound 0.5 give limits 2.5 and
        // 1.414; a target at dx 2, dy 1.5 passes the first and fails the second.
        bool result = false;
        Vector3 soldierPosition = GetPosition() + new Vector3(BoundOffset.x, BoundOffset.y, 0);
        Vector3 enemyPosition = targetSoldier.GetPosition() + new Vector3(targetSoldier.BoundOffset.x, targetSoldier.BoundOffset.y, 0);
        var distance = (enemyPosition - soldierPosition).magnitude;
        var sum_BoundAndRange = (BoundRange + Range + targetSoldier.BoundRange);
        result = distance > sum_BoundAndRange ? false : true;

        //Check Y Bound
        float selfPosY = GetPosition().y;
        float enemyPosY = targetSoldier.GetPosition().y;
        if (result && Mathf.Abs(enemyPosY - selfPosY) < (Range + BoundRange) * 0.707106f)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }
    /// <summary>
    /// Splash test: the target's centre must lie within Area_Attack_Radius plus its bound of the
    /// impact point. The y band is measured from this soldier, not from the impact point.
    /// </summary>
    protected virtual bool CheckTargetIntoAreaRange(Vector3 droppedPosition, IServerBattleObject target)
    {
        bool result = false;
        result = (target.GetPosition() - droppedPosition).magnitude <= Design_Data.Area_Attack_Radius + target.GetBoundRange();
        float selfPosY = GetPosition().y;
        float enemyPosY = target.GetPosition().y;
        if (result && Mathf.Abs(enemyPosY - selfPosY) < (Range + BoundRange) * 0.707106f)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }
    /// <summary>
    /// Main pillars use the same circle test as soldiers. Other pillars use box overlap: a square
    /// of side Design_Data.BoundRange + 2·Range centred on the soldier, against the pillar's
    /// BoundBoxSizeX by BoundBoxSizeY box. Example: bound 0.5 and Range 1 give a 2.5-wide square
    /// reaching 1.25 each way.
    /// </summary>
    protected virtual bool CheckIntoPillarAttackRange(ServerPillar targetPillar)
    {
        bool result = false;

        if (targetPillar.IsMainPillar)
        {
            Vector3 soldierPosition = GetPosition() + new Vector3(BoundOffset.x, BoundOffset.y, 0);
            Vector3 enemyPosition = targetPillar.GetPosition() + new Vector3(targetPillar.BoundOffset.x, targetPillar.BoundOffset.y, 0);
            var distance = (enemyPosition - soldierPosition).magnitude;
            var sum_BoundAndRange = (BoundRange + Range + targetPillar.BoundRange);
            result = distance > sum_BoundAndRange ? false : true;
        }
        else
        {
            Vector3 soldierPosition = GetPosition();
            Bounds selfBounds = new Bounds(new Vector3(soldierPosition.x, soldierPosition.y, 0), new Vector3(Design_Data.BoundRange + Range * 2, Design_Data.BoundRange + Range * 2, 0));

            Vector3 enemyPillarPosition = targetPillar.GetPosition();
            Bounds targetBounds = new Bounds(new Vector3(enemyPillarPosition.x, enemyPillarPosition.y, 0), new Vector3(targetPillar.Design_Data.BoundBoxSizeX, targetPillar.Design_Data.BoundBoxSizeY, 0));

            result = selfBounds.Intersects(targetBounds);
        }

        return result;
    }
    #endregion

    #region GENERAL METHODS
    /// <summary>
    /// Retaliation from Injure. The attacker must exist, must not be a bowman, must be alive, its
    /// type must be in TargetTypes, and it must pass the soldier range test (no fence check). Only
    /// then it becomes the target and a change-target command is queued; the state is left
    /// unchanged.
    /// </summary>
    protected virtual void ChangeTarget(string clientID, int teamID, int soldierID)
    {
        var enemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(clientID);
        if(enemyKingdom != null)
        {
            var enemySoldier = enemyKingdom.GetSoldierFromKingdom(teamID, soldierID);
            if(enemySoldier != null && enemySoldier.JobClass != SOLDIER_CLASS.BOW_MAN && enemySoldier.State != SOLDIER_STATE.DEATH)
            {
                bool canTargetOnThisSoldier = false;
                for (int i = 0; i < TargetTypes.Length; i++) 
                {
                    if(TargetTypes[i] == enemySoldier.SoldierType)
                    {
                        canTargetOnThisSoldier = true;
                        break;
                    }
                }
                if (canTargetOnThisSoldier)
                {
                    canTargetOnThisSoldier = CheckIntoSoldierAttackRange(enemySoldier);
                    if (canTargetOnThisSoldier)
                    {
                        _EnemyTarget = enemySoldier;
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                            COMMAND_ID.CLIENT_SET_SOLDIER_CHANGE_TARGET, new object[] { ClientID, TeamID, SoldierID, 
                            _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId()});

                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a target among other kingdoms. A soldier qualifies if its edge distance is within
    /// RangeBack + Range in any direction, or within RangeFind when it lies ahead. Ranged units
    /// that can hit air prefer air soldiers; otherwise the nearest wins. Pillars are considered
    /// afterwards. result carries across kingdoms, so earlier kingdoms' picks compete with later
    /// ones.
    /// </summary>
    protected virtual IServerBattleObject GetNearestEnemyTarget()
    {
        IServerBattleObject result = null;
        float minDistance = int.MaxValue;

        var backRange = Design_Data.RangeBack;
        var position = GetPosition();

        // Finds whether AIR is among TargetTypes; only then do ranged units give air candidates
        // priority.
        bool isCanTargetAirEnemy = false;
        for (int i = 0; i < TargetTypes.Length; i++)
        {
            if (TargetTypes[i] == SOLDIER_TYPE.AIR)
            {
                isCanTargetAirEnemy = true;
                break;
            }
        }
        bool isHome = GameManagerController.Instance.GetIsHome(ClientID);

        var kingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;

        for (int iKingdom = 0; iKingdom < kingdoms.Count; iKingdom++)
        {
            var kingdom = kingdoms[iKingdom];

            if (kingdom.ClientID.Equals(ClientID)) continue;

            for (int iT = 0; iT < kingdom.TeamSoldiers.Count; iT++)
            {
                var team = kingdom.TeamSoldiers[iT];
                if (CheckCanAttackTargetTeam(team))
                {
                    for (int iS = 0; iS < team.Soldiers.Count; iS++)
                    {
                        var soldier = team.Soldiers[iS];
                        if (CheckCanAttackSoldierType(soldier.SoldierType) && CheckCanAttackTargetSoldier(soldier))
                        {
                            // Ahead means larger x for the home side and smaller x for the other
                            // side. Example: home soldier at x 2, candidate at x 5 is ahead.
                            // Bowmen ignore direction.
                            bool isValidAttackDirection = (isHome && position.x < soldier.GetPosition().x) || (!isHome && position.x > soldier.GetPosition().x) ? true : false;

                            if (JobClass == SOLDIER_CLASS.BOW_MAN)
                            {
                                isValidAttackDirection = true;
                            }
                            var distance = (soldier.GetPosition() - position).magnitude;
                            var range = soldier.BoundRange + BoundRange;
                            // Edge-to-edge gap. Example: centre distance 4 and bounds 0.5 + 0.5
                            // give 3; with RangeBack 1 and Range 1.5 the limit is 2.5, so the
                            // candidate qualifies only if RangeFind is at least 3 and it lies
                            // ahead.
                            var currenDistance = distance - range;
                            var inBackRangeOrAttackRange = currenDistance <= (backRange + Range);
                            var inFindRange = currenDistance <= Design_Data.RangeFind;
                            
                            if (GetIsRangerType())
                            {
                                //Neu co target bay thi bat buoc phai uu tien danh target bay
                                if (isCanTargetAirEnemy && soldier.GetSoldierType() == SOLDIER_TYPE.AIR)
                                {
                                    // First qualifying air soldier becomes the result outright.
                                    if(result == null)
                                    {
                                        //Chi lấy kể cả back range
                                        if (inBackRangeOrAttackRange)
                                        {
                                            result = soldier;
                                            minDistance = distance;
                                        }
                                        else if(isValidAttackDirection && inFindRange)
                                        {
                                            result = soldier;
                                            minDistance = distance;
                                        }
                                    }
                                    else
                                    {
                                        // When the held result is already air, a new air soldier
                                        // replaces it only if it is nearer by squared distance.
                                        if(result.GetSoldierType() == SOLDIER_TYPE.AIR)
                                        {
                                            IServerBattleObject valueGetInFindRange = null;
                                            if (inBackRangeOrAttackRange)
                                            {
                                                valueGetInFindRange = soldier;
                                            }
                                            else if (isValidAttackDirection && inFindRange)
                                            {
                                                valueGetInFindRange = soldier;
                                            }

                                            if(valueGetInFindRange != null)
                                            {
                                                if (result == null)
                                                {
                                                    result = valueGetInFindRange;
                                                }
                                                else
                                                {
                                                    if ((result.GetPosition() - position).sqrMagnitude > (valueGetInFindRange.GetPosition() - position).sqrMagnitude)
                                                    {
                                                        result = valueGetInFindRange;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A qualifying air soldier replaces a held ground
                                            // result regardless of distance, so air always
                                            // outranks ground for these units.
                                            if (inBackRangeOrAttackRange)
                                            {
                                                result = soldier;
                                            }
                                            else if (isValidAttackDirection && inFindRange)
                                            {
                                                result = soldier;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Ground candidates for a ranged unit compete only while the
                                    // held result is empty or not air, so they never displace an
                                    // air pick.
                                    if(result == null || result.GetSoldierType() != SOLDIER_TYPE.AIR)
                                    {
                                        IServerBattleObject valueGetInFindRange = null;
                                        if (inBackRangeOrAttackRange)
                                        {
                                            valueGetInFindRange = soldier;
                                        }
                                        else if (isValidAttackDirection && inFindRange)
                                        {
                                            valueGetInFindRange = soldier;
                                        }

                                        if (valueGetInFindRange != null)
                                        {
                                            if (result == null)
                                            {
                                                result = valueGetInFindRange;
                                            }
                                            else
                                            {
                                                if ((result.GetPosition() - position).sqrMagnitude > (valueGetInFindRange.GetPosition() - position).sqrMagnitude)
                                                {
                                                    result = valueGetInFindRange;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else if (GetIsMeleeType())
                            {
                                IServerBattleObject valueGetInFindRange = null;
                                if (inBackRangeOrAttackRange)
                                {
                                    valueGetInFindRange = soldier;
                                }
                                else if(isValidAttackDirection && inFindRange)
                                {
                                    valueGetInFindRange = soldier;
                                }

                                if (valueGetInFindRange != null)
                                {
                                    if (result == null)
                                    {
                                        result = valueGetInFindRange;
                                    }
                                    else
                                    {
                                        if ((result.GetPosition() - position).sqrMagnitude > (valueGetInFindRange.GetPosition() - position).sqrMagnitude)
                                        {
                                            result = valueGetInFindRange;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }


            }
            // With no soldier held, the nearest living pillar by edge distance (centre distance
            // minus BoundRange) becomes the target, provided it beats minDistance. Pillars have no
            // direction filter.
            if (result == null)
            {
                for (int iP = 0; iP < kingdom.Pillars.Count; iP++)
                {
                    var pillar = kingdom.Pillars[iP];
                    if (pillar.State != PILLAR_STATE.DEATH)
                    {
                        float distance = (pillar.Position - position).magnitude - pillar.BoundRange;
                        if (distance < minDistance)
                        {
                            result = pillar;
                            minDistance = distance;
                        }
                    }
                }
            }
            else
            {
                // With a soldier held, the nearest living pillar of this kingdom is found
                // separately and then checked against the held soldier's position.
                IServerBattleObject nearestResult = null;
                float nearestMinDistance = int.MaxValue;
                for (int iP = 0; iP < kingdom.Pillars.Count; iP++)
                {
                    var pillar = kingdom.Pillars[iP];
                    if (pillar.State != PILLAR_STATE.DEATH)
                    {
                        float distance = (pillar.Position - position).magnitude - pillar.BoundRange;
                        if (distance < nearestMinDistance)
                        {
                            nearestResult = pillar;
                            nearestMinDistance = distance;
                        }
                    }
                }

                // The pillar wins if its x lies between this soldier and the held target. Example:
                // self at x 2, target at x 6, pillar at x 4 gives the pillar; a pillar at x 8 does
                // not.
                if(nearestResult != null && ((nearestResult.GetPosition().x <= position.x && nearestResult.GetPosition().x >= result.GetPosition().x) || (nearestResult.GetPosition().x >= position.x && nearestResult.GetPosition().x <= result.GetPosition().x)))
                {
                    result = nearestResult;
                }
            }
            
        }
        return result;
    }

    /// <summary>
    /// Virtual hook for where the enemy is taken to be; the base returns its current position,
    /// which sets the fence-detour heading in UpdateSoldierFind.
    /// </summary>
    protected virtual Vector3 DetectEnemyPosition(IServerBattleObject enemy)
    {
        Vector3 result;

        result = enemy.GetPosition();
        return result;
    }

    protected virtual void DoneAttackRound()
    {
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_DONE_ATTACK, new object[] { ClientID, TeamID, SoldierID });
    }

    /// <summary>
    /// The state guard makes the death sequence run once. DEATH is set before OnDeath, buffs are
    /// cleared without remove-buff commands, then clients are told and the team controller is
    /// notified last.
    /// </summary>
    protected virtual void CheckDeathState()
    {
        if (State != SOLDIER_STATE.DEATH)
        {
            if (_CurrentHp <= 0)
            {
                State = SOLDIER_STATE.DEATH;
                OnDeath();

                BuffedList.Clear();
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE, new object[] { ClientID, TeamID, SoldierID });
                _TeamController.OnSoldierDeath();
            }
        }
    }

    protected virtual bool CheckCanAttackTargetTeam(ServerTeamSoldier targetTeam)
    {
        // Teams whose TeamBestJob is bowman, and teams that are dead or still deploying, are never
        // attackable.
        bool result = targetTeam.TeamBestJob != SOLDIER_CLASS.BOW_MAN && targetTeam.State != TEAM_STATE.DEATH && targetTeam.State != TEAM_STATE.DEPLOY;
        return result;
    }

    /// <summary>
    /// Without enemyTarget only liveness is checked, which is how GetNearestEnemyTarget calls it.
    /// With one, the candidate must also differ from it by team or soldier id and match its soldier
    /// type, unless either is TOWER.
    /// </summary>
    protected virtual bool CheckCanAttackTargetSoldier(ServerSoldier targetSoldier, IServerBattleObject enemyTarget = null)
    {
        bool result = targetSoldier.State != SOLDIER_STATE.DEATH;
        if (result && enemyTarget != null)
        {
            result = (enemyTarget.GetIBattleObjectTeamId() != targetSoldier.TeamID || enemyTarget.GetIBattleObjectSoldierId() != targetSoldier.SoldierID)
            && (enemyTarget.GetSoldierType() == targetSoldier.GetSoldierType() || targetSoldier.GetSoldierType() == SOLDIER_TYPE.TOWER || enemyTarget.GetSoldierType() == SOLDIER_TYPE.TOWER);
        }
        return result;
    }

    /// <summary>
    /// Returns false while this soldier is dead or deploying, whatever the enemy type.
    /// </summary>
    protected virtual bool CheckCanAttackSoldierType(SOLDIER_TYPE enemyType)
    {
        bool result = State != SOLDIER_STATE.DEATH && State != SOLDIER_STATE.DEPLOY;

        if (result)
        {
            result = false;
            for (int i = 0, length = TargetTypes.Length; i < length; i++)
            {
                if (TargetTypes[i] == enemyType)
                {
                    result = true;
                    break;
                }
            }

        }

        return result;
    }

    /// <summary>
    /// Aim point offset on y only. For a wall it is random in [0, half the box height] and flipped
    /// negative when the soldier is below the wall, so soldiers gather on their own side; for a
    /// castle it is random in [0, BoundRange]. Other pillars get zero.
    /// </summary>
    protected virtual Vector2 GetPillarOffsetPos(ServerPillar pillar)
    {
        float offsetAttackPos = 0;
        var pillarPos = pillar.GetPosition();
        var soldierPos = GetPosition();

        if (pillar is ServerWall)
        {
            ServerWall wall = (ServerWall)pillar;
            offsetAttackPos = UnityEngine.Random.Range(0, wall.Design_Data.BoundBoxSizeY / 2);
            if (soldierPos.y < pillarPos.y)
            {
                offsetAttackPos = offsetAttackPos * -1;
            }
        }
        else if (pillar is ServerCastle)
        {
            ServerCastle castle = (ServerCastle)pillar;
            offsetAttackPos = UnityEngine.Random.Range(0, castle.Design_Data.BoundRange);

        }
        return new Vector2(0, offsetAttackPos);
    }


    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the angle is a whole degree in 90..270
    /// and cos is at most 0. The x offset therefore starts on the smaller-x side of the target and
    /// is flipped when the attacker is to the right. Example: angle 180, radius r gives (-r, 0), or
    /// (r, 0) for an attacker at larger x.
    /// </summary>
    protected virtual Vector2 GetSoldierOffsetPos(ServerSoldier target)
    {
        Vector2 offset;
        offset = new UnityEngine.Vector2();
        // Despite its name, pillarPos holds the target soldier's position.
        var pillarPos = target.GetPosition();
        var soldierPos = GetPosition();

        float angle = UnityEngine.Random.Range(90, 270 + 1) * Mathf.Deg2Rad;
        offset.x = target.Design_Data.BoundRange * Mathf.Cos(angle);
        offset.y = target.Design_Data.BoundRange * Mathf.Sin(angle);
        if(soldierPos.x > pillarPos.x)
        {
            offset.x *= -1;
        }
        return offset;
    }
    #endregion
    #region OVERRIDE IMPLEMENTS
    /// <summary>
    /// Virtual hook that UpdateSoldierFind uses to pick targets; the base delegates to
    /// GetNearestEnemyTarget.
    /// </summary>
    public virtual IServerBattleObject FindTargetEnemy() { return GetNearestEnemyTarget(); }
    /// <summary>
    /// Rebuilds the stats from design data each time, so removing a buff drops its effect. Flat
    /// bonuses and percentages of the base value are summed. Example: MinDamage 100 with
    /// AttackBonus 10 and AttackBonusPercent 20 gives 130. DamageArea takes the same AttackBonus
    /// values. A 50% attack-speed bonus gives AttackTimeScale 1.5; AttackSpeed and Range are left
    /// untouched.
    /// </summary>
    public virtual void UpdateBuffToStates()
    {
        Damage = Design_Data.MinDamage;
        DamageArea = Design_Data.Area_Damage;
        float attackSpeedBonus = 0;
        Speed = Design_Data.Speed;

        for (int iB = 0; iB < BuffedList.Count; iB++)
        {
            //Bonus theo giá trị
            Damage += BuffedList[iB].AttackBonus;
            DamageArea += BuffedList[iB].AttackBonus;
            attackSpeedBonus += BuffedList[iB].AttackSpeedBonus;
            Speed += BuffedList[iB].SpeedBonus;

            //Bonus theo %
            Damage += Mathf.FloorToInt(BuffedList[iB].AttackBonusPercent / 100f * Design_Data.MinDamage);
            DamageArea += Mathf.FloorToInt(BuffedList[iB].AttackBonusPercent / 100f * Design_Data.Area_Damage);
            attackSpeedBonus += BuffedList[iB].AttackSpeedBonusPercent / 100f;
            Speed += BuffedList[iB].SpeedBonusPercent / 100f * Design_Data.Speed;
        }

        AttackTimeScale = 1 + attackSpeedBonus;
    }

    /// <summary>
    /// _TeamController must be set first, because GetPosition at the end reads the team's position.
    /// The state read from data is overwritten with STAND at the end. _TimeToAttack starts at
    /// AttackSpeed, so the first attack needs no cooldown. The physics body is a circle with
    /// elasticity 0.5.
    /// </summary>
    public virtual void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        this._TeamController = teamController;
        TeamLayer = layerTeam;
        ClientID = soldierData.ClientID;
        KingdomID = soldierData.KingdomID;
        TeamID = soldierData.TeamID;
        SoldierID = soldierData.SoldierID;
        LocalPosition = new Vector3(soldierData.PositionX, soldierData.PositionY, soldierData.PositionZ);
        BoundOffset = new Vector2(soldierData.BoundOffsetX, soldierData.BoundOffsetY);
        Rotation = Vector3.zero;
        BoundRange = soldierData.BoundRange;
        State = (SOLDIER_STATE)soldierData.State;
        Race = (SOLDIER_RACE)soldierData.Race;
        JobClass = (SOLDIER_CLASS)soldierData.JobClass;
        BuffedList = new List<BuffEffect>();
        Design_Data = soldierData;

        Damage = soldierData.MinDamage;
        DamageArea = soldierData.Area_Damage;
        AttackSpeed = soldierData.Attack_Speed;
        Speed = soldierData.Speed;
        Range = soldierData.Range;
        AttackTimeScale = 1;

        SoldierType = (SOLDIER_TYPE)soldierData.SoldierType;
        TargetTypes = new SOLDIER_TYPE[soldierData.Target_Types.Length];
        for (int i = 0; i < TargetTypes.Length; i++)
        {
            TargetTypes[i] = (SOLDIER_TYPE)soldierData.Target_Types[i];
        }

        float mass = Design_Data.Mass;
        float elasticity = 0.5f;
        float radius = Design_Data.PhysicsBodySizeRadius;

        PhysicsBody = new CustomPhysics.PinePhysicsBody(CustomPhysics.PHYSICS_BODY_TYPE.CIRCLE, this, mass, elasticity, radius, Vector3.zero,
            Vector3.zero, Race, JobClass);

        _IsHavePhysicsCollision = false;
        _CurrentHp = Design_Data.Hp;
        _TimeToAttack = AttackSpeed;
        _EnemyTarget = null;
        _IsHaveTeamTarget = false;

        State = SOLDIER_STATE.STAND;
        _TargetPosition = GetPosition();
    }
    /// <summary>
    /// One simulation step; its order matters. Buffs update first so a stun blocks this tick's find
    /// and attack. The state handler runs before physics so pushes apply to the new position, and
    /// the death check runs last so damage from this tick is broadcast the same tick.
    /// </summary>
    public virtual void UpdateSoldier(float updateTime)
    {
        bool isStunning = false;
        int iB = 0;
        // The index advances only when a buff is kept, because RemoveBuff removes from BuffedList
        // and shifts the next buff into the current slot.
        while (iB < BuffedList.Count)
        {
            if (BuffedList[iB].IsCompleteBuff())
            {
                RemoveBuff(BuffedList[iB]);
            }
            else
            {
                BuffedList[iB].UpdateBuffEffect(updateTime, this);
                if (BuffedList[iB].Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING)
                {
                    isStunning = true;
                }
                iB++;
            }
        }
        if (!isStunning && (State != SOLDIER_STATE.ATTACK && State != SOLDIER_STATE.DEPLOY))
        {
            // Outside ATTACK and DEPLOY, and while not stunned, the timer charges and is capped at
            // AttackSpeed. Example: AttackSpeed 1, timer 0.95, scaled step 0.1 gives 1.
            _TimeToAttack = _TimeToAttack + updateTime * AttackTimeScale > AttackSpeed ? AttackSpeed : _TimeToAttack + updateTime * AttackTimeScale;
        }

        switch (State)
        {
            case SOLDIER_STATE.STAND:
                UpdateSoldierStand(updateTime);
                break;
            case SOLDIER_STATE.MARCHING:
                UpdateSoldierMarching(updateTime);
                break;
            case SOLDIER_STATE.FIND:
                // Stun suspends only FIND and ATTACK; STAND, MARCHING and DEATH handlers still
                // run.
                if (!isStunning)
                {
                    UpdateSoldierFind(updateTime);
                }
                break;
            case SOLDIER_STATE.ATTACK:
                if (!isStunning)
                {
                    HandleUpdateAttack(updateTime);
                }
                break;
            case SOLDIER_STATE.DEATH:
                UpdateSoldierDeath(updateTime);
                break;
        }

        if (State != SOLDIER_STATE.DEPLOY && State != SOLDIER_STATE.DEATH)
        {
            UpdateSoldierPhysicsBody(updateTime);
        }

        // Applies the push. The home side cannot be pushed to larger x once its bound edge reaches
        // RED_WALL_POS_X - 0.5, nor the other side to smaller x past BLUE_WALL_POS_X + 0.5. A
        // blocked step is undone whole, y included.
        if (_IsHavePhysicsCollision)
        {
            Vector3 previousLocalPosition = LocalPosition;
            LocalPosition += (_Velocity * Speed) * updateTime;

            bool isHome = GameManagerController.Instance.GetIsHome(ClientID);
            if (isHome)
            {
                
                if (GetPosition().x + GetBoundRange() >= PRE_DEFINE_POSITION.RED_WALL_POS_X - 0.5)
                {
                    if (_Velocity.x > 0)
                    {
                        LocalPosition = previousLocalPosition;
                    }
                }
            }
            else
            {
                if (GetPosition().x - GetBoundRange() <= PRE_DEFINE_POSITION.BLUE_WALL_POS_X + 0.5f)
                {
                    if (_Velocity.x < 0)
                    {
                        LocalPosition = previousLocalPosition;
                    }
                }
            }



            // Velocity decays by 2% per tick and is zeroed once 0.2 of update time has passed
            // since the latest accepted push; new contacts reset that clock.
            _PhysicsCooldownTime += updateTime;
            _Velocity *= 0.98f;
            if (_PhysicsCooldownTime >= _PHYSICS_COOLDOWN_TIME_MAX)
            {
                _PhysicsCooldownTime = 0;
                _Velocity = Vector3.zero;
                _IsHavePhysicsCollision = false;
            }

            // While the push still moves the soldier and it is not stunned, position and velocity
            // are broadcast at most once per _PhysicsSyncPositionDelay of accumulated time.
            if (_Velocity.x != 0 || _Velocity.y != 0)
            {
                if (!isStunning)
                {
                    _PhysicsSyncPositionTime += updateTime;
                    if (_PhysicsSyncPositionTime >= _PhysicsSyncPositionDelay)
                    {
                        _PhysicsSyncPositionTime -= _PhysicsSyncPositionDelay;
                        Vector3 pos = GetPosition();
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                            COMMAND_ID.CLIENT_SET_SOILDER_POSITION_VELOCITY, new object[] { ClientID, TeamID, SoldierID , _Velocity.x, _Velocity.y, _Velocity.z, pos.x , pos.y, pos.z});
                    }
                }
            }
        }

        CheckDeathState();
    }
    public virtual void Reset()
    {
    }
    /// <summary>
    /// Only the hit that brings HP to 0 sends the kill statistic; later hits see HP 0 and do
    /// nothing. The DEATH state itself is applied by CheckDeathState on the next UpdateSoldier. An
    /// idle soldier (FIND or STAND with no target) tries to retarget its attacker.
    /// </summary>
    public virtual void Injure(int power, bool isSolider, SOLDIER_RACE enemyRaceSoldier, SOLDIER_CLASS enemyClassSoldier, string enemyClientID, int enemyTeamID, int enemySoldierID, int enemyPillarID = -1)
    {
        if (State != SOLDIER_STATE.DEATH)
        {
            bool isAdded = _CurrentHp > 0;
            if (isAdded)
            {
                // HP is clamped at 0. Example: HP 30 and power 50 gives 0, and the injure command
                // reports power 50.
                _CurrentHp = _CurrentHp - power > 0 ? _CurrentHp - power : 0;
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_SET_SOLDIER_INJURE_STATE, new object[] { ClientID, TeamID, SoldierID, power, isSolider
                    , (int)enemyRaceSoldier, (int)enemyClassSoldier, enemyPillarID, _CurrentHp, Design_Data.Hp});

                if (_EnemyTarget == null)
                {
                    if (State == SOLDIER_STATE.FIND || State == SOLDIER_STATE.STAND)
                    {
                        ChangeTarget(enemyClientID, enemyTeamID, enemySoldierID);
                    }
                }

                if (_CurrentHp == 0)
                {
                    GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_STATISTICS_KILL_SOLDIER, new object[] { enemyClientID, enemyTeamID, enemySoldierID, enemyPillarID});
                }
            }
        }
    }
    public virtual void StartDeploy()
    {
        State = SOLDIER_STATE.DEPLOY;
    }

    /// <summary>
    /// Resetting _RandomOffsetPos makes the straight heading aim at the enemy itself. Passing false
    /// changes the state without telling clients.
    /// </summary>
    public virtual void StartFindEnemy(bool isSendToClient = true)
    {
        State = SOLDIER_STATE.FIND;
        _RandomOffsetPos = UnityEngine.Vector3.zero;

        if(isSendToClient)
        {
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_SOLDIER_FIND_STATE, new object[] { ClientID, TeamID, SoldierID});
        }
    }
    public void StartMarching()
    {
        State = SOLDIER_STATE.MARCHING;
    }
    /// <summary>
    /// Unlike StartMarching and StartDeploy, this also tells clients of the new state.
    /// </summary>
    public void SettleDown()
    {
        State = SOLDIER_STATE.STAND;
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
            COMMAND_ID.CLIENT_SET_SOLDIER_STAND_STATE, new object[] { ClientID, TeamID, SoldierID });
    }
    public ServerTeamSoldier GetTeamSoldier()
    {
        return _TeamController;
    }
    public IServerBattleObject GetEnemyTarget()
    {
        return _EnemyTarget;
    }
    /// <summary>
    /// A buff whose type is already active is dropped without refreshing the existing one. For a
    /// new stun, a timer at or past AttackSpeed (a round in progress) is rewound to AttackSpeed
    /// with the damage flag cleared, so the whole swing replays after the stun.
    /// </summary>
    public virtual void AddBuff(BuffEffect bf, SOLDIER_RACE raceShowBuff, SOLDIER_CLASS classShowBuff, int levelShowBuff)
    {
        //gia su co 2 bo cao phe, thi 1 trong 2 se mat tac dung
        int buffIndex = BuffedList.FindIndex((BuffEffect cbf) => { return cbf.Buff_Type == bf.Buff_Type; });
        if(buffIndex != -1)
        {
            return;
        }

        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_SOLDIER_BUFF_EFFECT, new object[] { ClientID, TeamID, SoldierID, ((int)(bf.Buff_Type)).ToString() ,
                (int)raceShowBuff,(int)classShowBuff,levelShowBuff});
        BuffedList.Add(bf);
        UpdateBuffToStates();

        if (bf.Buff_Type == BUFF_EFFECT_TYPE.DEBUFF_STUNNING)
        {
            if (_TimeToAttack >= AttackSpeed)
            {
                _IsAttackOnce = false;
                _TimeToAttack = AttackSpeed;
            }
        }

    }

    /// <summary>
    /// Called from the UpdateSoldier buff loop once a buff reports completion; stats are rebuilt
    /// after removal.
    /// </summary>
    public virtual void RemoveBuff(BuffEffect bf)
    {
        BuffedList.Remove(bf);
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_SOLDIER_REMOVE_BUFF_EFFECT, new object[] { ClientID, TeamID, SoldierID, ((int)(bf.Buff_Type)).ToString() });
        UpdateBuffToStates();
    }

    /// <summary>
    /// Heal is capped at Design_Data.Hp. Example: HP 90, max 100, heal 20 gives 100.
    /// </summary>
    public void AddHp(int healHP)
    {
        _CurrentHp += healHP;
        if(_CurrentHp > Design_Data.Hp)
        {
            _CurrentHp = Design_Data.Hp;
        }
    }

    public string ExportPLayerBuffDataToString()
    {
        return string.Empty;
    }

    /// <summary>
    /// Packs a snapshot into small integer fields. Positions and the attack timer are scaled by
    /// 10000/100, that is ×100, and truncated; x 3.456 becomes 345. Each value must fit its target
    /// type, since byte.Parse, short.Parse and sbyte.Parse throw OverflowException otherwise; short
    /// limits positions to about ±327.67. Team and soldier ids are filled for soldier targets, the
    /// pillar id for anything else.
    /// </summary>
    public SoldierJSONData ExportPlayerToNetworkData()
    {
        SoldierJSONData nSold = new SoldierJSONData();

        nSold.SoldierID = byte.Parse(SoldierID.ToString());
        nSold.State = (byte)State;
        nSold.CurrentHP = short.Parse(_CurrentHp.ToString());
        var pos = GetPosition();
        nSold.PositionX = short.Parse(((int)(pos.x * 10000 / 100)).ToString());
        nSold.PositionY = short.Parse(((int)(pos.y * 10000 / 100)).ToString());
        nSold.PositionZ = short.Parse(((int)(pos.z * 10000 / 100)).ToString());
        nSold.FrameToAttack = short.Parse(((int)(_TimeToAttack * 10000 / 100)).ToString());
        
        nSold.EnemyTargetClientID = string.Empty;
        nSold.EnemyTargetPillarID = -1;
        nSold.EnemyTargetTeamID = -1;
        nSold.EnemyTargetSoldierID = -1;
        if (_EnemyTarget != null)
        {
            nSold.EnemyTargetClientID = _EnemyTarget.GetClientId();
            if (_EnemyTarget is ServerSoldier)
            {
                nSold.EnemyTargetTeamID = sbyte.Parse(_EnemyTarget.GetIBattleObjectTeamId().ToString());
                nSold.EnemyTargetSoldierID = sbyte.Parse(_EnemyTarget.GetIBattleObjectSoldierId().ToString());
            }
            else
            {
                nSold.EnemyTargetPillarID = sbyte.Parse(_EnemyTarget.GetIBattleObjectPillarId().ToString());
            }
        }
        return nSold;
    }

    /// <summary>
    /// Keeps the HP fraction across the upgrade. Example: 50 of 100 HP with a new max of 200 gives
    /// 100. Design_Data is replaced last because the old maximum is read from it. Stats are set
    /// from the new data without the buff bonuses until UpdateBuffToStates runs again.
    /// </summary>
    public virtual void Upgrade(Ser_Soldier upgradeData)
    {
        Damage = upgradeData.MinDamage;
        DamageArea = upgradeData.Area_Damage;
        AttackSpeed = upgradeData.Attack_Speed;
        Speed = upgradeData.Speed;
        Range = upgradeData.Range;

        float oldHp = Design_Data.Hp;
        float newHp = upgradeData.Hp;
        float currentPercent = ((float)_CurrentHp * 1 / oldHp);
        float calNewHp = currentPercent * (newHp);
        _CurrentHp = Mathf.RoundToInt(calNewHp);

        Design_Data = upgradeData;
    }
    /// <summary>
    /// Asks whether an attacker with these target types may hit this soldier. Bowmen, dead soldiers
    /// and deploying soldiers can never be hit this way.
    /// </summary>
    public virtual bool CheckCanAttack(SOLDIER_TYPE[] enemyAttackTypes)
    {
        bool result = JobClass != SOLDIER_CLASS.BOW_MAN && State != SOLDIER_STATE.DEATH && State != SOLDIER_STATE.DEPLOY;

        if (result)
        {
            result = false;

            for (int i = 0; i < enemyAttackTypes.Length; i++)
            {
                if (enemyAttackTypes[i] == SoldierType)
                {
                    result = true;
                    break;
                }
            }
        }

        return result;
    }
    public virtual bool GetIsMeleeType()
    {
        // Any class not in IsRangerType's list counts as melee.
        return IsMeleeType(Race, JobClass);
    }

    public virtual bool GetIsRangerType()
    {
        return IsRangerType(Race, JobClass);
    }
    /// <summary>
    /// The base always returns false.
    /// </summary>
    public virtual bool IsInStateNeedStopMarching()
    {
        bool result = false;

        return result;
    }

    /// <summary>
    /// Sets the target without a command to clients; UpdateSoldierFind clears _IsHaveTeamTarget
    /// when it switches to attack.
    /// </summary>
    public void SetTeamTarget(IServerBattleObject target)
    {
        _EnemyTarget = target;
        _IsHaveTeamTarget = true;
    }

    public bool IsHaveBuff(BUFF_EFFECT_TYPE buffType)
    {
        bool result = false;
        for (int i = 0, length = BuffedList.Count; i < length; i++)
        {
            if (BuffedList[i].Buff_Type == buffType)
            {
                result = true;
                break;
            }
        }

        return result;
    }
    #endregion
    #region INTERFACE
    public void IBattleObjectInjure(int power, bool isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientID, int teamID, int soldierID, int pillarID = -1)
    {
        Injure(power, isSolider, raceSoldier, classSoldier, clientID, teamID, soldierID, pillarID);
    }
    public bool IBattleObjectIsDead()
    {
        return State == SOLDIER_STATE.DEATH;
    }
    /// <summary>
    /// Adds HP with no cap, unlike AddHp.
    /// </summary>
    public void StartOvertimeBuff(int healthOvertime)
    {
        _CurrentHp += healthOvertime;
    }
    /// <summary>
    /// World position equals the team position plus the local offset, with z forced to 0 so all
    /// distance checks work in the plane.
    /// </summary>
    public UnityEngine.Vector3 GetPosition()
    {
        UnityEngine.Vector3 result = LocalPosition + _TeamController.Position;
        result.z = 0;

        return result;
    }
    //Mac dinh bien nay la 1 team dang o 1 vi tri bat ki tren san
    public UnityEngine.Vector3 GetLocalPosition()
    {
        return LocalPosition;
    }
    public UnityEngine.Vector3 GetRotation()
    {
        return Rotation;
    }
    public UnityEngine.Vector2 GetBoundOffset()
    {
        return BoundOffset;
    }
    public float GetBoundRange()
    {
        return BoundRange;
    }
    public void SetPosition(UnityEngine.Vector3 newPosition)
    {
        // position luon phai theo team
    }
    public void SetLocalPosition(UnityEngine.Vector3 newLocalPosition)
    {
        LocalPosition = newLocalPosition;
    }
    public void SetRotation(UnityEngine.Vector3 newRotation)
    {
        Rotation = newRotation;
    }
    public SOLDIER_TYPE GetSoldierType()
    {
        return SoldierType;
    }
    public SOLDIER_TYPE[] GetAttackTypes()
    {
        return TargetTypes;
    }
    public int GetCurrentHP()
    {
        return _CurrentHp;
    }
    public string GetClientId()
    {
        return ClientID;
    }
    public int GetIBattleObjectKingdomId()
    {
        return KingdomID;
    }
    /// <summary>
    /// Soldiers always report -1; callers that check for a pillar id below zero use this to tell
    /// soldiers from pillars.
    /// </summary>
    public int GetIBattleObjectPillarId()
    {
        return -1;
    }
    public int GetIBattleObjectTeamId()
    {
        return TeamID;
    }
    public int GetIBattleObjectSoldierId()
    {
        return SoldierID;
    }
    /// <summary>
    /// While marching, the physics engine sees the team's movement (direction × team speed) rather
    /// than the soldier's push velocity.
    /// </summary>
    public UnityEngine.Vector3 GetPhysicsBodyVelocity()
    {
        Vector3 result = _Velocity;
        if (State == SOLDIER_STATE.MARCHING)
        {
            result = _TeamController.GetDirection() * _TeamController.GetTeamSpeed();
        }
        return result;
    }
    /// <summary>
    /// A collision velocity is accepted when the current target reports a negative pillar id (a
    /// soldier) or when either party is a GIANT; otherwise it is ignored. When accepted, it
    /// replaces _Velocity and restarts the push cooldown.
    /// </summary>
    public void SetPhysicsBodyVelocity(UnityEngine.Vector3 velocity, SOLDIER_CLASS interactiveClass)
    {
        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() < 0 || (interactiveClass == SOLDIER_CLASS.GIANT || JobClass == SOLDIER_CLASS.GIANT))
        {
            _Velocity = velocity;
            _IsHavePhysicsCollision = true;
            _PhysicsCooldownTime = 0;
        }

    }
    /// <summary>
    /// Unlike SetPhysicsBodyVelocity, this has no conditions: the impulse adds to the current
    /// velocity and restarts the push cooldown.
    /// </summary>
    public void AddImpulsePhysicForce(UnityEngine.Vector3 velocity)
    {
        _Velocity += velocity;
        _IsHavePhysicsCollision = true;
        _PhysicsCooldownTime = 0;
    }
    public UnityEngine.Vector3 GetPhysicsBodyPosition()
    {
        return GetPosition();
    }
    public static bool IsMeleeType(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        return !IsRangerType(soldierRace, soldierClass);
    }
    /// <summary>
    /// Ranged classes are a fixed list of 15; race does not affect the result.
    /// </summary>
    public static bool IsRangerType(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        bool result = false;
        if (soldierClass == SOLDIER_CLASS.ANGEL || soldierClass == SOLDIER_CLASS.BALLOON || soldierClass == SOLDIER_CLASS.BOMB_BAT
            || soldierClass == SOLDIER_CLASS.BOMB_SHIP || soldierClass == SOLDIER_CLASS.BOMB_SHIP_MINION || soldierClass == SOLDIER_CLASS.BOW_MAN
            || soldierClass == SOLDIER_CLASS.DRUID || soldierClass == SOLDIER_CLASS.FLETCHER || soldierClass == SOLDIER_CLASS.GUNNER
            || soldierClass == SOLDIER_CLASS.HORDE || soldierClass == SOLDIER_CLASS.HUNTRESS || soldierClass == SOLDIER_CLASS.PRIEST
            || soldierClass == SOLDIER_CLASS.SHAMAN || soldierClass == SOLDIER_CLASS.SPEARMAN || soldierClass == SOLDIER_CLASS.WINGS_RIDER)
        {
            result = true;
        }
        return result;
    }
    /// <summary>
    /// Writes HP directly, with no clamp, no command and no death check until the next
    /// UpdateSoldier.
    /// </summary>
    public void SetCurrentHp(int currentHp)
    {
        _CurrentHp = currentHp;
    }
    #endregion
    #endregion
}
