using UnityEngine;

/// <summary>
/// Deploy places ATK_UNIT and ATK_MELEE_UNIT: the enemy unit that has come furthest toward us.
/// </summary>
public partial class FrontierAI_P4
{
    protected virtual bool GetAtkUnitPosition(ref Vector3 position)
    {
        return GetFarthestEnemyUnitPosition(false, ref position);
    }

    protected virtual bool GetAtkMeleeUnitPosition(ref Vector3 position)
    {
        return GetFarthestEnemyUnitPosition(true, ref position);
    }

    /// <summary>
    /// Enemies advance toward larger x, so the largest x among living, non-waiting, non-archer
    /// enemy soldiers is the attacking unit; with isMeleeOnly, only melee teams count.
    /// </summary>
    private bool GetFarthestEnemyUnitPosition(bool isMeleeOnly, ref Vector3 position)
    {
        bool isFound = false;
        if (_EnemyKingdom == null)
        {
            return isFound;
        }

        float xPos = int.MinValue;
        for (int i = 0, length = _EnemyKingdom.TeamSoldiers.Count; i < length; ++i)
        {
            ServerTeamSoldier enemyTeamSoldier = _EnemyKingdom.TeamSoldiers[i];
            if (enemyTeamSoldier.TeamBestJob != SOLDIER_CLASS.BOW_MAN && enemyTeamSoldier.State != TEAM_STATE.DEATH &&
                enemyTeamSoldier.State != TEAM_STATE.WAIT && (!isMeleeOnly || enemyTeamSoldier.GetIsMeleeType()))
            {
                for (int j = 0, length2 = enemyTeamSoldier.Soldiers.Count; j < length2; ++j)
                {
                    ServerSoldier enemySoldier = enemyTeamSoldier.Soldiers[j];
                    if (enemySoldier.State != SOLDIER_STATE.DEATH && enemySoldier.GetPosition().x > xPos)
                    {
                        position = enemySoldier.GetPosition();
                        xPos = position.x;
                        isFound = true;
                    }
                }
            }
        }

        return isFound;
    }
}
