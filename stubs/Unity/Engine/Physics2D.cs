// Stand-in for the Unity engine: Collider2D, BoxCollider2D and Physics2D.OverlapPointAll, the 2D colliders
// as axis-aligned boxes in world space and the query of which of them contain a point.
using System.Linq;

namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        [SerializeField] Vector2 m_Size = Vector2.one;
        [SerializeField] Vector2 m_Offset = Vector2.zero;

        public Vector2 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 position = transform.position;
                Vector3 scale = transform.lossyScale;
                Vector3 center = new Vector3(position.x + m_Offset.x * scale.x, position.y + m_Offset.y * scale.y, position.z);
                Vector3 worldSize = new Vector3(m_Size.x * Mathf.Abs(scale.x), m_Size.y * Mathf.Abs(scale.y), 0f);
                return new Bounds(center, worldSize);
            }
        }
    }

    public static class Physics2D
    {
        /// <summary>Every enabled collider of an active object whose bounds contain the point, by increasing z.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point)
        {
            return Object.FindObjectsOfType(typeof(Collider2D))
                .Cast<Collider2D>()
                .Where(c => c.enabled && Contains(c.bounds, point))
                .OrderBy(c => c.transform.position.z)
                .ToArray();
        }

        static bool Contains(Bounds bounds, Vector2 point)
        {
            Vector3 min = bounds.min, max = bounds.max;
            return point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y;
        }
    }
}
