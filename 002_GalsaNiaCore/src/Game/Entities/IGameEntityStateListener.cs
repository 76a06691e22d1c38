namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// A module told by its entity whenever CurrentState is set, even to the same value.
    /// </summary>
    public interface IGameEntityStateListener
    {
        void OnEntityStateChanged(GameEntityState oldState, GameEntityState newState);
    }
}
