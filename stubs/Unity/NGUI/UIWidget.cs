// Stand-in for NGUI: UIWidget, the base of what NGUI draws (its size and colour kept as data), UILabel (text)
// and UIButton (a clickable widget that can be turned off).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
