/*
 * Defines an elf ranged soldier that fires a magic projectile on each DEAL_DAMAGE event. The
 * projectile is pooled or instantiated and registered with the game manager. Its flight time is
 * chosen by distance, and it aims at a randomized point on the target. State_Complete handles its
 * own transitions: attack clips fall back to a looping STAND, and a finished death clip destroys
 * the soldier.
 */
using Spine;
using UnityEngine;

public class ClientDruid : ClientSoldier
{
    [Header("Special")]
    [SerializeField]
    public Transform BulleyesTransform;
    [SerializeField]
    public ClientDruidMagic MagicPrefab;

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.DRUID;
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f),
            Vector3.zero);
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShotArrow();
        }
    }

    /// <summary>
    /// The base version is not called. Attack clips go to STAND only when Attack_Speed is above
    /// zero, and other clips cause no transition.
    /// </summary>
    protected override void State_Complete(TrackEntry trackEntry)
    {
        if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
        {
            if (this.Design_Data.Attack_Speed > 0f)
            {
                this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.STAND, true);
            }
        }
        else if (trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || trackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2))
        {
            // The soldier is destroyed only once the death entry reports IsComplete.
            if (trackEntry.IsComplete)
            {
                this.DestroySoldier();
            }
        }
    }

    protected override void Attack(System.Action callback)
    {
        // Always ATTACK_1, whatever the target.
        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.ATTACK_1);
    }

    private void ShotArrow()
    {
        // A lost target or one without a transform means there is nothing to aim at, so no
        // projectile is made.
        if (this._EnemyTarget == null || this._EnemyTarget.GetTransform() == null)
        {
            return;
        }

        ClientDruidMagic magic = null;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            magic = PoolingSystemHelper.Instance.GetGameObjectFromPool(this.MagicPrefab.name).GetComponent<ClientDruidMagic>();
        }
        else
        {
            magic = GameObject.Instantiate<ClientDruidMagic>(this.MagicPrefab);
        }

        GameManagerController.Instance.IFreeGameObjetList.Add(magic);

        // Flight time by distance: 3.0 gives 0.5 s, 1.0 gives 0.2 s, and 0.05 gives 0.1 s. The
        // 1.75 boundary itself still counts as near.
        float dis = (this._EnemyTarget.GetTransform().position - this.C_Transform.position).magnitude;
        bool isFar = dis > 1.75f;
        float moveTime = 0.5f;
        if (!isFar)
        {
            moveTime = 0.2f;
            if (dis < 0.1f)
            {
                moveTime = 0.1f;
            }
        }
        Vector3 bulleyesPosition = this.BulleyesTransform.position;
        // The start z matches the target's -9, so the projectile travels in one depth plane.
        bulleyesPosition.z = -9f;

        Vector3 target = new Vector3();
        // Aim rules: castles scatter by 85% of the bound range on both axes, walls scatter only in
        // y, and other targets land one to two ranges up, plus 0.88 for air.
        if (this._EnemyTarget is ClientCastle)
        {
            float offsetRange = this._EnemyTarget.GetBoundRange() * 0.85f;
            target.x = this._EnemyTarget.GetTransform().position.x + this._EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-offsetRange, offsetRange);
            target.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-offsetRange, offsetRange);
        }
        else if (this._EnemyTarget is ClientWall)
        {
            target.x = this._EnemyTarget.GetTransform().position.x;
            target.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(-this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange());
        }
        else
        {
            target.x = this._EnemyTarget.GetTransform().position.x + this._EnemyTarget.GetBoundOffset().x + UnityEngine.Random.Range(-this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange());
            target.y = this._EnemyTarget.GetTransform().position.y + this._EnemyTarget.GetBoundOffset().y + UnityEngine.Random.Range(this._EnemyTarget.GetBoundRange(), this._EnemyTarget.GetBoundRange() * 2);
            if (((ClientSoldier)this._EnemyTarget).SoldierType == SOLDIER_TYPE.AIR)
            {
                target.y += 0.88f;
            }
        }

        target.z = -9f;
        // Initialize sets the path and the duration, so it must come before Fire.
        magic.Initialize(bulleyesPosition, target, moveTime);

        magic.Fire();
    }
}
