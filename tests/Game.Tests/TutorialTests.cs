using System;
using UnityEngine;
using Xunit;
using static BattleDriver;
using static MenuDriver;

/// <summary>
/// A new player's way through both tutorials on the engine loop, from a fresh save folder: the menu
/// tutorial passed by pressing what each step highlights, then the gameplay tutorial that the
/// menu's offline button leads to, played to its win and back to the menu; a second
/// start repeats neither.
/// </summary>
public class TutorialTests : EngineTest
{
    // Home-side spots on the field for free play after the tutorial steps, in screen pixels.
    private static readonly Vector2[] FieldSpots = { new Vector2(487, 425), new Vector2(487, 525) };

    public TutorialTests()
    {
        PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU = false;
        RegisterScenes();
    }

    [Fact]
    public void MenuTutorialIsPassedByPressingWhatEachStepHighlights()
    {
        MenuController menu = StartMenu(2f);
        Assert.Equal(GAME_MODE.TUTORIAL, GAME_SETTING.GAME_MODE);
        Assert.True(menu.MenuGUI.CheckActiveTab(TAB_GUI.CARDS));

        PassMenuTutorial();

        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        SavedPlayerData saved = (SavedPlayerData)GameDataHelper.LoadPlayerData();
        Assert.True(saved.IsPassedMenuTutorial);
        Assert.False(saved.IsPassedGamePlayTutorial);
        Assert.Equal(AUTHENTICATION_METHOD.ANONYMOUS, PlayerData.Instance.PlayerStuffDataFile.AuthenticationMethod);
        // The card equipped in step 3 is in the saved active deck.
        Assert.Equal(SOLDIER_CLASS.CAVALRY, EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, menu.MenuGUI.GetTabCardEquipment()._TutBottomEquipmentSlot.BottomSlotIndex]);
        // The player owns every card of that deck.
        for (int i = 0; i < 5; i++) Assert.Contains(PlayerData.Instance.UnlockSoldierKinds, kind => kind.SoldierClass == EQUIPPMENT_SLOTS.SOLDIER_CLASSES[0, i]);

        // A second start of the program: the menu opens on the battle tab, out of the tutorial.
        Engine.Reset();
        RegisterScenes();
        menu = StartMenu(2f);
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Assert.True(menu.MenuGUI.CheckActiveTab(TAB_GUI.START_BATTLE));
        Assert.False(menu.MenuGUI.TutHand.gameObject.activeSelf);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GameplayTutorialIsPlayedToItsWinAndTheMenuComesBackOutOfTutorial()
    {
        StartMenu(2f);
        PassMenuTutorial();

        // The offline button leads a player who has not played the tutorial battle to it.
        Player(() => MenuController.Instance.MenuGUI.GetTabStartBattleGUI().OnBtnStartBattleOfflinePressed());
        RunUntil(() => Engine.ActiveScene.name == SCENE_NAME.TUT_GAMEPLAY && GameManagerController.Instance != null, 10f);
        Assert.Equal(GAME_MODE.TUTORIAL, GAME_SETTING.GAME_MODE);
        FrontierAI_Tut bot = Assert.IsType<FrontierAI_Tut>(AIManager.Instance.AI);
        Assert.Equal("FFAI", bot.name);

        // The queen's intro ends with the bot's swordman on its side of the road, then the hand
        // leads each card onto its mark: giant, swordman, huntress twice.
        TutorialGameplayController tutorial = TutorialGameplayController.Instance;
        RunUntil(() => tutorial.DeployTutClass == SOLDIER_CLASS.GIANT, 30f);
        ServerKingdom botKingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(AIManager.Instance.ClientID);
        Assert.Contains(botKingdom.TeamSoldiers, team => team.TeamBestJob == SOLDIER_CLASS.SWORDMAN);
        DeployTutorialCard();
        RunUntil(() => tutorial.DeployTutClass == SOLDIER_CLASS.SWORDMAN, 10f);
        DeployTutorialCard();
        RunUntil(() => tutorial.DeployTutClass == SOLDIER_CLASS.HUNTRESS, 30f);
        DeployTutorialCard();
        RunUntil(() => tutorial.IsInTutDeploySecoundHuntress(), 10f);
        Engine.Run(0.5f);
        DeployTutorialCard();

        // Units wait for the upgrade, which the hand points at.
        RunUntil(() => tutorial.IsInUpgradeStep(), 30f);
        ClientKingdom home = GameManagerController.Instance.Client_GC.HomeKingdom;
        int level = home.Level;
        Player(() => GUIController.Instance.UpgradeGUI.OnUpgradeBtnPress());
        Assert.True(tutorial.IsDoneTut());
        Engine.Run(0.5f);
        Assert.Equal(level + 1, home.Level);

        // Free play: cards go onto the field until the bot's castle falls.
        for (int i = 0; i < 40 && !GameManagerController.Instance.IsCompleteBattle; i++)
        {
            Drag(Card(0).transform.position, FieldSpots[i % 2]);
            Drag(Card(1).transform.position, FieldSpots[(i + 1) % 2]);
            for (int f = 0; f < 150 && !GameManagerController.Instance.IsCompleteBattle; f++) Engine.Step();
        }
        Assert.True(GameManagerController.Instance.IsCompleteBattle);
        KingdomManagerClient client = GameManagerController.Instance.Client_GC;
        Assert.True(client.HomeKingdom.Scores > client.EnemyKingdom.Scores);
        Assert.True(((SavedPlayerData)GameDataHelper.LoadPlayerData()).IsPassedGamePlayTutorial);

        // The win screen counts up and returns to the menu by itself, which counts up the rewards.
        RunUntil(() => Engine.ActiveScene.name == SCENE_NAME.MENU && MenuController.Instance != null, 30f);
        Engine.Run(6f);
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Assert.True(MenuController.Instance.MenuGUI.CheckActiveTab(TAB_GUI.START_BATTLE));
        SavedPlayerData profile = PlayerData.Instance.PlayerDataFile;
        Assert.Equal(1u, profile.TotalWin);
        Assert.True(profile.TrophyEXP > 0);
        DateTime[] times = null;
        Assert.Empty(GameDataHelper.LoadDataBattleResults(ref times));

        // The next offline battle is a real one.
        Player(() => MenuController.Instance.MenuGUI.GetTabStartBattleGUI().OnBtnStartBattleOfflinePressed());
        RunUntil(() => Engine.ActiveScene.name == SCENE_NAME.GAMEPLAY && GameManagerController.Instance != null, 10f);
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        AssertNoScriptErrors();
    }

