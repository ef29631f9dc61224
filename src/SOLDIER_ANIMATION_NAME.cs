/// <summary>
/// Spine animation names shared by every soldier skeleton; they must match the skeleton data
/// exactly.
/// </summary>
public static class SOLDIER_ANIMATION_NAME
{
	public const string STAND = "anim_stand";
	public const string RUN = "anim_run";
	public const string ATTACK_1 = "anim_attack_1";
	public const string ATTACK_2 = "anim_attack_2";
	public const string ATTACK_3 = "anim_attack_3";
	public const string DEATH = "anim_death";
	public const string DEATH_2 = "anim_death_2";
	public const string VICTORY = "anim_victory";
	/// <summary>
	/// Summoned minions rise out of the ground with this one.
	/// </summary>
	public const string RAISE = "anim_raise";
	/// <summary>
	/// The attack shown in the card review clips; air units have an "_air" variant.
	/// </summary>
	public const string REVIEW = "anim_attack_review";
}
