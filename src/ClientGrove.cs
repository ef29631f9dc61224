/// <summary>
/// Defines an elf soldier with no special behaviour beyond setting its race, its GROVE class and
/// its level-up effect size.
/// </summary>
public class ClientGrove : ClientSoldier
{
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        this.Race = SOLDIER_RACE.ELF;
        this.JobClass = SOLDIER_CLASS.GROVE;
    }

    protected override void ShowUpgradeEffect()
    {
        this.CreateLevelUpEffect(new UnityEngine.Vector3(0.25f, 0.2f, 1f),
            UnityEngine.Vector3.zero);
    }
}
