/*
 * Level-1 counter-picking opponent built on FrontierAI_P4. Initialize loads the reaction and
 * upgrade-delay limits for AI_LEVEL and a time limit for the opening state, and HandleState moves
 * from BEGINNING to ATTACK and then follows GetStateDetail_1. HandleCounterPhase chooses an
 * equipped soldier kind by finding an enemy kind to counter, half the time by battle-type priority
 * and half from a random enemy team. HandleSpawnSoldier then deploys that kind once stamina and
 * the spawn delay allow, and clears the choice. A _SelectedIndex of -1 means nothing is chosen.
 */
using UnityEngine;

public class RealmWarsAILevel_1 : FrontierAI_P4
{
    /// <summary>
    /// The reaction range is added to every post-spawn delay; Initialize sets it per AI_LEVEL.
    /// </summary>
    protected float _MinReaction;
    protected float _MaxReaction;
    protected float _MinUpgradeDelay;
    protected float _MaxUpgradeDelay;

    /// <summary>
    /// Seconds left before BEGINNING falls back to ATTACK even with no enemy units; UpdateAI counts
    /// it down.
    /// </summary>
    protected float _LimitBeginningStateTime;
    
    public int AI_LEVEL { get; protected set; }
    public override void Initialize()
    {
        base.Initialize();
        AI_LEVEL = 1;
        DesignHelper.GetDesignAIReactionSlowLimits(
            ref _MinReaction,
            ref _MaxReaction,
            ref _MinUpgradeDelay,
            ref _MaxUpgradeDelay, 
            AI_LEVEL);
        // A zero delay lets the first spawn happen as soon as a kind is chosen and stamina is
        // enough.
        _DelaySpawnTime = 0;
        _LimitBeginningStateTime = DesignHelper.GetDesignAILimitTimeForBeginning();
    }

    public override void UpdateAI(float updateTime)
    {
        base.UpdateAI(updateTime);
        string selectedDebug = "Selected: " + _SelectedIndex;
        // With no selection, the debug line shows -1 instead of indexing the array.
        if (_SelectedIndex >=0)
        {
            selectedDebug = "Selected: " + EquipedAICharacterKind[_SelectedIndex].Kind.SoldierClass;
        }
        _LimitBeginningStateTime -= updateTime;
        AIManagerController.DebugAIText.text = "AI LEVEL: " + AI_LEVEL + "\nDelay Spawn: " + _DelaySpawnTime + "\n State: "+ _State + "\n " + selectedDebug;
    }
    #region Check States
    protected override void HandleState()
    {
        if (_State == AI_STATE.BEGINNING)
        {
            // BEGINNING ends as soon as the enemy has any soldiers, or once the time limit has run
            // out.
            if (GetEnemySoldierCount() > 0)
            {
                _State = AI_STATE.ATTACK;
            }
            else
            {
                if (_LimitBeginningStateTime <= 0)
                {
                    _State = AI_STATE.ATTACK;
                }
            }
        }
        else
        {
            AI_STATE state = GetStateDetail_1();
            if (state != _State)
            {
                _State = state;
                // A state change drops the current pick, so the next counter phase chooses again
                // for the new state.
                _SelectedIndex = -1;
            }
        }
    }
    #endregion

