/// <summary>
/// NONE must stay first: as value 0, it is the default for unset fields.
/// </summary>
public enum AI_SOLDIER_BATTLE_TYPE {       // 種類
    NONE,                       // なし 
    ATTACK,                     // 攻
    HIGH_ATTACK,                // 攻(上級)
    DEFEND,                     // 守
    HIGH_DEFEND,                // 守(上級)
    SUPPORT,                    // 補助
}

public enum AI_SOLDIER_BATTLE_ATTACK_TYPE       // 攻撃タイプ
{
    MELEE,              // 近接
    RANGE,             // 遠距離支援
}
