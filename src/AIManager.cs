/*
 * Runs a local bot opponent in offline and tutorial modes. On Start it either instantiates an AI
 * prefab picked from the player's level and rank (offline) or uses an AI already under this object
 * (tutorial). A coroutine then joins the bot to the battle by running NEW_KINGDOM_JOIN, READY and
 * READY_TO_FIGHT commands on the host and recording them in battle data. Once the human's kingdom
 * is running, it syncs the bot's stamina and upgrade cooldown and enables per-frame AI updates.
 * The AI script calls back through SpendStamina, DeployArmy and Upgrade, which charge the bot's
 * server and client kingdom copies alike.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AIManager : PineGameObject
{

    /// <summary>
    /// Start casts random ints straight to this enum, so declaration order matters: 0 is LEVEL_1
    /// and 3 is LEVEL_4.
    /// </summary>
    public enum AI_LEVEL
    {
        LEVEL_1, LEVEL_2, LEVEL_3, LEVEL_4, LEVEL_5
    }

    /// <summary>
    /// Set through CreateSingleton in Awake and cleared in OnDestroy.
    /// </summary>
    public static AIManager Instance;

    [Header("Using for AI debug")]
    public Text DebugAIText;
    public Text DebugAISituationText;
    public Text DebugAIUpdateText;

    [Header("AI")]
    public RealmWarsAILevel_1 AI_Level_1_Prefab;
    public RealmWarsAILevel_2 AI_Level_2_Prefab;
    public RealmWarsAILevel_3 AI_Level_3_Prefab;
    public RealmWarsAILevel_4 AI_Level_4_Prefab;
    public FrontierAI_P4 AI_Level_5_Prefab;

    /// <summary>
    /// The bot's identity in every command it sends and in both kingdom lookups.
    /// </summary>
    public string ClientID;
    /// <summary>
    /// Copied from the AI in Initialize, which reads indices 0 to 4, so it must hold at least five
    /// slots.
    /// </summary>
    public KeyValuePair<SOLDIER_RACE, SOLDIER_CLASS>[] EquippedSlots;

    /// <summary>
    /// Variables stored server/client kingdom
    /// </summary>
    public ServerKingdom BotServerKingdom;
    public ClientKingdom BotClientKingdom;

    /// <summary>
    /// Keeps Update from calling the AI until Initialize has found both bot kingdoms and restarted
    /// their timers.
    /// </summary>
    private bool _CanUpdate;

    public FrontierAI AI { get; private set; }

    // Use this for initialization
    protected override void Awake ()
    {
        base.Awake();

        CreateSingleton<AIManager>(ref Instance);

        ClientID = "10";
        _CanUpdate = false;
    }

    private void OnDestroy()
    {
        Instance = null;
    }

    // Use this for initialization
    private void Start()
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
        {
            // Levels 1 to 3 pick among the easier AIs. Random.Range with ints excludes its
            // maximum, so level 2 gives 0 or 1 (LEVEL_1 or LEVEL_2). Any level of 3 or below other
            // than 1, 2 or 3 keeps LEVEL_1.
            const int maxPlayerRankExperience = 3;

            int playerLevel = PlayerData.Instance.PlayerDataFile.Level;
            AI_LEVEL AI_Level = AI_LEVEL.LEVEL_1;
            if (playerLevel <= maxPlayerRankExperience)
            {
                if (playerLevel == 1)
                {
                    AI_Level = AI_LEVEL.LEVEL_1;
                }
                else if (playerLevel == 2)
                {
                    AI_Level = (AI_LEVEL) UnityEngine.Random.Range(0, 2);
                }
                else if (playerLevel == 3)
                {
                    AI_Level = (AI_LEVEL) UnityEngine.Random.Range(0, 3);
                }
            }
            else
            {
                // Above level 3, rank 0 picks LEVEL_1 to LEVEL_4 at random; any other rank always
                // gets the LEVEL_5 prefab.
                byte tier_ID = PlayerData.Instance.PlayerDataFile.RankID;
                if (tier_ID == 0)
                {
                    AI_Level = (AI_LEVEL) UnityEngine.Random.Range(0, 4);
                }
                else
                {
                    AI_Level = AI_LEVEL.LEVEL_5;
                }
            }

            Debug.Log("<>==#### RankID: " + PlayerData.Instance.PlayerDataFile.RankID + " Level AI: " + AI_Level);

            switch (AI_Level)
            {
                case AI_LEVEL.LEVEL_1:
                    AI = Instantiate(AI_Level_1_Prefab);
                    break;
                case AI_LEVEL.LEVEL_2:
                    AI = Instantiate(AI_Level_2_Prefab);
                    break;
                case AI_LEVEL.LEVEL_3:
                    AI = Instantiate(AI_Level_3_Prefab);
                    break;
                case AI_LEVEL.LEVEL_4:
                    AI = Instantiate(AI_Level_4_Prefab);
                    break;
                case AI_LEVEL.LEVEL_5:
                    AI = Instantiate(AI_Level_5_Prefab);
                    break;
                default:
                    AI = Instantiate(AI_Level_1_Prefab);
                    break;
            }

            // Parenting ties the AI's lifetime to this manager.
            AI.transform.parent = C_Transform;

            StartCoroutine(Initialize());
        }
        else if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            // Tutorial mode instantiates nothing and relies on an AI child already in the
            // hierarchy.
            AI = C_Transform.GetComponentInChildren<FrontierAI>();
            StartCoroutine(Initialize());
        }
        else
        {
            DestroyPineGameObject(0f);
        }
    }

    private void Update()
    {
        if (!_CanUpdate)
        {
            return;
        }

        // Once the host reports the battle complete, the AI stops acting.
        if (GameManagerController.Instance.NetworkServer_GC.HostGameManager.IsCompleteBattle)
        {
            return;
        }

        float deltaTime = Time.deltaTime;

        AI.UpdateAI(deltaTime);
    }

    #region Initialize
    IEnumerator Initialize()
    {
        yield return new WaitForSeconds(0.1f);

        AI.AwakeInitialize();
        AI.SetController(this);

        EquippedSlots = AI.EquippedSlots;

        // Handed to the network server's receive handler as though it had arrived from the server.
        string[] parameters0 = new string[3] {"0", ClientID, "100000"};
        GameManagerController.Instance.NetworkServer_GC.OnReceiveMessageFromServer(parameters0);

        string aiName = DesignHelper.GetDesignRandomBotName();
        var announces = new string[3]{ANNOUNCER_TEXT.ANNOUNCER_TEXT_1, ANNOUNCER_TEXT.ANNOUNCER_TEXT_2, ANNOUNCER_TEXT.ANNOUNCER_TEXT_3};
        // Nineteen join fields. The announcer line has its spaces replaced with '|', and the last
        // ten fields are race and class bytes for the five equipped slots.
        object[] parameters1 = new object[19]
        {
            ClientID, 1, false, aiName, GetDesignTrophyScore(), (announces[UnityEngine.Random.Range(0, announces.Length)]).Replace(' ', '|'), 0, UnityEngine.Random.Range(0, 4),
            9,
            (byte) EquippedSlots[0].Key,
            (byte) EquippedSlots[0].Value,
            (byte) EquippedSlots[1].Key,
            (byte) EquippedSlots[1].Value,
            (byte) EquippedSlots[2].Key,
            (byte) EquippedSlots[2].Value,
            (byte) EquippedSlots[3].Key,
            (byte) EquippedSlots[3].Value,
            (byte) EquippedSlots[4].Key,
            (byte) EquippedSlots[4].Value
        };
        Command newKingdomJoinCmd = new Command(COMMAND_ID.NEW_KINGDOM_JOIN, parameters1);
        // Each bot command is recorded in battle data at the current key frame and executed on the
        // host. The join is also executed on the client; the ready commands run on the host only.
        GameManagerController.Instance.PipeCommand_GC.AddCommandToBattleData(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, newKingdomJoinCmd.CommandID, newKingdomJoinCmd.Parameters);

        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(new Command(COMMAND_ID.NEW_KINGDOM_JOIN, parameters1));
        GameManagerController.Instance.Client_GC.OnExecuteCommands(0u, COMMAND_ID.NEW_KINGDOM_JOIN, parameters1);

        object[] parameters2 = new object[2]{ClientID, aiName};
        Command readyCommand = new Command(COMMAND_ID.READY, parameters2);
        GameManagerController.Instance.PipeCommand_GC.AddCommandToBattleData(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, readyCommand.CommandID, readyCommand.Parameters);

        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(new Command(COMMAND_ID.READY, parameters2));

        yield return new WaitForSeconds(0.0165f);

        object[] parameters3 = new object[1]{ClientID};
        Command readyToFightCommand = new Command(COMMAND_ID.READY_TO_FIGHT, parameters3);
        GameManagerController.Instance.PipeCommand_GC.AddCommandToBattleData(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, readyToFightCommand.CommandID, readyToFightCommand.Parameters);

        GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(new Command(COMMAND_ID.READY_TO_FIGHT, parameters3));

        yield return new WaitForSeconds(0.0165f);

        // Looked up only after READY_TO_FIGHT. SpendStamina, DeployArmy and Upgrade all use these
        // references.
        BotServerKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(ClientID);
        BotClientKingdom = GameManagerController.Instance.Client_GC.GetKingdom(ClientID);

        AI.Initialize();

        // Both timers stop on both copies so the bot gains no stamina or upgrade progress while it
        // waits for the human.
        BotServerKingdom.StaminaManager.StopRunning();
        BotClientKingdom.StaminaManager.StopRunning();

        BotServerKingdom.UpgradeManager.StopRunning();
        BotClientKingdom.UpgradeManager.StopRunning();

        // Polls each frame until the human's home kingdom exists and its upgrade manager is
        // running.
        while(GameManagerController.Instance.Client_GC.HomeKingdom == null || !GameManagerController.Instance.Client_GC.HomeKingdom.UpgradeManager.Running)
        {
            yield return null;
        }

        // Both copies reset to 5 stamina and take the human's upgrade cooldown before restarting
        // together, so bot and player start even.
        BotServerKingdom.StaminaManager.SetCurrentStamina(5f);
        BotClientKingdom.StaminaManager.SetCurrentStamina(5f);

        BotServerKingdom.UpgradeManager.SetCooldownUpgrade(GameManagerController.Instance.Client_GC.HomeKingdom.UpgradeManager.CooldownUpgrade);
        BotClientKingdom.UpgradeManager.SetCooldownUpgrade(GameManagerController.Instance.Client_GC.HomeKingdom.UpgradeManager.CooldownUpgrade);

        BotServerKingdom.StaminaManager.StartRunning();
        BotClientKingdom.StaminaManager.StartRunning();

        BotServerKingdom.UpgradeManager.StartRunning();
        BotClientKingdom.UpgradeManager.StartRunning();

        _CanUpdate = true;

    }
    #endregion

    #region Methods API for Script AI

    /// <summary>
    /// Charges the same amount to both copies to keep them in step. It checks nothing itself;
    /// DeployArmy and Upgrade check affordability before calling it.
    /// </summary>
    public void SpendStamina(int stamina)
    {
        BotServerKingdom.StaminaManager.SpendStamina(stamina);
        BotClientKingdom.StaminaManager.SpendStamina(stamina);
    }

    /// <summary>
    /// Cost comes from design data for the race, class and the given kingdom's level. Affordability
    /// is tested on the passed kingdom, but the charge goes to the bot's two copies. When stamina
    /// is short it returns false with no side effects; otherwise it spends, records and runs
    /// SPAWN_ARMY at the given position.
    /// </summary>
    public bool DeployArmy(ServerKingdom kingdom, SOLDIER_RACE race, SOLDIER_CLASS classID, Vector3 position)
    {
        bool result = false;

        var design_soldier = DesignHelper.GetDesignSoldierData(race, classID, kingdom.Level);
        if (design_soldier.Cost <= kingdom.StaminaManager.GetCurrentStamina())
        {
            SpendStamina(design_soldier.Cost);

            object[] parameters = new object[8]
            {
                ClientID,
                0,
                (int)race,
                (int)classID,
                kingdom.Level,
                position.x,
                position.y,
                position.z
            };

            Command cmd = new Command(COMMAND_ID.SPAWN_ARMY, parameters);

            GameManagerController.Instance.PipeCommand_GC.AddCommandToBattleData(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, cmd.CommandID, cmd.Parameters);

            GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(cmd);

            result = true;
        }

        return result;
    }

    /// <summary>
    /// Same affordability rule, using the kingdom's EnergyUpgrade cost. KINGDOM_UPGRADE is executed
    /// on the host but not added to battle data.
    /// </summary>
    public bool Upgrade(ServerKingdom kingdom)
    {
        bool result = false;

        int energyUpgrade = kingdom.UpgradeManager.EnergyUpgrade;
        if (kingdom.StaminaManager.GetCurrentStamina() >= energyUpgrade)
        {
            result = true;

            SpendStamina(energyUpgrade);

            Command cmd = new Command(COMMAND_ID.KINGDOM_UPGRADE, new object[] { ClientID });
            GameManagerController.Instance.NetworkServer_GC.HostGameManager.ExcuteCommand(cmd);
        }

        return result;
    }

    /// <summary>
    /// Passes the human's deployed race and class to the AI as a CharacterSoldierKind.
    /// </summary>
    public void OnPlayerDeplayUnit(SOLDIER_RACE soldierRace, SOLDIER_CLASS soldierClass)
    {
        AI.OnPlayerDeplayUnit(new CharacterSoldierKind(soldierRace, soldierClass));
    }
    #endregion


    /// <summary>
    /// Remote config supplies a range around the player's trophies. With TrophyEXP 50 and range
    /// -100 to 20, a roll of -80 gives -30, clamped to 0. highValue + 1 makes the upper bound
    /// reachable.
    /// </summary>
    private int GetDesignTrophyScore()
    {
        int lowValue = 0;
        int highValue = 0;

        FirebaseModuleManagerController.Instance.RemoteConfig_GC.GetBotTrophiesRange(ref lowValue, ref highValue);

        int totalTrophyScore = PlayerData.Instance.PlayerDataFile.TrophyEXP + UnityEngine.Random.Range(lowValue, highValue + 1);
        totalTrophyScore = totalTrophyScore > 0 ? totalTrophyScore : 0;
        return totalTrophyScore;
    }
}
