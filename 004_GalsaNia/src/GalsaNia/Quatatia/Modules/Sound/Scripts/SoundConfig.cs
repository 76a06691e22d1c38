using UnityEngine;
using UnityEngine.Audio;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Settings;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    /// <summary>
    /// Sends initial required parameters to Sound Subsystem.
    /// </summary>
    public class SoundConfig : MonoBehaviour 
    {
        #region public fields

        /// <summary>
        /// All sources basic sound sources that are played via SFXs.
        /// </summary>
        public SimpleAudioSource[] DefaultAudioSources;

        /// <summary>
        /// Loop music audio source.
        /// </summary>
        public FadingAudioSource MusicAudioSource;

        /// <summary>
        /// Ambient audio source. Looped.
        /// </summary>
        public SimpleAudioSource AmbientLoopAudioSource;

        /// <summary>
        /// Audio mixer reference containing volume exposed parameters.
        /// </summary>
        public AudioMixer MasterMixer;

        #endregion

        #region private fields

        private ISoundManager _soundManager; 
        private IMusicManager _musicManager;
        private ISettingsManager _settingsManager;

        #endregion

        #region MonoBehaviour

        /// <summary>
        /// Sources and mixers are registered in Awake so the managers have them before any Start
        /// runs.
        /// </summary>
        private void Awake()
        {
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
            _musicManager = ServiceLocator.Instance.GetService<IMusicManager>();
            _settingsManager = ServiceLocator.Instance.GetService<ISettingsManager>();

            foreach (var source in DefaultAudioSources)
            {
                _soundManager.RegisterDefaultAudioSource(source);
            }

            // This source is the one that SetSoundLoop plays through and fades.
            _musicManager.SetDefaultMusicSource(MusicAudioSource);

            _soundManager.SetMasterMixer(MasterMixer);
            // Both managers must get the mixer; without it MusicVolume only logs an error.
            _musicManager.SetMasterMixer(MasterMixer);
        }

        void Start()
        {
            // Volumes are applied in Start, after the mixer has been set in Awake.
            _soundManager.SFXVolume = _settingsManager.SFXVolume;
            _musicManager.MusicVolume = _settingsManager.MusicVolume;
        }
        #endregion
	}
}
