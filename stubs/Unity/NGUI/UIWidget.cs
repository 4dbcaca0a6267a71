// Stand-in for NGUI: UIWidget, the base of what NGUI draws (its size, colour and pivot kept as data; nothing is
// drawn), UILabel (text) and UIButton (a clickable widget that can be turned off).
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    /// <summary>Which point of the widget's rectangle sits at its transform's position.</summary>
    public enum Pivot
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }

    public int width = 100;
    public int height = 100;
    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;

    public GameObject cachedGameObject
    {
        get { return gameObject; }
    }

    public Transform cachedTransform
    {
        get { return transform; }
    }

    /// <summary>Sizes the widget to its content's own size; a plain widget has no content, so nothing changes.</summary>
    public virtual void MakePixelPerfect()
    {
    }

    /// <summary>A BoxCollider2D on the widget's object, if any, takes the widget's rectangle as its box.</summary>
    public void ResizeCollider()
    {
        BoxCollider2D box = GetComponent<BoxCollider2D>();
        if (box != null)
        {
            Rect rect = localRect;
            box.size = new Vector2(rect.width, rect.height);
            box.offset = rect.center;
        }
    }

    #region Geometry for the layout add-ons

    /// <summary>The widget's rectangle in its own transform's space, placed by the pivot.</summary>
    internal Rect localRect
    {
        get
        {
            int column = (int)pivot % 3;
            int row = (int)pivot / 3;
            float x = -width * (column * 0.5f);
            float y = -height * (1f - row * 0.5f);
            return new Rect(x, y, width, height);
        }
    }

    /// <summary>The rectangle enclosing the given widgets, in the space of the given transform; false when there is none.</summary>
    internal static bool Enclose(Transform space, IEnumerable<UIWidget> widgets, out Rect enclosing)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        foreach (UIWidget widget in widgets)
        {
            Rect rect = widget.localRect;
            foreach (Vector3 corner in new[] { new Vector3(rect.xMin, rect.yMin, 0f), new Vector3(rect.xMax, rect.yMax, 0f) })
            {
                Vector3 point = ToSpace(space, widget.transform.position + Vector3.Scale(widget.transform.lossyScale, corner));
                min = any ? Vector3.Min(min, point) : point;
                max = any ? Vector3.Max(max, point) : point;
                any = true;
            }
        }
        enclosing = new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
        return any;
    }

    /// <summary>A world point in the local space of a transform (no rotation).</summary>
    internal static Vector3 ToSpace(Transform space, Vector3 world)
    {
        Vector3 offset = world - space.position;
        Vector3 scale = space.lossyScale;
        return new Vector3(scale.x == 0f ? 0f : offset.x / scale.x, scale.y == 0f ? 0f : offset.y / scale.y, 0f);
    }

    #endregion
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}
