/// <summary>
/// Saved as a byte (unlocked maps, selected map) and matching the rows of the design map sheet:
/// HOLLY = 0 is the free default map.
/// </summary>
public enum MINI_MAP
{
	HOLLY,
	ICE,
	SMUG,
	VOLCANO,
	BASIC,
}
