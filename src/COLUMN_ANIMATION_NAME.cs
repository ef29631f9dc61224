/// <summary>
/// Animations of the two columns beside the wall's gate.
/// </summary>
public static class COLUMN_ANIMATION_NAME
{
	public const string UP_STAND = "anim_up_stand";
	public const string DOWN_STAND = "anim_down_stand";
	public const string UP_BREAK = "anim_up_break";
	public const string DOWN_BREAK = "anim_down_break";
}
