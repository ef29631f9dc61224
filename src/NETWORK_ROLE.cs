/// <summary>
/// The battle role of this side's server controller; a non-host takes over as HOST when the
/// opponent leaves.
/// </summary>
public enum NETWORK_ROLE
{
	CLIENT,
	HOST,
	SERVER,
}
