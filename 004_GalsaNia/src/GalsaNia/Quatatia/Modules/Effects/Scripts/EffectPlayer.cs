/*
 * Publishes an effect message carrying a particle effect of the configured name at each active
 * target, either on enable when PlayOnEnable is set or whenever Play is called; without a message
 * bus nothing is published.
 */
using UnityEngine;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Effects.Messages;

namespace GalsaNia.Quatatia.Modules.Effects.Scripts {
	public class EffectPlayer : MonoBehaviour 
	{
		public bool PlayOnEnable = false;
		
		public string EffectName = "PotDust";
		
		public Transform[] TargetPositions;
		
		public void OnEnable()
		{
			if(PlayOnEnable)
			{
				Play();
			}
		}
		
		public void Play()
		{
			IMessageBus messageBus = Core.Service.ServiceLocator.Instance.GetService<IMessageBus>();
			
			if(messageBus != null)
			{
				foreach( var target in TargetPositions)
				{
					if(target.gameObject.activeSelf)
					{
						// A zero size adds no lift above the target's position.
						ParticleVisualEffect particleVisualEffect = new ParticleVisualEffect(target.position, Vector3.zero, EffectName);
						
						messageBus.Publish(new EffectMessage(this, particleVisualEffect));
					}
				}
			}
		}
		
	}
}
