/*
 * Controls a ranged bomb ship. Awake hooks the Spine Event and Complete callbacks, finds the
 * "main_body" bone and spawns an aura that UpdateSoldier keeps on that bone. Attack picks ATTACK_1
 * against air soldiers and ATTACK_2 otherwise, and each DEAL_DAMAGE event calls ShotArrow, which
 * drops a laser explosion at a random point in the target's bounds. OnDeath runs the base death
 * logic, then spawns a death explosion above the soldier and stops the aura. Effects come from the
 * pool or fresh instances depending on GAME_SETTING.IS_USE_POOLING_SYSTEM and are released after
 * about two seconds.
 */
using UnityEngine;
using System;


//폭탄선의 기능을 담는 컨트롤러
public class ClientBombShip : ClientSoldier
{
    [Header("Electronic Aura Effect")]
    public GameObject AuraEffectPrefab;
    //공격 종류별 이펙트 변수.
    [Header("Attack & Death effect")]
    public GameObject LaserExplosion;
    /// <summary>
    /// Spawned 1.25 units above the soldier's position when it dies.
    /// </summary>
    public GameObject DeathExplosion;

    /// <summary>
    /// Stays null if no bone is named _HIP_BONE_NAME; UpdateSoldier then leaves the aura where
    /// Awake put it.
    /// </summary>
    private Spine.Bone _MainBodyBone = null;
    private ParticleSystem _AuraEffect = null;

    //본의 이름.
    private readonly string _HIP_BONE_NAME = "main_body";

