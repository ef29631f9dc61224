/// <summary>
/// Held in GAME_SETTING.GAME_MODE; TUTORIAL = 0 is the mode of a fresh start.
/// </summary>
public enum GAME_MODE
{
	TUTORIAL,
	OFFLINE,
	ONLINE,
	// Other names of ONLINE that the code also tests.
	MULTIPLAYER = ONLINE,
	REAL_SERVER = ONLINE,
	REPLAY,
}
