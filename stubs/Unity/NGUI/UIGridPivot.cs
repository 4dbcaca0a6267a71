// Stand-in for the game's own NGUI add-on UIGridPivot: a UIGrid whose laid-out group of cells is centred on
// the grid's origin instead of starting there.
using System.Collections.Generic;
using UnityEngine;

public class UIGridPivot : UIGrid
{
    /// <summary>The grid layout, then every placed child shifted so that the middle of the group is at (0,0).</summary>
    public override void Reposition()
    {
        base.Reposition();
        List<Transform> children = LaidOutChildren();
        if (children.Count == 0)
        {
            return;
        }
        float minX = float.MaxValue, maxX = float.MinValue, minY = float.MaxValue, maxY = float.MinValue;
        foreach (Transform child in children)
        {
            Vector3 p = child.localPosition;
            minX = Mathf.Min(minX, p.x);
            maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y);
            maxY = Mathf.Max(maxY, p.y);
        }
        Vector3 shift = new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, 0f);
        foreach (Transform child in children)
        {
            child.localPosition = child.localPosition - shift;
        }
    }
}
