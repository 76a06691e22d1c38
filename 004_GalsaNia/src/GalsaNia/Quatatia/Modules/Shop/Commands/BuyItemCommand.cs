/*
 * An abstract payment request for buying a shop item, priced per unit and multiplied by an amount.
 * Executing it runs the base payment step first. It then publishes a ShopItemBoughtMessage
 * carrying the command itself. Last, it adds the bought amount to a product statistic and to one
 * statistic per category of the item's product template. AddTransferData extends the base payload
 * with the item, amount, shop type and seller.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Modules.Inventory;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Shop.Messages;
using GalsaNia.Quatatia.Modules.Statistics;

namespace GalsaNia.Quatatia.Modules.Shop.Commands
{
	public abstract class BuyItemCommand : Payment.Requests.BasePaymentRequest<BuyItemCommand>
	{
        protected IShopItem _item;
        private string _seller;

        /// <summary>
        /// A modified price takes precedence over the item's listed price; either is paid once per
        /// bought unit.
        /// </summary>
        protected BuyItemCommand(IShopItem item, uint amount, string seller, Payment.IPrice modifiedPrice = null)
            : base((Payment.IBasePrice)modifiedPrice ?? item.Price, amount)
        {
            _item = item;
            _seller = seller;
        }

        protected override void ExecuteCommand()
        {
            // The base payment step runs before the message and the statistics, so listeners only
            // hear of the purchase once the base step has returned.
            base.ExecuteCommand();
            _messageBus.Publish(new ShopItemBoughtMessage(this));

            // The statistic key is built from the item id and the current park's type, and it
            // grows by the whole amount: buying 3 adds 3.
            ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(StatisticTypes.getProductCollectedField(_item.Id , _instanceManager.Current.ParkManager.ParkData.ParkType),_amount);
            IProductTemplate template = _productManager.GetTemplate(_item.Id);
            // Items without a product template only update the product statistic; the category
            // counts are skipped.
            if (template != null)
            {
                // Each category gets the full amount, so buying 2 of an item in two categories
                // adds 2 to both.
                foreach (Items.Products.ProductCategory cat in template.Categories)
                {
                    ServiceLocator.Instance.GetService<IStatistics>().IncrementStat(StatisticTypes.getCategoryCollectedField(cat), _amount);
                }
            }
        }

		protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
		{
			// Base fields go in first; Dictionary.Add throws on a duplicate key, so these keys
			// must not already be set by the base.
			base.AddTransferData(data);

			data.Add("id", _item.Id);
			data.Add("amount", _amount);
			data.Add("shop_type", _item.Type);
			data.Add("seller", _seller);
		}

		public IShopItem GetItem()
		{
			return _item;
		}

		public uint GetBuyAmount()
		{
			return _amount;
		}

        public override string CommandName
        {
            get { return "buyItem"; }
        }

    }
}
