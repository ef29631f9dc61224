using System;
using UnityEngine;

/// <summary>
/// The connection to the game server (Photon): match making, messages and ping. It is kept across
/// scenes from the menu into the battle and destroyed when the battle returns to the menu.
/// While not connected (the offline battle against the AI) the server is played locally: the room
/// holds only this player and the bot, which AIManager drives in-process, so messages for the host
/// come straight back to this side's NetworkServerController and messages for the other players
/// have nobody to reach.
/// </summary>
public class NetworkManager : PineGameObject
{
    #region CONSTANTS
    /// <summary>The player's id when playing offline (the bot is "10").</summary>
    public const int OFFLINE_IDENTIFY_ID = 1;
    /// <summary>Ping of the local server, always the lowest, so the offline player hosts.</summary>
    public const int OFFLINE_PING = 0;
    #endregion

    public static NetworkManager Instance;

    private bool _IsConnected;

    public int IdentifyID { get; private set; }

    #region UNITY_FUNCTION
    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<NetworkManager>(ref Instance, true, true);
        IdentifyID = OFFLINE_IDENTIFY_ID;
        _IsConnected = false;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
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
        return OFFLINE_PING;
    }

    public bool IsConnected()
    {
        return _IsConnected;
    }

    public void StopConnecting()
    {
        _IsConnected = false;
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

    #region MESSAGES
    /// <summary>
    /// A message "NETWORK_COMMAND args..." for the server to relay.
    /// </summary>
    public void SendMessageToServer(string message)
    {
        if (!_IsConnected)
        {
            RelayOffline(message);
        }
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
        if (!_IsConnected)
        {
            Debug.Log("<>### STICKER (offline, not sent): " + (STICKER_SET)setID + " " + animNameID);
        }
    }
    #endregion
}
