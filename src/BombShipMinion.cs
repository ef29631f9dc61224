/*
 * Runs an undead minion that explodes instead of dying. When HP reaches zero, CheckDeathState
 * starts an explosion. UpdateSoldierAttack then calls Attack once to blast through Suicide, and
 * later sets DEATH, tells clients and notifies the team. Minions of one kingdom coordinate
 * targets: each publishes the team and soldier ID it aims at, and GetNearestEnemyTarget avoids
 * enemies that nearby minions already claim. The sharing covers only teams whose TeamClass is
 * BOMB_SHIP_MINION.
 */
using UnityEngine;
using System.Collections.Generic;

public class BombShipMinion : ServerSoldier
{
    /// <summary>
    /// True from the start of the explosion. Only Initialize sets it back to false.
    /// </summary>
    bool _IsInSuicideState;

    /// <summary>
    /// Claim read by other minions. Both IDs are -1 when there is no claim.
    /// </summary>
    public int TargetTeamID { get; private set; }
    public int TargetSoldierID { get; private set; }

    public BombShipMinion() { }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.BOMB_SHIP_MINION;

        _IsInSuicideState = false;

        TargetTeamID = -1;
        TargetSoldierID = -1;
    }

    public override void Injure(int power, bool isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientID, int teamID, int soldierID, int pillarID)
    {
        // Damage is dropped during the explosion, so the countdown set by CheckDeathState runs to
        // the end.
        if (_IsInSuicideState) return;

        base.Injure(power, isSolider, raceSoldier, classSoldier, clientID, teamID, soldierID, pillarID);
    }

    protected override IServerBattleObject GetNearestEnemyTarget()
    {
        IServerBattleObject result = base.GetNearestEnemyTarget();

        TargetTeamID = -1;
        TargetSoldierID = -1;

        // Only soldier targets are redistributed and claimed. A pillar target keeps both IDs at
        // -1. Example: minions M1 and M2 sit within RangeFind of each other and both find enemy E.
        // M1 claims E first, so M2 switches to the first unslowed, unclaimed enemy within
        // RangeFind of E, or keeps E if there is none.
        if (result.GetIBattleObjectPillarId() < 0)
        {
            List<BombShipMinion> listBombs = new List<BombShipMinion>();
            ServerKingdom opKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(ClientID);
            int numberOfTeamInField = opKingdom.TeamSoldiers.Count;

            for (int teamIndex = 0; teamIndex < numberOfTeamInField; teamIndex++)
            {
                ServerTeamSoldier opTeam = opKingdom.TeamSoldiers[teamIndex];

                // Allies of other classes take no part in the claim check.
                if (opTeam.TeamClass != SOLDIER_CLASS.BOMB_SHIP_MINION) continue;

                int numberOfSoldier = opTeam.Soldiers.Count;

                for (int soldierIndex = 0; soldierIndex < numberOfSoldier; soldierIndex++)
                {
                    ServerSoldier soldier = opTeam.Soldiers[soldierIndex];

                    if (!CheckCanAttackTargetSoldier(soldier)) continue;

                    // This minion itself is excluded by its team and soldier ID pair.
                    if (soldier.TeamID == TeamID && soldier.SoldierID == SoldierID) continue;

                    float distance = (soldier.GetPosition() - GetPosition()).magnitude;

                    if (distance > Design_Data.RangeFind) continue;

                    listBombs.Add(soldier as BombShipMinion);
                }
            }

            if (listBombs.Count > 0)
            {
                ServerSoldier neighborTarget = GetNeighborOfEnemy(result as ServerSoldier, listBombs);

                if (neighborTarget != null)
                {
                    result = neighborTarget;
                }

                // Clearing and then setting Capacity to 0 releases the list's storage.
                listBombs.Clear();
                listBombs.Capacity = 0;
            }

            TargetTeamID = result.GetIBattleObjectTeamId();
            TargetSoldierID = result.GetIBattleObjectSoldierId();
        }

        return result;
    }

    /// <summary>
    /// Returns the first soldier, in team then soldier order of targetEnemy's kingdom, that can be
    /// attacked, has no DEBUFF_SLOW, lies within RangeFind of targetEnemy and is unclaimed by
    /// listBombs. Returns null if none qualifies. targetEnemy can itself be returned, since its
    /// distance is 0.
    /// </summary>
    protected ServerSoldier GetNeighborOfEnemy(ServerSoldier targetEnemy, List<BombShipMinion> listBombs)
    {
        ServerSoldier result = null;

        Vector3 enemyPosition = targetEnemy.GetPosition();
        ServerKingdom opKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(targetEnemy.ClientID);
        int numberOfTeamInField = opKingdom.TeamSoldiers.Count;

        for (int teamIndex = 0; teamIndex < numberOfTeamInField; teamIndex++)
        {
            ServerTeamSoldier opTeam = opKingdom.TeamSoldiers[teamIndex];

            if (!CheckCanAttackTargetTeam(opTeam)) continue;

            int numberOfSoldier = opTeam.Soldiers.Count;

            for (int soldierIndex = 0; soldierIndex < numberOfSoldier; soldierIndex++)
            {
                ServerSoldier soldier = opTeam.Soldiers[soldierIndex];

                if (!CheckCanAttackTargetSoldier(soldier)) continue;

                // Soldiers already slowed by the debuff that Suicide applies are passed over.
                if (soldier.IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_SLOW)) continue;

                Vector3 soldierPositionShouldBe = soldier.GetPosition();
                bool isInRange = (soldierPositionShouldBe - enemyPosition).magnitude <= Design_Data.RangeFind;

                if (!isInRange) continue;

                result = soldier;

                int numberOfBombs = listBombs.Count;

                for (int bombIndex = 0; bombIndex < numberOfBombs; bombIndex++)
                {
                    BombShipMinion bomb = listBombs[bombIndex];

                    if (bomb.TargetTeamID != soldier.TeamID) continue;
                    if (bomb.TargetSoldierID != soldier.SoldierID) continue;

                    result = null;

                    break;
                }

                // A null result means the soldier was claimed, so the scan goes on. A non-null
                // result ends both loops.
                if (result == null) continue;

                break;
            }

            if (result == null) continue;

            break;
        }

        return result;
    }

    /// <summary>
    /// No ordinary hit is dealt here. All damage comes from Suicide.
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        _IsInSuicideState = true;

        Suicide();
    }

    /// <summary>
    /// Two thresholds on the scaled _TimeToAttack drive the sequence. The first triggers Attack,
    /// guarded by _IsAttackOnce. The second, at AttackSpeed + AttackFrames, kills the minion.
    /// Between them the method only waits.
    /// </summary>
    protected override void UpdateSoldierAttack(float updateTime)
    {
        _TimeToAttack += updateTime * AttackTimeScale;

        if (_TimeToAttack < AttackSpeed + Design_Data.AttackDealDamageFrameIndex) return;

        if (!_IsAttackOnce)
        {
            _IsAttackOnce = true;

            Attack();
        }
        else
        {
            // Before death, the claim is cleared so other minions stop avoiding this target.
            if (_TimeToAttack < AttackSpeed + Design_Data.AttackFrames) return;

            TargetTeamID = -1;
            TargetSoldierID = -1;

            State = SOLDIER_STATE.DEATH;
            BuffedList.Clear();
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE, new object[] { ClientID, TeamID, SoldierID });
            _TeamController.OnSoldierDeath();
        }
    }

    /// <summary>
    /// Turns zero HP into an explosion instead of death. The guards mean it fires at most once and
    /// never for a minion already dead. The _TimeToAttack and _IsAttackOnce reset schedules the
    /// blast after AttackDealDamageFrameIndex of scaled time.
    /// </summary>
    protected override void CheckDeathState()
    {
        if (State == SOLDIER_STATE.DEATH) return;
        if (_IsInSuicideState) return;

        if (_CurrentHp > 0) return;
        
        _IsInSuicideState = true;
        BuffedList.Clear();
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_SKILL_STATE, new object[] { ClientID, TeamID, SoldierID, GetPosition().x, GetPosition().y });
        State = SOLDIER_STATE.ATTACK;

        _TimeToAttack = AttackSpeed;
        _IsAttackOnce = false;
    }

    void Suicide()
    {
        Vector3 position = GetPosition();

        int youSayTeamId = -1;
        int youSaySoldierId = -1;

        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
        {
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

            if (_EnemyTarget.GetIBattleObjectSoldierId() > -1)
            {
                AddMoveSpeedDownEffectToUnit(_EnemyTarget as ServerSoldier);
            }

            // Kept so the area loop skips the main target, which has already taken Damage.
            youSayTeamId = _EnemyTarget.GetIBattleObjectTeamId();
            youSaySoldierId = _EnemyTarget.GetIBattleObjectSoldierId();
        }

        int numberOfKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count;

        for (int i = 0; i < numberOfKingdom; i++)
        {
            ServerKingdom enemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];

            // Allies are never hit. Only other kingdoms are scanned.
            if (enemyKingdom.ClientID.Equals(ClientID)) continue;

            int numberOfTeam = enemyKingdom.TeamSoldiers.Count;

            for (int j = 0; j < numberOfTeam; j++)
            {
                ServerTeamSoldier team = enemyKingdom.TeamSoldiers[j];

                // BOW_MAN teams, and teams waiting for release or dead, are exempt from the area
                // blast.
                if (team.TeamBestJob == SOLDIER_CLASS.BOW_MAN) continue;

                if (team.State == TEAM_STATE.WAIT_TO_RELEASE) continue;
                if (team.State == TEAM_STATE.DEATH) continue;

                int numberOfSoldiers = team.Soldiers.Count;

                for (int k = 0; k < numberOfSoldiers; k++)
                {
                    ServerSoldier soldier = team.Soldiers[k];

                    if (soldier == null) continue;
                    if (soldier.State == SOLDIER_STATE.DEATH) continue;

                    if (youSayTeamId == soldier.TeamID && youSaySoldierId == soldier.SoldierID) continue;

                    bool isInVolume = CheckTargetIntoAreaRange(position, soldier);

                    if (!isInVolume) continue;

                    soldier.Injure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

                    AddMoveSpeedDownEffectToUnit(soldier);
                }
            }
        }
    }

    /// <summary>
    /// Slows only a ServerSoldier not in DEATH state. Because callers run Injure first, a soldier
    /// killed by that damage gets no buff.
    /// </summary>
    void AddMoveSpeedDownEffectToUnit(IServerBattleObject battleObject)
    {
        if (battleObject is ServerSoldier)
        {
            SOLDIER_STATE state = (battleObject as ServerSoldier).State;

            if (state != SOLDIER_STATE.DEATH)
            {
                BuffEffect buffEffect = new BuffEffect();
                buffEffect.Buff_Type = BUFF_EFFECT_TYPE.DEBUFF_SLOW;
                buffEffect.AttackSpeedBonusPercent = Design_Data.Attack_Speed_Buff;
                buffEffect.SpeedBonusPercent = Design_Data.Speed_Buff;
                buffEffect.Duration = Design_Data.Duration;
                buffEffect.TimeToUpdate = Design_Data.Duration * 2;

                (battleObject as ServerSoldier).AddBuff(buffEffect, Race, JobClass, Design_Data.Level);
            }

        }
    }
}
