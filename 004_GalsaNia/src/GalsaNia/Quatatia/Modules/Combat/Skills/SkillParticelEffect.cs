/*
 * Plays a combat particle prefab above a target entity and schedules its destruction. Start loads
 * the prefab from Prefabs/CombatEffects by effect name and, when it exists, creates an instance
 * 0.6 units above the target's rendered prefab, plays its particle system and calls DelayedRemove
 * with five seconds. DelayedRemove destroys the instance after the longest child particle duration
 * plus the given delay. The other members move, detach, remove or check the created instance.
 */
using System;
using UnityEngine;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Effects;

namespace GalsaNia.Quatatia.Modules.Combat.Skills
{
	public class SkillParticelEffect : AbstractPrefabVisualEffect
	{
		GameEntity _target;
		string _effectName = string.Empty;
		GameObject _particleEffect;

		/// <summary>
		/// Format pattern whose placeholder is filled with the effect name.
		/// </summary>
		protected override string _effectPath { get { return "Prefabs/CombatEffects/{0}"; } }

		public SkillParticelEffect(GameEntity target, string effectName)
		{
			_target = target;
			_effectName = effectName;
		}

		public override void Start()
		{
			GameObject effect = Resources.Load<GameObject>(string.Format(_effectPath, _effectName));
			if (effect != null) {
				_particleEffect = Instantiate<GameObject>(_effectName);
				if (_particleEffect != null) {
					// Assumes the target's renderer is a MeshRenderModule.
					Vector3 pos = (_target.Renderer as MeshRenderModule).PrefabInstance.transform.position;
					_particleEffect.transform.position = pos + new Vector3 (0f, 0.6f, 0f);
					if (_particleEffect.GetComponent<ParticleSystem>() != null) {
						_particleEffect.GetComponent<ParticleSystem>().Play();
					}
					// false lets the particles keep playing until the timed destroy.
					DelayedRemove(5.0f,false);
				}
			}
		}

		public void Remove() {
			UnityEngine.Object.Destroy(_particleEffect);
		}

		/// <summary>
		/// Example: child durations 1.5 and 2.0 with delay 5 give a destroy time of 7 seconds;
		/// stopPlay stops systems that are still playing first.
		/// </summary>
		public void DelayedRemove(float delay, bool stopPlay = true)
		{
			float remove_delay = 0.0f;
			ParticleSystem[] parts = _particleEffect.GetComponentsInChildren<ParticleSystem>();
			foreach (ParticleSystem p in parts) {
				if (p.isPlaying && stopPlay)
					p.Stop();

				if (remove_delay < p.duration)
					remove_delay = p.duration;
			}
			// destroy parent as well; othervise children will also get destroyed over the delay added, which means they can also be duplicated into game in past some times, which is bug!!
			UnityEngine.Object.Destroy(_particleEffect, remove_delay + delay);
		}

		public void SetPosition(Vector3 newPos)
		{
			if (_particleEffect != null) {
				_particleEffect.transform.position = newPos;
			}
		}

		public void DetachFromParent()
		{
			if (_particleEffect != null) {
				_particleEffect.transform.parent = null;
			} 
		}
		/// <summary>
		/// Also true after the timed destroy has run, because Unity reports destroyed objects as
		/// equal to null.
		/// </summary>
		public bool IsDestroyed()
		{
			return (_particleEffect == null);
		}
	}
}
