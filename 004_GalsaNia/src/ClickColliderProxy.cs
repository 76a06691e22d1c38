/*
 * Forwards a click on this collider to the nearest IClickableSceneObject found by walking up from
 * its parent.
 */
using UnityEngine;

public class ClickColliderProxy : MonoBehaviour, IClickableSceneObject
{
	public void OnClicked(Vector3 point, Vector3 normal)
	{
		// Starts at the parent so this proxy does not find itself.
		var sceneObject = GetComponentUpwards<IClickableSceneObject>( transform.parent.gameObject);
		sceneObject.OnClicked(point, normal);
	}
	
	T GetComponentUpwards<T>(GameObject o)
	{
		var component = o.GetComponent<T>();
		return object.Equals(component, null) ? 
			o.transform.parent  == null ? 
			default(T) :
			GetComponentUpwards<T>(o.transform.parent.gameObject) 
			: component;
	}
}