    #region HandleCounterPhase
    protected override void HandleCounterPhase(float updateTime)
    {
        // This runs only when nothing is selected, so a pick persists until it is deployed or
        // cleared.
        if (_SelectedIndex == -1)
        {
            //Find best counter
            CharacterSoldierKind targetToCounter = FindEnemySoldierToCounter();
            // SOLDIER_RACE.NONE means no enemy kind was found; in that case the random fallback
            // below makes the pick.
            if (targetToCounter.SoldierRace != SOLDIER_RACE.NONE)
            {
                CharacterSoldierKind[] arrayCounter = DesignHelper.GetDesignAICounterSoldier(targetToCounter);
                int counterLength = arrayCounter.Length;
                // Counter kinds are tried in design order, and the first one that is equipped wins
                // unless the stamina check below skips it.
                for (int i = 0; i < counterLength; i++)
                {
                    CharacterSoldierKind kind = arrayCounter[i];
                    int equipCount = this.EquipedAICharacterKind.Length;                    
                    for (int j = 0; j < equipCount; j++)
                    {                        
                        if (this.EquipedAICharacterKind[j].Kind.SoldierRace == kind.SoldierRace && this.EquipedAICharacterKind[j].Kind.SoldierClass == kind.SoldierClass)
                        {                           
                            // Half the time the AI compares its stamina with the level-1 cost and
                            // gives up on this counter kind unless stamina is higher; the other
                            // half it takes the kind at once. Giving up leaves only the inner
                            // loop, so the next counter kind in the list is tried.
                            float chance = UnityEngine.Random.Range(0f, 1f);
                            if (chance <= 0.5f)
                            {
                                Ser_Soldier designSoldier = DesignHelper.GetDesignSoldierData(
                                    this.EquipedAICharacterKind[j].Kind.SoldierRace,
                                    this.EquipedAICharacterKind[j].Kind.SoldierClass,
                                    1);//FORCE TO LEVEL 1          
                                float currentStamina = kingdom.StaminaManager.GetCurrentStamina();
                                if (currentStamina <= designSoldier.Cost)
                                {//Give up
                                    _SelectedIndex = -1;
                                    break;
                                }
                                _SelectedIndex = j;
                            }
                            else
                            {
                                _SelectedIndex = j;
                            }
                            // Setting counterLength to -1 also ends the outer loop, because its
                            // next test of i < counterLength fails.
                            counterLength = -1;
                            break;
                        }
                    }
                }
                if (_SelectedIndex >= 0)
                {
                    AIManagerController.DebugAIUpdateText.text = "Next Deploy: " + this.EquipedAICharacterKind[_SelectedIndex].Kind.SoldierClass
                    + "\n Counter Enemy Class: " + targetToCounter.SoldierClass;
                }
            }

            if (_SelectedIndex < 0)
            {
                // The fallback is any equipped slot, 0 to Length-1, because the int overload
                // excludes the upper bound.
                _SelectedIndex = UnityEngine.Random.Range(0, this.EquipedAICharacterKind.Length);
            }
        }
    }

    #region FindBestCounterTo_Russia
    //Find Target to Counter
    protected override CharacterSoldierKind FindEnemySoldierToCounter()
    {
        CharacterSoldierKind enemyKind = new CharacterSoldierKind();
        // Even odds between the priority scan and the random-team pick.
        if (UnityEngine.Random.value <= 0.5f)
        {
            //======================================
            //BASE PRIORITY
            //======================================    
            //Priority
            enemyKind = FindEnemySoldierToCounterBasePriority();
        }
        else
        {
            //======================================
            //BASE ON TYPE OF DEPLOY
            //======================================
            FindEnemySoldierToCounterBaseDeploy(ref enemyKind);            
        }

        return enemyKind;
    }

