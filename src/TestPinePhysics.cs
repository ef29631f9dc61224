/*
 * Moves a body in the XY plane. When CanMove is set and the mouse is released, it aims at the
 * clicked world point at Speed, and each frame it advances by Velocity and damps it. Start derives
 * Invert_Mass from Mass, so impulses and AddRadiusForce scale by it only after Start has run.
 */
using UnityEngine;

public class TestPinePhysics : PineGameObject
{
    public float Invert_Mass { get; private set; }
    public bool CanMove;
    [Range(0f, 1f)]
    public float Restitution;
    public float Mass;

    public float Speed;

    public float Radius;
    public float AABBSizeX;
    public float AABBSizeY;

    public Vector3 Normal;
    public Vector3 Velocity;
    public Vector3 DesPos;

    private void Start()
    {
        // Mass 0 gives Invert_Mass 0, so impulses and radius forces leave this body's velocity
        // unchanged.
        if(Mass == 0)
        {
            Invert_Mass = 0;
        } else
        {
            Invert_Mass = 1.0f / Mass;
        }
    }

    private void Update()
    {
        if (CanMove && Input.GetMouseButtonUp(0)) {
            DesPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            DesPos.z = 0;
            
            Normal = (DesPos - this.C_Transform.position).normalized;
            Velocity = Normal * Speed;
        }

        this.C_Transform.position += Velocity * Time.deltaTime;
        // Damping is per frame, so after 100 frames Velocity is about 0.366 of its starting value.
        Velocity *= 0.99f;

    }

    public Circle GetCircleBound()
    {
        return new Circle()
        {
            Center = new Vector3(C_Transform.position.x, C_Transform.position.y, 0),
            Radius = Radius
        };
    }

    public AABB GetAABBBound()
    {
        return new AABB()
        {
            Min = new Vector3(C_Transform.position.x - AABBSizeX / 2, C_Transform.position.y - AABBSizeY/2, 0f),
            Max = new Vector3(C_Transform.position.x + AABBSizeX / 2, C_Transform.position.y + AABBSizeY/2, 0f)
        };
    }

    public void AddRadiusForce(Vector3 center, float radius, float power)
    {
        float dist = (C_Transform.position - center).magnitude;
        // The push falls off linearly: radius 5 at distance 2 gives a factor of 3, and anything
        // beyond radius gets 0.
        float dist_clamp = Mathf.Clamp(radius - dist, 0, radius);
        
        Vector3 direction = (C_Transform.position - center).normalized;
        if(direction.sqrMagnitude == 0f) {
            direction = Vector3.up;
        }

        Vector3 power_on_ball = direction * power * dist_clamp;
        Vector3 V = power_on_ball * Invert_Mass;

        Velocity += V;
    }
}
