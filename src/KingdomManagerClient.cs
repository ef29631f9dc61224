/*
 * Runs the client side of a two-kingdom battle, keeping a home kingdom for the local player and a
 * list of remote kingdoms for the other side. InitializeKingdom sends a NEW_KINGDOM_JOIN command
 * with the player's slot loadout, and setup continues when that command or another player's join
 * comes back through OnExecuteCommands. OnExecuteCommands and ExecuteCommand turn each command's
 * positional object[] parameters into typed values and pass them to an OnCommand handler. Most
 * handlers look up a kingdom by client ID and a team, soldier or pillar by index, then apply the
 * state the server decided. UpdateClient ticks the kingdoms, the slot GUI and the battle clock
 * every frame until EndGameProcess marks the battle complete and settles scores, rewards and saved
 * data. Initialize must run first, and _ClientID must be set before the join commands arrive.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class KingdomManagerClient : PineGameObject
{
    /// <summary>
    /// ID of the local player. OnCommandNewKingdomJoin compares each joining ID with it to decide
    /// whether to build the home kingdom or a remote one.
    /// </summary>
    private string _ClientID;
    /// <summary>
    /// Kingdoms of other players, created empty in Initialize. EnemyKingdom,
    /// GetNearestEnemyTargetForHome and EndGameProcess all use only index 0.
    /// </summary>
    private List<ClientKingdom> _RemoteKingdoms;
    /// <summary>
    /// The local player's kingdom. It stays null until the join command carrying this player's own
    /// ID has been handled, so code that reads it before then must check it.
    /// </summary>
    private ClientKingdom _Kingdom;
    private GameObject _SelectCharacter;
    /// <summary>
    /// Anyone may set it but only this class reads it. UpdateClient adds one per tick, only while
    /// the battle is still running.
    /// </summary>
    public uint KeyFrameIndex { private get; set; }
    /// <summary>
    /// Set to (1,1,1) for the host and (-1,1,1) for the other player. Handlers multiply incoming X
    /// positions, directions, offsets and velocities by WorldScale.x, so on the non-host side a
    /// server X of 3 is placed at -3.
    /// </summary>
    public Vector3 WorldScale { get; set; }
    /// <summary>
    /// Created in Initialize, started in the start-battle animation callback and stopped in
    /// EndGameProcess. UpdateClient feeds it each tick's time and shows its full time in the GUI.
    /// </summary>
    public TimeMananger BattleTimeManager { get; private set; }

    /// <summary>
    /// The local kingdom, or null before this player's own join command has been handled.
    /// </summary>
    public ClientKingdom HomeKingdom
    {
        get { return _Kingdom; }
    }

    /// <summary>
    /// First remote kingdom. Returns null until the first remote join has been handled, so callers
    /// that run early must check it.
    /// </summary>
    public ClientKingdom EnemyKingdom
    {
        get
        {
            if (_RemoteKingdoms.Count > 0)
                return _RemoteKingdoms[0];
            else
                return null;
        }
    }

    /// <summary>
    /// Must be called before UpdateClient or any join handling, because both read the remote list
    /// and the time manager created here.
    /// </summary>
    public void Initialize()
    {
        _RemoteKingdoms = new List<ClientKingdom>();
        BattleTimeManager = new TimeMananger();
    }

    /// <summary>
    /// Per-frame tick. Once EndGameProcess sets IsCompleteBattle the whole body is skipped, so
    /// kingdoms, slot GUIs, the clock and KeyFrameIndex all freeze at their last values.
    /// </summary>
    public void UpdateClient(float updateTime)
    {
        if (!GameManagerController.Instance.IsCompleteBattle)
        {
            // Before the home join has been handled only remote kingdoms are ticked. The home
            // kingdom is always updated before the remotes.
            if (_Kingdom != null)
            {
                _Kingdom.UpdateKingdom(updateTime);

                // Each kingdom's slot row, found by its client ID, is refreshed with that
                // kingdom's current stamina.
                GUIController.Instance.UpdateSlots(updateTime, _Kingdom.ClientID, _Kingdom.StaminaManager.GetCurrentStamina());
            }

            for (int i = 0; i < _RemoteKingdoms.Count; i++)
            {
                _RemoteKingdoms[i].UpdateKingdom(updateTime);
                // Remote slot rows are refreshed in the same way as the home row, using each
                // remote kingdom's own client ID.
                GUIController.Instance.UpdateSlots(updateTime, _RemoteKingdoms[i].ClientID, _RemoteKingdoms[i].StaminaManager.GetCurrentStamina());
            }

            // The clock advances by updateTime every tick, but it only counts once StartRunning
            // has been called in the start-battle callback.
            BattleTimeManager.UpdateTime(updateTime);
            GUIController.Instance.UpdateBattleTime(BattleTimeManager.GetFullTime());

            KeyFrameIndex += 1;
        }
    }

    /// <summary>
    /// Stores the local ID before sending, because the server echoes NEW_KINGDOM_JOIN back with
    /// this ID and OnCommandNewKingdomJoin treats the match as the home kingdom. isHost decides the
    /// mirror factor for every later position.
    /// </summary>
    public void InitializeKingdom(string clientID, bool isHost, string name)
    {
        this._ClientID = clientID;
        WorldScale = isHost ? Vector3.one : new Vector3(-1, 1, 1);
        // Flips this object's own local X scale. Kingdoms created later are parented here with
        // scale one, so on the non-host side they inherit the flip.
        C_Transform.SetLocalScaleX(WorldScale.x);

        // The selected mini map travels with the join so the receiving handler can call
        // GenerateMap with it for this client.
        int mapID = (int)PLAYER_SCENE_DATA.SELECTED_MINI_MAP;
        // Positions 0 to 8 are read one by one in ExecuteCommand's NEW_KINGDOM_JOIN case, and
        // position 8 holds 9, the index where slot data begins. Race and class pairs fill 9 to 18,
        // for example slot 3's race sits at 9 + 2*2 = 13 and its class at 14. The five skins fill
        // 19 to 23. The announcer text has its spaces replaced with '|', and the join handler
        // turns each '|' back into a space.
        object[] parameters = new object[] {
            clientID,
            (int)1, //KINGDOM_LEVEL
            isHost,
            name,
            PlayerData.Instance.PlayerDataFile.TrophyEXP,
            PlayerData.Instance.PlayerDataFile.WinnerAnnouncer.Replace(' ', '|'),
            PlayerData.Instance.PlayerDataFile.Level,
            mapID,
            9, //begin slot index
            (byte)(int)PLAYER_SCENE_DATA.SLOT_1_RACE,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_1_CLASS,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_2_RACE,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_2_CLASS,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_3_RACE,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_3_CLASS,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_4_RACE,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_4_CLASS,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_5_RACE,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_5_CLASS,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_1_SKIN,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_2_SKIN,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_3_SKIN,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_4_SKIN,
            (byte)(int)PLAYER_SCENE_DATA.SLOT_5_SKIN};
        // Sent through the server pipe. The home kingdom itself is built only when this command
        // comes back through ExecuteCommand.
        GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.NEW_KINGDOM_JOIN, parameters);
    }

    /// <summary>
    /// Asks the spawner to start a pending spawn using the home kingdom's level and the home
    /// kingdom itself. _Kingdom must already exist. The deploy command for this spawn later finds
    /// the team through the spawner's pending list.
    /// </summary>
    public void CreateSelectTeamCharacter(SOLDIER_RACE race, SOLDIER_CLASS soldierClass, int cost, int level)
    {
        GameManagerController.Instance.Spawner_GC.BeginSpawn(race, soldierClass, cost, _Kingdom.Level, _Kingdom);
    }

    public string GetClientID()
    {
        return this._ClientID;
    }

    /// <summary>
    /// Updates both this manager's ID and the home kingdom's ID, so _Kingdom must not be null. It
    /// always returns 0.
    /// </summary>
    public int SetClientID(string id)
    {
        this._ClientID = id;
        _Kingdom.SetClientID(_ClientID);
        return 0;
    }

    /// <summary>
    /// Checks the home kingdom first and then the first remote kingdom whose ClientID matches. It
    /// returns null for an unknown or empty ID, which is why most handlers below test the result
    /// before using it.
    /// </summary>
    public ClientKingdom GetKingdom(string clientID)
    {
        ClientKingdom kingdom = null;

        if (_Kingdom != null && _Kingdom.ClientID.Equals(clientID))
            kingdom = _Kingdom;
        else
            kingdom = _RemoteKingdoms.Find(k => k.ClientID.Equals(clientID));

        return kingdom;
    }

    /// <summary>
    /// Loops over soldierClasses, so races and soldierSkins must be at least as long. The level and
    /// cost shown in each slot come from the level-1 design data for that race and class.
    /// </summary>
    public void CreateEquippSlots(string clientID, SOLDIER_RACE[] races, SOLDIER_CLASS[] soldierClasses, SOLDIER_SKIN_TYPE[] soldierSkins, bool isEnemy)
    {
        for (int i = 0; i < soldierClasses.Length; i++)
        {
            SOLDIER_RACE race = races[i];
            SOLDIER_CLASS spawnClass = soldierClasses[i];
            SOLDIER_SKIN_TYPE skin = soldierSkins[i];
            Ser_Soldier spawnData = DesignHelper.GetDesignSoldierData(race, spawnClass, 1);

            GUIController.Instance.createSlots(clientID, race, spawnClass, skin, spawnData.Level, spawnData.Cost, isEnemy);
        }
    }

    /// <summary>
    /// Scans the home kingdom and the first remote kingdom, skipping whichever one has the asking
    /// clientID. It keeps the closest living soldier in a team that CheckCanAttack accepts. The gap
    /// is measured in the XY plane minus boundRange, and a soldier is kept only if that gap is
    /// within rangeFind and below the best found so far, which starts at 10000. It returns null
    /// when nothing qualifies.
    /// </summary>
    public ClientSoldier GetNearestEnemyTargetForHome(string clientID, Vector3 position, float boundRange, float rangeFind, SOLDIER_TYPE[] attackTypes)
    {
        ClientSoldier target = null;
        float distance = 10000;
        List<ClientKingdom> kingdomList = new List<ClientKingdom>() { this._Kingdom, this._RemoteKingdoms[0] };
        foreach (ClientKingdom k in kingdomList)
        {
            if (!k.ClientID.Equals(clientID))
            {
                for (int i = 0; i < k.Army.Count; i++)
                {
                    ClientTeamSoldier team = k.Army[i];
                    if (team.CheckCanAttack(attackTypes))
                    {
                        for (int j = 0; j < team.Soldiers.Count; j++)
                        {
                            ClientSoldier s = team.Soldiers[j];
                            if(s.State != SOLDIER_STATE.DEATH)
                            {
                                // Adding Vector3.back times z cancels each point's z, so depth is
                                // ignored. For example a soldier at (5,0,3) and a position (2,4,1)
                                // give (3,-4,0), a distance of 5. With boundRange 1 the gap is 4,
                                // which is accepted if rangeFind is at least 4.
                                float betweenDistance = ((s.C_Transform.position + Vector3.back * s.C_Transform.position.z) - (position + Vector3.back * position.z)).magnitude;
                                betweenDistance -= boundRange;
                                if (betweenDistance <= rangeFind && betweenDistance < distance)
                                {
                                    distance = betweenDistance;
                                    target = s;
                                }
                            }
                        }
                    }
                }
            }
        }
        return target;
    }

    /// <summary>
    /// Entry point for commands coming from the network layer. It wraps the ID and parameters in a
    /// Command and dispatches them.
    /// </summary>
    public void OnExecuteCommands(uint frameIndex, COMMAND_ID commandID, object[] parameters)
    {
        Command command = new Command(commandID, parameters);
        ExecuteCommand(command);
    }

    /// <summary>
    /// Each case reads the parameters by position, calls ToString on them and parses the results,
    /// so the order of values the server sends must match the indices used here. IDs without a
    /// case, and INITIALIZE, do nothing.
    /// </summary>
    private void ExecuteCommand(Command command)
    {
        switch (command.CommandID)
        {
            case COMMAND_ID.INITIALIZE:
                {
                    break;
                }

            case COMMAND_ID.NEW_KINGDOM_JOIN:
                {
                    // The first nine values are parsed here, and the whole array is passed on as
                    // well because the slot races, classes and skins start at the index carried in
                    // Parameters[8].
                    OnCommandNewKingdomJoin(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), bool.Parse(command.Parameters[2].ToString())
                                            , command.Parameters[3].ToString()
                                            , int.Parse(command.Parameters[4].ToString())
                                            , command.Parameters[5].ToString()
                                            , int.Parse(command.Parameters[6].ToString())
                                            , int.Parse(command.Parameters[7].ToString())
                                            , int.Parse(command.Parameters[8].ToString())
                                            , command.Parameters);
                    break;
                }

            case COMMAND_ID.CLIENT_READY_START_BATTLE:
                {
                    // The two names are the host's and the other client's. The handler decides
                    // which one is shown as home.
                    OnCommandReadyStartBattle(command.Parameters[0].ToString(), command.Parameters[1].ToString());
                    break;
                }

            case COMMAND_ID.CLIENT_SET_KINGDOM_START_BATTLE:
                {
                    OnCommandKingdomStartBattle(command.Parameters[0].ToString());
                    break;
                }

            case COMMAND_ID.CLIENT_SET_UPGRADE:
                {
                    // The level value is parsed and passed on, but the handler applies an upgrade
                    // step based on whether the kingdom is home.
                    OnCommandKingdomUpgrade(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_SET_AVAIBLE_UPGRADE:
                {
                    OnCommandSetAvaibleServerUpgrade(command.Parameters[0].ToString(), bool.Parse(command.Parameters[1].ToString()));
                    break;
                }


            case COMMAND_ID.CLIENT_SET_PILLAR_DESTROYED:
                {
                    // Destroying a non-final pillar only plays its death and the star effect. The
                    // game ends through CLIENT_SET_PILLAR_MAIN_DESTROYED.
                    OnCommandPillarDestroyed(command.Parameters[0].ToString(),
                                                        int.Parse(command.Parameters[1].ToString())); /*pillar id*/
                    break;
                }

            case COMMAND_ID.CLIENT_SET_PILLAR_MAIN_DESTROYED:
                {
                    // Carries the losing and winning client IDs with their scores, and leads
                    // straight into EndGameProcess.
                    OnCommandMainPillarDestroyed(command.Parameters[0].ToString(),//crushed pillar ClientId
                                                int.Parse(command.Parameters[1].ToString()), //crushed Number Score
                                                command.Parameters[2].ToString(), //win pillar ClientId
                                                int.Parse(command.Parameters[3].ToString())); //win Number Score
                    break;
                }

            case COMMAND_ID.CLIENT_SET_PILLAR_FOUND_TARGET:
                {
                    // A pillar's target is always a soldier, named by kingdom, team and soldier
                    // ID.
                    OnCommandPillarFoundTarget(command.Parameters[0].ToString(), //pillar ClientId
                                            int.Parse(command.Parameters[1].ToString()), //pillar id
                                            command.Parameters[2].ToString(), //ClientID
                                            int.Parse(command.Parameters[3].ToString()), // team id
                                            int.Parse(command.Parameters[4].ToString())); // soldier id
                    break;
                }

            case COMMAND_ID.CLIENT_SET_PILLAR_INJURE_STATE:
                {
                    // The third value is the power, and currentHp and maxHp at positions 6 and 7
                    // are what the pillar and any bowman teams display.
                    OnCommandPillarInjureState(command.Parameters[0].ToString(),
                                       int.Parse(command.Parameters[1].ToString()),
                                       int.Parse(command.Parameters[2].ToString()),
                                       bool.Parse(command.Parameters[3].ToString()),
                                       int.Parse(command.Parameters[4].ToString()),
                                       int.Parse(command.Parameters[5].ToString()),
                                       int.Parse(command.Parameters[6].ToString()),
                                       int.Parse(command.Parameters[7].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_SET_PILLAR_LOST_TARGET:
                {
                    OnCommandPillarLostTarget(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_FIND_STATE:
                {
                    OnCommandSetSoldierFindState(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString()),
                                                int.Parse(command.Parameters[2].ToString())
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOILDER_ATTACK_STATE:
                {
                    // Either the pillar ID or the team and soldier IDs name the target. Positions
                    // 7 and 8 are the attacker's X and Y before mirroring.
                    OnCommandSetSoldierAttackState(command.Parameters[0].ToString(), //ClientID
                                                    int.Parse(command.Parameters[1].ToString()), // team id
                                                    int.Parse(command.Parameters[2].ToString()), //soldier id
                                                    command.Parameters[3].ToString(), //target ClientID
                                                    int.Parse(command.Parameters[4].ToString()), // target pilllar id
                                                    int.Parse(command.Parameters[5].ToString()), // target team id
                                                    int.Parse(command.Parameters[6].ToString()), // target soldier id
                                                    float.Parse(command.Parameters[7].ToString()), // this position x
                                                    float.Parse(command.Parameters[8].ToString())); // this position y
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_STAND_STATE:
                {
                    OnCommandSetSoldierStandState(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString()),
                                                int.Parse(command.Parameters[2].ToString())
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_DEPLOY_STATE:
                {
                    OnCommandSetSoldierDeployState(command.Parameters[0].ToString(), //ClientID
                                                    int.Parse(command.Parameters[1].ToString()),
                                                    int.Parse(command.Parameters[2].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_DEATH_STATE:
                {
                    OnCommandSetSoldierDeathState(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString()),
                                                int.Parse(command.Parameters[2].ToString())
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_DEATH_STATE:
                {
                    OnCommandSetTeamDeathState(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString())
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_FIGHTING_STATE:
                {
                    OnCommandSetTeamFightingState(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString())
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_TARGET_DIRECTION:
                {
                    OnCommandSetTeamTargetDirection(command.Parameters[0].ToString(), //ClientID
                                                int.Parse(command.Parameters[1].ToString()),//team ID
                                                float.Parse(command.Parameters[2].ToString()), //directionX
                                                float.Parse(command.Parameters[3].ToString())); //directionY
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_TARGET:
                {
                    // targetPillarID chooses the kind of target. Any value above -1 means a
                    // pillar, otherwise the team and soldier IDs are used.
                    OnCommandSetTeamTarget(command.Parameters[0].ToString(), //ClientID
                                            int.Parse(command.Parameters[1].ToString()),//team ID
                                            float.Parse(command.Parameters[2].ToString()), //target position x
                                            float.Parse(command.Parameters[3].ToString()), //target position y
                                            command.Parameters[4].ToString(), //targetClientID
                                            int.Parse(command.Parameters[5].ToString()), //targetTeamID
                                            int.Parse(command.Parameters[6].ToString()), //targetSoldierID
                                            int.Parse(command.Parameters[7].ToString()));//targetPillarID
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_ARRANGE:
                {
                    OnCommandTeamArrange(command.Parameters[0].ToString(), // ClientID
                                        int.Parse(command.Parameters[1].ToString()),  // team id
                                        float.Parse(command.Parameters[2].ToString())); // duration
                    break;
                }

            case COMMAND_ID.CLIENT_SET_TEAM_START_DEPLOY:
                {
                    // pendingID ties this deploy to a team the local spawner queued earlier.
                    // teamID is the ID the server assigned, which later commands use to find the
                    // team.
                    OnCommandSetTeamStartDeploy(command.Parameters[0].ToString(),//ClientID
                                                int.Parse(command.Parameters[1].ToString()), // pendingID
                                                int.Parse(command.Parameters[2].ToString()), // teamID
                                                int.Parse(command.Parameters[3].ToString()), //soldierRace
                                                int.Parse(command.Parameters[4].ToString()), //soldierClass
                                                int.Parse(command.Parameters[5].ToString()),//soldierLevel
                                                float.Parse(command.Parameters[6].ToString()),//posX
                                                float.Parse(command.Parameters[7].ToString()),//posY
                                                float.Parse(command.Parameters[8].ToString())//posZ
                                                );
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_INJURE_STATE:
                {
                    // Position 7 is parsed and passed through as the pillar ID. The last two
                    // values are the soldier's HP after the hit and its maximum.
                    OnCommandSetSoldierInjureState(command.Parameters[0].ToString(), // client ID
                                            int.Parse(command.Parameters[1].ToString()), //team Id
                                            int.Parse(command.Parameters[2].ToString()), //soldier Id
                                            int.Parse(command.Parameters[3].ToString()), //power
                                            bool.Parse(command.Parameters[4].ToString()), //isSoldier
                                            int.Parse(command.Parameters[5].ToString()), // race
                                            int.Parse(command.Parameters[6].ToString()),  //class
                                            int.Parse(command.Parameters[7].ToString()),
                                            int.Parse(command.Parameters[8].ToString()),//Soldier current hp
                                            int.Parse(command.Parameters[9].ToString()));//soldier max hp
                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_SKILL_STATE:
                {
                    OnCommandSoldierSkillStart(command.Parameters[0].ToString(), // client ID
                                            int.Parse(command.Parameters[1].ToString()), //team Id
                                            int.Parse(command.Parameters[2].ToString()), //soldier Id
                                            float.Parse(command.Parameters[3].ToString()), //posx
                                            float.Parse(command.Parameters[4].ToString())); //posy

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_END_SKILL_STATE:
                {
                    OnCommandSoldierSkillEnd(command.Parameters[0].ToString(), // client ID
                                            int.Parse(command.Parameters[1].ToString()), //team Id
                                            int.Parse(command.Parameters[2].ToString()), //soldier Id
                                            float.Parse(command.Parameters[3].ToString()), //posx
                                            float.Parse(command.Parameters[4].ToString())); //posy

                    break;
                }
            case COMMAND_ID.CLIENT_SET_SOLDIER_BUFF_EFFECT:
                {
                    OnCommandSoldierBuffEffect(command.Parameters[0].ToString(), // client ID
                                          int.Parse(command.Parameters[1].ToString()), //team Id
                                          int.Parse(command.Parameters[2].ToString()), //soldier Id
                                          int.Parse(command.Parameters[3].ToString()), //BUFF_EFFECT_TYPE
                                          int.Parse(command.Parameters[4].ToString()), //SOLDIER_RACE
                                          int.Parse(command.Parameters[5].ToString()), //SOLDIER_CLASS
                                          int.Parse(command.Parameters[6].ToString()));//LEVEL

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_REMOVE_BUFF_EFFECT:
                {
                    OnCommandSoldierRemoveBuffEffect(command.Parameters[0].ToString(), // client ID
                                          int.Parse(command.Parameters[1].ToString()), //team Id
                                          int.Parse(command.Parameters[2].ToString()), //soldier Id
                                          int.Parse(command.Parameters[3].ToString())); //BUFF_EFFECT_TYPE


                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_TARGET:
                {
                    // Positions 3 to 6 are the target point and offset before mirroring, and 7 to
                    // 10 name the target object. An empty target client ID means no object target.
                    OnCommandSoldierSetSoldierTarget(command.Parameters[0].ToString(), // client ID
                                                    int.Parse(command.Parameters[1].ToString()), //team Id
                                                    int.Parse(command.Parameters[2].ToString()), //soldier Id
                                                    float.Parse(command.Parameters[3].ToString()), //target X
                                                    float.Parse(command.Parameters[4].ToString()), //target Y
                                                    float.Parse(command.Parameters[5].ToString()), //target offset X
                                                    float.Parse(command.Parameters[6].ToString()), //target Offset Y
                                                    command.Parameters[7].ToString(), //target client ID
                                                    int.Parse(command.Parameters[8].ToString()), //targetTeamID
                                                    int.Parse(command.Parameters[9].ToString()), //targetSoldierID
                                                    int.Parse(command.Parameters[10].ToString()));//targetPillarID

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_LOSE_TARGET:
                {
                    OnCommandSoldierLoseTarget(command.Parameters[0].ToString(), // client ID
                                                int.Parse(command.Parameters[1].ToString()), //team Id
                                                int.Parse(command.Parameters[2].ToString()));//soldier Id

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_CHANGE_TARGET:
                {
                    OnCommandSoldierChangeTarget(command.Parameters[0].ToString(), // client ID
                                                int.Parse(command.Parameters[1].ToString()), //team Id
                                                int.Parse(command.Parameters[2].ToString()), //soldier Id
                                                command.Parameters[3].ToString(), //target client ID
                                                int.Parse(command.Parameters[4].ToString()), //target team ID
                                                int.Parse(command.Parameters[5].ToString()));//target soldier ID

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_FETCHER_TARGETS:
                {
                    // The whole array is passed so the handler can read however many X,Y target
                    // pairs follow the first three values.
                    OnCommandSoldierFetcherSetTargets(command.Parameters[0].ToString(),
                                                        int.Parse(command.Parameters[1].ToString()),
                                                        int.Parse(command.Parameters[2].ToString()), command.Parameters);

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOILDER_POSITION_VELOCITY:
                {
                    // Velocity comes before position in this command, while the handler's call
                    // takes position first.
                    OnCommandSoldierSetPosition(command.Parameters[0].ToString(), // clientID
                                                int.Parse(command.Parameters[1].ToString()), //team ID
                                                int.Parse(command.Parameters[2].ToString()), //soldier ID
                                                float.Parse(command.Parameters[3].ToString()), //velocity x
                                                float.Parse(command.Parameters[4].ToString()), //velocity y
                                                float.Parse(command.Parameters[5].ToString()), //velocity z
                                                float.Parse(command.Parameters[6].ToString()), //position x
                                                float.Parse(command.Parameters[7].ToString()), //position y
                                                float.Parse(command.Parameters[8].ToString())); //position z

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_SPEARMAN_RESET_CHAINS:
                {
                    OnCommandSoldierSpearmanResetChains(command.Parameters[0].ToString(), // clientID
                                                int.Parse(command.Parameters[1].ToString()), //team ID
                                                int.Parse(command.Parameters[2].ToString())); //soldier ID

                    break;
                }

            case COMMAND_ID.CLIENT_SET_UPDATE_STAMINA_PROCESS:
                {
                    // Stamina and time are applied only to kingdoms that are not home.
                    OnCommandClientUpdateStamina(command.Parameters[0].ToString(),
                                                        float.Parse(command.Parameters[1].ToString()),
                                                        float.Parse(command.Parameters[2].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_SET_GAME_STATE_DATA:
                {
                    // The single parameter is a JSON string with every kingdom's state.
                    OnCommandSetGameData(command.Parameters[0].ToString());

                    break;
                }

            case COMMAND_ID.CLIENT_SET_CANNON_BALL_FINDING_STATE:
                {
                    OnCommandSetCannonBallFindingState(command.Parameters[0].ToString());
                    break;
                }

            case COMMAND_ID.CLIENT_SET_CANNON_BALL_ATTACK_STATE:
                {
                    OnCommandSetCannonBallAttackState(command.Parameters[0].ToString(), command.Parameters[1].ToString(), int.Parse(command.Parameters[2].ToString()), int.Parse(command.Parameters[3].ToString()));

                    break;
                }

            case COMMAND_ID.CLIENT_CANNON_BALL_DROPPED:
                {
                    // The array holds the cannon owner's ID followed by any number of four-value
                    // groups, so it is passed whole.
                    OnCommandCannonBallDropped(command.Parameters);

                    break;
                }

            case COMMAND_ID.CLIENT_SET_SOLDIER_DONE_ATTACK:
                {
                    OnCommandSetSoldierDoneAttack(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), int.Parse(command.Parameters[2].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_STATISTICS_KILL_SOLDIER:
                {
                    // The last value is the killer pillar ID, but only kills by a soldier are
                    // counted.
                    OnCommandStatisticsKillSoldier(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), int.Parse(command.Parameters[2].ToString()), int.Parse(command.Parameters[3].ToString()));
                    break;
                }

            case COMMAND_ID.CLIENT_STATISTICS_DMG_BUILDING:
                {
                    OnCommandStatisticsDmgBuilding(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), int.Parse(command.Parameters[2].ToString()), int.Parse(command.Parameters[3].ToString()));
                    break;
                }
        }
    }

    /// <summary>
    /// Decodes the joining player's five slots, builds the GUI and the kingdom for home or remote,
    /// and once both sides exist sets up pooling and sends READY. It then generates the map for
    /// this client, refreshes the new kingdom's two pillars and, when both kingdoms exist, starts
    /// the weather.
    /// </summary>
    void OnCommandNewKingdomJoin(string clientID, int kingdomLevel, bool isHost, string playerName, int playerTrophyScore, string playerAnnounce, int playerLevel, int mapID, int beginSlotIndex, object[] commandParameters)
    {
        SOLDIER_RACE[] races = new SOLDIER_RACE[5];
        SOLDIER_CLASS[] classes = new SOLDIER_CLASS[5];
        SOLDIER_SKIN_TYPE[] skins = new SOLDIER_SKIN_TYPE[5];

        int index = 0;
        // With beginSlotIndex 9 this is 19. The loop below reads races at 9, 11, 13, 15 and 17 and
        // classes at 10, 12, 14, 16 and 18.
        int startIndex = beginSlotIndex + (5 * 2);
        for (int i = beginSlotIndex; i < startIndex; i += 2, index++)
        {
            races[index] = (SOLDIER_RACE)Enum.Parse(typeof(SOLDIER_RACE), commandParameters[i].ToString());
            classes[index] = (SOLDIER_CLASS)Enum.Parse(typeof(SOLDIER_CLASS), commandParameters[i + 1].ToString());
        }

        // Skins are read only if all five follow the pairs, which for a begin index of 9 means at
        // least 24 values. Otherwise every slot falls back to NORMAL.
        if (commandParameters.Length >= startIndex + 5)
        {
            int skinStartIndex = startIndex;
            int skinEndIndex = startIndex + 5;
            int skinIndex = 0;
            for (int i = skinStartIndex; i < skinEndIndex; i++, skinIndex++)
            {
                skins[skinIndex] = (SOLDIER_SKIN_TYPE)Enum.Parse(typeof(SOLDIER_SKIN_TYPE), commandParameters[i].ToString());
            }
        }
        else
        {
            for (int i = 0, count = 5; i < count; i++)
            {
                skins[i] = SOLDIER_SKIN_TYPE.NORMAL;
            }
        }

        // Turns back the '|' that InitializeKingdom put in place of each space before sending.
        playerAnnounce = playerAnnounce.Replace('|', ' ');

        // Home branch: GUI side index 0, kingdom ID 0 and layer number 1. The home kingdom is
        // stored in _Kingdom, not in the remote list.
        if (clientID.Equals(_ClientID))
        {
            GUIController.Instance.InitializeGUIStamina(_ClientID, 0);
            GUIController.Instance.InitializeSlots(clientID, 0);
            GUIController.Instance.InitializeUpgradeGUI(clientID);

            GUIController.Instance.SetStartBattleHomeSlogan(playerAnnounce);

            CreateEquippSlots(clientID, races, classes, skins, false);

            _Kingdom = CreateInitKingdom(kingdomLevel, _ClientID, 0, 1, isHost, playerName, playerTrophyScore, playerAnnounce, playerLevel);
            _Kingdom.AssignEquipmentSoldiers(races, classes);

            // In replay mode the home name and trophy text are also filled in, since they come
            // from the recorded join rather than the local profile.
            if (GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
            {
                GUIController.Instance.SetPlayerNameTxt(playerName);
                GUIController.Instance.SetPlayerTrophyTxt(playerTrophyScore);
            }
        }
        else
        {
            // Remote branch: GUI side index 1 and enemy labels. The kingdom ID is the list count +
            // 1 and the layer number is count + 2, so the first remote kingdom gets ID 1 and layer
            // 2.
            GUIController.Instance.InitializeGUIStamina(clientID, 1);
            GUIController.Instance.InitializeSlots(clientID, 1);

            GUIController.Instance.SetEnemyNameTxt(playerName);
            GUIController.Instance.SetEnemyTrophyTxt(playerTrophyScore);
            GUIController.Instance.SetStartBattleVisitorSlogan(playerAnnounce);

            CreateEquippSlots(clientID, races, classes, skins, true);

            ClientKingdom enemyKingdom = CreateInitKingdom(kingdomLevel, clientID, _RemoteKingdoms.Count + 1, _RemoteKingdoms.Count + 2, isHost, playerName, playerTrophyScore, playerAnnounce, playerLevel);
            _RemoteKingdoms.Add(enemyKingdom);
            enemyKingdom.AssignEquipmentSoldiers(races, classes);
        }

        // Whichever join completes the pair triggers this. In a two-player game that is the second
        // join to arrive, whether it is home or remote.
        if (_Kingdom != null && _RemoteKingdoms.Count > 0)
        {
            if (GAME_SETTING.IS_USE_POOLING_SYSTEM)
            {
                // The pool is sized from the home and enemy race and class lists read through the
                // game manager's client reference.
                PoolingSystemHelper.Instance.SetUpPoolingSystem(GameManagerController.Instance.Client_GC.HomeKingdom.SoldierRaces,
                                                            GameManagerController.Instance.Client_GC.HomeKingdom.SoldierClasses,
                                                            GameManagerController.Instance.Client_GC.EnemyKingdom.SoldierRaces,
                                                            GameManagerController.Instance.Client_GC.EnemyKingdom.SoldierClasses);
            }

            // Tells the server this client has both kingdoms, sending the home ID and name.
            GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.READY, new object[]{ _Kingdom.ClientID,
                                                                                                                            _Kingdom.KingdomName});
        }

        // The map is generated on every join, with the ID of the client that just joined.
        GameManagerController.Instance.Field_GC.GenerateMap(clientID, (MINI_MAP)mapID);

        // CreateInitKingdom always builds exactly two pillars, so the loop refreshes both pillars
        // of the kingdom created by this join.
        if (clientID.Equals(_ClientID))
        {
            for (int i = 0; i < 2; i++)
            {
                HomeKingdom.Pillars[i].RefreshSpinePillar();
            }
        }
        else
        {
            for (int i = 0; i < 2; i++)
            {
                EnemyKingdom.Pillars[i].RefreshSpinePillar();
            }
        }

        // Weather is generated only once both kingdoms exist, that is on the join that completes
        // the pair.
        if(HomeKingdom != null && EnemyKingdom != null)
        {
            GameManagerController.Instance.Field_GC.GenerateWeather();
        }

    }

    /// <summary>
    /// In the tutorial the home kingdom gets its tutorial upgrade right away, before the
    /// coroutine's delay.
    /// </summary>
    void OnCommandReadyStartBattle(string hostName, string clientName)
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            HomeKingdom.UpgradeForTut();
        }

        StartCoroutine(OnCommandReadyStartBattleCoroutine(hostName, clientName));
    }

    /// <summary>
    /// Waits 3 seconds in the tutorial and one frame otherwise, then marks the scene ready, sets
    /// the names, plays the start animation and initializes statistics and analytics.
    /// </summary>
    IEnumerator OnCommandReadyStartBattleCoroutine(string hostName, string clientName)
    {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            yield return new WaitForSeconds(3f);
        }
        else
        {
            yield return null;
        }

        LoadingController.Instance.ScenePrepareDone = true;

        Debug.Log("<>===### OnCommand Ready Battle 1 ##-->" );

        // On the server role the host is shown as home. On the client role the names are swapped
        // so the local player is always on the home side.
        if (GameManagerController.Instance.NetworkServer_GC.Role == NETWORK_ROLE.SERVER)
        {
            GUIController.Instance.SetStartBattleHomeName(hostName);
            GUIController.Instance.SetStartBattleVisitorName(clientName);
        }
        else
        {
            GUIController.Instance.SetStartBattleHomeName(clientName);
            GUIController.Instance.SetStartBattleVisitorName(hostName);
        }

        GUIController.Instance.StarController.SetHomePlayerName(HomeKingdom.KingdomName);
        GUIController.Instance.StarController.SetEnemyPlayerName(EnemyKingdom.KingdomName);

        Debug.Log("<>===### OnCommand Ready Battle ##-->");

        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            // The callback tells the server this client is ready to fight and starts the battle
            // clock and the stamina and upgrade managers of the home and all remote kingdoms. The
            // tutorial version also shows the tutorial.
            GUIController.Instance.PlayStartBattleForTutorialAnim(()=>{
                GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.READY_TO_FIGHT, new object[] { _Kingdom.ClientID });
                
                BattleTimeManager.StartRunning();
                _Kingdom.StaminaManager.StartRunning();
                _Kingdom.UpgradeManager.StartRunning();

                for (int i = 0; i < _RemoteKingdoms.Count; i++)
                {
                    _RemoteKingdoms[i].StaminaManager.StartRunning();
                    _RemoteKingdoms[i].UpgradeManager.StartRunning();
                }

                TutorialGameplayController.Instance.DisplayTutorial();
            });
        }
        else
        {
            // Same callback as the tutorial branch, without the tutorial display.
            GUIController.Instance.PlayStartBattleAnim(()=>{
                GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.READY_TO_FIGHT, new object[] { _Kingdom.ClientID });
                
                BattleTimeManager.StartRunning();
                _Kingdom.StaminaManager.StartRunning();
                _Kingdom.UpgradeManager.StartRunning();

                for (int i = 0; i < _RemoteKingdoms.Count; i++)
                {
                    _RemoteKingdoms[i].StaminaManager.StartRunning();
                    _RemoteKingdoms[i].UpgradeManager.StartRunning();
                }
            });
        }

        SOLDIER_SKIN_TYPE[] playerSkinTypes;
        // The skins come back from the GUI slots built in CreateEquippSlots, looked up by each
        // kingdom's client ID.
        GUIController.Instance.GetAllSkinFromSlot(HomeKingdom.ClientID, out playerSkinTypes);

        SOLDIER_SKIN_TYPE[] enemySkinTypes;
        GUIController.Instance.GetAllSkinFromSlot(EnemyKingdom.ClientID, out enemySkinTypes);

        List<SOLDIER_SKIN_TYPE> playerSkinList = new List<SOLDIER_SKIN_TYPE>();
        playerSkinList.AddRange(playerSkinTypes);
        // One NORMAL entry is added after the slot skins, so each array given to statistics is one
        // longer than the slot list.
        playerSkinList.Add(SOLDIER_SKIN_TYPE.NORMAL);

        List<SOLDIER_SKIN_TYPE> enemySkinList = new List<SOLDIER_SKIN_TYPE>();
        enemySkinList.AddRange(enemySkinTypes);
        enemySkinList.Add(SOLDIER_SKIN_TYPE.NORMAL);

        GameManagerController.Instance.Statistic_CG.Initialize(HomeKingdom.SoldierRaces, HomeKingdom.SoldierClasses, playerSkinList.ToArray(),
                    EnemyKingdom.SoldierRaces, EnemyKingdom.SoldierClasses, enemySkinList.ToArray());

        playerSkinList = null;
        enemySkinList = null;

        // A battle-start event is logged with the player's level in every mode. Real-server games
        // also log a separate event below.
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventBattleTripsStartBattle(PlayerData.Instance.PlayerDataFile.Level);

        if(GAME_SETTING.GAME_MODE == GAME_MODE.REAL_SERVER)
        {
            Debug.Log("<>===### Battle Real Trip Start");

            FirebaseModuleManagerController.Instance.Analytic_GC.LogEventBattleRealTripStartBattle(PlayerData.Instance.PlayerDataFile.Level);
        }

    }

    /// <summary>
    /// If the ID is the home kingdom, home and every remote kingdom start together. Otherwise only
    /// the matching remote starts, and an unknown ID is ignored.
    /// </summary>
    void OnCommandKingdomStartBattle(string clientID)
    {
        if (_Kingdom != null && _Kingdom.ClientID.Equals(clientID))
        {
            _Kingdom.StartBattle();

            for (int i = 0; i < _RemoteKingdoms.Count; i++)
            {
                _RemoteKingdoms[i].StartBattle();
            }
        }
        else
        {
            ClientKingdom remoteKingdom = _RemoteKingdoms.Find(k => k.ClientID.Equals(clientID));
            if (remoteKingdom != null)
            {
                remoteKingdom.StartBattle();
            }
        }
    }

    /// <summary>
    /// Remote kingdoms always apply the server's upgrade. The home kingdom applies it only in
    /// replay mode.
    /// </summary>
    void OnCommandKingdomUpgrade(string clientID, int level)
    {
        if (!GameManagerController.Instance.GetIsHome(clientID))
        {
            ClientKingdom upgradeKingdom = GetKingdom(clientID);
            upgradeKingdom.Upgrade();
        }
        else
        {
            if(GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
            {
                ClientKingdom upgradeKingdom = GetKingdom(clientID);
                upgradeKingdom.Upgrade();
            }
        }
    }

    /// <summary>
    /// Stores whether the server allows this kingdom to upgrade. Unknown IDs are ignored.
    /// </summary>
    void OnCommandSetAvaibleServerUpgrade(string clientID, bool avaible)
    {
        ClientKingdom kingdom = GetKingdom(clientID);
        if (kingdom != null)
        {
            kingdom.ServerUpgradeAvaible = avaible;
        }
    }

    /// <summary>
    /// Does nothing when the kingdom is unknown or the index is out of range. It reads IsMainPillar
    /// before Die so the star effect knows which kind of pillar fell.
    /// </summary>
    void OnCommandPillarDestroyed(string clientID,
                                        int pillarID)
    {
        ClientKingdom kingdom = GetKingdom(clientID);
        if (IsPillarIndex(kingdom, pillarID))
        {
            bool isMainPillar = kingdom.Pillars[pillarID].IsMainPillar;
            kingdom.Pillars[pillarID].Die();

            // isHome ends up true only when the destroyed pillar belongs to the other kingdom.
            // _Kingdom must exist for this comparison.
            bool isHome = true;

            if (_Kingdom.ClientID.Equals(clientID))
            {
                isHome = false;
            }

            GUIController.Instance.PlayGettingStarEffect(isHome, isMainPillar);
        }
    }

	/// <summary>
	/// Losing the main pillar ends the match, and all scoring and saving happens in EndGameProcess.
	/// </summary>
	void OnCommandMainPillarDestroyed(string crushedClientID, int crushedNumberScore,string winClientID, int winNumberScore)
    {
        EndGameProcess(crushedClientID, crushedNumberScore, winClientID, winNumberScore);
    }

    /// <summary>
    /// Does nothing unless the pillar, the target kingdom and the target soldier are all found.
    /// </summary>
    void OnCommandPillarFoundTarget(string clientID, int pillarID, string targetClientID, int targetTeamID, int targetSoldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (IsPillarIndex(k, pillarID))
        {
            ClientKingdom tk = GetKingdom(targetClientID);

            if (tk != null)
            {
                ClientSoldier s = tk.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
                if (s != null)
                {
                    k.Pillars[pillarID].FoundTargetEnemy(s);
                }
            }
        }
    }

    /// <summary>
    /// Injures the pillar and, when it is not the main pillar, copies the same HP to every bowman
    /// team of that kingdom.
    /// </summary>
    void OnCommandPillarInjureState(string clientID,int pillarID,int power, bool isSoldier, int raceSoldier, int classSoldier,int currentHp, int maxHp)
    {
        ClientKingdom kingdom = GetKingdom(clientID);
        if (IsPillarIndex(kingdom, pillarID))
        {
            kingdom.Pillars[pillarID].Injure(power,currentHp,maxHp, (SOLDIER_RACE)raceSoldier, (SOLDIER_CLASS)classSoldier);

            if(!kingdom.Pillars[pillarID].IsMainPillar)
            {
                // Bowman teams are the first two teams CreateInitKingdom adds. Army index 0 is
                // shown as the left bow and any other bowman team as the right one. Soldiers[0] is
                // cast to ClientBowman, so each such team must contain one.
                for(int i = 0; i < kingdom.Army.Count; i ++)
                {
                    if(kingdom.Army[i].TeamBestJob == SOLDIER_CLASS.BOW_MAN)
                    {
                        bool isLeftBow = i == 0 ? true : false;
                        ClientBowman bowman = (ClientBowman)kingdom.Army[i].Soldiers[0];
                        bowman.Injure(currentHp, maxHp, isLeftBow);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passing null clears the pillar's current target.
    /// </summary>
    void OnCommandPillarLostTarget(string clientID, int pillarID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (IsPillarIndex(k, pillarID))
        {
            k.Pillars[pillarID].FoundTargetEnemy(null);
        }
    }

    /// <summary>
    /// Same lookup pattern as the other single-soldier handlers: an unknown kingdom or soldier
    /// makes the command a no-op.
    /// </summary>
    void OnCommandSetSoldierFindState(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SetFindState();
            }
        }
    }

    /// <summary>
    /// A pillar target is tried first. Only if the pillar index is invalid and targetTeamID is
    /// above -1 is a soldier target used. For example targetPillarId -1 with team 2 goes to the
    /// soldier path. The attack position's X is mirrored.
    /// </summary>
    void OnCommandSetSoldierAttackState(string clientID, int teamID, int soldierID, string targetClientID,
        int targetPillarId, int targetTeamID, int targetSoldierID, float posX, float posY)
    {
        ClientKingdom k = GetKingdom(clientID);
        ClientKingdom tk = GetKingdom(targetClientID);
        if (k != null && tk != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (IsPillarIndex(tk, targetPillarId) && tk.Pillars[targetPillarId] != null && s != null)
            {
                s.SetAttackState(tk.Pillars[targetPillarId], new Vector3(posX * (WorldScale.x), posY, 0));
            }
            else if (s != null && targetTeamID > -1)
            {
                ClientSoldier ts = tk.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
                if (ts != null)
                {
                    s.SetAttackState(ts, new Vector3(posX * (WorldScale.x), posY, 0));
                }
            }
        }
    }

    /// <summary>
    /// Passes the server's HP values and the attacker's race and class to the soldier. Unknown
    /// soldiers are ignored.
    /// </summary>
    void OnCommandSetSoldierInjureState(string clientID,int teamID,int soldierID,int power,bool isSoldier,int raceSoldier,int  classSoldier ,int pillarID, int currentHP, int maxHp)
    {
        ClientKingdom kingdom = GetKingdom(clientID);
        if (kingdom != null)
        {
            ClientSoldier clientSoldier = kingdom.GetSoldierFromKingdom(teamID,soldierID);
            if(clientSoldier != null)
            {
                clientSoldier.SetAttackInjure(power,isSoldier, (SOLDIER_RACE)raceSoldier, (SOLDIER_CLASS)classSoldier, currentHP, maxHp);
            }
        }
    }

    /// <summary>
    /// Puts the soldier back into its settled state. Unknown kingdoms or soldiers are ignored.
    /// </summary>
    void OnCommandSetSoldierStandState(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SettleDown();
            }
        }
    }

    /// <summary>
    /// Starts the deploy state of one soldier, if it is found.
    /// </summary>
    void OnCommandSetSoldierDeployState(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SetDeployState();
            }
        }
    }

    /// <summary>
    /// The death state is applied only if the soldier is still found by its team and soldier ID.
    /// </summary>
    void OnCommandSetSoldierDeathState(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SetDeathState();
            }
        }
    }

    /// <summary>
    /// Applies the death state to a whole team, found by team ID.
    /// </summary>
    void OnCommandSetTeamDeathState(string clientID, int teamID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientTeamSoldier team = k.GetTeamSoldierFromKingdom(teamID);
            if (team != null)
            {
                team.SetDeathState();
            }
        }
    }

    /// <summary>
    /// Puts a whole team into its fighting state, if the team is found.
    /// </summary>
    void OnCommandSetTeamFightingState(string clientID, int teamID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientTeamSoldier team = k.GetTeamSoldierFromKingdom(teamID);
            if (team != null)
            {
                team.SetFightingState();
            }
        }
    }

    /// <summary>
    /// Only X is mirrored. On the non-host side a direction of (0.5, 0.2) becomes (-0.5, 0.2).
    /// </summary>
    void OnCommandSetTeamTargetDirection(string clientID, int teamID, float directionX,float directionY)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientTeamSoldier team = k.GetTeamSoldierFromKingdom(teamID);
            if (team != null)
            {
                Vector3 targetDirection = new Vector3(directionX * WorldScale.x, directionY, 0);
                team.SetTargetDirection(targetDirection);
            }
        }
    }

    /// <summary>
    /// Looks up the target kingdom before the team's own kingdom. When the target kingdom is
    /// unknown, for example for an empty ID, the team gets a position-only target with a null
    /// object. When the kingdom is known but no pillar or soldier matches, nothing is set.
    /// </summary>
    void OnCommandSetTeamTarget(string clientID, int teamID, float targetPositionX, 
        float targetPositionY, string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        ClientKingdom tk = GetKingdom(targetClientID);
        ClientKingdom k = GetKingdom(clientID);

        if (k != null)
        {
            ClientTeamSoldier team = k.GetTeamSoldierFromKingdom(teamID);
            if (team != null)
            {
                if (tk != null)
                {
                    IClientBattleObject bo = null;
                    if (targetPillarID > -1)
                    {
                        if (IsPillarIndex(tk, targetPillarID))
                        {
                            bo = tk.Pillars[targetPillarID];
                        }
                    }
                    else
                    {
                        bo = tk.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
                    }

                    if (bo != null)
                    {
                        team.SetTarget(bo, new Vector3(targetPositionX * WorldScale.x, targetPositionY, 0));
                    }
                }
                else
                {
                    team.SetTarget(null, new Vector3(targetPositionX * WorldScale.x, targetPositionY, 0));
                }
            }
        }
    }

    /// <summary>
    /// For the home kingdom it reuses the team the spawner queued under pendingID, or builds a new
    /// one if none is pending. For a remote kingdom it always builds a new team and spends its
    /// stamina. In both cases the team takes the server's teamID and enters deploy, and statistics
    /// record the deploy.
    /// </summary>
    void OnCommandSetTeamStartDeploy(string clientID, int pendingID, int teamID, int soldierRace, int soldierClass, int level, float posX, float posY, float posZ)
    {
        if (_Kingdom != null && _Kingdom.ClientID.Equals(clientID))
        {
            //if is home, find in pending spawn list
            ClientTeamSoldier pendingTeam = GameManagerController.Instance.Spawner_GC.PullPendingClientTeam(pendingID);

            // A pending team already exists locally, so it only has to be added, given its server
            // ID and deployed. Stamina is spent here only in replay mode.
            if (pendingTeam != null)
            {
                if(GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
                {
                    //if replay must be spent stamina which is in pend team
                    _Kingdom.StaminaManager.SpendStamina(pendingTeam.Soldiers[0].Design_Data.Cost);
                }

                _Kingdom.AddNewTeam(pendingTeam);
                pendingTeam.SetTeamID(teamID);
                pendingTeam.SetDeployState();
            }
            else
            {
                //if not find related team -> create new
                Vector3 position = new Vector3(posX * WorldScale.x, posY, posZ);
                SOLDIER_RACE race = (SOLDIER_RACE)soldierRace;
                SOLDIER_CLASS spawnClass = (SOLDIER_CLASS)soldierClass;

                int cost = _Kingdom.AddNewTeam(clientID, race, spawnClass , level, position);
                if(GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
                {
                    //if replay must be spent stamina
                    _Kingdom.StaminaManager.SpendStamina(cost);
                }

                // Takes the team just built from the end of the army list, since AddNewTeam
                // returns only the cost.
                pendingTeam = _Kingdom.Army[_Kingdom.Army.Count - 1];
                pendingTeam.SetTeamID(teamID);
                pendingTeam.SetDeployState();
            }

            // Bowman deploys reveal no card, except in replay mode where every deploy does.
            if (GameManagerController.Instance.IsIntoReplayMode() || soldierClass != (int)SOLDIER_CLASS.BOW_MAN)
            {
                GUIController.Instance.ShowHiddenCard(clientID, (SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass);
            }

            //set statistic data
            GameManagerController.Instance.Statistic_CG.StatisticDeploy(1, (SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, true);

            // The statistics cost always comes from level-1 design data, whatever level the
            // command carried.
            int spawnCost = DesignHelper.GetDesignSoldierData((SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, 1).Cost;
            GameManagerController.Instance.Statistic_CG.StatisticTotalEnergy(spawnCost, (SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, true);
        }
        else
        {
            //if is enemy, always create new and spent stamina
            ClientKingdom hostKingdom = _RemoteKingdoms.Find(k => k.ClientID.Equals(clientID));
            // If the remote kingdom is unknown no team is created, but the statistics below are
            // still recorded for the enemy side.
            if (hostKingdom != null)
            {
                Vector3 position = new Vector3(posX * WorldScale.x, posY, posZ);
                SOLDIER_RACE race = (SOLDIER_RACE)soldierRace;
                SOLDIER_CLASS spawnClass = (SOLDIER_CLASS)soldierClass;
                int cost = hostKingdom.AddNewTeam(clientID, race, spawnClass, level, position);
                ClientTeamSoldier team = hostKingdom.Army[hostKingdom.Army.Count - 1];
                team.SetTeamID(teamID);
                team.SetDeployState();
                // Remote stamina is spent here because remote deploys never go through a pending
                // spawn on this client.
                hostKingdom.StaminaManager.SpendStamina(cost);

                if (spawnClass != SOLDIER_CLASS.BOW_MAN)
                {
                    GUIController.Instance.ShowHiddenCard(clientID, race, spawnClass);
                }
            }

            GameManagerController.Instance.Statistic_CG.StatisticDeploy(1, (SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, false);

            int spawnCost = DesignHelper.GetDesignSoldierData((SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, 1).Cost;
            GameManagerController.Instance.Statistic_CG.StatisticTotalEnergy(spawnCost, (SOLDIER_RACE)soldierRace, (SOLDIER_CLASS)soldierClass, false);
        }
    }

    /// <summary>
    /// Re-sorts a team's formation over the given duration.
    /// </summary>
    void OnCommandTeamArrange(string clientID, int teamID, float duration)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientTeamSoldier team = k.GetTeamSoldierFromKingdom(teamID);
            if (team != null)
            {
                team.SortTeam(duration);
            }
        }
    }

    /// <summary>
    /// The skill start position's X is mirrored before it reaches the soldier.
    /// </summary>
    void OnCommandSoldierSkillStart(string clientID, int teamID, int soldierID,float thisPosX, float thisPosY)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.StartSkill(new Vector3(thisPosX * WorldScale.x, thisPosY, 0));
            }
        }
    }

    /// <summary>
    /// The skill end position is mirrored the same way as the skill start.
    /// </summary>
    void OnCommandSoldierSkillEnd(string clientID, int teamID, int soldierID, float thisPosX, float thisPosY)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.EndSkill(new Vector3(thisPosX * WorldScale.x, thisPosY, 0));
            }
        }
    }

    /// <summary>
    /// The buff type and the race, class and level of the buff's source arrive as ints and are cast
    /// to their enums.
    /// </summary>
    void OnCommandSoldierBuffEffect(string clientID, int teamID, int soldierID, int typeBuff, int soldierRaceShowBuff, int soldierClassShowBuff, int soldierLevelShowBuff)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.StartBuffEffect((BUFF_EFFECT_TYPE)typeBuff,
                                    (SOLDIER_RACE)soldierRaceShowBuff,
                                    (SOLDIER_CLASS)soldierClassShowBuff,
                                    soldierLevelShowBuff);
            }
        }
    }

    /// <summary>
    /// Removes one buff type from a soldier, if the soldier is found.
    /// </summary>
    void OnCommandSoldierRemoveBuffEffect(string clientID, int teamID, int soldierID, int typeBuff)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.RemoveBuffEffect((BUFF_EFFECT_TYPE)typeBuff);
            }
        }
    }

    /// <summary>
    /// Resolves the target object first. An empty target ID gives no object, a targetTeamID above
    /// -1 picks a soldier, and otherwise a valid pillar index picks a pillar. The raw target IDs
    /// are passed on along with the object, which may be null.
    /// </summary>
    void OnCommandSoldierSetSoldierTarget(string clientID, int teamID, int soldierID, float targetX, float targetY
       , float targetOffsetX, float targetOffsetY, string targetClientID, int targetTeamID, int targetSoldierID, int targetPillarID)
    {
        IClientBattleObject bo = null;
        if (!string.IsNullOrEmpty(targetClientID))
        {
            ClientKingdom tk = GetKingdom(targetClientID);
            if (tk != null)
            {
                if (targetTeamID > -1)
                {
                    bo = tk.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
                }
                else if (IsPillarIndex(tk, targetPillarID))
                {
                    bo = tk.Pillars[targetPillarID];
                }
            }
        }

        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                // The offset's X is mirrored just like the target point, so both stay on the same
                // side for the non-host player.
                Vector2 targetOffset = new Vector2(targetOffsetX * WorldScale.x, targetOffsetY);
                s.SetTarget(new Vector3(targetX * WorldScale.x, targetY, 0), targetOffset,bo, targetClientID, targetTeamID, targetSoldierID, targetPillarID);
            }
        }
    }

    /// <summary>
    /// Clears the soldier's target, if the soldier is found.
    /// </summary>
    void OnCommandSoldierLoseTarget(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SetOnLoseTarget();
            }
        }
    }

    /// <summary>
    /// Needs both kingdoms and both soldiers to be found, otherwise the command is dropped.
    /// </summary>
    void OnCommandSoldierChangeTarget(string clientID, int teamID, int soldierID, string targetClientID, int targetTeamID, int targetSoldierID)
    {
        ClientKingdom tk = GetKingdom(targetClientID);
        ClientKingdom k = GetKingdom(clientID);

        if (k != null && tk != null)
        {
            ClientSoldier ts = tk.GetSoldierFromKingdom(targetTeamID, targetSoldierID);
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);

            if (s != null && ts != null)
            {
                s.ChangeTarget(ts);
            }
        }
    }

    /// <summary>
    /// Reads X,Y pairs from index 3 onward, and the i + 1 check skips a trailing odd value. For
    /// example with 8 values it fires at indices 3,4 and 5,6 and stops at 7. The soldier is cast to
    /// ClientFletcher, and dead soldiers fire nothing.
    /// </summary>
    void OnCommandSoldierFetcherSetTargets(string clientID, int teamID, int soldierID, object[] parameters)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                if(s.State != SOLDIER_STATE.DEATH)
                {
                    for(int i = 3; i + 1 < parameters.Length; i += 2)
                    {
                        Vector3 targetPosition = new Vector3(float.Parse(parameters[i].ToString()) * WorldScale.x, float.Parse(parameters[i + 1].ToString()), 0);
                        
                        ClientFletcher fletcher = (ClientFletcher)s;
                        fletcher.ShotArrowToTargetPositions(targetPosition);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both the position and the velocity have their X mirrored.
    /// </summary>
    void OnCommandSoldierSetPosition(string clientID, int teamID, int soldierID, float velocityX, float velocityY
        , float velocityZ, float positionX, float positionY, float positionZ)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                s.SetPositionAndVelocity(new Vector3(positionX * WorldScale.x, positionY, positionZ)
                    , new Vector3(velocityX * WorldScale.x, velocityY, velocityZ));
            }
        }
    }

    /// <summary>
    /// The found soldier is cast to ClientSpearman, so this command must name a spearman.
    /// </summary>
    void OnCommandSoldierSpearmanResetChains(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            ClientSoldier s = k.GetSoldierFromKingdom(teamID, soldierID);
            if (s != null)
            {
                 ClientSpearman trooper = (ClientSpearman)s;
                 trooper.ResetChainsShot();            
            }
        }
    }

    /// <summary>
    /// Only kingdoms that are not home take stamina from the server. The home kingdom keeps its own
    /// running stamina.
    /// </summary>
    void OnCommandClientUpdateStamina(string clientID, float stamina, float theTime)
    {
        if (!GameManagerController.Instance.GetIsHome(clientID))
        {
            ClientKingdom kingdom = GetKingdom(clientID);
            if(kingdom != null)
            {
                kingdom.StaminaManager.RefreshStamina(stamina, theTime);
            }
        }
    }

    /// <summary>
    /// Ignored on the server role. On a client it parses the JSON and lets each kingdom import its
    /// own entry, found by ClientID.
    /// </summary>
    void OnCommandSetGameData(string parameter)
    {
        if (GameManagerController.Instance.NetworkServer_GC.Role == NETWORK_ROLE.SERVER)
            return;

        KingdomManagerJSONData km = JsonUtility.FromJson<KingdomManagerJSONData>(parameter);
        for (int i = 0; i < km.Kingdoms.Length; i++)
        {
            ClientKingdom kingdom = GetKingdom(km.Kingdoms[i].ClientID);

            kingdom.ImportNetworkData(km.Kingdoms[i]);
        }
    }

    /// <summary>
    /// Sets the kingdom's cannon to searching.
    /// </summary>
    void OnCommandSetCannonBallFindingState(string clientID)
    {
        ClientKingdom k = GetKingdom(clientID);
        if (k != null)
        {
            k.Cannon.SetFindingState();
        }
    }

    /// <summary>
    /// The cannon attack is set only when both kingdoms and the target soldier are found.
    /// </summary>
    void OnCommandSetCannonBallAttackState(string clientID, string targetClientID, int targetTeamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);
        ClientKingdom tk = GetKingdom(targetClientID);

        if (k != null && tk != null)
        {
            ClientSoldier ts = tk.GetSoldierFromKingdom(targetTeamID, soldierID);
            if (ts != null)
            {

                k.Cannon.SetAttackState(ts);
            }
        }
    }

    /// <summary>
    /// parameters[0] is the cannon owner and each hit is a group of four values starting at index
    /// 1: client ID, team ID, soldier ID and HP after the hit. With 9 values it reads groups at 1
    /// and 5 and stops at 9. Each hit uses the owner's cannon damage, race and class NONE, and the
    /// target's design HP as its maximum.
    /// </summary>
    void OnCommandCannonBallDropped(object[] parameters)
    {
        string clientID = parameters[0].ToString();
        ClientKingdom k = GetKingdom(clientID);

        if (k != null)
        {
            for (int i = 1; i + 3 < parameters.Length; i += 4)
            {
                string attackClientID = parameters[i].ToString();
                int attackTeamID = int.Parse(parameters[i + 1].ToString());
                int attackSoldierID = int.Parse(parameters[i + 2].ToString());
                int currentHp = int.Parse(parameters[i + 3].ToString());

                ClientKingdom tk = GetKingdom(attackClientID);
                if (tk != null)
                {
                    ClientSoldier ts = tk.GetSoldierFromKingdom(attackTeamID, attackSoldierID);
                    if (ts != null)
                    {
                        ts.SetAttackInjure(k.Cannon.Damage, false
                                        , SOLDIER_RACE.NONE
                                        , SOLDIER_CLASS.NONE
                                        , currentHp
                                        , ts.Design_Data.Hp);
                    }
                }

            }
        }
    }

    /// <summary>
    /// Tells the soldier the server has finished its attack.
    /// </summary>
    void OnCommandSetSoldierDoneAttack(string clientID, int teamID, int soldierID)
    {
        ClientKingdom k = GetKingdom(clientID);

        if (k != null)
        {
            ClientSoldier ts = k.GetSoldierFromKingdom(teamID, soldierID);
            if (ts != null)
            {
                ts.OnServerSoldierDoneAttack();
            }
        }
    }

    /// <summary>
    /// Only kills by a soldier, with an ID above -1, are counted. The kill is credited to the home
    /// or enemy side according to the killer's client ID.
    /// </summary>
    void OnCommandStatisticsKillSoldier(string killerClientID, int killerTeamID, int killerSoldierID, int killerPillarID)
    {
        if (killerSoldierID > -1)
        {
            ClientKingdom k = GetKingdom(killerClientID);
            ClientSoldier s = k.GetSoldierFromKingdom(killerTeamID, killerSoldierID);
            if (s != null)
            {
                if (GameManagerController.Instance.GetIsHome(killerClientID))
                {
                    GameManagerController.Instance.Statistic_CG.StatisticKill(1, s.Race, s.JobClass, true);
                }
                else
                {
                    GameManagerController.Instance.Statistic_CG.StatisticKill(1, s.Race, s.JobClass, false);
                }
            }
        }
    }

    /// <summary>
    /// Adds damage to buildings under the attacker's race and class, on the home or enemy side.
    /// </summary>
    void OnCommandStatisticsDmgBuilding(string atkClientID, int atkTeamID, int atkSoldierID, int damage)
    {
        ClientKingdom k = GetKingdom(atkClientID);
        ClientSoldier s = k.GetSoldierFromKingdom(atkTeamID, atkSoldierID);
        if (s != null)
        {
            if (GameManagerController.Instance.GetIsHome(atkClientID))
            {
                GameManagerController.Instance.Statistic_CG.StatisticDmgBuilding(damage, s.Race, s.JobClass, true);
            }
            else
            {
                GameManagerController.Instance.Statistic_CG.StatisticDmgBuilding(damage, s.Race, s.JobClass, false);
            }

        }
    }

    /// <summary>
    /// False for a null kingdom or an index outside the pillar array. That makes -1, which commands
    /// use for "no pillar", always fail.
    /// </summary>
    private static bool IsPillarIndex(ClientKingdom kingdom, int pillarID)
    {
        return kingdom != null && pillarID >= 0 && pillarID < kingdom.Pillars.Count();
    }

    /// <summary>
    /// Builds a kingdom from design data: a main pillar at index 0 and a wall at index 1, placed by
    /// isHost. It instantiates the kingdom prefab under this object, initializes it, adds two
    /// bowman teams and a cannon at fixed positions chosen by network role and isHost, and returns
    /// it.
    /// </summary>
    private ClientKingdom CreateInitKingdom(int pillarLevel, string clientID,int kingdomID,  int layerMask, bool isHost
        , string playerName, int playerTrophy, string playerAnnounce, int playerLevel)
    {
        //01
        float worldScaleX = 1;
        // A non-host kingdom places its castle at the negated blue castle X.
        if (!isHost)
            worldScaleX = -1;

        Vector3 pillarPos_01 = new Vector3(PRE_DEFINE_POSITION.BLUE_CASTLE_POS_X * worldScaleX, PRE_DEFINE_POSITION.BLUE_CASTLE_POS_Y, PRE_DEFINE_POSITION.BLUE_CASTLE_POS_Z);
        Vector3 pillarPos_02 = new Vector3(PRE_DEFINE_POSITION.BLUE_WALL_POS_X * worldScaleX, PRE_DEFINE_POSITION.BLUE_WALL_POS_Y, PRE_DEFINE_POSITION.BLUE_CASTLE_POS_Z);

        // For a non-host kingdom the wall uses the red wall constants as they are, without the
        // mirrored blue wall X.
        if (worldScaleX < 0)
        {
            pillarPos_02 = new Vector3(PRE_DEFINE_POSITION.RED_WALL_POS_X, PRE_DEFINE_POSITION.RED_WALL_POS_Y, PRE_DEFINE_POSITION.RED_CASTLE_POS_Z);
        }

        Vector3[] pillarPoss = { pillarPos_01, pillarPos_02 };

        Ser_Pillar[] pillars = new Ser_Pillar[2];

        //02

        for (int i = 0; i < pillars.Length; i++)
        {
            Ser_Pillar pillarData;

            if (i == 0)
            {
                // Index 0 gets main-pillar design data and every other index gets wall data, both
                // at pillarLevel.
                pillarData = DesignHelper.GetDesignPillarMain(pillarLevel);
            }
            else
            {
                pillarData = DesignHelper.GetDesignPillarWall(pillarLevel);
            }

            pillarData.ClientID = clientID;
            pillarData.KingdomID = kingdomID;
            pillarData.PillarID = i;
            pillarData.State = 0;
            pillarData.IsMainPillar = i == 0 ? true : false;
            // The main pillar takes its attack and max HP from the main-base fields, and the wall
            // takes them from the tower fields.
            pillarData.AttackPower = pillarData.IsMainPillar ? pillarData.MainBaseDame : pillarData.TowerDame;
            pillarData.MaxHp = pillarData.IsMainPillar ? pillarData.MainBaseHP : pillarData.TowerHP;
            pillarData.PositionX = pillarPoss[i].x;
            pillarData.PositionY = pillarPoss[i].y;
            pillarData.PositionZ = pillarPoss[i].z;

            pillars[i] = pillarData;
        }

        Ser_Kingdom kingdom;

        // 03
        kingdom = new Ser_Kingdom();
        kingdom.ClientID = clientID;
        kingdom.KingdomID = kingdomID;
        // The layer name is "Team" combined with the layer number: 1 for home and 2 for the first
        // remote kingdom.
        kingdom.KingdomLayerMaskID = LayerMask.NameToLayer(PineUtil.CreateStrings("Team", layerMask.ToString()));
        kingdom.KingdomName = playerName;
        kingdom.KingdomTrophyScore = playerTrophy;
        kingdom.KingdomAnnounce = playerAnnounce;
        kingdom.KingdomLevel = playerLevel;
        kingdom.PositionX = 0;
        kingdom.PositionY = 0;
        kingdom.PositionZ = 0;
        // The army starts empty, so the two bowman teams added below are Army[0] and Army[1].
        // OnCommandPillarInjureState relies on that to treat index 0 as the left bow.
        kingdom.Army = new Ser_TeamController[0];
        kingdom.Pillars = new Ser_Pillar[] { pillars[0], pillars[1] };
        kingdom.ObstacleBounds = new ObstacleBound[0];

        ClientKingdom kingDomClient = Instantiate<ClientKingdom>(Resources.Load<ClientKingdom>(GAME_PATH.KINGDOM_PREFAB_PATH));

        Ser_OverallParameters overallParam = DesignHelper.GetDesignOverall(1);

        kingDomClient.name = playerName;
        kingDomClient.C_Transform.parent = this.C_Transform;
        // With scale one the kingdom takes on this object's X scale, which InitializeKingdom set
        // to -1 for the non-host player.
        kingDomClient.C_Transform.localScale = Vector3.one;

        kingDomClient.Initialize(kingdom, overallParam);

        Vector3[] bowmanPositions;

        // On the client role the host kingdom gets the red bowman spots and the other kingdom the
        // blue ones. On the server role the colours are reversed.
        if (GameManagerController.Instance.NetworkServer_GC.Role == NETWORK_ROLE.CLIENT)
        {
            if (isHost)
            {
                bowmanPositions = new Vector3[] { new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_UP_POS_Z), new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_DOWN_POS_Z) };
            }
            else
            {
                bowmanPositions = new Vector3[] { new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_UP_POS_Z), new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_DOWN_POS_Z) };
            }
        }
        else
        {
            if (isHost)
            {
                bowmanPositions = new Vector3[] { new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_UP_POS_Z), new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_DOWN_POS_Z) };
            }
            else
            {
                bowmanPositions = new Vector3[] { new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_UP_POS_Z), new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_Y, PRE_DEFINE_POSITION.BOW_MAN_DOWN_POS_Z) };
            }
        }

        // Two bowman teams with race NONE are added at the pillar level, one at each position.
        for (int i = 0; i < 2; i++)
        {
            kingDomClient.AddNewTeam(clientID, SOLDIER_RACE.NONE, SOLDIER_CLASS.BOW_MAN, pillarLevel, bowmanPositions[i]);
        }

        Vector3 cannonPos;
        cannonPos = new Vector3();
        // The cannon follows the same table as the bowmen: red for the host on the client role and
        // blue for the host on the server role.
        if (GameManagerController.Instance.NetworkServer_GC.Role == NETWORK_ROLE.CLIENT)
        {
            if (isHost)
            {
                cannonPos = new Vector3(PRE_DEFINE_POSITION.RED_CANNON_POS_X, PRE_DEFINE_POSITION.RED_CANNON_POS_Y, PRE_DEFINE_POSITION.RED_CANNON_POS_Z);
            }
            else
            {
                cannonPos = new Vector3(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X, PRE_DEFINE_POSITION.BLUE_CANNON_POS_Y, PRE_DEFINE_POSITION.BLUE_CANNON_POS_Z);
            }
        }
        else
        {
            if (isHost)
            {
                cannonPos = new Vector3(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X, PRE_DEFINE_POSITION.BLUE_CANNON_POS_Y, PRE_DEFINE_POSITION.BLUE_CANNON_POS_Z);
            }
            else
            {
                cannonPos = new Vector3(PRE_DEFINE_POSITION.RED_CANNON_POS_X, PRE_DEFINE_POSITION.RED_CANNON_POS_Y, PRE_DEFINE_POSITION.RED_CANNON_POS_Z);
            }
        }

        kingDomClient.CreateCannon(cannonPos);

        return kingDomClient;
    }

    /// <summary>
    /// Stops the audio, marks the battle complete (which freezes UpdateClient) and clears pending
    /// spawns. It then sets victory, loss and scores, and computes rewards. Outside replay it
    /// records statistics, applies bonuses, saves player data, battle results and achievements.
    /// Finally it shows the end GUI and schedules a disconnect and the end animation after 3
    /// seconds.
    /// </summary>
    void EndGameProcess(string crushedClientID, int crushedNumberScore, string winClientID, int winNumberScore)
    {
        AudioController.Instance.ResetAudioInGame();
        AudioController.Instance.StopCastleBreakFireSound();
        AudioController.Instance.FadeOutMusic(3f, null);

        GameManagerController.Instance.IsCompleteBattle = true;
        GameManagerController.Instance.Spawner_GC.ClearSpawnningSoldier();

        //IF YOU ARE CRUSHED PILLAR
        bool isVictory = false;
        // Only the first remote kingdom is scored. The side whose ID matches crushedClientID gets
        // the crushed score and loses.
        if (_Kingdom.ClientID.Equals(crushedClientID))
        {
            _RemoteKingdoms[0].Scores = winNumberScore;
            _RemoteKingdoms[0].Victory();
            isVictory = false;

            _Kingdom.Scores = crushedNumberScore;
            _Kingdom.Lose();
        }
        else
        {
            _Kingdom.Scores = winNumberScore;
            _Kingdom.Victory();
            isVictory = true;

            _RemoteKingdoms[0].Scores = crushedNumberScore;
            _RemoteKingdoms[0].Lose();
        }

        BattleTimeManager.Stop();

        int xpGot = 0;
        int goldGot = 0;
        int gemGot = 0;
        int trophyGot = 0;

        // Score 1 gives the break-walls XP. Each point above 1 adds the break-castle XP, so a
        // score of 2 gives walls XP plus castle XP and a score of 0 gives nothing.
        for (int i = 1; i <= HomeKingdom.Scores; i++)
        {
            int localXP = i == 1 ? PlayerData.Instance.PlayerDataFile.Design_Data.BreakWallsXpPerBattle : PlayerData.Instance.PlayerDataFile.Design_Data.BreakCastleXpPerBattle;
            xpGot += localXP;
        }

        // Trophies are plus or minus the same per-battle bonus.
        trophyGot = isVictory ? PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle : -PlayerData.Instance.PlayerDataFile.Design_Data.TrophyBonusPerBattle;

        // Replay games skip statistics, rewards, saving and achievements, but still show the end
        // GUI below.
        if(GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            //set statistic end battle
            GameManagerController.Instance.Statistic_CG.SetEndBattleData(HomeKingdom.KingdomName, EnemyKingdom.KingdomName
                                                            , HomeKingdom.Scores, EnemyKingdom.Scores
                                                            , BattleTimeManager.BattleTime);

            StatisticsInformation statisInfo = GameManagerController.Instance.Statistic_CG.GetFullStatisticData();
            GUIController.Instance.AssignStatisticData(statisInfo);

            if (isVictory)
            {
                // The XP bonus multiplies the XP and is rounded to the nearest int, for example 30
                // with a bonus of 1.5 gives 45. The trophy bonus is added. Both bonuses apply only
                // on a win.
                if (PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS > 0)
                {
                    xpGot = Mathf.RoundToInt(xpGot * PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS);
                }

                if (PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS > 0)
                {
                    trophyGot += PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS;
                }
            }

            // Both bonuses are cleared after every non-replay battle, win or loss, so they never
            // carry into the next game.
            PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS = 0;
            PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS = 0;

            // goldGot and gemGot are still 0 at this point, since nothing in this method changes
            // them.
            PlayerData.Instance.AddBonusAfterBattle(xpGot, goldGot, gemGot, trophyGot);
            if (isVictory)
            {
                PlayerData.Instance.IncreaseWinCount();
            }
            else
            {
                PlayerData.Instance.DecreaseWinCount();
            }

            if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
            {
                PlayerData.Instance.PlayerDataFile.IsPassedGamePlayTutorial = true;
            }

            PlayerData.Instance.SavePlayerData();

            // Saving the battle result is skipped in the tutorial. Any exception from it is
            // logged, so rewards and achievements below still run.
            try
            {
                if(GAME_SETTING.GAME_MODE != GAME_MODE.TUTORIAL)
                {
                    string homeClientID = _Kingdom.ClientID;
                    string invaderClientID = _RemoteKingdoms[0].ClientID;

                    List<SOLDIER_SKIN_TYPE> playerSkinTypeList = new List<SOLDIER_SKIN_TYPE>();
                    List<SOLDIER_SKIN_TYPE> enemySkinTypeList = new List<SOLDIER_SKIN_TYPE>();

                    SOLDIER_SKIN_TYPE[] playerSkinTypes;
                    GUIController.Instance.GetAllSkinFromSlot(homeClientID, out playerSkinTypes);

                    SOLDIER_SKIN_TYPE[] enemySkinTypes;
                    GUIController.Instance.GetAllSkinFromSlot(invaderClientID, out enemySkinTypes);

                    playerSkinTypeList.AddRange(playerSkinTypes);
                    // As at battle start, one NORMAL skin is added after each side's slot skins
                    // before the result is saved.
                    playerSkinTypeList.Add(SOLDIER_SKIN_TYPE.NORMAL);

                    enemySkinTypeList.AddRange(enemySkinTypes);
                    enemySkinTypeList.Add(SOLDIER_SKIN_TYPE.NORMAL);

                    GameManagerController.Instance.PipeCommand_GC.SetClientIDsToData(homeClientID
                                    , invaderClientID
                                    , GameManagerController.Instance.GetIsHost()
                                    , HomeKingdom.KingdomTrophyScore
                                    , EnemyKingdom.KingdomTrophyScore);
                    
                    GameManagerController.Instance.PipeCommand_GC.SetBattleResultData(homeClientID
                                    , invaderClientID
                                    , HomeKingdom.Scores
                                    , EnemyKingdom.Scores
                                    , HomeKingdom.KingdomName
                                    , EnemyKingdom.KingdomName
                                    , HomeKingdom.KingdomAnnounce
                                    , EnemyKingdom.KingdomAnnounce
                                    , HomeKingdom.SoldierRaces
                                    , HomeKingdom.SoldierClasses
                                    , playerSkinTypeList.ToArray()
                                    , EnemyKingdom.SoldierRaces
                                    , EnemyKingdom.SoldierClasses
                                    , enemySkinTypeList.ToArray());
                    
                    
                    GameManagerController.Instance.PipeCommand_GC.SaveBattleData(statisInfo);
                    
                    playerSkinTypeList = null;
                    enemySkinTypeList = null;
                }
            }
            catch (Exception ex)
            {
                Debug.Log("<>===## SAVE BATTLE RESULT ERROR: " + ex.ToString());
            }

            // The five equipped slot kinds are read from the scene data for the achievement
            // report.
            CharacterSoldierKind[] soldierKinds = new CharacterSoldierKind[] {
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_1_RACE, PLAYER_SCENE_DATA.SLOT_1_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_2_RACE, PLAYER_SCENE_DATA.SLOT_2_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_3_RACE, PLAYER_SCENE_DATA.SLOT_3_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_4_RACE, PLAYER_SCENE_DATA.SLOT_4_CLASS),
                new CharacterSoldierKind(PLAYER_SCENE_DATA.SLOT_5_RACE, PLAYER_SCENE_DATA.SLOT_5_CLASS)};

            // The fourth argument is true when the home wall is still standing.
            AchievementManagerController.Instance.ReportCompleteBattle(HomeKingdom.KingdomPlayerLevel, EnemyKingdom.KingdomPlayerLevel
                                                            , isVictory
                                                            , !HomeKingdom.GetWall().IBattleObjectIsDead()
                                                            , soldierKinds);
            PlayerData.Instance.SaveAchievements();

            if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
            {
                // Offline games unload the AI design data once the battle ends.
                GameDesignDataController.Instance.UnloadAIDesignData();
            }
        }

        // Runs in every mode, including replay.
        GUIController.Instance.ResetSlots(HomeKingdom.ClientID);
        GUIController.Instance.InitializeGUIEndBattle(isVictory, HomeKingdom.Scores, xpGot, trophyGot, gemGot);

        // After 3 seconds the network is stopped outside replay, with any exception logged, and
        // then the end animation plays.
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            if(GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
            {

                try
                {
                    GameManagerController.Instance.Network_GC.StopConnecting();
                }
                catch(Exception ex)
                {
                    Debug.Log("<>===### ERROR END BATTLE: " + ex.ToString());
                }
            }

            GUIController.Instance.PlayEndBattleAnim();

        }, 3F);

        // The end-battle event is logged in every mode. Real-server games also log their own end
        // event below.
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventBattleTripsEndBattle(PlayerData.Instance.PlayerDataFile.Level);

        if(GAME_SETTING.GAME_MODE == GAME_MODE.REAL_SERVER)
        {
            Debug.Log("<>===### Battle Real End Trip");

            FirebaseModuleManagerController.Instance.Analytic_GC.LogEventBattleRealTripEndBattle(PlayerData.Instance.PlayerDataFile.Level);
        }
    }
}
