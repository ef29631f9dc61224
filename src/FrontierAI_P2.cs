using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frontier P2 - This AI is more or less for bot competitions, this stage is able to compare performances of bot in compare with other player through world rank.
/// The AI for this part just need some information on the map like location and its unit, and after that stamina as well, I Will balance them to easily win 
/// In simple and minimum strategy , AI will alway try to spam their attack unit first, that the simple and cheapest, and easy to destructive your base.
/// After that AI just simple level up to have better unit with higher damage value and health. 
/// At this level, I will also apply some simple strategy like this :
/// -- If player has not create wall then save it and target it priority (Very Simple Strategy)
/// -- If AI is really stronger that Player then kill hero directly (with swarm attack) and attack directly in his home
/// -- Else If player is really stronger, just invade wall or some buildings to lower down his percent of win then run away when AI have no advantage to stay
/// To satisfy this strategy, I use 5 different States, In this AI , keep in mind player have 1201 Energy and some of them using unit that has costs of them
/// around 400 - 600, player just have enough stamina to create 1 unit after upgrade if AI is not spawning unit immediately
/// </summary>
public class FrontierAI_P2 : FrontierAI
{
    //----------------CONSTANT VALUES---------------//
    //No parameters - No direction
    readonly Vector3            Vector3Zero = new Vector3(0f, 0f, 0f);
    //AI STATE Enum
    private enum AI_STATE
    {
        INIT,
        WAIT_UPGRADE,
        ATTACK,
        DEFEND,
        RUSH_ATTACK,
        RUSH_DEFEND,
    }
    //----------------VARIABLE----------------------//
    //Enemy Kingdom
    private ServerKingdom                       _EnemyKingdom;
    //Delay Upgrading
    private const float                         _MAX_DELAY_UPGRADE = 14.0f;
    /// <summary>
    /// Counts down only in WAIT_UPGRADE. Leaving that state keeps the remaining time rather than
    /// resetting it.
    /// </summary>
    private float                               _DelayUpgradeTime;
    //Spawn Soldier Index
    private int                                 _SelectedIndex;
    //Assigned Index For soldier name and unit to use
    private readonly int                        AXE_INDEX;
    /// <summary>
    /// These indices must match the positions in EquippedSlots set in Awake. Reordering the slots
    /// changes which unit each state spawns.
    /// </summary>
    private readonly int                        TREANT_INDEX = 1;
    private readonly int                        RIDER_INDEX = 2;
    private readonly int                        ANGEL_INDEX = 3;
    private readonly int                        PRIEST_INDEX = 4;
    //Spawn Cooldown
    private const float                         _DELAY_SPAWN_MAX_TIME = 3.0f;
    /// <summary>
    /// Together with _DELAY_SPAWN_MAX_TIME, this bounds the random gap between spawns.
    /// </summary>
    private const float                         _DELAY_SPAWN_MIN_TIME = 2.0f;
    private float                               _DelaySpawnTime;
    //STATE
    private AI_STATE                             _State;
    //-------------------INIT-----------------------//
    protected override void Awake()
    {
        //Awake Super Class
        base.Awake();
        //KeyValueSoldier Data
        this.EquippedSlots = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
        {
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ORC, SOLDIER_CLASS.AXE),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.TREANT),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ORC, SOLDIER_CLASS.RIDER),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.ANGEL),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.PRIEST),
        };
        // -1 means nothing is selected. The state handlers only pick when it is -1, and spawning
        // is skipped while it stays -1.
        _SelectedIndex          = -1;
        // INIT has no case in UpdateAI. HandleState replaces it on the first update, before the
        // switch.
        _State                  = AI_STATE.INIT;
    }
    /// <summary>
    /// Initialize behavior of second's AI
    /// </summary>
    public override void Initialize()
    {
        //Initialize Super Class
        base.Initialize();
        //Cheat Engine to find which kingdom in this battle game
        FindEnemyKingdom();
        //Delay Time for Upgrade
        _DelayUpgradeTime = _MAX_DELAY_UPGRADE;
        //First time spawn time
        _DelaySpawnTime = _DELAY_SPAWN_MAX_TIME;
    }
    //--------------------------------------------//
    //-----------------GAME LOOP------------------//
    //--------------------------------------------//
    public override void UpdateAI(float updateTime)
    {
        //Cheat Engine
        FindEnemyKingdom();
        //Handling State
        HandleState();
        //Handle Behavior for changed AI
        switch (_State)
        {
            case AI_STATE.ATTACK:
                HandleAttack(updateTime);
                break;
            case AI_STATE.RUSH_ATTACK:
                HandleRushAttack(updateTime);
                break;
            case AI_STATE.DEFEND:
                HandleDefend(updateTime);
                break;
            case AI_STATE.RUSH_DEFEND:
                HandleRushDefend(updateTime);
                break;
            case AI_STATE.WAIT_UPGRADE:
                HandleUpgrade(updateTime);
                break;
        }
        //Handle Spawn Soldier
        if(_State != AI_STATE.WAIT_UPGRADE && _SelectedIndex != -1f)
        {
            HandleSpawnSoldier(updateTime);
        }
    }
    /// <summary>
    /// Check State that this AI is heading to 
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleState()
    {
        //Get Number Enemy and Owner Tower
        int totalSoldierCost = 0;
        int soldierCountOwner = GetSoldierCount(ref totalSoldierCost);
        int totalEnemySoldierCost = 0;
        int soldierCountEnemy = GetEnemySoldierCount(ref totalEnemySoldierCost);
        //Check State
        bool isAttackPhase = CheckInAttackPhase(soldierCountOwner, soldierCountEnemy);
        bool isRushAttackPhase = CheckInRushAttackPhase(totalSoldierCost, totalEnemySoldierCost);
        bool isDefendPhase = CheckInDefendPhase(soldierCountOwner, soldierCountEnemy);
        bool isRushDefendPhase = CheckInRushDefendPhase(totalSoldierCost, totalEnemySoldierCost);
        // The order sets priority. Rush defend beats rush attack, which beats plain attack;
        // anything else, including being neither attacking nor defending, becomes DEFEND.
        if(isDefendPhase&&isRushDefendPhase)
        {
            _State = AI_STATE.RUSH_DEFEND;
        }
        else if(isAttackPhase&&isRushAttackPhase)
        {
            _State = AI_STATE.RUSH_ATTACK;
        }
        else if(isAttackPhase && !isDefendPhase)
        {
            _State = AI_STATE.ATTACK;
        }
        else
        {
            _State = AI_STATE.DEFEND;
        }
        //In case in Attack/Defend and have enoguh resource but still waiting to upgrade
        if (_State == AI_STATE.ATTACK || _State == AI_STATE.DEFEND)
        {
            // Only ATTACK and DEFEND can give way to upgrading. Rush states keep spawning even
            // while the upgrade cooldown is low.
            if (CheckDelayForUpgrade())
            {
                _State = AI_STATE.WAIT_UPGRADE;
            }
        }
    }
    /// <summary>
    /// Attack Phase Status, send spawn unit that capable of granting effect damage on wall and main base
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleAttack(float updateTime)
    {
        //Sent Unit Attack 
        if (_SelectedIndex == -1)
        {
            //If Axe can be spawn and the wall is still exist then we should save it to break wall
            if (kingdom.GetWallPillar().State == default(PILLAR_STATE))
            {
                // Each Random.value call is a fresh draw. This gives Axe 15%, Angel 0.85 × 0.7 ≈
                // 59.5% and Rider ≈ 25.5%.
                if(UnityEngine.Random.value >0.85f)
                {
                    _SelectedIndex = AXE_INDEX;
                }
                else if(UnityEngine.Random.value > 0.3f)
                {
                    _SelectedIndex = ANGEL_INDEX;
                }
                else
                {
                    _SelectedIndex = RIDER_INDEX;
                }
            }
            //Otherwise Spawn Angel or Treant at first
            else if (UnityEngine.Random.value > 0.5)
            {
                _SelectedIndex = ANGEL_INDEX;
            }
            else
            { 
                _SelectedIndex = TREANT_INDEX;
            }
        }
    }
	/// <summary>
    /// Rush Attack Phase Status
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleRushAttack(float updateTime)
    {
        //Sent Unit Attack Rider or Angel as a priority again if AI in a better position (or above 2 times)
        if(_SelectedIndex == -1)
        {
            if(UnityEngine.Random.value > 0.5f)
            {
                _SelectedIndex = RIDER_INDEX;
            }
            else
            {
                _SelectedIndex = ANGEL_INDEX;
            }
        }
    }
    /// <summary>
    /// Defend Phase, AI will send Angel or Priest first to increase main base healt and chance to reverse enemy to come back, otherwise defend it
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleDefend(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            if (UnityEngine.Random.value > 0.5f)
            {
                _SelectedIndex = ANGEL_INDEX;
            }
            else
            {
                _SelectedIndex = PRIEST_INDEX;
            }
        }
    }
    /// <summary>
    /// Rush Defensce, if this stage happend so does mean severe battle and AI need to escape by send Angel, Axe at the last minute (or AI can send priest as a way to run out)
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleRushDefend(float updateTime)
    {
        if (_SelectedIndex == -1)
        {
            // Each branch draws a fresh value. This gives Angel ≈ 34%, Axe ≈ 0.66 × 0.67 ≈ 44% and
            // Priest ≈ 22%.
            if (UnityEngine.Random.value >= 0.66)
            {
                _SelectedIndex = ANGEL_INDEX;
            }
            else if(UnityEngine.Random.value >= 0.33f)
            {
                _SelectedIndex = AXE_INDEX;
            }
            else
            {
                _SelectedIndex = PRIEST_INDEX;
            }
        }
    }
    /// <summary>
    /// Handle Wait for upgarde, at this stage AI wait for upgrade kingdom to have better income
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleUpgrade(float updateTime)
    {
        //Update Time and Upgrade Kingdom
        this._DelayUpgradeTime -= updateTime;
        //If Delay Time is Over
        if (_DelayUpgradeTime <= 0f)
        {
            //Set Delay Time
            _DelayUpgradeTime = _MAX_DELAY_UPGRADE;
            //Update Kingdom
            UpgradeKingdom();
        }
    }
    /// <summary>
    /// Handle Spawn Delay, it will sent unit as soon as they are able to (spend this left rat's stamina resource) with some mini delay
    /// </summary>
    /// <param name="updateTime"></param>
    private void HandleSpawnSoldier(float updateTime)
    {
        // The timer only runs while a selection is pending outside WAIT_UPGRADE. The first spawn
        // waits the full 3 seconds set in Initialize.
        if (_DelaySpawnTime > 0f)
        {
            _DelaySpawnTime -= updateTime;
        }
        //Cost will be changed by level and race, this value to keep it up to date (cost of soldier)
        int cost = DesignHelper.GetDesignSoldierData(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, kingdom.Level).Cost;
        //If there enough resource to create unit and time is not in cooldown AI sent unit to wars with freestyle
        if (cost <= kingdom.StaminaManager.GetCurrentStamina() && _DelaySpawnTime <= 0f)
        {
            //Get Spawn Position
            Vector3 position = GetSoldierPosition();
            //Spawn
            DeployArmy(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, position);
            // Clearing the selection lets the next HandleState pass choose afresh; until then the
            // same unit is retried.
            _SelectedIndex = -1;
            // After each spawn the next one is delayed by a random value from 2 to 3 seconds.
            _DelaySpawnTime = UnityEngine.Random.Range(_DELAY_SPAWN_MIN_TIME, _DELAY_SPAWN_MAX_TIME);
        }
    }
    //--------------------------------------------//
    //-----------------HELPER FUNCTION------------//
    //--------------------------------------------//
    /// <summary>
    /// Find enemy kingdom, just iterate a puppet list and find it
    /// </summary>
    private void FindEnemyKingdom()
    {
        //Find Enemy Kingdom
        if (_EnemyKingdom == null)
        {
            for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
            {
                // The first kingdom with another ClientID is taken, which assumes a one-on-one
                // match.
                if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(AIManagerController.ClientID))
                {
                    _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Check In Attack Phase, if AI have enough soldier and Player not is obviously going win (soldier count is greater than half player have)
    /// If main tower is already killed, the ROI will be increase and this stage become less strict
    /// </summary>
    /// <param name="soldierCount"></param>
    /// <param name="enemySoldierCount"></param>
    /// <returns></returns>
    private bool CheckInAttackPhase(int soldierCount, int enemySoldierCount)
    {
        bool isAttackPhase = false;
        // This looks at the enemy wall, while CheckInDefendPhase looks at the AI's own wall.
        if(_EnemyKingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            // Integer division makes this lenient. With 5 enemy soldiers, 5/3 = 1 own soldier is
            // enough here, against 5/2 = 2 while the enemy wall stands.
            if(soldierCount >= enemySoldierCount/3)
            {
                isAttackPhase = true;
            }
        }
        else
        {
            if (soldierCount >= enemySoldierCount / 2)
            {
                isAttackPhase = true;
            }
        }
        // With no soldiers on either side the AI always starts in attack, which with no spawn yet
        // lets it send its first unit.
        if(soldierCount == 0 && enemySoldierCount == 0)
        {
            isAttackPhase = true;
        }
        return isAttackPhase;
    }
    /// <summary>
    /// Check is rush attack phase or not, AI will out number player at this stage
    /// </summary>
    /// <param name="soldierCount"></param>
    /// <param name="enemySoldierCount"></param>
    /// <returns></returns>
    private bool CheckInRushAttackPhase(int totalSoldierCost, int totalEnemySoldierCost)
    {
        bool isRushAttackPhase = false;
        // When the enemy has no costed soldiers, any positive own cost qualifies.
        if (totalSoldierCost > totalEnemySoldierCost * 2)
        {
            isRushAttackPhase = true;
        }
        else
        {
            // This is only reached when costs alone do not trigger a rush. It needs the enemy wall
            // dead and any AI soldier near the enemy main pillar.
            if (_EnemyKingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
            {
                Vector3 mainPillarPosition = _EnemyKingdom.GetMainPillar().GetPosition();
                // The comparison is against sqrMagnitude, so 16 means a radius of 4 units around
                // the enemy main pillar.
                float THRESOLD = 16;
                for (int j = kingdom.TeamSoldiers.Count,i = 0; i < j; i++)
                {
                    for (int j1 = kingdom.TeamSoldiers[i].Soldiers.Count, k = 0; k < j1; k++)
                    {
                        // Soldiers are not filtered by state here, so any soldier in the list
                        // counts toward the proximity check.
                        float distance = (mainPillarPosition - kingdom.TeamSoldiers[i].Soldiers[k].GetPosition()).sqrMagnitude;
                        if (distance <= THRESOLD)
                        {
                            isRushAttackPhase = true;
                            break;
                        }
                    }
                    if (isRushAttackPhase)
                    {
                        break;
                    }
                }
            }
        }
        return isRushAttackPhase;
    }
    /// <summary>
    /// Check Defend Phase, if this AI is not resisted enough to confront Player so defend is the best method now, however if Wall was killed then it will get more dangerous
    /// </summary>
    /// <param name="soldierCount"></param>
    /// <param name="enemySoldierCount"></param>
    /// <returns></returns>
    private bool CheckInDefendPhase(int soldierCount, int enemySoldierCount)
    {
        bool isDefendPhase = false;
        if (kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            // Once the AI's own wall is dead, equal counts already mean defending; before that the
            // enemy must strictly outnumber it.
            if (soldierCount <= enemySoldierCount)
            {
                isDefendPhase = true;
            }
        }
        else
        {
            if (soldierCount < enemySoldierCount)
            {
                isDefendPhase = true;
            }
        }
        return isDefendPhase;
    }
    /// <summary>
    /// Rush Defend Phase, if AI know that they cannot confront with player anymore, they will run away and come to main owner tower
    /// </summary>
    /// <param name="totalSoldierCost"></param>
    /// <param name="totalEnemySoldierCost"></param>
    /// <returns></returns>
    private bool CheckInRushDefendPhase(int totalSoldierCost, int totalEnemySoldierCost)
    {
        bool isRushDefendPhase = false;
        // For example, an own team cost of 500 triggers a rush defend once the enemy total exceeds
        // 1000.
        if (totalEnemySoldierCost > totalSoldierCost * 2)
        {
            isRushDefendPhase = true;
        }
        else
        {
            // This is checked only when the cost rule fails. It needs the AI's own wall dead and
            // an enemy soldier near the AI main pillar.
            if(kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
            {                
                Vector3 mainPillarPosition = kingdom.GetMainPillar().GetPosition();
                // The value is a squared distance, so 12 means a radius of about 3.46 units around
                // the AI's own main pillar.
                float THRESOLD = 12;
                for (int j = _EnemyKingdom.TeamSoldiers.Count, i = 0; i < j; i++)
                {
                    for (int j1 = _EnemyKingdom.TeamSoldiers[i].Soldiers.Count, k = 0; k < j1; k++)
                    {
                        float distance = (mainPillarPosition - _EnemyKingdom.TeamSoldiers[i].Soldiers[k].GetPosition()).sqrMagnitude;
                        if (distance <= THRESOLD)
                        {
                            isRushDefendPhase = true;
                            break;
                        }
                    }
                    if (isRushDefendPhase)
                    {
                        break;
                    }
                }
            }
        }
        return isRushDefendPhase;
    }
    /// <summary>
    /// Get list soldier count, not count healer in count because healer is not attack unit
    /// </summary>
    /// <param name="soldierCount"></param>
    /// <param name="enemySoldierCount"></param>
    /// <returns></returns>
    private int GetSoldierCount(ref int totalEnergy)
    {
        int soldierCount = 0;
        for (int i = 0, j = kingdom.TeamSoldiers.Count; i < j; i++)
        {
            if (kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                // Every soldier in a non-BOW_MAN team is counted, with no check on death state.
                soldierCount += kingdom.TeamSoldiers[i].Soldiers.Count;
                if(kingdom.TeamSoldiers[i].Soldiers.Count>0)
                {
                    // Cost is added once per non-empty team, using its first soldier, not once per
                    // soldier. The totals compare team costs, while the counts compare soldiers.
                    totalEnergy += kingdom.TeamSoldiers[i].Soldiers[0].Design_Data.Cost;
                }
            }
        }
        return soldierCount;
    }
    /// <summary>
    /// Get enemy soldier count, not count healer in count because healer is not attack unit
    /// </summary>
    /// <param name="soldierCount"></param>
    /// <param name="enemySoldierCount"></param>
    /// <returns></returns>
    private int GetEnemySoldierCount(ref int totalEnergy)
    {
        int soldierCount = 0;
        for (int i = 0, j = _EnemyKingdom.TeamSoldiers.Count; i < j; i++)
        {
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                soldierCount += _EnemyKingdom.TeamSoldiers[i].Soldiers.Count;
                if (_EnemyKingdom.TeamSoldiers[i].Soldiers.Count > 0)
                {
                    totalEnergy += _EnemyKingdom.TeamSoldiers[i].Soldiers[0].Design_Data.Cost;
                }
            }
        }
        return soldierCount;
    }
    /// <summary>
    /// Delay for upgrade function, we want AI to complete its cool down for upgrade first to save stamina
    /// </summary>
    /// <returns></returns>
    private bool CheckDelayForUpgrade()
    {
        // With a max stamina of 1200, this stays true until CooldownUpgrade reaches 900.
        return kingdom.UpgradeManager.CooldownUpgrade < kingdom.StaminaManager.GetMaxStamina() * 0.75f;
    }
    /// <summary>
    /// Update the kingdom
    /// </summary>
    private void UpgradeKingdom()
    {
        int cost = kingdom.UpgradeManager.EnergyUpgrade;
        AIManagerController.SpendStamina(cost);
        Command upgradeCommand = new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[]
        {
                        AIManagerController.ClientID
        });
        // Stamina has already been deducted in the line above. The upgrade is issued as a server
        // command, not applied locally.
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(upgradeCommand);
    }
    /// <summary>
    /// Get soldier position that this lazy AI came from, we need referee to find it
    /// </summary>
    /// <returns></returns>
    private Vector3 GetSoldierPosition()
    {
        // Every branch below adjusts this leftmost own-soldier position. Unit types not matched
        // keep it unchanged.
        Vector3 position = GetFarthestPosition();
        if (_SelectedIndex == AXE_INDEX)
        {
            if (_State == AI_STATE.ATTACK)
            {
                // An Axe spawns 0.2 ahead of the leftmost soldier in ATTACK and 0.1 ahead in any
                // other state.
                position.x += 0.2f;
            }
            else
            {
                position.x += 0.1f;
            }
        }
        else if (_SelectedIndex == TREANT_INDEX)
        {
            //In Defend Strategy
            if (_State == AI_STATE.DEFEND || _State == AI_STATE.RUSH_DEFEND)
            {
                if ((UnityEngine.Random.value>=0.5f)                               )
                {
                    // Treant and Priest in the defend states ignore the farthest position and use
                    // one of two fixed spots.
                    position.x = 5f;
                    position.y = 2f;
                }
                else
                {
                    position.x = 4.5f;
                    position.y = -1.2f;
                }
            }
            else if (position.x > 0f)
            {
                position.x = 4f;
            }
            else
            {
                position.x = 0f;
            }
        }
        else if (_SelectedIndex == RIDER_INDEX)
        {
            // A Rider always spawns 0.15 ahead, whatever the state.
            position.x += 0.15f;
        }
        else if (_SelectedIndex == ANGEL_INDEX)
        {
            //In Attack Strategy - Semi - Rush Phase
            if (_State == AI_STATE.ATTACK || _State == AI_STATE.RUSH_ATTACK)
            {
                if (UnityEngine.Random.value >= 0.5f)
                {
                    position.y = 0.1f;
                }
                else
                {
                    position.y = 0.9f;
                }
            }
            //If Main Tower were dead and position to main base is too small then move forward to wall
            else if(kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
            {
                position.x = 4f;
            }
            else if(position.x <= 1.5f)
            {
                // A near-home Angel is pushed to x = 1.8 and placed above or below the centre
                // line.
                position.x = 1.8f;
                if (UnityEngine.Random.value >= 0.5f)
                {
                    position.y = 2f;
                }
                else
                {
                    position.y = -1f;
                }
            }
            else
            {
                position.x = 4f;
            }
        }
        else if (_SelectedIndex == PRIEST_INDEX)
        {
            //In Defend Strategy
            if (_State == AI_STATE.DEFEND || _State == AI_STATE.RUSH_DEFEND)
            {
                if ((UnityEngine.Random.value >= 0.5f))
                {
                    position.x = 5f;
                    position.y = 2f;
                }
                else
                {
                    position.x = 4.5f;
                    position.y = -1.2f;
                }
            }
            else if (position.x >= -1.5f && position.x <= 1.5f)
            {
                if (UnityEngine.Random.value >= 0.5f)
                {
                    position.y = 2.3f;
                }
                else
                {
                    position.y = -1.4f;
                }
            }
            else
            {
                // Away from the centre band, a Priest just steps 0.2 ahead of the leftmost
                // soldier.
                position.x += 0.2f;
            }
        }
        return position;
    }
    /// <summary>
    /// Try find outmost position as a start of unit this PC creates
    /// </summary>
    /// <returns></returns>
    private Vector3 GetFarthestPosition()
    {
        Vector3 position = Vector3Zero;
        // The base y of 0.35 applies to every unit type unless GetSoldierPosition overrides it.
        position.y = 0.35f;
        if (kingdom.GetWallPillar().State == PILLAR_STATE.DEATH)
        {
            // With the AI's own wall dead, the starting x becomes 4. Any soldier further left
            // still pulls it lower.
            position.x = 4f;
        }
        for (int i = 0, j = kingdom.TeamSoldiers.Count; i < j; i++)
        {
            if (kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN)
            {
                for (int i1 = 0, j1 = kingdom.TeamSoldiers[i].Soldiers.Count; i1 < j1; i1++)
                {
                    Vector3 soldierPos = kingdom.TeamSoldiers[i].Soldiers[i1].GetPosition();
                    // This takes the minimum x over non-BOW_MAN soldiers, dead or alive. The
                    // result never exceeds the starting value of 0, or 4 when the wall is dead.
                    if (position.x > soldierPos.x)
                    {
                        position.x = soldierPos.x;
                    }
                }
            }
        }
        return position;
    }
}
