/*
 * Drives a suicide bomber soldier. Awake finds the "main_body" Spine bone, subscribes to Spine
 * events and spawns a stopped aura. Initialize starts the aura, and UpdateSoldier keeps it on that
 * bone every frame. The first Attack sets _IsInSuicideState and plays one attack animation; while
 * that flag is set, SetFindState is ignored and SetDeathState hides the health bar instead of
 * tweening it. A DEAL_DAMAGE event and OnDeath each play the explosion through
 * PlayExplosionEffectParticle, and the end of any attack or death animation sets State to DEATH.
 */
using UnityEngine;
using System;

///<summary>
///클라이언트 폭탄박쥐의 기능을 담는 기본 컨트롤 기능입니다.
///</summary>
public class ClientBombBat : ClientSoldier
{
    [Header("Effects Prefabss")]
    public GameObject DeathExplosionPrefab;
    /// <summary>
    /// Local scale given to every particle system of the explosion; pooled copies get it set back
    /// to one before they return to the pool.
    /// </summary>
    public Vector3 DeathExplosionScale;
    public GameObject AuraEffectPreafab;
    /// <summary>
    /// Found by name in Awake and null if no bone matches _HIP_BONE_NAME; UpdateSoldier skips aura
    /// tracking while it is null.
    /// </summary>
    private Spine.Bone _MainBodyBone = null;
    /// <summary>
    /// Particle system under the aura instance: stopped in Awake, played in Initialize and stopped
    /// again in OnDeath.
    /// </summary>
    private ParticleSystem _AuraEffect = null;

    //특공대 상태에 있는가?
    private bool _IsInSuicideState = false;
    //본의 이름.
    private readonly string _HIP_BONE_NAME = "main_body";


    /// <summary>
    /// State_Event is subscribed once here, so every Spine animation event of this skeleton reaches
    /// it for the object's lifetime.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        //자폭이 아닐시, 이벤트에 대한 명령을 등록. 특공대일시, 온 상태일때 체크를 해줘야한다.
        _SkeletonAnimation.state.Event += State_Event;

        // Linear search over the skeleton's bones; the first bone whose data name matches is kept
        // and the loop stops.
        for (int i = 0; i < _SkeletonAnimation.skeleton.bones.Items.Length; i++)
        {
            if (_SkeletonAnimation.skeleton.bones.Items[i].data.name.Equals(_HIP_BONE_NAME) == true)
            {
                _MainBodyBone = _SkeletonAnimation.skeleton.bones.Items[i];
                break;
            }
        }
        GameObject aura = Instantiate(AuraEffectPreafab) as GameObject;
        // worldPositionStays is false, so the position and scale set next are relative to the
        // soldier; UpdateSoldier later overwrites local X and Y.
        aura.transform.SetParent(this.C_Transform, false);
        aura.transform.localPosition = new Vector3(0.0f, 1.03f, -0.01f);
        aura.transform.localScale = PineUtil.VECTOR_3_ONE * 0.5f;

