/*
 * Shows one treasure tome book offer in the shop and sells it. Initialize stores the item and
 * calls Refresh, which fills the name, price and value texts and picks the xp or trophy treasure
 * icon. A touch plays the button sound and calls BuyTreasureTomeBook with the price. Only when
 * that returns true does it refresh the top menu, draw a random xp or trophy book type from design
 * rates and grant it. It then updates the remaining count in the start-battle tome book dialog and
 * shows the unlock dialog with that book.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ShopTreasureTomeBookSlot : PineGameObject, IShopItemElement
{
	/*================================================= PUBLIC PROPERTY =================================================== */

	[Header("Shop treasure tome books properties")]
	public Image TreasureIconImg = null;

	public Text NameTxt = null;

	public Text PriceTxt = null;

	public Text ValueTxt = null;

	public TreasureTomeBookShopItem Item { get; private set; }
	
	/*================================================= PUBLIC METHOD ===================================================== */

	public void Initialize<T> (T parameter, ShopTabGUI shopController)
	{
		// Convert.ChangeType returns the parameter itself when it already is a
		// TreasureTomeBookShopItem; any other type throws unless it is IConvertible and
		// convertible to it.
		TreasureTomeBookShopItem treasureTomeBookInfomation = (TreasureTomeBookShopItem) Convert.ChangeType(parameter,typeof(TreasureTomeBookShopItem));

		this.Item = treasureTomeBookInfomation;

		// Refresh ui
		this.Refresh();
	}

	public void Refresh()
	{
		this.NameTxt.text = this.Item.Name.ToUpper();
		this.PriceTxt.text = this.Item.Price.ToString();
		this.ValueTxt.text = this.Item.Value;

		if (this.Item.IsXp)
		{
			this.TreasureIconImg.sprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.TREASURE_XP_TOME_BOOK);
		}
		else
		{
			this.TreasureIconImg.sprite = MenuController.Instance.Resource_GC.GetMenuGUISprite(SPRITE_NAME_RESOURCE.TREASURE_TROPHY_TOME_BOOK);
		}

		// Resizes the image to the chosen sprite's own pixel size, since either of two sprites can
		// be placed in the same Image.
		this.TreasureIconImg.SetNativeSize();
	}
	
	public T GetInfomation<T>()
	{
		// Same conversion rule as Initialize, so T must match the stored item's type.
		return (T) Convert.ChangeType(this.Item,typeof(T));
	}

	public SHOP_ITEM_ID GetShopItemID()
	{
		return this.Item.ShopItemID;
	}

	public bool IsOutOfStock()
	{
		// Always in stock, so DeleteOutOfStockItemInGroup never removes this slot on this check.
		return false;
	}

	public GameObject GetGameObject()
	{
		return this.gameObject;
	}

	public void OnTouchEvent()
	{
		AudioController.Instance.PlayButtonSound();

		// No confirmation step here; the touch goes straight to the purchase.
		this.OnConfirmBuyItem();
	}
	
	/*================================================== PRIVATE METHOD =================================================== */

	private void OnConfirmBuyItem()
	{
		// If the purchase call returns false nothing else happens: no menu refresh and no book.
		if (IAPManagerController.Instance.BuyTreasureTomeBook(this.Item.Price))
		{
			MenuController.Instance.MenuGUI.RefreshTopGUI();
			
			// Buy xp or trophy tome books
			if (this.Item.IsXp)
			{
				this.OnConfirmBuyXpItem();
			}
			else
			{
				this.OnConfirmBuyTrophyItem();
			}
		}
	}

	private void OnConfirmBuyXpItem()
	{
		Sprite bookSprite;

		// Pick a random xp tome book by its design rate
		int[] bookRates;
		DesignHelper.GetDesignShopXpTreasureBookItems(out bookRates);

		// The integer Range excludes its upper bound, so the roll is a whole number from 1 to 100.
		float randomValue = UnityEngine.Random.Range(1, 101);
		float selectedRate = -1f;
		int selectedIndex = bookRates.Length - 1;

		// Keeps the index of the largest rate strictly below the roll, falling back to the last
		// index if none is below it. With rates {0, 50, 80}, a roll of 60 passes 0 and then 50 and
		// fails at 80, giving index 1, while a roll of 90 gives index 2.
		for (int i = 0; i < bookRates.Length; i++)
		{
			if (randomValue > bookRates[i] && selectedRate < bookRates[i])
			{
				selectedIndex = i;
				selectedRate = bookRates[i];
			}
		}

		// The chosen array index is used directly as the book type.
		XP_TOME_BOOK bookType = (XP_TOME_BOOK) selectedIndex;
		// Grants the drawn book with 0 as its second argument; the item's price already went to
		// BuyTreasureTomeBook.
		IAPManagerController.Instance.BuyXpTomeBook(bookType, 0);

		// Find remain books of this type
		int remainBooks = 0;
		// Looked up after the grant call; stays 0 when the player has no entry for this book type.
		for (int i = 0; i < PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain.Count; i++)
		{
			if (PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain[i].ID == bookType)
			{
				remainBooks = PlayerData.Instance.PlayerDataFile.PlayerXpTomeBookRemain[i].number;
				break;
			}
		}

		// Refresh ui
		MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.SetXpRemainBooks(bookType, remainBooks);

		bookSprite = MenuController.Instance.Resource_GC.GetXpTomeBookSprite(bookType);

		// Show unlocked book dialog
		List<UnlockTreasureItemsDescrition> list = new List<UnlockTreasureItemsDescrition>();
		UnlockTreasureItemsDescrition unlockTreasureItemDescrition = new UnlockTreasureItemsDescrition();
		unlockTreasureItemDescrition.Initialize();
		unlockTreasureItemDescrition.ItemSprite = bookSprite;
		unlockTreasureItemDescrition.ItemAmount = 1;
		GameObject backEffect = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
		unlockTreasureItemDescrition.BackEffectList.Add(backEffect);
		list.Add(unlockTreasureItemDescrition);

		// Shows a one-entry list holding the drawn book sprite, amount 1 and the tome book back
		// effect.
		MenuController.Instance.MenuGUI.DialogPnl.ShowUnlockTreasureMultipleItemsDialog(list, true, GAME_PATH.TREASURE_XP_TOME_BOOK_MATERIAL, GAME_PATH.TREASURE_XP_TOME_BOOK_SKELETON_DATA_ASSET, null, true);
	}
	
	/// <summary>
	/// Mirrors OnConfirmBuyXpItem step for step, using the trophy rates, TROPHY_TOME_BOOK, the
	/// trophy remain list, SetTrophyRemainBooks and the trophy treasure assets.
	/// </summary>
	private void OnConfirmBuyTrophyItem()
	{
		Sprite bookSprite;

		// Pick a random trophy tome book by its design rate
		int[] bookRates;
		DesignHelper.GetDesignShopTrophyTreasureBookItems(out bookRates);

		float randomValue = UnityEngine.Random.Range(1, 101);
		float selectedRate = -1f;
		int selectedIndex = bookRates.Length - 1;

		for (int i = 0; i < bookRates.Length; i++)
		{
			if (randomValue > bookRates[i] && selectedRate < bookRates[i])
			{
				selectedIndex = i;
				selectedRate = bookRates[i];
			}
		}

		TROPHY_TOME_BOOK bookType = (TROPHY_TOME_BOOK) selectedIndex;
		IAPManagerController.Instance.BuyTrophyTomeBook(bookType, 0);

		// Find remain books of this type
		int remainBooks = 0;
		for (int i = 0; i < PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain.Count; i++)
		{
			if (PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain[i].ID == bookType)
			{
				remainBooks = PlayerData.Instance.PlayerDataFile.PlayerTrophyTomeBookRemain[i].number;
				break;
			}
		}

		// Refresh ui
		MenuController.Instance.MenuGUI.GetTabStartBattleGUI().TomeBookDialog.SetTrophyRemainBooks(bookType, remainBooks);

		bookSprite = MenuController.Instance.Resource_GC.GetTrophyTomeBookSprite(bookType);

		// Show unlocked book dialog
		List<UnlockTreasureItemsDescrition> list = new List<UnlockTreasureItemsDescrition>();
		UnlockTreasureItemsDescrition unlockTreasureItemDescrition = new UnlockTreasureItemsDescrition();
		unlockTreasureItemDescrition.Initialize();
		unlockTreasureItemDescrition.ItemSprite = bookSprite;
		unlockTreasureItemDescrition.ItemAmount = 1;
		GameObject backEffect = Resources.Load<GameObject>(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT);
		unlockTreasureItemDescrition.BackEffectList.Add(backEffect);
		list.Add(unlockTreasureItemDescrition);

		MenuController.Instance.MenuGUI.DialogPnl.ShowUnlockTreasureMultipleItemsDialog(list, true, GAME_PATH.TREASURE_TROPHY_TOME_BOOK_MATERIAL, GAME_PATH.TREASURE_TROPHY_TOME_BOOK_SKELETON_DATA_ASSET, null, true);
	}
}
