/*
 * Human giant with the same travel-based charge as the cavalry. Marching and find updates
 * accumulate distance, and Attack picks the first-attack animation at 0.3, resetting the total
 * each time. State_Event separately shakes a targeted wall from Spine events keyed by the name
 * part before '_'. The atk1 shake happens only once per target: _IsFirstAttack is set on
 * Initialize and on each SetAttackState, then cleared by the first atk1 event.
 */
using System;
using UnityEngine;
using Spine;

public class ClientGiant : ClientSoldier
{
    #region Behaviour Methods

    private const string _FIRST_ATTACK_ANIM_NAME = "anim_attack_1";
    private const string _NORMAL_ATTACK_ANIM_NAME = "anim_attack_2";

    /// <summary>
    /// This stays true until the first atk1 event after Initialize or after a new attack state.
    /// </summary>
    private bool _IsFirstAttack;

    private const float _DISTANCE_FIRST_ATTACK = 0.3f;
    private float _DistanceAllowFirstAttack;


    #endregion


    #region Behaviours

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e == null)
            return;

        var data = e.Data.name.Split('_');
        var keyShake = data[0];
        // For example, an event named "atk2_hit" yields "atk2" and shakes at 0.5 every time.
        // "atk1_hit" shakes at 1.0 only for the first such event per target.
        if (keyShake.Equals("atk1"))
        {
            if (_IsFirstAttack)
            {
                _IsFirstAttack = false;
                if (_EnemyTarget is ClientWall)
                {
                    ((ClientWall)_EnemyTarget).ShakeGate(1.0f);
                }

            }

        }
        else if (keyShake.Equals("atk2"))
        {
            if (_EnemyTarget is ClientWall)
            {
                ((ClientWall)_EnemyTarget).ShakeGate(0.5f);
            }
        }
    }

    public override void DestroyPineGameObject(float delay = 0)
    {
        // The handler is removed before the base teardown, so later skeleton events no longer call
        // State_Event.
        _SkeletonAnimation.state.Event -= State_Event;
        base.DestroyPineGameObject(delay);
    }
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.GIANT;

        _IsFirstAttack = true;
        _DistanceAllowFirstAttack = 0;
    }
    public override void SetAttackState(IClientBattleObject target, Vector3 soldierPosition)
    {
        base.SetAttackState(target, soldierPosition);
        _IsFirstAttack = true;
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

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.4f, 0.35f, 1.0f), Vector3.zero);
    }

    protected override void Attack(System.Action callback = null)
    {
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
    /// <summary>
    /// Plays the die sound for this race and class, then the second death animation without
    /// looping.
    /// </summary>
    protected override void SetDeathAnimation()
    {
        AudioController.Instance.PlaySoldierDieSound(Race, JobClass);
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH_2, false);
    }

    #endregion
}
