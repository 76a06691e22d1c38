/*
 * HUD level indicator that keeps a progress bar and the level number in step with the player's XP.
 * Awake stores this component in the static Instance and subscribes to XpChanged and LevelUp. Both
 * handlers pass their ILevel to UpdateLevel, which can also be called directly.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User.Level;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.User.Scripts
{
	public class LevelBar : MonoBehaviour
	{
		public Vector3 XP_DROP_LOCATION { get { return XpIcon.position; } }

		public ProgressBar LevelOverlayBar;

		public Transform XpIcon;

		public Text LevelText;

		public static LevelBar Instance;

		private void Awake()
		{
			Instance = this;

			var bus = Core.Service.ServiceLocator.Instance.GetService<IMessageBus>();
			bus.Subscribe<XpChanged>( OnXpChanged );
			bus.Subscribe<LevelUp>( OnLevelUp );
		}

		/// <summary>
		/// Uses the same within-level math as the character window, and at max level the bar is set
		/// full. Either widget may be unassigned and is then skipped.
		/// </summary>
		public void UpdateLevel( ILevel level )
		{
			if ( LevelOverlayBar != null )
			{
				LevelOverlayBar.CurrentAmount = level.Xp - level.CurrentLevelXp;
				if( level.MaxLevelReached )
					LevelOverlayBar.MaxAmount = LevelOverlayBar.CurrentAmount;
				else
					LevelOverlayBar.MaxAmount = level.NextLevelXp - level.CurrentLevelXp;
			}

			if ( LevelText != null )
			{
				LevelText.text = level.Level + string.Empty;
			}
		}

		private void OnXpChanged( XpChanged message )
		{
			UpdateLevel( message.LevelInfo );
		}

		private void OnLevelUp( LevelUp message )
		{
			UpdateLevel( message.NewLevel );
		}
	}
}
