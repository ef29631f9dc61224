/*
 * Runs the main castle on top of the shared pillar logic, tying it to its queen, the kingdom's
 * cannon and several effects. Awake creates the health display, queen and burning effect as
 * children. Initialize, which must follow, sets pillar data, depth, level-up and break effects and
 * the bound box. Injure passes hits on as flashes to castle, queen and cannon, updates the health
 * text and shows fire damage below a design hp percentage. Death plays the break animation, puts
 * the cannon in its death state and hides queen and cannon, while Upgrade rescales current hp to
 * the new maximum.
 */
using DG.Tweening;
using History.Tutorial;
using Spine.Unity;
using UnityEngine;

public class ClientCastle : ClientPillar
{
    public HealthTextDisplay HealthDisplayPrefabs;
    public Vector3 HealthDislayControllerPosition;
    public HealthTextDisplay HealthDisplayController { get; private set; }
    public Vector3[] ExplosionPosArr;
    public GameObject BreakExplosion;
    public GameObject BreakSmoke;

    /// <summary>
    /// Axis-aligned box centred on the castle plus the design bound offsets, with sides twice
    /// BoundRange.
    /// </summary>
    public Bounds BoundBox { get; private set; }

    public ClientQueen QueenPrefab;
    public Vector3 QueenPosition;
    public ClientQueen Queen { get; private set; }

    public CastleLevelUp CastleLevelUp_GC;

    [Header("Pillar Damage Effect")]
    public PillarDamageEffectController PillarDamageEffect;
    public GameObject BreakingPillarDamageEffectPrefab;

    private SkeletonAnimation _SkeletonAnimation;
    private LevelUpSpineEff _LevelUpEff;
    private ParticleSystem _LevelUpParticle;

    private GameObject BreakExplosionEff;
    private GameObject BreakSmokeEff;




    private MaterialPropertyBlock _MaterialPropertyBlock;
    private MeshRenderer _MeshRenderer;
    /// <summary>
    /// Fraction of max hp under which Injure shows the fire damage effect, read from design data in
    /// Initialize.
    /// </summary>
    private float _PercentToDisplayFireDamageEff;
    private ParticleSystem BreakingPillarDamageEffect;
    protected override void Awake()
    {
        base.Awake();

        _SkeletonAnimation = GetComponent<SkeletonAnimation>();
        _SkeletonAnimation.state.End += State_End;

        // Created once in Awake; Initialize only configures these, so it can rely on them
        // existing.
        HealthDisplayController = Instantiate<HealthTextDisplay>(HealthDisplayPrefabs);
        HealthDisplayController.C_Transform.parent = C_Transform;
        HealthDisplayController.C_Transform.localPosition = HealthDislayControllerPosition;


        Queen = Instantiate<ClientQueen>(QueenPrefab);
        Queen.C_Transform.parent = C_Transform;
        Queen.C_Transform.localPosition = QueenPosition;



        _MaterialPropertyBlock = new MaterialPropertyBlock();
        _MeshRenderer = GetComponent<MeshRenderer>();
        _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);


        // Burning particles sit 3 units forward on z and are stopped at once; Death starts them.
        GameObject burningEffect = Instantiate(BreakingPillarDamageEffectPrefab);
        burningEffect.transform.SetParent(C_Transform, false);
        burningEffect.transform.localPosition = new Vector3(0.0f, 0.0f, -3.0f);

