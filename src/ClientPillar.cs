/*
 * Holds the shared pillar logic and a small helper for level-up Spine effects. LevelUpSpineEff
 * keeps its skeleton invisible until PlaySpineAnimation and hides it again whenever a track ends.
 * ClientPillar is a battle object ticked through UpdatePillar, which runs the live attack timer or
 * the death update depending on State. Initialize copies a Ser_Pillar into its fields and must run
 * before ticks and before the bound getters read Design_Data. Hp comes from outside through Injure
 * and ImportNetworkData rather than being computed here.
 */
using Spine.Unity;
using System;
using UnityEngine;

public class LevelUpSpineEff
{
    public LevelUpSpineEff(SkeletonAnimation levelUpdateSkeleton)
    {
        LevelUpAnimation = levelUpdateSkeleton;
        LevelUpAnimation.state.End += State_End;
        // Starts hidden with zero alpha; the End handler sets alpha back to 0 after each played
        // animation.
        LevelUpAnimation.skeleton.a = 0;
    }
    public SkeletonAnimation LevelUpAnimation { get; private set; }
    public void PlaySpineAnimation(string name)
    {
        LevelUpAnimation.skeleton.a = 1;
        LevelUpAnimation.skeleton.SetToSetupPose();
        LevelUpAnimation.state.SetAnimation(0, name, false);
    }

    private void State_End(Spine.TrackEntry trackEntry)
    {
        LevelUpAnimation.skeleton.a = 0;
    }
}

public class ClientPillar : PineGameObject, IClientBattleObject
{
    public string ClientID;
    public int KingdomID;
    public int PillarID;
    public bool IsMainPillar;
    public int MaxHp;
    public int AttackPower;
    public float Range;

    public SkeletonAnimation LevelUpEffPrefab;
    public ParticleSystem LevelUpParticlePrefab;
    public Ser_Pillar Design_Data { get; private set; }
    public PILLAR_STATE State { get; private set; }
    protected int _CurrentHp;
    protected float _AttackLimitTime;
    protected float _AttackTime;
    protected IClientBattleObject _EnemyTarget;
    protected Color _color;
    protected int _InjureDame;
    protected bool _InjureIsSoldier;
    protected SOLDIER_CLASS _InjureClassSoldier;


    protected override void Awake()
    {
        base.Awake();

    }
    /// <summary>
    /// With a target set, attacks each time the timer reaches _AttackLimitTime. Initialize sets the
    /// timer to the limit, so the first tick with a target attacks at once, then every 2 s.
    /// </summary>
    protected virtual void UpdatePillarLive(float updateTime)
    {
        if (_EnemyTarget != null)
        {
            _AttackTime += updateTime;
            if (_AttackTime >= _AttackLimitTime)
            {
                _AttackTime = 0;
                Attack(() => {
                    return;
                });
            }
        }
    }
    protected virtual void UpdatePillarDeath(float updateTime)
    {

    }



    protected virtual void Attack(Action callback)
    {
        callback();
    }
    protected virtual void Death(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }
    protected virtual void ShowLevelUpEffect()
    {

    }

    public virtual void Initialize(Ser_Pillar pillarData, int layer)
    {
        _EnemyTarget = null;
        this.Design_Data = pillarData;
        State = PILLAR_STATE.LIVE;
        this.ClientID = pillarData.ClientID;
        this.KingdomID = pillarData.KingdomID;
        this.PillarID = pillarData.PillarID;
        this.Range = pillarData.Range;
        this.AttackPower = pillarData.AttackPower;
        this.MaxHp = pillarData.MaxHp;
        this.IsMainPillar = pillarData.IsMainPillar;
        // Every Initialize restores full hp and a 2 second attack period.
        _CurrentHp = MaxHp;
        _AttackLimitTime = 2f;
        _AttackTime = _AttackLimitTime;
        this.gameObject.layer = layer;
        // Position is taken as local. The flip test then checks the resulting world x against the
        // world flip x and mirrors when their product is positive.
        C_Transform.localPosition = new Vector3(pillarData.PositionX, pillarData.PositionY, pillarData.PositionZ);

        if (C_Transform.position.x * GameManagerController.Instance.GetFlipFromWorld().x > 0)
        {
            C_Transform.SetLocalScaleX(-1);
        }

        _color = Color.white;




    }

