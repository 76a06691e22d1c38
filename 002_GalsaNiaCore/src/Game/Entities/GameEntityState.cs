namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// Lifecycle state of a GameEntity; modules that implement IGameEntityStateListener hear each
    /// change. The factories' creation states (idle, Active, Transfer) are one state, the one in
    /// which agents advance their jobs.
    /// </summary>
    public enum GameEntityState
    {
        Undefined,
        Placed,
        Active,
        appear,
        Hidden,
        mirrored,
        DECORATED,
        Building,
        idle = Active,
        Transfer = Active
    }
}
