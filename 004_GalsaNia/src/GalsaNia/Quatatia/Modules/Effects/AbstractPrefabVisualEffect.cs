/*
 * Base for effects built from prefabs. It loads a prefab from Resources by a formatted path,
 * clones it and names the clone after the effect. When no prefab is found, it logs an error and
 * returns null.
 */
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Effects.Interfaces;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Effects
{
  public abstract class AbstractPrefabVisualEffect : AbstractVisualEffect
  {
    protected virtual string _effectPath { get
      {
        // The effect name fills {0}; for example "CompleteItemEffect" resolves to
        // "Prefabs/Effects/CompleteItemEffect". Subclasses can override the path.
        return "Prefabs/Effects/{0}";
      }
    }

    protected T Instantiate<T>(string name) where T : Object
    {
      T effect = Resources.Load<T>(string.Format(_effectPath, name));

      if(effect != null)
      {
        T ret = Object.Instantiate(effect);
        ret.name = name;
        return ret;
      }
      else
      {
        Logger.Log(string.Format("Could not load effect prefab '{0}'!", name), LogLevel.ERROR);
        return default(T); // == null
      }
    }

    /// <summary>
    /// Destroys a spawned effect object, after the given delay in seconds.
    /// </summary>
    protected void Destroy(Object effect, float delay = 0f)
    {
      Object.Destroy(effect, delay);
    }
  }
}
