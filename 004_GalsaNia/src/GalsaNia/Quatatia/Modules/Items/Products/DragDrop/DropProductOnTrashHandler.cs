/*
 * Trash drop handler for a ProductToAdd. Any non-null product is accepted and, when an Action name
 * is set, passed to SendMessageUpwards on this object and its parents.
 */
using GalsaNia.Scripts.UI;
using GalsaNia.Quatatia.Modules.Inventory;
using UnityEngine;
using GalsaNia.Quatatia.Input.Scripts;

namespace GalsaNia.Quatatia.Modules.Items.Products.DragDrop
{
    public class DropProductOnTrashHandler : DropHandler<ProductToAdd>
    {
        public DropProductOnTrashHandler() : base()
        {
        }

        #region implemented abstract members of DropHandler

        protected override bool MayDrop(ProductToAdd product)
        {
            return product != null;
        }

        protected override void InternalDrop(ProductToAdd droppedObject)
        {
            if (Action != null)
            {
                SendMessageUpwards(Action, droppedObject);
            }
        }

        #endregion
    }
}
