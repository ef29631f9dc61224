/*
 * Runs an undead suicide bat on the server. When its HP reaches zero, CheckDeathState does not
 * kill it but starts an explosion. UpdateSoldierAttack times the sequence: it calls Attack once,
 * which blasts through Suicide, and later marks the bat dead and tells clients and its team. While
 * exploding, the bat ignores new searches and incoming damage. Nearby bats of one kingdom share
 * their targets: each bat publishes the IDs it aims at, and GetNearestEnemyTarget steers a bat
 * away from enemies that other bats have claimed.
 */
using System.Collections.Generic;
using UnityEngine;

public class BombBat : ServerSoldier
{
    /// <summary>
    /// Set when the explosion starts, either from running out of HP or from Attack. Only Initialize
    /// clears it.
    /// </summary>
    bool _IsInSuicideState;
    /// <summary>
    /// IDs of this bat's current soldier target, read by other bats in GetNeighborOfEnemy. A value
    /// of -1 means no claim.
    /// </summary>
    public int TargetTeamID { get; private set; }
    public int TargetSoldierID { get; private set; }

    public BombBat() { }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.BOMB_BAT;

        _IsInSuicideState = false;

        TargetTeamID = -1;
        TargetSoldierID = -1;
    }

        public override void StartFindEnemy(bool isSendToClient = true)
    {
        // During the explosion countdown no new enemy search is started.
        if (_IsInSuicideState) return;

        base.StartFindEnemy(isSendToClient);
    }

        public override void Injure(int power, bool isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientID, int teamID, int soldierID, int pillarID)
    {
        // Damage is dropped once the explosion has begun, so nothing reaching this method can
        // interrupt the countdown.
        if (_IsInSuicideState) return;

        base.Injure(power, isSolider, Race, classSoldier, clientID, teamID, soldierID, pillarID);
    }

    /// <summary>
    /// Takes the base nearest enemy and, when it is not a pillar, may swap it so that nearby bats
    /// spread out. Example: bats A and B are near each other and X is nearest to both. A searches
    /// first and publishes X. When B searches, X counts as claimed, so B takes the first unslowed,
    /// unclaimed enemy within RangeFind of X. If there is none, B keeps X.
    /// </summary>
    protected override IServerBattleObject GetNearestEnemyTarget()
    {
        IServerBattleObject result = base.GetNearestEnemyTarget();

        TargetTeamID = -1;
        TargetSoldierID = -1;

        if (result.GetIBattleObjectPillarId() < 0)
        {
            List<BombBat> listBombs = new List<BombBat>();
            ServerKingdom opKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(ClientID);
            int numberOfTeamInField = opKingdom.TeamSoldiers.Count;

            for (int teamIndex = 0; teamIndex < numberOfTeamInField; teamIndex++)
            {
                ServerTeamSoldier opTeam = opKingdom.TeamSoldiers[teamIndex];

                if (opTeam.TeamClass != SOLDIER_CLASS.BOMB_BAT) continue;

                int numberOfSoldier = opTeam.Soldiers.Count;

                for (int soldierIndex = 0; soldierIndex < numberOfSoldier; soldierIndex++)
                {
                    ServerSoldier soldier = opTeam.Soldiers[soldierIndex];

                    if (!CheckCanAttackTargetSoldier(soldier)) continue;

                    if (soldier.TeamID == TeamID && soldier.SoldierID == SoldierID) continue;

                    float distance = (soldier.GetPosition() - GetPosition()).magnitude;

                    // Only bats within RangeFind of this bat take part, so claims by distant bats
                    // do not matter.
                    if (distance > Design_Data.RangeFind) continue;

                    listBombs.Add(soldier as BombBat);
                }
            }

            if (listBombs.Count > 0)
            {
                // With no eligible neighbor, the base nearest enemy stays the target.
                ServerSoldier neighborTarget = GetNeighborOfEnemy(result as ServerSoldier, listBombs);

                if (neighborTarget != null)
                {
                    result = neighborTarget;
                }

                listBombs.Clear();
                listBombs.Capacity = 0;
            }

            // Published only for soldier targets. For a pillar the IDs stay -1, so a pillar is
            // never claimed.
            TargetTeamID = result.GetIBattleObjectTeamId();
            TargetSoldierID = result.GetIBattleObjectSoldierId();
        }

        return result;
    }

    /// <summary>
    /// Scans the kingdom that owns targetEnemy, team by team and soldier by soldier. It returns the
    /// first soldier that passes the attack checks, lacks DEBUFF_SLOW, lies within RangeFind of
    /// targetEnemy and is not claimed by any bat in listBombs. It returns null if none qualifies.
    /// targetEnemy itself is a candidate at distance 0.
    /// </summary>
    protected ServerSoldier GetNeighborOfEnemy(ServerSoldier targetEnemy, List<BombBat> listBombs)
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

                if (soldier.IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_SLOW)) continue;

                Vector3 soldierPositionShouldBe = soldier.GetPosition();
                bool isInRange = (soldierPositionShouldBe - enemyPosition).magnitude <= Design_Data.RangeFind;

                if (!isInRange) continue;

                // A tentative pick. The loop below undoes it when any listed bat's target IDs
                // match this soldier's.
                result = soldier;

                int numberOfBombs = listBombs.Count;

                for (int bombIndex = 0; bombIndex < numberOfBombs; bombIndex++)
                {
                    BombBat bomb = listBombs[bombIndex];

                    if (bomb.TargetTeamID != soldier.TeamID) continue;
                    if (bomb.TargetSoldierID != soldier.SoldierID) continue;

                    result = null;

                    break;
                }

                if (result == null) continue;

                break;
            }

            if (result == null) continue;

            break;
        }

        return result;
    }

    protected override void Attack(System.Action callback = null)
    {
        _IsInSuicideState = true;

        Suicide();
    }

    /// <summary>
    /// Replaces normal attack timing with two thresholds. At AttackSpeed +
    /// AttackDealDamageFrameIndex, Attack runs once per reset of _IsAttackOnce. At AttackSpeed +
    /// AttackFrames, the bat dies. Example: CheckDeathState sets _TimeToAttack to AttackSpeed =
    /// 1.0. With an index of 0.4, 0.9 frames and a time scale of 1, the blast comes 0.4 later and
    /// death 0.9 later.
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
    /// The guards make this run once per bat, never after death or mid-explosion. Resetting
    /// _TimeToAttack to AttackSpeed means the blast waits exactly AttackDealDamageFrameIndex of
    /// scaled time.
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

            // Remembered so the area loop below skips the main target and does not hit it twice.
            youSayTeamId = _EnemyTarget.GetIBattleObjectTeamId();
            youSaySoldierId = _EnemyTarget.GetIBattleObjectSoldierId();
        }

        int numberOfKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count;

        for (int i = 0; i < numberOfKingdom; i++)
        {
            ServerKingdom enemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];

            if (enemyKingdom.ClientID.Equals(ClientID)) continue;

            int numberOfTeam = enemyKingdom.TeamSoldiers.Count;

            for (int j = 0; j < numberOfTeam; j++)
            {
                ServerTeamSoldier team = enemyKingdom.TeamSoldiers[j];

                // The area blast leaves out teams whose TeamBestJob is BOW_MAN, and teams waiting
                // for release or dead. The own kingdom is skipped above.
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
    /// Adds a DEBUFF_SLOW buff built from Design_Data to a soldier not in DEATH state. Anything
    /// else, null included, is ignored. The state check comes after the caller's Injure, so it sees
    /// any death that damage caused.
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
