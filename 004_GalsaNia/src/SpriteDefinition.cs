/*
 * Serializable rendering settings for a texture set: mesh type (BestFit by default), render box
 * size and UV offset.
 */
using GalsaNia.Core.Game.Entities.Modules;
using UnityEngine;

[System.Serializable]
public class SpriteDefinition
{
    public Texture2D[] Textures;
    public MeshType meshType = MeshType.BestFit;
    public float RenderBoxSizeX;
	public float RenderBoxSizeY;
	public float RenderBoxSizeZ;
	public float uvOffsetX;
	public float uvOffsetY;

}
