/*
 * Runs an undead necromancer that stands still while summoning. StartSkill sets _IsInSummonState,
 * zeroes velocity, plays ATTACK_2 and starts the sigil particles. While the flag is set,
 * UpdateSoldier skips the base update and IsInStateNeedStopMarching returns true. EndSkill clears
 * the flag and stops the sigil.
 */
using UnityEngine;
using System;
using Spine;

public class ClientNecromancer : ClientSoldier
{
    public GameObject SummonSigilPrefab;

    private ParticleSystem _SummonEffect;

    /// <summary>
    /// True from StartSkill until EndSkill, and reset in Initialize.
    /// </summary>
    private bool _IsInSummonState;

    #region Monobehavior function
    protected override void Awake()
    {
        //  Main body awake
        base.Awake();

        //  Add VFX when summon a minion
        _SummonEffect = GameObject.Instantiate(SummonSigilPrefab).GetComponentInChildren<ParticleSystem>();
        // Passing false keeps local values, so the sigil holder sits at the local position set
        // next, relative to the soldier.
        _SummonEffect.transform.parent.SetParent(C_Transform, false);
        _SummonEffect.transform.parent.localPosition = new Vector3(0f, 0f, 2f);
    }
    #endregion

    #region Implement function
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.NECROMANCER;

        _IsInSummonState = false;
    }

    public override void UpdateSoldier(float updateTime)
    {
        if (!_IsInSummonState)
        {
            base.UpdateSoldier(updateTime);
        }
    }

    public override void StartSkill(Vector3 position)
    {
        base.StartSkill(position);

        //  Play animation
        _IsInSummonState = true;
        _Velocity = Vector3.zero;
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_2, false);

        _SummonEffect.Play(true);
    }

    /// <summary>
    /// Does not call the base EndSkill; it only releases the summon lock and stops the sigil.
    /// </summary>
    public override void EndSkill(Vector3 position)
    {
        _IsInSummonState = false;

        _SummonEffect.Stop(true);
    }
    #endregion

    #region Custom function
    protected override void Attack(Action callback = null)
    {
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1, false);
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.3f, 0.3f, 1f), Vector3.zero);
    }

    protected override void OnDeath(Action callback = null)
    {
        base.OnDeath(callback);
        // StopEmittingAndClear removes particles already on screen, not just new emission.
        _SummonEffect.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        //  Minion sprite
        if (e.Data.Name.Equals("summon_key"))
        {
            // The summon sound is synced to the animation's "summon_key" event.
            AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_SUMMON_SKELETON_SUMMONER, 1f);
        }
    }

    public override bool IsInStateNeedStopMarching()
    {
        return _IsInSummonState;
    }
    #endregion
}
