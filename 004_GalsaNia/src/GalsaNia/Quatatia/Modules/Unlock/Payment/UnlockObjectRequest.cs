/*
 * Payment request that unlocks a park object once paid. After the base execution, it clears the
 * unlockable's Locked flag, plays its effect, publishes ObjectUnlockedMessage and bumps the
 * "<type>_unlocked" statistic. Transfer data adds the object's instance id and type to the base
 * payment fields.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Unlock.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Unlock.Payment
{
    public class UnlockObjectRequest : BasePaymentRequest<UnlockObjectRequest>
    {
        private IUnlockable _unlock;
        private ParkObjectDataProvider _data;

        public UnlockObjectRequest(IBasePrice price, IUnlockable unlockable, ParkObjectDataProvider data) : base(price)
        {
            _unlock = unlockable;
            _data = data;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();

            _unlock.Locked = false;
            _unlock.PlayEffect();

            _messageBus.Publish(new ObjectUnlockedMessage(_data, this));

            // The key format must stay identical to UnlockObjectCondition.StatisticField, or
            // unlock conditions never advance.
            _statistics.IncrementStat(_data.GameEntityType + "_unlocked");
        }

        protected override void AddCommandToBatch()
        {
            base.AddCommandToBatch();
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);

            data.Add("instance_id", _data.Id);
            data.Add("type", _data.GameEntityType.ToString());
        }

        public override string CommandName { get { return "unlockObject"; } }
    }
}
