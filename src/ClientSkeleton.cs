/*
 * Defines the undead skeleton soldier: Initialize sets race and class after the base setup, the
 * level-up effect uses a small fixed scale, and every attack plays ATTACK_2.
 */
using UnityEngine;
using System;

public class ClientSkeleton : ClientSoldier
{
    #region Implement function
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.SKELETON;
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f), Vector3.zero);
    }

    #endregion

    #region Custom function
    protected override void Attack(Action callback = null)
    {
        // ATTACK_2 is used regardless of target type.
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_2, false);
    }
    #endregion
}
