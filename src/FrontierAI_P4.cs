/*
 * Runs a computer-controlled side in a two-kingdom battle. On each tick it picks a behaviour
 * state, chooses one equipped soldier kind to deploy, and deploys it at a computed field position
 * once stamina and a short spawn delay allow. AwakeInitialize builds the roster and its deploy
 * designs, and Initialize finds the opposing kingdom and rolls an opening case. UpdateAI then
 * calls HandleState, runs a per-state handler that fills _SelectedIndex, and lets
 * HandleSpawnSoldier spend that selection and reset it to -1. Positions start from design anchors
 * or the forward-most allowed point and are clamped against field, fence and castle bounds; the
 * code treats smaller x as further toward the enemy.
 */
using UnityEngine;
using System.Collections.Generic;
using PeltaTro;

public partial class FrontierAI_P4 : FrontierAI
{
    /// <summary>
    /// Behaviour states kept in _State. UpdateAI gives ATTACK, DEFEND, RUSH_ATTACK, WAIT_UPGRADE
    /// and BEGINNING their own handlers, and any other value, INIT included, falls to the counter
    /// handler.
    /// </summary>
    public enum AI_STATE
    {
        INIT,
        WAIT_UPGRADE,
        ATTACK,
        DEFEND,
        RUSH_ATTACK,
        RUSH_DEFEND,
        BEGINNING,
    }

    /// <summary>
    /// Energy-versus-HP categories cached in _Situation. Design percentages are re-rolled only when
    /// the category changes, and setting BEGINNING forces a fresh roll on the next evaluation.
    /// </summary>
    public enum AI_STATE_SITUATION
    {
        BEGINNING,
        STA_GREATER_HP_LESSER,
        STA_LESSER_HP_LESSER,
        STA_GREATER_HP_GREATER,
        STA_LESSER_HP_GREATER,
    }

    /// <summary>
    /// Anchor kinds for a deploy design; GetDeployPositionRelativeDesign turns each one into a
    /// field position, or reports that no anchor exists.
    /// </summary>
    public enum AI_DEPLOY_PLACE
    {
        GROUP_OF_MELEE,
        GROUP_OF_RANGE,
        THE_WALL,
        TANKER,
        FARTHEST_UNIT_WHICH_ATK_TOWER,
        ATK_UNIT,
        ATK_MELEE_UNIT,
    }

    /// <summary>
    /// Offset applied around an anchor. GetDetailAIDesignPositionForATK tries them in the order
    /// NEAR, SIDE, FRONT, BEHIND rather than in declaration order.
    /// </summary>
    public enum AI_POSITION_TARGET
    {
        FRONT,
        NEAR,
        BEHIND,
        SIDE,
    }

    /// <summary>
    /// Opening behaviours, one of which InitializeBeginningState rolls with roughly a third chance
    /// each, for every deploy made while the state is BEGINNING.
    /// </summary>
    public enum AI_BEGINNING_CASE
    {
        INSTANT_DEPLOY_LOWEST_ENERGY_UNIT,
        WAITING_FOR_A_WHILE,
        WAITING_FOR_FULL_ENERGY,
    }

    [Header("Design Limit Positions")]
    public int LIMIT_LEVEL_BASIC = 2;
    /// <summary>
    /// Fallback deploy point for clamps that hit the left fence or the home castle; while the enemy
    /// pillar at index 1 stands, it is also the lowest x a clamped position may reach.
    /// </summary>
    public Vector3 AFTER_CASTLE_LEFT_POSITION;
    /// <summary>
    /// Main fallback deploy point: the opening position, the spot for rangers that cannot use a
    /// design position, the fence-right and enemy-castle fallback, and the THE_WALL anchor while
    /// this kingdom's wall pillar stands.
    /// </summary>
    public Vector3 AFTER_CASTLE_RIGHT_POSITION;
    /// <summary>
    /// Takes the place of AFTER_CASTLE_RIGHT_POSITION once this kingdom's wall pillar is dead, both
    /// for the THE_WALL anchor and for the enemy-castle clamp.
    /// </summary>
    public Vector3 AFTER_CASTLE_RIGHT_2_POSITION;
    public Vector3 CENTER_POSITION;
    [Header("Ranger Defend Positions")]
    public Vector3[] RangerDefendPositions;
    [Header("Design const For top field range")]
    public float TOP_FIELD_RANGE_MIN = 1.8f;
    public float TOP_FIELD_RANGE_MAX = 2.3f;
    [Header("Design const For bottom field range")]
    public float BOTTOM_FIELD_RANGE_MIN = -1.3f;
    public float BOTTOM_FIELD_RANGE_MAX = -1.8f;

    /// <summary>
    /// Found lazily by FindEnemyKingdom, which UpdateAI calls every tick; most methods here read it
    /// without a null check, so it has to be set before they run.
    /// </summary>
    protected ServerKingdom _EnemyKingdom;
    /// <summary>
    /// With a zero delay, WAIT_UPGRADE tries UpgradeKingdom again on the very next tick after a
    /// successful upgrade.
    /// </summary>
    protected const float _MAX_DELAY_UPGRADE = 0f;
    protected float _DelayUpgradeTime;
    /// <summary>
    /// Index into EquipedAICharacterKind of the soldier to deploy next, with -1 meaning nothing is
    /// pending. Handlers only choose while it is -1, HandleSpawnSoldier clears it after deploying,
    /// and HandleState clears it whenever the state changes.
    /// </summary>
    protected int _SelectedIndex;
    /// <summary>
    /// Deploys are spaced 0.15 to 0.2 seconds apart. The 0.2 value also serves elsewhere as the
    /// Range threshold that splits MELEE from RANGE kinds and picks melee units for the opening.
    /// </summary>
    protected const float _DELAY_SPAWN_MAX_TIME = 0.2f;
    protected const float _DELAY_SPAWN_MIN_TIME = 0.15f;
    /// <summary>
    /// Counts down in HandleSpawnSoldier; a deploy is allowed only once it reaches zero or below,
    /// and each deploy re-arms it at random inside the spawn delay range.
    /// </summary>
    protected float _DelaySpawnTime;
    protected AI_STATE _State = AI_STATE.INIT;
    protected AI_STATE_SITUATION _Situation = AI_STATE_SITUATION.BEGINNING;
    /// <summary>
    /// Flat list of deploy designs, one batch for each equipped slot, built once in
    /// AwakeInitialize; a kind equipped in two slots contributes its batch twice.
    /// </summary>
    protected List<AIDeployDesign> _TeamAIDeployDesignList;

    /// <summary>
    /// Roster the AI deploys from. A ready team always has five entries, while the design pool can
    /// return fewer when too few pool entries are usable.
    /// </summary>
    public AICharacterKind[] EquipedAICharacterKind
    {
        get;
        protected set;
    }
    protected AI_BEGINNING_CASE _BeginningCase;
    protected float _BeginningCaseWaitingTime;

