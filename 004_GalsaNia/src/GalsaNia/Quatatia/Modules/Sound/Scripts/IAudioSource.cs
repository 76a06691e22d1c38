/*
 * Playable audio channel with a settable Reserved flag, a playing state and the current SFX name.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    public interface IAudioSource
    {
        bool IsPlaying { get; }
        bool Reserved { get; set; }

        void PlaySound(AudioClip sound);
        void StopSound();
        string SFXName { get; }
    }
}
