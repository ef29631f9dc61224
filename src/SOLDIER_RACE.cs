/// <summary>
/// Saved, sent and spawned as an int: NONE = 0 marks an unassigned kind, and the spawn calls pass
/// ELF as 2 and UNDEAD as 4, so the order must not change.
/// </summary>
public enum SOLDIER_RACE
{
	NONE,
	HUMAN,
	ELF,
	ORC,
	UNDEAD,
}
