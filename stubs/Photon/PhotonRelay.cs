// Stand-in for Photon PUN classic: the game server, a small TCP relay on this machine that keeps rooms and passes RPCs between players.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Photon.Relay;

/// <summary>
/// Rooms are matched by game version and lobby name. A room holds up to MaxPlayers players, numbered
/// from 1 in joining order; the master is the first to join and, when it leaves, the lowest number
/// left. RPCs go to others, all or the master, buffered ones are replayed to players who join later.
/// The first host process whose client finds no relay starts one in-process (see PhotonNetwork).
/// </summary>
public sealed class PhotonRelay
{
    sealed class Peer
    {
        public TcpClient Tcp;
        public Stream Stream;
        public string Version = "";
        public RelayRoom Room;
        public int Actor;
        public string Nick = "";
    }

    sealed class RelayRoom
    {
        public string Name, Lobby, Version;
        public int MaxPlayers, NextActor = 1, Master;
        public bool IsOpen, IsVisible;
        public readonly List<Peer> Players = new List<Peer>();
        public readonly List<object[]> Buffered = new List<object[]>();   // rpc messages, [1] = sender
    }

    readonly TcpListener _Listener;
    readonly object _Lock = new object();
    readonly List<RelayRoom> _Rooms = new List<RelayRoom>();
    readonly List<Peer> _Peers = new List<Peer>();
    volatile bool _Stopped;

    /// <summary>The port listened on (useful when started with port 0).</summary>
    public int Port { get; }

    PhotonRelay(int port)
    {
        _Listener = new TcpListener(IPAddress.Loopback, port);
        _Listener.Start();
        Port = ((IPEndPoint)_Listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true, Name = "PhotonRelay" }.Start();
    }

    /// <summary>Listens on loopback at that port (0: any free port). Throws SocketException if taken.</summary>
    public static PhotonRelay Start(int port)
    {
        var relay = new PhotonRelay(port);
        UnityEngine.Debug.Log("[PhotonRelay] listening on 127.0.0.1:" + relay.Port);
        return relay;
    }

    public void Stop()
    {
        _Stopped = true;
        _Listener.Stop();
        lock (_Lock)
        {
            foreach (Peer p in _Peers.ToArray()) p.Tcp.Close();
        }
    }

    void AcceptLoop()
    {
        while (!_Stopped)
        {
            TcpClient tcp;
            try { tcp = _Listener.AcceptTcpClient(); }
            catch (Exception) { return; }
            tcp.NoDelay = true;
            var peer = new Peer { Tcp = tcp, Stream = tcp.GetStream() };
            lock (_Lock) _Peers.Add(peer);
            new Thread(() => PeerLoop(peer)) { IsBackground = true, Name = "PhotonRelayPeer" }.Start();
        }
    }

    void PeerLoop(Peer peer)
    {
        var reader = new BinaryReader(peer.Stream);
        try
        {
            object[] msg;
            while ((msg = RelayCodec.ReadFrame(reader)) != null)
            {
                lock (_Lock) Handle(peer, msg);
            }
        }
        catch (Exception) { }
        lock (_Lock)
        {
            Leave(peer);
            _Peers.Remove(peer);
        }
        peer.Tcp.Close();
    }

    static void Send(Peer peer, params object[] msg)
    {
        try
        {
            lock (peer) RelayCodec.WriteFrame(peer.Stream, msg);
        }
        catch (Exception) { peer.Tcp.Close(); }   // its reader thread then removes it
    }

