/*
 * Drives an orc wings rider built from two Spine skeletons: a rider on SoldierTransform and a
 * mount on PetTransform. It fires harpoons while airborne. While _IsRising is true,
 * SetPlayAnimation maps each generic animation name to an airborne rider clip and a matching mount
 * clip and plays both. Animation checks and the rope and icon positions also add the rider's
 * raised height. The first death does not kill it: SetDeathState calls FallDown, which swaps in
 * horde design data and stats, tweens the rider to the ground and from then on routes animations
 * through the base soldier; a second death takes the base path.
 */
using System;
using UnityEngine;
using Spine;
using Spine.Unity;


public class ClientWingsRider : ClientSoldier {
    public Transform SoldierTransform;
    public Transform PetTransform;

    public ClientSpearmanHarpoon HarpoonPrefab;
    public Transform Bulleyes;

    public GameObject LandingEffectPrefab;

    private bool _IsRising;
    private bool _IsFallingDown;

    /// <summary>
    /// Mount clip names. PET_ATTACK is the same clip name as SOLDIER_ATTACK_AIR_1, and the attack
    /// mapping plays it on both skeletons.
    /// </summary>
    private const string PET_ATTACK = "anim_attack_2_air";
    private const string PET_STAND = "anim_stand";
    private const string PET_RUN = "anim_run";
    private const string PET_DEATH = "anim_defeated";
    private const string PET_VICTORY = "anim_victory";

    private const string SOLDIER_ATTACK_AIR_1 = "anim_attack_2_air";
    private const string SOLDIER_ATTACK_AIR_2 = "anim_attack_3_air";
    private const string SOLDIER_RUN_AIR = "anim_run_air";
    private const string SOLDIER_STAND_AIR = "anim_stand_air";
    private const string SOLDIER_FALL_DOWN = "anim_falling_down";
    private const string SOLDIER_VICTORY_AIR = "anim_victory_air";

    private BoneFollower _BoneFollower;

    private SkeletonAnimation _PetSkeletonAnimation;
    private MeshRenderer _PetMeshRenderer;
    private MaterialPropertyBlock _PetMaterialPropertyBlock;

    private ParticleSystem LandingEffect;

    /// <summary>
    /// Replaces the base Awake entirely. The health bar is parented to SoldierTransform so it moves
    /// with the rider, and the landing burst is created stopped at half scale.
    /// </summary>
    protected override void Awake() {
        C_Transform = transform;
        HealthDisplayController = Instantiate(HealthDisplayPrefabs); 
        HealthDisplayController.C_Transform.parent = SoldierTransform;
        HealthDisplayController.C_Transform.localPosition = HealethDisplayControllerPosition;

        LandingEffect = Instantiate(LandingEffectPrefab).GetComponent<ParticleSystem>();
        LandingEffect.transform.parent = SoldierTransform;
        LandingEffect.transform.localPosition = PineUtil.VECTOR_3_ZERO;
        LandingEffect.transform.localScale *= 0.5f;
        LandingEffect.Stop();
    }

