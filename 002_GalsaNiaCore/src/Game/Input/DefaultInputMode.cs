/*
 * Idle input mode that ignores every event, treats every cell as a hot zone and never asks for
 * border scrolling; InputManager installs one as its default at construction.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Game.Input
{
    public class DefaultInputMode : IInputMode
    {
        public void Start()
        { }
        public void Commit()
        { }
        public void Cancel()
        { }
        public void SetCurrentCell(Cell cell)
        { }

        public void OnClicked(Cell cell)
        { }
        public void OnEntitySelected(GameEntity entity)
        { }
        public void SetDown(bool down, Cell cell)
        { }
        public bool IsHotZone(Cell cell)
        {
            return true;
        }

        public bool ShouldScrollAtBorder
        {
            get
            {
                return false;
            }
        }

        public void OnEntityHeldDown(GameEntity entity)
        { }
    }
}
