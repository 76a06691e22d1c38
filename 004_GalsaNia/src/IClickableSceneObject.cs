/*
 * Contract for objects notified of a click, given the hit point and normal.
 */
using UnityEngine;

public interface IClickableSceneObject
{
    void OnClicked(Vector3 point, Vector3 normal);
}
