// Stand-in for the game's own NGUI add-on UnityRecyclerView: a list of rows made from a prefab, filled by the
// caller's callback. Here every row is made (nothing is scrolled out of sight to recycle), placed one under the
// other by the height of its UIWidget when it has one.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityRecyclerView : MonoBehaviour
{
    public GameObject itemPrefab;

    readonly List<GameObject> rows = new List<GameObject>();

    /// <summary>The rows of the last Initialize, by index.</summary>
    public IList<GameObject> Rows
    {
        get { return rows.AsReadOnly(); }
    }

    /// <summary>Destroys the rows made before, makes count rows from itemPrefab under this object and calls
    /// setItem(row, index) for each; then stacks the rows that are still active from the top down.</summary>
    public void Initialize(int count, Action<GameObject, int> setItem)
    {
        foreach (GameObject row in rows)
        {
            if (row != null)
            {
                DestroyImmediate(row);
            }
        }
        rows.Clear();
        for (int i = 0; i < count; i++)
        {
            GameObject row = NGUITools.AddChild(gameObject, itemPrefab);
            rows.Add(row);
            if (setItem != null)
            {
                setItem(row, i);
            }
        }
        float y = 0f;
        foreach (GameObject row in rows)
        {
            if (row == null || !row.activeSelf)
            {
                continue;
            }
            row.transform.localPosition = new Vector3(0f, y, row.transform.localPosition.z);
            UIWidget widget = row.GetComponent<UIWidget>();
            if (widget != null)
            {
                y -= widget.height * row.transform.localScale.y;
            }
        }
    }
}
