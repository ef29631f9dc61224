/// <summary>
/// Unity tags; each must be defined in the project's tag list.
/// </summary>
public static class GAME_TAG
{
	public const string REVIEW_UNIT = "ReviewUnit";
	public const string REVIEW_DUMMY = "ReviewDummy";
	public const string REVIEW_LAND = "ReviewLand";
}
