// Stand-in for the Unity engine: Renderer, SpriteRenderer (with its world bounds), Sprite, Texture and
// Texture2D (pixels kept in memory; LoadImage reads a PNG's or JPEG's size only), which keep data only;
// nothing is drawn, decoded or uploaded.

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

        /// <summary>
        /// Takes the size of a PNG (from its IHDR) or a JPEG (from its SOF0, SOF1 or SOF2 frame header) and returns true;
        /// the pixels are not decoded, so they read as Color.clear. Other data returns false and leaves the texture as it was.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            int imageWidth;
            int imageHeight;
            if (!ReadPngSize(data, out imageWidth, out imageHeight) && !ReadJpegSize(data, out imageWidth, out imageHeight))
            {
                return false;
            }
            width = imageWidth;
            height = imageHeight;
            pixels = null;
            return true;
        }

        static readonly byte[] PngSignature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };

        // The signature, then the first chunk: its length, "IHDR", the width and the height (big-endian).
        static bool ReadPngSize(byte[] data, out int imageWidth, out int imageHeight)
        {
            imageWidth = 0;
            imageHeight = 0;
            if (data == null || data.Length < 24)
            {
                return false;
            }
            for (int i = 0; i < PngSignature.Length; i++)
            {
                if (data[i] != PngSignature[i])
                {
                    return false;
                }
            }
            if (data[12] != (byte)'I' || data[13] != (byte)'H' || data[14] != (byte)'D' || data[15] != (byte)'R')
            {
                return false;
            }
            long w = ((long)data[16] << 24) | ((long)data[17] << 16) | ((long)data[18] << 8) | data[19];
            long h = ((long)data[20] << 24) | ((long)data[21] << 16) | ((long)data[22] << 8) | data[23];
            if (w <= 0 || h <= 0 || w > int.MaxValue || h > int.MaxValue)
            {
                return false;
            }
            imageWidth = (int)w;
            imageHeight = (int)h;
            return true;
        }

        // SOI, then marker segments up to the first frame header: FF C0/C1/C2, length, precision, height, width.
        static bool ReadJpegSize(byte[] data, out int imageWidth, out int imageHeight)
        {
            imageWidth = 0;
            imageHeight = 0;
            if (data == null || data.Length < 4 || data[0] != 0xFF || data[1] != 0xD8)
            {
                return false;
            }
            int at = 2;
            while (at + 1 < data.Length)
            {
                if (data[at] != 0xFF)
                {
                    return false;
                }
                byte marker = data[at + 1];
                if (marker == 0xFF)
                {
                    at++;
                    continue;
                }
                at += 2;
                if (marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                {
                    continue;
                }
                if (marker == 0xD8 || marker == 0xD9 || marker == 0xDA || at + 1 >= data.Length)
                {
                    return false;
                }
                int length = (data[at] << 8) | data[at + 1];
                if (length < 2)
                {
                    return false;
                }
                if (marker == 0xC0 || marker == 0xC1 || marker == 0xC2)
                {
                    if (length < 7 || at + 6 >= data.Length)
                    {
                        return false;
                    }
                    imageHeight = (data[at + 3] << 8) | data[at + 4];
                    imageWidth = (data[at + 5] << 8) | data[at + 6];
                    return imageWidth > 0 && imageHeight > 0;
                }
                at += length;
            }
            return false;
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
