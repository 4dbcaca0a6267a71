// Stand-in for NGUI: NGUITools, the helpers; AddChild makes a prefab's copy under a parent.
using UnityEngine;

public static class NGUITools
{
    /// <summary>A copy of the prefab under the parent, named as the prefab, at the parent's origin with scale one, active.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = parent != null ? Object.Instantiate(prefab, parent.transform, false) : Object.Instantiate(prefab);
        child.name = prefab.name;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        child.SetActive(true);
        return child;
    }
}
