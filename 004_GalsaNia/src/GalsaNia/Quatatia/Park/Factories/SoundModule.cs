/*
 * Wraps an ISoundManager so entity code can play a sound by name, passing null and false for the
 * manager's other two arguments.
 */
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Sound.Scripts;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.Factories
{
    internal class SoundModule
    {
		private ISoundManager _soundManager;

		public SoundModule(ISoundManager soundManager) {
			_soundManager = soundManager;
		}

		public void PlaySound(string soundName)
		{
			_soundManager.PlaySound(soundName, null, false);
		}
    }
}
