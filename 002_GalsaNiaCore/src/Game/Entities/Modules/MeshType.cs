namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// How a sprite's mesh is laid out: Ground for flat ground tiles, BestFit for the mesh that
    /// best fits the sprite's render box.
    /// </summary>
    public enum MeshType
    {
        BestFit,
        Ground
    }
}
