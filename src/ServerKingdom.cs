/*
 * Holds the server-side state of one kingdom in a battle: identity, stamina and upgrade timers,
 * deployed teams of soldiers, pillars and a cannon. Initialize builds everything from serialized
 * kingdom data and level parameters, and CreateCannon must run before UpdateKingdom,
 * OnPillarDestroy, StartBattle, Upgrade or UpgradeForTut, since they all use Cannon. Each tick
 * UpdateKingdom advances the timers, queues a command when upgrade availability flips, drops dead
 * teams and steps live teams, pillars and the cannon. AddNewArmy builds a team from design data
 * and charges stamina, while Upgrade raises Level and pushes new design values into every part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ServerKingdom
{
    #region Public Members
    public string ClientID { get; private set; }
	public int KingdomID { get; private set; }
    public int KingdomMaskID { get; private set; }
    public string KingdomName;
    public int KingdomTrophyScore;
    public string KingdomAnnounce { get; private set; }
    public int KingdomPlayerLevel { get; private set; }

    public StaminaObject StaminaManager { get; private set; }
    public UpgradeObject UpgradeManager { get; private set; }
	public List<ServerPillar> Pillars { get; private set; }
    public List<ServerTeamSoldier> TeamSoldiers { get; private set; }
    public ObstacleBound[] ObstacleBounds { get; private set; }

    public ServerCannon Cannon { get; private set; }

    /// <summary>
    /// Next team ID to hand out. Initialize counts one per army, and AddNewArmy moves it past each
    /// added team's ID; removing dead teams never lowers it.
    /// </summary>
    public int TeamCount { get; private set; }
    /// <summary>
    /// Starts from the overall parameters and is raised by Upgrade or UpgradeForTut up to
    /// GAME_SETTING.MAX_LEVEL. It selects the design data looked up for new armies and upgrades.
    /// </summary>
    public int Level { get; private set; }

    public int NumberScore { get; private set; }

    /// <summary>
    /// Last availability value reported to clients; UpdateKingdom compares against it so a command
    /// is queued only when the value changes.
    /// </summary>
    public bool AvaibleUpgrade;



    #endregion Public Members

    #region Public Method
    /// <summary>
    /// Copies identity from kingdomData and builds the stamina and upgrade managers from
    /// overrallData at its Level. Cannon is not created here; CreateCannon does that.
    /// </summary>
    public void Initialize(Ser_Kingdom kingdomData, int kingdomID, Ser_OverallParameters overrallData)
    {
        this.TeamCount = 0;

        this.Level = overrallData.Level;

        this.AvaibleUpgrade = false;

        this.ClientID = kingdomData.ClientID;
        this.KingdomID = kingdomData.KingdomID;
        this.KingdomName = kingdomData.KingdomName;
        this.KingdomTrophyScore = kingdomData.KingdomTrophyScore;
        this.KingdomAnnounce = kingdomData.KingdomAnnounce;
        this.KingdomPlayerLevel = kingdomData.KingdomLevel;
        
        this.StaminaManager = new StaminaObject(kingdomData.ClientID,Level, overrallData.MaxStamina,
            overrallData.StaminaOneRound, overrallData.StaminaRegenerate);
        this.UpgradeManager = new UpgradeObject(this.ClientID,Level, overrallData.TimeToNextUpgrade, overrallData.CostToNextUpgrade);
        
        this.TeamSoldiers = new List<ServerTeamSoldier>();

        // One team per army entry, so with 3 armies TeamCount ends at 3 and the next team deployed
        // by AddNewArmy gets TeamID 3.
        for (int i = 0; i < kingdomData.Army.Length; i++)
        {
            ServerTeamSoldier teamSoldier = new ServerTeamSoldier();
            // Each army's collision layer is named by the kingdom ID, as in AddNewArmy.
            teamSoldier.Initialize(kingdomData.Army[i], LayerMask.NameToLayer("Team" + (this.KingdomID + 1)) ,this.KingdomID);
            this.TeamSoldiers.Add(teamSoldier);
            this.TeamCount += 1;
        }

        this.Pillars = new List<ServerPillar>();

        for (int i = 0; i < kingdomData.Pillars.Length; i++)
        {
            ServerPillar pillar = null;
            // Main pillars become ServerCastle and all others ServerWall. List order follows
            // kingdomData.Pillars, and GetMainPillar and GetWallPillar read indexes 0 and 1, so
            // the data must list the castle first and a wall second.
            if (kingdomData.Pillars[i].IsMainPillar == true)
            {
                pillar = new ServerCastle();
            }
            else
            {
                pillar = new ServerWall();
            }
            // Pillar layers and the kingdomID argument come from the kingdom.
            pillar.Initialize(kingdomData.Pillars[i], LayerMask.NameToLayer("Team"+(this.KingdomID+1)), this.KingdomID);
            this.Pillars.Add(pillar);
        }

        this.ObstacleBounds = kingdomData.ObstacleBounds;
    }

    /// <summary>
    /// Timers advance before the upgrade check, so readiness reflects this tick's elapsed time.
    /// </summary>
    public void UpdateKingdom(float updateTime)
    {
        this.StaminaManager.UpdateStamina(updateTime);
        this.UpgradeManager.UpdateUpgradeObject(updateTime);

        if (this.UpgradeManager.ReadyToUpgrade(99999f) == true)
        {
            // With AvaibleUpgrade already true, later ready ticks queue nothing; only the
            // false-to-true change sends true to the client.
            if (this.AvaibleUpgrade == false)
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_SET_AVAIBLE_UPGRADE,
                    new object[] { this.ClientID, true });
            this.AvaibleUpgrade = true;
        }
        else
        {
            if (this.AvaibleUpgrade == true)
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex,
                    COMMAND_ID.CLIENT_SET_AVAIBLE_UPGRADE,
                    new object[] { this.ClientID, false });
            this.AvaibleUpgrade = false;
        }


        // The index advances only when a team is kept: RemoveAt shifts the next team into slot i,
        // so it must be checked without incrementing. Dead teams are removed before being updated.
        for (int i = 0; i < this.TeamSoldiers.Count;)
        {
            if (this.TeamSoldiers[i].State == TEAM_STATE.DEATH)
            {
                ServerTeamSoldier removeSoldier = this.TeamSoldiers[i];
                this.TeamSoldiers.RemoveAt(i);
                removeSoldier = null;
            }
            else
            {
                this.TeamSoldiers[i].UpdateTeamController(updateTime);
                i++;
            }
        }

        for (int i = 0; i < this.Pillars.Count; i++)
        {
            this.Pillars[i].UpdatePillar(updateTime);
        }

        this.Cannon.UpdateCannon(updateTime);
    }

    /// <summary>
    /// The kingdom counts as crushed once no main pillar is left alive, which is also the case when
    /// there are no main pillars at all. The cannon then dies and the host game manager is told
    /// this kingdom's ClientID.
    /// </summary>
    public void OnPillarDestroy()
    {
        bool isKingCrush = true;
        for (int i = 0; i < this.Pillars.Count; i++)
        {
            if (this.Pillars[i].State != PILLAR_STATE.DEATH
                && this.Pillars[i].IsMainPillar == true)
            {
                isKingCrush = false;
                break;
            }
        }

        if (isKingCrush == true)
        {
            this.Cannon.SetDeathState();
            GameManagerController.Instance.NetworkServer_GC.HostGameManager.OnKingdomCrush(this.ClientID);
        }
    }

    /// <summary>
    /// Throws if Pillars is empty.
    /// </summary>
    public ServerPillar GetMainPillar()
    {
        return this.Pillars[0];
    }

    /// <summary>
    /// Throws if Pillars has fewer than two entries.
    /// </summary>
    public ServerPillar GetWallPillar()
    {
        return this.Pillars[1];
    }

    /// <summary>
    /// Returns null when index is at or past the end; a negative index reaches the list indexer,
    /// which throws.
    /// </summary>
    public ServerPillar GetPillar(int index)
    {
        ServerPillar pillar = null;
        if (index < this.Pillars.Count)
        {
            pillar = this.Pillars[index];
        }
        return pillar;
    }

    public KingdomJSONData ExportKingdomToNetworkData()
    {
        KingdomJSONData kingdomJSONData = new KingdomJSONData();

        //Add parameter
        kingdomJSONData.ClientID = this.ClientID;
        // Parsing the text throws if KingdomID is outside 0 to 255 rather than wrapping.
        kingdomJSONData.KingdomID = byte.Parse(this.KingdomID.ToString());

        kingdomJSONData.stamina = this.StaminaManager.ExportToNetworkData();

        // Sized to the whole list, so slots of teams in DEATH state stay null and receivers see
        // null entries.
        kingdomJSONData.TeamSoldiers = new TeamJSONData[this.TeamSoldiers.Count];
        for (int i = 0; i < this.TeamSoldiers.Count; i++)
        {
            if (this.TeamSoldiers[i].State != TEAM_STATE.DEATH)
            {
                kingdomJSONData.TeamSoldiers[i] = this.TeamSoldiers[i].ExportTeamToNetworkData();
            }
        }

        kingdomJSONData.Pillars = new PillarJSONData[this.Pillars.Count];
        for (int i = 0; i < this.Pillars.Count; i++)
        {
            kingdomJSONData.Pillars[i] = this.Pillars[i].ExportPillarToNetWorkData();
        }

        return kingdomJSONData;
    }

    /// <summary>
    /// Pushes the new ID down to every team, each of its soldiers and every pillar. ServerWall uses
    /// a pillar's KingdomID as an index into the host's ServerKingdoms, so the two must stay in
    /// step.
    /// </summary>
    public void SetKingdomID(int kingdomID)
    {
        this.KingdomID = kingdomID;

        for (int i = 0; i < this.TeamSoldiers.Count; i++)
        {
            this.TeamSoldiers[i].KingdomID = this.KingdomID;

            for (int j = 0; j < this.TeamSoldiers[i].Soldiers.Count; j++)
            {
                this.TeamSoldiers[i].Soldiers[j].KingdomID = kingdomID;
            }
        }

        for (int i = 0; i < this.Pillars.Count; i++)
        {
            this.Pillars[i].KingdomID = this.KingdomID;
        }
    }

    /// <summary>
    /// Adds a prepared team and moves TeamCount past its ID: with TeamCount 4, a team with TeamID 2
    /// leaves it at 5, and a team with TeamID 7 sets it to 8.
    /// </summary>
    public void AddNewArmy(Ser_TeamController teamData)
    {
        ServerTeamSoldier teamSoldier = new ServerTeamSoldier();
        // The layer here comes from the kingdom ID, as in Initialize.
        teamSoldier.Initialize(teamData, LayerMask.NameToLayer("Team" + (this.KingdomID + 1)), this.KingdomID);
        this.TeamSoldiers.Add(teamSoldier);
        this.TeamCount = Mathf.Max(this.TeamCount, teamData.TeamID) + 1; // a cloned team keeps its ID
    }

    /// <summary>
    /// Builds a team at position from the design for race, class and level, stamps every soldier
    /// with this kingdom's IDs and the current TeamCount as TeamID, and hands it to the other
    /// overload, which then bumps TeamCount. The design's Cost is charged afterwards.
    /// </summary>
    public void AddNewArmy(string clientID, SOLDIER_RACE race, SOLDIER_CLASS soldierClass, int level, Vector3 position)
    {        
        Ser_Soldier soldierDesign = DesignHelper.GetDesignSoldierData(race, soldierClass, level);        
        
        float deployTime = soldierDesign.Deploy_Time;
        Vector3[] soldierArrangePosition = null;
        // Bomb ship minions get a circle layout, a treant team of size 2 gets two fixed offsets,
        // and every other case is filled in place by ArmyBattleGameUtil using the host and home
        // flags.
        if (soldierClass == SOLDIER_CLASS.BOMB_SHIP_MINION)
        {
            soldierArrangePosition = PineUtil.GetArrangePositionCircle(soldierDesign.Size, 0.5f);
        }
        else if (soldierClass == SOLDIER_CLASS.TREANT_MINION && soldierDesign.Size == 2)
        {
            soldierArrangePosition = new Vector3[]
            {
                new Vector3(-0.25f,-0.3f,0.0f),
                new Vector3(0.25f,-0.3f,0.0f),
            };
        }
        else
        {
            soldierArrangePosition = new Vector3[soldierDesign.Size];
            var charKind = new CharacterSoldierKind(race, soldierClass);
            int soldierCount = soldierDesign.Size;
            bool isHost = GameManagerController.Instance.GetIsHost();
            bool isHome = GameManagerController.Instance.GetIsHome(clientID);
            ArmyBattleGameUtil.GetArrangePositionForTeam(charKind, isHost, isHome, soldierCount, soldierArrangePosition);
        }
        

        // One entry per design Size, each reading soldierArrangePosition[i], so the layout must
        // hold at least Size offsets; the fixed treant layout holds exactly 2.
        Ser_Soldier[] soldiersData = new Ser_Soldier[soldierDesign.Size];
        for (int i = 0; i < soldiersData.Length; i++)
        {
            soldiersData[i] = soldierDesign;
            soldiersData[i].ClientID = clientID;
            soldiersData[i].KingdomID = this.KingdomID;
            soldiersData[i].TeamID = this.TeamCount;
            soldiersData[i].SoldierID = i;
            soldiersData[i].PositionX = soldierArrangePosition[i].x;
            soldiersData[i].PositionY = soldierArrangePosition[i].y;
            soldiersData[i].PositionZ = soldierArrangePosition[i].z;
        }

        Ser_TeamController teamData = new Ser_TeamController();        
        teamData.ClientID = clientID;
        teamData.KingdomID = this.KingdomID;
        teamData.TeamID = this.TeamCount;
        teamData.DeployTime = deployTime;
        teamData.PositionX = position.x;
        teamData.PositionY = position.y;
        teamData.State = 0;
        teamData.Soldiers = soldiersData;

        this.AddNewArmy(teamData);

        this.StaminaManager.SpendStamina(soldierDesign.Cost);        
    }

    /// <summary>
    /// Only teams whose TeamBestJob is BOW_MAN switch to marching here; the cannon then starts
    /// finding targets.
    /// </summary>
    public void StartBattle()
    {
        for (int i = 0; i < this.TeamSoldiers.Count; i++)
        {
            if (this.TeamSoldiers[i].TeamBestJob == SOLDIER_CLASS.BOW_MAN)
            {
                this.TeamSoldiers[i].SetMarchingState();
            }
        }

        this.Cannon.SetCannonFind();
    }

    /// <summary>
    /// Returns the first team with that ID, or null; teams already removed by UpdateKingdom are not
    /// found.
    /// </summary>
    public ServerTeamSoldier GetTeamSoldierFromKingdom(int teamID)
    {
        ServerTeamSoldier soldier = this.TeamSoldiers.Find(k => k.TeamID == teamID);
        return soldier;
    }

    /// <summary>
    /// Null when the team is not found or the team has no soldier with that ID.
    /// </summary>
    public ServerSoldier GetSoldierFromKingdom(int teamID, int soldierID)
    {
        ServerSoldier soldier = null;
        ServerTeamSoldier team = GetTeamSoldierFromKingdom(teamID);
        if (team != null)
        {
            soldier = team.GetSoldierFromTeam(soldierID);
        }

        return soldier;
    }

    /// <summary>
    /// Does nothing at GAME_SETTING.MAX_LEVEL. The energy cost is read and spent before
    /// AssignValues replaces it, so the price is that of the level being left. Only living teams
    /// are upgraded, with soldier data of the new Level.
    /// </summary>
    public void Upgrade()
    {
        if (this.Level < GAME_SETTING.MAX_LEVEL)
        {
            this.StaminaManager.SpendStamina(this.UpgradeManager.EnergyUpgrade);
            this.Level += 1;

            Ser_OverallParameters overrall = DesignHelper.GetDesignOverall(this.Level);
            this.StaminaManager.Upgrade(this.Level, overrall.MaxStamina,
                overrall.StaminaOneRound, overrall.StaminaRegenerate);
            this.UpgradeManager.AssignValues(this.Level, overrall.TimeToNextUpgrade, overrall.CostToNextUpgrade);
            
            for (int i = 0; i < this.TeamSoldiers.Count; i++)
            {
                if (this.TeamSoldiers[i].State != TEAM_STATE.DEATH)
                {
                    Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(this.TeamSoldiers[i].TeamRace, this.TeamSoldiers[i].TeamClass, this.Level);
                    this.TeamSoldiers[i].Upgrade(soldierData);
                }
            }

            for (int i = 0; i < this.Pillars.Count; i++)
            {
                this.Pillars[i].Upgrade(this.Level);
            }

            Ser_Pillar pillar = DesignHelper.GetDesignPillarMain(this.Level);
            this.Cannon.Upgrade(pillar.AttackPower, pillar.AttackSpeed, pillar.Range, pillar.AOE);
        }
    }

    public void IncreaseScore(int score)
    {
        this.NumberScore += score;
    }

    /// <summary>
    /// Always starts from the level 1 main pillar design, whatever Level is; Upgrade later applies
    /// the design of the level reached.
    /// </summary>
    public void CreateCannon(Vector3 position)
    {        
        Ser_Pillar mainPillarData = DesignHelper.GetDesignPillarMain(1);

        this.Cannon = new ServerCannon(this.ClientID, position, mainPillarData.AttackSpeed);
        this.Cannon.AssignData(mainPillarData.AttackPower, mainPillarData.AttackSpeed,
            mainPillarData.Range, mainPillarData.AOE, mainPillarData.AttackTime, mainPillarData.AttackDealDamageTime, mainPillarData.ExplosionImpulse, mainPillarData.ExplosionImpulseOnAir, mainPillarData.MaxTargets);
    }

    /// <summary>
    /// Follows Upgrade step for step except that no stamina is spent and the fixed value 15 is
    /// passed where Upgrade passes TimeToNextUpgrade.
    /// </summary>
    public void UpgradeForTut()
    {
        if (this.Level < GAME_SETTING.MAX_LEVEL)
        {            
            this.Level += 1;

            Ser_OverallParameters overrall = DesignHelper.GetDesignOverall(this.Level);
            this.StaminaManager.Upgrade(this.Level, overrall.MaxStamina,
                overrall.StaminaOneRound, overrall.StaminaRegenerate);
            this.UpgradeManager.AssignValuesForTut(this.Level, 15, overrall.CostToNextUpgrade);

            for (int i = 0; i < this.TeamSoldiers.Count; i++)
            {
                if (this.TeamSoldiers[i].State != TEAM_STATE.DEATH)
                {
                    Ser_Soldier soldierData = DesignHelper.GetDesignSoldierData(this.TeamSoldiers[i].TeamRace, this.TeamSoldiers[i].TeamClass, this.Level);
                    this.TeamSoldiers[i].Upgrade(soldierData);
                }
            }

            for (int i = 0; i < this.Pillars.Count; i++)
            {
                this.Pillars[i].Upgrade(this.Level);
            }

            Ser_Pillar pillar = DesignHelper.GetDesignPillarMain(this.Level);
            this.Cannon.Upgrade(pillar.AttackPower, pillar.AttackSpeed, pillar.Range, pillar.AOE);
        }
    }
    #endregion Public Method
}
