// Stand-in for Photon PUN classic: PhotonNetwork, the client of the local relay (connect, lobby, rooms, players, RPCs, ping).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Photon.Relay;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// The relay address comes from PHOTON_RELAY_HOST (default 127.0.0.1) and PHOTON_RELAY_PORT
/// (default 5055). If nothing listens there and the address is loopback, this process starts the
/// relay itself, so the first of two host processes hosts it. A reader thread queues what the relay
/// sends; state changes, PUN callbacks and RPCs run on the main thread on Engine.OnFrame, where,
/// while connected, the frames are also paced to the wall clock.
/// </summary>
public static class PhotonNetwork
{
    const int DEFAULT_PORT = 5055;
    const short NO_RANDOM_MATCH_FOUND = 32760, GAME_ID_ALREADY_EXISTS = 32766;

    sealed class Connection
    {
        public TcpClient Tcp;
        public Stream Stream;
        public Timer Pinger;
        public volatile bool Closing;

        public void Send(params object[] msg)
        {
            try
            {
                lock (this) RelayCodec.WriteFrame(Stream, msg);
            }
            catch (Exception) { Tcp.Close(); }   // the reader thread reports the loss
        }
    }

    static Connection _Conn;
    static bool _Connected, _Busy;
    /// <summary>
    /// Written by the reader thread from each pong reply, whereas PUN's GetPing gives the
    /// round-trip time its own transport measures, without a separate ping message.
    /// </summary>
    static int _Ping;
    static PhotonRelay _HostedRelay;
    static readonly ConcurrentQueue<(Connection conn, object[] msg)> _Inbox = new ConcurrentQueue<(Connection, object[])>();

    /// <summary>If true (PUN's default) the client joins the lobby when connected (OnJoinedLobby), else OnConnectedToMaster.</summary>
    public static bool autoJoinLobby = true;

    public static bool connected => _Connected;
    public static bool insideLobby { get; private set; }
    public static bool inRoom => room != null;
    public static Room room { get; private set; }
    public static PhotonPlayer player { get; } = new PhotonPlayer(-1, "", true);
    public static string playerName { get => player.NickName; set => player.NickName = value ?? ""; }
    public static PhotonPlayer masterClient { get; private set; }
    public static bool isMasterClient => inRoom && masterClient == player;
    public static PhotonPlayer[] playerList => room == null ? new PhotonPlayer[0] : room.Players.Values.ToArray();

    /// <summary>Round-trip time in ms of the last ping to the relay (one per second while connected).</summary>
    public static int GetPing() => _Ping;

