/*
 * Orc shaman that casts a magic effect. Attack plays ATTACK_2, whose deal-damage event calls
 * ShotArrow, which builds a pooled or new effect at BulleyesTransform and aims it like the other
 * ranged units. The effect fires with a flight time taken from the distance and 0.35 as its fourth
 * argument. State_Complete replaces the base handler, and SetMarchingState restores full opacity
 * and unit scale without starting any animation.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Spine;

public class ClientShaman : ClientSoldier
{
    #region Behaviour Methods

    public Transform BulleyesTransform;
    public ClientShamanAttackEff MagicPrefab;

    #endregion

    #region Behaviours

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.ORC;
        JobClass = SOLDIER_CLASS.SHAMAN;
    }

    public override void SetMarchingState()
    {
        // Alpha below 1 is raised back to full opacity before marching.
        if (_SkeletonAnimation.skeleton.a < 1.0f)
        {
            _SkeletonAnimation.skeleton.a = 1.0f;
        }
        if (Math.Abs(this.C_Transform.localScale.x) != 1.0f)
        {
            Vector3 newScale = Vector3.one;
            // The facing sign is kept. For example, localScale.x −1.3 gives 1.3 / −1.3 = −1, so
            // the new scale is (−1, 1, 1).
            newScale.x *= Math.Abs(this.C_Transform.localScale.x) / this.C_Transform.localScale.x;
            this.C_Transform.localScale = newScale;
        }
        // Neither the base setter nor any animation call runs here; only the state changes.
        base.State = SOLDIER_STATE.MARCHING;

    }
    protected override void Attack(System.Action callback = null)
    {
        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_2, false);
    }
    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);
        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShotArrow();
        }
    }
    protected override void State_Complete(TrackEntry trackEntry)
    {
        // The base handler is not called. Only the three attack animations and the two death
        // animations are handled, and a finished death animation destroys the soldier.
        if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
        {
            // With zero or negative attack speed, the finished attack pose is left in place
            // instead of returning to the looping stand animation.
            if (Design_Data.Attack_Speed > 0)
            {
                if (trackEntry.IsComplete)
                {
                    SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
                }
            }
        }
        else if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2))
        {
            DestroySoldier();
        }
    }
    private void ShotArrow()
    {
        if (_EnemyTarget == null || _EnemyTarget.GetTransform() == null)
            return;
        ClientShamanAttackEff shamanAttackEff = null;

        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
            shamanAttackEff = PoolingSystemHelper.Instance.GetGameObjectFromPool(this.MagicPrefab.name).GetComponent<ClientShamanAttackEff>();
        else
            shamanAttackEff = Instantiate(this.MagicPrefab);

        GameManagerController.Instance.IFreeGameObjetList.Add(shamanAttackEff);

        float distance = (_EnemyTarget.GetTransform().position - C_Transform.position).magnitude;

        // Above 1.75 the flight takes 0.5 s, otherwise 0.2 s, and below 0.1 it takes 0.1 s. For
        // example, 2.0 gives 0.5 s, while exactly 1.75 gives 0.2 s.
        bool isLongDistance = distance > 1.75f;

        float fireTime = isLongDistance ? 0.5f : 0.2f;

        if (!isLongDistance)
        {
            fireTime = 0.2f;
            if (distance < 0.1f)
            {
                fireTime = 0.1f;
            }
        }

        Vector3 startPosition = this.BulleyesTransform.position;
        startPosition.z = -9.0f;

        Vector3 targetPosition;
        targetPosition = new Vector3();

        // Castles are hit within 85% of their bound range on both axes, and walls at their own x
        // with y spread over ±range. Any other target is aimed in the soldier upper band, 0.88
        // higher for air units.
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
        // Start and target share z −9, so the effect travels at a fixed depth.
        targetPosition.z = -9.0f;

        shamanAttackEff.Initialize(startPosition, targetPosition, fireTime, 0.35f);
        shamanAttackEff.Fire();
    }

    #endregion

}
