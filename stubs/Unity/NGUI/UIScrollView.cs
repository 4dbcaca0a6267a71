// Stand-in for NGUI: UIScrollView, a panel whose contents the player drags; and UIDragScrollView, which
// hands the drags on its object to the scroll view it names.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