    #region Helpers
    private static void RegisterScenes()
    {
        MenuScenes.Register();
        GameScenes.Register();
        TutorialScenes.Register();
    }

    /// <summary>
    /// Steps 0-5 of the menu tutorial, each by pressing what it highlights: the info button of the
    /// card left to equip, the close button of its details, the card dragged onto its empty deck
    /// slot, the Start Battle tab, the avatar, then the guest login.
    /// </summary>
    private static void PassMenuTutorial()
    {
        MenuGUIController gui = MenuController.Instance.MenuGUI;
        CardTabGUIController cards = gui.GetTabCardEquipment();
        TutorialMenuController tutorial = TutorialMenuController.Instance;
        Assert.True(tutorial.IsInStep1());

        EquippmentSlotGUI card = cards._TutEquipmentSlot;
        Assert.Same(card.transform, cards._TutInfoHighlightAnimator.transform.parent);
        Player(() => card.OnBtnInfoPressed());
        Engine.Run(1f);
        Assert.True(gui.DialogPnl.IsCharacterDetailInfoActive());

        // Step 2 highlights the details' close button.
        Assert.Equal(1f, gui.DialogPnl.GetCharacterDetailDialogCloseBtnHighlight().color.a);
        Player(() => gui.HideDialog(true));
        Engine.Run(1f);
        Assert.False(gui.DialogPnl.IsCharacterDetailInfoActive());
        Assert.True(tutorial.IsInStep3());

        GameObject avatar = card.AvatarImg.gameObject;
        GameObject deckSlot = cards._TutBottomEquipmentSlot.gameObject;
        Player(() =>
        {
            Assert.True(Engine.Pointer(avatar, "begindrag", avatar.transform.position));
            Assert.True(Engine.Pointer(avatar, "drag", deckSlot.transform.position));
            Assert.True(Engine.Pointer(deckSlot, "drop", deckSlot.transform.position));
            Engine.Pointer(avatar, "enddrag", deckSlot.transform.position);
        });
        Engine.Run(2f);
        Assert.True(tutorial.IsInStep4());

        Player(() => gui.OnTabPressed((int)TAB_GUI.START_BATTLE));
        Engine.Run(1f);
        Assert.True(gui.CheckActiveTab(TAB_GUI.START_BATTLE));
        Assert.True(tutorial.IsInStep5());

        Player(() => gui.GetTabStartBattleGUI().OnBtnAvatarInfoTouch());
        Engine.Run(1f);
        Assert.True(gui.LoginDialog_GO.IsActive);
        Player(() => gui.LoginDialog_GO.OnGuestLoginTouch());
        Engine.Run(2f);
        Assert.False(gui.LoginDialog_GO.IsActive);
    }

    /// <summary>The press of a button, on the main thread as the engine makes it.</summary>
    private static void Player(Action press) => Engine.Do(press);

    /// <summary>The highlighted card is dragged onto the mark the hand leads it to.</summary>
    private static void DeployTutorialCard()
    {
        TutorialGameplayController tutorial = TutorialGameplayController.Instance;
        GUISlot card = GUIController.Instance.EquippedSlots[0].Slots.Find(slot => slot.SoldierClass == tutorial.DeployTutClass);
        Drag(card.transform.position, tutorial.GetGUIDeployMarkPostion());
        Engine.Run(0.5f);
    }
    #endregion
}
