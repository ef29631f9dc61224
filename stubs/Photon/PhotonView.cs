// Stand-in for Photon PUN classic: PhotonView, which sends RPCs by method name through the relay and runs those arriving for it.
using UnityEngine;

/// <summary>
/// A scene view. Its viewID, unless set, is derived from its path in the hierarchy, so the same
/// scene in two processes gives the same id.
/// </summary>
public class PhotonView : MonoBehaviour
{
    int _ViewID;

    public int viewID
    {
        get
        {
            if (_ViewID == 0) _ViewID = PathId();
            return _ViewID;
        }
        set { _ViewID = value; }
    }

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