        BreakingPillarDamageEffect = burningEffect.GetComponentInChildren<ParticleSystem>();
        BreakingPillarDamageEffect.Stop(true);
    }
    public override void Initialize(Ser_Pillar pillarData, int layer)
    {
        base.Initialize(pillarData, layer);

        SetPlayAnimation(PILLAR_ANIMATION_NAME.STAND, true);

        HealthDisplayController.Initialize(ClientID,PillarID,PillarID, C_Transform, pillarData.MaxHp);

        // Depth follows height: y = 1 gives z = 0.6 and y = -2 gives z = 0.3, so higher castles
        // get a larger z.
        float castleZ = (5f + C_Transform.position.y) / 10f;
        ExtensionHelper.SetPositionZ(C_Transform, castleZ);


        //LEVEL UP PARTICLE
        SkeletonAnimation eff = Instantiate(LevelUpEffPrefab);
        eff.name = "LevelUpEff";
        eff.transform.parent = C_Transform;
        eff.transform.localPosition = Vector3.up * .1f + Vector3.back * .1f;

        _LevelUpEff = new LevelUpSpineEff(eff);

        _LevelUpParticle = Instantiate(LevelUpParticlePrefab);
        _LevelUpParticle.transform.parent = transform;
        _LevelUpParticle.transform.localPosition = Vector3.zero;

        // Break effects keep their world position when parented and are then placed 0.25 above the
        // castle. Smoke sits at z -5.9, just behind the explosion at -6.
        BreakExplosionEff = Instantiate(BreakExplosion);
        BreakExplosionEff.transform.SetParent(C_Transform, true);
        BreakExplosionEff.transform.position = C_Transform.position + Vector3.up * 0.25f;
        ExtensionHelper.SetPositionZ(BreakExplosionEff.transform, -6);
        BreakSmokeEff = Instantiate(BreakSmoke);
        BreakSmokeEff.transform.SetParent(C_Transform, true);
        BreakSmokeEff.transform.position = C_Transform.position + Vector3.up * 0.25f;
        ExtensionHelper.SetPositionZ(BreakSmokeEff.transform, -5.9f);
        Queen.Initialize(ClientID);
        // A castle at (4, 1) with offsets (0, 0.5) and range 0.6 gets a box centred at (4, 1.5),
        // 1.2 wide and 1.2 tall.
        BoundBox = new Bounds(new Vector3(C_Transform.position.x + Design_Data.BoundOffsetX,
            C_Transform.position.y + Design_Data.BoundOffsetY, 0f), new Vector3(Design_Data.BoundRange * 2f, Design_Data.BoundRange * 2f, 0f));

        _PercentToDisplayFireDamageEff = DesignHelper.GetDesignHpPercentCastleDisplayFire();
        CastleDamageEffectInitialize();
    }

    protected override void Death(System.Action callback = null)
    {
        // The base runs the optional callback first. The cannon, found through the kingdom of this
        // ClientID, is put in its death state and made fully transparent, and the queen skeleton
        // is hidden the same way.
        base.Death(callback);
        AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_DESTROY_TOWER, 1f);
        Queen.PlayDeathAnimation();
        GameManagerController.Instance.Client_GC.GetKingdom(ClientID).Cannon.SetDeathState();
        // The health text tweens to 0 against the design MaxHp, not the possibly upgraded MaxHp
        // field.
        HealthDisplayController.UpdateHealthCoreByTween(0, Design_Data.MaxHp, true);
        PlayExplosionBreak();
        PlayExplosionSmoke();
        SetPlayAnimation(PILLAR_ANIMATION_NAME.BREAK, false);

        Queen.QueenSkeleton.skeleton.a = 0.0f;
        GameManagerController.Instance.Client_GC.GetKingdom(ClientID).Cannon.SetOpacity(0.0f);
        StopCastleDamageEffect();
        _SkeletonAnimation.skeleton.SetColor(CUSTOME_COLOR.WallBreak);
        BreakingPillarDamageEffect.Play(true);
    }

    protected override void ShowLevelUpEffect()
    {
        _LevelUpEff.PlaySpineAnimation("light_castle");
        _LevelUpParticle.Play(true);
    }


    public override void Injure(int attackPower, int currentHp, int maxHp, SOLDIER_RACE enemyRace, SOLDIER_CLASS enemyClass)
    {
        base.Injure(attackPower, currentHp, maxHp, enemyRace, enemyClass);

        InjureAnimation();
        HealthDisplayController.UpdateHealthCoreByTween(currentHp, MaxHp, true);

        // With maxHp 1000 and a design percent of 0.3, any hit leaving under 300 hp shows the
        // effect. It is requested again on every such hit.
        if (currentHp < maxHp * _PercentToDisplayFireDamageEff)
        {
            PlayCastleDamageEffect();
        }
    }
    /// <summary>
    /// Replaces the base Upgrade but still calls ShowLevelUpEffect itself.
    /// </summary>
    public override void Upgrade(int level)
    {
        var designCastle = DesignHelper.GetDesignPillarMain(level);
        AttackPower = designCastle.AttackPower;
        Range = designCastle.Range;
        //hp
        var oldMaxHp = MaxHp;
        var newMaxHp = designCastle.MainBaseHP;
        // Keeps the hp ratio: 300 of 1000 is 30 %, so a new max of 1500 gives 450 after rounding.
        var hpPercent = (float)_CurrentHp / (float)oldMaxHp;
        var newCountHp = hpPercent * (float)newMaxHp;
        _CurrentHp = Mathf.RoundToInt(newCountHp);
        MaxHp = designCastle.MainBaseHP;
        ShowLevelUpEffect();
        Queen.PlayWinAnimation(false);
        CastleLevelUp_GC.LevelUpCastle(GameManagerController.Instance.GetIsHome(ClientID), level, GameManagerController.Instance.Field_GC.GetMiniMapID(ClientID), true);
        HealthDisplayController.Upgrade(_CurrentHp);
    }
    public override void UpdatePillar(float updateTime)
    {
        base.UpdatePillar(updateTime);

        HealthDisplayController.UpdateHealthDisplay(updateTime);

    }
    public override void RefreshSpinePillar()
    {
        // Resets the castle spine to level 1 for this client's mini map id without the level-up
        // flag, and refreshes the queen for the same id.
        var miniID = GameManagerController.Instance.Field_GC.GetMiniMapID(ClientID);
        CastleLevelUp_GC.LevelUpCastle(GameManagerController.Instance.GetIsHome(ClientID), 1, miniID, false);
        Queen.RefreshSpineQueen(miniID);
    }


    public void CastleDamageEffectInitialize()
    {
        PillarDamageEffect.Initialize();
    }

    public void PlayCastleDamageEffect()
    {
        PillarDamageEffect.ShowDamageEffect(true, false, true);
    }

    public void StopCastleDamageEffect()
    {
        PillarDamageEffect.StopDamageEffect();
    }

    private void State_End(Spine.TrackEntry trackEntry)
    {

    }
    private void SetPlayAnimation(string animationName, bool isLoop)
    {
        _SkeletonAnimation.skeleton.SetToSetupPose();
        _SkeletonAnimation.state.SetAnimation(0, animationName, isLoop);
    }
    private void PlayExplosionBreak()
    {
        foreach (var ps in BreakExplosionEff.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }
    private void PlayExplosionSmoke()
    {
        foreach (var ps in BreakSmokeEff.GetComponentsInChildren<ParticleSystem>())
        {
            ps.Play();
        }
    }

    //INJURE
    private void InjureAnimation()
    {
        InjureCastleAnimation();
        Queen.PlayInjureAnimation();
        GameManagerController.Instance.Client_GC.GetKingdom(ClientID).Cannon.PlayInjureAnimation();
    }

    /// <summary>
    /// Same two-step fill flash as the cannon's: red, or blue for the home client, _FillPhase from
    /// 0 to 0.5 and back over 0.4 s in total, then white. It is skipped while a flash runs, since
    /// the phase is then above 0.
    /// </summary>
    private void InjureCastleAnimation()
    {
        int fillPhase = Shader.PropertyToID("_FillPhase");
        int fillColor = Shader.PropertyToID("_FillColor");
        if (_MaterialPropertyBlock.GetFloat(fillPhase) == 0.0f)
        {
            Color siuTrang = Color.red;
            if (GameManagerController.Instance.GetIsHome(ClientID))
            {
                siuTrang = Color.blue;
            }
            float animTime = 0.4f;
            float fillPhaseValue = 0.0f;
            float desFillPhaseValue = 0.5f;
            _MaterialPropertyBlock.SetColor(fillColor, siuTrang);
            _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
            DOTween.To(() => fillPhaseValue, value => { _MaterialPropertyBlock.SetFloat(fillPhase, value); _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock); }, desFillPhaseValue, animTime / 2).SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() =>
            {
                DOTween.To(() => desFillPhaseValue, value => { _MaterialPropertyBlock.SetFloat(fillPhase, value); _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock); }, 0, animTime / 2).SetAutoKill(true).SetEase(Ease.Linear).OnComplete(() =>
                {
                    _MaterialPropertyBlock.SetColor(fillColor, Color.white);
                    _MaterialPropertyBlock.SetFloat(fillPhase, 0);
                    _MeshRenderer.SetPropertyBlock(_MaterialPropertyBlock);
                });
            });
        }
    }
}
