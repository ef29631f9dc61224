/// <summary>
/// Sent as a byte in the team sync data. NONE = 0 is a team that has not joined the fight yet
/// (the wall archers), which is never picked as a target.
/// </summary>
public enum TEAM_STATE
{
	NONE,
	IDLE,
	SPAWN,
	WAIT,
	DEPLOY,
	STAND,
	MARCHING,
	FIGHTING,
	MOVE_BACK,
	WAIT_TO_RELEASE,
	DEATH,
}
