using System;

/// <summary>
/// A buff or debuff on a soldier. Flat bonuses add to the stat, percent bonuses add that share of
/// the design value (signed, so -30 slows by 30%). It lasts Duration seconds; every TimeToUpdate
/// seconds the owner rebuilds its stats from its buffs.
/// </summary>
[Serializable]
public class BuffEffect
{
    #region PROPERTIES
    public BUFF_EFFECT_TYPE Buff_Type = BUFF_EFFECT_TYPE.NONE;
    public int AttackBonus;
    public float AttackBonusPercent;
    public float AttackSpeedBonus;
    public float AttackSpeedBonusPercent;
    public float SpeedBonus;
    public float SpeedBonusPercent;
    public float Duration;
    public float TimeToUpdate;
    #endregion

    #region FIELDS
    private float _ElapsedTime;
    private float _UpdateTime;
    #endregion

    #region METHODS
    public void UpdateBuffEffect(float updateTime, ServerSoldier soldier)
    {
        _ElapsedTime += updateTime;
        if (TimeToUpdate > 0)
        {
            _UpdateTime += updateTime;
            if (_UpdateTime >= TimeToUpdate)
            {
                _UpdateTime -= TimeToUpdate;
                soldier.UpdateBuffToStates();
            }
        }
    }

    public bool IsCompleteBuff()
    {
        return _ElapsedTime >= Duration;
    }
    #endregion
}
