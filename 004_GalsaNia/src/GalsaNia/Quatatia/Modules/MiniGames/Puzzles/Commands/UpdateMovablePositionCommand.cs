/*
 * Command that moves a movable puzzle part to a cell. It writes the cell's coordinates into the
 * part's data and moves the owner's spatial to that cell. It sends "updatePuzzlePart" with the
 * instance id and the coordinates.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Modules.Commands;

namespace GalsaNia.Quatatia.Modules.MiniGames.Puzzles.Commands
{
    public class UpdateMovablePositionCommand : AbstractCommand
    {
        private readonly Modules.MovableDataProvider _dataProvider;
        private readonly Cell _cell;

        public UpdateMovablePositionCommand(Modules.MovableDataProvider dataProvider, Cell newPosition)
        {
            _dataProvider = dataProvider;
            _cell = newPosition;
        }

        public override string CommandName
        {
            get { return "updatePuzzlePart"; }
        }

        protected override void ExecuteCommand()
        {
            _dataProvider.Data.CellX = _cell.X;
            _dataProvider.Data.CellY = _cell.Y;
            _dataProvider.Data.CellZ = _cell.Z;
            _dataProvider.Owner.Spatial.MoveTo(_cell);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Values are read from the data object, not from the stored cell, so they match the
            // new cell only after ExecuteCommand has written them.
            data.Add("instance_id", _dataProvider.Data.Id);
            data.Add("cell_x", _dataProvider.Data.CellX);
            data.Add("cell_y", _dataProvider.Data.CellY);
            data.Add("cell_z", _dataProvider.Data.CellZ);
        }
    }
}
