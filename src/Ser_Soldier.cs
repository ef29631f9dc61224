using System;

/// <summary>
/// Design and runtime data of one soldier, built by DesignHelper from the unit sheet row of its
/// level. It is a struct so that every assignment is a copy: a team fills its slots from one
/// design value and gives each slot its own ids and position, and callers may change a copy
/// (for example Hp) without touching the design data.
/// </summary>
[Serializable]
public struct Ser_Soldier
{
    #region IDENTITY
    public string ClientID;
    public int KingdomID;
    public int TeamID;
    public int SoldierID;
    public int Race;        // SOLDIER_RACE
    public int JobClass;    // SOLDIER_CLASS
    public int State;       // SOLDIER_STATE
    public int SoldierType; // SOLDIER_TYPE, ground or air
    public int Level;
    public int StarLevel;
    public string SoldierNameTxtID;
    public string SoldierDescriptionTxtID;
    public string pathToLoadBluePrefab;
    public string pathToLoadRedPrefab;
    #endregion

    #region POSITION AND BOUNDS
    public float PositionX;
    public float PositionY;
    public float PositionZ;
    public float BoundOffsetX;
    public float BoundOffsetY;
    public float BoundRange;
    public float Mass;
    public float PhysicsBodySizeRadius;
    #endregion

    #region STATS
    public int Cost;
    public int Hp;
    public int MinDamage;
    public int MaxDamage;
    public int Area_Damage;
    public float Area_Attack_Radius;
    public float Range;
    public float RangeBack;
    public float RangeFind;
    public float Attack_Speed;
    public float Speed;
    public float Deploy_Time;
    public int Size;
    public int SubSize;
    public int[] Target_Types; // SOLDIER_TYPE values this soldier can attack
    #endregion

    #region ATTACK TIMING (seconds)
    public float AttackFrames;
    public float AttackDealDamageFrameIndex;
    public float RaiseFrameTimes;
    #endregion

    #region SKILLS AND BUFFS
    public float StunTime;
    public float Duration;
    public float Cooldown;
    public float ChainCooldown;
    public int NumberShoots;
    public float Attack_Buff;       // signed percent
    public float Attack_Speed_Buff; // signed percent
    public float Speed_Buff;        // signed percent
    #endregion
}
