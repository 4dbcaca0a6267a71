// Stand-in for the Unity engine: Renderer, SpriteRenderer (with its world bounds), Sprite, Texture and
// Texture2D (pixels kept in memory), which keep data only; nothing is drawn or uploaded.

namespace UnityEngine
{
    public enum TextureFormat
    {
        Alpha8 = 1,
        RGB24 = 3,
        RGBA32 = 4,
        ARGB32 = 5
    }

    public enum FilterMode
    {
        Point,
        Bilinear,
        Trilinear
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        /// <summary>The sprite's box in world space: its size in units scaled by the transform, placed by its pivot.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                if (m_Sprite == null)
                {
                    return new Bounds(position, Vector3.zero);
                }
                Vector3 scale = transform.lossyScale;
                Vector2 units = m_Sprite.rect.size / m_Sprite.pixelsPerUnit;
                Vector2 pivot = m_Sprite.pivot;
                Vector3 center = new Vector3(
                    position.x + (0.5f - pivot.x) * units.x * scale.x,
                    position.y + (0.5f - pivot.y) * units.y * scale.y,
                    position.z);
                return new Bounds(center, new Vector3(units.x * Mathf.Abs(scale.x), units.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    /// <summary>A texture whose pixels (all Color.clear at first) are kept in memory once one is set.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Sets a pixel; a pixel outside the texture is ignored.</summary>
        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                if (pixels == null || pixels.Length != width * height)
                {
                    pixels = new Color[width * height];
                }
                pixels[y * width + x] = color;
            }
        }

        /// <summary>Gets a pixel; x and y outside the texture are clamped to its edge.</summary>
        public Color GetPixel(int x, int y)
        {
            if (pixels == null || pixels.Length != width * height || width <= 0 || height <= 0)
            {
                return Color.clear;
            }
            return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)];
        }

        /// <summary>Nothing to upload: the pixels stay as set.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
        {
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit };
        }
    }
}
