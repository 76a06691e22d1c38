using GalsaNia.Core.Resources;
using UnityEngine;

public class ResourcesResourceLoader : MonoBehaviour, IResourceLoader
{
	private float _progress;
	private bool _loading;

	public bool Loading { get { return _loading; } }
	public float Progress { get { return _progress; } }

	public void LoadResource (ResourceDefinition def)
	{
		// Only definitions in state NotLoaded are loaded, which skips both finished and in-progress
		// definitions.
		if (def.state != ResourceState.NotLoaded)
		{
			return;
		}

		def.state = ResourceState.Loading;
		_loading = true;
		_progress = 0f;
		string location = def.location;
		if (def.isAssetBundle)
		{
			// The location is a format string, and asset bundles have "Android" put into its
			// placeholder.
			location = string.Format(location, "Android");
		}

		UnityEngine.Object content = Resources.Load(location);

		if (def.isAssetBundle)
		{
			var textAsset = content as TextAsset;
			if (textAsset != null)
			{
				// A bundle is stored as a TextAsset. Its bytes are turned into a bundle and the
				// text asset is then released.
				content = AssetBundle.LoadFromMemory(textAsset.bytes);
				Resources.UnloadAsset(textAsset);
				textAsset = null;
			}
		}

		var iterator = def.typeHandler.Handle(def, content);
		while (iterator.MoveNext ());
		_progress = 100f;
		_loading = false;

		if (def.isAssetBundle)
		{
			(content as AssetBundle).Unload(false);
			// The bundle is unloaded right after handling and the state goes back to NotLoaded, so a
			// later request loads the bundle again.
			def.state = ResourceState.NotLoaded;
		}
		else
		{
			def.state = ResourceState.Loaded;
		}
	}
}
