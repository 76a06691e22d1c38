/*
 * Catchable item data attached to a product template through the extension interfaces: a float
 * chance, a rarity tier, a minimum level, durability loss and XP gain.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    public interface ICatchableTemplate : IProductTemplateExtension, IExtensionData
    {
        float chance { get; }
        CatchableRarity rarity { get; }
        int min_level { get; }
        int durability_loss { get; }
        int xp_gain { get; }
    }
}
