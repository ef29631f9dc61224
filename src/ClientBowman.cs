/*
 * Ranged bowman that picks its attack pose from the target's height and fires an arrow when the
 * Spine deal-damage event arrives. State_Event hands that event to ShotArrow, which computes a
 * randomized aim point inside the target's bounds and then takes an arrow from the pool or makes a
 * new one. The text health display is stored in _HealTextDisplayController by
 * InitializeHealthDisplay. Injure, UpdateHealthCoreByTween and UpgradeHpText all use that field,
 * so InitializeHealthDisplay must run before them. SetFindState and SetMarchingState both play the
 * looping stand animation.
 */
using Spine;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class ClientBowman : ClientSoldier
{
    #region Behaviour Methods
    private HealthTextDisplay _HealTextDisplayController;

    #endregion

    #region Behaviours

    protected override void OnDeath(Action callback = null)
    {
        // Setting the skeleton's alpha to zero hides the bowman at once, before the base death
        // handling runs.
        this._SkeletonAnimation.skeleton.A = 0;
        base.OnDeath(callback);
    }
    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1.0f), Vector3.zero);
    }


    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShotArrow();
        }
    }
    protected override void Attack(System.Action callback = null)
    {
        string attackAnim = SOLDIER_ANIMATION_NAME.ATTACK_1;
        if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null)
        {
            // Air targets always get ATTACK_2, whatever the height difference.
            if (((ClientSoldier)_EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                attackAnim = SOLDIER_ANIMATION_NAME.ATTACK_2;
            }
            else
            {
                // A positive subY means the bowman stands higher than the target. For example,
                // bowman y 1.0 and target y 0.5 give subY 0.5 > 0.2, so ATTACK_3 plays. A target
                // at y 1.1 gives |−0.1| ≤ 0.2, which keeps ATTACK_1.
                float subY = C_Transform.position.y - _EnemyTarget.GetTransform().position.y;
                if (Math.Abs(subY) > 0.2f)
                {
                    attackAnim = subY > 0 ? SOLDIER_ANIMATION_NAME.ATTACK_3 : SOLDIER_ANIMATION_NAME.ATTACK_1;
                }
            }
        }
        SetPlayAnimation(attackAnim, false);
    }

    protected override void InitializeHealthDisplay()
    {
        _HealTextDisplayController = HealthDisplayController as HealthTextDisplay;
        this._HealTextDisplayController.Initialize(ClientID, TeamID, SoldierID, C_Transform, Design_Data.Hp);
    }
    protected override void UpdateHealthCoreByTween(int currentHP, int maxHP, bool isDisplay)
    {
        _HealTextDisplayController.UpdateHealthCoreByTween(currentHP, maxHP, isDisplay);
    }
    private void ShotArrow()
    {
        if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null)
        {
            // The arrow leaves from BoundRange units above the soldier's position.
            Vector3 startPosition = C_Transform.position + Vector3.up * this.Design_Data.BoundRange;//Around by spine skeleton
            Vector3 targetPosition = _EnemyTarget.GetTransform().position;
            // The x coordinate lands within ±BoundRange of the target's offset centre. The y
            // coordinate is drawn from BoundRange to twice BoundRange above it, so arrows strike
            // the upper part. For example, target y 0, offset 0 and range 0.2 give y in [0.2,
            // 0.4).
            targetPosition.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + Random.Range(_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange() * 2);

            if (((ClientSoldier)_EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                // Air units are aimed 0.88 higher on top of the upper band.
                targetPosition.y += 0.88f;
            }
            ClientArrow arrow = null;
            if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
                arrow = PoolingSystemHelper.Instance.GetGameObjectFromPool("Arrow").GetComponent<ClientArrow>();
            else
                arrow = Instantiate(Resources.Load<ClientArrow>("Prefabs/Miscs/Arrow"));

            GameManagerController.Instance.IFreeGameObjetList.Add(arrow);


            arrow.Initialize(startPosition, targetPosition, 0.15f);
            arrow.Fire();
        }
    }

    #endregion
    #region Logic Methods
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.NONE;
        JobClass = SOLDIER_CLASS.BOW_MAN;
    }

    public override void UpdateSoldier(float updateTime)
    {
        base.UpdateSoldier(updateTime);

        // Below y 0.2, the bowman's z is set to a predefined depth after each base update.
        if (C_Transform.position.y < 0.2f)
        {
            C_Transform.SetPositionZ(PRE_DEFINE_POSITION.BOW_MAN_DOWN_POS_Z);
        }
    }


    public override void SetFindState()
    {
        State = SOLDIER_STATE.FIND;
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
        // localScale.x divided by its absolute value gives ±1, the current facing. The scale is
        // then reset to unit size while keeping that sign.
        var previouslyFlipped = C_Transform.localScale.x / Mathf.Abs(C_Transform.localScale.x);
        C_Transform.localScale = new Vector3(1.0f * previouslyFlipped, 1.0f, 1.0f);
    }
    public override void SetMarchingState()
    {
        State = SOLDIER_STATE.MARCHING;
        SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
    }
    public override void SetAttackState(IClientBattleObject target, Vector3 soldierPosition)
    {
        _EnemyTarget = target;
        State = SOLDIER_STATE.ATTACK;

        // This override does not call the base setter. It stores the target, flips by the sign of
        // the x difference, zeroes _DirectionToTarget and ignores soldierPosition.
        var direction = _EnemyTarget.GetTransform().position - C_Transform.position;
        ExtensionHelper.FlipFollowClientDirection(C_Transform, direction.x, GameManagerController.Instance.GetFlipFromWorld());
        _DirectionToTarget = Vector3.zero;
    }

    /// <summary>
    /// Plays the hurt animation first, then tweens the text display to the new values.
    /// </summary>
    public void Injure(int currentHp, int maxHp, bool isDisplay)
    {
        InjureAnimation();
        UpdateHealthCoreByTween(currentHp, maxHp, isDisplay);
    }

    public void UpgradeHpText(int newCurrentHp)
    {
        this._HealTextDisplayController.Upgrade(newCurrentHp);
    }
    #endregion

}
