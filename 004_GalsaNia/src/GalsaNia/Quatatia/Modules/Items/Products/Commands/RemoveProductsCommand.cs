/*
 * Requests discarding an amount of one user product from the warehouse. Locally it only plays the
 * trashcan sound; the product id and amount go out as transfer data.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Sound;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Items.Products.Commands
{
    public class RemoveProductsCommand : AbstractCommand
    {
        private IUserProduct _products;
        private int _amount;
        public RemoveProductsCommand(IUserProduct products,int amount)
        {
            _products = products;
            _amount = amount;
        }
        public override string CommandName
        {
            get
            {
                return "removeProductsFromWarehouse";
            }
        }

        protected override void ExecuteCommand()
        {
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("trashcan");
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // These two values are the whole request; this command does not change the stack
            // itself.
            data.Add("product_id", _products.ProductId);
            data.Add("amount", _amount);
        }
    }
}
