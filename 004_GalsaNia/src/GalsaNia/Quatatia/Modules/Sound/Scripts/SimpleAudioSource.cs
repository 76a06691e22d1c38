/*
 * Plain audio source for one-shot effects. PlaySound replaces the clip and restarts playback, and
 * StopSound stops it. The Reserved flag is cleared in LateUpdate, so it holds only for the frame
 * in which it was set.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    [RequireComponent(typeof(AudioSource))]
	public class SimpleAudioSource : MonoBehaviour, IAudioSource
	{
        private AudioSource AudioSource;

        private void Awake()
        {
            AudioSource = GetComponent<AudioSource>();
        }

        public bool IsPlaying { get { return AudioSource.isPlaying; } }

        public bool Reserved { get; set; }

        public string SFXName
        {
            get
            {
                if (AudioSource.clip == null)
                {
                    return string.Empty;
                }

                return AudioSource.clip.name;
            }
        }

        public void PlaySound(AudioClip sound)
        {
            AudioSource.clip = sound;
            AudioSource.Play();
        }

        public void StopSound()
        {
            AudioSource.Stop();
        }

        public void LateUpdate()
        {
            if (Reserved)
            {
                Reserved = false;
            }
        }
	}
}
