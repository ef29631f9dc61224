/// <summary>
/// Sign-in methods; NONE, as the zero member, is the default value.
/// </summary>
public enum AUTHENTICATION_METHOD
{
	NONE,
	ANONYMOUS,
	EMAIL_PASSWORD,
	GOOGLE,
	FACEBOOK,
	TWITTER,
}
