using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Firebase.Auth;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play on the Photon stand-in's relay, started by each test on a free loopback port: this
/// process is one player, a host process (the program, driven through its standard input) the
/// other. Stickers (23), the online match (24), host takeover (25), the sphere demo (26), the
/// lost-connection and verify dialogs (31) and a search cancelled in the background (34). Both processes keep to the wall clock while connected,
/// so the tests take the battle's real time (under a minute each).
/// </summary>
public class OnlineTests : EngineTest
{
    private readonly PhotonRelay _Relay;
    private readonly string _OtherSave;
    private OtherPlayer _Other;

    public OnlineTests()
    {
        GAME_SETTING.GAME_MODE = GAME_MODE.TUTORIAL;
        PLAYER_SCENE_DATA.SHOW_BATTLE_LOG_IN_MENU = false;
        _Relay = PhotonRelay.Start(0);
        Environment.SetEnvironmentVariable("PHOTON_RELAY_HOST", "127.0.0.1");
        Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", _Relay.Port.ToString());
        _OtherSave = Path.Combine(SaveFolder, "other");
        Register();
    }

    public override void Dispose()
    {
        _Other?.Dispose();
        PhotonNetwork.Disconnect();
        base.Dispose();
        _Relay.Stop();
        Environment.SetEnvironmentVariable("PHOTON_RELAY_PORT", null);
        Environment.SetEnvironmentVariable("PHOTON_RELAY_HOST", null);
    }

    #region Jobs
    [Fact]
    public void StickersAreShownSavedAndExchangedInBattle()
    {
        StartOnlineBattle(thisPlayerFirst: true);

        // This player opens the sticker board and touches a sticker: shown above its side, kept in
        // the history, and shown on the other side.
        GUIController.Instance.OnStickerChatTouch();
        Engine.Run(0.5f);
        Assert.True(GUIController.Instance.StickerGUI_GC.IsStickerGroupActive);
        StickerAvatarGUISlot slot = UnityEngine.Object.FindObjectOfType<StickerAvatarGUISlot>();
        Sticker sent = slot.StickerID;
        slot.OnTouchEvent();
        Assert.Equal(sent.AnimNameID, GUIController.Instance.StickerGUI_GC.PlayerStickyDisplay.StickerID.AnimNameID);
        Assert.Equal((sent.SetID, sent.AnimNameID), (Saved().UsedStickers[0].SetID, Saved().UsedStickers[0].AnimNameID));
        Assert.True(RunBothUntil(() => _Other.Has("STICKER received: " + sent.SetID + " " + sent.AnimNameID), 10f));

        // The other player sends one back.
        _Other.Do("press GUIController.OnStickerChatTouch", "wait 0.5", "press StickerAvatarGUISlot.OnTouchEvent");
        string line = _Other.Lines().First(l => l.Contains("STICKER sent: "));
        string[] received = line.Substring(line.IndexOf("STICKER sent: ") + 14).Split(' ');
        Assert.True(RunBothUntil(() => LogHas("STICKER received: " + received[0]), 10f));
        Sticker shown = GUIController.Instance.StickerGUI_GC.EnemyStickyDisplay.StickerID;
        Assert.Equal((received[0], received[1]), (shown.SetID.ToString(), shown.AnimNameID));
        AssertNoScriptErrors();
    }

