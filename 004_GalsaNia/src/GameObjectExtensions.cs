using UnityEngine;

public static class GameObjectExtensions {
    /// <summary>
    /// Calls SetActive only when the state actually changes.
    /// </summary>
    public static void SetActiveWithCheck(this GameObject go, bool value) {
        if (value && !go.activeSelf) {
            go.SetActive(true);
        }
        if (!value && go.activeSelf) {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The first component of the object that implements T (an interface, say), or null.
    /// </summary>
    public static T GetInterface<T>(this GameObject go) where T : class {
        return go.GetComponent<T>();
    }

    /// <summary>
    /// Looks for a T on the object, then on its parents up to the root; default when none has one.
    /// </summary>
    public static T GetComponentUpwards<T>(this GameObject go) {
        for (var current = go.transform; current != null; current = current.parent) {
            var component = current.gameObject.GetComponent<T>();
            if (!object.Equals(component, null)) {
                return component;
            }
        }
        return default(T);
    }
}
