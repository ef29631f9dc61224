/*
 * Drives one cannon that an outside loop ticks through UpdateCannon, where the state set by
 * SetFindingState, SetAttackState or SetDeathState picks what each tick does. In the attack state
 * one timer runs a cycle: play the shot animation, spawn a ClientCannonBall aimed around the
 * target after a delay, then reset. Body and wheel are two Spine skeletons switched together by
 * SetAnimation. The hit flash tweens a shader fill on both through their own property blocks.
 * Initialize should run before ticking, and AssignData supplies the timings the cycle reads.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using UnityEngine;

public class ClientCannon : PineGameObject
{
    /// <summary>
    /// Only FINDING and ATTACK do work in UpdateCannon; STOP, set by Initialize, and DEATH are
    /// ignored by the tick.
    /// </summary>
    public CANNON_STATE State { get; private set; }
    public string ClientID { get; private set; }
    public int Damage { get; private set; }
    public float AttackSpeed { get; private set; }
    public float AttackRadius { get; private set; }
    public float ExplosionAOE { get; private set; }

    /// <summary>
    /// Time after the shot starts (at AttackSpeed) when the cycle resets; TimeAttackDealDamage is
    /// the offset at which the ball is fired. If TimeAttackDealDamage exceeds MaxTimeAttack, the
    /// reset branch is reached first and no ball is fired that cycle.
    /// </summary>
    public float MaxTimeAttack { get; private set; }
    public float TimeAttackDealDamage { get; private set; }



    public ClientCannonBall CannonBallPrefab;

    public const string BODY_LOSE_ANIM_NAME = "anim_lose_cannon_body";
    public const string BODY_ATTACK_ANIM_NAME = "anim_shoot_3";
    public const string BODY_STAND_ANIM_NAME = "anim_stand_cannon_body";

    public const string FOOT_LOSE_ANIM_NAME = "anim_lose_wheel";
    public const string FOOT_ATTACK_ANIM_NAME = "anim_wheel";
    public const string FOOT_STAND_ANIM_NAME = "anim_stand_wheel";

    /// <summary>
    /// Indexes accepted by SetAnimation; any other value falls back to the lose animations.
    /// </summary>
    public const int LOSE_ANIM = 0;
    public const int ATTACK_ANIM = 1;
    public const int STAND_ANIM = 2;

    public SkeletonAnimation BodySkeleton;
    public Transform Bulleye;

    public SkeletonAnimation FootSkeleton;

    public CannonLevelUp CannonLevelUp_GC;

    /// <summary>
    /// Set by SetAttackState and read by Fire for position and bounds; SetFindingState clears it to
    /// null.
    /// </summary>
    private IClientBattleObject _EnemyTarget;
    private float _TimeToAttack;

    /// <summary>
    /// Per-cycle flags: _IsAttackOnce marks that the shot animation has started, _IsShooted that
    /// the ball has been spawned.
    /// </summary>
    private bool _IsAttackOnce;
    private bool _IsShooted;

    private const float CANNON_BALL_FLY_DURATION = 0.5f;

    private MaterialPropertyBlock _CannonBodyBlock;
    private MeshRenderer _CannonBodyMeshRenderer;
    private MaterialPropertyBlock _CannonFootBlock;
    private MeshRenderer _CannonFootMeshRenderer;

    protected override void Awake()
    {
        base.Awake();

        // Each skeleton gets its own block so the flash can change body and wheel shader values
        // without touching the shared material.
        _CannonBodyBlock = new MaterialPropertyBlock();
        _CannonBodyMeshRenderer = BodySkeleton.gameObject.GetComponent<MeshRenderer>();
        _CannonBodyMeshRenderer.SetPropertyBlock(_CannonBodyBlock);

        _CannonFootBlock = new MaterialPropertyBlock();
        _CannonFootMeshRenderer = FootSkeleton.gameObject.GetComponent<MeshRenderer>();
        _CannonFootMeshRenderer.SetPropertyBlock(_CannonFootBlock);
    }
    private void Start()
    {
        // The handler is what destroys the cannon once the lose animation finishes.
        BodySkeleton.state.End += State_End;
    }
    private void State_End(TrackEntry trackEntry)
    {
        if (trackEntry.animation.name.Equals(BODY_ATTACK_ANIM_NAME))
        {
        }
        else if (trackEntry.animation.name.Equals(BODY_LOSE_ANIM_NAME))
        {
            // The Unity null check skips the destroy if the object is already destroyed; the
            // destroy itself waits 0.1 seconds.
            if (this != null) DestroyPineGameObject(0.1f);
        }
    }
    public void Initialize(string clientID, Vector3 position, float attackSpeed)
    {
        ClientID = clientID;
        C_Transform.position = position;
        State = CANNON_STATE.STOP;
        _IsShooted = false;
        // Starting the timer at the passed attack speed lets the first attack tick play the shot
        // at once, when it matches AttackSpeed, instead of waiting a full period.
        _TimeToAttack = attackSpeed;

        // Mirrors the cannon by side: with a flip x of 1, a host mirrors a cannon at x = 3 while a
        // non-host mirrors one at x = -3. Only -1 is ever set here; the scale is never set back to
        // 1.
        if (GameManagerController.Instance.GetIsHost())
        {
            if (C_Transform.position.x * GameManagerController.Instance.GetFlipFromWorld().x > 0)
            {
                C_Transform.SetLocalScaleX(-1);
            }
        }
        else
        {
            if (C_Transform.position.x * GameManagerController.Instance.GetFlipFromWorld().x < 0)
            {
                C_Transform.SetLocalScaleX(-1);
            }
        }
        SetAnimation(STAND_ANIM, true);
    }
    public void AssignData(int damage, float attackSpeed, float attackRadius, float explosionAOE, float maxTimeAttack, float timeAttackDealDamage)
    {
        Damage = damage;
        AttackSpeed = attackSpeed;
        AttackRadius = attackRadius;
        ExplosionAOE = explosionAOE;
        MaxTimeAttack = maxTimeAttack;
        TimeAttackDealDamage = timeAttackDealDamage;
    }
    /// <summary>
    /// Unlike AssignData, leaves MaxTimeAttack and TimeAttackDealDamage unchanged.
    /// </summary>
    public void Upgrade(int damage, float attackSpeed, float attackRadius, float explosionAOE)
    {
        Damage = damage;
        AttackSpeed = attackSpeed;
        AttackRadius = attackRadius;
        ExplosionAOE = explosionAOE;
    }
    public void UpdateCannon(float updateTime)
    {
        switch (State)
        {
            case CANNON_STATE.FINDING:
                UpdateFinding(updateTime);
                break;

            case CANNON_STATE.ATTACK:
                UpdateAttack(updateTime);
                break;
        }
    }
    public void SetFindingState()
    {
        _EnemyTarget = null;
        State = CANNON_STATE.FINDING;
    }
    public void SetAttackState(IClientBattleObject target)
    {
        _EnemyTarget = target;
        State = CANNON_STATE.ATTACK;
    }
    public void SetDeathState()
    {
        // The lose animation played here ends in State_End, which destroys the object.
        Death();
        State = CANNON_STATE.DEATH;
    }
    public void SetOpacity(float a)
    {
        BodySkeleton.skeleton.a = a;
        FootSkeleton.skeleton.a = a;
    }

    //INJURE
    public void PlayInjureAnimation()
    {
        InjureAnimation(_CannonBodyBlock, _CannonBodyMeshRenderer);
        InjureAnimation(_CannonFootBlock, _CannonFootMeshRenderer);
    }

    private void UpdateFinding(float updateTime)
    {
    }
    private void UpdateAttack(float updateTime)
    {
        // Each tick takes at most one branch. With AttackSpeed 1, TimeAttackDealDamage 0.3 and
        // MaxTimeAttack 0.8, the shot animation starts at 1.0, the ball fires at 1.3, and at 1.8
        // flags and timer reset, so the next shot starts one second later.
        _TimeToAttack += updateTime;

        if (_TimeToAttack >= AttackSpeed)
        {
            if (!_IsAttackOnce)
            {
                _IsAttackOnce = true;
                Attack();
            }
            else if (!_IsShooted && _TimeToAttack >= AttackSpeed + TimeAttackDealDamage)
            {
                _IsShooted = true;
                Fire();
            }
            else if (_TimeToAttack >= AttackSpeed + MaxTimeAttack)
            {
                _IsAttackOnce = false;
                _IsShooted = false;
                _TimeToAttack = 0;
            }
        }
    }

    private void Attack()
    {
        SetAnimation(ATTACK_ANIM, false);
    }
    private void Death()
    {
        SetAnimation(LOSE_ANIM, false);
    }
    /// <summary>
    /// Both skeletons return to setup pose before the new animation on track 0, so bones keyed by
    /// the previous animation don't keep their last pose.
    /// </summary>
    private void SetAnimation(int animIndex, bool isLoop = false)
    {
        string bodyAnimName = BODY_LOSE_ANIM_NAME;
        string footAnimName = FOOT_LOSE_ANIM_NAME;
        if (animIndex == ATTACK_ANIM)
        {
            bodyAnimName = BODY_ATTACK_ANIM_NAME;
            footAnimName = FOOT_ATTACK_ANIM_NAME;
        }
        else if (animIndex == STAND_ANIM)
        {
            bodyAnimName = BODY_STAND_ANIM_NAME;
            footAnimName = FOOT_STAND_ANIM_NAME;
        }

        BodySkeleton.skeleton.SetToSetupPose();
        BodySkeleton.state.SetAnimation(0, bodyAnimName, isLoop);

        FootSkeleton.skeleton.SetToSetupPose();
        FootSkeleton.state.SetAnimation(0, footAnimName, isLoop);
    }
    private IEnumerator SetDelayAnimation(int animIndex, bool isLoop)
    {
        yield return new WaitForSeconds(0.0165f);
        SetAnimation(animIndex, isLoop);
    }
    private void Fire()
    {
        var test = Instantiate<ClientCannonBall>(CannonBallPrefab);
        // Flight time and look depend on the target. A horizontal distance over 1.35 gives a white
        // ball flying 0.4 s. Otherwise the ball is fully transparent (every color channel
        // multiplied by 0) and flies 0.2 s. A target at y >= 1 then overrides the duration to 0.35
        // s and keeps isCenter true.
        var isFarFlying = false;
        var flyDuration = 0f;
        if (Mathf.Abs(BodySkeleton.transform.position.x - _EnemyTarget.GetTransform().position.x) > 1.35f)
        {
            test.C_SpriteRenderer.color = Color.white;
            flyDuration = 0.4f;
            isFarFlying = true;
        }
        else
        {
            Color color;
            color = new Color(0, 0, 0, 1f) * 0;
            test.C_SpriteRenderer.color = color;
            flyDuration = 0.2f;
            isFarFlying = false;
        }
        var isCenter = true;
        if (_EnemyTarget.GetTransform().position.y >= 1)
        {
            flyDuration = 0.35f;
        }
        else
        {
            isCenter = false;
        }


        Vector3 targetAimPoint;
        targetAimPoint = new Vector3();
        // The aim point is randomised inside the target's bounds: x within plus or minus the bound
        // range, y between one and two ranges above. Target (2, 0.5), offset (0, 0.2) and range
        // 0.3 give x in [1.7, 2.3] and y in [1.0, 1.3].
        targetAimPoint.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + Random.Range(-(_EnemyTarget.GetBoundRange()), (_EnemyTarget.GetBoundRange()));
        targetAimPoint.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + Random.Range(_EnemyTarget.GetBoundRange(), (_EnemyTarget.GetBoundRange() * 2f));
        // The target is cast to ClientSoldier; air soldiers are aimed 0.88 higher.
        var clientSoldier = (ClientSoldier)_EnemyTarget;
        if (clientSoldier.SoldierType == SOLDIER_TYPE.AIR)
        {
            targetAimPoint.y += 0.88f;
        }


        GameManagerController.Instance.IFreeGameObjetList.Add(test);
        test.C_Transform.position = Bulleye.position;
        test.Initialize(test.C_Transform.position, targetAimPoint, flyDuration, isFarFlying, isCenter);
        test.Fire();

    }

    /// <summary>
    /// Tints one renderer red, or blue when ClientID is the home client. _FillPhase is tweened from
    /// 0 to 0.5 over 0.2 s and back to 0 over 0.2 s, then the color returns to white. A new flash
    /// only starts when the phase reads 0, so hits during a flash don't stack tweens.
    /// SetPropertyBlock follows every change because the renderer only picks up values applied
    /// through it.
    /// </summary>
    private void InjureAnimation(MaterialPropertyBlock block, MeshRenderer meshRenderer)
    {
        int fillPhase = Shader.PropertyToID("_FillPhase");
        int fillColor = Shader.PropertyToID("_FillColor");
        if (block.GetFloat(fillPhase) == 0.0f)
        {
            Color siuTrang = Color.red;
            if (GameManagerController.Instance.GetIsHome(ClientID))
            {
                siuTrang = Color.blue;
            }
            float animTime = 0.4f;
            float fillPhaseValue = 0.0f;
            float desFillPhaseValue = 0.5f;
            block.SetColor(fillColor, siuTrang);
            meshRenderer.SetPropertyBlock(block);
            DOTween.To(() => fillPhaseValue, value => { block.SetFloat(fillPhase, value); meshRenderer.SetPropertyBlock(block); }, desFillPhaseValue, animTime / 2).SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() =>
            {
                DOTween.To(() => desFillPhaseValue, value => { block.SetFloat(fillPhase, value); meshRenderer.SetPropertyBlock(block); }, 0, animTime / 2).SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() =>
                {
                    block.SetColor(fillColor, Color.white);
                    block.SetFloat(fillPhase, 0);
                    meshRenderer.SetPropertyBlock(block);
                });
            });
        }
    }
}
