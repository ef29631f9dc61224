/*
 * Turns game events into saved achievement progress and lets the player claim and advance levels.
 * Each Report method maps a battle, gem or unit event to an ACHIEVEMENT_EVENT with the player's
 * own unit kind, the hit unit's kind and an amount. AddProgress scans RULES and updates the
 * AchievementData entry whose id matches each matching rule. GetAchievement merges that saved
 * level and count with the design sheet's target, and IsLevelReached gates both
 * ClaimBonusAchievement and UpdateAchievement. Progress changes only the in-memory list; within
 * this class only UpdateAchievement calls PlayerData.SaveAchievements.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the player's achievement progress (PlayerData.PlayerDataFile.PlayerAchievement) against
/// the design sheet's three levels. Battles, purchases and unlocks report events; each rule below
/// turns an event into progress for one achievement. A finished level is claimed once: levels 1
/// and 2 pay their gems (ClaimBonusAchievement), level 3 opens a treasure (TreasureBonusManager),
/// and UpdateAchievement then moves to the next level.
/// </summary>
public class AchievementManagerController : PineGameObject
{
    /// <summary>
    /// Set by CreateSingleton in Awake, so any read before this component's Awake sees null.
    /// </summary>
    public static AchievementManagerController Instance;

    /// <summary>
    /// Stars are the levels passed: 0 to MAX_STAR_LEVEL.
    /// </summary>
    public static readonly int MAX_STAR_LEVEL = 3;

    #region RULES
    private enum ACHIEVEMENT_EVENT
    {
        WIN_BATTLE,
        COMPLETE_BATTLE,
        WIN_WALL_INTACT,        // won with the home wall still standing
        WIN_STRONGER_ENEMY,     // won against a higher-level player
        WIN_RACE_DECK,          // won with a card of the race in the deck
        WIN_FULL_RACE_DECK,     // won with every card of the deck of the race
        KILL_UNIT,
        KILL_WALL,
        KILL_CASTLE,
        DAMAGE_BUILDING,        // progress by damage dealt to walls and castles
        SHOW_SKILL,
        NEW_UNIT,
        EARN_GEM,               // progress by gems received
        SPEND_GEM,              // progress by gems spent
        GEM_TOTAL,              // progress is the highest gem total reached
        PLAYER_LEVEL            // progress is the highest player level reached
    }

    /// <summary>
    /// Race and Classes filter the player's own unit, TargetRace and Targets the enemy unit hit
    /// (NONE / null: any).
    /// </summary>
    private class AchievementRule
    {
        public int AchievementID;
        public ACHIEVEMENT_EVENT Event;
        public SOLDIER_RACE Race;
        public SOLDIER_CLASS[] Classes;
        public SOLDIER_CLASS[] Targets;
        public SOLDIER_RACE TargetRace;
    }

    /// <summary>
    /// Used in two ways: as the own-unit filter for I_BELIEVE_I_CAN_FLY and as the victim filter
    /// for SECURE_THE_SKY. Editing it changes both achievements.
    /// </summary>
    private static readonly SOLDIER_CLASS[] AIR_CLASSES = { SOLDIER_CLASS.ANGEL, SOLDIER_CLASS.BALLOON, SOLDIER_CLASS.BOMB_BAT, SOLDIER_CLASS.DRAGON, SOLDIER_CLASS.WINGS_RIDER, SOLDIER_CLASS.BOMB_SHIP };
    private static readonly SOLDIER_CLASS[] RANGED_CLASSES = { SOLDIER_CLASS.GUNNER, SOLDIER_CLASS.FLETCHER, SOLDIER_CLASS.HUNTRESS, SOLDIER_CLASS.SPEARMAN, SOLDIER_CLASS.CENTAURUS };
    private static readonly SOLDIER_CLASS[] MELEE_CLASSES = { SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.CAVALRY, SOLDIER_CLASS.LANCER, SOLDIER_CLASS.GLADIATOR, SOLDIER_CLASS.BEAST, SOLDIER_CLASS.AXE, SOLDIER_CLASS.HORDE, SOLDIER_CLASS.RIDER, SOLDIER_CLASS.SKELETON };
    /// <summary>
    /// Used only as a Targets list (LITTLE_CREATURES), so the minion must be the unit killed, not
    /// the killer.
    /// </summary>
    private static readonly SOLDIER_CLASS[] MINION_CLASSES = { SOLDIER_CLASS.TREANT_MINION, SOLDIER_CLASS.NECROMANCER_MINION, SOLDIER_CLASS.BOMB_SHIP_MINION };

    /// <summary>
    /// One event can feed several rules, and each matching rule receives the full amount. The
    /// WIN_RACE_DECK and WIN_FULL_RACE_DECK entries are never reached through the filtered
    /// AddProgress. ReportCompleteBattle walks RULES for them itself and checks each rule's Race
    /// against every card.
    /// </summary>
    private static readonly AchievementRule[] RULES = {
        Rule(ACHIEVEMENT.EXPERIENCED_WARLORD, ACHIEVEMENT_EVENT.WIN_BATTLE),
        Rule(ACHIEVEMENT.HEAD_HUNTER, ACHIEVEMENT_EVENT.KILL_UNIT),
        Rule(ACHIEVEMENT.BULLSEYES, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.GUNNER)),
        Rule(ACHIEVEMENT.CHARGE, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.CAVALRY)),
        Rule(ACHIEVEMENT.KEEP_DISTANCE, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, RANGED_CLASSES),
        Rule(ACHIEVEMENT.SWORD_IS_WORD, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.SWORDMAN)),
        Rule(ACHIEVEMENT.CLOSE_DISTANCE, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, MELEE_CLASSES),
        Rule(ACHIEVEMENT.GREAT_LORD, ACHIEVEMENT_EVENT.PLAYER_LEVEL),
        Rule(ACHIEVEMENT.THE_WEALTHY, ACHIEVEMENT_EVENT.GEM_TOTAL),
        Rule(ACHIEVEMENT.DECISIVE_VICTORY, ACHIEVEMENT_EVENT.WIN_WALL_INTACT),
        Rule(ACHIEVEMENT.UNSTOPPABLE, ACHIEVEMENT_EVENT.KILL_CASTLE),
        Rule(ACHIEVEMENT.MISSION_POSSIBLE, ACHIEVEMENT_EVENT.WIN_STRONGER_ENEMY),
        Rule(ACHIEVEMENT.GOOD_MORE_NICE, ACHIEVEMENT_EVENT.SPEND_GEM),
        Rule(ACHIEVEMENT.FOR_THE_HORDE, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.HORDE)),
        Rule(ACHIEVEMENT.CALL_OF_DUTY, ACHIEVEMENT_EVENT.COMPLETE_BATTLE),
        Rule(ACHIEVEMENT.UNDER_THE_MOON, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, null, SOLDIER_RACE.UNDEAD),
        Rule(ACHIEVEMENT.SKELETAL_REIGN, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.SKELETON)),
        Rule(ACHIEVEMENT.AM_I_ROOT, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.TREANT, SOLDIER_CLASS.TREANT_MINION)),
        Rule(ACHIEVEMENT.SECURE_THE_SKY, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, AIR_CLASSES),
        Rule(ACHIEVEMENT.THE_RAID_I, ACHIEVEMENT_EVENT.WIN_RACE_DECK, SOLDIER_RACE.ORC),
        Rule(ACHIEVEMENT.THE_RAID_II, ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK, SOLDIER_RACE.ORC),
        Rule(ACHIEVEMENT.THE_ALLIANCE_I, ACHIEVEMENT_EVENT.WIN_RACE_DECK, SOLDIER_RACE.HUMAN),
        Rule(ACHIEVEMENT.THE_ALLIANCE_II, ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK, SOLDIER_RACE.HUMAN),
        Rule(ACHIEVEMENT.NATURE_ARMY_I, ACHIEVEMENT_EVENT.WIN_RACE_DECK, SOLDIER_RACE.ELF),
        Rule(ACHIEVEMENT.NATURE_ARMY_II, ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK, SOLDIER_RACE.ELF),
        Rule(ACHIEVEMENT.UNDER_WORLD_I, ACHIEVEMENT_EVENT.WIN_RACE_DECK, SOLDIER_RACE.UNDEAD),
        Rule(ACHIEVEMENT.UNDER_WORLD_II, ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK, SOLDIER_RACE.UNDEAD),
        Rule(ACHIEVEMENT.GIANT_SLAYER, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, Classes(SOLDIER_CLASS.GIANT)),
        Rule(ACHIEVEMENT.DRAGON_HUNTER, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, Classes(SOLDIER_CLASS.DRAGON)),
        Rule(ACHIEVEMENT.SKILL_IS_NOT_LUCK, ACHIEVEMENT_EVENT.SHOW_SKILL),
        Rule(ACHIEVEMENT.BREAK_THROUGH_THE_WALL, ACHIEVEMENT_EVENT.KILL_WALL),
        Rule(ACHIEVEMENT.THE_PUSHER, ACHIEVEMENT_EVENT.DAMAGE_BUILDING),
        Rule(ACHIEVEMENT.WINGED_HUSSAR, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.WINGS_RIDER)),
        Rule(ACHIEVEMENT.HUG_THE_TOWER, ACHIEVEMENT_EVENT.DAMAGE_BUILDING, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.GIANT)),
        Rule(ACHIEVEMENT.BATTLE_HUNGER, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.AXE)),
        Rule(ACHIEVEMENT.SHARP_LANCE, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.LANCER)),
        Rule(ACHIEVEMENT.BONANZA, ACHIEVEMENT_EVENT.EARN_GEM),
        Rule(ACHIEVEMENT.CHERRY_BLOSSOM, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, null, SOLDIER_RACE.ELF),
        Rule(ACHIEVEMENT.SURROUND_ENEMY, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.CENTAURUS)),
        Rule(ACHIEVEMENT.GHOST_RIDER, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.RIDER)),
        Rule(ACHIEVEMENT.SALEM_WITCH, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.SHAMAN)),
        Rule(ACHIEVEMENT.IMMUNE, ACHIEVEMENT_EVENT.SHOW_SKILL, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.PRIEST)),
        Rule(ACHIEVEMENT.LITTLE_CREATURES, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, null, MINION_CLASSES),
        Rule(ACHIEVEMENT.I_BELIEVE_I_CAN_FLY, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, AIR_CLASSES),
        Rule(ACHIEVEMENT.RAIN_OF_ARROW, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.FLETCHER)),
        Rule(ACHIEVEMENT.FREEDOM_OF_BUSH, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.HUNTRESS)),
        Rule(ACHIEVEMENT.NECRONOMICON, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.NECROMANCER, SOLDIER_CLASS.NECROMANCER_MINION)),
        Rule(ACHIEVEMENT.AIR_SUPPORT, ACHIEVEMENT_EVENT.DAMAGE_BUILDING, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.BALLOON)),
        Rule(ACHIEVEMENT.FERVOR, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.GLADIATOR)),
        Rule(ACHIEVEMENT.NATURE_CALL, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.DRUID)),
        Rule(ACHIEVEMENT.THE_LAST_GUARDIANS, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.ANGEL)),
        Rule(ACHIEVEMENT.WAR_RUNNER, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.BEAST)),
        Rule(ACHIEVEMENT.BUILDING_AND_THE_BEAST, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.GROVE)),
        Rule(ACHIEVEMENT.BOOM_SHIP, ACHIEVEMENT_EVENT.KILL_UNIT, SOLDIER_RACE.NONE, Classes(SOLDIER_CLASS.BOMB_SHIP, SOLDIER_CLASS.BOMB_SHIP_MINION)),
        Rule(ACHIEVEMENT.PRECIOUS_TREASURE, ACHIEVEMENT_EVENT.NEW_UNIT),
    };

    /// <summary>
    /// Every optional argument defaults to "no filter", so Rule(id, evt) alone matches any unit.
    /// </summary>
    private static AchievementRule Rule(int id, ACHIEVEMENT_EVENT evt, SOLDIER_RACE race = SOLDIER_RACE.NONE, SOLDIER_CLASS[] classes = null, SOLDIER_CLASS[] targets = null, SOLDIER_RACE targetRace = SOLDIER_RACE.NONE)
    {
        return new AchievementRule { AchievementID = id, Event = evt, Race = race, Classes = classes, Targets = targets, TargetRace = targetRace };
    }

    /// <summary>
    /// Returns the array that params builds for the call, so Classes(SOLDIER_CLASS.GUNNER) is a new
    /// one-element list.
    /// </summary>
    private static SOLDIER_CLASS[] Classes(params SOLDIER_CLASS[] classes)
    {
        return classes;
    }
    #endregion

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<AchievementManagerController>(ref Instance, true);
    }

    /// <summary>
    /// The saved progress list of the loaded profile (empty before a profile is loaded).
    /// </summary>
    public List<AchievementData> PlayerAchievements
    {
        get
        {
            // Without a loaded profile, each read returns a new empty list. FindData then gives
            // null, so reports, claims and level-ups do nothing, and nothing added to that list is
            // kept.
            if (PlayerData.Instance == null || PlayerData.Instance.PlayerDataFile == null || PlayerData.Instance.PlayerDataFile.PlayerAchievement == null)
            {
                return new List<AchievementData>();
            }
            return PlayerData.Instance.PlayerDataFile.PlayerAchievement;
        }
    }

    #region ACHIEVEMENT STATE
    /// <summary>
    /// The achievement at its current level: that level's target and gems (the last level's once
    /// all three are passed), with the saved progress.
    /// </summary>
    public Achievement GetAchievement(int achievementID)
    {
        // With no saved entry, the result keeps its defaults: star level 0, count 0 and no reward
        // taken.
        Achievement achievement = new Achievement();
        achievement.AchievementID = achievementID;
        AchievementData data = FindData(achievementID);
        if (data != null)
        {
            achievement.StarLevel = data.CurrentLevel;
            achievement.ProcessCount = data.CurrentProcessCount;
            achievement.GotReward = data.GotReward;
        }

        // The design sheet is read at level index 0 to 2. Once all three levels are passed
        // (StarLevel 3), min(3, 2) = 2 keeps showing the last level's name, target and gems.
        int designLevel = Mathf.Min(achievement.StarLevel, MAX_STAR_LEVEL - 1);
        DesignHelper.GetDesignAchievementLevel(achievementID, designLevel, ref achievement.AchievementName, ref achievement.Description, ref achievement.MaxRequireProcess, ref achievement.GemeReward);
        return achievement;
    }

    /// <summary>
    /// Count of achievements whose current level is reached and not yet claimed.
    /// </summary>
    public int GetTotalCanGetRewardAchievement()
    {
        int total = 0;
        List<AchievementData> achievements = PlayerAchievements;
        // Each step calls GetAchievement, which searches the list again through FindData and reads
        // the design sheet for that entry.
        for (int i = 0; i < achievements.Count; i++)
        {
            if (IsLevelReached(GetAchievement(achievements[i].AchievementID)))
            {
                total++;
            }
        }
        return total;
    }

    /// <summary>
    /// Pays the gems of the reached level once; GotReward marks the level as paid until
    /// UpdateAchievement moves on.
    /// </summary>
    public void ClaimBonusAchievement(int achievementID)
    {
        AchievementData data = FindData(achievementID);
        Achievement achievement = GetAchievement(achievementID);
        // IsLevelReached needs StarLevel below 3, so a finished achievement never pays here.
        // GotReward stops a second payment for the same level.
        if (data != null && !data.GotReward && IsLevelReached(achievement))
        {
            // The flag is set before PlayerData pays, and nothing in this method saves it.
            data.GotReward = true;
            PlayerData.Instance.ClaimBonusAchievement(achievement);
        }
    }

    /// <summary>
    /// Moves a reached achievement to its next level; after the last level it stays complete with
    /// GotReward set.
    /// </summary>
    public void UpdateAchievement(int achievementID)
    {
        AchievementData data = FindData(achievementID);
        if (data != null && IsLevelReached(GetAchievement(achievementID)))
        {
            // CurrentProcessCount is not reset, so the next level is measured against the same
            // running total. For example, a count of 12 that passed a target of 10 needs 38 more
            // to reach a target of 50.
            data.CurrentLevel++;
            // Clears the paid flag for the new level while levels remain. Going from level 2 to 3
            // sets it true, and IsLevelReached then stays false for good.
            data.GotReward = (data.CurrentLevel >= MAX_STAR_LEVEL);
            PlayerData.Instance.SaveAchievements();
        }
    }
    #endregion

    #region REPORTS
    public void ReportUnitAttackSuccessful(CharacterSoldierKind fromKind, CharacterSoldierKind toKind, bool isWall, bool isCastle, int damage, int enemyLevel)
    {
        // Only hits on a wall or castle count, with the damage dealt as the amount. The own unit's
        // class picks out HUG_THE_TOWER (giant) and AIR_SUPPORT (balloon) alongside THE_PUSHER.
        if (isWall || isCastle)
        {
            AddProgress(ACHIEVEMENT_EVENT.DAMAGE_BUILDING, fromKind, toKind, damage);
        }
    }

    public void ReportUnitKillEnemy(CharacterSoldierKind fromKind, CharacterSoldierKind toKind, bool isWall, bool isCastle)
    {
        // Castle is tested first, so a hit flagged as both wall and castle counts as a castle
        // kill.
        ACHIEVEMENT_EVENT evt = isCastle ? ACHIEVEMENT_EVENT.KILL_CASTLE : (isWall ? ACHIEVEMENT_EVENT.KILL_WALL : ACHIEVEMENT_EVENT.KILL_UNIT);
        AddProgress(evt, fromKind, toKind, 1);
    }

    public void ReportUnitShowSkill(CharacterSoldierKind kind)
    {
        // A default kind stands for "no target"; the SHOW_SKILL rules filter only by the unit
        // using the skill, for example IMMUNE needs a priest.
        AddProgress(ACHIEVEMENT_EVENT.SHOW_SKILL, kind, new CharacterSoldierKind(), 1);
    }

    public void ReportCompleteBattle(int homeLevel, int enemyLevel, bool isVictory, bool isWallAlive, CharacterSoldierKind[] soldierKinds)
    {
        CharacterSoldierKind none = new CharacterSoldierKind();
        // Played battles and the player level count on losses too, because the early return below
        // skips only the win rules.
        AddProgress(ACHIEVEMENT_EVENT.COMPLETE_BATTLE, none, none, 1);
        AddProgress(ACHIEVEMENT_EVENT.PLAYER_LEVEL, none, none, homeLevel);
        if (!isVictory)
        {
            return;
        }

        AddProgress(ACHIEVEMENT_EVENT.WIN_BATTLE, none, none, 1);
        if (isWallAlive)
        {
            AddProgress(ACHIEVEMENT_EVENT.WIN_WALL_INTACT, none, none, 1);
        }
        // The enemy must be strictly higher; an equal level does not count.
        if (enemyLevel > homeLevel)
        {
            AddProgress(ACHIEVEMENT_EVENT.WIN_STRONGER_ENEMY, none, none, 1);
        }

        // Deck rules are matched per race: a card of the race wins WIN_RACE_DECK, a whole deck of
        // that race also wins WIN_FULL_RACE_DECK.
        for (int i = 0; i < RULES.Length; i++)
        {
            AchievementRule rule = RULES[i];
            if (rule.Event != ACHIEVEMENT_EVENT.WIN_RACE_DECK && rule.Event != ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK)
            {
                continue;
            }
            int raceCount = 0;
            // Counts the deck's cards of this rule's race; the deck is recounted for each of the
            // eight deck rules.
            for (int k = 0; k < soldierKinds.Length; k++)
            {
                if (soldierKinds[k].SoldierRace == rule.Race)
                {
                    raceCount++;
                }
            }
            // An empty deck gives 0 == 0, so every WIN_FULL_RACE_DECK rule counts it as full. With
            // 3 orc cards in 8, only THE_RAID_I gains 1; with 8 orc cards in 8, both THE_RAID_I
            // and THE_RAID_II do.
            bool isFullDeck = (raceCount == soldierKinds.Length);
            if ((rule.Event == ACHIEVEMENT_EVENT.WIN_RACE_DECK && raceCount > 0) || (rule.Event == ACHIEVEMENT_EVENT.WIN_FULL_RACE_DECK && isFullDeck))
            {
                // Calls the rule overload directly, which skips the per-kind filter; the race test
                // above replaces it.
                AddProgress(rule, 1);
            }
        }
    }

    public void ReportRecieveNewUnit(CharacterSoldierKind kind)
    {
        // PRECIOUS_TREASURE has no filters, so every new unit adds 1 whatever its kind.
        AddProgress(ACHIEVEMENT_EVENT.NEW_UNIT, kind, new CharacterSoldierKind(), 1);
    }

    /// <summary>
    /// Called for every gem change (negative when spending) with the new total.
    /// </summary>
    public void ReportIncreaseGem(int number, int totalGems)
    {
        CharacterSoldierKind none = new CharacterSoldierKind();
        // Only a gain counts toward EARN_GEM. For example, +50 with a new total of 300 adds 50 to
        // BONANZA.
        if (number > 0)
        {
            AddProgress(ACHIEVEMENT_EVENT.EARN_GEM, none, none, number);
        }
        // Runs on every call, spends included, but since GEM_TOTAL keeps the highest value, a
        // falling total never lowers THE_WEALTHY.
        AddProgress(ACHIEVEMENT_EVENT.GEM_TOTAL, none, none, totalGems);
    }

    /// <summary>
    /// number is the (negative) gem change.
    /// </summary>
    public void ReportSpendGem(int number)
    {
        CharacterSoldierKind none = new CharacterSoldierKind();
        // The sign is dropped, so a change of -30 adds 30 to GOOD_MORE_NICE; a positive number
        // would add too.
        AddProgress(ACHIEVEMENT_EVENT.SPEND_GEM, none, none, Mathf.Abs(number));
    }
    #endregion

    #region HELPER
    private AchievementData FindData(int achievementID)
    {
        // List.Find returns the first entry with this id, or null, so only the first of any
        // duplicate entries ever changes.
        return PlayerAchievements.Find((AchievementData data) => (data.AchievementID == achievementID));
    }

    private bool IsLevelReached(Achievement achievement)
    {
        // A level counts as reached only if the achievement is unfinished, the design target is
        // positive and the count meets it. For example, a target of 10 with a count of 10 is
        // reached, while a target of 0 never is.
        return achievement.StarLevel < MAX_STAR_LEVEL && achievement.MaxRequireProcess > 0 && achievement.ProcessCount >= achievement.MaxRequireProcess;
    }

    /// <summary>
    /// The own unit must match the rule's race and classes, the hit unit its targets.
    /// </summary>
    private void AddProgress(ACHIEVEMENT_EVENT evt, CharacterSoldierKind ownKind, CharacterSoldierKind targetKind, int amount)
    {
        for (int i = 0; i < RULES.Length; i++)
        {
            AchievementRule rule = RULES[i];
            // Each filter is skipped when it is NONE or null. For example, a swordman killing an
            // undead unit matches HEAD_HUNTER, SWORD_IS_WORD, CLOSE_DISTANCE and UNDER_THE_MOON,
            // and each gains 1.
            if (rule.Event == evt
                && (rule.Race == SOLDIER_RACE.NONE || rule.Race == ownKind.SoldierRace)
                && (rule.Classes == null || System.Array.IndexOf(rule.Classes, ownKind.SoldierClass) >= 0)
                && (rule.Targets == null || System.Array.IndexOf(rule.Targets, targetKind.SoldierClass) >= 0)
                && (rule.TargetRace == SOLDIER_RACE.NONE || rule.TargetRace == targetKind.SoldierRace))
            {
                AddProgress(rule, amount);
            }
        }
    }

    /// <summary>
    /// Totals and levels keep their highest value; other events add up. Replays never count.
    /// </summary>
    private void AddProgress(AchievementRule rule, int amount)
    {
        AchievementData data = FindData(rule.AchievementID);
        // Nothing is counted while the game mode is REPLAY, or for an achievement the profile has
        // no entry for.
        if (data == null || GAME_SETTING.GAME_MODE == GAME_MODE.REPLAY)
        {
            return;
        }
        if (rule.Event == ACHIEVEMENT_EVENT.GEM_TOTAL || rule.Event == ACHIEVEMENT_EVENT.PLAYER_LEVEL)
        {
            // Keeps the highest value seen. A stored 7 with a reported level of 5 stays 7, so a
            // report can only raise the count.
            data.CurrentProcessCount = Mathf.Max(data.CurrentProcessCount, amount);
        }
        else
        {
            // The count has no cap and may pass the target; the surplus carries into the next
            // level because UpdateAchievement does not reset it.
            data.CurrentProcessCount += amount;
        }
    }
    #endregion
}
