using System;

/// <summary>
/// Design and runtime data of a pillar (castle or wall), built by DesignHelper from the Main_Base
/// or Main_Tower row of a level; the main pillar's row also drives the cannon. A struct for the
/// same reason as Ser_Soldier: callers fill ids and positions into their own copy.
/// </summary>
[Serializable]
public struct Ser_Pillar
{
    #region IDENTITY
    public string ClientID;
    public int KingdomID;
    public int PillarID;
    public int State; // PILLAR_STATE
    public bool IsMainPillar;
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
    public float BoundBoxSizeX;
    public float BoundBoxSizeY;
    #endregion

    #region STATS
    public int MaxHp;
    public int AttackPower;
    public int MainBaseHP;
    public int MainBaseDame;
    public int TowerHP;
    public int TowerDame;
    public float Range;
    public float AttackSpeed;
    public float AttackTime;
    public float AttackDealDamageTime;
    public float AOE;
    public int MaxTargets;
    public float ExplosionImpulse;
    public float ExplosionImpulseOnAir;
    #endregion
}
