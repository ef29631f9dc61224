/*
 * Human gunner that uses the shared soldier behaviour. It sets race and class after base
 * initialization and shows its level-up effect at a 0.25 by 0.2 scale.
 */
using UnityEngine;

public class ClientGunner : ClientSoldier
{
    #region Behaviour Methods

    #endregion

    #region Behaviours
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.GUNNER;
    }
    protected override void ShowUpgradeEffect()
    {
        CreateLevelUpEffect(new Vector3(0.25f, 0.2f, 1.0f), Vector3.zero);
    }
    #endregion

}
