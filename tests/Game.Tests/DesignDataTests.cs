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
/// table's row count, and the lookups the game rests on return the rows it expects.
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

    [Fact]
    public void UnitsPillarsAndPlayerLevelsComeFromTheirRows()
    {
        Ser_Soldier[] swordman = Enumerable.Range(1, 3).Select(level => DesignHelper.GetDesignSoldierData(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN, level)).ToArray();
        Assert.Equal(new[] { 180, 198, 218 }, swordman.Select(s => s.Hp));
        Assert.Equal(new[] { 5, 5, 6 }, swordman.Select(s => s.Size));
        Assert.Equal(new[] { 3, 3, 3 }, swordman.Select(s => s.Cost));
        Assert.Equal(new[] { (int)SOLDIER_TYPE.GROUND }, swordman[0].Target_Types);
        Assert.Equal("Swordsman", DesignHelper.GetDesignLanguageSoldierName(swordman[0].SoldierNameTxtID));

        int maxStamina = DesignHelper.GetDesignOverall(1).MaxStamina;
        foreach (CharacterSoldierKind card in ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS)
        {
            Ser_Soldier l1 = DesignHelper.GetDesignSoldierData(card.SoldierRace, card.SoldierClass, 1);
            Ser_Soldier l3 = DesignHelper.GetDesignSoldierData(card.SoldierRace, card.SoldierClass, 3);
            Assert.True(l1.Hp > 0 && l1.Hp < l3.Hp && l3.Hp <= short.MaxValue, card.SoldierClass.ToString());
            Assert.True(l1.Cost >= 1 && l1.Cost <= maxStamina && l1.Size >= 1 && l1.Mass > 0 && l1.Target_Types.Length > 0, card.SoldierClass.ToString());
            Assert.NotEqual(l1.SoldierNameTxtID, DesignHelper.GetDesignLanguageSoldierName(l1.SoldierNameTxtID));
            Assert.NotEqual(l1.SoldierDescriptionTxtID, DesignHelper.GetSoldierDesc(l1.SoldierDescriptionTxtID));
        }
        Assert.Equal(8, DesignHelper.GetDesignSoldierData(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.SKELETON).Size);
        Assert.Equal("Bone Minion", DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierClassNecromancerMinion(1).SoldierNameTxtID));
        Assert.Equal(2, DesignHelper.GetDesignSoldierClassTreantMinion(1).Size);
        Assert.Equal(3, DesignHelper.GetDesignSoldierClassBombShipMinion(1).Size);
        Assert.Equal(400, DesignHelper.GetDesignWingsRiderFalldownHP(1));

        Ser_Pillar castle = DesignHelper.GetDesignPillarMain(2);
        Ser_Pillar wall = DesignHelper.GetDesignPillarWall(3);
        Assert.True(castle.IsMainPillar && !wall.IsMainPillar);
        Assert.Equal((3300, 3300, 66), (castle.MainBaseHP, castle.MaxHp, castle.AttackPower));
        Assert.Equal((2420, 36), (wall.TowerHP, wall.AttackPower));
        Assert.Equal((5, 45f), (DesignHelper.GetDesignOverall(1).CostToNextUpgrade, DesignHelper.GetDesignOverall(1).TimeToNextUpgrade));

        int[] nextLevelXp = Enumerable.Range(1, GAME_SETTING.MAX_PLAYER_LEVEL).Select(level => DesignHelper.GetDesignPlayerData(level).NextLevelExpPoint).ToArray();
        Assert.Equal(20, nextLevelXp[0]);
        Assert.True(nextLevelXp.Zip(nextLevelXp.Skip(1), (a, b) => a < b).All(up => up));
        Assert.Equal(new[] { SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.GUNNER, SOLDIER_CLASS.GIANT, SOLDIER_CLASS.CAVALRY, SOLDIER_CLASS.HUNTRESS, SOLDIER_CLASS.AXE },
            DesignHelper.GetDesignUnlockNewCharacterByLevel(1).Select(kind => kind.SoldierClass));
        Assert.Equal(ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length, DesignHelper.GetDesignAllUnlockCharacterByLevel(15).Length);
        Assert.Equal(Enumerable.Range(0, 55), DesignHelper.GetDesignAllAchievementData().Select(a => a.AchievementID));
    }

    [Fact]
    public void AILevelsPoolsAndTextsAreThere()
    {
        for (int aiLevel = 1; aiLevel <= 5; aiLevel++)
        {
            float minReaction = 0, maxReaction = 0, minUpgrade = 0, maxUpgrade = 0;
            DesignHelper.GetDesignAIReactionSlowLimits(ref minReaction, ref maxReaction, ref minUpgrade, ref maxUpgrade, aiLevel);
            Assert.True(minReaction > 0 && minReaction <= maxReaction && minUpgrade <= maxUpgrade);
        }
        for (int level = 1; level <= GAME_SETTING.MAX_PLAYER_LEVEL; level++)
        {
            Assert.True(DesignHelper.GetDesignAIData(level, DesignHelper.DESIGN_UNLOCK_LOW_RANK).Characters.Length >= 5);
            Assert.True(DesignHelper.GetDesignBonusCharacterByLevel(level).Count >= 5);
            CharacterSoldierKind[] team = new CharacterSoldierKind[5];
            DesignHelper.GetDesignReadyTeam(ref team, level);
            Assert.All(team, kind => Assert.Contains(kind, ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS));
            // Every deck the bot can take holds a HIGH_ATTACK unit (its rush phase picks one): a
            // ready team, or the pool deck, whose first card counters the player's first card.
            Assert.Contains(team, kind => IsHighAttack(kind));
            List<CharacterSoldierKind> pool = DesignHelper.GetDesignBonusCharacterByLevel(level);
            if (pool.Count == 5) Assert.Contains(pool, kind => IsHighAttack(kind));
            else Assert.All(ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS, card =>
                Assert.True(IsHighAttack(DesignHelper.GetDesignAICounterSoldier(card).First(counter => pool.Exists(kind => kind.SoldierClass == counter.SoldierClass))), card.SoldierClass.ToString()));
        }
        CharacterSoldierKind gunner = new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.GUNNER);
        Assert.Contains(new CharacterSoldierKind(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.CAVALRY), DesignHelper.GetDesignAICounterSoldier(gunner));
        Assert.Equal(new[] { AI_SOLDIER_BATTLE_TYPE.SUPPORT, AI_SOLDIER_BATTLE_TYPE.DEFEND, AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK }, DesignHelper.GetDesignAISoldierBattleType(SOLDIER_CLASS.GUNNER));
        Assert.NotEmpty(DesignHelper.GetDesignAIPositionTarget(gunner));

        LocalizationManager localization = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
        localization.Initialize(LANGUAGE.ENGLISH);
        foreach (FieldInfo key in typeof(LANGUAGE_TEXT_ID).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            Assert.False(string.IsNullOrEmpty(localization.GetLocalizationText((string)key.GetValue(null))), key.Name);
        }
        Assert.Equal("Human", localization.GetLocalizationText(LANGUAGE_TEXT_ID.HUMAN_RACE_ID));
        Assert.DoesNotContain(' ', DesignHelper.GetDesignRandomBotName());
    }

    [Fact]
    public void ShopListsComeFromTheIapAndMapSheets()
    {
        DesignHelper.GetDesignAllIAP(out InAppPurchaseShopItem[] gems);
        Assert.Equal(Enumerable.Range((int)SHOP_ITEM_ID.POUCH_OF_GEMS, 6), gems.Select(item => (int)item.ShopItemID));
        Assert.Equal(gems[2].Value, DesignHelper.GetDesignGemByIapID(gems[2].IDInStore));

        DesignHelper.GetDesignAllShopXpItems(out TomeBookShopItem[] xpBooks);
        DesignHelper.GetDesignAllShopTrophyItems(out TomeBookShopItem[] trophyBooks);
        Assert.Equal(Enumerable.Range((int)SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1, 5), xpBooks.Select(item => (int)item.ShopItemID));
        Assert.Equal(Enumerable.Range((int)SHOP_ITEM_ID.TOME_OF_GLORY_1, 5), trophyBooks.Select(item => (int)item.ShopItemID));
        Assert.True(xpBooks.All(item => item.Price > 0) && DesignHelper.GetXpTomeBookBonus((int)XP_TOME_BOOK.LEVEL_1) > 1f);

        DesignHelper.GetDesignAllShopTreasureBookItems(out TreasureTomeBookShopItem[] treasures);
        DesignHelper.GetDesignShopXpTreasureBookItems(out int[] rates);
        Assert.Equal(new[] { true, false }, treasures.Select(item => item.IsXp));
        Assert.Equal(rates.OrderBy(rate => rate), rates);
        Assert.Equal(5, rates.Distinct().Count());

        DesignHelper.GetDesignAllShopAvatarSkinItem(out AvatarShopItem[] avatars);
        DesignHelper.GetDesignAllShopStickerItems(out StickerShopItem[] stickers);
        Assert.Equal(ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Length, avatars.Count(item => item.Kind.SoldierSkinType == SOLDIER_SKIN_TYPE.GOLDEN && item.Price > 0));
        Assert.Equal(new[] { STICKER_SET.QUEEN, STICKER_SET.AXE, STICKER_SET.TREANT }, stickers.Select(item => item.StickerSetID));

        DesignHelper.GetAllDesignMiniMap(out MapShopItem[] maps);
        Assert.Equal(new[] { MINI_MAP.HOLLY, MINI_MAP.ICE, MINI_MAP.SMUG, MINI_MAP.VOLCANO }, maps.Select(map => map.ID));
        Assert.Equal(0, DesignHelper.GetDesignMapMoney(MINI_MAP.HOLLY));
        Assert.Equal(maps[3].GemCost, DesignHelper.GetDesignMapMoney(MINI_MAP.VOLCANO));
    }

    private static bool IsHighAttack(CharacterSoldierKind kind) => DesignHelper.GetDesignAISoldierBattleType(kind.SoldierClass).Contains(AI_SOLDIER_BATTLE_TYPE.HIGH_ATTACK);
}
