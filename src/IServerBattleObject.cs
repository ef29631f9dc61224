using System;
using UnityEngine;

/// <summary>
/// Anything on the host side that can be targeted and damaged in battle: soldiers and pillars
/// (castle, wall). Soldiers report pillar id -1; pillars report team and soldier id -1.
/// </summary>
public interface IServerBattleObject
{
    Vector3 GetPosition();
    Vector2 GetBoundOffset();
    float GetBoundRange();
    SOLDIER_TYPE GetSoldierType();
    string GetClientId();
    int GetIBattleObjectPillarId();
    int GetIBattleObjectTeamId();
    int GetIBattleObjectSoldierId();
    bool IBattleObjectIsDead();
    /// <summary>
    /// The attacker is given by race, class and ids; pillarID is -1 when a soldier attacks.
    /// </summary>
    void IBattleObjectInjure(int power, Boolean isSolider, SOLDIER_RACE raceSoldier, SOLDIER_CLASS classSoldier, string clientID, int teamID, int soldierID, int pillarID = -1);
}
