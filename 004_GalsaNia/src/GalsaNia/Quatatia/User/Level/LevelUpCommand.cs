/*
 * Applies a level change that UserLevelProvider detected. ExecuteCommand rewards each level
 * passed, one by one, then sets the new level on the shared UserLevel, recomputes user and advisor
 * combat stats and advisor max energy from it, shows the level-up popup, publishes LevelUp and
 * plays a sound. AddTransferData reports the level and the reward mails under the command name
 * levelUp and reads _mails, which only ExecuteCommand creates.
 */
using System;
using GalsaNia.Quatatia.Modules.Commands;
using System.Collections.Generic;
using GalsaNia.Quatatia.WebServices.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Mailbox;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.User.Scripts;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Helper;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Player;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Combat.Stats;

using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.User.Level
{
	public class LevelUpCommand : AbstractCommand
	{		
		private IUser _user;
		private VOLevelTemplate _oldLevel;
		private VOLevelTemplate _newLevel;
		private IEnergyManager _energyManager;
		private IUserLevelProvider _levelProvider;
		/// <summary>
		/// Ids and types of the mails created in this run, sent to the server under the key mails.
		/// </summary>
		private List<LevelUpMail> _mails;
		private UserLevel _userLevel;

		public LevelUpCommand (IUser user, UserLevel userLevel, VOLevelTemplate oldLevel, VOLevelTemplate newLevel, IEnergyManager energyManager,
		                       IUserLevelProvider levelProvider)
		{
			_user = user;
			_oldLevel = oldLevel;
			_newLevel = newLevel;
			_energyManager = energyManager;
			_levelProvider = levelProvider;
			_userLevel = userLevel;
		}

		public override string CommandName {
			get {
				return "levelUp";
			}
		}

		protected override void ExecuteCommand ()
		{

			_mails = new List<LevelUpMail>();

			// Starts one above the old level so the old level is not rewarded again; going from 3
			// to 5 rewards levels 4 and 5. Every level in the range needs a template, since
			// GetLevelTemplateByLevel returns null when none matches.
			for (int i = _oldLevel.Level + 1; i <= _newLevel.Level; i++) {
				var newLevelTemplate = _levelProvider.GetLevelTemplateByLevel(i);
				GrantLevelRewards(newLevelTemplate);

			}

			// Must come before the LevelUp message, which carries the provider's Level;
			// UserLevelProvider backs that with this same UserLevel, so subscribers read the new
			// level from it.
			_userLevel.SetCurrentLevel(this._newLevel);

			UpdateCombatStats(_user.CombatData.Stats);
			UpdateCombatStats(_user.Advisor.CombatData.Stats);

			// Advisor max energy is 80 plus 5 per level; at level 5 that is 105.
			_user.Advisor.CombatData.MaxEnergy = 80 + this._newLevel.Level * 5;

			_messageBus.Publish(new ShowPopupMessage(this, typeof(LevelUpNotification), new NotificationButton[0],
				new LevelUpNotificationData() { NewLevel = _userLevel }));

			_messageBus.Publish(new LevelUp(this, _levelProvider.Level));

			ServiceLocator.Instance.GetService<ISoundManager>().PlaySound("level_up", null);
		}

		private void UpdateCombatStats(IEnumerable<CombatStat> stats)
		{

			foreach (var stat in stats) {
				var statName = stat.Type.ToString().ToLower();
				// Each stat is recomputed from scratch, not incremented: start value plus level
				// times factor, both read from Const under keys built from the lower-cased stat
				// type. With start 10, factor 2 and level 5 the stat becomes 20.
				stat.Value = (int)Const.Get("combat_stat_" + statName + "_start_value") + this._newLevel.Level * (int)Const.Get ("combat_stat_" + statName + "_level_factor");
			}
		}

		private void GrantLevelRewards (VOLevelTemplate level)
		{
			// send mail with reward
			var levelUpMail = new VOMail(MailType.LEVEL_UP, "system");
			// The mail carries the level's products; currency and energy rewards are granted
			// directly below instead.
			levelUpMail.AttachedProducts = level.Products;
			
			ServiceLocator.Instance.GetService<IMailboxManager>().AddMail(levelUpMail);
			
			_mails.Add(new LevelUpMail() { MailId = (string) levelUpMail.Id, MailType = levelUpMail.Type });
			
			// balance reward
			var balanceProvider = ServiceLocator.Instance.GetService<IBalanceProvider>();
			balanceProvider.UpdateBalance(new BalanceChange(level.DefaultReward, level.PremiumReward));
			
			// energy reward
			_energyManager.AddMaxEnergy(level.EnergyReward, true);
			
			VisualizeRewardGain(level);
		}

		private void VisualizeRewardGain (VOLevelTemplate vo)
		{
			// Each positive reward gets its own collect effect flying from the player's cell on
			// screen to the matching HUD drop spot; rewards of zero or less show nothing.
			if (vo.DefaultReward > 0)
			{
				Vector2 fromUIPos = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
				MoveSpriteVisualEffect fromToEffect = new CollectEffect(IconUtils.GetIcon(Icons.GetIconForCurrency(Currency.Default)),
				                                                        fromUIPos, BalanceWidget.Instance.GetDropLocationForCurrency(Currency.Default),  vo.DefaultReward);
				_messageBus.Publish(new EffectMessage(this, fromToEffect));
			}

			if (vo.PremiumReward > 0)
			{
				Vector2 fromUIPos = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
				MoveSpriteVisualEffect fromToEffect = new CollectEffect(IconUtils.GetIcon(Icons.GetIconForCurrency(Currency.Premium)),
				                                                        fromUIPos, BalanceWidget.Instance.GetDropLocationForCurrency(Currency.Premium),  vo.PremiumReward);
				_messageBus.Publish(new EffectMessage(this, fromToEffect));
			}


			if (vo.EnergyReward > 0)
			{
				Vector2 fromUIPos = WorldGUIUtils.World2UIPosition(PlayerModule.Instance.Owner.Spatial.Cell.ToWorldPos(), "UI_Ingame");
				MoveSpriteVisualEffect fromToEffect = new CollectEffect(IconUtils.GetIcon("blue_bolt_small"),
				                                                        fromUIPos, EnergyBar.Instance.ENERGY_DROP_LOCATION, vo.EnergyReward);
				_messageBus.Publish(new EffectMessage(this, fromToEffect));
			}
		}
		

		protected override void AddTransferData(System.Collections.Generic.Dictionary<string, object> data)
		{
			data.Add("level", _levelProvider.Level.Level);
			data.Add("mails", _mails);
		}
	}
}
