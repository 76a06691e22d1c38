/*
 * Payment request named completeAllFriendJobs. Its quantity is the number of accepted friends whom
 * the user has not yet helped, per Relation.HelpedFriend. When ActionDone runs, it applies the
 * same filter again and runs one FetchCollectedPointsCommand per matching friend. It then
 * publishes FriendRemovedMessage so that friend views can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Modules.Commands;
using GalsaNia.Quatatia.Modules.Friends.Payment;
using GalsaNia.Quatatia.Modules.Friends.Points;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Payment
{
    public class CompleteAllFriendJobsRequestCommand : BasePaymentRequest<CompleteAllFriendJobsRequestCommand>
    {

        public const string BUY_OPTION = "complete_all_friend_jobs";
        private List<IFriend> _friends;
        /// <summary>
        /// The quantity is counted once, here. Example: five friends, three of them Accepted and
        /// one of those already helped, gives a quantity of 2.
        /// </summary>
        public CompleteAllFriendJobsRequestCommand(List<IFriend> friends, IBasePrice price) : base(price, (uint) friends.Where(each => each.State == FriendState.Accepted && !each.Relation.HelpedFriend(each.Id)).Count())
        {
            this._friends = friends;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
        }


        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
        }

        public override string CommandName
        {
            get { return "completeAllFriendJobs"; }
        }


        public override void ActionDone(ExecutionBatchResult result)
        {
            base.ActionDone(result);

            // This is the constructor's filter, evaluated again against the friends' state at the
            // time ActionDone runs.
            foreach(IFriend friend in _friends.Where(each => each.State == FriendState.Accepted && !each.Relation.HelpedFriend(each.Id)))
            {
                // The amount is the friend level plus all four age counts. Example: level 3 with 2
                // children, 1 teen, 0 adults and 4 old gives 3 + 7 = 10.
                var xpGain = friend.FriendLevel + (friend.ChildCount + friend.TeenCount + friend.AdultCount + friend.OldCount);
                var cmd = new FetchCollectedPointsCommand(friend.Relation.Id, xpGain);
                cmd.Execute();
            }

            _messageBus.Publish(new Messages.FriendRemovedMessage(this));
        }
    }
}
