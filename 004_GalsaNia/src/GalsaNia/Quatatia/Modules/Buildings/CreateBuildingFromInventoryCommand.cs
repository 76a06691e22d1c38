#region

using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Production;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Commands;
using System.Linq;
#endregion

namespace GalsaNia.Quatatia.Modules.Buildings {
	/// <inheritdoc />
	/// <summary>
	///  Command that creates a building from the inventory
	/// </summary>
	public class CreateBuildingFromInventoryCommand : CreateEntityFromInventoryCommand
    {
        //================================================================================
        // Private Fields
        //================================================================================

	    private readonly BuildingDataProvider _building;

		//================================================================================
		// Constructors
		//================================================================================

		/// <summary>
		/// Initializes a new instance of the <see cref="T:GalsaNia.Quatatia.Modules.Buildings.CreateBuildingFromInventoryCommand"/> class.
		/// </summary>
		/// <param name="slot">Slot to take the item from.</param>
		/// <param name="entity">the building</param>
		/// <param name="sound">Soundname</param>
		public CreateBuildingFromInventoryCommand(
            IInventorySlot slot,
            BuildingDataProvider entity,
            string sound = null) : base(slot, entity, sound)
        {
			_building = entity;
		}

        //================================================================================
        // Methods
        //================================================================================

        /// <summary>
        /// Adds the ids of the building's production slots to the transfer data
        /// </summary>
        /// <param name="data">The transfer data</param>
        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            // Adds the ids of the new building's production slots to the base data. Select is
            // deferred, so the ids are read when the dictionary is consumed, not at this point.
            data.Add("production_slots",_building.Data.production_slots.Select(slot => slot.Id));
        }
    }
}
