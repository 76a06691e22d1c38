/*
 * Resource handler that takes loaded data as an AudioClip and puts it into the SoundRepository
 * under the resource definition's name.
 */
namespace GalsaNia.Quatatia.Modules.Sound {
	using Core.Resources;
	using GalsaNia.Core.Application;
	using GalsaNia.Core.Utils;
	using System.Collections;
	using UnityEngine;

	public class SoundResourceTypeHandler : IResourceTypeHandler
	{
		SoundRepository _soundRepository;

		public SoundResourceTypeHandler(SoundRepository soundRepository) {
			_soundRepository = soundRepository;
		}

		public IEnumerator Handle(ResourceDefinition def, object data) {
			// The cast throws InvalidCastException if the loaded data is not an AudioClip.
			AudioClip sound = (AudioClip)data;
			_soundRepository.Add(def.name, sound);
            // Yields once so the handler can run as a coroutine step.
            yield return null;
        }
	}
}
