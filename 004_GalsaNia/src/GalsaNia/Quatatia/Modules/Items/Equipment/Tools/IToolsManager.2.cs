/*
 * Tool lookups keyed by a sequence of ActivityType, returning a matching slot or the required
 * templates. ToolUsed takes a tool, its slot and a durability loss. VisualizeMissingTool is given
 * a GameEntity.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    public interface IToolsManager
    {
        /// <summary>
        /// This overload also reports through the out parameter whether the returned slot was
        /// already equipped; the overload below drops that flag.
        /// </summary>
        IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types,
            out bool isAlreadyEquipped);

        IInventorySlot GetAndSelectSlotForActivityTypes(IEnumerable<ActivityType> types);

        IInventorySlot GetSlotForActivityType(IEnumerable<ActivityType> types);

        /// <summary>
        /// durabilityLoss defaults to 1, so a plain call costs one point.
        /// </summary>
        void ToolUsed(ITool tool, IInventorySlot slot, int durabilityLoss = 1);

        IEnumerable<IToolTemplate> GetRequiredToolsForActivityTypes(IEnumerable<ActivityType> types);

        void VisualizeMissingTool(IEnumerable<ActivityType> activityTypes, GameEntity entity);

        IInventorySlot GetEquipmentSlotIfCorrect(IEnumerable<ActivityType> types);
    }
}
