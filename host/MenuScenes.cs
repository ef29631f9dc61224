// The menu scene, standing in for its scene file: the root objects (the profile, design data and
// other kept singletons, then the menu's own), the array lengths and element types wiring can't
// guess, the inspector values the code relies on (tab ids, companion components), the prefab
// fields turned into templates, and the prefabs the menu loads by path.
using System;
using System.Collections.Generic;
using System.Reflection;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static SceneParts;

public static class MenuScenes
{
    public static void Register()
    {
        #region Menu
        Engine.RegisterScene(SCENE_NAME.MENU, MenuRoots, SetUpMenuScene);
        Engine.Hint(typeof(MenuGUIController), "MenuSelectTabs", 6, typeof(MenuSelectTab));
        Engine.Hint(typeof(MenuGUIController), "TabGUIContents", 6, typeof(StartBattleTabGUI), typeof(CardTabGUIController),
            typeof(ShopTabGUI), typeof(TournamentTabGUI), typeof(ClansTabGUI), typeof(TVChannelTabGUI));
        Engine.Hint(typeof(CardTabGUIController), "EquippmentSlots", 5, typeof(EquippmentSlotGUI));
        Engine.Hint(typeof(MapContentManager), "MapSlotPrefabs", 4, typeof(MapContentSlot));
        Engine.Hint(typeof(ConfirmMiniMapDialogController), "MapContentSlotPrefabs", 4, typeof(MapContentSlot));
        Engine.Hint(typeof(CardTabGUIController), "DeckActiveImgs", 3, typeof(Image));
        Engine.Hint(typeof(CardTabGUIController), "EquippedSlotCanvasGroups", 5, typeof(CanvasGroup));
        Engine.Hint(typeof(XpTomeBookDialog), "Slots", 5, typeof(XpTomeBookSlot));
        Engine.Hint(typeof(TrophyTomeBookDialog), "Slots", 5, typeof(TrophyTomeBookSlot));
        // Each side's five cards in a battle history entry.
        Engine.Hint(typeof(BattleContentLogSlot), "PlayerEquippmentImgs", 5, typeof(Image));
        Engine.Hint(typeof(BattleContentLogSlot), "EnemyEquippmentImgs", 5, typeof(Image));
        // One per VIP tier of the daily reward.
        Engine.Hint(typeof(DailyRewardDialogController), "VipDisplayEffects", DAILY_VIP_TIERS, typeof(ParticleSystem));
        Engine.Hint(typeof(DailyRewardDialogController), "VipProcessCores", DAILY_VIP_TIERS, typeof(RectTransform));
        Engine.Hint(typeof(DailyRewardDialogController), "VipImgs", DAILY_VIP_TIERS, typeof(RectTransform));
        // An achievement's three star levels.
        Engine.Hint(typeof(AchievementGUISlotController), "StarImgs", 3, typeof(Image));
        #endregion

        #region Prefabs loaded by path
        foreach (string path in new[] { "Prefabs/GUI/Menu/Tutorial/TutMenuFrameHighlight", "Prefabs/GUI/Menu/Tutorial/TutInfoHighlight", "Prefabs/GUI/Menu/Tutorial/TutBottomSlotHighlight" })
            Engine.RegisterPrefab(path, typeof(Image), typeof(Animator));
        Engine.RegisterPrefab(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT, typeof(ParticleSystem));
        Engine.RegisterPrefab(GAME_PATH.GUI_GEM_DISPLAY_EFFECT, typeof(ParticleSystem));
        RegisterReviewClips();
        #endregion
    }

    #region Menu
    // Kept singletons first (their Awake keeps the first instance and drops later copies), then the
    // menu's own objects; Awake runs in this order.
    static readonly Type[] MenuRoots =
    {
        typeof(GameDesignDataController), typeof(PlayerData), typeof(LocalizationManager), typeof(AudioClipDefines),
        typeof(LoadingController), typeof(AchievementManagerController), typeof(TreasureBonusManager), typeof(NetworkManager),
        typeof(AudioController), typeof(FirebaseModuleManagerController), typeof(IAPManagerController), typeof(ResourceManager),
        typeof(MenuController), typeof(MenuGUIController), typeof(TutorialMenuController), typeof(DragCardInfoTxtController),
        typeof(MenuBackgroundApplicationController), typeof(DailyCountdownManager), typeof(MenuSwipeTabController),
        typeof(MenuTestWinLoseDebug),
    };