    [Fact]
    public void TwoPlayersMeetThePingDecidesTheHostAndBothSeeTheSameWinner()
    {
        StartOnlineBattle(thisPlayerFirst: true);
        GameManagerController game = GameManagerController.Instance;

        // Pings on loopback tie: the room's master (this player, first in) hosts, the other mirrors.
        Assert.Equal(NETWORK_ROLE.HOST, game.NetworkServer_GC.Role);
        Assert.True(PhotonNetwork.isMasterClient);
        _Other.Do("screen");
        Assert.True(_Other.Has("CLIENT ping: "));
        Assert.Equal(2, game.NetworkServer_GC.HostGameManager.ServerKingdoms.Count);
        // On loopback the connection never lags: no lag spinner.
        Spine.Unity.SkeletonGraphic spinner = UnityEngine.Object.FindObjectsOfType<Spine.Unity.SkeletonGraphic>().First(g => g.name.StartsWith("NetworkNotificationSpinePrefab"));
        Assert.Equal(0f, spinner.color.a);
        Assert.True(LogHas("REALM_WAR_FIND_MATCH CALL_MATCH=USER_LEVEL_1") && LogHas("RETURN_REAL_USER=USER_LEVEL_1") && LogHas("BATTLE_REAL_TRIP USER_LEVEL_1=START_BATTLE"));
        string otherID = game.Client_GC.EnemyKingdom.ClientID;
        Assert.NotEqual(game.Client_GC.HomeKingdom.ClientID, otherID);

        // The other player's deploy reaches this host.
        ServerKingdom otherServer = game.NetworkServer_GC.HostGameManager.GetKingdom(otherID);
        int otherTeams = otherServer.TeamSoldiers.Count;
        _Other.Do("drag 430 90 487 425");
        Assert.True(RunBothUntil(() => otherServer.TeamSoldiers.Count > otherTeams, 10f));

        // This player's army brings the other's wall and castle down on the host.
        ServerTeamSoldier team = DeployAndGetTeam();
        foreach (ServerPillar pillar in new[] { otherServer.GetWallPillar(), otherServer.GetMainPillar() })
        {
            pillar.Injure(pillar.MaxHp, true, team.TeamRace, team.TeamBestJob, team.ClientID, team.TeamID, 0, -1);
            RunBoth(0.5f);
        }
        Assert.True(RunBothUntil(() => game.IsCompleteBattle && _Other.Has("END_BATTLE"), 15f));
        Assert.Equal((2, 0), (game.Client_GC.HomeKingdom.Scores, game.Client_GC.EnemyKingdom.Scores));
        Assert.Equal(1u, PlayerData.Instance.PlayerDataFile.TotalWin);
        Assert.True(LogHas("BATTLE_REAL_TRIP USER_LEVEL_1=END_BATTLE"));

        // The other side sees the same end: it lost.
        RunBothUntil(() => false, 5f);
        _Other.Do("screen");
        Assert.True(_Other.Has("LoseSpine"));
        _Other.Quit();
        string otherProfile = File.ReadAllText(Path.Combine(_OtherSave, "playerdata"));
        Assert.Contains("\"TotalLose\":1", otherProfile);
        Assert.Contains("\"TotalWin\":0", otherProfile);
        AssertNoScriptErrors();
    }

