/*
 * Drives the Menu scene the way a player would, by calling its GUI handlers and advancing the
 * engine by steps or seconds, then checks the outcome mostly by reading the saved files back from
 * the temporary save folder. Most tests begin with Menu: a first start creates the profile, the
 * profile is edited, and the menu starts again over the saved files. OpenTab, Drag and the Saved
 * loaders carry the common steps. The constructor must register the Menu before any test starts
 * it. Static game state (GAME_SETTING, PLAYER_SCENE_DATA, PlayerData.Instance) is shared within a
 * test, and one process-wide environment variable is cleared in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static MenuDriver;

/// <summary>
/// The menu jobs as a player does them, on the Menu scene the host registers, with a profile past
/// the menu tutorial in a temporary save folder: login (3), decks (5), card unlock (6), card
/// details (7), shop (8, 9), maps (10), tome books (11), daily reward (12), tournament (13),
/// achievements (14), battle history (15), settings and profile (17), remote config (32); and the
/// rules they rest on.
/// </summary>
public class MenuJobsTests : EngineTest
{
    /// <summary>
    /// Runs after the EngineTest constructor, so SetUpMenu sets tutorial mode, hides the battle log
    /// and registers the Menu on an engine that has just been reset.
    /// </summary>
    public MenuJobsTests()
    {
        SetUpMenu();
    }

    public override void Dispose()
    {
        // The environment variable belongs to the whole process and would otherwise outlive this
        // test. It is cleared before base.Dispose deletes the save folder that holds the config
        // file it points to.
        Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", null);
        base.Dispose();
    }

    #region Jobs
    [Fact]
    public void GuestLoginSignsInAnonymouslyAndSavesTheNameAndMethod()
    {
        // A fresh profile past the tutorials, with no sign-in yet, so the profile dialog starts
        // with the account shown as "NONE".
        MenuController menu = Menu();
        menu.MenuGUI.GetTabStartBattleGUI().OnBtnAvatarInfoTouch();
        Engine.Run(1f);
        Assert.Equal("NONE", menu.MenuGUI.DialogPnl.ProfileDialog.AccountTxt.text);
        menu.MenuGUI.DialogPnl.ProfileDialog.OnLoginBtnTouch();
        Engine.Run(1f);
        LoginDialog login = menu.MenuGUI.LoginDialog_GO;
        Assert.True(login.IsActive);

        // The name typed into the dialog is expected to become both the saved player name and the
        // name on the battle tab.
        login.NameInputTxt.text = "Alice";
        Engine.Do(login.OnGuestLoginTouch);
        // The sign-in answers on the main thread at the next frame, which records the method.
        Assert.Equal(AUTHENTICATION_METHOD.NONE, SavedStuff().AuthenticationMethod);
        Engine.Step();
        Assert.Equal(AUTHENTICATION_METHOD.ANONYMOUS, SavedStuff().AuthenticationMethod);
        // Once the answer has run, the authentication module holds a signed-in user.
        Assert.NotNull(FirebaseModuleManagerController.Instance.Authentication_GC.User);
        Assert.Equal("Alice", Saved().PlayerName);
        Assert.Equal("Alice", menu.MenuGUI.GetTabStartBattleGUI().PlayerNameTxt.text);
        // The dialog is checked for closing only after another second of frames has run.
        Engine.Run(1f);
        Assert.False(login.IsActive);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DecksAreEditedByDragAndDropSwitchedAndTheActiveOneGoesToBattle()
    {
        MenuController menu = Menu();
        CardTabGUIController cards = OpenTab<CardTabGUIController>(menu, TAB_GUI.CARDS);

        // The one card out of the deck, dragged from the collection onto the third slot.
        EquippmentSlotGUI collected = cards.ScrollViewSlots.Single(slot => slot.gameObject.activeSelf);
        // Single throws unless exactly one collection slot is active, so the profile must start
        // with exactly one owned card outside the deck, and that card is AXE.
        Assert.Equal(SOLDIER_CLASS.AXE, collected.ClassID);
        // Kept so that the card pushed out of the deck can be found back in the collection later.
        SOLDIER_CLASS replaced = cards.EquippmentSlots[2].ClassID;
        Drag(collected.AvatarImg.gameObject, cards.EquippmentSlots[2]);
        // Read from the saved deck file, so the drop must be saved within the second of frames
        // that Drag runs.
        Assert.Equal(SOLDIER_CLASS.AXE, SavedDeck(0)[2]);
        Assert.Equal(SOLDIER_CLASS.AXE, cards.EquippmentSlots[2].ClassID);

        // A deck card moved over another deck card: they swap.
        SOLDIER_CLASS first = cards.EquippmentSlots[0].ClassID, fourth = cards.EquippmentSlots[3].ClassID;
        Drag(cards.EquippmentSlots[0].AvatarImg.gameObject, cards.EquippmentSlots[3]);
        Assert.Equal(fourth, SavedDeck(0)[0]);
        Assert.Equal(first, SavedDeck(0)[3]);

        // A deck card dropped on a card of the collection (above the deck) trades places with it.
        EquippmentSlotGUI back = cards.ScrollViewSlots.Single(slot => slot.gameObject.activeSelf);
        // After the first drag, the only active collection slot holds the card that was pushed
        // out.
        Assert.Equal(replaced, back.ClassID);
        Drag(cards.EquippmentSlots[1].AvatarImg.gameObject, back);
        // Deck slot 1 now holds the card taken back from the collection.
        Assert.Equal(replaced, SavedDeck(0)[1]);

        // The second deck is untouched; once chosen it is the one the battle takes.
        SOLDIER_CLASS[] secondDeck = SavedDeck(1);
        // Deck indexes count from zero, so 1 is the second of the three decks.
        cards.OnDeckPressed(1);
        Engine.Run(1f);
        Assert.Equal(1, SavedDecks().DeckActiveIndex);
        Assert.Equal(secondDeck, cards.EquippmentSlots.Select(slot => slot.ClassID).ToArray());
        // Starting an offline battle copies the active deck's five classes, in order, into the
        // five scene-data slots.
        menu.MenuGUI.GetTabStartBattleGUI().OnBtnStartBattleOfflinePressed();
        Assert.Equal(secondDeck, new[] { PLAYER_SCENE_DATA.SLOT_1_CLASS, PLAYER_SCENE_DATA.SLOT_2_CLASS, PLAYER_SCENE_DATA.SLOT_3_CLASS,
            PLAYER_SCENE_DATA.SLOT_4_CLASS, PLAYER_SCENE_DATA.SLOT_5_CLASS });
        AssertNoScriptErrors();
    }

    /// <summary>
    /// Also the gem rule: a price one gem above the balance is refused, an exact one is paid.
    /// </summary>
    [Theory]
    [InlineData(-1)]
    [InlineData(0)]
    public void LockedCardIsUnlockedWithGemsOnlyWhenTheyCoverItsPrice(int gemsOverPrice)
    {
        // The price is captured inside edit, which runs before the restart. If the price were 300,
        // the player would get 299 gems for -1 and be refused, or exactly 300 for 0 and be left
        // with 0.
        int price = 0;
        MenuController menu = Menu(edit: player =>
        {
            // This is the first card not yet owned. The test assumes at least one exists and
            // checks below that the first hidden slot asks for this same price.
            CharacterSoldierKind locked = LockedCards(player)[0];
            price = DesignHelper.GetDesignOverallCharacterCardMoney(locked.SoldierRace, locked.SoldierClass);
            player.PlayerDataFile.Money = price + gemsOverPrice;
        });
        CardTabGUIController cards = OpenTab<CardTabGUIController>(menu, TAB_GUI.CARDS);
        EquippmentHideSlotGUI lockedSlot = cards.ScrollViewHideSlots[0];
        CharacterSoldierKind kind = lockedSlot.SoldierKind;
        Assert.Equal(price, lockedSlot.UnlockMoney);

        lockedSlot.OnBtnUnlockBtnTouch();
        Engine.Run(1f);
        ConfirmHeroDialogController confirm = menu.MenuGUI.DialogPnl.ConfirmHeroDialog;
        Assert.True(confirm.IsActive);
        Assert.Equal(price.ToString(), confirm.MoneyTxt.text);
        confirm.OnConfirmBtnTouch();
        Engine.Run(2f);

        // Both cases run through the same checks: money, ownership, the collection slot, the
        // locked slot and the top panel.
        bool unlocked = gemsOverPrice >= 0;
        SavedPlayerData saved = Saved();
        // A paid unlock leaves gemsOverPrice, which is 0. A refused one leaves the whole balance
        // of price minus one.
        Assert.Equal(unlocked ? gemsOverPrice : price + gemsOverPrice, saved.Money);
        Assert.Equal(unlocked, Owned(saved).Contains(kind.SoldierClass));
        Assert.Equal(unlocked, cards.ScrollViewSlots.Exists(slot => slot.ClassID == kind.SoldierClass));
        // A paid card is no longer shown as locked, so its hidden slot is switched off.
        Assert.Equal(!unlocked, lockedSlot.gameObject.activeSelf);
        Assert.Equal(saved.Money.ToString(), menu.MenuGUI.TopGUIPanel_GC.MoneyTxt.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void CardDetailsPlayTheUnitsReviewClipAndTheGoldenSkinChosenIsSaved()
    {
        // 1000 gems are enough to buy the golden Swordsman skin from the shop first.
        MenuController menu = Menu(gems: 1000);
        ShopAvatarSlot golden = OpenTab<ShopTabGUI>(menu, TAB_GUI.SHOP).GetComponentsInChildren<ShopAvatarSlot>()
            .First(slot => slot.Item.Kind.SoldierClass == SOLDIER_CLASS.SWORDMAN);
        // Buying the golden skin is what makes the golden skin button interactable in the details
        // dialog below.
        golden.OnTouchEvent();
        CardTabGUIController cards = OpenTab<CardTabGUIController>(menu, TAB_GUI.CARDS);

        cards.EquippmentSlots.First(slot => slot.ClassID == SOLDIER_CLASS.SWORDMAN).OnBtnInfoPressed();
        Engine.Run(2f);
        CharacterDetailDialogController details = menu.MenuGUI.DialogPnl.CharacterDetailDialog;
        Assert.True(details.IsActive);
        Assert.Equal("Swordsman", details.NameTxt.text);
        ClipSpineReviewController clip = details.ClipReview_GC.Clip_GC;
        Assert.Equal(SOLDIER_CLASS.SWORDMAN, clip.SoldierClass);
        // An entry on animation track 0 means the review clip is playing.
        Assert.NotNull(clip.UnitSpineList[0].SkeGraphic.AnimationState.GetCurrent(0));
        Assert.True(details.GoldenSkinBtn.interactable);

        // Choosing the golden skin changes the clip's skin and saves it in the equipped skins.
        details.OnGoldenBtnTouch();
        Engine.Run(2f);
        Assert.Equal(SOLDIER_SKIN_TYPE.GOLDEN, clip.SoldierSkinType);
        Assert.Contains(Saved().EquippedSkinTypes, kind => kind.SoldierClass == SOLDIER_CLASS.SWORDMAN && kind.SoldierSkinType == SOLDIER_SKIN_TYPE.GOLDEN);

        // Each skin's art stands in the class folder with that skin's affix.
        string skeletonPath = null, materialPath = null;
        // Only the skeleton path is checked here. The material path is filled in the same call.
        menu.Resource_GC.GetSoldierSpineDataAssets(SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN, false, SOLDIER_SKIN_TYPE.ULTIMATE, ref skeletonPath, ref materialPath);
        Assert.StartsWith("Spines/Chars/Human/Swordman_Ultimate/", skeletonPath);
        AssertNoScriptErrors();
    }

    [Fact]
    public void ASummonersDetailsPlayItsOwnReviewClip()
    {
        MenuController menu = Menu();
        DialogController dialogs = menu.MenuGUI.DialogPnl;
        // The dialog is opened directly for this undead class instead of through a card slot. It
        // is then given three seconds to build the clip.
        CharacterSoldierKind kind = new CharacterSoldierKind(SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.NECROMANCER);
        dialogs.ShowCharacterDetailInfoDialog(kind, false);
        Engine.Run(3f);
        ClipSpineReviewController clip = dialogs.CharacterDetailDialog.ClipReview_GC.Clip_GC;
        Assert.Equal((kind.SoldierRace, kind.SoldierClass), (clip.SoldierRace, clip.SoldierClass));
        AssertNoScriptErrors();
    }

    [Theory]
    [InlineData(2000)]
    [InlineData(0)]
    public void EachKindOfShopItemIsBoughtWithGemsAndRefusedWithoutThem(int gems)
    {
        // 2000 gems buys everything at once, and 0 gems buys nothing, so each item shows its paid
        // state or its refused state.
        MenuController menu = Menu(gems: gems);
        ShopTabGUI shop = OpenTab<ShopTabGUI>(menu, TAB_GUI.SHOP);
        ShopXpTomeBookItemSlot xpBook = shop.GetComponentsInChildren<ShopXpTomeBookItemSlot>()[0];
        ShopTrophyTomeBookItemSlot trophyBook = shop.GetComponentsInChildren<ShopTrophyTomeBookItemSlot>()[0];
        ShopTreasureTomeBookSlot treasure = shop.GetComponentsInChildren<ShopTreasureTomeBookSlot>()[0];
        ShopMapItemSlot map = shop.GetComponentsInChildren<ShopMapItemSlot>()[0];
        ShopAvatarSlot avatar = shop.GetComponentsInChildren<ShopAvatarSlot>()[0];
        ShopStickerSlot stickers = shop.GetComponentsInChildren<ShopStickerSlot>()[0];
        // The map's price comes from the design table by map ID, while the other items carry their
        // own price.
        int cost = xpBook.Item.Price + trophyBook.Item.Price + treasure.Item.Price + DesignHelper.GetDesignMapMoney(map.Item.ID)
            + avatar.Item.Price + stickers.Item.Price;
        // If the prices ever add up to more than 2000 gems, the paid case would no longer prove
        // each purchase, so this check guards it.
        Assert.True(cost <= 2000);

        // The treasure is bought last, so its unlock dialog is the one still open when the checks
        // run.
        xpBook.OnTriggerEvent();
        trophyBook.OnTriggerEvent();
        map.OnTriggerEvent();
        avatar.OnTouchEvent();
        stickers.OnTouchEvent();
        treasure.OnTouchEvent();
        Engine.Run(1f);

        // With 2000 gems every item is paid for, leaving 2000 minus cost. With 0 gems every
        // purchase is refused and the balance stays at 0.
        bool paid = gems > 0;
        SavedPlayerData saved = Saved();
        Assert.Equal(paid ? gems - cost : 0, saved.Money);
        Assert.Equal(paid, saved.PlayerXpTomeBookRemain.Exists(book => book.ID == XP_TOME_BOOK.LEVEL_1 && book.number > 0));
        Assert.Equal(paid, saved.PlayerTrophyTomeBookRemain.Exists(book => book.ID == TROPHY_TOME_BOOK.LEVEL_1 && book.number > 0));
        // The treasure adds one more book, XP or trophy, shown in its unlock dialog.
        Assert.Equal(paid ? 3 : 0, saved.PlayerXpTomeBookRemain.Sum(book => book.number) + saved.PlayerTrophyTomeBookRemain.Sum(book => book.number));
        Assert.Equal(paid, menu.MenuGUI.DialogPnl.UnlockTreasureItemDialog.IsActive);
        Assert.Equal(paid, saved.UnlockMap.Contains((byte)map.Item.ID));
        Assert.Equal(paid, saved.UnlockGoldenSkinTypes.Exists(kind => kind.SoldierClass == avatar.Item.Kind.SoldierClass));
        Assert.Equal(paid, saved.UnlockableStickerSets.Contains(stickers.Item.StickerSetID));
        AssertNoScriptErrors();
    }

    [Fact]
    public void GemPacksAreNotPaidByTheStoreAndOnlyAPaidAnswerCreditsGems()
    {
        MenuController menu = Menu();
        ShopPremiumItemSlot pack = OpenTab<ShopTabGUI>(menu, TAB_GUI.SHOP).GetComponentsInChildren<ShopPremiumItemSlot>()[0];
        // Triggering the pack only starts a store purchase. No gems arrive until the store reports
        // it as paid.
        pack.OnTriggerEvent();
        Engine.Run(1f);
        Assert.Equal(0, Saved().Money);

        // Simulates the store's paid answer for this product ID. The gems credited are the amount
        // the design table gives for that ID.
        menu.UnitIAPManager_GO.SimulatePaidForTests(pack.Item.IDInStore);
        Engine.Run(1f);
        int gems = DesignHelper.GetDesignGemByIapID(pack.Item.IDInStore);
        Assert.True(gems > 0);
        Assert.Equal(gems, Saved().Money);
        Assert.Equal(gems.ToString(), menu.MenuGUI.TopGUIPanel_GC.MoneyTxt.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void MapIsBoughtInItsDialogWhenAffordableAndChosenBySwipingTheMapPages()
    {
        // The balance is exactly the ICE map's price, so buying it leaves 0 gems and any dearer
        // map is out of reach.
        MenuController menu = Menu(edit: player => player.PlayerDataFile.Money = DesignHelper.GetDesignMapMoney(MINI_MAP.ICE));
        DialogController dialogs = menu.MenuGUI.DialogPnl;
        StartBattleTabGUI battleTab = menu.MenuGUI.GetTabStartBattleGUI();
        int bought = 0;
        // Counts the purchase callbacks and refreshes the map pages, so a bought map can be chosen
        // by swiping.
        Action onBought = () => { bought++; battleTab.RefreshMap(); };

        // A dearer map: the dialog closes without buying.
        dialogs.ShowDialog(dialogs.ConfirmMiniMapDialog, false, null, MINI_MAP.SMUG, onBought);
        Engine.Run(1f);
        dialogs.ConfirmMiniMapDialog.OnBtnBuyClick();
        Engine.Run(1f);
        Assert.False(dialogs.ConfirmMiniMapDialog.IsActive);
        Assert.Equal(0, bought);
        Assert.DoesNotContain((byte)MINI_MAP.SMUG, Saved().UnlockMap);

        // Now the balance covers the price, so buying runs the callback once and saves the map.
        dialogs.ShowDialog(dialogs.ConfirmMiniMapDialog, false, null, MINI_MAP.ICE, onBought);
        Engine.Run(1f);
        dialogs.ConfirmMiniMapDialog.OnBtnBuyClick();
        Engine.Run(1f);
        Assert.Equal(1, bought);
        Assert.Contains((byte)MINI_MAP.ICE, Saved().UnlockMap);
        Assert.Equal(0, Saved().Money);

        // A swipe to the left shows the next map, which is the one taken into battle.
        GameObject pages = battleTab.MapSlotManager_GC.MapScrollRect.gameObject;
        // The drag begins at the origin and ends 200 units to the left, which makes a leftward
        // swipe.
        Engine.Pointer(pages, "begindrag", new Vector2(0f, 0f));
        Engine.Pointer(pages, "enddrag", new Vector2(-200f, 0f));
        Engine.Run(0.5f);
        // The swipe alone saves the selected map. The battle start then copies it into the scene
        // data.
        Assert.Equal((byte)MINI_MAP.ICE, Saved().SelectedMiniMap);
        battleTab.OnBtnStartBattleOfflinePressed();
        Assert.Equal(MINI_MAP.ICE, PLAYER_SCENE_DATA.SELECTED_MINI_MAP);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TomeBooksChosenForTheNextBattleAreKeptAndSpentWhenItStarts()
    {
        MenuController menu = Menu(edit: player =>
        {
            // Two XP books, so one is left after a battle. Only one trophy book, so the last one
            // is spent.
            player.AddXpTomeBook(XP_TOME_BOOK.LEVEL_2, 2);
            player.AddTrophyTomeBook(TROPHY_TOME_BOOK.LEVEL_1, 1);
        });
        TomeBookBonusController books = menu.MenuGUI.GetTabStartBattleGUI().TomeBookDialog;
        books.OnXpTomeBookTouch();
        Engine.Run(1f);
        // Book slots are picked by the book enum's integer value.
        books.XpDialog.OnBookSlotTouch((int)XP_TOME_BOOK.LEVEL_2);
        books.OnTrophyTomeBookTouch();
        Engine.Run(1f);
        books.TrophyDialog.OnBookSlotTouch((int)TROPHY_TOME_BOOK.LEVEL_1);
        // Closing the book panel keeps the choices and shows their summary.
        books.OnHiddenTouch();
        Engine.Run(1f);
        // The displayed XP bonus for a level-2 XP book.
        Assert.Equal("20%", books.XpDisplayInfoTxt.text);
        Assert.Equal((int)XP_TOME_BOOK.LEVEL_2, Saved().PrevUseXpTomeBook);
        Assert.Equal((int)TROPHY_TOME_BOOK.LEVEL_1, Saved().PrevUseTrophyTomeBook);

        // The choice is there again on the next start, and the battle spends one of each.
        SceneManager.LoadScene(SCENE_NAME.MENU);
        Engine.Run(1f);
        StartBattleTabGUI battleTab = MenuController.Instance.MenuGUI.GetTabStartBattleGUI();
        Assert.Equal((int)XP_TOME_BOOK.LEVEL_2, battleTab.TomeBookDialog.XpDialog.GetSelectedXpTomeBookLevel());
        battleTab.OnBtnStartBattleOfflinePressed();
        // The battle bonuses are the design values for the chosen book levels.
        Assert.Equal(DesignHelper.GetXpTomeBookBonus((int)XP_TOME_BOOK.LEVEL_2), PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS);
        Assert.Equal(DesignHelper.GetTrophyTomeBookBonus((int)TROPHY_TOME_BOOK.LEVEL_1), PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS);
        SavedPlayerData saved = Saved();
        // 2 books minus the one spent leaves 1.
        Assert.Equal(1, saved.PlayerXpTomeBookRemain.Single(book => book.ID == XP_TOME_BOOK.LEVEL_2).number);
        Assert.Equal(0, saved.PlayerTrophyTomeBookRemain.Single(book => book.ID == TROPHY_TOME_BOOK.LEVEL_1).number);
        // The last trophy book is gone, so that choice is cleared; XP books remain, so it stays.
        Assert.Equal(-1, saved.PrevUseTrophyTomeBook);
        Assert.Equal((int)XP_TOME_BOOK.LEVEL_2, saved.PrevUseXpTomeBook);
        AssertNoScriptErrors();
    }

    [Fact]
    public void DueDailyRewardIsClaimedAndTheDialogCountsDownToTheNextOne()
    {
        // A claim 30 hours ago is past the 24-hour rule, so the dialog opens by itself on start.
        MenuController menu = Menu(edit: player => player.PlayerDataFile.DailyDateDayBeginTimeData = DateTime.UtcNow.AddHours(-30));
        Engine.Run(2f);
        DailyRewardDialogController daily = menu.MenuGUI.DialogPnl.DailyRewardDialog;
        Assert.True(daily.IsActive);
        // While a reward is waiting, the close button stays hidden, so the player must claim
        // first.
        Assert.False(daily.DailyCloseBtn.gameObject.activeSelf);
        // The day-one reward is read before claiming, so the gems and books can be compared
        // afterwards.
        DailyDayBonus reward = daily.DailyDayBonuses[0];

        // CurrentDay counts from 1, so its slot sits at index CurrentDay - 1.
        daily.DailyBonusSlots[daily.CurrentDay - 1].OnClaimTouch();
        Engine.Run(5f);
        // Rewards that open a treasure show an unlock dialog. It is tapped away before the checks,
        // and not every reward does this.
        if (menu.MenuGUI.DialogPnl.UnlockTreasureItemDialog.IsActive)
        {
            menu.MenuGUI.DialogPnl.UnlockTreasureItemDialog.OnTouchEvent();
            Engine.Run(3f);
        }
        SavedPlayerData saved = Saved();
        Assert.Equal(reward.GemRewards, saved.Money);
        // Every XP and trophy book the reward lists must now be in the saved counts. The profile
        // held none before.
        Assert.Equal(reward.XpRewards.Sum() + reward.TrophyRewards.Sum(),
            saved.PlayerXpTomeBookRemain.Sum(book => book.number) + saved.PlayerTrophyTomeBookRemain.Sum(book => book.number));
        // The claim moves the streak to day 2 and resets the claim time to now.
        Assert.Equal(2, saved.DailyCurrentDay);
        Assert.InRange((DateTime.UtcNow - saved.DailyDateDayBeginTimeData).TotalMinutes, 0, 1);
        // The next reward is due 24 hours after this claim, and less than a minute has gone by, so
        // the countdown reads 23:59 and some seconds.
        Assert.Matches(@"^23:59:\d\d$", daily.DailyRewardCountdownTxt.text);
        Assert.True(daily.DailyCloseBtn.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TournamentTabCountsDownToTheWeekendWindowAndSwitchesItsViews()
    {
        MenuController menu = Menu();
        TournamentTabGUI tournament = OpenTab<TournamentTabGUI>(menu, TAB_GUI.TOURNAMENT);
        DailyReviewController review = tournament.DailyController.ReviewContent;

        // Weekdays count down to Saturday 00:00 UTC, the weekend to Monday with the button off.
        DateTime now = DateTime.UtcNow;
        bool weekend = now.DayOfWeek == DayOfWeek.Saturday || now.DayOfWeek == DayOfWeek.Sunday;
        // Starts at today's 00:00 UTC and steps forward a day at a time to the first Saturday, or
        // Monday at the weekend. For example, on a Wednesday at 10:00 the target is Saturday
        // 00:00, which is shown as "2 DAY:14:00:00".
        DateTime target = now.Date;
        while (target.DayOfWeek != (weekend ? DayOfWeek.Monday : DayOfWeek.Saturday)) target = target.AddDays(1);
        Assert.Equal(weekend ? review.OpenTxt : review.EndTxt, review.TimeTitleTxt.text);
        Assert.Equal(!weekend, review.BtnFree.interactable);
        Match left = Regex.Match(review.TimeProcessTxt.text, @"^(\d+) DAY:(\d\d):(\d\d):(\d\d)$");
        Assert.True(left.Success, review.TimeProcessTxt.text);
        // Rebuilds the shown days, hours, minutes and seconds as a TimeSpan to compare with the
        // real time left.
        var shown = new TimeSpan(int.Parse(left.Groups[1].Value), int.Parse(left.Groups[2].Value), int.Parse(left.Groups[3].Value), int.Parse(left.Groups[4].Value));
        // Three seconds either way allows for the frames run and the time passed since the text
        // was drawn.
        Assert.InRange((target - now - shown).TotalSeconds, -3, 3);

        tournament.OnBtnWeeklyBtnTouch();
        Engine.Run(1f);
        // The weekly view parks the daily review at y 10000. Going back to daily returns it to 0.
        Assert.Equal(10000f, review.transform.localPosition.y);
        tournament.OnBtnDailyBtnTouch();
        Engine.Run(1f);
        Assert.Equal(0f, review.transform.localPosition.y);
        // Touching the event swaps the review away and puts the active content in its place.
        review.OnEventTouch();
        Engine.Run(1f);
        Assert.Equal(10000f, review.transform.localPosition.y);
        Assert.Equal(0f, tournament.DailyController.ActiveContent.transform.localPosition.y);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SpendingGemsFillsAnAchievementWhoseClaimPaysGemsAndRaisesItsLevel()
    {
        MenuController menu = Menu(gems: 500);
        // Buying the first shop map spends some of the 500 gems. The spend is measured, not
        // assumed.
        OpenTab<ShopTabGUI>(menu, TAB_GUI.SHOP).GetComponentsInChildren<ShopMapItemSlot>()[0].OnTriggerEvent();
        int spent = 500 - Saved().Money;
        StartBattleTabGUI battleTab = OpenTab<StartBattleTabGUI>(menu, TAB_GUI.START_BATTLE);
        // One achievement is ready to claim, so the battle tab shows "1".
        Assert.Equal("1", battleTab.NotificationTxt.text);

        battleTab.OnBtnAchievementTouch();
        Engine.Run(2f);
        AchievementGUISlotController spend = SpendGemsAchievement(menu);
        Assert.Equal(spent.ToString(), spend.ProcessNumberTxt.text);
        // The first level's target is 100 gems spent. The claim below pays 5 gems and raises the
        // target to 1000.
        Assert.Equal("100", spend.ProcessNumberMaxTxt.text);
        spend.OnClaimBtn();
        Engine.Run(3f);

        SavedPlayerData saved = Saved();
        Assert.Equal(500 - spent + 5, saved.Money);
        Assert.Equal(1, saved.PlayerAchievement.Single(data => data.AchievementID == SPEND_GEMS).CurrentLevel);
        Assert.Equal("1000", spend.ProcessNumberMaxTxt.text);
        AssertNoScriptErrors();
    }

    [Fact]
    public void BattleHistoryListsTheSavedBattlesNewestFirstEachWithItsReplay()
    {
        MenuController menu = Menu(edit: player =>
        {
            // Wulfric's battle is a 2:0 win and Bjorn's a 0:2 loss.
            SaveBattle("Wulfric", 2);
            // Keeps the two saves apart in time, so newest first has a clear order: Bjorn, then
            // Wulfric.
            System.Threading.Thread.Sleep(50);
            SaveBattle("Bjorn", 0);
        });
        menu.MenuGUI.GetTabStartBattleGUI().OnBtnActivityLogTouch();
        Engine.Run(2f);
        ActivityLogController log = menu.MenuGUI.DialogPnl.ActivityLogDialog;
        Assert.True(log.IsActive);
        BattleContentLogSlot[] battles = log.BattleContentScrollViewSlots.GetComponentsInChildren<BattleContentLogSlot>();
        Assert.Equal(new[] { "Bjorn", "Wulfric" }, battles.Select(battle => battle.EnemyNameTxt.text));
        // The second row is the win against Wulfric, so only it shows the win title.
        Assert.True(battles[1].TitleResultWinImg.gameObject.activeSelf);
        Assert.False(battles[0].TitleResultWinImg.gameObject.activeSelf);

        // Watching sets replay mode and the battle ID to replay. It does not run the replay.
        battles[1].OnWatchBtnTouch();
        Assert.Equal(GAME_MODE.REPLAY, GAME_SETTING.GAME_MODE);
        Assert.Equal(battles[1].SlotID, PLAYER_SCENE_DATA.REPLAY_BATTLE_ID);
        AssertNoScriptErrors();
    }

    [Fact]
    public void SettingsMuteSoundAndMusicForGoodAndTheProfileShowsThePlayer()
    {
        MenuController menu = Menu();
        AudioSource music = AudioController.Instance.MusicSource;
        Assert.True(music.isPlaying);
        // On a new profile the music plays at the controller's set music volume.
        Assert.Equal(AudioController.MUSIC_VOLUME, music.volume);
        menu.MenuGUI.GetTabStartBattleGUI().OnBtnSettingTouch();
        Engine.Run(1f);
        SettingDialogController settings = menu.MenuGUI.DialogPnl.SettingDialog;
        Assert.Equal(("Sound: ON", "Music: ON"), (settings.SoundStateTxt.text, settings.MusicStateTxt.text));

        settings.OnSoundBtnTouch();
        settings.OnMusicBtnTouch();
        Engine.Run(1f);
        Assert.Equal(("Sound: OFF", "Music: OFF"), (settings.SoundStateTxt.text, settings.MusicStateTxt.text));
        Assert.Equal(0f, music.volume);
        // With sound muted, a button sound leaves every audio source silent.
        AudioController.Instance.PlayButtonSound();
        Assert.DoesNotContain(AudioController.Instance.AudioSources, source => source.isPlaying);
        // The mute choices are saved in the profile, which is what keeps them across starts.
        Assert.True(Saved().IsSoundMute && Saved().IsMusicMute);
        settings.OnCloseBtnTouch();
        Engine.Run(1f);
        Assert.False(settings.IsActive);

        menu.MenuGUI.GetTabStartBattleGUI().OnBtnAvatarInfoTouch();
        Engine.Run(1f);
        ProfileDialogController profile = menu.MenuGUI.DialogPnl.ProfileDialog;
        Assert.Equal(Saved().PlayerName, profile.PlayerNameTxt.text);
        // The profile created for this test has not leveled up, so its level is 1.
        Assert.Equal("1", profile.LevelTxt.text);

        // The next start keeps the music silent.
        SceneManager.LoadScene(SCENE_NAME.MENU);
        Engine.Run(1f);
        Assert.Equal(0f, AudioController.Instance.MusicSource.volume);
        AssertNoScriptErrors();
    }

    /// <summary>
    /// The fetch answers through a task continuation, run on the main thread at the next frame;
    /// then the server's values are in use, or the game's defaults where the server has none.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RemoteConfigValuesInUseAreTheServersOrElseTheDefaults(bool hasServerValues)
    {
        // Without a file the fetch has no server values, so the game's defaults are the ones used.
        if (hasServerValues)
        {
            string config = Path.Combine(SaveFolder, "remote-config.json");
            // The fetch reads this JSON file through the environment variable that Dispose clears.
            File.WriteAllText(config, "{ \"trophies_min\": 100, \"trophies_max\": 120, \"UserFindLevelHigherLower\": 5 }");
            Environment.SetEnvironmentVariable("FIREBASE_REMOTE_CONFIG", config);
        }
        Engine.LoadScene(SCENE_NAME.MENU);
        // After the first frame the fetch has not answered yet. The second frame runs its
        // continuation.
        Engine.Step();
        RemoteConfigController remoteConfig = FirebaseModuleManagerController.Instance.RemoteConfig_GC;
        Assert.False(remoteConfig.IsFetchSuccessful);
        Engine.Step();
        Assert.True(remoteConfig.IsFetchSuccessful);
        int min = 0, max = 0;
        remoteConfig.GetBotTrophiesRange(ref min, ref max);
        // The defaults are -25 to 25 trophies and a level offset of 3. The file's values replace
        // all three.
        Assert.Equal(hasServerValues ? (100, 120, 5) : (-25, 25, 3), (min, max, remoteConfig.GetOffsetLevel()));
        AssertNoScriptErrors();
    }
    #endregion

    #region Rules
    [Theory]
    [InlineData(23.9, false)]
    [InlineData(24.1, true)]
    public void Rule_TheDailyRewardIsDueTwentyFourHoursAfterTheLastClaim(double hoursAgo, bool due)
    {
        // 23.9 hours ago is just short of due and 24.1 hours just past, which brackets the 24-hour
        // rule from both sides.
        MenuController menu = Menu(edit: player => player.PlayerDataFile.DailyDateDayBeginTimeData = DateTime.UtcNow.AddHours(-hoursAgo));
        Engine.Run(2f);
        Assert.Equal(due, DailyCountdownManager.CheckNewDailyBonusAvaible());
        Assert.Equal(due, menu.MenuGUI.DialogPnl.DailyRewardDialog.IsActive);
    }

    [Fact]
    public void Rule_EachAchievementLevelPaysOnceAndTheLastOneOpensATreasure()
    {
        // The count is set high enough that the test can claim all three levels in a row.
        MenuController menu = Menu(edit: player => player.PlayerDataFile.PlayerAchievement.Single(data => data.AchievementID == SPEND_GEMS).CurrentProcessCount = 5000);
        menu.MenuGUI.GetTabStartBattleGUI().OnBtnAchievementTouch();
        Engine.Run(2f);
        AchievementGUISlotController spend = SpendGemsAchievement(menu);
        // The baseline is golden skins plus XP books, to see the treasure add exactly one of
        // either.
        int treasures = Saved().UnlockGoldenSkinTypes.Count + Saved().PlayerXpTomeBookRemain.Sum(book => book.number);

        // Levels 1 and 2 pay their gems, level 3 a treasure (a golden skin or a tome, by the design chances); then nothing is left.
        int[] gemsAfterClaim = { 5, 5 + 15, 5 + 15, 5 + 15 };
        for (int claim = 0; claim < gemsAfterClaim.Length; claim++)
        {
            spend.OnClaimBtn();
            Engine.Run(3f);
            // Claim index 2 is the third level, the one that opens a treasure instead of paying
            // gems.
            if (claim == 2)
            {
                Assert.True(menu.MenuGUI.DialogPnl.UnlockTreasureItemDialog.IsActive);
                Assert.Equal(treasures + 1, Saved().UnlockGoldenSkinTypes.Count + Saved().PlayerXpTomeBookRemain.Sum(book => book.number));
                // The treasure dialog is closed so the remaining claim runs with no dialog over
                // the achievements.
                menu.MenuGUI.DialogPnl.HideDialog(null, false);
            }
            AchievementData data = Saved().PlayerAchievement.Single(achievement => achievement.AchievementID == SPEND_GEMS);
            Assert.Equal(gemsAfterClaim[claim], Saved().Money);
            // The level is claim + 1, capped at MAX_STAR_LEVEL, so the fourth claim must leave the
            // level at the cap.
            Assert.Equal(Math.Min(claim + 1, AchievementManagerController.MAX_STAR_LEVEL), data.CurrentLevel);
        }
        Assert.True(Saved().PlayerAchievement.Single(achievement => achievement.AchievementID == SPEND_GEMS).GotReward);
        AssertNoScriptErrors();
    }

    [Fact]
    public void Rule_EachOfTheThreeDecksKeepsItsOwnFiveSlotsAcrossSwitchesAndRestarts()
    {
        MenuController menu = Menu();
        CardTabGUIController cards = OpenTab<CardTabGUIController>(menu, TAB_GUI.CARDS);
        SOLDIER_CLASS[] original = SavedDeck(0);
        // Dropping slot 0 on slot 4 swaps them, so the first deck's slot 0 now holds what slot 4
        // held.
        Drag(cards.EquippmentSlots[0].AvatarImg.gameObject, cards.EquippmentSlots[4]);
        SOLDIER_CLASS[] first = SavedDeck(0);
        Assert.Equal(original[4], first[0]);
        // Index 2 is the third deck. It starts with the same classes as the first deck did before
        // the swap.
        cards.OnDeckPressed(2);
        Engine.Run(1f);
        // Dropping slot 1 on slot 2 swaps them, so the third deck's slot 1 now holds the original
        // slot 2 class.
        Drag(cards.EquippmentSlots[1].AvatarImg.gameObject, cards.EquippmentSlots[2]);
        SOLDIER_CLASS[] third = SavedDeck(2);
        Assert.Equal(original[2], third[1]);
        // The untouched second deck and the edited first deck are both checked unchanged by the
        // later edit.
        Assert.Equal(original, SavedDeck(1));
        Assert.Equal(first, SavedDeck(0));

        SceneManager.LoadScene(SCENE_NAME.MENU);
        Engine.Run(1f);
        cards = MenuController.Instance.MenuGUI.GetTabCardEquipment();
        // After the restart the last chosen deck is still selected, and its slots are the third
        // deck's.
        Assert.Equal(2, cards.SelectedDeckIndex);
        Assert.Equal(third, cards.EquippmentSlots.Select(slot => slot.ClassID).ToArray());
        cards.OnDeckPressed(0);
        Engine.Run(1f);
        Assert.Equal(first, cards.EquippmentSlots.Select(slot => slot.ClassID).ToArray());
        AssertNoScriptErrors();
    }
    #endregion

    #region Helpers
    /// <summary>
    /// The achievement ID looked up both in the saved achievement data and among the dialog's
    /// slots.
    /// </summary>
    private const int SPEND_GEMS = 12;

    /// <summary>
    /// The menu of a player past both tutorials with the given gems and the daily reward just
    /// claimed (edit may change any of it): the first start makes the profile, edit changes it,
    /// and the menu starts again over the saved files.
    /// </summary>
    private static MenuController Menu(int gems = 0, Action<PlayerData> edit = null)
    {
        // The first start creates the profile and its save files in the temporary folder.
        StartMenu();
        PlayerData player = PlayerData.Instance;
        player.PlayerDataFile.IsPassedMenuTutorial = true;
        player.PlayerDataFile.IsPassedGamePlayTutorial = true;
        player.PlayerDataFile.Money = gems;
        // A claim at this moment keeps the daily reward dialog from opening, since it is due only
        // 24 hours later.
        player.PlayerDataFile.DailyDateDayBeginTimeData = DateTime.UtcNow;
        // edit runs after these defaults, so it can override any of them, gems included.
        edit?.Invoke(player);
        // Saves the edited profile and starts the menu over it, so each test sees the values as
        // loaded from disk.
        return RestartMenu(player);
    }

    private static T OpenTab<T>(MenuController menu, TAB_GUI tab) where T : TabGUI
    {
        // Tab buttons and tab contents are both indexed by the TAB_GUI value. The cast fails if T
        // does not match that tab.
        menu.MenuGUI.OnTabPressed((int)tab);
        Engine.Run(1f);
        return (T)menu.MenuGUI.TabGUIContents[(int)tab];
    }

    /// <summary>
    /// A card dragged by the player onto a slot and let go there.
    /// </summary>
    private static void Drag(GameObject card, Component onto)
    {
        // The drop point is the target slot's position. The drag starts from the card's own
        // position.
        Vector2 at = onto.transform.position;
        Engine.Pointer(card, "begindrag", card.transform.position);
        Engine.Pointer(card, "drag", at);
        // The drop is sent to the target before enddrag goes to the card, the same order a real
        // pointer produces.
        Engine.Pointer(onto.gameObject, "drop", at);
        Engine.Pointer(card, "enddrag", at);
        // One second of frames lets the move be applied and saved before the callers read the deck
        // files.
        Engine.Run(1f);
    }

    /// <summary>
    /// Single throws unless exactly one achievement slot carries this ID.
    /// </summary>
    private static AchievementGUISlotController SpendGemsAchievement(MenuController menu) =>
        menu.MenuGUI.DialogPnl.AchievementDialog.GetComponentsInChildren<AchievementGUISlotController>().Single(slot => slot.AchievementID == SPEND_GEMS);

    /// <summary>
    /// A card counts as owned when any unlocked kind has the same class, whatever its race.
    /// </summary>
    private static List<CharacterSoldierKind> LockedCards(PlayerData player) =>
        ALL_AVAILABLE_CHARACTER_CARDS.CHARACTERS.Where(card => !player.UnlockSoldierKinds.Exists(kind => kind.SoldierClass == card.SoldierClass)).ToList();

    private static void SaveBattle(string enemy, int homeScores)
    {
        // Zero skin types for all five units of each side.
        int[] five = { 0, 0, 0, 0, 0 };
        var result = new SavedBattleResultData
        {
            HomeName = "Alice", ClientName = enemy, HomeClientScores = homeScores, ClientScores = 2 - homeScores,
            HomeClientRaces = new[] { 1, 1, 1, 1, 2 }, HomeClientClasses = new[] { 2, 3, 4, 5, 10 }, HomeSkinTypes = five,
            ClientRaces = new[] { 1, 1, 1, 1, 2 }, ClientClasses = new[] { 2, 3, 4, 5, 10 }, ClientSkinTypes = five,
        };
        // The battle is saved with empty command lists on both sides.
        GameDataHelper.SaveBattleData(new PipeCommandList(), result, new PipeCommandList());
    }

    /// <summary>
    /// These loaders read the files in the save folder, so they show only what the game has
    /// actually saved.
    /// </summary>
    private static SavedPlayerData Saved() => (SavedPlayerData)GameDataHelper.LoadPlayerData();

    private static SavedPlayerStuffData SavedStuff() => (SavedPlayerStuffData)GameDataHelper.LoadPlayerStuffData();

    private static PlayerDecks SavedDecks() => (PlayerDecks)GameDataHelper.LoadPlayerEquipmentDeckCard();

    /// <summary>
    /// Deck classes are stored as numbers and cast back to SOLDIER_CLASS for comparison.
    /// </summary>
    private static SOLDIER_CLASS[] SavedDeck(int deck) => SavedDecks().Decks[deck].CLASSES.Select(c => (SOLDIER_CLASS)c).ToArray();

    private static List<SOLDIER_CLASS> Owned(SavedPlayerData saved) => saved.UnlockSoldierClasses.Select(c => (SOLDIER_CLASS)c).ToList();
    #endregion
}
