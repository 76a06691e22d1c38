/*
 * Completes when a level-up lands on a configured level series. OnLevelUp sets Progress to 1 only
 * for levels at or above StartLevel, within MaxLevel and on the RepeatSteps grid. CalcProgress
 * always reports 0, and nothing here lowers Progress again after a match.
 */
using System;
using GalsaNia.Quatatia.Services;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using Newtonsoft.Json;
using System.ComponentModel;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class RepeatingLevelReachedCondition : VOCondition
	{
		private IUserLevelProvider _levelProvider;
		
		public RepeatingLevelReachedCondition ()
		{
		}

		[JsonProperty("calc_start_count")]
		[Browsable(false)]
		public override bool CalcStartCount {
			get;
			set;
		}

		[JsonProperty("start_level")]
		public int StartLevel {
			get;
			set;
		}

		[JsonProperty("level_repeat_steps")]
		public int RepeatSteps {
			get;
			set;
		}

		[JsonProperty("max_level")]
		public int MaxLevel {
			get;
			set;
		}
		
		#region implemented abstract members of VOCondition
		
		protected override int CalcProgress ()
		{
			return 0;
		}
		
		protected override void DeInit ()
		{
			
		}
		
		protected override void Init ()
		{
			this._levelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
			Subscribe(_bus.Subscribe<LevelUp>(OnLevelUp));
		}
		
		#endregion
		
		private void OnLevelUp(LevelUp msg)
		{
			if(msg.NewLevel.Level >= StartLevel) 
			{
				// A MaxLevel of zero or less means no upper bound; with start 5, step 3 and max
				// 10, level 11 is rejected even though it is on the grid.
				if(this.MaxLevel <= 0 || msg.NewLevel.Level <= this.MaxLevel)
				{
					// RepeatSteps of 0 matches StartLevel only. Example: start 5, step 3
					// matches 5, 8, 11.
					if(RepeatSteps == 0 ? msg.NewLevel.Level == StartLevel : (msg.NewLevel.Level - StartLevel)  % RepeatSteps == 0)
					{
						Progress = 1;
					}
				}
			}
		}
		
		public override string GetTaskText ()
		{
			return Loca.Get("condition_repeats_x_level_text");
		}
	}
}
