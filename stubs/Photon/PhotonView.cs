// Stand-in for Photon PUN classic: PhotonView, which sends RPCs by method name through the relay and runs those arriving for it.
using UnityEngine;

/// <summary>
/// A scene view: owned by the room (isMine on the master client) unless ownerId names a player. Its
/// viewID, unless set, is derived from its path in the hierarchy, so the same scene in two
/// processes gives the same id.
/// </summary>
public class PhotonView : MonoBehaviour
{
    int _ViewID;

    /// <summary>Actor number of the owner; 0 for a scene view.</summary>
    public int ownerId;

    public int viewID
    {
        get
        {
            if (_ViewID == 0) _ViewID = PathId();
            return _ViewID;
        }
        set { _ViewID = value; }
    }

    public PhotonPlayer owner => PhotonNetwork.FindPlayer(ownerId);

    public bool isMine => ownerId == 0 ? PhotonNetwork.isMasterClient : ownerId == PhotonNetwork.player.ID;

    /// <summary>
    /// Calls the [PunRPC] method named methodName on this view's GameObject: for All and AllBuffered
    /// here at once and on the others through the relay; for Others only there; for MasterClient on
    /// the master; for the ViaServer targets on everybody when the relay echoes it.
    /// </summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        PhotonNetwork.SendRpc(this, methodName, target, parameters ?? new object[0]);
    }

    int PathId()
    {
        // FNV-1a over the names from the root down.
        string path = "";
        for (Transform t = transform; t != null; t = t.parent) path = "/" + t.name + path;
        uint h = 2166136261;
        foreach (char c in path) h = (h ^ c) * 16777619;
        int id = (int)(h & 0x7fffffff);
        return id == 0 ? 1 : id;
    }
}
