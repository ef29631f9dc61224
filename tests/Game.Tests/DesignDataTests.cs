using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

/// <summary>
/// The design-data asset built from Assets/Resources/DesignData/tables: every sheet loads with its
/// table's row count, and the bot's decks hold what its AI rests on.
/// </summary>
public class DesignDataTests : EngineTest
{
    public DesignDataTests()
    {
        new GameObject("GameDesignDataController").AddComponent<GameDesignDataController>();
        DesignHelper.LoadAIDesignData();
    }

    [Fact]
    public void EverySheetLoadsWithItsTableRowCount()
    {
        Dictionary<string, int> tableRows = Directory.GetFiles(Path.Combine(Engine.ResourcesRoot, "DesignData", "tables"), "*.csv")
            .ToDictionary(path => Path.GetFileNameWithoutExtension(path).Split('_', 2)[1],
                          path => File.ReadAllLines(path).Count(line => line.Length > 0) - 1);
        Assert.Equal(68, tableRows.Count);

        int sheets = 0;
        foreach (FieldInfo fileField in typeof(GameDesign).GetFields().Where(f => f.Name.StartsWith("_File")))
        {
            object file = fileField.GetValue(GameDesign.Instance);
            foreach (FieldInfo sheetField in file.GetType().GetFields().Where(f => f.Name.StartsWith("_Sheet")))
            {
                var sheet = (GameDesign.ClassSheet)sheetField.GetValue(file);
                string key = fileField.Name.Substring("_File".Length) + "_" + sheetField.Name.Substring("_Sheet".Length);
                Assert.True(tableRows[key] >= 1, key);
                Assert.Equal((key, tableRows[key]), (key, sheet.totalData));
                sheets++;
            }
        }
        Assert.Equal(68, sheets);
    }

    /// <summary>
    /// Every deck the bot can take holds a HIGH_ATTACK unit (its rush phase picks one): a ready
    /// team, or the pool deck, whose first card counters the player's first card.
    /// </summary>
    [Fact]
    public void EveryDeckTheBotCanTakeHoldsAHighAttackUnit()
    {
        for (int level = 1; level <= GAME_SETTING.MAX_PLAYER_LEVEL; level++)
        {
            CharacterSoldierKind[] team = new CharacterSoldierKind[5];
            DesignHelper.GetDesignReadyTeam(ref team, level);
            Assert.Contains(team, kind => IsHighAttack(kind));
            List<CharacterSoldierKind> pool = DesignHelper.GetDesignBonusCharacterByLevel(level);
            if (pool.Count == 5) Assert.Contains(pool, kind => IsHighAttack(kind));
            else Assert.All(ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS, card =>
                Assert.True(IsHighAttack(DesignHelper.GetDesignAICounterSoldier(card).First(counter => pool.Exists(kind => kind.SoldierClass == counter.SoldierClass))), card.SoldierClass.ToString()));
        }
    }

    private static bool IsHighAttack(CharacterSoldierKind kind) => DesignHelper.GetDesignAISoldierBattleType(kind.SoldierClass).Contains(AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK);
}
