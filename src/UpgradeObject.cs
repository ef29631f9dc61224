/// <summary>
/// Tracks one upgrade's level, energy price and cooldown. The cooldown counts down only between
/// StartRunning and StopRunning, and the upgrade is ready once it reaches zero or below.
/// </summary>
public class UpgradeObject
{
    public UpgradeObject(string clientID, int level, float cooldownUpgrade, int energyUpgrade)
    {
        ClientID = clientID;
        AssignValues(level, cooldownUpgrade, energyUpgrade);
    }
    public string ClientID { get; private set; }
    public int Level { get; private set; }
    public float CooldownUpgrade { get; private set; }
    public int EnergyUpgrade { get; private set; }

    public bool Running { get; private set; }

    public void AssignValues(int level, float cooldown, int energyUpgrade)
    {
        Level = level;
        // A leftover positive cooldown is kept and added to, but a negative one counts as zero: 3
        // plus 10 gives 13, while -5 plus 10 gives 10.
        CooldownUpgrade = (CooldownUpgrade < 0f ? 0f : CooldownUpgrade) + cooldown;
        EnergyUpgrade = energyUpgrade;
    }

    public void AddCooldownUpgrade(float cooldownUpgrade)
    {
        CooldownUpgrade += cooldownUpgrade;
    }

    public void SetCooldownUpgrade(float cooldown)
    {
        CooldownUpgrade = cooldown;
    }

    public void UpdateUpgradeObject(float updateTime)
    {
        if (Running)
        {
            float lowerMaxTimeLimit = -100000f;
            // The countdown is floored at -100000 so it cannot fall without bound; -99999.5 minus
            // 1 becomes -100000.
            if (CooldownUpgrade > lowerMaxTimeLimit)
            {
                CooldownUpgrade = (CooldownUpgrade - updateTime) < lowerMaxTimeLimit ? lowerMaxTimeLimit : CooldownUpgrade - updateTime;
            }
        }
    }

    public bool ReadyToUpgrade(float energy)
    {
        return CooldownUpgrade <= 0 && energy >= EnergyUpgrade;
    }

    public bool ReadyToUpgradeOnlyCooldown()
    {
        return CooldownUpgrade <= 0;
    }

    public bool ReadyToUpgradeOnlyEnergy(float energy)
    {
        return energy >= EnergyUpgrade;
    }

    public void StartRunning()
    {
        Running = true;
    }

    public void StopRunning()
    {
        Running = false;
    }

    /// <summary>
    /// Unlike AssignValues, this sets the cooldown directly, with no carry-over from the current
    /// value.
    /// </summary>
    public void AssignValuesForTut(int level, float cooldown, int energyUpgrade)
    {
        Level = level;

        CooldownUpgrade = cooldown;

        EnergyUpgrade = energyUpgrade;
    }
}