    public virtual void UpdatePillar(float updateTime)
    {
        if (State == PILLAR_STATE.LIVE)
        {
            UpdatePillarLive(updateTime);
        }
        else
        {
            UpdatePillarDeath(updateTime);
        }
    }
    public virtual void Injure(int attackPower, int currentHp, int maxHp, SOLDIER_RACE enemyRace, SOLDIER_CLASS enemyClass)
    {
        // Hp is overwritten with the passed value, not reduced by attackPower. Achievement reports
        // are only sent for pillars not owned by the home client, with a kill report when hp is 0
        // or less.
        _CurrentHp = currentHp;
        if (GameManagerController.Instance.GetIsHome(ClientID) == false)
        {
            var enemyData = new CharacterSoldierKind(enemyRace, enemyClass);
            var myData = new CharacterSoldierKind(SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
            AchievementManagerController.Instance.ReportUnitAttackSuccessful(enemyData, myData, IsMainPillar == false, IsMainPillar, attackPower, GameManagerController.Instance.Client_GC.EnemyKingdom.Level);
            if (_CurrentHp <= 0)
            {
                AchievementManagerController.Instance.ReportUnitKillEnemy(enemyData, myData, IsMainPillar == false, IsMainPillar);
            }
        }

    }

    public void Die()
    {
        // State is set before Death, so overrides already see IBattleObjectIsDead as true.
        State = PILLAR_STATE.DEATH;
        Death();
    }
    public void FoundTargetEnemy(IClientBattleObject targetData)
    {
        _EnemyTarget = targetData;
    }
    public void ImportNetworkData(PillarJSONData data)
    {
        State = (PILLAR_STATE)data.State;
        _CurrentHp = data.CurrentHp;
        // Times arrive in hundredths of a second: 250 becomes 2.5 s.
        _AttackLimitTime = (float)data.AttackLimitTime / 100f;
        _AttackTime = (float)data.AttackTime / 100f;

        data.EnemyTargetClientID = string.Empty;
        data.EnemyTargetTeamID = -1;
        data.EnemyTargetSoldierID = -1;
        if (!data.EnemyTargetClientID.Equals(string.Empty))
        {
            _EnemyTarget = GameManagerController.Instance.Client_GC.GetKingdom(data.EnemyTargetClientID).Army[(int)data.EnemyTargetTeamID].
                Soldiers[(int)data.EnemyTargetSoldierID];
        }

    }
    public virtual void Upgrade(int level)
    {
        ShowLevelUpEffect();
    }
    public virtual void RefreshSpinePillar()
    {

    }
    public virtual void GetPillarProperties(ref PILLAR_STATE state, ref int currentHP, ref float attackLimitTime, ref float attackTime)
    {
        // Returns times in seconds, unlike the hundredths that ImportNetworkData reads.
        state = this.State;
        currentHP = this._CurrentHp;
        attackLimitTime = _AttackLimitTime;
        attackTime = _AttackTime;
    }

    public Transform GetTransform()
    {
        return this.C_Transform;
    }

    public void IBattleObjectInjure(int power)
    {

    }

    public bool IBattleObjectIsDead()
    {
        return State == PILLAR_STATE.DEATH;
    }

    public Vector3 GetModelCenterPos()
    {
        return C_Transform.position;
    }

    /// <summary>
    /// The bound getters read Design_Data, so Initialize must have run first.
    /// </summary>
    public Vector3 GetBoundOffset()
    {
        return new Vector3(Design_Data.BoundOffsetX, Design_Data.BoundOffsetY, 0);
    }

    public float GetBoundRange()
    {
        return Design_Data.BoundRange;
    }
}
