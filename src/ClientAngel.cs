/*
 * Defines an elf air soldier that fires particle bursts instead of projectiles. Attack picks an
 * animation by target type, and the actual hit visual waits for the DEAL_DAMAGE Spine event. On
 * that event ShootArrow computes a randomized impact point on the current target. It then plays a
 * burst there, taken from the pool or instantiated depending on
 * GAME_SETTING.IS_USE_POOLING_SYSTEM. Either way, the burst is returned or destroyed after 1.5
 * seconds.
 */
using Spine;
using UnityEngine;

public class ClientAngel : ClientSoldier
{
    [SerializeField]
    public GameObject AngelAttackPrefab;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(PineUtil.VECTOR_3_ONE * 0.5f, new Vector3(0, 0.475f, 0));
    }

    /// <summary>
    /// Pillars and ground soldiers get ATTACK_2, and only air soldiers get ATTACK_1. The callback
    /// is ignored here, because damage timing comes from the animation's DEAL_DAMAGE event.
    /// </summary>
    protected override void Attack(System.Action callback = null)
    {
        string animName;

        if (this._EnemyTarget is ClientPillar) {
            animName = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }
        else if (((ClientSoldier)this._EnemyTarget).SoldierType == SOLDIER_TYPE.AIR) {
            animName = SOLDIER_ANIMATION_NAME.ATTACK_1;
        }
        else
        {
            animName = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }

        this.SetPlayAnimation(animName);
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        // The base handler runs first, so shared event handling happens before the burst is
        // spawned.
        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShootArrow();
        }
    }

    void ShootArrow()
    {
        // With no target there is nowhere to place the burst, so nothing is spawned.
        if (this._EnemyTarget == null)
        {
            return;
        }
        Vector3 pos = new Vector3();
        if (this._EnemyTarget is ClientCastle)
        {
            // Castle: the point scatters on both axes within 85% of the bound range. For example,
            // a range of 2 gives offsetRange 1.7, so the burst lands within ±1.7 of the castle
            // position plus its bound offset.
            float offsetRange = this._EnemyTarget.GetBoundRange() * 0.85f;
            pos.x = this._EnemyTarget.GetTransform().position.x + this._EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-offsetRange, offsetRange);
            pos.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-offsetRange, offsetRange);
        }
        else if (this._EnemyTarget is ClientWall)
        {
            // Wall: x stays on the wall's position and only y scatters within ±bound range around
            // the offset point.
            pos.x = this._EnemyTarget.GetTransform().position.x;
            pos.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange());
        }
        else
        {
            // Other targets: x scatters within ±range, while y lands between one and two ranges
            // above the offset point. For example, a range of 0.5 gives a y offset of 0.5 to 1.0,
            // and an air target adds another 0.88.
            pos.x = this._EnemyTarget.GetTransform().position.x + this._EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange());
            pos.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange() * 2);
            if (((ClientSoldier)this._EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                pos.y += 0.88f;
            }
        }

        // Fixed depth for every burst, the same z the druid uses for its projectile.
        pos.z = -9f;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            // Pool entries are looked up by prefab name plus a team suffix, so the pool must hold
            // both the _BLUE and the _RED variants.
            string suffixName = GameManagerController.Instance.GetIsHome(this.ClientID) ? "_BLUE" : "_RED";
            GameObject explosion = PoolingSystemHelper.Instance.GetGameObjectFromPool(PineUtil.CreateStrings(this.AngelAttackPrefab.name, suffixName));
            explosion.transform.position = pos;
            ParticleSystem[] particles = explosion.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0, size = particles.Length; i < size; i++)
            {
                particles[i].Play(true);
            }

            // Return to the pool after 1.5 seconds, the same lifetime the non-pooled branch gives
            // through Destroy.
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(
                () =>
                {
                    PoolingSystemHelper.Instance.ReturnToPool(explosion);
                }, 1.5f
        );
        }
        else
        {
            GameObject explosion = GameObject.Instantiate<GameObject>(this.AngelAttackPrefab);
            explosion.transform.position = pos;
            ParticleSystem[] particles = explosion.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0, size = particles.Length; i < size; i++)
            {
                particles[i].Play(true);
            }

            GameObject.Destroy(explosion, 1.5f);
        }
    }

    public override void SetZLayerForSoldier()
    {
        base.SetZLayerForSoldier();

        // Adds the air offset on top of the base z, so this soldier sorts apart from ground units.
        this.C_Transform.SetPositionZ(this.C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        // Set after base.Initialize, so these values win over anything the base assigns.
        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.ANGEL;
    }

    /// <summary>
    /// Restores full skeleton alpha before entering FIND, so a soldier that was faded out becomes
    /// visible again. The base version is not called.
    /// </summary>
    public override void SetFindState()
    {
        if (this._SkeletonAnimation.skeleton.a < 1)
        {
            this._SkeletonAnimation.skeleton.a = 1f;
        }

        this.State = SOLDIER_STATE.FIND;
    }
}
