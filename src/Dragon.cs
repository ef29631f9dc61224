/*
 * Runs an undead dragon whose attack is a delayed projectile. Attack tells clients the attack is
 * done, picks a flight time from the distance, and schedules OnArrowDropped at the target's
 * position as it was when fired. On impact the held target, if alive, takes Damage, and soldiers
 * of other kingdoms around the drop point take DamageArea. A pillar target is then released.
 */
using UnityEngine;

public class Dragon : ServerSoldier
{
    /// <summary>
    /// Distance limits, inclusive, for the two shorter flight times used in Attack.
    /// </summary>
    public const float DISTANCE_TO_SHOT_ARROW = 2.0f;
    public const float DISTANCE_TO_SHOT_HIDE_ARROW = 1.0f;

    public const float ARROW_FLY_DURATION = 0.3f;
    public const float ARROW_FLY_INSTANCE_DURATION = 0.2f;
    public const float ARROW_FLY_VERY_FAST_INSTANCE_DURATION = 0.1f;

    public Dragon() { }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.DRAGON;
    }

    /// <summary>
    /// Flight time shrinks with distance. Example: 3.0 gives 0.3, 1.5 gives 0.2, 0.8 gives 0.1, and
    /// exactly 2.0 gives 0.2.
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_SOLDIER_DONE_ATTACK, new object[] { ClientID, TeamID, SoldierID });

        float distance = (_EnemyTarget.GetPosition() - GetPosition()).magnitude;
        float durationHit = ARROW_FLY_DURATION;

        if (distance <= DISTANCE_TO_SHOT_ARROW)
        {
            durationHit = ARROW_FLY_INSTANCE_DURATION;

            if (distance <= DISTANCE_TO_SHOT_HIDE_ARROW)
            {
                durationHit = ARROW_FLY_VERY_FAST_INSTANCE_DURATION;
            }
        }

        // Captured at firing time, so the splash lands where the target stood then, even if it
        // moves during the flight.
        Vector3 slainTarget = _EnemyTarget.GetPosition();
        slainTarget.z = 0.0f;

        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(
            () =>
            {
                OnArrowDropped(new Vector3(slainTarget.x, slainTarget.y, 0));
            },
            durationHit);
    }

    /// <summary>
    /// _EnemyTarget is read when the delay fires, so the direct hit goes to whatever target is held
    /// at that moment, and only if it is alive. The splash around droppedPosition does not depend
    /// on it.
    /// </summary>
    protected void OnArrowDropped(Vector3 droppedPosition)
    {
        if (_EnemyTarget != null && !_EnemyTarget.IBattleObjectIsDead())
        {
            _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
        }

        for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
        {
            ServerKingdom enemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];

            if (enemyKingdom.ClientID.Equals(ClientID)) continue;

            for (int j = 0; j < enemyKingdom.TeamSoldiers.Count; j++)
            {
                ServerTeamSoldier team = enemyKingdom.TeamSoldiers[j];

                if (!CheckCanAttackTargetTeam(team)) continue;

                for (int k = 0; k < team.Soldiers.Count; k++)
                {
                    ServerSoldier soldier = team.Soldiers[k];

                    if (!CheckCanAttackTargetSoldier(soldier, _EnemyTarget)) continue;

                    bool isInVolume = CheckTargetIntoAreaRange(droppedPosition, soldier);

                    if (!isInVolume) continue;

                    soldier.Injure(DamageArea, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                }
            }
        }

        if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() > -1)
        {
            OnLoseEnemyTarget();
        }
    }
}
