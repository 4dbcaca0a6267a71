// Stand-in for the game's own NGUI add-on UICenteredContainer: stacks its active children's widgets one under
// the other in child order, each centred horizontally on the container and the stack centred vertically on it.
using System.Collections.Generic;
using UnityEngine;

public class UICenteredContainer : MonoBehaviour
{
    /// <summary>Places the active children that hold a UIWidget; the others stay where they are.</summary>
    public void Reposition()
    {
        List<UIWidget> widgets = new List<UIWidget>();
        foreach (Transform child in transform.children.ToArray())
        {
            UIWidget widget = child.GetComponent<UIWidget>();
            if (child.gameObject.activeSelf && widget != null)
            {
                widgets.Add(widget);
            }
        }
        float total = 0f;
        foreach (UIWidget widget in widgets)
        {
            total += widget.height * widget.transform.localScale.y;
        }
        float top = total / 2f;
        foreach (UIWidget widget in widgets)
        {
            Vector3 scale = widget.transform.localScale;
            Rect rect = widget.localRect;
            float x = -(rect.xMin + rect.width / 2f) * scale.x;
            float y = top - rect.yMax * scale.y;
            widget.transform.localPosition = new Vector3(x, y, widget.transform.localPosition.z);
            top -= widget.height * scale.y;
        }
    }
}