    void Handle(Peer peer, object[] m)
    {
        switch ((string)m[0])
        {
            case "hello": peer.Version = (string)m[1]; break;
            case "ping": Send(peer, "pong", m[1]); break;
            case "joinRandom":
            {
                // ["joinRandom", lobby, nick]
                RelayRoom room = peer.Room == null
                    ? _Rooms.FirstOrDefault(r => r.IsOpen && r.IsVisible && r.Version == peer.Version && r.Lobby == (string)m[1] && !IsFull(r))
                    : null;
                if (room == null) Send(peer, "randomFailed");
                else Join(peer, room, (string)m[2], false);
                break;
            }
            case "create":
            {
                // ["create", name or null, lobby, maxPlayers, isOpen, isVisible, joinIfExists, nick]
                string name = (string)m[1] ?? Guid.NewGuid().ToString();
                RelayRoom room = _Rooms.FirstOrDefault(r => r.Name == name && r.Version == peer.Version);
                if (peer.Room != null) Send(peer, "createFailed", "Already in a room.");
                else if (room == null)
                {
                    room = new RelayRoom { Name = name, Lobby = (string)m[2], Version = peer.Version, MaxPlayers = (int)m[3], IsOpen = (bool)m[4], IsVisible = (bool)m[5] };
                    _Rooms.Add(room);
                    Join(peer, room, (string)m[7], true);
                }
                else if (!(bool)m[6]) Send(peer, "createFailed", "A game with the specified id already exist.");
                else if (!room.IsOpen || IsFull(room)) Send(peer, "createFailed", "Game full or closed.");
                else Join(peer, room, (string)m[7], false);
                break;
            }
            case "leave":
                Leave(peer);
                Send(peer, "left");
                break;
            case "rpc":
                Relay(peer, (int)m[1], m);
                break;
        }
    }

    static bool IsFull(RelayRoom r) => r.MaxPlayers > 0 && r.Players.Count >= r.MaxPlayers;

    void Join(Peer peer, RelayRoom room, string nick, bool created)
    {
        peer.Room = room;
        peer.Actor = room.NextActor++;
        peer.Nick = nick ?? "";
        if (room.Players.Count == 0) room.Master = peer.Actor;
        foreach (Peer other in room.Players) Send(other, "playerJoined", peer.Actor, peer.Nick);
        room.Players.Add(peer);
        Send(peer, "joined", room.Name, room.MaxPlayers, room.IsOpen, room.IsVisible, created, peer.Actor, room.Master,
             room.Players.Select(p => p.Actor).ToArray(), room.Players.Select(p => p.Nick).ToArray());
        foreach (object[] rpc in room.Buffered) Send(peer, rpc);
    }

    void Leave(Peer peer)
    {
        RelayRoom room = peer.Room;
        if (room == null) return;
        peer.Room = null;
        room.Players.Remove(peer);
        // A leaving player's buffered RPCs are cleaned up, as with Photon's default room options.
        room.Buffered.RemoveAll(b => (int)b[1] == peer.Actor);
        if (room.Players.Count == 0)
        {
            _Rooms.Remove(room);
            return;
        }
        if (room.Master == peer.Actor) room.Master = room.Players.Min(p => p.Actor);
        foreach (Peer other in room.Players) Send(other, "playerLeft", peer.Actor, room.Master);
    }

    /// <summary>["rpc", targets, viewID, method, args] in; ["rpc", sender, viewID, method, args] out.</summary>
    void Relay(Peer peer, int targets, object[] m)
    {
        RelayRoom room = peer.Room;
        if (room == null) return;
        var outMsg = new object[] { "rpc", peer.Actor, m[2], m[3], m[4] };
        PhotonTargets t = (PhotonTargets)targets;
        if (t == PhotonTargets.AllBuffered || t == PhotonTargets.OthersBuffered || t == PhotonTargets.AllBufferedViaServer)
            room.Buffered.Add(outMsg);
        bool toSelf = t == PhotonTargets.AllViaServer || t == PhotonTargets.AllBufferedViaServer;
        foreach (Peer p in room.Players)
        {
            bool send = t == PhotonTargets.MasterClient ? p.Actor == room.Master && p != peer : (p != peer || toSelf);
            if (send) Send(p, outMsg);
        }
    }
}
