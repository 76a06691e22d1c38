/*
 * Sound effect control with SFX and master volumes, a registered default IAudioSource and a mixer;
 * sounds are played and stopped by name.
 */
using UnityEngine;
using UnityEngine.Audio;
using GalsaNia.Quatatia.Modules.Sound.Scripts;

namespace GalsaNia.Quatatia.Modules.Sound
{
    public interface ISoundManager
    {
        float SFXVolume { get; set; }
        float MasterVolume { get; set; }

        void RegisterDefaultAudioSource(IAudioSource source);
        void PlaySound(string name, IAudioSource source = null, bool ignoreAlreadyPlaying = false);
        /// <summary>
        /// Unlike the short overload, this one requires every argument, including maxDelay.
        /// </summary>
        void PlaySound(string name, float maxDelay, IAudioSource source, bool ignoreAlreadyPlaying);
        void SetMasterMixer(AudioMixer mixer);
        void StopSound(string name, IAudioSource source = null);
    }
}
