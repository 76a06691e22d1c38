/*
 * Command that sets a press switch's On flag to a given value. It sends "updatePuzzlePart" with
 * the instance id and the data's flag.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands
{
    class UpdatePressSwitchCommand : AbstractCommand
    {
        private readonly Modules.PressSwitchDataProvider _dataProvider;
        private bool _on;

        public UpdatePressSwitchCommand(Modules.PressSwitchDataProvider dataProvider, bool on)
        {
            _dataProvider = dataProvider;
            _on = on;
        }

        public override string CommandName
        {
            get { return "updatePuzzlePart"; }
        }

        protected override void ExecuteCommand()
        {
            // Unlike a toggle, running it again with the same value leaves the flag unchanged.
            _dataProvider.Data.On = _on;
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
			data.Add("instance_id", _dataProvider.Data.Id);
			data.Add("on", _dataProvider.Data.On);
        }
    }
}