    const int DAILY_VIP_TIERS = 5, DAILY_MAX_DAYS = 10;

    /// <summary>
    /// Plain inspector values first (they are copied into the templates), then the prefab fields
    /// become templates, then the companion components go onto scene objects and templates alike.
    /// </summary>
    static void SetUpMenuScene(Scene scene)
    {
        var all = new List<GameObject>(scene.GetRootGameObjects());

        // Each tab's id is its place in TAB_GUI, its button is titled after it; a tab hides by moving
        // its whole panel away.
        MenuGUIController menuGUI = Find<MenuGUIController>(all);
        for (int i = 0; i < menuGUI.TabGUIContents.Length; i++)
        {
            TabGUI tab = menuGUI.TabGUIContents[i];
            tab.TabID = (TAB_GUI)i;
            Object.DestroyImmediate(tab.TabPnl.gameObject);
            tab.TabPnl = (RectTransform)tab.transform;
            menuGUI.MenuSelectTabs[i].TitleTxt.text = tab.TabID.ToString().Replace('_', ' ');
        }

        // One map page (and one map in the buy dialog) per map; one tome book slot per level, with its icon.
        MapContentManager maps = Find<MapContentManager>(all);
        for (int i = 0; i < maps.MapSlotPrefabs.Length; i++) maps.MapSlotPrefabs[i].MapId = (MINI_MAP)i;
        // The map pages snap on the map scroll view, whose content holds the map slots.
        maps.MapScrollRect.content = (RectTransform)maps.ScrollViewContent;
        Object.DestroyImmediate(maps.ScrollSnap_GC.gameObject);
        maps.ScrollSnap_GC = maps.MapScrollRect.gameObject.AddComponent<UnityEngine.UI.Extensions.ScrollSnap>();
        ConfirmMiniMapDialogController mapDialog = Find<ConfirmMiniMapDialogController>(all);
        for (int i = 0; i < mapDialog.MapContentSlotPrefabs.Length; i++) mapDialog.MapContentSlotPrefabs[i].MapId = (MINI_MAP)i;
        XpTomeBookDialog xpBooks = Find<XpTomeBookDialog>(all);
        for (int i = 0; i < xpBooks.Slots.Length; i++)
        {
            xpBooks.Slots[i].TomeBookID = (XP_TOME_BOOK)i;
            xpBooks.Slots[i].XpBookIconImg.sprite = new Sprite { name = "XpTomeBook" + (i + 1) };
        }
        TrophyTomeBookDialog trophyBooks = Find<TrophyTomeBookDialog>(all);
        for (int i = 0; i < trophyBooks.Slots.Length; i++)
        {
            trophyBooks.Slots[i].TomeBookID = (TROPHY_TOME_BOOK)i;
            trophyBooks.Slots[i].TrophyBookIconImg.sprite = new Sprite { name = "TrophyTomeBook" + (i + 1) };
        }

        // The daily reward's slot layouts, one per tier length: a row of slots 150 apart.
        DailyRewardDialogController daily = Find<DailyRewardDialogController>(all);
        daily.VipBonusPosList = new List<DailyBonusVipPositionList>();
        for (int days = 1; days <= DAILY_MAX_DAYS; days++)
        {
            var layout = new DailyBonusVipPositionList { SlotPositionList = new List<Vector3>() };
            for (int i = 0; i < days; i++) layout.SlotPositionList.Add(new Vector3((i - (days - 1) / 2f) * 150f, 0f, 0f));
            daily.VipBonusPosList.Add(layout);
        }

        // The treasure dialog's reward items at their full size.
        Find<UnlockTreasureItemDialog>(all).OriginScale = Vector3.one;

        all.AddRange(PrefabFieldsToTemplates(scene));

        // Buttons the game refuses by disabling them call their handlers from their On Click list.
        Engine.AddPersistentListener(daily.DailyBonusSlotPrefab.ClaimBtn.onClick, daily.DailyBonusSlotPrefab.OnClaimTouch);
        AchievementGUISlotController achievement = Find<AchievementDialogController>(all).AchievementGUISlotPrefab;
        Engine.AddPersistentListener(achievement.ClaimRewardBtn.onClick, achievement.OnClaimBtn);

        // Components the code fetches with GetComponent on the same object.
        AddTo<TabGUI, CanvasGroup>(all);
        AddTo<FreeBaseDialog, CanvasGroup>(all);
        AddTo<MapContentManager, CanvasGroup>(all);
        AddTo<ScrollViewSnapPagingController, CanvasGroup>(all);
        AddTo<DailyActiveController, CanvasGroup>(all);
        AddTo<DailyReviewController, CanvasGroup>(all);
        AddTo<DragCardInfoTxtController, Text>(all);
        menuGUI.TutHand.gameObject.AddComponent<Image>();
        AddTo<SummonDetailInfo, Image>(all);
        foreach (SummonDetailInfo summon in FindAll<SummonDetailInfo>(all)) summon.StatePnl.gameObject.AddComponent<CanvasGroup>();
        AddTo<XpTomeBookSlot, Button>(all);
        AddTo<TrophyTomeBookSlot, Button>(all);
        foreach (TomeBookBonusController tomeBook in FindAll<TomeBookBonusController>(all)) tomeBook.TomeBookSelectedEffectPrefab.gameObject.AddComponent<ParticleSystem>();
        foreach (ShopTabGUI shop in FindAll<ShopTabGUI>(all)) shop.ItemGroupNamePrefab.gameObject.AddComponent<Text>();
        foreach (ShopPremiumItemSlot slot in FindAll<ShopPremiumItemSlot>(all)) slot.EffectPrefab.AddComponent<ParticleSystem>();
        foreach (ShopXpTomeBookItemSlot slot in FindAll<ShopXpTomeBookItemSlot>(all)) slot.HighlightEffectPrefab.gameObject.AddComponent<ParticleSystem>();
        foreach (ShopTrophyTomeBookItemSlot slot in FindAll<ShopTrophyTomeBookItemSlot>(all)) slot.HighlightEffectPrefab.gameObject.AddComponent<ParticleSystem>();

        // The deck row: five slots 150 apart on the deck panel, below the card collection.
        CardTabGUIController cards = Find<CardTabGUIController>(all);
        cards.BottomEquipmentCardPnl.localPosition = new Vector3(0f, -400f, 0f);
        cards.BottomEquipmentCardPnl.sizeDelta = new Vector2(800f, 250f);
        for (int i = 0; i < cards.EquippmentSlots.Length; i++)
        {
            cards.EquippmentSlots[i].transform.localPosition = new Vector3((i - 2) * 150f, -400f, 0f);
            cards.EquippmentSlots[i].C_RectTransform.sizeDelta = new Vector2(140f, 180f);
        }

        // Card slots: the card image is dragged, the slot takes drops and taps.
        foreach (EquippmentSlotGUI slot in FindAll<EquippmentSlotGUI>(all))
        {
            if (slot.GetComponent<CanvasGroup>() == null) slot.gameObject.AddComponent<CanvasGroup>();
            if (slot.GetComponent<DroppedSlot>() == null) slot.gameObject.AddComponent<DroppedSlot>().EquipmentSlot = slot;
            if (slot.GetComponent<TouchEquipmentSlotGUIController>() == null) slot.gameObject.AddComponent<TouchEquipmentSlotGUIController>();
            GameObject card = slot.AvatarImg.gameObject;
            if (card.GetComponent<CanvasGroup>() == null) card.AddComponent<CanvasGroup>();
            if (card.GetComponent<DragHandeler>() == null) card.AddComponent<DragHandeler>().EquippmentSlot = slot;
        }

        // The review clip is loaded at run time; the scene holds none.
        foreach (ClipReviewController review in FindAll<ClipReviewController>(all))
        {
            if (review.Clip_GC != null) Object.DestroyImmediate(review.Clip_GC.gameObject);
            review.Clip_GC = null;
        }
    }

