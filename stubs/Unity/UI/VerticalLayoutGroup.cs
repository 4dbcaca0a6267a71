// Stand-in for Unity UI: VerticalLayoutGroup, which stacks its children. Only where they sit in its box
// (childAlignment) is kept, as data; no layout is computed.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : MonoBehaviour
    {
        [SerializeField] TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; }
        }
    }
}
