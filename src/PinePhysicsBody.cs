using UnityEngine;

namespace CustomPhysics
{
    public enum PHYSICS_BODY_TYPE
    {
        CIRCLE,
        AABB,
    }

    /// <summary>
    /// A small 2D body, a circle or an axis-aligned box, in the XY plane. A body with an owner
    /// (a soldier) follows the owner's position and velocity and gives the owner new velocities;
    /// a body without one (pillar, wall, fence part) stays where it was made and never moves.
    /// </summary>
    public class PinePhysicsBody
    {
        #region FIELDS
        private PHYSICS_BODY_TYPE _BodyType;
        private IPhysicsBody _Owner;
        private float _InvertMass;
        private float _Elasticity;
        private float _Radius;
        private Vector3 _BoxSize;
        private Vector3 _Position;
        private SOLDIER_CLASS _JobClass;

        /// <summary>
        /// Overlap that is left alone, so touching bodies don't jitter.
        /// </summary>
        private const float PENETRATION_SLOP = 0.01f;
        /// <summary>
        /// Overlapping bodies are pushed apart fast enough to clear the overlap in this time.
        /// </summary>
        private const float PUSH_OUT_TIME = 0.2f;
        #endregion

        #region MAIN METHODS
        /// <summary>
        /// radius is used by a circle, boxSize (full width and height) by a box. position is the
        /// fixed centre of a body without owner. Mass 0 or less never moves.
        /// </summary>
        public PinePhysicsBody(PHYSICS_BODY_TYPE bodyType, IPhysicsBody owner, float mass, float elasticity, float radius,
            Vector3 boxSize, Vector3 position, SOLDIER_RACE race, SOLDIER_CLASS jobClass)
        {
            _BodyType = bodyType;
            _Owner = owner;
            _InvertMass = mass > 0 ? 1f / mass : 0f;
            _Elasticity = elasticity;
            _Radius = radius;
            _BoxSize = boxSize;
            _Position = new Vector3(position.x, position.y, 0);
            // The race is not needed for collisions; the class is passed to the other owner.
            _JobClass = jobClass;
        }

        /// <summary>
        /// Tests this body against other and, if they overlap, changes both velocities: an impulse
        /// that bounces them apart by the lower elasticity, and at least the speed that pushes
        /// the overlap out. A pair already moving apart that fast is left alone, so testing it in
        /// both orders in one frame changes nothing the second time.
        /// </summary>
        public void UpdatePhysics(float updateTime, PinePhysicsBody other)
        {
            if (other == null || other == this || updateTime <= 0)
            {
                return;
            }

            Manifold m = new Manifold();
            if (!Collide(this, other, ref m))
            {
                return;
            }

            float invertMassSum = _InvertMass + other._InvertMass;
            if (invertMassSum == 0)
            {
                return;
            }

            Vector3 velocityA = GetVelocity();
            Vector3 velocityB = other.GetVelocity();
            // Positive when the bodies are already separating along the normal.
            float velAlongNormal = Vector3.Dot(velocityB - velocityA, m.Normal);
            float separatingSpeed = Mathf.Max(m.Penetration - PENETRATION_SLOP, 0f) / PUSH_OUT_TIME;
            float wantedSpeed = velAlongNormal < 0
                ? Mathf.Max(-Mathf.Min(_Elasticity, other._Elasticity) * velAlongNormal, separatingSpeed)
                : Mathf.Max(velAlongNormal, separatingSpeed);
            float j = (wantedSpeed - velAlongNormal) / invertMassSum;
            if (j <= 0)
            {
                return;
            }

            // Equal and opposite impulses, scaled by inverse mass.
            Vector3 impulse = j * m.Normal;
            if (_Owner != null && _InvertMass > 0)
            {
                _Owner.SetPhysicsBodyVelocity(velocityA - _InvertMass * impulse, other._JobClass);
            }
            if (other._Owner != null && other._InvertMass > 0)
            {
                other._Owner.SetPhysicsBodyVelocity(velocityB + other._InvertMass * impulse, _JobClass);
            }
        }

        /// <summary>
        /// Pushes the owner away from center, strongest at the centre and falling off linearly to
        /// zero at radius. Example: radius 2 at distance 0.5 gives 1.5 x force, divided by mass.
        /// </summary>
        public void AddImpulseRadiusForce(Vector3 center, float radius, float force)
        {
            if (_Owner == null || _InvertMass == 0)
            {
                return;
            }

            Vector3 offset = GetPosition() - center;
            offset.z = 0;
            float distance = offset.magnitude;
            float strength = Mathf.Clamp(radius - distance, 0, radius);
            if (strength <= 0)
            {
                return;
            }

            // A body right on the centre is thrown upwards.
            Vector3 direction = distance > 0 ? offset / distance : new Vector3(0, 1f, 0);
            _Owner.AddImpulsePhysicForce(direction * force * strength * _InvertMass);
        }
        #endregion

        #region PRIVATE METHODS
        private Vector3 GetPosition()
        {
            if (_Owner == null)
            {
                return _Position;
            }
            Vector3 position = _Owner.GetPhysicsBodyPosition();
            position.z = 0;
            return position;
        }

