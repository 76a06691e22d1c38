/*
 * Command that adds a puzzle. ExecuteCommand builds the puzzle's entities through PuzzleFactory,
 * adds them to the current instance's entity manager and appends the puzzle to the park data. The
 * whole VOPuzzle is sent under "puzzle" as "createPuzzle".
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands
{
    public class CreatePuzzleCommand : AbstractCommand
    {
        private VOPuzzle _puzzle;

        private IFactoryManager _factory;

        override protected void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("puzzle", _puzzle);
        }

        public CreatePuzzleCommand(VOPuzzle puzzle)
        {
            _puzzle = puzzle;
            // The factory manager is fetched once, when the command is constructed.
            _factory = ServiceLocator.Instance.GetService<IFactoryManager>();
        }

        public override string CommandName
        {
            get { return "createPuzzle"; }
        }

        protected override void ExecuteCommand()
        {
            var puzzleEntities = _factory.GetFactory<PuzzleFactory>().CreatePuzzleEntities(_puzzle);
            _instanceManager.Current.EntityManager.AddEntities(puzzleEntities, "GameObject");
            _instanceManager.Current.ParkManager.ParkData.Puzzles.Add(_puzzle);
        }
    }
}
