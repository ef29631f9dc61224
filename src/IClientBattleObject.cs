using UnityEngine;

/// <summary>
/// The client-side view of a battle target (soldier or pillar) that units aim their attacks and
/// effects at.
/// </summary>
public interface IClientBattleObject
{
    Transform GetTransform();
    Vector3 GetBoundOffset();
    float GetBoundRange();
    bool IBattleObjectIsDead();
}
