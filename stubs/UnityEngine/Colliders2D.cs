// Stand-in for Unity engine: 2D colliders holding their shape; bounds is the world box of that shape placed by the transform (position, rotation, scale, offset). No physics runs.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        Vector2 m_Offset;

        public Vector2 offset { get => m_Offset; set => m_Offset = value; }

        /// <summary>World box around local points of the shape.</summary>
        protected Bounds WorldBox(params Vector2[] localPoints)
        {
            Vector3 first = transform.TransformPoint(localPoints[0]);
            var b = new Bounds(first, Vector3.zero);
            for (int i = 1; i < localPoints.Length; i++) b.Encapsulate(transform.TransformPoint(localPoints[i]));
            b.center = new Vector3(b.center.x, b.center.y, transform.position.z);
            b.extents = new Vector3(b.extents.x, b.extents.y, 0f);
            return b;
        }
    }

    public class BoxCollider2D : Collider2D
    {
        Vector2 m_Size = Vector2.one;
        public Vector2 size { get => m_Size; set => m_Size = value; }

        public Bounds bounds
        {
            get
            {
                Vector2 o = offset, h = m_Size * 0.5f;
                return WorldBox(o + new Vector2(-h.x, -h.y), o + new Vector2(h.x, -h.y), o + new Vector2(h.x, h.y), o + new Vector2(-h.x, h.y));
            }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        float m_Radius = 0.5f;
        public float radius { get => m_Radius; set => m_Radius = value; }

        /// <summary>A circle stays round: the radius is scaled by the larger of the world x/y scales.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 c = transform.TransformPoint(offset), s = transform.lossyScale;
                float r = m_Radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)) * 2f;
                return new Bounds(c, new Vector3(r, r, 0f));
            }
        }
    }
}
