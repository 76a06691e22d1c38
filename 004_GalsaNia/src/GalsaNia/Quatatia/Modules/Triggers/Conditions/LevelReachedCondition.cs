/*
 * Tracks the player's level as condition progress: CalcProgress reads it from the level provider,
 * and each LevelUp message on the bus overwrites Progress with the new level. Init must run before
 * CalcProgress, since Init fetches the provider.
 */
using System;
using GalsaNia.Quatatia.Services;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.Modules.Triggers.Conditions
{
	public class LevelReachedCondition : VOCondition
	{
		private IUserLevelProvider _levelProvider;

		public LevelReachedCondition ()
		{
		}
		
		#region implemented abstract members of VOCondition
		
		protected override int CalcProgress ()
		{
			return this._levelProvider.Level.Level;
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
			// Example: a level-up from level 3 to 5 sets Progress to 5, not 4.
			this.Progress = msg.NewLevel.Level;
		}

		public override string GetTaskText ()
		{
			return Loca.Get("condition_level_reached_text");
		}
	}
}
