/*
 * Human priest that attacks with a magic ball. Attack plays ATTACK_1, whose deal-damage Spine
 * event calls ShotArrow. ShotArrow takes a ball from the pool or makes a new one, starts it at the
 * Bulleye transform and aims at a random point suited to the kind of target. It then picks a
 * flight time from the distance and passes the design area radius to the ball. Both ends are
 * placed at z -9, so the ball travels at a fixed depth.
 */
using System;
using UnityEngine;
using Spine;
using Random = UnityEngine.Random;

public class ClientPriest : ClientSoldier
{
    #region Behaviour Methods

    public ClientPriestAttackEff MagicBallEffectPrefab;
    public Transform Bulleye;
    #endregion

    #region Behaviours

    protected override void Awake()
    {
        base.Awake();
    }
    protected override void Attack(System.Action callback = null)
    {

        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1, false);

    }
    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1.0f), Vector3.zero);
    }


    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShotArrow();
        }
    }

    private void ShotArrow()
    {
        // This returns when the target is lost or its transform is gone.
        if (_EnemyTarget == null || _EnemyTarget.GetTransform() == null)
            return;
        ClientPriestAttackEff arrow = null;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
            arrow = PoolingSystemHelper.Instance.GetGameObjectFromPool(this.MagicBallEffectPrefab.name).GetComponent<ClientPriestAttackEff>();
        else
            arrow = Instantiate(this.MagicBallEffectPrefab);
        GameManagerController.Instance.IFreeGameObjetList.Add(arrow);

        // Bulleye must be assigned, because the ball starts there rather than at the soldier's own
        // position.
        Vector3 startPosition = this.Bulleye.position;
        startPosition.z = -9.0f;

        Vector3 targetPosition;
        targetPosition = new Vector3();

        if (this._EnemyTarget is ClientCastle)
        {
            // For example, a bound range of 0.4 gives a spread of ±0.34 on both axes around the
            // castle's offset centre.
            float value = _EnemyTarget.GetBoundRange() * 0.85f;
            targetPosition.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + Random.Range(-value, value);
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + Random.Range(-value, value);
        }
        else if (this._EnemyTarget is ClientWall)
        {
            targetPosition.x = _EnemyTarget.GetTransform().position.x;
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
        }

        else
        {
            targetPosition.x = _EnemyTarget.GetTransform().position.x + _EnemyTarget.GetBoundOffset().x + Random.Range(-_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange());
            targetPosition.y = _EnemyTarget.GetTransform().position.y + _EnemyTarget.GetBoundOffset().y + Random.Range(_EnemyTarget.GetBoundRange(), _EnemyTarget.GetBoundRange() * 2);

            if (((ClientSoldier)_EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                targetPosition.y += 0.88f;
            }
        }
        targetPosition.z = -9.0f;

        // Distance is measured from the soldier, not from Bulleye. Above 1.0 the flight takes 0.25
        // s, up to 1.0 it takes 0.2 s, and below 0.25 it takes 0.125 s. A distance of exactly 1.0
        // is not long, so it gives 0.2 s.
        float distance = (_EnemyTarget.GetTransform().position - C_Transform.position).magnitude;

        bool isLongDistance = distance > 1.0f;

        float fireTime = isLongDistance ? 0.25f : 0.2f;

        if (!isLongDistance)
        {
            fireTime = 0.2f;
            if (distance < 0.25f)
            {
                fireTime = 0.125f;
            }
        }
        // The design data's area attack radius is handed to the ball as its fourth argument.
        arrow.Initialize(startPosition, targetPosition, fireTime, Design_Data.Area_Attack_Radius);
        arrow.Fire();
    }
    public override void SetOnLoseTarget()
    {
        // The direction is cleared before the base handling for a lost target runs.
        this._DirectionToTarget = Vector3.zero;
        base.SetOnLoseTarget();
    }
    #endregion
    #region Logic Methods
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.PRIEST;
    }
    #endregion

}
