using UnityEngine;

public class PhysicsController : PineGameObject
{
    public TestPinePhysics[] Balls;
    void Update()
    {
        // Each pair is tested in both orders, so it can be resolved twice per frame.
        for (int i = 0; i < Balls.Length; ++i) {
            for (int j = 0; j < Balls.Length; ++j) { 
                if (i != j && CheckColliderCircleVsCircle(Balls[i].GetCircleBound(), Balls[j].GetCircleBound())) {
                    
                    var m = new Manifold();
                    m.ObjectA = Balls[i];
                    m.ObjectB = Balls[j];
                    var check = CircleVsCircle(ref m);
                    if (check) {
                        ResolveCollision(m);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Compares squared distances, so no square root is taken. Touching counts as a hit: radii 1
    /// and 2 with centres 3 apart give 9 &gt;= 9.
    /// </summary>
    public bool CheckColliderCircleVsCircle(Circle c1, Circle c2)
    {
        float radius_sum = c1.Radius + c2.Radius;
        radius_sum *= radius_sum;
        return radius_sum >= (c1.Center.x - c2.Center.x)*(c1.Center.x - c2.Center.x) + (c1.Center.y - c2.Center.y)*(c1.Center.y - c2.Center.y);
    }

    public void ResolveCollision(Manifold m)
    {
        TestPinePhysics A    = m.ObjectA;
        TestPinePhysics B   = m.ObjectB;
        
        Vector3 rv = A.Velocity - B.Velocity;
        // Normal points from A to B, so a positive value means the objects are already separating
        // and get no impulse.
        float velAlongNormal = -Vector3.Dot(rv, m.Normal);
        if (velAlongNormal > 0)
        {
            return;
        }
        
        // The less bouncy object decides the bounce.
        float e = Mathf.Min(A.Restitution, B.Restitution);
        float j = -(1 + e) * velAlongNormal;
        // At least one object needs a nonzero Mass, or this divides by zero. Example: e = 0.5,
        // velAlongNormal = -4 and both inverse masses 1 give j = 1.5 * 4 / 2 = 3.
        j /= A.Invert_Mass + B.Invert_Mass;

        Vector3 impulse = j * m.Normal;

        // Equal and opposite impulses, scaled by inverse mass, so an object with Mass 0 never
        // changes velocity here.
        A.Velocity -= A.Invert_Mass * impulse;
        B.Velocity += B.Invert_Mass * impulse;
    }

    public bool CircleVsCircle(ref Manifold m)
    {
        // Setup a couple pointers to each object
        TestPinePhysics A    = m.ObjectA;
        TestPinePhysics B   = m.ObjectB;

        // Vector from A to B
        Vector3 n = B.C_Transform.position - A.C_Transform.position;

        float r = A.Radius + B.Radius;
        r *= r;

        if (n.sqrMagnitude > r)
            return false;

        // Circles have collided, now compute manifold
        float d = n.magnitude;

        if (d != 0)
        {
            // If distance between circles is not zero
            m.Penetration = A.Radius + B.Radius - d;
            m.Normal = n / d;
            return true;
        }
        else
        {
            // Circles are on same position
            m.Penetration = A.Radius;
            m.Normal = new Vector3(1f, 0f, 0f);
            return true;
        }
    }

    public bool AABBVsCircle(ref Manifold m)
    {
        TestPinePhysics A = m.ObjectA;
        TestPinePhysics B = m.ObjectB;
        // Vector from A to B
        Vector2 n = (Vector2)(B.C_Transform.position - A.C_Transform.position);

        // Closest point on A to center of B
        Vector2 closest = n;

        AABB c1 = A.GetAABBBound();

        // Calculate half extents along each axis
        float x_extent = (c1.Max.x - c1.Min.x) / 2;
        float y_extent = (c1.Max.y - c1.Min.y) / 2;

        // Clamp point to edges of the AABB
        closest.x = Mathf.Clamp(closest.x, -x_extent, x_extent);
        closest.y = Mathf.Clamp(closest.y, -y_extent, y_extent);

        bool inside = false;

        // Circle is inside the AABB, so we need to clamp the circle's center
        // to the closest edge
        if(n == closest)
        {
            inside = true;


            // Find closest axis
            if (Mathf.Abs(n.x) > Mathf.Abs(n.y))
            {
                // Clamp to closest extent
                if(closest.x > 0)
                    closest.x = x_extent;
                else
                    closest.x = -x_extent;
            }

            // y axis is shorter
            else
            {
                // Clamp to closest extent
                if(closest.y > 0)
                    closest.y = y_extent;
                else
                    closest.y = -y_extent;
            }
        }

        Vector2 normal = n - closest;
        float d = normal.sqrMagnitude;
        float r = B.Radius;

        // Early out of the radius is shorter than distance to closest point and
        // Circle not inside the AABB
        if ( d > r * r && !inside)
            return false;

        // Avoided sqrt until we needed
        d = Mathf.Sqrt(d);

        // Collision normal needs to be flipped to point outside if circle was
        // inside the AABB
        if(inside)
        {
            m.Normal = -normal / d;
            m.Penetration = r - d;
        }
        else
        {
            m.Normal = normal / d;
            m.Penetration = r - d;
        }

        return true;
    }
}
