/*
 * Picks and fades the background music. It listens on the bus for shadow changes and
 * loading-screen visibility. While a loading screen shows, shadow changes are only recorded; once
 * it hides, ToggleShadowMusic picks one of three named loops and passes it to SetSoundLoop, which
 * plays it on the shared fading source. Volume lives in the mixer's exposed MusicVolume parameter,
 * and FadeVolume drives it through the coroutine starter, one fade at a time.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Util;
using GalsaNia.Quatatia.Modules.Extension.Messages;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using UnityEngine;
using UnityEngine.Audio;
using GalsaNia.Core.Utils;
using GalsaNia.Core.Application;

namespace GalsaNia.Quatatia.Modules.Sound
{
    using GalsaNia.Core.Service;
    using GalsaNia.Quatatia.Modules.Settings;
    using GalsaNia.Quatatia.Modules.Windows;
    using GalsaNia.Quatatia.Park;
    using System;
    using System.Collections;

    public class MusicManager : InitializableService, IMusicManager
    {
        private FadingAudioSource _loopSource;
        private IEnumerator _currentFade; 
        private ICoroutineStarter _coroutineStarter;
        private ISoundManager _soundManager;
        private ISettingsManager _settingsManager;
        private IInstanceManager _instanceManager;

        /// <summary>
        /// Refreshed from the settings on every FadeVolume call; it is -1 only before the first
        /// call.
        /// </summary>
        private float _loopDefaultVolume = -1f;
        private AudioMixer _mixer;
        private bool _playerInShadow;
        /// <summary>
        /// Starts true, so shadow messages that arrive before the first LoadingScreenHiddenMessage
        /// do not change the music.
        /// </summary>
        private bool _loadingScreenVisible = true;

        public MusicManager(IMessageBus bus, ISoundManager soundManager, ICoroutineStarter starter) : base(bus)
        {
            _soundManager = soundManager;
            _coroutineStarter = starter;
        }

        protected override void InitializeSelf()
        {
            AddSubscribtionForCleanup(_bus.Subscribe<PlayerInShadowChangedMessage>(OnPlayerInShadowChanged));
            AddSubscribtionForCleanup(_bus.Subscribe<ShowLoadingScreenMessage>(OnShowLoadingScreen));
            AddSubscribtionForCleanup(_bus.Subscribe<LoadingScreenHiddenMessage>(OnLoadingScreenHidden));
            // Looked up here rather than injected, so FadeVolume and ToggleShadowMusic need
            // initialization to have run first.
            _settingsManager = ServiceLocator.Instance.GetService<ISettingsManager>();
            _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            IsInitializedSelf = true;
        }

        protected override void DeInitializeSelf()
        {
        }

        private void OnShowLoadingScreen(ShowLoadingScreenMessage obj)
        {
            _loadingScreenVisible = true;
        }

        private void OnLoadingScreenHidden(LoadingScreenHiddenMessage obj)
        {
            _loadingScreenVisible = false;
            ToggleShadowMusic();
        }

        private void OnPlayerInShadowChanged(PlayerInShadowChangedMessage msg)
        {
            _playerInShadow = msg.InShadow;
            if (!_loadingScreenVisible)
            {
                ToggleShadowMusic();
            }
        }

        private void ToggleShadowMusic()
        {
            if (_playerInShadow)
            {
                SetSoundLoop("evil", 2f);
            }
            else
            {
                // The current instance's IsDaily flag decides between the two loops used outside
                // shadow.
                if (_instanceManager.Current.IsDaily)
                {
                    SetSoundLoop("Stereo Out_Wonderland_adventure1_st_loop", 2f);
                }
                else
                {
                    SetSoundLoop("dorf", 2f);
                }
            }
            
        }

        #region IMusicManager implementation

        public void SetDefaultMusicSource(FadingAudioSource source)
        {
            _loopSource = source;
        }

        public void SetMasterMixer(AudioMixer mixer)
        {
            _mixer = mixer;
        }

        public void FadeVolume(bool fadeIn, float fadeSeconds = 1.5f)
        {
            _loopDefaultVolume = _settingsManager.MusicVolume;
            // Stopping the previous fade first keeps two coroutines from writing MusicVolume at
            // once.
            if (_currentFade != null)
            {
                _coroutineStarter.StopCoroutine(_currentFade);
            }

            if (fadeIn)
            {
                _currentFade = UpdateFade(_loopDefaultVolume, fadeSeconds);
            }
            else
            {
                // Fading out drops by a third of the distance to -80: from -20 the target is -20 -
                // 60/3 = -40, and from 0 it is about -26.7.
                _currentFade = UpdateFade(_loopDefaultVolume - (80f - Math.Abs(_loopDefaultVolume))/3f, fadeSeconds);
            }
            
            _coroutineStarter.StartCoroutine(_currentFade);
        }

        private IEnumerator UpdateFade(float fadeTo, float seconds)
        {
            // At 1.5 seconds and a target rate of 60 this is 90 frames. With zero or fewer frames
            // the loop is skipped and the last line jumps straight to the target.
            int frames = Mathf.FloorToInt(seconds * Application.targetFrameRate);
            // The step divides by the frame count, so the loop reaches the target over the
            // whole duration.
            float volumeFadePerFrame = (fadeTo - MusicVolume)/frames;
            for (int i = 0; i < frames; ++i)
            {
                MusicVolume += volumeFadePerFrame;
                yield return new WaitForEndOfFrame();
            }
            // Snaps to the exact target, removing any rounding left by the per-frame steps.
            MusicVolume = fadeTo;
        }

        public string SetSoundLoop(string name, float fadeSpeed = 0.5f)
        {
            // Returns the name of the clip that was set before the switch, or null when there was
            // none.
            var oldName = _loopSource.Clip != null ? _loopSource.Clip.name : null;
            // The speed is set before PlaySound so that the crossfade started by the switch uses
            // it.
            _loopSource.FadeSpeed = fadeSpeed;
            _soundManager.PlaySound(name, _loopSource, true);
            return oldName;
        }

        public float MusicVolume
        {
            get
            {
                if (_mixer == null)
                {
                    GalsaNia.Core.Utils.Logger.Log("Cannot get master volume: Master mix not set!", LogLevel.ERROR);
                    // Without a mixer, the getter logs an error and reports 0, and the setter logs
                    // and changes nothing.
                    return 0f;
                }

                float val;
                _mixer.GetFloat("MusicVolume", out val);
                return val;
            }

            set
            {
                if (_mixer == null)
                {
                    GalsaNia.Core.Utils.Logger.Log("Cannot set master volume: Master mix not set!", LogLevel.ERROR);
                    return;
                }

                _mixer.SetFloat("MusicVolume", value);
            }
        }

        #endregion
    }
}
