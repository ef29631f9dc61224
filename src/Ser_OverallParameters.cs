using System;

/// <summary>
/// Kingdom values of one kingdom level: stamina, the next upgrade, and the range used to find
/// troops behind the front.
/// </summary>
[Serializable]
public class Ser_OverallParameters
{
    public int Level;
    public int MaxStamina;
    public float StaminaOneRound;   // stamina gained per regeneration round
    public float StaminaRegenerate; // seconds per round, a whole number
    public int CostToNextUpgrade;
    public float TimeToNextUpgrade;
    public float RangeFindTroopBack;
}
