/*
 * Callback signature that receives the whole list of SellFromSlotItem entries in one call.
 */
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Shop.Notifications
{
    public delegate void SellItemsDelegate(List<SellFromSlotItem> sellItems);
}
