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
}
