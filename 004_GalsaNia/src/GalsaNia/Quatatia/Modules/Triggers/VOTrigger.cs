using GalsaNia.Quatatia.Modules.Mongo;
using GalsaNia.Quatatia.Modules.Triggers.Actions;
using GalsaNia.Quatatia.Modules.Triggers.Conditions;
using static GalsaNia.Core.WebServices.RemoteServices;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers
{
	/// <summary>
	/// Trigger/quest, starts, when all conditions are met.
	/// </summary>
    public class VOTrigger : ConditionValidator
    {
		/// <summary>
		/// Raised every time all conditions hold, including after a repeating reset.
		/// </summary>
		public event TriggerConditionsFulfilled OnFullfilled;
		
        public VOTrigger()
        {
        }

		/// <summary>
		/// mongo identifier
		/// </summary>
		/// <value>The identifier.</value>
        [JsonProperty("_id")]
        public MongoId Id
        {
            get;
            set;
        }

		/// <summary>
		/// list of actions that are executed, if all conditions are met
		/// </summary>
		/// <value>The actions.</value>
		public VOAction[] actions {
			get;
			set;
		}

		/// <summary>
		/// All condition needs to be met, to execute the actions
		/// </summary>
		/// <value>The conditions.</value>
        [JsonProperty("conditions")]
        public VOCondition[] Conditions
        {
            get;
            set;
        }

		/// <summary>
		/// If true, every time all conditions are matched, the actions are executed. else, the actions are executed exactly once.
		/// </summary>
		/// <value><c>true</c> if repeating; otherwise, <c>false</c>.</value>
		public bool repeating {
			get;
			set;
		}

		/// <summary>
		/// If blocked, this trigger cant be executed
		/// </summary>
		/// <value><c>true</c> if blocked; otherwise, <c>false</c>.</value>
		public bool Blocked{
			get;set;
		}

        protected override ICondition[] GetConditions()
        {
            // A null array makes the validator loops throw.
            return Conditions;
        }

        protected override void OnAllConditionsFulfilled()
        {
			if(OnFullfilled != null)
				OnFullfilled(this);
        }

        public override string ToString()
        {
            return Converter.SerializeObject(this);
        }

	}
}
