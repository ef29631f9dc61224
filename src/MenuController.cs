using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The menu scene's hub, its counterpart of GameManagerController: loads the profile, starts the
/// menu GUI, applies the rewards of the last battle, and leaves for the battle, replay and tutorial
/// scenes with what they read from PLAYER_SCENE_DATA.
/// </summary>
public class MenuController : PineGameObject
{
    public static MenuController Instance;

    public MenuGUIController MenuGUI;
    public ResourceManager Resource_GC;
    public PlayerData PlayerData_GC;
    public UnitIAPManager UnitIAPManager_GO;
    public DailyCountdownManager DailyCountdown_GC;
    public MenuBackgroundApplicationController MenuBackgroundApplication_GC;

    [Header("Remote config")]
    public float RemoteConfigWaitTime = 5f;
    public float VertifyWaitTime = 10f;

    private bool _IsLeavingScene;

    // Tome books taken for a match search, given back if the search is cancelled.
    private int _UsedXpTomeBook = -1;
    private int _UsedTrophyTomeBook = -1;

    #region Initialize
    protected override void Awake()
    {
        base.Awake();
        CreateSingleton<MenuController>(ref Instance, false, false);
        // The profile holder is kept from an earlier scene, so the kept instance is used.
        if (PlayerData.Instance != null) PlayerData_GC = PlayerData.Instance;
    }

    private void OnDestroy()
    {
        if (Instance == this) Instance = null;
    }

    /// <summary>
    /// Order matters: the profile and the game mode come before the GUI, which reads both.
    /// </summary>
    private void Start()
    {
        _IsLeavingScene = false;

        PlayerData_GC.LoadPlayerData();
        PlayerData_GC.InitializePlayerDeckData();
        SavedPlayerData playerDataFile = PlayerData_GC.PlayerDataFile;

        GAME_SETTING.GAME_MODE = playerDataFile.IsPassedMenuTutorial ? GAME_MODE.OFFLINE : GAME_MODE.TUTORIAL;

        if (LocalizationManager.Instance.LocalizationDictionary.Count == 0)
        {
            LocalizationManager.Instance.Initialize(GAME_SETTING.LANGUAGE);
        }

        Resource_GC.Initialize();
        Resource_GC.LoadSlotDetailAvatarAssets();
        Resource_GC.LoadSlotDetailAvatarGoldenAssets();
        Resource_GC.LoadMenuGUIAssets();
        Resource_GC.LoadMiniMapAssets();

        MenuGUI.Initialize();
        MenuGUI.VersionUpdateDialog_GO.Initialize();
        MenuGUI.VersionUpdateDialog_GO.HideDialog(null, false);
        MenuBackgroundApplication_GC.Initialize();
        LocalizationManager.Instance.LocalizeGameTexts();

        // A paid store purchase credits its gems through the in-game purchase manager.
        UnitIAPManager_GO.OnPurchaseSucceeded += IAPManagerController.Instance.OnIAPPremiumBuyCallback;

        AudioController.Instance.PlayMusic(AudioClipDefines.Instance.BG_INGAME_MAIN_MENU, true);

        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            // Rewards and daily popups wait until the tutorial is over.
            TutorialMenuController.Instance.DisplayTutorial();
        }
        else
        {
            // Applies a pending battle bonus first; the daily countdown starts once it is done.
            ProcessGainXP();

            // Back from a replay: the battle log opens again where the player left it.
            if (PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU)
            {
                PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU = false;
                MenuGUI.DialogPnl.ShowActivityLog(false);
                MenuGUI.DialogPnl.GetActivityLogDialog().SetBattleLogScrollViewOffsetToIndexChild(PLAYER_SCENE_DATA.BATTLE_LOG_SCROLLVIEW_OFFSET);
            }
        }

