/*
 * Spawns the CompleteItemEffect particle prefab at the given position and plays it. Its done
 * callback fires when the prefab's auto-destroy component reports.
 */
using UnityEngine;

using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;

public class CompleteItemEffect : AbstractPrefabVisualEffect
{
  Vector3 _screenPosition;

  GameObject _particleEffect;

  public CompleteItemEffect(Vector3 screenPosition)
  {
    _screenPosition = screenPosition;
  }

  public override void Start()
  {
    // spawn visual effects
    _particleEffect = Instantiate<GameObject>("CompleteItemEffect");

    _particleEffect.transform.position = _screenPosition;

    _particleEffect.GetComponent<ParticleSystem>().Play();

    ParticleSystemAutoDestroy autoDestroy = _particleEffect.GetComponent<ParticleSystemAutoDestroy>();

    // Without a ParticleSystemAutoDestroy on the prefab, OnDone is never called, so the done
    // callback never runs.
    if (autoDestroy != null)
    {
      autoDestroy.onDestroy = OnDone;
    }
  }
}