    #region Operations

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (_Conn != null)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected.");
            return false;
        }
        Engine.OnFrame -= Dispatch;
        Engine.OnFrame += Dispatch;
        // Unlike PUN, which takes its server address from the PhotonServerSettings asset, this
        // stub reads it from two environment variables. For a loopback address with nothing
        // listening, it starts a relay inside this process. gameVersion goes only to the relay,
        // which matches rooms by it.
        string host = Environment.GetEnvironmentVariable("PHOTON_RELAY_HOST");
        if (string.IsNullOrEmpty(host)) host = "127.0.0.1";
        int port = int.TryParse(Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT"), out int p) ? p : DEFAULT_PORT;

        TcpClient tcp = TryConnect(host, port);
        if (tcp == null && IsLoopback(host))
        {
            try { _HostedRelay = PhotonRelay.Start(port); }
            catch (SocketException) { }   // another process started it meanwhile
            tcp = TryConnect(host, port);
        }
        if (tcp == null)
        {
            Debug.LogWarning("Photon stand-in: no relay at " + host + ":" + port);
            _Inbox.Enqueue((null, new object[] { "connectFailed" }));
            return true;
        }

        var conn = new Connection { Tcp = tcp, Stream = tcp.GetStream() };
        _Conn = conn;
        conn.Send("hello", gameVersion ?? "");
        new Thread(() => ReadLoop(conn)) { IsBackground = true, Name = "PhotonClient" }.Start();
        conn.Pinger = new Timer(_ => conn.Send("ping", Stopwatch.GetTimestamp()), null, 0, 1000);
        _Inbox.Enqueue((conn, new object[] { "connected" }));
        return true;
    }

    public static bool JoinRandomRoom()
    {
        if (!Ready("JoinRandomRoom")) return false;
        _Busy = true;
        _Conn.Send("joinRandom", TypedLobby.Default.Name, player.NickName);
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return Create("CreateRoom", roomName, roomOptions, typedLobby, false);
    }

    public static void Disconnect()
    {
        Connection conn = _Conn;
        if (conn == null) return;
        Close(conn);
        _Inbox.Enqueue((null, new object[] { "disconnected" }));
    }

    #endregion

    #region Internals

    static bool Create(string op, string roomName, RoomOptions options, TypedLobby lobby, bool joinIfExists)
    {
        if (!Ready(op)) return false;
        options = options ?? new RoomOptions();
        _Busy = true;
        _Conn.Send("create", roomName, (lobby ?? TypedLobby.Default).Name, (int)options.MaxPlayers, options.IsOpen, options.IsVisible,
                   joinIfExists, player.NickName);
        return true;
    }

    static bool Ready(string op)
    {
        if (_Connected && !inRoom && !_Busy) return true;
        Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations.");
        return false;
    }

    static TcpClient TryConnect(string host, int port)
    {
        var tcp = new TcpClient { NoDelay = true };
        try
        {
            if (tcp.ConnectAsync(host, port).Wait(3000)) return tcp;
        }
        catch (Exception) { }
        tcp.Close();
        return null;
    }

    static bool IsLoopback(string host) =>
        host == "localhost" || (IPAddress.TryParse(host, out IPAddress a) && IPAddress.IsLoopback(a));

    static void Close(Connection conn)
    {
        conn.Closing = true;
        conn.Pinger?.Dispose();
        conn.Tcp.Close();
        if (_Conn == conn) _Conn = null;
        _Connected = false;
        _Busy = false;
        insideLobby = false;
        ClearRoom();
    }

    static void ClearRoom()
    {
        room = null;
        masterClient = null;
        player.ID = -1;
    }

    static void ReadLoop(Connection conn)
    {
        var reader = new BinaryReader(conn.Stream);
        try
        {
            object[] msg;
            while ((msg = RelayCodec.ReadFrame(reader)) != null)
            {
                if ((string)msg[0] == "pong")
                    _Ping = (int)Math.Round((Stopwatch.GetTimestamp() - (long)msg[1]) * 1000.0 / Stopwatch.Frequency);
                else
                    _Inbox.Enqueue((conn, msg));
            }
        }
        catch (Exception) { }
        if (!conn.Closing) _Inbox.Enqueue((conn, new object[] { "lost" }));
    }

    internal static PhotonPlayer FindPlayer(int id) =>
        room != null && room.Players.TryGetValue(id, out PhotonPlayer p) ? p : null;

    static readonly Stopwatch _WallClock = new Stopwatch();
    static double _PacedFrom;

    /// <summary>
    /// While connected, frames keep to the wall clock, as on a device: two processes playing together
    /// then agree on how long a second is. A frame late by more than 0.25 s is not caught up.
    /// </summary>
    static void Pace()
    {
        if (_Conn == null) { _WallClock.Reset(); return; }
        double ahead = (Time.unscaledTime - _PacedFrom) - _WallClock.Elapsed.TotalSeconds;
        if (!_WallClock.IsRunning || ahead < -0.25) { _WallClock.Restart(); _PacedFrom = Time.unscaledTime; }
        else if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
    }

    /// <summary>Runs on the main thread each frame: applies what arrived and calls the callbacks.</summary>
    static void Dispatch()
    {
        // PUN itself never delays frames. While connected, this stub sleeps here, so a frame loop
        // running faster than real time is slowed to it before any queued message is handled.
        Pace();
        for (int n = _Inbox.Count; n > 0 && _Inbox.TryDequeue(out var item); n--)
        {
            if (item.conn != null && item.conn != _Conn) continue;   // from a connection closed since
            try { Handle(item.conn, item.msg); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    static void Handle(Connection conn, object[] m)
    {
        switch ((string)m[0])
        {
            case "connected":
                _Connected = true;
                SendMonoMessage("OnConnectedToPhoton");
                BackOnMaster();
                break;
            case "connectFailed":
                SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                SendMonoMessage("OnDisconnectedFromPhoton");
                break;
            case "disconnected":
                SendMonoMessage("OnDisconnectedFromPhoton");
                break;
            case "lost":
                Close(conn);
                SendMonoMessage("OnConnectionFail", DisconnectCause.Exception);
                SendMonoMessage("OnDisconnectedFromPhoton");
                break;
            case "randomFailed":
                _Busy = false;
                SendMonoMessage("OnPhotonRandomJoinFailed", (object)new object[] { NO_RANDOM_MATCH_FOUND, "No match found" });
                break;
            case "createFailed":
                _Busy = false;
                SendMonoMessage("OnPhotonCreateRoomFailed", (object)new object[] { GAME_ID_ALREADY_EXISTS, m[1] });
                break;
            case "joined":
                OnJoined(m);
                break;
            case "playerJoined":
            {
                if (room == null) break;
                var other = new PhotonPlayer((int)m[1], (string)m[2], false);
                room.Players[other.ID] = other;
                SendMonoMessage("OnPhotonPlayerConnected", other);
                break;
            }
            case "playerLeft":
            {
                if (room == null) break;
                PhotonPlayer gone = FindPlayer((int)m[1]);
                room.Players.Remove((int)m[1]);
                PhotonPlayer master = FindPlayer((int)m[2]);
                if (master != masterClient)
                {
                    masterClient = master;
                    SendMonoMessage("OnMasterClientSwitched", master);
                }
                if (gone != null) SendMonoMessage("OnPhotonPlayerDisconnected", gone);
                break;
            }
            case "left":
                _Busy = false;
                ClearRoom();
                SendMonoMessage("OnLeftRoom");
                BackOnMaster();
                break;
            case "rpc":
                if (room != null) ExecuteRpc((int)m[2], (string)m[3], (object[])m[4], FindPlayer((int)m[1]));
                break;
        }
    }

    static void BackOnMaster()
    {
        if (autoJoinLobby)
        {
            insideLobby = true;
            SendMonoMessage("OnJoinedLobby");
        }
        else SendMonoMessage("OnConnectedToMaster");
    }

    // ["joined", name, maxPlayers, isOpen, isVisible, created, myActor, master, actors[], nicks[]]
    static void OnJoined(object[] m)
    {
        _Busy = false;
        insideLobby = false;
        room = new Room { Name = (string)m[1], MaxPlayers = (int)m[2], IsOpen = (bool)m[3], IsVisible = (bool)m[4] };
        player.ID = (int)m[6];
        int[] actors = (int[])m[8];
        string[] nicks = (string[])m[9];
        for (int i = 0; i < actors.Length; i++)
            room.Players[actors[i]] = actors[i] == player.ID ? player : new PhotonPlayer(actors[i], nicks[i], false);
        masterClient = FindPlayer((int)m[7]);
        if ((bool)m[5]) SendMonoMessage("OnCreatedRoom");
        SendMonoMessage("OnJoinedRoom");
    }

    internal static void SendRpc(PhotonView view, string method, PhotonTargets target, object[] args)
    {
        if (!inRoom)
        {
            Debug.LogError("PhotonView.RPC(\"" + method + "\") failed: not in a room.");
            return;
        }
        bool local = target == PhotonTargets.All || target == PhotonTargets.AllBuffered || (target == PhotonTargets.MasterClient && isMasterClient);
        if (local) ExecuteRpc(view.viewID, method, args, player);
        if (target != PhotonTargets.MasterClient || !isMasterClient)
            _Conn.Send("rpc", (int)target, view.viewID, method, args);
    }

    static void ExecuteRpc(int viewId, string method, object[] args, PhotonPlayer sender)
    {
        PhotonView view = UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v != null && v.viewID == viewId);
        if (view == null)
        {
            Debug.LogWarning("Received RPC \"" + method + "\" for viewID " + viewId + " but this PhotonView does not exist!");
            return;
        }
        bool found = false;
        foreach (MonoBehaviour mb in view.GetComponents<MonoBehaviour>())
        {
            foreach (MethodInfo mi in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (mi.Name != method || !mi.IsDefined(typeof(PunRPC), true)) continue;
                ParameterInfo[] ps = mi.GetParameters();
                object[] callArgs = args;
                if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
                    callArgs = args.Append(new PhotonMessageInfo { sender = sender, photonView = view }).ToArray();
                else if (ps.Length != args.Length) continue;
                found = true;
                Invoke(mb, mi, callArgs);
            }
        }
        if (!found) Debug.LogError("PhotonView with ID " + viewId + " has no method \"" + method + "\" marked with the [PunRPC] attribute taking " + args.Length + " parameters.");
    }

    /// <summary>Calls the named callback on every live MonoBehaviour that declares it, as PUN does.</summary>
    static void SendMonoMessage(string method, params object[] args)
    {
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (mb == null) continue;
            MethodInfo mi = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args.Length);
            if (mi != null) Invoke(mb, mi, args);
        }
    }

    static void Invoke(MonoBehaviour target, MethodInfo mi, object[] args)
    {
        try { mi.Invoke(target, args); }
        catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        catch (ArgumentException e) { Debug.LogError("Photon stand-in: cannot call " + mi.Name + ": " + e.Message); }
    }

    #endregion
}
