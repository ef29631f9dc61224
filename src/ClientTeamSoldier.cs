/*
 * Builds and runs one team of ClientSoldier objects on the client. Initialize turns server team
 * data into soldiers, either pooled or instantiated, applies Spine skins from the first soldier's
 * lookup, and takes team-wide values such as race, type, range and name mostly from Soldiers[0].
 * UpdateTeamController is called each tick and drives a state machine: SetDeployState shows a
 * clock, UpdateTeamDeploying fills it over DeployTime and then calls SetMarchingState. That picks
 * a drop-in animation by game mode and job, and after a delay it puts soldiers into marching and
 * sends DEPLOY_COMPLETE to the server. ImportNetworkData applies server snapshots and matches
 * soldiers by SoldierID, which equals their build index. Soldiers and _BeginPosArray are filled in
 * the same order, and Arrange pairs them by list index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// Client team soldier.
/// </summary>
public class ClientTeamSoldier : PineGameObject {

    /// <summary>
    /// The client I.
    /// </summary>
    public string ClientID;
    /// <summary>
    /// The kingdom I.
    /// </summary>
    public int KingdomID;
    /// <summary>
    /// The team I.
    /// </summary>
    public int TeamID;

    /// <summary>
    /// Gets the state of the team.
    /// </summary>
    /// <value>The state of the team.</value>
    public TEAM_STATE State { get; protected set; }
    /// <summary>
    /// Gets the team race.
    /// </summary>
    /// <value>The team race.</value>
    public SOLDIER_RACE TeamRace { get; protected set; }/// <summary>
    /// Gets the team job class.
    /// </summary>
    /// <value>The team job class.</value>
    public SOLDIER_CLASS TeamBestJob { get; protected set; }
    /// <summary>
    /// Gets the name of the team.
    /// </summary>
    /// <value>The name of the team.</value>
    public string TeamName { get; protected set; }
    /// <summary>
    /// Gets the range of team.
    /// </summary>
    /// <value>The range of team.</value>
    public float Range { get; protected set; }
    /// <summary>
    /// Gets the time of deploy this team in battle.
    /// </summary>
    /// <value>The DeployTime.</value>
    public float DeployTime { get; protected set; }
    /// <summary>
    /// Gets the size of the team in battle.
    /// </summary>
    /// <value>The size of the team.</value>
    public int TotalSizeInTeam { get; protected set; }
    /// <summary>
    /// Gets the number of soldier in team.
    /// </summary>
    /// <value>The soldier count.</value>
    public int SoldierCount { get; protected set; } = 0;
    /// <summary>
    /// Gets the type of the team.
    /// </summary>
    /// <value>The type of the team.</value>
    public SOLDIER_TYPE TeamType { get; protected set; }
    /// <summary>
    /// Gets the type of the team target.
    /// </summary>
    /// <value>The type of the team target.</value>
    public SOLDIER_TYPE[] TeamTargetTypes { get; protected set; }
    /// <summary>
    /// Gets the enemy target.
    /// </summary>
    /// <value>The enemy target.</value>
    public IClientBattleObject EnemyTarget { get; protected set; }
    /// <summary>
    /// Gets the target position.
    /// </summary>
    /// <value>The target position.</value>
    public Vector3 TargetPosition { get; protected set; }
    /// <summary>
    /// The soldiers list.
    /// </summary>
    public List<ClientSoldier> Soldiers;

    /// <summary>
    /// The enemy roll.
    /// </summary>
    protected int EnemyRoll = 0;
    /// <summary>
    /// The direction to target.
    /// </summary>
    protected Vector3 _DirectionToTarget;
    /// <summary>
    /// The begin position array.
    /// </summary>
    protected Vector3[] _BeginPosArray = null;
    /// <summary>
    /// The deploying time.
    /// </summary>
    protected float _DeployingTime = 0f;
    /// <summary>
    /// The deploy display cg.
    /// </summary>
    protected DeployClockController _DeployDisplay_CG = null;

    /// <summary>
    /// The awake method.
    /// </summary>
    protected override void Awake() {
        // Only defers to the base class; no team state exists until Initialize runs.
        base.Awake();
    }

    /// <summary>
    /// Gets the direction.
    /// </summary>
    /// <value>The direction.</value>
    public Vector3 Direction {
        // Holds whatever SetTargetDirection last stored, or the normalized vector that SetTarget
        // computed.
        get {
            return _DirectionToTarget;
        }
    }

    /// <summary>
    /// Initialize the team from the specified data.
    /// </summary>
    /// <param name="teamData">Team data.</param>
    /// <param name="layer">Layer.</param>
    public void Initialize(Ser_TeamController teamData, int layer) {
        // The same layer is passed on to every soldier's Initialize, so the team and its soldiers
        // share one layer.
        gameObject.layer = layer;
        ClientID = teamData.ClientID;
        KingdomID = teamData.KingdomID;
        TeamID = teamData.TeamID;
        State = (TEAM_STATE)teamData.State;
        C_Transform.position = new Vector3(teamData.PositionX, teamData.PositionY, teamData.PositionZ);
        DeployTime = teamData.DeployTime;
        SoldierCount = 0;
        // Home teams load the blue prefab and away teams the red one; the later skin lookup passes
        // the negated flag.
        bool isHome = GameManagerController.Instance.GetIsHome(ClientID);
        // Sized to the incoming soldier count; each slot i receives soldier i's local position
        // once it is built.
        _BeginPosArray = new Vector3[teamData.Soldiers.Length];
        Soldiers = new List<ClientSoldier>();
        // Declared outside the loop so the skin assets loaded for the first soldier are reused for
        // every later soldier in the team.
        SkeletonDataAsset skeletonDataAsset = null;
        Material skeletonMaterial = null;
        SOLDIER_SKIN_TYPE skinType = SOLDIER_SKIN_TYPE.NORMAL;
        for (int i = 0; i < teamData.Soldiers.Length; i++) {
            // The incoming soldier records are changed in place, so their kingdom and team IDs
            // always match this team.
            teamData.Soldiers[i].KingdomID = KingdomID;
            teamData.Soldiers[i].TeamID = TeamID;
            // SoldierID is the build order (0, 1, 2, ...). ImportNetworkData finds each soldier by
            // it.
            teamData.Soldiers[i].SoldierID = SoldierCount;
            // The prefab path is used only when the pooling branch below is not taken.
            string prefabPath = isHome ? teamData.Soldiers[i].pathToLoadBluePrefab : teamData.Soldiers[i].pathToLoadRedPrefab;
            ClientSoldier soldier = null;
            // Pooling applies only when the global pooling flag is on and the job class value is
            // not 1; every other case loads and instantiates the prefab.
            if (GAME_SETTING.IS_USE_POOLING_SYSTEM && teamData.Soldiers[i].JobClass != 1) {
                soldier = PoolingSystemHelper.Instance.GetSoldierObjectFromPool((SOLDIER_CLASS)teamData.Soldiers[i].JobClass, isHome);
            } else {
                soldier = GameObject.Instantiate(Resources.Load<GameObject>(prefabPath)).GetComponent<ClientSoldier>();
            }
            // The soldier is moved to the team position, parented, and then reset to local origin
            // and unit scale, so every soldier starts at the team's centre before its own
            // Initialize runs.
            soldier.C_Transform.position = C_Transform.position;
            soldier.C_Transform.parent = C_Transform;
            soldier.C_Transform.localScale = Vector3.one;
            soldier.C_Transform.localPosition = Vector3.zero;
            soldier.Initialize(teamData.Soldiers[i], this, layer);
            // Skin assets are resolved once, from soldier 0; if soldier 0 is a BOW_MAN the asset
            // variables keep their initial values for the whole team.
            if (i == 0 && soldier.JobClass != SOLDIER_CLASS.BOW_MAN) {
                string skeletonPath = string.Empty;
                string materialPath = string.Empty;
                SOLDIER_RACE skinRace = soldier.Race;
                SOLDIER_CLASS skinJob = soldier.JobClass;
                // Minion jobs take their skin choice from the summoner's GUI slot. For example,
                // NECROMANCER_MINION looks up UNDEAD NECROMANCER, so minions wear the skin picked
                // for their summoner.
                if (skinJob == SOLDIER_CLASS.NECROMANCER_MINION) {
                    skinRace = SOLDIER_RACE.UNDEAD;
                    skinJob = SOLDIER_CLASS.NECROMANCER;
                } else if (skinJob == SOLDIER_CLASS.TREANT_MINION) {
                    skinRace = SOLDIER_RACE.ELF;
                    skinJob = SOLDIER_CLASS.TREANT;
                } else if (skinJob == SOLDIER_CLASS.BOMB_SHIP_MINION) {
                    skinRace = SOLDIER_RACE.UNDEAD;
                    skinJob = SOLDIER_CLASS.BOMB_SHIP;
                }
                skinType = GUIController.Instance.GetSkinFromGUISlot(ClientID, skinRace, skinJob);
                // Only the skin type uses the remapped race and job; the asset paths are resolved
                // for the soldier's own race and job and written back through the ref strings.
                GameManagerController.Instance.Resource_GC.GetSoldierSpineDataAssets(soldier.Race, soldier.JobClass, !GameManagerController.Instance.GetIsHome(ClientID), skinType, ref skeletonPath, ref materialPath);
                skeletonDataAsset = Resources.Load<SkeletonDataAsset>(skeletonPath);
                skeletonMaterial = Resources.Load<Material>(materialPath);
            }
            if (soldier.JobClass != SOLDIER_CLASS.BOW_MAN) {
                // A WINGS_RIDER needs two skeletons: a rider resolved as HORDE of the same race
                // and skin type, plus the mount assets from soldier 0. The cast expects the
                // component to be a ClientWingsRider.
                if (soldier.JobClass == SOLDIER_CLASS.WINGS_RIDER) {
                    string riderSkeletonPath = string.Empty;
                    string riderMaterialPath = string.Empty;
                    GameManagerController.Instance.Resource_GC.GetSoldierSpineDataAssets(soldier.Race, SOLDIER_CLASS.HORDE, !GameManagerController.Instance.GetIsHome(ClientID), skinType, ref riderSkeletonPath, ref riderMaterialPath);
                    SkeletonDataAsset riderSkeletonDataAsset = Resources.Load<SkeletonDataAsset>(riderSkeletonPath);
                    Material riderMaterial = Resources.Load<Material>(riderMaterialPath);
                    (soldier as ClientWingsRider).ChangeWingRiderSkin(riderSkeletonDataAsset, riderMaterial, skeletonDataAsset, skeletonMaterial);
                } else {
                    soldier.ChangeSkin(skeletonDataAsset, skeletonMaterial);
                }
            }
            Soldiers.Add(soldier);
            // Recorded after Initialize and skinning, so Arrange later tweens back to this exact
            // local position.
            _BeginPosArray[i] = soldier.C_Transform.localPosition;
            // SoldierCount rises in step with i, which keeps SoldierID equal to the list index at
            // build time.
            SoldierCount++;
            // Minions are pushed to local z -100 after their begin position was stored, so
            // _BeginPosArray keeps the earlier z.
            if (soldier.JobClass == SOLDIER_CLASS.NECROMANCER_MINION || soldier.JobClass == SOLDIER_CLASS.TREANT_MINION || soldier.JobClass == SOLDIER_CLASS.BOMB_SHIP_MINION) {
                soldier.C_Transform.SetLocalPositionZ(-100f);
            }
        }
        // These team values read from the finished list, mostly from Soldiers[0], so team data
        // with no soldiers makes the list indexer throw here.
        TeamRace = GetTeamRace();
        TeamBestJob = GetPrimaryJob();
        Range = GetTeamRange();
        TotalSizeInTeam = Soldiers.Count;
        TeamType = GetTeamType();
        TeamTargetTypes = GetTeamTargetTypes();
        TeamName = GetTeamName();
        // Resetting the deploy timer makes a re-initialized team start its clock at zero.
        EnemyRoll = 0;
        _DeployingTime = 0f;
    }

    /// <summary>
    /// Raises the set deploy state event.
    /// </summary>
    public void SetDeployState() {
        // The clock is created only on the first call; later calls only reposition it, and the
        // countdown sound plays once, never for minion teams.
        if (_DeployDisplay_CG == null) {
            _DeployDisplay_CG = GameObject.Instantiate(Resources.Load<DeployClockController>("Prefabs/Select/DeployClockController"));
            _DeployDisplay_CG.transform.SetParent(C_Transform, false);
            _DeployDisplay_CG.Initialize(GameManagerController.Instance.GetIsHome(ClientID));
            _DeployDisplay_CG.Display(null, true);
            if (TeamBestJob != SOLDIER_CLASS.BOMB_SHIP_MINION && TeamBestJob != SOLDIER_CLASS.NECROMANCER_MINION && TeamBestJob != SOLDIER_CLASS.TREANT_MINION) {
                AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_TIME_COUTNING);
            }
        }
        // GetDeployObjectPosition already sets z to -9; the following line forces it again after
        // assignment.
        _DeployDisplay_CG.transform.position = GetDeployObjectPosition();
        _DeployDisplay_CG.transform.SetPositionZ(-9f); 
        if (TeamBestJob == SOLDIER_CLASS.NECROMANCER_MINION || TeamBestJob == SOLDIER_CLASS.TREANT_MINION || TeamBestJob == SOLDIER_CLASS.BOMB_SHIP_MINION) {
            _DeployDisplay_CG.C_Transform.SetPositionZ(-100f);
        }
        // Entering DEPLOY is what makes UpdateTeamController start calling UpdateTeamDeploying.
        State = TEAM_STATE.DEPLOY;

        for (int i = 0; i < Soldiers.Count; i++) {
            // Bowmen are skipped. Other soldiers enter deploy and turn partly transparent at alpha
            // 0.65; minion teams go fully transparent until their marching step sets alpha back to
            // 1.
            if (Soldiers[i].JobClass != SOLDIER_CLASS.BOW_MAN) {
                Soldiers[i].SetDeployState();
                Soldiers[i].GetSpineSkeleton().skeleton.a = 0.65f;
                if (TeamBestJob == SOLDIER_CLASS.NECROMANCER_MINION || TeamBestJob == SOLDIER_CLASS.TREANT_MINION || TeamBestJob == SOLDIER_CLASS.BOMB_SHIP_MINION) {
                    Soldiers[i].GetSpineSkeleton().skeleton.a = 0;
                }
            }
        }
        // Each deploy call makes the owning kingdom's main castle queen play her order animation.
        GameManagerController.Instance.Client_GC.GetKingdom(ClientID).GetMainCastle().Queen.PlayOrderAnimation();
    }

    /// <summary>
    /// Raises the set marching state event.
    /// </summary>
    public void SetMarchingState() {
        // Tutorial mode always takes the tutorial path whatever the job, so minion teams get no
        // special handling there.
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) {
            SetMarchingStateForNormalSoldiersInTutorial();
        } else {
            if (TeamBestJob == SOLDIER_CLASS.NECROMANCER_MINION || TeamBestJob == SOLDIER_CLASS.TREANT_MINION) {
                SetMarchingStateForMinion();
            } else if (TeamBestJob == SOLDIER_CLASS.BOMB_SHIP_MINION) {
                SetMarchingStateForBombShipMinion();
            } else {
                SetMarchingStateForNormalSoldiers();
            }
        }
        // The target is reset to the current position, so marching stays in place until SetTarget
        // supplies a new point, unless EnemyTarget is set.
        TargetPosition = C_Transform.position;
    }

    /// <summary>
    /// Only the team state changes; soldiers are left as they are.
    /// </summary>
    public void SetDeathState() {
        State = TEAM_STATE.DEATH;
    }

    /// <summary>
    /// Raises the set fighting state event.
    /// </summary>
    public void SetFightingState() {
        // The clock is destroyed right away here, not through HideDisplayDeployClock's hide
        // callback.
        if (_DeployDisplay_CG != null) {
            _DeployDisplay_CG.Hide(null, false);
            GameObject.Destroy(_DeployDisplay_CG.gameObject);
            _DeployDisplay_CG = null;
        }
        State = TEAM_STATE.FIGHTING;
        for (int i = 0; i < Soldiers.Count; i++) {
            // Every soldier still in the list, including dead ones not yet removed by the update
            // loop, is told to search for a target.
            Soldiers[i].SetFindState();
        }
    }

    /// <summary>
    /// Sets the target direction.
    /// </summary>
    /// <param name="direction">Direction.</param>
    public void SetTargetDirection(Vector3 direction) {
        _DirectionToTarget = direction;
    }

    /// <summary>
    /// Sets the target.
    /// </summary>
    /// <param name="target">Target.</param>
    /// <param name="targetPosition">Target position.</param>
    public void SetTarget(IClientBattleObject target, Vector3 targetPosition) {
        // The direction is measured from the team's current position; if the target equals that
        // position, Unity's normalized returns the zero vector.
        EnemyTarget = target;
        TargetPosition = targetPosition;
        _DirectionToTarget = (TargetPosition - C_Transform.position).normalized;
        int length = Soldiers.Count;
        for (int i = 0; i < length; i++) {
            // Every listed soldier switches to the RUN animation, whatever its current state.
            Soldiers[i].SetPlayAnimation(SOLDIER_ANIMATION_NAME.RUN, true);
        }
    }

    /// <summary>
    /// Sorts the team.
    /// </summary>
    /// <param name="duration">Duration.</param>
    public void SortTeam(float duration) {
        // Public entry to Arrange, which subclasses may override to change the layout.
        Arrange(duration);
    }

    /// <summary>
    /// set team soldier play victory sound
    /// </summary>
    public void Victory() {
        for (int i = 0; i < Soldiers.Count; i++) {
            Soldiers[i].Victory();
        }
    }

    /// <summary>
    /// set team soldier play  lose sound
    /// </summary>
    public void Lose() {
        for (int i = 0; i < Soldiers.Count; i++) {
            Soldiers[i].Lose();
        }
    }

    /// <summary>
    /// Imports the network data.
    /// </summary>
    /// <param name="data">Data.</param>
    public void ImportNetworkData(TeamJSONData data) {
        // Server positions are fixed-point times 100 and mirrored per axis by the world flip. For
        // example, PositionX 250 with a flip x of -1 gives -2.5.
        State = (TEAM_STATE)data.State;
        float xPos = data.PositionX / 100f * GameManagerController.Instance.GetFlipFromWorld().x;
        float yPos = data.PositionY / 100f * GameManagerController.Instance.GetFlipFromWorld().y;
        float zPos = data.PositionZ / 100f * GameManagerController.Instance.GetFlipFromWorld().z;
        C_Transform.position = new Vector3(xPos, yPos, zPos);
        // A null entry at index i means the soldier built i-th is dead; this relies on SoldierID
        // being the build index.
        for (int i = 0; i < data.soldiers.Length; i++) {
            if (data.soldiers[i] != null) {
                // Non-null entries are matched by their own SoldierID; entries whose soldier was
                // already removed from the list are ignored.
                ClientSoldier soldier = GetSoldierFromTeam(data.soldiers[i].SoldierID);
                if (soldier != null) {
                    soldier.ImportNetworkData(data.soldiers[i]);
                }
            } else {
                ClientSoldier deadSoldier = GetSoldierFromTeam(i);
                if (deadSoldier != null) {
                    deadSoldier.SetDeathState();
                }
            }
        }
    }

    /// <summary>
    /// Linear search; List.Find returns null when no soldier has that ID.
    /// </summary>
    public ClientSoldier GetSoldierFromTeam(int soldierID) {
        var soldier = Soldiers.Find((ClientSoldier k) => {
            return k.SoldierID == soldierID;
        });
        return soldier;
    }

    /// <summary>
    /// Destroies the client team soldier inst.
    /// </summary>
    public void DestroyTeam() {
        // Removal runs from the back so each index stays valid. Each soldier is unparented first
        // so it outlives the team object while its death animation plays.
        if (Soldiers.Count > 0) {
            while (Soldiers.Count > 0) {
                int index = Soldiers.Count - 1;
                Soldiers[index].C_Transform.parent = null;
                Soldiers[index].PlayOnDeathAnim(true);
                Soldiers.RemoveAt(index);
            }
        }
        // The team object itself is destroyed only after every soldier has been detached.
        DestroyPineGameObject();
    }

    /// <summary>
    /// Destroies the ClientTeamSoldier imediate.
    /// </summary>
    public void DestroyTeamImediate() {
        // Same teardown as DestroyTeam, but soldiers are destroyed at once with no death
        // animation.
        if (Soldiers.Count > 0) {
            while (Soldiers.Count > 0) {
                int index = Soldiers.Count - 1;
                Soldiers[index].C_Transform.parent = null;
                Soldiers[index].DestroySoldier();
                Soldiers.RemoveAt(index);
            }
        }
        DestroyPineGameObject();
    }

    /// <summary>
    /// Dead soldiers are skipped, so only living ones receive the new data.
    /// </summary>
    public void Upgrade(Ser_Soldier upgradeData) {
        for (int i = 0; i < Soldiers.Count; i++) {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                Soldiers[i].Upgrade(upgradeData);
            }
        }
    }
    
    /// <summary>
    /// Checks the can attack.
    /// </summary>
    /// <returns><c>true</c> if this instance can attack; otherwise, <c>false</c>.</returns>
    public bool CheckCanAttack(SOLDIER_TYPE[] enemyAttackTypes) {
        // Attack is possible only when the team is not led by bowmen, is neither dead nor
        // deploying, and its TeamType appears in the given array; an empty array gives false.
        bool canAttack = TeamBestJob != SOLDIER_CLASS.BOW_MAN && State != TEAM_STATE.DEATH && State != TEAM_STATE.DEPLOY;
        if (canAttack) {
            canAttack = false;
            for (int i = 0; i < enemyAttackTypes.Length; i++) {
                if (enemyAttackTypes[i] == TeamType) {
                    canAttack = true;
                    break;
                }
            }
        }
        return canAttack;
    }

    /// <summary>
    /// Gets the size bound.
    /// </summary>
    /// <returns>The size bound.</returns>
    public Vector2 GetSizeBound() {
        Vector2 size = Vector2.zero;
        // A single soldier gives a square of side 2.5 times its BoundRange; for example,
        // BoundRange 0.4 gives 1 by 1.
        if (Soldiers.Count == 1) {
            size.x = Soldiers[0].Design_Data.BoundRange * 2.5f;
            size.y = size.x;
        } else {
            // The extremes start from int.MaxValue converted to float, so the first soldier always
            // replaces them.
            float xMin = int.MaxValue;
            float yMin = int.MaxValue;
            float xMax = -int.MaxValue;
            float yMax = -int.MaxValue;
            // The padding comes from soldier 0 only. For example, soldiers at x 0 and 2 with
            // BoundRange 0.5 pad by 0.6 each side, giving a width of 3.2.
            float range = Soldiers[0].Design_Data.BoundRange * 1.2f;
            for (int i = 0; i < Soldiers.Count; i++) {
                if (Soldiers[i].C_Transform.position.x > xMax) {
                    xMax = Soldiers[i].C_Transform.position.x;
                }
                if (Soldiers[i].C_Transform.position.x < xMin) {
                    xMin = Soldiers[i].C_Transform.position.x;
                }

                if (Soldiers[i].C_Transform.position.y > yMax) {
                    yMax = Soldiers[i].C_Transform.position.y;
                }
                if (Soldiers[i].C_Transform.position.y < yMin) {
                    yMin = Soldiers[i].C_Transform.position.y;
                }
            }
            xMin -= range;
            yMin -= range;
            xMax += range;
            yMax += range;

            size.x = Mathf.Abs(xMax - xMin);
            size.y = Mathf.Abs(yMax - yMin);
        }
        return size;
    }

    /// <summary>
    /// Gets the team bound.
    /// </summary>
    /// <returns>The team bound.</returns>
    public Bounds GetTeamBound() {
        // The Vector2 size becomes a Vector3 with z 0, so the bounds are flat.
        Bounds bounds = new Bounds();
        bounds.size = GetSizeBound();
        bounds.center = C_Transform.position;
        // A lone soldier centres the box on its renderer, not on the team transform.
        if (Soldiers.Count == 1) {
            bounds.center = Soldiers[0].C_Render.bounds.center;
        }
        return bounds;
    }

    /// <summary>
    /// Hides the team in the end.
    /// </summary>
    public void HideTeamInTheEnd() {
        // The team is moved 1000 units up instead of being disabled; the clock is hidden but not
        // destroyed.
        C_Transform.position += Vector3.up * 1000;
        if (_DeployDisplay_CG != null) {
            _DeployDisplay_CG.Hide(null, false);
        }
    }

    /// <summary>
    /// Gets the size of the soldier mesh renderer.
    /// </summary>
    /// <returns>The soldier mesh renderer size.</returns>
    public Vector3 GetSoldierMeshRendererSize() {
        // Returns the mesh bounds of the first living soldier, or a zero vector when the list is
        // empty or all soldiers are dead.
        Vector3 size = Vector3.zero;
        if (Soldiers.Count > 0) {
            for (int i = 0; i < Soldiers.Count; i++) {
                if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                    size = Soldiers[i].GetMeshRendererBound().size;
                    break;
                }
            }
        }
        return size;
    }

    /// <summary>
    /// Updates the type of the team.
    /// </summary>
    public virtual void RefreshTeamType() {
        // Takes the type of the first living soldier; if every soldier is dead, TeamType keeps its
        // old value.
        int length = Soldiers.Count;
        for (int i = 0; i < length; i++) {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                TeamType = Soldiers[i].SoldierType;
                break;
            }
        }
    }

    /// <summary>
    /// Gets the team properties.
    /// </summary>
    /// <returns>The team properties.</returns>
    public Ser_TeamController GetTeamProperties(out int[] currentHpSoldiers, out Vector3[] currentLocalPositionSoldiers) {
        // Snapshots the team for serialisation; z is written as 0, and the two out arrays follow
        // the current Soldiers order.
        Ser_TeamController character = new Ser_TeamController();
        character.ClientID = ClientID;
        character.KingdomID = KingdomID;
        character.TeamID = TeamID;
        character.State = (int)State;
        Vector3 position = C_Transform.position;
        character.PositionX = position.x;
        character.PositionY = position.y;
        character.PositionZ = 0;
        character.DeployTime = DeployTime;

        character.Soldiers = new Ser_Soldier[Soldiers.Count];

        currentHpSoldiers = new int[Soldiers.Count];
        // This array is sized by SoldierCount, the number built in Initialize, while the others
        // use the current Soldiers.Count; after removals its trailing entries stay Vector3.zero.
        currentLocalPositionSoldiers = new Vector3[SoldierCount];
        for (int i = 0; i < Soldiers.Count; i++) {
            ClientSoldier soldier = Soldiers[i];
            Ser_Soldier serSoldier = soldier.Design_Data;
            character.Soldiers[i] = serSoldier;
            currentHpSoldiers[i] = soldier.GetCurrentHp();
            currentLocalPositionSoldiers[i] = soldier.C_Transform.localPosition;
            currentLocalPositionSoldiers[i].z = 0;
        }
        return character;
    }

    #region PRIVATE FUNCTIONS
    /// <summary>
    /// Updates the team deploying.
    /// </summary>
    /// <param name="updateTime">Update time.</param>
    protected virtual void UpdateTeamDeploying(float updateTime) {
        // The clock advances only while it exists and reports ready. For example, DeployTime 2
        // after 0.5 s of ticks shows progress 0.25.
        if (_DeployDisplay_CG != null) {
            if (_DeployDisplay_CG.IsReadyToRun) {
                _DeployingTime += updateTime;
                if (_DeployingTime <= DeployTime) {
                    _DeployDisplay_CG.SetDeployClockProcess(_DeployingTime / DeployTime);
                } else {
                    // Once elapsed time passes DeployTime, marching starts; the state change stops
                    // further deploy ticks, so this runs once. With DeployTime 0 it runs on the
                    // first tick that has a positive updateTime.
                    SetMarchingState();
                }
            }
        }
    }

    /// <summary>
    /// Updates the team marching.
    /// </summary>
    /// <param name="updateTime">Update time.</param>
    protected virtual void UpdateTeamMarching(float updateTime) {
        // If any soldier is in a state that needs the team to stop, the whole team holds still for
        // this tick.
        bool hasSoldierNeedStop = false;
        for (int i = 0; i < Soldiers.Count; i++) {
            if (Soldiers[i].IsInStateNeedStopMarching()) {
                hasSoldierNeedStop = true;
                break;
            }
        }
        if (hasSoldierNeedStop == false) {
            // The destination is TargetPosition or, when an enemy is set, that enemy's live
            // position, flattened to z 0.
            Vector3 newTargetPosition = TargetPosition;
            newTargetPosition.z = 0;
            Vector3 originalPosition = C_Transform.position;
            originalPosition.z = 0;
            if (EnemyTarget != null) {
                newTargetPosition = EnemyTarget.GetTransform().position;
                newTargetPosition.z = 0;
            }
            if ((newTargetPosition - C_Transform.position).magnitude > 0.01f) {
                // Time to arrive is distance over speed, so the lerp fraction moves exactly speed
                // times updateTime. For example, distance 5, speed 2 and tick 0.1 give fraction
                // 0.04, or 0.2 units. Lerp clamps the fraction at 1, and speed 0 gives an infinite
                // time and no movement.
                float normalizeTime = (newTargetPosition - originalPosition).magnitude / GetTeamSpeed();
                C_Transform.position = Vector3.Lerp(originalPosition, newTargetPosition, updateTime / normalizeTime);
            } else {
                // Within 0.01 the team snaps onto the target, so the lerp never runs on a
                // near-zero distance.
                C_Transform.position = newTargetPosition;
            }
        }
    }

    /// <summary>
    /// Updates the team fighting.
    /// </summary>
    /// <param name="updateTime">Update time.</param>
    protected virtual void UpdateTeamFighting(float updateTime) {
    }

    #region Base Arrange
    /// <summary>
    /// Arrange the specified duration.
    /// </summary>
    /// <param name="duration">Duration.</param>
    protected virtual void  Arrange(float duration) {
        // Each living soldier tweens linearly to the begin position stored at the same list index,
        // over the given duration.
        for (int i = 0; i < Soldiers.Count; i++) {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                Soldiers[i].C_Transform.DOLocalMove(_BeginPosArray[i], duration).SetEase(Ease.Linear).SetAutoKill();
            }
        }
    }
    #endregion Base Arrange
    
    #region Anim Skeleton
    /// <summary>
    /// Fades the skeleton alpha up in proportion to elapsed time, one step per frame; a duration of
    /// 0 skips the loop.
    /// </summary>
    protected virtual IEnumerator AnimSkeleton(SkeletonAnimation skeletonAnimation, float duration) {
        float time = 0;
        while (time < duration) {
            skeletonAnimation.Skeleton.A = 1f * (time / duration);
            time += Time.deltaTime;
            yield return null;
        }
    }
    #endregion Anim Skeleton

    #region Get Team
    /// <summary>
    /// Gets the team range.
    /// </summary>
    /// <returns>The team range.</returns>
    protected virtual float GetTeamRange() {
        // Squared distances are compared and only the largest is rooted. For example, a farthest
        // soldier at (0.6, 0.8) with BoundRange 0.3 and Range 2 gives 1 + 0.3 + 2 = 3.3.
        float maxDistant = 0;

        for (int i = 0; i < Soldiers.Count; i++) {
            float dis = Soldiers[i].C_Transform.localPosition.sqrMagnitude;
            if (dis > maxDistant) {
                maxDistant = dis;
            }
        }

        maxDistant = Mathf.Sqrt(maxDistant) + Soldiers[0].Design_Data.BoundRange + Soldiers[0].Design_Data.Range;
        return maxDistant;
    }

    /// <summary>
    /// Gets the team speed.
    /// </summary>
    /// <returns>The team speed.</returns>
    protected virtual float GetTeamSpeed() {
        float maxSpeed = 0f;
        // The team moves at soldier 0's speed; any exception, such as an empty list, yields 0,
        // which stops marching movement.
        try {
            maxSpeed = Soldiers[0].GetSpeed();
        } catch (Exception) {
            maxSpeed = 0;
        }
        return maxSpeed;
    }

    /// <summary>
    /// Race, type, target types and name come from the first soldier, whose position in the list
    /// changes as dead soldiers are removed.
    /// </summary>
    protected virtual SOLDIER_RACE GetTeamRace() {
        return Soldiers[0].Race;
    }

    protected virtual SOLDIER_TYPE GetTeamType() {
        return Soldiers[0].SoldierType;
    }

    protected virtual SOLDIER_TYPE[] GetTeamTargetTypes() {
        return Soldiers[0].TargetTypes;
    }

    protected virtual string GetTeamName() {
        // The first soldier's name text ID is turned into a display name through DesignHelper.
        string teamName = DesignHelper.GetDesignLanguageSoldierName(Soldiers[0].Design_Data.SoldierNameTxtID);
        return teamName;
    }

    /// <summary>
    /// Counts living soldiers per job in a 1000-slot table indexed by the job's numeric value, so
    /// job values must lie in 0..999.
    /// </summary>
    public SOLDIER_CLASS GetPrimaryJob() {
        SOLDIER_CLASS primaryJob = SOLDIER_CLASS.NONE;
        short[] occurrenceOfObject = new short[1000];
        int maxOccurance = 0;
        for (int i = 0; i < Soldiers.Count; i++) {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                short jobIndex = (short)Soldiers[i].JobClass;
                occurrenceOfObject[jobIndex]++;

                // Only a strictly larger count changes the winner, so a tie goes to the job that
                // reached the count first. For example, jobs A, B, B, A give B; all dead or empty
                // gives NONE.
                if (maxOccurance < occurrenceOfObject[jobIndex]) {
                    maxOccurance = occurrenceOfObject[jobIndex];
                    primaryJob = Soldiers[i].JobClass;
                }
            }
        }
        return primaryJob;
    }

    #endregion Get Team

    /// <summary>
    /// The team becomes DEATH only when no living soldier remains; otherwise the current state is
    /// kept.
    /// </summary>
    public void OnSoldierDeath() {
        TEAM_STATE nextState = TEAM_STATE.DEATH;
        for (int i = 0; i < Soldiers.Count; i++) {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH) {
                nextState = State;
                break;
            }
        }
        State = nextState;
    }

    /// <summary>
    /// Sets the new client team id.
    /// </summary>
    /// <param name="id">Identifier.</param>
    public void SetTeamID(int id) {
        // The new ID is pushed to every listed soldier so team and soldiers stay in step.
        TeamID = id;
        for (int i = 0; i < Soldiers.Count; i++) {
            Soldiers[i].SetTeamID(TeamID);
        }
    }

    /// <summary>
    /// update team and team soldier by update time
    /// </summary>
    /// <param name="updateTime"> Update time.</param>
    public void UpdateTeamController(float updateTime) {
        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL) {
            // While any tutorial pause flag is set, every state except DEPLOY is frozen, so the
            // deploy clock keeps running.
            bool isPauseUnitInTutorial = TutorialGameplayController.Instance.IsPauseUnitFightAfterDeploy ||
                TutorialGameplayController.Instance.IsPauseUnitUpdateForWaitingForUpgrade ||
                TutorialGameplayController.Instance.IsPauseUnitMarchingAfterDeploy;
            if (isPauseUnitInTutorial) {
                if (State != TEAM_STATE.DEPLOY) {
                    return;
                }
            }
        }
        // This check is a separate if, so a team that switches to MARCHING inside
        // UpdateTeamDeploying also gets its first march update in the same tick.
        if (State == TEAM_STATE.DEPLOY) {
            UpdateTeamDeploying(updateTime);
        }
        if (State == TEAM_STATE.MARCHING) {
            UpdateTeamMarching(updateTime);
        } else if (State == TEAM_STATE.FIGHTING) {
            UpdateTeamFighting(updateTime);
        }

        // j advances only past living soldiers; a dead one is removed, so the next soldier shifts
        // into slot j and is checked without skipping any.
        int j = 0;
        while (j < Soldiers.Count) {
            if (Soldiers[j].State == SOLDIER_STATE.DEATH) {
                ClientSoldier soldier = Soldiers[j];

                // Dead soldiers are unparented before removal so their death animation plays
                // outside the team hierarchy, and they receive no further updates.
                soldier.C_Transform.parent = null;
                Soldiers.RemoveAt(j);
                soldier.PlayOnDeathAnim(true);
            } else {
                Soldiers[j].UpdateSoldier(updateTime);
                j++;
            }
        }
    }
    #endregion PRIVATE FUNCTIONS
    
    /// <summary>
    /// Gets the transform.
    /// </summary>
    /// <returns>The transform.</returns>
    public Transform GetTransform() {
        // Returns the team's cached transform for callers that need its position.
        return C_Transform;
    }

    #region DEPLOY_DISPLAY
    /// <summary>
    /// Places the clock above the team using soldier 0's health display offset: plus 0.3 for
    /// groups, plus 0.15 for single soldiers. WINGS_RIDER groups use the health display's world y
    /// plus 0.15 instead.
    /// </summary>
    protected virtual Vector3 GetDeployObjectPosition() {
        Vector3 position = C_Transform.position;
        position.z = -9f;
        if (Soldiers.Count > 1) {
            position.y += Soldiers[0].HealethDisplayControllerPosition.y + 0.3f;
            if (TeamBestJob == SOLDIER_CLASS.WINGS_RIDER) {
                position.y = Soldiers[0].HealthDisplayController.C_Transform.position.y + 0.15f;
            }
        } else {
            position.y += Soldiers[0].HealethDisplayControllerPosition.y + 0.15f;
        }
        return position;
    }
    #endregion DEPLOY_DISPLAY

    /// <summary>
    /// Each non-bowman soldier starts 1.25 units above its place, invisible, and drops in over 0.25
    /// s after a random delay; it becomes visible when its tween starts and spawns smoke on landing
    /// unless it is an air unit.
    /// </summary>
    protected virtual void SetMarchingStateForNormalSoldiers() {
        HideDisplayDeployClock();

        State = TEAM_STATE.MARCHING;

        float runInToBattleDuration = 0.25f;
        float actFromDeployToMarchTime = 0;
        for (int i = 0; i < Soldiers.Count; i++) {
            ClientSoldier soldier = Soldiers[i];
            if (soldier.JobClass == SOLDIER_CLASS.BOW_MAN) {
                continue;
            }
            // The smoke position is captured in world space before the soldier is lifted.
            Vector3 OriginPosition = soldier.transform.position;
            OriginPosition.z = 0.9f;
            if (soldier.SoldierType == SOLDIER_TYPE.AIR) {
                OriginPosition.z = PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET; // z axis
            }
            Vector3 particleScale = Vector3.one;
            // Smoke is half size for every job except GIANT.
            if (soldier.JobClass != SOLDIER_CLASS.GIANT) {
                particleScale *= 0.5f;
            }
            Vector3 finalPosition = soldier.C_Transform.localPosition;
            if (soldier.SoldierType == SOLDIER_TYPE.AIR) {
                finalPosition.z = PRE_DEFINE_POSITION.AIR_SOLDIER_OFFSET; // z axis
            }
            soldier.SetZLayerForSoldier();
            soldier.C_Transform.localPosition = finalPosition + Vector3.up * 1.25f;
            soldier.GetSpineSkeleton().skeleton.a = 0f;
            float randomDelay = UnityEngine.Random.Range(0f, 0.2f);
            // This keeps the largest random delay, so the delayed step fires after the last drop.
            // For example, delays 0.05 and 0.17 give 0.25 + 0.17 + 0.05 = 0.47 s.
            actFromDeployToMarchTime = actFromDeployToMarchTime > randomDelay ? actFromDeployToMarchTime : randomDelay;

            // soldier is declared inside the loop, so each tween callback refers to its own
            // soldier.
            soldier.C_Transform.DOLocalMove(finalPosition, runInToBattleDuration).SetEase(Ease.OutCubic).SetAutoKill(true).SetDelay(randomDelay)
                .OnStart(() => {
                    soldier.GetSpineSkeleton().skeleton.a = 1;
                }).OnComplete(() => {
                    soldier.SetZLayerForSoldier();
                    if (soldier.SoldierType != SOLDIER_TYPE.AIR) {
                        ParticleSystem soldierParticle = GameObject.Instantiate(Resources.Load<ParticleSystem>("Prefabs/Effects/Particle/smoke_hero_down"));
                        soldierParticle.transform.position = OriginPosition;
                        soldierParticle.transform.localScale = particleScale;
                        soldierParticle.Play(true);
                        GameObject.Destroy(soldierParticle.gameObject, soldierParticle.duration);
                    }
                });
        }
        // After every drop ends, all soldiers, bowmen included, start marching, and the server is
        // told deployment finished; a TREANT team also plays its spawn sound.
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
            for (int j = 0; j < Soldiers.Count; j++) {
                Soldiers[j].SetMarchingState();
            }
            GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.DEPLOY_COMPLETE, new object[] { ClientID, TeamID });
            if (Soldiers[0].JobClass == SOLDIER_CLASS.TREANT) {
                AudioController.Instance.PlaySound(AudioClipDefines.Instance.EFFECT_SPAWN_TREANT);
            }
        }, runInToBattleDuration + actFromDeployToMarchTime + 0.05f);
    }

    /// <summary>
    /// Minions are revealed after 0.05 s and play RAISE once. Marching and DEPLOY_COMPLETE follow
    /// after RaiseFrameTimes plus 0.1 s; for example, 0.8 gives 0.9 s.
    /// </summary>
    protected virtual void SetMarchingStateForMinion() {
        HideDisplayDeployClock();

        State = TEAM_STATE.MARCHING;
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
            for (int j = 0; j < Soldiers.Count; j++) {
                ClientSoldier soldier = Soldiers[j];
                soldier.SetZLayerForSoldier();
                soldier.GetSpineSkeleton().skeleton.a = 1;
                soldier.SetPlayAnimation(SOLDIER_ANIMATION_NAME.RAISE, false);
            }
        }, 0.05f);
        float raiseTimes = Soldiers[0].Design_Data.RaiseFrameTimes + 0.05f;
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
            for (int j = 0; j < Soldiers.Count; j++) {
                Soldiers[j].SetMarchingState();
            }
            GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.DEPLOY_COMPLETE, new object[] { ClientID, TeamID });
        }, raiseTimes + 0.05f);
    }

    protected virtual void SetMarchingStateForBombShipMinion () {
        HideDisplayDeployClock();

        State = TEAM_STATE.MARCHING;
        int soldierCount = Soldiers.Count;

        // This is the sign of soldier 0's x scale, plus or minus 1, and it is applied to every
        // soldier so the team keeps one facing.
        float flipUnitX = Mathf.Abs(Soldiers[0].C_Transform.localScale.x) / Soldiers[0].C_Transform.localScale.x;

        // Soldiers shrink to 1% scale before the delayed burst grows them back.
        Vector3 teamSoldierScale = PineUtil.VECTOR_3_ONE * 0.01f;
        teamSoldierScale.x *= flipUnitX;
        for (int i = 0; i < soldierCount; i++) {
            ClientSoldier soldier = Soldiers[i];
            soldier.C_Transform.localScale = teamSoldierScale;
        }


        float delayTime = 1f;

        // After 0.02 s each soldier jumps to the team origin and eases back out to its own local
        // position over 1 s, while its scale returns to full size in 0.25 s.
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
            Vector3 expectedLocalScale = PineUtil.VECTOR_3_ONE;
            expectedLocalScale.x *= flipUnitX;

            for (int j = 0; j < Soldiers.Count; j++) {
                ClientSoldier soldier = Soldiers[j];
                soldier.SetZLayerForSoldier();
                soldier.GetSpineSkeleton().skeleton.a = 1;
                Vector3 expectedLocalPosition = soldier.C_Transform.localPosition;
                soldier.C_Transform.localPosition = PineUtil.VECTOR_3_ZERO;
                soldier.C_Transform.DOLocalMove(expectedLocalPosition, delayTime).SetEase(Ease.OutExpo).SetAutoKill(true);
                soldier.C_Transform.DOScale(expectedLocalScale, delayTime * 0.25f).SetEase(Ease.OutExpo).SetAutoKill(true);
            }
        }, 0.02f);
        // Fires once the 1 s burst has finished: skeletons reset to their setup pose, soldiers
        // start marching, and DEPLOY_COMPLETE is sent.
        GameManagerController.Instance.OuterDelayMethod_GC.AddNewDelayMethod(() => {
            for (int k = 0; k < Soldiers.Count; k++) {
                ClientSoldier soldier = Soldiers[k];
                soldier.GetSpineSkeleton().skeleton.SetToSetupPose();
                soldier.SetMarchingState();
            }
            GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.DEPLOY_COMPLETE, new object[] { ClientID, TeamID });
        }, delayTime + 0.02f);
    }

    /// <summary>
    /// The clock is hidden with animation and destroyed in the callback. The callback re-checks the
    /// field because SetFightingState may already have destroyed it and set it to null.
    /// </summary>
    protected virtual void HideDisplayDeployClock() {
        if (_DeployDisplay_CG != null) {
            _DeployDisplay_CG.Hide(() => {
                if (_DeployDisplay_CG != null) {
                    GameObject.Destroy(_DeployDisplay_CG.gameObject);
                    _DeployDisplay_CG = null;
                }
            }, true);
        }
    }

    /// <summary>
    /// Same drop-in as the normal path, but without the air z offset, and each landing also
    /// advances the tutorial.
    /// </summary>
    protected virtual void SetMarchingStateForNormalSoldiersInTutorial() {
        HideDisplayDeployClock();

        State = TEAM_STATE.MARCHING;

        float runInToBattleDuration = 0.25f;
        float actFromDeployToMarchTime = 0;
        for (int i = 0; i < Soldiers.Count; i++) {
            ClientSoldier soldier = Soldiers[i];
            if (soldier.JobClass == SOLDIER_CLASS.BOW_MAN) {
                continue;
            }
            Vector3 OriginPosition = soldier.transform.position;
            OriginPosition.z = 0.9f;
            Vector3 particleScale = Vector3.one;
            if (soldier.JobClass != SOLDIER_CLASS.GIANT) {
                particleScale *= 0.5f;
            }
            Vector3 finalPosition = soldier.C_Transform.localPosition;
            soldier.SetZLayerForSoldier();
            soldier.C_Transform.localPosition = finalPosition + Vector3.up * 1.25f;
            soldier.GetSpineSkeleton().skeleton.a = 0f;
            float randomDelay = UnityEngine.Random.Range(0f, 0.2f);
            actFromDeployToMarchTime = actFromDeployToMarchTime > randomDelay ? actFromDeployToMarchTime : randomDelay;

            soldier.C_Transform.DOLocalMove(finalPosition, runInToBattleDuration).SetEase(Ease.OutCubic).SetAutoKill(true).SetDelay(randomDelay)
                .OnStart(() => {
                    soldier.GetSpineSkeleton().skeleton.a = 1;
                }).OnComplete(() => {
                    soldier.SetZLayerForSoldier();
                    if (soldier.SoldierType != SOLDIER_TYPE.AIR) {
                        ParticleSystem soldierParticle = GameObject.Instantiate(Resources.Load<ParticleSystem>("Prefabs/Effects/Particle/smoke_hero_down"));
                        soldierParticle.transform.position = OriginPosition;
                        soldierParticle.transform.localScale = particleScale;
                        soldierParticle.Play(true);
                        GameObject.Destroy(soldierParticle.gameObject, soldierParticle.duration);
                        // This runs once per landing non-air soldier of the home team. During the
                        // swordman or second-huntress step it lifts the marching pause; the
                        // second-huntress step also lifts the fight pause, marks that step done
                        // and resumes Spine animation. Any other step advances the tutorial.
                        if (GameManagerController.Instance.GetIsHome(ClientID)) {
                            if (TutorialGameplayController.Instance.IsInTutDeploySwordman() || TutorialGameplayController.Instance.IsInTutDeploySecoundHuntress()) {
                                TutorialGameplayController.Instance.SetIsPauseUnitMarchingAfterDeploy(false);
                                if (TutorialGameplayController.Instance.IsInTutDeploySecoundHuntress()) {
                                    TutorialGameplayController.Instance.SetIsPauseUnitFightAfterDeploy(false);
                                    TutorialGameplayController.Instance.SetIsDoneStepSecondHuntress(true);
                                    TutorialGameplayController.Instance.PauseSpineAnimation(false);
                                }
                            } else {
                                TutorialGameplayController.Instance.ShowNextTutStep();
                            }
                        }
                    }
                });
        }

        // Runs as a coroutine on this object rather than through the delay service, so it stops if
        // the team object is disabled or destroyed.
        StartCoroutine(SetMarchingStateForNormalSoldiersInTutorialCoroutine(runInToBattleDuration + actFromDeployToMarchTime + 0.05f));
    }

    protected virtual IEnumerator SetMarchingStateForNormalSoldiersInTutorialCoroutine (float delay) {
        // Waits until the last drop-in has finished before switching soldiers to marching and
        // reporting DEPLOY_COMPLETE.
        yield return new WaitForSeconds(delay);
        for (int j = 0; j < Soldiers.Count; j++) {
            Soldiers[j].SetMarchingState();
        }
        GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.DEPLOY_COMPLETE, new object[] { ClientID, TeamID });
    }
}
