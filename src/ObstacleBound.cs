using System;

/// <summary>
/// An obstacle of a kingdom's field. Kingdoms carry the list from set-up to host and client;
/// battles start with none.
/// </summary>
[Serializable]
public class ObstacleBound
{
}
