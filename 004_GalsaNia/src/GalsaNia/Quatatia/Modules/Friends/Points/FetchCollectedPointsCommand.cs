/*
 * Command named fetchCollectedPoints that sends an invite id and a point amount to the backend
 * under the keys invite_id and amount. ExecuteCommand describes the amount as a
 * product_friend_point change.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Items.Products;
using GalsaNia.Quatatia.Modules.Items.Products.DataTransfer;
using GalsaNia.Quatatia.Modules.Mongo;

namespace GalsaNia.Quatatia.Modules.Friends.Points
{
    public class FetchCollectedPointsCommand : AbstractCommand
    {
        private MongoId _inviteId;
        private int _amount;

        /// <summary>
        /// The amount is sent unchanged. CompleteAllFriendJobsRequestCommand passes the friend
        /// level plus the four age counts.
        /// </summary>
        public FetchCollectedPointsCommand(MongoId inviteId, int amount)
        {
            _inviteId = inviteId;
            _amount = amount;
        }


        protected override void ExecuteCommand()
        {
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
            get { return "fetchCollectedPoints"; }
        }
    }
}
