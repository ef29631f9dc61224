/// <summary>
/// Names of the events keyed inside Spine animations.
/// </summary>
public static class EVENT_SPINE_ANIMATION_NAME
{
	/// <summary>
	/// Keyed at the frame of an attack where the hit lands.
	/// </summary>
	public const string DEAL_DAMAGE = "deal_damage";
}
