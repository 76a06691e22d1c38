namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// Lifecycle state of a GameEntity; modules that implement IGameEntityStateListener hear each
    /// change.
    /// </summary>
    public enum GameEntityState
    {
        Undefined,
        Placed,
        Active,
        idle,
        appear,
        Hidden,
        Transfer,
        mirrored,
        DECORATED,
        Building
    }
}
