/*
 * Defines a human balloon soldier that drops a bomb. Attack records the target's position and
 * schedules OnBombExplosion through the shared delay-method service after BOMB_DROP_DURATION
 * seconds. The explosion injures the current target, then injures every enemy soldier that passes
 * the team, soldier and area checks around the recorded point. There is no cap on how many are
 * hit.
 */
using UnityEngine;
using System.Collections.Generic;

public class Balloon : ServerSoldier
{
    public const float BOMB_DROP_DURATION = 0.5f;

    public Balloon() : base()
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
        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.BALLOON;
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        // The position is captured at attack time, so the bomb lands where the target stood then,
        // even if the target moves during the 0.5 second drop.
        Vector3 folatingPosition = _EnemyTarget.GetPosition();

        // Add command drop bomb
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            // z is set to 0, so the recorded point carries no depth from the target.
            OnBombExplosion(new Vector3(folatingPosition.x, folatingPosition.y, 0));
        }, BOMB_DROP_DURATION);
    }

    /// <summary>
    /// On bomb explosion
    /// </summary>
    /// <param name="droppedPosition"></param>
    private void OnBombExplosion(Vector3 droppedPosition)
    {
        // Check hit target
        _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

        // Check other target
        List<ServerKingdom> serverKingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
        // The own kingdom is skipped by client id. Every other soldier is tested against the
        // recorded drop point, not against the target's current position.
        for (int i = 0; i < serverKingdoms.Count; i++)
        {
            ServerKingdom serverKingdom = serverKingdoms[i];
            if (!serverKingdom.ClientID.Equals(ClientID))
            {
                for (int j = 0; j < serverKingdom.TeamSoldiers.Count; j++)
                {
                    ServerTeamSoldier serverTeamSoldier = serverKingdom.TeamSoldiers[j];
                    // Check attack team
                    if (CheckCanAttackTargetTeam(serverTeamSoldier))
                    {
                        for (int k = 0; k < serverTeamSoldier.Soldiers.Count; k++)
                        {
                            ServerSoldier serverSoldier = serverTeamSoldier.Soldiers[k];
                            // Check target
                            if (CheckCanAttackTargetSoldier(serverSoldier, _EnemyTarget))
                            {
                                // Check area
                                if (CheckTargetIntoAreaRange(droppedPosition, serverSoldier))
                                {
                                    // Splash damage goes through Injure with false as the second
                                    // argument, unlike the direct hit's IBattleObjectInjure with
                                    // true. The loops never break, so each soldier in range is
                                    // hit.
                                    serverSoldier.Injure(Damage, false, Race, JobClass,ClientID, TeamID, SoldierID, -1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
