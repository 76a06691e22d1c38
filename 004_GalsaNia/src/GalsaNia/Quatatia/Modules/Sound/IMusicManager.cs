/*
 * Music control with a default FadingAudioSource and an AudioMixer set from outside; SetSoundLoop
 * switches loops by name, with a fadeSpeed of 0.5 by default, and returns a string.
 */
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using UnityEngine;
using UnityEngine.Audio;

namespace GalsaNia.Quatatia.Modules.Sound
{
    public interface IMusicManager
    {
        void SetDefaultMusicSource(FadingAudioSource source);

        float MusicVolume { get; set; }

        string SetSoundLoop(string name, float fadeSpeed = 0.5f);
        /// <summary>
        /// fadeSeconds is 1 when omitted, and fadeIn picks the direction of the fade.
        /// </summary>
        void FadeVolume(bool fadeIn, float fadeSeconds = 1f);
        void SetMasterMixer(AudioMixer mixer);
    }
}
