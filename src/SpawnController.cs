/*
 * Lets the player drag a newly created team onto the battlefield and, on release, either queue it
 * for a server spawn or throw it away. BeginSpawn adds the team to the kingdom under the active
 * finger and records its client and team IDs. Each UpdateSpawnController call then runs
 * TouchUpdate, which is skipped in replay mode, and ticks the pending teams. While the finger is
 * held, the team is tested at the raw touch point, corrected by UpdateRightDeployPosition, and
 * eased toward the corrected point by UpdateTeamPosition. A valid release turns the team into a
 * PendingClientTeam, sends a SPAWN_ARMY command and spends stamina; PullPendingClientTeam later
 * hands that team back by its pending ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnController : PineGameObject
{
    [Header("Spawn controller's parameters")]
    public AlertObjectManager _AlertObjectManager = null;
    /// <summary>
    /// Cloned into _DeployTxtObject by each Initialize call; that clone is the label that follows
    /// the dragged team.
    /// </summary>
    public DeployTextObject DeployTxtObjectPrefab = null;
    /// <summary>
    /// Finger whose touch drives the drag; -1 means none. Being static, it is shared by every
    /// instance. This class only ever resets it to -1, while BeginSpawn requires it to be above -1.
    /// </summary>
    public static int CurrentActiveFingerID = -1;
    /// <summary>
    /// SpawnAdjustDesPosSpeed switches between these two: MAX_SPEED on ordinary frames, MIN_SPEED
    /// when the drop point was pushed off a castle or wall.
    /// </summary>
    public float MAX_SPEED = 100;
    public float MIN_SPEED = 10;
    /// <summary>
    /// Offset from the team's position to its label, computed once per drag in BeginSpawn from the
    /// team's size.
    /// </summary>
    public Vector3 DeployTxtPositionOffset { get; private set; }
    /// <summary>
    /// Lerp rate factor for UpdateTeamPosition; every UpdateRightDeployPosition call resets it to
    /// MAX_SPEED before any correction can lower it.
    /// </summary>
    public float SpawnAdjustDesPosSpeed { get; private set; }

    /// <summary>
    /// Kingdom of the drag in progress; an empty string, together with _NewTeamID at -1, means no
    /// drag. The release branches and ClearSpawnningSoldier test these values before doing
    /// anything.
    /// </summary>
    private string _ClientID = string.Empty;
    private int _NewTeamID = -1;
    /// <summary>
    /// Where the dragged team should end up this frame, after the placement correction.
    /// </summary>
    private Vector3 _SpawnDesPosition = Vector3.zero;
    /// <summary>
    /// True from BeginSpawn until release or ClearSpawnningSoldier, and it blocks a second
    /// BeginSpawn meanwhile.
    /// </summary>
    private bool _IsInputDown = false;

    /// <summary>
    /// Teams already sent to the server and not yet pulled or ended. Their IDs come from
    /// _PendingClientCount, which only grows, so IDs stay unique until the next Initialize.
    /// </summary>
    private List<PendingClientTeam> _PendingClientTeamList = null;
    private int _PendingClientCount = 0;

    private DeployTextObject _DeployTxtObject = null;
    /// <summary>
    /// True while the team has not entered the field. Its flips drive the grow and shrink
    /// animations in UpdateRightDeployPosition.
    /// </summary>
    private bool _FirstRoundDeploy = true;
    /// <summary>
    /// Set true only when UpdateRightDeployPosition's placement check passes; the release code
    /// reads it to choose between sending and removing the team.
    /// </summary>
    private bool _CanDeploy = false;

    private void Awake()
    {
        // Clears any finger ID left in the shared static by an earlier instance.
        CurrentActiveFingerID = -1;
    }

    private void OnDestroy()
    {
        CurrentActiveFingerID = -1;
    }

    /// <summary>
    /// Resets the drag state and builds the pending list and the label object. It must run before
    /// UpdateSpawnController or BeginSpawn, since both dereference them.
    /// </summary>
    public void Initialize()
    {
        _ClientID = string.Empty;
        _NewTeamID = -1;
        _SpawnDesPosition = Vector3.zero;
        _IsInputDown = false;
        _PendingClientTeamList = new List<PendingClientTeam>();
        _PendingClientCount = 0;

        _DeployTxtObject = Instantiate(DeployTxtObjectPrefab) as DeployTextObject;
        _DeployTxtObject.HideDeployText(false);
        _FirstRoundDeploy = true;

        SpawnAdjustDesPosSpeed = MAX_SPEED;
    }

    public void UpdateSpawnController(float updateTime)
    {
        // In replay mode no input is read; only the pending teams are ticked.
        if (GAME_SETTING.GAME_MODE != GAME_MODE.REPLAY)
        {
            TouchUpdate(updateTime);
        }

        // i advances only when an entry is kept, because RemoveAt shifts the next entry into slot
        // i. For example, with an ended entry at 0 and a live one at 1, the live one is updated on
        // the next pass at index 0.
        for (int i = 0; i < _PendingClientTeamList.Count;)
        {
            if (!_PendingClientTeamList[i].IsEnd)
            {
                _PendingClientTeamList[i].UpdatePendingTeam(updateTime);
                i++;
            }
            else
            {
                _PendingClientTeamList.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Starts a drag only if a finger is active, no drag is in progress, the battle is not complete
    /// and the kingdom's current stamina covers cost. Stamina is checked here but only spent on a
    /// valid release.
    /// </summary>
    public void BeginSpawn(SOLDIER_RACE sRace, SOLDIER_CLASS sClass, int cost, int level, ClientKingdom kingdom)
    {
        if (CurrentActiveFingerID > -1
            && !_IsInputDown
            && !GameManagerController.Instance.IsCompleteBattle && cost <= kingdom.StaminaManager.GetCurrentStamina())
        {
            // Picks the touch that carries the active finger; if none matches, activeTouch keeps
            // the default Touch value.
            Touch activeTouch = new Touch();
            int currentTouchCount = Input.touches.Length;
            for (int i = 0; i < currentTouchCount; ++i)
            {
                Touch touch = Input.touches[i];
                if (CurrentActiveFingerID == touch.fingerId)
                {
                    activeTouch = touch;
                    break;
                }
            }

            {
                _SpawnDesPosition = Camera.main.ScreenToWorldPoint(activeTouch.position);
                // The first spawn point is flattened to z 0; the drag frames later use z -8.1
                // instead.
                _SpawnDesPosition.z = 0;

                kingdom.AddNewTeam(kingdom.ClientID, sRace, sClass, level, _SpawnDesPosition);
                // The team just added is read back as the last entry of Army.
                ClientTeamSoldier team = kingdom.Army[kingdom.Army.Count - 1];

                _ClientID = kingdom.ClientID;
                _NewTeamID = team.TeamID;
                _IsInputDown = true;

                // The red area and the alerts stay up for the whole drag and are taken down
                // together on release or clear.
                GameManagerController.Instance.FieldGUI_GC.DisplayRedArea();
                _AlertObjectManager.Initialize(team);

                DeployTxtPositionOffset = GetDeployTextPositionOffset(team);

                Vector3 deployTxtPos = _SpawnDesPosition + DeployTxtPositionOffset;
                // The label reads the team name, a line break, then "Lv." joined with the level,
                // e.g. "Lv.3".
                string txt = team.TeamName + "\n" + "Lv.";
                _DeployTxtObject.AssignData(txt + level, deployTxtPos);
                // The team is not deployable until a later UpdateRightDeployPosition call passes
                // its check.
                _CanDeploy = false;
            }
        }
    }

    /// <summary>
    /// Returns the pending team with this ID and removes its entry, or returns null if no entry has
    /// that ID, e.g. it was already pulled or dropped as ended.
    /// </summary>
    public ClientTeamSoldier PullPendingClientTeam(int pendingID)
    {
        ClientTeamSoldier newTeam = null;

        PendingClientTeam pTeam = _PendingClientTeamList.Find(k => k.ID == pendingID);
        if (pTeam != null)
        {
            newTeam = pTeam.PendingTeam;
            _PendingClientTeamList.Remove(pTeam);
        }

        return newTeam;
    }

    public void ClearSpawnningSoldier()
    {
        // Cancels a drag: it removes the team from its kingdom and resets the drag state and
        // visuals. If no drag is recorded or the kingdom is not found, nothing is changed.
        if (!string.IsNullOrEmpty(_ClientID) && _NewTeamID > -1)
        {
            ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);
            if (kingdom != null)
            {
                kingdom.RemoveTeamFromKingdom(_NewTeamID);
                _ClientID = string.Empty;
                _NewTeamID = -1;
                _SpawnDesPosition = Vector3.zero;
                _IsInputDown = false;

                GameManagerController.Instance.FieldGUI_GC.HideRedArea();
                _AlertObjectManager.Clean();
                _DeployTxtObject.HideDeployText(false);
            }
        }
    }

    /// <summary>
    /// Looks up the team being dragged by the stored client and team IDs.
    /// </summary>
    public ClientTeamSoldier GetDraggingSelectedTeam()
    {
        ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);
        ClientTeamSoldier team = kingdom.GetTeamSoldierFromKingdom(_NewTeamID);
        return team;
    }

    /// <summary>
    /// Mouse form of TouchUpdate: it drags while _IsInputDown and finalizes on left button release.
    /// Unlike the touch path, it never resets CurrentActiveFingerID or the tutorial highlight flag.
    /// </summary>
    private void MouseUpdate(float updateTime)
    {
        if (_IsInputDown)
        {
            ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);

            _SpawnDesPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            _SpawnDesPosition.z = -8.1f;

            ClientTeamSoldier team = kingdom.GetTeamSoldierFromKingdom(_NewTeamID);
            // Keeps each soldier's scale magnitude but takes the sign from the world flip's x.
            for (int i = 0; i < team.Soldiers.Count; i++)
            {
                // Let's flip units.
                team.Soldiers[i].C_Transform.SetLocalScaleX(Mathf.Abs(team.Soldiers[i].C_Transform.localScale.x) * GameManagerController.Instance.GetFlipFromWorld().x);
            }

            // The team is moved to the raw pointer only so UpdateRightDeployPosition can test and
            // correct that point. The corrected spot is read back as the target, then the team is
            // put back so UpdateTeamPosition eases from where it was.
            Vector3 iniPos = team.C_Transform.position;
            team.C_Transform.position = _SpawnDesPosition;

            UpdateRightDeployPosition(team);

            _SpawnDesPosition = team.C_Transform.position;
            _SpawnDesPosition.z = -8.1f;
            team.C_Transform.position = iniPos;
            UpdateTeamPosition(team, updateTime);

            _AlertObjectManager.UpdateAlertManager(updateTime);
            // Shows how much stamina the team will use, taken from the first soldier's cost.
            GUIController.Instance.DisplayConsumedAreaGUIStamina(_ClientID, team.Soldiers[0].Design_Data.Cost);
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (!string.IsNullOrEmpty(_ClientID))
            {
                ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);
                ClientTeamSoldier team = kingdom.GetTeamSoldierFromKingdom(_NewTeamID);

                // On release the team snaps to the target at once, skipping any easing still left.
                team.C_Transform.position = _SpawnDesPosition;
                Vector3 deployTxtPos = _SpawnDesPosition + DeployTxtPositionOffset;
                deployTxtPos.z = team.C_Transform.position.z;
                _DeployTxtObject.C_Transform.position = deployTxtPos;
                // In the tutorial a drop is refused unless the tutorial is in its complete step or
                // the spawn check on the tutorial mark passes.
                if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL &&
                    !TutorialGameplayController.Instance.IsInCompleteStep() &&
                    !TutorialGameplayController.Instance.CheckSpawnTutBaseOnTutMark())
                {
                    _CanDeploy = false;
                }


                if (_CanDeploy)
                {
                    for (int i = 0; i < team.Soldiers.Count; i++)
                    {
                        // Dims the team to 0.65 alpha while it waits for the server.
                        team.Soldiers[i].GetSpineSkeleton().skeleton.a = 0.65f;
                    }

                    string clientID = _ClientID;
                    int cost = team.Soldiers[0].Design_Data.Cost;
                    int level = team.Soldiers[0].Design_Data.Level;
                    SOLDIER_RACE race = team.Soldiers[0].Race;
                    SOLDIER_CLASS job = team.Soldiers[0].JobClass;

                    // Converts to server coordinates by scaling each axis by WorldScale; e.g. (2,
                    // 3, -8.1) with scale (0.5, 0.5, 1) becomes (1, 1.5, -8.1).
                    Vector3 spawnPos = team.C_Transform.position;
                    Vector3 worldScale = GameManagerController.Instance.Client_GC.WorldScale;
                    spawnPos.x *= worldScale.x;
                    spawnPos.y *= worldScale.y;
                    spawnPos.z *= worldScale.z;

                    // PullTeamSoldier takes the team out of the kingdom into the pending entry.
                    // The ID is the counter before its increment, so the first pending team gets
                    // 0.
                    PendingClientTeam pendTeam = new PendingClientTeam(kingdom.PullTeamSoldier(_NewTeamID), _PendingClientCount);
                    _PendingClientTeamList.Add(pendTeam);
                    _PendingClientCount++;
                    // The pending ID sent here is the same key PullPendingClientTeam looks up;
                    // race and class go as their integer values.
                    GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.SPAWN_ARMY, clientID, pendTeam.ID.ToString(),
                                            ((int)race).ToString(), ((int)job).ToString(), level.ToString(),
                                            spawnPos.x.ToString(), spawnPos.y.ToString(), spawnPos.z.ToString());

                    // The kingdom is looked up again by the saved client ID, because _ClientID is
                    // still needed below and is cleared afterward.
                    GameManagerController.Instance.Client_GC.GetKingdom(clientID).StaminaManager.SpendStamina(cost);

                    if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                    {
                        TutorialGameplayController.Instance.DoneTutStep();
                    }

                    if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
                    {
                        AIManager.Instance.OnPlayerDeplayUnit(race, job);
                    }

                    PlayerData.Instance.IncreaseUsingUnit(team.TeamRace, team.TeamBestJob, 1);
                }
                else
                {
                    // A drop that failed the checks discards the team from the kingdom.
                    kingdom.RemoveTeamFromKingdom(_NewTeamID);
                }

                GUIController.Instance.HideConsumedAreaGUIStamina(_ClientID);
                _ClientID = string.Empty;
                _NewTeamID = -1;
                // The final position is kept so the label check below still has it after the
                // reset.
                Vector3 finalSpawnPos = _SpawnDesPosition;
                _SpawnDesPosition = Vector3.zero;
                _IsInputDown = false;

                GameManagerController.Instance.FieldGUI_GC.HideRedArea();
                _AlertObjectManager.Clean();
                // The label calls run only for a drop above the field's bottom edge; below it the
                // label was already hidden on the way out.
                if (finalSpawnPos.y > GameManagerController.Instance.Field_GC.BoxField.bounds.min.y)
                {
                    _DeployTxtObject.DisplayDeployText(false);
                    _DeployTxtObject.HideDeployText(true);
                }
                // Resets to the outside-field state, so the next drag plays the grow animation
                // when it enters the field.
                _FirstRoundDeploy = true;
                _CanDeploy = false;
            }
        }
    }

    /// <summary>
    /// Finds this frame's touch for the active finger, updates the drag while it is held, and
    /// finalizes once that touch ends or is cancelled.
    /// </summary>
    private void TouchUpdate(float updateTime)
    {
        #region Touch Inputs checking/updating
        
        Touch activeTouch = new Touch();
        int touchId = -1;
        int currentTouchCount = Input.touches.Length;
        for (int i = 0; i < currentTouchCount; ++i)
        {
            Touch touch = Input.touches[i];
            if (CurrentActiveFingerID == touch.fingerId)
            {
                activeTouch = touch;
                touchId = touch.fingerId;
                break;
            }
        }

        #region Still holding down, then update guy's stats and sprite.
        // touchId above -1 means the active finger was found among this frame's touches.
        if (touchId > -1 && _IsInputDown)
        {
            ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);

            _SpawnDesPosition = Camera.main.ScreenToWorldPoint(activeTouch.position);
            _SpawnDesPosition.z = -8.1f;

            ClientTeamSoldier team = kingdom.GetTeamSoldierFromKingdom(_NewTeamID);

            for (int i = 0; i < team.Soldiers.Count; i++)
            {
                // Let's flip units.
                team.Soldiers[i].C_Transform.SetLocalScaleX(Mathf.Abs(team.Soldiers[i].C_Transform.localScale.x) * GameManagerController.Instance.GetFlipFromWorld().x);
            }

            Vector3 iniPos = team.C_Transform.position;
            team.C_Transform.position = _SpawnDesPosition;

            UpdateRightDeployPosition(team);

            _SpawnDesPosition = team.C_Transform.position;
            _SpawnDesPosition.z = -8.1f;
            team.C_Transform.position = iniPos;
            UpdateTeamPosition(team, updateTime);

            _AlertObjectManager.UpdateAlertManager(updateTime);
            GUIController.Instance.DisplayConsumedAreaGUIStamina(_ClientID, team.Soldiers[0].Design_Data.Cost);
        }
        #endregion
        #endregion

        #region Conditional finger id and its phases checking when up or down added.
        if (CurrentActiveFingerID > -1)
        {
            // The drop only happens when the active finger's touch reports Ended or Canceled in
            // this frame.
            if (activeTouch.phase == TouchPhase.Ended || activeTouch.phase == TouchPhase.Canceled)
            {
                if (!string.IsNullOrEmpty(_ClientID))
                {
                    ClientKingdom kingdom = GameManagerController.Instance.Client_GC.GetKingdom(_ClientID);
                    ClientTeamSoldier team = kingdom.GetTeamSoldierFromKingdom(_NewTeamID);

                    // FINAL/FIXED POINT/POSITION OF THE TEAM SOLDIER(S).
                    team.C_Transform.position = _SpawnDesPosition;

                    Vector3 deployTxtPos = _SpawnDesPosition + DeployTxtPositionOffset;
                    deployTxtPos.z = team.C_Transform.position.z;
                    _DeployTxtObject.C_Transform.position = deployTxtPos;

                    if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL &&
                        !TutorialGameplayController.Instance.IsInCompleteStep() &&
                        !TutorialGameplayController.Instance.CheckSpawnTutBaseOnTutMark())
                    {
                        _CanDeploy = false;
                    }

                    if (_CanDeploy)
                    {
                        for (int i = 0; i < team.Soldiers.Count; i++)
                        {
                            team.Soldiers[i].GetSpineSkeleton().skeleton.a = 0.65f;
                        }

                        string clientID = _ClientID;
                        int cost = team.Soldiers[0].Design_Data.Cost;
                        int level = team.Soldiers[0].Design_Data.Level;
                        SOLDIER_RACE race = team.Soldiers[0].Race;
                        SOLDIER_CLASS job = team.Soldiers[0].JobClass;

                        Vector3 spawnPos = team.C_Transform.position;
                        Vector3 worldScale = GameManagerController.Instance.Client_GC.WorldScale;
                        spawnPos.x *= worldScale.x;
                        spawnPos.y *= worldScale.y;
                        spawnPos.z *= worldScale.z;

                        PendingClientTeam pendTeam = new PendingClientTeam(kingdom.PullTeamSoldier(_NewTeamID), _PendingClientCount);
                        _PendingClientTeamList.Add(pendTeam);
                        _PendingClientCount++;
                        GameManagerController.Instance.NetworkServer_GC.SendCommandToServerPipeCommand(COMMAND_ID.SPAWN_ARMY, clientID, pendTeam.ID.ToString(),
                                                ((int)race).ToString(), ((int)job).ToString(), level.ToString(),
                                                spawnPos.x.ToString(), spawnPos.y.ToString(), spawnPos.z.ToString());

                        GameManagerController.Instance.Client_GC.GetKingdom(clientID).StaminaManager.SpendStamina(cost);

                        if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                        {
                            TutorialGameplayController.Instance.DoneTutStep();
                        }

                        if (GAME_SETTING.GAME_MODE == GAME_MODE.OFFLINE)
                        {
                            AIManager.Instance.OnPlayerDeplayUnit(race, job);
                        }

                        PlayerData.Instance.IncreaseUsingUnit(team.TeamRace, team.TeamBestJob, 1);
                    }
                    else
                    {
                        kingdom.RemoveTeamFromKingdom(_NewTeamID);
                    }

                    GUIController.Instance.HideConsumedAreaGUIStamina(_ClientID);
                    _ClientID = string.Empty;
                    _NewTeamID = -1;
                    Vector3 finalSpawnPos = _SpawnDesPosition;
                    _SpawnDesPosition = Vector3.zero;
                    _IsInputDown = false;
                    // Frees the finger as well, so a new drag needs BeginSpawn with a freshly set
                    // finger ID.
                    CurrentActiveFingerID = -1;

                    GameManagerController.Instance.FieldGUI_GC.HideRedArea();
                    _AlertObjectManager.Clean();
                    if (finalSpawnPos.y > GameManagerController.Instance.Field_GC.BoxField.bounds.min.y)
                    {
                        _DeployTxtObject.DisplayDeployText(false);
                        _DeployTxtObject.HideDeployText(true);
                    }
                    _FirstRoundDeploy = true;
                    _CanDeploy = false;

                    // Outside the upgrade and complete steps, the tutorial's card highlight flag
                    // is cleared after each drop.
                    if (GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
                    {
                        if (!TutorialGameplayController.Instance.IsInUpgradeStep() && !TutorialGameplayController.Instance.IsInCompleteStep())
                        {
                            TutorialGameplayController.Instance.IsTouchOnHighlighCard = false;
                        }
                    }
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Moves a team that overlaps a fence to one side of it. It uses the right side when the team
    /// center is at or right of the fence center, unless that puts the team's right edge past
    /// LimitPos.x. For example, with fence center x 0, width 1 and team width 2, the right side
    /// gives 0 + 0.5 + 1 = 1.5; with LimitPos.x 2 the edge 2.5 is too far, so x becomes -1.5.
    /// </summary>
    private Vector3 GetRightDeployFencePosition(ClientTeamSoldier team, BoxCollider2D fence)
    {
        Vector3 deployPos = team.C_Transform.position;
        Vector3 teamSize = team.GetSizeBound();
        // The bounds use the collider's world center at z 0 and its size field.
        Bounds fenceBound = new Bounds(new Vector3(fence.bounds.center.x, fence.bounds.center.y, 0), fence.size);

        if (team.C_Transform.position.x >= fenceBound.center.x)
        {
            deployPos.x = fenceBound.center.x + (fenceBound.size.x / 2) + (teamSize.x / 2);
            deployPos.y = team.C_Transform.position.y;
            if (deployPos.x + (teamSize.x / 2) > GameManagerController.Instance.Field_GC.LimitPos.x)
            {
                deployPos.x = fenceBound.center.x - (fenceBound.size.x / 2) - (teamSize.x / 2);
                deployPos.y = team.C_Transform.position.y;
            }
        }
        else
        {
            deployPos.x = fenceBound.center.x - (fenceBound.size.x / 2) - (teamSize.x / 2);
            deployPos.y = team.C_Transform.position.y;
        }

        // Teams at negative x are checked against the blue wall y, others against the red wall y.
        // Within 0.3 of it, the team moves 0.2 below it; e.g. wall y 1.0 and team y 1.2 gives 0.8.
        if (deployPos.x < 0)
        {
            bool betweenFence = Mathf.Abs(deployPos.y - PRE_DEFINE_POSITION.BLUE_WALL_POS_Y) <= 0.3f;
            if (betweenFence)
            {
                deployPos.y = PRE_DEFINE_POSITION.BLUE_WALL_POS_Y - 0.2f;
            }
        }
        else
        {
            bool betweenFence = Mathf.Abs(deployPos.y - PRE_DEFINE_POSITION.RED_WALL_POS_Y) <= 0.3f;
            if (betweenFence)
            {
                deployPos.y = PRE_DEFINE_POSITION.RED_WALL_POS_Y - 0.2f;
            }
        }

        return deployPos;
    }

    /// <summary>
    /// Pushes the team out to a circle of radius castleRadius plus half the team width, keeping its
    /// direction from the castle center. A is the team, B the center and C the right-angle corner,
    /// so sinA and cosA are the absolute dy and dx over the distance; the signs come back from the
    /// comparisons. For example, center (0,0), team (3,4), radius 2 and width 2 give length 3, cos
    /// 0.6 and sin 0.8, so the result is (1.8, 2.4).
    /// </summary>
    private Vector3 GetRightDeployCastlePosition(ClientTeamSoldier team, CircleCollider2D castle)
    {
        Vector3 deployPos = team.C_Transform.position;
        Vector3 teamSize = team.GetSizeBound();
        Vector2 castleCenterPos = castle.bounds.center;
        float castleRadius = castle.radius;

        Vector2 A = new Vector2(deployPos.x, deployPos.y);
        Vector2 B = new Vector2(castleCenterPos.x, castleCenterPos.y);
        Vector2 C = new Vector2(A.x, castleCenterPos.y);
        float lengthAB = (A - B).magnitude;
        float lengthBC = (C - B).magnitude;
        float lengthCA = (A - C).magnitude;
        float sinA = lengthCA / lengthAB;
        float cosA = lengthBC / lengthAB;
        float newLength = castleRadius + teamSize.x / 2;
        deployPos.x = castleCenterPos.x + cosA * newLength * (team.C_Transform.position.x >= B.x ? 1 : -1);
        deployPos.y = castleCenterPos.y + sinA * newLength * (team.C_Transform.position.y >= B.y ? 1 : -1);

        // If the result falls left of the field, x is clamped to the field's left edge and y is
        // set to the castle's top or bottom edge, by side.
        if (deployPos.x < GameManagerController.Instance.Field_GC.BoxField.bounds.min.x)
        {
            deployPos.x = GameManagerController.Instance.Field_GC.BoxField.bounds.min.x;
            deployPos.y = castleCenterPos.y + (castleRadius * (deployPos.y > castleCenterPos.y ? 1 : -1));
        }

        return deployPos;
    }

    /// <summary>
    /// Expects the team at the raw pointer point and may move it, and sets _CanDeploy, alpha, label
    /// color and speed. Inside the field, the frame of entry plays the grow animation. Outside, the
    /// frame of exit plays the shrink, and later frames pin the team tiny at half alpha.
    /// </summary>
    private void UpdateRightDeployPosition(ClientTeamSoldier team)
    {
        SpawnAdjustDesPosSpeed = MAX_SPEED;

        if (team.C_Transform.position.y > GameManagerController.Instance.Field_GC.BoxField.bounds.min.y)
        {
            bool lastFirstRoundDeploy = _FirstRoundDeploy;
            _FirstRoundDeploy = false;
            // Only frames after the first one inside the field do the placement check. The frame
            // of entry plays the grow animation and leaves _CanDeploy false.
            if (lastFirstRoundDeploy == _FirstRoundDeploy)
            {
                Vector3 castlePos = Vector3.zero;
                // CheckDeployInField returns the allowed point through castlePos. The castle
                // correction then runs before the wall one, so a wall correction wins when both
                // apply.
                bool canDeploy = GameManagerController.Instance.Field_GC.CheckDeployInField(team, ref castlePos);
                if (canDeploy)
                {
                    team.C_Transform.position = castlePos;

                    CircleCollider2D teamPosCastle = GameManagerController.Instance.Field_GC.CheckDeployOnCastle(team);
                    if (teamPosCastle != null)
                    {
                        Vector3 castleCenterPos = GetRightDeployCastlePosition(team, teamPosCastle);
                        team.C_Transform.position = castleCenterPos;
                        SpawnAdjustDesPosSpeed = MIN_SPEED;
                    }

                    Collider2D teamPosWall = GameManagerController.Instance.Field_GC.CheckDeployOnWall(team);
                    if (teamPosWall != null)
                    {
                        Vector3 fenceSidePos = GetRightDeployFencePosition(team, (BoxCollider2D)teamPosWall);
                        team.C_Transform.position = fenceSidePos;
                        SpawnAdjustDesPosSpeed = MIN_SPEED;
                    }

                    _DeployTxtObject.SetColor(Color.white);
                    // Only the first soldier's alpha is tested; if it is already 1, the soldiers
                    // are left as they are.
                    if (team.Soldiers[0].GetSpineSkeleton().skeleton.a != 1f)
                    {
                        for (int i = 0; i < team.Soldiers.Count; i++)
                        {
                            team.Soldiers[i].GetSpineSkeleton().skeleton.a = 1f;
                        }
                    }
                    _CanDeploy = true;
                }
                else
                {
                    if (team.Soldiers[0].GetSpineSkeleton().skeleton.a != .5f)
                    {
                        for (int i = 0; i < team.Soldiers.Count; i++)
                        {
                            team.Soldiers[i].GetSpineSkeleton().skeleton.a = 0.5f;
                        }
                    }

                    _DeployTxtObject.SetColor(new Color(1, 1, 1, .5f));
                    _CanDeploy = false;
                }
            }
            else
            {
                for(int i = 0; i < team.Soldiers.Count; i++)
                {
                    ClientSoldier soldier = team.Soldiers[i];
                    soldier.GetSpineSkeleton().skeleton.a = 1f;
                    if (LeanTween.isTweening(soldier.gameObject))
                    {
                        LeanTween.cancel(soldier.gameObject);
                    }

                    // unitScale is the sign of the x scale, +1 or -1, so the facing survives the
                    // rescale; e.g. -0.8 gives -1.
                    int unitScale = ((int)(soldier.transform.localScale.x / Mathf.Abs(soldier.transform.localScale.x)));
                    soldier.transform.localScale = Vector3.one * 0.001f;

                    // Grows to 1.5 times size over 0.25 s, then settles to 1 over 0.15 s, keeping
                    // the facing sign.
                    LeanTween.scale(soldier.gameObject, new Vector3(unitScale, 1, 1) * 1.5f, 0.25f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
                    {
                        LeanTween.scale(soldier.gameObject, new Vector3(unitScale, 1, 1), 0.15f).setEase(LeanTweenType.linear);
                    });
                }

                _DeployTxtObject.DisplayDeployText(true);
                _CanDeploy = false;
            }
        }
        else
        {
            bool lastFirstRoundDeploy = _FirstRoundDeploy;
            _FirstRoundDeploy = true;
            // Only the frame of leaving the field starts the shrink; any tween still running is
            // cancelled first so the two do not overlap.
            if (lastFirstRoundDeploy != _FirstRoundDeploy)
            {
                for (int i = 0; i < team.Soldiers.Count; i++)
                {
                    ClientSoldier soldier = team.Soldiers[i];
                    if (LeanTween.isTweening(soldier.gameObject))
                    {
                        LeanTween.cancel(soldier.gameObject);
                    }

                    int unitScale = ((int)(soldier.transform.localScale.x / Mathf.Abs(soldier.transform.localScale.x)));
                    LeanTween.scale(soldier.gameObject, new Vector3(unitScale * 0.001f, 0.001f, 0.001f), 0.25f).setEase(LeanTweenType.easeInBack);
                }
                _DeployTxtObject.HideDeployText(true);
            }
            else
            {
                // Once the shrink has finished, each frame pins the tiny scale and half alpha.
                if (!LeanTween.isTweening(team.Soldiers[0].gameObject))
                {
                    for (int i = 0; i < team.Soldiers.Count; i++)
                    {
                        int unitScale = (int)(team.Soldiers[i].C_Transform.localScale.x / Mathf.Abs(team.Soldiers[i].C_Transform.localScale.x));
                        team.Soldiers[i].C_Transform.localScale = new Vector3(unitScale * 0.001f, 0.001f, 0.001f);

                        team.Soldiers[i].GetSpineSkeleton().skeleton.a = .5f;
                    }
                }
            }

            _CanDeploy = false;
        }
    }

    /// <summary>
    /// Lerps in 2D with t = updateTime × speed, and Vector2.Lerp clamps t to 1. For example, 0.016
    /// × 100 = 1.6 jumps straight to the target, while 0.016 × 10 = 0.16 closes 16% of the gap each
    /// frame.
    /// </summary>
    private void UpdateTeamPosition(ClientTeamSoldier team, float updateTime)
    {
        Vector3 adjustPos = Vector2.Lerp(team.C_Transform.position, _SpawnDesPosition, updateTime * SpawnAdjustDesPosSpeed);
        adjustPos.z = _SpawnDesPosition.z;
        team.C_Transform.position = adjustPos;
        Vector3 deployTxtPos = team.C_Transform.position + DeployTxtPositionOffset;
        // The label sits 0.1 in front of the team on z.
        deployTxtPos.z = team.C_Transform.position.z - 0.1f;
        _DeployTxtObject.C_Transform.position = deployTxtPos;
    }

    /// <summary>
    /// Builds the label offset with x 0 and z -1. For a team of several soldiers, y is the mesh
    /// height plus the bound height over 1.5, replaced for air teams by the first soldier's health
    /// display y plus 0.5, or plus 1.3 for WINGS_RIDER. A single soldier uses its health display y
    /// plus 0.25.
    /// </summary>
    private Vector3 GetDeployTextPositionOffset(ClientTeamSoldier team)
    {
        Vector3 offset = team.GetSoldierMeshRendererSize();
        offset.x = 0;

        if (team.Soldiers.Count > 1)
        {
            offset.y += team.GetSizeBound().y / 1.5f;
            if (team.TeamType == SOLDIER_TYPE.AIR)
            {
                offset.y = team.Soldiers[0].HealethDisplayControllerPosition.y + 0.5f;
                if (team.TeamBestJob == SOLDIER_CLASS.WINGS_RIDER)
                {
                    offset.y = team.Soldiers[0].HealethDisplayControllerPosition.y + 1.3f;
                }
            }
        }
        else
        {
            offset.y = team.Soldiers[0].HealethDisplayControllerPosition.y + 0.25f;
        }

        offset.z = -1f;

        return offset;
    }
}
