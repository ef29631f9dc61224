/*
 * Routes game commands as space-separated text messages whose first token is a NETWORK_COMMAND
 * number. The messages go between this peer, a host-side simulation and a remote server. A
 * FOUND_MATCH message makes each peer pick its role by comparing pings, and only a HOST builds a
 * HostServerGameManager. After that, each host tick of UpdateNetworkServerController advances the
 * simulation, flushes the queued pipe commands as one EXECUTE_BUNCH_PIPE_COMMAND message and
 * advances KeyFrameIndex. Messages for the local peer go through SendMessageToHostClient, which
 * feeds them back into OnReceiveMessageFromServer after a short delay, so local and remote traffic
 * share one parse path.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;
using System.Collections;

public class NetworkServerController : PineGameObject
{
    /// <summary>
    /// Frame counter advanced once per host update. Commands that arrive as ADD_PIPE_COMMAND are
    /// scheduled for KeyFrameIndex + 1, the frame after the current one.
    /// </summary>
    public uint KeyFrameIndex { get; private set; }
    public NETWORK_STATE State { get; private set; }
    public NETWORK_ROLE Role { get; private set; }
    public Text DebugTest;

    public Text RoleDebugText;
    /// <summary>
    /// Set to true only by BuildFakeHost and cleared again by Initialize.
    /// </summary>
    public bool IsFakingHost = false;

    public HostServerGameManager HostGameManager { get; private set; }

    /// <summary>
    /// Resets connection state and role only. HostGameManager and KeyFrameIndex keep whatever
    /// values they had.
    /// </summary>
    public void Initialize()
    {
        State = NETWORK_STATE.NOT_CONNECT;
        Role = NETWORK_ROLE.CLIENT;
        IsFakingHost = false;
    }

    /// <summary>
    /// Does nothing unless the state is AVAILABLE and the role is HOST. The simulation runs first
    /// so that commands it queues during this update are flushed before KeyFrameIndex moves on.
    /// </summary>
    public void UpdateNetworkServerController(float updateTime)
    {
        if (State == NETWORK_STATE.AVAILABLE && Role == NETWORK_ROLE.HOST )
        {
            HostGameManager.UpdateGame(updateTime);

            SendBunchPipeCommandToClients();
            KeyFrameIndex++;
        }
    }

    /// <summary>
    /// The role is stored before the manager is built. For any role other than HOST the manager is
    /// set to null, so callers must check Role before using HostGameManager.
    /// </summary>
    public void SetUpHostServerGameManager( NETWORK_ROLE role )
    {
        Role = role;
        if( role == NETWORK_ROLE.HOST )
        {            
            HostGameManager = new HostServerGameManager();
            HostGameManager.Initialize();
        }
        else
        {
            HostGameManager = null;
        }
    }

    /// <summary>
    /// Builds "&lt;EXECUTE_PIPE_COMMAND&gt; &lt;frameIndex&gt; &lt;commandID&gt; p1 p2 ...",
    /// appending each parameter with ToString. The receiver splits on single spaces, so a parameter
    /// containing a space arrives as several tokens. The same text goes to the server and to the
    /// local loop.
    /// </summary>
    public void SendCommandToClients( uint frameIndex, COMMAND_ID commandID, object[] parameters)
    {
        StringBuilder parameterStrings = new StringBuilder();
        parameterStrings.Append((int)NETWORK_COMMAND.EXECUTE_PIPE_COMMAND);
        parameterStrings.Append(" ");
        parameterStrings.Append(frameIndex);
        parameterStrings.Append(" ");
        parameterStrings.Append((int)commandID);
        for (int i = 0; i < parameters.Length; i++)
        {
            parameterStrings.Append(" ");
            parameterStrings.Append(parameters[i]);
        }

        // Send to server
        GameManagerController.Instance.Network_GC.SendMessageToServer(parameterStrings.ToString());
        // Send to local
        SendMessageToHostClient(parameterStrings.ToString());
    }

    /// <summary>
    /// Drains every queued pipe command into one string. Nothing is sent when the queue was empty.
    /// </summary>
    public void SendBunchPipeCommandToClients()
    {
        string data = GameManagerController.Instance.PipeCommand_GC.ExportToNetworkDataAndClear();
        // The local copy is always delivered. The server copy is sent only in MULTIPLAYER mode, so
        // single-player games stay local.
        if( string.IsNullOrEmpty(data) == false)
        {
            StringBuilder parameterStrings = new StringBuilder();
            parameterStrings.Append(((int)NETWORK_COMMAND.EXECUTE_BUNCH_PIPE_COMMAND));
            parameterStrings.Append(" ");
            parameterStrings.Append(data);

            // Send to local
            SendMessageToHostClient(parameterStrings.ToString());

            // Send to server
            if (GAME_SETTING.GAME_MODE == GAME_MODE.MULTIPLAYER )
                GameManagerController.Instance.Network_GC.SendMessageToServer(parameterStrings.ToString());
        }
    }
    
    /// <summary>
    /// Delivers the message to this peer's own OnReceiveMessageFromServer 0.05 s later through the
    /// delay-method controller. The delay makes it arrive asynchronously, like a server reply.
    /// </summary>
    public void SendMessageToHostClient(string parameters)
    {
        float delay = 0.05f;
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() =>
        {
            OnReceiveMessageFromServer(parameters.ToString().Split(' '));
        }, delay);
    }

    /// <summary>
    /// Wraps a request as "&lt;ADD_PIPE_COMMAND&gt; &lt;commandId&gt; p1 p2 ...". Only the string
    /// built in param is sent.
    /// </summary>
    public void SendCommandToServerPipeCommand( COMMAND_ID commandId, params object[] parameters )
    {
        // Send to host
        List<string> parameterStrings = new List<string>();
        parameterStrings.Add(((int)NETWORK_COMMAND.ADD_PIPE_COMMAND).ToString());
        parameterStrings.Add(((int)commandId).ToString());

        StringBuilder param = new StringBuilder(((int)NETWORK_COMMAND.ADD_PIPE_COMMAND).ToString());
        param.Append(" ");
        param.Append((int)commandId);
        for (int i = 0; i < parameters.Length; i++)
        {
            parameterStrings.Add(parameters[i].ToString());
            param.Append(" ");
            param.Append(parameters[i]);
        }

        // A host, or any peer in replay mode, queues the request through its own loop. A client
        // sends it to the server so the host can pick it up.
        if (Role == NETWORK_ROLE.HOST || GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
            SendMessageToHostClient(param.ToString());
        else GameManagerController.Instance.Network_GC.SendMessageToServer(param.ToString());
    }

    /// <summary>
    /// Sends "&lt;IMMEDIATE_NEED_UPDATE&gt; &lt;clientID&gt;". Only a CLIENT sends it; a host call
    /// builds the string and drops it.
    /// </summary>
    public void SendImmediateNeedUpdate( string clientID )
    {
        StringBuilder broadcastStri = new StringBuilder(((int)NETWORK_COMMAND.IMMEDIATE_NEED_UPDATE).ToString());
        broadcastStri.Append(" ");
        broadcastStri.Append(clientID);

        if( Role == NETWORK_ROLE.CLIENT )
            GameManagerController.Instance.Network_GC.SendMessageToServer(broadcastStri.ToString());
    }

    /// <summary>
    /// Announces this peer's identify ID and ping so the other side can decide which peer becomes
    /// host.
    /// </summary>
    public void OnFoundMatch()
    {
        var broadcastStri = PineUtil.CreateStrings(((int)NETWORK_COMMAND.FOUND_MATCH).ToString(), " ",
                                                    GameManagerController.Instance.Network_GC.IdentifyID.ToString(), " ",
                                                    GameManagerController.Instance.Network_GC.GetPing().ToString());
        GameManagerController.Instance.Network_GC.SendMessageToServer(broadcastStri);
    }

    /// <summary>
    /// arg[0] must parse as an int NETWORK_COMMAND. Each branch then reads fixed token positions,
    /// and a missing token throws an IndexOutOfRangeException.
    /// </summary>
    public void OnReceiveMessageFromServer(string[] arg)
    {
        NETWORK_COMMAND command = (NETWORK_COMMAND)int.Parse(arg[0]);
        if (command == NETWORK_COMMAND.FOUND_MATCH)
        {
            int clientID = int.Parse(arg[1]);
            int ping = int.Parse(arg[2]);

            NETWORK_ROLE role;

            if (GameManagerController.Instance.IsIntoReplayMode())
            {
                // In replay mode a ping of -1 marks the peer that should act as HOST.
                role = ping == -1 ? NETWORK_ROLE.HOST : NETWORK_ROLE.CLIENT;
            }
            else
            {
                // The peer with the strictly lower ping becomes HOST. With an own ping of 40
                // against 60 this peer hosts; with equal pings neither side does.
                role = GameManagerController.Instance.Network_GC.GetPing() < ping ? NETWORK_ROLE.HOST : NETWORK_ROLE.CLIENT;
            }

            SetUpHostServerGameManager(role);
            State = NETWORK_STATE.AVAILABLE;


            GameManagerController.Instance.Client_GC.InitializeKingdom(
                GameManagerController.Instance.Network_GC.IdentifyID.ToString(),
                role == NETWORK_ROLE.HOST,
                PlayerData.Instance.PlayerDataFile.PlayerName
                );

            RoleDebugText.text = role.ToString() + " ping: " + GameManagerController.Instance.Network_GC.GetPing();
        }
        else if (command == NETWORK_COMMAND.ADD_PIPE_COMMAND)
        {
            // Tokens after the command id become string parameters. For example, tokens
            // ["a","7","x","y"] give command 7 with {"x","y"}, queued for the next key frame.
            COMMAND_ID commandID = (COMMAND_ID)int.Parse( arg[1] );

            object[] parameters = new object[arg.Length - 2];
            for (int i = 2; i < arg.Length; i++)
            {
                parameters[i - 2] = arg[i];
            }

            GameManagerController.Instance.PipeCommand_GC.AddCommand(KeyFrameIndex + 1, commandID, parameters);
        }
        else if (command == NETWORK_COMMAND.EXECUTE_PIPE_COMMAND)
        {
            // Layout is command, frame, command id, then parameters starting at arg[3].
            uint frameIndex = uint.Parse(arg[1].ToString());
            COMMAND_ID commandID = (COMMAND_ID)int.Parse(arg[2]);

            object[] parameters = new object[arg.Length - 3];
            for (int i = 3; i < arg.Length; i++)
            {
                parameters[i - 3] = arg[i];
            }

            // The host wraps the command in a one-entry PipeCommand to get a Command object, then
            // runs it in its own simulation before the client side sees it.
            if (Role == NETWORK_ROLE.HOST)
            {
                PipeCommand simulate = GameManagerController.Instance.PipeCommand_GC.CreatePipeCommand(frameIndex, commandID, parameters);
                HostGameManager.ExcuteCommand(simulate.CommandListInFrame[0]);
            }
            
            GameManagerController.Instance.Client_GC.OnExecuteCommands(frameIndex, commandID, parameters);
        }
        else if (command == NETWORK_COMMAND.IMMEDIATE_NEED_UPDATE)
        {
            // Reads the host's full game state as JSON, so this path depends on HostGameManager
            // having been set up. The state is broadcast at the current KeyFrameIndex.
            string data = JsonUtility.ToJson(HostGameManager.GetHostNetworkData());
            SendCommandToClients( KeyFrameIndex, COMMAND_ID.CLIENT_SET_GAME_STATE_DATA, new object[] { data } );
        }
        else if (command == NETWORK_COMMAND.EXECUTE_BUNCH_PIPE_COMMAND)
        {
            // The whole bunch must arrive as the single token arg[1]. Exported bunch data
            // therefore cannot contain spaces.
            string data = arg[1];
            PipeCommandJSON receivedData = GameManagerController.Instance.PipeCommand_GC.GetDataFromNetwork(data);
            for(int i = 0; i < receivedData.C.Length; i++)
            {
                CommandJSON command_JSON = receivedData.C[i];
                Command command2 = new Command((COMMAND_ID)command_JSON.C, command_JSON.P);
                // Each command is recorded into battle data at the bunch's frame, then run on the
                // host simulation if this peer hosts, then handed to the client side, in that
                // order.
                GameManagerController.Instance.PipeCommand_GC.AddCommandToBattleData((uint)receivedData.F, command2.CommandID, command2.Parameters);
                if (Role == NETWORK_ROLE.HOST)
                {
                    HostGameManager.ExcuteCommand(new Command((COMMAND_ID)command_JSON.C, command_JSON.P));
                }
                GameManagerController.Instance.Client_GC.OnExecuteCommands((uint)receivedData.F, (COMMAND_ID)command_JSON.C, command_JSON.P);
            }                   
        }
    }

    public void StopConnecting()
    {
        GameManagerController.Instance.Network_GC.StopConnecting();
    }

    public void ResetGame()
    {
        StartCoroutine(ResetLoadScene());        
    }

    public void SetClientID( string clientID )
    {
        // The ID must be numeric text, or int.Parse throws.
        GameManagerController.Instance.Network_GC.SetIdentifyID(int.Parse(clientID));
    }

    public void BuildFakeHost()
    {
        HostGameManager = new HostServerGameManager();
        // Builds a manager without calling Initialize and fills it from FakingHostHelper on the
        // same object. Role is not changed.
        this.GetComponent<FakingHostHelper>().CloneHost(HostGameManager);
        IsFakingHost = true;
    }

    /// <summary>
    /// Waits one second, then checks each frame until the network connection reports closed, then
    /// destroys the network object and loads the menu scene.
    /// </summary>
    private IEnumerator ResetLoadScene()
    {
        yield return new WaitForSeconds(1);
        while (GameManagerController.Instance.Network_GC.IsConnected())
        {
            yield return null;
        }

        GameManagerController.Instance.Network_GC.DestroyGameObject();
        LoadingController.Instance.LoadingScene(SCENE_NAME.MENU);

    }
}
