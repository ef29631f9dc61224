/*
 * Defines an orc beast soldier whose attack deals Damage to its current target and DamageArea to
 * other enemy soldiers. A soldier takes DamageArea when it is in a kingdom other than the beast's
 * own, passes the team and soldier checks, and lies within the beast's attack range according to
 * CheckIntoSoldierAttackRange. Reach is judged from the beast's attack range rather than a drop
 * point, and the loops never stop early.
 */
using UnityEngine;
using System.Collections.Generic;

public class Beast : ServerSoldier
{
    public Beast() : base()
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
        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.BEAST;
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        // Check hit target
        _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

        // Check other target
        List<ServerKingdom> serverKingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
        for (int i = 0; i < serverKingdoms.Count; i++)
        {
            // Kingdoms are matched by client id, so only other players' soldiers are scanned.
            if (!serverKingdoms[i].ClientID.Equals(ClientID))
            {
                for (int j = 0; j < serverKingdoms[i].TeamSoldiers.Count; j++)
                {
                    ServerTeamSoldier serverTeamSoldier = serverKingdoms[i].TeamSoldiers[j];

                    if (CheckCanAttackTargetTeam(serverTeamSoldier))
                    {
                        for (int k = 0; k < serverKingdoms[i].TeamSoldiers[j].Soldiers.Count; k++)
                        {
                            ServerSoldier serverSoldier = serverKingdoms[i].TeamSoldiers[j].Soldiers[k];
                            // Check target
                            if (CheckCanAttackTargetSoldier(serverSoldier, _EnemyTarget))
                            {
                                // Check area
                                if (CheckIntoSoldierAttackRange(serverSoldier))
                                {
                                    // The splash uses DamageArea rather than Damage, so area hits
                                    // can differ in strength from the direct hit.
                                    serverSoldier.IBattleObjectInjure(DamageArea, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
