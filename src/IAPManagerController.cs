/*
 * Spends or grants the player's premium currency. Each Buy method compares the Money balance with
 * a price and, only when the balance covers it, deducts through AddGems, grants the item and
 * returns whether the purchase went through. OnIAPPremiumBuyCallback works the other way: it
 * credits gems for a store purchase id, saves, and refreshes the top GUI. The singleton is set in
 * Awake, so callers must wait until that has run.
 */
using UnityEngine;

public class IAPManagerController : PineGameObject
{
    public static IAPManagerController Instance;

    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<IAPManagerController>(ref Instance);
    }

	//in-game gem
	public bool BuyMap(MINI_MAP mapID)
	{
		bool success = false;

		// Map prices come from design data, not from a price the caller passes in.
		int cost = DesignHelper.GetDesignMapMoney(mapID);
		if (PlayerData.Instance.PlayerDataFile.Money >= cost)
		{
            PlayerData.Instance.AddGems(-cost);			
			PlayerData.Instance.AddNewMap(mapID);

			success = true;
		}
		return success;
	}
	public bool BuyXpTomeBook(XP_TOME_BOOK levelBook, int price)
	{
		bool success = false;
		if (PlayerData.Instance.PlayerDataFile.Money >= price)
		{
            PlayerData.Instance.AddGems (-price);
			PlayerData.Instance.AddXpTomeBook(levelBook, 1);
			success = true;
		}
		return success;
	}
	public bool BuyTrophyTomeBook(TROPHY_TOME_BOOK levelBook, int price)
	{
		bool success = false;
		if (PlayerData.Instance.PlayerDataFile.Money >= price)
		{
            PlayerData.Instance.AddGems (-price);
			PlayerData.Instance.AddTrophyTomeBook(levelBook, 1);
			success = true;
		}
		return success;
	}
	/// <summary>
	/// Only deducts the price and grants no item, so the caller must grant whatever the purchase
	/// buys.
	/// </summary>
	public bool BuyTreasureTomeBook(int price)
	{
		bool success = false;
		if (PlayerData.Instance.PlayerDataFile.Money >= price)
		{
            PlayerData.Instance.AddGems (-price);
			success = true;
		}
		return success;
	}
	public bool BuyGoldenAvatar(int price, CharacterSoldierKind goldenKind)
	{
		bool success = false;
		if (PlayerData.Instance.PlayerDataFile.Money >= price) {
			// An already unlocked race and class pair is neither charged nor added again, yet the
			// method still reports success.
			int index = PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.FindIndex(k => k.SoldierRace == goldenKind.SoldierRace && k.SoldierClass == goldenKind.SoldierClass);
			if(index < 0)
			{
				PlayerData.Instance.AddGems (-price);

				var kind = new CharacterSoldierKind(goldenKind.SoldierRace, goldenKind.SoldierClass);
				kind.SoldierSkinType = goldenKind.SoldierSkinType;
				PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.Add(goldenKind);
				PlayerData.Instance.SavePlayerFileData();
			}
			success = true;
		}
		return success;
	}
	public bool BuyStickerSet(int price, STICKER_SET stickerSetID)
	{
		bool success = false;
		if (PlayerData.Instance.PlayerDataFile.Money >= price)
		{
			success = true;
            PlayerData.Instance.AddGems (-price);
            PlayerData.Instance.UnlockStickerSet(stickerSetID);
		}
		return success;
	}

    //in-app purchase
    public void OnIAPPremiumBuyCallback(string iapID)
    {
        int gemPrice = DesignHelper.GetDesignGemByIapID(iapID);
        PlayerData.Instance.AddGems(gemPrice);
        PlayerData.Instance.SavePlayerFileData();

        MenuController.Instance.MenuGUI.RefreshTopGUI();
    }
}
