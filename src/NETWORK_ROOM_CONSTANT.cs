//this define custome property support matchmaking in PUN
//06.03.2018
public static class NETWORK_ROOM_CONSTANT
{
    /// <summary>
    /// This key is used as a room custom property for matchmaking. It is a mutable static field, so
    /// a change to it affects every later lookup.
    /// </summary>
    public static string ROOM_LEVEL = "roomlevel";
}
