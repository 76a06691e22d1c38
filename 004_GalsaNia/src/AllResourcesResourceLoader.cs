/*
 * Loads every asset under a definition's Resources path at once, runs the type handler's
 * enumerator to completion within the same call, then marks the definition Loaded.
 */
using GalsaNia.Core.Resources;
using UnityEngine;

public class AllResourcesResourceLoader : MonoBehaviour, IResourceLoader
{
	private float _progress;
	private bool _loading;

	public bool Loading { get { return _loading; } }
	public float Progress { get { return _progress; } }

	public void LoadResource (ResourceDefinition def)
	{
		_loading = true;
		_progress = 0f;
		UnityEngine.Object[] contents = Resources.LoadAll(def.location);
		var iterator = def.typeHandler.Handle(def, contents);
		while (iterator.MoveNext ());
		_progress = 100f;
		_loading = false;
		def.state = ResourceState.Loaded;
	}
}
