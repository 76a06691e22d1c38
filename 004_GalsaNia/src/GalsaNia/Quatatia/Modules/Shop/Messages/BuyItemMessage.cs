/*
 * A message carrying a sender and a shop item; Item stays settable after construction.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Shop.Messages
{
	public class BuyItemMessage : MessageBase
	{
		public BuyItemMessage(object sender, IShopItem item) : base(sender)
		{
			Item = item;
		}

		public IShopItem Item { get; set; }
	}
}
