// Stand-in for Unity's art and sound assets (Unity engine): Sprite, Texture, Texture2D, RenderTexture,
// Material, Font, AudioClip. Nothing is drawn or played, so they are blank placeholders holding only
// the values the scripts read back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public class Texture : Object
    {
        protected int m_Width;
        protected int m_Height;

        public int width { get { return m_Width; } }
        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        /// <summary>
        /// The format and mipmap arguments are ignored here and pixels are kept as Color, unlike
        /// Unity, which stores the texture in the given format.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            Array.Copy(colors, m_Pixels, Math.Min(colors.Length, m_Pixels.Length));
        }

        // Nothing is rendered: reading the screen gives blank (black) pixels.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (var y = 0; y < (int)source.height; y++)
            {
                for (var x = 0; x < (int)source.width; x++)
                {
                    var px = destX + x;
                    var py = destY + y;
                    if (px < m_Width && py < m_Height)
                        m_Pixels[py * m_Width + px] = Color.black;
                }
            }
        }

        /// <summary>
        /// Does nothing here; Unity uploads the changed pixels to the graphics card.
        /// </summary>
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

        // An uncompressed stand-in for JPEG: a header line with the size, then RGB bytes.
        public byte[] EncodeToJPG()
        {
            var header = System.Text.Encoding.ASCII.GetBytes("RGB " + m_Width + " " + m_Height + "\n");
            var bytes = new List<byte>(header);
            foreach (var pixel in m_Pixels)
            {
                Color32 c = pixel;
                bytes.Add(c.r);
                bytes.Add(c.g);
                bytes.Add(c.b);
            }
            return bytes.ToArray();
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            m_Width = width;
            m_Height = height;
        }

        public static RenderTexture active { get; set; }

        public void Release() { }
    }

    public class Sprite : Object
    {
        /// <summary>
        /// Every sprite in this stub is 100 by 100 with a centred pivot, whatever its texture,
        /// while Unity reports each sprite's own rect and pivot.
        /// </summary>
        Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
        Vector2 m_Pivot = new Vector2(50f, 50f);

        public Rect rect { get { return m_Rect; } }
        public Vector2 pivot { get { return m_Pivot; } }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            foreach (var pair in source.m_Colors)
                m_Colors[pair.Key] = pair.Value;
        }

        public Color GetColor(string name)
        {
            Color color;
            return m_Colors.TryGetValue(name, out color) ? color : Color.white;
        }

        public void SetColor(string name, Color color) { m_Colors[name] = color; }
    }

    public class Font : Object
    {
    }

    public class AudioClip : Object
    {
        [SerializeField] float m_Length;

        public float length { get { return m_Length; } }
    }
}
