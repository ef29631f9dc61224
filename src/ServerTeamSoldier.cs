/*
 * Simulates one team of soldiers on the host. Initialize builds the soldiers from team data and
 * derives team-wide values, mostly from the first soldier or from the spread of soldiers' local
 * offsets. Each UpdateTeamController tick moves a MARCHING team toward its nearest enemy. It
 * switches the team to FIGHTING when in range or when any soldier is stunned or slowed, and
 * removes dead soldiers while updating the living ones. Changes clients must see are queued as
 * pipe commands at NetworkServer_GC's current KeyFrameIndex. ExportTeamToNetworkData packs the
 * team into small integer fields.
 */
using System.Net.NetworkInformation;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ServerTeamSoldier
{
    public static readonly float ROAD_LINE_1 = 2f;
    public static readonly float ROAD_LINE_2 = 0.5f;
    public static readonly float ROAD_LINE_3 = -2f;


    public string ClientID { get; protected set; }
    public int KingdomID;
    public int TeamID { get; protected set; }
    public TEAM_STATE State { get; protected set; }
    public List<ServerSoldier> Soldiers { get; protected set; }

    public Vector3 Position { get; protected set; }
    public Vector3 Rotation { get; protected set; }
    public SOLDIER_CLASS TeamBestJob { get; protected set; }

    public float Range { get; protected set; }
    public float RangeFind { get; protected set; }
    public float BoundRange { get; protected set; }
    public float DeployTime { get; protected set; }

    public int TotalSoldierInTeam { get; protected set; }
    public int TeamLayer { get; protected set; }

    public SOLDIER_RACE TeamRace { get; protected set; }
    public SOLDIER_CLASS TeamClass { get; protected set; }
    public SOLDIER_TYPE TeamType { get; protected set; }

    public SOLDIER_TYPE[] TeamTargetTypes { get; protected set; }

    /// <summary>
    /// Last enemy and target point announced to clients. UpdateTeamMarching compares each new
    /// choice against these so an unchanged target is not re-sent.
    /// </summary>
    protected IServerBattleObject _EnemyTarget;
    protected Vector3 _TargetPosition;
    protected Vector3 _Direction;
    protected float _DeployingTime;
    protected int _SoldierCount;

    protected float _DelayDeployAnimation = 2f;

    public Vector3 GetDirection()
    {
        return _Direction;
    }

    /// <summary>
    /// The team-wide values below read Soldiers[0], so team data needs at least one soldier.
    /// KingdomID and State from teamData are both overwritten at the end: by the kingdomID argument
    /// and by DEPLOY.
    /// </summary>
    public void Initialize(Ser_TeamController teamData, int teamLayer, int kingdomID)
    {
        _SoldierCount = 0;
        ClientID = teamData.ClientID;
        KingdomID = teamData.KingdomID;
        TeamID = teamData.TeamID;
        State = (TEAM_STATE)teamData.State;
        DeployTime = teamData.DeployTime;
        Position = new Vector3(teamData.PositionX, teamData.PositionY, teamData.PositionZ);
        Soldiers = new List<ServerSoldier>();

        for (int i = 0; i < teamData.Soldiers.Length; i++)
        {
            // Each soldier is created by race and class through DesignHelper, then bound to this
            // team and its layer.
            ServerSoldier soldier = DesignHelper.Instance.CreateSoldier( (SOLDIER_RACE)teamData.Soldiers[i].Race, (SOLDIER_CLASS)teamData.Soldiers[i].JobClass );
            soldier.Initialize(teamData.Soldiers[i], this, teamLayer);
            Soldiers.Add(soldier);
            _SoldierCount++;
        }

        TeamLayer = teamLayer;

        // These derivations must run after the soldier list is filled. The primary job counts
        // every living soldier, while race, class, type and targets come from the first soldier.
        TeamBestJob = GetPrimaryJob();
        Range = GetTeamRange();
        RangeFind = GetTeamRangeFind();
        BoundRange = GetTeamBoundRange();
        TeamRace = GetTeamRace();
        TeamClass = GetTeamClass();
        TeamType = GetTeamType();
        TeamTargetTypes = GetTeamTargetTypes();
        TotalSoldierInTeam = Soldiers.Count;

        KingdomID = kingdomID;
        _Direction = Vector3.zero;
        _DeployingTime = 0;
        State = TEAM_STATE.DEPLOY;
    }

    public void UpdateTeamController(float updateTime)
    {
        // While any of the tutorial pause flags is set, the whole team freezes, including
        // marching, soldier updates and removal of the dead.
        if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL)
        {
            if(TutorialGameplayController.Instance.IsPauseUnitFightAfterDeploy 
                || TutorialGameplayController.Instance.IsPauseUnitUpdateForWaitingForUpgrade
                || TutorialGameplayController.Instance.IsPauseUnitMarchingAfterDeploy)
            {
                return;
            }
        }
        switch (State)
        {
            case TEAM_STATE.MARCHING:
                UpdateTeamMarching(updateTime);
                break;
        }

        // The index advances only when no soldier is removed, because RemoveAt shifts the next
        // soldier into slot i. With [dead A, B], A is removed and B is updated as index 0.
        for (int i = 0; i < Soldiers.Count;)
        {
            if ((int)Soldiers[i].State == (int)SOLDIER_STATE.DEATH)
            {               
                ServerSoldier remove = Soldiers[i];
                Soldiers.RemoveAt(i);
                remove = null;
            }
            else
            {
                Soldiers[i].UpdateSoldier(updateTime);
                i++;
            }
        }
    }

    public void SetDeployState()
    {
        State = TEAM_STATE.DEPLOY;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            Soldiers[i].StartDeploy();
        }
    }

    public void SetMarchingState()
    {
        // Teams whose most common class is bow man, shaman, necromancer or treant skip marching
        // and fight at once. A team already FIGHTING keeps its state, but the target point is
        // reset to the current position in every case.
        if (State != TEAM_STATE.FIGHTING)
        {
            if (TeamBestJob == SOLDIER_CLASS.BOW_MAN || TeamBestJob == SOLDIER_CLASS.SHAMAN || TeamBestJob == SOLDIER_CLASS.NECROMANCER || TeamBestJob == SOLDIER_CLASS.TREANT)
            {
                SetFightState();
            }
            else
            {
                State = TEAM_STATE.MARCHING;
                for (int i = 0; i < Soldiers.Count; i++)
                {
                    Soldiers[i].StartMarching();
                }
            }
        }
        _TargetPosition = this.Position;  
    }

    /// <summary>
    /// Soldiers start searching for enemies. isSendToClient is passed on so callers that queue
    /// their own team message can suppress the soldiers' messages.
    /// </summary>
    public void SetFightState(bool isSendToClient = true)
    {
        if(GAME_SETTING.GAME_MODE == GAME_MODE.TUTORIAL 
            && GameManagerController.Instance.GetIsHome(ClientID)
            && TutorialGameplayController.Instance.IsInTutDeploySwordman())
        {
            TutorialGameplayController.Instance.ShowNextTutStep();
        }
        State = TEAM_STATE.FIGHTING;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            Soldiers[i].StartFindEnemy(isSendToClient);
            // The team target is handed to soldiers only when its pillar id is -1.
            if (_EnemyTarget != null && _EnemyTarget.GetIBattleObjectPillarId() == -1)
            {
                Soldiers[i].SetTeamTarget(_EnemyTarget);
            }
        }
    }

    public IServerBattleObject FindEnermyTarget(ServerSoldier soldier)
    {
        IServerBattleObject enermyTarget = GetNearestEnemyTarget();
        return enermyTarget;
    }

    public SOLDIER_CLASS GetPrimaryJob()
    {
        SOLDIER_CLASS mostJob = SOLDIER_CLASS.NONE;
        // Counts are indexed by class value, so class values must stay below 1000. Ties go to the
        // class that reached the top count first: for classes X, Y, Y, X, Y reaches 2 first and
        // wins.
        short[] jobCount = new short[1000];
        int maxCount = 0;

        for (int i = 0; i < Soldiers.Count; i++)
        {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH)
            {
                short job = (short)(int)Soldiers[i].JobClass;
                jobCount[job]++;

                if (maxCount < jobCount[job])
                {
                    maxCount = jobCount[job];
                    mostJob = Soldiers[i].JobClass;
                }
            }
        }
        return mostJob;
    }

    /// <summary>
    /// The team becomes DEATH only when no soldier is still alive; otherwise its state is kept.
    /// </summary>
    public void OnSoldierDeath()
    {
        TEAM_STATE newState = TEAM_STATE.DEATH;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH)
            {
                newState = State;
                break;
            }
        }
        State = newState;

        // Each call that finds the team dead queues CLIENT_SET_TEAM_DEATH_STATE at the current key
        // frame.
        if (State == TEAM_STATE.DEATH)
        {
            object[] parameters = { ClientID, TeamID };
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_TEAM_DEATH_STATE, parameters);
        }
    }

    public TeamJSONData ExportTeamToNetworkData()
    {
        TeamJSONData teamData = new TeamJSONData();

        // The TeamID goes through byte.Parse, so values outside 0–255 throw OverflowException.
        teamData.TeamID = byte.Parse(TeamID.ToString());
        teamData.State = (byte)State;
        // Coordinates are scaled by 100 and truncated: x = 1.237 becomes 123. short.Parse limits
        // positions to about ±327.67 units.
        teamData.PositionX = short.Parse(((int)(Position.x * 10000 / 100)).ToString());
        teamData.PositionY = short.Parse(((int)(Position.y * 10000 / 100)).ToString());
        teamData.PositionZ = short.Parse(((int)(Position.z * 10000 / 100)).ToString());
        teamData.soldiers = new SoldierJSONData[Soldiers.Count];

        for (int i = 0; i < Soldiers.Count; i++)
        {
            // Dead soldiers leave a null entry at their index, so the array length matches
            // Soldiers.Count.
            if ( Soldiers[i].State != SOLDIER_STATE.DEATH )
            {
                teamData.soldiers[i] = Soldiers[i].ExportPlayerToNetworkData();
            }
        }
        return teamData;
    }

    public float GetYLineForPosition(Vector3 position)
    {

        // Picks the road line with the smallest vertical distance. With this single entry,
        // ROAD_LINE_2 is always returned.
        float[] roadList = { ROAD_LINE_2 };

        float nearestYLine = roadList[0];
        float distance = Mathf.Abs(position.y - nearestYLine);

        for (int j = 1; j < roadList.Length; j++)
        {
            float tileYLine = Mathf.Abs(position.y - roadList[j]);
            if (distance > tileYLine)
            {
                distance = tileYLine;
                nearestYLine = roadList[j];
            }
        }

        return nearestYLine;
    }

    public ServerSoldier GetSoldierFromTeam(int soldierID)
    {
        return Soldiers.Find( k => k.SoldierID == soldierID );
    }
    public void Upgrade(Ser_Soldier upgradeSoldierData)
    {
        for (int i = 0; i < Soldiers.Count; i++)
        {
            if (Soldiers[i].State != SOLDIER_STATE.DEATH)
            {
                Soldiers[i].Upgrade(upgradeSoldierData);
            }
        }
    }

    public IServerBattleObject GetNearestEnemyTarget()
    {
        IServerBattleObject nearestTarget = null;
        // Each soldier proposes its own target. The team keeps the one with the smallest squared
        // distance from the team's Position, and returns null if no soldier finds one.
        float neareastTargetRange = int.MaxValue;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            IServerBattleObject target = Soldiers[i].FindTargetEnemy();
            if(target != null)
            {
                float distance = (target.GetPosition() - Position).sqrMagnitude;
                if(distance < neareastTargetRange)
                {
                    neareastTargetRange = distance;
                    nearestTarget = target;
                }
            }
        }

        return nearestTarget;
    }

    public bool GetIsMeleeType()
    {
        return Soldiers[0].GetIsMeleeType();
    }

    public void SetTeamProperties(int[] currentHpSoldiers, Vector3[] currentLocalPositionSoldiers)
    {
        // Both arrays must have at least Soldiers.Count entries, matched to soldiers by index.
        for(int i = 0, illen = Soldiers.Count; i < illen; ++i)
        {
            int hp = currentHpSoldiers[i];
            Vector3 position = currentLocalPositionSoldiers[i];
            ServerSoldier soldier = Soldiers[i];

            soldier.SetCurrentHp(hp);
            soldier.LocalPosition = position;
        }
    }

    /// <summary>
    /// Uses the largest local offset from the team centre as its radius, taking 1 when all offsets
    /// are zero.
    /// </summary>
    protected virtual float GetTeamRange()
    {
        float distance = 0;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            float sqrMagnitude = Soldiers[i].LocalPosition.sqrMagnitude;
            if (sqrMagnitude > distance)
                distance = sqrMagnitude;
        }

        distance = distance <= 0 ? 1 : Mathf.Sqrt( distance );
        
        // The first soldier's bound and attack range are added. For example, offsets (0.3, 0.4)
        // and (0, 0) give 0.5 plus those two values.
        distance += Soldiers[0].BoundRange + Soldiers[0].Range;

        return distance;

    }

    protected virtual float GetTeamRangeFind()
    {
        float distance = 0;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            float sqrMagnitude = Soldiers[i].LocalPosition.sqrMagnitude;
            if (sqrMagnitude > distance)
                distance = sqrMagnitude;
        }

        // Unlike the other range helpers there is no floor of 1: all-zero offsets give just the
        // design RangeFind.
        distance = Mathf.Sqrt(distance) + Soldiers[0].Design_Data.RangeFind;

        return distance;
    }

    protected virtual float GetTeamBoundRange()
    {
        float distance = 0;
        for (int i = 0; i < Soldiers.Count; i++)
        {
            float sqrMagnitude = Soldiers[i].LocalPosition.sqrMagnitude;
            if (sqrMagnitude > distance)
                distance = sqrMagnitude;
        }

        distance = distance <= 0 ? 1 : Mathf.Sqrt(distance);

        distance += Soldiers[0].BoundRange;

        return distance;
    }

    public float GetTeamSpeed()
    {
        return Soldiers[0].Speed;
    }

    protected virtual SOLDIER_RACE GetTeamRace()
    {
        return Soldiers[0].Race;
    }

    protected virtual SOLDIER_CLASS GetTeamClass()
    {
        return Soldiers[0].JobClass;
    }

    protected virtual SOLDIER_TYPE GetTeamType()
    {
        return Soldiers[0].SoldierType;
    }

    protected virtual SOLDIER_TYPE[] GetTeamTargetTypes()
    {
        return Soldiers[0].TargetTypes;
    }

    protected virtual void UpdateTeamMarching(float updateTime)
    {
        // If any soldier is in a state that stops marching, the whole team holds this tick.
        bool notMoving = false;
        for(int i =0; i < Soldiers.Count; ++i)
        {

            if (Soldiers[i].IsInStateNeedStopMarching())
            {
                notMoving = true;
                break;
            }
        }
        if (notMoving)
            return;

        bool isHaveSlowOrStun = false;
        for (int i = 0; i < Soldiers.Count; ++i)
        {
            // A stun or slow on any soldier drops the team into fighting without per-soldier
            // messages. It queues one team-level CLIENT_SET_TEAM_FIGHTING_STATE instead.
            if (Soldiers[i].IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_STUNNING) || Soldiers[i].IsHaveBuff(BUFF_EFFECT_TYPE.DEBUFF_SLOW))
            {
                isHaveSlowOrStun = true;
                break;
            }
        }
        if(isHaveSlowOrStun)
        {
            SetFightState(false);
            _Direction = Vector3.zero;
            object[] parameters = { ClientID, TeamID };
            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_TEAM_FIGHTING_STATE, parameters);
            return;
        }

        Vector3 currentTargetPosition = _TargetPosition;
        IServerBattleObject enermyTarget = _EnemyTarget;

        // The target is recomputed every tick; the old _EnemyTarget is kept only for comparison
        // below.
        enermyTarget = GetNearestEnemyTarget();

        bool isHaveTarget = false;

        if (enermyTarget != null)
        {
            isHaveTarget = true;
            // Caculate bound target
            Vector3 boundOffset = enermyTarget.GetPosition() + new Vector3(enermyTarget.GetBoundOffset().x, enermyTarget.GetBoundOffset().y, 0);
            
            float distanceFromSelfToTarget = (boundOffset - Position).magnitude;
            // Within the team's range plus the target's bound, the team stops and fights.
            // isHaveTarget becomes false, so no target message or movement follows.
            if (distanceFromSelfToTarget <= Range + enermyTarget.GetBoundRange())
            {
                isHaveTarget = false;
                SetFightState(false);
                _Direction = Vector3.zero;

                object[] parameters = { ClientID, TeamID };
                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_TEAM_FIGHTING_STATE, parameters);
            }
            else
            {
                Vector3 direction = Vector3.zero;

                bool isForceToMove = false;
                // Ground teams overlapping a fence are steered along roads instead of straight at
                // the enemy. Air teams ignore fences.
                if (GameManagerController.Instance.Field_GC.CheckSoldierIntersectWithFence(Position, BoundRange) && TeamType != SOLDIER_TYPE.AIR )
                {
                    isForceToMove = true;
                }

                if (isForceToMove)
                {
                    // Find the nearest road to go to then go to the target
                    float fLine = GetYLineForPosition(Position);
                    float side = Mathf.Sign(enermyTarget.GetPosition().x - Position.x);

                    if(Mathf.Abs( Position.y - fLine) >= 0.05f)
                    {
                        direction = new Vector3(0.1f * side, fLine - Position.y, 0).normalized;
                        currentTargetPosition = new Vector3(Position.x + 0.1f * side, fLine, 0);
                        enermyTarget = null;
                    }
                    else
                    {
                        // Cannon bullet handling
                        float distance = Mathf.Abs(PRE_DEFINE_POSITION.BLUE_CANNON_POS_X);
                        direction = new Vector3(3 * side, 0.0f, 0).normalized;
                        // On the road line, the team heads horizontally toward x =
                        // ±|BLUE_CANNON_POS_X| at y 0. Mathf.Sign never returns 0, so
                        // Abs(side)/side is always ±1.
                        currentTargetPosition = new Vector3(distance * (Mathf.Abs(side) / side), 0, 0);
                        enermyTarget = null;
                    }                                        
                }
                else
                {
                    direction = (enermyTarget.GetPosition() - Position).normalized;
                    currentTargetPosition = new Vector3(enermyTarget.GetPosition().x, enermyTarget.GetPosition().y, 0);
                }
                _Direction = direction;
            }
        }

        if (isHaveTarget)
        {
            // The target is rounded to two digits before it is compared and sent. The comparison
            // and message therefore use the same rounded values.
            currentTargetPosition.x = PineUtil.RoundFloatTo2Digit(currentTargetPosition.x);
            currentTargetPosition.y = PineUtil.RoundFloatTo2Digit(currentTargetPosition.y);
            currentTargetPosition.z = 0;

            if (enermyTarget == null)
            {
                // Road targets carry -1 in all four enemy id slots, and are re-sent only when the
                // rounded point changes.
                if (currentTargetPosition.x != _TargetPosition.x || currentTargetPosition.y != _TargetPosition.y)
                {
                    _TargetPosition = currentTargetPosition;
                    _EnemyTarget = null;

                    object[] parameters = new object[] { ClientID, TeamID, _TargetPosition.x, _TargetPosition.y, -1, -1, -1, -1 };                    
                    GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_TEAM_TARGET, parameters);

                }
            }
            else
            {
                // A new target message is queued only when there was no previous enemy or when any
                // of its client, team, soldier or pillar ids differ.
                if (_EnemyTarget == null ||
                    _EnemyTarget != null
                    && (enermyTarget.GetClientId() != _EnemyTarget.GetClientId()
                    || enermyTarget.GetIBattleObjectTeamId() != _EnemyTarget.GetIBattleObjectTeamId()
                    || enermyTarget.GetIBattleObjectSoldierId() != _EnemyTarget.GetIBattleObjectSoldierId()
                    || enermyTarget.GetIBattleObjectPillarId() != _EnemyTarget.GetIBattleObjectPillarId())
                    )
                {
                    _EnemyTarget = enermyTarget;
                    _TargetPosition = _EnemyTarget.GetPosition();

                    object[] parameters = { ClientID, TeamID, _TargetPosition.x, _TargetPosition.y,
                        _EnemyTarget.GetClientId(), _EnemyTarget.GetIBattleObjectTeamId(), _EnemyTarget.GetIBattleObjectSoldierId(), _EnemyTarget.GetIBattleObjectPillarId() };
                    GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_TEAM_TARGET, parameters);
                }
            }

            Vector3 toMove = _TargetPosition;
            if (_EnemyTarget != null)
            {
                toMove = _EnemyTarget.GetPosition();
            }

            if ( (toMove - Position).magnitude > 0.01f)
            {
                // The Lerp fraction is updateTime divided by the time needed at team speed, so the
                // team covers speed × updateTime this tick. Distance 2, speed 4 and dt 0.1 give t
                // = 0.2, a 0.4 step. A fraction above 1 clamps onto the target.
                Position = Vector3.Lerp(Position, toMove, updateTime / ((toMove - Position).magnitude / GetTeamSpeed()));
            }
        }

    }
}