    protected override void Awake()
    {
        base.Awake();
        // Each DEAL_DAMAGE event in an attack animation reaches ShotArrow through this
        // subscription.
        _SkeletonAnimation.state.Event += State_Event;
        _SkeletonAnimation.state.Complete += State_Complete;

        // The first bone whose data name matches is kept and the search stops.
        for (int i = 0; i < _SkeletonAnimation.skeleton.bones.Items.Length; i++)
        {
            if (_SkeletonAnimation.skeleton.bones.Items[i].data.name.Equals(_HIP_BONE_NAME) == true)
            {
                _MainBodyBone = _SkeletonAnimation.skeleton.bones.Items[i];
                break;
            }
        }

        GameObject aura = Instantiate(AuraEffectPrefab) as GameObject;
        aura.transform.SetParent(this.C_Transform, false);
        // The aura is raised 1.25 and scaled 1.3 relative to the soldier, since it is parented
        // with worldPositionStays false.
        aura.transform.localPosition = new Vector3(0.0f, 1.25f, -0.01f);
        aura.transform.localScale = PineUtil.VECTOR_3_ONE * 1.3f;

        _AuraEffect = aura.GetComponentInChildren<ParticleSystem>();
        // Kept stopped until Initialize plays it.
        _AuraEffect.Stop();
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);
        this.Race = SOLDIER_RACE.UNDEAD;
        this.JobClass = SOLDIER_CLASS.BOMB_SHIP;
        // There is no suicide flag here, so Initialize only restarts the aura.
        _AuraEffect.Play(true);
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(PineUtil.VECTOR_3_ONE * 0.5f, new Vector3(0, 0.475f, 0));
    }

    #region Animation State.
    protected override void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        //이팩트 이벤트일시, 이팩트를 출력 및 데미지 작업.
        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE) == true)
        {
            ShotArrow();
        }
    }
    #endregion

    /// <summary>
    /// Can run every attack cycle, with no once-only guard. It expects a target: anything that is
    /// not a ClientPillar is cast to ClientSoldier to read SoldierType.
    /// </summary>
    protected override void Attack(Action callback = null)
    {
        string name;
        if (this._EnemyTarget as ClientPillar != null)
        {
            name = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }
        else if ((this._EnemyTarget as ClientSoldier).SoldierType == SOLDIER_TYPE.AIR)
        {
            name = SOLDIER_ANIMATION_NAME.ATTACK_1;
        }
        else
        {
            name = SOLDIER_ANIMATION_NAME.ATTACK_2;
        }

        // Played without looping; the hit itself lands later, when the animation fires
        // DEAL_DAMAGE.
        SetPlayAnimation(name, false);
    }

    private void ShotArrow()
    {
        // Without a target or its transform there is no point to aim at, so no effect or sound
        // plays.
        if (_EnemyTarget == null || (_EnemyTarget != null && _EnemyTarget.GetTransform() == null))
        {
            return;
        }

        Vector3 myPosition = this.C_Transform.position;
        Vector3 position = new Vector3();

        //이팩트 생성을 적을 기준으로 해줌.
        if (this._EnemyTarget as ClientCastle != null)
        {//성채 공격일 경우, 원형으로 나오게.
         //원점으로 잡을 위치.
            float bound = _EnemyTarget.GetBoundRange() * 0.85f;
            // Castle hits scatter in a square at 85% of the bound range around the bound center.
            // With bound range 2 and center x 10, X falls between 8.3 and 11.7.
            position.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-bound, bound);
            position.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-bound, bound);
        }
        else if (this._EnemyTarget as ClientWall != null)
        {//성벽 공격일 경우, X 좌표값이 겹치지 않게.
            position.x = _EnemyTarget.GetTransform().position.x;
            // The wall's own X is kept, and only Y varies, over the full bound range around the
            // offset.
            position.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
        }
        else
        {
            // X scatters over the full bound range, but Y is pushed between one and two bound
            // ranges above the offset, so with bound range 1 the blast sits 1 to 2 units above it.
            position.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
            position.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange() * 2);
            if (((ClientSoldier)_EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {//공중 유닛일 경우, 조금 더 위에서 데미지를 받도록 Y 좌표값을 보정해줌.
                position.y = position.y + 0.88f;
            }
        }

        // Every laser explosion uses this same fixed depth, whatever the target's Z.
        position.z = -9.0f;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM == true)
        {//풀링시스템을 사용할 경우.
            // Pooled effects are fetched by the prefab's name.
            GameObject tempEffectObject = PoolingSystemHelper.Instance.GetGameObjectFromPool(LaserExplosion.name);
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = position;
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();
            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                tempParticleArray[i].Play(true);
            }

            // No scale is changed on this path, so the callback only returns the object after 2.01
            // seconds.
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(delegate
            {
                PoolingSystemHelper.Instance.ReturnToPool(tempEffectObject);
            }, 2.01f);
        }
        else
        {//일반적인 사용. 히트 이팩트 출력.
            // A fresh instance is destroyed after the same 2.01 seconds the pooled path waits.
            GameObject tempEffectObject = Instantiate(LaserExplosion) as GameObject;
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = position;
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();
            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                tempParticleArray[i].Play(true);
            }
            //제거 딜레이 제거.
            Destroy(tempEffectObject, 2.01f);
        }

        // Plays only after an effect was spawned, since the early return skips it too.
        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_SLOW_ELECTRIC, 1.0f);
    }

    protected override void OnDeath(Action callback = null)
    {
        // The base death logic runs first; this class then adds the explosion and stops the aura.
        base.OnDeath(callback);

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM == true)
        {//풀링시스템을 사용할 경우.
            GameObject tempEffectObject = PoolingSystemHelper.Instance.GetGameObjectFromPool(DeathExplosion.name);
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = C_Transform.position + new Vector3(0, 1.25f, -0.1f);
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();
            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                tempParticleArray[i].Play(true);
            }

            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(delegate
            {
                PoolingSystemHelper.Instance.ReturnToPool(tempEffectObject);
            }, 2.1f);
        }
        else
        {//일반적인 사용. 히트 이팩트 출력.
            GameObject tempEffectObject = Instantiate(DeathExplosion) as GameObject;
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = C_Transform.position + new Vector3(0, 1.25f, -0.1f);
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();

            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                tempParticleArray[i].Play(true);
            }

            //제거 딜레이 제거.
            DestroyObject(tempEffectObject, 2.1f);
        }

        // Stopped with children, so any nested particle systems halt too.
        _AuraEffect.Stop(true);
    }

    public override void SetZLayerForSoldier()
    {
        base.SetZLayerForSoldier();
        // The air offset is added on top of the Z the base call just set.
        C_Transform.SetPositionZ(C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }
    public override void SetFindState()
    {
        // Restores full skeleton alpha if something lowered it, then sets FIND without calling
        // base.SetFindState.
        if (_SkeletonAnimation.skeleton.a < 1)
            _SkeletonAnimation.skeleton.a = 1;

        State = SOLDIER_STATE.FIND;
    }

    public override void SetPositionAndVelocity(Vector3 position, Vector3 velocity)
    {
        // Direction is measured from the current position, before base.SetPositionAndVelocity
        // runs, and only its X sign decides the flip.
        Vector3 dir = position - this.C_Transform.position;
        ExtensionHelper.FlipFollowClientDirection(C_Transform, dir.x, GameManagerController.Instance.GetFlipFromWorld());
        base.SetPositionAndVelocity(position, velocity);
    }

    public override void UpdateSoldier(float updateTime)
    {
        base.UpdateSoldier(updateTime);
        if (_AuraEffect != null && _MainBodyBone != null)
        {
            // Shifted 0.25 from the bone before scaling. For example, WorldX 1.0 with localScale.x
            // -1.5 gives local X 1.125.
            _AuraEffect.transform.parent.transform.SetLocalPositionX((_MainBodyBone.WorldX - 0.25f) * Math.Abs(C_Transform.localScale.x));
            _AuraEffect.transform.parent.transform.SetLocalPositionY(_MainBodyBone.WorldY * Math.Abs(C_Transform.localScale.y));
        }
    }
}//class end
