using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Game.Input
{
    /// <summary>
    /// One way of handling input (placing, targeting, editing...). The InputManager starts it,
    /// passes the cells and entities the player points at, and ends it with Commit or Cancel.
    /// </summary>
    public interface IInputMode
    {
        void Start();
        void Commit();
        void Cancel();

        void SetCurrentCell(Cell cell);
        void SetDown(bool down, Cell cell);
        void OnClicked(Cell cell);
        void OnEntitySelected(GameEntity entity);
        void OnEntityHeldDown(GameEntity entity);

        /// <summary>
        /// Whether the mode handles input on this cell.
        /// </summary>
        bool IsHotZone(Cell cell);

        bool ShouldScrollAtBorder { get; }
    }
}
