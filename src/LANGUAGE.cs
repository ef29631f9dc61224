/// <summary>
/// The default value is the language used when none was chosen.
/// </summary>
public enum LANGUAGE
{
	ENGLISH,
}
