// Stand-in for Unity UI: Image, a component showing a sprite tinted by a colour. Data only; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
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
    }
}
