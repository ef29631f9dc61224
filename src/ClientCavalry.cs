/*
 * Human cavalry that plays a charge attack after travelling far enough. Marching and find updates
 * add speed times elapsed time to _DistanceAllowFirstAttack. Attack plays the charge animation
 * once that total reaches 0.3, and it resets the total on both branches, so each charge needs
 * fresh movement.
 */
using System;
using UnityEngine;
using Spine;
using Random = UnityEngine.Random;

public class ClientCavalry : ClientSoldier
{
    #region Behaviour Methods
    private const string _FIRST_ATTACK_ANIM_NAME = "anim_attack_2";
    private const string _NORMAL_ATTACK_ANIM_NAME = "anim_attack_1";

    private const float _DISTANCE_FIRST_ATTACK = 0.3f;
    /// <summary>
    /// For example, speed 1.5 over 0.2 seconds of marching adds 0.3, which is enough for the charge
    /// on the next attack.
    /// </summary>
    private float _DistanceAllowFirstAttack;

    #endregion

    #region Behaviours

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);
        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.CAVALRY;

        _DistanceAllowFirstAttack = 0;
    }

    protected override void ShowUpgradeEffect()
    {
        // The upgrade effect reuses the 0.3 constant for both of its scale components.
        CreateLevelUpEffect(new Vector3(_DISTANCE_FIRST_ATTACK, _DISTANCE_FIRST_ATTACK, 1.0f), Vector3.zero);
    }


    protected override void UpdateSoldierMarching(float updateTime)
    {
        base.UpdateSoldierMarching(updateTime);
        _DistanceAllowFirstAttack += _Speed * updateTime;
    }
    protected override void UpdateSoldierFind(float updateTime)
    {
        base.UpdateSoldierFind(updateTime);
        _DistanceAllowFirstAttack += _Speed * updateTime;
    }

    protected override void Attack(Action callback = null)
    {
        // Because both branches reset the distance, standing still between attacks keeps the
        // normal animation.
        if (_DistanceAllowFirstAttack >= _DISTANCE_FIRST_ATTACK)
        {
            this.SetPlayAnimation(_FIRST_ATTACK_ANIM_NAME, false);
            _DistanceAllowFirstAttack = 0;
        }
        else
        {
            this.SetPlayAnimation(_NORMAL_ATTACK_ANIM_NAME, false);
            _DistanceAllowFirstAttack = 0;
        }
    }

    #endregion
}
