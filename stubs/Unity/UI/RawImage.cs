// Stand-in for Unity UI: RawImage, a component showing a whole texture tinted by a colour. Data only; nothing is drawn.
namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Color m_Color = Color.white;

        public Texture texture
        {
            get { return m_Texture; }
            set { m_Texture = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
