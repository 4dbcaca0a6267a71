// Stand-in for the Unity engine: Camera, kept as data (orthographic size, pixel rectangle) with the
// orthographic mapping from screen pixels to world coordinates; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5f;
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] Rect m_PixelRect = new Rect(0f, 0f, 1024f, 768f);

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>The part of the screen, in pixels, the camera draws to; the host sets it to the screen's size.</summary>
        public Rect pixelRect
        {
            get { return m_PixelRect; }
            set { m_PixelRect = value; }
        }

        public float aspect
        {
            get { return m_PixelRect.width / m_PixelRect.height; }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 cameraPosition = transform.position;
            Vector2 center = m_PixelRect.center;
            float unitsPerPixel = 2f * m_OrthographicSize / m_PixelRect.height;
            return new Vector3(
                cameraPosition.x + (position.x - center.x) * unitsPerPixel,
                cameraPosition.y + (position.y - center.y) * unitsPerPixel,
                cameraPosition.z + position.z);
        }
    }
}
