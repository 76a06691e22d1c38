/*
 * Stores one loaded Texture2D in the TextureRepository under the definition name, wrapped in a
 * one-element array so it is stored the same way as a texture set.
 */
using GalsaNia.Core.Resources;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextureTypeHandler : IResourceTypeHandler
{
	private TextureRepository _textureRepository;
	
	public TextureTypeHandler (TextureRepository textureRepository)
	{
		_textureRepository = textureRepository;
	}
	
	#region IResourceTypeHandler implementation
	
	public IEnumerator Handle (ResourceDefinition def, object data)
	{
		var texture = (Texture2D)data;
		_textureRepository.Add(def.name,new[]{texture});
		yield return null;
	}
	#endregion
}
