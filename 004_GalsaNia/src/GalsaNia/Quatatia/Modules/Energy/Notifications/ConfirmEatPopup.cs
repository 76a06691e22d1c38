/*
 * Declares ConfirmEat, a callback type that passes one int amount and returns nothing.
 */
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Consumables;
using GalsaNia.Quatatia.Modules.Items.Products;

namespace GalsaNia.Quatatia.Modules.Energy.Notifications
{
    public delegate void ConfirmEat(int amount);
}
