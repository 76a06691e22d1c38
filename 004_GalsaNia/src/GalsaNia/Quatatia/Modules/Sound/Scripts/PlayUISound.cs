/*
 * Button helper that plays the sound named in Sound once through the sound manager, without a
 * source of its own.
 */
using GalsaNia.Core.Service;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Sound.Scripts
{
    public class PlayUISound : MonoBehaviour
    {
        public string Sound;

        public void PlaySound()
        {
            ServiceLocator.Instance.GetService<ISoundManager>().PlaySound(Sound, null, false);
        }
    }
}
