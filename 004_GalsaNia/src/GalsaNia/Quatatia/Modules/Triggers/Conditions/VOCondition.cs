using System;
using System.ComponentModel;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	/// <summary>
	/// Base of all conditions: tracks progress against Target plus StartCount and raises
	/// OnFullfilled on the change to fulfilled.
	/// </summary>
	[JsonConverter(typeof(IConditionConverter))]
    public abstract class VOCondition : ICondition
    {
        protected IMessageBus _bus;
		[JsonProperty("target")]
		public int Target{ get;set; }

		/// <summary>
		/// Important for conditions that have a progress which should stay even after this condition (and therefore this task) is ended. E.g. deliver 5 products to the king. Do 5 deliveries after this task is generated. Those deliveries will count towards the task even after it is completed.
		/// </summary>
		/// <value><c>true</c> if calc start count; otherwise, <c>false</c>.</value>
		[JsonProperty("calc_start_count")]
		public virtual bool CalcStartCount{ get;set; }

		/// <summary>
		/// This initial value is subtracted of the current progress value of this condition e.g.:10 possible products as target, current progress is 100, init value is 50 => 50 products of the user are considered towards the task. After completion, the init value is regenerated according to CalcStartCount boolean.
		/// </summary>
		[Browsable(false)]
		[JsonProperty("start_count")]
		public int StartCount = -1;
		
		[JsonProperty("not_condition")]
		public bool NotCondition{ get;set; }
		
		private List<MessageSubscriptionToken> _tokens = new List<MessageSubscriptionToken> ();
		private int _progress;
		[JsonProperty("type")]
		[Browsable(false)]
		public string Type{
			get{ return GetType().Name; }
			set{}
		}

		
		public event ConditionFulfilled OnFullfilled;
		public event ConditionProgressChange OnProgressChanged;

		protected abstract int CalcProgress ();

		[JsonIgnore]
		[Browsable(false)]
		public bool Fulfilled {
			get;
			private set;
		}

		[JsonIgnore]
		[Browsable(false)]
		public virtual int Progress {
			get { return _progress; }
			set { 
				// The change event fires only when the value changes while either the old or new
				// value is below the goal, so changes above the goal stay silent.
				bool switchValue = value != _progress && ( _progress < Target + StartCount || value < Target + StartCount );
				_progress = value; 
				if(switchValue && OnProgressChanged != null)
					OnProgressChanged(this);
				// Evaluation runs on every set, even when the value is unchanged.
				Evaluate();
			}
		}

		[Browsable(false)]
		public virtual string GetProgressText ()
		{
			return GetTaskText () + " " + GetProgressNumberText ();
		}

		[Browsable(false)]
		public virtual string GetTaskText ()
		{
			return "";
		}

		protected string GetProgressNumberText ()
		{
			return Loca.Get (
	            "simple_progress_text",
				"current", Math.Min( Math.Max(0, Progress - Math.Max(StartCount,0) ), Target).ToString(),
	            "target", Target.ToString ()
	        );
		}

		private bool Evaluate ()
		{
			// A zero target is raised to 1, so a condition is never met with no progress.
			if(Target == 0)
				Target = 1;
			
			bool fullfilled = this._progress >= Target + StartCount;

			// NotCondition flips the result: such a condition holds while the goal is not reached.
			if (fullfilled != NotCondition) {
				// The event fires only on the change from open to fulfilled, not on every matching
				// update.
				if (!this.Fulfilled) {
					this.Fulfilled = true;
					if (OnFullfilled != null)
						OnFullfilled (this);
				}
				return true;
			} else {
				this.Fulfilled = false;
			}

			return false;
		}

		public void Register()
		{
			_bus = ServiceLocator.Instance.GetService<IMessageBus> ();
			
			// Init runs first so subscriptions and services exist before CalcProgress is used for
			// the start count and progress.
			Init ();
			if(CalcStartCount){
				// Kept as -1 until first registered, so a stored start count survives later
				// registrations.
				if(StartCount == -1)
					InitStartCount();
			} else {
				// Without CalcStartCount all past progress counts toward the target.
				StartCount = 0;
			}
			RefreshProgress();
		}

		protected void RefreshProgress ()
		{
			//calc progress could be anything
			Progress = CalcProgress ();
		}

		protected virtual void DeInit ()
		{}

		protected abstract void Init ();

		protected virtual void InitStartCount()
		{
			StartCount = CalcProgress();
		}

		public void DeRegister ()
		{
			DeInit ();
			// Disposes every bus subscription taken with Subscribe; a later Register subscribes
			// again.
			_tokens.ForEach (action => {
				action.Dispose ();
			} );
			_tokens.Clear ();
		}

        /**
         * Normally used for unsbscribing from ingame events after progress is fulfilled!
         * */ 
        public virtual void CleanUp(){}

		protected void Subscribe (MessageSubscriptionToken token)
		{
			_tokens.Add (token);
		}

		public Dictionary<string, object> GetParams ()
		{
			Dictionary<string, object> backendParams = new Dictionary<string,object> ();
			AddParams(backendParams);
			return backendParams;
		}
		
		protected virtual void AddParams(Dictionary<string,object> backendParams)
		{}

		public override string ToString ()
		{
			return Type+":Progress:"+Progress+"/"+Target + (Fulfilled? " fulfilled": " open");
		}
    }
	
	class IConditionConverter : JsonCreationConverter<ICondition> {
		protected override ICondition Create (Type objectType, JObject jObject)
		{
			// The "type" field must name a class in the conditions namespace, otherwise loading
			// throws.
			Type type = Type.GetType ("GalsaNia.Quatatia.Modules.Triggers.Conditions." + jObject ["type"].ToString ());
			if (type == null)
				throw new NotImplementedException ("GalsaNia.Quatatia.Modules.Triggers.Conditions." + jObject ["type"].ToString () + " is not implemented");
			
			ICondition condition = (ICondition)Activator.CreateInstance (type);

			return condition;
		}
	}
}
