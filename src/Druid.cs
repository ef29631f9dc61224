/*
 * Server-side elf Druid soldier whose attack stuns more than it wounds. Attack picks a flight
 * delay from the distance, captures the target's ids and schedules DruidAttack. That call lands
 * only if the same target is still held and alive, deals Damage to pillars and to soldiers already
 * stunned (zero to others), then applies a fresh stun. GetNearestEnemyTarget prefers air units
 * when it can hit them, favours soldiers without the stun, and swaps to a live pillar lying
 * between the druid and its pick. DoneAttackRound drops the target after every round, so each hit
 * is followed by a new search.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Druid : ServerSoldier
{
    /// <summary>
    /// Distances are compared with the magnitude of position differences, so they are in world
    /// position units; the durations are the delays passed to AddNewDelayMethod.
    /// </summary>
    public const float DISTANCE_TO_SHOT_ARROW = 1.75f;
    public const float DISTANCE_TO_SHOT_HIDE_ARROW = 0.1f;
    public const float ARROW_FLY_DURATION = 0.5f;
    public const float ARROW_FLY_INSTANCE_DURATION = 0.2f;
    public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.1f;

    //InitData
    public Druid()
    {
        
    }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.DRUID;
    }

    protected override void Attack(Action callback = null)
    {
        // Delay steps down with range: 2.0 away gives 0.5, 1.0 gives 0.2, and 0.05 gives 0.1.
        float delayTime = ARROW_FLY_DURATION;
        var distance = (_EnemyTarget.GetPosition() - this.GetPosition()).magnitude;
        if (distance <= DISTANCE_TO_SHOT_ARROW)
        {
            delayTime = ARROW_FLY_INSTANCE_DURATION;

            if (distance <= DISTANCE_TO_SHOT_HIDE_ARROW)
            {
                delayTime = 0.1f;
            }
        }


        // The ids are copied now so the delayed call can tell whether the druid still holds the
        // same target when the delay runs out.
        var targetClientID =  _EnemyTarget.GetClientId();
        var targetTeamID = _EnemyTarget.GetIBattleObjectTeamId();
        var targetSoldierID = _EnemyTarget.GetIBattleObjectSoldierId();
        var targetPillarID = _EnemyTarget.GetIBattleObjectPillarId();

        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            DruidAttack(targetClientID, targetTeamID, targetSoldierID, targetPillarID);
        }, delayTime);
    }

    protected override IServerBattleObject GetNearestEnemyTarget()
    {
        IServerBattleObject target = null;
        // Starts at int.MaxValue, so the first live pillar checked is always closer.
        float distance = int.MaxValue;
        float closeRange = DesignHelper.GetDesignOverall(1).RangeFindTroopBack;
        Vector3 soldierPos = GetPosition();

        // True when TargetTypes lists AIR anywhere; only then does the air-preference branch
        // apply.
        bool targetAir = false;
        for (int i = 0; i < TargetTypes.Length; i++)
        {
            if (TargetTypes[i] == SOLDIER_TYPE.AIR)
            {
                targetAir = true;
                break;
            }
        }


        // isHome picks which way counts as ahead: home druids look for larger x, others for
        // smaller x, and this feeds offsetPos below.
        bool isHome = GameManagerController.Instance.GetIsHome(ClientID);
        // Becomes true once the held target is a soldier without the stun debuff, and it is never
        // reset. After that, stunned candidates are skipped outright, and the swap toward
        // unstunned soldiers stops.
        bool haveStunningTarget = false;
        List<ServerKingdom> serverKingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
        for (int i = 0; i < serverKingdoms.Count; i++)
        {
            ServerKingdom serverKingdom = serverKingdoms[i];
            if (!serverKingdom.ClientID.Equals(ClientID))
            {
                for (int j = 0; j < serverKingdom.TeamSoldiers.Count; j++)
                {

                    ServerTeamSoldier serverTeamSoldier = serverKingdom.TeamSoldiers[j];
                    if (CheckCanAttackTargetTeam(serverTeamSoldier))
                    {
                        for (int k = 0; k < serverTeamSoldier.Soldiers.Count; k++)
                        {
                            ServerSoldier otherSoldier = serverTeamSoldier.Soldiers[k];

                            if (CheckCanAttackSoldierType(otherSoldier.SoldierType) && this.CheckCanAttackTargetSoldier(otherSoldier))
                            {
                                if (haveStunningTarget && otherSoldier.IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING))
                                {
                                    continue;
                                }

                                var offsetPos = isHome ? soldierPos.x < otherSoldier.GetPosition().x : soldierPos.x > otherSoldier.GetPosition().x;
                                var localDis = (otherSoldier.GetPosition() - soldierPos).magnitude;
                                var localOffsetDis = otherSoldier.BoundRange + this.BoundRange;
                                // Gap between the edges of the two units. For example, centres 3
                                // apart with bound ranges 0.4 and 0.6 give 2. A candidate
                                // qualifies if that gap is within closeRange plus Range, or if it
                                // is ahead and within RangeFind.
                                var dis = localDis - localOffsetDis;
                                var isCloseRange = dis <= (closeRange + Range);
                                var isRangFind = dis <= Design_Data.RangeFind;

                                // Soldiers are considered only for a ranger-type druid; otherwise
                                // the search can only end on a pillar.
                                if (this.GetIsRangerType())
                                {
                                    // An air candidate replaces a ground target outright if it
                                    // qualifies. Against another air target it wins if it is
                                    // closer, or if it is unstunned while no unstunned soldier is
                                    // yet held.
                                    if (targetAir && otherSoldier.GetSoldierType() == SOLDIER_TYPE.AIR)
                                    {
                                        if (target == null)
                                        {
                                            if (isCloseRange)
                                            {
                                                target = otherSoldier;
                                                distance = localDis;
                                            }
                                            else if (offsetPos && isRangFind)
                                            {
                                                target = otherSoldier;
                                                distance = localDis;
                                            }
                                        }
                                        else
                                        {
                                            if (target.GetSoldierType() == SOLDIER_TYPE.AIR)
                                            {
                                                IServerBattleObject temp = null;
                                                if (isCloseRange)
                                                {
                                                    temp = otherSoldier;
                                                }
                                                else if (offsetPos && isRangFind)
                                                {
                                                    temp = otherSoldier;
                                                }

                                                if (temp != null)
                                                {
                                                    if (target == null)
                                                    {
                                                        target = temp;
                                                    }
                                                    else if ((target.GetPosition() - soldierPos).sqrMagnitude > (temp.GetPosition() - soldierPos).sqrMagnitude)
                                                    {
                                                        target = temp;
                                                    }
                                                    else if (!haveStunningTarget && !((ServerSoldier)temp).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING))
                                                    {
                                                        target = temp;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (isCloseRange)
                                                {
                                                    target = otherSoldier;
                                                }
                                                else if (offsetPos && isRangFind)
                                                {
                                                    target = otherSoldier;
                                                }
                                            }
                                        }
                                    }
                                    else if (target == null || target.GetSoldierType() != SOLDIER_TYPE.AIR)
                                    {
                                        IServerBattleObject temp = null;
                                        if (isCloseRange)
                                        {
                                            temp = otherSoldier;
                                        }
                                        else if (offsetPos && isRangFind)
                                        {
                                            temp = otherSoldier;
                                        }

                                        if (temp != null)
                                        {
                                            if (target == null)
                                            {
                                                target = temp;
                                            }
                                            else if ((target.GetPosition() - soldierPos).sqrMagnitude > (temp.GetPosition() - soldierPos).sqrMagnitude)
                                            {
                                                target = temp;
                                            }
                                            else if (!haveStunningTarget && !((ServerSoldier)temp).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING))
                                            {
                                                target = temp;
                                            }
                                        }
                                    }
                                }

                                if (!haveStunningTarget && target is ServerSoldier && !((ServerSoldier)target).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING))
                                {
                                    haveStunningTarget = true;
                                }
                            }
                        }
                    }



                }

                // With no soldier chosen, the nearest live pillar of this kingdom is taken,
                // measured from its centre less its bound range.
                if (target == null)
                {
                    //Find pillar
                    for (int i1 = 0; i1 < serverKingdom.Pillars.Count; i1++)
                    {
                        ServerPillar serverSuperBuilding = serverKingdom.Pillars[i1];
                        if (serverSuperBuilding.State != PILLAR_STATE.DEATH)
                        {
                            float localDis = (serverSuperBuilding.Position - this.GetPosition()).magnitude - serverSuperBuilding.BoundRange;
                            if (localDis < distance)
                            {
                                target = serverSuperBuilding;
                                distance = localDis;
                            }
                        }
                    }
                }
                else
                {
                    // If a soldier target exists, the nearest live pillar still wins when its x
                    // lies between the druid and the target, inclusive. Druid at x 0 with target
                    // at 5: a pillar at 3 is taken, one at -2 is not.
                    IServerBattleObject backPillar = null;
                    float backDistance = int.MaxValue;

                    //Find pillar
                    for (int i1 = 0; i1 < serverKingdom.Pillars.Count; i1++)
                    {
                        ServerPillar serverSuperBuilding = serverKingdom.Pillars[i1];
                        if (serverSuperBuilding.State != PILLAR_STATE.DEATH)
                        {
                            float localDis = (serverSuperBuilding.Position - this.GetPosition()).magnitude - serverSuperBuilding.BoundRange;
                            if (localDis < backDistance)
                            {
                                backPillar = serverSuperBuilding;
                                backDistance = localDis;
                            }
                        }
                    }

                    if (backPillar != null)
                    {
                        bool isTarget = (backPillar.GetPosition().x <= soldierPos.x) && (backPillar.GetPosition().x >= target.GetPosition().x);
                        isTarget = isTarget || ((backPillar.GetPosition().x >= soldierPos.x) && (backPillar.GetPosition().x <= target.GetPosition().x));
                        if (isTarget)
                        {
                            target = backPillar;
                        }
                    }
                }
            }
        }
        return target;
    }

    protected override void OnLoseEnemyTarget()
    {
        // Must be read before _EnemyTarget is cleared. Only a null or dead target queues
        // CLIENT_SET_SOLDIER_LOSE_TARGET, and the flag is passed on to StartFindEnemy.
        bool targetIsDie = _EnemyTarget == null || _EnemyTarget.IBattleObjectIsDead();

        _TimeToAttack = 0;
        _IsAttackOnce = false;
        _EnemyTarget = null;

        if (targetIsDie)
        {
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, new object[] {
                                                                        this.ClientID,
                                                                        this.TeamID,
                                                                        this.SoldierID,
                                                                    });
        }

        StartFindEnemy(targetIsDie);
    }

    private void OnLoseEnemyTargetSendToClient()
    {
        _TimeToAttack = 0;
        _IsAttackOnce = false;
        _EnemyTarget = null;

        // Resetting the target position to the current spot stops movement. The lose-target
        // command is then always queued, and the search starts with true.
        _TargetPosition = GetPosition();

        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET, new object[] {
                                                                        this.ClientID,
                                                                        this.TeamID,
                                                                        this.SoldierID,
                                                                    });
        StartFindEnemy(true);
    }

    private void AddStunningDebuffToUnit(IServerBattleObject battleObject)
    {
        if (battleObject is ServerSoldier)
        {
            var state = ((ServerSoldier)battleObject).State;
            if (state != SOLDIER_STATE.DEATH)
            {
                // Only soldiers not in DEATH state receive it. Duration is StunTime and
                // TimeToUpdate is twice that, so StunTime 2 gives 2 and 4.
                BuffEffect buffEffect = new BuffEffect();
                buffEffect.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_STUNNING;
                buffEffect.Duration = Design_Data.StunTime;
                buffEffect.TimeToUpdate = Design_Data.StunTime * 2;

                ((ServerSoldier)battleObject).AddBuff(buffEffect, Race, JobClass, Design_Data.Level);
            }
        }
    }

    private void DruidAttack(string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        // All ids must match the ones captured in Attack; if the target changed or died during the
        // flight, the hit is dropped silently.
        if (_EnemyTarget != null
             && !_EnemyTarget.IBattleObjectIsDead()
             && _EnemyTarget.GetClientId().Equals(targetClientID)
             && _EnemyTarget.GetIBattleObjectTeamId() == targetTeamID
             && _EnemyTarget.GetIBattleObjectSoldierId() == targetSoldierID
             && _EnemyTarget.GetIBattleObjectPillarId() == targetPillarID)
        {
            int damage = Damage;
            if (_EnemyTarget is ServerSoldier)
            {
                // A soldier without the stun takes zero damage on this hit, so damage lands only
                // on the following hit if the stun is still active.
                if (!((ServerSoldier)_EnemyTarget).IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING))
                {
                    damage = 0;
                }
            }

            _EnemyTarget.IBattleObjectInjure(damage, true, Race, JobClass, ClientID, TeamID, SoldierID);
            // Runs after the injury, so the stun is refreshed on every hit to a living soldier.
            AddStunningDebuffToUnit(_EnemyTarget);
        }

    }

    protected override void DoneAttackRound()
    {
        base.DoneAttackRound();

        // Pillar targets use the variant that also halts movement. Otherwise _EnemyTarget is
        // cleared first, so OnLoseEnemyTarget always treats the target as dead, sends the command
        // and searches with true.
        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTargetSendToClient();
        }
        else
        {
            _EnemyTarget = null;
            OnLoseEnemyTarget();
        }
    }
}
