/// <summary>
/// Stored as an int in the soldier design data (SoldierType, Target_Types).
/// </summary>
public enum SOLDIER_TYPE
{
	GROUND,
	AIR,
	TOWER,
}