    [Fact]
    public void WhenTheHostIsGoneTheClientRebuildsTheHostAndPlaysOn()
    {
        StartOnlineBattle(thisPlayerFirst: false);
        GameManagerController game = GameManagerController.Instance;
        NetworkServerController server = game.NetworkServer_GC;
        Assert.Equal(NETWORK_ROLE.CLIENT, server.Role);
        Assert.Null(server.HostGameManager);

        // A team of this player's on the field when the host process dies.
        ClientKingdom home = game.Client_GC.HomeKingdom;
        home.StaminaManager.SetCurrentStamina(home.StaminaManager.GetMaxStamina());
        BattleDriver.DeployCard(0);
        Assert.True(RunBothUntil(() => home.Army.Count > 2, 10f));
        _Other.Kill();

        for (int i = 0; i < 30 * 10 && !server.IsFakingHost; i++) Engine.Step();
        Assert.True(server.IsFakingHost);
        Assert.Equal(NETWORK_ROLE.HOST, server.Role);
        Assert.True(LogHas("this client takes over the host"));
        Assert.False(game.Network_GC.IsConnected());
        ServerKingdom serverHome = server.HostGameManager.GetKingdom(home.ClientID);
        ServerKingdom serverEnemy = server.HostGameManager.GetKingdom(game.Client_GC.EnemyKingdom.ClientID);
        Assert.Equal(home.Army.Count, serverHome.TeamSoldiers.Count);
        PILLAR_STATE state = PILLAR_STATE.DEATH;
        int castleHp = 0;
        float range = 0f, removing = 0f;
        home.GetMainCastle().GetPillarProperties(ref state, ref castleHp, ref range, ref removing);
        Assert.Equal(castleHp, (int)serverHome.GetMainPillar().GetCurrentHp());
        // The upgrade cooldown counts on from where this side had it.
        Assert.InRange(serverHome.UpgradeManager.CooldownUpgrade, home.UpgradeManager.CooldownUpgrade - 0.5f, home.UpgradeManager.CooldownUpgrade + 0.5f);

        // The landed team marches on the new host, and this side shows it where the host has it.
        ClientTeamSoldier landed = home.Army.Last();
        ServerTeamSoldier landedOnHost = serverHome.GetTeamSoldierFromKingdom(landed.TeamID);
        float startX = landedOnHost.Position.x;
        Engine.Run(2f);
        Assert.True(landedOnHost.Position.x > startX);
        Assert.InRange(landed.transform.position.x, landedOnHost.Position.x - 0.3f, landedOnHost.Position.x + 0.3f);

        // The rebuilt host runs the battle: a new deploy is served, and the battle can end.
        uint frame = server.KeyFrameIndex;
        int teams = serverHome.TeamSoldiers.Count;
        ServerTeamSoldier team = DeployAndGetTeam();
        Assert.True(server.KeyFrameIndex > frame);
        Assert.Equal(teams + 1, serverHome.TeamSoldiers.Count);
        foreach (ServerPillar pillar in new[] { serverEnemy.GetWallPillar(), serverEnemy.GetMainPillar() })
        {
            pillar.Injure(pillar.MaxHp, true, team.TeamRace, team.TeamBestJob, team.ClientID, team.TeamID, 0, -1);
            Engine.Run(0.5f);
        }
        for (int i = 0; i < 30 * 5 && !game.IsCompleteBattle; i++) Engine.Step();
        Assert.True(game.IsCompleteBattle);
        Assert.Equal(2, home.Scores);
        AssertNoScriptErrors();
    }

    [Fact]
    public void TheSphereDemoShowsBothPlayersSpheresAndTheirMoves()
    {
        Engine.LoadScene(OnlineScenes.SPHERE_DEMO);
        for (int i = 0; i < 30 * 10 && !PhotonNetwork.inRoom; i++) Engine.Step();
        Engine.Run(0.5f);
        Assert.Single(Spheres());
        // Until the room is joined the demo's Update has no sphere to move and throws, as it would in Unity.
        lock (Log) Log.Clear();

        _Other = new OtherPlayer(_OtherSave, OnlineScenes.SPHERE_DEMO);
        Assert.True(RunBothUntil(() => Spheres().Length == 2 && _Other.Has("2 spheres"), 20f));
        TestPhoton mine = Spheres().First(s => s.ID == 1), theirs = Spheres().First(s => s.ID == 2);

        // The other player presses the right arrow: its sphere moves here too.
        float x = theirs.transform.position.x;
        _Other.Do("press DemoKeyboard.Tap RightArrow");
        Assert.True(RunBothUntil(() => theirs.transform.position.x > x, 5f));

        // This player presses the left arrow: the other side sees it.
        x = mine.transform.position.x;
        NetworkPhoton.Instance.StartCoroutine(NetworkPhoton.Instance.GetComponent<DemoKeyboard>().Tap(KeyCode.LeftArrow));
        RunBoth(1f);
        Assert.True(mine.transform.position.x < x);
        string moved = "Sphere: 1 at " + mine.transform.position.x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
        Assert.True(RunBothUntil(() => _Other.Has(moved), 5f));
        AssertNoScriptErrors();
    }

