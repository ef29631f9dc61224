//this define achievement
public static class ACHIEVEMENT
{
    //General
    public static readonly int EXPERIENCED_WARLORD = 0;
    /// <summary>
    /// Every other field in this class takes its own number, from 0 to 54 in the order declared;
    /// MAX_LEVEL's 3 is the same number CHARGE uses.
    /// </summary>
    public static readonly int MAX_LEVEL = 3;

    ///Battle of Honor
    public static readonly int HEAD_HUNTER = 1;
    /// <summary>
    /// These are static readonly rather than const, so they cannot be used as case labels in a
    /// switch statement; comparisons against them must use == or similar.
    /// </summary>
    public static readonly int BULLSEYES = 2;
    public static readonly int CHARGE = 3;

    //Democracy Day
    public static readonly int KEEP_DISTANCE = 4;

    //Peace Maker
    public static readonly int SWORD_IS_WORD = 5;
    /// <summary>
    /// Numbering runs on across the groups and does not restart, so one int identifies an
    /// achievement in every group.
    /// </summary>
    public static readonly int CLOSE_DISTANCE = 6;
    public static readonly int GREAT_LORD = 7;
    public static readonly int THE_WEALTHY = 8;

    //New Confederation
    public static readonly int DECISIVE_VICTORY = 9;
    public static readonly int UNSTOPPABLE = 10;
    public static readonly int MISSION_POSSIBLE = 11;
    public static readonly int GOOD_MORE_NICE = 12;

    //Dark Guardian
    public static readonly int FOR_THE_HORDE = 13;
    public static readonly int CALL_OF_DUTY = 14;
    public static readonly int UNDER_THE_MOON = 15;
    public static readonly int SKELETAL_REIGN = 16;

    //Darkmoor Dance
    public static readonly int AM_I_ROOT = 17;

    //Dri the Bold
    public static readonly int SECURE_THE_SKY = 18;

    ///Multiplayer-----------------------------------------------------------------
    //Basic achievement
    public static readonly int THE_RAID_I = 19;
    /// <summary>
    /// Multiplayer ids begin at 19, right after SECURE_THE_SKY at 18, so the single-player and
    /// multiplayer ranges do not overlap.
    /// </summary>
    public static readonly int THE_RAID_II = 20;

    /// <summary>
    /// Each _I and _II pair sits on consecutive numbers, so the second tier is always the first
    /// plus one (21 and 22 here).
    /// </summary>
    public static readonly int THE_ALLIANCE_I = 21;
    public static readonly int THE_ALLIANCE_II = 22;

    public static readonly int NATURE_ARMY_I = 23;
    public static readonly int NATURE_ARMY_II = 24;

    public static readonly int UNDER_WORLD_I = 25;
    public static readonly int UNDER_WORLD_II = 26;

    /// <summary>
    /// Multiplayer ids carry on in one sequence regardless of which map comment heads a group.
    /// </summary>
    public static readonly int GIANT_SLAYER = 27;
    public static readonly int DRAGON_HUNTER = 28;

    public static readonly int SKILL_IS_NOT_LUCK = 29;

    //Battle of Honor 
    public static readonly int BREAK_THROUGH_THE_WALL = 30;

    //Death and Life 
    public static readonly int THE_PUSHER = 31;
    
    //Adventure of Carol 
    public static readonly int WINGED_HUSSAR = 32;
    public static readonly int HUG_THE_TOWER = 33;
    public static readonly int BATTLE_HUNGER = 34;

    //New Confederation
    public static readonly int SHARP_LANCE = 35;
  
    //Darkmoor Dance
    public static readonly int BONANZA = 36;

    //Confessions Amphitheater
    public static readonly int CHERRY_BLOSSOM = 37;
    public static readonly int SURROUND_ENEMY = 38;

    //Dianor Empire
    public static readonly int GHOST_RIDER = 39;
    public static readonly int SALEM_WITCH = 40;
    public static readonly int IMMUNE = 41;
    public static readonly int LITTLE_CREATURES = 42;
    public static readonly int I_BELIEVE_I_CAN_FLY = 43;

    //Tempest Rising
    public static readonly int RAIN_OF_ARROW = 44;

    //Last elf 
    public static readonly int FREEDOM_OF_BUSH = 45;

    //Tome of the witch
    public static readonly int NECRONOMICON = 46;

    //Kill-em All
    public static readonly int AIR_SUPPORT = 47;
    public static readonly int FERVOR = 48;
    public static readonly int NATURE_CALL = 49;
    public static readonly int THE_LAST_GUARDIANS = 50;

    //Lost Fort
    public static readonly int WAR_RUNNER = 51;
    /// <summary>
    /// PRECIOUS_TREASURE at 54 is the highest id declared, so the next free number in the sequence
    /// is 55.
    /// </summary>
    public static readonly int BUILDING_AND_THE_BEAST = 52;
    public static readonly int BOOM_SHIP = 53;
    public static readonly int PRECIOUS_TREASURE = 54;
}
