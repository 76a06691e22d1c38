namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// A module that knows the entity it belongs to; GameEntity sets Owner when the module is
    /// added and clears it when the module is removed or the entity disposed.
    /// </summary>
    public interface IGameEntityModule
    {
        GameEntity Owner { get; set; }
    }
}
