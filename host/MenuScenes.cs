// The menu scene, standing in for its scene file: the root objects (the profile, design data and
// other kept singletons, then the menu's own), the array lengths and element types wiring can't
// guess, the inspector values the code relies on (tab ids, companion components), the prefab
// fields turned into templates, and the prefabs the menu loads by path.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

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
        // One per VIP tier of the daily reward.
        Engine.Hint(typeof(DailyRewardDialogController), "VipDisplayEffects", DAILY_VIP_TIERS, typeof(ParticleSystem));
        Engine.Hint(typeof(DailyRewardDialogController), "VipProcessCores", DAILY_VIP_TIERS, typeof(RectTransform));
        Engine.Hint(typeof(DailyRewardDialogController), "VipImgs", DAILY_VIP_TIERS, typeof(RectTransform));
        #endregion

        #region Prefabs loaded by path
        foreach (string path in new[] { "Prefabs/GUI/Menu/Tutorial/TutMenuFrameHighlight", "Prefabs/GUI/Menu/Tutorial/TutInfoHighlight", "Prefabs/GUI/Menu/Tutorial/TutBottomSlotHighlight" })
            Engine.RegisterPrefab(path, typeof(Image), typeof(Animator));
        Engine.RegisterPrefab(GAME_PATH.GUI_TOME_BOOK_DISPLAY_EFFECT, typeof(ParticleSystem));
        Engine.RegisterPrefab(GAME_PATH.GUI_GEM_DISPLAY_EFFECT, typeof(ParticleSystem));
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

        // One map page (and one map in the buy dialog) per map; one tome book slot per level.
        MapContentManager maps = Find<MapContentManager>(all);
        for (int i = 0; i < maps.MapSlotPrefabs.Length; i++) maps.MapSlotPrefabs[i].MapId = (MINI_MAP)i;
        ConfirmMiniMapDialogController mapDialog = Find<ConfirmMiniMapDialogController>(all);
        for (int i = 0; i < mapDialog.MapContentSlotPrefabs.Length; i++) mapDialog.MapContentSlotPrefabs[i].MapId = (MINI_MAP)i;
        XpTomeBookDialog xpBooks = Find<XpTomeBookDialog>(all);
        for (int i = 0; i < xpBooks.Slots.Length; i++) xpBooks.Slots[i].TomeBookID = (XP_TOME_BOOK)i;
        TrophyTomeBookDialog trophyBooks = Find<TrophyTomeBookDialog>(all);
        for (int i = 0; i < trophyBooks.Slots.Length; i++) trophyBooks.Slots[i].TomeBookID = (TROPHY_TOME_BOOK)i;

        // The daily reward's slot layouts, one per tier length: a row of slots 150 apart.
        DailyRewardDialogController daily = Find<DailyRewardDialogController>(all);
        daily.VipBonusPosList = new List<DailyBonusVipPositionList>();
        for (int days = 1; days <= DAILY_MAX_DAYS; days++)
        {
            var layout = new DailyBonusVipPositionList { SlotPositionList = new List<Vector3>() };
            for (int i = 0; i < days; i++) layout.SlotPositionList.Add(new Vector3((i - (days - 1) / 2f) * 150f, 0f, 0f));
            daily.VipBonusPosList.Add(layout);
        }

        all.AddRange(PrefabFieldsToTemplates(scene));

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

    static T Find<T>(List<GameObject> all) where T : Component => FindAll<T>(all)[0];

    static List<T> FindAll<T>(List<GameObject> all) where T : Component
    {
        var found = new List<T>();
        foreach (GameObject root in all) found.AddRange(root.GetComponentsInChildren<T>(true));
        return found;
    }

    // Adds a companion component C to every object carrying T.
    static void AddTo<T, C>(List<GameObject> all) where C : Component
    {
        foreach (GameObject root in all)
            foreach (T owner in root.GetComponentsInChildren<T>(true))
                if ((owner as Component).GetComponent<C>() == null) (owner as Component).gameObject.AddComponent<C>();
    }

    /// <summary>
    /// Inspector references to prefabs (fields named ...Prefab..., single or arrays) point at assets,
    /// not at scene objects: the children wiring made for them become templates, out of the scene,
    /// keeping the plain values set on them here.
    /// </summary>
    static List<GameObject> PrefabFieldsToTemplates(Scene scene)
    {
        var templates = new List<GameObject>();
        var owners = new List<Component>();
        foreach (GameObject root in scene.GetRootGameObjects()) owners.AddRange(root.GetComponentsInChildren<Component>(true));
        foreach (Component owner in owners)
        {
            if (owner == null || owner is Transform) continue;
            for (Type t = owner.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.Name.Contains("Prefab")) continue;
                    if (f.FieldType.IsArray && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var items = (Array)f.GetValue(owner);
                        for (int i = 0; items != null && i < items.Length; i++)
                            items.SetValue(ToTemplate(owner, t, f.Name + i, f.FieldType.GetElementType(), items.GetValue(i), templates), i);
                    }
                    else if (typeof(Object).IsAssignableFrom(f.FieldType))
                        f.SetValue(owner, ToTemplate(owner, t, f.Name, f.FieldType, f.GetValue(owner), templates));
                }
        }
        return templates;
    }

    static object ToTemplate(Component owner, Type ownerType, string name, Type type, object value, List<GameObject> templates)
    {
        GameObject child = value switch { Component c => c ? c.gameObject : null, GameObject g => g, _ => null };
        if (child == null || child.transform.parent != owner.transform || child.name != name) return value;
        string path = "Prefabs/Scene/" + ownerType.Name + "/" + name;
        Component[] parts = child.GetComponents<Component>();
        Engine.RegisterPrefab(path, Array.ConvertAll(Array.FindAll(parts, p => !(p is Transform)), p => p.GetType()));
        GameObject template = Resources.Load<GameObject>(path);
        templates.Add(template);
        foreach (Component part in parts)
        {
            if (part is Transform) continue;
            Component copy = template.GetComponent(part.GetType());
            for (Type t = part.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.FieldType.IsPrimitive || f.FieldType.IsEnum || f.FieldType == typeof(string))) f.SetValue(copy, f.GetValue(part));
        }
        Object.DestroyImmediate(child);
        return type == typeof(GameObject) ? template : template.GetComponent(type);
    }
    #endregion
}
