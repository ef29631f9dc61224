using UnityEngine;

/// <summary>
/// A circle in the XY plane, used by the physics collision tests.
/// </summary>
public struct Circle
{
    public Vector3 Center;
    public float Radius;
}
