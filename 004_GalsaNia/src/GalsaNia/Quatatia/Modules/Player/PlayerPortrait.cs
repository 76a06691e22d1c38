/*
 * Shows the female or the male portrait image to match the player's gender each time a park
 * message arrives. A click opens the character window with its inventory.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Scripts;
using UnityEngine;
using UnityEngine.UI; 

namespace GalsaNia.Quatatia.Modules.Player {
	public class PlayerPortrait : MonoBehaviour {
		public Image Female;
		public Image Male;

		private void Awake() {
			ServiceLocator.Instance.GetService<IMessageBus>().Subscribe<ParkMessage>(OnParkReceived);
		}

		private void OnParkReceived(ParkMessage msg) {
			// Parks other than the player's own leave the portrait unchanged.
			if (ServiceLocator.Instance.GetService<IInstanceManager>().Current.IsOwn) {
				var value = msg.Park.Player.Gender == Gender.Male;
				Female.gameObject.SetActive(!value);
				Male.gameObject.SetActive(value);
			}
		}

		public void OnClick() {
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new Navigate(this, typeof(CharacterWindow), NavigateAction.Show, WindowMode.ShowInventory));
		}
	}
}
