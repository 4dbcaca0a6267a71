// Stand-in for NGUI: UIGrid, which lays out its children in cells of a fixed size, in the order of their names:
// from (0,0) rightwards then downwards (Horizontal, the default) or downwards then rightwards (Vertical),
// maxPerLine cells to a line (0: all in one line).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;
    public bool hideInactive = true;

    /// <summary>Places the children (the active ones only, when hideInactive) cell by cell, sorted by name.</summary>
    public virtual void Reposition()
    {
        List<Transform> children = LaidOutChildren();
        for (int i = 0; i < children.Count; i++)
        {
            int along = maxPerLine > 0 ? i % maxPerLine : i;
            int across = maxPerLine > 0 ? i / maxPerLine : 0;
            int column = arrangement == Arrangement.Horizontal ? along : across;
            int row = arrangement == Arrangement.Horizontal ? across : along;
            Transform child = children[i];
            child.localPosition = new Vector3(column * cellWidth, -row * cellHeight, child.localPosition.z);
        }
    }

    /// <summary>The children that Reposition places, in their order.</summary>
    protected List<Transform> LaidOutChildren()
    {
        return transform.children
            .Where(t => t != null && (!hideInactive || t.gameObject.activeSelf))
            .OrderBy(t => t.name, System.StringComparer.Ordinal)
            .ToList();
    }
}
