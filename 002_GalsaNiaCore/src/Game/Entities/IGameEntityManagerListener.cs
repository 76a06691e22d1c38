namespace GalsaNia.Core.Game.Entities
{
    /// <summary>
    /// A module told by its entity when the entity moves to another manager; it gets the previous
    /// manager and reads the new one from the entity.
    /// </summary>
    public interface IGameEntityManagerListener
    {
        void OnNewEntityManager(IEntityManager oldValue);
    }
}
