/*
 * Joins two-player Photon rooms and keeps one sphere per player in sync. On joining, each client
 * spawns its own sphere and, when others are present, announces it by RPC. Each other client
 * creates a copy and replies with its own sphere, addressed to the new player's ID. Position
 * changes from TestPhoton arrive through OnPlayerUpdatePosition.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkPhoton : Photon.PunBehaviour
{
    public static NetworkPhoton Instance;

    public PhotonView ScenePhotonView;

    public TestPhoton SpherePrefab;
    /// <summary>
    /// Holds every sphere on this client, the local one included, and is searched by ID when
    /// updates arrive.
    /// </summary>
    private List<TestPhoton> _SphereList;
    //** The sphere in this device // mine;
    private TestPhoton _SphereHome;

    #region Private Methods

    private void Awake()
    {
        Instance = this;
        this._SphereList = new List<TestPhoton>();
    }

    // Use this for initialization
    void Start ()
    {
        // The string is the game version; clients only meet clients that pass the same string.
        PhotonNetwork.ConnectUsingSettings ("1.0.0");
    }

    public override void OnJoinedLobby ()
    {
        Debug.Log ("<>#####== OnJoinedLobby ");
        // Both the lobby and the master callbacks try a random room, and a failure falls through
        // to OnPhotonRandomJoinFailed.
        PhotonNetwork.JoinRandomRoom();
    }

    public override void OnConnectedToMaster ()
    {
        Debug.Log ("<>===### Connect To Master ");
        PhotonNetwork.JoinRandomRoom ();
    }

    public override void OnPhotonRandomJoinFailed (object[] codeAndMsg)
    {
        Debug.Log ("<>===##: OnPhotonRandomJoinFailed");

        RoomOptions ROP = new RoomOptions ();
        ROP.MaxPlayers = 2;

        // A null name lets Photon create one, and the room holds at most two players.
        PhotonNetwork.CreateRoom (null, ROP, TypedLobby.Default);
    }

    public override void OnJoinedRoom ()
    {
        TestPhoton m_Sphere = Instantiate (this.SpherePrefab);
        // This puts the sphere on the x = y diagonal between 0 and 3, for example (1.5, 1.5, 0).
        Vector3 randomValue = Vector3.one * (Random.value * 3f);
        randomValue.z = 0f;
        m_Sphere.transform.position = randomValue;
        // The ID is the player count at join time, so the first player gets 1 and the second gets
        // 2.
        m_Sphere.name = "Sphere: " + PhotonNetwork.playerList.Length;
        m_Sphere.Initialize (PhotonNetwork.playerList.Length);
        this._SphereList.Add (m_Sphere);
        this._SphereHome = m_Sphere;

        if (PhotonNetwork.playerList.Length > 1)
        {
            this.ScenePhotonView.RPC ("OnPlayerJoinedRoom", PhotonTargets.Others, m_Sphere.name, m_Sphere.ID, m_Sphere.transform.position);
        }
    }

    #endregion

    #region Update

    private void Update ()
    {
        if (this._SphereHome != null)
        {
            this._SphereHome.UpdateSphere ();
        }
    }

    #endregion

    #region RPC methods

    [PunRPC]
    public void OnPlayerJoinedRoom (string name, int id, Vector3 position)
    {
        TestPhoton m_Sphere = Instantiate (this.SpherePrefab);
        position.z = 0f;
        m_Sphere.transform.position = position;
        m_Sphere.name = name;
        m_Sphere.Initialize (id);
        this._SphereList.Add (m_Sphere);

        // The reply goes to every other client, but only the one whose own sphere has the new ID
        // acts on it.
        this.ScenePhotonView.RPC("OnNewPlayerUpdateOtherPlayer",PhotonTargets.Others, id, _SphereHome.name, _SphereHome.ID, _SphereHome.transform.position);
    }

    [PunRPC]
    public void OnNewPlayerUpdateOtherPlayer(int newPlayerID ,string name, int id, Vector3 position)
    {
        // This filter stops players who already knew each other from adding duplicate spheres.
        if (this._SphereHome.ID.Equals(newPlayerID))
        {
            TestPhoton m_Sphere = Instantiate (this.SpherePrefab);
            position.z = 0f;
            m_Sphere.transform.position = position;
            m_Sphere.name = name;
            m_Sphere.Initialize (id);
            this._SphereList.Add (m_Sphere);
        }
    }

    [PunRPC]
    public void OnPlayerUpdatePosition (int id, Vector3 newPosition)
    {
        int count = this._SphereList.Count;

        for (int i = 0; i < count; i++)
        {
            // Every sphere with a matching ID moves, and this client's own sphere counts as well.
            if (this._SphereList[i].ID.Equals (id))
            {
                this._SphereList[i].transform.position = newPosition;
            }
        }
    }

    #endregion
}
