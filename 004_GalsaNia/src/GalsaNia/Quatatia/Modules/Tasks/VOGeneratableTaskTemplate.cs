/*
 * Json.NET-mapped task template keyed by a MongoId _id. It holds the template's provider id, a
 * priority, the conditions for picking it, the dialogue for accepting it, the actions and dialogue
 * for redeeming it, and condition templates for generating the task's conditions. Each
 * JsonProperty attribute gives the snake_case field name that is read.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Actions.Generation;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions.Generation;
using Newtonsoft.Json;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Tasks
{
    public class VOGeneratableTaskTemplate
    {
        [JsonProperty("_id")]
        public MongoId Id { get; set; }

        [JsonProperty("provider_id")]
        public string ProviderId { get; set; }

        [JsonProperty("priority")]
        public int Priority { get; set; }

        [JsonProperty("pick_conditions")]
        public List<VOCondition> PickConditions { get; set; }

        [JsonProperty("accept_info")]
        public VOAcceptGeneratedTaskInfo AcceptInfo { get; set; }

        [JsonProperty("redeem_info")]
        public VORedeemGeneratedTaskInfo RedeemInfo { get; set; }

        [JsonProperty("generated_conditions")]
        public List<VOGeneratableCondition> GeneratableConditions { get; set; }
    }

    /// <summary>
    /// Holds only a dialogue id; unlike VORedeemGeneratedTaskInfo it has no actions.
    /// </summary>
    public class VOAcceptGeneratedTaskInfo
    {
        [JsonProperty("dialogue_id")]
        public MongoId DialogueId { get; set; }
    }

    public class VORedeemGeneratedTaskInfo
    {
        /// <summary>
        /// Generatable action templates rather than ready actions, kept in the JSON array's order.
        /// </summary>
        [JsonProperty("actions")]
        public VOGeneratableAction[] Actions { get; set; }

        [JsonProperty("dialogue_id")]
        public MongoId DialogueId { get; set; }
    }
}