    #region Review clips
    // The card details' review clip of each unit (ClipReviewController's paths): a panel with the unit, a
    // training dummy (with the buff shown on it) and their land; units with special attacks have their own
    // controller: repeated shots, a buff on the target, a bomb, summoned minions, a rider on a mount.
    static readonly (SOLDIER_RACE race, SOLDIER_CLASS first, SOLDIER_CLASS last)[] ReviewUnits =
    {
        (SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN, SOLDIER_CLASS.GLADIATOR), (SOLDIER_RACE.ELF, SOLDIER_CLASS.HUNTRESS, SOLDIER_CLASS.ANGEL),
        (SOLDIER_RACE.ORC, SOLDIER_CLASS.BEAST, SOLDIER_CLASS.WINGS_RIDER), (SOLDIER_RACE.UNDEAD, SOLDIER_CLASS.SKELETON, SOLDIER_CLASS.BOMB_SHIP),
    };

    static Type ReviewType(SOLDIER_CLASS c) => c switch
    {
        SOLDIER_CLASS.SPEARMAN => typeof(ClipSpineChainAttackReviewController),
        SOLDIER_CLASS.PRIEST or SOLDIER_CLASS.SHAMAN => typeof(ClipSpineBuffEffectReviewController),
        SOLDIER_CLASS.DRUID => typeof(ClipSpineBuffEffectHasEndAnimReviewController),
        SOLDIER_CLASS.BOMB_BAT => typeof(ClipSpineBombReviewController),
        SOLDIER_CLASS.NECROMANCER or SOLDIER_CLASS.TREANT or SOLDIER_CLASS.BOMB_SHIP => typeof(ClipSpineSummonReviewController),
        SOLDIER_CLASS.WINGS_RIDER => typeof(ClipSpineFusionReviewController),
        _ => typeof(ClipSpineReviewController),
    };

