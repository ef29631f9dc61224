/*
 * Runs the battle simulation on the host. It holds the kingdom list, turns a frame's queued
 * network commands into kingdom changes, and answers changes by queuing CLIENT_* commands on the
 * shared PipeCommand_GC at the current KeyFrameIndex. OnExcuteCommands pulls a frame's commands,
 * and ExcuteCommand parses each one's parameters before dispatching to a private handler.
 * UpdateGame advances every kingdom until OnKingdomCrush marks the battle complete.
 * CreateNewServerKingdom builds a kingdom with two pillars, two bowman teams and a cannon, placed
 * on the home or enemy side depending on whether the client is home.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HostServerGameManager
{
    /// <summary>
    /// Kingdoms in join order; a kingdom added through NEW_KINGDOM_JOIN gets its list index as
    /// KingdomID and layer number.
    /// </summary>
    public List<ServerKingdom> ServerKingdoms;
    /// <summary>
    /// Once OnKingdomCrush sets this, UpdateGame stops advancing kingdoms; only Initialize clears
    /// it.
    /// </summary>
    public bool IsCompleteBattle;

    /// <summary>
    /// Counts READY commands received, not distinct clients.
    /// </summary>
    private int _NumberClientReady;

    public void Initialize()
    {
        // Must run before any command or update, since every other method reads ServerKingdoms.
        ServerKingdoms = new List<ServerKingdom>();
        IsCompleteBattle = false;
        _NumberClientReady = 0;
    }

    public void UpdateGame(float updateTime)
    {
        // After the battle is complete the kingdoms freeze, though ExcuteCommand still handles
        // commands.
        if (!IsCompleteBattle)
        {
            for (int i = 0; i < ServerKingdoms.Count; i++)
            {
                ServerKingdoms[i].UpdateKingdom(updateTime);
            }
        }
    }

    public void OnPillarDestroy(string clientID, string clientIDAttacker)
    {
        // The attacker earns one score point per destroyed pillar; an unknown ID on either side is
        // skipped without error.
        ServerKingdom attacker = GetKingdom(clientIDAttacker);
        if (attacker != null)
        {
            attacker.IncreaseScore(1);
        }

        ServerKingdom kingdom = GetKingdom(clientID);
        if (kingdom != null)
        {
            kingdom.OnPillarDestroy();
        }
    }

    public KingdomManagerJSONData GetHostNetworkData()
    {
        KingdomManagerJSONData json;

        json = new KingdomManagerJSONData();
        // One entry per kingdom in list order, so an empty list yields an empty array.
        json.Kingdoms = new KingdomJSONData[ServerKingdoms.Count];
        for (int i = 0; i < ServerKingdoms.Count; i++)
        {
            json.Kingdoms[i] = ServerKingdoms[i].ExportKingdomToNetworkData();
        }

        return json;
    }

    public ServerKingdom GetKingdom(string clientID)
    {
        // Returns the first kingdom with this client ID, or null when none matches.
        return ServerKingdoms.Find(k => k.ClientID.Equals(clientID));
    }

    public bool IsHost(string clientID)
    {
        bool isHost = false;
        // Delegates to GameManagerController, so "host" here means the client it reports as home.
        isHost = GameManagerController.Instance.GetIsHome(clientID);

        return isHost;
    }

    public void OnKingdomCrush(string clientID)
    {
        ServerKingdom kingdom = GetKingdom(clientID);
        // The winner is the first kingdom whose client ID differs from the crushed one; with only
        // one kingdom there is no winner and nothing happens.
        ServerKingdom kingdomWin = ServerKingdoms.Find(k => !k.ClientID.Equals(clientID));

        if (kingdom != null && kingdomWin != null)
        {
            Debug.Log("<>==### win: " + kingdomWin.ClientID + " " + kingdomWin.NumberScore + " close: " + kingdom.ClientID + " " +
                kingdom.NumberScore);
            // Freezes UpdateGame, then broadcasts the loser's ID and score followed by the
            // winner's ID and score.
            IsCompleteBattle = true;
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_PILLAR_MAIN_DESTROYED, new object[] { kingdom.ClientID, kingdom.NumberScore, kingdomWin.ClientID,
                kingdomWin.NumberScore });
        }
    } 

    public void OnExcuteCommands(uint frameIndex)
    {
        // If no PipeCommand is returned for this frame, nothing runs.
        PipeCommand pipeCommand = GameManagerController.Instance.PipeCommand_GC.GetCommand(frameIndex);
        if (pipeCommand != null)
        {
            for (int i = 0; i < pipeCommand.CommandListInFrame.Count; i++)
            {
                ExcuteCommand(pipeCommand.CommandListInFrame[i]);
            }
        }
    }

    public void ExcuteCommand(Command command)
    {
        // Every parameter goes through ToString and then Parse, so it may arrive as a boxed value
        // or as text. A value that cannot be parsed throws, and unknown command IDs are ignored.
        switch (command.CommandID)
        {
            case COMMAND_ID.INITIALIZE:
            {
                break;
            }
            case COMMAND_ID.NEW_KINGDOM_JOIN:
            {
                // NEW_KINGDOM_JOIN carries seven values: client ID, kingdom level, host flag,
                // name, trophies, announcement and player level.
                OnCommandNewKingdomJoin(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), bool.Parse(command.Parameters[2].ToString()),
                command.Parameters[3].ToString(), int.Parse(command.Parameters[4].ToString()), command.Parameters[5].ToString(), int.Parse(command.Parameters[6].ToString()));
                break;
            }
            case COMMAND_ID.SPAWN_ARMY:
            {
                // SPAWN_ARMY carries the client ID, then pending ID, race, class and level as
                // integers, then the spawn x, y and z.
                OnCommandSpawnArmy(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()), int.Parse(command.Parameters[2].ToString()),
                    int.Parse(command.Parameters[3].ToString()), int.Parse(command.Parameters[4].ToString()), float.Parse(command.Parameters[5].ToString()),
                    float.Parse(command.Parameters[6].ToString()), float.Parse(command.Parameters[7].ToString()));
                break;
            }
            case COMMAND_ID.SPAWN_ARMY_AND_UPDATE_POSITION:
            {
                // This variant has a parameter array of variable length, so the whole array goes
                // to the handler for parsing.
                OnCommandSpawnArmyAndUpdatePosition(command.Parameters);
                break;
            }
            case COMMAND_ID.READY:
            {
                OnCommandClientReady(command.Parameters[0].ToString(), command.Parameters[1].ToString());
                break;
            }
            case COMMAND_ID.READY_TO_FIGHT:
            {
                OnCommandReadyToFight(command.Parameters[0].ToString());
                break;
            }
            case COMMAND_ID.DEPLOY_COMPLETE:
            {
                OnCommandCompletedDeploying(command.Parameters[0].ToString(), int.Parse(command.Parameters[1].ToString()));
                break;
            }
            case COMMAND_ID.KINGDOM_UPGRADE:
            {
                OnCommandUpgradeKingdom(command.Parameters[0].ToString());
                break;
            }
            case COMMAND_ID.UPDATE_STAMINA_PROCESS:
            {
                OnCommandUpdateStaminaProcess(command.Parameters[0].ToString(), float.Parse(command.Parameters[1].ToString()),
                    float.Parse(command.Parameters[2].ToString()));
                break;
            }
            default:
            {
                break;
            }
        }
    }

    public void UseSpawnCommand(string clientID, int soldierRace, int soldierClass, int level, float posX, float posY, float posZ)
    {
        // Spawns directly without a queued command, passing -10 as the pending ID, which is echoed
        // back in the broadcast.
        OnCommandSpawnArmy(clientID, -10, soldierRace, soldierClass, level, posX, posY, posZ);
    }

    public void UseSpawnCommandWithPosition(object[] parameters)
    {
        OnCommandSpawnArmyAndUpdatePosition(parameters);
    }

    #region On command functions implementation
    private void OnCommandNewKingdomJoin(string clientID, int kingdomLevel, bool isHost, string name, int trophy, string announce, int level)
    {
        // The current count becomes both the kingdom ID and the layer mask number, so the first
        // kingdom to join gets 0 and the second gets 1.
        ServerKingdom newKingdom = CreateNewServerKingdom(clientID, ServerKingdoms.Count, kingdomLevel, ServerKingdoms.Count, isHost, name,
            trophy, announce, level);
        ServerKingdoms.Add(newKingdom);
    }

    private void OnCommandSpawnArmy(string clientID, int pendingID, int soldierRace, int soldierClass, int level, float posX, float posY, float posZ)
    {
        ServerKingdom kingdom = ServerKingdoms.Find(k => k.ClientID.Equals(clientID));
        if (kingdom != null)
        {
            SOLDIER_RACE race = (SOLDIER_RACE)soldierRace;
            SOLDIER_CLASS sClass = (SOLDIER_CLASS)soldierClass;
            Vector3 spawnPos = new Vector3(posX, posY, posZ);

            // AddNewArmy appends, so the last team is the one just created. Its ID is read and
            // broadcast together with the caller's pending ID.
            kingdom.AddNewArmy(clientID, race, sClass, level, spawnPos);
            int teamID = kingdom.TeamSoldiers[kingdom.TeamSoldiers.Count - 1].TeamID;
            kingdom.TeamSoldiers[kingdom.TeamSoldiers.Count - 1].SetDeployState();

            // notify to all clients
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_TEAM_START_DEPLOY, new object[] { clientID, pendingID, teamID,
                soldierRace, soldierClass, level, posX, posY, posZ });
        }
    }

    private void OnCommandSpawnArmyAndUpdatePosition(object[] parameters)
    {
        // Layout: the eight fixed values of SPAWN_ARMY, then any number of triples of soldier
        // index, local x and local y.
        string clientID = parameters[0].ToString();
        int pendingID = int.Parse(parameters[1].ToString());
        int soldierRace = int.Parse(parameters[2].ToString());
        int soldierClass = int.Parse(parameters[3].ToString());
        int level = int.Parse(parameters[4].ToString());
        float posX = float.Parse(parameters[5].ToString());
        float posY = float.Parse(parameters[6].ToString());
        float posZ = float.Parse(parameters[7].ToString());

        ServerKingdom kingdom = ServerKingdoms.Find(k => k.ClientID.Equals(clientID));
        if (kingdom != null)
        {
            SOLDIER_RACE race = (SOLDIER_RACE)soldierRace;
            SOLDIER_CLASS sClass = (SOLDIER_CLASS)soldierClass;
            Vector3 spawnPos = new Vector3(posX, posY, posZ);

            kingdom.AddNewArmy(clientID, race, sClass, level, spawnPos);
            int teamID = kingdom.TeamSoldiers[kingdom.TeamSoldiers.Count - 1].TeamID;
            kingdom.TeamSoldiers[kingdom.TeamSoldiers.Count - 1].SetDeployState();

            ServerTeamSoldier serTeamSoldier = kingdom.TeamSoldiers[kingdom.TeamSoldiers.Count - 1];
            // The i + 2 bound ignores a trailing incomplete triple. For example, a 14-element
            // array reads triples at 8 and 11, and a 13-element array reads only the one at 8.
            for (int i = 8; i + 2 < parameters.Length; i += 3)
            {
                int id = int.Parse(parameters[i].ToString());
                float posSoldierX = float.Parse(parameters[i + 1].ToString());
                float posSoldierY = float.Parse(parameters[i + 2].ToString());
                // Indices outside the team's soldier list are skipped, and z is always set to 0.
                if (id >= 0 && id < serTeamSoldier.Soldiers.Count)
                {
                    serTeamSoldier.Soldiers[id].SetLocalPosition(new Vector3(posSoldierX, posSoldierY, 0));
                }
            }

            // The reply is rebuilt from the server soldiers instead of echoing the input, so it
            // lists every soldier once, including ones the request did not move. For a team of
            // four soldiers the array holds 9 + 4 × 3 = 21 values.
            object[] data = new object[9 + serTeamSoldier.Soldiers.Count * 3];
            data[0] = clientID;
            data[1] = pendingID;
            data[2] = teamID;
            data[3] = soldierRace;
            data[4] = soldierClass;
            data[5] = level;
            data[6] = posX;
            data[7] = posY;
            data[8] = posZ;

            int index = 9;
            for (int i = 0; i < serTeamSoldier.Soldiers.Count; i++)
            {
                // Each triple is SoldierID, local x and local y. It follows nine header values,
                // one more than the request because teamID sits at index 2.
                data[index] = serTeamSoldier.Soldiers[i].SoldierID;
                data[index + 1] = serTeamSoldier.Soldiers[i].GetLocalPosition().x;
                data[index + 2] = serTeamSoldier.Soldiers[i].GetLocalPosition().y;

                index += 3;
            }

            // notify to all clients
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_TEAM_START_DEPLOY_AND_UPDATE_POS, data);
        }
    }

    private void OnCommandClientReady(string clientID, string clientName)
    {
        _NumberClientReady += 1;
        Debug.Log("<>===### NUMBER READY: -->: " + _NumberClientReady + " " + clientID + " " + clientName);

        ServerKingdom kingdom = GetKingdom(clientID);
        if (kingdom != null)
        {
            // The ready name overwrites the name given at join time.
            kingdom.KingdomName = clientName;
        }

        // The counter is not reset here, so every READY after the second sends
        // CLIENT_READY_START_BATTLE again. A repeated READY from one client counts twice.
        if (_NumberClientReady >= 2)
        {
            string homeName = string.Empty;
            string enemyName = string.Empty;
            for (int i = 0, length = ServerKingdoms.Count; i < length; i++)
            {
                // Home and enemy names are chosen by home status, not list position; if several
                // kingdoms are not home, the last one's name wins.
                if (IsHost(ServerKingdoms[i].ClientID))
                {
                    homeName = ServerKingdoms[i].KingdomName;
                }
                else
                {
                    enemyName = ServerKingdoms[i].KingdomName;
                }
            }

            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_READY_START_BATTLE, new object[] { homeName, enemyName });
        }
    }

    private void OnCommandReadyToFight(string clientID)
    {
        ServerKingdom kingdom = ServerKingdoms.Find(k => k.ClientID.Equals(clientID));
        // Order: the kingdom starts its battle, clients are told, then its stamina and upgrade
        // managers start running.
        kingdom.StartBattle();

        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
            COMMAND_ID.CLIENT_SET_KINGDOM_START_BATTLE, new object[] { kingdom.ClientID });

        kingdom.StaminaManager.StartRunning();
        kingdom.UpgradeManager.StartRunning();

        // In tutorial mode only the home kingdom gets the tutorial upgrade.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            if (GameManagerController.Instance.GetIsHome(clientID))
            {
                kingdom.UpgradeForTut();
            }
        }
    }

    private void OnCommandCompletedDeploying(string clientID, int teamID)
    {
        // set team marching state
        ServerKingdom kingdom = ServerKingdoms.Find(k => k.ClientID.Equals(clientID));
        if (kingdom != null)
        {
            // Moves a deployed team into marching; an unknown kingdom or team ID is ignored.
            ServerTeamSoldier serTeamSoldier = kingdom.GetTeamSoldierFromKingdom(teamID);
            if (serTeamSoldier != null)
            {
                serTeamSoldier.SetMarchingState();
            }
        }
    }

    private void OnCommandUpgradeKingdom(string clientID)
    {
        ServerKingdom kingdom = GetKingdom(clientID);
        if (kingdom != null)
        {
            // The broadcast reads Level after Upgrade, so clients receive the new level.
            kingdom.Upgrade();

            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_UPGRADE, new object[] { kingdom.ClientID, kingdom.Level });
        }
    }

    private void OnCommandUpdateStaminaProcess(string clientID, float stamina, float theTime)
    {
        // Relays the stamina values to clients without changing any server state.
        GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                COMMAND_ID.CLIENT_SET_UPDATE_STAMINA_PROCESS, new object[] { clientID, stamina, theTime });
    }
    #endregion

    #region Kingdom implementation
    public ServerKingdom CreateNewServerKingdom(string clientID, int kingdomID, int kingdomLevel, int layerMask, bool isOnHost,
        string playerName, int playerTrophy, string playerAnnounce, int playerLevel)
    {
        // +1 for the home client and -1 otherwise. It mirrors the castle x, and a negative value
        // selects red positions below for the wall, bowmen and cannon.
        float pos = GameManagerController.Instance.GetIsHome(clientID) ? 1 : -1;

        Vector3[] pillarLocalPos = new Vector3[2] { new Vector3(PRE_DEFINE_POSITION.BLUE_CASTLE_POS_X * pos,
            PRE_DEFINE_POSITION.BLUE_CASTLE_POS_Y, 0),
        new Vector3(PRE_DEFINE_POSITION.BLUE_WALL_POS_X * pos, PRE_DEFINE_POSITION.BLUE_WALL_POS_Y, 0)};
        if (pos < 0)
        {
            // The enemy wall uses its own predefined position instead of a mirrored blue one, so
            // only the castle relies on the sign flip.
            pillarLocalPos[1] = new Vector3(PRE_DEFINE_POSITION.RED_WALL_POS_X, PRE_DEFINE_POSITION.RED_WALL_POS_Y, 0);
        }
        Ser_Pillar[] pillars = new Ser_Pillar[2];
        for (int i = 0; i < pillars.Length; i++)
        {
            Ser_Pillar serPillar;
            // Index 0 always takes the main castle design and index 1 the wall, and the index is
            // also stored as PillarID.
            if (i == 0)
            {
                serPillar = DesignHelper.GetDesignPillarMain(kingdomLevel);
            }
            else
            {
                serPillar = DesignHelper.GetDesignPillarWall(kingdomLevel);
            }

            serPillar.ClientID = clientID;
            serPillar.KingdomID = kingdomID;
            serPillar.PillarID = i;
            // The design data is given this kingdom's identity, state 0 and the chosen placement.
            serPillar.State = 0;

            serPillar.PositionX = pillarLocalPos[i].x;
            serPillar.PositionY = pillarLocalPos[i].y;
            serPillar.PositionZ = pillarLocalPos[i].z;

            pillars[i] = serPillar;
        }

        // Any '|' in the announcement is replaced by a space before it is stored.
        playerAnnounce = playerAnnounce.Replace('|', ' ');
        Ser_Kingdom data;
        data = new Ser_Kingdom();
        data.ClientID = clientID;
        data.KingdomID = kingdomID;
        data.KingdomName = playerName;
        data.KingdomTrophyScore = playerTrophy;
        data.KingdomAnnounce = playerAnnounce;
        data.KingdomLevel = playerLevel;

        // The layer is looked up by a name built from "Team" and the layer mask number;
        // NameToLayer returns -1 for a name with no layer.
        data.KingdomLayerMaskID = LayerMask.NameToLayer(PineUtil.CreateStrings(new string[] { "Team", layerMask.ToString() }));
        data.PositionX = 0;
        data.PositionY = 0;
        data.PositionZ = 0;
        // The kingdom starts with no teams and no obstacle bounds; the bowmen and cannon are added
        // after Initialize.
        data.Army = new Ser_TeamController[0];
        data.Pillars = new Ser_Pillar[] { pillars[0], pillars[1] };
        data.ObstacleBounds = new ObstacleBound[0];

        // Overall parameters always come from design level 1, whatever the kingdom level.
        Ser_OverallParameters sOPara = DesignHelper.GetDesignOverall(1);
        ServerKingdom serKingdom = new ServerKingdom();
        serKingdom.Initialize(data, kingdomID, sOPara);
        Vector3[] bowManPos = new Vector3[2] { new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_UP_POS_Y, 0),
            new Vector3(PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.BLUE_BOW_MAN_DOWN_POS_Y, 0) };
        if (pos < 0)
        {
            bowManPos[0] = new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_UP_POS_Y, 0);
            bowManPos[1] = new Vector3(PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_X, PRE_DEFINE_POSITION.RED_BOW_MAN_DOWN_POS_Y, 0);
        }
        for (int i = 0; i < 2; i++)
        {
            // Adds two bowman teams at kingdom level, upper first and then lower. FakingHostHelper
            // clears these before copying a client's teams.
            serKingdom.AddNewArmy(clientID, SOLDIER_RACE.NONE, SOLDIER_CLASS.BOW_MAN, kingdomLevel, bowManPos[i]);
        }

        Vector3 cannonPos = new Vector3(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X, PRE_DEFINE_POSITION.BLUE_CANNON_POS_Y, 0);
        if (pos < 0)
        {
            cannonPos = new Vector3(PRE_DEFINE_POSITION.RED_CANNON_POS_X, PRE_DEFINE_POSITION.RED_CANNON_POS_Y, 0);
        }
        serKingdom.CreateCannon(cannonPos);

        return serKingdom;
    }
    #endregion
}
