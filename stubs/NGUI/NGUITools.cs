// Stands in for NGUI's NGUITools: adding a prefab copy under a parent and destroying an object.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of the prefab as the parent's child, at the parent's origin with no rotation, unit
    /// scale and the parent's layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        if (parent != null)
        {
            var t = go.transform;
            t.SetParent(parent.transform, false);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>A game object leaves its parent at once, so its siblings no longer count it, and is destroyed at the end of the frame.</summary>
    public static void Destroy(Object obj)
    {
        if (obj == null)
        {
            return;
        }
        var go = obj as GameObject;
        if (go != null)
        {
            go.transform.SetParent(null);
        }
        Object.Destroy(obj);
    }
}
