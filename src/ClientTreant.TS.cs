/*
 * Defines an elf soldier with a summon skill. StartSkill sets a summon flag, zeroes velocity and
 * plays ATTACK_2. While the flag is set, UpdateSoldier skips the base update and
 * IsInStateNeedStopMarching reports true. The "summon_key" Spine event plays the summon particles
 * and sound. EndSkill clears the flag and stops the particles.
 */
using Spine;
using UnityEngine;

public class ClientTreant : ClientSoldier
{
    public GameObject SummonEffectPrefab;

    bool _IsInSummonState;
    ParticleSystem[] _SummonEffects;

    protected override void Awake()
    {
        base.Awake();

        GameObject summonObject = GameObject.Instantiate<GameObject>(this.SummonEffectPrefab);
        summonObject.transform.SetParent(this.C_Transform);
        summonObject.transform.localPosition = PineUtil.VECTOR_3_ZERO;
        // Placed at the soldier's origin, 0.1 units toward negative z.
        summonObject.transform.SetLocalPositionZ(-0.1f);

        // Kept as an array so the play and stop loops can cover several effects, though only one
        // is created here.
        this._SummonEffects = new ParticleSystem[1];
        this._SummonEffects[0] = summonObject.GetComponent<ParticleSystem>();

        // Routes skeleton events to State_Event, which listens for "summon_key".
        this._SkeletonAnimation.state.Event += State_Event;
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.TREANT;

        // Cleared on each Initialize, so a soldier reused from a pool does not start frozen in
        // summon.
        this._IsInSummonState = false;
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f),
            Vector3.zero);
    }

    protected override void SetDeathAnimation()
    {
        AudioController.Instance.PlaySoldierDieSound(this.Race, this.JobClass);

        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH_2);
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        // The event name is compared case-sensitively, and only "summon_key" triggers the effects
        // and the sound.
        if (e.Data.Name.Equals("summon_key"))
        {
            for(int i = 0, length = this._SummonEffects.Length; i < length; i++)
            {
                this._SummonEffects[i].Play(true);
            }

            AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_SUMMON_BUSH_TREANT, 1f);
        }
    }

    public override void UpdateSoldier(float updateTime)
    {
        // While summoning, the whole base update is skipped, not just movement.
        if (this._IsInSummonState == false)
        {
            base.UpdateSoldier(updateTime);
        }
    }

    // Special skill
    #region Active Skill
    public override void StartSkill(Vector3 position)
    {
        base.StartSkill(position);

        this._IsInSummonState = true;
        // Velocity is zeroed together with the flag so the treant stands still for the summon
        // clip.
        this._Velocity = Vector3.zero;

        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_2);
    }

    public override void EndSkill(Vector3 position)
    {
        this._IsInSummonState = false;

        // Effects are stopped without clearing, so particles already emitted can finish.
        for (int i = 0, length = this._SummonEffects.Length; i < length; i++)
        {
            this._SummonEffects[i].Stop();
        }
    }
    #endregion

    public override void SetMarchingState()
    {
        if (this._SkeletonAnimation.skeleton.a < 1)
        {
            this._SkeletonAnimation.skeleton.a = 1f;
        }

        // Fix flip
        if (System.Math.Abs(this.C_Transform.localScale.x) != 1f)
        {
            Vector3 mulScale = Vector3.one;
            mulScale.x = mulScale.x * (System.Math.Abs(this.C_Transform.localScale.x) / this.C_Transform.localScale.x);
            this.C_Transform.localScale = mulScale;
        }

        this.State = SOLDIER_STATE.MARCHING;
    }

    public override bool IsInStateNeedStopMarching()
    {
        // Marching is held only while the summon flag is set.
        return this._IsInSummonState;
    }
}
