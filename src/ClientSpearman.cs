/*
 * Drives an orc spearman that throws axe projectiles at its current target, using either a normal
 * attack loop or a berserk loop started by the skill. HandleUpdateAttack runs one loop per update
 * unless the cooldown flag is set. Each loop starts an attack animation once. The Spine
 * deal-damage events from that animation then call Shoot while a shared chain counter is below the
 * per-soldier maximum. Server callbacks, StartSkill, EndSkill, SetAttackState and ResetChainsShot
 * set or clear the flags and timers that allow the next attack.
 */
using System;
using UnityEngine;
using Spine;

public class ClientSpearman : ClientSoldier {
    public ClientThrowerAxeWindCutter AxeWindCutterPrefab;
    public Transform Bulleyes;

    /// <summary>
    /// Name of a second Spine damage event; its throw has a flight time stretched by 1.25.
    /// </summary>
    private const string DEAL_DAMAGE_EXTRA_TIME = "deal_damage_2";
    
    /// <summary>
    /// Cap from the soldier data on throws per chain; _NumberChainShoots counts damage events
    /// against it.
    /// </summary>
    private int _NumberChainShootsMax;
    private int _NumberChainShoots;   

    private bool _IsInBerserkState;
    private float _TimeToAttackInBerserk;
    private bool _IsAttackOnceInBerserk;

    /// <summary>
    /// Set by EndSkill; while true HandleUpdateAttack does nothing until ResetChainsShot clears it.
    /// </summary>
    private bool _IsCooldownSkill;

    protected override void Awake() {
        base.Awake();
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer) {
        base.Initialize(soldierData, teamController, layer);
        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.SPEARMAN;
        _NumberChainShootsMax = soldierData.NumberShoots;
        _NumberChainShoots = 0;

        _IsInBerserkState = false;
        _TimeToAttackInBerserk = 0;
        _IsAttackOnceInBerserk = false;

        _IsCooldownSkill = false;
    }

    protected override void HandleUpdateAttack(float updateTime) {
        if (!_IsCooldownSkill) {
            if (!_IsInBerserkState) {
                UpdateSoldierAttack(updateTime);
            } else {
                UpdateBerserkState(updateTime);
            }
        }
    }

    /// <summary>
    /// The timer grows by updateTime times _AttackTimeScale, so a scale of 2 reaches _AttackSpeed
    /// twice as fast. _IsAttackOnce then lets only one ATTACK_1 start until it is cleared, for
    /// example by ResetChainsShot.
    /// </summary>
    protected override void UpdateSoldierAttack(float updateTime) {
        _TimeToAttack += updateTime * _AttackTimeScale;
        if (_TimeToAttack >= _AttackSpeed) {
            if (!_IsAttackOnce) {
                _IsAttackOnce = true;
                Attack();
            } 
        }
    }

    /// <summary>
    /// The zero threshold starts the berserk attack as soon as the timer is not negative, provided
    /// the counter has not passed the cap. OnServerSoldierDoneAttack, StartSkill and SetAttackState
    /// re-arm it.
    /// </summary>
    private void UpdateBerserkState(float updateTime) {
        if (_NumberChainShoots <= _NumberChainShootsMax) {
            _TimeToAttackInBerserk += updateTime * _AttackTimeScale;
            if (_TimeToAttackInBerserk >= 0) {
                if (!_IsAttackOnceInBerserk) {
                    _IsAttackOnceInBerserk = true;
                    AttackInBerserkState();
                }
            }
        }
    }

