/*
 * Decides whether an inventory slot dragged onto the trader may be dropped. On a drop, it passes
 * the slot up the GameObject hierarchy with SendMessageUpwards, using the method name held in
 * Action. The trader manager is looked up from the service locator on first use.
 */
using System;
using System.Linq;

using GalsaNia.Core.Service;
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;

namespace GalsaNia.Quatatia.Modules.Trader.Scripts
{
    public class DropProductOnTraderHandler :DropHandler<IInventorySlot>
    {
        private ITraderManager _mtrader;

        private ITraderManager _trader
        {
            get
            {
                if (_mtrader == null)
                {
                    _mtrader = ServiceLocator.Instance.GetService<ITraderManager>();
                }
                return _mtrader;
            }
        }

        protected override bool MayDrop(IInventorySlot slot)
        {
            if (slot.Item == null)
            {
                return false;
            }

            var subProductData = slot.Item.GetExtensionData<SubInventoryProductData>();
            // An item with a sub-inventory can be dropped only while every slot of that
            // sub-inventory is empty.
            if (subProductData != null)
            {
                if (subProductData.SubInventory.Slots.Any(e=>e.Item != null))
                {
                    return false;
                }
            }
            // A drop needs a trade for the same product with a positive amount, so a matching
            // trade at zero still rejects it.
            var trade =
                _trader.GetTrades().FirstOrDefault(each => each.ProductId == slot.Item.ProductId && each.Amount > 0);
            
            return trade != null;
        }

        protected override void InternalDrop(IInventorySlot droppedObject)
        {
            if (Action != null)
            {
                this.SendMessageUpwards(Action, droppedObject);
            }
        }
    }
}
