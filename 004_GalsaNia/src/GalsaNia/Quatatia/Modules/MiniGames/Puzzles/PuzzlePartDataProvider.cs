/*
 * Entity module that wraps a puzzle part's data, takes the entity's template name from the part's
 * GameObjectId, reports the entity type as PUZZLES, and signals listeners on reset and solve.
 * Reset and Solve first run the subclass's InternalReset or InternalSolved and only then raise
 * OnStateChanged or OnSolvedChanged, so handlers see the updated state.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles
{
    /// <summary>
    /// Typed variant that keeps the part data as T, so subclasses reach its specific fields without
    /// casting; the same object is also handed to the base.
    /// </summary>
    public abstract class PuzzlePartDataProvider<T> : PuzzlePartDataProvider where T : IPuzzlePart
    {
        T _data;

        public PuzzlePartDataProvider(T data) : base (data)
        {
            _data = data;
        }

        public T Data { get { return _data; } }

    }

    public abstract class PuzzlePartDataProvider : IGameEntityModule, ITemplateNameProviderModule
    {
        public event PuzzlePartStateChangedEvent OnSolvedChanged;
        public event PuzzlePartStateChangedEvent OnStateChanged;

        IPuzzlePart _data;

        public IPuzzlePart Data { get { return _data; } }
        public GameEntity Owner { get; set;}

        public PuzzlePartDataProvider(IPuzzlePart data)
        {
            _data = data;
        }

        public string TemplateName { get { return _data.GameObjectId; } }
        public GameEntityType GameEntityType { get { return GameEntityTypeStone.PUZZLES; } }

        protected void SolvedChanged()
        {
            // An event with no subscribers is null, so raising it is skipped.
            if (OnSolvedChanged != null)
                OnSolvedChanged();
        }

        protected void StateChanged ()
        {
            if (OnStateChanged != null)
                OnStateChanged();
        }

        public void Reset()
        {
            InternalReset();
            StateChanged();
        }

        public void Solve()
        {
            InternalSolved();
            SolvedChanged();
        }

        protected abstract void InternalReset();
        public abstract bool IsActivated();
        protected abstract void InternalSolved();
    }
}
