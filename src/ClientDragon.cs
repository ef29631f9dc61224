/*
 * Drives an undead dragon soldier that breathes fire projectiles and burns after death. Attack
 * chooses the animation; the "fire_attack" Spine event then calls ShotArrow. ShotArrow tweens a
 * bullet from a muzzle point to a random point on the target, and OnArrowDropped spawns an
 * explosion where it lands. A death particle effect is created once in Awake and parented to the
 * soldier. Lose and OnDeath play it and start a coroutine that keeps it on the hip bone every
 * frame. DestroySoldier stops that coroutine and the particles, then waits one second before the
 * base destruction.
 */
using UnityEngine;
using System;
using Spine;
using System.Collections;

public class ClientDragon : ClientSoldier
{
    /// <summary>
    /// Muzzle offsets in the dragon's local space, converted to world space in ShotArrow. _1 is
    /// used whenever isAir stays true, and _2 is used for pillars and non-air soldiers.
    /// </summary>
    public Vector3 BulleyesPosition_1;
    public Vector3 BulleyesPosition_2;
    public GameObject DragonBreathExplosionPrefab;
    public GameObject DragonBreathExplosionAirPrefab;
    public GameObject DeathEffectPrefab;
    public GameObject DragonBulletPrefab;

    /// <summary>
    /// All particle systems under the single death effect object. The code positions the parent of
    /// element 0, which moves the whole effect.
    /// </summary>
    private ParticleSystem[] _DeathEffects;
    /// <summary>
    /// Found in Awake by SOLDIER_HIP_BONE_NAME. Its world coordinates are copied into the death
    /// effect's local position.
    /// </summary>
    private Bone _DragonHipBone;
    /// <summary>
    /// Handle of the running hip-follow coroutine. It is stopped before any restart so that only
    /// one follower runs.
    /// </summary>
    private Coroutine DeathUpdateCoroutine;

    #region Monobehavior function
    protected override void Awake()
    {
        //  Main body awake
        base.Awake();
        {
            // Created once per soldier instance. Initialize, Lose and OnDeath then reuse the same
            // particles instead of spawning new ones.
            GameObject deathEffect = (GameObject)GameObject.Instantiate(DeathEffectPrefab);
            deathEffect.transform.SetParent(C_Transform);
            deathEffect.transform.localPosition = new Vector3(0f, 0.95f, -0.0001f);
            _DeathEffects = deathEffect.GetComponentsInChildren<ParticleSystem>();
        }

        //  Find the hip bone
        for (int i = 0; i < _SkeletonAnimation.skeleton.bones.Items.Length; i++)
        {
            // Linear search over every skeleton bone that keeps the first name match and stops
            // there.
            Bone cacheBone = _SkeletonAnimation.skeleton.bones.Items[i];
            if (cacheBone.data.name.Equals(SPINE_BONE_NAME.SOLDIER_HIP_BONE_NAME))
            {
                _DragonHipBone = cacheBone;
                break;
            }
        }
    }
    #endregion

    #region Implement function
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.DRAGON;

