/*
 * Command that flips a puzzle switch's On flag. It sends "updatePuzzlePart" with the instance id
 * and the flag's current value, the same command name used for movable parts and press switches.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using UnityEngine.Events;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands
{
    public class ToggleSwitchCommand : AbstractCommand
    {
        private readonly Modules.SwitchDataProvider _dataProvider;

        public ToggleSwitchCommand(Modules.SwitchDataProvider dataProvider)
        {
            _dataProvider = dataProvider;
        }

        public override string CommandName { get { return "updatePuzzlePart"; } }

        protected override void ExecuteCommand()
        {
            // This is a toggle, so running it twice restores the original value.
            _dataProvider.Data.On = !_dataProvider.Data.On;
        }
        
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            data.Add("instance_id", _dataProvider.Data.Id);
            data.Add("on", _dataProvider.Data.On);
        }
    }
}
