/// <summary>
/// Index into a kingdom's Pillars: the main castle is built first, the wall second.
/// </summary>
public enum PILLAR_KIND
{
	MAIN_PILLAR,
	WALL_PILLAR,
}
