using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The connection to the game server (Photon): match making, messages and ping. It is kept across
/// scenes from the menu into the battle and destroyed when the battle returns to the menu.
/// While not connected (the offline battle against the AI) the server is played locally: the room
/// holds only this player and the bot, which AIManager drives in-process, so messages for the host
/// come straight back to this side's NetworkServerController and messages for the other players
/// have nobody to reach.
/// Online, two players meet in a Photon room of two; once both know the room is full they tell
/// each other (the match is found) and load the battle, where the players' FOUND_MATCH messages
/// carry the ping measured when the match was found: the lower ping hosts, the room's master when
/// both are about equal. Messages go to the other player as RPCs on this object's PhotonView. If
/// the other player leaves during the battle, a client rebuilds the host from its own state and
/// plays on locally.
/// </summary>
public class NetworkManager : PineGameObject
{
    #region CONSTANTS
    /// <summary>The player's id when playing offline (the bot is "10").</summary>
    public const int OFFLINE_IDENTIFY_ID = 1;
    /// <summary>Ping of the local server, always the lowest, so the offline player hosts.</summary>
    public const int OFFLINE_PING = 0;
    public const int MAX_PLAYERS_IN_ROOM = 2;
    /// <summary>Pings (ms) closer than this are measurement noise: the master client hosts.</summary>
    public const int PING_TIE_RANGE = 10;
    #endregion

    public static NetworkManager Instance;

    private bool _IsConnected;

    public int IdentifyID { get; private set; }

