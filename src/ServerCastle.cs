/*
 * Upgrading loads that level's main pillar design and keeps the HP fraction: 500 of 1000 HP
 * becomes 750 when max HP rises to 1500.
 */
using UnityEngine;

public class ServerCastle : ServerPillar
{
    public override void Upgrade(int level)
    {
        Ser_Pillar serPillar = DesignHelper.GetDesignPillarMain(level);
        this.Design_Data = serPillar;

        this.AttackPower = serPillar.AttackPower;
        this.Range = serPillar.Range;

        float oldMaxHp = this.MaxHp;
        float newMaxHp = serPillar.MainBaseHP;
        float newCurHp = (this._CurrentHp * 1.0f / oldMaxHp) * newMaxHp;

        this._CurrentHp = Mathf.RoundToInt(newCurHp);
        this.MaxHp = serPillar.MainBaseHP;
    }
}