    [Fact]
    public void WithoutSignInOrConnectionTheDialogsOfferARetryThatChecksTheSignInAgain()
    {
        // No signed-in user: the online button opens the lost-connection dialog, no search starts.
        PrepareProfile(SaveFolder, signIn: false);
        MenuController menu = MenuDriver.StartMenu();
        StartBattleTabGUI tab = menu.MenuGUI.GetTabStartBattleGUI();
        tab.OnBtnStarBattleOnlinePressed();
        Engine.Run(1f);
        Assert.True(menu.MenuGUI.LostConnectionDialog_GO.IsActive);
        Assert.False(tab.IsSearchingBattle);
        Assert.False(PhotonNetwork.connected);

        // Retry: the verify dialog checks the sign-in; never logged in, the login is offered.
        menu.MenuGUI.LostConnectionDialog_GO.OnRetryBtnTouch();
        Engine.Run(0.5f);
        Assert.True(menu.MenuGUI.VertifyDialog_GO.IsActive);
        Engine.Run(2f);
        Assert.False(menu.MenuGUI.VertifyDialog_GO.IsActive);
        Assert.True(menu.MenuGUI.LoginDialog_GO.IsActive);
        Engine.Do(menu.MenuGUI.LoginDialog_GO.OnGuestLoginTouch);
        Engine.Run(1f);
        Assert.NotNull(FirebaseModuleManagerController.Instance.Authentication_GC.User);

        // Signed in, the search starts; the server goes away: the search ends and the dialog is back.
        tab.OnBtnStarBattleOnlinePressed();
        for (int i = 0; i < 30 * 10 && !PhotonNetwork.inRoom; i++) Engine.Step();
        Assert.True(PhotonNetwork.inRoom);
        Assert.True(tab.IsSearchingBattle);
        _Relay.Stop();
        for (int i = 0; i < 30 * 5 && tab.IsSearchingBattle; i++) Engine.Step();
        Assert.False(tab.IsSearchingBattle);
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Engine.Run(1f);
        Assert.True(menu.MenuGUI.LostConnectionDialog_GO.IsActive);

        // Retry: the user is signed in, so the check ends quietly.
        menu.MenuGUI.LostConnectionDialog_GO.OnRetryBtnTouch();
        Engine.Run(3f);
        Assert.False(menu.MenuGUI.VertifyDialog_GO.IsActive);
        Assert.False(menu.MenuGUI.LostConnectionDialog_GO.IsActive);
        Assert.False(menu.MenuGUI.LoginDialog_GO.IsActive);
        AssertNoScriptErrors();
    }

    [Fact]
    public void GoingToTheBackgroundWhileSearchingCancelsTheSearch()
    {
        PrepareProfile(SaveFolder);
        MenuController menu = MenuDriver.StartMenu();
        StartBattleTabGUI tab = menu.MenuGUI.GetTabStartBattleGUI();
        menu.PlayerData_GC.AddXpTomeBook(XP_TOME_BOOK.LEVEL_1, 1);
        tab.TomeBookDialog.RefreshXpInformation();
        tab.TomeBookDialog.XpDialog.OnBookSlotTouch(0);
        tab.OnBtnStarBattleOnlinePressed();
        for (int i = 0; i < 30 * 10 && !PhotonNetwork.inRoom; i++) Engine.Step();
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal(0, Saved().PlayerXpTomeBookRemain[0].number);

        Engine.SetPaused(true);
        Engine.SetPaused(false);
        Engine.Run(1f);
        Assert.False(tab.IsSearchingBattle);
        Assert.False(PhotonNetwork.connected);
        Assert.False(NetworkManager.Instance.IsConnected());
        Assert.Equal(GAME_MODE.OFFLINE, GAME_SETTING.GAME_MODE);
        Assert.True(LogHas("REALM_WAR_FIND_MATCH CANCEL_MATCH=USER_LEVEL_1"));
        SavedPlayerData saved = (SavedPlayerData)GameDataHelper.LoadPlayerData();
        Assert.Equal(1, saved.PlayerXpTomeBookRemain[0].number);
        Assert.Equal(0, saved.PrevUseXpTomeBook);
        AssertNoScriptErrors();
    }
    #endregion

