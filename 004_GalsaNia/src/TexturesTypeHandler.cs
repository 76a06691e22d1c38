/*
 * Stores a loaded Texture2D array in the TextureRepository under the definition name. Data of
 * another type throws InvalidCastException.
 */
using GalsaNia.Core.Resources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TexturesTypeHandler : IResourceTypeHandler
{
	private TextureRepository _textureRepository;
	
	public TexturesTypeHandler (TextureRepository textureRepository)
	{
		_textureRepository = textureRepository;
	}
	
	#region IResourceTypeHandler implementation
	
	public IEnumerator Handle (ResourceDefinition def, object data)
	{
		var textures = (Texture2D[])data;
		_textureRepository.Add(def.name,textures);
		yield return null;
	}
	#endregion
}
