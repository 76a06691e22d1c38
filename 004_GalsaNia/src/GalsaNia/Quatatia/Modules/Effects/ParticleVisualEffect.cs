/*
 * Spawns one named effect prefab, places it above a world position, applies a per-name adjustment,
 * optionally parents it, plays it and ties its auto-destroy to OnDone, all in Start. If no prefab
 * exists under Prefabs/Effects for the name, Start does nothing and _particleEffect stays null.
 * The other methods then move, detach, stop or destroy that one instance.
 */
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects {
	internal class ParticleVisualEffect : AbstractPrefabVisualEffect 
	{
		
		private Vector3 _SelectedObjectSize;
		private Vector3 _ScreenWorldPosition;
		private string _effectName = string.Empty;
        private GameObject _particleEffect;
        private Transform _parent;
		
		
		public ParticleVisualEffect(Vector3 ScreenWorldPosition, Vector3 SelecetObjectSize, string effectName, Transform parent = null)
		{
			_SelectedObjectSize = SelecetObjectSize;
			_ScreenWorldPosition = ScreenWorldPosition;
			_effectName = effectName;
            _parent = parent;
		}
		
		
		public override void Start() 
		{
            // The loaded prefab serves only as an existence check; the instance itself comes from
            // the base class's Instantiate, given the name.
            GameObject prefab = Resources.Load<GameObject>(string.Format("Prefabs/Effects/{0}", _effectName));
            if(prefab != null)
            {
                _particleEffect = Instantiate<GameObject>(_effectName);

                // A size of (2, 3, 2) lifts the effect 3 units above the given position.
                Vector3 offset = new Vector3(0f, _SelectedObjectSize.y, 0f);

			    if (_particleEffect != null) 
			    {
				    Vector3 pos = _ScreenWorldPosition + offset; 
                    _particleEffect.transform.position = pos;
                }

                switch (_effectName)
                {
                    case "ObjectHighlightEffect":
			            Light light = _particleEffect.GetComponentInChildren<Light>();
			            // With the light's world y at 1 and a size of (0, 3, 4), whose length is
			            // 5, height becomes 6, applied as an offset above the effect's position.
			            float height = light.transform.position.y + _SelectedObjectSize.magnitude;
                        light.transform.position = new Vector3(0f, height, 0f) + _particleEffect.transform.position;
                        break;

                    case "SelectionHighlightEffect":
                        // Zeroing y flattens the scale, and the change stays in the field; the
                        // position also drops the lift applied above.
                        _SelectedObjectSize.y = 0f;
                        _particleEffect.transform.localScale = _SelectedObjectSize;
                        _particleEffect.transform.position = _ScreenWorldPosition;
                        break;

                    case "BlockDust":
                        _particleEffect.gameObject.transform.forward = _SelectedObjectSize.normalized;
                        _particleEffect.transform.position = _ScreenWorldPosition;
                        break;

                    case "RepairSmoke":
                        _particleEffect.transform.localScale = _SelectedObjectSize;
                        _particleEffect.transform.position = _ScreenWorldPosition;
                        break;
                }

                // With worldPositionStays false, the positions set above are kept as local values,
                // so they become offsets from the parent.
                if (_particleEffect != null && _parent != null)
                {
                    _particleEffect.transform.SetParent(_parent, false);
                }

                if (_particleEffect.GetComponent<ParticleSystem>() != null)
			    {
				    _particleEffect.GetComponent<ParticleSystem>().Play();
			    }

			    ParticleSystemAutoDestroy autoDestroy = _particleEffect.GetComponent<ParticleSystemAutoDestroy>();
			    if (autoDestroy != null) 
			    {
				    autoDestroy.onDestroy = OnDone;
			    }
            }			
		}


		public void Remove()
		{
			Destroy(_particleEffect);
		}

        /// <summary>
        /// Stops every system in the hierarchy, root included, and destroys the object after the
        /// longest duration plus delay: durations 1.5 and 2 with a delay of 0.5 destroy it after
        /// 2.5 seconds.
        /// </summary>
        public void DelayedRemove(float delay)
        {
            ParticleSystem[] systems = _particleEffect.GetComponentsInChildren<ParticleSystem>();
            float highestDuration = 0f;
            foreach (ParticleSystem system in systems)
            {
                if(system.isPlaying)
                {
                    system.Stop();
                }

                if(highestDuration < system.duration)
                {
                    highestDuration = system.duration;
                }
            }
            
            Destroy(_particleEffect, highestDuration + delay);
        }

        public void SetPosition(Vector3 newPos)
        {
            if(_particleEffect != null)
            {
                _particleEffect.transform.position = newPos;
            }
        }

        public void DetachFromParent()
        {
            if(_particleEffect != null)
            {
                _particleEffect.transform.parent = null;
            }
        }

        /// <summary>
        /// Unity's overloaded null check makes this true both before a successful Start and after
        /// the object has been destroyed.
        /// </summary>
        public bool IsDestroyed()
        {
            return _particleEffect == null;
        }
	}
}
