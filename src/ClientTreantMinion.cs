/*
 * Defines an elf treant minion; Initialize sets its race and class and clears track 0.
 */
using Spine;
using UnityEngine;

public class ClientTreantMinion : ClientSoldier
{
    public static readonly string RAISE_ANIM_NAME = "anim_raise";

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.TREANT_MINION;

        // An empty animation with zero mix clears track 0 immediately after base setup.
        this._SkeletonAnimation.state.SetEmptyAnimation(0, 0);
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f),
            Vector3.zero);
    }
}