    #region ONLINE STATE
    private PhotonView _PhotonView;
    // Searching in the menu: from StartMatchMaking until the battle is loaded or the search is cancelled.
    private bool _IsMatchMaking;
    // Both players told each other the room is full.
    private bool _IsFoundMatchSent;
    private bool _IsFoundMatchReceived;
    // The battle was loaded for this match; until the player's own FOUND_MATCH goes out the
    // opponent's messages wait, so that the battle scene is ready for them.
    private bool _IsInMatch;
    private bool _IsBattleOpened;
    private readonly Queue<string> _PendingMessages = new Queue<string>();
    // The ping when the match was found, sent and compared in FOUND_MATCH (-1: none).
    private int _MatchPing = -1;
    #endregion

    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<NetworkManager>(ref Instance, true, true);
        IdentifyID = OFFLINE_IDENTIFY_ID;
        _IsConnected = false;
        if (Instance == this)
        {
            _PhotonView = GetComponent<PhotonView>();
            if (_PhotonView == null) _PhotonView = gameObject.AddComponent<PhotonView>();
        }
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
            StopConnecting();
        }
    }
    #endregion

    #region CONNECTION
    public void SetIdentifyID(int id)
    {
        IdentifyID = id;
    }

    public int GetPing()
    {
        return _MatchPing >= 0 ? _MatchPing : OFFLINE_PING;
    }

    public bool IsConnected()
    {
        return _IsConnected;
    }

    /// <summary>
    /// Leaves the room and the server: a cancelled search, the end of an online battle, or going
    /// back to the menu from the background.
    /// </summary>
    public void StopConnecting()
    {
        _IsConnected = false;
        _IsMatchMaking = false;
        _IsFoundMatchSent = false;
        _IsFoundMatchReceived = false;
        _IsInMatch = false;
        _IsBattleOpened = false;
        _PendingMessages.Clear();
        _MatchPing = -1;
        PhotonNetwork.Disconnect();
    }

    public void DestroyGameObject()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        Destroy(gameObject);
    }
    #endregion

    #region MATCH MAKING
    /// <summary>
    /// Connects to the server and joins a random room with a free place, or creates a room for two
    /// and waits there for an opponent. MenuController has set the ONLINE mode and the battle data.
    /// </summary>
    public void StartMatchMaking()
    {
        StopConnecting();
        _IsMatchMaking = true;
        IdentifyID = OFFLINE_IDENTIFY_ID;
        PhotonNetwork.playerName = PlayerData.Instance.PlayerDataFile.PlayerName;
        PhotonNetwork.ConnectUsingSettings(GAME_SETTING.LASTEST_VERSION.ToString());
    }

    private void OnJoinedLobby()
    {
        if (Instance == this && _IsMatchMaking) PhotonNetwork.JoinRandomRoom();
    }

    private void OnConnectedToMaster()
    {
        OnJoinedLobby();
    }

    private void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        if (Instance != this || !_IsMatchMaking) return;
        RoomOptions options = new RoomOptions();
        options.MaxPlayers = MAX_PLAYERS_IN_ROOM;
        PhotonNetwork.CreateRoom(null, options, TypedLobby.Default);
    }

    private void OnPhotonCreateRoomFailed(object[] codeAndMsg)
    {
        OnJoinedLobby();
    }

    private void OnJoinedRoom()
    {
        if (Instance != this || !_IsMatchMaking) return;
        _IsConnected = true;
        // The actor number tells the two players apart in the battle.
        IdentifyID = PhotonNetwork.player.ID;
        Debug.Log("<>===### Joined " + PhotonNetwork.room + " as " + PhotonNetwork.player);
        CheckRoomFull();
    }

    private void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (Instance == this && _IsMatchMaking) CheckRoomFull();
    }

    /// <summary>
    /// A full room: the ping is taken now, for the battle's FOUND_MATCH, and the opponent is told.
    /// </summary>
    private void CheckRoomFull()
    {
        if (_IsFoundMatchSent || !PhotonNetwork.inRoom || PhotonNetwork.room.PlayerCount < MAX_PLAYERS_IN_ROOM) return;
        _IsFoundMatchSent = true;
        _MatchPing = PhotonNetwork.GetPing();
        _PhotonView.RPC("OnPhotonFoundMatch", PhotonTargets.Others, PhotonNetwork.playerName);
        TryLoadBattle();
    }

    [PunRPC]
    private void OnPhotonFoundMatch(string opponentName)
    {
        if (!_IsMatchMaking) return;
        Debug.Log("<>===### Found match against " + opponentName);
        _IsFoundMatchReceived = true;
        CheckRoomFull();
        TryLoadBattle();
    }

    private void TryLoadBattle()
    {
        if (!_IsMatchMaking || !_IsFoundMatchSent || !_IsFoundMatchReceived) return;
        _IsMatchMaking = false;
        _IsInMatch = true;
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventReturnRealUser(PlayerData.Instance.PlayerDataFile.Level);
        LoadingController.Instance.LoadingScene(SCENE_NAME.GAMEPLAY);
    }

    private void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        if (Instance != this) return;
        if (_IsMatchMaking)
        {
            // Still searching: the room waits for another opponent.
            _IsFoundMatchSent = false;
            _IsFoundMatchReceived = false;
            _MatchPing = -1;
        }
        else if (_IsInMatch)
        {
            OnOpponentLeft();
        }
    }

    private void OnConnectionFail(DisconnectCause cause)
    {
        if (Instance != this) return;
        if (_IsInMatch)
        {
            OnOpponentLeft();
        }
        else if (_IsMatchMaking)
        {
            OnLostConnectionInMenu();
        }
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        if (Instance == this && _IsMatchMaking) OnLostConnectionInMenu();
    }

    /// <summary>
    /// The search ends as if cancelled, and the player is offered to retry.
    /// </summary>
    private void OnLostConnectionInMenu()
    {
        StopConnecting();
        if (MenuController.Instance == null) return;
        MenuController.Instance.MenuGUI.GetTabStartBattleGUI().OnBtnCancelSearchingTouch();
        MenuController.Instance.MenuGUI.LostConnectionDialog_GO.ShowDialog(null, true);
    }

    /// <summary>
    /// The opponent is gone (left, or the connection with it). A battle not yet built returns to
    /// the menu; a live battle goes on locally, and a client rebuilds the host from its own state.
    /// </summary>
    private void OnOpponentLeft()
    {
        StopConnecting();
        GameManagerController game = GameManagerController.Instance;
        // Before the battle scene is ready, the battle's own FOUND_MATCH finds the match lost.
        if (game == null || game.IsCompleteBattle || game.Network_GC != this) return;
        NetworkServerController server = game.NetworkServer_GC;
        if (server.State != NETWORK_STATE.AVAILABLE || game.Client_GC.HomeKingdom == null || game.Client_GC.EnemyKingdom == null)
        {
            AbandonMatch(game);
        }
        else if (server.Role != NETWORK_ROLE.HOST)
        {
            Debug.Log("<>===### Host left, this client takes over the host");
            server.SetUpHostServerGameManager(NETWORK_ROLE.HOST);
            game.BuildNewClientHost();
            ResumeBattleOnNewHost(game);
        }
        else
        {
            Debug.Log("<>===### Opponent left, the host plays on");
        }
    }

    /// <summary>
    /// The rebuilt host is this side's view of the battle, where (as on any host) this player's
    /// kingdom is on the left, so from now on the field is not mirrored for the server's positions.
    /// Its kingdoms fight on: bowmen, cannon, stamina and upgrades run, and the teams that had
    /// landed march again.
    /// </summary>
    private void ResumeBattleOnNewHost(GameManagerController game)
    {
        game.Client_GC.WorldScale = Vector3.one;
        game.NetworkServer_GC.RoleDebugText.text = NETWORK_ROLE.HOST + " (took over)";
        HostServerGameManager host = game.NetworkServer_GC.HostGameManager;
        foreach (ServerKingdom kingdom in host.ServerKingdoms)
        {
            ClientKingdom clientKingdom = game.Client_GC.GetKingdom(kingdom.ClientID);
            kingdom.StartBattle();
            // Stamina and the upgrade cooldown go on from where this side had them.
            kingdom.StaminaManager.SetCurrentStamina(clientKingdom.StaminaManager.GetCurrentStamina());
            kingdom.UpgradeManager.SetCooldownUpgrade(clientKingdom.UpgradeManager.CooldownUpgrade);
            kingdom.StaminaManager.StartRunning();
            kingdom.UpgradeManager.StartRunning();
            foreach (ClientTeamSoldier team in clientKingdom.Army)
            {
                if (team.State != TEAM_STATE.DEPLOY && team.TeamBestJob != SOLDIER_CLASS.BOW_MAN)
                {
                    host.ExcuteCommand(new Command(COMMAND_ID.DEPLOY_COMPLETE, new object[] { kingdom.ClientID, team.TeamID }));
                }
            }
        }
    }

    /// <summary>
    /// The opponent left before the battle began: back to the menu, without the leaving penalty.
    /// </summary>
    private void AbandonMatch(GameManagerController game)
    {
        Debug.Log("<>===### Opponent left before the battle began");
        game.IsCompleteBattle = true;
        game.NetworkServer_GC.ResetGame();
    }
    #endregion

    #region MESSAGES
    /// <summary>
    /// A message "NETWORK_COMMAND args..." for the server to relay.
    /// </summary>
    public void SendMessageToServer(string message)
    {
        bool isFoundMatch = message.StartsWith(((int)NETWORK_COMMAND.FOUND_MATCH).ToString() + " ");
        if (_IsConnected && PhotonNetwork.inRoom)
        {
            _PhotonView.RPC("OnPhotonReceiveMessage", PhotonTargets.Others, message);
            if (isFoundMatch && !_IsBattleOpened)
            {
                // The battle is ready: what the opponent sent meanwhile is delivered now, in order.
                _IsBattleOpened = true;
                while (_PendingMessages.Count > 0 && _IsBattleOpened)
                {
                    DeliverMessage(_PendingMessages.Dequeue());
                }
            }
        }
        else if (isFoundMatch && GAME_SETTING.GAME_MODE == GAME_MODE.ONLINE && GameManagerController.Instance != null)
        {
            AbandonMatch(GameManagerController.Instance);
        }
        else
        {
            RelayOffline(message);
        }
    }

    [PunRPC]
    private void OnPhotonReceiveMessage(string message)
    {
        if (!_IsInMatch) return;
        if (!_IsBattleOpened)
        {
            _PendingMessages.Enqueue(message);
            return;
        }
        DeliverMessage(message);
    }

    /// <summary>
    /// The opponent's message to this side's NetworkServerController: pipe commands and update
    /// requests are for the host, executed commands for the client. In FOUND_MATCH pings closer than
    /// PING_TIE_RANGE are a tie, which the master client wins, so that exactly one player hosts.
    /// </summary>
    private void DeliverMessage(string message)
    {
        GameManagerController game = GameManagerController.Instance;
        if (game == null || string.IsNullOrEmpty(message)) return;

        string[] arg = message.Split(' ');
        NETWORK_COMMAND command;
        if (!Enum.TryParse(arg[0], out command)) return;

        NetworkServerController server = game.NetworkServer_GC;
        bool isHost = server.Role == NETWORK_ROLE.HOST && server.HostGameManager != null;
        if (command == NETWORK_COMMAND.FOUND_MATCH)
        {
            if (Mathf.Abs(int.Parse(arg[2]) - GetPing()) < PING_TIE_RANGE)
            {
                arg[2] = (GetPing() + (PhotonNetwork.isMasterClient ? 1 : -1)).ToString();
            }
        }
        else if ((command == NETWORK_COMMAND.ADD_PIPE_COMMAND || command == NETWORK_COMMAND.IMMEDIATE_NEED_UPDATE) != isHost)
        {
            return;
        }
        // The command goes on as its number, whichever way the sender wrote it.
        arg[0] = ((int)command).ToString();
        server.OnReceiveMessageFromServer(arg);
    }

    /// <summary>
    /// The local server: pipe commands and update requests are for the host, who is this player
    /// offline, so they come back after the usual relay delay; anything for the other players
    /// (found match, executed commands) is dropped, the bot reads no messages.
    /// </summary>
    private void RelayOffline(string message)
    {
        if (GameManagerController.Instance == null || string.IsNullOrEmpty(message))
        {
            return;
        }

        string[] arg = message.Split(' ');
        NETWORK_COMMAND command;
        if (!Enum.TryParse(arg[0], out command))
        {
            return;
        }

        NetworkServerController server = GameManagerController.Instance.NetworkServer_GC;
        bool isForHost = command == NETWORK_COMMAND.ADD_PIPE_COMMAND
            || (command == NETWORK_COMMAND.IMMEDIATE_NEED_UPDATE && server.HostGameManager != null);
        if (isForHost)
        {
            // The command goes on as its number, whichever way the sender wrote it.
            arg[0] = ((int)command).ToString();
            server.SendMessageToHostClient(string.Join(" ", arg));
        }
    }

    /// <summary>
    /// Stickers go to the opponent; offline the bot has no sticker board, so it is only logged.
    /// </summary>
    public void OnPhotonSendSticker(int setID, string animNameID)
    {
        if (_IsConnected && PhotonNetwork.inRoom)
        {
            _PhotonView.RPC("OnPhotonReceiveSticker", PhotonTargets.Others, setID, animNameID);
            Debug.Log("<>### STICKER sent: " + (STICKER_SET)setID + " " + animNameID);
        }
        else
        {
            Debug.Log("<>### STICKER (offline, not sent): " + (STICKER_SET)setID + " " + animNameID);
        }
    }

    [PunRPC]
    private void OnPhotonReceiveSticker(int setID, string animNameID)
    {
        Debug.Log("<>### STICKER received: " + (STICKER_SET)setID + " " + animNameID);
        if (GameManagerController.Instance != null && GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            GameManagerController.Instance.OnPlayerRecieveSticker(setID, animNameID);
        }
    }
    #endregion
}
