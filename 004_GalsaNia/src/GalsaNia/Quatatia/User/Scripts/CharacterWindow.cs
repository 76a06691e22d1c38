/*
 * Character screen showing the user's name, energy bar, level and XP progress, plus the combatant
 * view when one is assigned. Init resolves four services from the locator and fills every widget
 * once. After that, only the energy bar updates, through an EnergyChangedMessage subscription.
 * RefillEnergy asks the energy manager for a refill. ShowAchievements publishes a Navigate that
 * opens the achievements window as an overlay.
 */
using System;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Achievements.Scripts;
using GalsaNia.Quatatia.Modules.Combat;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.Level;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.User.Scripts
{
	public class CharacterWindow : BaseWindow
	{
		public Text Title;

		public ProgressBar LifeProgressBar;

		public Text XPTitle;
		public ProgressBar XPProgressBar;

		public CombatantViewModel CombatantView;

		private IUserManager          _userManager;
		private IEnergyManager        _energyManager;
		private IUserLevelProvider    _levelProvider;
		private IGameConstants        _gameConstants;

		protected override void Init()
		{
			base.Init();

			// base.Init runs first, and the services are resolved before any line below reads
			// them.
			_userManager = _serviceLocator.GetService<IUserManager>();
			_energyManager = _serviceLocator.GetService<IEnergyManager>();
			_levelProvider = _serviceLocator.GetService<IUserLevelProvider>();
			_gameConstants = _serviceLocator.GetService<IGameConstants>();

			Title.text = _userManager.User.Username;
			RefreshEnergy();

			XPTitle.text = Loca.Get( "level_name" ) + " " + _levelProvider.Level.Level;
			// The bar shows progress within the current level. With Xp 1500, CurrentLevelXp 1000
			// and NextLevelXp 2000, it reads 500 of 1000.
			XPProgressBar.CurrentAmount = _levelProvider.Level.Xp - _levelProvider.Level.CurrentLevelXp;

			// At max level there is no next threshold, so the fill text is cleared and MaxAmount
			// is set equal to CurrentAmount, which draws a full bar.
			if(_levelProvider.Level.MaxLevelReached)
				XPProgressBar.FillText.text = string.Empty;

			if(_levelProvider.Level.MaxLevelReached)
				XPProgressBar.MaxAmount = XPProgressBar.CurrentAmount;
			else
				XPProgressBar.MaxAmount = _levelProvider.Level.NextLevelXp - _levelProvider.Level.CurrentLevelXp;

			// CombatantView is optional. When it is present, it is activated and given the user's
			// combat data.
			if ( CombatantView != null )
			{
				CombatantView.gameObject.SetActive( true );
				CombatantView.SetData( _userManager.User.CombatData, true );
			}

			AddSubscribtionForCleanup( _bus.Subscribe<EnergyChangedMessage>( OnEnergyChanged ) );
		}

		public void RefreshEnergy()
		{
			LifeProgressBar.MaxAmount = _energyManager.EnergyData.MaxEnergy;
			LifeProgressBar.CurrentAmount = _energyManager.EnergyData.CurrentEnergy;
			// The label floors the current amount but not the maximum, so 12.7 of 20 shows
			// "12/20".
			LifeProgressBar.FillText.text = Math.Floor( LifeProgressBar.CurrentAmount ) + "/" + LifeProgressBar.MaxAmount;
		}

		public void RefillEnergy()
		{
			_energyManager.RequestRefillEnergy();
		}

		private void OnEnergyChanged( EnergyChangedMessage msg )
		{
			RefreshEnergy();
		}

		public void ShowAchievements()
		{
			// Takes the bus from the global ServiceLocator instance rather than from this window's
			// _bus.
			Core.Service.ServiceLocator.Instance.GetService<IMessageBus>().Publish( 
                new Navigate( this, typeof( AchievementWindow ), NavigateAction.Show, WindowMode.ShowOverlay, null, true, true, true ) );
		}
	}
}