        _AuraEffect = aura.GetComponentInChildren<ParticleSystem>();
        // Kept stopped until Initialize, so the aura appears only once the soldier has been set
        // up.
        _AuraEffect.Stop();
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);
        this.Race = SOLDIER_RACE.UNDEAD;
        this.JobClass = SOLDIER_CLASS.BOMB_BAT;
        // Clearing the flag lets a reused instance attack again, because Attack does nothing while
        // it is true; Race and JobClass are assigned after base.Initialize, so these are the
        // values left in place.
        this._IsInSuicideState = false;

        _AuraEffect.Play(true);
    }

    /// <summary>
    /// Does not call base.OnDeath. It plays the explosion, releases the rope, removes any
    /// attack-down debuff child, stops the aura and calls DestroySoldier itself.
    /// </summary>
    protected override void OnDeath(Action callback = null)
    {
        PlayExplosionEffectParticle();
        //로프 해제.
        if (null != _Rope)
            _Rope.DieTieAnim();
        //공격력 감소 효과가 켜져 있다면 삭제.
        Transform attack_down_effect = this.C_Transform.Find(BUFF_EFFECT_PREFAB_NAME.ATTACK_DOWN_DEBUFF_NAME);

        if (null != attack_down_effect)
        {
            // The debuff object goes back to the pool when pooling is on, so it can be reused;
            // otherwise it is destroyed.
            if (GAME_SETTING.IS_USE_POOLING_SYSTEM == true)
                PoolingSystemHelper.Instance.ReturnToPool(attack_down_effect.gameObject);
            else
                Destroy(attack_down_effect.gameObject);
        }
        _AuraEffect.Stop(true);
        DestroySoldier();
    }

    protected override void Attack(Action callback = null)
    {
        // The body runs once per life. After the first call sets the flag, later calls do nothing
        // until Initialize clears it.
        if (_IsInSuicideState == false)
        {
            _IsInSuicideState = true;
            //공격은 특공을 공격하는 함수. 애니메이션 출력 시작.
            string name;

            //감지한 적이 있다면,
            if (this._EnemyTarget != null)
            {
                // ATTACK_2 is chosen against a pillar or a ground soldier, and ATTACK_1 against an
                // air soldier or when there is no target. Any target that is not a ClientPillar is
                // cast to ClientSoldier.
                if (this._EnemyTarget is ClientPillar == true)
                    name = SOLDIER_ANIMATION_NAME.ATTACK_2;
                else if (((ClientSoldier)this._EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
                    name = SOLDIER_ANIMATION_NAME.ATTACK_1;
                else
                    name = SOLDIER_ANIMATION_NAME.ATTACK_2;
            }
            else // 감지한 적이 없다면.
            {
                name = SOLDIER_ANIMATION_NAME.ATTACK_1;
            }

            // Played without looping, so State_End sees it finish and turns the soldier to DEATH.
            SetPlayAnimation(name, false);
        }
    }

    /// <summary>
    /// 애니메이션이 완료되면 콜됨.
    /// </summary>
    protected override void State_End(Spine.TrackEntry trackEntry)
    {
        //현재 애니메이션의 이름이 어택 애니메이션.
        if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) == true ||
            trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) == true ||
            trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3) == true ||
            trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) == true ||
            trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2) == true)
        {
            this.State = SOLDIER_STATE.DEATH;
            //공격이 끝나면, 죽음을 실행하긴 한다.
        }
    }


    /// <summary>
    /// 애니메이션의 특이사항 체크.
    /// </summary>
    /// <param name="trackEntry">트랙 엔트리</param>
    /// <param name="e">이벤트</param>
    protected override void State_Event(Spine.TrackEntry trackEntry, Spine.Event e)
    {
        // The base handler runs first, so its shared event handling still happens before the
        // explosion.
        base.State_Event(trackEntry, e);
        //이팩트 이벤트일시, 이팩트를 출력 및 데미지 작업.
        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE) == true)
        {
            // This explosion is separate from the one OnDeath plays.
            PlayExplosionEffectParticle();
        }
    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(PineUtil.VECTOR_3_ONE * 0.5f, new Vector3(0, 0.475f, 0));
    }
    private void PlayExplosionEffectParticle()
    {
        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_SLOW_ELECTRIC, 1.0f);
        // Default point: the bone's skeleton-space world position mapped through the soldier's
        // transform. It is used against air soldiers or when there is no target.
        Vector3 position = this.C_Transform.TransformPoint(new Vector3(_MainBodyBone.WorldX, _MainBodyBone.WorldY, -0.1f));

        if (_EnemyTarget != null && _EnemyTarget as ClientPillar != null)
        {
            // Against a pillar or ground soldier, the point moves 0.5 forward and 0.2 up from the
            // bone's local X and Y. For example, bone X 0.3 and Y 1.0 give local (0.8, 1.2, -0.1).
            // TransformPoint applies the soldier's scale, so a negative x scale mirrors the 0.5.
            position = this.C_Transform.TransformPoint(new Vector3(_MainBodyBone.X + 0.5f, _MainBodyBone.Y + 0.2f, -0.1f));
        }
        else if (_EnemyTarget != null && (_EnemyTarget as ClientSoldier).SoldierType != SOLDIER_TYPE.AIR)
        {
            position = this.C_Transform.TransformPoint(new Vector3(_MainBodyBone.X + 0.5f, _MainBodyBone.Y + 0.2f, -0.1f));
        }

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM == true)
        {//풀링시스템을 사용할 경우.
            // Pooled effects are fetched by the prefab's name.
            GameObject tempEffectObject = PoolingSystemHelper.Instance.GetGameObjectFromPool(DeathExplosionPrefab.name);
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = position;
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();
            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                // Scale is set per particle transform; the delayed callback sets it back to one so
                // the pooled object starts at unit scale for its next user.
                tempParticleArray[i].transform.localScale = DeathExplosionScale;
                tempParticleArray[i].Play();
            }

            // The closure captures the array and length, so the same particle transforms are reset
            // 2.1 seconds later, just before the return to the pool.
            GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(delegate
            {
                for (int i = 0; i < length; i++)
                {
                    tempParticleArray[i].transform.localScale = PineUtil.VECTOR_3_ONE;
                }
                PoolingSystemHelper.Instance.ReturnToPool(tempEffectObject);
            }, 2.1f);
        }
        else
        {//일반적인 사용. 히트 이팩트 출력.
            // A fresh instance is destroyed after the same 2.1 seconds, so its scale never needs
            // restoring.
            GameObject tempEffectObject = Instantiate(DeathExplosionPrefab) as GameObject;
            //이팩트 위치를 조정 후, 이팩트를 출력.
            tempEffectObject.transform.position = position;
            ParticleSystem[] tempParticleArray = tempEffectObject.GetComponentsInChildren<ParticleSystem>();
            int length = tempParticleArray.Length;
            for (int i = 0; i < length; i++)
            {
                tempParticleArray[i].transform.localScale = DeathExplosionScale;
                tempParticleArray[i].Play();
            }

            //제거 딜레이 제거.
            DestroyObject(tempEffectObject, 2.1f);
        }
    }

    public override void SetZLayerForSoldier()
    {
        base.SetZLayerForSoldier();
        // The air offset is added on top of the Z the base call just placed, so it must come after
        // base.SetZLayerForSoldier.
        C_Transform.SetPositionZ(C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }

    /// <summary>
    /// Enters suicide state and plays ATTACK_1 without calling base.StartSkill or setting State;
    /// the animation's end still reaches DEATH through State_End.
    /// </summary>
    public override void StartSkill(Vector3 position)
    {
        _IsInSuicideState = true;
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1, false);
    }

    public override void SetFindState()
    {
        //자폭 대기일시 상태를 고치지 못하게 변경. (이 단계에 진입했다면, 몬스터를 계속 찾아야하기 때문)
        if (_IsInSuicideState == false)
            base.SetFindState();
    }

    public override void SetDeathState()
    {
        // A normal death tweens the health bar to zero, while a suicide death just hides it.
        State = SOLDIER_STATE.DEATH;
        if (_IsInSuicideState == false)
            HealthDisplayController.UpdateHealthCoreByTween(0, true);
        else
            HealthDisplayController.DisplayHealth(false, true);
    }

    public override void UpdateSoldier(float updateTime)
    {
        base.UpdateSoldier(updateTime);
        if (_AuraEffect != null && _MainBodyBone != null)
        {
            // The absolute scale drops its sign, so facing does not flip the aura offset. For
            // example, WorldX 0.4 with localScale.x -2 gives local X 0.8.
            _AuraEffect.transform.parent.transform.SetLocalPositionX(_MainBodyBone.WorldX * Math.Abs(C_Transform.localScale.x));
            _AuraEffect.transform.parent.transform.SetLocalPositionY(_MainBodyBone.WorldY * Math.Abs(C_Transform.localScale.y));
        }
    }
}//class end
