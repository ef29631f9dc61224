/*
 * Orc rider that uses the shared soldier behaviour. After base initialization it sets race and
 * class, and its level-up effect uses the larger 0.4 by 0.35 scale.
 */
using UnityEngine;

public class ClientRider : ClientSoldier
    {
        #region Behaviour Methods
        #endregion
        #region Behaviours
        public override void Initialize(Ser_Soldier soldierData, ClientTeamSoldier teamController, int layer)
        {
            base.Initialize(soldierData, teamController, layer);

            Race = SOLDIER_RACE.ORC;
            JobClass = SOLDIER_CLASS.RIDER;
        }
        protected override void ShowUpgradeEffect()
        {
            CreateLevelUpEffect(new Vector3(0.4f, 0.35f, 1.0f), Vector3.zero);
        }
        #endregion
    }
