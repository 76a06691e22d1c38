/*
 * Base for effects: holds a layer (Ingame by default), a parent Transform that EffectManager sets
 * before Start, and a single done callback.
 */
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{

  public abstract class AbstractVisualEffect : IEffect, IVisualEffect
  {
    private OnEffectDone _onDone;

    public virtual EffectLayer Layer { get {
        return EffectLayer.Ingame;
      }
    }

    public abstract void Start();


    public void SetOnDoneCallback(OnEffectDone onDone)
    {
      _onDone = onDone;
    }

    /// <summary>
    /// OnDone does nothing when no callback has been set; a later SetOnDoneCallback replaces the
    /// earlier one.
    /// </summary>
    protected void OnDone()
    {
      if(_onDone != null)
        _onDone();
    }

    public Transform Parent { get; private set; }

    public void SetParent(Transform parent)
    {
      Parent = parent;
    }
  }
}
