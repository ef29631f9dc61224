/*
 * Defines an elf melee soldier whose attack shows two extra visuals: a wind-cutter slash skeleton
 * and a particle effect. Both are created once in Awake as children of the soldier. The slash is
 * kept hidden through alpha 0 from Initialize on. On the DEAL_DAMAGE event it is made visible and
 * replayed along with the particles.
 */
using Spine.Unity;
using UnityEngine;
using Spine;

public class ClientCentaurus : ClientSoldier
{
    [Header("Special")]
    [SerializeField]
    public GameObject CentaurAttackPrefab;
    [SerializeField]
    public SkeletonAnimation WindCutterSlashPrefab;
    [SerializeField]
    public Vector3 WindCutterSlashPosition;

    SkeletonAnimation _WindCutterSlash;
    ParticleSystem _CentaurAttackEffect;

    protected override void Awake()
    {
        base.Awake();

        // Routes this skeleton's Spine events to State_Event, which triggers the slash.
        this._SkeletonAnimation.state.Event += State_Event;

        this._WindCutterSlash = GameObject.Instantiate<SkeletonAnimation>(WindCutterSlashPrefab);
        // Passing false keeps local values, so the slash is placed relative to the soldier.
        this._WindCutterSlash.transform.SetParent(this.C_Transform, false);

        // Forces z to -3 on the serialized field itself, overriding whatever the inspector holds.
        this.WindCutterSlashPosition.z = -3f;
        this._WindCutterSlash.transform.localPosition = this.WindCutterSlashPosition;

        this._CentaurAttackEffect = GameObject.Instantiate<GameObject>(this.CentaurAttackPrefab).GetComponentInChildren<ParticleSystem>();

        // The particle's parent transform, not the particle itself, is attached and offset to
        // (0.2, 0.3, -0.02).
        this._CentaurAttackEffect.transform.parent.SetParent(transform, false);
        this._CentaurAttackEffect.transform.parent.localPosition = new Vector3(0.2f, 0.3f, -0.02f);
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.CENTAURUS;

        // Hidden until the first hit shows it again.
        this._WindCutterSlash.skeleton.a = 0;
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f),
            Vector3.zero);
    }

    protected override void SetDeathAnimation()
    {
        AudioController.Instance.PlaySoldierDieSound(this.Race, this.JobClass);

        // Resetting to the setup pose before the death clip clears leftover bone and slot changes
        // from the previous animation.
        this._SkeletonAnimation.skeleton.SetToSetupPose();

        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH);
    }

    protected override void Attack(System.Action callback = null)
    {
        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1);
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            // Make the slash visible, reset its pose, replay "animation" once on track 0, then
            // fire the particles.
            this._WindCutterSlash.skeleton.a = 1f;
            this._WindCutterSlash.skeleton.SetToSetupPose();
            this._WindCutterSlash.state.SetAnimation(0, "animation", false);

            this._CentaurAttackEffect.Play(true);
        }
    }
}
