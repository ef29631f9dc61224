/*
 * Keeps one sword alert above each enemy that the team's soldiers currently target, using a
 * mark-and-sweep pass on every update. Initialize sets the team. UpdateAlertManager clears every
 * alert's isCheck flag, asks each team soldier for its nearest enemy, then flags that enemy's
 * alert or creates one, and finally destroys any alert left unflagged. Alerts are shared through
 * the enemy's SetAlertGameObject and GetAlertGameObject, so several soldiers aiming at one enemy
 * produce a single alert. Clean destroys all alerts and detaches the team.
 */
using System.Collections.Generic;
using UnityEngine;
public class AlertObjectManager : PineGameObject
{
    public List<AlertObject> AlertObjectList { get; private set; }
    public ClientTeamSoldier TeamSoldier { get; private set; }
    public AlertObject SwordAlertPrefabs;
    public AlertObject ShieldAlertPrefabs;
    public int AlertCount;
    protected override void Awake()
    {
        base.Awake();
        AlertObjectList = new List<AlertObject>();
        AlertCount = 0;
    }
    public void Initialize(ClientTeamSoldier teamSoldier)
    {
        TeamSoldier = teamSoldier;
    }

    public void UpdateAlertManager(float updateTime)
    {
        // With no team set, alerts are neither refreshed nor removed, so they stay exactly as they
        // are.
        if (TeamSoldier != null)
        {
            // Flags are reset first so that only alerts confirmed again by the target search below
            // survive the sweep.
            for (int i = 0; i < AlertObjectList.Count; i++)
            {
                AlertObjectList[i].isCheck = false;
            }
            for (int i = 0; i < TeamSoldier.Soldiers.Count; i++)   
            {
                ClientSoldier soldier = TeamSoldier.Soldiers[i];

                //Check Alert Object
                FindTargetForTargetSoldier(soldier);
            }
            // The i-- after RemoveAt keeps the index on the element that shifted into slot i;
            // removing index 2 of 5 moves the old index 3 there, and the next pass checks it.
            for (int i = 0; i < AlertObjectList.Count; i++)
            {
                if (!AlertObjectList[i].isCheck)
                {
                    AlertObject alertObject = AlertObjectList[i];
                    AlertObjectList.RemoveAt(i);
                    // The enemy's reference is cleared before destruction, so the next search
                    // creates a fresh alert instead of reusing a destroyed one.
                    alertObject.AboveSoldier.SetAlertGameObject(null);
                    alertObject.DestroyPineGameObject(0);
                    i--;
                }
            }
        }
        
    }
    public void Clean()
    {
        // Removing from the end means no elements shift while the loop runs.
        while (AlertObjectList.Count > 0)
        {
            AlertObject alert = AlertObjectList[AlertObjectList.Count - 1];
            AlertObjectList.RemoveAt(AlertObjectList.Count - 1);
            alert.DestroyPineGameObject();
        }
        AlertObjectList.Clear();
        TeamSoldier = null;
    }

    #region FindTargetForSoldier
    private void FindTargetForTargetSoldier(ClientSoldier soldier)
    {
        // An enemy only gets an alert when one is found within the soldier's range settings and
        // the straight line to it does not cross a fence.
        ClientSoldier enemy = GameManagerController.Instance.Client_GC.GetNearestEnemyTargetForHome(soldier.ClientID, soldier.C_Transform.position, soldier.Design_Data.Range, soldier.Design_Data.RangeFind, soldier.TargetTypes);
        if (enemy != null && !GameManagerController.Instance.Field_GC.CheckLineIntersectWithFence(soldier.C_Transform.position, enemy.C_Transform.position))
        {
            // A new alert is flagged at once so the sweep in the same update keeps it.
            if (enemy.GetAlertGameObject() == null)//Create New
            {
                AlertObject alertObject = GameObject.Instantiate(SwordAlertPrefabs) as AlertObject;
                alertObject.Initialize(enemy,AlertCount);
                enemy.SetAlertGameObject(alertObject);
                AlertObjectList.Add(alertObject);
                AlertCount++;
                alertObject.isCheck = true;
            }
            else
            {
                enemy.GetAlertGameObject().isCheck = true;
            }
            
        }
    }

    /// <summary>
    /// Shield variant: marks soldiers of the home kingdom's living, non-archer teams that are
    /// neither dead nor deploying and lie within the buffing soldier's RangeFind, reusing an
    /// existing alert when there is one.
    /// </summary>
    private void FindTargetForAreaTargetSoldier(ClientSoldier soldierBuff)
    {
        ClientKingdom homeKingdom = GameManagerController.Instance.Client_GC.HomeKingdom;
        Vector3 buff2DPosition = new Vector3(soldierBuff.transform.position.x, soldierBuff.transform.position.y, 0);
        for (int i = 0; i < homeKingdom.Army.Count; i++)
        {
            ClientTeamSoldier teamSoldier = homeKingdom.Army[i];
            //Do not find dead
            if (teamSoldier.State == TEAM_STATE.DEATH || teamSoldier.State == TEAM_STATE.NONE)
            {
                continue;
            }
            //Do not alert archer
            if (teamSoldier.TeamBestJob == SOLDIER_CLASS.BOW_MAN)
            {
                continue;
            }
            for (int j = 0; j < teamSoldier.Soldiers.Count; j++)
            {
                ClientSoldier targetSoldier = teamSoldier.Soldiers[j];
                //Do not find dead or deploy
                if (targetSoldier.State == SOLDIER_STATE.DEATH || targetSoldier.State == SOLDIER_STATE.DEPLOY)
                {
                    continue;
                }
                //Skip the buffing soldier itself
                if (targetSoldier.TeamID == soldierBuff.TeamID && targetSoldier.SoldierID == soldierBuff.SoldierID)
                {
                    continue;
                }
                Vector3 target2DPosition = new Vector3(targetSoldier.C_Transform.position.x, targetSoldier.C_Transform.position.y, 0);
                // The distance is measured between edges rather than centers, with z dropped. For
                // example, centers 3 apart with both BoundRange values at 0.5 give 2, so a
                // RangeFind of 2 or more marks the target.
                float distance = (target2DPosition - buff2DPosition).magnitude - targetSoldier.Design_Data.BoundRange - soldierBuff.Design_Data.BoundRange;
                if (distance <= soldierBuff.Design_Data.RangeFind)
                {
                    if (targetSoldier.GetAlertGameObject() == null)//Create New
                    {
                        AlertObject alertObject = GameObject.Instantiate(ShieldAlertPrefabs) as AlertObject;
                        alertObject.Initialize(targetSoldier, AlertCount);
                        targetSoldier.SetAlertGameObject(alertObject);
                        AlertObjectList.Add(alertObject);
                        AlertCount++;
                        alertObject.isCheck = true;
                    }
                    else
                    {
                        targetSoldier.GetAlertGameObject().isCheck = true;
                    }
                }
            }
        }
    }
    #endregion
}
