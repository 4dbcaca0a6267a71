using UnityEngine;

/// <summary>
/// Attaching this script to a 3D collider will make it link its drag events
/// to whatever UIScrollView is somewhere in its parent chain.
/// </summary>
public class LinkDragScrollView : MonoBehaviour
{
    public UIDragScrollView dragScrollView;
	
	public LinkDragScrollView()
	{
	}
	
    public void Start ()
    {
        // Find the scroll view somewhere in the object's parents
        UIScrollView sv = null;

        // The search starts at this object and stops at the first hit, so the nearest UIScrollView
        // wins.
        for (Transform t = transform; t != null && sv == null; t = t.parent)
            sv = t.GetComponent<UIScrollView>();

        if (sv != null)
        {
            // dragScrollView must be assigned, or this assignment fails.
            dragScrollView.scrollView = sv;
        }
        else
        {
            Debug.LogWarning("Cannot find UIScrollView in " + name + " or any of its parents");
        }
	}
}
