/*
 * Walks up from a component's parent, never the component itself, and returns the first T found,
 * or null past the root.
 */
using UnityEngine;

public static class ComponentExtensions {

    public static T GetComponentInParents<T>(this Component @this) where T: Component {
        Component parent = @this.transform.parent;

        if (parent == null) {
            return null;
        }

        var target = parent.GetComponent<T>();
        if (target == default(T)) {
            target = parent.GetComponentInParents<T>();
        }

        return target;
    }

}
