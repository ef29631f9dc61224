// Stand-in for Unity engine: renderers that hold their drawing state (materials, sorting, colour) and report world bounds from their transform; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_SharedMaterial, m_Material;
        int m_SortingOrder;
        /// <summary>Size of what is drawn, in local units (a unit square unless a subclass knows better).</summary>
        protected virtual Vector3 LocalSize => new Vector3(1f, 1f, 0f);

        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }

        public Material sharedMaterial
        {
            get => m_SharedMaterial;
            set { m_SharedMaterial = value; m_Material = null; }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use (as Unity does).</summary>
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    m_Material = m_SharedMaterial != null ? new Material(m_SharedMaterial) : new Material();
                    m_SharedMaterial = m_Material;
                }
                return m_Material;
            }
            set { m_Material = value; m_SharedMaterial = value; }
        }

        // Nothing reads a renderer's property block back.
        public void SetPropertyBlock(MaterialPropertyBlock properties) { }

        /// <summary>World-space box: centred on the transform, local size scaled by its world scale.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, l = LocalSize;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(l.x * s.x), Mathf.Abs(l.y * s.y), Mathf.Abs(l.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        Sprite m_Sprite;
        Color m_Color = Color.white;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }

        protected override Vector3 LocalSize => m_Sprite != null ? m_Sprite.bounds.size : Vector3.zero;
    }
}