    protected virtual CharacterSoldierKind FindEnemySoldierToCounterBasePriority()
    {
        // Tiers are searched in order, and the loop ends at the first tier that yields an enemy
        // kind.
        AI_SOLDIER_BATTLE_TYPE[] arrayPriority = new AI_SOLDIER_BATTLE_TYPE[]
        {
            AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK, 
            AI_SOLDIER_BATTLE_TYPE.ATTACK,
            AI_SOLDIER_BATTLE_TYPE.NONE
        };
        CharacterSoldierKind enemyKind = new CharacterSoldierKind();
        for (int h = 0; h < arrayPriority.Length && enemyKind.SoldierRace == SOLDIER_RACE.NONE; h++)
        {
            AI_SOLDIER_BATTLE_TYPE typeEntity = arrayPriority[h];
            for (int i = 0; i < _EnemyKingdom.TeamSoldiers.Count; i++)
            {
                ServerTeamSoldier serverEnemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];                
                if (serverEnemyTeamSoldier.State == TEAM_STATE.DEATH)
                {
                    continue;
                }
                if (serverEnemyTeamSoldier.TeamBestJob == SOLDIER_CLASS.BOW_MAN)
                {
                    continue;
                }
                for (int j = 0; j < serverEnemyTeamSoldier.Soldiers.Count; j++)
                {
                    ServerSoldier serverSoldier = serverEnemyTeamSoldier.Soldiers[j];
                    if (serverSoldier.State == SOLDIER_STATE.DEATH)
                    {
                        continue;
                    }
                    AI_SOLDIER_BATTLE_TYPE[] arrayType = DesignHelper.GetDesignAISoldierBattleType(serverSoldier.JobClass);
                    int arrayTypeLength = arrayType.Length;
                    for (int k = 0; k < arrayTypeLength; k++)
                    {                        
                        // In the HIGH_ATTACK and ATTACK tiers a soldier counts only if it has that
                        // battle type and the AI has a counter for it. In the NONE tier, the first
                        // living soldier with any battle-type entry is taken whether it can be
                        // countered or not.
                        if (arrayType[k] == typeEntity && CheckThereIsHaveCounterSoldierForEnemy(new CharacterSoldierKind(serverSoldier.Race, serverSoldier.JobClass)))
                        {
                            enemyKind.SoldierRace = serverSoldier.Race;
                            enemyKind.SoldierClass = serverSoldier.JobClass;
                            // Pushing j, i and k to their limits leaves all three loops at once,
                            // and the outer h loop then stops because the race is set.
                            j = serverEnemyTeamSoldier.Soldiers.Count;
                            i = _EnemyKingdom.TeamSoldiers.Count;
                            k = arrayTypeLength;
                            break;
                        }
                        if (typeEntity == AI_SOLDIER_BATTLE_TYPE.NONE)
                        {
                            enemyKind.SoldierRace = serverSoldier.Race;
                            enemyKind.SoldierClass = serverSoldier.JobClass;
                            j = serverEnemyTeamSoldier.Soldiers.Count;
                            i = _EnemyKingdom.TeamSoldiers.Count;
                            k = arrayTypeLength;
                            break;
                        }
                    }
                }
            }
        }
        return enemyKind;
    }
    protected virtual void FindEnemySoldierToCounterBaseDeploy(ref CharacterSoldierKind enemyKind)
    {
        int enemyArmyCount = _EnemyKingdom.TeamSoldiers.Count;
        // With no enemy teams, enemyKind is left as it was passed in.
        if (enemyArmyCount > 0)
        {
            //No priority list, just pick a random creature
            int index = UnityEngine.Random.Range(0, _EnemyKingdom.TeamSoldiers.Count);
            int cantFound = 0;
            //We have avoid play bow creature            
            while (_EnemyKingdom.TeamSoldiers[index].TeamClass == SOLDIER_CLASS.BOW_MAN)
            {
                index = UnityEngine.Random.Range(0, _EnemyKingdom.TeamSoldiers.Count);
                cantFound++;
                if (cantFound > 10)
                {
                    break;
                }
            }
            //Find what is the enemy
            enemyKind.SoldierRace = _EnemyKingdom.TeamSoldiers[index].TeamRace;
            enemyKind.SoldierClass = _EnemyKingdom.TeamSoldiers[index].TeamBestJob;
        }
    }

    protected override bool CheckThereIsHaveCounterSoldierForEnemy(CharacterSoldierKind enemyKind)
    {
        // Returns true when any soldier in one of this AI's living, non-archer teams matches one
        // of the counter kinds for the enemy.
        CharacterSoldierKind[] counterSoldiers = DesignHelper.GetDesignAICounterSoldier(enemyKind);
        int counterSoldierLength = counterSoldiers.Length;
        bool result = false;
        for (int i = 0; i < kingdom.TeamSoldiers.Count; i++)
        {
            ServerTeamSoldier serverTeamSoldier = kingdom.TeamSoldiers[i];
            if (serverTeamSoldier.State == TEAM_STATE.DEATH)
            {
                continue;
            }
            if (serverTeamSoldier.TeamBestJob == SOLDIER_CLASS.BOW_MAN)
            {
                continue;
            }
            for (int j = 0; j < serverTeamSoldier.Soldiers.Count; j++)
            {
                ServerSoldier serverSoldier = serverTeamSoldier.Soldiers[j];
                for (int k = 0; k < counterSoldierLength; k++)
                {                   
                    //Found
                    if (counterSoldiers[k].SoldierRace == serverSoldier.Race && counterSoldiers[k].SoldierClass == serverSoldier.JobClass)
                    {
                        result = true;
                        // Setting j and i to their ends leaves both outer loops after the first
                        // match.
                        j = serverTeamSoldier.Soldiers.Count;
                        i = kingdom.TeamSoldiers.Count;
                        break;
                    }
                }
            }
        }
        return result;
    }
    #endregion
    #endregion

    #region HandleUpgrade
    protected override void HandleUpgrade(float updateTime)
    {
        // A failed upgrade leaves the timer at or below zero, so the upgrade is tried again on
        // every call until it succeeds.
        _DelayUpgradeTime -= updateTime;
        if (_DelayUpgradeTime <= 0)
        {
            bool success = this.UpgradeKingdom();
            if (success)
            {
                _DelayUpgradeTime = UnityEngine.Random.Range(_MinUpgradeDelay, _MaxUpgradeDelay);
                // A successful upgrade starts a new random delay and sets the situation back to
                // BEGINNING.
                _Situation = AI_STATE_SITUATION.BEGINNING;
            }
        }
    }
    #endregion

    #region HandleSpawnSoldier
    protected override void HandleSpawnSoldier(float updateTime)
    {
        // This expects _SelectedIndex to be a valid slot. The cost here uses the kingdom's current
        // level, while the counter phase checked the level-1 cost.
        if (_DelaySpawnTime > 0)
        {
          _DelaySpawnTime -= updateTime;
        }
        float currentStamina = kingdom.StaminaManager.GetCurrentStamina();
        int cost = DesignHelper.GetDesignSoldierData(
            this.EquipedAICharacterKind[_SelectedIndex].Kind.SoldierRace,
            this.EquipedAICharacterKind[_SelectedIndex].Kind.SoldierClass,
            kingdom.Level).Cost;

        if (cost <= currentStamina && _DelaySpawnTime <= 0)
        {
            CharacterSoldierKind kind = this.EquipedAICharacterKind[_SelectedIndex].Kind;
            Vector3 positionOrigin = GetSoldierPosition(kind);
            this.DeployArmy(
                kind.SoldierRace,
                kind.SoldierClass, 
                positionOrigin);
            int obj = _SelectedIndex;
            _SelectedIndex = -1;
            // The next gap is the base spawn-delay range plus the level's reaction range; for
            // example, a base of 0.1 to 0.2 with a reaction of 1 to 2 would give 1.1 to 2.2
            // seconds.
            _DelaySpawnTime = UnityEngine.Random.Range(_DELAY_SPAWN_MIN_TIME, _DELAY_SPAWN_MAX_TIME) + UnityEngine.Random.Range(_MinReaction, _MaxReaction);
            this.OnSpawnedSoldier(obj);
        }
    }
    #endregion

    #region ManualTrigger
    public override void OnPlayerDeplayUnit(CharacterSoldierKind kind)
    {
        // A player deploy drops the pending pick, so the next counter phase reacts to the new
        // enemy unit.
        _SelectedIndex = -1;
    }
    #endregion
}
