/// <summary>
/// Sent as a byte in the soldier sync data; STAND = 0 is the state a soldier starts in.
/// </summary>
public enum SOLDIER_STATE
{
	STAND,
	DEPLOY,
	MARCHING,
	MOVE,
	FIND,
	ATTACK,
	DEATH,
}
