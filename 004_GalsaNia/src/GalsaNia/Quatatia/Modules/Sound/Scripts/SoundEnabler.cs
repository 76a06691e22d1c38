using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Settings.Messages;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
	/// <summary>
	/// Subscribes to settings changes; the handler does nothing yet, and nothing unsubscribes it.
	/// </summary>
	public class SoundEnabler : MonoBehaviour
	{
        // Use this for initialization
        private void Awake()
        {
            var bus = ServiceLocator.Instance.GetService<IMessageBus>();
            bus.Subscribe<SettingsChangedMessage>(OnSettingsChanged);
        }

        private void OnSettingsChanged(SettingsChangedMessage message)
        {
        }
	}
}
