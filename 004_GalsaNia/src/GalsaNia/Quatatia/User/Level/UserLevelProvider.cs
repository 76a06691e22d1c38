/*
 * Owns the player's level state. Level templates arrive through the template request,
 * InitializeSelf builds the UserLevel from the user's stored level and XP, and once all services
 * are initialized it checks for a pending level-up and publishes XpChanged. GrantXp is the path
 * for new XP: optional collect effect, add XP, level-up check, XpChanged. A level-up hands off to
 * LevelUpCommand, which rewards the levels passed and updates this same UserLevel.
 */
using GalsaNia.Core.Application;
using GalsaNia.Quatatia.Modules.Templates;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.User.Commands;
using GalsaNia.Quatatia.User.DataTransfer;
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.User.Level
{
	public class UserLevelProvider : InitializableService, ITemplateRequester, IUserLevelProvider
	{
		private List<VOLevelTemplate> _levelTemplates;
		
		private IEnergyManager _energyManager;
		
		private IUserManager _userManager;

		private UserLevel _userLevel;
		
		public UserLevelProvider (IMessageBus messageBus, IEnergyManager energyManager, IUserManager userManager) : base (messageBus)
		{
			this._energyManager = energyManager;
			this._userManager = userManager;
		}
		
		#region implemented abstract members of Initializable
		
		public override int PriorityNum {
			get {
				return 2;
			}
		}
		
		#endregion
		
		#region ILevelProvider implemenation
		
		public ILevel Level {
			get {
				return this._userLevel;
			}
		}
		
		public void GrantXp (int xp, Vector3 worldPos, bool visualize = true)
		{
			if(visualize) {
				Vector2 fromUIPos = WorldGUIUtils.World2UIPosition(worldPos, "UI_Ingame");
				
				MoveSpriteVisualEffect fromToEffect = new CollectEffect(IconUtils.GetIcon("char_star"),
				                                                        fromUIPos, LevelBar.Instance.XP_DROP_LOCATION,  xp);
				
				this._bus.Publish(new EffectMessage(this, fromToEffect));
			}
			
			// XP accumulates as a running total that the shown level-up path does not reset;
			// levels come from comparing this total with each template's NeededXp.
			this._userLevel.Xp += xp;
			
			this.CheckLevelUp();
			
			_bus.Publish(new XpChanged(this, 0, 0, this.Level));
		}
		
		private void CheckLevelUp() {
			var newLevel = this.GetLevelTemplateByXp(this.Level.Xp);
			
			// Any difference from the current level calls LevelUp, while a null result, meaning XP
			// below every threshold, changes nothing.
			if(newLevel != null && _userLevel.Level != newLevel.Level) {
				this.LevelUp(_userLevel.CurrentLevelTemplate, newLevel);
			}
		}
		
		private void LevelUp (VOLevelTemplate oldLevel, VOLevelTemplate newLevel)
		{		
			var command = new LevelUpCommand(this._userManager.User, this._userLevel, oldLevel, newLevel, this._energyManager, this);
			command.Execute();
		}

		/// <summary>
		/// Returns the highest level whose NeededXp is at most xp, regardless of list order; with
		/// thresholds 0, 100 and 250 for levels 1 to 3, 180 XP gives level 2 and 250 gives level 3.
		/// </summary>
		public VOLevelTemplate GetLevelTemplateByXp(long xp) {
			VOLevelTemplate result = null;
			
			foreach (var levelTemplate in this._levelTemplates)
			{
				if(levelTemplate.NeededXp <= xp) {
					if(result == null || result.Level < levelTemplate.Level) {
						result = levelTemplate;
					}
				}
			}
			
			return result;
		}
		
		/// <summary>
		/// Linear search returning the first template with that level, or null when none matches,
		/// which UserLevel treats as the top level.
		/// </summary>
		public VOLevelTemplate GetLevelTemplateByLevel(int level) {
			foreach (var levelTemplate in this._levelTemplates)
			{
				if(levelTemplate.Level == level) {
					return levelTemplate;
				}
			}
			
			return null;
		}

		#endregion

		#region InitializableService implementation
		
		protected override void InitializeSelf ()
		{
			AddSubscribtionForCleanup (_bus.Subscribe<AllInitializedMessage> (OnAllInitialized));
			var userManager = ServiceLocator.Instance.GetService<IUserManager>();
			// Lookups iterate _levelTemplates, so OnGetLevelsResponse must have stored the
			// templates before this runs.
			this._userLevel = new UserLevel(GetLevelTemplateByLevel(userManager.User.CurrentLevel), userManager.User.CurrentXp, this);
			IsInitializedSelf = true;
		}

		private void OnAllInitialized (AllInitializedMessage obj)
		{
			CheckLevelUp();
			
			_bus.Publish(new XpChanged(this, 0, 0, this.Level));
		}
		
		protected override void DeInitializeSelf ()
		{
			
		}
		
		#endregion
		#region ITemplateRequester implementation
		
		public ITemplateRequest GetRequest ()
		{
			return new TemplateRequest<List<VOLevelTemplate>>(OnGetLevelsResponse, "user", "getLevels", DBCache.Table.Level);
		}
		
		private void OnGetLevelsResponse(List<VOLevelTemplate> result, bool cached)
		{
			this._levelTemplates = result;
		}
		
		#endregion
		
	}
}