        StartCoroutine(CheckNewVersionCoroutine());
    }
    #endregion

    #region Post-battle rewards
    /// <summary>
    /// One step of the pending battle bonus (none pending: the menu is ready and the daily
    /// countdown starts): the XP (at most one level per step), trophies and gems
    /// are applied and saved, then counted up on the top panel. The panel calls back here when a
    /// step ends without a level-up; the level-up dialog calls back when it is closed. A level-up
    /// leaves its bonus XP (and any surplus that fills the next level) for the next step.
    /// </summary>
    public void ProcessGainXP()
    {
        SavedPlayerData playerDataFile = PlayerData_GC.PlayerDataFile;
        if (!playerDataFile.IsHaveBonus)
        {
            MenuGUI.RefreshTopGUI();
            MenuGUI.RefreshLeftTab();
            DailyCountdown_GC.StopCountdown();
            DailyCountdown_GC.StartCountdDown();
            return;
        }

        int thisLevel = playerDataFile.Level;
        int thisXP = playerDataFile.LevelXP;
        int thisMaxXP = playerDataFile.Design_Data.NextLevelExpPoint;
        int thisTrophyXP = playerDataFile.TrophyEXP;
        int thisMoney = playerDataFile.Money;

        bool isLevelUp = PlayerData_GC.IncreasePlayerXP(playerDataFile.BonusExp);
        PlayerData_GC.AddBonusAfterBattle(playerDataFile.BonusMoney, playerDataFile.BonusTrophy);
        playerDataFile.BonusExp = 0;
        playerDataFile.BonusClan = 0;
        playerDataFile.BonusMoney = 0;
        playerDataFile.BonusTrophy = 0;
        playerDataFile.IsHaveBonus = false;

        CharacterSoldierKind[] newCards = new CharacterSoldierKind[0];
        if (isLevelUp)
        {
            newCards = UnlockLevelUpCards(playerDataFile.Level);
            // The level-up bonus is looked up one below the new level, as the debug panel does.
            PlayerData_GC.AddBonusAfterBattle(DesignHelper.GetDesignBonusMoneyLevelUp(playerDataFile.Level - 1), 0);
            playerDataFile.BonusExp = DesignHelper.GetDesignBonusXPLevelUp(playerDataFile.Level - 1);
            playerDataFile.IsHaveBonus = playerDataFile.Level < GAME_SETTING.MAX_PLAYER_LEVEL
                && (playerDataFile.BonusExp > 0 || playerDataFile.LevelXP >= playerDataFile.Design_Data.NextLevelExpPoint);
        }
        PlayerData_GC.SavePlayerData();

        // A level-up fills the bar to the old maximum; the new level is shown after the dialog.
        int desXP = isLevelUp ? thisMaxXP : playerDataFile.LevelXP;
        MenuGUI.ProcessGainXP(isLevelUp, thisLevel, thisXP, thisMaxXP, playerDataFile.Design_Data.NextLevelExpPoint, 0,
            thisTrophyXP, thisMoney, desXP, 0, playerDataFile.TrophyEXP, playerDataFile.Money, newCards);
    }

    /// <summary>
    /// The cards first available at the new level join the collection, marked new in the Cards tab.
    /// </summary>
    private CharacterSoldierKind[] UnlockLevelUpCards(int level)
    {
        CharacterSoldierKind[] cards = DesignHelper.GetDesignUnlockNewCharacterByLevel(level);
        List<CharacterSoldierKind> newCards = new List<CharacterSoldierKind>();
        for (int i = 0; i < cards.Length; i++)
        {
            if (PlayerData_GC.UnlockSoldierKinds.Exists(kind => kind.SoldierRace == cards[i].SoldierRace && kind.SoldierClass == cards[i].SoldierClass))
            {
                continue;
            }
            PlayerData_GC.UnlockCharacterCard(cards[i]);
            MenuGUI.GetTabCardEquipment().UnlockHideCardSlot(cards[i]);
            newCards.Add(cards[i]);
        }
        return newCards.ToArray();
    }
    #endregion

    #region Leaving the menu
    /// <summary>
    /// A battle against the AI; the first battle of a new player is the gameplay tutorial.
    /// </summary>
    public void PlayOfflineMode()
    {
        if (_IsLeavingScene) return;
        if (!PlayerData_GC.PlayerDataFile.IsPassedGamePlayTutorial)
        {
            PlayTutorialMode();
            return;
        }
        GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;
        PrepareBattleData();
        LeaveScene(SCENE_NAME.GAMEPLAY);
    }

    /// <summary>
    /// The scripted battle of the gameplay tutorial; it marks itself passed when won.
    /// </summary>
    private void PlayTutorialMode()
    {
        GAME_SETTING.GAME_MODE = GAME_MODE.TUTORIAL;
        PrepareBattleData();
        LeaveScene(SCENE_NAME.TUT_GAMEPLAY);
    }

    /// <summary>
    /// Replays a saved battle by its save id (the battle folder number).
    /// </summary>
    public void PlayPreviousVideo(int battleID)
    {
        if (_IsLeavingScene) return;
        GAME_SETTING.GAME_MODE = GAME_MODE.REPLAY;
        PLAYER_SCENE_DATA.REPLAY_BATTLE_ID = battleID;
        LeaveScene(SCENE_NAME.REPLAY);
    }

    /// <summary>
    /// The battle data is set before the search, so it is ready when a match is found. The match
    /// itself is made by NetworkManager, which loads the battle scene once a room is full.
    /// </summary>
    public void StartFindingMatchProcessing()
    {
        GAME_SETTING.GAME_MODE = GAME_MODE.ONLINE;
        PrepareBattleData();
        NetworkManager.Instance.StartMatchMaking();
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventCallMatch(PlayerData_GC.PlayerDataFile.Level);
    }

    public void CancelFindingMatch()
    {
        if (NetworkManager.Instance != null)
        {
            NetworkManager.Instance.StopConnecting();
        }
        FirebaseModuleManagerController.Instance.Analytic_GC.LogEventCancelMatch(PlayerData_GC.PlayerDataFile.Level);
        // The tome books taken for the search are given back, each with its choice: the slot index
        // the search cleared when it took the last book.
        TomeBookBonusController tomeBooks = MenuGUI.GetTabStartBattleGUI().TomeBookDialog;
        if (_UsedXpTomeBook > -1)
        {
            PlayerData_GC.PlayerDataFile.PrevUseXpTomeBook = System.Array.FindIndex(tomeBooks.XpDialog.Slots, slot => (int)slot.TomeBookID == _UsedXpTomeBook);
            PlayerData_GC.AddXpTomeBook((XP_TOME_BOOK)_UsedXpTomeBook, 1);
        }
        if (_UsedTrophyTomeBook > -1)
        {
            PlayerData_GC.PlayerDataFile.PrevUseTrophyTomeBook = System.Array.FindIndex(tomeBooks.TrophyDialog.Slots, slot => (int)slot.TomeBookID == _UsedTrophyTomeBook);
            PlayerData_GC.AddTrophyTomeBook((TROPHY_TOME_BOOK)_UsedTrophyTomeBook, 1);
        }
        _UsedXpTomeBook = -1;
        _UsedTrophyTomeBook = -1;
        PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS = 0;
        PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS = 0;
        MenuGUI.GetTabStartBattleGUI().TomeBookDialog.RefreshXpInformation();
        MenuGUI.GetTabStartBattleGUI().TomeBookDialog.RefreshTrophyInformation();
        GAME_SETTING.GAME_MODE = GAME_MODE.OFFLINE;
    }

    private void LeaveScene(string sceneName)
    {
        _IsLeavingScene = true;
        DailyCountdown_GC.StopCountdown();
        AudioController.Instance.PlayMusic(AudioClipDefines.Instance.BG_INGAME_LOADING, true, 2f, 2f);
        LoadingController.Instance.LoadingScene(sceneName);
    }

    /// <summary>
    /// What the battle reads: the five cards of the active deck with their equipped skins, the map
    /// chosen on the battle tab, and the bonuses of the chosen tome books, one of each spent.
    /// </summary>
    private void PrepareBattleData()
    {
        int deck = PlayerData_GC.PlayerDecksData.DeckActiveIndex;
        PLAYER_SCENE_DATA.SLOT_1_RACE = EQUIPPMENT_SLOTS.SOLDIER_RACES[deck, 0];
        PLAYER_SCENE_DATA.SLOT_1_CLASS = EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deck, 0];
        PLAYER_SCENE_DATA.SLOT_1_SKIN = GetEquippedSkin(PLAYER_SCENE_DATA.SLOT_1_RACE, PLAYER_SCENE_DATA.SLOT_1_CLASS);
        PLAYER_SCENE_DATA.SLOT_2_RACE = EQUIPPMENT_SLOTS.SOLDIER_RACES[deck, 1];
        PLAYER_SCENE_DATA.SLOT_2_CLASS = EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deck, 1];
        PLAYER_SCENE_DATA.SLOT_2_SKIN = GetEquippedSkin(PLAYER_SCENE_DATA.SLOT_2_RACE, PLAYER_SCENE_DATA.SLOT_2_CLASS);
        PLAYER_SCENE_DATA.SLOT_3_RACE = EQUIPPMENT_SLOTS.SOLDIER_RACES[deck, 2];
        PLAYER_SCENE_DATA.SLOT_3_CLASS = EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deck, 2];
        PLAYER_SCENE_DATA.SLOT_3_SKIN = GetEquippedSkin(PLAYER_SCENE_DATA.SLOT_3_RACE, PLAYER_SCENE_DATA.SLOT_3_CLASS);
        PLAYER_SCENE_DATA.SLOT_4_RACE = EQUIPPMENT_SLOTS.SOLDIER_RACES[deck, 3];
        PLAYER_SCENE_DATA.SLOT_4_CLASS = EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deck, 3];
        PLAYER_SCENE_DATA.SLOT_4_SKIN = GetEquippedSkin(PLAYER_SCENE_DATA.SLOT_4_RACE, PLAYER_SCENE_DATA.SLOT_4_CLASS);
        PLAYER_SCENE_DATA.SLOT_5_RACE = EQUIPPMENT_SLOTS.SOLDIER_RACES[deck, 4];
        PLAYER_SCENE_DATA.SLOT_5_CLASS = EQUIPPMENT_SLOTS.SOLDIER_CLASSES[deck, 4];
        PLAYER_SCENE_DATA.SLOT_5_SKIN = GetEquippedSkin(PLAYER_SCENE_DATA.SLOT_5_RACE, PLAYER_SCENE_DATA.SLOT_5_CLASS);

        StartBattleTabGUI startBattleTab = MenuGUI.GetTabStartBattleGUI();
        PLAYER_SCENE_DATA.SELECTED_MINI_MAP = startBattleTab.MapSlotManager_GC.GetSeletedMiniMap();

        SavedPlayerData playerDataFile = PlayerData_GC.PlayerDataFile;
        PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS = 0;
        PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS = 0;
        _UsedXpTomeBook = -1;
        _UsedTrophyTomeBook = -1;
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) return;

        int xpBook = startBattleTab.TomeBookDialog.XpDialog.GetSelectedXpTomeBookLevel();
        XpTomeBookData xpData = playerDataFile.PlayerXpTomeBookRemain.Find(book => (int)book.ID == xpBook);
        if (xpData != null && xpData.number > 0)
        {
            PLAYER_SCENE_DATA.XP_TOME_BOOK_BONUS = DesignHelper.GetXpTomeBookBonus(xpBook);
            _UsedXpTomeBook = xpBook;
            // The choice is kept for the next battle while books of that kind remain.
            if (xpData.number <= 1) playerDataFile.PrevUseXpTomeBook = -1;
            PlayerData_GC.AddXpTomeBook((XP_TOME_BOOK)xpBook, -1);
        }

        int trophyBook = startBattleTab.TomeBookDialog.TrophyDialog.GetSelectedTrophyTomeBookLevel();
        TrophyTomeBookData trophyData = playerDataFile.PlayerTrophyTomeBookRemain.Find(book => (int)book.ID == trophyBook);
        if (trophyData != null && trophyData.number > 0)
        {
            PLAYER_SCENE_DATA.TROPHY_TOME_BOOK_BONUS = DesignHelper.GetTrophyTomeBookBonus(trophyBook);
            _UsedTrophyTomeBook = trophyBook;
            if (trophyData.number <= 1) playerDataFile.PrevUseTrophyTomeBook = -1;
            PlayerData_GC.AddTrophyTomeBook((TROPHY_TOME_BOOK)trophyBook, -1);
        }
    }

    private SOLDIER_SKIN_TYPE GetEquippedSkin(SOLDIER_RACE race, SOLDIER_CLASS soldierClass)
    {
        int index = PlayerData_GC.PlayerDataFile.EquippedSkinTypes.FindIndex(kind => kind.SoldierRace == race && kind.SoldierClass == soldierClass);
        return index < 0 ? SOLDIER_SKIN_TYPE.NORMAL : PlayerData_GC.PlayerDataFile.EquippedSkinTypes[index].SoldierSkinType;
    }
    #endregion

    #region Firebase
    /// <summary>
    /// Retry after a lost connection: the sign-in is checked again behind the waiting dialog. A
    /// guest is signed in again; a player who never logged in is offered the login.
    /// </summary>
    public void VertifyFirebaseProcessing()
    {
        MenuGUI.VertifyDialog_GO.ShowRefreshDialog(null, true);
        StartCoroutine(VertifyFirebaseCoroutine());
    }

    private IEnumerator VertifyFirebaseCoroutine()
    {
        AuthenticationController authentication = FirebaseModuleManagerController.Instance.Authentication_GC;
        authentication.RefreshStateAuthChange();
        bool isChecking = authentication.User == null
            && PlayerData_GC.PlayerStuffDataFile.AuthenticationMethod == AUTHENTICATION_METHOD.ANONYMOUS;
        if (isChecking)
        {
            // The sign-in answers on another thread; only the flag crosses back.
            authentication.AnonymousSignIn(isSuccessful => isChecking = false);
        }
        float waitTime = 0f;
        while (isChecking && waitTime < VertifyWaitTime)
        {
            waitTime += Time.unscaledDeltaTime;
            yield return null;
        }

        MenuGUI.VertifyDialog_GO.HideDialog(() =>
        {
            if (authentication.User != null) return;
            if (PlayerData_GC.PlayerStuffDataFile.AuthenticationMethod == AUTHENTICATION_METHOD.NONE)
            {
                MenuGUI.LoginDialog_GO.ShowDialog(null, true);
            }
            else
            {
                MenuGUI.LostConnectionDialog_GO.ShowDialog(null, true);
            }
        }, true);
    }

    /// <summary>
    /// Once remote config has answered (or after a wait), a newer version than this build asks
    /// for the update.
    /// </summary>
    private IEnumerator CheckNewVersionCoroutine()
    {
        RemoteConfigController remoteConfig = FirebaseModuleManagerController.Instance.RemoteConfig_GC;
        float waitTime = 0f;
        while (!remoteConfig.IsFetchSuccessful && !remoteConfig.IsFetchThrotted && waitTime < RemoteConfigWaitTime)
        {
            waitTime += Time.unscaledDeltaTime;
            yield return null;
        }
        if (remoteConfig.GetNewestVersion() > GAME_SETTING.LASTEST_VERSION)
        {
            MenuGUI.VersionUpdateDialog_GO.ShowDialog(null, true);
        }
    }
    #endregion
}
