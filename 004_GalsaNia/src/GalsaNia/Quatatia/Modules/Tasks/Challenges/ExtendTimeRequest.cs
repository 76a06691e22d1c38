/*
 * A payment request that, once executed, extends a challenge task's expiration time by
 * EXTEND_SECONDS. It adds the task id to the base payment data it sends.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Tasks.Challenges
{
    public class ExtendTimeRequest : BasePaymentRequest<ExtendTimeRequest>
    {
        /// <summary>
        /// 28800 seconds is 8 hours (8 × 3600).
        /// </summary>
        public const int EXTEND_SECONDS = 28800;

        private ITask _challenge;

        public ExtendTimeRequest(IBasePrice price, ITask challenge) : base(price, 1)
        {
            _challenge = challenge;
        }

        protected override void ExecuteCommand()
        {
            base.ExecuteCommand();
            // The extension is applied after the base payment step in ExecuteCommand has run.
            _challenge.ChallengeExpirationTime.Add(EXTEND_SECONDS);
        }

        protected override void AddTransferData(Dictionary<string, object> data)
        {
            base.AddTransferData(data);
            data.Add("task_instance_id", _challenge.Id);
        }

        public override string CommandName
        {
            get { return "buyChallengeTime"; }
        }
    }
}
