/*
 * Destroys its object once the particle system's duration, start delay and extra delay have passed
 * from Start, and calls onDestroy, if set, as the object goes.
 */
using UnityEngine;
using System;

namespace GalsaNia.Quatatia.Modules.Effects {
	[RequireComponent(typeof(ParticleSystem))]
	public class ParticleSystemAutoDestroy : MonoBehaviour
	{
        public Action onDestroy;
        public float delay;
		
		void Start()
		{
			Destroy(gameObject, this.GetComponent<ParticleSystem>().duration + this.GetComponent<ParticleSystem>().startDelay + delay);
		}

        void OnDestroy()
        {
            if(onDestroy != null)
            {
                onDestroy();
            }
        }
	}
}
