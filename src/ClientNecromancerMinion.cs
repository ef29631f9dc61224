/*
 * Sets up a summoned undead minion: Initialize tags race and class, then clears track 0 instantly.
 */
using Spine;
using UnityEngine;

public class ClientNecromancerMinion : ClientSoldier
{
    public static readonly string RAISE_ANIM_NAME = "anim_raise";

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.NECROMANCER_MINION;

        // An empty animation with zero mix time leaves track 0 with nothing playing.
        _SkeletonAnimation.state.SetEmptyAnimation(0, 0f);
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f), Vector3.zero);
    }
}
