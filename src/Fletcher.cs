/*
 * Fletcher is an undead ranged soldier that fires three arrows per attack and walks toward its
 * enemy while searching. Attack takes the current enemy, adds up to two nearby soldiers or pillars
 * from other kingdoms, spreads three landing points over them and tells clients the points through
 * one command. Far arrows deal damage later through OnArrowDropped, while close ones only run the
 * caller's callback after a short delay. UpdateSoldierFind either switches to attack when the
 * target is in range or picks a move goal, going along the team's y line and past fences, then
 * steps toward it by Speed.
 */
using MessagePack;
using System.Collections.Generic;
using UnityEngine;

public class Fletcher : ServerSoldier
{
    /// <summary>
    /// Landing points at most this far from the fletcher do not schedule OnArrowDropped; they run
    /// the attack callback instead.
    /// </summary>
    public const float DISTANCE_TO_SHOT_ARROW = 2f;
    /// <summary>
    /// Within this distance the callback delay drops to the very fast value.
    /// </summary>
    public const float DISTANCE_TO_SHOT_HIDE_ARROW = 1f;

    public const float ARROW_FLY_DURATION = 0.5f;
    public const float ARROW_FLY_INSTANCE_DURATION = 0.2f;
    public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.1f;

    /// <summary>
    /// The client command in Attack sends exactly three x,y pairs, so it reads indexes 0 to 2 of
    /// the position array.
    /// </summary>
    public const int ARROW_NUMBER = 3;
    /// <summary>
    /// Extra targets must lie within this distance of the primary target's position, after their
    /// bound range is taken off.
    /// </summary>
    public const float ARROW_DETECT_RADIUS = 1.0f;

