using System;

// The state snapshot the host sends to its clients through JsonUtility: every kingdom with its
// stamina, teams, soldiers and pillars. Numbers are packed narrow; positions and times travel in
// hundredths (x 1.23 is sent as 123). Target ids are -1 when there is no such target.

[Serializable]
public class KingdomManagerJSONData
{
    public KingdomJSONData[] Kingdoms;
}

[Serializable]
public class KingdomJSONData
{
    public string ClientID;
    public byte KingdomID;
    public StaminaJSONData stamina;
    public TeamJSONData[] TeamSoldiers; // indexed by team id; a dead team is null
    public PillarJSONData[] Pillars;
}

[Serializable]
public class StaminaJSONData
{
    public byte CurrentStamina;
    public byte MaxStamina;
    public short StaminaPerTotalTime; // in ten-thousandths
    public short TotalTimeUpdate;
}

[Serializable]
public class TeamJSONData
{
    public byte TeamID;
    public byte State;
    public short PositionX;
    public short PositionY;
    public short PositionZ;
    public SoldierJSONData[] soldiers; // a dead soldier is null
}

[Serializable]
public class SoldierJSONData
{
    public byte SoldierID;
    public byte State;
    public short CurrentHP;
    public short PositionX;
    public short PositionY;
    public short PositionZ;
    public short DirectionX;
    public short DirectionY;
    public short DirectionZ;
    public short FrameToAttack;
    public string EnemyTargetClientID;
    public sbyte EnemyTargetPillarID;
    public sbyte EnemyTargetTeamID;
    public sbyte EnemyTargetSoldierID;
}

[Serializable]
public class PillarJSONData
{
    public byte PillarID;
    public byte State;
    public short CurrentHp;
    public short AttackLimitTime;
    public short AttackTime;
    public string EnemyTargetClientID;
    public sbyte EnemyTargetTeamID;
    public sbyte EnemyTargetSoldierID;
}
