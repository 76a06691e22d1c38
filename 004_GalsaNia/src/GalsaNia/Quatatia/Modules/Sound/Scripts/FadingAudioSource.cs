/*
 * Audio source wrapper that crossfades between clips. Fade stores the next clip and, if something
 * is playing, switches to fading out. Update then lowers the volume by FadeSpeed per second until
 * it reaches FadeOutThreshold, swaps in the stored clip through FadeToNextClip, and raises the
 * volume until it reaches the requested volume or MaxVolume. Enabling the component starts
 * playback and disabling it stops playback.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    [RequireComponent(typeof(AudioSource))]
    //Plays a sound clip with a fade in and fade out
    public class FadingAudioSource : MonoBehaviour, IAudioSource
    {
        private AudioSource audioSource;

        /// <summary>
        /// Volume at or below which a fade-out counts as finished and the clip switches.
        /// </summary>
        public float FadeOutThreshold = 0.05f;

        public enum FadeState
        {
            None,
            FadingOut,
            FadingIn
        }

        private FadeState fadeState;

        public AudioClip Clip { get { return audioSource.clip; } }

        public bool IsPlaying { get { return audioSource.isPlaying; } }

        public bool Reserved { get; set; }

        public bool Loop { get { return audioSource.loop; } }

        public float Volume { get { return audioSource.volume; } }

        public void PlaySound(AudioClip clip)
        {
            Fade(clip, 1f, true);
        }

        public void StopSound()
        {
            audioSource.Stop();
        }

        public string SFXName
        {
            get
            {
                if (audioSource.clip == null)
                {
                    return string.Empty;
                }

                return audioSource.clip.name;
            }
        }

        /// <summary>
        /// Volume change per second; at 2, a fade from 1 down to 0.05 takes about 0.48 seconds.
        /// </summary>
        public float FadeSpeed = 0.05f;

        public float MaxVolume = 1f;

        private AudioClip nextClip;

        private bool nextClipLoop;

        private float nextClipVolume;

        public void Fade(AudioClip clip, float volume, bool loop)
        {
            // Asking for the clip already set does nothing unless it is fading out, so the same
            // clip can be brought back in the middle of a fade-out.
            if (clip == null || (clip == audioSource.clip && fadeState != FadeState.FadingOut))
            {
                return;
            }

            nextClip = clip;
            nextClipVolume = volume;
            nextClipLoop = loop;

            if (audioSource.enabled)
            {
                // A source that is not playing switches at once, without fading out first.
                if (IsPlaying)
                {
                    fadeState = FadeState.FadingOut;
                }
                else
                {
                    FadeToNextClip();
                }
            }
            else
            {
                FadeToNextClip();
            }
        }

        public void Play()
        {
            fadeState = FadeState.FadingIn;
            audioSource.Play();
        }

        public void Stop()
        {
            audioSource.Stop();
            fadeState = FadeState.None;
        }

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
            // Starting at zero makes the first clip fade in from silence.
            audioSource.volume = 0;
        }

        private void FadeToNextClip()
        {
            // The volume is not reset, so the new clip fades in from the level where the fade-out
            // stopped.
            audioSource.clip = nextClip;
            audioSource.loop = nextClipLoop;
            fadeState = FadeState.FadingIn;
            if (audioSource.enabled)
            {
                audioSource.Play();
            }
        }

        private void OnDisable()
        {
            audioSource.enabled = false;
            Stop();
        }

        private void OnEnable()
        {
            audioSource.enabled = true;
            Play();
        }

        private void Update()
        {
            if (!audioSource.enabled)
            {
                return;
            }
            if (fadeState == FadeState.FadingOut)
            {
                if (audioSource.volume > FadeOutThreshold)
                {
                    audioSource.volume -= FadeSpeed * Time.deltaTime;
                }
                else
                {
                    FadeToNextClip();
                }
            }
            else if (fadeState == FadeState.FadingIn)
            {
                // Stops at whichever limit is lower; the last step can overshoot that limit by one
                // frame's change.
                if (audioSource.volume < nextClipVolume && audioSource.volume < MaxVolume)
                {
                    audioSource.volume += FadeSpeed * Time.deltaTime;
                }
                else
                {
                    fadeState = FadeState.None;
                }
            }
        }

        void LateUpdate()
        {
            // Reserved is cleared after each frame's updates, so a reservation lasts only for the
            // frame in which it was set.
            Reserved = false;
        }
    }
}
