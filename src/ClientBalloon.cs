/*
 * Defines a human air soldier that bombs its target from above. Animation requests are remapped
 * because its skeleton has fewer clips: attacks play ATTACK_1, death plays "anim_defeat", and
 * running shows STAND. The DEAL_DAMAGE event drops a bomb that falls straight down from Bulleyes
 * to the target's height. On death the skeleton is hidden and a child explosion plays. The soldier
 * is destroyed when "anim_defeat" ends.
 */
using Spine;
using UnityEngine;

public class ClientBalloon : ClientSoldier
{
    [Header("Special")]
    [SerializeField]
    public ClientBalloonBomb BombPrefab;
    public GameObject DeathExplosionPrefab;
    public Transform Bulleyes;

    private bool _IsShooted = false;
    GameObject _DeathExplosion;

    protected override void Awake()
    {
        base.Awake();

        // Init death explosion
        this._DeathExplosion = GameObject.Instantiate<GameObject>(this.DeathExplosionPrefab);
        this._DeathExplosion.transform.parent = transform;
    }

    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.HUMAN;
        this.JobClass = SOLDIER_CLASS.BALLOON;
        this._IsShooted = false;

        // Re-applied on every Initialize; the y of 1.2 matches the height used by
        // GetAttackModelCenterPos.
        this._DeathExplosion.transform.localPosition = new Vector3(0.1f, 1.2f, 0f);
    }

    public override void SetZLayerForSoldier()
    {
        base.SetZLayerForSoldier();

        this.C_Transform.SetPositionZ(this.C_Transform.position.z + PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET);
    }

    // Trick: Dùng anim khác để chuyển đổi
    public override void SetPlayAnimation(string name, bool isLoop = false)
    {
        // Mapping examples: ATTACK_3 becomes ATTACK_1, DEATH_2 becomes "anim_defeat", and RUN
        // becomes STAND. Any other name passes through unchanged.
        string newName = name;
        if (name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
        {
            newName = SOLDIER_ANIMATION_NAME.ATTACK_1;
        }
        else if (name.Equals(SOLDIER_ANIMATION_NAME.DEATH) || name.Equals(SOLDIER_ANIMATION_NAME.DEATH_2))
        {
            newName = "anim_defeat";
        }
        else if (name.Equals(SOLDIER_ANIMATION_NAME.RUN))
        {
            newName = SOLDIER_ANIMATION_NAME.STAND;
        }

        base.SetPlayAnimation(newName, isLoop);
    }

    protected override Vector3 GetAttackModelCenterPos()
    {
        Vector3 center = this.C_Transform.position;
        // Attack center sits 1.2 units above the transform, where the balloon body is rather than
        // its feet.
        center.y += 1.2f;
        return center;
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(PineUtil.VECTOR_3_ONE * 0.5f,
            new Vector3(0f, 0.8f, 0f));
    }

    protected override void State_End(TrackEntry trackEntry)
    {
        base.State_End(trackEntry);

        // The null check uses Unity's overloaded equality, so a soldier already destroyed is
        // skipped. Only the end of the defeat clip triggers destruction.
        if (trackEntry.animation.name.Equals("anim_defeat") && this != null)
        {
            this.DestroySoldier();
        }
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        if (e.Data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            this.DropBomb();
        }
    }

    protected override void OnDeath(System.Action callback = null)
    {
        base.OnDeath(callback);

        // Alpha 0 hides the skeleton, leaving only the explosion visible during the defeat clip.
        this._SkeletonAnimation.skeleton.a = 0f;

        // Walks only the direct children of the explosion object, and each one is expected to
        // carry a ParticleSystem.
        for (int i = 0; i < this._DeathExplosion.transform.childCount; i++)
        {
            ParticleSystem particle = this._DeathExplosion.transform.GetChild(i).GetComponent<ParticleSystem>();
            particle.Play(true);
        }
    }

    void DropBomb()
    {
        if (this._EnemyTarget == null)
        {
            return;
        }
        ClientBalloonBomb bomb = null;

        if(GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            bomb = PoolingSystemHelper.Instance.GetGameObjectFromPool(this.BombPrefab.name).GetComponent<ClientBalloonBomb>();
        }
        else
        {
            bomb = GameObject.Instantiate<ClientBalloonBomb>(this.BombPrefab);
        }
        
        // The bomb is added to IFreeGameObjetList before it is initialized and fired.
        GameManagerController.Instance.IFreeGameObjetList.Add(bomb);

        float moveTime = 0.5f;
        Vector3 bulleyesPosition = this.Bulleyes.position;
        // Target keeps x at Bulleyes, takes the enemy's y, and sits one unit below the enemy's z.
        // The bomb therefore falls vertically over 0.5 seconds.
        Vector3 target = this.C_Transform.position;

        target.x = bulleyesPosition.x;
        target.y = this._EnemyTarget.GetTransform().position.y;
        target.z = this._EnemyTarget.GetTransform().position.z - 1f;

        bomb.Initialize(bulleyesPosition, target, moveTime);

        bomb.Fire();
    }
}
