/*
 * HUD energy bar that redraws on each EnergyChangedMessage and plays a no-energy animation on each
 * EntityHitWithoutEnergyMessage.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Energy;
using GalsaNia.Quatatia.Modules.Items.Products;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.User.Scripts
{
    public class EnergyBar : MonoBehaviour
    {
        public ProgressBar EnergyOverlayBar;
        public Transform EnergyIcon;
		public Animation NoEnergyEffect;

        /// <summary>
        /// Set in Awake, so it holds the last EnergyBar to wake; AddEnergyAction reads its drop
        /// location.
        /// </summary>
        public static EnergyBar Instance;

        /// <summary>
        /// Read from the icon's current world position on each access.
        /// </summary>
        public Vector3 ENERGY_DROP_LOCATION => EnergyIcon.position;

        private void Awake()
        {
            Instance = this;

            var messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
            messageBus.Subscribe<EnergyChangedMessage>(OnEnergyChanged);
            messageBus.Subscribe<EntityHitWithoutEnergyMessage>(OnEntityHit);
        }

		private void OnEntityHit(EntityHitWithoutEnergyMessage msg)
		{
			if (NoEnergyEffect != null)
			{
				NoEnergyEffect.Play();
			}
		}
     

        public void UpdateEnergy(IEnergy energy)
        {
            // Without an assigned overlay bar the update is skipped.
            if (EnergyOverlayBar != null)
            {
                EnergyOverlayBar.MaxAmount = energy.MaxEnergy;
                EnergyOverlayBar.CurrentAmount = energy.CurrentEnergy;
            }
        }

		private void OnEnergyChanged(EnergyChangedMessage message)
		{
			UpdateEnergy(message.NewEnergy);
        }
    }
}
