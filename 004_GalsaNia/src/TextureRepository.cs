/*
 * Wraps each added texture set in a SpriteDefinition chosen by key prefix and announces it with a
 * ResourceMessage on the bus. Keys starting with grounds use the Ground mesh. Keys starting with
 * enclosures use BestFit with a render box sized per key. All other keys use BestFit with no box
 * or offset.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using UnityEngine;
using GalsaNia.Core.Game.Entities.Modules;


public class TextureRepository : Definitions<string, SpriteDefinition>
{
	private IMessageBus _messageBus;

	public TextureRepository(IMessageBus messageBus)
	{
		_messageBus = messageBus;
	}

	internal void Add (string key, Texture2D[] textures)
	{
		if(key.StartsWith("grounds"))
		{
			AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.Ground });

		}
		else if(key.StartsWith("enclosures"))
		{
			// Fields left out stay 0, so enc_gras_edge_nw gets a 0.1 by 1 by 4 box with no UV
			// offset.
			if(key == "enclosures.enc_gras_outer_corner_s") {
				AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit,
					RenderBoxSizeX = 2f, RenderBoxSizeY = 1f, RenderBoxSizeZ = 2f, uvOffsetX = 0f, uvOffsetY = 0.2f });
			}
			else if(key == "enclosures.enc_gras_outer_corner_w") {
				AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit,
					RenderBoxSizeX = 2f, RenderBoxSizeY = 1f, RenderBoxSizeZ = 2f, uvOffsetX = 0.4f, uvOffsetY = 0f });
			}
			else if (key == "enclosures.enc_gras_edge_nw") {
				AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit,
					RenderBoxSizeX = 0.1f, RenderBoxSizeY = 1f, RenderBoxSizeZ = 4f });
			}
			else if (key == "enclosures.enc_gras_edge_se") {
				AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit,
					RenderBoxSizeX = 0.1f, RenderBoxSizeY = 1f, RenderBoxSizeZ = 4f });
			}
			else {
				AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit,
					RenderBoxSizeX = 2f, RenderBoxSizeY = 1f, RenderBoxSizeZ = 2f });
			}
		}
		else
		{
			AddDefinition(key, new SpriteDefinition { Textures = textures, meshType = MeshType.BestFit });
		}

		// Published for every key, whichever branch built the definition.
		_messageBus.Publish(new ResourceMessage(this, key));
	}
}
