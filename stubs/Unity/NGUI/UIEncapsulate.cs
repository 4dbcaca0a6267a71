// Stand-in for the game's own NGUI add-on UIEncapsulate: sizes the widget on its object to enclose the widgets
// of its (active) children and their children.
using System.Collections.Generic;
using UnityEngine;

public class UIEncapsulate : MonoBehaviour
{
    /// <summary>The widget takes the width and height of the box around the children's widgets; its place is kept.</summary>
    public void Reposition()
    {
        UIWidget own = GetComponent<UIWidget>();
        if (own == null)
        {
            return;
        }
        List<UIWidget> widgets = new List<UIWidget>();
        foreach (Transform child in transform.children.ToArray())
        {
            widgets.AddRange(child.GetComponentsInChildren<UIWidget>());
        }
        Rect box;
        if (UIWidget.Enclose(transform, widgets, out box))
        {
            own.width = Mathf.RoundToInt(box.width);
            own.height = Mathf.RoundToInt(box.height);
        }
    }
}
