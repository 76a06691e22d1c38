/*
 * Configures how an AddProductAction is generated for one named product, with min_amount and
 * max_amount bounding the amount. product_id carries the same Excel product lookup attributes as
 * AddProductAction.product_id, and the class holds no logic.
 */
using System.ComponentModel;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.WonderlandEditor;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Triggers.Actions.Generation
{
    [ActionGenerator(typeof(AddProductAction))]   
    public class AddSpecificProductAction : VOGeneratableAction
    {
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("products", "identifier")]
        public string product_id
        {
            get;
            set;
        }

        public int min_amount
        {
            get;
            set;
        }

        public int max_amount
        {
            get;
            set;
        }
    }
}
