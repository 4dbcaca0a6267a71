// Stand-in for NGUI: UIScrollView, a panel whose contents the player drags; and UIDragScrollView, which
// hands the drags on its object to the scroll view it names. No drags come here; the contents' place is the scroll
// view's own transform, and ResetPosition puts it back where it was when the scroll view woke.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    Vector3 startPosition;
    bool recorded;

    void Awake()
    {
        startPosition = transform.localPosition;
        recorded = true;
    }

    /// <summary>Brings the contents back to their start: the localPosition recorded at Awake.</summary>
    public void ResetPosition()
    {
        if (recorded)
        {
            transform.localPosition = startPosition;
        }
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
}
