// Stand-in for Unity UI: ScrollRect, a scrolling view. Only its vertical position is kept, as data:
// 1 is the top (where a new view starts), 0 the bottom.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [SerializeField] float m_VerticalNormalizedPosition = 1f;

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set { m_VerticalNormalizedPosition = value; }
        }
    }
}
