/*
 * Command that changes nothing locally and only sends an entity's cell position, rotation, scale,
 * flip state and instance id under its given name.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using UnityEngine;

namespace GalsaNia.Quatatia.Park.Commands
{
    public class UpdateEntityCommand : AbstractCommand
    {
        protected string _name;
        protected ParkObjectDataProvider _entity;

        public override string CommandName
        {
            get { return _name; }
        }

        public UpdateEntityCommand(string name, ParkObjectDataProvider entity)
        {
            _name = name;
            _entity = entity;
        }

        protected override void ExecuteCommand()
        {
        }

        /// <summary>
        /// Values are read from Data when this runs, not captured in the constructor, so any edits
        /// to Data made before this call are what gets sent.
        /// </summary>
        protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
        {
            data.Add("cell_x", _entity.Data.cell_x);
            data.Add("cell_y", _entity.Data.cell_y);
            data.Add("rotation", _entity.Data.Rotation);            
            data.Add("scale", _entity.Data.Scale);
            data.Add("instance_id", _entity.Data.Id);
            data.Add("flipped", _entity.Data.flipped);
        }
    }
}
