/*
 * Defines an orc axe soldier whose attack strikes its current target and then at most one more
 * enemy soldier on the same side of the axe as that target. Attack reads every kingdom from the
 * host game manager and filters teams and soldiers through the inherited checks. It then tests
 * reach from the axe's own position with the overridden CheckTargetIntoAreaRange.
 */
using UnityEngine;
using System.Collections.Generic;

public class Axe : ServerSoldier
{
    public Axe() : base()
    { }

    /// <summary>
    /// Initialize server soldier and object
    /// </summary>
    /// <param name="soldierData"></param>
    /// <param name="teamController"></param>
    /// <param name="layerTeam"></param>
    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        // Race and class are assigned after the base call, so these are the values the soldier
        // holds once initialization returns.
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.AXE;
    }

    /// <summary>
    /// Attack to enemy
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        // Get storm direction
        int stormDirection = (_EnemyTarget.GetPosition().x > GetPosition().x ? 1 : -1);

        // Check hit target
        _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);

        // Check other target
        List<ServerKingdom> serverKingdoms = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;

        // Set once the extra soldier is injured. The checks after each inner loop read it to leave
        // all three loops, so one swing reaches at most one soldier beyond the main target.
        bool isGotTarget = false;

        for (int i = 0; i < serverKingdoms.Count; i++)
        {
            // Skips the axe's own kingdom by comparing client ids.
            if (!serverKingdoms[i].ClientID.Equals(ClientID))
            {
                for (int j = 0; j < serverKingdoms[i].TeamSoldiers.Count; j++)
                {
                    if (CheckCanAttackTargetTeam(serverKingdoms[i].TeamSoldiers[j]))
                    {
                        for (int k = 0; k < serverKingdoms[i].TeamSoldiers[j].Soldiers.Count; k++)
                        {
                            ServerSoldier serverSoldier = serverKingdoms[i].TeamSoldiers[j].Soldiers[k];
                            // Check target
                            if (CheckCanAttackTargetSoldier(serverSoldier, _EnemyTarget))
                            {
                                // Check area
                                if (CheckTargetIntoAreaRange(GetPosition(), serverSoldier))
                                {
                                    // The side test uses only x. A greater x than the axe's counts
                                    // as 1 and anything else as -1, so equal x counts as -1.
                                    // Example: with the axe at x 2 and the target at x 4 the storm
                                    // direction is 1, so a soldier at x 1 (side -1) is passed
                                    // over.
                                    int targetDirection = (serverSoldier.GetPosition().x > GetPosition().x ? 1 : -1);
                                    // Injure target direction
                                    if (targetDirection == stormDirection)
                                    {
                                        serverSoldier.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID, -1);
                                        isGotTarget = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (isGotTarget)
                        {
                            break;
                        }
                    }
                }
            }

            if (isGotTarget)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Check enemy target to attack
    /// </summary>
    /// <param name="droppedPosition"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    protected override bool CheckTargetIntoAreaRange(Vector3 droppedPosition, IServerBattleObject target)
    {
        bool result = false;
        // Attack passes the axe's own position as droppedPosition. Example: Area_Attack_Radius 1,
        // a target bound range of 0.3 and Range 1 allow a distance of up to 2.3.
        result = (target.GetPosition() - droppedPosition).magnitude <=
            Design_Data.Area_Attack_Radius + target.GetBoundRange() + Range;

        float fromY = GetPosition().y;
        float toY = target.GetPosition().y;
        // The vertical limit uses the axe's own Range and BoundRange, not the target's bound.
        // Example: Range 1 and BoundRange 0.5 give 1.5 × 0.707106 ≈ 1.06, so a soldier 1.2 above
        // fails even when inside the distance limit.
        if (result && Mathf.Abs(toY - fromY) <  (Range + BoundRange) * 0.707106f)
        {
            result = true;
        }
        else
        {
            result = false;
        }

        return result;
    }
}
