/*
 * Wall pillar that swaps the base circle body for a box, keeps its hit point fraction across
 * upgrades, and on destruction puts every bowman of its own kingdom into the death state before
 * the base Death runs the callback.
 */
using UnityEngine;
using CustomPhysics;

using System;

public class ServerWall : ServerPillar
{
    #region Public Method
    /// <summary>
    /// The base body is built first and then replaced by an AABB of BoundBoxSize around the same
    /// centre.
    /// </summary>
    public override void Initialize(Ser_Pillar pillarData, int layerMask, int kingdomID)
    {
        base.Initialize(pillarData, layerMask, kingdomID);
        this.PhysicsBody = new PinePhysicsBody(
            PHYSICS_BODY_TYPE.AABB, null, 100000, 0, 0, new Vector3(this.Design_Data.BoundBoxSizeX, this.Design_Data.BoundBoxSizeY,0), this.Position + new Vector3(this.Design_Data.BoundOffsetX,this.Design_Data.BoundOffsetY,0)
            , SOLDIER_RACE.NONE, SOLDIER_CLASS.NONE);
    }

    public override void UpdatePillar(float updateTime)
    {
        base.UpdatePillar(updateTime);
    }

    /// <summary>
    /// Keeps the HP fraction: 300 of 600 HP with a new TowerHP of 1000 gives 0.5 × 1000 = 500.
    /// </summary>
    public override void Upgrade(int level)
    {
        var pillarData = DesignHelper.GetDesignPillarWall(level);
        this.Design_Data = pillarData;
        this.AttackPower = pillarData.AttackPower;
        this.Range = pillarData.Range;

        float maxHpPer = ((float)this.MaxHp);
        float bace = (float)pillarData.TowerHP;
        float calc = (((float)this._CurrentHp) * 1.0f / maxHpPer) * bace;
        this._CurrentHp = Mathf.RoundToInt(calc);
        this.MaxHp = pillarData.TowerHP;
    }

    #endregion Public Method

    #region Prorected Method
    /// <summary>
    /// KingdomID is used as an index into ServerKingdoms, so the two must match. Soldiers whose
    /// JobClass is BOW_MAN are cast to Bowman and set dead.
    /// </summary>
    protected override void Death(Action callback = null)
    {
        var kingdom = GameManagerController.Instance.NetworkServer_GC.HostGameManager.ServerKingdoms[this.KingdomID];
        for (int i = 0; i < kingdom.TeamSoldiers.Count; i++)
        {
            for (int j = 0; j < kingdom.TeamSoldiers[i].Soldiers.Count; j++)
            {               
                if (kingdom.TeamSoldiers[i].Soldiers[j].JobClass == SOLDIER_CLASS.BOW_MAN)
                {
                    (kingdom.TeamSoldiers[i].Soldiers[j] as Bowman).SetDeath();
                }
            }
        }
        base.Death(callback);
    }

    #endregion Prorected Method
}
