/*
 * Tool data on a product template. It inherits repair cost, durability and DestroyIfBroken from
 * IRepearableTemplate. It adds activity types, power, an amount factor, a float loot chance
 * factor, a settable CarryType and ActionButtonTriggersUse.
 */
using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Items.Equipment;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Items.Equipment.Tools
{
    public interface IToolTemplate : IRepearableTemplate, IProductTemplateExtension, IExtensionData
    {
        List<ActivityType> ActivityTypes { get; }
        int Power { get; }
        int AmountFactor { get; }
        float LootChanceFactor { get; }
        string CarryType { get; set; }

        bool ActionButtonTriggersUse { get; }
    }
}
