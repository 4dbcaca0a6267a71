// Stand-in for NGUI (its example scripts): UIEnvelopContent, which sizes the widget on its object to envelop the
// widgets under a target (its own transform when none is set).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIEnvelopContent : MonoBehaviour
{
    public Transform targetRoot;

    /// <summary>The widget takes the size of the box around the active widgets under targetRoot (its own widget left out);
    /// when targetRoot is not under this object, the widget is also moved so that its rectangle covers that box.</summary>
    public void Execute()
    {
        UIWidget own = GetComponent<UIWidget>();
        if (own == null)
        {
            return;
        }
        Transform root = targetRoot != null ? targetRoot : transform;
        List<UIWidget> widgets = root.GetComponentsInChildren<UIWidget>().Where(w => w != own).ToList();
        Rect box;
        if (!UIWidget.Enclose(transform, widgets, out box))
        {
            return;
        }
        own.width = Mathf.RoundToInt(box.width);
        own.height = Mathf.RoundToInt(box.height);
        if (!root.IsChildOf(transform))
        {
            Rect rect = own.localRect;
            Vector3 shift = Vector3.Scale(transform.localScale, new Vector3(box.center.x - rect.center.x, box.center.y - rect.center.y, 0f));
            transform.localPosition = transform.localPosition + shift;
        }
    }
}
