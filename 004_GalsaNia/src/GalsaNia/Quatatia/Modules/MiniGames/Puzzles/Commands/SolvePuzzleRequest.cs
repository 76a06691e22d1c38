/*
 * Payment request for solving a puzzle, with quantity 1, sent as "solvePuzzle" with the puzzle's
 * instance id. On execution it runs the base payment step and then marks the puzzle solved through
 * its data provider.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands
{
    public class SolvePuzzleRequest : BasePaymentRequest<SolvePuzzleRequest>
    {
        private readonly PuzzleDataProvider _dataProvider;

        public SolvePuzzleRequest(IPrice price, PuzzleDataProvider dataProvider) : base(price, 1)
        {
            _dataProvider = dataProvider;
        }

        public override string CommandName
        {
            get { return "solvePuzzle"; }
        }

        protected override void ExecuteCommand()
        {
            // Solve runs only after the base step returns.
            base.ExecuteCommand();

            _dataProvider.Solve();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("instance_id", _dataProvider.Data.Id);
        }
    }
}
