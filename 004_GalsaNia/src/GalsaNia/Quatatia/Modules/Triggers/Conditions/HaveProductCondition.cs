/*
 * Trigger condition whose progress is how many of one product the inventory holds. Init fetches
 * the inventory manager and subscribes to inventory and slot change messages, and both handlers
 * recompute the count. The product template is looked up lazily and used only for the task text.
 */
using Newtonsoft.Json;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Services;
using GalsaNia.Core.Service;
using GalsaNia.WonderlandEditor;
using System;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
    public class HaveProductCondition : VOCondition
    {
        [JsonProperty("product_id")]
        [TypeConverter(typeof(ExcelFieldConverter))]
        [ExcelField("products", "identifier")]
        public string ProductId { get; set; }

        protected IInventoryManager _inventory;

        IProductTemplate _product;

        public HaveProductCondition() { }

        [JsonProperty("calc_start_count")]
        [Browsable(false)]
        public override bool CalcStartCount { get; set; }

        /// <summary>
        /// Must run before CalcProgress, which reads _inventory.
        /// </summary>
        protected override void Init()
        {
            _inventory = ServiceLocator.Instance.GetService<IInventoryManager>();
            Subscribe(_bus.Subscribe<InventoryChangedMessage>(OnInventoryChanged));
            Subscribe(_bus.Subscribe<InventorySlotChangedMessage>(OnInventorySlotChanged));
        }

        void OnInventoryChanged(InventoryChangedMessage msg)
        {
            RefreshProgress();
        }

        void OnInventorySlotChanged(InventorySlotChangedMessage msg)
        {
            RefreshProgress();
        }

        /// <summary>
        /// The count is recomputed in full on every message; no data from the message is used.
        /// </summary>
        protected override int CalcProgress()
        {
            return _inventory.GetProductCount(ProductId);
        }

        IProductTemplate Product
        {
            get
            {
                // Cached after the first non-null lookup; GetTaskText needs a non-null template
                // for its Translation.
                if (_product == null)
                {
                    _product = ServiceLocator.Instance.GetService<IProductManager>().GetTemplate(ProductId);
                }
                return _product;
            }
        }

        public override string GetTaskText()
        {
			return Loca.Get("condition_text_have_product",
				"product", Product.Translation);
        }
    }
}
