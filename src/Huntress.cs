/*
 * Server-side elf Huntress archer. Attack splits on distance: close shots run the caller's
 * callback after a short delay. Longer shots capture the target's ids and call OnArrowDropped,
 * which deals Damage only if that same live target is still held. UpdateSoldierFind replaces the
 * base search each update. It finds a target and enters attack state when in range; otherwise it
 * steers toward the target or, near a fence, along the team's line, queuing client commands on the
 * current key frame. It then moves the soldier. Pillar targets are dropped after each attack
 * round.
 */
using UnityEngine;
using System;

public class Huntress : ServerSoldier
{
    /// <summary>
    /// Unlike the druid, the longest shot has the longest delay: beyond 1.75 the delay is 0.35,
    /// within 1.75 it is 0.25, and within 0.5 it is 0.2.
    /// </summary>
    public const float DISTANCE_TO_SHOT_ARROW = 1.75f;
    public const float DISTANCE_TO_SHOT_HIDE_ARROW = 0.5f;
    public const float ARROW_FLY_DURATION = 0.35f;
    public const float ARROW_FLY_INSTANCE_DURATION = 0.25f;
    public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.2f;

    //InitData
    public Huntress()
    {
        
    }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.HUNTRESS;
    }

    protected override void Attack(Action callback = null)
    {
        var distance = (_EnemyTarget.GetPosition() - this.GetPosition()).magnitude;
        if (distance <= DISTANCE_TO_SHOT_ARROW)
        {
            float delayTime = ARROW_FLY_INSTANCE_DURATION;
            if (distance <= DISTANCE_TO_SHOT_HIDE_ARROW)
            {
                delayTime = ARROW_FLY_VERY_FAST_INSTANCE_DURATION;
            }

            // Close shots do no target check here; the result of the hit depends entirely on what
            // the caller passed as callback.
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
            {
                callback();
            }, delayTime);
        }
        else
        {
            Vector3 targetPosition = _EnemyTarget.GetPosition();
            targetPosition.z = 0;

            // Ids are copied so OnArrowDropped can confirm that the target it hits is the one that
            // was aimed at.
            var targetClientID = _EnemyTarget.GetClientId();
            var targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
            var targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
            var targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
            {
                OnArrowDropped(targetClientID, targetTeamID, targetSoldierID, targetPillarID);
            }, ARROW_FLY_DURATION);
        }
    }

    protected void OnArrowDropped(string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        if (_EnemyTarget != null
            && !_EnemyTarget.IBattleObjectIsDead()
            && _EnemyTarget.GetClientId().Equals(targetClientID)
            && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID
            && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID
            && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
        {
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
        }
    }

    protected override bool CheckIntoAttackRange(IServerBattleObject enemyTarget)
    {
        bool result = false;

        // Any target that is not a ServerSoldier must be a ServerPillar, or the cast throws
        // InvalidCastException.
        if (((object)enemyTarget) is ServerSoldier)
        {
            result = CheckIntoSoldierAttackRange((ServerSoldier)((object)enemyTarget));
        }
        else
        {
            result = CheckIntoPillarAttackRange((ServerPillar)((object)enemyTarget));
        }

        return result;
    }

    protected override void DoneAttackRound()
    {
        base.DoneAttackRound();

        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }

    protected override void UpdateSoldierFind(float updateTime)
    {

        Vector3 currentPosition = GetPosition();
        // The current target is cleared before searching, so _EnemyTarget stays null unless one of
        // the branches below sets it again.
        IServerBattleObject tempEnemyTarget = this._EnemyTarget;
        this._EnemyTarget = null;
        
        tempEnemyTarget = FindTargetEnemy();
        string logMessage = String.Empty;
        if (tempEnemyTarget != null && !tempEnemyTarget.IBattleObjectIsDead())
        {
            Vector3 enemyPos = DetectEnemyPosition(tempEnemyTarget);

            // In range: movement stops, the attack state is set and
            // CLIENT_SET_SOILDER_ATTACK_STATE carries both sides' ids and this soldier's x and y.
            if (CheckIntoAttackRange(tempEnemyTarget))
            {
                _IsHaveTeamTarget = false;
                this._EnemyTarget = tempEnemyTarget;
                ChangeFromFindToAttackState();

                _Velocity = Vector3.zero;
                _TargetPosition = GetPosition();

                Vector3 pos = this.GetPosition();
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOILDER_ATTACK_STATE, new object[] {
                                                                            this.ClientID,
                                                                            this.TeamID,
                                                                            this.SoldierID,
                                                                            this._EnemyTarget.GetClientId(),
                                                                            this._EnemyTarget.GetIBattleObjectPillarId(),
                                                                            this._EnemyTarget.GetIBattleObjectTeamId(),
                                                                            this._EnemyTarget.GetIBattleObjectSoldierId(),
                                                                            pos.x, pos.y
                                                                        });
            }
            else
            {
                Vector3 curPosition = GetPosition();
                Vector3 distance = Vector3.zero;
                // The team's y line for this position is the lane the soldier returns to when a
                // fence lies within three bound ranges of it.
                float distancecFromMe = _TeamController.GetYLineForPosition(curPosition);
                // Gives +1 or -1. Equal x values give +1.
                float way = Mathf.Sign(enemyPos.x - curPosition.x);
                if (GameManagerController.Instance.Field_GC.CheckSoldierIntersectWithFence(curPosition, ((Design_Data.BoundRange * 3))))
                {

                    // When off the lane by 0.05 or more, the soldier steps 0.05 in x toward the
                    // enemy and snaps to the lane's y. Dropping the target makes this a plain
                    // move.
                    if (Mathf.Abs(curPosition.y - distancecFromMe) >= 0.05f)
                    {
                        distance = new Vector3(0.05f * way, distancecFromMe - curPosition.y, 0);
                        currentPosition = new Vector3(curPosition.x + 0.05f * way, distancecFromMe, 0);
                        tempEnemyTarget = null;
                    }
                    else
                    {
                        // On the lane, it heads for the magnitude of BLUE_CANNON_POS_X signed by
                        // way, since |way| / way equals way; an enemy to the left gives a negative
                        // x.
                        distance = new Vector3(Math.Abs(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X) * (Mathf.Abs(way) / way), 0, 0);
                        currentPosition = new Vector3(distance.x, curPosition.y, 0);
                        tempEnemyTarget = null;
                    }
                }
                else
                {
                    currentPosition = tempEnemyTarget.GetPosition() + this._RandomOffsetPos;
                    distance = currentPosition - curPosition;
                }

                if (tempEnemyTarget == null)
                {
                    // Queued only when the destination changes; the -1 ids and zero offsets mark a
                    // move without a target.
                    if (((currentPosition.x != this._TargetPosition.x) || (currentPosition.y != this._TargetPosition.y)))
                    {
                        this._TargetPosition = currentPosition;
                        _EnemyTarget = null;

                        object[] parameters = new object[] {
                                this.ClientID, this.TeamID, this.SoldierID,
                                this._TargetPosition.x, this._TargetPosition.y,
                                0, 0, -1, -1, -1, -1
                        };

                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, parameters);
                    }
                }
                else
                {
                    // Because _EnemyTarget was cleared at the top of the method, the first test
                    // holds whenever this point is reached. So the target and offset are set and
                    // CLIENT_SET_SOLDIER_TARGET is queued each time.
                    if (_EnemyTarget == null && _EnemyTarget == null
                        || !tempEnemyTarget.GetClientId().Equals(_EnemyTarget.GetClientId())
                        || tempEnemyTarget.GetIBattleObjectTeamId() != _EnemyTarget.GetIBattleObjectTeamId()
                        || tempEnemyTarget.GetIBattleObjectSoldierId() != _EnemyTarget.GetIBattleObjectSoldierId()
                        || tempEnemyTarget.GetIBattleObjectPillarId() != _EnemyTarget.GetIBattleObjectPillarId())
                    {
                        this._EnemyTarget = tempEnemyTarget;
                        this._TargetPosition = new Vector3(_EnemyTarget.GetPosition().x, _EnemyTarget.GetPosition().y);

                        if (_EnemyTarget is ServerPillar)
                        {
                            _EnemyOffsetPosition = GetPillarOffsetPos(((ServerPillar)_EnemyTarget));
                        }
                        else
                        {
                            _EnemyOffsetPosition = GetSoldierOffsetPos(((ServerSoldier)_EnemyTarget));
                        }



                        object[] parameters = new object[] {
                                ClientID, TeamID, SoldierID,
                                this._TargetPosition.x, this._TargetPosition.y,
                                _EnemyOffsetPosition.x,_EnemyOffsetPosition.y,
                                _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectTeamId(),
                                _EnemyTarget.GetIBattleObjectSoldierId(),
                                _EnemyTarget.GetIBattleObjectPillarId()
                        };
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, parameters);
                    }
                }
            }

            // Moves toward the target's position plus its offset, or toward _TargetPosition when
            // no target is held.
            Vector3 checkPos = _TargetPosition;
            if (_EnemyTarget != null)
            {
                checkPos = _EnemyTarget.GetPosition();

                checkPos.x += _EnemyOffsetPosition.x;
                checkPos.y += _EnemyOffsetPosition.y;
            }

            Vector3 lPos = this.GetPosition();
            if ((checkPos - lPos).magnitude > 0.01f)
            {
                // The lerp fraction is the distance Speed covers this update over the remaining
                // distance. Gap 2, Speed 1 and updateTime 0.1 give 0.05, a 0.1 step. Vector3.Lerp
                // clamps fractions above 1, so it never overshoots. The result is stored relative
                // to the team's position.
                lPos = Vector3.Lerp(lPos, checkPos, updateTime / ((checkPos - lPos).magnitude / Speed));
                LocalPosition = lPos - _TeamController.Position;
            }
        }
    }
}
