// Stand-in for Photon PUN classic: callback base class, RPC attribute and the room/player/option types, backed by the local relay.
using System;
using System.Collections.Generic;

namespace Photon
{
    /// <summary>
    /// Base class with the PUN callbacks the game overrides, as empty virtuals. PhotonNetwork calls
    /// these (and same-named methods on any live MonoBehaviour) on the main thread, once per frame, as
    /// relay messages arrive.
    /// </summary>
    public class PunBehaviour : UnityEngine.MonoBehaviour
    {
        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedLobby() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnPhotonRandomJoinFailed(object[] codeAndMsg) { }
    }
}

/// <summary>Marks a method that PhotonView.RPC may call by name.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute { }

public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered, AllViaServer, AllBufferedViaServer }

public enum DisconnectCause { ExceptionOnConnect, Exception }

public class PhotonPlayer
{
    /// <summary>Actor number in the room, from 1; -1 outside a room.</summary>
    public int ID { get; internal set; }
    public string NickName { get; set; }
    public bool IsLocal { get; }
    public bool IsMasterClient => PhotonNetwork.masterClient == this;

    internal PhotonPlayer(int id, string nickName, bool isLocal)
    {
        ID = id;
        NickName = nickName ?? "";
        IsLocal = isLocal;
    }

    public override string ToString() => string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? "(master)" : "");
}

/// <summary>The sender of an RPC, passed to a [PunRPC] method whose last parameter has this type.</summary>
public struct PhotonMessageInfo
{
    public PhotonPlayer sender;
    public PhotonView photonView;
}

public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
    public string Name = "";
}

/// <summary>The room this client is in (PhotonNetwork.room).</summary>
public class Room
{
    internal readonly SortedDictionary<int, PhotonPlayer> Players = new SortedDictionary<int, PhotonPlayer>();

    public string Name { get; internal set; }
    public int MaxPlayers { get; internal set; }
    public bool IsOpen { get; internal set; }
    public bool IsVisible { get; internal set; }
    public int PlayerCount => Players.Count;

    public override string ToString() => string.Format("Room: '{0}' {1}/{2} players", Name, PlayerCount, MaxPlayers);
}