    protected override void ShowUpgradeEffect() {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f), Vector3.zero);
    }

    protected override void Attack(Action callback = null) {
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1);
    }

    private void AttackInBerserkState(Action callback = null) {
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_2);
    }

    /// <summary>
    /// Every matching event advances the counter, but only events while it is below the cap throw.
    /// With a cap of 3, the first three events throw and a fourth only raises the counter to 4.
    /// </summary>
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e) {
        base.State_Event(trackEntry, e);

        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE)) {
            if (_NumberChainShoots < _NumberChainShootsMax) {
                Shoot();
            } 
            _NumberChainShoots += 1;
        } else if (e.data.name.Equals(DEAL_DAMAGE_EXTRA_TIME)) {
            if (_NumberChainShoots < _NumberChainShootsMax) {
                Shoot(false, 1.25f);
            } 
            _NumberChainShoots += 1;
        }
    }

    protected override void State_Complete(TrackEntry trackEntry) {
        if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || trackEntry.animation.name.Equals(
            SOLDIER_ANIMATION_NAME.DEATH_2)) {
            // Unity's overloaded comparison makes an already destroyed object compare equal to
            // null here.
            if (this != null) {
                DestroySoldier();
            }
        }
    }

    protected override void State_End(TrackEntry trackEntry) {
    }

    /// <summary>
    /// Returns without spawning when there is no live target. Flight time follows distance: 1 or
    /// more gives a high arc of 0.4s; below 1 gives 0.25s; below 0.4 gives 0.05s with the sprite
    /// hidden. The result is then multiplied by durationScale, so at distance 0.7 the extra event
    /// gives 0.25 × 1.25 = 0.3125s.
    /// </summary>
    private void Shoot(bool isStraight = false, float durationScale = 1f) {
        if (_EnemyTarget == null || _EnemyTarget.GetTransform() == null) {
            return;
        }

        ClientThrowerAxeWindCutter axeWindCutter = null;

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            axeWindCutter = PoolingSystemHelper.Instance.GetGameObjectFromPool(AxeWindCutterPrefab.name).GetComponent<ClientThrowerAxeWindCutter>();
		}
        else
        {
            axeWindCutter = Instantiate(AxeWindCutterPrefab);
		}

        GameManagerController.Instance.IFreeGameObjetList.Add(axeWindCutter);
        float distance = (_EnemyTarget.GetTransform().position - C_Transform.position).magnitude;
        bool isHighArea = distance >= 1f; 
        float duration = 0.4f;
        if (!isHighArea) {
            duration = 0.25f;
            // Vị trí sau khi di chuyển vẫn k thể bắn
            if (distance < 0.4f) {
                duration = 0.05f;
                axeWindCutter.HideArrowSprite();
            }
        }
        duration *= durationScale;


        Vector3 startPos = Bulleyes.position;

        Vector3 targetPos = _EnemyTarget.GetTransform().position;
        // The aim point is randomized inside the target's bounds. Castles use 85% of the bound
        // range on both axes. Walls vary only vertically, at the wall's x. Other targets vary
        // horizontally, and vertically between one and two ranges above the bound offset.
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
            // Any target that is neither castle nor wall is cast to ClientSoldier here; air
            // soldiers get 0.88 added to the aim height.
            if (((ClientSoldier) _EnemyTarget).SoldierType == SOLDIER_TYPE.AIR) {
                targetPos.y += 0.88f;
            }
        }

        // A negative world x scale, meaning a mirrored soldier, is passed to the projectile as -1;
        // otherwise 1 is passed.
        int playerID = 1;
        if (C_Transform.lossyScale.x < 0) { playerID = -1; }

        axeWindCutter.Initialize(startPos, targetPos, duration, isHighArea, playerID, isStraight);
        axeWindCutter.Fire();
    }

    /// <summary>
    /// Also clears the cooldown flag, so the normal attack loop can run again.
    /// </summary>
    public void ResetChainsShot() {
        _NumberChainShoots = 0;
        _TimeToAttack = 0;
        _IsAttackOnce = false;
        _IsCooldownSkill = false;
    }

    /// <summary>
    /// Re-arms the berserk attack and turns to face a target that is still valid.
    /// </summary>
    public override void OnServerSoldierDoneAttack() {
        base.OnServerSoldierDoneAttack();

        _IsAttackOnceInBerserk = false;
        _TimeToAttackInBerserk = 0;

        if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null) {
            Vector3 offset = _EnemyTarget.GetTransform().position - C_Transform.position;
            ExtensionHelper.FlipFollowClientDirection(C_Transform, offset.x, 
                GameManagerController.Instance.GetFlipFromWorld());
        } 
    }

    public override void StartSkill(Vector3 position) {
        base.StartSkill(position);
        _IsInBerserkState = true;
        _TimeToAttackInBerserk = 0;
        _IsAttackOnceInBerserk = false;
    }

    /// <summary>
    /// Leaving berserk sets the cooldown flag, which halts both attack loops until ResetChainsShot.
    /// </summary>
    public override void EndSkill(Vector3 position) {
        _IsInBerserkState = false;
        _IsCooldownSkill = true;
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
    }

    public override void SetOnLoseTarget() {
        _EnemyTarget = null;
    }

    public override void SetFindState() {
        base.SetFindState();             
    }

    public override void SetAttackState(IClientBattleObject target, Vector3 soldierPosition) {
        base.SetAttackState(target, soldierPosition);
        if (_IsInBerserkState) {
            _TimeToAttackInBerserk = 0;
            _IsAttackOnceInBerserk = false;
        }
    }
}
