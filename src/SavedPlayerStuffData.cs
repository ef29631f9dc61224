/*
 * Serializable SaveGame subtype holding a game version number and an authentication method.
 */
#region NAMESPACE
using System;
#endregion

#region SERIALIZED DATA
[Serializable]
public class SavedPlayerStuffData : SaveGame
{
    public int GameVersion;
    public AUTHENTICATION_METHOD AuthenticationMethod;

}
#endregion
