/*
 * Human gladiator that keeps all shared soldier behaviour and only sets its race and class after
 * base initialization.
 */
using System;
using Random = UnityEngine.Random;


public class ClientGladiator : ClientSoldier
{
    #region Behaviour Methods

    #endregion

    #region Behaviours

    protected override void Awake()
    {
        base.Awake();
    }
    public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
    {
        base.Initialize(soldierData, teamController, layer);

        Race = SOLDIER_RACE.HUMAN;
        JobClass = SOLDIER_CLASS.GLADIATOR;
    }
    #endregion
}
