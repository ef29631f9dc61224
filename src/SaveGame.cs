#region NAMESPACE
using System;
using UnityEngine;
#endregion

#region SERIALIZED DATA
/// <summary>
/// Base of every saved file (player data, decks, stuff, battle commands, results and statistics).
/// SaveGameHelper writes all public and [SerializeField] fields of the concrete class.
/// </summary>
[Serializable]
public class SaveGame
{
    /// <summary>
    /// Battle folder id the save belongs to (0 for the profile files).
    /// </summary>
    [SerializeField]
    private int _SaveGameId;

    public int SaveGameId
    {
        get { return _SaveGameId; }
        set { _SaveGameId = value; }
    }
}
#endregion
