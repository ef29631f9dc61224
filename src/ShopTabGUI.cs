using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop tab content. Each group adds a title, an item panel and a spacing line to ShopItemContent,
/// in that order, so the groups stack in the order Initialize creates them.
/// </summary>
public class ShopTabGUI : TabGUI
{
	/*================================================= PUBLIC PROPERTY =================================================== */
	
	[Header("Shop item Content")]
	public ScrollRect ShopScrollRect = null;
	public RectTransform ShopItemContent = null;
	
	[Header("Item Group Prefabs")]
	public RectTransform ItemGroupNamePrefab = null;
	public RectTransform ItemGroupSpacingLinePrefab = null;
	public RectTransform ItemGroupPrefab = null;
	
	[Header("Premium Item Prefab")]
	public ShopPremiumItemSlot PremiumItemSlotPrefab = null;

	[Header("Map Item Pefabs")]
	public RectTransform ItemMapGroupPrefab = null;
	public ShopMapItemSlot MapItemSlotPrefab = null;

	[Header("Trophy tome book prefabs")]
	public ShopXpTomeBookItemSlot ShopXpTomeBookItemSlotPrefab = null;
	public ShopTrophyTomeBookItemSlot ShopTrophyTomeBookItemSlotPrefab = null;

	[Header("Treasure tome book prefab")]
	public ShopTreasureTomeBookSlot TreasureTomeBookSlotPrefab = null;

	[Header("Card avatars")]
	public ShopAvatarSlot ShopAvatarSlotPrefab = null;

	[Header("Stickers")]
	public ShopStickerSlot shopStickerSlotPrefab = null;

	public List<ShopItemGroupGUI> ItemGroups = null;
	

	/*================================================= PUBLIC METHOD ===================================================== */

	public override void Initialize()
	{
		base.Initialize();

		// Groups are collected here so RefreshItemGroups and GetShopItemGroup can find them by
		// SHOP_GROUP.
		ItemGroups = new List<ShopItemGroupGUI>();
		
		// Init all kind of shop items
		InitXpTomeBookItems();

		InitTrophyTomeBookItems();
		
		InitTreasureTomeBookItems();
		
		InitStickerCollections();
		
		InitGoldenAvatarSkinItems();
		
		InitMapItems();
		
		InitPremiumItems();

		// Prunes sold-out items and empty groups right after building, not only when the tab
		// closes.
		this.RefreshItemGroups();
	}
	
	protected override void OnClose()
	{
		base.OnClose();

		// Items bought while the tab was open disappear the next time it is closed, not at the
		// moment of purchase.
		this.RefreshItemGroups();
	}
	
	public void ScrollToPremiumItems()
	{
		// Needs the PREMIUM group to exist. GetShopItemGroup returns null otherwise. PREMIUM is
		// not in the refreshable list, so it is never removed for being empty.
		this.ScrollToItemGroup(this.GetShopItemGroup(SHOP_GROUP.PREMIUM).ShopGroupItem);
	}

	public ShopItemGroupGUI GetShopItemGroup(SHOP_GROUP groupID)
	{
		// List.Find returns null when no group has this ID, for example after an empty group was
		// removed. Callers must handle null.
		ShopItemGroupGUI selectedItemGroup = this.ItemGroups.Find(item => item.ID == groupID);

		return selectedItemGroup;
	}

	/*================================================== PRIVATE METHOD =================================================== */

	private void InitMapItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI mapItemGroup = new ShopItemGroupGUI();

