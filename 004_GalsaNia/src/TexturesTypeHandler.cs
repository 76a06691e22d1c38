using GalsaNia.Core.Resources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TexturesTypeHandler : IResourceTypeHandler
{
	private TextureRepository _spriteRepository;
	
	public TexturesTypeHandler (TextureRepository spriteRepository)
	{
		_spriteRepository = spriteRepository;
	}
	
	#region IResourceTypeHandler implementation
	
	/// <summary>
	/// Stores the whole array under the definition name; data must be a Texture2D[] or the cast
	/// throws.
	/// </summary>
	public IEnumerator Handle (ResourceDefinition def, object data)
	{
		var sprite = (Texture2D[])data;
		_spriteRepository.Add(def.name,sprite);
		yield return null;
	}
	#endregion
}
