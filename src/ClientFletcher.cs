/*
 * Drives an undead fletcher soldier with a flaming arrow effect attached to a Spine bone. Awake
 * subscribes State_Event to skeleton events, instantiates the fire effect under the soldier and
 * finds the "unity_mapping" bone. UpdateSoldier keeps the effect on that bone each frame, while
 * the "unity_mapping_on" and "unity_mapping_off" events start and stop it outside the death state.
 * UpdateSoldierAttack runs its own attack timer. ShotArrowToTargetPositions launches a pooled or
 * newly created arrow whose flight time depends on distance.
 */
using UnityEngine;
using System;
using Spine;

public class ClientFletcher : ClientSoldier
{
    public Transform BulleyesTransform;
    public ClientFetcherArrow ArrowPrefab;
    public Transform FireEffectPrefab;

    /// <summary>
    /// Set at the damage frame of an attack cycle and cleared when the cycle resets.
    /// </summary>
    private bool _IsShooted;
    private ParticleSystem[] _FireEffects;
    private const string FIRE_ARROW_BONE_NAME = "unity_mapping";
    private Bone _FireArrowBone;

    #region implement function

    protected override void Awake()
    {
        //  Main body awake
        base.Awake();

        //  Listen the event dispath
        _SkeletonAnimation.state.Event += State_Event;

        //  Create the fire effect
        Transform fireEffect = (Transform)GameObject.Instantiate(FireEffectPrefab);
        fireEffect.SetParent(C_Transform);
        // Starts at the muzzle's local x and y. UpdateSoldier later moves it to the bone's
        // position.
        fireEffect.localPosition = new Vector3(BulleyesTransform.localPosition.x, BulleyesTransform.localPosition.y, -1f);
        _FireEffects = fireEffect.GetComponentsInChildren<ParticleSystem>();

        //  Find the fire arrow bone
        int boneLength = _SkeletonAnimation.skeleton.bones.Items.Length;
        for (int i = 0; i < boneLength; i++)
        {
            Bone cacheBone = _SkeletonAnimation.skeleton.bones.Items[i];
            // The fire plays only when the bone exists. If no bone matches, the effect is never
            // started here and never repositioned.
            if (cacheBone.data.name.Equals(FIRE_ARROW_BONE_NAME))
            {
                _FireArrowBone = cacheBone;

                //  Play fire animation
                int effectLength = _FireEffects.Length;
                for (int j = 0; j < effectLength; j++)
                {
                    _FireEffects[j].Play(true);
                }
                break;
            }
        }
    }

    protected override void UpdateSoldierAttack(float updateTime)
    {
        // Example timeline with _AttackSpeed 1, AttackDealDamageFrameIndex 0.4 and AttackFrames
        // 0.8: Attack runs at t ≥ 1, the shot is marked at t ≥ 1.4, and the timer resets at t ≥
        // 1.8.
        _TimeToAttack += updateTime * _AttackTimeScale;
        if (_TimeToAttack >= _AttackSpeed)
        {
            //  Attack at the first time in attack state
            if (!_IsAttackOnce)
            {
                _IsAttackOnce = true;
                Attack();
            }
            //  Mark the shot in the middle of attack state
            else if (_TimeToAttack >= _AttackSpeed + Design_Data.AttackDealDamageFrameIndex && !_IsShooted)
            {
                _IsShooted = true;
            }
            else if (_TimeToAttack >= _AttackSpeed + Design_Data.AttackFrames)
            {
                _IsShooted = false;
                _TimeToAttack = 0f;

                //  That why i need to flip this arrow
                if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null)
                {
                    Vector3 dirToArrow = _EnemyTarget.GetTransform().position - C_Transform.position;
                    ExtensionHelper.FlipFollowClientDirection(C_Transform, dirToArrow.x, GameManagerController.Instance.GetFlipFromWorld());
                }
            }
        }
    }

    protected override void Attack(Action callback = null)
    {
        string attack = SOLDIER_ANIMATION_NAME.ATTACK_1;

        if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null)
        {

            // The height check wins: being more than 2 units above the target gives ATTACK_3 even
            // if far away. Otherwise a distance over 2 gives ATTACK_2, else ATTACK_1.
            if (C_Transform.position.y - _EnemyTarget.GetTransform().position.y > 2f)
            {
                attack = SOLDIER_ANIMATION_NAME.ATTACK_3;
            }
            else if ((_EnemyTarget.GetTransform().position - C_Transform.position).magnitude > 2f)
            {
                attack = SOLDIER_ANIMATION_NAME.ATTACK_2;
            }
        }

        SetPlayAnimation(attack, false);
    }

    protected override void OnDeath(Action callback = null)
    {
        base.OnDeath(callback);
        // Stops the fire on death. State_Event also refuses to restart it while State is DEATH.
        int effectLength = _FireEffects.Length;
        for (int i = 0; i < effectLength; i++)
        {
            _FireEffects[i].Stop();
        }
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        if (e != null && _FireEffects != null)
        {
            if (e.Data.name.Equals("unity_mapping_on") && State != SOLDIER_STATE.DEATH)
            {
                int effectLength = _FireEffects.Length;
                for (int i = 0; i < effectLength; i++)
                {
                    _FireEffects[i].Play(true);
                }
            }
            else if (e.Data.name.Equals("unity_mapping_off") && State != SOLDIER_STATE.DEATH)
            {
                int effectLength = _FireEffects.Length;
                for (int i = 0; i < effectLength; i++)
                {
                    _FireEffects[i].Stop();
                }
            }
        }
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.UNDEAD;
        JobClass = SOLDIER_CLASS.FLETCHER;

    }

    public override void UpdateSoldier(float updateTime)
    {
        base.UpdateSoldier(updateTime);

        //  Fire Effect Y Position Update
        if (_FireArrowBone != null && _FireEffects != null && _FireEffects.Length > 0)
        {
            // Copies the bone's world coordinates into the effect's local position every frame.
            ExtensionHelper.SetLocalPositionX(_FireEffects[0].transform.parent, _FireArrowBone.worldX);
            ExtensionHelper.SetLocalPositionY(_FireEffects[0].transform.parent, _FireArrowBone.worldY);
        }
    }

    public void ShotArrowToTargetPositions(Vector3 targetPosition)
    {
        //  Fix target position
        if (_EnemyTarget != null && _EnemyTarget is ClientSoldier && ((ClientSoldier)_EnemyTarget).JobClass == SOLDIER_CLASS.BALLOON)
        {
            targetPosition.y += 0.35f;
            targetPosition.z = -5f;
        }

        //  Create arrow
        ClientFetcherArrow cacheArow = null;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            cacheArow = PoolingSystemHelper.Instance.GetGameObjectFromPool(ArrowPrefab.name).GetComponent<ClientFetcherArrow>();
        }
        else
        {
            cacheArow = (ClientFetcherArrow)GameObject.Instantiate(ArrowPrefab);
        }
        // Every arrow, pooled or new, is added to the game manager's IFreeGameObjetList.
        GameManagerController.Instance.IFreeGameObjetList.Add(cacheArow);

        //  Soldier - Target distance
        float length = (targetPosition - C_Transform.position).magnitude;
        bool isRange = length > 2f;

        //  Time to hit
        float timeToFly = 0.5f;
        if (!isRange)
        {
            timeToFly = 0.2f;
            if (length <= 1f)
            {
                timeToFly = 0.1f;
                cacheArow.HideArrowSprite();
            }
        }

        //	Let the arrow fire
        cacheArow.Initialize(BulleyesTransform.position, targetPosition, timeToFly, isRange);
        cacheArow.Fire();
    }

    #endregion
}