		mapItemGroup.Initialize(SHOP_GROUP.MAP);

		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_TERRAIN_ID).ToUpper();
		mapItemGroup.ShopGroupName = groupTitle;

		// Create a group of items rectangle
		RectTransform mapItemGroupPanel = Instantiate(this.ItemMapGroupPrefab);
		mapItemGroupPanel.SetParent(this.ShopItemContent, false);
		mapItemGroup.ShopGroupItem = mapItemGroupPanel;

		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		mapItemGroup.ShopGroupLine = spaceLine;

		// Create particular shop items for item group content
		MapShopItem[] allMapShopItem;
		DesignHelper.GetAllDesignMiniMap(out allMapShopItem);

		int unlockMapSize = MenuController.Instance.PlayerData_GC.UnlockMap.Count;

		for (int i = 0; i < allMapShopItem.Length; i++)
		{
			MapShopItem mapShopItem = allMapShopItem[i];
			// Maps the player has already unlocked get no slot, so the group can end up empty.
			bool isMapUnlock = MenuController.Instance.PlayerData_GC.UnlockMap.Contains(mapShopItem.ID);
			if (!isMapUnlock)
			{
				// Create item slot
				ShopMapItemSlot itemSlot = Instantiate(this.MapItemSlotPrefab);
				itemSlot.transform.SetParent(mapItemGroupPanel, false);

				itemSlot.Initialize(mapShopItem, this);
				mapItemGroup.ShopItems.Add(itemSlot);
			}

		}

		// Add item group to item group
		this.ItemGroups.Add(mapItemGroup);
	}

	private void InitPremiumItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI premiumItemGroup = new ShopItemGroupGUI();

		premiumItemGroup.Initialize(SHOP_GROUP.PREMIUM);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_GEM_ID).ToUpper();
		premiumItemGroup.ShopGroupName = groupTitle;

		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		premiumItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		premiumItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		InAppPurchaseShopItem[] allPremiumIAPItem;
		DesignHelper.GetDesignAllIAP(out allPremiumIAPItem);

		for (int i = 0; i < allPremiumIAPItem.Length; i++)
		{
			// Create item slot
			ShopPremiumItemSlot itemSlot = Instantiate(this.PremiumItemSlotPrefab);
			itemSlot.C_RectTransform.SetParent(itemGroup, false);

			itemSlot.Initialize(allPremiumIAPItem[i], this);
			premiumItemGroup.ShopItems.Add(itemSlot);
		}

		// Add item group to item group
		this.ItemGroups.Add(premiumItemGroup);
	}

	/// <summary>
	/// Book-of-knowledge group. Every design item gets a slot. These items are never filtered here
	/// or in RefreshItemGroups.
	/// </summary>
	private void InitXpTomeBookItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI shopXpItemGroup = new ShopItemGroupGUI();

		shopXpItemGroup.Initialize(SHOP_GROUP.XP_TOME_BOOK);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_BOOK_OF_KNOWLEDGE_ID).ToUpper();;
		shopXpItemGroup.ShopGroupName = groupTitle;

		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		shopXpItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		shopXpItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		TomeBookShopItem[] allXpItem;
		DesignHelper.GetDesignAllShopXpItems(out allXpItem);
		
		for (int i = 0; i < allXpItem.Length; i++)
		{
			// Create item slot
			ShopXpTomeBookItemSlot itemSlot = Instantiate(this.ShopXpTomeBookItemSlotPrefab);
			itemSlot.C_RectTransform.SetParent(itemGroup, false);
			
			itemSlot.Initialize(allXpItem[i], this);
			shopXpItemGroup.ShopItems.Add(itemSlot);
		}
		
		// Add item group to item group
		this.ItemGroups.Add(shopXpItemGroup);
	}
	
	private void InitTrophyTomeBookItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI shopTrophyItemGroup = new ShopItemGroupGUI();

		shopTrophyItemGroup.Initialize(SHOP_GROUP.TROPHY_TOME_BOOK);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_BOOK_OF_TROPHY_ID).ToUpper();
		shopTrophyItemGroup.ShopGroupName = groupTitle;

		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		shopTrophyItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		shopTrophyItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		TomeBookShopItem[] allTrophyItem;
		DesignHelper.GetDesignAllShopTrophyItems(out allTrophyItem);
		
		for (int i = 0; i < allTrophyItem.Length; i++)
		{
			// Create item slot
			ShopTrophyTomeBookItemSlot itemSlot = Instantiate(this.ShopTrophyTomeBookItemSlotPrefab);
			itemSlot.C_RectTransform.SetParent(itemGroup, false);
			
			itemSlot.Initialize(allTrophyItem[i], this);
			shopTrophyItemGroup.ShopItems.Add(itemSlot);
		}
		
		// Add item group to item group
		this.ItemGroups.Add(shopTrophyItemGroup);
	}
	
	private void InitTreasureTomeBookItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI shopTreasureBookItemGroup = new ShopItemGroupGUI();
		
		shopTreasureBookItemGroup.Initialize(SHOP_GROUP.TREASURE_TOME_BOOK);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_TREASURE_OF_BOOK_ID).ToUpper();
		shopTreasureBookItemGroup.ShopGroupName = groupTitle;
		
		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		shopTreasureBookItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		shopTreasureBookItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		TreasureTomeBookShopItem[] allTreasureBookItem;
		DesignHelper.GetDesignAllShopTreasureBookItems(out allTreasureBookItem);
		
		for (int i = 0; i < allTreasureBookItem.Length; i++)
		{
			// Create item slot
			ShopTreasureTomeBookSlot itemSlot = Instantiate(this.TreasureTomeBookSlotPrefab);
			itemSlot.C_RectTransform.SetParent(itemGroup, false);
			
			itemSlot.Initialize(allTreasureBookItem[i], this);
			shopTreasureBookItemGroup.ShopItems.Add(itemSlot);
		}
		
		// Add item group to item group
		this.ItemGroups.Add(shopTreasureBookItemGroup);
	    
	}

	/// <summary>
	/// Builds a slot for every golden skin first, then removes the ones the player already owns. A
	/// skin counts as owned when both SoldierRace and SoldierClass match.
	/// </summary>
	private void InitGoldenAvatarSkinItems()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI shopAvatarItemGroup = new ShopItemGroupGUI();
		
		shopAvatarItemGroup.Initialize(SHOP_GROUP.GOLDEN_AVATAR_SKIN);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_GOLDEN_AVATAR_ID).ToUpper();
		shopAvatarItemGroup.ShopGroupName = groupTitle;
		
		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		shopAvatarItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		shopAvatarItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		AvatarShopItem[] allAvatarItem;
		DesignHelper.GetDesignAllShopAvatarSkinItem(out allAvatarItem);
		
		for (int i = 0; i < allAvatarItem.Length; i++)
		{
			// Create item slot
			ShopAvatarSlot itemSlot = Instantiate(this.ShopAvatarSlotPrefab);
			itemSlot.C_RectTransform.SetParent(itemGroup, false);
			
			itemSlot.Initialize(allAvatarItem[i], this);
			shopAvatarItemGroup.ShopItems.Add(itemSlot);
		}
		
		// Add item group to item group
		this.ItemGroups.Add(shopAvatarItemGroup);

		// Remove out of stock items
		if (PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.Count > 0)
		{
			for (int i = 0; i < PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes.Count; i++)
			{
				CharacterSoldierKind unlockedSkin = PlayerData.Instance.PlayerDataFile.UnlockGoldenSkinTypes[i];

				// RemoveItem shifts later items down by one. The inner loop stops after the first
				// match, so at most one slot is removed per owned skin. The next owned skin scans
				// the list again from index 0.
				for (int j = 0; j < shopAvatarItemGroup.ShopItems.Count; j++)
				{
					CharacterSoldierKind shopItem = (shopAvatarItemGroup.ShopItems[j] as ShopAvatarSlot).Item.Kind;
					if (shopItem.SoldierRace == unlockedSkin.SoldierRace && shopItem.SoldierClass == unlockedSkin.SoldierClass)
					{
						shopAvatarItemGroup.RemoveItem(j);
						break;
					}
				}
			}
		}
	}
	
	private void InitStickerCollections()
	{
		// Create a new shop item group rectangle
		ShopItemGroupGUI shopStickerItemGroup = new ShopItemGroupGUI();
		
		shopStickerItemGroup.Initialize(SHOP_GROUP.STICKER);
		
		// Create Item name title for item group
		RectTransform groupTitle = Instantiate(this.ItemGroupNamePrefab);
		groupTitle.SetParent(this.ShopItemContent, false);
		groupTitle.GetComponentInChildren<Text>().text = DesignHelper.GetDesignText(LANGUAGE_TEXT_ID.SHOP_TAB_TITLE_STICKER_ID).ToUpper();
		shopStickerItemGroup.ShopGroupName = groupTitle;
		
		// Create a group of items rectangle
		RectTransform itemGroup = Instantiate(this.ItemGroupPrefab);
		itemGroup.SetParent(this.ShopItemContent, false);
		shopStickerItemGroup.ShopGroupItem = itemGroup;
		
		// Create item space line
		RectTransform spaceLine = Instantiate(this.ItemGroupSpacingLinePrefab);
		spaceLine.SetParent(this.ShopItemContent, false);
		shopStickerItemGroup.ShopGroupLine = spaceLine;
		
		// Create particular shop items for item group content
		StickerShopItem[] allStickerItem;
		DesignHelper.GetDesignAllShopStickerItems(out allStickerItem);

		for (int i = 0; i < allStickerItem.Length; i++)
		{
			// Sticker sets whose ID is already in UnlockableStickerSets get no slot.
			if (!PlayerData.Instance.PlayerDataFile.UnlockableStickerSets.Contains(allStickerItem[i].StickerSetID))
			{
				// Create item slot
				ShopStickerSlot itemSlot = Instantiate(this.shopStickerSlotPrefab);
				itemSlot.C_RectTransform.SetParent(itemGroup, false);
				
				itemSlot.Initialize(allStickerItem[i], this);
				shopStickerItemGroup.ShopItems.Add(itemSlot);
			}
		}
		
		// Add item group to item group
		this.ItemGroups.Add(shopStickerItemGroup);
	}

	private void ScrollToItemGroup(RectTransform itemGroup)
	{
		// Always scrolls to the bottom (0) of the scroll view, starting from the current position,
		// at speed 2 normalized units per second.
		this.StartCoroutine(this.ScrollToItemGroup(ShopScrollRect.verticalNormalizedPosition, 0f, 2f));
	}

	/// <summary>
	/// Moves roughly veloc units per second toward des. Lerp's t equals deltaTime * veloc /
	/// remaining distance. For example, with veloc 2, 0.5 left and a 0.016 s frame, t is 0.064 and
	/// the step is 0.032. Once the remaining distance is below deltaTime * veloc, t passes 1. Lerp
	/// clamps to des, so value becomes exactly des and the loop ends.
	/// </summary>
	private System.Collections.IEnumerator ScrollToItemGroup(float current, float des, float veloc)
	{
		float value = current;
		while (value != des)
		{
			// Yields before the first step, so movement starts on the next frame.
			yield return null;
			value = Mathf.Lerp(value, des, Time.deltaTime / (Mathf.Abs(des - value) / veloc));
			this.ShopScrollRect.verticalNormalizedPosition = value;
		}
	}

	/// <summary>
	/// A null group is ignored, which covers groups already removed by an earlier refresh.
	/// </summary>
	private void DeleteOutOfStockItemInGroup(ShopItemGroupGUI shopGroup)
	{
		if (shopGroup != null)
		{
			// Walks backwards so RemoveAt does not shift items that have not been checked yet.
			for (int i = shopGroup.ShopItems.Count - 1; i >= 0; i--)
			{
				IShopItemElement shopGroupItem = shopGroup.ShopItems[i];
				if (shopGroupItem.IsOutOfStock())
				{
					shopGroup.RemoveItem(i);
				}
			}

			// An emptied group is dropped from ItemGroups and its title, panel and line are
			// destroyed. GetShopItemGroup then returns null for its ID.
			if (shopGroup.ShopItems.Count <= 0)
			{
				this.ItemGroups.Remove(shopGroup);
				shopGroup.Destroy();
			}
		}
	}
	
	private void RefreshItemGroups()
	{
		// Only these groups sell one-time items. The book groups and premium are kept as they are.
		SHOP_GROUP[] refreshableGroup = new SHOP_GROUP[]
		{
			SHOP_GROUP.GOLDEN_AVATAR_SKIN,
			SHOP_GROUP.MAP,
			SHOP_GROUP.STICKER,
		};

		for (int i = 0; i < refreshableGroup.Length; i++)
		{
			ShopItemGroupGUI itemGroup = this.GetShopItemGroup(refreshableGroup[i]);
			this.DeleteOutOfStockItemInGroup(itemGroup);
		}
	}
}
