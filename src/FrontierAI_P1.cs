using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Frontier P1 - This level is more or less is an exercise to levels of the AI. 
/// This stage introduce both new mechanics and levels while contrapos the player with its strongest weakness.This level combines the use of old skills to help player getting used 
/// to an old enemy while prepare themselves for the next levels.At this level, I will apply commons AI method for all Frontier AI  because 
/// with pro in StarCraft II, I think that Frontier Player is pretty new for this genre (RTS) so they do not have much of understanding of how RTS game works.
/// As a result, level of difficulty is not high. At the last part, I also implement Upgrade AI to see the effect of it in game.
/// Demo of this AI shows that it is simple but quite OK for the scope of beginner.
/// </summary>
public class FrontierAI_P1 : FrontierAI
{
    //----------------VARIABLE----------------------// 
    //Enemy Kingdom
    private ServerKingdom                       _EnemyKingdom;
    //Delay Upgrading
    private float                               MAX_DELAY_UPGRADE = 14.0f;
    /// <summary>
    /// This counts down from MAX_DELAY_UPGRADE only while the upgrade branch of UpdateAI runs. It
    /// is reset to the full 14 seconds after each upgrade.
    /// </summary>
    private float                               DelayUpgradeTime;
    //Spawn Soldier Index
    private int                                 _SelectedIndex;
    //-------------------INIT-----------------------//
    protected override void Awake()
    {
        //Awake Super Class
        base.Awake();
        //Delay
        DelayUpgradeTime = MAX_DELAY_UPGRADE;
        //KeyValueSoldier Data
        this.EquippedSlots = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
        {
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
        };
        // -1 marks that no slot is selected; both spawn paths test for it before picking.
        _SelectedIndex = -1;
    }
    #region MONO
    private void Start()
    {

    }
    #endregion
    public override void Initialize()
    {
        //Initialize Super Class
        base.Initialize();
        //Find Enemy Kingdom
        for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
        {
            // This picks the first kingdom whose ClientID differs from the AI's, so it assumes a
            // single opponent in ServerKingdoms.
            if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(AIManagerController.ClientID))
            {
                _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                break;
            }
        }
    }
    //--------------------------------------------//
    //-----------------GAME LOOP------------------//
    //--------------------------------------------//
    public override void UpdateAI(float updateTime)
    {
        // This repeats the Initialize search, in case the server kingdoms were not yet listed when
        // Initialize ran. Every method below reads _EnemyKingdom without a null check.
        if (_EnemyKingdom == null)
        {
            for (int i = 0; i < GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms.Count; i++)
            {
                if (!GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i].ClientID.Equals(AIManagerController.ClientID))
                {
                    _EnemyKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[i];
                    break;
                }
            }
        }
        //If kingdom reached max level or it is not waiting for the upgrade cool down then deploy army, otherwise continue with Upgrade Mechanic
        if (kingdom.Level >= GAME_SETTING.MAX_LEVEL || !DelayForUpgrade())
        {
            /********************************************************/
            //------------------AI TEACHING AI HOW TO PLAY -----------/
            /********************************************************/
            //Get Player Number unit , we will only consider player unit is enough to count as threat
            int enemyNumberUnit = GetNumberEnemy();
            //Get Enemy best class 
            SOLDIER_CLASS enemyBestJobClass = GetEnemyBestClass();
            //Enemy has number unit is larger than 1 we will Spawn the most effect unit according to their best class to contrapo this kind of enemy
            if (enemyNumberUnit > 1)
            {
                // More than one living non-BOW_MAN enemy team means this counters the most common
                // class, whatever that class is.
                SpawnUnitAgainstEnemy(enemyBestJobClass);
            }
                //If the Enemy is too strong (the strongest among all, it is the only unit that gives more damage) so we will have to 
                //Prepare our defense
            else if (IsDangerousClass(enemyBestJobClass))
            {
                // With at most one enemy team, this counters only classes that IsDangerousClass
                // accepts. Otherwise it falls through to the plain attack.
                SpawnUnitAgainstEnemy(enemyBestJobClass);
            }
            //Otherwise, Spawn some units to attack
            else
            {
                // SpawnUnitAttack shares _SelectedIndex with SpawnUnitAgainstEnemy, so a pending
                // pick from one can carry into the other.
                SpawnUnitAttack();
            }
        }
        //In case the kingdom can still be upgraded, we will delay for a short amount of time 
        //Cool Down for upgrade is pretty hard to pass (there a lot of units in the war field)
        //So implement this mechanic to balance the resource and avoid it using too fast else, Frontier might be in dangerous status
        //Let time go by but only waste stamina resource if they do not have enough resource to cool down for upgrade.
        else
        {
            //Update Time and Upgrade Kingdom
            this.DelayUpgradeTime -= updateTime;
            //If Delay Time is Over
            if (DelayUpgradeTime <= 0f)
            {
                //Set Delay Time
                DelayUpgradeTime = MAX_DELAY_UPGRADE;
                //Update Kingdom
                UpgradeKingdom();
            }
        }
    }
    /// <summary>
    /// Delay for upgrade function, we want Frontier to complete its cool down for upgrade first to save stamina
    /// </summary>
    /// <returns></returns>
    private bool DelayForUpgrade()
    {
        // True while the upgrade cooldown is below 75% of max stamina. With a max of 1200 the
        // threshold is 900, so UpdateAI keeps counting down the upgrade timer until
        // CooldownUpgrade reaches 900 or the kingdom hits MAX_LEVEL.
        return kingdom.UpgradeManager.CooldownUpgrade < kingdom.StaminaManager.GetMaxStamina() * 0.75f;
    }
    /// <summary>
    /// Update the kingdom
    /// </summary>
    private void UpgradeKingdom()
    {
        int cost = kingdom.UpgradeManager.EnergyUpgrade;
        // Stamina is spent here before the upgrade command is executed. The upgrade is sent
        // regardless of current stamina once the timer expires.
        AIManagerController.SpendStamina(cost);
        Command upgradeCommand = new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[]
        {
                        AIManagerController.ClientID
        });
        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(upgradeCommand);
    }
    /// <summary>
    ///Get player number unit
    /// </summary>
    /// <returns></returns>
    private int GetNumberEnemy()
    {
        int enemyNumberUnit = 0;
        for (int i = 0; i < _EnemyKingdom.TeamSoldiers.Count; i++)
        {
            // BOW_MAN teams and dead teams are left out of the threat count. GetEnemyBestClass
            // applies the same filter, so the two results agree.
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN && _EnemyKingdom.TeamSoldiers[i].State != TEAM_STATE.DEATH)
            {
                enemyNumberUnit++;
            }
        }
        return enemyNumberUnit;
    }
    /// <summary>
    /// Get Enemy Most effect class
    /// </summary>
    private SOLDIER_CLASS GetEnemyBestClass()
    {
        //Soldier Count
        int[]           arrSoldierCount = new int[1000];
        for (int i = 0; i < _EnemyKingdom.TeamSoldiers.Count; i++)
        {
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN && _EnemyKingdom.TeamSoldiers[i].State != TEAM_STATE.DEATH)
            {
                // The count array is indexed by the enum's integer value, so every SOLDIER_CLASS
                // value used by a team must stay below 1000, or this throws
                // IndexOutOfRangeException.
                arrSoldierCount[(int)_EnemyKingdom.TeamSoldiers[i].TeamBestJob]++;
            }
        }
        //Find Max 
        SOLDIER_CLASS bestSoldierClass = SOLDIER_CLASS.NONE;
        int maxMonster = 0;
        for (int i = 0; i < arrSoldierCount.Length; i++)
        {
            // The strict comparison means a tie keeps the lower enum value. When no living
            // non-BOW_MAN team exists, nothing beats 0 and the result stays NONE.
            if (arrSoldierCount[i] > maxMonster)
            {
                maxMonster = arrSoldierCount[i];
                bestSoldierClass = (SOLDIER_CLASS)i;
            }
        }
        return bestSoldierClass;
    }

    /// <summary>
    /// Check out that is soldier is dangerous to us
    /// </summary>
    /// <param name="classID"></param>
    /// <returns></returns>
    private bool IsDangerousClass(SOLDIER_CLASS classID)
    {
        return classID != default(SOLDIER_CLASS) && classID != SOLDIER_CLASS.SWORDMAN && classID != SOLDIER_CLASS.GUNNER && classID != SOLDIER_CLASS.HUNTRESS;
    }
    /// <summary>
    /// Get Avaible Unit to use
    /// </summary>
    /// <returns>The avaible units.</returns>
    /// <param name="classID">Class I.</param>
    private KeyValuePair<SOLDIER_RACE,SOLDIER_CLASS>[] GetAvaibleUnits(SOLDIER_CLASS classID)
    {
        KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] avaibleUnits = null;
        //Chose Slot Avaible to Use
        switch (classID)
        {
            //Attack such Swordman or Gunner with someone have good range attack
            case SOLDIER_CLASS.SWORDMAN:
                // The GUNNER entries in these lists never match the P1 equipped slots. They only
                // add retries to the random pick in SpawnUnitAgainstEnemy.
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            case SOLDIER_CLASS.GUNNER:
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[4]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            //Attack carefuly with swarm assault such as Giant , send Swordman and Gunner to make bigger gap,then send Giant after that
            case SOLDIER_CLASS.GIANT:
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            //Use some large wall unit for defend underground soldier such as Swordman , Gunner ,etc, then send Cavalry to smash enemy
            case SOLDIER_CLASS.CAVALRY:
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            //Same as Swordman ( lazy to edit them)
            case SOLDIER_CLASS.LANCER:
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            case SOLDIER_CLASS.HUNTRESS:
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[5]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER),
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
            //This will always be null since this situation never appear , but we need to have it to avoid waring
            default:
                // The one-entry fallback keeps the array non-empty, so Random.Range in
                // SpawnUnitAgainstEnemy always has a valid range.
                avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[1]
                {
                    new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN),
                };
                break;
        }        
        return avaibleUnits;
    }
    /// <summary>
    /// Spawn Unit By avaible units and which class we are facing with
    /// </summary>
    /// <param name="avaibleUnits"></param>
    /// <param name="enemyBestJobClass">Enemy best job class.</param>
    private void SpawnUnitAgainstEnemy(SOLDIER_CLASS enemyBestJobClass = SOLDIER_CLASS.SWORDMAN)
    {
        //Avaible Units
        KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] avaibleUnits = GetAvaibleUnits(enemyBestJobClass);
        //Select Class to deploi Army
        if (_SelectedIndex == -1)
        {
            //Loop until finding able unit
            bool isFind = false;
            // This repeats until a random entry's class matches an equipped slot. GUNNER is not
            // equipped here, so drawing it only causes another draw. The loop ends only because
            // every list GetAvaibleUnits returns holds at least one class that is in
            // EquippedSlots.
            while (!isFind)
            {
                int randIndex = UnityEngine.Random.Range(0, avaibleUnits.Length);
                for (int i = 0; i < this.EquippedSlots.Length; i++)
                {
                    // Only the class is compared; the race in the list is ignored. The race
                    // deployed is always the one in the matching equipped slot.
                    if (EquippedSlots[i].Value == avaibleUnits[randIndex].Value)
                    {
                        _SelectedIndex = i;
                        isFind = true;
                        break;
                    }
                }
            }        
        }
        //Cost will be changed by level and race, this value to keep it up to date (cost of soldier)
        int cost = DesignHelper.GetDesignSoldierData(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, kingdom.Level).Cost;
        //If war small enough so deploi to check number unit 
        if (cost <= kingdom.StaminaManager.GetCurrentStamina())
        {
            //Spawn
            DeployArmy(EquippedSlots[_SelectedIndex].Key, EquippedSlots[_SelectedIndex].Value, GetAvaiableDeployPosition(EquippedSlots[_SelectedIndex], enemyBestJobClass));
            // The selection is cleared only after a deploy. If stamina is short, the same slot is
            // kept and retried on later ticks, instead of rerolling until a cheap unit comes up.
            _SelectedIndex = -1;
        }
    }
    /// <summary>
    /// Get position to deploi army and counter our enemed that is heading us
    /// </summary>
    /// <returns>The avaiable deploy position.</returns>
    private Vector3 GetAvaiableDeployPosition(KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS> soldierClass, SOLDIER_CLASS enemyClass)
    {
        //Soldier Attack Target will more or less depend on the distance from target
        Vector3 position = Vector3.zero;
        //Set at Wall first
        for (int i = 0; i < _EnemyKingdom.TeamSoldiers.Count; i++)
        {
            //In case it a strongest soldier in the field and must solve it first
            if (_EnemyKingdom.TeamSoldiers[i].TeamBestJob == enemyClass)
            {
                for (int j = 0; j < _EnemyKingdom.TeamSoldiers[i].Soldiers.Count; j++)
                {
                    ServerSoldier soldier = _EnemyKingdom.TeamSoldiers[i].Soldiers[j];
                    if (soldier.State != SOLDIER_STATE.DEATH)
                    {
                        position = soldier.GetPosition();
                        // Pushing both counters near int.MaxValue ends the outer loop after this
                        // break. The margin of 10 keeps the following i++ from overflowing to a
                        // negative value, which would restart the loop.
                        i = int.MaxValue - 10;
                        j = int.MaxValue - 10;
                        break;
                    }
                }                
            }
        }
        //Empty List , set Army in front of Player Home as Keep in Game
        if (position.x < 0f)
        {
            position.x = 0f;
            position.y = 0.6f;
        }
        //If The class is so close to Main Pillar so we have to assist them to avoid (HOME) cost damage
        else if (position.x > 0f && position.x < 2.2f)
        {
            position.x = 1f;
            // Float Random.Range returns a value between -0.52 and 1.54, so spawns near the main
            // pillar are spread vertically.
            position.y = UnityEngine.Random.Range(-0.52f, 1.54f);           
        }
        //Otherwise, send player come to meet enemy
        else
        {
            position.x = 3.15f;
            position.y = 0.6f;
        }
        return position;
    }
    private void SpawnUnitAttack()
    {
        //Avaiable Unit For Attack
        //Just set more unit (but when implement , all element seem to be still valid)
        KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] avaibleUnits = new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[2]
        {
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.LANCER),
            new KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GIANT),
        };
            //Select Class to deploi Army
            if (_SelectedIndex == -1 || _SelectedIndex >= avaibleUnits.Length)
            {
                _SelectedIndex = UnityEngine.Random.Range(0, avaibleUnits.Length);
            }
        //Cost will be changed by level and race, this value to keep it up to date (cost of soldier)
        int cost = DesignHelper.GetDesignSoldierData(avaibleUnits[_SelectedIndex].Key, avaibleUnits[_SelectedIndex].Value, kingdom.Level).Cost;
            //If war small enough so deploi to check number unit 
            if (cost <= kingdom.StaminaManager.GetCurrentStamina())
            {
            //Try find farthest of Entire soldier war and time spawning position 0.5 greater to push unit
                Vector3 position = new Vector3(0f, 0.6f, 0f);
                // This takes the smallest x among the AI's living non-BOW_MAN teams, starting from
                // 0. The spawn x is therefore never above 0.5.
                for (int i = 0; i < kingdom.TeamSoldiers.Count; i++)
                {
                    if (kingdom.TeamSoldiers[i].TeamBestJob != SOLDIER_CLASS.BOW_MAN && kingdom.TeamSoldiers[i].State != TEAM_STATE.DEATH)
                    {
                        for (int j = 0; j < kingdom.TeamSoldiers[i].Soldiers.Count; j++)
                        {
                            ServerSoldier soldier = kingdom.TeamSoldiers[i].Soldiers[j];
                            if (soldier.GetPosition().x < position.x)
                            {
                                position.x = soldier.GetPosition().x;
                            }
                        }
                    }
                }
                // For example, a leftmost soldier at x = -1.2 gives a spawn at x = -0.7. With no
                // soldiers on the field the spawn is at x = 0.5.
                position.x += 0.5f;
                //Spawn
                DeployArmy(avaibleUnits[_SelectedIndex].Key, avaibleUnits[_SelectedIndex].Value, position);
                _SelectedIndex = -1;
            }
        }
}