    static void RegisterReviewClips()
    {
        string Title(Enum e) => string.Concat(Array.ConvertAll(e.ToString().Split('_'), w => w[0] + w.Substring(1).ToLowerInvariant()));
        foreach (var (race, first, last) in ReviewUnits)
            for (SOLDIER_CLASS c = first; c <= last; c++)
            {
                if (c.ToString().EndsWith("_MINION")) continue;
                string path = "Prefabs/GUI/Menu/Dialog/InfoDetailReview/" + Title(race) + "/" + Title(c) + "Review";
                Engine.RegisterPrefab(path, ReviewType(c));
                ClipSpineReviewController clip = Resources.Load<GameObject>(path).GetComponent<ClipSpineReviewController>();
                clip.SoldierRace = race;
                clip.SoldierClass = c;
                SkeletonGraphic unit = Part<SkeletonGraphic>(clip.ParentPnl, "Unit", GAME_TAG.REVIEW_UNIT, -150f);
                SkeletonGraphic dummy = Part<SkeletonGraphic>(clip.ParentPnl, "Dummy", GAME_TAG.REVIEW_DUMMY, 150f);
                Part<SkeletonGraphic>(dummy.transform, "Buff", "Untagged", 0f);
                Part<Image>(clip.ParentPnl, "Land", GAME_TAG.REVIEW_LAND, 0f);
                switch (clip)
                {
                    case ClipSpineBuffEffectHasEndAnimReviewController buff:
                        buff.StartAnimationName = "anim_start"; buff.IdleAnimationName = "anim_idle"; buff.EndAnimationName = "anim_end";
                        buff.BUFF_END_ANIM_DURATION = 0.5f;
                        break;
                    case ClipSpineFusionReviewController fusion:
                        Part<SkeletonGraphic>(unit.transform, "RisingAnimal", "Untagged", 0f);
                        fusion.SpineSoldierRace = fusion.SpineAnimalRace = race;
                        fusion.SpineSoldierClass = fusion.SpineAnimalClass = c;
                        break;
                    case ClipSpineSummonReviewController summon:
                        Object.DestroyImmediate(summon.UnitSummonSkeleton.gameObject);
                        summon.UnitSummonSkeleton = unit;
                        Part<SkeletonGraphic>(clip.ParentPnl, "Minion", GAME_TAG.REVIEW_UNIT, -50f);
                        summon.MinionRace = race;
                        summon.MinionClass = c + 1; // each minion follows its summoner in SOLDIER_CLASS
                        summon.SummonDuration = 1f;
                        break;
                }
            }
    }

    // A new part of a prefab template (made inactive, so it wakes only in the copies).
    static T Part<T>(Transform parent, string name, string tag, float x) where T : Component
    {
        var go = new GameObject(name) { tag = tag };
        go.SetActive(false);
        T part = go.AddComponent<T>();
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, 0f, 0f);
        go.SetActive(true);
        return part;
    }
    #endregion
    #endregion
}
