using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Drives an offline battle as the player does, for the tests that need one: the menu's offline
/// button, cards dragged from the deploy bar onto the field, the bot's pillars brought down.
/// </summary>
public static class BattleDriver
{
    // The deploy bar (CardTouchTrigger) and a spot on the home side of the road, in screen pixels.
    private static readonly Vector2 FieldSpot = new Vector2(487, 425);

    /// <summary>
    /// A player past both tutorials presses the offline battle button in the menu; returns once the
    /// intro has played and the battle is live.
    /// </summary>
    public static void StartBattle()
    {
        Engine.LoadScene(SCENE_NAME.MENU);
        PlayerData.Instance.LoadPlayerData();
        PlayerData.Instance.PlayerDataFile.IsPassedMenuTutorial = true;
        PlayerData.Instance.PlayerDataFile.IsPassedGamePlayTutorial = true;
        PlayerData.Instance.SavePlayerData();
        Engine.Run(1f);
        Press<StartBattleTabGUI>(tab => tab.OnBtnStartBattleOfflinePressed());
        for (int i = 0; i < 30 * 20 && !IsBattleLive(); i++) Engine.Step();
        Assert.True(IsBattleLive());
    }

    public static bool IsBattleLive()
    {
        GameManagerController game = GameManagerController.Instance;
        return game != null && game.Client_GC.HomeKingdom != null && game.Client_GC.HomeKingdom.UpgradeManager.Running;
    }

    public static ServerKingdom ServerHome() => GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(GameManagerController.Instance.Client_GC.GetClientID());

    public static GUISlot Card(int index) => GUIController.Instance.EquippedSlots[0].Slots[index];

    /// <summary>The finger goes down on the card, drags it onto the field and lifts.</summary>
    public static void DeployCard(int index)
    {
        Vector2 card = new Vector2(CardTouchTrigger.FIRST_X + index * CardTouchTrigger.STEP_X, CardTouchTrigger.HOME_Y);
        Drag(card, FieldSpot);
    }

    /// <summary>A finger goes down at one screen point, moves to another and lifts.</summary>
    public static void Drag(Vector2 from, Vector2 to)
    {
        void Frame(Vector2 position, TouchPhase phase)
        {
            Input.SetTouches(new Touch { fingerId = 0, position = position, phase = phase, tapCount = 1 });
            Engine.Step();
        }
        Frame(from, TouchPhase.Began);
        for (int i = 1; i <= 10; i++) Frame(Vector2.Lerp(from, to, i / 10f), TouchPhase.Moved);
        Frame(to, TouchPhase.Ended);
        Input.SetTouches();
        Engine.Step();
    }

    /// <summary>
    /// A swordman team is deployed, then the bot's wall and castle fall to it on the server.
    /// </summary>
    public static void WinBattle()
    {
        ClientKingdom home = GameManagerController.Instance.Client_GC.HomeKingdom;
        home.StaminaManager.SetCurrentStamina(home.StaminaManager.GetMaxStamina());
        DeployCard(0);
        Engine.Run(0.5f);
        ServerTeamSoldier team = ServerHome().TeamSoldiers.Last();
        ServerKingdom bot = GameManagerController.Instance.NetworkServer_GC.HostGameManager.GetKingdom(AIManager.Instance.ClientID);
        foreach (ServerPillar pillar in new[] { bot.GetWallPillar(), bot.GetMainPillar() })
        {
            pillar.Injure(pillar.MaxHp, true, SOLDIER_RACE.HUMAN, SOLDIER_CLASS.SWORDMAN, home.ClientID, team.TeamID, 0, -1);
            Engine.Run(0.5f);
        }
        for (int i = 0; i < 30 * 5 && !GameManagerController.Instance.IsCompleteBattle; i++) Engine.Step();
    }

    /// <summary>Calls a live component's handler as its button would.</summary>
    public static void Press<T>(Action<T> handler) where T : UnityEngine.Object
    {
        T owner = UnityEngine.Object.FindObjectOfType<T>();
        Assert.NotNull(owner);
        handler(owner);
    }

    /// <summary>Runs frames until done holds, for that many seconds at the most.</summary>
    public static void RunUntil(Func<bool> done, float seconds)
    {
        for (int i = 0; i < seconds * 30 && !done(); i++) Engine.Step();
        Assert.True(done());
    }
}
