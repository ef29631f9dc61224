/// <summary>
/// Animations of the target dummies in the card review clips.
/// </summary>
public static class DUMMY_ANIMATION_NAME
{
	public const string STAND = "anim_stand";
	public const string INJURED = "anim_injured";
}
