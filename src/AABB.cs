using UnityEngine;

/// <summary>
/// An axis-aligned box in the XY plane given by its lower-left and upper-right corners.
/// </summary>
public struct AABB
{
    public Vector3 Min;
    public Vector3 Max;
}
