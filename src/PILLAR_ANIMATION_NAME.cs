/// <summary>
/// Animations of the castle.
/// </summary>
public static class PILLAR_ANIMATION_NAME
{
	public const string STAND = "anim_stand";
	public const string BREAK = "anim_break";
}
