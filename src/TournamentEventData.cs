using System;

/// <summary>
/// One tournament (daily or weekly) as saved with the player data.
/// </summary>
[Serializable]
public struct TournamentEventData
{
	public bool IsJoining;
	/// <summary>
	/// Levels reached so far; 0 before the first.
	/// </summary>
	public int Level;
}