    /// <summary>
    /// While airborne the level-up effect is raised by 0.45 to sit on the rider.
    /// </summary>
    protected override void ShowUpgradeEffect() {
        if (_IsRising) {
            CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f), new Vector3(0, 0.45f, 0));
        } else {
            CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f), Vector3.zero);
        }
    }

    /// <summary>
    /// Same timer as the base loop, but once the timer has passed _AttackSpeed the rider also turns
    /// toward a live target on every update.
    /// </summary>
    protected override void UpdateSoldierAttack(float updateTime) {
        _TimeToAttack += updateTime * _AttackTimeScale;
        if (_TimeToAttack >= _AttackSpeed) {
            if (!_IsAttackOnce) {
                _IsAttackOnce = true;
                Attack();
            } 

            if (_EnemyTarget !=  null && _EnemyTarget.GetTransform() != null) {
                Vector3 offset = _EnemyTarget.GetTransform().position - C_Transform.position;
                ExtensionHelper.FlipFollowClientDirection(C_Transform, offset.x,
                                                            GameManagerController.Instance.GetFlipFromWorld());
            }
        }
    }

    protected override void Attack(Action callback = null) {
        string playingAnimation = SOLDIER_ANIMATION_NAME.ATTACK_1;
        SetPlayAnimation(playingAnimation);
    }

    /// <summary>
    /// Completed attack clips, including the air names, return to a looping stand only when the
    /// design attack speed is positive. Completed death clips destroy the soldier.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry) {
        if (trackEntry.animation.name.Equals(PET_ATTACK) || trackEntry.animation.name.Equals(SOLDIER_ATTACK_AIR_2)
            || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1)
            || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2)
            || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3)) {
            if (Design_Data.Attack_Speed > 0) {
                if (trackEntry.IsComplete) {
                    SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
                }
            }
        } else if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || trackEntry.animation.name.Equals(
            SOLDIER_ANIMATION_NAME.DEATH_2)) {
            DestroySoldier();
        }
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e) {
        base.State_Event(trackEntry, e);
        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE)) {
            Shoot();
        }
    }

    private void Pet_State_End(TrackEntry trackEntry) {
    }

    private void Pet_State_Event(TrackEntry trackEntry, Spine.Event e) {
    }

    /// <summary>
    /// When the mount finishes its defeat clip, its skeleton is made fully transparent; Reset
    /// restores alpha 1.
    /// </summary>
    private void Pet_State_Complete(TrackEntry trackEntry) {
        if (trackEntry.animation.name.Equals(PET_DEATH)) {
            _PetSkeletonAnimation.skeleton.a = 0;
        }
    }

    /// <summary>
    /// While airborne, the rope debuff is lifted by the rider's current local height.
    /// </summary>
    protected override Vector3 GetRopeLocalPosition() {
        if (_IsRising) {
            Vector3 result = Debuff_Rope_Position;
            result.y += SoldierTransform.localPosition.y;
            return result;
        } else {
            return base.GetRopeLocalPosition();
        }
    }

    /// <summary>
    /// While airborne, the icon sits 0.25 above the health bar plus the rider's height.
    /// </summary>
    protected override Vector3 GetAttackDownIconLocalPosition() {
        if (_IsRising) {
            Vector3 result = PineUtil.VECTOR_3_ZERO;
            result.y = HealethDisplayControllerPosition.y + 0.25f + SoldierTransform.localPosition.y;
            return result;
        } else {
            return base.GetAttackDownIconLocalPosition();
        }
    } 

    /// <summary>
    /// Uses the same distance rules as the spearman with shorter times: 0.3s at distance 1 or more,
    /// 0.2s below that, and 0.05s with the sprite hidden below 0.4. The aim point starts from a new
    /// vector, so its z stays 0.
    /// </summary>
    private void Shoot() {
        if (_EnemyTarget == null || _EnemyTarget.GetTransform() == null) {
            return;
        }

        ClientSpearmanHarpoon harpoon = null;

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            harpoon = PoolingSystemHelper.Instance.GetGameObjectFromPool(HarpoonPrefab.name).GetComponent<ClientSpearmanHarpoon>();
		}
        else
        {
            harpoon = Instantiate(HarpoonPrefab);
		}

        GameManagerController.Instance.IFreeGameObjetList.Add(harpoon);
        float distance = (_EnemyTarget.GetTransform().position - C_Transform.position).magnitude;
        bool isHighArea = distance >= 1f; 
        float duration = 0.3f;
        if (!isHighArea) {
            duration = 0.2f;
            // Vị trí sau khi di chuyển vẫn k thể bắn
            if (distance < 0.4f) {
                duration = 0.05f;
                harpoon.HideArrowSprite();
            }
        }

        Vector3 startPos = Bulleyes.position;

        Vector3 targetPos = new Vector3();
        if (_EnemyTarget is ClientCastle) {
            float range = _EnemyTarget.GetBoundRange() * 0.85f;
            targetPos.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-range, range);
            targetPos.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-range, range);
        } else if (_EnemyTarget is ClientWall) {
            targetPos.x = _EnemyTarget.GetTransform().position.x;
            targetPos.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y 
                + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
        } else {
            targetPos.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
            targetPos.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange() * 2f);
            if (((ClientSoldier) _EnemyTarget).SoldierType == SOLDIER_TYPE.AIR) {
                targetPos.y += 0.88f;
            }
        }

        harpoon.Initialize(startPos, targetPos, duration, isHighArea);
        harpoon.Fire();
    }

    /// <summary>
    /// The rider skeleton is taken from SoldierTransform rather than the root. Each skeleton gets
    /// its own handlers and property block. On the first Initialize _IsRising is still false here,
    /// so the stand animation goes through the base SetPlayAnimation.
    /// </summary>
    private void InitSkeletons() {
        _SkeletonAnimation = SoldierTransform.GetComponent<SkeletonAnimation>();

        _SkeletonAnimation.state.End += State_End;
        _SkeletonAnimation.state.Complete += State_Complete;
        _SkeletonAnimation.state.Event += State_Event;

        SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);

        _MeshRenderer = SoldierTransform.GetComponent<MeshRenderer>();
        _MaterialPropertyBlock = new MaterialPropertyBlock();
        _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);

        _PetSkeletonAnimation = PetTransform.GetComponent<SkeletonAnimation>();

        _PetSkeletonAnimation.state.End += Pet_State_End;
        _PetSkeletonAnimation.state.Complete += Pet_State_Complete;
        _PetSkeletonAnimation.state.Event += Pet_State_Event;

        _PetMeshRenderer = PetTransform.GetComponent<MeshRenderer>();
        _PetMaterialPropertyBlock = new MaterialPropertyBlock();
        _PetMeshRenderer.SetPropertyBlock(_PetMaterialPropertyBlock);

        _BoneFollower = SoldierTransform.GetComponent<BoneFollower>();
    }

    private void SetWingsRiderPlayAnimation(string name, bool isLoop = false) {
        string soldierAnimName = name;
        string petAnimName = PET_STAND;
        GetWingsRiderAnimationNames(name, ref soldierAnimName, ref petAnimName);
        SetWingsRiderSoldierPlayAnimation(soldierAnimName, isLoop);
        SetWingsRiderPetPlayAnimation(petAnimName, isLoop);
    }

    /// <summary>
    /// Once the air victory clip is on track 0, every request through this path is ignored. Setting
    /// MixTime to MixDuration shows the new clip at once, without a crossfade.
    /// </summary>
    private void SetWingsRiderSoldierPlayAnimation(string name, bool isLoop = false) {
        TrackEntry entry;
        TrackEntry currentEntry = _SkeletonAnimation.state.GetCurrent(0);
        if (currentEntry != null && currentEntry.animation.name.Equals(SOLDIER_VICTORY_AIR)) {
            return;
        }
        entry = _SkeletonAnimation.state.SetAnimation(0, name, isLoop);
        entry.MixTime = entry.MixDuration;
        if (name.Equals(PET_ATTACK) || name.Equals(SOLDIER_ATTACK_AIR_2)) {
            entry.TimeScale *= _AttackTimeScale;
        } 
    }

    /// <summary>
    /// Victory locks the mount too. Its attack clip is scaled by _AttackTimeScale and its run clip
    /// by _SpeedScale.
    /// </summary>
    private void SetWingsRiderPetPlayAnimation(string name, bool isLoop = false) {
        TrackEntry entry;
        TrackEntry currentEntry = _PetSkeletonAnimation.state.GetCurrent(0);
        if (currentEntry != null && currentEntry.animation.name.Equals(PET_VICTORY)) {
            return;
        }
        entry = _PetSkeletonAnimation.state.SetAnimation(0, name, isLoop);
        if (name.Equals(PET_ATTACK)) {
            entry.TimeScale *= _AttackTimeScale;
        } else if (name.Equals(PET_RUN)) {
            entry.TimeScale *= _SpeedScale;
        }
    }

    /// <summary>
    /// Unknown names pass through to the rider while the mount stands. For example, RUN gives
    /// anim_run_air and anim_run, and DEATH gives anim_falling_down and anim_defeated.
    /// SOLDIER_FALL_DOWN gives the generic STAND for the rider and anim_defeated for the mount;
    /// SetDeathState plays this before landing.
    /// </summary>
    private void GetWingsRiderAnimationNames(string name, ref string soldierAnimName, ref string petAnimName) {
        soldierAnimName = name;
        petAnimName = PET_STAND;
        if (name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2)
            || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3)) {
            soldierAnimName = PET_ATTACK;
            petAnimName = PET_ATTACK;
        } else if (name.Equals(SOLDIER_ANIMATION_NAME.RUN)) {
            soldierAnimName = SOLDIER_RUN_AIR;
            petAnimName = PET_RUN;
        } else if (name.Equals(SOLDIER_ANIMATION_NAME.STAND)) {
            soldierAnimName = SOLDIER_STAND_AIR;
            petAnimName = PET_STAND;
        } else if (name.Equals(SOLDIER_ANIMATION_NAME.VICTORY)) {
            soldierAnimName = SOLDIER_VICTORY_AIR;
            petAnimName = PET_VICTORY;
        } else if (name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2)) {
            soldierAnimName = SOLDIER_FALL_DOWN;
            petAnimName = PET_DEATH;
        } else if (name.Equals(SOLDIER_FALL_DOWN)) {
            soldierAnimName = SOLDIER_ANIMATION_NAME.STAND;
            petAnimName = PET_DEATH;
        }
    }

    /// <summary>
    /// Turns the rider into a ground horde soldier of the same level. Design data becomes horde
    /// data with the fall-down HP, attack-down and stun debuffs are removed, and the rope drops to
    /// ground height. Damage, speeds, HP, state and target types all come from the new data, the
    /// target is cleared, and the team then recomputes its type.
    /// </summary>
    private void FallDown() {
        _IsFallingDown = true;

        Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE, Design_Data.Level);
        soldierData.Hp = DesignHelper.GetDesignWingsRiderFalldownHP(Design_Data.Level);
        Design_Data = soldierData;
        RemoveBuffEffect(BUFF_EFFECT_TYPE.DEBUFF_ATTACK_DOWN);
		RemoveBuffEffect(BUFF_EFFECT_TYPE.DEBUFF_STUNNING);
        if (_Rope != null) {
            _Rope.C_Transform.SetLocalPositionY(Debuff_Rope_Position.y);
            bool isFlip = false;
            _Rope.SetAnimationType(SOLDIER_CLASS.HORDE, ref isFlip);
        }
        
        _Damage = soldierData.MinDamage;
        _AttackSpeed = soldierData.Attack_Speed;
        _Speed = soldierData.Speed;

        // The attack time scale returns to 1 before UpdateBuffToState runs.
        _AttackTimeScale = 1f;

        UpdateBuffToState();

        _TimeToAttack = 0;
        _IsAttackOnce = false;

        _CurrentHp = soldierData.Hp;

        _EnemyTarget = null;

        State = SOLDIER_STATE.STAND;

        SoldierType = (SOLDIER_TYPE) soldierData.SoldierType;
        TargetTypes = new SOLDIER_TYPE[soldierData.Target_Types.Length];
        for (int i = 0; i < TargetTypes.Length; i++) {
            TargetTypes[i] = (SOLDIER_TYPE) soldierData.Target_Types[i];
        }

        _TeamController.RefreshTeamType();
        HealthDisplayController.Initialize(ClientID, TeamID, SoldierID, C_Transform);

        // The bone follower is turned off so the tween can move the rider to local zero over
        // 0.25s. The landing burst plays, and _IsFallingDown clears, only when the tween ends.
        _BoneFollower.enabled = false;
        LeanTween.moveLocal(SoldierTransform.gameObject, PineUtil.VECTOR_3_ZERO, 0.25f).setEase(LeanTweenType.easeInCubic)
            .setOnComplete(() => {
                _IsFallingDown = false;
                LandingEffect.Play();
            });

        // Race and JobClass are still those of the wings rider at this point.
        AudioController.Instance.PlaySoldierDieSound(Race, JobClass);
    }

    /// <summary>
    /// The air offset is added to z after the base layer, whether or not the rider has landed.
    /// </summary>
    public override void SetZLayerForSoldier() {
        base.SetZLayerForSoldier();
        ExtensionHelper.SetPositionZ(C_Transform, C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }

    /// <summary>
    /// Skeleton setup and the water effect run only while no rider skeleton is cached, so a reused
    /// instance does not subscribe its handlers twice. _IsRising is set before base.Initialize so
    /// that any animation started there uses the airborne mapping.
    /// </summary>
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer) {
        if (_SkeletonAnimation == null) {
            InitSkeletons();
        
            CreateWaterFootEffect();
        }

        _IsRising = true;
        _IsFallingDown = false;
        base.Initialize(soldierData, teamController, layer);
        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.WINGS_RIDER;
    }

    public override void SetPlayAnimation(string name, bool isLoop = false) {
        if (_IsRising) {
            SetWingsRiderPlayAnimation(name, isLoop);
        } else {
            base.SetPlayAnimation(name, isLoop);
        }
    }

    /// <summary>
    /// While airborne, only the rider's track 0 is compared with the mapped rider name. With no
    /// state or no current entry the result is false.
    /// </summary>
    public override bool CheckIsPlayingAnimation(string playingAnimation) {
        if (_IsRising) {
            bool isPlaying = false;
            if (_SkeletonAnimation.state != null && _SkeletonAnimation.state.GetCurrent(0) != null) {
                string soldierAnimName = playingAnimation;
                string petAnimName = PET_STAND;
                GetWingsRiderAnimationNames(playingAnimation, ref soldierAnimName, ref petAnimName);
                if (_SkeletonAnimation.state.GetCurrent(0).animation.name.Equals(soldierAnimName)) {
                    isPlaying = true;
                }
            } 
            return isPlaying;
        } else {
            return base.CheckIsPlayingAnimation(playingAnimation);
        }
    }

    /// <summary>
    /// Order matters here. The fall-down mapping plays while _IsRising is still true; clearing it
    /// first would send SOLDIER_FALL_DOWN to the base unmapped.
    /// </summary>
    public override void SetDeathState() {
        if (_IsRising) {
            SetPlayAnimation(SOLDIER_FALL_DOWN);
            _IsRising = false;
            FallDown();
        } else {
            base.SetDeathState();
        }
    }

    /// <summary>
    /// Undoes the fall and fade: stops the burst, lets the rider follow the mount again, clears the
    /// mount track with no mix and makes the mount visible.
    /// </summary>
    public override void Reset() {
        LandingEffect.Stop();
        _BoneFollower.enabled = true;
        _PetSkeletonAnimation.state.SetEmptyAnimation(0, 0);
		_PetSkeletonAnimation.skeleton.a = 1;
        base.Reset();
    }

    /// <summary>
    /// After landing, upgrades use horde data at the requested level.
    /// </summary>
    public override void Upgrade(Ser_Soldier upgradeData) {
        if (_IsRising) {
            base.Upgrade(upgradeData);
        } else {
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE, upgradeData.Level);
            base.Upgrade(soldierData);
        }
    }

    /// <summary>
    /// During the fall tween the base defeat runs. Otherwise both skeletons are set straight to
    /// their fall and defeat clips, bypassing the mapping and victory locks, and the rider fades
    /// from alpha 1 to 0 over 0.2s.
    /// </summary>
    public override void Lose() {
        if (_IsFallingDown) {
            base.Lose();
        } else {
            _SkeletonAnimation.state.SetAnimation(0, SOLDIER_FALL_DOWN, false);
            _PetSkeletonAnimation.state.SetAnimation(0, PET_DEATH, false);
            LeanTween.value(gameObject, 1, 0, 0.2f).setEase(LeanTweenType.linear)
                .setOnUpdate((float value) => {
                    _SkeletonAnimation.skeleton.a = value;
                });
        }
    }

    /// <summary>
    /// Rider handlers are removed before Initialize(true) rebuilds the animation state and added
    /// back afterwards, so they attach to the new state.
    /// </summary>
    public void ChangeWingRiderSkin(SkeletonDataAsset skeDataAsset, Material skeMaterial, SkeletonDataAsset petSkeDataAsset, Material petMaterial) {
        _SkeletonAnimation.state.End -= State_End;
        _SkeletonAnimation.state.Complete -= State_Complete;
        _SkeletonAnimation.state.Event -= State_Event;

        _PetSkeletonAnimation.skeletonDataAsset = petSkeDataAsset;
        _PetMeshRenderer.sharedMaterial = petMaterial;
        _PetSkeletonAnimation.Initialize(true);

        _SkeletonAnimation.skeletonDataAsset = skeDataAsset;
        _MeshRenderer.sharedMaterial = skeMaterial;
        _SkeletonAnimation.Initialize(true);
        
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);

        _SkeletonAnimation.state.End += State_End;
        _SkeletonAnimation.state.Complete += State_Complete;
        _SkeletonAnimation.state.Event += State_Event;
    }

    #region WATER STEP
    /// <summary>
    /// The effect is parented to the root but placed at the local X and Y of the rider bone found
    /// by name, with z set to 0.01.
    /// </summary>
    protected override void CreateWaterFootEffect() {
        _WaterFootStepEff = Instantiate(Resources.Load<GameObject>(GAME_PATH.WATER_FOOT_PREFAB_PATH)).GetComponent<ParticleSystem>();
        _WaterFootStepEff.transform.SetParent(C_Transform, false);
        _WaterFootStepEff.Stop();

        for (int i = 0; i < _SkeletonAnimation.skeleton.bones.Items.Length; ++i) {
            if (_SkeletonAnimation.skeleton.bones.Items[i].data.name.Equals(SPINE_BONE_NAME.SOLDIER_WATER_FOOT_BONE)) {
                _WaterFootBone = _SkeletonAnimation.skeleton.bones.Items[i];
                break;
            }
        }

        _WaterFootStepEff.transform.localPosition = new Vector3(_WaterFootBone.X, _WaterFootBone.Y, 0.01f);
    }

    protected override void InitWaterFootWffect() {
        _WaterFootStepEff.transform.localScale = PineUtil.VECTOR_3_ONE * 1.5f;
        _WaterFootStepEff.Stop(false, ParticleSystemStopBehavior.StopEmittingAndClear);
    }

    /// <summary>
    /// Only a landed soldier splashes: the effect plays while finding or moving inside the river x
    /// range and stops otherwise.
    /// </summary>
    protected override void UpdateWaterStepFoot() {
        if (!_IsRising) {
            if (State != SOLDIER_STATE.FIND && State != SOLDIER_STATE.MOVE) {
                _WaterFootStepEff.Stop();
            } else {
                if (C_Transform.position.x >= PRE_DEFINE_POSITION.RIVER_MIN_X 
                    && C_Transform.position.x <= PRE_DEFINE_POSITION.RIVER_MAX_X) {
                    if (!_WaterFootStepEff.isPlaying) {
                        _WaterFootStepEff.Play();
                    }
                } else {
                    if (_WaterFootStepEff.isPlaying) {
                        _WaterFootStepEff.Stop();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Plays the horde die sound. While airborne, DEATH maps to the fall clip for the rider and the
    /// defeat clip for the mount.
    /// </summary>
    protected override void SetDeathAnimation() {
        AudioController.Instance.PlaySoldierDieSound(SOLDIER_RACE.ORC, SOLDIER_CLASS.HORDE);
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH);
    }
}
