/// <summary>
/// Sent as an int in the buff commands; NONE = 0 is no buff.
/// </summary>
public enum BUFF_EFFECT_TYPE
{
	NONE,
	DEBUFF_SLOW,
	DEBUFF_STUNNING,
	DEBUFF_ATTACK_DOWN,
}
