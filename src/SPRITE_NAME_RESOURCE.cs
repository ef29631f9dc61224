//this define const variable for spite name of asset in resource
public static class SPRITE_NAME_RESOURCE
{
    /// <summary>
    /// Gem sprite names run gem_1 to gem_6; the number in each field name matches its suffix.
    /// </summary>
    public static readonly string PREMIUM_GEMS_1 = "gem_1";
    public static readonly string PREMIUM_GEMS_2 = "gem_2";
    public static readonly string PREMIUM_GEMS_3 = "gem_3";
    public static readonly string PREMIUM_GEMS_4 = "gem_4";
    public static readonly string PREMIUM_GEMS_5 = "gem_5";
    public static readonly string PREMIUM_GEMS_6 = "gem_6";

    public static readonly string DAILY_TREASURE = "treasure_wood";
    /// <summary>
    /// The value contains spaces and must match the sprite name character for character.
    /// </summary>
    public static readonly string DAILY_DIALOG_ACTIVE_BACKGROUND = "Rounded Rectangle 38 copy";
    public static readonly string DAILY_DIALOG_DISABLE_BACKGROUND = "board_daily_reward_disable";

    /// <summary>
    /// Treasure sprite levels run from 1 to 3, in step with the field names.
    /// </summary>
    public static readonly string DAILY_TREASURE_LV_1 = "treasure_lv1";
    public static readonly string DAILY_TREASURE_LV_2 = "treasure_lv2";
    public static readonly string DAILY_TREASURE_LV_3 = "treasure_lv3";
    public static readonly string TREASURE_XP_TOME_BOOK = "treasure_level";
    public static readonly string TREASURE_TROPHY_TOME_BOOK = "treasure_cup";

    //Vip
    //28.03.2018
    public static readonly string VIP_LEVEL_1 = "vip1";
    public static readonly string VIP_LEVEL_2 = "vip2";
    public static readonly string VIP_LEVEL_3 = "vip3";
    public static readonly string VIP_LEVEL_4 = "vip4";
    public static readonly string VIP_LEVEL_5 = "vip5";
    /// <summary>
    /// The value "clock" does not echo the field name, so search by value when tracing where this
    /// sprite is used.
    /// </summary>
    public static readonly string USED_STICKER = "clock";
    public static readonly string SPLASH_SCREEN_DEFAULT = "SplashScreen_Default";
    public static readonly string SPLASH_SCREEN_VOCALNO = "SplashScreen_Vocalno";
}
