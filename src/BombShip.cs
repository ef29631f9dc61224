/*
 * Runs an undead bomb ship on the server whose hit lands immediately, with no flight delay. Each
 * Attack damages the current target and splashes DamageArea on attackable soldiers of other
 * kingdoms around the target's position, slowing the soldiers it hits. After each attack round a
 * pillar target is released, and when the ship dies it issues a spawn command at its own position.
 */
using UnityEngine;

public class BombShip : ServerSoldier
{
    public BombShip() { }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.BOMB_SHIP;
    }

    /// <summary>
    /// Attack reads _EnemyTarget's position directly. The drop point is that position flattened to
    /// z = 0.
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        Vector3 slainTarget = _EnemyTarget.GetPosition();
        slainTarget.z = 0.0f;
        OnArrowDropped(new Vector3(slainTarget.x, slainTarget.y, 0), _EnemyTarget.GetSoldierType());
    }

    /// <summary>
    /// The main target takes full Damage and the surrounding soldiers take DamageArea. Either gets
    /// the slow only if it is a soldier not in DEATH state. _EnemyTarget is passed to
    /// CheckCanAttackTargetSoldier, so that check decides how the main target is treated in the
    /// splash loop.
    /// </summary>
    protected void OnArrowDropped(Vector3 droppedPosition, SOLDIER_TYPE targetSoldierType)
    {
        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
        {
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

            if (_EnemyTarget.GetIBattleObjectSoldierId() > -1)
            {
                AddMoveSpeedDownEffectToUnit(_EnemyTarget);
            }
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

                if (!CheckCanAttackTargetTeam(team)) continue;

                int numberOfSoldiers = team.Soldiers.Count;

                for (int k = 0; k < numberOfSoldiers; k++)
                {
                    ServerSoldier soldier = team.Soldiers[k];

                    if (!CheckCanAttackTargetSoldier(soldier, _EnemyTarget)) continue;

                    bool isInVolume = CheckTargetIntoAreaRange(droppedPosition, soldier);

                    if (!isInVolume) continue;

                    soldier.Injure(DamageArea, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

                    AddMoveSpeedDownEffectToUnit(soldier);
                }
            }
        }
    }

    /// <summary>
    /// After the base death handling, asks the host game manager to spawn for the same client at
    /// the ship's x and y, using the ship's Design_Data.Level.
    /// </summary>
    protected override void OnDeath(System.Action callback = null)
    {
        base.OnDeath(callback);

        Vector3 wolfPosition = GetPosition();
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.UseSpawnCommand(ClientID, 4, 31, Design_Data.Level, wolfPosition.x, wolfPosition.y, 0);
    }

    /// <summary>
    /// The target is dropped at the end of each round whenever it is a pillar, so a pillar is never
    /// kept from one round to the next.
    /// </summary>
    protected override void DoneAttackRound()
    {
        base.DoneAttackRound();

        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }

    /// <summary>
    /// Builds a DEBUFF_SLOW buff from Design_Data for a living soldier. Non-soldiers and dead
    /// soldiers are ignored.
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
