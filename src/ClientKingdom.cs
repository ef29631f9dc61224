/*
 * Keeps one side's battle state on the client: Initialize copies the serialized kingdom fields,
 * builds the stamina and upgrade objects and instantiates one prefab per team and pillar under
 * this object, and CreateCannon adds the cannon. Each frame UpdateKingdom advances stamina, the
 * upgrade timer and the GUI, then updates teams, pillars and the cannon. Both Initialize and
 * CreateCannon must run before UpdateKingdom, StartBattle or Upgrade, since those use Army,
 * Pillars and Cannon without null checks. TeamCount is the next team ID, shared by the three
 * AddNewTeam overloads. Upgrade raises Level and pushes the design values for the new level to
 * stamina, upgrade, teams, pillars and cannon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClientKingdom : PineGameObject {

    public string ClientID { get; private set; }
    public int KingdomID { get; private set; }
    public int KingdomLayerMaskID { get; private set; }
    public string KingdomName { get; private set; }
    public int KingdomTrophyScore { get; private set; }
    public string KingdomAnnounce { get; private set; }
    public int KingdomPlayerLevel { get; private set; }
    public StaminaObject StaminaManager { get; private set; }
    public UpgradeObject UpgradeManager { get; private set; }
    public List<ClientTeamSoldier> Army { get; private set; }
    public List<ClientPillar> Pillars { get; private set; }
    public ClientCannon Cannon { get; private set; }
    public int Level { get; private set; }
    public int TeamCount { get; private set; }
    public SOLDIER_RACE[] SoldierRaces { get; private set; }
    public SOLDIER_CLASS[] SoldierClasses { get; private set; }

    /// <summary>
    /// Set in Initialize to the array held by the kingdom data, not to a copy made here.
    /// </summary>
    public ObstacleBound[] ObstacleBounds;
    /// <summary>
    /// Set from outside this class; while false, UpdateKingdom always reports the cooldown as not
    /// ready to the GUI.
    /// </summary>
    public bool ServerUpgradeAvaible = false;

    public int Scores = 0;

    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// TeamCount restarts at 0 and counts the teams built from data, so new teams get IDs after
    /// them: with 3 teams in kingdomData.Army, the next AddNewTeam assigns TeamID 3. The initial
    /// teams keep whatever TeamID their own data carries.
    /// </summary>
    public void Initialize(Ser_Kingdom kingdomData, Ser_OverallParameters overallData)
    {
        this.ClientID = kingdomData.ClientID;
        this.KingdomID = kingdomData.KingdomID;
        this.KingdomLayerMaskID = kingdomData.KingdomLayerMaskID;
        this.KingdomName = kingdomData.KingdomName;
        this.KingdomTrophyScore = kingdomData.KingdomTrophyScore;
        this.KingdomAnnounce = kingdomData.KingdomAnnounce;
        this.KingdomPlayerLevel = kingdomData.KingdomLevel;
        this.Level = overallData.Level;
        this.TeamCount = 0;

        // Needs GameManagerController.Instance.Client_GC to exist; true when this kingdom belongs
        // to the local client, which picks the blue pillar prefab instead of the red one.
        bool isFirstPlayer = GameManagerController.Instance.Client_GC.GetClientID().Equals(this.ClientID);

        StaminaManager = new StaminaObject(kingdomData.ClientID, Level, overallData.MaxStamina, overallData.StaminaOneRound, overallData.StaminaRegenerate);
        UpgradeManager = new UpgradeObject(kingdomData.ClientID, Level, overallData.TimeToNextUpgrade, overallData.CostToNextUpgrade);

        Army = new List<ClientTeamSoldier>();
        for (int i = 0; i < kingdomData.Army.Length; i++)
        {
            ClientTeamSoldier team = GameObject.Instantiate(Resources.Load<GameObject>(GAME_PATH.TEAM_PREFAB_PATH)).GetComponent<ClientTeamSoldier>();
            // Scale is reset after parenting so each team keeps unit scale relative to this
            // kingdom's transform.
            team.C_Transform.parent = this.C_Transform;
            team.C_Transform.localScale = Vector3.one;
            team.Initialize(kingdomData.Army[i], this.KingdomLayerMaskID);
            Army.Add(team);

            TeamCount++;
        }

        Pillars = new List<ClientPillar>();
        for (int i = 0; i < kingdomData.Pillars.Length; i++)
        {
            string pathToLoad = isFirstPlayer == true ? kingdomData.Pillars[i].pathToLoadBluePrefab : kingdomData.Pillars[i].pathToLoadRedPrefab;
            ClientPillar pillar = GameObject.Instantiate(Resources.Load<GameObject>(pathToLoad)).GetComponent<ClientPillar>();
            pillar.C_Transform.parent = this.C_Transform;
            pillar.C_Transform.localScale = Vector3.one;
            pillar.Initialize(kingdomData.Pillars[i], this.KingdomLayerMaskID);
            Pillars.Add(pillar);
        }

        ObstacleBounds = kingdomData.ObstacleBounds;

        // Only this root object's layer is set here; teams and pillars got the layer ID through
        // their own Initialize calls.
        this.gameObject.layer = KingdomLayerMaskID;
    }

    /// <summary>
    /// Each result holds one more entry than its input, because HUMAN and BOW_MAN are appended and
    /// duplicates are kept: races [X] become [X, HUMAN].
    /// </summary>
    public void AssignEquipmentSoldiers(SOLDIER_RACE[] soldierRaces, SOLDIER_CLASS[] soldierClasses)
    {
        List<SOLDIER_RACE> raceList = new List<SOLDIER_RACE>();
        raceList.AddRange(soldierRaces);
        raceList.Add(SOLDIER_RACE.HUMAN);

        List<SOLDIER_CLASS> soldierClassList = new List<SOLDIER_CLASS>();
        soldierClassList.AddRange(soldierClasses);
        soldierClassList.Add(SOLDIER_CLASS.BOW_MAN);

        SoldierRaces = raceList.ToArray();
        SoldierClasses = soldierClassList.ToArray();
    }

    public void UpdateKingdom(float updateTime)
    {
        //update the stamina
        StaminaManager.UpdateStamina(updateTime);
        // Stamina is advanced before the GUI and the upgrade checks below, so all of them see this
        // frame's value.
        GUIController.Instance.UpdateGUIStamina(ClientID, StaminaManager.GetCurrentStamina(), StaminaManager.GetMaxStamina(), updateTime);

        if (GameManagerController.Instance.GetIsHome(ClientID) == true)
        {
            // Stamina sync runs only for the kingdom that GetIsHome reports as home.
            StaminaManager.UpdateSyncStamina(updateTime);
        }
        UpgradeManager.UpdateUpgradeObject(updateTime);
        // The cooldown counts as ready only when the server flag also allows it; the energy check
        // depends only on current stamina.
        bool isReadyToUpgradeOnlyCooldown = ServerUpgradeAvaible && UpgradeManager.ReadyToUpgradeOnlyCooldown();
        bool isReadyToUpgradeOnlyEnergy = UpgradeManager.ReadyToUpgradeOnlyEnergy(StaminaManager.GetCurrentStamina());
        GUIController.Instance.UpdateUpgradeGUI(ClientID, UpgradeManager.CooldownUpgrade, UpgradeManager.EnergyUpgrade, Level, isReadyToUpgradeOnlyCooldown, isReadyToUpgradeOnlyEnergy);

        //update each army's team component
        for (int i = 0; i < Army.Count; )
        {
            // Removing a team shifts the next one into slot i, so i advances only in the else
            // branch: with [A dead, B], A is removed and B is then updated at index 0 in the same
            // pass.
            if (Army[i].State == TEAM_STATE.DEATH || Army.Count <= 0)
            {
                //destroy this team
                ClientTeamSoldier team = Army[i];
                Army.RemoveAt(i);
                // The team leaves Army before DestroyTeam, so later frames never update it again.
                team.DestroyTeam();
            }
            else
            {
                Army[i].UpdateTeamController(updateTime);
                i++;
            }

        }

        //update the pillars
        for (int i = 0; i < Pillars.Count; i++)
        {
            Pillars[i].UpdatePillar(updateTime);
        }

        Cannon.UpdateCannon(updateTime);
    }

    /// <summary>
    /// Puts every team in Army, whatever its state, into marching and the cannon into finding.
    /// </summary>
    public void StartBattle()
    {
        for (int i = 0; i < Army.Count; i++)
        {
            Army[i].SetMarchingState();
        }

        Cannon.SetFindingState();
    }

    /// <summary>
    /// Copies the ID one level down into teams, their soldiers and pillars; Cannon, StaminaManager
    /// and UpgradeManager are not touched here.
    /// </summary>
    public void SetClientID(string clientID)
    {
        this.ClientID = clientID;
        for (int i = 0; i < Army.Count; i++)
        {
            Army[i].ClientID = this.ClientID;
            for (int j = 0; j < Army[i].Soldiers.Count; j++)
            {
                Army[i].Soldiers[j].ClientID = this.ClientID;
            }
        }

        for (int i = 0; i < Pillars.Count; i++)
        {
            Pillars[i].ClientID = this.ClientID;
        }
    }

    /// <summary>
    /// Unity's layer property does not recurse, so only this object, each team, each soldier and
    /// each pillar object get the new layer.
    /// </summary>
    public void SetLayerMaskID(int layer)
    {
        this.KingdomLayerMaskID = layer;
        this.gameObject.layer = layer;
        for (int i = 0; i < Army.Count; i++)
        {
            Army[i].gameObject.layer = layer;
            for (int j = 0; j < Army[i].Soldiers.Count; j++)
            {
                Army[i].Soldiers[j].gameObject.layer = layer;
            }
        }

        for (int i = 0; i < Pillars.Count; i++)
        {
            Pillars[i].gameObject.layer = layer;
        }
    }

    public void AddNewTeam(Ser_TeamController teamData)
    {
        // Any TeamID the data carried is replaced, so IDs always come from TeamCount.
        teamData.TeamID = TeamCount;
        teamData.KingdomID = this.KingdomID;

        ClientTeamSoldier team = GameObject.Instantiate(Resources.Load<GameObject>(GAME_PATH.TEAM_PREFAB_PATH)).GetComponent<ClientTeamSoldier>();
        team.C_Transform.parent = this.C_Transform;
        team.C_Transform.localScale = Vector3.one;
        team.Initialize(teamData, this.KingdomLayerMaskID);
        Army.Add(team);

        TeamCount++;
    
    }

    /// <summary>
    /// Builds a full team from the design data for the given race, class and level, adds it to Army
    /// and returns the design's cost; no stamina is spent here.
    /// </summary>
    public int AddNewTeam(string clientID, SOLDIER_RACE race, SOLDIER_CLASS soldierClass, int level, Vector3 position)
    {

        Ser_Soldier soldierDesign = DesignHelper.GetDesignSoldierData(race, soldierClass, level);
        float deploy_time = soldierDesign.Deploy_Time;
        Vector3[] arrangePositionForTeam = null;

        if (soldierClass == SOLDIER_CLASS.BOMB_SHIP_MINION)
        {
            // Bomb ship minions are laid out on a circle sized by the team size.
            arrangePositionForTeam = PineUtil.GetArrangePositionCircle(soldierDesign.Size, 0.5f);
        }
        else if (soldierClass == SOLDIER_CLASS.TREANT_MINION && soldierDesign.Size == 2)
        {
            // A two-member treant team uses fixed offsets, side by side at x -0.25 and 0.25, both
            // at y -0.3.
            arrangePositionForTeam = new Vector3[2] { new Vector3(-0.25f, -0.3f, 0), new Vector3(0.25f, -0.3f, 0) };
        }
        else
        {
            arrangePositionForTeam = new Vector3[soldierDesign.Size];
            CharacterSoldierKind characterSoldierKind = new CharacterSoldierKind(race, soldierClass);
            int size = soldierDesign.Size;
            bool isHost = GameManagerController.Instance.GetIsHost();
            bool isHome = GameManagerController.Instance.GetIsHome(clientID);

            // Every other kind fills arrangePositionForTeam in place; the layout depends on
            // whether this client is host and whether clientID is the home side.
            ArmyBattleGameUtil.GetArrangePositionForTeam(characterSoldierKind, isHost, isHome, size, arrangePositionForTeam);
        }

        Ser_Soldier[] soldiers = new Ser_Soldier[soldierDesign.Size];
        for (int i = 0; i < soldiers.Length; i++)
        {
            soldiers[i] = soldierDesign;
            soldiers[i].ClientID = clientID;
            soldiers[i].KingdomID = this.KingdomID;
            // Matches the ID that AddNewTeam(team) writes again below, since TeamCount only
            // changes after that call.
            soldiers[i].TeamID = TeamCount;
            soldiers[i].SoldierID = i;
            soldiers[i].PositionX = arrangePositionForTeam[i].x;
            soldiers[i].PositionY = arrangePositionForTeam[i].y;
            soldiers[i].PositionZ = arrangePositionForTeam[i].z;
        }

        Ser_TeamController team = new Ser_TeamController();
        team.ClientID = clientID;
        team.KingdomID = this.KingdomID;
        team.TeamID = TeamCount;
        team.DeployTime = deploy_time;
        // Only x and y of position are stored; position.z is not used.
        team.PositionX = position.x;
        team.PositionY = position.y;
        // New teams start marching at once, without waiting for StartBattle.
        team.State = (int)TEAM_STATE.MARCHING;
        team.Soldiers = soldiers;

        AddNewTeam(team);

        return soldierDesign.Cost;
    }

    /// <summary>
    /// Adds an existing team object, such as one taken with PullTeamSoldier, and gives it a fresh
    /// ID from TeamCount; it is not reparented and its layer is not changed.
    /// </summary>
    public void AddNewTeam(ClientTeamSoldier team)
    {
        team.SetTeamID(TeamCount);
        Army.Add(team);

        TeamCount++;
    }


    public ClientTeamSoldier PullTeamSoldier(int teamID)
    {
        // Find returns null when no team matches; Remove then does nothing and null is returned.
        ClientTeamSoldier team = Army.Find(k => k.TeamID == teamID);
        Army.Remove(team);
        return team;
    }

    public void Victory()
    {
        for (int i = 0; i < Army.Count; i++)
        {
            // Teams still idle at the end are hidden instead of playing the victory animation.
            if (Army[i].State == TEAM_STATE.IDLE)
            {
                Army[i].HideTeamInTheEnd();
                continue;
            }
            Army[i].Victory();
        }

        // Needs Pillars[0] to be a ClientCastle.
        this.GetMainCastle().Queen.PlayWinAnimation(true);
    }

    public void Lose()
    {
        for (int i = 0; i < Army.Count; i++)
        {
            if (Army[i].State == TEAM_STATE.IDLE)
            {
                Army[i].HideTeamInTheEnd();
                continue;
            }

            Army[i].Lose();
        }
    }

    public void ImportNetworkData(KingdomJSONData data)
    {
        for (int i = 0; i < data.TeamSoldiers.Length; i++)
        {
            // Each team is looked up in Army by its TeamID. Null team entries and teams no longer
            // in Army are skipped.
            if (data.TeamSoldiers[i] != null)
            {
                ClientTeamSoldier team = GetTeamSoldierFromKingdom(data.TeamSoldiers[i].TeamID);
                if (team != null) { team.ImportNetworkData(data.TeamSoldiers[i]); }
            }
        }

        for (int i = 0; i < data.Pillars.Length; i++)
        {
            // Pillars are indexed directly by PillarID, so each PillarID must equal that pillar's
            // position in Pillars.
            Pillars[data.Pillars[i].PillarID].ImportNetworkData(data.Pillars[i]);
        }
    }

    public ClientTeamSoldier GetTeamSoldierFromKingdom(int teamID)
    {
        // Returns the first team with the matching ID, or null if there is none.
        return Army.Find(k => k.TeamID == teamID);
    }

    public ClientSoldier GetSoldierFromKingdom(int teamID, int soldierID)
    {
        ClientSoldier soldier = null;
        ClientTeamSoldier team = GetTeamSoldierFromKingdom(teamID);
        if (team != null)
        {
            soldier = team.GetSoldierFromTeam(soldierID);
        }
        return soldier;
    }

    public void RemoveTeamFromKingdom(int teamID)
    {
        // Does nothing when the ID is not found; otherwise the team is destroyed through
        // DestroyTeamImediate rather than DestroyTeam, which UpdateKingdom uses for dead teams.
        ClientTeamSoldier team = GetTeamSoldierFromKingdom(teamID);
        if (team != null)
        {
            Army.Remove(team);
            team.DestroyTeamImediate();
        }
    }

    public void Upgrade()
    {
        // Clamps Level to the maximum first, so no upgrade happens at or above it.
        Level = Level < GAME_SETTING.MAX_LEVEL ? Level : GAME_SETTING.MAX_LEVEL;
        if (Level < GAME_SETTING.MAX_LEVEL)
        {
            // Stamina is spent before AssignValues below replaces EnergyUpgrade, so the player
            // pays the cost of the current level; going from level 2 to 3 costs level 2's price.
            StaminaManager.SpendStamina(UpgradeManager.EnergyUpgrade);

            Level++;
            // Design values are fetched for the new level, after the increment.
            Ser_OverallParameters overallDesign = DesignHelper.GetDesignOverall(Level);

            // update stamina and upgrade
            StaminaManager.Upgrade(Level, overallDesign.MaxStamina, overallDesign.StaminaOneRound, overallDesign.StaminaRegenerate);
            UpgradeManager.AssignValues(Level, overallDesign.TimeToNextUpgrade, overallDesign.CostToNextUpgrade);

            //check if maximum level, then stop the upgrading
            if (Level >= GAME_SETTING.MAX_LEVEL)
            {
                // At the maximum level the upgrade timer stops and the GUI stops showing the
                // upgrade as running.
                UpgradeManager.StopRunning();
                GUIController.Instance.SetRunningUpgradeGUI(ClientID, false);
            }

            for (int i = 0; i < Army.Count; i++)
            {
                if (Army[i].State != TEAM_STATE.DEATH)
                {
                    // Dead teams are skipped; living ones get the design data for their race and
                    // TeamBestJob at the new level.
                    Ser_Soldier soldierDesign = DesignHelper.GetDesignSoldierData(Army[i].TeamRace, Army[i].TeamBestJob, Level);
                    Army[i].Upgrade(soldierDesign);
                }
            }

            for (int i = 0; i < Pillars.Count; i++)
            {
                if (Pillars[i].State != PILLAR_STATE.DEATH)
                {
                    Pillars[i].Upgrade(Level);
                }
            }

            Ser_Pillar cannonDesign = DesignHelper.GetDesignPillarMain(Level);
            // The cannon takes the main-pillar design for the new level, the same table
            // CreateCannon reads for level 1.
            this.Cannon.Upgrade(cannonDesign.AttackPower, cannonDesign.AttackSpeed, cannonDesign.Range, cannonDesign.AOE);

            GUIController.Instance.UpgradeSlots(ClientID, Level);
            GUIController.Instance.ShowLevelUpEffect(this.ClientID, Level);

            // The fence level-up animation plays only while Pillars[1], the wall, is not dead.
            if (Pillars[1].State != PILLAR_STATE.DEATH){
                GameManagerController.Instance.Field_GC.LevelUpFenceAnim(Level, GameManagerController.Instance.GetIsHome(this.ClientID));
            }
            this.Cannon.CannonLevelUp_GC.LevelUpCannon(Level);
        }

    }

    public ClientCastle GetMainCastle()
    {
        // Throws InvalidCastException if Pillars[0] is not a ClientCastle; GetWall depends on
        // Pillars[1] being a ClientWall in the same way.
        return (ClientCastle)Pillars[0];
    }

    public ClientWall GetWall()
    {
        return (ClientWall)Pillars[1];
    }

    public void CreateCannon(Vector3 position)
    {
        // The cannon always starts with the level 1 design, whatever the kingdom's current Level.
        Ser_Pillar canonDesign = DesignHelper.GetDesignPillarMain(1);
        this.Cannon = GameObject.Instantiate(Resources.Load<ClientCannon>("Prefabs/Architects/Cannon/BaseCannon"));
        // Uses the ClientID current at this point; a later SetClientID does not reach the cannon.
        this.Cannon.Initialize(ClientID, position, canonDesign.AttackSpeed);
        this.Cannon.AssignData(canonDesign.AttackPower, canonDesign.AttackSpeed, canonDesign.Range, canonDesign.AOE, canonDesign.AttackTime, canonDesign.AttackDealDamageTime);
    }

    //-------------------------- [TUTORIAL] -----------------------------//
    public void UpgradeForTut()
    {
        // Follows the same steps as Upgrade, but spends no stamina and sets the next upgrade time
        // to 15f through AssignValuesForTut.
        Level = Level < GAME_SETTING.MAX_LEVEL ? Level : GAME_SETTING.MAX_LEVEL;
        if (Level < GAME_SETTING.MAX_LEVEL)
        {
            Level++;
            Ser_OverallParameters overallDesign = DesignHelper.GetDesignOverall(Level);

            // update stamina and upgrade
            StaminaManager.Upgrade(Level, overallDesign.MaxStamina, overallDesign.StaminaOneRound, overallDesign.StaminaRegenerate);
            UpgradeManager.AssignValuesForTut(Level, 15f, overallDesign.CostToNextUpgrade);

            //check if maximum level, then stop the upgrading
            if (Level >= GAME_SETTING.MAX_LEVEL)
            {
                UpgradeManager.StopRunning();
                GUIController.Instance.SetRunningUpgradeGUI(ClientID, false);
            }

            for (int i = 0; i < Army.Count; i++)
            {
                if (Army[i].State != TEAM_STATE.DEATH)
                {
                    Ser_Soldier soldierDesign = DesignHelper.GetDesignSoldierData(Army[i].TeamRace, Army[i].TeamBestJob, Level);
                    Army[i].Upgrade(soldierDesign);
                }
            }

            for (int i = 0; i < Pillars.Count; i++)
            {
                if (Pillars[i].State != PILLAR_STATE.DEATH)
                {
                    Pillars[i].Upgrade(Level);
                }
            }

            Ser_Pillar cannonDesign = DesignHelper.GetDesignPillarMain(Level);
            this.Cannon.Upgrade(cannonDesign.AttackPower, cannonDesign.AttackSpeed, cannonDesign.Range, cannonDesign.AOE);

            GUIController.Instance.UpgradeSlots(ClientID, Level);
            GUIController.Instance.ShowLevelUpEffect(this.ClientID, Level);

            if (Pillars[1].State != PILLAR_STATE.DEATH){
                GameManagerController.Instance.Field_GC.LevelUpFenceAnim(Level, GameManagerController.Instance.GetIsHome(this.ClientID));
            }
            // Cannon must already exist through CreateCannon, as in Upgrade.
            this.Cannon.CannonLevelUp_GC.LevelUpCannon(Level);
        }
    }

}
