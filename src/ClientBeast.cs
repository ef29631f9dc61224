/*
 * Orc beast soldier whose attacks shake a targeted wall and fire a particle wave. Awake builds the
 * wave effect and subscribes State_Event to the skeleton's event stream. State_Event takes the
 * part of each Spine event name before the first underscore as a key. That key chooses a shake
 * strength, and during the normal attack animation an atk2 key also fires the wave.
 */
using UnityEngine;
using Spine;

public class ClientBeast : ClientSoldier
{
    #region Behaviour Methods
    [Header("Attack Wave")]
    public GameObject AttackWavePrefab;

    private const string _FIRST_ATTACK_ANIM_NAME = "anim_attack_1";
    private const string _NORMAL_ATTACK_ANIM_NAME = "anim_attack_2";

    /// <summary>
    /// These are the keys State_Event compares against. An event named "atk1_hit" yields the key
    /// "atk1".
    /// </summary>
    private const string ATTACK_SHAKE_EVENT_1 = "atk1";
    private const string ATTACK_SHAKE_EVENT_2 = "atk2";

    private ParticleSystem AttackWaveEffect;

    #endregion


    #region Behaviours

    protected override void Awake()
    {

        base.Awake();
        _SkeletonAnimation.state.Event += State_Event;
        AttackWaveEffect = Instantiate(AttackWavePrefab).GetComponentInChildren<ParticleSystem>();
        AttackWaveEffect.transform.parent.SetParent(C_Transform, false);
        AttackWaveEffect.transform.parent.localPosition = new Vector3(0.7f, 0, -1.0f);
        // Clearing right after creation keeps the wave hidden until the first attack event plays
        // it.
        AttackWaveEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);

    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e != null)
        {
            // Split always returns at least one element, so data[0] exists even when the name has
            // no underscore, in which case the whole name is the key.
            var data = e.Data.name.Split('_');
            var keyShake = data[0];

            if (keyShake.Equals(ATTACK_SHAKE_EVENT_1))
            {
                if (_EnemyTarget is ClientWall)
                {
                    ((ClientWall)_EnemyTarget).ShakeGate(1.0f);
                }
            }
            else if (keyShake.Equals(ATTACK_SHAKE_EVENT_2))
            {
                if (_EnemyTarget is ClientWall)
                {
                    ((ClientWall)_EnemyTarget).ShakeGate(0.5f);
                }
            }

            // During the normal attack animation, an atk2 event calls ShakeGate(0.5f) a second
            // time, after the branch above has already called it once for the same event.
            if (trackEntry.animation.name.Equals(_NORMAL_ATTACK_ANIM_NAME))
            {
                if (keyShake.Equals(ATTACK_SHAKE_EVENT_2))
                {
                    AttackWaveEffect.Play(true);
                    if(_EnemyTarget is ClientWall)
                    {
                        ((ClientWall)_EnemyTarget).ShakeGate(0.5f);
                    }
                }

            }
        }
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.BEAST;

    }
    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.4f, 0.35f, 1.0f), Vector3.zero);
    }

    protected override void Attack(System.Action callback = null)
    {
        // Soldier targets and all other targets get the same normal attack animation.
        if (this._EnemyTarget is ClientSoldier)
        {
            this.SetPlayAnimation(_NORMAL_ATTACK_ANIM_NAME, false);
        }
        else
        {
            this.SetPlayAnimation(_NORMAL_ATTACK_ANIM_NAME, false);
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
