// Stand-in for Unity engine: asset types (textures, sprites, audio clips, materials, shaders, fonts); a parameterless instance is a blank placeholder asset.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D() { }
    }

    /// <summary>A placeholder sprite is 100 x 100 pixels at 100 pixels per unit, pivot in the centre.</summary>
    public class Sprite : Object
    {
        Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        float m_PixelsPerUnit = 100f;

        public Sprite() { }

        public Rect rect => m_Rect;
        public float pixelsPerUnit => m_PixelsPerUnit;
        /// <summary>Local bounds in world units, centred on the pivot.</summary>
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f));
    }

    /// <summary>A placeholder clip lasts one second.</summary>
    public class AudioClip : Object
    {
        float m_Length = 1f;

        public AudioClip() { }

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
    }

    /// <summary>Holds the colour and the named colour properties set on it.</summary>
    public class Material : Object
    {
        public Shader shader { get; set; }
        Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
        }

        /// <summary>The main colour (_Color); white until set.</summary>
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }

        public void SetColor(string name, Color value) => SetColor(Shader.PropertyToID(name), value);
        public void SetColor(int nameID, Color value) => m_Colors[nameID] = value;
        public Color GetColor(string name) => GetColor(Shader.PropertyToID(name));
        public Color GetColor(int nameID) => m_Colors.TryGetValue(nameID, out Color c) ? c : Color.white;
    }

    /// <summary>Per-renderer property overrides: floats are kept (unset ones read as 0); colours are dropped, as nothing reads them.</summary>
    public sealed class MaterialPropertyBlock
    {
        Dictionary<int, float> floats = new Dictionary<int, float>();

        public void SetColor(int nameID, Color value) { }
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.TryGetValue(nameID, out float f) ? f : 0f;
    }

    public class Font : Object
    {
        public Font() { }
    }
}
