// Stand-in for Unity engine: asset types (textures, sprites, audio clips, materials, shaders, fonts); a parameterless instance is a blank placeholder asset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 100, height = 100;
    }

    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A placeholder sprite is 100 x 100 pixels at 100 pixels per unit, pivot in the centre.</summary>
    public class Sprite : Object
    {
        Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        float m_PixelsPerUnit = 100f;
        Texture2D m_Texture;

        public Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f) =>
            new Sprite { m_Texture = texture, m_Rect = rect, m_PixelsPerUnit = pixelsPerUnit };

        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;
        public Texture2D texture => m_Texture;
        /// <summary>Local bounds in world units, centred on the pivot.</summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f));
    }

    /// <summary>A placeholder clip lasts one second; AudioClip.Create gives one of any length.</summary>
    public class AudioClip : Object
    {
        float m_Length = 1f;

        public AudioClip() { }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, m_Length = frequency > 0 ? (float)lengthSamples / frequency : 0f };

        public float length => m_Length;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        /// <summary>A stable id per property name for this run, as Unity's.</summary>
        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(name, out int id)) ids[name] = id = ids.Count + 1;
                return id;
            }
        }

        public static Shader Find(string name) => new Shader { name = name };
    }

    /// <summary>Holds the colour and the named colour/float properties set on it.</summary>
    public class Material : Object
    {
        public Shader shader { get; set; }
        Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();
        Dictionary<int, float> m_Floats = new Dictionary<int, float>();

        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
            m_Floats = new Dictionary<int, float>(source.m_Floats);
        }

        /// <summary>The main colour (_Color); white until set.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Colors[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Colors.TryGetValue(nameID, out Color c) ? c : Color.white;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public void SetFloat(int nameID, float value) => m_Floats[nameID] = value;
        public float GetFloat(string name) => GetFloat(Shader.PropertyToID(name));
        public float GetFloat(int nameID) => m_Floats.TryGetValue(nameID, out float f) ? f : 0f;
    }

    /// <summary>Per-renderer property overrides; unset properties read as 0 / clear.</summary>
    public sealed class MaterialPropertyBlock
    {
        internal Dictionary<int, Color> colors = new Dictionary<int, Color>();
        internal Dictionary<int, float> floats = new Dictionary<int, float>();

        public bool isEmpty => colors.Count == 0 && floats.Count == 0;
        public void SetColor(int nameID, Color value) => colors[nameID] = value;
        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public Color GetColor(int nameID) => colors.TryGetValue(nameID, out Color c) ? c : Color.clear;
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public void SetFloat(string name, float value) => SetFloat(Shader.PropertyToID(name), value);
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float f) ? f : 0f;
        public void Clear() { colors.Clear(); floats.Clear(); }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            colors = new Dictionary<int, Color>(other.colors);
            floats = new Dictionary<int, float>(other.floats);
        }
    }

    public class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }
    }
}
