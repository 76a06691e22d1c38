/*
 * Serializable data attached to a product template as extension data, holding a catchable
 * product's catch chance, rarity, minimum level, durability loss and XP gain.
 */
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.ValueObjects.ExtensionData;

namespace GalsaNia.Quatatia.Modules.Fishing
{
    [System.Serializable]
    public class VOCatchableTemplate : ICatchableTemplate, IProductTemplateExtension, IExtensionData
    {
        public IProductTemplate ProductTemplate {get; set;}
        public float chance { get; set; }
        public CatchableRarity rarity { get; set; }
        public int min_level { get; set; }
        public int durability_loss { get; set; }
        public int xp_gain { get; set; }
    }
}
