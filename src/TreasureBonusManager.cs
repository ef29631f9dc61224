using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the treasure of an achievement's last level: the golden skin of a random unlocked card
/// that has none yet, or, once every card is golden, the highest knowledge tome book. The reward
/// is saved in the player data; the caller shows it with the returned sprite.
/// </summary>
public class TreasureBonusManager : PineGameObject
{
    public static TreasureBonusManager Instance;

    #region CONST
    private static readonly string GOLDEN_SKIN_DESCRIPTION = "Golden skin";
    private static readonly string XP_TOME_BOOK_TITLE = "Tome of knowledge";
    private static readonly string XP_TOME_BOOK_DESCRIPTION = "+1 tome book";
    #endregion

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<TreasureBonusManager>(ref Instance, true);
    }

    public void UnlockTreasureAchievement(int achievementID, ref Sprite unlockedSprite, ref string unlockedTitle, ref string unlockedDescription)
    {
        SavedPlayerData playerDataFile = PlayerData.Instance.PlayerDataFile;

        // Unlocked cards without a golden skin yet; one of them is picked at random.
        List<CharacterSoldierKind> candidates = PlayerData.Instance.UnlockSoldierKinds.FindAll((CharacterSoldierKind kind) =>
            playerDataFile.UnlockGoldenSkinTypes.FindIndex((CharacterSoldierKind golden) => (golden.SoldierRace == kind.SoldierRace && golden.SoldierClass == kind.SoldierClass)) < 0);

        if (candidates.Count > 0)
        {
            CharacterSoldierKind chosen = candidates[Random.Range(0, candidates.Count)];
            CharacterSoldierKind goldenKind = new CharacterSoldierKind(chosen.SoldierRace, chosen.SoldierClass, SOLDIER_SKIN_TYPE.GOLDEN);
            playerDataFile.UnlockGoldenSkinTypes.Add(goldenKind);
            PlayerData.Instance.SavePlayerFileData();

            unlockedSprite = ResourceManager.Instance.GetSlotSprite(goldenKind.SoldierRace, goldenKind.SoldierClass, false, false, SOLDIER_SKIN_TYPE.GOLDEN);
            unlockedTitle = DesignHelper.GetDesignLanguageSoldierName(DesignHelper.GetDesignSoldierData(goldenKind.SoldierRace, goldenKind.SoldierClass).SoldierNameTxtID);
            unlockedDescription = GOLDEN_SKIN_DESCRIPTION;
        }
        else
        {
            // AddXpTomeBook saves the player file.
            PlayerData.Instance.AddXpTomeBook(XP_TOME_BOOK.LEVEL_5, 1);

            unlockedSprite = ResourceManager.Instance.GetXpTomeBookSprite(XP_TOME_BOOK.LEVEL_5);
            unlockedTitle = XP_TOME_BOOK_TITLE;
            unlockedDescription = XP_TOME_BOOK_DESCRIPTION;
        }
    }
}
