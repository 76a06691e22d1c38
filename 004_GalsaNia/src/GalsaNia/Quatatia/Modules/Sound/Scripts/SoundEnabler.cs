using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Settings.Messages;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
	/// <summary>
	/// Silences the music and the sound effects that the settings switch off; nothing unsubscribes it.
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
            var settings = ServiceLocator.Instance.GetService<ISettingsManager>();
            ServiceLocator.Instance.GetService<IMusicManager>().MusicVolume = message.Settings.MusicEnabled ? settings.MusicVolume : -80f;
            ServiceLocator.Instance.GetService<ISoundManager>().SFXVolume = message.Settings.SoundEnabled ? settings.SFXVolume : -80f;
        }
	}
}
