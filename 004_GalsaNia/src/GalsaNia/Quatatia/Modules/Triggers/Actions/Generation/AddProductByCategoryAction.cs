/*
 * Configures how an AddProductAction is generated from a product category, with min_amount and
 * max_amount bounding the amount. The class holds only these settings and no selection logic.
 */
using System.ComponentModel;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.WonderlandEditor;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions.Generation
{
    [ActionGenerator(typeof(AddProductAction))]
    public class AddProductByCategoryAction : VOGeneratableAction
    {
        [Description("Picks a product that has this category set (and is within the users level range).")]
        public ProductCategory category { get; set; }

        public int min_amount { get; set; }

        public int max_amount { get; set; }
    }
}
