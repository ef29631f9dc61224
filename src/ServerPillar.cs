/*
 * Base server-side building that can be targeted and damaged through IServerBattleObject, holding
 * a pillar's identity, hit points, attack timers and physics body. Initialize loads it from design
 * data with a circular body. Injure lowers hit points, queues statistics and injury commands, and
 * at zero marks the pillar dead, queues a destroyed command and runs Death, whose callback
 * notifies the host game manager. UpdatePillar dispatches to live or dead hooks that subclasses
 * override, as they may Upgrade and Death. ExportPillarToNetWorkData packs the state into small
 * numeric fields for clients.
 */
using System;
using UnityEngine;
using CustomPhysics;

[System.Serializable]
public class ServerPillar : IServerBattleObject
{
    #region Public Members
    public int KingdomID;
	public Ser_Pillar Design_Data;
	public Vector3 Position; 
	public Vector3 Rotation;
    public bool IsMainPillar;
    public int MaxHp;
	public int AttackPower;
	public float Range;
    public PinePhysicsBody PhysicsBody;

    #endregion Public Members
     
    #region Protected Members
    public string ClientID { get; protected set; }
    public int PillarID { get; protected set; }
    public Vector2 BoundOffset { get; protected set; }
    public float BoundRange { get; protected set; }
    public PILLAR_STATE State { get; protected set; }
    public int LayerMask { get; protected set; }
    /// <summary>
    /// Set to AIR and GROUND by Initialize.
    /// </summary>
    public SOLDIER_TYPE[] TargetTypes { get; protected set; }

    /// <summary>
    /// Starts at MaxHp and can drop below zero on the killing hit.
    /// </summary>
    protected int _CurrentHp;
    protected float _AttackLimitTime;
    protected float _AttackTime;
    /// <summary>
    /// Only read by ExportPillarToNetWorkData here; when null the export writes an empty client ID
    /// and -1 IDs.
    /// </summary>
    protected IServerBattleObject _EnemyTarget;
    #endregion Protected Members

    #region Public Method
    public float GetCurrentHp()
    {
        return _CurrentHp;
    }

    /// <summary>
    /// Values are converted by parsing their text, so anything outside the target type's range
    /// throws OverflowException instead of wrapping, for example a _CurrentHp of 40000 in a short.
    /// Timers are multiplied by 100 and truncated: an _AttackTime of 2.0 becomes 200.
    /// </summary>
    public PillarJSONData ExportPillarToNetWorkData()
    {
        PillarJSONData pillarData = new PillarJSONData();
        pillarData.PillarID = byte.Parse(this.PillarID.ToString());
        pillarData.State = (byte)this.State;
        pillarData.CurrentHp = short.Parse(this._CurrentHp.ToString());
        pillarData.AttackLimitTime = short.Parse(((int)(this._AttackLimitTime * 10000 / 100)).ToString());
        pillarData.AttackTime = short.Parse(((int)(this._AttackTime * 10000 / 100)).ToString());
        pillarData.EnemyTargetClientID = string.Empty;
        pillarData.EnemyTargetTeamID = -1;
        pillarData.EnemyTargetSoldierID = -1;
        if (this._EnemyTarget != null)
        {
            pillarData.EnemyTargetClientID = this._EnemyTarget.GetClientId();
            pillarData.EnemyTargetTeamID = sbyte.Parse(this._EnemyTarget.GetIBattleObjectTeamId().ToString());
            pillarData.EnemyTargetSoldierID = sbyte.Parse(this._EnemyTarget.GetIBattleObjectSoldierId().ToString());
        }
        return pillarData;
    }

    /// <summary>
    /// Any state other than ALIVE goes to the death hook.
    /// </summary>
    public virtual void UpdatePillar(float updateTime)
    {
        if (State == PILLAR_STATE.ALIVE)
        {
            UpdatePillarLive(updateTime);
        }
        else
        {
            UpdatePillarDeath(updateTime);
        }
    }

    /// <summary>
    /// Position keeps z at 0. The circle body is centred at Position plus BoundOffset with radius
    /// BoundRange, hit points start full, and both attack timers start at 2.0.
    /// </summary>
    public virtual void Initialize(Ser_Pillar pillarData, int layerMask, int kingdomID)
    {
        this.ClientID = pillarData.ClientID;
        this.KingdomID = pillarData.KingdomID;
        this.PillarID = pillarData.PillarID;
        this.State = (PILLAR_STATE)pillarData.State;
        this.Design_Data = pillarData;
        this.TargetTypes = new SOLDIER_TYPE[] { SOLDIER_TYPE.AIR, SOLDIER_TYPE.GROUND };

        this.Position = new Vector3(pillarData.PositionX, pillarData.PositionY, 0);
        this.BoundOffset = new Vector2(pillarData.BoundOffsetX, pillarData.BoundOffsetY);
        this.BoundRange = pillarData.BoundRange;

        this.AttackPower = pillarData.AttackPower;
        this.Range = pillarData.Range;
        this.MaxHp = pillarData.MaxHp;
        this.IsMainPillar = pillarData.IsMainPillar;

        //physic data
        this.PhysicsBody = new PinePhysicsBody(
           PHYSICS_BODY_TYPE.CIRCLE, null, 100000, 0, this.Design_Data.BoundRange, Vector3.zero, this.Position + new Vector3(this.Design_Data.BoundOffsetX, this.Design_Data.BoundOffsetY, 0)
           , SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);

        this.LayerMask = layerMask;
        this._CurrentHp = this.MaxHp;
        this._AttackLimitTime = 2.0f;
        this._AttackTime = this._AttackLimitTime;
    }

