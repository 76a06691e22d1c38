/*
 * Command that activates a newly placed park entity, optionally plays a sound, bumps a
 * per-template build statistic and announces the build on the message bus. Its transfer data
 * carries the template id, cell coordinates, rotation, scale and the entity's own id.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Park.Messages;

namespace GalsaNia.Quatatia.Park.Commands
{
    public class CreateEntityCommand : AbstractCommand
    {
        protected string _name;
        protected ParkObjectDataProvider _entity;
        protected string _sound;
        protected ISoundManager _soundManager;
        protected List<string> _materialSupplierToDelete;
        
        public override string CommandName
        {
            get { return _name; }
        }

        public CreateEntityCommand(ParkObjectDataProvider entity, string sound = null)
        {
            _name = entity.CreateAction;
            _entity = entity;
            _sound = sound;
            // The sound manager is resolved at construction, so the service must exist when the
            // command is created even if no sound is passed.
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
        }

        protected override void ExecuteCommand()
        {
             if (_sound != null)
            {
                _soundManager.PlaySound(_sound);
            }

            _entity.Owner.CurrentState = GameEntityState.Active;
            // The stat key is the template id value plus "_built", so an id value of 42 gives
            // "42_built".
            ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(_entity.Template.Id.Value + "_built");
            _messageBus.Publish(new GameEntityBuiltMessage(this, _entity.Owner));
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            ISpatialModule spatial = _entity.Owner.Spatial;
            data.Add("prototype_id", _entity.Template.Id);
            data.Add("cell_x", spatial.Cell.X);
            data.Add("cell_y", spatial.Cell.Y);
            data.Add("cell_z", spatial.Cell.Z);
            data.Add("rotation", _entity.Data.Rotation);
            data.Add("scale", _entity.Data.Scale);
            // Sends the entity's client-side id under forced_id alongside the placement values.
            data.Add("forced_id", _entity.Data.Id);
        }
    }
}
