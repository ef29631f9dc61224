/*
 * Orc horde soldier that throws a harpoon. UpdateSoldierAttack replaces the base attack update: it
 * accumulates scaled time, triggers Attack once, and turns to face the target every frame. The
 * attack animation's deal-damage Spine event calls Shoot. Shoot picks a flight time from the
 * distance, aims at a random point suited to the kind of target, and fires a pooled or new
 * harpoon.
 */
using UnityEngine;
using System;
using Spine;
using Random = UnityEngine.Random;

public class ClientHorde : ClientSoldier
{
    #region Behaviour Methods
    public ClientSpearmanHarpoon HarpoonPrefab;
    #endregion

    #region Behaviours

    protected override void Awake()
    {
        base.Awake();
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.HORDE;

    }

    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1.0f), Vector3.zero);
    }

    protected override void Attack(System.Action callback = null)
    {
        string attackAnim = SOLDIER_ANIMATION_NAME.ATTACK_2;
        this.SetPlayAnimation(attackAnim, false);
    }
    protected override void UpdateSoldierAttack(float updateTime)
    {
        // For example, with _AttackTimeScale 1 and _AttackSpeed 1.2, Attack runs on the first
        // update where the total reaches 1.2. _IsAttackOnce then blocks repeat calls, and nothing
        // in this class clears it or _TimeToAttack.
        _TimeToAttack += updateTime * _AttackTimeScale;
        if (_TimeToAttack >= _AttackSpeed && !_IsAttackOnce)
        {
            _IsAttackOnce = true;
            Attack();
        }
        // Facing keeps updating after the attack fires, so the soldier keeps turning toward a
        // moving target.
        if (_EnemyTarget != null && _EnemyTarget.GetTransform() != null)
        {
            var direction = _EnemyTarget.GetTransform().position - C_Transform.position;
            ExtensionHelper.FlipFollowClientDirection(C_Transform, direction.x, GameManagerController.Instance.GetFlipFromWorld());
        }


    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            Shoot();
        }
    }
    private void Shoot()
    {
        // When the target is lost, no harpoon is taken from the pool.
        if (_EnemyTarget == null || _EnemyTarget.GetTransform() == null)
            return;
        ClientSpearmanHarpoon harpoon = null;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
            harpoon = PoolingSystemHelper.Instance.GetGameObjectFromPool(this.HarpoonPrefab.name).GetComponent<ClientSpearmanHarpoon>();
        else
            harpoon = Instantiate(this.HarpoonPrefab);

        GameManagerController.Instance.IFreeGameObjetList.Add(harpoon);
        float distance = (_EnemyTarget.GetTransform().position - C_Transform.position).magnitude;

        // At a distance of 1.0 or more the harpoon is a long shot with a 0.3 s flight. Below 1.0
        // the flight is 0.2 s, and below 0.4 it is 0.05 s with the sprite hidden. For example, a
        // distance of 0.3 gives 0.05 s and a hidden sprite.
        bool isLongDistance = distance >= 1.0f;

        float fireTime = isLongDistance ? 0.3f : 0.2f;

        if (!isLongDistance)
        {
            fireTime = 0.2f;
            if (distance < 0.4f)
            {
                fireTime = 0.05f;
                harpoon.HideArrowSprite();
            }
        }

        Vector3 startPosition = C_Transform.position;
        startPosition.y += 0.3f;

        Vector3 targetPosition;
        targetPosition = new Vector3();

        // Castles are hit within 85% of their bound range on both axes. Walls are hit at their own
        // x, with y spread over ±range. Any other target is treated as a soldier and aimed in the
        // upper band, 0.88 higher still for air units.
        if (this._EnemyTarget is ClientCastle)
        {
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

        // isLongDistance is passed on as the fourth argument to the harpoon.
        harpoon.Initialize(startPosition, targetPosition, fireTime, isLongDistance);
        harpoon.Fire();
    }
    #endregion
}
