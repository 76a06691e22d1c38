/*
 * Payment request named extendMaxFriendSlots with a fixed quantity of 1. When executed, it raises
 * MaxFriendSlots on the shared IUserFriendsInfo by one.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Friends.Payment;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Friends.Payment
{
    public class ExtendMaxFriendSlotsCommand : BasePaymentRequest<ExtendMaxFriendSlotsCommand>
    {
        public const string BUY_OPTION = "extend_max_friends";
        private IUserFriendsInfo _friendInfo;

        public ExtendMaxFriendSlotsCommand(IUserFriendsInfo friendInfo, IBasePrice price) : base(price, 1)
        {
            this._friendInfo = friendInfo;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            // The increment is applied on the client after the base execution, one slot for each
            // ExecuteCommand call, so running the command twice adds two slots.
            _friendInfo.MaxFriendSlots++;
       }
       

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
        }

        public override string CommandName
        {
            get { return "extendMaxFriendSlots"; }
        }
    }
}
