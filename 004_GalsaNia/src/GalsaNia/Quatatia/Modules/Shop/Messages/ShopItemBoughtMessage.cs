/*
 * A message holding only a sender; BuyItemCommand publishes it with itself as sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Shop.Messages
{
    public class ShopItemBoughtMessage : MessageBase
    {
        public ShopItemBoughtMessage(object sender)  : base(sender )
        {
        }
    }
}
