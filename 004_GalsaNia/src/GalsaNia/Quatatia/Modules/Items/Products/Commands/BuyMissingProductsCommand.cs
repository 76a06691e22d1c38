/*
 * Charges a premium payment to cover products the player lacks. It then records every missing
 * product and count as added and runs the follow-up commands it was given, in order. The price
 * comes from CalcPrice before the base request is built. The added-products list filled during
 * execution is what AddTransferData later sends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Items.Products.Commands
{
    public class BuyMissingProductsCommand : BasePaymentRequest<BuyMissingProductsCommand>
    {
        protected IEnumerable<ICommand> _followUpCommands;

        protected IEnumerable<ProductCount> _missingProducts;
        /// <summary>
        /// One entry of the added_products transfer list: a product id and the amount granted.
        /// </summary>
        private class AddedProduct
        {
            public string product_id;
            public int amount;
        }

        private List<AddedProduct> _addedProducts;

        /// <summary>
        /// Wraps a single follow-up command in a one-element array for the main constructor.
        /// </summary>
        public BuyMissingProductsCommand(IEnumerable<ProductCount> missingProducts, ICommand executeAfter) : this(missingProducts, new[] {executeAfter})
        {
        }
        public BuyMissingProductsCommand(IEnumerable<ProductCount> missingProducts, IEnumerable<ICommand> executeAfter) : base(CalcPrice(missingProducts) as IBasePrice)
        {
            // At least one follow-up command is required; a null or empty sequence throws.
            if (executeAfter == null || !executeAfter.Any())
            {
                throw new ArgumentNullException("No commands provided to execute after buying missing products!");
            }

            _missingProducts = missingProducts;
            _followUpCommands = executeAfter;
        }

        public static IPrice CalcPrice(IEnumerable<ProductCount> missingProducts)
        {
            // The price is fixed at 1 premium currency, whatever products are passed in.
            return new VOPrice
            {
                Currency = Currency.Premium,
                Amount = 1
            };
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            var addedProducts = new List<AddedProduct>();

            // Each missing product becomes one entry, with its template id and the missing count
            // unchanged.
            foreach (var missingProduct in _missingProducts)
            {
                addedProducts.Add( new AddedProduct
                {
                    product_id = (string)missingProduct.Product.Id,
                    amount = missingProduct.Count
                });
            }

            _addedProducts = addedProducts;

            // Follow-ups run last, after the base execution and after the added list is stored.
            foreach (var followUpCommand in _followUpCommands)
            {
                followUpCommand.Execute();
            }
        }

        protected override void ValidateExecution()
        {
            base.ValidateExecution();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            // Reads the list stored by ExecuteCommand, so this must run after execution to send
            // any entries.
            data.Add("added_products", _addedProducts);
        }

        public override string CommandName
        {
            get
            {
                return "buyMissingProducts";
            }
        }
    }
}
