/*
 * Drop handler typed for user products, with no behaviour of its own beyond what DropHandler
 * provides.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Items.Products.DragDrop
{
    public class DropProductHandler : DropHandler<IUserProduct>
    {
        public DropProductHandler() : base()
        {
        }
    }
}
