/// <summary>
/// Holds sticker animation names as strings that are matched as exact text. Case and prefixes
/// matter: WHOOPS begins with a capital letter while the others are lower case. The last six carry
/// numbered prefixes from 01 to 06.
/// </summary>
public static class STICKER_ANIM_NAME_ID
{
    public static readonly string ANGRY = "angry";
    public static readonly string BRAVO = "bravo";
    public static readonly string CRY = "cry";
    public static readonly string HAPPY = "happy";
    public static readonly string SURPRISE = "surprise";
    public static readonly string TAUNT = "taunt";
    public static readonly string GOOD_GAME = "goodgame";
    public static readonly string GOODLUCK = "goodluck";
    public static readonly string LOL = "lol";
    public static readonly string OKAY = "okay";
    public static readonly string WELL_PLAYED = "wellplayed";
    public static readonly string WHOOPS = "Whoops";
    /// <summary>
    /// These numbered names count up by one with each field, in the order declared.
    /// </summary>
    public static readonly string CHANH_CHOE = "01_chanhchoe";
    public static readonly string LO_SO = "02_loso";
    public static readonly string BUC_MINH = "03_bucminh";
    public static readonly string KE_BAY = "04_kebay";
    public static readonly string LA_LANG = "05_lalang";
    public static readonly string NU_QUYEN = "06_nuquyen";
}
