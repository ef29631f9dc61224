/*
 * Defines an elf archer. Attack picks ATTACK_3 for targets farther than 1.75 and ATTACK_1
 * otherwise. The DEAL_DAMAGE event fires a team-coloured arrow whose flight time and far flag come
 * from the same distance threshold. SetPlayAnimation is overridden to avoid restarting RUN and to
 * never leave VICTORY. It also cuts between clips without mixing, and outside the tutorial it
 * scales attack and run speed.
 */
using Spine;
using UnityEngine;

public class ClientHuntress : ClientSoldier
{
    [Header("Special")]
    [SerializeField]
    public Transform BulleyesTransform;
    [SerializeField]
    public ClientHuntressArrow ArrowPrefab;


    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.HUNTRESS;
    }

    protected override void State_Event(TrackEntry trackEntry, Spine.Event e)
    {
        base.State_Event(trackEntry, e);

        if (e.data.name.Equals(EVENT_SPINE_ANIMATION_NAME.DEAL_DAMAGE))
        {
            ShotArrow();
        }
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1f),
            Vector3.zero);
    }

    protected override void Attack(System.Action callback = null)
    {
        // ATTACK_1 is the fallback, also used when there is no target or the target has no
        // transform.
        string attackType = SOLDIER_ANIMATION_NAME.ATTACK_1;
        
        if(this._EnemyTarget != null && this._EnemyTarget.GetTransform() != null)
        {
            float dis = (this._EnemyTarget.GetTransform().position - this.C_Transform.position).magnitude;
            if (dis > 1.75f)
            {
                attackType = SOLDIER_ANIMATION_NAME.ATTACK_3;
            }
        }

        this.SetPlayAnimation(attackType);
    }

    protected override void SetDeathAnimation()
    {
        AudioController.Instance.PlaySoldierDieSound(this.Race, this.JobClass);

        // Uses DEATH_2 rather than DEATH, after playing the die sound.
        this.SetPlayAnimation(SOLDIER_ANIMATION_NAME.DEATH_2);
    }

    void ShotArrow()
    {
        if (this._EnemyTarget == null || this._EnemyTarget.GetTransform() == null)
        {
            return;
        }

        ClientHuntressArrow arrow = null;
        if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
        {
            // The pool key is the prefab name plus _BLUE for the home side or _RED otherwise, so
            // both variants must exist in the pool.
            string suffixName = GameManagerController.Instance.GetIsHome(this.ClientID) ? "_BLUE" : "_RED";
            arrow = PoolingSystemHelper.Instance.GetGameObjectFromPool(PineUtil.CreateStrings(this.ArrowPrefab.name, suffixName)).GetComponent<ClientHuntressArrow>();
        }
        else
        {
            arrow = GameObject.Instantiate<ClientHuntressArrow>(this.ArrowPrefab);
        }
        
        GameManagerController.Instance.IFreeGameObjetList.Add(arrow);

        // Flight time: above 1.75 it is 0.35 s, from 0.5 to 1.75 it is 0.25 s, and below 0.5 it is
        // 0.2 s. isFar uses the same threshold that made Attack choose ATTACK_3.
        float dis = (this._EnemyTarget.GetTransform().position - this.C_Transform.position).magnitude;
        bool isFar = dis > 1.75f;
        float moveTime = 0.35f;
        if(!isFar)
        {
            moveTime = 0.25f;
            if(dis < 0.5f)
            {
                moveTime = 0.2f;
            }
        }

        Vector3 target = new Vector3();
        // For castles the scatter is 85% of the bound range on both axes. Walls scatter only in y,
        // and other targets are hit one to two ranges above their offset point.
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

        // The arrow starts at the Bulleyes transform. Unlike the druid's magic, its z values are
        // left as computed, so the target z stays 0.
        arrow.Initialize(this.BulleyesTransform.position, target, moveTime, isFar);

        arrow.Fire();
    }

    public override void SetPlayAnimation(string name, bool isLoop = false)
    {
        Spine.TrackEntry currentTrackEntry = this._SkeletonAnimation.state.GetCurrent(0);
        // Requesting RUN while RUN is already playing returns early, so the running clip is not
        // restarted from its first frame.
        if (name.Equals(SOLDIER_ANIMATION_NAME.RUN) && currentTrackEntry != null && currentTrackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.RUN))
        {
            return;
        }

        // Nếu là trạng thái VICTORY thì không được thay đổi nó
        if (currentTrackEntry != null && currentTrackEntry.animation.name.Equals(SOLDIER_ANIMATION_NAME.VICTORY))
        {
            return;
        }

        Spine.TrackEntry trackEntry = this._SkeletonAnimation.state.SetAnimation(0, name, isLoop);
        // Zero mix makes each change a hard cut.
        trackEntry.MixDuration = 0f;

        // In the tutorial, clips keep the time scale SetAnimation gave them.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            return;
        }

        // Scale theo kiểu của game thì cơ bản là chỉnh theo thông số tốc độ đánh và chạy sẵn của tinh linh rồi
        if (name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_1) || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_2) || name.Equals(SOLDIER_ANIMATION_NAME.ATTACK_3))
        {
            // The scale multiplies the existing entry value. For example, an entry at 1.0 with
            // _AttackTimeScale 1.5 plays at 1.5×.
            trackEntry.TimeScale *= this._AttackTimeScale;
        }
        else if (name.Equals(SOLDIER_ANIMATION_NAME.RUN))
        {
            trackEntry.TimeScale *= this._SpeedScale;
        }
    }
}
