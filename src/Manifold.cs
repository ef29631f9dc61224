using UnityEngine;

/// <summary>
/// The result of a collision test between A and B: Normal is the unit direction from A to B and
/// Penetration how deep they overlap along it. ObjectA/ObjectB are set by the physics test scene.
/// </summary>
public struct Manifold
{
    public TestPinePhysics ObjectA;
    public TestPinePhysics ObjectB;
    public Vector3 Normal;
    public float Penetration;
}
