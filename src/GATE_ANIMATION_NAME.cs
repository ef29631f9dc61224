/// <summary>
/// Animations of the wall's gate.
/// </summary>
public static class GATE_ANIMATION_NAME
{
	public const string STAND = "anim_stand";
	public const string OPEN = "anim_open";
	public const string CLOSE = "anim_close";
	public const string BREAK = "anim_break";
}