        // Snaps the effect to the hip bone's current position and stops it, so the soldier starts
        // each life with no fire showing.
        if (_DeathEffects != null && _DeathEffects.Length > 0)
        {
            ExtensionHelper.SetLocalPositionX(_DeathEffects[0].transform.parent, _DragonHipBone.worldX);
            ExtensionHelper.SetLocalPositionY(_DeathEffects[0].transform.parent, _DragonHipBone.worldY);
            PlayDeathEffect(false);
        }
    }

    public override void SetOnLoseTarget()
    {
        // Clears the stored direction before the base handling runs.
        _DirectionToTarget = Vector3.zero;
        base.SetOnLoseTarget();
    }

    public override void SetZLayerForSoldier()
    {
        base.SetZLayerForSoldier();
        // Adds the air offset to whatever z the base call has just set, so the order of these two
        // lines matters.
        ExtensionHelper.SetPositionZ(C_Transform, C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }

    public override void DestroySoldier()
    {
        if (DeathUpdateCoroutine != null)
        {
            StopCoroutine(DeathUpdateCoroutine);
        }
        DeathUpdateCoroutine = null;

        // The lambda calls base.DestroySoldier non-virtually once DelayDeathFireIsGone has stopped
        // the particles and waited one second.
        StartCoroutine(DelayDeathFireIsGone(new Action(() =>
        {
            base.DestroySoldier();
        })));
    }

    public override void OnServerSoldierDoneAttack()
    {
        base.OnServerSoldierDoneAttack();
        // Zeroes the attack timer and the once flag after the base handling, so the attack timing
        // restarts from zero.
        _TimeToAttack = 0f;
        _IsAttackOnce = false;
    }

    public override void SetFindState()
    {
        // Restores full skeleton alpha if it was faded, then enters FIND directly without calling
        // the base method.
        if (_SkeletonAnimation.skeleton.a < 1f)
        {
            _SkeletonAnimation.skeleton.a = 1f;
        }
        State = SOLDIER_STATE.FIND;
    }

    public override void Lose()
    {
        base.Lose();

        //  Play death effect
        PlayDeathEffect(true);
        // Stops any existing follower before starting a new one, so repeated Lose or OnDeath calls
        // never stack coroutines.
        if (DeathUpdateCoroutine != null)
        {
            StopCoroutine(DeathUpdateCoroutine);
        }
        DeathUpdateCoroutine = StartCoroutine(DeathUpdateAnimationCoroutine());
    }

    protected override void OnDeath(Action callback = null)
    {
        base.OnDeath(callback);

        //  Play death effect
        PlayDeathEffect(true);
        if (DeathUpdateCoroutine != null)
        {
            StopCoroutine(DeathUpdateCoroutine);
        }
        // Same sequence as Lose: play the death fire and keep it pinned to the hip bone.
        DeathUpdateCoroutine = StartCoroutine(DeathUpdateAnimationCoroutine());
    }
    #endregion

    #region Custom function
    protected override void SetDeathAnimation()
    {
        AudioController.Instance.PlaySoldierDieSound(Race, JobClass);
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH_2, false);
    }

    protected override void Attack(Action callback = null)
    {
        string attack = SOLDIER_ANIMATION_NAME.ATTACK_1;

        // Pillars and non-air soldiers get ATTACK_2; only an air soldier target keeps ATTACK_1.
        if (_EnemyTarget is ClientPillar)
        {
            attack = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }
        else if (((ClientSoldier)_EnemyTarget).SoldierType != SOLDIER_TYPE.AIR)
        {
            attack = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }

        SetPlayAnimation(attack, false);
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(PineUtil.VECTOR_3_ONE * 0.5f, new Vector3(0f, 0.8f, 0f));
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        //  Launch projectile
        if (e.Data.name == "fire_attack")
        {
            // Tying the launch to this animation event makes the projectile leave on the breath
            // frame instead of when the attack starts.
            ShotArrow();
        }
    }

    void ShotArrow()
    {
        // Bails out with no shot when there is no target or its transform is gone.
        if (_EnemyTarget == null || _EnemyTarget != null && _EnemyTarget.GetTransform() == null) return;

        bool showEffect = true;

        Vector3 fromPos = C_Transform.position;
        fromPos.z = 0f;
        Vector3 toPos = _EnemyTarget.GetTransform().position;
        toPos.z = 0f;
        // Distance is measured in the xy plane only. For example, 2.5 gives 0.3 s of flight, 1.5
        // gives 0.2 s, and 0.6 gives 0.1 s with no launch particles.
        float distance = (toPos - fromPos).magnitude;
        bool isRange = distance >= 2f;

        float timeToMove = 0.3f;
        if (!isRange)
        {
            timeToMove = 0.2f;
            if (distance < 1f)
            {
                timeToMove = 0.1f;
                showEffect = false;
            }
        }

        Vector3 bulleyeCaching = BulleyesPosition_1;
        // isAir stays true for any target that is neither a ClientPillar nor a non-air
        // ClientSoldier, and it chooses both the muzzle point and the explosion prefab.
        bool isAir = true;
        if (_EnemyTarget is ClientPillar || _EnemyTarget is ClientSoldier && ((ClientSoldier)_EnemyTarget).SoldierType != SOLDIER_TYPE.AIR)
        {
            bulleyeCaching = BulleyesPosition_2;
            isAir = false;
        }

        bulleyeCaching = C_Transform.TransformPoint(bulleyeCaching);

        Vector3 targetPosition;

        if (_EnemyTarget is ClientCastle)
        {
            // Castle hits land in a square of half-width 85% of the bound range around the bounds
            // centre. For example, a range of 2 gives r = 1.7, so x and y each vary by up to ±1.7.
            float r = _EnemyTarget.GetBoundRange() * 0.85f;
            targetPosition.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-r, r);
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-r, r);
        }
        else if (_EnemyTarget is ClientWall)
        {
            // Wall hits keep the wall's x and vary only y, within ±bound range of the offset
            // point.
            targetPosition.x = _EnemyTarget.GetTransform().position.x;
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
        }
        else
        {
            targetPosition.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
            // Other targets vary x by ±range, and y lies between range and twice the range above
            // the offset point. For example, a range of 0.5 puts y between 0.5 and 1.0 above it.
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange() * 2f);

            //  Offset for air targets
            if (((ClientSoldier)_EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                targetPosition.y += 0.88f;
            }
        }
        // Every landing point gets the same fixed depth, whatever the target type.
        targetPosition.z = -9f;

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            // Pool lookup uses the prefab's name as the key.
            GameObject bullet = PoolingSystemHelper.Instance.GetGameObjectFromPool(DragonBulletPrefab.name);
            bullet.transform.position = bulleyeCaching;

            //  Play bullet particles
            if (showEffect)
            {
                ParticleSystem[] subParticle = bullet.GetComponentsInChildren<ParticleSystem>();
                int subEffectLength = subParticle.Length;
                for (int i = 0; i < subEffectLength; i++)
                {
                    subParticle[i].Play(true);
                }
            }

            // The flight is a linear tween of timeToMove seconds. targetPosition and isAir are not
            // changed after launch, so the completion callback sees the launch values.
            LeanTween.move(bullet.gameObject, targetPosition, timeToMove).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                //  Play bullet particles
                {
                    // Particles are played again on arrival, whether or not showEffect enabled
                    // them at launch.
                    ParticleSystem[] subParticle = bullet.GetComponentsInChildren<ParticleSystem>();
                    int subEffectLength = subParticle.Length;
                    for (int i = 0; i < subEffectLength; i++)
                    {
                        subParticle[i].Play(true);
                    }
                }

                //  Return bullet gameObject to pool
                PoolingSystemHelper.Instance.ReturnToPool(bullet);
                OnArrowDropped(targetPosition, isAir);
            });
        }
        else
        {
            GameObject bullet = (GameObject)GameObject.Instantiate(DragonBulletPrefab);
            bullet.transform.position = bulleyeCaching;

            //  Play bullet particles
            if (showEffect)
            {
                ParticleSystem[] subParticle = bullet.GetComponentsInChildren<ParticleSystem>();
                int subEffectLength = subParticle.Length;
                for (int i = 0; i < subEffectLength; i++)
                {
                    subParticle[i].Play(true);
                }
            }

            LeanTween.move(bullet.gameObject, targetPosition, timeToMove).setEase(LeanTweenType.linear).setOnComplete(() =>
            {
                // Without pooling, the bullet is destroyed on arrival and then the explosion is
                // spawned.
                GameObject.Destroy(bullet);
                OnArrowDropped(targetPosition, isAir);
            });
        }
    }

    void OnArrowDropped(Vector3 position, bool isAir)
    {
        // Chooses the explosion prefab by isAir, places it at the landing point, plays all of its
        // particles and removes it after 2 seconds.
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            GameObject explosion;
            if (!isAir)
            {
                explosion = PoolingSystemHelper.Instance.GetGameObjectFromPool(DragonBreathExplosionPrefab.name);
            }
            else
            {
                explosion = PoolingSystemHelper.Instance.GetGameObjectFromPool(DragonBreathExplosionAirPrefab.name);
            }
            explosion.transform.position = position;

            //  Update particle
            {
                ParticleSystem[] subParticle = explosion.GetComponentsInChildren<ParticleSystem>();
                int subEffectLength = subParticle.Length;
                for (int i = 0; i < subEffectLength; i++)
                {
                    subParticle[i].Play(true);
                }
            }

            //  Return explosion gameObject to pool
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(new Action(() =>
            {
                PoolingSystemHelper.Instance.ReturnToPool(explosion);
            }), 2f);
        }
        else
        {
            GameObject explosion;
            if (!isAir)
            {
                explosion = (GameObject)GameObject.Instantiate(DragonBreathExplosionPrefab);
            }
            else
            {
                explosion = (GameObject)GameObject.Instantiate(DragonBreathExplosionAirPrefab);
            }
            explosion.transform.position = position;

            //  Update particle
            {
                ParticleSystem[] subParticle = explosion.GetComponentsInChildren<ParticleSystem>();
                int subEffectLength = subParticle.Length;
                for (int i = 0; i < subEffectLength; i++)
                {
                    subParticle[i].Play(true);
                }
            }

            // Non-pooled explosions are destroyed with a 2-second delay.
            GameObject.Destroy(explosion, 2f);
        }
    }
    #endregion

    #region Coroutine function
    /// <summary>
    /// Loops forever, moving the effect to the hip bone once per frame. It ends only through
    /// StopCoroutine or when Unity stops the object's coroutines.
    /// </summary>
    IEnumerator DeathUpdateAnimationCoroutine()
    {
        while (true)
        {
            if (_DeathEffects != null && _DeathEffects.Length > 0)
            {
                ExtensionHelper.SetLocalPositionX(_DeathEffects[0].transform.parent, _DragonHipBone.worldX);
                ExtensionHelper.SetLocalPositionY(_DeathEffects[0].transform.parent, _DragonHipBone.worldY);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Play(true) also starts child systems. The stop branch halts each system in the array.
    /// </summary>
    void PlayDeathEffect(bool isPlay)
    {
        int effectLength = _DeathEffects.Length;
        for (int i = 0; i < _DeathEffects.Length; i++)
        {
            if (isPlay)
            {
                _DeathEffects[i].Play(true);
            }
            else
            {
                _DeathEffects[i].Stop();
            }
        }
    }

    IEnumerator DelayDeathFireIsGone(Action callback)
    {
        // Stops the particles first, so the fire fades during the one-second wait before the
        // callback runs.
        PlayDeathEffect(false);
        yield return new WaitForSeconds(1f);
        callback();
    }
    #endregion
}
