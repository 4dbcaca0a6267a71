// Stand-in for NGUI: UIPanel, the root of a group of widgets drawn together; depth orders panels (higher on top).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public int depth;
}