    /// <summary>
    /// Puts the AI in INIT with a BEGINNING situation, and switches off Unity's shared logger,
    /// which silences every Debug.Log call in the process, including the ones in this class.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        _State = AI_STATE.INIT;
        _Situation = AI_STATE_SITUATION.BEGINNING;
        Debug.unityLogger.logEnabled = false;
    }

    public override void AwakeInitialize()
    {
        // The roster is scaled to the local player's level; rankId is read but has no effect on
        // the choices made below.
        int level = PlayerData.Instance.PlayerDataFile.Level;
        int rankId = PlayerData.Instance.PlayerDataFile.RankID;

        // Random.value lies in [0,1], so a percentage of 0.3 picks the ready team about 30% of the
        // time and a value of 1 always picks it.
        float percentForReadyTeam = DesignHelper.GetDesignPercentForReadyTeam();
        bool isUsingReadyTeam = Random.value <= percentForReadyTeam;
        if (!isUsingReadyTeam) EquipedAICharacterKind = GetAICharacterKindDesignsBaseOnDesignPool(level);
        else EquipedAICharacterKind = GetAICharacterKindDesignsReadyTeam(level);
        // Copies each roster kind into the base class's EquippedSlots, which must have at least as
        // many entries as the roster.
        for (int i = 0, length = EquipedAICharacterKind.Length; i < length; i++)
        {
            CharacterSoldierKind aiCharDesign = EquipedAICharacterKind[i].Kind;
            EquippedSlots[i] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(aiCharDesign.SoldierRace, aiCharDesign.SoldierClass);
        }

        _TeamAIDeployDesignList = new List<AIDeployDesign>();
        // Builds the design list from EquippedSlots rather than from the roster, so every slot
        // index in EquippedSlots contributes designs.
        for (int i = 0, length = EquippedSlots.Length; i < length; i++)
        {
            CharacterSoldierKind aiCharDesign = new CharacterSoldierKind(EquippedSlots[i].Key, EquippedSlots[i].Value);
            List<AIDeployDesign> teamEachList = DesignHelper.GetDesignAIPositionTarget(aiCharDesign);
            _TeamAIDeployDesignList.AddRange(teamEachList);
        }

        // Nothing is selected until a handler chooses, so the first tick never deploys straight
        // from initialization.
        _SelectedIndex = -1;
    }

    /// <summary>
    /// Must run after AwakeInitialize, because the opening handlers read EquipedAICharacterKind.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
        FindEnemyKingdom();

        _DelayUpgradeTime = 0;
        // The first deploy waits the full 0.2 second delay, even when the opening case selects a
        // unit immediately.
        _DelaySpawnTime = _DELAY_SPAWN_MAX_TIME;
        // Sets _State to BEGINNING and rolls the first opening case.
        InitializeBeginningState();
    }

    /// <summary>
    /// One AI step, with updateTime as the elapsed seconds. It runs in the order: state, then
    /// selection, then deploy, so the selection always matches the state chosen on this tick.
    /// </summary>
    public override void UpdateAI(float updateTime)
    {
        FindEnemyKingdom();

        // HandleState runs before the handler so that a state change, which resets _SelectedIndex,
        // lets the new state's handler choose within the same tick.
        HandleState();
        switch (_State)
        {
            case AI_STATE.ATTACK:
                HandleCounterPhase(updateTime);
                break;

            case AI_STATE.DEFEND:
                HandleCounterPhase(updateTime);
                break;

            case AI_STATE.RUSH_ATTACK:
                HandleRushAttackPhase(updateTime);
                break;

            case AI_STATE.WAIT_UPGRADE:
                HandleUpgrade(updateTime);
                break;

            case AI_STATE.BEGINNING:
                HandleBeginning(updateTime);
                break;

            default:
                HandleCounterPhase(updateTime);
                break;
        }

        // A pending selection is kept from tick to tick until it becomes affordable and the spawn
        // delay has run out.
        if (_State != AI_STATE.WAIT_UPGRADE || _State != AI_STATE.INIT)
        {
            if (_SelectedIndex != -1)
            {
                HandleSpawnSoldier(updateTime);
            }
        }

        float automatedJP_US = GetTeamSoldierTotalEnergy(kingdom) + Mathf.Round(kingdom.StaminaManager.GetCurrentStamina());
        float automatedRU_CN = GetTeamSoldierTotalEnergy(_EnemyKingdom) + Mathf.Round(_EnemyKingdom.StaminaManager.GetCurrentStamina());
        float wallAndPillarHPKingdom = kingdom.GetMainPillar().GetCurrentHp() + kingdom.GetWallPillar().GetCurrentHp();
        float wallAndPillarHPEnemy = _EnemyKingdom.GetMainPillar().GetCurrentHp() + _EnemyKingdom.GetWallPillar().GetCurrentHp();
    }

    /// <summary>
    /// In BEGINNING the state stays put until the enemy has any soldier outside BOW_MAN teams;
    /// after that it is re-evaluated every tick from energy, HP, upgrade timing and how close the
    /// front line is to the enemy wall.
    /// </summary>
    protected virtual void HandleState()
    {
        if (_State == AI_STATE.BEGINNING)
        {
            // GetEnemySoldierCount ignores death states, so enemy soldiers that have already died
            // still count. Leaving BEGINNING this way does not clear a pending opening selection.
            if (GetEnemySoldierCount() > 0)
            {
                _State = AI_STATE.ATTACK;
            }
        }
        else
        {
            AI_STATE currentState = GetStateDetail_1();
            if (currentState == AI_STATE.ATTACK)
            {
                // An ATTACK verdict is turned into RUSH_ATTACK when the allied front is within 1.5
                // units of the enemy wall pillar.
                currentState = GetRushAttackDetail();
            }

            if (currentState != _State)
            {
                _State = currentState;
                // Dropping the pending choice lets the new state's handler pick a kind that suits
                // it.
                _SelectedIndex = -1; // Reset Soldier
            }
        }
    }

    /// <summary>
    /// When nothing is pending, it looks for a living enemy soldier worth countering and walks that
    /// soldier's counter kinds in design order, taking the first one that is equipped. If no match
    /// survives, a random equipped slot is chosen instead.
    /// </summary>
    protected virtual void HandleCounterPhase(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            CharacterSoldierKind enemySoldier = FindEnemySoldierToCounter();
            if (enemySoldier.SoldierRace != SOLDIER_RACE.NONE)
            {
                CharacterSoldierKind[] counterSoldiers = DesignHelper.GetDesignAICounterSoldier(enemySoldier);

                for (int i = 0, length = counterSoldiers.Length; i < length; ++i)
                {
                    CharacterSoldierKind counterSoldierKind = counterSoldiers[i];
                    for (int j = 0, length2 = EquipedAICharacterKind.Length; j < length2; ++j)
                    {
                        CharacterSoldierKind equipCharacterKind = EquipedAICharacterKind[j].Kind;
                        if (equipCharacterKind.SoldierRace == counterSoldierKind.SoldierRace &&
                            equipCharacterKind.SoldierClass == counterSoldierKind.SoldierClass)
                        {
                            // On a coin flip, a matched kind is kept only if current stamina is
                            // strictly above its level-1 cost, while deployment later checks the
                            // cost at the kingdom's current level. For example, with cost 4 and
                            // stamina 4 the match is dropped.
                            if (Random.Range(0f, 1f) <= 0.5f)
                            {
                                var soldierData = DesignHelper.GetDesignSoldierData(equipCharacterKind.SoldierRace, equipCharacterKind.SoldierClass, 1);
                                float currentEnergy = kingdom.StaminaManager.GetCurrentStamina();
                                if (currentEnergy <= soldierData.Cost)
                                {
                                    // This break leaves only the inner loop, so the search moves
                                    // on to the next counter kind instead of stopping.
                                    _SelectedIndex = -1;
                                    break;
                                }
                                _SelectedIndex = j;
                            }
                            else
                            {
                                _SelectedIndex = j;
                            }

                            // Setting i to length stops the outer loop as well, so the first
                            // accepted counter kind is the one used.
                            i = length;
                            break;
                        }
                    }
                }
            }

            if (_SelectedIndex < 0)
            {
                // Random.Range with int arguments excludes the upper bound, so this returns a slot
                // from 0 to Length-1.
                _SelectedIndex = Random.Range(0, EquipedAICharacterKind.Length);
            }
        }
    }

    /// <summary>
    /// Searches in three passes: HIGH_ATTACK, then ATTACK, then NONE. In the first two passes, a
    /// living enemy soldier qualifies only if one of its battle types matches the pass and this
    /// kingdom already fields a counter kind for it. In the NONE pass, the first living soldier
    /// found is taken whatever its type.
    /// </summary>
    protected virtual CharacterSoldierKind FindEnemySoldierToCounter()
    {
        AI_SOLDIER_BATTLE_TYPE[] priorityType = new AI_SOLDIER_BATTLE_TYPE[]
        {
            AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK,
            AI_SOLDIER_BATTLE_TYPE.ATTACK,
            AI_SOLDIER_BATTLE_TYPE.NONE
        };
        CharacterSoldierKind result = new CharacterSoldierKind();
        // The passes stop as soon as a race is set; the caller treats a race of NONE as meaning
        // there is no target to counter.
        for (int i = 0; i < priorityType.Length && result.SoldierRace == SOLDIER_RACE.NONE; ++i)
        {
            var priority = priorityType[i];
            for (int j = 0, length = _EnemyKingdom.TeamSoldiers.Count; j < length; ++j)
            {
                ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[j];
                if (enemyTeamSoldier.State != TEAM_STATE.DEATH && enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
                {
                    for (int k = 0, length2 = enemyTeamSoldier.Soldiers.Count; k < length2; ++k)
                    {
                        ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[k];
                        if (enemySoldier.State != SOLDIER_STATE.DEATH)
                        {
                            AI_SOLDIER_BATTLE_TYPE[] enemyBattleType = DesignHelper.GetDesignAISoldierBattleType(enemySoldier.JobClass);
                            // A soldier whose job has an empty battle-type array never enters this
                            // loop, so it is skipped even in the NONE pass.
                            for (int l = 0, length3 = enemyBattleType.Length; l < length3; ++l)
                            {
                                if (enemyBattleType[l] == priority &&
                                    CheckThereIsHaveCounterSoldierForEnemy(new CharacterSoldierKind(enemySoldier.Race, enemySoldier.JobClass)) )
                                {
                                    result.SoldierRace = enemySoldier.Race;
                                    result.SoldierClass = enemySoldier.JobClass;
                                    k = length2;
                                    j = length;
                                    break;
                                }
                                else
                                {
                                    if (priority == AI_SOLDIER_BATTLE_TYPE.NONE)
                                    {
                                        result.SoldierRace = enemySoldier.Race;
                                        result.SoldierClass = enemySoldier.JobClass;
                                        k = length2;
                                        j = length;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns true when any soldier in a living team of this kingdom, outside BOW_MAN teams, has
    /// the race and class of one of enemyKind's counter kinds. Only the team's state is checked
    /// here, not each soldier's.
    /// </summary>
    protected virtual bool CheckThereIsHaveCounterSoldierForEnemy(CharacterSoldierKind enemyKind)
    {
        CharacterSoldierKind[] counterSoldierList =
            DesignHelper.GetDesignAICounterSoldier(enemyKind);
        int numStep = counterSoldierList.Length;
        bool result = false;

        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.State != TEAM_STATE.DEATH && myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                for (int j = 0, length2 = myTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    for (int k = 0; k < numStep; ++k)
                    {
                        if (counterSoldierList[k].SoldierRace == mySoldier.Race &&
                            counterSoldierList[k].SoldierClass == mySoldier.JobClass )
                        {
                            result = true;
                            j = length2;
                            i = length;
                            break;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Also called from OnSpawnedSoldier, so each deploy made during the opening rolls its case
    /// afresh. For example, a roll of 0.5 lands in WAITING_FOR_A_WHILE and 0.8 in
    /// WAITING_FOR_FULL_ENERGY.
    /// </summary>
    protected virtual void InitializeBeginningState()
    {
        _State = AI_STATE.BEGINNING;
        {
            float randomCase = Random.value;
            if (randomCase >= 0.66660f)
            {
                // FULL ENERGY
                _BeginningCase = AI_BEGINNING_CASE.WAITING_FOR_FULL_ENERGY;
                // In this case the timer only starts counting once stamina is full, so the deploy
                // comes 1 to 5 seconds after stamina reaches its maximum.
                _BeginningCaseWaitingTime = Random.Range(1f, 5f);
            }
            else if (randomCase >= 0.33330f)
            {
                // Deploy with Design Time
                _BeginningCase = AI_BEGINNING_CASE.WAITING_FOR_A_WHILE;
                _BeginningCaseWaitingTime = DesignHelper.GetDesignBeginningWaitingForAWhile();
            }
            else
            {
                // Instant Deploy
                _BeginningCase = AI_BEGINNING_CASE.INSTANT_DEPLOY_LOWEST_ENERGY_UNIT;
            }

        }
    }

    /// <summary>
    /// Dispatches to the rolled opening case; each case only sets _SelectedIndex, and
    /// HandleSpawnSoldier does the actual deploy.
    /// </summary>
    protected virtual void HandleBeginning(float updateTime)
    {
        switch (_BeginningCase)
        {
            case AI_BEGINNING_CASE.INSTANT_DEPLOY_LOWEST_ENERGY_UNIT:
                BeginningCaseInstantDeploy(updateTime);
                break;

            case AI_BEGINNING_CASE.WAITING_FOR_A_WHILE:
                BeginningCaseWaitingForAWhile(updateTime);
                break;

            case AI_BEGINNING_CASE.WAITING_FOR_FULL_ENERGY:
                BeginningCaseWaitingForFullEnergy(updateTime);
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Selects the cheapest melee unit as soon as nothing is pending, so the only wait is for the
    /// spawn delay and for stamina to cover the cost.
    /// </summary>
    protected virtual void BeginningCaseInstantDeploy(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            _SelectedIndex = GetLowestEnergyMeleeUnitIndex(); // lowestEnergyUnit index
        }
    }

    /// <summary>
    /// Selects only on the tick the timer crosses zero and then leaves the timer at 0, so if the
    /// design value is zero or less, this case never selects anything.
    /// </summary>
    protected virtual void BeginningCaseWaitingForAWhile(float updateTime)
    {
        if (_BeginningCaseWaitingTime > 0)
        {
            _BeginningCaseWaitingTime -= updateTime;
            if (_BeginningCaseWaitingTime <= 0)
            {
                _BeginningCaseWaitingTime = 0;
                _SelectedIndex = GetLowestEnergyMeleeUnitIndex(); // lowestEnergyUnit index
            }
        }
    }

    /// <summary>
    /// The timer counts down only while stamina sits at its maximum and nothing is pending. A
    /// 3-second wait therefore needs about 3 seconds of ticks with stamina at full.
    /// </summary>
    protected virtual void BeginningCaseWaitingForFullEnergy(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            float currentStamina = kingdom.StaminaManager.GetCurrentStamina();
            float maxStamina = kingdom.StaminaManager.GetMaxStamina();

            if (currentStamina >= maxStamina)
            {
                _BeginningCaseWaitingTime -= updateTime;
                if (_BeginningCaseWaitingTime <= 0)
                {
                    _BeginningCaseWaitingTime = 0;
                    _SelectedIndex = GetLowestEnergyMeleeUnitIndex(); // lowestEnergyUnit index;
                }
            }
        }
    }

    /// <summary>
    /// Chooses from the roster's precomputed battle types rather than from live field data, and
    /// only when nothing is pending.
    /// </summary>
    protected virtual void HandleRushAttackPhase(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            List<int> validChecker = new List<int>();
            for (int i = 0; i < EquipedAICharacterKind.Length; i++)
            {
                var battleTypes = EquipedAICharacterKind[i].SoldierBattleType;
                for (int j = 0, length = battleTypes.Length; j < length; ++j)
                {
                    var battleType = battleTypes[j];
                    if (battleType == AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK)
                    {
                        validChecker.Add(i);
                    }
                }
            }

            // Only slots with a HIGH_ATTACK battle type are candidates; a slot listing that type
            // twice is added twice and so picked more often, and with no such slot a random
            // equipped slot is chosen.
            _SelectedIndex = validChecker.Count > 0 ? validChecker[Random.Range(0, validChecker.Count)] : Random.Range(0, EquipedAICharacterKind.Length);
        }
    }

    /// <summary>
    /// Keeps calling UpgradeKingdom every tick once the delay is used up. A success resets
    /// _Situation, which makes the next GetStateDetail_1 re-roll the state, while a failure simply
    /// tries again on the next tick.
    /// </summary>
    protected virtual void HandleUpgrade(float updateTime)
    {
        _DelayUpgradeTime -= updateTime;
        if (_DelayUpgradeTime <= 0)
        {
            bool isUpgrade = UpgradeKingdom();
            if (isUpgrade)
            {
                _DelayUpgradeTime = _MAX_DELAY_UPGRADE;
                _Situation = AI_STATE_SITUATION.BEGINNING;
            }
        }
    }

    /// <summary>
    /// Deploys the pending kind once its cost at the current kingdom level fits in stamina and the
    /// spawn delay has expired. The delay keeps counting down while the unit is unaffordable; for
    /// example, 0.17 s at 0.05 s ticks reaches -0.03 on the fourth tick.
    /// </summary>
    protected virtual void HandleSpawnSoldier(float updateTime)
    {
        if (_DelaySpawnTime > 0)
        {
            _DelaySpawnTime -= updateTime;
        }

        float currentStamina = kingdom.StaminaManager.GetCurrentStamina();
        int selectedSoldierCost = DesignHelper.GetDesignSoldierData(
            EquipedAICharacterKind[_SelectedIndex].Kind.SoldierRace,
            EquipedAICharacterKind[_SelectedIndex].Kind.SoldierClass,
            kingdom.Level
            ).
            Cost;

        if (selectedSoldierCost <= currentStamina && _DelaySpawnTime <= 0)
        {
            CharacterSoldierKind pickSoldierKind = EquipedAICharacterKind[_SelectedIndex].Kind;
            // The position depends on _State, so a deploy from the opening goes to
            // AFTER_CASTLE_RIGHT_POSITION and one from a rush goes to the forward-most point.
            Vector3 pickPosition = GetSoldierPosition(pickSoldierKind);
            Debug.Log("@@@ DEploy: " + pickSoldierKind.SoldierClass + " Pos: " + 
                pickPosition + " cost: " + selectedSoldierCost + " currentStamina: " + kingdom.StaminaManager.GetCurrentStamina() +
                " _SelectIndex: " + _SelectedIndex + " state: " + _State);
            DeployArmy(pickSoldierKind.SoldierRace, pickSoldierKind.SoldierClass, pickPosition);
            // The selection is cleared and the delay re-armed before the callback, so an opening
            // re-roll inside OnSpawnedSoldier starts from a clean state.
            int selectedIndex = _SelectedIndex;
            _SelectedIndex = -1;
            _DelaySpawnTime = Random.Range(_DELAY_SPAWN_MIN_TIME, _DELAY_SPAWN_MAX_TIME);
            OnSpawnedSoldier(selectedIndex);
        }
    }

    /// <summary>
    /// Hook called after every deploy with the slot that was just used; while the state is
    /// BEGINNING it rolls a fresh opening case.
    /// </summary>
    protected virtual void OnSpawnedSoldier(int selectedIndex)
    {
        if (_State == AI_STATE.BEGINNING)
        {
            InitializeBeginningState();
        }
    }

    /// <summary>
    /// Compares the two sides' deployed team costs alone, without stamina or HP; a tie counts as
    /// attack.
    /// </summary>
    protected virtual bool CheckIsInAttackState()
    {
        bool isInAtkState = false;
        float automatedJP_US = GetTeamSoldierTotalEnergy(kingdom);
        float automatedRU_CN = GetTeamSoldierTotalEnergy(_EnemyKingdom);
        if (automatedJP_US >= automatedRU_CN)
        {
            isInAtkState = true;
        }

        return isInAtkState;
    }

    /// <summary>
    /// Starts from the current state and may first switch to WAIT_UPGRADE, then classifies the
    /// battle by comparing the two sides' strength and HP. The state is re-rolled only when that
    /// category differs from the cached _Situation, so between changes the previous state is kept.
    /// </summary>
    protected virtual AI_STATE GetStateDetail_1()
    {
        AI_STATE result = _State;

        // Strength is the deployed team cost plus stamina rounded to the nearest integer
        // (Mathf.Round sends .5 to the even neighbour). For example, teams costing 12 and stamina
        // 5.4 give 17.
        float automatedJP_US = GetTeamSoldierTotalEnergy(kingdom) + Mathf.Round(kingdom.StaminaManager.GetCurrentStamina());
        float automatedRU_CN = GetTeamSoldierTotalEnergy(_EnemyKingdom) + Mathf.Round(_EnemyKingdom.StaminaManager.GetCurrentStamina());
        // HP is the main pillar plus the wall pillar, as reported by GetCurrentHp.
        float wallAndPillarHPKingdom = kingdom.GetMainPillar().GetCurrentHp() + kingdom.GetWallPillar().GetCurrentHp();
        float wallAndPillarHPEnemy = _EnemyKingdom.GetMainPillar().GetCurrentHp() + _EnemyKingdom.GetWallPillar().GetCurrentHp();

        // An upgrade check is skipped while defending. When it passes, the situation reset forces
        // the quadrant below to re-roll, and that roll can replace WAIT_UPGRADE again.
        if (kingdom.Level < GAME_SETTING.MAX_LEVEL && result != AI_STATE.DEFEND)
        {
            bool IsTimeForUpgrade = CheckIsTimeForUpgrade();
            if (IsTimeForUpgrade)
            {
                _Situation = AI_STATE_SITUATION.BEGINNING;
                result = AI_STATE.WAIT_UPGRADE;
            }
        }

        // Strict comparisons are used throughout, so equal strength or equal HP matches no branch
        // and the result from above is returned unchanged.
        if (automatedJP_US > automatedRU_CN && wallAndPillarHPKingdom < wallAndPillarHPEnemy)
        {
            if (_Situation != AI_STATE_SITUATION.STA_GREATER_HP_LESSER)
            {
                _Situation = AI_STATE_SITUATION.STA_GREATER_HP_LESSER;
                float atkPercent = 0f;
                float defPercent = 0f;
                float upgradeAtkPercent = 0f;
                float upgradeDefPercent = 0f;

                DesignHelper.GetDesignAIStaGreaterHpLesser(ref atkPercent, ref defPercent, ref upgradeAtkPercent, ref upgradeDefPercent);
                result = DetectStateBaseOnSituationPercentage(atkPercent, defPercent, upgradeAtkPercent, upgradeDefPercent);
            }
        }
        else if (automatedJP_US < automatedRU_CN && wallAndPillarHPKingdom < wallAndPillarHPEnemy)
        {
            if (_Situation != AI_STATE_SITUATION.STA_LESSER_HP_LESSER)
            {
                _Situation = AI_STATE_SITUATION.STA_LESSER_HP_LESSER;
                float atkPercent = 0f;
                float defPercent = 0f;
                float upgradeAtkPercent = 0f;
                float upgradeDefPercent = 0f;

                DesignHelper.GetDesignAIStaLesserHpLesser(ref atkPercent, ref defPercent, ref upgradeAtkPercent, ref upgradeDefPercent);
                result = DetectStateBaseOnSituationPercentage(atkPercent, defPercent, upgradeAtkPercent, upgradeDefPercent);
            }
        }
        else if (automatedJP_US > automatedRU_CN && wallAndPillarHPKingdom > wallAndPillarHPEnemy)
        {
            if (_Situation != AI_STATE_SITUATION.STA_GREATER_HP_GREATER)
            {
                _Situation = AI_STATE_SITUATION.STA_GREATER_HP_GREATER;
                float atkPercent = 0f;
                float defPercent = 0f;
                float upgradeAtkPercent = 0f;
                float upgradeDefPercent = 0f;

                DesignHelper.GetDesignAIStaGreaterHpGreater(ref atkPercent, ref defPercent, ref upgradeAtkPercent, ref upgradeDefPercent);
                result = DetectStateBaseOnSituationPercentage(atkPercent, defPercent, upgradeAtkPercent, upgradeDefPercent);
            }
        }
        else if (automatedJP_US < automatedRU_CN && wallAndPillarHPKingdom > wallAndPillarHPEnemy)
        {
            if (_Situation != AI_STATE_SITUATION.STA_LESSER_HP_GREATER)
            {
                _Situation = AI_STATE_SITUATION.STA_LESSER_HP_GREATER;
                float atkPercent = 0f;
                float defPercent = 0f;
                float upgradeAtkPercent = 0f;
                float upgradeDefPercent = 0f;

                DesignHelper.GetDesignAIStaLesserHpGreater(ref atkPercent, ref defPercent, ref upgradeAtkPercent, ref upgradeDefPercent);
                result = DetectStateBaseOnSituationPercentage(atkPercent, defPercent, upgradeAtkPercent, upgradeDefPercent);
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the allied soldier with the smallest x as the front line. With no eligible allies that
    /// x stays at Int32.MaxValue, so the answer is ATTACK. For example, a front at -3.2 and an
    /// enemy wall at -4.5 differ by 1.3, which is below 1.5, giving RUSH_ATTACK.
    /// </summary>
    protected virtual AI_STATE GetRushAttackDetail()
    {
        AI_STATE result = AI_STATE.ATTACK;
        Vector3 myPos = GetFurthestPositionForRushAttack();
        Vector3 enemyPos = _EnemyKingdom.Pillars[ (int)PILLAR_KIND.WALL_PILLAR ].GetPosition();

        // A negative difference, meaning the front is already past the wall in x, also counts as a
        // rush.
        if ( (myPos.x - enemyPos.x) < 1.5f )
        {
            result = AI_STATE.RUSH_ATTACK;
        }

        return result;
    }

    /// <summary>
    /// Adds one design cost per living team outside BOW_MAN teams, read from its first soldier.
    /// Losses inside a team do not lower the total; for example, teams costing 3 and 5 give 8. Each
    /// counted team must hold at least one soldier entry.
    /// </summary>
    protected virtual float GetTeamSoldierTotalEnergy(ServerKingdom serverKingdom)
    {
        int teamSoldierCost = 0;
        for (int i = 0, length = serverKingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier teamData = serverKingdom.TeamSoldiers[i];
            if (teamData.State != TEAM_STATE.DEATH && teamData.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                teamSoldierCost += teamData.Soldiers[0].Design_Data.Cost;
            }
        }
        return teamSoldierCost;
    }

    /// <summary>
    /// Attack and defend chances come in on a 0 to 100 scale and are divided by 100, while the
    /// upgrade chances are compared unscaled against Random.value in [0,1]. For example, with
    /// atkPercent 60 a roll of 0.42 gives ATTACK; if an upgrade is due and upgradeAtkPercent is
    /// 0.5, a second roll of 0.3 turns it into WAIT_UPGRADE.
    /// </summary>
    protected virtual AI_STATE DetectStateBaseOnSituationPercentage(float atkPercent, float defPercent, float upgradeAtkPercent, float upgradeDefPercent)
    {
        atkPercent /= 100f;
        defPercent /= 100f;
        AI_STATE result = AI_STATE.ATTACK;
        float randomOutcome = Random.value;
        if (randomOutcome < atkPercent)
        {
            result = AI_STATE.ATTACK;
        }
        else
        {
            result = AI_STATE.DEFEND;
        }

        // Unlike the check in GetStateDetail_1, this one also applies when the rolled state is
        // DEFEND.
        if (CheckIsTimeForUpgrade() )
        {
            float randomUpgrade = Random.value;
            if (result == AI_STATE.ATTACK && randomUpgrade <= upgradeAtkPercent)
            {
                result = AI_STATE.WAIT_UPGRADE;
            }
            else if (result == AI_STATE.DEFEND && randomUpgrade <= upgradeDefPercent)
            {
                result = AI_STATE.WAIT_UPGRADE;
            }
        }
        return result;
    }

    /// <summary>
    /// Picks a design position for the state, which is the forward-most point in a rush,
    /// AFTER_CASTLE_RIGHT_POSITION in the opening, or a deploy design otherwise. It clamps that
    /// position to the field and falls back when the result is invalid or ahead of the forward-most
    /// point. Finally it moves non-rangers out of two corner regions.
    /// </summary>
    protected virtual Vector3 GetSoldierPosition(CharacterSoldierKind kind)
    {
        Vector3 furthestPos = GetFurthestPosition();

        // Level-1 design data supplies BoundRange, used as the soldier size, and Size, used as the
        // soldier count, when the team's bounding box is built.
        Ser_Soldier spawnedSoldierDesign = DesignHelper.GetDesignSoldierData(kind.SoldierRace, kind.SoldierClass, 1);
        bool usesAIDesignPos = false;
        Vector3 designPosition = new Vector3();
        if (_State == AI_STATE.RUSH_ATTACK)
        {
            designPosition = furthestPos;
            usesAIDesignPos = true;
        }
        else if (_State == AI_STATE.BEGINNING)
        {
            designPosition = AFTER_CASTLE_RIGHT_POSITION;
            usesAIDesignPos = true;
        }
        else
        {
            usesAIDesignPos = GetDetailAIDesignPositionForATK(_State, kind, spawnedSoldierDesign, ref designPosition);
        }

        Vector3 validPosition = designPosition;

        if (usesAIDesignPos)
        {
            usesAIDesignPos = ValidateDeployPosition(designPosition, ref validPosition, spawnedSoldierDesign.BoundRange, spawnedSoldierDesign.Size);
            // A smaller x lies further forward, so a clamped position ahead of the forward-most
            // allowed point is pulled back to it, while rangers go to AFTER_CASTLE_RIGHT_POSITION
            // instead.
            if (!usesAIDesignPos || validPosition.x < furthestPos.x)
            {
                validPosition = furthestPos;
                if (CheckIsRanger(spawnedSoldierDesign))
                {
                    validPosition = AFTER_CASTLE_RIGHT_POSITION;
                }
            }
        }
        else
        {
            validPosition = furthestPos;
            if (CheckIsRanger(spawnedSoldierDesign))
            {
                validPosition = AFTER_CASTLE_RIGHT_POSITION;
            }
        }

        bool isRanger = CheckIsRanger(spawnedSoldierDesign);
        if (!isRanger)
        {
            // Non-rangers with x above 2.5 and y above 0.9 or below -0.1 are moved to
            // AFTER_CASTLE_RIGHT_POSITION. For example, (3.0, 1.2) moves there, while (3.0, 0.4)
            // stays where it is.
            Vector2 limitDetectionArea_1 = new Vector2(2.5f, 0.9f);
            Vector2 limitDetectionArea_2 = new Vector2(2.5f, -0.1f);
            if ((validPosition.x > limitDetectionArea_1.x && validPosition.y > limitDetectionArea_1.y) ||
                (validPosition.x > limitDetectionArea_2.x && validPosition.y < limitDetectionArea_2.y)) 
            {
                validPosition = AFTER_CASTLE_RIGHT_POSITION;
            }
        }

        return validPosition;
    }

    /// <summary>
    /// Computes the most forward point where a deploy is allowed, built from a base point, the
    /// allied front and the foremost enemy. The base is this kingdom's wall pillar once that pillar
    /// is dead, otherwise x 0 at y 0.4. The result is then clamped between this kingdom's wall and
    /// limits set by the enemy's standing pillars.
    /// </summary>
    protected virtual Vector3 GetFurthestPosition()
    {
        Vector3 furthestPos = PineUtil.VECTOR_3_ZERO;
        furthestPos.y = 0.4f;

        if (kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].State == PILLAR_STATE.DEATH)
        {
            furthestPos = kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].GetPosition();
        }
        else
        {
            furthestPos.x = 0F;
        }

        // The allied front is the smallest x among living soldiers in active, non-waiting teams;
        // the foremost enemy below is the largest x among the same kind of enemy soldiers.
        Vector3 allyForwardPos = new Vector3(System.Int32.MaxValue, 0.4f, 0f);
        bool foundMyPos = false;
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && myTeamSoldier.State != TEAM_STATE.DEATH &&
                myTeamSoldier.State != TEAM_STATE.WAIT)
            {
                for (int j = 0, length2 = myTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    if (mySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        Vector3 mySoldierPos = mySoldier.GetPosition();
                        if (allyForwardPos.x > mySoldierPos.x)
                        {
                            foundMyPos = true;
                            allyForwardPos.x = mySoldierPos.x;
                        }
                    }
                }
            }
        }

        Vector3 enemyFar = new Vector3(System.Int32.MinValue, 0.4f, 0f);
        int enemyKingdomLength = _EnemyKingdom.TeamSoldiers.Count;
        bool foundEnemyPos = false;
        for (int i = 0; i < enemyKingdomLength; ++i)
        {
            ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];
            if (enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && enemyTeamSoldier.State != TEAM_STATE.DEATH &&
                enemyTeamSoldier.State != TEAM_STATE.WAIT)
            {
                for (int j = 0, length2 = enemyTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[j];
                    if (enemySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        Vector3 enemySoldierPos = enemySoldier.GetPosition();
                        if (enemyFar.x < enemySoldierPos.x)
                        {
                            foundEnemyPos = true;
                            enemyFar.x = enemySoldierPos.x;
                        }
                    }
                }
            }
        }

        // With no enemies on the field the result is the allied front, or the base point when
        // there are no allies either. For example, with a standing wall, a base of 0, an allied
        // front at 1.5 and an enemy at 0.8, the enemy position 0.8 is used.
        Vector3 resultPosition = allyForwardPos;
        if (foundEnemyPos)
        {
            if (kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].State != PILLAR_STATE.DEATH)
            {
                if (enemyFar.x > furthestPos.x && enemyFar.x < allyForwardPos.x)
                {
                    resultPosition =  enemyFar;
                }
                else if (enemyFar.x < furthestPos.x && furthestPos.x < allyForwardPos.x)
                {
                    resultPosition.x = furthestPos.x ;
                }
                else if (allyForwardPos.x < enemyFar.x && allyForwardPos.x > furthestPos.x)
                {
                    resultPosition.x = furthestPos.x ;
                }
            }
        } 
        else if (!foundMyPos)
        {
            resultPosition = furthestPos;
        }

        // This also catches the Int32.MaxValue x left over when enemies exist but no allies do.
        // Only one clamp applies, and the castle limit is checked only when the wall limit did not
        // fire.
        if (resultPosition.x > kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].GetPosition().x)
        {
            resultPosition = kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].GetPosition();
        }
        else if (!_EnemyKingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].IBattleObjectIsDead() && 
            resultPosition.x < - GameManagerController.Instance.Field_GC.MaxLimitPos.x)
        {
            resultPosition.x = -GameManagerController.Instance.Field_GC.MaxLimitPos.x;
        }
        else if (!_EnemyKingdom.Pillars[(int)PILLAR_KIND.MAIN_PILLAR].IBattleObjectIsDead() && 
            resultPosition.x < -GameManagerController.Instance.Field_GC.MaxCastleLimitPos.x)
        {
            resultPosition.x = -GameManagerController.Instance.Field_GC.MaxCastleLimitPos.x;
        }

        return resultPosition;
    }

    /// <summary>
    /// Returns the smallest x among living allies in active, non-waiting teams outside BOW_MAN
    /// teams, at y 0.4. With none, x stays at Int32.MaxValue.
    /// </summary>
    protected virtual Vector3 GetFurthestPositionForRushAttack()
    {
        Vector3 allyForwardPos = new Vector3(System.Int32.MaxValue, 0.4f, 0f);
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && myTeamSoldier.State != TEAM_STATE.DEATH &&
                myTeamSoldier.State != TEAM_STATE.WAIT)
            {
                for (int j = 0, length2 = myTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    if (mySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        Vector3 mySoldierPos = mySoldier.GetPosition();
                        if (allyForwardPos.x > mySoldierPos.x)
                        {
                            allyForwardPos.x = mySoldierPos.x;
                        }
                    }
                }
            }
        }

        return allyForwardPos;
    }

    /// <summary>
    /// Zeroes z, builds the team's box around the unclamped position, and lets ClampToValidPos
    /// adjust validPosition. The return value tells whether the position needed no correction or
    /// was settled by a castle overlap.
    /// </summary>
    protected virtual bool ValidateDeployPosition(Vector3 position, ref Vector3 validPosition, float sizeSoldier, float numberSoldiers)
    {
        validPosition = position;
        validPosition.z = 0;

        bool result = false;
        Bounds teamBound = GetBoundForTeam(position, sizeSoldier, numberSoldiers);
        result = ClampToValidPos(teamBound, ref validPosition);

        return result;
    }

    // Check Outbound Limit
    protected virtual bool ClampToValidPos(Bounds teamBound, ref Vector3 validPos)
    {
        bool result = false;
        int loopDetect = 5;

        while (!result && loopDetect > 0)
        {
            result = true;
            loopDetect -= 1;

            Bounds fieldBound = GameManagerController.Instance.Field_GC.BoxField.bounds;
            float fixOffset = 0.05f;
            if (teamBound.min.x < fieldBound.min.x)
            {
                result = false;
                // For example, with a field min x of -5 and a box width of 0.6, x becomes -5 + 0.6
                // + 0.05 = -4.35.
                validPos.x = fieldBound.min.x + teamBound.size.x + fixOffset;
            }
            else if (teamBound.max.x > fieldBound.max.x)
            {
                result = false;
                validPos.x = fieldBound.max.x - teamBound.size.x - fixOffset;
            }

            if (teamBound.min.y < fieldBound.min.y)
            {
                result = false;
                validPos.y = fieldBound.min.y + teamBound.size.y + fixOffset;
            }
            else if (teamBound.max.y > fieldBound.max.y)
            {
                result = false;
                validPos.y = fieldBound.max.y - teamBound.size.y / 2 - fixOffset;
            }

            // Right rectangle
            Bounds[] rightSpecials = GameManagerController.Instance.Field_GC.GetFenceRightBound();
            int length = rightSpecials.Length;
            for (int i = 0; i < length; i++)
            {
                if (rightSpecials[i].Intersects(teamBound))
                {
                    result = false;
                    validPos = AFTER_CASTLE_RIGHT_POSITION;
                    break;
                }
            }

            // Left rectangle
            Bounds[] leftSpecials = GameManagerController.Instance.Field_GC.GetFenceLeftBound();
            length = leftSpecials.Length;
            for (int i = 0; i < length; i++)
            {
                if (leftSpecials[i].Intersects(teamBound))
                {
                    result = false;
                    validPos = AFTER_CASTLE_LEFT_POSITION;
                    break;
                }
            }

            // This break ends the loop with false, so GetSoldierPosition replaces the clamped x
            // with the forward-most point.
            if (_EnemyKingdom.Pillars[1].State != PILLAR_STATE.DEATH && validPos.x < AFTER_CASTLE_LEFT_POSITION.x)
            {
                result = false;
                validPos.x = AFTER_CASTLE_LEFT_POSITION.x;
                break;
            }

            //Check With Castle Bound 
            Bounds castleCheck = GameManagerController.Instance.Client_GC.EnemyKingdom.GetMainCastle().BoundBox;
            // Castle overlaps are checked last and return true with a fixed fallback point,
            // overriding any fence or edge adjustment made earlier in the same pass.
            if (teamBound.Intersects(castleCheck))
            {
                result = true;
                validPos = AFTER_CASTLE_RIGHT_POSITION;
                if (kingdom.GetWallPillar().IBattleObjectIsDead())
                {
                    validPos = AFTER_CASTLE_RIGHT_2_POSITION;
                }
                Debug.Log("<>==###Valid Bound Left Castle: " + result + " ValidPos: " + validPos);
                break;
            }
            castleCheck = GameManagerController.Instance.Client_GC.HomeKingdom.GetMainCastle().BoundBox;
            if (teamBound.Intersects(castleCheck))
            {
                result = true;
                validPos = AFTER_CASTLE_LEFT_POSITION;
                Debug.Log("<>==###Valid Bound Right Castle: " + result + " ValidPos: " + validPos);
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Sizes a box centred on position with z set to 0. One soldier gives s by s, two give s by 2s,
    /// three give 1.25s square, four give 2s square, and any other count gives a fixed 0.3 box. For
    /// example, s 0.4 with four soldiers gives 0.8 by 0.8.
    /// </summary>
    protected virtual Bounds GetBoundForTeam(Vector3 position, float sizeSoldier, float numberSoldiers)
    {
        Vector3 pos = position;
        Vector3 boundSize = PineUtil.VECTOR_3_ZERO;

        if (numberSoldiers == 1)
        {
            boundSize.x = sizeSoldier;
            boundSize.y = sizeSoldier;
        }
        else if (numberSoldiers == 2)
        {
            boundSize.x = sizeSoldier;
            boundSize.y = sizeSoldier * numberSoldiers;
        }
        else if (numberSoldiers == 3)
        {
            boundSize.x = sizeSoldier * 1.25f;
            boundSize.y = sizeSoldier * 1.25f;
        }
        else if (numberSoldiers == 4)
        {
            boundSize.x = sizeSoldier * 2;
            boundSize.y = sizeSoldier * 2;
        }
        else
        {
            boundSize = PineUtil.VECTOR_3_ONE * 0.3f;
        }
        boundSize.z = 0f;
        pos.z = 0f;

        Bounds result = new Bounds(pos, boundSize);
        return result;
    }

    /// <summary>
    /// For each soldier in a living melee team, counts the other soldiers within 1 unit in living
    /// teams whose first soldier is melee, without checking soldier death states. It returns the
    /// position of the soldier with the most neighbours, the earliest one on ties, and it needs at
    /// least one neighbour to succeed.
    /// </summary>
    protected virtual bool GetGroupOfMeleePosition(ref Vector3 position)
    {
        bool isFound = false;
        float radiusDetect = 1f;
        int maxOverlap = 0;
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && myTeamSoldier.State != TEAM_STATE.DEATH &&
                myTeamSoldier.GetIsMeleeType())
            {
                for (int j = 0, length2 = myTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    int overlaps = 0;
                    for (int k = 0; k < length; ++k)
                    {
                        ServerTeamSoldier checkTeamSoldier = kingdom.TeamSoldiers[k];
                        if (checkTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && checkTeamSoldier.State != TEAM_STATE.DEATH &&
                          checkTeamSoldier.Soldiers[0].GetIsMeleeType())
                        {
                            for (int l = 0; l < checkTeamSoldier.Soldiers.Count; ++l)
                            {
                                ServerSoldier checkSoldier = checkTeamSoldier.Soldiers[l];
                                if (checkSoldier.TeamID != mySoldier.TeamID || checkSoldier.SoldierID != mySoldier.SoldierID)
                                {
                                    float dist = (checkSoldier.GetPosition() - mySoldier.GetPosition()).magnitude;
                                    if (dist <= radiusDetect)
                                    {
                                        overlaps += 1;
                                    }
                                }
                            }
                        }
                    }

                    if (overlaps > maxOverlap)
                    {
                        maxOverlap = overlaps;
                        isFound = true;
                        position = mySoldier.GetPosition();
                    }
                }
            }
        }

        return isFound;
    }

    /// <summary>
    /// Works like the melee search, but the outer filter keeps teams that are not melee while the
    /// neighbour count only includes teams whose first soldier is a ranger type.
    /// </summary>
    protected virtual bool GetGroupOfRangePosition(ref Vector3 position)
    {
        bool isFound = false;
        float radiusDetect = 1f;
        int maxOverlap = 0;
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && myTeamSoldier.State != TEAM_STATE.DEATH &&
                !myTeamSoldier.GetIsMeleeType())
            {
                for (int j = 0, length2 = myTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    int overlaps = 0;
                    for (int k = 0; k < length; ++k)
                    {
                        ServerTeamSoldier checkTeamSoldier = kingdom.TeamSoldiers[k];
                        if (checkTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && checkTeamSoldier.State != TEAM_STATE.DEATH &&
                          checkTeamSoldier.Soldiers[0].GetIsRangerType())
                        {
                            for (int l = 0; l < checkTeamSoldier.Soldiers.Count; ++l)
                            {
                                ServerSoldier checkSoldier = checkTeamSoldier.Soldiers[l];
                                if (checkSoldier.TeamID != mySoldier.TeamID || checkSoldier.SoldierID != mySoldier.SoldierID)
                                {
                                    float dist = (checkSoldier.GetPosition() - mySoldier.GetPosition()).magnitude;
                                    if (dist <= radiusDetect)
                                    {
                                        overlaps += 1;
                                    }
                                }
                            }
                        }
                    }

                    if (overlaps > maxOverlap)
                    {
                        maxOverlap = overlaps;
                        isFound = true;
                        position = mySoldier.GetPosition();
                    }
                }
            }
        }

        return isFound;
    }

    /// <summary>
    /// Always succeeds, returning AFTER_CASTLE_RIGHT_POSITION, or the RIGHT_2 point once this
    /// kingdom's wall pillar is dead.
    /// </summary>
    protected virtual Vector3 GetTheWallPosition()
    {
        Vector3 result = AFTER_CASTLE_RIGHT_POSITION;
        if (kingdom.GetWallPillar().IBattleObjectIsDead())
        {
            result = AFTER_CASTLE_RIGHT_2_POSITION;
        }

        return result;
    }

    /// <summary>
    /// Returns the first-soldier position of the first living team, in list order, whose first
    /// soldier's design Hp exceeds the design limit. This is not the team with the highest Hp, and
    /// that first soldier's own state is not checked.
    /// </summary>
    protected virtual bool GetTankerPosition(ref Vector3 position)
    {
        bool isFound = false;
        int tankLimitHp = DesignHelper.GetDesignLimitHpForTanker();
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            if (myTeamSoldier.State != TEAM_STATE.DEATH && myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                if (myTeamSoldier.Soldiers[0].Design_Data.Hp > tankLimitHp)
                {
                    position = myTeamSoldier.Soldiers[0].GetPosition();
                    isFound = true;
                    break;
                }
            }
        }

        return isFound;
    }

    /// <summary>
    /// Finds the living allied soldier with the smallest x, which is the one furthest forward, and
    /// returns its position; the search starts from int.MaxValue converted to float.
    /// </summary>
    protected virtual bool GetFarthestUnitWhichAtkTowerPosition(ref Vector3 position)
    {
        bool isFound = false;
        float xPos = int.MaxValue;
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier myTeamSoldier = kingdom.TeamSoldiers[i];
            int length2 = myTeamSoldier.Soldiers.Count;
            if (myTeamSoldier.State != TEAM_STATE.DEATH && myTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                for (int j = 0; j < length2; ++j)
                {
                    ServerSoldier mySoldier = myTeamSoldier.Soldiers[j];
                    if (mySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        if (mySoldier.GetPosition().x < xPos)
                        {
                            position = mySoldier.GetPosition();
                            xPos = position.x;
                            isFound = true;
                        }
                    }
                }
            }
        }

        return isFound;
    }

    /// <summary>
    /// Moves the point by size toward smaller x, which is toward the enemy.
    /// </summary>
    public Vector3 GetFrontOfPosition(Vector3 position, float size = 0f)
    {
        Vector3 result = position;
        result.x -= size;
        return result;
    }

    /// <summary>
    /// Moves the point by size toward larger x, which is back toward this side.
    /// </summary>
    public Vector3 GetBackOfPosition(Vector3 position, float size = 0f)
    {
        Vector3 result = position;
        result.x += size;
        return result;
    }

    /// <summary>
    /// Applies the same +size shift on x as GetBackOfPosition.
    /// </summary>
    public Vector3 GetNearOfPosition(Vector3 position, float size = 0f)
    {
        Vector3 result = position;
        result.x += size ;
        return result;
    }

    /// <summary>
    /// Keeps x and size unused, and places y at random in the top or the bottom band with equal
    /// odds.
    /// </summary>
    public Vector3 GetSideOfPosition(Vector3 position, float size = 0f)
    {
        Vector3 result = position;
        float isTop = Random.value;
        if (isTop >= 0.5f)
        {
            result.y = Random.Range(TOP_FIELD_RANGE_MIN, TOP_FIELD_RANGE_MAX);
        }
        else
        {
            result.y = Random.Range(BOTTOM_FIELD_RANGE_MIN, BOTTOM_FIELD_RANGE_MAX);
        }

        return result;
    }

    /// <summary>
    /// When defending while an attacking unit stands at or behind AFTER_CASTLE_RIGHT_POSITION.x -
    /// 0.75 (2.25 when that x is 3.0), only ATK_UNIT designs for the kind and state are kept.
    /// Otherwise, or when none exist, every design matching the kind and state is returned.
    /// </summary>
    public List<AIDeployDesign> FindAIDeployDesigns(AI_STATE aiState, CharacterSoldierKind kind)
    {
        List<AIDeployDesign> designList = new List<AIDeployDesign>();
        int aiDesignListSize = _TeamAIDeployDesignList.Count;

        Vector3 outPostion;
        outPostion = new Vector3();
        bool isFoundAtk = GetAtkUnitPosition(ref outPostion);
        if (aiState == AI_STATE.DEFEND && isFoundAtk && outPostion.x >= AFTER_CASTLE_RIGHT_POSITION.x - 0.75f)
        {
            for (int i = 0; i < aiDesignListSize; ++i)
            {
                if (_TeamAIDeployDesignList[i].Kind.SoldierRace == kind.SoldierRace)
                {
                    if (_TeamAIDeployDesignList[i].Kind.SoldierClass == kind.SoldierClass)
                    {
                        if (_TeamAIDeployDesignList[i].State == aiState)
                        {
                            if (_TeamAIDeployDesignList[i].DeployPlace == AI_DEPLOY_PLACE.ATK_UNIT)
                            {
                                designList.Add(_TeamAIDeployDesignList[i]);
                            }
                        }
                    }
                }
            }
        }

        if (designList.Count == 0)
        {
            for (int i = 0; i < aiDesignListSize; ++i)
            {
                if (_TeamAIDeployDesignList[i].Kind.SoldierRace == kind.SoldierRace)
                {
                    if (_TeamAIDeployDesignList[i].Kind.SoldierClass == kind.SoldierClass)
                    {
                        if (_TeamAIDeployDesignList[i].State == aiState)
                        {
                            designList.Add(_TeamAIDeployDesignList[i]);
                        }
                    }
                }
            }
        }

        return designList;
    }

    /// <summary>
    /// Resolves the design's anchor, offsets it by twice the team box width for FRONT, BEHIND and
    /// NEAR or to a random side band for SIDE, then adds the soldier's Range to x. For example, an
    /// anchor at -1.0 with width 0.4 and FRONT gives -1.8, and a Range of 1.5 brings it to -0.3.
    /// </summary>
    public bool GetDeployPositionRelativeDesign(AI_STATE state, AIDeployDesign aiDeployDesign, Ser_Soldier soldierDesign, ref Vector3 position) 
    {
        bool result = false;
        if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.GROUP_OF_MELEE)
        {
            result = GetGroupOfMeleePosition(ref position);
        }
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.GROUP_OF_RANGE)
        {
            result = GetGroupOfRangePosition(ref position);
        }
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.THE_WALL)
        {
            position = GetTheWallPosition();
            result = true;
        } 
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.TANKER)
        {
            result = GetTankerPosition(ref position);
        }
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.FARTHEST_UNIT_WHICH_ATK_TOWER)
        {
            result = GetFarthestUnitWhichAtkTowerPosition(ref position);
        }
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.ATK_UNIT)
        {
            result = GetAtkUnitPosition(ref position);
        }
        else if (aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.ATK_MELEE_UNIT)
        {
            result = GetAtkMeleeUnitPosition(ref position);
        }

        if (result)
        {
            Bounds soldierBound = GetBoundForTeam(position, soldierDesign.BoundRange, soldierDesign.Size);
            if (aiDeployDesign.PositionTarget == AI_POSITION_TARGET.FRONT)
            {
                position = GetFrontOfPosition(position, soldierBound.size.x * 2);
            }
            else if (aiDeployDesign.PositionTarget == AI_POSITION_TARGET.BEHIND)
            {
                position = GetBackOfPosition(position, soldierBound.size.x * 2);
            }
            else if (aiDeployDesign.PositionTarget == AI_POSITION_TARGET.NEAR)
            {
                position = GetNearOfPosition(position, soldierBound.size.x * 2);
            }
            else if (aiDeployDesign.PositionTarget == AI_POSITION_TARGET.SIDE)
            {
                position = GetSideOfPosition(position, soldierBound.size.x);
            }

            position.x += soldierDesign.Range;
        }

        // A DEFEND deploy anchored on THE_WALL for a unit with Range of at least 0.2 ignores the
        // computed point and takes a random ranger defend position; the return value still comes
        // from the anchor.
        if (state == AI_STATE.DEFEND && aiDeployDesign.DeployPlace == AI_DEPLOY_PLACE.THE_WALL &&
            soldierDesign.Range >= _DELAY_SPAWN_MAX_TIME)
        {
            position = RangerDefendPositions[Random.Range(0, RangerDefendPositions.Length)];
        }

        return result;
    }

    /// <summary>
    /// Tries the targets in the order NEAR, SIDE, FRONT, BEHIND, and within each target the designs
    /// in list order, stopping at the first anchor that resolves. If all fail, one random design is
    /// retried using _State. It returns false when no design matches the kind and state.
    /// </summary>
    public bool GetDetailAIDesignPositionForATK(AI_STATE state, CharacterSoldierKind kind, Ser_Soldier soldier, ref Vector3 position)
    {
        bool resultForGettingPosition = false;
        List<AIDeployDesign> suitableDeployDesignList = FindAIDeployDesigns(state, kind);
        AI_POSITION_TARGET[] positionStepArr = new AI_POSITION_TARGET[]
        {
            AI_POSITION_TARGET.NEAR,
            AI_POSITION_TARGET.SIDE,
            AI_POSITION_TARGET.FRONT,
            AI_POSITION_TARGET.BEHIND,
        };

        for (int i = 0, length0 = positionStepArr.Length; i < length0; ++i)
        {
            AI_POSITION_TARGET positionTarget = positionStepArr[i];

            for (int j = 0, length = suitableDeployDesignList.Count; j < length; ++j)
            {
                AIDeployDesign deployDesign = suitableDeployDesignList[j]; // Suitable design
                if (deployDesign.PositionTarget == positionTarget)
                {
                    deployDesign.Kind = kind;
                    resultForGettingPosition = GetDeployPositionRelativeDesign(state, deployDesign, soldier, ref position);
                    if (resultForGettingPosition)
                    {
                        j = length;
                        i = length0;
                        break;
                    }
                }
            } 
        }

        if (!resultForGettingPosition && suitableDeployDesignList.Count > 0)
        {
            int pick = Random.Range(0, suitableDeployDesignList.Count);
            AIDeployDesign deployDesign = suitableDeployDesignList[pick]; // Suitable design
            deployDesign.Kind = kind;
            resultForGettingPosition = GetDeployPositionRelativeDesign(_State, deployDesign, soldier, ref position);
        }

        return resultForGettingPosition;
    }

    /// <summary>
    /// Builds a five-entry roster: the characters newly unlocked at the group's end level come
    /// first, then distinct random picks from the group's other characters, drawn without
    /// replacement. The group must have enough remaining characters to fill the rest, because an
    /// empty list makes the pick index fail.
    /// </summary>
    protected virtual AICharacterKind[] GetAICharacterKindDesigns(AICharacterGroup group)
    {
        const int LIMIT = 5;
        CharacterSoldierKind[] newUnlockedCharacters = DesignHelper.GetDesignUnlockNewCharacterByLevel(group.EndLevelIndex);
        List<CharacterSoldierKind> alternateAICharacters = new List<CharacterSoldierKind>(group.Characters);
        
        AICharacterKind[] designKind = new AICharacterKind[LIMIT];
        int newAISoldierOffset = 0;
        for (int i = 0, length = designKind.Length; i < length; ++i)
        {
            if (i < newUnlockedCharacters.Length)
            {
                designKind[i] = new AICharacterKind();
                designKind[i].Kind = newUnlockedCharacters[i];
                Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(designKind[i].Kind.SoldierRace, designKind[i].Kind.SoldierClass, 1);
                // Kinds with Range above 0.2 are tagged RANGE and the rest MELEE, the same split
                // used in the other roster builders.
                designKind[i].BattleAttackType = soldierData.Range > _DELAY_SPAWN_MAX_TIME ? AI_SOLDIER_BATTLE_ATTACK_TYPE.RANGE : AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
                designKind[i].SoldierBattleType = DesignHelper.GetDesignAISoldierBattleType(designKind[i].Kind.SoldierClass);
                newAISoldierOffset += 1;
            }
            else
            {
                break;
            }
        }

        // Remove if same alternate and in new design
        for (int i = 0; i < newAISoldierOffset; ++i)
        {
            for (int j = 0, length2 = alternateAICharacters.Count; j < length2; ++j)
            {
                if (designKind[i].Kind.SoldierRace == alternateAICharacters[j].SoldierRace)
                {
                    if (designKind[i].Kind.SoldierClass == alternateAICharacters[j].SoldierClass)
                    {
                        alternateAICharacters.RemoveAt(j);
                        break;
                    }
                }
            }
        }

        // Generate Alternate kind
        for (int i = newAISoldierOffset; i < LIMIT; ++i)
        {
            int pick = Random.Range(0, alternateAICharacters.Count);
            designKind[i] = new AICharacterKind();
            designKind[i].Kind = alternateAICharacters[pick];
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(designKind[i].Kind.SoldierRace, designKind[i].Kind.SoldierClass, 1);
            designKind[i].BattleAttackType = soldierData.Range > _DELAY_SPAWN_MAX_TIME ? AI_SOLDIER_BATTLE_ATTACK_TYPE.RANGE : AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
            designKind[i].SoldierBattleType = DesignHelper.GetDesignAISoldierBattleType(designKind[i].Kind.SoldierClass);
            alternateAICharacters.RemoveAt(pick);
        }

        return designKind;
    } 

    /// <summary>
    /// For each of the five scene slot kinds, takes the first counter kind whose class appears in
    /// the level's bonus pool, matching on class alone and using the counter's race. Each matched
    /// pool entry is used up, and slots without a match are later filled at random. The result
    /// holds the matched kinds first and can have fewer than five entries.
    /// </summary>
    protected virtual AICharacterKind[] GetAICharacterKindDesignsBaseOnDesignPool(int level)
    {
        List<AICharacterKind> designKindList = new List<AICharacterKind>();
        CharacterSoldierKind[] aiTeam = new CharacterSoldierKind[]
        {
            new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_1_RACE, PLAYER_SCENE_DATA.SLOT_1_CLASS),
            new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_2_RACE, PLAYER_SCENE_DATA.SLOT_2_CLASS),
            new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_3_RACE, PLAYER_SCENE_DATA.SLOT_3_CLASS),
            new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_4_RACE, PLAYER_SCENE_DATA.SLOT_4_CLASS),
            new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_5_RACE, PLAYER_SCENE_DATA.SLOT_5_CLASS),
        };
        List<CharacterSoldierKind> unlockCharacters = DesignHelper.GetDesignBonusCharacterByLevel(level);
        CharacterSoldierKind[] alternateAICharacters = unlockCharacters.ToArray();
        // The pool is copied to an array first, so emptying this list and trimming its capacity
        // leaves the array that the rest of the method works on untouched.
        unlockCharacters.Clear();
        unlockCharacters.Capacity = 0;
      
        const int LIMIT = 5;
        int alternateAISoldierOffset = 0;
        for (int i = 0; i < LIMIT; ++i)
        {
            AICharacterKind aiCharKind = new AICharacterKind();
            CharacterSoldierKind[] designCounterTable = DesignHelper.GetDesignAICounterSoldier(aiTeam[i]);
            for (int k = 0, lengthDesignCounterTable = designCounterTable.Length; k < lengthDesignCounterTable; k++)
            {
                CharacterSoldierKind designCounter = designCounterTable[k];
                for (int j = 0, length3 = alternateAICharacters.Length; j < length3; ++j)
                {
                    CharacterSoldierKind alternateAICharKind = alternateAICharacters[j];
                    if (designCounter.SoldierClass == alternateAICharKind.SoldierClass)
                    {
                        Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(designCounter.SoldierRace, designCounter.SoldierClass, 1);
                        aiCharKind.Kind = new CharacterSoldierKind( designCounter.SoldierRace, designCounter.SoldierClass );
                        aiCharKind.BattleAttackType = soldierData.Range > _DELAY_SPAWN_MAX_TIME ? AI_SOLDIER_BATTLE_ATTACK_TYPE.RANGE : AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
                        aiCharKind.SoldierBattleType = DesignHelper.GetDesignAISoldierBattleType(aiCharKind.Kind.SoldierClass);
                        // Marking the entry NONE removes it from later matches and from the random
                        // fill.
                        alternateAICharacters[j].SoldierRace = SOLDIER_RACE.NONE;
                        alternateAICharacters[j].SoldierClass = SOLDIER_CLASS.NONE;
                        k = lengthDesignCounterTable;
                        j = length3;
                    }
                }
            }
            // Not Found
            if (aiCharKind.Kind.SoldierRace == SOLDIER_RACE.NONE || aiCharKind.Kind.SoldierClass == SOLDIER_CLASS.NONE)
            {
                alternateAISoldierOffset += 1;
            }
            else
            {
                designKindList.Add(aiCharKind);
            }
        }

        // Generate Alternate kind
        int generated = 0;
        // Slots with no counter match are filled at random from unused pool entries; only as
        // many slots are filled as usable entries remain.
        int usableAlternates = 0;
        for (int i = 0, length = alternateAICharacters.Length; i < length; ++i)
        {
            if (alternateAICharacters[i].SoldierRace != SOLDIER_RACE.NONE && alternateAICharacters[i].SoldierClass != SOLDIER_CLASS.NONE)
            {
                usableAlternates += 1;
            }
        }
        alternateAISoldierOffset = Mathf.Min(alternateAISoldierOffset, usableAlternates);
        // Retry loop: picks that land on used entries are redrawn, and it ends because the target
        // count was capped at the number of usable entries. For example, a pool of 6 with 3
        // matched and 2 unmatched slots adds 2 more, for 5 in total.
        while (generated < alternateAISoldierOffset)
        {
            int pick = Random.Range(0, alternateAICharacters.Length);
            CharacterSoldierKind pickKind = alternateAICharacters[pick];
            if (pickKind.SoldierRace != SOLDIER_RACE.NONE && pickKind.SoldierClass != SOLDIER_CLASS.NONE)
            {
                Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(pickKind.SoldierRace, pickKind.SoldierClass, 1);
                AICharacterKind designKind = new AICharacterKind();
                designKind.Kind = new CharacterSoldierKind( pickKind.SoldierRace, pickKind.SoldierClass );
                designKind.BattleAttackType = soldierData.Range > _DELAY_SPAWN_MAX_TIME ? AI_SOLDIER_BATTLE_ATTACK_TYPE.RANGE : AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
                designKind.SoldierBattleType = DesignHelper.GetDesignAISoldierBattleType(designKind.Kind.SoldierClass);
                designKindList.Add(designKind);
                alternateAICharacters[pick].SoldierRace = SOLDIER_RACE.NONE;
                alternateAICharacters[pick].SoldierClass = SOLDIER_CLASS.NONE;
                generated += 1;
            }
        }

        return designKindList.ToArray();
    }

    /// <summary>
    /// Always returns five entries, filled by DesignHelper for the given level and tagged the same
    /// way as the other roster builders.
    /// </summary>
    protected virtual AICharacterKind[] GetAICharacterKindDesignsReadyTeam(int level)
    {
        AICharacterKind[] DesignKindList = new AICharacterKind[5];
        
        int size = DesignKindList.Length;
        CharacterSoldierKind[] CharacterSoldierKindList = new CharacterSoldierKind[size];

        DesignHelper.GetDesignReadyTeam(ref CharacterSoldierKindList, level);

        for (int i = 0; i < size; i++)
        {
            CharacterSoldierKind CharacterKind = CharacterSoldierKindList[i];
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(CharacterKind.SoldierRace, CharacterKind.SoldierClass, 1);
            AICharacterKind DS = new AICharacterKind();
            DS.Kind = new CharacterSoldierKind(CharacterKind.SoldierRace, CharacterKind.SoldierClass);
            DS.BattleAttackType = soldierData.Range > _DELAY_SPAWN_MAX_TIME ? AI_SOLDIER_BATTLE_ATTACK_TYPE.RANGE : AI_SOLDIER_BATTLE_ATTACK_TYPE.MELEE;
            DS.SoldierBattleType = DesignHelper.GetDesignAISoldierBattleType(DS.Kind.SoldierClass);

            DesignKindList[i] = DS;
        }

        return DesignKindList;
    }

    /// <summary>
    /// Takes the first server kingdom whose ClientID differs from the AI's, and searches again only
    /// while none has been found.
    /// </summary>
    protected virtual void FindEnemyKingdom()
    {
        if (_EnemyKingdom == null)
        {
            for (int i = 0, length = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i < length; i++)
            {
                if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(
                    AIManagerController.ClientID))
                {
                    _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// True only while this kingdom's wall pillar stands and an attacking unit is found less than 2
    /// units from that wall.
    /// </summary>
    protected virtual bool GetIsWallUnderAttack()
    {
        bool result = false;
        if (kingdom.Pillars[ (int)PILLAR_KIND.WALL_PILLAR ].State != PILLAR_STATE.DEATH)
        {
            Vector3 outPosition;
            outPosition = new Vector3();
            result = GetAtkUnitPosition(ref outPosition);
            if (result)
            {
                float distFromWall = (outPosition - kingdom.Pillars[(int)PILLAR_KIND.WALL_PILLAR].GetPosition()).magnitude;
                if (distFromWall < 2)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
        }

        return result;
    }

    protected virtual bool GetIsCastleUnderAttack()
    {
        return false;
    }

    /// <summary>
    /// Returns the slot with the lowest level-1 cost, keeping the earliest slot on ties; it reads
    /// slot 0 first, so the roster must not be empty.
    /// </summary>
    protected virtual int GetLowestEnergyUnitIndex()
    {
        int result = 0;
        int lowestEnergy = DesignHelper.
            GetDesignSoldierData(EquipedAICharacterKind[result].Kind.SoldierRace, EquipedAICharacterKind[result].Kind.SoldierClass, 1).
            Cost;
            ;
        int minCost = lowestEnergy;
        for (int i = 0, length = EquipedAICharacterKind.Length; i < length; ++i)
        {
            lowestEnergy = lowestEnergy = DesignHelper.
            GetDesignSoldierData(EquipedAICharacterKind[i].Kind.SoldierRace, EquipedAICharacterKind[i].Kind.SoldierClass, 1).
            Cost;
            if (minCost > lowestEnergy)
            {
                minCost = lowestEnergy;
                result = i;
            }
        }

        return result;
    }

    /// <summary>
    /// Melee here means a level-1 Range of at most 0.2. It returns the cheapest such slot, for
    /// example slot 2 when the melee costs are 3 and 2, and falls back to the cheapest slot of any
    /// kind when no melee slot exists.
    /// </summary>
    protected virtual int GetLowestEnergyMeleeUnitIndex()
    {
        float radius = _DELAY_SPAWN_MAX_TIME;
        int isFound = -1;
        int minCost = System.Int32.MaxValue;
        for (int i = 0, length = EquipedAICharacterKind.Length; i < length; ++i)
        {
            CharacterSoldierKind kind = EquipedAICharacterKind[i].Kind;
            Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(kind.SoldierRace, kind.SoldierClass, 1);
            if (soldierData.Range <= radius)
            {
                if (soldierData.Cost < minCost)
                {
                    minCost = soldierData.Cost;
                    isFound = i;
                }
            }
        }

        if (isFound == -1)
        {
            isFound = GetLowestEnergyUnitIndex();
        }
        return isFound;
    }

    /// <summary>
    /// True when any living enemy soldier in an active, non-waiting team has reached x of 1.25 or
    /// more.
    /// </summary>
    protected virtual bool GetIsHaveEnemyOnLand()
    {
        bool result = false;
        float fieldOffset = 1.25f;

        // Find Landing
        for (int i = 0, length = _EnemyKingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];
            if (enemyTeamSoldier.State != TEAM_STATE.DEATH && enemyTeamSoldier.State != TEAM_STATE.WAIT &&
                enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                for (int j = 0, length2 = enemyTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[j];
                    if (enemySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        if (enemySoldier.GetPosition().x >= fieldOffset)
                        {
                            result = true;
                            j = length2;
                            i = length;
                        }
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Counts every soldier in every team outside BOW_MAN teams, whether or not it is alive.
    /// </summary>
    protected virtual int GetSoldierCount()
    {
        int result = 0;
        for (int i = 0, length = kingdom.TeamSoldiers.Count; i < length; i++)
        {
            if (kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                result += kingdom.TeamSoldiers[i].Soldiers.Count;
            }
        }

        return result;

    }

    /// <summary>
    /// Like GetSoldierCount but for the enemy, and likewise ignores death states, which is what
    /// lets HandleState leave the opening.
    /// </summary>
    protected virtual int GetEnemySoldierCount()
    {
        int result = 0;
        for (int i = 0, length = _EnemyKingdom.TeamSoldiers.Count; i < length; i++)
        {
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                result += _EnemyKingdom.TeamSoldiers[i].Soldiers.Count;
            }
        }

        return result;
    }

    /// <summary>
    /// Counts living enemy soldiers in living teams outside BOW_MAN teams whose own type is melee.
    /// </summary>
    protected virtual int GetEnemyMeleeSoldierCount()
    {
        int result = 0;
        for (int i = 0, length = _EnemyKingdom.TeamSoldiers.Count; i < length; i++)
        {
            ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];
            if (enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && enemyTeamSoldier.State != TEAM_STATE.DEATH)
            {
                for (int j = 0, length2 = enemyTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[j];
                    if (enemySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        if (enemySoldier.GetIsMeleeType())
                            result += 1;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Counts living enemy soldiers in living teams outside BOW_MAN teams whose own type is ranger.
    /// </summary>
    protected virtual int GetEnemyRangerSoldierCount()
    {
        int result = 0;
        for (int i = 0, length = _EnemyKingdom.TeamSoldiers.Count; i < length; i++)
        {
            ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];
            if (enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && enemyTeamSoldier.State != TEAM_STATE.DEATH)
            {
                for (int j = 0, length2 = enemyTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[j];
                    if (enemySoldier.State != SOLDIER_STATE.DEATH)
                    {
                        if (enemySoldier.GetIsRangerType())
                            result += 1;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same test as CheckIsTimeForUpgrade, but it is also false while defending. For example, with
    /// a max stamina of 10, the cooldown must be below 5.
    /// </summary>
    protected virtual bool CheckDelayForUpgrade()
    {
        bool result = false;
        if (kingdom.Level < GAME_SETTING.MAX_LEVEL)
        {
            result = kingdom.UpgradeManager.CooldownUpgrade < (kingdom.StaminaManager.GetMaxStamina() * 0.5f);
        }
        else
        {
            result = false;
        }

        if (result && _State == AI_STATE.DEFEND)
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// True below max level while the upgrade cooldown is under half of max stamina; it does not
    /// look at the current state.
    /// </summary>
    protected virtual bool CheckIsTimeForUpgrade()
    {
        bool result = false;

        if (kingdom.Level < GAME_SETTING.MAX_LEVEL)
        {
            result = kingdom.UpgradeManager.CooldownUpgrade < (kingdom.StaminaManager.GetMaxStamina() * 0.5f);
        }

        return result;
    }

    protected virtual bool CheckIsMelee(Ser_Soldier designData)
    {
        // Casts the design's numeric race and class to their enums and asks ServerSoldier for the
        // melee test.
        return ServerSoldier.IsMeleeType((SOLDIER_RACE)designData.Race, (SOLDIER_CLASS)designData.JobClass);
    }

    protected virtual bool CheckIsRanger(Ser_Soldier designData)
    {
        // Same casts as CheckIsMelee, used for the ranger test that chooses fallback positions and
        // the corner-region exemption.
        return ServerSoldier.IsRangerType((SOLDIER_RACE)designData.Race, (SOLDIER_CLASS)designData.JobClass);
    }

    protected override bool UpgradeKingdom()
    {
        // Returns the base result unchanged; HandleUpgrade relies on that result to tell whether
        // the upgrade happened.
        return base.UpgradeKingdom();
    }


}
