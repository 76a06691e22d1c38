/*
 * Handles paying for one more warehouse slot. After the base payment request has run, the
 * warehouse record's bought space rises by one and the inventory manager adds one warehouse slot,
 * so the two counts grow together.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Animals.Production
{
    public class ExpandWarehouseRequest : BasePaymentRequest<AccelerateAnimalProductionRequest>
    {
        public const string BUY_OPTION = "expand_warehouse_base";

        private VOWarehouse _warehouse;

        public ExpandWarehouseRequest(IPrice price, VOWarehouse warehouse): base(price)
        {
            _warehouse = warehouse;
        }

        protected override void ExecuteCommand()
        {
            // The base payment request runs first; the warehouse grows only after it returns.
            base.ExecuteCommand();

            //increase space
            _warehouse.SpaceBought++;

            //add a new slot
            ServiceLocator.Instance.GetService<IInventoryManager>().IncreaseInventory(1, MoveItemCommand.SlotType.Warehouse);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
        }

        public override string CommandName
        {
            get
            {
                return "expandWarehouse";
            }
        }
    }
}
