/*
 * Base for input modes. Commit and Cancel each run the subclass's own step and then CleanUp, so
 * both ways out share one cleanup. SetCurrentCell tells subclasses whether the cell changed. Other
 * events do nothing by default, and every cell counts as a hot zone.
 */
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Core.Game.Input
{
    public abstract class InputMode : IInputMode
    {
        #region Implementation of IInputMode
        private Cell _currentCell;

        public abstract void Start();

        public void Commit()
        {
            // CleanUp runs only after CommitInternal returns; if CommitInternal throws, CleanUp is
            // skipped, and the same holds for Cancel below.
            CommitInternal();
            CleanUp();
        }
        protected abstract void CommitInternal();

        public void Cancel()
        {
            CancelInternal();
            CleanUp();
        }
        protected abstract void CancelInternal();

        protected abstract void CleanUp();

        public void SetCurrentCell(Cell cell)
        {
            bool changed = (_currentCell != cell);   // reference comp
            _currentCell = cell;
            // The new cell is stored before the hook runs, and the same cell sent twice arrives
            // with changed false.
            OnCurrentCellSet(cell, changed);
        }

        public virtual void SetDown(bool down, Cell cell)
        { }

        protected virtual void OnCurrentCellSet(Cell cell, bool changed)
        { }

        public virtual void OnClicked(Cell cell)
        { }
        public virtual void OnEntitySelected(Entities.GameEntity entity)
        { }
        public virtual bool IsHotZone(Cell cell)
        {
            return true;
        }

        public abstract bool ShouldScrollAtBorder
        {
            get;
        }

        public virtual void OnEntityHeldDown(GameEntity entity)
        { }
        #endregion
    }
}
