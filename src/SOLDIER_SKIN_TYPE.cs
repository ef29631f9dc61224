/// <summary>
/// NORMAL = 0, so an unset skin reads as the normal one.
/// </summary>
public enum SOLDIER_SKIN_TYPE
{
	NORMAL,
	GOLDEN,
	ULTIMATE,
}