    #region Helpers
    private static void Register()
    {
        MenuScenes.Register();
        GameScenes.Register();
        OnlineScenes.Register();
    }

    /// <summary>
    /// A profile past both tutorials in that folder, signed in as a guest unless asked otherwise.
    /// </summary>
    private static void PrepareProfile(string folder, bool signIn = true)
    {
        string own = Engine.PersistentDataPath;
        Directory.CreateDirectory(folder);
        Engine.PersistentDataPath = folder;
        if (signIn) FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync().Wait();
        Engine.LoadScene(SCENE_NAME.MENU);
        PlayerData.Instance.LoadPlayerData();
        PlayerData.Instance.PlayerDataFile.IsPassedMenuTutorial = true;
        PlayerData.Instance.PlayerDataFile.IsPassedGamePlayTutorial = true;
        PlayerData.Instance.SavePlayerData();
        Engine.Reset();
        Register();
        Engine.PersistentDataPath = own;
    }

    private static SavedPlayerData Saved() => PlayerData.Instance.PlayerDataFile;

    /// <summary>
    /// Both players press the online button, the first one waiting in its room until the second
    /// comes; returns once the battle is live on both sides.
    /// </summary>
    private void StartOnlineBattle(bool thisPlayerFirst)
    {
        PrepareProfile(_OtherSave);
        PrepareProfile(SaveFolder);
        _Other = new OtherPlayer(_OtherSave, SCENE_NAME.MENU);
        if (!thisPlayerFirst)
        {
            _Other.Do("wait 1", "press StartBattleTabGUI.OnBtnStarBattleOnlinePressed", "wait 1");
            Assert.True(_Other.Has("Joined Room"));
        }
        MenuDriver.StartMenu().MenuGUI.GetTabStartBattleGUI().OnBtnStarBattleOnlinePressed();
        Assert.Equal(GAME_MODE.ONLINE, GAME_SETTING.GAME_MODE);
        for (int i = 0; i < 30 * 10 && !PhotonNetwork.inRoom; i++) Engine.Step();
        Assert.True(PhotonNetwork.inRoom);
        if (thisPlayerFirst) _Other.Do("wait 1", "press StartBattleTabGUI.OnBtnStarBattleOnlinePressed");
        Assert.True(RunBothUntil(() => BattleDriver.IsBattleLive() && _Other.Has("START_BATTLE"), 40f), "the online battle did not start");
        Assert.Equal(SCENE_NAME.GAMEPLAY, Engine.ActiveScene.name);
        Assert.Equal(2, PhotonNetwork.room.PlayerCount);
    }

    /// <summary>A team dragged onto the field, as the host's server has it.</summary>
    private ServerTeamSoldier DeployAndGetTeam()
    {
        GameManagerController game = GameManagerController.Instance;
        ClientKingdom home = game.Client_GC.HomeKingdom;
        ServerKingdom serverHome = game.NetworkServer_GC.HostGameManager.GetKingdom(home.ClientID);
        int teams = serverHome.TeamSoldiers.Count;
        home.StaminaManager.SetCurrentStamina(home.StaminaManager.GetMaxStamina());
        BattleDriver.DeployCard(0);
        Assert.True(RunBothUntil(() => serverHome.TeamSoldiers.Count > teams, 5f));
        return serverHome.TeamSoldiers.Last();
    }

    private static TestPhoton[] Spheres() => UnityEngine.Object.FindObjectsOfType<TestPhoton>().Where(s => s.ID > 0).ToArray();

