/*
 * Task contract combining ids, conditions, state, flags, accept and redeem info and a challenge
 * expiry time. State has no setter, so callers change it through ChangeState; Activate, MayFulfill
 * and HasProvider take no arguments.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public interface ITask
    {
        MongoId Id { get; }

        MongoId TaskTemplateId { get; }

		/// <summary>
		/// Maps ProviderId to the JSON key provider_id for Newtonsoft.Json.
		/// </summary>
		[JsonProperty("provider_id")]
        MongoId ProviderId { get; }

        IEnumerable<ICondition> Conditions { get; }
        TaskState State { get; }
        IEnumerable<TaskFlag> Flags { get; }

        VOAcceptTaskInfo AcceptInfo { get; }
        VORedeemTaskInfo RedeemInfo { get; }

        TaskType TaskType { get; }

        EpochTime ChallengeExpirationTime { get; }
        void ChangeState(TaskState newState);
        void Activate();

        bool MayFulfill();

        string Name { get; }
        string Description { get; }

        bool HasProvider();
    }
}
