/*
 * Holds a ground entity's data and template and answers questions about it: its current type, its
 * occupancy, whether a visual state matches the type, and whether it lies in a locked area.
 * Placement questions are passed to every IGroundPlacementHandler module on the owning entity.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Extension;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.WebServices.Batches;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Grounds.EntityModules
{
    public class GroundDataProvider : ParkObjectDataProvider<VOGroundTemplate, VOGround>, IVisualStateProvider
    {
        /// <summary>
        /// String form of the current type. The constructor and the CurrentType setter keep it in
        /// sync so HasVisualState can compare against it; writing Data.CurrentType directly would
        /// bypass it.
        /// </summary>
        string _currentTypeString;
        IExtensionManager _extensions;

        public GroundDataProvider(GameEntity owner, VOGroundTemplate template, VOGround ground, IBatchManager executionBatchManager, IExtensionManager extensions) : base(owner, template, ground, GameEntityTypeStone.GROUNDS, executionBatchManager)
        {
            _currentTypeString = ground.CurrentType.ToString();

            _extensions = extensions;
        }

        public GroundType CurrentType
        {
            get { return Data.CurrentType; }
            set
            {
                Data.CurrentType = value;
                _currentTypeString = value.ToString();
            }
        }

        public bool Occupied
        {
            get { return Data.Occupied; }
            set
            {
                Data.Occupied = value;
            }
        }

        public bool HasVisualState(string state)
        {
            return state == _currentTypeString;
        }

        public bool PlacementCanceled(GameEntity entity)
        {
            // A single handler cancelling is enough; with no handlers nothing is cancelled.
            foreach (var module in Owner.GetModules<IGroundPlacementHandler>())
            {
                if (module.PlacementCanceled(entity))
                    return true;
            }
            return false;
        }

        public bool MayPlace(GameEntity entity)
        {
            // Occupied ground refuses everything; otherwise one handler allowing is enough. With
            // no handlers, placement is refused; this happens when GroundFactory adds no
            // FieldGroundModule because Field is not allowed.
            if (Occupied)
                return false;

            foreach (var module in Owner.GetModules<IGroundPlacementHandler>())
            {
                if (module.MayPlace(entity))
                    return true;
            }
            return false;
        }

        public bool InShadows { get { return !_extensions.IsPositionUnlocked(Owner.Spatial.Cell.X, Owner.Spatial.Cell.Y); } }
    }
}