    /// <summary>Both players play that long, side by side (the other one only while it runs).</summary>
    private void RunBoth(float seconds)
    {
        if (_Other.HasExited)
        {
            Engine.Run(seconds);
            return;
        }
        int mark = _Other.Send("wait " + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
        Engine.Run(seconds);
        _Other.WaitFor(mark);
    }

    private bool RunBothUntil(Func<bool> done, float timeout)
    {
        for (float t = 0f; t < timeout && !done(); t += 0.5f) RunBoth(0.5f);
        return done();
    }

    /// <summary>
    /// The other player: the program in its own process with its own save folder, reading commands
    /// from its standard input. Each batch of commands ends with a numbered log line, so that the
    /// test knows when the batch is done.
    /// </summary>
    private sealed class OtherPlayer : IDisposable
    {
        private readonly Process _Process;
        private readonly List<string> _Lines = new List<string>();
        private int _Marks;

        public OtherPlayer(string saveFolder, string scene)
        {
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                WorkingDirectory = RepositoryRoot(),
            };
            foreach (string arg in new[] { typeof(OnlineScenes).Assembly.Location, "--save", saveFolder, "--scene", scene }) start.ArgumentList.Add(arg);
            start.Environment["PHOTON_RELAY_HOST"] = "127.0.0.1";
            start.Environment["PHOTON_RELAY_PORT"] = Environment.GetEnvironmentVariable("PHOTON_RELAY_PORT");
            _Process = Process.Start(start);
            _Process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (_Lines) _Lines.Add(e.Data); };
            _Process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (_Lines) _Lines.Add(e.Data); };
            _Process.BeginOutputReadLine();
            _Process.BeginErrorReadLine();
        }

        public string[] Lines()
        {
            lock (_Lines) return _Lines.ToArray();
        }

        public bool Has(string text) => Lines().Any(line => line.Contains(text));

        public bool HasExited => _Process.HasExited;

        /// <summary>Sends the commands and a mark after them; returns the mark's number.</summary>
        public int Send(params string[] commands)
        {
            int mark = ++_Marks;
            foreach (string command in commands) _Process.StandardInput.WriteLine(command);
            _Process.StandardInput.WriteLine("log @mark " + mark);
            _Process.StandardInput.Flush();
            return mark;
        }

        public void WaitFor(int mark, float timeout = 30f)
        {
            var clock = Stopwatch.StartNew();
            while (!Has("@mark " + mark))
            {
                Assert.False(_Process.HasExited, "the other player's program ended:\n" + string.Join("\n", Lines().TakeLast(30)));
                Assert.True(clock.Elapsed.TotalSeconds < timeout, "the other player did not answer:\n" + string.Join("\n", Lines().TakeLast(30)));
                System.Threading.Thread.Sleep(10);
            }
            Assert.DoesNotContain(Lines(), line => line.StartsWith("! "));
        }

        public void Do(params string[] commands) => WaitFor(Send(commands));

        /// <summary>Quits as the player would, so that the profile is saved.</summary>
        public void Quit()
        {
            if (_Process.HasExited) return;
            _Process.StandardInput.WriteLine("quit");
            _Process.StandardInput.Flush();
            if (!_Process.WaitForExit(15000)) Kill();
        }

        public void Kill()
        {
            if (!_Process.HasExited) _Process.Kill(true);
            _Process.WaitForExit(10000);
        }

        public void Dispose()
        {
            try { Quit(); }
            catch (Exception) { Kill(); }
            _Process.Dispose();
        }

        private static string RepositoryRoot([CallerFilePath] string sourceFile = "")
        {
            for (var dir = new DirectoryInfo(Path.GetDirectoryName(sourceFile)); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, "Game.csproj"))) return dir.FullName;
            throw new DirectoryNotFoundException("Game.csproj");
        }
    }
    #endregion
}
