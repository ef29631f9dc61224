/// <summary>
/// LEVEL_1..LEVEL_5 = 0..4: arrays of rewards and design chances are indexed by it.
/// </summary>
public enum TROPHY_TOME_BOOK
{
	LEVEL_1,
	LEVEL_2,
	LEVEL_3,
	LEVEL_4,
	LEVEL_5,
}