        private Vector3 GetVelocity()
        {
            if (_Owner == null)
            {
                return Vector3.zero;
            }
            Vector3 velocity = _Owner.GetPhysicsBodyVelocity();
            velocity.z = 0;
            return velocity;
        }

        private Circle GetCircleBound()
        {
            return new Circle() { Center = GetPosition(), Radius = _Radius };
        }

        private AABB GetAABBBound()
        {
            Vector3 position = GetPosition();
            Vector3 half = new Vector3(_BoxSize.x / 2, _BoxSize.y / 2, 0);
            return new AABB() { Min = position - half, Max = position + half };
        }

        /// <summary>
        /// Fills m with the normal from a to b and the penetration; false if they don't touch.
        /// </summary>
        private static bool Collide(PinePhysicsBody a, PinePhysicsBody b, ref Manifold m)
        {
            if (a._BodyType == PHYSICS_BODY_TYPE.CIRCLE)
            {
                if (b._BodyType == PHYSICS_BODY_TYPE.CIRCLE)
                {
                    return CircleVsCircle(a.GetCircleBound(), b.GetCircleBound(), ref m);
                }
                // Box against circle gives the normal from the box, so it is turned round.
                bool result = AABBVsCircle(b.GetAABBBound(), a.GetCircleBound(), ref m);
                m.Normal = -m.Normal;
                return result;
            }
            if (b._BodyType == PHYSICS_BODY_TYPE.CIRCLE)
            {
                return AABBVsCircle(a.GetAABBBound(), b.GetCircleBound(), ref m);
            }
            return AABBVsAABB(a.GetAABBBound(), b.GetAABBBound(), ref m);
        }

        /// <summary>
        /// Touching counts as a hit, with zero penetration. Circles on the same centre are pushed
        /// apart along x.
        /// </summary>
        private static bool CircleVsCircle(Circle a, Circle b, ref Manifold m)
        {
            float nx = b.Center.x - a.Center.x;
            float ny = b.Center.y - a.Center.y;
            float r = a.Radius + b.Radius;
            float sqrDistance = nx * nx + ny * ny;
            if (sqrDistance > r * r)
            {
                return false;
            }

            float d = Mathf.Sqrt(sqrDistance);
            if (d != 0)
            {
                m.Penetration = r - d;
                m.Normal = new Vector3(nx / d, ny / d, 0);
            }
            else
            {
                m.Penetration = r;
                m.Normal = new Vector3(1f, 0, 0);
            }
            return true;
        }

        /// <summary>
        /// The normal points from the box to the circle. A circle whose centre is inside the box
        /// is pushed out through the nearest face, by its radius plus its depth.
        /// </summary>
        private static bool AABBVsCircle(AABB a, Circle b, ref Manifold m)
        {
            float xExtent = (a.Max.x - a.Min.x) / 2;
            float yExtent = (a.Max.y - a.Min.y) / 2;
            // Circle centre relative to the box centre.
            float nx = b.Center.x - (a.Min.x + xExtent);
            float ny = b.Center.y - (a.Min.y + yExtent);

            if (Mathf.Abs(nx) <= xExtent && Mathf.Abs(ny) <= yExtent)
            {
                float xDepth = xExtent - Mathf.Abs(nx);
                float yDepth = yExtent - Mathf.Abs(ny);
                if (xDepth < yDepth)
                {
                    m.Normal = new Vector3(nx < 0 ? -1f : 1f, 0, 0);
                    m.Penetration = b.Radius + xDepth;
                }
                else
                {
                    m.Normal = new Vector3(0, ny < 0 ? -1f : 1f, 0);
                    m.Penetration = b.Radius + yDepth;
                }
                return true;
            }

            // From the closest point of the box to the circle centre.
            float dx = nx - Mathf.Clamp(nx, -xExtent, xExtent);
            float dy = ny - Mathf.Clamp(ny, -yExtent, yExtent);
            float sqrDistance = dx * dx + dy * dy;
            if (sqrDistance > b.Radius * b.Radius)
            {
                return false;
            }

            float d = Mathf.Sqrt(sqrDistance);
            m.Normal = new Vector3(dx / d, dy / d, 0);
            m.Penetration = b.Radius - d;
            return true;
        }

        /// <summary>
        /// Separates along the axis of least overlap; touching counts as a hit.
        /// </summary>
        private static bool AABBVsAABB(AABB a, AABB b, ref Manifold m)
        {
            float nx = (b.Min.x + b.Max.x) / 2 - (a.Min.x + a.Max.x) / 2;
            float ny = (b.Min.y + b.Max.y) / 2 - (a.Min.y + a.Max.y) / 2;
            float xOverlap = (a.Max.x - a.Min.x) / 2 + (b.Max.x - b.Min.x) / 2 - Mathf.Abs(nx);
            float yOverlap = (a.Max.y - a.Min.y) / 2 + (b.Max.y - b.Min.y) / 2 - Mathf.Abs(ny);
            if (xOverlap < 0 || yOverlap < 0)
            {
                return false;
            }

            if (xOverlap < yOverlap)
            {
                m.Normal = new Vector3(nx < 0 ? -1f : 1f, 0, 0);
                m.Penetration = xOverlap;
            }
            else
            {
                m.Normal = new Vector3(0, ny < 0 ? -1f : 1f, 0);
                m.Penetration = yOverlap;
            }
            return true;
        }
        #endregion
    }
}
