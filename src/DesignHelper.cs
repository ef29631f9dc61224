/*
 * Turns the rows of the GameDesign sheets into the game's data objects: unit stats, kingdom
 * buildings, player progression, rewards, shop items, texts and the AI's tables. The getters read
 * the sheets' row arrays directly, so a file's Load* call must have run before its values are
 * asked for; each Load/UnLoad pair checks one sheet's row count to stand for the whole file. A
 * unit's data is built in two passes: ReadUnitRow takes the per-level stats from the unit's own
 * sheet, and GetSummary takes name, stars, mass and air/ground from the race's Summary sheet, at
 * the row GetSummaryIndex gives, in the sheet GetRaceOfClass picks. Level-keyed tables are read
 * through Row, which clamps a key missing from a table to its first or last row, and every text
 * cell naming a unit is matched to SOLDIER_CLASS by ParseKind. Every member is static except
 * CreateSoldier, which is reached through Instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's way into the design data: loads and unloads the sheets of GameDesign
/// (Resources "DesignData/GameDesign") and turns their rows into the game's data objects.
/// Unit keys in the sheets are SOLDIER_CLASS names (case, '_' and spaces ignored); the race
/// follows from the class. Text keys are the LANGUAGE_TEXT_ID strings.
/// </summary>
public class DesignHelper
{
    #region CONSTANTS
    /// <summary>Rank ids stored in PlayerDataFile.RankID; AIManager treats 0 as the low rank.</summary>
    public const int DESIGN_UNLOCK_LOW_RANK = 0;
    /// <summary>
    /// GetDesignAIData tests rankID only against the low rank, so any rankID other than 0, not just
    /// this value, selects the high side of Group_Division.
    /// </summary>
    public const int DESIGN_UNLOCK_HIGH_RANK = 1;

    /// <summary>
    /// Length of the tome arrays that the daily rewards and the treasure rates build: one slot per
    /// tome level, matching the five tome columns of a Daily_Reward row and the five tome shop ids
    /// from _1 to _5.
    /// </summary>
    private const int MAX_TOME_LEVEL = 5;
    /// <summary>Row of the necromancer's minion in the undead Summary sheet (SUMMARY_ORDER has none).</summary>
    private const int SUMMARY_NECROMANCER_MINION = 6;
    /// <summary>Axe splash reaches this far around its target (the sheet gives only its damage).</summary>
    private const float AXE_AREA_RADIUS = 0.25f;

    /// <summary>
    /// A soldier's prefab path is this folder, then the team folder, then "/", then the pooling
    /// name that ReadUnitRow returns, so the pooling names must match the prefab file names.
    /// </summary>
    private const string SOLDIER_PREFAB_FOLDER = "Prefabs/Soldiers/";
    /// <summary>
    /// Castle and wall prefabs have one fixed path per team; the kingdom level changes only their
    /// stats, in GetDesignPillarMain and GetDesignPillarWall.
    /// </summary>
    private const string CASTLE_BLUE_PREFAB_PATH = "Prefabs/Architects/Castle/BlueCastle";
    private const string CASTLE_RED_PREFAB_PATH = "Prefabs/Architects/Castle/RedCastle";
    private const string WALL_BLUE_PREFAB_PATH = "Prefabs/Architects/Wall/BlueWall";
    private const string WALL_RED_PREFAB_PATH = "Prefabs/Architects/Wall/RedWall";

    /// <summary>
    /// Compared with == against the iap sheet's id_store, so these keys must match the cells
    /// exactly, case included; sticker rows are this prefix followed by a STICKER_SET name.
    /// </summary>
    private const string IAP_GOLDEN_AVATAR = "golden_avatar";
    private const string IAP_TREASURE_XP = "treasure_xp";
    private const string IAP_TREASURE_TROPHY = "treasure_trophy";
    private const string IAP_STICKER_PREFIX = "sticker_";
    #endregion

    #region SINGLETON
    /// <summary>
    /// Holds no state of its own, since the class has no instance fields; the instance exists only
    /// to reach CreateSoldier.
    /// </summary>
    private static DesignHelper _Instance;
    public static DesignHelper Instance
    {
        get
        {
            // Created on the first read of Instance, so nothing needs to set it up beforehand.
            if (_Instance == null) _Instance = new DesignHelper();
            return _Instance;
        }
    }

    /// <summary>
    /// Every lookup goes through GameDesign.Instance, so all methods see the same loaded or
    /// unloaded sheets.
    /// </summary>
    private static GameDesign Design { get { return GameDesign.Instance; } }
    #endregion

    #region LOAD / UNLOAD
    /// <summary>
    /// Each pair below names a file and the sheet whose row count stands for the whole file's
    /// loaded state; the overall file is gated on its parameters sheet.
    /// </summary>
    public static void LoadOverallResource() { Load(Design._Fileoverall_design, Design._Fileoverall_design._Sheetparameters); }
    public static void UnLoadOverallResource() { UnLoad(Design._Fileoverall_design, Design._Fileoverall_design._Sheetparameters); }
    /// <summary>
    /// Race files are gated on their Summary sheet. GetRaceFile is evaluated first, so a race
    /// outside the four throws before GetRaceSummary is reached.
    /// </summary>
    public static void LoadRaceResource(SOLDIER_RACE race) { Load(GetRaceFile(race), GetRaceSummary(race)); }
    public static void UnLoadRaceResource(SOLDIER_RACE race) { UnLoad(GetRaceFile(race), GetRaceSummary(race)); }
    public static void LoadAIDesignData() { Load(Design._Fileai_design, Design._Fileai_design._SheetSheet1); }
    public static void UnloadAIDesignData() { UnLoad(Design._Fileai_design, Design._Fileai_design._SheetSheet1); }
    public static void LoadDesignLanguage() { Load(Design._Filetext_design, Design._Filetext_design._Sheetparameters); }
    public static void UnloadDesignLanguage() { UnLoad(Design._Filetext_design, Design._Filetext_design._Sheetparameters); }
    public static void LoadIAPDesignData() { Load(Design._Fileiap_design, Design._Fileiap_design._Sheetiap); }
    public static void UnloadIAPDesignData() { UnLoad(Design._Fileiap_design, Design._Fileiap_design._Sheetiap); }
    public static void LoadTreasureDesignData() { Load(Design._Filetreasure_design, Design._Filetreasure_design._Sheetachievement_treasure); }
    public static void UnloadTreasureDesignData() { UnLoad(Design._Filetreasure_design, Design._Filetreasure_design._Sheetachievement_treasure); }
    public static void LoadTournamentDesignData() { Load(Design._Filetournament_design, Design._Filetournament_design._Sheetparam); }
    public static void UnloadTournamentDesignData() { UnLoad(Design._Filetournament_design, Design._Filetournament_design._Sheetparam); }

    /// <summary>
    /// A loaded sheet's Load reads again from its closed reader, and an unloaded sheet's UnLoad
    /// walks a null array, so a file is loaded or unloaded only when its first sheet needs it.
    /// </summary>
    private static void Load(GameDesign.ClassFile file, GameDesign.ClassSheet firstSheet)
    {
        // A row count of zero is read as not loaded, so a first sheet that holds no rows after
        // loading leaves the file to be loaded again on the next call.
        if (firstSheet.totalData == 0) file.Load();
    }

    private static void UnLoad(GameDesign.ClassFile file, GameDesign.ClassSheet firstSheet)
    {
        // Unloads only while the first sheet still reports rows, which keeps a second UnLoad call
        // away from a file that was not loaded.
        if (firstSheet.totalData > 0) file.UnLoad();
    }

    /// <summary>
    /// Maps each of the four playable races to its unit file; the per-unit sheets of these files
    /// are what ReadUnitRow reads.
    /// </summary>
    private static GameDesign.ClassFile GetRaceFile(SOLDIER_RACE race)
    {
        switch (race)
        {
            case SOLDIER_RACE.HUMAN: return Design._Filehuman_unit_design;
            case SOLDIER_RACE.ELF: return Design._Fileelf_unit_design;
            case SOLDIER_RACE.ORC: return Design._Fileorc_unit_design;
            case SOLDIER_RACE.UNDEAD: return Design._Fileundead_unit_design;
        }
        // NONE and any other race value end here, unlike GetRaceSummary, whose default branch
        // hands back the undead Summary sheet instead.
        throw new ArgumentException("No design file for race " + race);
    }

    private static GameDesign.ClassSheet GetRaceSummary(SOLDIER_RACE race)
    {
        switch (race)
        {
            // Only the first three races are named; every other race value, NONE included, falls
            // through to the undead Summary sheet.
            case SOLDIER_RACE.HUMAN: return Design._Filehuman_unit_design._SheetSummary;
            case SOLDIER_RACE.ELF: return Design._Fileelf_unit_design._SheetSummary;
            case SOLDIER_RACE.ORC: return Design._Fileorc_unit_design._SheetSummary;
            default: return Design._Fileundead_unit_design._SheetSummary;
        }
    }
    #endregion

    #region SOLDIERS
    /// <summary>
    /// A unit at kingdom level 1..3: the stats of that level's row of its unit sheet, with name,
    /// unlock level, body and ground/air from its Summary row. Each call returns a new copy.
    /// </summary>
    public static Ser_Soldier GetDesignSoldierData(SOLDIER_RACE race, SOLDIER_CLASS soldierClass, int level = 1)
    {
        // Defaults for what neither the unit row nor the Summary row supplies. Size is replaced by
        // SetStats in every handled case, while Mass and BoundRange keep these values only when
        // GetSummary finds no row, as for the wall archer.
        Ser_Soldier data = new Ser_Soldier();
        data.Race = (int)race;
        data.JobClass = (int)soldierClass;
        data.Level = level;
        data.Size = 1;
        data.Mass = 1f;
        data.BoundRange = 0.15f;
        // An empty target list stands only for classes that ReadUnitRow has no case for; in every
        // handled case SetStats replaces it from the sheet's target cell.
        data.Target_Types = new int[0];
        // Attack timing shared by every unit; only the spearman's case in ReadUnitRow overrides
        // these two values.
        data.AttackFrames = 0.6f;
        data.AttackDealDamageFrameIndex = 0.3f;
        data.RaiseFrameTimes = 0.8f;

        // Must run before the two prefab paths below, since they are built from the name it
        // returns; an unhandled class returns its own enum name.
        string prefabName = ReadUnitRow(soldierClass, level, ref data);
        // For example a swordman gets the soldier folder, the blue team folder, "/" and
        // POOLING_NAME.SWORDMAN joined into one path, and the red path differs only in the team
        // folder.
        data.pathToLoadBluePrefab = PineUtil.CreateStrings(SOLDIER_PREFAB_FOLDER, GAME_PATH.SOLDIER_TEAM_BLUE_FOLDER_NAME, "/", prefabName);
        data.pathToLoadRedPrefab = PineUtil.CreateStrings(SOLDIER_PREFAB_FOLDER, GAME_PATH.SOLDIER_TEAM_RED_FOLDER_NAME, "/", prefabName);

        UnitSummary summary;
        // The Summary row replaces name and description ids, stars, mass and bound range. A unit
        // is AIR only when its unit cell is exactly "air"; any other text, empty included, makes
        // it GROUND.
        if (GetSummary(soldierClass, out summary))
        {
            data.SoldierNameTxtID = summary.Name;
            data.SoldierDescriptionTxtID = summary.Desc;
            data.StarLevel = summary.Stars;
            data.Mass = summary.Mass;
            data.BoundRange = summary.Range;
            data.SoldierType = (int)(summary.Unit == "air" ? SOLDIER_TYPE.AIR : SOLDIER_TYPE.GROUND);
        }
        else if (soldierClass == SOLDIER_CLASS.BOW_MAN)
        {
            data.SoldierNameTxtID = "bowman";
        }
        // The physics radius follows BoundRange, so it is either the 0.15 default or the Summary
        // sheet's range cell.
        data.PhysicsBodySizeRadius = data.BoundRange;
        return data;
    }

    /// <summary>
    /// Each minion wrapper fixes the race and hands the class to GetDesignSoldierData, whose
    /// special cases in ReadUnitRow and GetSummaryIndex choose the minion's rows.
    /// </summary>
    public static Ser_Soldier GetDesignSoldierClassNecromancerMinion(int level)
    {
        return GetDesignSoldierData(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.NECROMANCER_MINION, level);
    }

    public static Ser_Soldier GetDesignSoldierClassTreantMinion(int level)
    {
        return GetDesignSoldierData(SOLDIER_RACE.ELF, SOLDIER_CLASS.TREANT_MINION, level);
    }

    public static Ser_Soldier GetDesignSoldierClassBombShipMinion(int level)
    {
        return GetDesignSoldierData(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.BOMB_SHIP_MINION, level);
    }

    /// <summary>HP the wings rider keeps on foot after its mount falls (the sheet's hit_point).</summary>
    public static int GetDesignWingsRiderFalldownHP(int level)
    {
        // Reads the same Wings_Rider row whose hp_flying_state ReadUnitRow uses as the unit's HP;
        // a level outside the sheet clamps to its first or last row through Row.
        return Row(Design._Fileorc_unit_design._SheetWings_Rider._propertyDetail, r => r.level, level).hit_point;
    }

    /// <summary>The server soldier class that plays the given unit.</summary>
    public ServerSoldier CreateSoldier(SOLDIER_RACE race, SOLDIER_CLASS soldierClass)
    {
        // The class alone picks the server type, each class getting its own subclass.
        switch (soldierClass)
        {
            case SOLDIER_CLASS.BOW_MAN: return new Bowman();
            case SOLDIER_CLASS.SWORDMAN: return new Swordman();
            case SOLDIER_CLASS.GUNNER: return new Gunner();
            case SOLDIER_CLASS.GIANT: return new Giant();
            case SOLDIER_CLASS.CAVALRY: return new Cavalry();
            case SOLDIER_CLASS.PRIEST: return new Priest();
            case SOLDIER_CLASS.LANCER: return new Lancer();
            case SOLDIER_CLASS.BALLOON: return new Balloon();
            case SOLDIER_CLASS.GLADIATOR: return new Gladiator();
            case SOLDIER_CLASS.HUNTRESS: return new Huntress();
            case SOLDIER_CLASS.DRUID: return new Druid();
            case SOLDIER_CLASS.CENTAURUS: return new Centaurus();
            case SOLDIER_CLASS.TREANT: return new Treant();
            case SOLDIER_CLASS.TREANT_MINION: return new TreantMinion();
            case SOLDIER_CLASS.GROVE: return new Grove();
            case SOLDIER_CLASS.ANGEL: return new Angel();
            case SOLDIER_CLASS.BEAST: return new Beast();
            case SOLDIER_CLASS.SPEARMAN: return new Spearman();
            case SOLDIER_CLASS.SHAMAN: return new Shaman();
            case SOLDIER_CLASS.RIDER: return new Rider();
            case SOLDIER_CLASS.AXE: return new Axe();
            case SOLDIER_CLASS.HORDE: return new Horde();
            case SOLDIER_CLASS.WINGS_RIDER: return new WingsRider();
            case SOLDIER_CLASS.SKELETON: return new Skeleton();
            case SOLDIER_CLASS.FLETCHER: return new Fletcher();
            case SOLDIER_CLASS.NECROMANCER: return new Necromancer();
            case SOLDIER_CLASS.NECROMANCER_MINION: return new NecromancerMinion();
            case SOLDIER_CLASS.DRAGON: return new Dragon();
            case SOLDIER_CLASS.BOMB_BAT: return new BombBat();
            case SOLDIER_CLASS.BOMB_SHIP: return new BombShip();
            case SOLDIER_CLASS.BOMB_SHIP_MINION: return new BombShipMinion();
        }
        // Classes without a case, NONE included, get a plain ServerSoldier.
        return new ServerSoldier();
    }

    /// <summary>
    /// Fills the stats of a unit from its sheet row and returns its prefab name. Signed buff
    /// percents are negated from the sheets' "reduce"/"slow" amounts.
    /// </summary>
    private static string ReadUnitRow(SOLDIER_CLASS soldierClass, int level, ref Ser_Soldier s)
    {
        // Each case looks up the unit's row for the level through Row, passes the columns every
        // unit has to SetStats in its fixed argument order, then sets the class's extra fields.
        // The sheets spell their columns differently (Cost or cost), but each maps to the same
        // parameter.
        switch (soldierClass)
        {
            #region HUMAN
            case SOLDIER_CLASS.SWORDMAN:
            {
                var r = Row(Design._Filehuman_unit_design._SheetSwordman._propertyDetail, x => x.level, level);
                // SetStats order: cost, hp, damage, target text, range, back range, find range,
                // hit speed, move speed, deploy time, size.
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.SWORDMAN;
            }
            case SOLDIER_CLASS.GUNNER:
            {
                var r = Row(Design._Filehuman_unit_design._SheetGunner._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                // The gunner's stun lasts the row's stun_time seconds; the druid's case fills the
                // same field from its duration.
                s.StunTime = r.stun_time;
                return POOLING_NAME.GUNNER;
            }
            case SOLDIER_CLASS.GIANT:
            {
                var r = Row(Design._Filehuman_unit_design._SheetGiant._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.GIANT;
            }
            case SOLDIER_CLASS.BALLOON:
            {
                var r = Row(Design._Filehuman_unit_design._SheetBalloon._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                // The balloon's bomb reaches Range_Bomb around its target; the balloon does not
                // set Area_Damage here.
                s.Area_Attack_Radius = r.Range_Bomb;
                return POOLING_NAME.BALLOON;
            }
            case SOLDIER_CLASS.CAVALRY:
            {
                var r = Row(Design._Filehuman_unit_design._SheetCavalry._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.CAVALRY;
            }
            case SOLDIER_CLASS.PRIEST:
            {
                var r = Row(Design._Filehuman_unit_design._SheetPriest._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                // Area_Damage takes the Range_Dame cell and the heal reach becomes the area
                // radius, so the priest's area effect spans its heal range.
                s.Area_Damage = r.Range_Dame;
                s.Area_Attack_Radius = r.Range_Heal;
                s.Duration = r.Duration;
                return POOLING_NAME.PRIEST;
            }
            case SOLDIER_CLASS.LANCER:
            {
                var r = Row(Design._Filehuman_unit_design._SheetLancer._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.LANCER;
            }
            case SOLDIER_CLASS.GLADIATOR:
            {
                // The gladiator's stats are in the sheet named Infantry.
                var r = Row(Design._Filehuman_unit_design._SheetInfantry._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.GLADIATOR;
            }
            #endregion

            #region ELF
            case SOLDIER_CLASS.HUNTRESS:
            {
                var r = Row(Design._Fileelf_unit_design._SheetHuntress._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.HUNTRESS;
            }
            case SOLDIER_CLASS.CENTAURUS:
            {
                var r = Row(Design._Fileelf_unit_design._SheetCentaur._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                // The centaur's splash radius comes from range_dame; it sets no Area_Damage of its
                // own.
                s.Area_Attack_Radius = r.range_dame;
                return POOLING_NAME.CENTAURUS;
            }
            case SOLDIER_CLASS.DRUID:
            {
                var r = Row(Design._Fileelf_unit_design._SheetDruid._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                // The druid's cooldown is read from the row, and its one duration cell drives both
                // the stun time and the effect duration.
                s.Cooldown = r.cooldown;
                s.StunTime = r.duration;
                s.Duration = r.duration;
                return POOLING_NAME.DRUID;
            }
            case SOLDIER_CLASS.TREANT:
            {
                var r = Row(Design._Fileelf_unit_design._SheetTreant._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                // The treant keeps a cooldown, read here; its minion's stats come from the
                // TREANT_MINION case below.
                s.Cooldown = r.cooldown;
                return POOLING_NAME.TREANT;
            }
            case SOLDIER_CLASS.TREANT_MINION:
            {
                // The treant minion reads the sheet named Grove, while the GROVE class below reads
                // Grove_3.
                var r = Row(Design._Fileelf_unit_design._SheetGrove._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.TREANT_MINION;
            }
            case SOLDIER_CLASS.GROVE:
            {
                var r = Row(Design._Fileelf_unit_design._SheetGrove_3._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.GROVE;
            }
            case SOLDIER_CLASS.ANGEL:
            {
                var r = Row(Design._Fileelf_unit_design._SheetAngel._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.ANGEL;
            }
            #endregion

            #region ORC
            case SOLDIER_CLASS.BEAST:
            {
                var r = Row(Design._Fileorc_unit_design._SheetBeast._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                // The cleave hits every enemy within the beast's own attack range.
                s.Area_Damage = r.cleave_dame;
                s.Area_Attack_Radius = r.range;
                return POOLING_NAME.BEAST;
            }
            case SOLDIER_CLASS.SPEARMAN:
            {
                var r = Row(Design._Fileorc_unit_design._SheetSpearman._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                // The spearman throws number_spear spears per attack, chain_combo_delay apart, and
                // is the only unit with its own attack frame timing.
                s.NumberShoots = r.number_spear;
                s.ChainCooldown = r.chain_combo_delay;
                s.AttackFrames = 0.7f;
                s.AttackDealDamageFrameIndex = 0.35f;
                return POOLING_NAME.SPEARMAN;
            }
            case SOLDIER_CLASS.SHAMAN:
            {
                var r = Row(Design._Fileorc_unit_design._SheetShaman._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                s.Cooldown = r.cooldown;
                s.Duration = r.duration;
                // The sheet stores the reduction as a positive amount and the buff is signed, so a
                // dame_reduce of 30 becomes an Attack_Buff of -30.
                s.Attack_Buff = -r.dame_reduce;
                return POOLING_NAME.SHAMAN;
            }
            case SOLDIER_CLASS.RIDER:
            {
                var r = Row(Design._Fileorc_unit_design._SheetRider._propertyDetail, x => x.level, level);
                // Rider and Axe use the sheets' capitalised column names, as the human units do.
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                return POOLING_NAME.RIDER;
            }
            case SOLDIER_CLASS.AXE:
            {
                var r = Row(Design._Fileorc_unit_design._SheetAxe._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                // The axe's splash damage is in the sheet, while its radius is the fixed
                // AXE_AREA_RADIUS.
                s.Area_Damage = r.Range_Damage;
                s.Area_Attack_Radius = AXE_AREA_RADIUS;
                return POOLING_NAME.AXE;
            }
            case SOLDIER_CLASS.HORDE:
            {
                var r = Row(Design._Fileorc_unit_design._SheetHorde._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.HORDE;
            }
            case SOLDIER_CLASS.WINGS_RIDER:
            {
                // Hp is the flying HP; the HP on foot after the fall is GetDesignWingsRiderFalldownHP.
                var r = Row(Design._Fileorc_unit_design._SheetWings_Rider._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hp_flying_state, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.WINGS_RIDER;
            }
            #endregion

            #region UNDEAD
            case SOLDIER_CLASS.FLETCHER:
            {
                var r = Row(Design._Fileundead_unit_design._SheetFletcher._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.FLETCHER;
            }
            case SOLDIER_CLASS.SKELETON:
            {
                var r = Row(Design._Fileundead_unit_design._SheetSkeleton._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                return POOLING_NAME.SKELETON;
            }
            case SOLDIER_CLASS.NECROMANCER:
            {
                var r = Row(Design._Fileundead_unit_design._SheetNecromancer._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                s.Cooldown = r.cooldown;
                return POOLING_NAME.NECROMANCER;
            }
            case SOLDIER_CLASS.NECROMANCER_MINION:
            {
                // The minion's stats are the *_ske columns of its summoner's row; it rises in place.
                var r = Row(Design._Fileundead_unit_design._SheetNecromancer._propertyDetail, x => x.level, level);
                // The minion costs nothing and deploys at once (cost 0, deploy time 0), and its
                // back range is the necromancer's own range_back, since the other columns have a
                // _ske version and this one does not.
                SetStats(ref s, 0, r.hit_point_ske, r.damage_ske, r.target_ske, r.range_ske, r.range_back, r.range_find_ske, r.hit_speed_ske, r.movespeed_ske, 0f, r.size_ske);
                return POOLING_NAME.NECROMANCER_MINION;
            }
            case SOLDIER_CLASS.DRAGON:
            {
                var r = Row(Design._Fileundead_unit_design._SheetDragon._propertyDetail, x => x.level, level);
                SetStats(ref s, r.Cost, r.Hit_Point, r.Damage, r.Target, r.Range, r.Range_Back, r.Range_Find, r.Hit_Speed, r.Move_Speed, r.Deploy_Time, r.Size);
                s.Area_Damage = r.Cleave_Dame;
                s.Area_Attack_Radius = r.Range_Dame;
                return POOLING_NAME.DRAGON;
            }
            case SOLDIER_CLASS.BOMB_BAT:
            // Both classes read the Boombat row first; the shared slow and splash values below
            // hold for both before the minion's own changes.
            case SOLDIER_CLASS.BOMB_SHIP_MINION:
            {
                // The bomb ship drops boom bats: its minion team has the bat's stats, free, with
                // the ship's summon count.
                var r = Row(Design._Fileundead_unit_design._SheetBoombat._propertyDetail, x => x.level, level);
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                s.Area_Attack_Radius = r.range_dame;
                s.Duration = r.slow_duration;
                // The slow is negated as for the shaman: a slow_percent of 40 and a slow_atk of 20
                // give buffs of -40 and -20.
                s.Speed_Buff = -r.slow_percent;
                s.Attack_Speed_Buff = -r.slow_atk;
                // A bomb bat ends here with its own cost, deploy time and size; only the ship's
                // minion continues to the changes below.
                if (soldierClass == SOLDIER_CLASS.BOMB_BAT) return POOLING_NAME.BOMB_BAT;
                s.Cost = 0;
                s.Deploy_Time = 0f;
                // The minion team's size is the ship's size_summon at the same level, the same
                // cell the ship keeps as SubSize, so the two agree.
                s.Size = Row(Design._Fileundead_unit_design._SheetBoomship._propertyDetail, x => x.level, level).size_summon;
                return POOLING_NAME.BOMB_SHIP_MINION;
            }
            case SOLDIER_CLASS.BOMB_SHIP:
            {
                var r = Row(Design._Fileundead_unit_design._SheetBoomship._propertyDetail, x => x.level, level);
                // The ship reads its own Boomship row, with its own splash, cooldown and slow
                // values rather than the bat's.
                SetStats(ref s, r.cost, r.hit_point, r.damage, r.target, r.range, r.range_back, r.range_find, r.hit_speed, r.move_speed, r.deploy_time, r.size);
                s.Area_Damage = r.cleave_dame;
                s.Area_Attack_Radius = r.range_dame;
                s.Cooldown = r.cooldown;
                // SubSize is the number of minions summoned, the same value the BOMB_SHIP_MINION
                // case uses as its Size.
                s.SubSize = r.size_summon;
                s.Duration = r.slow_duration;
                s.Speed_Buff = -r.slow_percent;
                s.Attack_Speed_Buff = -r.slow_atk;
                return POOLING_NAME.BOMB_SHIP;
            }
            #endregion

            case SOLDIER_CLASS.BOW_MAN:
            {
                // The two wall archers shoot with the wall's (Main_Tower) damage, range and rate.
                var r = Row(Design._Fileoverall_design._SheetMain_Tower._propertyDetail, x => x.level, level);
                // The archers cost nothing, never move, have no back range, deploy at once and
                // count as a team of one; their HP cell is the wall's tower_hp.
                SetStats(ref s, 0, r.tower_hp, r.tower_dame, r.target, r.range, 0f, r.range_find, r.hit_speed, 0f, 0f, 1);
                return POOLING_NAME.BOWMAN;
            }
        }
        // Classes without a case fill no stats and use their enum name as the prefab name.
        return soldierClass.ToString();
    }

    /// <summary>
    /// MinDamage and MaxDamage both get the sheet's one damage value, so the damage range has width
    /// zero.
    /// </summary>
    private static void SetStats(ref Ser_Soldier s, int cost, int hp, int damage, string target, float range, float rangeBack,
        float rangeFind, float hitSpeed, float moveSpeed, float deployTime, int size)
    {
        s.Cost = cost;
        s.Hp = hp;
        s.MinDamage = damage;
        s.MaxDamage = damage;
        s.Target_Types = GetTargetTypes(target);
        s.Range = range;
        s.RangeBack = rangeBack;
        s.RangeFind = rangeFind;
        s.Attack_Speed = hitSpeed;
        s.Speed = moveSpeed;
        s.Deploy_Time = deployTime;
        s.Size = size;
    }

    /// <summary>"ground", "tower" or "ground and air" as SOLDIER_TYPE values.</summary>
    private static int[] GetTargetTypes(string target)
    {
        // Matching is by substring and the result order is fixed: "ground and air" gives GROUND
        // then AIR, "tower" gives TOWER alone, and text containing none of the three words gives
        // an empty array.
        List<int> types = new List<int>();
        if (target.Contains("ground")) types.Add((int)SOLDIER_TYPE.GROUND);
        if (target.Contains("air")) types.Add((int)SOLDIER_TYPE.AIR);
        if (target.Contains("tower")) types.Add((int)SOLDIER_TYPE.TOWER);
        return types.ToArray();
    }
    #endregion

    #region SUMMARY AND UNLOCKS
    /// <summary>
    /// A copy of a Summary row's columns that is the same whatever race sheet it came from, so the
    /// callers need not know the four row types.
    /// </summary>
    private struct UnitSummary
    {
        public string Name;
        public string Unit;
        public string Desc;
        public int LevelAvailable;
        public int Stars;
        public float Mass;
        public float Range;
    }

    /// <summary>
    /// Answers false with an all-default summary when the class has no Summary index or its race is
    /// not one of the four; otherwise it copies that race sheet's row.
    /// </summary>
    private static bool GetSummary(SOLDIER_CLASS soldierClass, out UnitSummary s)
    {
        s = new UnitSummary();
        int index = GetSummaryIndex(soldierClass);
        if (index < 0) return false;
        switch (GetRaceOfClass(soldierClass))
        {
            case SOLDIER_RACE.HUMAN:
            {
                // Indexed by position rather than by name, so each race's Summary rows must stay
                // in the order SUMMARY_ORDER gives.
                var r = Design._Filehuman_unit_design._SheetSummary._propertyDetail[index];
                s = NewSummary(r.name, r.unit, r.desc, r.level_available, r.stars, r.mass, r.range);
                return true;
            }
            case SOLDIER_RACE.ELF:
            {
                var r = Design._Fileelf_unit_design._SheetSummary._propertyDetail[index];
                s = NewSummary(r.name, r.unit, r.desc, r.level_available, r.stars, r.mass, r.range);
                return true;
            }
            case SOLDIER_RACE.ORC:
            {
                var r = Design._Fileorc_unit_design._SheetSummary._propertyDetail[index];
                s = NewSummary(r.name, r.unit, r.desc, r.level_available, r.stars, r.mass, r.range);
                return true;
            }
            case SOLDIER_RACE.UNDEAD:
            {
                var r = Design._Fileundead_unit_design._SheetSummary._propertyDetail[index];
                s = NewSummary(r.name, r.unit, r.desc, r.level_available, r.stars, r.mass, r.range);
                return true;
            }
        }
        return false;
    }

    private static UnitSummary NewSummary(string name, string unit, string desc, int level, int stars, float mass, float range)
    {
        UnitSummary s = new UnitSummary();
        s.Name = name;
        s.Unit = unit;
        s.Desc = desc;
        s.LevelAvailable = level;
        s.Stars = stars;
        s.Mass = mass;
        s.Range = range;
        return s;
    }

    /// <summary>
    /// The classes without a Summary row, the wall archer among them, get -1, which GetSummary
    /// turns into false.
    /// </summary>
    private static int GetSummaryIndex(SOLDIER_CLASS c)
    {
        if (c == SOLDIER_CLASS.SWORDMAN) return SUMMARY_ORDER.SWORDMAN;
        if (c == SOLDIER_CLASS.GUNNER) return SUMMARY_ORDER.GUNNER;
        if (c == SOLDIER_CLASS.GIANT) return SUMMARY_ORDER.GIANT;
        if (c == SOLDIER_CLASS.CAVALRY) return SUMMARY_ORDER.CAVALRY;
        if (c == SOLDIER_CLASS.PRIEST) return SUMMARY_ORDER.PRIEST;
        if (c == SOLDIER_CLASS.LANCER) return SUMMARY_ORDER.LANCER;
        if (c == SOLDIER_CLASS.BALLOON) return SUMMARY_ORDER.BALLOON;
        if (c == SOLDIER_CLASS.GLADIATOR) return SUMMARY_ORDER.GLADIATOR;
        if (c == SOLDIER_CLASS.HUNTRESS) return SUMMARY_ORDER.HUNTRESS;
        if (c == SOLDIER_CLASS.DRUID) return SUMMARY_ORDER.DRUID;
        if (c == SOLDIER_CLASS.CENTAURUS) return SUMMARY_ORDER.CENTAURUS;
        if (c == SOLDIER_CLASS.TREANT) return SUMMARY_ORDER.TREANT;
        if (c == SOLDIER_CLASS.TREANT_MINION) return SUMMARY_ORDER.TREANT_MINION;
        if (c == SOLDIER_CLASS.GROVE) return SUMMARY_ORDER.GROVE;
        if (c == SOLDIER_CLASS.ANGEL) return SUMMARY_ORDER.ANGEL;
        if (c == SOLDIER_CLASS.BEAST) return SUMMARY_ORDER.BEAST;
        if (c == SOLDIER_CLASS.SPEARMAN) return SUMMARY_ORDER.SPEARMAN;
        if (c == SOLDIER_CLASS.SHAMAN) return SUMMARY_ORDER.SHAMAN;
        if (c == SOLDIER_CLASS.RIDER) return SUMMARY_ORDER.RIDER;
        if (c == SOLDIER_CLASS.AXE) return SUMMARY_ORDER.AXE;
        if (c == SOLDIER_CLASS.HORDE) return SUMMARY_ORDER.HORDE;
        if (c == SOLDIER_CLASS.WINGS_RIDER) return SUMMARY_ORDER.WINGS_RIDER;
        if (c == SOLDIER_CLASS.SKELETON) return SUMMARY_ORDER.SKELETON;
        if (c == SOLDIER_CLASS.FLETCHER) return SUMMARY_ORDER.FLETCHER;
        if (c == SOLDIER_CLASS.NECROMANCER) return SUMMARY_ORDER.NECROMANCER;
        // The necromancer minion has a row in the undead Summary sheet but no SUMMARY_ORDER entry,
        // so its index is the constant.
        if (c == SOLDIER_CLASS.NECROMANCER_MINION) return SUMMARY_NECROMANCER_MINION;
        if (c == SOLDIER_CLASS.DRAGON) return SUMMARY_ORDER.DRAGON;
        // The bomb ship's minion shares the bomb bat's Summary row, so its name, stars, mass and
        // air/ground come from the bat.
        if (c == SOLDIER_CLASS.BOMB_BAT || c == SOLDIER_CLASS.BOMB_SHIP_MINION) return SUMMARY_ORDER.BOMB_BAT;
        if (c == SOLDIER_CLASS.BOMB_SHIP) return SUMMARY_ORDER.BOMB_SHIP;
        return -1;
    }

    /// <summary>Every class belongs to one race; the wall archers and unknown classes to NONE.</summary>
    private static SOLDIER_RACE GetRaceOfClass(SOLDIER_CLASS c)
    {
        // The minions are checked first because the search below goes through the card list and
        // finds only the classes it holds.
        if (c == SOLDIER_CLASS.TREANT_MINION) return SOLDIER_RACE.ELF;
        if (c == SOLDIER_CLASS.NECROMANCER_MINION || c == SOLDIER_CLASS.BOMB_SHIP_MINION) return SOLDIER_RACE.UNDEAD;
        // A linear search of the card list in which the first card with the class gives the race;
        // classes absent from it, such as the wall archer, get NONE.
        CharacterSoldierKind[] cards = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS;
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i].SoldierClass == c) return cards[i].SoldierRace;
        }
        return SOLDIER_RACE.NONE;
    }

    public static int GetDesignRequireLevelOfCharacter(SOLDIER_RACE race, SOLDIER_CLASS soldierClass)
    {
        UnitSummary s;
        // Looked up by class; a class without a Summary row gets 0.
        return GetSummary(soldierClass, out s) ? s.LevelAvailable : 0;
    }

    /// <summary>The cards first available at this player level (level 1 gives the starting five).</summary>
    public static CharacterSoldierKind[] GetDesignUnlockNewCharacterByLevel(int level)
    {
        // For example level 3 returns the cards whose Summary level_available is exactly 3, in
        // card list order.
        return FindCards(s => s.LevelAvailable == level);
    }

    public static CharacterSoldierKind[] GetDesignAllUnlockCharacterByLevel(int level)
    {
        // Everything unlocked at or below the level, so its result grows with the level;
        // GetDesignAIData uses it for its card windows.
        return FindCards(s => s.LevelAvailable <= level);
    }

    private static CharacterSoldierKind[] FindCards(Predicate<UnitSummary> match)
    {
        // Keeps the order of the card list; cards without a Summary row never match, whatever the
        // predicate.
        List<CharacterSoldierKind> result = new List<CharacterSoldierKind>();
        CharacterSoldierKind[] cards = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS;
        for (int i = 0; i < cards.Length; i++)
        {
            UnitSummary s;
            if (GetSummary(cards[i].SoldierClass, out s) && match(s)) result.Add(cards[i]);
        }
        return result.ToArray();
    }

    /// <summary>Gem price of a locked card (Unit_Price); 0 for cards not sold.</summary>
    public static int GetDesignOverallCharacterCardMoney(SOLDIER_RACE race, SOLDIER_CLASS soldierClass)
    {
        // The first row whose hero cell names the class gives the price; rows whose hero cell does
        // not parse are skipped.
        var rows = Design._Fileoverall_design._SheetUnit_Price._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            CharacterSoldierKind kind;
            if (ParseKind(rows[i].hero, out kind) && kind.SoldierClass == soldierClass) return rows[i].price;
        }
        return 0;
    }
    #endregion

    #region KINGDOM
    /// <summary>Castle (and cannon) of a kingdom level, from Main_Base.</summary>
    public static Ser_Pillar GetDesignPillarMain(int level)
    {
        // The castle row for the level, clamped to the first or last row when the level is not in
        // Main_Base.
        var r = Row(Design._Fileoverall_design._SheetMain_Base._propertyDetail, x => x.level, level);
        Ser_Pillar p = new Ser_Pillar();
        p.IsMainPillar = true;
        p.pathToLoadBluePrefab = CASTLE_BLUE_PREFAB_PATH;
        p.pathToLoadRedPrefab = CASTLE_RED_PREFAB_PATH;
        // HP and damage are stored twice, as the castle fields and as the fields every pillar has
        // (MaxHp, AttackPower).
        p.MainBaseHP = r.base_hp;
        p.MaxHp = r.base_hp;
        p.MainBaseDame = r.base_dame;
        p.AttackPower = r.base_dame;
        p.Range = r.range;
        p.AttackSpeed = r.hit_speed;
        p.AOE = r.aoe;
        p.MaxTargets = r.max_targets;
        // Cannon shot timing and push are the same on every level.
        p.AttackTime = 1.0f;
        p.AttackDealDamageTime = 0.6f;
        p.ExplosionImpulse = 2.0f;
        p.ExplosionImpulseOnAir = 1.0f;
        // The castle's collision bounds are fixed too: a 0.8 radius and a 1.6 by 1.6 box raised
        // 0.3 on y.
        p.BoundRange = 0.8f;
        p.BoundOffsetY = 0.3f;
        p.BoundBoxSizeX = 1.6f;
        p.BoundBoxSizeY = 1.6f;
        return p;
    }

    /// <summary>Wall of a kingdom level, from Main_Tower; its archers are BOW_MAN units.</summary>
    public static Ser_Pillar GetDesignPillarWall(int level)
    {
        // The same Main_Tower row that ReadUnitRow reads for the BOW_MAN archers, so the wall and
        // its archers share HP, damage, range and hit speed.
        var r = Row(Design._Fileoverall_design._SheetMain_Tower._propertyDetail, x => x.level, level);
        Ser_Pillar p = new Ser_Pillar();
        p.IsMainPillar = false;
        p.pathToLoadBluePrefab = WALL_BLUE_PREFAB_PATH;
        p.pathToLoadRedPrefab = WALL_RED_PREFAB_PATH;
        p.TowerHP = r.tower_hp;
        p.MaxHp = r.tower_hp;
        p.TowerDame = r.tower_dame;
        p.AttackPower = r.tower_dame;
        p.Range = r.range;
        p.AttackSpeed = r.hit_speed;
        // The wall's bounds are fixed: a 0.4 radius and a narrow 0.5 by 2.6 box.
        p.BoundRange = 0.4f;
        p.BoundBoxSizeX = 0.5f;
        p.BoundBoxSizeY = 2.6f;
        return p;
    }

    /// <summary>Stamina and next upgrade of a kingdom level (Time_Upgrade row + parameters).</summary>
    public static Ser_OverallParameters GetDesignOverall(int level)
    {
        // Per-level values come from the Time_Upgrade row, the others from the parameters sheet,
        // where a missing name reads as 0 with a warning.
        var r = Row(Design._Fileoverall_design._SheetTime_Upgrade._propertyDetail, x => x.level, level);
        Ser_OverallParameters data = new Ser_OverallParameters();
        data.Level = level;
        data.MaxStamina = GetParameterInt("max_stamina");
        data.StaminaOneRound = r.stamina;
        data.StaminaRegenerate = GetParameterInt("stamina_regen_time");
        data.TimeToNextUpgrade = r.time;
        data.CostToNextUpgrade = r.cost;
        data.RangeFindTroopBack = GetParameter("range_find_troop_back");
        return data;
    }
    #endregion

    #region PLAYER
    /// <summary>Progression of a player level 1..15 (Unlock row).</summary>
    public static Ser_PlayerDesignData GetDesignPlayerData(int level)
    {
        // The Unlock row for the level, clamped to its first or last row when the level is outside
        // the sheet.
        var r = Row(Design._Fileoverall_design._SheetUnlock._propertyDetail, x => x.level, level);
        Ser_PlayerDesignData data = new Ser_PlayerDesignData();
        data.NextLevelExpPoint = r.exp_upgrade;
        // Clan XP and trophies per battle come from the parameters sheet and are the same at every
        // level.
        data.NextLevelClanXP = GetParameterInt("clan_xp_next_level");
        data.LevelWinningGold = r.winning_gold;
        data.TrophyBonusPerBattle = GetParameterInt("trophy_per_battle");
        data.BreakWallsXpPerBattle = r.exp_for_wall;
        data.BreakCastleXpPerBattle = r.exp_for_castle;
        return data;
    }

    public static int GetDesignBonusMoneyLevelUp(int level)
    {
        // The gold given on reaching a level comes from the same Unlock row as
        // GetDesignPlayerData.
        return Row(Design._Fileoverall_design._SheetUnlock._propertyDetail, x => x.level, level).gold_for_lvlup;
    }

    /// <summary>
    /// The bonus XP is one parameter, the same at every level.
    /// </summary>
    public static int GetDesignBonusXPLevelUp(int level) { return GetParameterInt("bonus_xp_level_up"); }
    public static int GetDesignNeedUpRank() { return GetParameterInt("need_up_rank"); }
    public static int GetDesignNeedDropRank() { return GetParameterInt("need_drop_rank"); }

    public static List<AchievementData> GetDesignAllAchievementData()
    {
        var rows = Design._Fileoverall_design._SheetAchievement._propertyDetail;
        // Only the id is set on each entry; texts, targets and rewards are read on demand by the
        // achievement methods below.
        List<AchievementData> result = new List<AchievementData>(rows.Length);
        for (int i = 0; i < rows.Length; i++)
        {
            AchievementData data = new AchievementData();
            data.AchievementID = rows[i].id;
            result.Add(data);
        }
        return result;
    }

    /// <summary>The description with its [lv1] [lv2] [lv3] marks and the three targets.</summary>
    public static void GetDesignAchivementDescription(int achievementID, ref string description, ref int lv1, ref int lv2, ref int lv3)
    {
        // The description comes back with its [lv1] [lv2] [lv3] marks still in it, so the caller
        // can fill them in.
        var r = Row(Design._Fileoverall_design._SheetAchievement._propertyDetail, x => x.id, achievementID);
        description = r.desc;
        lv1 = r.lv1;
        lv2 = r.lv2;
        lv3 = r.lv3;
    }

    /// <summary>Name, filled-in description, target and gem reward of one level (0..2) of an achievement.</summary>
    public static void GetDesignAchievementLevel(int achievementID, int level, ref string name, ref string description, ref int maxRequire, ref int gem)
    {
        var r = Row(Design._Fileoverall_design._SheetAchievement._propertyDetail, x => x.id, achievementID);
        name = r.name;
        // Every mark is filled in, whatever the level: a desc "Win [lv1] battles" with lv1 10
        // becomes "Win 10 battles".
        description = r.desc.Replace("[lv1]", r.lv1.ToString()).Replace("[lv2]", r.lv2.ToString()).Replace("[lv3]", r.lv3.ToString());
        // Level 0 or below picks the first target and gem, 1 picks the second, and any level from
        // 2 up picks the third.
        maxRequire = level <= 0 ? r.lv1 : level == 1 ? r.lv2 : r.lv3;
        gem = level <= 0 ? r.Gem_1 : level == 1 ? r.Gem_2 : r.Gem_3;
    }

    /// <summary>The card whose golden avatar the achievement's treasure gives (avatar_hero); false when the cell names none.</summary>
    public static bool GetDesignAchievementAvatarHero(int achievementID, out CharacterSoldierKind kind)
    {
        // False when the avatar_hero cell is empty or names no SOLDIER_CLASS; kind then holds NONE
        // for race and class.
        return ParseKind(Row(Design._Fileoverall_design._SheetAchievement._propertyDetail, x => x.id, achievementID).avatar_hero, out kind);
    }

    /// <summary>An achievement treasure item ("golden_avatar", "tome_of_knowledge_5") drawn by the achievement_treasure chances; null when none has a chance.</summary>
    public static string GetDesignRandomAchievementTreasure()
    {
        var rows = Design._Filetreasure_design._Sheetachievement_treasure._propertyDetail;
        int total = 0;
        // A negative chance counts as 0, so it neither adds to the total nor lowers it.
        for (int i = 0; i < rows.Length; i++) total += Math.Max(0, rows[i].chance);
        // Random.Range with ints leaves out its upper bound, so the roll runs from 0 to total - 1;
        // with a total of 0 the roll stays -1 and the loop is skipped.
        int roll = total > 0 ? UnityEngine.Random.Range(0, total) : -1;
        for (int i = 0; i < rows.Length && roll >= 0; i++)
        {
            roll -= Math.Max(0, rows[i].chance);
            // For chances 50, 30 and 20 and a roll of 60: 60 - 50 is 10, still not below 0; 10 -
            // 30 is -20, so the second row's item is returned.
            if (roll < 0) return rows[i].item;
        }
        return null;
    }

    /// <summary>XP multiplier of an XP tome book (XP_TOME_BOOK 0..4): 1 + Tome.xp percent.</summary>
    public static float GetXpTomeBookBonus(int tomeBookID)
    {
        // Tome ids are 0-based and the Tome sheet's lv is 1-based: id 0 reads lv 1, and an xp cell
        // of 20 gives 1 + 20 / 100 = 1.2. An id outside the sheet clamps through Row.
        return 1f + Row(Design._Fileoverall_design._SheetTome._propertyDetail, x => x.lv, tomeBookID + 1).xp / 100f;
    }

    /// <summary>Extra trophies of a trophy tome book (TROPHY_TOME_BOOK 0..4).</summary>
    public static int GetTrophyTomeBookBonus(int tomeBookID)
    {
        // The same Tome row as the XP bonus, but its trophy column is a count added as it is
        // rather than a percent.
        return Row(Design._Fileoverall_design._SheetTome._propertyDetail, x => x.lv, tomeBookID + 1).trophy;
    }
    #endregion

    #region DAILY REWARD AND TOURNAMENT
    /// <summary>Days in a VIP tier: the Daily_Reward rows labelled "vip-day".</summary>
    public static int GetDesignDailyVipLength(int vip)
    {
        // Counts the rows labelled with this tier: with labels "2-1" to "2-7" a vip of 2 gives 7.
        // Labels that do not parse are skipped.
        int days = 0;
        var rows = Design._Fileoverall_design._SheetDaily_Reward._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            int rowVip, rowDay;
            if (ParseDay(rows[i].Day, out rowVip, out rowDay) && rowVip == vip) days++;
        }
        return days;
    }

    public static int GetDesignMaxVip()
    {
        // The highest tier among the labels; 0 when no label parses.
        int max = 0;
        var rows = Design._Fileoverall_design._SheetDaily_Reward._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            int rowVip, rowDay;
            if (ParseDay(rows[i].Day, out rowVip, out rowDay) && rowVip > max) max = rowVip;
        }
        return max;
    }

    /// <summary>Rewards of one day: tome counts indexed by XP_TOME_BOOK / TROPHY_TOME_BOOK, gems, treasures.</summary>
    public static void GetDesignDailyRewardOnVip(int vip, int day, out int[] xpRewards, out int[] trophyRewards, ref int gem, ref int treasure)
    {
        // Zero arrays stand when no row matches, and gem and treasure are then left as the caller
        // passed them.
        xpRewards = new int[MAX_TOME_LEVEL];
        trophyRewards = new int[MAX_TOME_LEVEL];
        var rows = Design._Fileoverall_design._SheetDaily_Reward._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            int rowVip, rowDay;
            // Only the first row with both the tier and the day is used.
            if (!ParseDay(rows[i].Day, out rowVip, out rowDay) || rowVip != vip || rowDay != day) continue;
            var r = rows[i];
            // Slot i holds the count of level i + 1 tomes, as the five columns are numbered from
            // 1.
            xpRewards = new int[] { r.tome_xp_1, r.tome_xp_2, r.tome_xp_3, r.tome_xp_4, r.tome_xp_5 };
            trophyRewards = new int[] { r.tome_trophy_1, r.tome_trophy_2, r.tome_trophy_3, r.tome_trophy_4, r.tome_trophy_5 };
            gem = r.gem;
            treasure = r.treasure;
            return;
        }
    }

    private static bool ParseDay(string label, out int vip, out int day)
    {
        // Exactly one '-' with a number on each side: "2-5" gives tier 2, day 5, while "2-5-1" or
        // "day5" give false.
        string[] parts = label.Split('-');
        day = 0;
        vip = 0;
        return parts.Length == 2 && int.TryParse(parts[0], out vip) && int.TryParse(parts[1], out day);
    }

    /// <summary>Number of daily tournament reward tiers.</summary>
    public static int GetMaxTournamentDaily()
    {
        // The tier count is the row count of daily_tournament.
        return Design._Filetournament_design._Sheetdaily_tournament._propertyDetail.Length;
    }

    /// <summary>The golden card shown as the reward of a daily tier (0-based): the first card of its set.</summary>
    public static CharacterSoldierKind GetDesignTournamentDailyUltimateCardReward(int level)
    {
        var rows = Design._Filetournament_design._Sheetultimate_reward_set_daily._propertyDetail;
        CharacterSoldierKind kind;
        // The level is clamped into the table, and only the first name of the comma-separated set
        // is used; a name that does not parse leaves kind at NONE, which still comes back as
        // GOLDEN.
        ParseKind(rows[Mathf.Clamp(level, 0, rows.Length - 1)].name_set.Split(',')[0], out kind);
        kind.SoldierSkinType = SOLDIER_SKIN_TYPE.GOLDEN;
        return kind;
    }
    #endregion

    #region OVERALL PARAMETERS
    public static float GetDesignSpeedVerySlowData() { return GetParameter("speed_very_slow"); }
    public static float GetDesignSpeedSlowData() { return GetParameter("speed_slow"); }
    public static float GetDesignSpeedNormalData() { return GetParameter("speed_normal"); }
    public static float GetDesignSpeedFastData() { return GetParameter("speed_fast"); }
    public static float GetDesignHpPercentCastleDisplayFire() { return GetParameter("hp_percent_castle_fire"); }
    public static float GetDesignHpPercentWallDisplaySmoke() { return GetParameter("hp_percent_wall_smoke"); }
    public static float GetDesignHpPercentWallDisplayFire() { return GetParameter("hp_percent_wall_fire"); }
    public static float GetDesignReturnDeployFieldSizeSpeed() { return GetParameter("return_deploy_field_speed"); }

    /// <summary>A value of the overall parameters sheet, by name; 0 when it is missing.</summary>
    private static float GetParameter(string name)
    {
        // The first row with exactly this name is used, and its value is parsed with the invariant
        // culture, so "0.5" reads the same whatever the device's locale; a value that is not a
        // number throws a FormatException.
        var rows = Design._Fileoverall_design._Sheetparameters._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].parameter == name) return float.Parse(rows[i].value, CultureInfo.InvariantCulture);
        }
        Debug.LogWarning("Design parameter not found: " + name);
        return 0f;
    }

    /// <summary>
    /// Rounds the float parameter to the nearest integer: 2.4 gives 2 and 2.6 gives 3.
    /// </summary>
    private static int GetParameterInt(string name) { return Mathf.RoundToInt(GetParameter(name)); }
    #endregion

    #region AI
    /// <summary>
    /// The AI opponent's card group for a player level and rank: its level window from
    /// Group_Division (low or high side), with the cards unlocked within it.
    /// </summary>
    public static AICharacterGroup GetDesignAIData(int level, byte rankID)
    {
        // The Group_Division row for the player level, clamped at the sheet's ends like every Row
        // lookup.
        var division = Row(Design._Fileoverall_design._SheetGroup_Division._propertyDetail, x => x.Level, level);
        AICharacterGroup group = new AICharacterGroup();
        // The group's level comes from the Unlock sheet, not Group_Division, at the same player
        // level.
        group.GroupLevel = Row(Design._Fileoverall_design._SheetUnlock._propertyDetail, x => x.level, level).Group;
        bool isLow = rankID == DESIGN_UNLOCK_LOW_RANK;
        // For example a low rank with Low_Min 1 and Low_Max 3 gives the window 1..3, and
        // Characters becomes every card unlocked at level 3 or below; the window's start is stored
        // but does not filter the cards here.
        group.BeginLevelIndex = isLow ? division.Low_Min : division.High_Min;
        group.EndLevelIndex = isLow ? division.Low_Max : division.High_Max;
        group.Characters = GetDesignAllUnlockCharacterByLevel(group.EndLevelIndex);
        // The low and high groups are always filled, whichever rank was asked for.
        group.LowGroup = GetDesignAllUnlockCharacterByLevel(division.Low_Max);
        group.HighGroup = GetDesignAllUnlockCharacterByLevel(division.High_Max);
        return group;
    }

    /// <summary>The AI's card pool at a player level: every Unlock_Pool row up to that level.</summary>
    public static List<CharacterSoldierKind> GetDesignBonusCharacterByLevel(int level)
    {
        // Cumulative: every Unlock_Pool row at or below the level adds its cells in column order,
        // and a class already in the list is not added twice.
        List<CharacterSoldierKind> result = new List<CharacterSoldierKind>();
        var rows = Design._Fileoverall_design._SheetUnlock_Pool._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].level > level) continue;
            AddKinds(result, rows[i].const_unit, rows[i].Pool_1, rows[i].Pool_2, rows[i].Pool_3, rows[i].Pool_4);
        }
        return result;
    }

    public static float GetDesignPercentForReadyTeam() { return GetParameter("ai_percent_ready_team"); }
    public static float GetDesignBeginningWaitingForAWhile() { return GetParameter("ai_beginning_wait"); }
    public static float GetDesignAILimitTimeForBeginning() { return GetParameter("ai_limit_time_beginning"); }
    public static int GetDesignLimitHpForTanker() { return GetParameterInt("ai_limit_hp_tanker"); }

    /// <summary>One of the ready-made decks of a player level (the nearest lower level when it has none).</summary>
    public static void GetDesignReadyTeam(ref CharacterSoldierKind[] kinds, int level)
    {
        // Picks the highest Lv not above the level: with rows at Lv 1, 3 and 5 and a level of 4 it
        // is 3. When every row is above the level, the first row's Lv is used.
        var rows = Design._Fileai_design._SheetReady_Team._propertyDetail;
        int bestLevel = 0;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].Lv <= level && rows[i].Lv > bestLevel) bestLevel = rows[i].Lv;
        }
        var candidates = Array.FindAll(rows, r => r.Lv == (bestLevel > 0 ? bestLevel : rows[0].Lv));
        // One row among those with the chosen Lv is drawn at random, each with the same chance.
        var pick = candidates[UnityEngine.Random.Range(0, candidates.Length)];
        List<CharacterSoldierKind> team = new List<CharacterSoldierKind>();
        AddKinds(team, pick.Unit_1, pick.Unit_2, pick.Unit_3, pick.Unit_4, pick.Unit_5);
        // Copies at most as many cards as both the caller's array and the deck hold; slots past
        // the deck's length keep what they held, and a deck with a repeated class comes back
        // shorter.
        for (int i = 0; i < kinds.Length && i < team.Count; i++)
        {
            kinds[i] = team[i];
        }
    }

    /// <summary>The cards that counter a unit (ai Sheet2), best first; empty when none are listed.</summary>
    public static CharacterSoldierKind[] GetDesignAICounterSoldier(CharacterSoldierKind kind)
    {
        // Only the first row naming the unit's class is read, and its Top1..Top5 cells keep their
        // order, with unparsable or repeated entries dropped.
        List<CharacterSoldierKind> result = new List<CharacterSoldierKind>();
        var rows = Design._Fileai_design._SheetSheet2._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            CharacterSoldierKind unit;
            if (ParseKind(rows[i].Unit, out unit) && unit.SoldierClass == kind.SoldierClass)
            {
                AddKinds(result, rows[i].Top1, rows[i].Top2, rows[i].Top3, rows[i].Top4, rows[i].Top5);
                break;
            }
        }
        return result.ToArray();
    }

    /// <summary>The battle roles of a unit (overall Type sheet); empty for unlisted classes.</summary>
    public static AI_SOLDIER_BATTLE_TYPE[] GetDesignAISoldierBattleType(SOLDIER_CLASS soldierClass)
    {
        // Type cells are matched to AI_SOLDIER_BATTLE_TYPE names case-insensitively; a cell that
        // does not parse is skipped, so a unit can end with fewer than three roles.
        List<AI_SOLDIER_BATTLE_TYPE> result = new List<AI_SOLDIER_BATTLE_TYPE>();
        var rows = Design._Fileoverall_design._SheetType._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            CharacterSoldierKind unit;
            if (!ParseKind(rows[i].hero, out unit) || unit.SoldierClass != soldierClass) continue;
            string[] types = { rows[i].Type_1, rows[i].Type_2, rows[i].Type_3 };
            for (int t = 0; t < types.Length; t++)
            {
                AI_SOLDIER_BATTLE_TYPE type;
                if (Enum.TryParse(types[t], true, out type)) result.Add(type);
            }
            break;
        }
        return result.ToArray();
    }

    public static CharacterSoldierKind[] GetDesignAIAttackTypeCharacterKinds() { return GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE.ATTACK); }
    public static CharacterSoldierKind[] GetDesignAIHighAttackTypeCharacterKinds() { return GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK); }
    public static CharacterSoldierKind[] GetDesignAIDefendTypeCharacterKinds() { return GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE.DEFEND); }
    public static CharacterSoldierKind[] GetDesignAIHighDefendTypeCharacterKinds() { return GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE.HIGH_DEFEND); }
    public static CharacterSoldierKind[] GetDesignAISupportTypeCharacterKinds() { return GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE.SUPPORT); }

    /// <summary>
    /// A card is listed when its class's roles, read from that class's first Type row, include the
    /// asked role; the result keeps the sheet's row order.
    /// </summary>
    private static CharacterSoldierKind[] GetKindsOfBattleType(AI_SOLDIER_BATTLE_TYPE type)
    {
        List<CharacterSoldierKind> result = new List<CharacterSoldierKind>();
        var rows = Design._Fileoverall_design._SheetType._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            CharacterSoldierKind unit;
            if (ParseKind(rows[i].hero, out unit) && Array.IndexOf(GetDesignAISoldierBattleType(unit.SoldierClass), type) >= 0) result.Add(unit);
        }
        return result.ToArray();
    }

    /// <summary>
    /// Where the AI deploys a unit (ai Sheet1): one design per row and per set place flag, the
    /// flags being the AI_DEPLOY_PLACE values in column order.
    /// </summary>
    public static List<AIDeployDesign> GetDesignAIPositionTarget(CharacterSoldierKind kind)
    {
        // Rows whose unit cell is not the asked class, or whose phase or position does not parse,
        // are skipped. The returned designs carry the caller's kind, skin included, rather than
        // the parsed one.
        List<AIDeployDesign> result = new List<AIDeployDesign>();
        var rows = Design._Fileai_design._SheetSheet1._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            var r = rows[i];
            CharacterSoldierKind unit;
            FrontierAI_P4.AI_STATE state;
            FrontierAI_P4.AI_POSITION_TARGET position;
            if (!ParseKind(r.unit, out unit) || unit.SoldierClass != kind.SoldierClass) continue;
            if (!Enum.TryParse(r.phase, true, out state) || !Enum.TryParse(r.position, true, out position)) continue;
            // The column order here fixes the deploy place values: a row with the_wall and tanker
            // set yields two designs, with places 2 and 3.
            int[] flags = { r.group_of_melee, r.group_of_range, r.the_wall, r.tanker, r.farthest_unit_which_atk_tower, r.atk_unit, r.atk_melee_unit };
            for (int f = 0; f < flags.Length; f++)
            {
                if (flags[f] == 0) continue;
                AIDeployDesign design = new AIDeployDesign();
                design.Kind = kind;
                design.State = state;
                design.PositionTarget = position;
                design.DeployPlace = (FrontierAI_P4.AI_DEPLOY_PLACE)f;
                result.Add(design);
            }
        }
        return result;
    }

    public static void GetDesignAIStaGreaterHpLesser(ref float atk, ref float def, ref float upgradeAtk, ref float upgradeDef)
    {
        // The four situations are named by these exact strings, which must equal the ai_condition
        // cells, case included.
        GetAtkDefPercent("STA_GREATER_HP_LESSER", ref atk, ref def, ref upgradeAtk, ref upgradeDef);
    }

    public static void GetDesignAIStaLesserHpLesser(ref float atk, ref float def, ref float upgradeAtk, ref float upgradeDef)
    {
        GetAtkDefPercent("STA_LESSER_HP_LESSER", ref atk, ref def, ref upgradeAtk, ref upgradeDef);
    }

    public static void GetDesignAIStaGreaterHpGreater(ref float atk, ref float def, ref float upgradeAtk, ref float upgradeDef)
    {
        GetAtkDefPercent("STA_GREATER_HP_GREATER", ref atk, ref def, ref upgradeAtk, ref upgradeDef);
    }

    public static void GetDesignAIStaLesserHpGreater(ref float atk, ref float def, ref float upgradeAtk, ref float upgradeDef)
    {
        GetAtkDefPercent("STA_LESSER_HP_GREATER", ref atk, ref def, ref upgradeAtk, ref upgradeDef);
    }

    /// <summary>atk/def are percents 0..100; the upgrade chances are fractions 0..1.</summary>
    private static void GetAtkDefPercent(string situation, ref float atk, ref float def, ref float upgradeAtk, ref float upgradeDef)
    {
        // Only the first row for the situation is used; when none matches, all four ref values are
        // left as the caller passed them.
        var rows = Design._Fileai_design._Sheetatk_def_percent._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].ai_condition != situation) continue;
            atk = rows[i].atk;
            def = rows[i].def;
            upgradeAtk = rows[i].atk_upgrade;
            upgradeDef = rows[i].def_upgrade;
            return;
        }
    }

    /// <summary>Reaction and upgrade delays (seconds) of an AI level 1..5.</summary>
    public static void GetDesignAIReactionSlowLimits(ref float minReaction, ref float maxReaction, ref float minUpgradeDelay, ref float maxUpgradeDelay, int aiLevel)
    {
        // The row for the AI level, clamped to the sheet's first or last row when the level is
        // outside it.
        var r = Row(Design._Fileai_design._Sheetai_level._propertyDetail, x => x.AI_Level, aiLevel);
        minReaction = r.reaction_delay_min;
        maxReaction = r.reaction_delay_max;
        minUpgradeDelay = r.upgrade_delay_min;
        maxUpgradeDelay = r.upgrade_delay_max;
    }
    #endregion

    #region TEXTS
    /// <summary>Every text of the text sheet, by key; the sheet holds one (English) text per key.</summary>
    public static void GetDesignLanguage(LANGUAGE language, Dictionary<string, string> texts)
    {
        // The language argument is not read. Rows are written by key, so a later row with the same
        // key replaces an earlier one, and keys already in the dictionary that the sheet lacks are
        // kept.
        var rows = Design._Filetext_design._Sheetparameters._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            texts[rows[i].text_id] = rows[i].text;
        }
    }

    /// <summary>The text of a key; the key itself when the sheet lacks it.</summary>
    public static string GetDesignText(string textID)
    {
        // A linear search in which the first row with the key wins; returning the key itself lets
        // a missing text show its id instead of nothing.
        var rows = Design._Filetext_design._Sheetparameters._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].text_id == textID) return rows[i].text;
        }
        return textID;
    }

    /// <summary>
    /// The soldier name and description helpers and the two tutorial texts are plain lookups
    /// through GetDesignText.
    /// </summary>
    public static string GetDesignLanguageSoldierName(string soldierNameTxtID) { return GetDesignText(soldierNameTxtID); }
    public static string GetSoldierDesc(string soldierDescriptionTxtID) { return GetDesignText(soldierDescriptionTxtID); }
    public static string GetTutorialText_Welcome() { return GetDesignText(LANGUAGE_TEXT_ID.TUT_TEXT_1_ID); }
    public static string GetTutorialText_Enemy() { return GetDesignText(LANGUAGE_TEXT_ID.TUT_TEXT_2_ID); }

    public static string GetRaceNameText(SOLDIER_RACE race)
    {
        switch (race)
        {
            case SOLDIER_RACE.HUMAN: return GetDesignText(LANGUAGE_TEXT_ID.HUMAN_RACE_ID);
            case SOLDIER_RACE.ELF: return GetDesignText(LANGUAGE_TEXT_ID.ELF_RACE_ID);
            case SOLDIER_RACE.ORC: return GetDesignText(LANGUAGE_TEXT_ID.ORC_RACE_ID);
            case SOLDIER_RACE.UNDEAD: return GetDesignText(LANGUAGE_TEXT_ID.UNDEAD_RACE_ID);
        }
        // NONE and any race outside the four get an empty string, without reading the sheet.
        return string.Empty;
    }

    /// <summary>A random bot name (one word: command parameters are split on spaces).</summary>
    public static string GetDesignRandomBotName()
    {
        // Every row of the name sheet has the same chance, as the int Random.Range leaves out its
        // upper bound.
        var rows = Design._Filetext_design._Sheetname._propertyDetail;
        return rows[UnityEngine.Random.Range(0, rows.Length)].text;
    }
    #endregion

    #region SHOP
    public static void GetAllDesignMiniMap(out MapShopItem[] items)
    {
        // Row i becomes MINI_MAP i, so the Land_Name rows must stay in the enum's order.
        var rows = Design._Fileoverall_design._SheetLand_Name._propertyDetail;
        items = new MapShopItem[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            items[i] = new MapShopItem();
            items[i].ID = (MINI_MAP)i;
            items[i].Name = rows[i].English;
            items[i].GemCost = rows[i].price;
        }
    }

    /// <summary>Gem price of a map; Land_Name rows follow MINI_MAP order.</summary>
    public static int GetDesignMapMoney(MINI_MAP map)
    {
        var rows = Design._Fileoverall_design._SheetLand_Name._propertyDetail;
        // A map past the end of the sheet gets a price of 0 rather than throwing.
        return (int)map < rows.Length ? rows[(int)map].price : 0;
    }

    public static string GetDesignMapName(MINI_MAP map)
    {
        var rows = Design._Fileoverall_design._SheetLand_Name._propertyDetail;
        // The English column is the one shown; a map past the end of the sheet gets an empty name.
        return (int)map < rows.Length ? rows[(int)map].English : string.Empty;
    }

    /// <summary>The gem packs sold for real money: iap rows whose store id is a gem pack SHOP_ITEM_ID.</summary>
    public static void GetDesignAllIAP(out InAppPurchaseShopItem[] items)
    {
        List<InAppPurchaseShopItem> result = new List<InAppPurchaseShopItem>();
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            // The store id is parsed as a SHOP_ITEM_ID name, case ignored, and the row is kept
            // only when it falls between the two gem pack values, both included.
            SHOP_ITEM_ID id = GetShopItemID(rows[i].id_store);
            if (id < SHOP_ITEM_ID.POUCH_OF_GEMS || id > SHOP_ITEM_ID.MEGA_CHEST_OF_GEMS) continue;
            InAppPurchaseShopItem item = new InAppPurchaseShopItem();
            item.ShopItemID = id;
            item.Name = rows[i].name;
            item.Value = rows[i].value;
            item.Price = rows[i].price;
            item.IDInStore = rows[i].id_store;
            result.Add(item);
        }
        items = result.ToArray();
    }

    /// <summary>Gems given by a store purchase, by its product id; 0 when unknown.</summary>
    public static int GetDesignGemByIapID(string iapID)
    {
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            // Compared case-insensitively, and the first matching row's value is the gem count.
            if (string.Equals(rows[i].id_store, iapID, StringComparison.OrdinalIgnoreCase)) return rows[i].value;
        }
        return 0;
    }

    public static void GetDesignAllShopXpItems(out TomeBookShopItem[] items)
    {
        items = GetTomeItems(SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1, SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_5);
    }

    public static void GetDesignAllShopTrophyItems(out TomeBookShopItem[] items)
    {
        items = GetTomeItems(SHOP_ITEM_ID.TOME_OF_GLORY_1, SHOP_ITEM_ID.TOME_OF_GLORY_5);
    }

    /// <summary>
    /// Rows are kept in sheet order when their store id parses into the inclusive range, and prices
    /// are rounded to whole numbers.
    /// </summary>
    private static TomeBookShopItem[] GetTomeItems(SHOP_ITEM_ID first, SHOP_ITEM_ID last)
    {
        List<TomeBookShopItem> result = new List<TomeBookShopItem>();
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            SHOP_ITEM_ID id = GetShopItemID(rows[i].id_store);
            if (id < first || id > last) continue;
            TomeBookShopItem item = new TomeBookShopItem();
            item.ShopItemID = id;
            item.Name = rows[i].name;
            item.Price = Mathf.RoundToInt(rows[i].price);
            result.Add(item);
        }
        return result.ToArray();
    }

    public static void GetDesignAllShopTreasureBookItems(out TreasureTomeBookShopItem[] items)
    {
        List<TreasureTomeBookShopItem> result = new List<TreasureTomeBookShopItem>();
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            // Exact matches only; the row's value is shown as a multiplier text, so 3 becomes
            // "x3".
            bool isXp = rows[i].id_store == IAP_TREASURE_XP;
            if (!isXp && rows[i].id_store != IAP_TREASURE_TROPHY) continue;
            TreasureTomeBookShopItem item = new TreasureTomeBookShopItem();
            item.Name = rows[i].name;
            item.Price = Mathf.RoundToInt(rows[i].price);
            item.Value = "x" + rows[i].value;
            item.IsXp = isXp;
            result.Add(item);
        }
        items = result.ToArray();
    }

    /// <summary>A golden skin for every card, at the golden_avatar row's price.</summary>
    public static void GetDesignAllShopAvatarSkinItem(out AvatarShopItem[] items)
    {
        // The last golden_avatar row's price wins when there are several, and 0 stands when there
        // is none.
        int price = 0;
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            if (rows[i].id_store == IAP_GOLDEN_AVATAR) price = Mathf.RoundToInt(rows[i].price);
        }
        CharacterSoldierKind[] cards = ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS;
        items = new AvatarShopItem[cards.Length];
        for (int i = 0; i < cards.Length; i++)
        {
            items[i] = new AvatarShopItem();
            items[i].Kind = new CharacterSoldierKind(cards[i].SoldierRace, cards[i].SoldierClass, SOLDIER_SKIN_TYPE.GOLDEN);
            // Builds each card's full design data just to read its name id, so the race files must
            // be loaded as well as the iap file.
            items[i].Name = GetDesignLanguageSoldierName(GetDesignSoldierData(cards[i].SoldierRace, cards[i].SoldierClass).SoldierNameTxtID);
            items[i].Price = price;
        }
    }

    /// <summary>The sticker sets for sale: iap rows "sticker_&lt;STICKER_SET&gt;".</summary>
    public static void GetDesignAllShopStickerItems(out StickerShopItem[] items)
    {
        List<StickerShopItem> result = new List<StickerShopItem>();
        var rows = Design._Fileiap_design._Sheetiap._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            STICKER_SET set;
            // The prefix is matched with case, then the rest is parsed as a STICKER_SET name with
            // case ignored; rows failing either test are skipped.
            if (!rows[i].id_store.StartsWith(IAP_STICKER_PREFIX)) continue;
            if (!Enum.TryParse(rows[i].id_store.Substring(IAP_STICKER_PREFIX.Length), true, out set)) continue;
            StickerShopItem item = new StickerShopItem();
            item.StickerSetID = set;
            item.Name = rows[i].name;
            item.Price = Mathf.RoundToInt(rows[i].price);
            result.Add(item);
        }
        items = result.ToArray();
    }

    /// <summary>Cumulative chances (1..100) of the 5 XP tome levels in a treasure, in XP_TOME_BOOK order.</summary>
    public static void GetDesignShopXpTreasureBookItems(out int[] rates)
    {
        // Same as the trophy version below: the chance cells are copied as they stand, one slot
        // per tome level.
        rates = GetTreasureRates(SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1);
    }

    public static void GetDesignShopTrophyTreasureBookItems(out int[] rates)
    {
        rates = GetTreasureRates(SHOP_ITEM_ID.TOME_OF_GLORY_1);
    }

    private static int[] GetTreasureRates(SHOP_ITEM_ID first)
    {
        int[] rates = new int[MAX_TOME_LEVEL];
        var rows = Design._Fileiap_design._Sheettreasure_tome_chance._propertyDetail;
        for (int i = 0; i < rows.Length; i++)
        {
            // The item's distance from the first tome id picks its slot, so the first tome lands
            // in slot 0. Items that do not parse, or that fall outside the five slots, are
            // ignored, and slots no row fills stay 0.
            int index = GetShopItemID(rows[i].item) - first;
            if (index >= 0 && index < MAX_TOME_LEVEL) rates[index] = rows[i].chance;
        }
        return rates;
    }

    private static SHOP_ITEM_ID GetShopItemID(string key)
    {
        // Parsed with case ignored; any key that is not a SHOP_ITEM_ID gives NONE, which the
        // callers' range checks then reject.
        SHOP_ITEM_ID id;
        return Enum.TryParse(key, true, out id) ? id : SHOP_ITEM_ID.NONE;
    }
    #endregion

    #region ROWS AND KEYS
    /// <summary>The row whose key column equals key; past either end of the table, the nearest end row.</summary>
    private static T Row<T>(T[] rows, Func<T, int> keyOf, int key)
    {
        // A linear search in which the first row with the key wins, so a repeated key hides its
        // later rows.
        for (int i = 0; i < rows.Length; i++)
        {
            if (keyOf(rows[i]) == key) return rows[i];
        }
        // A missing key clamps: with keys 1..15, key 20 gives row 15 and key 0 gives row 1. A key
        // in a gap of the table, such as 3 with keys 1, 2 and 4, gets the last row, and an empty
        // table throws on rows[0].
        return key < keyOf(rows[0]) ? rows[0] : rows[rows.Length - 1];
    }

    /// <summary>A unit key: a SOLDIER_CLASS name, case, '_' and spaces ignored ("BOMBBAT" = BOMB_BAT).</summary>
    private static bool ParseKind(string key, out CharacterSoldierKind kind)
    {
        kind = new CharacterSoldierKind(SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
        // Underscores and spaces are removed on both sides, and the compare ignores case, so "Bomb
        // Bat", "bomb_bat" and "BOMBBAT" all give BOMB_BAT.
        string wanted = key.Replace("_", string.Empty).Replace(" ", string.Empty);
        if (wanted.Length == 0) return false;
        foreach (SOLDIER_CLASS c in Enum.GetValues(typeof(SOLDIER_CLASS)))
        {
            if (string.Equals(c.ToString().Replace("_", string.Empty), wanted, StringComparison.OrdinalIgnoreCase))
            {
                kind = new CharacterSoldierKind(GetRaceOfClass(c), c);
                // The key "none" matches NONE but still answers false; a match takes its race from
                // GetRaceOfClass.
                return c != SOLDIER_CLASS.NONE;
            }
        }
        return false;
    }

    private static void AddKinds(List<CharacterSoldierKind> list, params string[] keys)
    {
        for (int i = 0; i < keys.Length; i++)
        {
            CharacterSoldierKind kind;
            // Keys that do not parse are skipped, and a class already in the list is not added
            // again, so the first listing of a class keeps its place.
            if (ParseKind(keys[i], out kind) && !list.Exists(k => k.SoldierClass == kind.SoldierClass)) list.Add(kind);
        }
    }
    #endregion
}
