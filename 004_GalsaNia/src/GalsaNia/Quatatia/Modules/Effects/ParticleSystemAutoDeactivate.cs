/*
 * When enabled, schedules the object to deactivate once the particle system's duration, start
 * delay and extra delay have passed, leaving it intact for the next enable.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects {
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleSystemAutoDeactivate : MonoBehaviour
	{
        public float delay;
		
		void OnEnable()
		{
			Invoke("DeactivateAfterTime", this.GetComponent<ParticleSystem>().duration + this.GetComponent<ParticleSystem>().startDelay + delay);
		}
		
		public void DeactivateAfterTime()
		{
            this.gameObject.SetActive(false);
		}
	}
}
