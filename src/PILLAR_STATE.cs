/// <summary>
/// Sent as a byte in the pillar sync data. The default value is a standing pillar, and both
/// names of it are in use.
/// </summary>
public enum PILLAR_STATE
{
	ALIVE = 0,
	LIVE = 0,
	DEATH = 1,
}