    /// <summary>
    /// Ignored once dead. Each hit queues a statistics command and an injury command carrying the
    /// new and max HP. A hit that takes HP to zero or below, such as 50 power on 30 HP leaving -20,
    /// sets DEATH, queues the destroyed command and calls Death with a callback reporting the
    /// pillar's and attacker's client IDs to the host game manager.
    /// </summary>
    public virtual void Injure(int power, Boolean isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientIDAttacker, int teamID, int soldierID, int pillarID)
    {
        if (this.State != PILLAR_STATE.DEATH)
        {
            this._CurrentHp -= power;

			//track dmg
			GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_STATISTICS_DMG_BUILDING,
				new object[] { clientIDAttacker, teamID, soldierID, power });

            GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_PILLAR_INJURE_STATE,
                new object[] { this.ClientID, this.PillarID, power, isSolider, (int)raceSoldier, (int)classSoldier, this._CurrentHp, this.MaxHp });            

            if (this._CurrentHp <= 0)
            {
                this.State = PILLAR_STATE.DEATH;

                GameManagerController.Instance.PipeCommand_GC.AddCommand(GameManagerController.Instance.NetworkServer_GC.KeyFrameIndex, COMMAND_ID.CLIENT_SET_PILLAR_DESTROYED,
                    new object[] { this.ClientID, this.PillarID });                

                this.Death(() =>
                {
                    GameManagerController.Instance.NetworkServer_GC.HostGameManager.OnPillarDestroy(ClientID, clientIDAttacker);
                });
            }
        }
    }

    /// <summary>
    /// Does nothing in the base class.
    /// </summary>
    public virtual void StartOvertimeBuff(int healthOvertime)
    {

    }

    /// <summary>
    /// Does nothing in the base class; ServerWall overrides it to load new design values.
    /// </summary>
    public virtual void Upgrade(int level)
    {

    }

    #endregion Public Method

    #region Prorected Method
    /// <summary>
    /// Sets state and timers directly without queuing commands or calling Death, even when
    /// currentHP is zero or less.
    /// </summary>
    public virtual void SetPillarProperties(PILLAR_STATE state, int currentHP, float attackLimitTime, float attackTime)
    {
        this.State = state;
        this._CurrentHp = currentHP;
        this._AttackLimitTime = attackLimitTime;
        this._AttackTime = attackTime;
    }

    protected virtual void UpdatePillarLive(float updateTime)
    {

    }

    protected virtual void UpdatePillarDeath(float updateTime)
    {

    }

    /// <summary>
    /// Runs the callback at once in the base class.
    /// </summary>
    protected virtual void Attack(Action callback)
    {
        callback();
    }

    /// <summary>
    /// Overrides must call this base or pass the callback on themselves, or the host game manager
    /// is never told the pillar was destroyed.
    /// </summary>
    protected virtual void Death(Action callback = null)
    {
        if (callback != null)
        {
            callback();
        }
    }

    #endregion Prorected Method

    #region IBattleObject
    public string GetClientId()
    {
        return ClientID;
    }

    public int GetIBattleObjectKingdomId()
    {
        return KingdomID;
    }

    public int GetIBattleObjectPillarId()
    {
        return PillarID;
    }

    /// <summary>
    /// A pillar has no team or soldier, so both IDs report -1.
    /// </summary>
    public int GetIBattleObjectTeamId()
    {
        return -1;
    }

    public int GetIBattleObjectSoldierId()
    {
        return -1;
    }

    /// <summary>
    /// Forwards to Injure; pillarID defaults to -1.
    /// </summary>
    public void IBattleObjectInjure(int power, Boolean isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientID, int teamID, int soldierID, int pillarID = -1)
    {
        this.Injure(power, isSolider, raceSoldier, classSoldier, clientID, teamID, soldierID, pillarID);
    }

    public bool IBattleObjectIsDead()
    {
        return this.State == PILLAR_STATE.DEATH;
    }

    public void SetLocalPosition(Vector3 newLocalPosition)
    {
        this.Position = newLocalPosition;
    }

    public void SetPosition(Vector3 newPosition)
    {
        this.Position = newPosition;
    }

    public void SetRotation(Vector3 newRotation)
    {
        this.Rotation = newRotation;
    }

    public Vector3 GetLocalPosition()
    {
        return this.Position;
    }

    /// <summary>
    /// Zeroes the stored z before returning, so it changes Position; GetLocalPosition returns it as
    /// stored.
    /// </summary>
    public Vector3 GetPosition()
    {
        this.Position.z = 0;
        return this.Position;
    }

    public Vector3 GetRotation()
    {
        return this.Rotation;
    }

    public Vector2 GetBoundOffset()
    {
        return this.BoundOffset;
    }

    public float GetBoundRange()
    {
        return this.BoundRange;
    }

    /// <summary>
    /// Every pillar reports TOWER, whatever its kind.
    /// </summary>
    public SOLDIER_TYPE GetSoldierType()
    {
        return SOLDIER_TYPE.TOWER;
    }

    public SOLDIER_TYPE[] GetAttackTypes()
    {
        return this.TargetTypes;
    }


    #endregion
}
