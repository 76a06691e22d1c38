namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// How an entity is drawn: the sprite or prefab name, the render layer it is indexed under
    /// and its current render state. Setting it as a GameEntity's Renderer makes that entity its
    /// Owner.
    /// </summary>
    public interface IRenderModule : IGameEntityModule
    {
        string SpriteName { get; set; }
        string Layer { get; set; }
        string State { get; set; }

        bool HasState(string state);
    }
}
