using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the treasure of an achievement's last level, drawn by the achievement_treasure chances:
/// a knowledge tome book, or the golden avatar of the achievement's avatar_hero card. Without a
/// named card (or when it is golden already) the golden skin goes to a random unlocked card that
/// has none yet, and once every card is golden to the highest knowledge tome book. The reward is
/// saved in the player data; the caller shows it with the returned sprite.
/// </summary>
public class TreasureBonusManager : PineGameObject
{
    public static TreasureBonusManager Instance;

    #region CONST
    private static readonly string TREASURE_GOLDEN_AVATAR = "golden_avatar";
    #endregion

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<TreasureBonusManager>(ref Instance, true);
    }

    public void UnlockTreasureAchievement(int achievementID, ref Sprite unlockedSprite, ref string unlockedTitle, ref string unlockedDescription)
    {
        SavedPlayerData playerDataFile = PlayerData.Instance.PlayerDataFile;
        string treasure = DesignHelper.GetDesignRandomAchievementTreasure();
        SHOP_ITEM_ID tomeID = SHOP_ITEM_ID.NONE;
        bool isTome = treasure != null && treasure != TREASURE_GOLDEN_AVATAR && System.Enum.TryParse(treasure, true, out tomeID)
            && tomeID >= SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1 && tomeID <= SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_5;
        XP_TOME_BOOK tomeBook = isTome ? (XP_TOME_BOOK)(tomeID - SHOP_ITEM_ID.TOME_OF_KNOWLEDGE_1) : XP_TOME_BOOK.LEVEL_5;

        // The achievement's own card first; else unlocked cards without a golden skin yet, one picked at random.
        CharacterSoldierKind hero;
        List<CharacterSoldierKind> candidates = new List<CharacterSoldierKind>();
        if (!isTome && DesignHelper.GetDesignAchievementAvatarHero(achievementID, out hero) && !HasGoldenSkin(playerDataFile, hero)) candidates.Add(hero);
        if (!isTome && candidates.Count == 0) candidates = PlayerData.Instance.UnlockSoldierKinds.FindAll((CharacterSoldierKind kind) => !HasGoldenSkin(playerDataFile, kind));

        if (candidates.Count > 0)
        {
            CharacterSoldierKind chosen = candidates[Random.Range(0, candidates.Count)];
            CharacterSoldierKind goldenKind = new CharacterSoldierKind(chosen.SoldierRace, chosen.SoldierClass, SOLDIER_SKIN_TYPE.GOLDEN);
            playerDataFile.UnlockGoldenSkinTypes.Add(goldenKind);
            PlayerData.Instance.SavePlayerFileData();

            unlockedSprite = ResourceManager.Instance.GetSlotSprite(goldenKind.SoldierRace, goldenKind.SoldierClass, false, false, SOLDIER_SKIN_TYPE.GOLDEN);
            unlockedTitle = DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierData(goldenKind.SoldierRace, goldenKind.SoldierClass).SoldierNameTxtID);
            unlockedDescription = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_GOLDEN_AVATAR_ID);
        }
        else
        {
            // AddXpTomeBook saves the player file.
            PlayerData.Instance.AddXpTomeBook(tomeBook, 1);

            unlockedSprite = ResourceManager.Instance.GetXpTomeBookSprite(tomeBook);
            unlockedTitle = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_BOOK_OF_KNOWLEDGE_ID);
            unlockedDescription = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.XP_TOME_BOOK_DESCRIPTION_ID);
        }
    }

    private static bool HasGoldenSkin(SavedPlayerData playerDataFile, CharacterSoldierKind kind)
    {
        return playerDataFile.UnlockGoldenSkinTypes.FindIndex((CharacterSoldierKind golden) => (golden.SoldierRace == kind.SoldierRace && golden.SoldierClass == kind.SoldierClass)) >= 0;
    }
}
