/*
 * Server-side elf Centaurus soldier whose attack cleaves. It hits the current target with Damage,
 * then walks every other kingdom's attackable teams and soldiers. It strikes, also with full
 * Damage, each soldier that passes CheckCanAttackTargetSoldier against the main target, sits
 * inside the area range and lies on the same horizontal side as the main target. The overridden
 * area check adds a vertical band around the Centaurus's own y.
 */
using UnityEngine;
using System;

public class Centaurus : ServerSoldier
{
    public Centaurus()
    {

    }

    public override void Initialize(Ser_Soldier soldierData, ServerTeamSoldier teamController, int layerTeam)
    {
        base.Initialize(soldierData, teamController, layerTeam);
        Race = SOLDIER_RACE.ELF;
        JobClass = SOLDIER_CLASS.CENTAURUS;
    }


    protected override void Attack(Action callback = null)
    {
        // Gives 1 when the target is to the right and -1 otherwise; equal x gives -1, so a target
        // straight above or below counts as left.
        int directionAttack = (_EnemyTarget.GetPosition().x > GetPosition().x) ? 1 : -1;
        _EnemyTarget.IBattleObjectInjure(Damage, true, Race, JobClass, ClientID, TeamID, SoldierID);

        var serverKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms;
        for (int i = 0; i < serverKingdom.Count; i++)
        {
            if (!serverKingdom[i].ClientID.Equals(this.ClientID))
            {
                for (int j = 0; j < serverKingdom[i].TeamSoldiers.Count; j++)
                {
                    if (this.CheckCanAttackTargetTeam(serverKingdom[i].TeamSoldiers[j]))
                    {
                        for (int k = 0; k < serverKingdom[i].TeamSoldiers[j].Soldiers.Count; k++)
                        {
                            ServerSoldier other = serverKingdom[i].TeamSoldiers[j].Soldiers[k];

                            if ((this.CheckCanAttackTargetSoldier(other, _EnemyTarget) == true) &&
                               (this.CheckTargetIntoAreaRange(this.GetPosition(), other) == true))
                            {
                                int directionTargetAttack = ((other.GetPosition().x > this.GetPosition().x) ? 1 : -1);

                                // Compares side only, so a soldier behind the Centaurus is spared
                                // even when it is within radius.
                                if (directionTargetAttack == directionAttack)
                                {
                                    //Cong sat thuong
                                    other.IBattleObjectInjure(this.Damage, true, this.Race, this.JobClass, this.ClientID, this.TeamID, this.SoldierID);

                                }

                            }
                        }
                    }
                }
            }
        }
    }

    protected override bool CheckTargetIntoAreaRange(Vector3 droppedPosition, IServerBattleObject target)
    {
        bool result = false;
        // Radius test from droppedPosition: the limit is the design area radius plus the target's
        // bound range plus this soldier's Range.
        result = (target.GetPosition() - droppedPosition).magnitude <= (Design_Data.Area_Attack_Radius + target.GetBoundRange() + this.Range);

        float lineDistance = GetPosition().y;
        float targetDistance = target.GetPosition().y;
        // The vertical gap must also be under (Range + BoundRange) times about 1/√2; for example
        // Range 1 and BoundRange 0.5 give a limit of about 1.06. Failing either test returns
        // false.
        if (result && Mathf.Abs(targetDistance - lineDistance) < (this.Range + this.BoundRange) * 0.707106f)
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
