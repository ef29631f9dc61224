/*
 * Runs a computer-controlled opponent that, on every update, reads soldier counts, soldier costs
 * and the state of both sides' wall pillars, picks one of several stances, and spawns or upgrades
 * to match. AwakeInitialize first fills five equipment slots (attack, rush attack, defend, rush
 * defend, support) from design data, and Initialize finds the opposing kingdom and primes both
 * timers. UpdateAI then recomputes the stance from scratch each tick. The stance handler picks a
 * slot if none is pending, and HandleSpawnSoldier deploys that slot once stamina and the spawn
 * delay allow. _SelectedIndex is the state shared between choosing and spawning: -1 means nothing
 * is pending, and a pending choice survives stance changes until it is deployed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FrontierAI_P3 : FrontierAI
{
    /// <summary>
    /// Stances recomputed every tick by HandleState. INIT is only set in Awake and is never chosen
    /// again once UpdateAI has run.
    /// </summary>
    private enum AI_STATE
    {
        INIT,
        WAIT_UPGRADE,
        ATTACK,
        DEFEND,
        RUSH_ATTACK,
        RUSH_DEFEND
    }

    /// <summary>
    /// First kingdom whose ClientID differs from this AI's. Once found it is cached for the rest of
    /// the match.
    /// </summary>
    private ServerKingdom _EnemyKingdom;

    private const float _MAX_DELAY_UPGRADE = 14f;
    /// <summary>
    /// Counts down only while the stance is WAIT_UPGRADE, so whatever time is left carries over
    /// between upgrade windows.
    /// </summary>
    private float _DelayUpgradeTime;

    /// <summary>
    /// Index into EquippedSlots for the next soldier to deploy, or -1 when none is pending.
    /// </summary>
    private int _SelectedIndex;

    /// <summary>
    /// The five slot indices must stay distinct and within 0..4, because GetEquippmentCharacter
    /// writes into an array of length 5. ATTACK_INDEX has no initialiser, so it takes the int
    /// default of 0.
    /// </summary>
    private readonly int ATTACK_INDEX;
    private readonly int RUSH_ATTACK_INDEX = 1;
    private readonly int DEFEND_INDEX = 2;
    private readonly int RUSH_DEFEND_INDEX = 3;
    private readonly int SUPPORT_INDEX = 4;

    private const float _DELAY_SPAWN_MAX_TIME = 3f;
    private const float _DELAY_SPAWN_MIN_TIME = 2f;
    /// <summary>
    /// Remaining wait before the next spawn. It is reset to a random 2–3 seconds after each
    /// deployment.
    /// </summary>
    private float _DelaySpawnTime;

    private AI_STATE _State;

    #region Unity methods

    protected override void Awake()
    {
        base.Awake();

        _State = FrontierAI_P3.AI_STATE.INIT;
    }

    #endregion // Unity methods

    #region FrontierAI implements

    public override void AwakeInitialize()
    {
        // Equipment depends on the player's level and rank, so harder player profiles can give the
        // AI a different set of soldiers.
        AICharacterGroup designAIData = DesignHelper.GetDesignAIData(PlayerData.Instance.PlayerDataFile.Level, PlayerData.Instance.PlayerDataFile.RankID);

        this.EquippedSlots = this.GetEquippmentCharacter(designAIData);

        // Starts with no pending soldier, so the first stance handler to run makes the first
        // choice.
        _SelectedIndex = -1;
    }

    public override void Initialize()
    {
        base.Initialize();

        this.FindEnemyKingdom();

        _DelayUpgradeTime = _MAX_DELAY_UPGRADE;

        _DelaySpawnTime = _DELAY_SPAWN_MAX_TIME;
    }

    public override void UpdateAI(float updateTime)
    {
        // Retried every tick because the lookup does nothing once a kingdom is cached, and it
        // keeps searching while none has been found.
        this.FindEnemyKingdom();

        // The stance must be settled before dispatch. Both the handler chosen below and the spawn
        // height in GetSoldierPosition read _State.
        this.HandleState();

        switch (_State)
        {
            case FrontierAI_P3.AI_STATE.ATTACK:
                this.HandleAttack(updateTime);
                break;

            case FrontierAI_P3.AI_STATE.RUSH_ATTACK:
                this.HandleRushAttack(updateTime);
                break;

            
            case FrontierAI_P3.AI_STATE.DEFEND:
                this.HandleDefend(updateTime);
                break;

            case FrontierAI_P3.AI_STATE.RUSH_DEFEND:
                this.HandleRushDefend(updateTime);
                break;

            case FrontierAI_P3.AI_STATE.WAIT_UPGRADE:
                this.HandleUpgrade(updateTime);
                break;
        }

        // No spawning during an upgrade wait, so stamina is left for UpgradeKingdom. A pending
        // choice is kept and deployed once the stance leaves WAIT_UPGRADE.
        if (_State != FrontierAI_P3.AI_STATE.WAIT_UPGRADE)
        {
            if (_State != FrontierAI_P3.AI_STATE.INIT)
            {
                if (_SelectedIndex != -1)
                {
                    this.HandleSpawnSoldier(updateTime);
                }
            }
        }
    }

    #endregion // FrontierAI implements

    #region State handlers

    private void HandleState()
    {
        // Both totals start at zero because the counting helpers add to the ref value rather than
        // overwrite it.
        int totalSoldierEnergy = 0, totalEnemyEnergy = 0;
        int soldierCount = this.GetSoldierCount(ref totalSoldierEnergy);
        int enemySoldierCount = this.GetEnemySoldierCount(ref totalEnemyEnergy);

        bool isAttack = this.CheckInAttackPhase(soldierCount, enemySoldierCount);
        bool isRushAttack = this.CheckInRushAttackPhase(totalSoldierEnergy, totalEnemyEnergy);

        bool isDefend = this.CheckInDefendPhase(soldierCount, enemySoldierCount);
        bool isRushDefend = this.CheckInRushDefendPhase(totalSoldierEnergy, totalEnemyEnergy);

        // Priority order: rush defend, then rush attack, then plain attack (only when not also in
        // the defend phase), and everything else falls to DEFEND. For example, 3 soldiers against
        // 5 with both walls up gives isAttack true (3 >= 5/2 = 2) and isDefend true (3 < 5).
        // Without either rush condition, the stance becomes DEFEND.
        if (isDefend && isRushDefend)
            _State = FrontierAI_P3.AI_STATE.RUSH_DEFEND;
        else if (isAttack && isRushAttack)
            _State = FrontierAI_P3.AI_STATE.RUSH_ATTACK;
        else if (isAttack && !isDefend)
            _State = FrontierAI_P3.AI_STATE.ATTACK;
        else
            _State = FrontierAI_P3.AI_STATE.DEFEND;

        // Only the two non-rush stances can give way to an upgrade wait. Rush stances keep
        // spawning whatever the upgrade condition says.
        if (_State == FrontierAI_P3.AI_STATE.ATTACK || _State == FrontierAI_P3.AI_STATE.DEFEND)
        {
            if (this.CheckDelayForUpgrade())
                _State = FrontierAI_P3.AI_STATE.WAIT_UPGRADE;
        }
    }

    private void HandleAttack(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            // The two Random.value draws are independent. Attack slot 65%, support 0.35 × 0.8 =
            // 28%, rush attack 7%.
            if (UnityEngine.Random.value > 0.35f)
                _SelectedIndex = ATTACK_INDEX;
            else if (UnityEngine.Random.value > 0.2)
                _SelectedIndex = SUPPORT_INDEX;
            else
                _SelectedIndex = RUSH_ATTACK_INDEX;
        }
    }

    private void HandleRushAttack(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            // Rush attack slot 80%, plain attack 20%.
            if (UnityEngine.Random.value > 0.2f)
                _SelectedIndex = RUSH_ATTACK_INDEX;
            else
                _SelectedIndex = ATTACK_INDEX;
        }
    }

    private void HandleDefend(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            // Defend slot 50%, support 0.5 × 0.75 = 37.5%, rush defend 12.5%.
            if (UnityEngine.Random.value > 0.5f)
                _SelectedIndex = DEFEND_INDEX;
            else if (UnityEngine.Random.value > 0.25f)
                _SelectedIndex = SUPPORT_INDEX;
            else
                _SelectedIndex = RUSH_DEFEND_INDEX;
        }
    }

    private void HandleRushDefend(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            // Rush defend slot 40%, defend 0.6 × 0.75 = 45%, support 15%.
            if (UnityEngine.Random.value >= 0.6)
                _SelectedIndex = RUSH_DEFEND_INDEX;
            else if (UnityEngine.Random.value >= 0.25f)
                _SelectedIndex = DEFEND_INDEX;
            else
                _SelectedIndex = SUPPORT_INDEX;
        }
    }

    private void HandleUpgrade(float updateTime)
    {
        _DelayUpgradeTime -= updateTime;
        // After 14 seconds of accumulated WAIT_UPGRADE time, the timer resets and one upgrade is
        // issued. UpgradeKingdom itself spends the stamina without checking it.
        if (_DelayUpgradeTime <= 0f)
        {
            _DelayUpgradeTime = _MAX_DELAY_UPGRADE;

            this.UpgradeKingdom();
        }
    }

    private void HandleSpawnSoldier(float updateTime)
    {
        // The countdown stops at or below zero, so a soldier that cannot be afforded yet spawns as
        // soon as stamina allows, with no extra wait.
        if (_DelaySpawnTime > 0f)
        {
            _DelaySpawnTime -= updateTime;
        }

        // The cost is looked up for the kingdom's current level, so the same slot can cost more
        // after an upgrade.
        int soldierCost = DesignHelper.GetDesignSoldierData(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, this.kingdom.Level).Cost;

        if (soldierCost <= this.kingdom.StaminaManager.GetCurrentStamina() && _DelaySpawnTime <= 0f)
        {
            Vector3 soldierPos = this.GetSoldierPosition();
            this.DeployArmy(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, soldierPos);
            // Clearing the choice lets the next tick's stance handler pick again under whatever
            // stance is current then.
            _SelectedIndex = -1;

            // The float overload of Random.Range returns a value between 2 and 3 seconds
            // inclusive.
            _DelaySpawnTime = UnityEngine.Random.Range(_DELAY_SPAWN_MIN_TIME, _DELAY_SPAWN_MAX_TIME);
        }
    }

    #endregion // State handlers

    #region Helpers

    private void FindEnemyKingdom()
    {
        if (_EnemyKingdom == null)
        {
            // Takes the first kingdom with a different ClientID. With no such kingdom, the field
            // stays null.
            for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; ++i)
            {
                if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(AIManagerController.ClientID))
                {
                    _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                    break;
                }
            }
        }
    }

    private bool CheckInAttackPhase(int soldierCount, int enemySoldierCount)
    {
        bool isAttackPhase = false;
        // Integer division lowers the bar. With the enemy wall pillar dead and 7 enemy soldiers, 7
        // / 3 = 2, so 2 soldiers are enough. With the wall up, 7 / 2 = 3 are needed.
        if (_EnemyKingdom.GetWallPillar().State == PILLAR_STATE.DEATH && soldierCount >= enemySoldierCount / 3)
        {
            isAttackPhase = true;
        }
        else if (_EnemyKingdom.GetWallPillar().State != PILLAR_STATE.DEATH && soldierCount >= enemySoldierCount / 2)
        {
            isAttackPhase = true;
        }
        else if (soldierCount == 0 && enemySoldierCount == 0)
            isAttackPhase = true;

        return isAttackPhase;
    }

    private bool CheckInRushAttackPhase(int totalSoldierCost, int totalEnemySoldierCost)
    {
        bool canRushAttack = false;

        // Compares the per-team cost sums from the counting helpers. Equal zero totals never pass,
        // since 0 > 0 is false.
        if (totalSoldierCost > totalEnemySoldierCost * 2)
        {
            canRushAttack = true;
        }
        else if (_EnemyKingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            // Get enemy kingdom main pillar distance
            Vector3 enemyPillarPos = _EnemyKingdom.GetMainPillar().GetPosition();
            int teamSoldiersLen = this.kingdom.TeamSoldiers.Count;
            // Compared against sqrMagnitude, so 16 means a distance of 4 units from the enemy main
            // pillar. Every team is scanned here, bowmen included.
            float attackDistance = 16f;
            for (int i = 0; i < teamSoldiersLen; ++i)
            {
                int soldiersLen = this.kingdom.TeamSoldiers[i].Soldiers.Count;
                for (int n = 0; n < soldiersLen; ++n)
                {
                    float distSqr = (enemyPillarPos - this.kingdom.TeamSoldiers[i].Soldiers[n].GetPosition()).sqrMagnitude;
                    if (distSqr <= attackDistance)
                    {
                        canRushAttack = true;
                        break;
                    }
                }

                if (canRushAttack)
                    break;
            }
        }

        return canRushAttack;
    }

    private bool CheckInDefendPhase(int soldierCount, int enemySoldierCount)
    {
        bool isDefend = false;
        // Once this side's wall pillar is dead, a tie in soldier count already triggers defence.
        // While it stands, the AI must be strictly outnumbered.
        if (this.kingdom.GetWallPillar().State == PILLAR_STATE.DEATH && soldierCount <= enemySoldierCount)
        {
            isDefend = true;
        }
        else if (this.kingdom.GetWallPillar().State != PILLAR_STATE.DEATH && soldierCount < enemySoldierCount)
        {
            isDefend = true;
        }

        return isDefend;
    }

    private bool CheckInRushDefendPhase(int totalSoldierCost, int totalEnemySoldierCost)
    {
        bool canRushAttack = false;

        // Mirror of CheckInRushAttackPhase with the roles swapped: enemy cost above twice this
        // side's, or an enemy soldier close to this side's main pillar.
        if (totalEnemySoldierCost > totalSoldierCost * 2)
        {
            canRushAttack = true;
        }
        else if (this.kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            // Get kingdom main pillar distance
            Vector3 pillarPos = this.kingdom.GetMainPillar().GetPosition();
            int teamSoldiersLen = _EnemyKingdom.TeamSoldiers.Count;
            // A squared distance of 12 corresponds to about 3.46 units around this side's main
            // pillar, a tighter ring than the 4 units used for the rush attack check.
            float attackDistance = 12f;
            for (int i = 0; i < teamSoldiersLen; ++i)
            {
                int soldiersLen = _EnemyKingdom.TeamSoldiers[i].Soldiers.Count;
                for (int n = 0; n < soldiersLen; ++n)
                {
                    float distSqr = (pillarPos - _EnemyKingdom.TeamSoldiers[i].Soldiers[n].GetPosition()).sqrMagnitude;
                    if (distSqr <= attackDistance)
                    {
                        canRushAttack = true;
                        break;
                    }
                }

                if (canRushAttack)
                    break;
            }
        }

        return canRushAttack;
    }

    private int GetSoldierCount(ref int totalEnergy)
    {
        int teamSoldiersLen = this.kingdom.TeamSoldiers.Count;
        int soldierCount = 0;
        for (int i = 0; i < teamSoldiersLen; ++i)
        {
            // Teams whose TeamBestJob is BOW_MAN are left out of both the count and the energy
            // total.
            if (this.kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                soldierCount += this.kingdom.TeamSoldiers[i].Soldiers.Count;
                if (this.kingdom.TeamSoldiers[i].Soldiers.Count > 0)
                    totalEnergy += this.kingdom.TeamSoldiers[i].Soldiers[0].Design_Data.Cost;
            }
        }

        return soldierCount;
    }

    private int GetEnemySoldierCount(ref int totalEnergy)
    {
        int teamSoldiersLen = _EnemyKingdom.TeamSoldiers.Count;
        int soldierCount = 0;
        for (int i = 0; i < teamSoldiersLen; ++i)
        {
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                soldierCount += _EnemyKingdom.TeamSoldiers[i].Soldiers.Count;
                if (_EnemyKingdom.TeamSoldiers[i].Soldiers.Count > 0)
                    totalEnergy += _EnemyKingdom.TeamSoldiers[i].Soldiers[0].Design_Data.Cost;
            }
        }

        return soldierCount;
    }

    private bool CheckDelayForUpgrade()
    {
        // True when the upgrade manager's CooldownUpgrade is below 75% of maximum stamina. For
        // example, with 20 max stamina that means below 15.
        return this.kingdom.UpgradeManager.CooldownUpgrade < this.kingdom.StaminaManager.GetMaxStamina() * 0.75f;
    }

    private void UpgradeKingdom()
    {
        int upgradeCost = this.kingdom.UpgradeManager.EnergyUpgrade;
        // Stamina is spent here before the command is sent to the host game manager, which carries
        // out the upgrade for this AI's ClientID.
        AIManagerController.SpendStamina(upgradeCost);

        Command commandUpgrade = new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[] { this.AIManagerController.ClientID });
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(commandUpgrade);
    }

    private Vector3 GetSoldierPosition()
    {
        // The x comes from GetFarthestPosition; only y is varied per stance.
        Vector3 soldierPos = this.GetFarthestPosition();

        if (_State == FrontierAI_P3.AI_STATE.ATTACK)
        {
            // ATTACK: y = -1.5 with 40%, y = 1.5 with 0.6 × 0.8 = 48%, otherwise the base 0.35
            // (12%).
            if (UnityEngine.Random.value > 0.6f)
            {
                soldierPos.y = -1.5f;
            }
            else if (UnityEngine.Random.value > 0.2f)
            {
                soldierPos.y = 1.5f;
            }
        }
        else if (_State == FrontierAI_P3.AI_STATE.RUSH_ATTACK)
        {
            // RUSH_ATTACK stays near the middle: y = -0.5 with 10%, y = 0.5 with 0.9 × 0.2 = 18%,
            // and the base 0.35 the remaining 72%.
            if (UnityEngine.Random.value > 0.9f)
            {
                soldierPos.y = -0.5f;
            }
            else if (UnityEngine.Random.value > 0.8f)
            {
                soldierPos.y = 0.5f;
            }
        }
        else if (_State == FrontierAI_P3.AI_STATE.DEFEND)
        {
            // Both defend stances always move the spawn off the base line, to ±1.8 or ±2 with
            // equal odds.
            if (UnityEngine.Random.value > 0.5f)
            {
                soldierPos.y = -1.8f;
            }
            else
            {
                soldierPos.y = 1.8f;
            }
        }
        else if (_State == FrontierAI_P3.AI_STATE.RUSH_DEFEND)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                soldierPos.y = -2f;
            }
            else
            {
                soldierPos.y = 2f;
            }
        }
        
        return soldierPos;
    }

    private Vector3 GetFarthestPosition()
    {
        Vector3 farPoint = PineUtil.VECTOR_3_ZERO;
        // Base spawn row. The x starts from PineUtil.VECTOR_3_ZERO, or 4 once this side's wall
        // pillar is dead.
        farPoint.y = 0.35f;

        if (this.kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            farPoint.x = 4f;
        }

        // Despite its name, this becomes true as soon as any non-bowman team exists, even one
        // holding no soldiers. The enemy scan below therefore runs only when this side has no
        // non-bowman team at all.
        bool isEmptyTeam = false;

        int teamSoldiersLen = this.kingdom.TeamSoldiers.Count;
        for (int i = 0; i < teamSoldiersLen; ++i)
        {
            if (this.kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                isEmptyTeam = true;
                int soldiersLen = this.kingdom.TeamSoldiers[i].Soldiers.Count;
                for (int n = 0; n < soldiersLen; ++n)
                {
                    Vector3 soldierPos = this.kingdom.TeamSoldiers[i].Soldiers[n].GetPosition();
                    // Keeps the smallest x among this side's non-bowman soldiers.
                    if (farPoint.x > soldierPos.x)
                    {
                        farPoint.x = soldierPos.x;
                    }
                }
            }
        }

        if (!isEmptyTeam && this.kingdom.GetWallPillar().State != PILLAR_STATE.DEATH)
        {
            // Find enemy the farthest position
            int enemyTeamSoldierLen = _EnemyKingdom.TeamSoldiers.Count;
            for (int i = 0; i < enemyTeamSoldierLen; ++i)
            {
                if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
                {
                    isEmptyTeam = true;
                    int soldiersLen = _EnemyKingdom.TeamSoldiers[i].Soldiers.Count;
                    for (int n = 0; n < soldiersLen; ++n)
                    {
                        Vector3 soldierPos = _EnemyKingdom.TeamSoldiers[i].Soldiers[n].GetPosition();
                        // Only enemies with positive x are considered. The stored x is the enemy's
                        // x plus 0.5, and later enemies are compared against that raised value.
                        // Enemies at 1.0 then 1.3 give 1.5, and the second enemy does not change
                        // it.
                        if (soldierPos.x > 0f && farPoint.x < soldierPos.x)
                        {
                            farPoint.x = soldierPos.x + 0.5f;
                        }
                    }
                }
            }
        }

        // An x strictly between 2.5 and 3.5 is pushed out to 4. For example, 3.0 becomes 4.
        if (farPoint.x > 2.5f && farPoint.x < 3.5f)
        {
            farPoint.x = 4f;
        }

        // Lower clamp. A soldier at x = -3 yields a spawn x of -1.8.
        if (farPoint.x < -1.8f)
        {
            farPoint.x = -1.8f;
        }

        return farPoint;
    }

    private KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] GetEquippmentCharacter(AICharacterGroup group)
    {
        // Roles are filled in a fixed order: attack, rush attack, defend, rush defend, support.
        // Each pick is passed to Remove so later roles choose from what is left. A pick with no
        // equal entry in the pool leaves the pool unchanged.
        List<CharacterSoldierKind> characters = new List<CharacterSoldierKind>(group.Characters);
        CharacterSoldierKind attackChar = this.GetAttackCharacterType(characters.ToArray());
        characters.Remove(attackChar);

        CharacterSoldierKind rushAttackChar = this.GetHighAttackCharacterType(characters.ToArray());
        characters.Remove(rushAttackChar);

        CharacterSoldierKind defendChar = this.GetDefendCharacterType(characters.ToArray());
        characters.Remove(defendChar);

        CharacterSoldierKind rushDefendChar = this.GetHighDefendCharacterType(characters.ToArray());
        characters.Remove(rushDefendChar);

        CharacterSoldierKind supportChar = this.GetSupportCharacterType(characters.ToArray());

        // Slots are written through the index fields, so UpdateAI's choices line up with these
        // roles. Changing an index field requires the array size to still cover it.
        KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] keyValueArr = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5];
        keyValueArr[ATTACK_INDEX] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(attackChar.SoldierRace, attackChar.SoldierClass);
        keyValueArr[RUSH_ATTACK_INDEX] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(rushAttackChar.SoldierRace, rushAttackChar.SoldierClass);
        keyValueArr[DEFEND_INDEX] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(defendChar.SoldierRace, defendChar.SoldierClass);
        keyValueArr[RUSH_DEFEND_INDEX] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(rushDefendChar.SoldierRace, rushDefendChar.SoldierClass);
        keyValueArr[SUPPORT_INDEX] = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(supportChar.SoldierRace, supportChar.SoldierClass);

        // Empties the working list and drops its backing storage; the list is not used after this.
        characters.Clear();
        characters.Capacity = 0;

        return keyValueArr;
    }

    private CharacterSoldierKind GetAttackCharacterType(CharacterSoldierKind[] characters)
    {
        CharacterSoldierKind[] designCharacters = DesignHelper.GetDesignAIAttackTypeCharacterKinds();
        return GetChosenOneCharacterKind(characters, designCharacters);
    }

    private CharacterSoldierKind GetHighAttackCharacterType(CharacterSoldierKind[] characters)
    {
        CharacterSoldierKind[] designCharacters = DesignHelper.GetDesignAIHighAttackTypeCharacterKinds();
        return GetChosenOneCharacterKind(characters, designCharacters);
    }

    private CharacterSoldierKind GetDefendCharacterType(CharacterSoldierKind[] characters)
    {
        CharacterSoldierKind[] designCharacters = DesignHelper.GetDesignAIDefendTypeCharacterKinds();
        return GetChosenOneCharacterKind(characters, designCharacters);
    }

    private CharacterSoldierKind GetHighDefendCharacterType(CharacterSoldierKind[] characters)
    {
        CharacterSoldierKind[] designCharacters = DesignHelper.GetDesignAIHighDefendTypeCharacterKinds();
        return GetChosenOneCharacterKind(characters, designCharacters);
    }

    private CharacterSoldierKind GetSupportCharacterType(CharacterSoldierKind[] characters)
    {
        CharacterSoldierKind[] designCharacters = DesignHelper.GetDesignAISupportTypeCharacterKinds();
        return GetChosenOneCharacterKind(characters, designCharacters);
    }

    private CharacterSoldierKind GetChosenOneCharacterKind(CharacterSoldierKind[] availableCharacters, CharacterSoldierKind[] designTopPickCharacters)
    {
        // Both arrays are copied into lists so filtering never touches the caller's arrays.
        List<CharacterSoldierKind> characters = new List<CharacterSoldierKind>(availableCharacters);

        List<CharacterSoldierKind> topPickCharacters = new List<CharacterSoldierKind>(designTopPickCharacters);
        int index = 0;
        // Keeps only design picks whose race and class match some available character. On removal
        // the index stays put, because RemoveAt shifts the next entry into the same position.
        while (index < topPickCharacters.Count)
        {
            bool hasCharacter = characters.Exists(kind => { return kind.SoldierRace == topPickCharacters[index].SoldierRace && kind.SoldierClass == topPickCharacters[index].SoldierClass; });
            if (!hasCharacter)
            {
                topPickCharacters.RemoveAt(index);
            }
            else
            {
                index++;
            }
        }

        CharacterSoldierKind selectedChar;
        if (topPickCharacters.Count > 0)
        {
            // The int overload of Random.Range excludes its upper bound, so every surviving pick
            // is equally likely. A duplicate in the design list doubles that pick's chance.
            selectedChar = topPickCharacters[UnityEngine.Random.Range(0, topPickCharacters.Count)];
        }
        else
        {
            // Fallback when nothing matches, including when no characters are available at all.
            // The role then gets a HUMAN SWORDMAN.
            selectedChar = new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN);
        }

        characters.Clear();
        characters.Capacity = 0;
        topPickCharacters.Clear();
        topPickCharacters.Capacity = 0;

        return selectedChar;
    }

    #endregion // Helpers
}
