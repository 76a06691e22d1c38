/*
 * Spawns a named removal effect from Prefabs/Effects at a world position, shifted by (0.5, 0,
 * -0.5) for the junk variant, plays it and links its auto-destroy to OnDone; a missing prefab
 * leaves nothing spawned. Remove destroys the instance directly.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects {
	internal class RemoveVisualEffect : AbstractPrefabVisualEffect 
	{
		
		private string _effectName = string.Empty;

		public string EffectName
		{
			get { return _effectName; }
			set { _effectName = value; }
		}

		private GameObject _particleEffect;
		private Vector3 _screenWorldPosition;

		
		public RemoveVisualEffect(Vector3 screenWorldPosition, string effectName)
		{
			_effectName = effectName;
			_screenWorldPosition = screenWorldPosition;
		}
		
		
		public override void Start() 
		{	
			GameObject prefab = Resources.Load<GameObject>(string.Format("Prefabs/Effects/{0}", _effectName));
			if ( prefab != null )
			{
				_particleEffect = Object.Instantiate(prefab) as GameObject;
				
				// Only the junk variant is offset; every other name uses the position as given.
				switch(_effectName)
				{
				case "RemoveEffect_junk":
					_particleEffect.transform.position = _screenWorldPosition + new Vector3(0.5f, 0f, -0.5f);
						break;

					default:
						_particleEffect.transform.position = _screenWorldPosition;
						break;
				}

				_particleEffect.GetComponent<ParticleSystem>().Play();
				ParticleSystemAutoDestroy autoDestroy = _particleEffect.GetComponent<ParticleSystemAutoDestroy>();
				if (autoDestroy != null) {
					autoDestroy.onDestroy = OnDone;
				}
			}
		}

		public void Remove()
		{
			Object.Destroy(_particleEffect);
		}
	}
}
