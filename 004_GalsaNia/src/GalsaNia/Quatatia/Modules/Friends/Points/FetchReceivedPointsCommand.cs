/*
 * Command named fetchReceivedPoints that sends an invite id and a point amount to the backend
 * under the keys invite_id and amount. ExecuteCommand describes the amount as a
 * product_friend_point change.
 */
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.DataTransfer;
using GalsaNia.Quatatia.Modules.Mongo;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends.Points
{
    public class FetchReceivedPointsCommand : AbstractCommand
    {
        private MongoId _inviteId;
        private int _amount;

        public FetchReceivedPointsCommand(MongoId inviteId, int amount)
        {
            this._inviteId = inviteId;
            this._amount = amount;
        }


        protected override void ExecuteCommand()
        {
            // This is the same product id and amount shape as the collected and friend point
            // commands.
            ProductsChanged changes = new ProductsChanged()
            {
                ProductsChange = new List<ProductChanged>()
                {
                    new ProductChanged(){ProductId = "product_friend_point", Amount = _amount}
                }
            };

        }


        protected override void AddTransferData(Dictionary<string, object> data)
        {
            // Dictionary.Add throws on an existing key, so the incoming data must not already hold
            // invite_id or amount.
            data.Add("invite_id",_inviteId);
            data.Add("amount",_amount);
        }

        public override string CommandName
        {
            get { return "fetchReceivedPoints"; }
        }
    }
}
