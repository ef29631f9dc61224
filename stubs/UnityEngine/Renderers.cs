// Stand-in for Unity engine: renderers that hold their drawing state (materials, property block, sorting, colour) and report world bounds from their transform; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material m_SharedMaterial, m_Material;
        MaterialPropertyBlock m_Block = new MaterialPropertyBlock();
        int m_SortingOrder;
        string m_SortingLayerName = "Default";
        /// <summary>Size of what is drawn, in local units (a unit square unless a subclass knows better).</summary>
        protected virtual Vector3 LocalSize => new Vector3(1f, 1f, 0f);

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public string sortingLayerName { get => m_SortingLayerName; set => m_SortingLayerName = value; }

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

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            m_Block = new MaterialPropertyBlock();
            if (properties != null) m_Block.CopyFrom(properties);
        }
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.CopyFrom(m_Block);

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
        bool m_FlipX, m_FlipY;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }

        protected override Vector3 LocalSize => m_Sprite != null ? m_Sprite.bounds.size : Vector3.zero;
    }
}