    /// <summary>
    /// Sets race and class after base setup, so values set by the base are overwritten.
    /// </summary>
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.FLETCHER;
    }

    protected override void Attack(System.Action callback = null)
    {
        // The primary target is always first, so when no extra target is found, every arrow aims
        // at it.
        List<IServerBattleObject> enemyTargets = new List<IServerBattleObject>();
        enemyTargets.Add(_EnemyTarget);

        Vector3 positionTarget = _EnemyTarget.GetPosition();
        // Runs ARROW_NUMBER - 1 passes; each pass can add up to one soldier and one pillar per
        // other kingdom, so the list may grow past three.
        for (int i = 1; i < ARROW_NUMBER; i++)
        {
            for (int j = 0; j < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; j++)
            {
                ServerKingdom otherPartyController = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[j];
                if (!otherPartyController.ClientID.Equals(ClientID))
                {
                    ServerSoldier additionalSoldier = null;
                    float floatDistance = Mathf.Infinity;
                    for (int k = 0; k < otherPartyController.TeamSoldiers.Count; k++)
                    {
                        ServerTeamSoldier otherTeam = otherPartyController.TeamSoldiers[k];
                        // Teams whose best job is BOW_MAN are skipped, as are teams in NONE or
                        // DEATH state.
                        if (otherTeam.TeamBestJob != SOLDIER_CLASS.BOW_MAN && otherTeam.State != TEAM_STATE.NONE && otherTeam.State != TEAM_STATE.DEATH)
                        {
                            for (int s = 0; s < otherTeam.Soldiers.Count; s++)
                            {
                                ServerSoldier lastEnemyTarget = otherTeam.Soldiers[s];
                                if (lastEnemyTarget.State != SOLDIER_STATE.DEATH)
                                {
                                    bool isHandled = false;
                                    // A soldier already in the list is matched by team and soldier
                                    // id, so a second pass finds the next closest one.
                                    for (int h = 0; h < enemyTargets.Count; h++)
                                    {
                                        if (enemyTargets[h].GetIBattleObjectTeamId() == lastEnemyTarget.TeamID
                                            && enemyTargets[h].GetIBattleObjectSoldierId() == lastEnemyTarget.SoldierID)
                                        {
                                            isHandled = true;
                                            break;
                                        }
                                    }

                                    if (!isHandled)
                                    {
                                        // Gap is measured from the primary target's position to
                                        // the soldier's edge; a soldier 1.3 away with bound range
                                        // 0.4 scores 0.9, within the 1.0 radius.
                                        float lastSoldierDistance = (lastEnemyTarget.GetPosition() - positionTarget).magnitude - lastEnemyTarget.GetBoundRange();

                                        if (lastSoldierDistance <= ARROW_DETECT_RADIUS && lastSoldierDistance < floatDistance)
                                        {
                                            additionalSoldier = lastEnemyTarget;
                                            floatDistance = lastSoldierDistance;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (additionalSoldier != null) enemyTargets.Add(additionalSoldier);

                    // Pillars are checked only while fewer than three targets are held; the first
                    // matching pillar is added and the scan stops.
                    if (enemyTargets.Count < ARROW_NUMBER)
                    {
                        for (int k = 0; k < otherPartyController.Pillars.Count; k++)
                        {
                            ServerPillar pillar = otherPartyController.Pillars[k];
                            if (pillar.State != PILLAR_STATE.DEATH)
                            {
                                if (pillar.IsMainPillar)
                                {
                                    // Main pillars use a circular test, centre distance minus
                                    // their bound range against the detect radius.
                                    float lastSoldierDistance = (pillar.GetPosition() - positionTarget).magnitude - pillar.BoundRange;

                                    if (lastSoldierDistance <= ARROW_DETECT_RADIUS)
                                    {
                                        enemyTargets.Add(pillar);
                                        break;
                                    }
                                }
                                else
                                {
                                    // Other pillars use a flat box test: a 1 by 1 box at the
                                    // primary target against the pillar's design box size.
                                    Bounds b1 = new Bounds(positionTarget, new Vector3(ARROW_DETECT_RADIUS, ARROW_DETECT_RADIUS, 0));
                                    Bounds b2 = new Bounds(pillar.GetPosition(), new Vector3(pillar.Design_Data.BoundBoxSizeX, pillar.Design_Data.BoundBoxSizeY, 0));

                                    if (b1.Intersects(b2))
                                    {
                                        enemyTargets.Add(pillar);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        Vector3[] enemyTargetPosition = new Vector3[ARROW_NUMBER];
        int enemyTargetIndex = 0;
        // Targets are used in turn, wrapping by list count: with two targets the arrows go to
        // indexes 0, 1, 0; with one, all three go to the primary.
        for (int i = 0; i < ARROW_NUMBER; i++)
        {
            Vector3 arrowDesPos = enemyTargets[enemyTargetIndex].GetPosition();

            // Each landing point is jittered within 90 percent of the target's bound range on x
            // and y and then moved by its bound offset.
            arrowDesPos.x += Random.Range(-enemyTargets[enemyTargetIndex].GetBoundRange() * 0.9f, enemyTargets[enemyTargetIndex].GetBoundRange() * 0.9f) + enemyTargets[enemyTargetIndex].GetBoundOffset().x;
            arrowDesPos.y += Random.Range(-enemyTargets[enemyTargetIndex].GetBoundRange() * 0.9f, enemyTargets[enemyTargetIndex].GetBoundRange() * 0.9f) + enemyTargets[enemyTargetIndex].GetBoundOffset().y;

            float distance = (arrowDesPos - GetPosition()).magnitude;
            // Distance is taken from the fletcher to the jittered point, so the same target can
            // get a close arrow or a far arrow depending on the random offset.
            if (distance <= DISTANCE_TO_SHOT_ARROW)
            {
                float instanceDuration = ARROW_FLY_INSTANCE_DURATION;
                if (distance <= DISTANCE_TO_SHOT_HIDE_ARROW) instanceDuration = ARROW_FLY_VERY_FAST_INSTANCE_DURATION;

                GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
                {
                    callback.Invoke();
                }, instanceDuration);
            }
            else
            {
                // Ids are copied now so the delayed drop can look the target up again after 0.5
                // seconds instead of holding the object.
                string clientID = enemyTargets[enemyTargetIndex].GetClientId();
                int teamID = enemyTargets[enemyTargetIndex].GetIBattleObjectTeamId();
                int soldierID = enemyTargets[enemyTargetIndex].GetIBattleObjectSoldierId();
                int pillarID = enemyTargets[enemyTargetIndex].GetIBattleObjectPillarId();

                GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
                {
                    // OnArrowDropped receives the jittered point, but it uses only the ids to find
                    // whom to damage.
                    OnArrowDropped(arrowDesPos, clientID, teamID, soldierID, pillarID);
                }, ARROW_FLY_DURATION);
            }

            // Vector3 is a struct, so the air lift below changes only the position sent to
            // clients, not the captured landing point.
            enemyTargetPosition[i] = arrowDesPos;
            // Air soldiers get their shown landing point raised by 0.7 on y.
            if (enemyTargets[enemyTargetIndex] is ServerSoldier && ((ServerSoldier)enemyTargets[enemyTargetIndex]).SoldierType == SOLDIER_TYPE.AIR) enemyTargetPosition[i].y += 0.7f;

            enemyTargetIndex += 1;
            enemyTargetIndex = enemyTargetIndex % enemyTargets.Count;
        }

        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_FETCHER_TARGETS,
             new object[]
             {
                ClientID, TeamID, SoldierID,
                enemyTargetPosition[0].x,
                enemyTargetPosition[0].y,
                enemyTargetPosition[1].x,
                enemyTargetPosition[1].y,
                enemyTargetPosition[2].x,
                enemyTargetPosition[2].y,
             });
    }

    /// <summary>
    /// Damage is read when the arrow lands, not when it is fired. A pillar id above -1 marks a
    /// pillar target and is used as an index into that kingdom's Pillars list; otherwise the
    /// soldier is looked up by team and soldier id.
    /// </summary>
    protected void OnArrowDropped(Vector3 droppedPosition, string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID, bool isFinal = false)
    {
        ServerKingdom otherParty = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(targetClientID);

        if (targetPillarID > -1)
        {
            ServerPillar pillar = otherParty.Pillars[targetPillarID];
            if (pillar.State != PILLAR_STATE.DEATH)
            {
                pillar.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
            }
        }
        else
        {
            ServerSoldier enemyTarget = otherParty.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
            // The soldier may have died or gone while the arrow was in flight; then nothing is
            // injured.
            if (enemyTarget != null && enemyTarget.State != SOLDIER_STATE.DEATH)
            {
                enemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
            }
        }

        // After any pillar hit while the fletcher holds a target, the target is dropped so the
        // search runs again.
        if (_EnemyTarget != null && targetPillarID > -1)
        {
            OnLoseEnemyTarget();
        }
    }

    protected override bool CheckIntoAttackRange(IServerBattleObject enemyTarget)
    {
        bool isIntoAttackRange = false;
        // Any target that is not a ServerSoldier is cast with as to ServerPillar for the pillar
        // range check.
        if (enemyTarget is ServerSoldier) isIntoAttackRange = CheckIntoSoldierAttackRange(enemyTarget as ServerSoldier);
        else isIntoAttackRange = CheckIntoPillarAttackRange(enemyTarget as ServerPillar);

        return isIntoAttackRange;
    }

    protected override void UpdateSoldierFind(float updateTime)
    {
        Vector3 targetPosition = GetPosition();

        IServerBattleObject battleTargetOld = _EnemyTarget;
        // The target is cleared first, so it stays null unless a found target is in range or
        // chosen below.
        _EnemyTarget = null;
        IServerBattleObject battleTarget = FindTargetEnemy();
        string message = string.Empty;
        if (battleTarget != null && !battleTarget.IBattleObjectIsDead())
        {
            // enemyPosition is replaced in each branch below before it is used to set the goal.
            Vector3 enemyPosition = DetectEnemyPosition(battleTarget);
            if (CheckIntoAttackRange(battleTarget))
            {
                _IsHaveTeamTarget = false; //When attack Soldier or attack Wall, Team can stop

                _EnemyTarget = battleTarget;
                // Entering attack stops movement: velocity is zeroed and the goal is the current
                // spot, then clients get the attacker, target ids and position.
                ChangeFromFindToAttackState();
                _Velocity = Vector3.zero;
                _TargetPosition = GetPosition();

                Vector3 currentPosition = GetPosition();
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOILDER_ATTACK_STATE,
                    new object[]
                    {
                        ClientID, TeamID, SoldierID,
                        _EnemyTarget.GetClientId(),
                        _EnemyTarget.GetIBattleObjectPillarId(),
                        _EnemyTarget.GetIBattleObjectTeamId(),
                        _EnemyTarget.GetIBattleObjectSoldierId(),
                        currentPosition.x, currentPosition.y
                    });
            }
            else
            {
                Vector3 currentPosition = GetPosition();
                Vector3 dis = Vector3.zero;

                float yLinePosition = _TeamController.GetYLineForPosition(currentPosition);

                // Sign of the horizontal gap, +1 or -1; equal x values give +1.
                float way = Mathf.Sign(enemyPosition.x - currentPosition.x);
                // Near a fence, checked with three times the bound range, the soldier does not
                // chase the enemy directly.
                if (GameManagerController.Instance.Field_GC.CheckSoldierIntersectWithFence(currentPosition, Design_Data.BoundRange * 3))
                {
                    // Off the team's y line by 0.05 or more, it steps 0.05 on x toward the enemy
                    // and snaps to the line; for example, at y 1.2 with the line at 1.0 and the
                    // enemy to the left, the goal becomes x - 0.05, y 1.0.
                    if (Mathf.Abs(currentPosition.y - yLinePosition) >= 0.05f)
                    {
                        dis = new Vector3(0.05f * way, yLinePosition - currentPosition.y, 0);
                        enemyPosition = new Vector3(currentPosition.x + 0.05f * way, yLinePosition, 0);

                        battleTarget = null;
                    }
                    else
                    {
                        // On the line, Mathf.Abs(way) / way is plus or minus 1, so the goal x
                        // becomes the absolute BLUE_CANNON_POS_X on the enemy's side, at the
                        // current y.
                        dis = new Vector3(System.Math.Abs(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X) * (Mathf.Abs(way) / way), 0, 0);

                        enemyPosition = new Vector3(dis.x, currentPosition.y, 0);

                        battleTarget = null;
                    }
                }
                else
                {
                    enemyPosition = battleTarget.GetPosition() + _RandomOffsetPos;
                    dis = enemyPosition - currentPosition;
                }

                // A fence goal is a plain position: the command is sent only when it differs from
                // the stored goal, with zero offset and -1 for the four ids.
                if (battleTarget == null)
                {
                    if (enemyPosition.x != _TargetPosition.x || enemyPosition.y != _TargetPosition.y)
                    {
                        _TargetPosition = enemyPosition;
                        _EnemyTarget = null;
                        object[] data = new object[]
                        {
                            ClientID, TeamID, SoldierID,
                            _TargetPosition.x, _TargetPosition.y,
                            0, 0, -1, -1, -1, -1
                        };
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, data);
                    }
                }
                else
                {
                    if (_EnemyTarget == null || _EnemyTarget == null || battleTarget.GetClientId() != _EnemyTarget.GetClientId() || battleTarget.GetIBattleObjectTeamId() != _EnemyTarget.GetIBattleObjectTeamId()
                                            || battleTarget.GetIBattleObjectSoldierId() != _EnemyTarget.GetIBattleObjectSoldierId() || battleTarget.GetIBattleObjectPillarId() != _EnemyTarget.GetIBattleObjectPillarId())
                    {
                        _EnemyTarget = battleTarget;
                        _TargetPosition = new Vector3(_EnemyTarget.GetPosition().x, _EnemyTarget.GetPosition().y, 0);

                        // The approach offset comes from GetPillarOffsetPos or
                        // GetSoldierOffsetPos, depending on the target's type, and is sent along
                        // with the target's ids.
                        if (_EnemyTarget is ServerPillar) _EnemyOffsetPosition = GetPillarOffsetPos((ServerPillar)_EnemyTarget);
                        else _EnemyOffsetPosition = GetSoldierOffsetPos((ServerSoldier)_EnemyTarget);

                        object[] data = new object[] { ClientID, TeamID, SoldierID, _TargetPosition.x, _TargetPosition.y, _EnemyOffsetPosition.x, _EnemyOffsetPosition.y,
                            _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId(), _EnemyTarget.GetIBattleObjectPillarId() };
                        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_TARGET, data);
                    }
                }
            }

            Vector3 desPosition = _TargetPosition;
            // =============================================== Soldier local position keyframe
            if (_EnemyTarget != null)
            {
                // With a target, the goal follows its live position plus the stored offset;
                // otherwise the stored position goal is used.
                desPosition = _EnemyTarget.GetPosition();
                desPosition.x += _EnemyOffsetPosition.x;
                desPosition.y += _EnemyOffsetPosition.y;
            }

            Vector3 position = GetPosition();

            if ((desPosition - position).magnitude > 0.01f)
            {
                // The lerp factor is updateTime * Speed / distance, so the soldier moves Speed *
                // updateTime units: with distance 2, Speed 1 and updateTime 0.1, the factor is
                // 0.05 and it moves 0.1. Lerp clamps at 1, so it never overshoots.
                position = Vector3.Lerp(position, desPosition, updateTime / ((desPosition - position).magnitude / Speed));
                // Position is stored relative to the team's position.
                LocalPosition = position - _TeamController.Position;
            }
        }
    }
}
